/*
 * Builds the vehicle menu under the dev tools menu. It has a spawn list with one entry per
 * VehicleHash value, toggles for vehicle extras 0 to 25, and repair, clean and dirt-level items.
 * Every action works on the player ped's current vehicle at the time it runs. Opening the extras
 * submenu first copies each extra's live on/off state into its toggle. If the player has no
 * vehicle, or the vehicle has no extras, it sends the player back to the vehicle menu.
 */
using Renbedor.DevTools.Classes.Util;
using Renbedor.DevTools.Classes.Menu;
using Renbedor.DevTools.Classes.External;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RDR2.Native;

namespace Renbedor.DevTools.Classes
{
    class VehicleController : ClientAccessor
    {
        /// <summary>
        /// Keyed by extra id. The same items fill the extras menu, so OnOpen can refresh them in
        /// place.
        /// </summary>
        private Dictionary<int, MenuItemExtra> Extras { get; } = new Dictionary<int, MenuItemExtra>();

        /// <summary>
        /// Kept as a property so the Activate closure can read the spinner's Value.
        /// </summary>
        private MenuItemSpinnerFloat DirtLevel { get; }

        public VehicleController(Client client) : base(client)
        {
            var vehMenu = new Menu.Menu(client, Client.DevTools, "Vehicle Menu");

            var spawnVehMenu = new Menu.Menu(client, vehMenu, "Spawn Vehicles");
            foreach (VehicleHash hash in Enum.GetValues(typeof(VehicleHash)))
                spawnVehMenu.Add(new MenuItemVehicle(client, spawnVehMenu, hash));
            vehMenu.Add(new MenuItemSubMenu(client, vehMenu, spawnVehMenu) { Label = "Spawn Vehicle Menu" });

            var extraMenu = new Menu.Menu(client, vehMenu, "Vehicle Extras");
            // Creates 26 items, for extra ids 0 through 25.
            for (int i = 0; i < 26; i++)
                Extras.Add(i, new MenuItemExtra(client, extraMenu, i) { Label = $"Extra #{i}" });
            extraMenu.OnOpen += () =>
            {
                // VisibleItemCount depends on MenuItemExtra.IsVisible, so a vehicle with none of
                // these extras counts as empty and the menu is left.
                if (Game.PlayerPed.CurrentVehicle == null || extraMenu.VisibleItemCount < 1)
                {
                    Client.Menus.CurrentMenu = vehMenu;
                    return Task.FromResult(0);
                }
                foreach (var extra in Extras)
                {
                    // Sets 1 when the extra is currently on and 0 when it is off, so each toggle
                    // matches the vehicle before the user changes anything.
                    extra.Value.SelectedIndex = Function.Call<bool>(Hash.IS_VEHICLE_EXTRA_TURNED_ON, Game.PlayerPed.CurrentVehicle.Handle, extra.Key) ? 1 : 0;
                }
                // Highlights the first extra shown.
                extraMenu.CurrentIndex = 0;
                return Task.FromResult(0);
            };
            extraMenu.AddRange(Extras.Values.ToList());
            vehMenu.Add(new MenuItemSubMenu(client, vehMenu, extraMenu) { Label = "Vehicle Extras" });


            var repairVeh = new MenuItem(client, vehMenu)
            {
                Label = "Repair Vehicle",
                Activate = () =>
                {
                    // The null-conditional call makes this do nothing when the player is on foot.
                    Game.PlayerPed.CurrentVehicle?.Repair();
                    return Task.FromResult(0);
                }
            };
            vehMenu.Add(repairVeh);
            var cleanVeh = new MenuItem(client, vehMenu)
            {
                Label = "Clean Vehicle",
                Activate = () =>
                {
                    if (Game.PlayerPed.CurrentVehicle != null)
                        Game.PlayerPed.CurrentVehicle.DirtLevel = 0;
                    return Task.FromResult(0);
                }
            };
            vehMenu.Add(cleanVeh);
            // The Activate lambda reads DirtLevel only when it runs, after the property has been
            // assigned. The chosen value is applied on activation, not while the spinner changes.
            DirtLevel = new MenuItemSpinnerFloat(client, vehMenu, 0, 0, 1, 0.05f)
            {
                Label = "Dirt Level",
                Activate = () =>
                {
                    if (Game.PlayerPed.CurrentVehicle != null)
                        Game.PlayerPed.CurrentVehicle.DirtLevel = DirtLevel.Value;
                    return Task.FromResult(0);
                }
            };
            vehMenu.Add(DirtLevel);

            var vehmenuitem = new MenuItemSubMenu(client, Client.DevTools, vehMenu) { Label = "Vehicle Menu" };
            Client.DevTools.Add(vehmenuitem);
        }

        private class MenuItemExtra : MenuItemToggle
        {
            private int ExtraId { get; }

            /// <summary>
            /// Checked on each query. With no vehicle, or an id the vehicle lacks, the item is
            /// hidden.
            /// </summary>
            public override bool IsVisible => Game.PlayerPed.CurrentVehicle != null &&
            Function.Call<bool>(Hash.DOES_EXTRA_EXIST, Game.PlayerPed.CurrentVehicle.Handle, ExtraId);

            public MenuItemExtra(Client client, Menu.Menu parent, int extraId) : base(client, parent)
            {

                ExtraId = extraId;
                // Acts on the vehicle the player is in when toggled. It relies on the OnOpen check
                // to keep this menu closed when there is no vehicle.
                Toggle = (state) =>
                {
                    // The native's third argument disables the extra, so Enabled passes false.
                    Function.Call(Hash.SET_VEHICLE_EXTRA, Game.PlayerPed.CurrentVehicle.Handle, ExtraId, !state);
                    return Task.FromResult(0);
                };
            }
        }

        private class MenuItemVehicle : MenuItem
        {
            public VehicleHash Hash { get; }

            public MenuItemVehicle(Client client, Menu.Menu parent, VehicleHash hash) : base(client, parent)
            {
                Hash = hash;
                Label = $"{hash}";
                // Deletes the vehicle the player is in before spawning. The new vehicle appears at
                // the player's position and heading.
                Activate += async () =>
                {
                    if (Game.PlayerPed.IsInVehicle)
                        Game.PlayerPed.CurrentVehicle.Delete();

                    var vehicle = await World.CreateVehicle(hash, Game.PlayerPed.Position, Game.PlayerPed.Heading, true, true);
                    // Example: a null result logs "unsuccessfully spawned" followed by the hash
                    // name. A warp into the driver seat happens only on success.
                    Log.Info($"{(vehicle == null ? "un" : "")}successfully spawned {hash}");
                    if (vehicle != null)
                        Game.PlayerPed.Tasks.WarpIntoVehicle(vehicle, VehicleSeat.Driver);
                };
                Left = () =>
                {
                    // Left and Right move the cursor 11 entries at a time, paging through the long
                    // spawn list.
                    Parent.CurrentIndex -= 11;
                    return Task.FromResult(0);
                };
                Right = () =>
                {
                    Parent.CurrentIndex += 11;
                    return Task.FromResult(0);
                };
            }
        }
    }
}
