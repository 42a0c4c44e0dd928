/*
 * Adds a Weapons submenu to the player menu. It holds an infinite-ammo spinner and one
 * Disabled/Enabled spinner per WeaponHash, skipping animal weapons and those with an invalid ammo
 * type. Activating a weapon spinner removes or gives that weapon. A tick handler runs only while
 * this menu is current and resets each spinner to match whether the ped holds the weapon, so
 * weapons gained or lost elsewhere show correctly.
 */
using System;
using System.Collections.Generic;
using Renbedor.DevTools.Classes.External;
using Renbedor.DevTools.Classes.Menu;
using Renbedor.DevTools.Classes.Util;

namespace Renbedor.DevTools.Classes
{
    class WeaponController : ClientAccessor
    {
        private MenuItemSpinner<string> InfiniteItem { get; }
        private Menu.Menu WeaponMenu { get; }

        /// <summary>
        /// Keyed by weapon hash so the Activate closures and OnTick can find each spinner.
        /// </summary>
        private readonly Dictionary<WeaponHash, MenuItemSpinner<string>>
            _menuItems = new Dictionary<WeaponHash, MenuItemSpinner<string>>();

        public WeaponController(Client client) : base(client)
        {
            WeaponMenu = new Menu.Menu(client, Client.Gamer.PlayerMenu, "Weapons");
            InfiniteItem = new MenuItemSpinner<string>(client, WeaponMenu, new List<string>()
            {
                "Disabled", "Enabled"
            })
            {
                Label = "Infinite Ammo",
                Activate = async () =>
                {
                    // Index 1 is "Enabled". The setting goes to the current weapon in both hands
                    // at once.
                    Game.PlayerPed.CurrentWeaponLeftHand.InfiniteAmmo = Game.PlayerPed.CurrentWeaponRightHand.InfiniteAmmo = InfiniteItem.SelectedIndex == 1;
                }
            };
            WeaponMenu.Add(InfiniteItem);
            foreach (WeaponHash wpn in Enum.GetValues(typeof(WeaponHash)))
            {
                // Built once per hash and captured by that item's closure. It is also used here to
                // filter out unwanted weapons.
                var weapon = new Weapon(Game.PlayerPed, wpn);
                if (weapon.Group == WeaponGroup.Animal || weapon.AmmoType == AmmoType.Invalid) continue;
                var menuitem = new MenuItemSpinner<string>(client, WeaponMenu, new List<string>()
                {
                    "Disabled", "Enabled"
                })
                {
                    Label = $"{wpn}",
                    Activate = async () =>
                    {
                        // Looked up in the dictionary because menuitem cannot be referenced inside
                        // its own initializer. The entry exists by the time any activation runs.
                        var item = _menuItems[wpn];
                        // A weapon that is already held is removed even when the item stays
                        // enabled, so re-enabling gives it back fresh with 100 ammo.
                        if (item.SelectedIndex == 0 || weapon.IsPresent)
                            weapon.Remove();
                        if (item.SelectedIndex != 0)
                            Game.PlayerPed.GiveWeapon(wpn, 100, true, item.SelectedIndex == 2, 0.0f);
                    }
                };
                _menuItems.Add(wpn, menuitem);
                WeaponMenu.Add(menuitem);
            }
            var weaponMenuItem = new MenuItemSubMenu(client, Client.Gamer.PlayerMenu, WeaponMenu)
            {
                Label = "Weapons Menu"
            };
            Client.Gamer.PlayerMenu.Add(weaponMenuItem);
            Client.RegisterTickHandler(OnTick);
        }

        private void OnTick(object obj, EventArgs e)
        {
            try
            {
                // Skips the per-weapon sync unless the weapon menu is on screen.
                if (Client.Menus.CurrentMenu != WeaponMenu) return;


                foreach (var kv in _menuItems)
                {
                    var hash = kv.Key;
                    var menuItem = kv.Value;
                    var wpn = new Weapon(Game.PlayerPed, hash);

                    // The XOR is true when the spinner and possession disagree. For example, index
                    // 0 with the weapon present sets the index to 1.
                    if (((menuItem.SelectedIndex != 0) ^ wpn.IsPresent))
                        menuItem.SelectedIndex = wpn.IsPresent ? 1 : 0;
                }
            }
            catch (Exception exception)
            {
                // Logged rather than rethrown, so a failure stays inside the tick handler.
                Log.Info($"{exception}");
            }
        }
    }
}
