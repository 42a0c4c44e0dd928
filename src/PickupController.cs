/*
 * Builds the Spawn Pickups submenu with one entry per PickupType value, sorted by name. Activating
 * an entry creates that pickup two units ahead of the player.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Renbedor.DevTools.Classes.External;
using Renbedor.DevTools.Classes.Menu;
using MenuItem = Renbedor.DevTools.Classes.Menu.MenuItem;

namespace Renbedor.DevTools.Classes
{
    internal class PickupController : ClientAccessor
    {
        public PickupController(Client client) : base(client)
        {
            var pickup = new Menu.Menu(client, Client.DevTools, "Spawn Pickups");

            var count = 0;
            var types = new List<PickupType>();

            foreach (PickupType v in Enum.GetValues(typeof(PickupType)))
                types.Add(v);

            // Ordinal comparison orders names by character code rather than culture rules, so
            // uppercase letters sort before lowercase.
            types.Sort((PickupType a, PickupType b) => string.Compare($"{a}", $"{b}", StringComparison.Ordinal));

            var max = types.Count;

            foreach (var v in types)
                pickup.Add(new MenuItemPickup(client, pickup, v, ++count, max));

            client.DevTools.Add(new MenuItemSubMenu(client, Client.DevTools, pickup) { Label = "Pickup Menu" });
        }

        private class MenuItemPickup : MenuItem
        {
            private PickupType Type { get; }

            public MenuItemPickup(Client client, Menu.Menu parent, PickupType type, int count, int max) : base(client, parent)
            {
                Type = type;
                Label = $"{Type}";
                // Shows the entry's position among all types and the underlying enum value in hex.
                Description = $"[{count:n0}/{max:n0}] 0x{Type:X}";

                // Left and Right move the parent menu's selection eleven entries at a time.
                Left += () =>
                {
                    parent.CurrentIndex -= 11;
                    return Task.FromResult(0);
                };
                Right += () =>
                {
                    parent.CurrentIndex += 11;
                    return Task.FromResult(0);
                };

                Activate += () =>
                {
                    // The offset is in the player's local frame: two units forward of where the
                    // ped faces.
                    World.CreatePickup(Type, Game.PlayerPed.GetOffsetPosition(new RDR2.Math.Vector3(0f, 2f, 0f)));
                    return Task.FromResult(0);
                };
            }
        }
    }
}
