/*
 * Walks the root menu from F2 to closing, checking the sound, texture requests and radar on
 * opening, the drawn labels, wraparound with Up and Down, the smaller title scale, and that only
 * closing the last menu shows the radar again.
 */
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RDR2.Native;
using Xunit;

namespace DevTools.Tests
{
	public class MenuTests : ClientTest
	{
		[Fact]
		public void F2OpensTheMenuTheKeysWalkItAndBackClosesIt()
		{
			Press(Keys.F2);

			// F2 plays a frontend sound, requests two texture dictionaries through a native called
			// by hash, and hides the radar.
			Assert.Contains(CallsTo(Hash.PLAY_SOUND_FRONTEND), a => (string)a[0] == "INFO_HIDE");
			var dictionaries = CallsTo((Hash)0xC1BA29DF5631B0F8).Select(a => a[0]).ToList();
			Assert.Equal(new object[] { "menu_textures", "boot_flow" }, dictionaries);
			Assert.Equal(false, CallsTo(Hash.DISPLAY_RADAR).Single()[0]);

			Thread.Sleep(350);
			ClearCalls();
			Tick();
			var texts = Texts();
			Assert.Equal("Renbedor's DevTools", texts[0]);
			Assert.Contains("Debug Menu →", texts);
			Assert.Contains("Vehicle Menu →", texts);
			Assert.Contains("Support Renbedor on Patreon", texts);

			var root = Client.Menus.CurrentMenu;
			// Up from the first item wraps to the last visible one.
			Press(Keys.Up);
			Assert.Equal(root.VisibleItemCount - 1, root.CurrentIndex);
			Press(Keys.Down);
			Assert.Equal(0, root.CurrentIndex);
			Press(Keys.Down);
			Assert.Equal("Player Menu →", root.CurrentItem.Label);

			Press(Keys.Return);
			Assert.Equal("Player Menu", Client.Menus.CurrentMenu.Title);
			// A title over 24 characters is drawn smaller: 28 characters at half the usual 0.666666.
			Client.Menus.CurrentMenu.Title = "Player Menu for This Session";
			ClearCalls();
			Tick();
			Assert.Equal(0.333333f, (float)CallsTo(Hash.SET_TEXT_SCALE)[0][0], 5);

			ClearCalls();
			Press(Keys.Back);
			Assert.Same(root, Client.Menus.CurrentMenu);
			// Going back from a submenu to the root leaves the radar alone. Only closing the root
			// brings it back.
			Assert.Empty(CallsTo(Hash.DISPLAY_RADAR));
			Press(Keys.Back);
			Assert.Null(Client.Menus.CurrentMenu);
			Assert.Equal(true, CallsTo(Hash.DISPLAY_RADAR).Single()[0]);
		}
	}
}
