// Does the script host's part for the mod: creates the script, raises a key for each line on standard
// input (a System.Windows.Forms.Keys name; an empty line raises none), runs the script's ticks for about
// half a second, one every Interval, and prints the natives that the key press and the last tick called.
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using RDR2.Native;
using Renbedor.DevTools.Classes;

internal static class Program
{
	private static void Main()
	{
		var client = new Client();
		for (string line; (line = Console.ReadLine()) != null;)
		{
			Function.Calls.Clear();
			if (line.Trim().Length > 0)
			{
				var key = (Keys)Enum.Parse(typeof(Keys), line.Trim(), true);
				client.RaiseKeyDown(key);
				Print($"{key}");
			}

			for (var clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < 500; Thread.Sleep(client.Interval))
			{
				Function.Calls.Clear();
				client.RaiseTick();
			}
			Print("last tick");
		}
	}

	private static void Print(string title)
	{
		Console.WriteLine($"{title}:");
		foreach (var call in Function.Calls)
			Console.WriteLine("  " + call);
	}
}
