/*
 * Menu row holding a float that Left and Right step by Step within Min..Max, wrapping at the ends
 * and firing Activate after each step.
 */
using System;

namespace Renbedor.DevTools.Classes.Menu
{
    internal class MenuItemSpinnerFloat : MenuItem
    {
        private float _value;
        public float Min { get; }
        public float Max { get; }
        public float Step { get; }

        public virtual float Value
        {
            get => _value;
            set
            {
                _value = value;
                // Wraps instead of clamping. With min 0, max 1 and step 0.25, stepping left from 0
                // gives -0.25, which becomes 1.
                if (_value < Min) _value = Max;
                if (_value > Max) _value = Min;
            }
        }

        public override string Detail => $"← {Value:n3} →";

        public MenuItemSpinnerFloat(Client client, Menu parent, float value, float min, float max, float step) : base(
            client, parent)
        {
            Min = min;
            Max = max;
            Step = step;
            // The starting value is clamped, not wrapped, since it is written straight to the
            // field.
            _value = Math.Min(Math.Max(value, min), max);

            // Assignment replaces the base no-ops instead of chaining onto them.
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
