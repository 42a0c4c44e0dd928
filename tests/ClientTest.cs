using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RDR2.Native;
using Renbedor.DevTools.Classes;
using Renbedor.DevTools.Classes.External;
using Xunit;
using Control = Renbedor.DevTools.Classes.External.Control;

// The stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DevTools.Tests
{
	/// <summary>
	/// Starts the mod as the host does, on a fresh stand-in, with the console captured as the log.
	/// </summary>
	public abstract class ClientTest : IDisposable
	{
		private readonly TextWriter _console = Console.Out;
		private readonly StringWriter _log = new StringWriter();

		protected ClientTest()
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			Function.Reset();
			// The version check goes to a closed port here unless a test serves it.
			Environment.SetEnvironmentVariable("DEVTOOLS_VERSION_URL", "http://127.0.0.1:9/");
			Console.SetOut(TextWriter.Synchronized(_log));
		}

		private Client _client;
		protected Client Client => _client ?? (_client = new Client());

		protected string Log => _log.ToString();

		public void Dispose() => Console.SetOut(_console);

		protected void Answer(Hash hash, object value) => Function.Answers[hash] = args => value;

		protected void Press(params Keys[] keys)
		{
			foreach (var key in keys)
				Client.RaiseKeyDown(key);
		}

		protected void Tick() => Client.RaiseTick();

		/// <summary>
		/// Opens the menu with F2 and walks down the labels with Down and Return.
		/// </summary>
		protected void Open(params string[] labels)
		{
			if (Client.Menus.CurrentMenu == null)
				Press(Keys.F2);
			foreach (var label in labels)
			{
				Highlight(label);
				Press(Keys.Return);
			}
		}

		protected void Highlight(string label)
		{
			var menu = Client.Menus.CurrentMenu;
			for (var i = 0; i <= menu.VisibleItemCount && menu.CurrentItem?.Label.StartsWith(label) != true; i++)
				Press(Keys.Down);
			Assert.StartsWith(label, menu.CurrentItem.Label);
		}

		/// <summary>
		/// Steps the spinner at the end of the path one to the right (Disabled to Enabled), then closes
		/// the menu.
		/// </summary>
		protected void Switch(params string[] path)
		{
			Open(path.Take(path.Length - 1).ToArray());
			Highlight(path.Last());
			Press(Keys.Right);
			CloseMenu();
		}

		protected void CloseMenu()
		{
			while (Client.Menus.CurrentMenu != null)
				Press(Keys.Back);
		}

		/// <summary>
		/// The control native answers true for these controls only.
		/// </summary>
		protected void Hold(Hash hash, params Control[] controls) =>
			Function.Answers[hash] = args => controls.Contains((Control)(uint)args[1]);

		protected void ClearCalls() => Function.Calls.Clear();

		protected List<object[]> CallsTo(Hash hash) => Function.Calls.Where(c => c.Hash == hash).Select(c => c.Arguments).ToList();

		/// <summary>
		/// The texts drawn since the record was cleared.
		/// </summary>
		protected List<string> Texts() => CallsTo((Hash)0xD79334A4BB99BAD1).Select(a => (string)a[0]).ToList();
	}
}
