/*
 * Adds a Weather submenu to the world menu. It has a persistence toggle and a spinner listing
 * every WeatherType value. Activating the spinner sets the weather once. While persistence is on,
 * the tick handler reapplies the spinner's selection every tick, so the chosen weather holds even
 * if the game changes it.
 */
using System;
using System.Collections.Generic;
using Renbedor.DevTools.Classes.External;
using Renbedor.DevTools.Classes.Menu;
using Renbedor.DevTools.Classes.Util;

namespace Renbedor.DevTools.Classes
{
    public class WeatherController : ClientAccessor
    {
        private MenuItemSpinner<string> PersistentItem;
        private MenuItemSpinner<WeatherType> WeatherTypes;
        /// <summary>
        /// Read on every tick. In this class it is set only by activating the persistence item.
        /// </summary>
        public bool IsPersistent { get; set; }

        public WeatherController(Client client) : base(client)
        {
            var weatherMenu = new Menu.Menu(client, Client.GameWorld.WorldMenu, "Weather");
            this.PersistentItem = new MenuItemSpinner<string>(client, weatherMenu, new List<string>()
            {
                "Disabled",
                "Enabled"
            })
            {
                Label = "Persistent Weather",
                Activate = async () =>
                {
                    // Index 1 is "Enabled".
                    IsPersistent = PersistentItem.SelectedIndex == 1;
                }
            };
            weatherMenu.Add(PersistentItem);
            var values = new List<WeatherType>();
            // Values appear in the order Enum.GetValues returns them.
            foreach (WeatherType weatherType in Enum.GetValues(typeof(WeatherType)))
                values.Add(weatherType);
            WeatherTypes = new MenuItemSpinner<WeatherType>(client, weatherMenu, values)
            {
                Label = "Weather Type",
                Activate = async () =>
                {
                    World.CurrentWeather = WeatherTypes.SelectedItem;
                }
            };
            weatherMenu.Add(WeatherTypes);
            var gameWorldSubItem = new MenuItemSubMenu(client, Client.GameWorld.WorldMenu, weatherMenu) { Label = "Weather Control" };
            Client.GameWorld.WorldMenu.Add(gameWorldSubItem);
            Client.RegisterTickHandler(OnTick);
        }

        private void OnTick(object obj, EventArgs e)
        {
            try
            {
                // With persistence off, the tick does nothing and the game's weather is left
                // alone.
                if (!IsPersistent) return;
                // Uses the spinner's current SelectedItem rather than a stored copy.
                World.CurrentWeather = WeatherTypes.SelectedItem;
            }
            catch (Exception exception)
            {
                // Logged so an exception does not leave the tick handler.
                Log.Info($"{exception}");
            }
        }
    }
}
