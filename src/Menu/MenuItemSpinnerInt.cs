/*
 * Menu row holding an integer that Left and Right step by Step within Min..Max, wrapping past
 * either end and then running Activate.
 */
using System;

namespace Renbedor.DevTools.Classes.Menu
{
    internal class MenuItemSpinnerInt : MenuItemSpinner<int>
    {
        private int _value;
        public int Min { get; }
        public int Max { get; }
        public int Step { get; }

        public virtual int Value
        {
            get => _value;
            set
            {
                _value = value;
                // With min 1, max 10 and step 3, stepping right from 10 gives 13, which wraps to 1
                // instead of clamping.
                if (_value < Min) _value = Max;
                if (_value > Max) _value = Min;
            }
        }

        public override string Detail => $"← {Value:n0} →";

        public MenuItemSpinnerInt(Client client, Menu parent, int value, int min, int max, int step = 1) : base(client,
            parent)
        {
            Min = min;
            Max = max;
            Step = step;
            // Clamped on construction, bypassing the wrap in the setter.
            _value = Math.Min(Math.Max(value, min), max);

            // Assigning with = discards the inherited spinner handlers, so the option index never
            // moves, and Value is all that the row shows and changes.
            Left = async () =>
            {
                Value -= Step;
                await Activate();
            };
            Right = async () =>
            {
                Value += Step;
                await Activate();
            };
        }
    }
}
