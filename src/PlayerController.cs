/*
 * Builds the Player Menu for the local player ped. It holds god mode and infinite stamina toggles,
 * a model picker over all PedHash values, an outfit spinner, value and rank spinners for three
 * cores, and a scale spinner. Opening the menu reloads the core spinners from the game so they
 * show current values. The stamina toggle only sets InfiniteStamina; the tick handler registered
 * in the constructor reads that flag and calls a native on each tick while it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Renbedor.DevTools.Classes.External;
using Renbedor.DevTools.Classes.Menu;
using Renbedor.DevTools.Classes.Util;
using MenuItem = Renbedor.DevTools.Classes.Menu.MenuItem;
using Model = Renbedor.DevTools.Classes.External.Model;

namespace Renbedor.DevTools.Classes
{
    internal class PlayerController : ClientAccessor
    {
        public Menu.Menu PlayerMenu { get; }
        private MenuItemSpinnerInt OutfitItem { get; }
        /// <summary>
        /// Set by the stamina toggle and read every tick by OnTick.
        /// </summary>
        public bool InfiniteStamina { get; set; }
        private MenuItemSpinnerFloat Scale { get; }

        /// <summary>
        /// Keyed by core so that OnOpen can refresh each spinner from the game.
        /// </summary>
        private Dictionary<PedCore, MenuItemSpinnerCore> CoreItems { get; } = new Dictionary<PedCore, MenuItemSpinnerCore>();
        private Dictionary<PedCore, MenuItemSpinnerRank> RankItems { get; } = new Dictionary<PedCore, MenuItemSpinnerRank>();

        public PlayerController(Client client) : base(client)
        {
            PlayerMenu = new Menu.Menu(client, Client.DevTools, "Player Menu")
            {
                OnOpen = () =>
                {
                    // Spinners otherwise read game values only when constructed, so refreshing
                    // here keeps them current after values change during play.
                    foreach (var core in CoreItems)
                        core.Value.Value = Game.PlayerPed.GetCoreValue(core.Value.Core);
                    foreach (var rank in RankItems)
                        rank.Value.Value = Game.PlayerPed.GetCoreRank(rank.Value.Core);

                    return Task.FromResult(0);
                }
            };

            var godMode = new MenuItemToggle(client, PlayerMenu)
            {
                Label = "God Mode",
                Toggle = async (bool state) => { Game.PlayerPed.IsInvincible = state; }
            };
            PlayerMenu.Add(godMode);

            var stamina = new MenuItemToggle(client, PlayerMenu)
            {
                Label = "Infinite Stamina",
                Toggle = async (bool state) => { InfiniteStamina = state; }
            };
            PlayerMenu.Add(stamina);

            /**
             * Model Menu
             */
            var model = new Menu.Menu(client, PlayerMenu, "Change Model");
            var modelHashes = new List<PedHash>();

            foreach (PedHash hash in Enum.GetValues(typeof(PedHash)))
                modelHashes.Add(hash);

            var modelCount = modelHashes.Count;

            var modelItems = new List<MenuItemSelectModel>();
            var modelPosition = 0;

            // Sorted by enum name as text. Positions number 1..N in that order, where N is the
            // total PedHash count.
            foreach (var hash in modelHashes.OrderBy(p => $"{p}"))
                modelItems.Add(new MenuItemSelectModel(client, model, hash, ++modelPosition, modelCount));

            modelItems.ForEach(model.Add);

            var modelMenu = new MenuItemSubMenu(client, PlayerMenu, model)
            {
                Label = "Change Ped Model"
            };
            PlayerMenu.Add(modelMenu);

            /*
             * Outfit Changer
             */
            OutfitItem = new MenuItemSpinnerInt(client, PlayerMenu, 0, 0, 255, 1)
            {
                Label = "Change Ped Outfit",
                Activate = async () => { Game.PlayerPed.Outfit = OutfitItem.Value; }
            };
            PlayerMenu.Add(OutfitItem);

            /*
             * Core and Rank Changers
             */
            const int coreCount = 3;

            // Casts 0, 1 and 2 to PedCore and adds a value spinner, then a rank spinner, for each,
            // so the menu shows them in pairs.
            for (var i = 0; i < coreCount; ++i)
            {
                var core = new MenuItemSpinnerCore(client, PlayerMenu, (PedCore)i);
                PlayerMenu.Add(core);

                CoreItems.Add((PedCore)i, core);

                var coreRank = new MenuItemSpinnerRank(client, PlayerMenu, (PedCore)i);
                PlayerMenu.Add(coreRank);

                RankItems.Add((PedCore)i, coreRank);
            }

            Scale = new MenuItemSpinnerFloat(client, PlayerMenu, 1f, .01f, 100f, .05f)
            {
                Label = "Ped Scale",
                Activate = () =>
                {
                    Game.PlayerPed.Scale = Scale.Value;
                    return Task.FromResult(0);
                }
            };
            PlayerMenu.Add(Scale);

            var currentMenu = new MenuItemSubMenu(client, Client.DevTools, PlayerMenu)
            {
                Label = "Player Menu"
            };
            Client.DevTools.Add(currentMenu);

            Client.RegisterTickHandler(OnTick);
        }

        private void OnTick(object obj, EventArgs e)
        {
            try
            {
                if (!InfiniteStamina) return;

                // Runs every tick while the flag is set, passing the player's handle and 100.
                RDR2.Native.Function.Call(unchecked((RDR2.Native.Hash)0xC41F4B6E23FE6A4A), Game.Player.Handle, 100f);
            }
            catch (Exception ex)
            {
                Log.Info($"{ex}");
            }
        }

        private class MenuItemSpinnerCore : MenuItemSpinnerInt
        {
            internal PedCore Core { get; }

            /// <summary>
            /// Starts at the core's current game value, with a range of 0..100 in steps of 5.
            /// </summary>
            public MenuItemSpinnerCore(Client client, Menu.Menu parent, PedCore core) : base(client, parent, Game.PlayerPed.GetCoreValue(core), 0, 100, 5)
            {
                Core = core;

                Label = $"{core}";
                Activate += () =>
                {
                    Log.Info($"Setting {Core} Value to {Value}");

                    Game.PlayerPed.SetCoreValue(Core, Value);
                    return Task.FromResult(0);
                };
            }
        }

        private class MenuItemSpinnerRank : MenuItemSpinnerInt
        {
            internal PedCore Core { get; }

            /// <summary>
            /// Rank spinner ranges 0..7 in steps of 1 and is initialised from the game's current
            /// rank.
            /// </summary>
            public MenuItemSpinnerRank(Client client, Menu.Menu parent, PedCore core) : base(client, parent, Game.PlayerPed.GetCoreRank(core), 0, 7, 1)
            {
                Core = core;

                Label = $"{core} Rank";
                Activate += () =>
                {
                    Log.Info($"Setting {Core} Rank to {Value}");

                    Game.PlayerPed.SetCoreRank(Core, Value);
                    return Task.FromResult(0);
                };
            }
        }

        private class MenuItemSelectModel : MenuItem
        {
            /// <summary>
            /// Static, so it is shared by all model items and only one model is held as requested
            /// at a time.
            /// </summary>
            private static Model _currentModel;

            public MenuItemSelectModel(Client client, Menu.Menu parent, PedHash hash, int index, int count) : base(client, parent)
            {
                Left += OnLeft;
                Right += OnRight;

                // On highlighting an item, the previous request is released and the highlighted
                // model is requested, so it is already loading before Activate swaps to it.
                Select += () =>
                {
                    if (_currentModel != null) _currentModel.MarkAsNoLongerNeeded();

                    _currentModel = new Model(hash);
                    _currentModel.Request();
                    return Task.FromResult(0);
                };

                Activate = async () =>
                {
                    // Awaits the model change, then logs whether it succeeded along with the hash
                    // in hex.
                    var success = await Game.Player.ChangeModel(hash);
                    Log.Info($"Changing Ped Model to {hash} (0x{(uint)hash:X}) was {(success ? "" : "un")}successful.");
                };

                Label = Enum.GetName(typeof(PedHash), hash) ?? "";
                Description = $"[{index:n0}/{count:n0}] - 0x{(uint)hash:X}";
            }

            /// <summary>
            /// Net effect moves eleven entries back: from index 30 the value goes to 8, then to 19.
            /// </summary>
            private async Task OnLeft()
            {
                Parent.CurrentIndex -= 22;
                Parent.CurrentIndex += 11;
            }

            /// <summary>
            /// Net effect moves eleven entries forward: from index 30 the value goes to 52, then to
            /// 41.
            /// </summary>
            private async Task OnRight()
            {
                Parent.CurrentIndex += 22;
                Parent.CurrentIndex -= 11;
            }
        }
    }
}
