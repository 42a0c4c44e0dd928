/*
 * Owns the Debug Menu and, every tick, draws a text panel near the top right from three toggles:
 * player position, camera position and crosshair info. With crosshair info on, attack and aim are
 * disabled and the attack control instead grabs the entity under the crosshair. The grabbed entity
 * follows the crosshair's hit on map and vegetation until the control is released. Each tick
 * gathers the lines first, then draws one background rectangle sized from the longest line and the
 * line count, then the text. Other controllers reach DebugMenu, and this code reaches Noclip,
 * through Client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renbedor.DevTools.Classes.External;
using Renbedor.DevTools.Classes.External.Util;
using Renbedor.DevTools.Classes.Extensions;
using Renbedor.DevTools.Classes.Menu;
using Renbedor.DevTools.Classes.Util;
using Vector2 = RDR2.Math.Vector2;
using Vector3 = RDR2.Math.Vector3;

namespace Renbedor.DevTools.Classes
{
	internal class DebugController : ClientAccessor
	{
		/// <summary>
		/// Alpha 60 of 255 gives a translucent black behind the text; the hit and move markers use
		/// a stronger alpha of 120.
		/// </summary>
		private static readonly Color BgColor = Color.FromArgb(60, 0, 0, 0);

		private static readonly Color HitColor  = Color.FromArgb(120, 255, 0, 0);
		private static readonly Color MoveColor = Color.FromArgb(120, 255, 120, 0);

		public bool                   DisplayPos   { get; set; }
		public bool                   DisplayCam   { get; set; }
		public bool                   DisplayCrosshair { get; set; }
		public Menu.Menu              DebugMenu    { get; }
		private Entity                CurrentEntity { get; set; }

		public DebugController(Client client) : base(client)
		{
			DebugMenu = new Menu.Menu(client, Client.DevTools, "Debug Menu");

			var noclip = new MenuItemToggle(client, DebugMenu)
			{
				Label = "Toggle Noclip",
				Toggle = async (state) =>
				{
					Client.Noclip.IsNoclipEnabled = state;
				}
			};

			DebugMenu.Add(noclip);

			var pos = new MenuItemToggle(client, DebugMenu)
			{
				Label = "Display Player Position",
				Toggle = async (state) =>
				{
					DisplayPos = state;
				}
			};

			DebugMenu.Add(pos);

			var cam = new MenuItemToggle(client, DebugMenu)
			{
				Label = "Display Camera Position",
				Toggle = async (state) =>
				{
					DisplayCam = state;
				}
			};

			DebugMenu.Add(cam);

			var xHair = new MenuItemToggle(client, DebugMenu)
			{
				Label = "Display Crosshair Info",
				Toggle = async (state) =>
				{
					DisplayCrosshair = state;
					// Turning the display off also drops any grabbed entity, because the release
					// check that normally clears it runs only while the display is on.
					if (!state) CurrentEntity = null;
				}
			};

			DebugMenu.Add(xHair);

			var sub = new MenuItemSubMenu(Client, Client.DevTools, DebugMenu)
			{
				Label = "Debug Menu",
			};

			Client.DevTools.Add(sub);

			Client.RegisterTickHandler(OnTick);
		}

		private void OnTick(object obj, EventArgs e)
		{
			try
			{
				float left = 0.825f;
				float top = 0.15f;

				List<string> lines = new List<string>();

				int maxLines;
				int lineCount;
				float width;

				if (DisplayPos)
				{
					Vector3 pos = Game.PlayerPed.Position;

					lines.Add("Player Position:");
					lines.Add($"X: {pos.X:n4}");
					lines.Add($"Y: {pos.Y:n4}");
					lines.Add($"Z: {pos.Z:n4}");
					lines.Add($"H: {Game.PlayerPed.Heading:n3}");
				}

				if (DisplayCam)
				{
					if (DisplayPos) lines.Add("");

					// While noclip has its own camera, that camera's values are shown; otherwise
					// the gameplay camera's are used.
					Vector3 pos = Client.Noclip.Camera?.Position ?? GameplayCamera.Position;
					Vector3 rot = Client.Noclip.Camera?.Rotation ?? GameplayCamera.Rotation;

					lines.Add("Camera Position:");
					lines.Add($"X: {pos.X:n4}");
					lines.Add($"Y: {pos.Y:n4}");
					lines.Add($"Z: {pos.Z:n4}");
					lines.Add("");
					lines.Add("Camera Rotation:");
					lines.Add($"X: {rot.X:n4}");
					lines.Add($"Y: {rot.Y:n4}");
					lines.Add($"Z: {rot.Z:n4}");

					if (Client.Noclip.Camera != null)
					{
						lines.Add($"Field of View: {Client.Noclip.Camera.FieldOfView}");
					}
				}

				if (DisplayCrosshair)
				{
					Game.DisableControlThisFrame(2, Control.Attack);
					Game.DisableControlThisFrame(2, Control.Attack2);
					Game.DisableControlThisFrame(2, Control.Aim);

					if (Game.IsControlJustPressed(2, Control.Attack))
					{
						// A grab needs a hit on an existing entity within 200 units of the player,
						// inside the 250-unit ray.
						var result = World.CrosshairRaycast(250, IntersectOptions.Everything, Game.PlayerPed);

						if (result.DitHit && result.DitHitEntity)
						{
							if (result.HitPosition.DistanceTo(Game.PlayerPed.Position) < 200)
							{
								if (result.HitEntity != null && result.HitEntity.Exists())
								{
									CurrentEntity = result.HitEntity;
								}
							}
						}
					}

					// Release clears the grab before the move step below runs, so the entity is
					// not moved on the release frame.
					if (Game.IsControlJustReleased(2, Control.Attack))
					{
						CurrentEntity = null;
					}

					if (DisplayPos || DisplayCam) lines.Add("");

					lines.AddRange(GetCrosshairInfo());
				}

				if (CurrentEntity != null)
				{
					// This ray tests only map and vegetation, so the held entity cannot be its own
					// hit; the entity is placed at the hit point when that point is within 200
					// units of the player.
					var result = World.CrosshairRaycast(250, IntersectOptions.Map | IntersectOptions.Vegetation, Game.PlayerPed);

					if (result.DitHit)
					{
						if (result.HitPosition.DistanceTo(Game.PlayerPed.Position) < 200)
						{
							CurrentEntity.PositionNoOffset = result.HitPosition;
						}
					}
				}

				// Nothing is drawn when no toggle produced lines.
				if (!lines.Any()) return;

				maxLines  = lines.Max(t => t.Length);
				lineCount = lines.Count;
				// With a longest line of 20 characters, width = 0.01365*20/2 = 0.1365 and left =
				// 0.825 - 20*0.0075/2 = 0.75, so wider text shifts the panel left.
				width     = 0.01365f * maxLines / 2;
				left     -= maxLines * 0.0075f / 2;

				// The rectangle is positioned by its center, x = left + width/2 and y = top + half
				// the text block; its height is one line more than lineCount, so 5 lines give
				// 6*0.0222 ≈ 0.133.
				UiHelper.DrawRect(new Vector2((left + (width / 2)), top + 0.022222223f * lineCount / 2), new Vector2(width, 0.022222223f * (lineCount + 1)), BgColor);

				foreach (string line in lines)
				{
					if (!string.IsNullOrEmpty(line))
					{
						UiHelper.DrawText(line, left + 0.01f, top, 0.3f, UiHelper.White, false, true);
					}
					// Empty lines are not drawn but still advance top by one line height, leaving
					// a visible gap between sections.
					top += 0.022222223f;
				}
			}
			catch (Exception err)
			{
				Log.Info($"{err}");
			}
		}

		/// <summary>
		/// Builds lines for whatever the crosshair ray hits and draws a hit marker as a side
		/// effect; returns an empty list when nothing is hit or the hit is beyond 250 units.
		/// </summary>
		private List<string> GetCrosshairInfo()
		{
			List<string> lines = new List<string>();

			RaycastResult result = World.CrosshairRaycast(250, IntersectOptions.Everything, Game.PlayerPed);

			if (!result.DitHit || result.HitPosition.DistanceTo(Game.PlayerPed.Position) > 250)
			{
				return lines;
			}

			lines.Add("Hit Position:");
			Vector3 vec = result.HitPosition;
			lines.Add($"X: {vec.X:n4}");
			lines.Add($"Y: {vec.Y:n4}");
			lines.Add($"Z: {vec.Z:n4}");

			Vector2 xy = World.World3dToScreen2d(vec);
			float   d  = (float)System.Math.Sqrt(GameplayCamera.Position.DistanceToSquared(vec));
			// Marker size is 4/480 by 4/270 of the screen, scaled by clamp((25-d)/25, 0.25, 1) on
			// camera distance d: d=5 gives 0.8, d=20 or more gives 0.25. It uses MoveColor while
			// an entity is held.
			UiHelper.DrawRect(xy,
			                  new Vector2(1 / 480f, 1 / 270f) * 4 * (float)System.Math.Min(System.Math.Max((25f - d) / 25f, 0.25), 1),
			                  CurrentEntity != null ? MoveColor : HitColor);

			if (result.DitHitEntity)
			{
				lines.Add("");
				lines.Add($"Handle: {result.HitEntity.Handle}");
				lines.Add($"Entity Type: {result.HitEntity.EntityType}");

				Model  entityModel = result.HitEntity.Model;
				string modelName   = GetModelName(entityModel);

				lines.Add($"Entity Model: {modelName} (0x{entityModel.Hash:X}, {entityModel.Hash})");

				lines.Add("Entity Position:");
				vec = result.HitEntity.Position;
				lines.Add($"X: {vec.X:n4}");
				lines.Add($"Y: {vec.Y:n4}");
				lines.Add($"Z: {vec.Z:n4}");
				lines.Add($"H: {result.HitEntity.Heading}");

				lines.Add("");
				lines.Add("Entity Rotation:");
				vec = result.HitEntity.Rotation;
				lines.Add($"X: {vec.X:n4}");
				lines.Add($"Y: {vec.Y:n4}");
				lines.Add($"Z: {vec.Z:n4}");

				lines.Add("");
				lines.Add($"Health: {result.HitEntity.Health}/{result.HitEntity.MaxHealth}");
				
				if (result.HitEntity is Ped p)
				{
					lines.Add($"Cores: [{p.HealthCore}, {p.StaminaCore}, {p.DeadEyeCore}]");
					lines.Add($"Is Player: {p.IsPlayer}");
					lines.Add("");
				}

				float  speed    = result.HitEntity.Speed;

				lines.Add($"Distance: {System.Math.Sqrt(Game.PlayerPed.Position.DistanceToSquared(result.HitEntity.Position)):n3} meters");
				// Speed is in meters per second; multiplying by 3.6 gives km/h, so 10 m/s shows
				// "36.0 KM/h".
				lines.Add($"Speed: {speed * 3.6f:n1} KM/h ({speed:n2} M/s)");

				vec = result.HitEntity.SpeedVector;
				lines.Add($"Velocity: ({vec.X:n3}, {vec.Y:n3}, {vec.Z:n3})");
			}
			else
			{
				// With no entity hit, the distance to the hit point itself is reported.
				lines.Add($"Distance: {System.Math.Sqrt(Game.PlayerPed.Position.DistanceToSquared(result.HitPosition)):n3} meters");
			}

			return lines;
		}

		/// <summary>
		/// Enum.GetName returns null for a hash with no named member, which falls back to
		/// "Unknown"; models that are neither vehicle nor ped always get "Unknown".
		/// </summary>
		private static string GetModelName(Model model)
		{
			if (model.IsVehicle)
			{
				return Enum.GetName(typeof(VehicleHash), (VehicleHash)model.Hash) ?? "Unknown";
			}

			if (model.IsPed)
			{
				return Enum.GetName(typeof(PedHash), (PedHash)model.Hash) ?? "Unknown";
			}

			return "Unknown";
		}
	}
}
