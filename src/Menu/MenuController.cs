/*
 * Drives the on-screen developer menu: it opens, navigates and closes menus from key presses, and
 * draws the current menu on every tick. The controller shows only one Menu at a time, held in
 * CurrentMenu. Items move between menus by assigning that property, and Close walks back up
 * through Parent links. The first open starts a short fade that Render reads through the shared
 * _hideDisplayUntil time.
 */
using System;
using Renbedor.DevTools.Classes.External;
using Renbedor.DevTools.Classes.Util;
using RDR2;
using RDR2.Native;
using ClientAccessor = Renbedor.DevTools.Classes.ClientAccessor;
using Game = Renbedor.DevTools.Classes.External.Game;

namespace Renbedor.DevTools.Classes.Menu
{
    internal class MenuController : ClientAccessor
    {
        public const float ScaleY = 1f;
        public const float MenuX = 0.05f;
        public const float MenuCenterX = 0.16302083f;
        public const float MenuCenterY = 0.5f;
        public const float TitleY = 0.09259259f;
        public const float ItemWidth = 0.225f;
        public const float ItemHeight = 0.055555556f;
        public const float ItemOffset = 0.008333334f;
        public const float ItemStartY = 0.26292628f;
        public const float MenuLeftX = 0.05f;
        public const float DescStartY = 0.9111111f;
        public const float DescriptionScale = 0.3125f;
        public const float MenuWidth = 0.26258335f;
        public const float MenuHeight = 0.93333334f;
        public const float SeperatorOneY = 0.14166667f;
        public const float SeperatorTwoY = 0.14629629f;
        public const float SeperatorThreeY = 0.89166665f;
        public const float SeperatorFourY = 0.89629626f;
        public const float SeperatorHeight = 0.0018518518f;
        private Menu _currentMenu;
        /// <summary>
        /// The menu being shown, or null when closed. Assigning it calls OnClose on the old menu
        /// before OnOpen on the new one.
        /// </summary>
        public Menu CurrentMenu
        {
            get => _currentMenu;
            set
            {
                // The sound, texture loads, fade timer and radar hide only happen on a
                // closed-to-open change. Moving between submenus skips them.
                if (value != null && _currentMenu == null)
                {
                    Log.Info("Menu open");
                    Function.Call(Hash.PLAY_SOUND_FRONTEND, "INFO_HIDE", "Ledger_Sounds", true);
                    UiHelper.LoadTxd("menu_textures", 3000);
                    UiHelper.LoadTxd("boot_flow", 3000);
                    // Sets the fade-in deadline 300 ms ahead. Render turns the time left into an
                    // opacity.
                    _hideDisplayUntil = DateTime.UtcNow.AddSeconds(0.3);

                    Function.Call(Hash.DISPLAY_RADAR, false);
                }
                CurrentMenu?.OnClose();
                _currentMenu = value;
                value?.OnOpen();
            }
        }
        // ReSharper disable once InconsistentNaming
        public static readonly Color MenuBg = Color.FromArgb(200, 0, 0, 0);

        /// <summary>
        /// Starts in the past, so the menu is fully visible unless an open has just set a new
        /// deadline.
        /// </summary>
        private DateTime _hideDisplayUntil = DateTime.UtcNow;

        public MenuController(Client client) : base(client)
        {
            client.RegisterTickHandler(OnRenderTick);
            // Keys are ignored while the pause menu is up. While no menu is open, only F2 gets
            // through, so the other cases can assume CurrentMenu is set.
            Client.RegisterKeyDown((sender, evt) =>
            {
                if (Game.IsPauseMenuActive) return;
                if (CurrentMenu == null && evt.KeyCode != System.Windows.Forms.Keys.F2) return;

                switch (evt.KeyCode)
                {
                    case System.Windows.Forms.Keys.Back:
                        Close();
                        break;
                    case System.Windows.Forms.Keys.Return:
                        // The returned task is not awaited, so the key handler returns before
                        // async item work finishes.
                        CurrentMenu.CurrentItem.Activate();
                        break;
                    // F2 with a menu already open matches no case and does nothing.
                    case System.Windows.Forms.Keys.F2 when CurrentMenu == null:
                        CurrentMenu = Client.DevTools;
                        break;
                    case System.Windows.Forms.Keys.Up:
                        CurrentMenu.CurrentIndex--;
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, "NO", "HUD_DOMINOS_SOUNDSET", true);
                        break;
                    case System.Windows.Forms.Keys.Down:
                        CurrentMenu.CurrentIndex++;
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, "NO", "HUD_DOMINOS_SOUNDSET", true);
                        break;
                    case System.Windows.Forms.Keys.Left:
                        CurrentMenu.CurrentItem.Left();
                        break;
                    case System.Windows.Forms.Keys.Right:
                        CurrentMenu.CurrentItem.Right();
                        break;
                }
            });
        }

        /// <summary>
        /// Render errors are logged and swallowed so that one bad frame does not propagate out of
        /// the tick.
        /// </summary>
        private void OnRenderTick(object obj, EventArgs evt)
        {
            try
            {
                if (_currentMenu == null || Game.IsPauseMenuActive) return;
                Render();
            }
            catch (Exception e)
            {
                Log.Info($"{e}");
            }
        }

        /// <summary>
        /// Expects an open menu. A root menu, or all set to true, closes everything and restores
        /// the radar. Otherwise it steps back to the parent menu.
        /// </summary>
        public void Close(bool all = false)
        {
            if (all || CurrentMenu.Parent == null)
            {
                CurrentMenu = null;
                Function.Call(Hash.DISPLAY_RADAR, true);
                Function.Call(Hash.PLAY_SOUND_FRONTEND, "READ", "Ledger_Sounds", true);
            }
            else
            {
                CurrentMenu = CurrentMenu.Parent;
            }
        }

        public void Render()
        {
            // Opacity is 1 minus the milliseconds left divided by 250, clamped to 0..1. With 300
            // ms left it is -0.2, which becomes 0. With 100 ms left it is 0.6, and once the
            // deadline passes it is 1. The menu stays invisible for about 50 ms, then fades in
            // over 250 ms.
            var visibilityStartAlpha =
                Math.Min(
                    Math.Max(DateTime.UtcNow < _hideDisplayUntil
                            ? 1f - (float)(_hideDisplayUntil - DateTime.UtcNow).TotalMilliseconds / 250f
                            : 1f, 0f),
                    1f);
            // During the fade, the background alpha of 200 is scaled down. At 0.6 opacity it
            // becomes floor(120) = 120.
            var bg = visibilityStartAlpha < 1
                ? Color.FromArgb((byte)Math.Floor(visibilityStartAlpha * MenuBg.A), MenuBg)
                : MenuBg;

            UiHelper.DrawTexture("menu_textures", "translate_bg_1a", new RDR2.Math.Vector2(MenuCenterX, MenuCenterY),
                new RDR2.Math.Vector2(MenuWidth, MenuHeight * visibilityStartAlpha), 0f, bg);
            // Until fully faded in, only the background is drawn. It grows vertically with
            // opacity.
            if (visibilityStartAlpha < 1) return;
            UiHelper.DrawTexture("menu_textures", "divider_line", new RDR2.Math.Vector2(MenuCenterX, SeperatorOneY),
                new RDR2.Math.Vector2(ItemWidth, SeperatorHeight), 0f, UiHelper.White);
            UiHelper.DrawTexture("menu_textures", "divider_line", new RDR2.Math.Vector2(MenuCenterX, SeperatorTwoY),
                new RDR2.Math.Vector2(ItemWidth, SeperatorHeight), 0f, UiHelper.White);
            UiHelper.DrawTexture("menu_textures", "divider_line", new RDR2.Math.Vector2(MenuCenterX, SeperatorThreeY),
                new RDR2.Math.Vector2(ItemWidth, SeperatorHeight), 0f, UiHelper.White);
            UiHelper.DrawTexture("menu_textures", "divider_line", new RDR2.Math.Vector2(MenuCenterX, SeperatorFourY),
                new RDR2.Math.Vector2(ItemWidth, SeperatorHeight), 0f, UiHelper.White);

            var title = CurrentMenu.Title;
            var titleScale = 0.666666f;
            // Titles longer than 24 characters shrink. At 32 characters the scale is 0.666666
            // minus 0.222222 × 2, which is about 0.222. At 25 characters it is 0.666666 minus
            // 0.222222 × 1.125, which is about 0.417.
            if (title.Length > 24) titleScale -= titleScale / 3 * ((title.Length - 16) / 8f);
            UiHelper.DrawText(title, MenuCenterX, TitleY, titleScale, UiHelper.White, true);

            {
                var offsetX = MenuCenterX;
                // Starts one row step above ItemStartY. Each item is drawn at the current offset,
                // then moved down by ItemHeight + ItemOffset (about 0.0639).
                var offsetY = ItemStartY - ItemOffset - ItemHeight;
                var textScale = 0.307692f;

                foreach (var item in CurrentMenu.GetViewport())
                {
                    item.Render(offsetX, offsetY, textScale);
                    offsetY += ItemHeight + ItemOffset;
                }
            }

            // With no current item or an empty description, no description is drawn.
            var description = CurrentMenu.CurrentItem?.Description ?? "";
            if (!string.IsNullOrEmpty(description))
            {
                UiHelper.DrawText(description, MenuLeftX, DescStartY, DescriptionScale, UiHelper.White);
            }
        }
    }
}
