/*
 * Base row of a menu: it holds a label, optional detail text and description, and draws itself as
 * a highlighted box with text. Behaviour comes from four delegates that the controller and
 * subclasses invoke or extend.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Renbedor.DevTools.Classes.External;
using Renbedor.DevTools.Classes.Util;

namespace Renbedor.DevTools.Classes.Menu
{
    public class MenuItem
    {
        public Menu Parent { get; }
        protected Client Client { get; }
        public virtual int Priority { get; set; }
        /// <summary>
        /// Needs a non-null Parent.
        /// </summary>
        public bool IsSelected => Parent.CurrentItem == this;
        public virtual string Label { get; set; } = string.Empty;
        public virtual string Detail { get; set; } = string.Empty;
        public virtual string Description { get; set; } = string.Empty;
        public virtual bool IsVisible { get; set; } = true;
        /// <summary>
        /// Each action defaults to a no-op, so callers can invoke it without a null check, and
        /// subclasses can chain onto it with += or replace it with =.
        /// </summary>
        internal Func<Task> Select = async () => { };
        internal Func<Task> Activate = async () => { };
        internal Func<Task> Left = async () => { };
        internal Func<Task> Right = async () => { };

        public static readonly Color ItemBg = Color.FromArgb(60, 255, 255, 255);
        public static readonly Color ItemActiveBg = Color.FromArgb(180, 255, 255, 255);
        public static readonly Color ItemFg = Color.FromArgb(220, 0, 0, 0);
        public static readonly Color ItemActiveFg = Color.FromArgb(255, 0, 0, 0);


        public MenuItem(Client client, Menu parent)
        {
            Client = client;
            Parent = parent;
            // Copies the parent's PriorityIndex at construction. It stays 0 when there is no
            // parent.
            if (Parent != null) Priority = Parent.PriorityIndex;
        }

        public virtual void Render(float offsetX, float offsetY, float textScale)
        {
            // The background is always centred on MenuCenterX, whatever offsetX is passed.
            UiHelper.DrawTexture("boot_flow", "SELECTION_BOX_BG_1D",
                new RDR2.Math.Vector2(MenuController.MenuCenterX, offsetY),
                new RDR2.Math.Vector2(MenuController.ItemWidth, MenuController.ItemHeight), 0f,
                IsSelected ? ItemActiveBg : ItemBg);

            // Moves the text up a quarter of the row height and down a third of the gap, relative
            // to the row's offsetY.
            var verticalOffset = offsetY - MenuController.ItemHeight / 4 +
                                 MenuController.ItemOffset / 3;
            // The label sits 0.003125 in from the left edge of the row, at offsetX minus half of
            // ItemWidth.
            UiHelper.DrawText(Label, offsetX + 0.003125f - MenuController.ItemWidth / 2,
                verticalOffset,
                textScale, IsSelected ? ItemActiveFg : ItemFg);

            var detail = Detail;
            // Empty detail text is not drawn.
            if (!detail.Any()) return;
            UiHelper.DrawText(detail, offsetX + 0.003125f + MenuController.ItemWidth / 3,
                verticalOffset,
                textScale, IsSelected ? ItemActiveFg : ItemFg, true);
        }
    }
}
