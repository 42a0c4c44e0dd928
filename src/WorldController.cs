/*
 * Builds a World Menu, hangs it under the client's DevTools menu, and drives game natives from its
 * items. The World Menu holds a warp submenu made from a fixed table of named positions, a
 * map-reveal toggle, and a time submenu with hour, minute and second spinners and a date stepper.
 * A tick handler registered at the end of construction keeps the time spinners in line with the
 * game clock whenever a menu is open. While the warp menu is current, the same handler re-sorts it
 * by distance from the player, so the nearest locations stay at the top.
 */
using System;
using System.Collections.Generic;
using Renbedor.DevTools.Classes.External;
using Renbedor.DevTools.Classes.Menu;
using Renbedor.DevTools.Classes.Util;
using RDR2;
using RDR2.Math;
using RDR2.Native;

namespace Renbedor.DevTools.Classes
{
    /// <summary>
    /// Uses the Client from ClientAccessor to reach the DevTools menu, the menu state and tick
    /// registration.
    /// </summary>
    internal class WorldController : ClientAccessor
    {
        /// <summary>
        /// Maps each warp label to a world position. Every entry becomes one MenuItemTeleport, and
        /// on-screen order comes from that item's distance-based Priority rather than from this
        /// table.
        /// </summary>
        private static readonly Dictionary<string, Vector3> Teleports = new Dictionary<string, Vector3>
        {
            {"Emerald Ranch Fence", new Vector3(1417.81f, 268.029f, 89.61939f)},
            {"UFO Cult House", new Vector3(1469.52f, 803.951f, 100.2557f)},
            {"Rhodes", new Vector3(1232.2f, -1251.082f, 73.67761f)},
            {"Rhodes Sheriff Station", new Vector3(1359.57f, -1301.451f, 77.76768f)},
            {"Braithwaite Manor", new Vector3(1010.876f, -1741.402f, 46.57274f)},
            {"Caliga Hall", new Vector3(1748.702f, -1373.008f, 44.0747f)},
            {"Saint Denis Entrance", new Vector3(2209.55f, -1346.312f, 45.27959f)},
            {"Saint Denis Police Dept. HQ", new Vector3(2519.428f, -1309.517f, 48.98454f)},
            {"Cornwall Freight", new Vector3(2327.492f, -1502.415f, 46.1568f)},
            {"Saint Denis Paperboy", new Vector3(2683.75f, -1401.463f, 46.36118f)},
            {"Saint Denis Post Office", new Vector3(2747.489f, -1403.771f, 46.19326f)},
            {"Schiffer Brewery", new Vector3(2626.12f, -1219.229f, 53.24068f)},
            {"Holdern Barber", new Vector3(2663.256f, -1182.402f, 53.18857f)},
            {"Theatre Raleur", new Vector3(2531.464f, -1271.804f, 49.19448f)},
            {"Park Gazebo (Dominos)", new Vector3(2520.078f, -1250.076f, 50.04135f)},
            {"Milliners (Clothes)", new Vector3(2552.012f, -1176.567f, 53.31113f)},
            {"Dr. Joseph R Barnes MD (Doctor)", new Vector3(2725.036f, -1240.16f, 49.92598f)},
            {"Kuo Chao and Co (Guns)", new Vector3(2724.049f, -1283.322f, 49.40884f)},
            {"Horner & Co General Store", new Vector3(2818.999f, -1311.311f, 46.73164f)},
            {"Saint Denis Trapper", new Vector3(2831.327f, -1227.607f, 47.64871f)},
            {"Saint Denis Fence", new Vector3(2849.203f, -1203.044f, 47.69017f)},
            {"Doyle's Tavern", new Vector3(2792.428f, -1176.044f, 47.94574f)},
            {"Marcel Beliveau (Photography)", new Vector3(2734.56f, -1111.32f, 48.886f)},
            {"Fontana Theatre", new Vector3(2683.059f, -1365.805f, 47.46802f)},
            {"Sisika Penitentiary", new Vector3(3348.683f, -638.0973f, 44.96667f)},
            {"Van Horn", new Vector3(2983.453f, 430.1495f, 51.17514f)},
            {"Van Horn Lighthouse", new Vector3(3034.832f, 434.7511f, 63.76252f)},
            {"Better than my dog Crashed Boat", new Vector3(3587.613f, 1412.363f, 41.64923f)},
            {"Annesburg", new Vector3(2904.359f, 1248.796f, 44.87444f)},
            {"Annesburg Mines", new Vector3(2811.507f, 1350.15f, 71.40894f)},
            {"Willard's Rest (and Waterfalls)", new Vector3(2962.594f, 2206.05f, 165.28f)},
            {"Doverhill (Tesla Coil)", new Vector3(2528.704f, 2289.213f, 176.5529f)},
            {"Ambarino Sign", new Vector3(1977.034f, 1782.974f, 191.9565f)},
            {"Veteran's Homestead", new Vector3(1695.533f, 1517.754f, 146.7536f)},
            {"Grizzlies Train Station", new Vector3(571.468f, 1709.604f, 187.5574f)},
            {"Barrow Lagoon", new Vector3(-1022f, 1682.601f, 242.16f)},
            {"Mount Hagen", new Vector3(-1504.354f, 1246.983f, 313.6838f)},
            {"Frozen Couple", new Vector3(-1596.301f, 1838.177f, 299.4421f)},
            {"Grizzlies Camp (Tutorial Area)", new Vector3(-1343.551f, 2425.946f, 307.401f)},
            {"Monto's Rest (Building Camp)", new Vector3(-1389.246f, -235.019f, 98.85804f)},
            {"Fort Wallace", new Vector3(361.9109f, 1461.287f, 179.1984f)},
            {"Valentine Sheriff Station", new Vector3(-278.213f, 807.0493f, 119.3001f)},
            {"Strawberry", new Vector3(-1731.424f, -412.8991f, 154.8665f)},
            {"Strawberry Sheriff Station", new Vector3(-1809.929f, -349.4927f, 164.6559f)},
            {"Tanner's Reach", new Vector3(-2370.169f, -1595.121f, 154.0955f)},
            {"Swadlass Point", new Vector3(-2573.097f, -1371.527f, 149.7119f)},
            {"Upper Montana River", new Vector3(-2003.776f, -1058.094f, 77.02791f)},
            {"Manzanita Post", new Vector3(-1962.597f, -1614.492f, 116.0333f)},
            {"Native Attack Site", new Vector3(-2037.5f, -1917.05f, 110.0584f)},
            {"Macfarlane's Ranch", new Vector3(-2333.046f, -2350.934f, 63.20441f)},
            {"Roots Chapel", new Vector3(-3322.746f, -2833.402f, -6.234448f)},
            {"Armadillo", new Vector3(-3665.942f, -2612.436f, -14.08435f)},
            {"Benedict Point", new Vector3(-5245.894f, -3470.666f, -22.09236f)},
            {"Tumbleweed", new Vector3(-5517.369f, -2936.822f, -2.219431f)},
            {"Rathskeller Fork", new Vector3(-5165.07f, -2143f, 11.77451f)},
            {"Ridgewood Farm", new Vector3(-4823.536f, -2711.376f, -13.74686f)},
            {"Mercer Station", new Vector3(-4352.891f, -3052.899f, -11.10605f)},
            {"Fort Mercer", new Vector3(-4217.846f, -3514.631f, 36.98917f)},
            {"Gaptooth Breach", new Vector3(-6000.759f, -3319.304f, -21.72188f)},
            {"Guarma Beach", new Vector3(1997.5f, -4499.8f, 41.77451f)},
            {"Guarma Fort", new Vector3(999.9135f, -6749.732f, 63.12262f)},
            {"Greenery", new Vector3(285.468f, 3279.313f, 284.6352f)},
            {"Large rockbed", new Vector3(729.1176f, 3606.841f, 254.0442f)},
            {"Edge of the Universe", new Vector3(898.1352f, 4093.004f, 286.8473f)},
            {"Sand Mountain", new Vector3(4260.685f, 3583.579f, 45.71803f)},
            {"Beach", new Vector3(4235.681f, 2051.988f, 43.71272f)},
            {"Gaptooth Breach Mineshaft", new Vector3(-5980.294f, -3119.829f, -31.03045f)}
        };

        public WorldController(Client client) : base(client)
        {
            // The World Menu is created first because every submenu and item below names it, or a
            // child of it, as parent.
            WorldMenu = new Menu.Menu(client, Client.DevTools, "World Menu");

            // warp menu
            WarpMenu = new Menu.Menu(Client, WorldMenu, "Warp Menu");
            foreach (var kvp in Teleports)
            {
                // Each teleport item is also kept in TeleportMenuItems alongside being added to
                // the warp menu.
                var item = new MenuItemTeleport(client, WarpMenu, kvp.Key, kvp.Value);
                TeleportMenuItems.Add(item);
                WarpMenu.Add(item);
            }
            // Links the warp menu into the World Menu so that it can be opened from there.
            WorldMenu.Add(new MenuItemSubMenu(Client, WorldMenu, WarpMenu) {Label = "Warp Menu"});

            // reveal map
            var itemMap = new MenuItemToggle(client, WorldMenu) {Label = "Reveal Entire Map"};
            // The toggle's on or off state is passed straight to SET_MINIMAP_HIDE_FOW.
            itemMap.Toggle = async state => Function.Call(Hash.SET_MINIMAP_HIDE_FOW, state);
            WorldMenu.Add(itemMap);
            
            // time menu
            var timeMenu = new Menu.Menu(Client, WorldMenu, "Time Menu");

            var itemFreeze = new MenuItemToggle(client, timeMenu) {Label = "Freeze Time"};
            // The boolean is turned into 1 or 0 for PAUSE_CLOCK.
            itemFreeze.Toggle = async state => Function.Call(Hash.PAUSE_CLOCK, state ? 1 : 0, 0);
            timeMenu.Add(itemFreeze);

            // The spinners start from the clock at construction, with hours limited to 0–23 and
            // minutes and seconds to 0–59.
            var now = World.CurrentTime;
            ItemHour = new MenuItemSpinnerInt(Client, timeMenu, now.Hours, 0, 23) {Label = "Current Hour"};
            // Only the hour comes from the spinner. The minutes and seconds are re-read from the
            // clock at activation so that they are kept.
            ItemHour.Activate = async () =>
            {
                var time = World.CurrentTime;
                Function.Call(Hash.SET_CLOCK_TIME, ItemHour.Value, time.Minutes, time.Seconds, 0, 0);
            };
            ItemMinute = new MenuItemSpinnerInt(Client, timeMenu, now.Minutes, 0, 59) {Label = "Current Minute"};
            ItemMinute.Activate = async () =>
            {
                var time = World.CurrentTime;
                Function.Call(Hash.SET_CLOCK_TIME, time.Hours, ItemMinute.Value, time.Seconds, 0, 0);
            };
            ItemSecond = new MenuItemSpinnerInt(Client, timeMenu, now.Seconds, 0, 59) {Label = "Current Second"};
            ItemSecond.Activate = async () =>
            {
                var time = World.CurrentTime;
                Function.Call(Hash.SET_CLOCK_TIME, time.Hours, time.Minutes, ItemSecond.Value, 0, 0);
            };
            timeMenu.Add(ItemHour);
            timeMenu.Add(ItemMinute);
            timeMenu.Add(ItemSecond);

            // Shows and steps the in-game calendar date rather than the time of day.
            var itemDate = new MenuItemDate(client, timeMenu);
            timeMenu.Add(itemDate);

            var itemTimeMenu = new MenuItemSubMenu(Client, WorldMenu, timeMenu) {Label = "Time Menu"};
            WorldMenu.Add(itemTimeMenu);

            // Attaches the World Menu to the main DevTools menu, so it appears as an entry there.
            var mainMenuItem = new MenuItemSubMenu(Client, Client.DevTools, WorldMenu) {Label = "World Menu"};
            Client.DevTools.Add(mainMenuItem);

            // Registered last, after every item that OnTick reads has been created and assigned.
            Client.RegisterTickHandler(OnTick);
        }

        public Menu.Menu WorldMenu { get; }

        /// <summary>
        /// Kept as properties because OnTick overwrites their values on every tick.
        /// </summary>
        private MenuItemSpinnerInt ItemHour { get; }
        private MenuItemSpinnerInt ItemMinute { get; }
        private MenuItemSpinnerInt ItemSecond { get; }

        private Menu.Menu WarpMenu { get; }
        private List<MenuItemTeleport> TeleportMenuItems { get; } = new List<MenuItemTeleport>();

        /// <summary>
        /// Runs once per tick. It does nothing while no menu is open, so the clock is only read
        /// while the menus could be showing it.
        /// </summary>
        private void OnTick(object obj, EventArgs evt)
        {
            try
            {
                // dynamically update the time display in the menu
                if (Client.Menus.CurrentMenu == null)
                    return;

                var now = World.CurrentTime;
                // Overwrites the spinner values with the live clock, so they follow the game time
                // even while the clock runs.
                ItemHour.Value = now.Hours;
                ItemMinute.Value = now.Minutes;
                ItemSecond.Value = now.Seconds;

                // Teleport priorities depend on where the player is, so the warp menu order can go
                // stale as the player moves and is sorted again here.
                if (Client.Menus.CurrentMenu == WarpMenu)
                {
                    Client.Menus.CurrentMenu.Sort((a, b) => b.Priority - a.Priority);
                    // Assigning CurrentIndex its own clamped value re-runs the setter. This
                    // recomputes the viewport and picks CurrentItem from the newly sorted order.
                    Client.Menus.CurrentMenu.CurrentIndex = Client.Menus.CurrentMenu.CurrentIndex;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failure on one tick is not thrown out of
                // the tick handler.
                Log.Info($"{ex}");
            }
        }

        /// <summary>
        /// Menu item whose detail text is the game date and whose Left and Right step it by one
        /// day.
        /// </summary>
        private class MenuItemDate : MenuItem
        {
            /// <summary>
            /// Formatted as day/month/year, zero-padded to two, two and four digits.
            /// </summary>
            public override string Detail => $"{World.CurrentDay:00}/{World.CurrentMonth:00}/{World.CurrentYear:0000}";

            /// <summary>
            /// Rebuilt from the world clock on each read, so stepping always starts from the
            /// current game date.
            /// </summary>
            private DateTime Date => new DateTime(World.CurrentYear, World.CurrentMonth, World.CurrentDay);

            public MenuItemDate(Client client, Menu.Menu parent) : base(client, parent)
            {
                Label = "Current Date";
                // Left and Right step one calendar day back or forward.
                Left += async () =>
                {
                    // AddDays handles month and year rollover, so stepping back from the first of
                    // a month lands on the last day of the previous month.
                    var date = Date.AddDays(-1);
                    World.SetClockDate(date.Day, date.Month, date.Year);
                };
                Right += async () =>
                {
                    var date = Date.AddDays(1);
                    World.SetClockDate(date.Day, date.Month, date.Year);
                };
            }
        }

        /// <summary>
        /// Warp entry that ranks itself by distance from the player and moves the player to its
        /// stored position when activated.
        /// </summary>
        private class MenuItemTeleport : MenuItem
        {
            private Vector3 Position { get; }
            /// <summary>
            /// Takes the square root of the squared distance and formats it with no decimals, so
            /// 1234.6 is shown as about 1,235 in cultures that group digits with commas.
            /// </summary>
            public override string Detail => $"({Math.Sqrt(Game.PlayerPed.Position.DistanceToSquared(Position)):n0}m)";
            /// <summary>
            /// Nearer positions get higher priority, and the menu's descending sort puts them
            /// first. For example, 120.7 m gives int.MaxValue - 120, which sorts ahead of
            /// int.MaxValue - 3000 for a point 3000 m away.
            /// </summary>
            public override int Priority => int.MaxValue - (int) Math.Floor(Math.Sqrt(Game.PlayerPed.Position.DistanceToSquared(Position)));

            public MenuItemTeleport(Client client, Menu.Menu parent, string label, Vector3 pos) : base(client, parent)
            {
                Label = label;
                Position = pos;
                Activate += async () =>
                {
                    // The fade and the matching 150 ms wait darken the screen before the player is
                    // moved.
                    Function.Call(Hash.DO_SCREEN_FADE_OUT, 150);
                    Script.Wait(150);

                    Game.PlayerPed.Position = Position;
                    // The player is frozen while LOAD_SCENE loads the area at the destination and
                    // is released after a 50 ms wait.
                    Game.PlayerPed.IsPositionFrozen = true;
                    Function.Call(Hash.LOAD_SCENE, Position.X, Position.Y, Position.Z);
                    Script.Wait(50);
                    Game.PlayerPed.IsPositionFrozen = false;

                    Function.Call(Hash.DO_SCREEN_FADE_IN, 150);

                    // Moves the warp menu's selection to its first entry. Once the next tick sorts
                    // the menu by distance, that entry is the nearest location.
                    Client.GameWorld.WarpMenu.CurrentIndex = 0;
                };
            }
        }
    }
}
