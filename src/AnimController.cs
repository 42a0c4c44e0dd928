/*
 * Builds an "Animation Menu" under the DevTools root and keeps no state of its own after
 * construction. Each key in AnimationData.Scenarios becomes a submenu, with one item per scenario
 * that starts it on the player ped. Two more items stop the ped's tasks, one gently and one at
 * once. Everything is wired in the constructor, so the menu exists as soon as Client creates this
 * controller.
 */
using System;
using System.Threading.Tasks;
using Renbedor.DevTools.Classes.External;
using Renbedor.DevTools.Classes.External.Util;
using Renbedor.DevTools.Classes.Menu;
using Renbedor.DevTools.Classes.Util;

#pragma warning disable 1998

namespace Renbedor.DevTools.Classes
{
    internal class AnimController : ClientAccessor
    {
        public AnimController(Client client) : base(client)
        {
            var menu = new Menu.Menu(client, Client.DevTools, "Animation Menu");
            foreach (var kvp in AnimationData.Scenarios)
            {
                var sceneMenu = new Menu.Menu(client, menu, kvp.Key);
                // index is pre-incremented when each item is built, so positions are 1-based: the
                // third of twelve scenarios shows "[3/12]".
                int index = 0;
                int count = kvp.Value.Count;
                foreach (var scenario in kvp.Value)
                {
                    sceneMenu.Add(new MenuItemScenario(client, sceneMenu, scenario, ++index, count));
                }

                menu.Add(new MenuItemSubMenu(client, menu, sceneMenu)
                {
                    Label = kvp.Key
                });
            }

            menu.Add(new MenuItem(client, menu)
            {
                Label = "Clear Animation",
                Activate = () =>
                {
                    Game.PlayerPed.Tasks.ClearAll();

                    return Task.FromResult(0);
                }
            });

            menu.Add(new MenuItem(client, menu)
            {
                Label = "Clear Animation Immediately",
                Activate = () =>
                {
                    Game.PlayerPed.Tasks.ClearAllImmediately();

                    return Task.FromResult(0);
                }
            });

            this.Client.DevTools.Add(new MenuItemSubMenu(client, this.Client.DevTools, menu)
            {
                Label = "Animation Menu"
            });
        }

        /// <summary>
        /// One menu entry per scenario name; its label is the name itself and its description its
        /// position within the group.
        /// </summary>
        private class MenuItemScenario : MenuItem
        {
	        private int Index { get; }
	        private int Count { get; }

	        private string Scenario { get; }

            public override string Label => Scenario;

            public override string Description => $"[{Index}/{Count}]";

            public MenuItemScenario(Client client, Menu.Menu parent, string scenario, int index, int count)
                : base(client, parent)
            {
                Index    = index;
                Count    = count;
                Scenario = scenario;

                Activate = () =>
                {
					// The ped's tasks are cleared at once before the scenario starts, so each
					// activation begins from a cleared task state.
					Game.PlayerPed.Tasks.ClearAllImmediately();
					Game.PlayerPed.Tasks.StartScenarioInPlace(scenario, true, -1082130432);

					return Task.FromResult(0);
                };

                // Left and Right move the current menu's selection by 11 entries, paging through
                // long scenario lists; any bounds handling of CurrentIndex is left to Menu.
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
