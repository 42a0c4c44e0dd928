/*
 * Builds the Ped Menu. Every PedHash value is sorted into a horse, animal or human spawn submenu,
 * and the menu also holds outfit, scale and mount controls that act on CurrentPed. CurrentPed is
 * set when a spawn item creates a ped and, each time the menu opens, to the player's mount if
 * there is one. The controls do nothing while it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Renbedor.DevTools.Classes.External;
using Renbedor.DevTools.Classes.Menu;
using Renbedor.DevTools.Classes.Util;
using MenuItem = Renbedor.DevTools.Classes.Menu.MenuItem;
using Ped = Renbedor.DevTools.Classes.External.Ped;
using World = Renbedor.DevTools.Classes.External.World;

namespace Renbedor.DevTools.Classes
{
    internal class PedController : ClientAccessor
    {
        private MenuItemSpinnerInt Outfit { get; }
        private MenuItemSpinnerFloat Scale { get; }
        public Ped CurrentPed { get; set; }

        public PedController(Client client) : base(client)
        {
            var peds = new Menu.Menu(client, Client.DevTools, "Ped Menu");
            var hash = new List<PedHash>();

            foreach (PedHash v in Enum.GetValues(typeof(PedHash)))
                hash.Add(v);

            var horses = new List<PedHash>();
            var animals = new List<PedHash>();
            var humans = new List<PedHash>();

            // Iterates over a copy because matching values are removed from hash inside the loop.
            // Whatever remains afterwards forms the human list.
            foreach (var v in new List<PedHash>(hash))
            {
                // Names are lowercased first, so a name containing "horse" in any case goes to
                // horses, and an otherwise unmatched name starting with "ac" goes to animals.
                var name = (Enum.GetName(typeof(PedHash), v) ?? "").ToLower();

                if (name.Contains("horse"))
                {
                    horses.Add(v);
                    hash.Remove(v);
                }
                else if (name.StartsWith("ac"))
                {
                    animals.Add(v);
                    hash.Remove(v);
                }
            }

            {
                var horseMenu = new Menu.Menu(client, peds, "Horse Spawn Menu");
                var count = 0;

                // count is pre-incremented, so items are numbered 1..N, where N is the list size,
                // and each description shows [1/N] and so on.
                foreach (var v in horses)
                    horseMenu.Add(new MenuItemPedSpawn(client, horseMenu, v, ++count, horses.Count));

                peds.Add(new MenuItemSubMenu(client, peds, horseMenu) { Label = "Horse Menu" });
            }

            {
                var animalMenu = new Menu.Menu(client, peds, "Animal Spawn Menu");
                var count = 0;

                foreach (var v in animals)
                    animalMenu.Add(new MenuItemPedSpawn(client, animalMenu, v, ++count, animals.Count));

                peds.Add(new MenuItemSubMenu(client, peds, animalMenu) { Label = "Animal Menu" });
            }

            {
                var humanMenu = new Menu.Menu(client, peds, "Human Spawn Menu");
                var count = 0;

                foreach (var v in hash)
                    humanMenu.Add(new MenuItemPedSpawn(client, humanMenu, v, ++count, hash.Count));

                peds.Add(new MenuItemSubMenu(client, peds, humanMenu) { Label = "Human Menu" });
            }

            // Spinner starts at 0 and runs 0..64 in steps of 1. Its value is written to CurrentPed
            // only on activation.
            peds.Add(Outfit = new MenuItemSpinnerInt(client, peds, 0, 0, 64, 1)
            {
                Label = "Outfit",
                Activate = () =>
                {
                    if (CurrentPed != null) CurrentPed.Outfit = Outfit.Value;
                    return Task.FromResult(0);
                }
            });

            // Scale spinner defaults to 1 and ranges 0.01..100 in steps of 0.05.
            peds.Add(Scale = new MenuItemSpinnerFloat(client, peds, 1f, .01f, 100f, .05f)
            {
                Label = "Ped Scale",
                Activate = () =>
                {
                    if (CurrentPed != null) CurrentPed.Scale = Scale.Value;
                    return Task.FromResult(0);
                }
            });

            peds.Add(new MenuItem(client, peds)
            {
                Label = "Mount/Dismount Animal",
                Activate = () =>
                {
                    if (CurrentPed != null)
                    {
                        // Chooses dismount or mount by whether the player is currently mounted,
                        // passing CurrentPed in both cases.
                        if (Game.PlayerPed.IsOnMount) Game.PlayerPed.Tasks.DismountAnimal(CurrentPed);
                        else Game.PlayerPed.Tasks.MountAnimal(CurrentPed);
                    }

                    return Task.FromResult(0);
                }
            });

            Client.DevTools.Add(new MenuItemSubMenu(client, Client.DevTools, peds) { Label = "Ped Menu" });

            // On every open, a mounted player's mount replaces CurrentPed, so the controls then
            // act on the mount. When the player is not mounted, the previous CurrentPed stays
            // selected.
            peds.OnOpen += () =>
            {
                if (Game.PlayerPed.CurrentMount != null)
                    CurrentPed = Game.PlayerPed.CurrentMount;

                return Task.FromResult(0);
            };
        }

        /// <summary>
        /// Spawn entry for one PedHash, labelled with the enum name and showing its position within
        /// its submenu.
        /// </summary>
        private class MenuItemPedSpawn : Menu.MenuItem
        {
            private PedHash Hash { get; }

            public MenuItemPedSpawn(Client client, Menu.Menu parent, PedHash hash, int count, int length) : base(client, parent)
            {
                Hash = hash;
                Label = Enum.GetName(typeof(PedHash), hash) ?? "Unknown";
                Description = $"[{count:n0}/{length:n0}]";

                Activate = async () =>
                {
                    var controller = Client.Peds;

                    // One unit ahead in the player's local frame, spawned with the player's
                    // heading, so the new ped faces the same way.
                    var point = Game.PlayerPed.GetOffsetPosition(new RDR2.Math.Vector3(0f, 1f, 0f));

                    var ped = await World.CreatePed(Hash, point, Game.PlayerPed.Heading);
                    // Storing the new ped on the shared controller makes the outfit, scale and
                    // mount items target it.
                    controller.CurrentPed = ped;
                };
                // Left and Right jump eleven entries back or forward in whichever menu is current.
                Left = () =>
                {
                    Client.Menus.CurrentMenu.CurrentIndex -= 11;
                    return Task.FromResult(0);
                };
                Right = () =>
                {
                    Client.Menus.CurrentMenu.CurrentIndex += 11;
                    return Task.FromResult(0);
                };
            }
        }
    }
}
