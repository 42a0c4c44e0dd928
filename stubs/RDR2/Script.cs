// Stand-in for the script host library's RDR2.Script. The host creates a script, raises Tick once every
// Interval and raises KeyDown for each key press; RaiseTick and RaiseKeyDown do the host's part here.
using System;
using System.Threading;
using System.Windows.Forms;

namespace RDR2
{
	public abstract class Script
	{
		public event EventHandler Tick;
		public event KeyEventHandler KeyDown;

		public int Interval { get; set; }

		/// <summary>
		/// Pauses the calling script for the given milliseconds.
		/// </summary>
		public static void Wait(int ms) => Thread.Sleep(ms);

		public void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);

		public void RaiseKeyDown(Keys key) => KeyDown?.Invoke(this, new KeyEventArgs(key));
	}
}
