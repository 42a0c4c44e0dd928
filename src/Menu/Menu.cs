/*
 * Keeps a list of menu items sorted by descending Priority, tracks a selection that counts only
 * visible items, and keeps a window of positions around that selection for display. Add and Remove
 * re-sort the list and then reassign CurrentIndex. The CurrentIndex setter wraps the index, moves
 * the viewport bounds and selects the matching item. GetViewport filters the visible items by
 * their position against those bounds. Parent, Title and the OnOpen and OnClose callbacks are only
 * stored here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Renbedor.DevTools.Classes.Menu
{
    public class Menu : List<MenuItem>
    {
        public const int MaxViewportItems = 10;
        private int _viewportMax = MaxViewportItems;

        private int _currentIndex;
        private int _viewportMin;
        private int _priorityIdx;

        public Menu(Client client, Menu parent, string title)
        {
            Client = client;
            Parent = parent;
            Title = title;
        }

        public Menu Parent { get; set; }

        public int CurrentIndex
        {
            get
            {
                // With no visible items this yields -1, because the upper bound VisibleItemCount -
                // 1 is then below zero.
                return Math.Min(Math.Max(_currentIndex, 0), VisibleItemCount - 1);
            }
            set
            {
                var visibleItems = VisibleItemCount;
                if (visibleItems == 0)
                {
                    _currentIndex = 0;
                    return;
                }

                // Going past the end wraps to the start, so 5 with 5 visible items gives 0. Any
                // negative result, such as -1 or -3, goes to the last item rather than wrapping
                // back by its amount.
                int newIdx = value % visibleItems;
                if (newIdx < 0)
                    newIdx = visibleItems - 1;
                _currentIndex = newIdx;

                // Viewport bounds are positions among visible items. Moving to or above the top of
                // the window pulls the window up so that it starts at the selection.
                if (_viewportMin >= newIdx)
                {
                    _viewportMin = newIdx;
                    // With 20 visible items and newIdx 0 this sets the bounds to 0 and 10.
                    _viewportMax = Math.Min(visibleItems - 1, newIdx + MaxViewportItems);
                }

                if (_viewportMin <= newIdx - MaxViewportItems - 1)
                    _viewportMin = Math.Max(0, newIdx - MaxViewportItems);
                if (_viewportMax <= newIdx)
                {
                    _viewportMax = newIdx;
                    _viewportMin = Math.Max(0, newIdx - MaxViewportItems);
                }
                if (_viewportMax - _viewportMin < MaxViewportItems || _viewportMax > newIdx + MaxViewportItems - 1)
                    _viewportMax = Math.Min(visibleItems - 1, newIdx + MaxViewportItems);
                
                if (Count > 0)
                {
                    // The index is applied to the visible items only, so hidden items are skipped
                    // when choosing CurrentItem.
                    CurrentItem = this.Where(i => i.IsVisible).ElementAt(_currentIndex % VisibleItemCount);
                    CurrentItem.Select();
                }
            }
        }

        /// <summary>
        /// Each read decrements first and returns -1, -2 and so on, so items given these values
        /// sort after ones given earlier.
        /// </summary>
        protected internal int PriorityIndex => --_priorityIdx;
        public MenuItem CurrentItem { get; private set; }

        public int VisibleItemCount => this.Count(i => i.IsVisible);

        public virtual string Title { get; set; }

        protected Client Client { get; }
        public Func<Task> OnClose = () => Task.FromResult(0);
        public Func<Task> OnOpen = () => Task.FromResult(0);

        public IEnumerable<MenuItem> GetViewport()
        {
            int idx = 0;
            return this.Where(i =>
            {
                if (i.IsVisible)
                {
                    // The non-short-circuit & makes idx++ run for every visible item. This keeps
                    // idx equal to the item's visible position even while the item is still above
                    // the window.
                    return idx >= _viewportMin & idx++ <= _viewportMax;
                }
                return false;
            });
        }

        public new void Add(MenuItem item)
        {
            base.Add(item);
            Sort((a, b) => b.Priority - a.Priority);
            // Reassigning the same value re-runs the setter, so the viewport and CurrentItem
            // follow the new order.
            CurrentIndex = _currentIndex;
        }

        public new bool Remove(MenuItem item)
        {
            bool ret = base.Remove(item);
            if (ret)
                Sort((a, b) => b.Priority - a.Priority);
            // Runs even when nothing was removed, which still refreshes the viewport and
            // CurrentItem.
            CurrentIndex = _currentIndex;
            return ret;
        }
    }
}
