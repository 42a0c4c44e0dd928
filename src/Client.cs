/*
 * Script entry point: the constructor creates the menu controller and the root DevTools menu
 * first, then each feature controller, which attaches its own submenus and tick handlers to this
 * instance. Construction order matters: ControlListener adds items to Debugger.DebugMenu, so
 * DebugController must already exist. Every tick runs the static OnTick plus each handler added
 * through RegisterTickHandler. A background task compares the running version with a remote answer
 * and, if they differ, flags the root menu's items.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using RDR2.Native;
using Renbedor.DevTools.Classes.External;
using Renbedor.DevTools.Classes.Menu;
using Renbedor.DevTools.Classes.Util;

#pragma warning disable 1998

namespace Renbedor.DevTools.Classes
{
	public class Client : RDR2.Script
	{
		private const string CurrentVersion = "1.1.0";

		public ControlListener ControlListener { get; }
		public Menu.Menu       DevTools        { get; }

		internal MenuController  Menus        { get; }
		internal WeaponController Weapons     { get; }
		internal DebugController Debugger     { get; }
		internal NoclipController Noclip      { get; }
		internal PlayerController Gamer       { get; }
		internal WorldController GameWorld    { get; }
		internal PedController Peds           { get; }
		internal AnimController Anims         { get; }
		internal VehicleController Vehicles   { get; }
		internal PickupController Pickups     { get; }
		public WeatherController Weather      { get; }

		public Client()
		{
			Tick += OnTick;

			Menus    = new MenuController(this);
			DevTools = new Menu.Menu(this, null, "Renbedor's DevTools");

			// Runs every tick: two controls are disabled always, and while any menu is open
			// further HUD, free-look and pause controls are also disabled so menu input is kept
			// from the game.
			RegisterTickHandler((obj, e) =>
			{
				Game.DisableControlThisFrame(2, Control.SelectItemWheel);
				Game.DisableControlThisFrame(2, Control.Map);

				if (Menus.CurrentMenu != null)
				{
					Game.DisableControlThisFrame(2, Control.Map);
					Game.DisableControlThisFrame(2, Control.RevealHud);
					Game.DisableControlThisFrame(2, Control.HudSpecial);
					Game.DisableControlThisFrame(2, Control.PcFreeLook);
					Game.DisableControlThisFrame(2, Control.FrontendPause);
					Game.DisableControlThisFrame(2, Control.FrontendPauseAlternate);
				}
			});

			Debugger = new DebugController(this);
			Noclip   = new NoclipController(this);
			Gamer    = new PlayerController(this);
			Peds     = new PedController(this);
			Pickups  = new PickupController(this);
			Anims    = new AnimController(this);
			Weapons  = new WeaponController(this);

			ControlListener = new ControlListener(this);

			GameWorld       = new WorldController(this);

			Weather         = new WeatherController(this);
			Vehicles        = new VehicleController(this);

			base.Interval = 1;

			DevTools.Add(new MenuItem(this, DevTools)
			{
				Label    = "Support Renbedor on Patreon",
				Activate = () =>
				{
					OpenUrl("https://www.patreon.com/devtools-author");

					return Task.FromResult(0);
				}
			});

			// The version check runs on a thread-pool task so the constructor does not wait on the
			// network; CheckVersion catches its own exceptions.
			Task.Run(async () => await CheckVersion());
		}

		public void RegisterTickHandler(EventHandler tick)
		{
			Tick += tick;
		}

		public void RegisterKeyDown(System.Windows.Forms.KeyEventHandler cb)
		{
			KeyDown += cb;
		}

		private async Task CheckVersion()
		{
			try
			{
				using (var client = new HttpClient())
				{
					// DEVTOOLS_VERSION_URL, where set, points the check at another server.
					var resp = await client.GetAsync((Environment.GetEnvironmentVariable("DEVTOOLS_VERSION_URL") ?? "https://api.devtools-updates.example/rdr3-devtools/version/") + "?current=" + CurrentVersion);
					var str  = await resp.Content.ReadAsStringAsync();

					// A non-OK status or a body longer than 16 characters is treated as no usable
					// answer, so an error page is never shown as a version string.
					if (resp.StatusCode != System.Net.HttpStatusCode.OK || str.Length > 16)
					{
						Log.Info($"Received {(int) resp.StatusCode} {resp.StatusCode} from server, could not check latest version at this time.");

						return;
					}

					str = str.Trim();

					// Any trimmed answer that differs from CurrentVersion, ignoring case, counts
					// as new; versions are not ordered, so an older remote value also triggers the
					// notice.
					if (!str.Equals(CurrentVersion, StringComparison.InvariantCultureIgnoreCase))
					{
						Log.Info("There's a new version of Renbedor's DevTools available: " + str);

						string desc = "A new version is available (" + str + ")";

						// Every existing root item gets the notice as its description, so it is
						// visible whichever item is selected.
						foreach (var menuItem in DevTools)
						{
							menuItem.Description = desc;
						}

						DevTools.Add(new MenuItem(this, DevTools)
						{
							Label = "Get Latest Version at NexusMods",
							Activate = () =>
							{
								// The menu is closed before the page is opened with the system's
								// default handler through Process.Start.
								Menus.Close(true);
								OpenUrl("https://www.nexusmods.com/reddeadredemption2/mods/82");

								return Task.FromResult(0);
							},
							Description = desc
						});
					}
					else
					{
						Log.Info("Renbedor's DevTools is up to date (Current: " + CurrentVersion + ", Latest: " + str + ")");
					}
				}
			}
			catch (Exception)
			{
				Log.Error("Failed to check latest devtools version.");
			}
		}

		/// <summary>
		/// Launch failures are logged instead of thrown, so a menu action does not take the script
		/// down.
		/// </summary>
		private static void OpenUrl(string url)
		{
			try
			{
				System.Diagnostics.Process.Start(url);
			}
			catch (Exception e)
			{
				Log.Error(e, "");
			}
		}

		/// <summary>
		/// Runs every tick and calls two native functions by raw hash; exceptions are logged so the
		/// handler still returns normally.
		/// </summary>
		private static void OnTick(object obj, EventArgs e)
		{
			try
			{
#pragma warning disable 618
                Function.Call((Hash) 5141365244174826625L);
                Function.Call((Hash) 2301354477139439919L);
#pragma warning restore 618
			}
			catch (Exception err)
			{
				Log.Info($"{err}");
			}
		}
	}
}
