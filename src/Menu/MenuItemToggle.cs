using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renbedor.DevTools.Classes.Menu
{
    /// <summary>
    /// Two-option spinner, Disabled or Enabled. Each activation or step calls Toggle with true when
    /// Enabled is selected, so Toggle must be set before use.
    /// </summary>
    internal class MenuItemToggle : MenuItemSpinner<string>
    {
        private static readonly List<string> ToggleOptions = new List<string> {"Disabled", "Enabled"};
        public Func<bool, Task> Toggle;
        
        public MenuItemToggle(Client client, Menu parent) : base(client, parent, ToggleOptions)
        {
            Activate += async () => await Toggle(SelectedIndex == 1);
        }
    }
}
