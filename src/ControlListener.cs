/*
 * Adds two spinner items to the debug menu and, on each tick while either is on, polls every
 * Control value on input group 2 and logs what it finds. Just-pressed controls and non-zero
 * disabled normals are gathered in one pass and written as at most three log lines per tick. Must
 * be constructed after Client.Debugger exists, since its items go into that menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Renbedor.DevTools.Classes.External;
using Renbedor.DevTools.Classes.Menu;
using Renbedor.DevTools.Classes.Util;
using Control = Renbedor.DevTools.Classes.External.Control;

#pragma warning disable 1998

namespace Renbedor.DevTools.Classes
{
	/// <summary>
	/// Logs control presses to the console while the key listener is on, and non-zero control normals
	/// while the normals listener is on.
	/// </summary>
	public class ControlListener : ClientAccessor
	{
		private readonly List<Control> _controls;

		public bool IsEnabled { get; set; }
		public bool IsNormalEnabled { get; set; }

		private MenuItemSpinner<string> Item    { get; }
		private MenuItemSpinner<string> NormalItem    { get; }

		public ControlListener(Client client) : base(client)
		{
			// Filled once from the Control enum so the tick loop avoids calling Enum.GetValues
			// every frame.
			_controls = new List<Control>();
			foreach (Control control in Enum.GetValues(typeof(Control)))
			{
				_controls.Add(control);
			}

			Item = new MenuItemSpinner<string>(client, Client.Debugger.DebugMenu, new List<string>
			{
				"Disabled",
				"Enabled"
			})
			{
				Label = "Key Listener (Console)",
				Activate = async () =>
				{
					// Index 1 of the spinner is "Enabled", so the flag is true only when that
					// entry is selected at activation.
					IsEnabled = (Item.SelectedIndex == 1);
				}
			};

			Client.Debugger.DebugMenu.Add(Item);

			NormalItem = new MenuItemSpinner<string>(client, Client.Debugger.DebugMenu, new List<string>
			{
				"Disabled",
				"Enabled"
			})
			{
				Label = "Normals Listener (Console)",
				Activate = async () =>
				{
					IsNormalEnabled = (NormalItem.SelectedIndex == 1);
				}
			};

			Client.Debugger.DebugMenu.Add(NormalItem);

			Client.RegisterTickHandler(OnTick);
		}

		private void OnTick(object obj, EventArgs e)
		{
			try
			{
				if (!IsEnabled && !IsNormalEnabled) return;

				List<Control> keysPressed  = new List<Control>();
				List<Control> enabledKeysPressed = new List<Control>();

				Dictionary<Control, float> disabledControlStates = new Dictionary<Control, float>();

				foreach (Control control in _controls)
				{
					// Because of the else branch, a control lands in enabledKeysPressed only when
					// IsControlJustPressed was false for it, so a single check never puts a
					// control in both lists.
					if (Game.IsControlJustPressed(2, control))
					{
						keysPressed.Add(control);
					}
					else
					{
						if (Game.IsEnabledControlJustPressed(2, control))
						{
							enabledKeysPressed.Add(control);
						}
					}

					float normal = Game.GetDisabledControlNormal(2, control);

					// Enum.GetValues yields one entry per name, so if Control has names sharing a
					// value that value repeats; the ContainsKey check keeps Dictionary.Add from
					// throwing on the repeat.
					if (Math.Abs(normal) > 0f && !disabledControlStates.ContainsKey(control))
					{
						disabledControlStates.Add(control, normal);
					}
				}

				if (IsEnabled && keysPressed.Any())
				{
					Log.Info($"Pressed {keysPressed.Count} Keys: [{string.Join(", ", keysPressed)}]");
				}

				if (IsEnabled && enabledKeysPressed.Any())
				{
					Log.Info($"Pressed {enabledKeysPressed.Count} Enabled* Keys: [{string.Join(", ", enabledKeysPressed)}]");
				}

				if (IsNormalEnabled)
				{
					if (disabledControlStates.Any())
					{
						// Each entry prints as "[Name, value]" with three decimals, so a normal of
						// -0.5 appears as -0.500.
						Log.Info("Control Normals: " + string.Join(", ", disabledControlStates.Select(kvp => string.Format("[{0}, {1:n3}]", kvp.Key, kvp.Value))));
					}
				}
			}
			catch (Exception err)
			{
				Log.Info($"{err}");
			}
		}
	}
}
