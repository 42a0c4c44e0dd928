/*
 * Menu row that opens a child menu. It is hidden while the child has nothing visible to show.
 */
namespace Renbedor.DevTools.Classes.Menu
{
    public class MenuItemSubMenu : MenuItem
    {
        public override string Label
        {
            get => _label;
            // The arrow is added on every set, and the getter returns the stored text.
            set => _label = value + " →";
        }

        public Menu Child { get; }
        public override bool IsVisible
        {
            get => _isVisible && Child.VisibleItemCount > 0;
            set => _isVisible = value;
        }
        
        private string _label;
        private bool _isVisible = true;

        public MenuItemSubMenu(Client client, Menu parent, Menu child) : base(client, parent)
        {
            Child = child;
            // The child's Parent is set to this row's menu, so Close from the child returns here.
            child.Parent = parent;
            Activate += async () => Client.Menus.CurrentMenu = child;
        }
    }
    
}
