/*
 * Menu row that cycles through a list of options with Left and Right. It shows the selected option
 * as detail text and fires Activate after each change.
 */
using System.Collections.Generic;
using System.Linq;

namespace Renbedor.DevTools.Classes.Menu
{
    public class MenuItemSpinner<T> : MenuItem
    {
        private int _selectedIndex;
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                _selectedIndex = value;
                // Out-of-range indices wrap around. With 3 options, 3 becomes 0 and -1 becomes 2.
                // With no options the index becomes 0 and SelectedItem keeps its old value.
                if (_selectedIndex >= Options.Count){
                    _selectedIndex = 0;
                }else if (_selectedIndex < 0) _selectedIndex = Options.Count - 1;

                if (Options.Count > 0)
                {
                    SelectedItem = Options.ElementAt(_selectedIndex);
                }
            }
        }
        public T SelectedItem { get; private set; }

        /// <summary>
        /// Blank only when SelectedItem is null. A value-type T always shows its value.
        /// </summary>
        public override string Detail => SelectedItem != null ? $"← {SelectedItem} →" : "";
        protected virtual List<T> Options { get;} = new List<T>();
        
        public MenuItemSpinner(Client client, Menu parent, List<T> options = null) : base(client, parent)
        {
            // These are chained onto the base no-ops, so stepping the index also runs whatever
            // Activate holds.
            Left += async () => { SelectedIndex--; await Activate(); };
            Right += async () => { SelectedIndex++; await Activate(); };
            if (options != null) AddRange(options);
        }

        public void Add(T item)
        {
            Options.Add(item);
            // Reapplying the current index refreshes SelectedItem and re-wraps it after the list
            // changes.
            SelectedIndex = _selectedIndex;
        }

        public void Remove(T item)
        {
            if (Options.Remove(item)) SelectedIndex = _selectedIndex;
        }
        
        public void AddRange(IEnumerable<T> items)
        {
            Options.AddRange(items);
            SelectedIndex = _selectedIndex;
        }

        public IEnumerable<T> GetOptions()
        {
            // Returns a copy, so callers cannot change the options directly.
            return new List<T>(Options);
        }
    }
}
