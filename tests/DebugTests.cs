/*
 * Each test scripts native answers through Function.Answers, turns a debug option on with Switch,
 * then clears the call record and runs one Tick, so the assertions see only that tick's native
 * calls and drawn texts. AnswerRaycasts, NoclipStep and Disabled either build those answers or
 * read the record back. The order matters: ClearCalls must come after Switch and before Tick, or
 * the calls made by the menu itself are mixed into what is checked.
 */
using System.Linq;
using System.Windows.Forms;
using RDR2.Math;
using RDR2.Native;
using Renbedor.DevTools.Classes.External;
using Renbedor.DevTools.Classes.External.Util;
using Xunit;
using Control = Renbedor.DevTools.Classes.External.Control;

namespace DevTools.Tests
{
	public class DebugTests : ClientTest
	{
		[Fact]
		public void EveryTickDisablesTheWheelAndTheMapAndMoreWhileAMenuIsOpen()
		{
			// With no menu open, a tick disables only the item wheel and the map.
			Tick();
			Assert.Equal(new[] { Control.SelectItemWheel, Control.Map }, Disabled());
			// These two natives are checked by hash alone: each plain tick calls each of them
			// exactly once.
			Assert.Single(CallsTo((Hash)5141365244174826625L));
			Assert.Single(CallsTo((Hash)2301354477139439919L));

			Press(Keys.F2);
			// The calls made by opening the menu with F2 are dropped, so only the next tick's
			// calls are compared.
			ClearCalls();
			Tick();
			// The open menu adds six controls after the two disabled on every tick. Assert.Equal
			// compares in order, so both the order and the second Map entry are fixed by this
			// check.
			Assert.Equal(new[]
			{
				Control.SelectItemWheel, Control.Map, Control.Map, Control.RevealHud, Control.HudSpecial,
				Control.PcFreeLook, Control.FrontendPause, Control.FrontendPauseAlternate
			}, Disabled());
		}

		[Fact]
		public void DisplayPlayerPositionDrawsThePedsPositionAndHeadingWhileEnabled()
		{
			// Coordinates are printed with four decimals and the heading with three, so 1.5
			// becomes "X: 1.5000" and 90 becomes "H: 90.000". The invariant culture set by
			// ClientTest keeps the point as the decimal mark.
			Answer(Hash.GET_ENTITY_COORDS, new Vector3(1.5f, -2.25f, 3f));
			Answer(Hash.GET_ENTITY_HEADING, 90f);
			Switch("Debug Menu", "Display Player Position");

			ClearCalls();
			Tick();
			Assert.Equal(new[] { "Player Position:", "X: 1.5000", "Y: -2.2500", "Z: 3.0000", "H: 90.000" }, Texts());
			Assert.Single(CallsTo(Hash.DRAW_RECT));

			// Stepping the same spinner again turns the display off, and the empty text and rect
			// record shows that the tick draws nothing.
			Switch("Debug Menu", "Display Player Position");
			ClearCalls();
			Tick();
			Assert.Empty(Texts());
			Assert.Empty(CallsTo(Hash.DRAW_RECT));
		}

		[Fact]
		public void DisplayCameraPositionShowsTheGameplayCameraOrTheNoclipCamera()
		{
			Answer(Hash.GET_GAMEPLAY_CAM_COORD, new Vector3(10f, 20f, 30f));
			Answer(Hash.GET_GAMEPLAY_CAM_ROT, new Vector3(-5f, 0f, 90f));
			Answer(Hash.GET_CAM_COORD, new Vector3(1f, 2f, 3f));
			Answer(Hash.GET_CAM_ROT, new Vector3(0f, 0f, 45f));
			Answer(Hash.GET_CAM_FOV, 50f);
			Switch("Debug Menu", "Display Camera Position");

			ClearCalls();
			Tick();
			Assert.Equal(new[]
			{
				"Camera Position:", "X: 10.0000", "Y: 20.0000", "Z: 30.0000",
				"Camera Rotation:", "X: -5.0000", "Y: 0.0000", "Z: 90.0000"
			}, Texts());

			// With noclip on, the values come from the script camera's GET_CAM_* answers instead
			// of the gameplay camera, and an extra "Field of View: 50" line is printed with no
			// decimals.
			Switch("Debug Menu", "Toggle Noclip");
			ClearCalls();
			Tick();
			Assert.Equal(new[]
			{
				"Camera Position:", "X: 1.0000", "Y: 2.0000", "Z: 3.0000",
				"Camera Rotation:", "X: 0.0000", "Y: 0.0000", "Z: 45.0000", "Field of View: 50"
			}, Texts());
		}

		/// <summary>
		/// The gameplay camera looks along -X; a ray with every flag hits entity 55 at (10, 0, 0), and the
		/// map and vegetation ray lands at (20, 5, 0).
		/// </summary>
		private void AnswerRaycasts(int entity, float hitX = 10f)
		{
			Answer(Hash.GET_GAMEPLAY_CAM_ROT, new Vector3(0f, 0f, 90f));
			// The ray's seventh argument, its flags, is returned as the test handle, so
			// GET_SHAPE_TEST_RESULT receives the flags as args[0] and can tell the all-flags ray
			// apart from the map-only ray.
			Function.Answers[Hash._START_SHAPE_TEST_RAY] = args => args[6];
			Function.Answers[Hash.GET_SHAPE_TEST_RESULT] = args =>
			{
				// An all-flags ray hits the entity at (hitX, 0, 0). Any other ray hits the ground
				// at (20, 5, 0) and reports entity 0.
				var everything = (int)args[0] == (int)IntersectOptions.Everything;
				((OutputArgument)args[1]).Value = true;
				((OutputArgument)args[2]).Value = everything ? new Vector3(hitX, 0f, 0f) : new Vector3(20f, 5f, 0f);
				((OutputArgument)args[4]).Value = everything ? entity : 0;
				return 2;
			};
			// Only the hit entity has coordinates. Every other handle, the player's included, sits
			// at the origin, so the hit is hitX metres from the player: 10 by default, 210 in the
			// range test.
			Function.Answers[Hash.GET_ENTITY_COORDS] = args => (int)args[0] == entity ? new Vector3(hitX, 0f, 0f) : Vector3.Zero;
		}

		[Fact]
		public void CrosshairInfoDescribesThePedHitAndAttackDragsIt()
		{
			AnswerRaycasts(55);
			Answer(Hash.GET_ENTITY_TYPE, 1);
			Answer(Hash.GET_ENTITY_MODEL, (uint)PedHash.ACBear01);
			Answer(Hash.IS_MODEL_A_PED, true);
			Answer(Hash.GET_ENTITY_HEALTH, 80);
			Answer(Hash.GET_ENTITY_MAX_HEALTH, 100);
			Answer(Hash.GET_ENTITY_SPEED, 10f);
			Function.Answers[Hash._GET_ATTRIBUTE_CORE_VALUE] = args => 10 * ((int)args[1] + 1);
			Function.Answers[Hash.GET_SCREEN_COORD_FROM_WORLD_COORD] = args =>
			{
				((OutputArgument)args[3]).Value = 0.5f;
				((OutputArgument)args[4]).Value = 0.25f;
				return true;
			};
			Switch("Debug Menu", "Display Crosshair Info");

			ClearCalls();
			Tick();
			var ray = CallsTo(Hash._START_SHAPE_TEST_RAY).First();
			// With the camera yawed 90 degrees, the ray ends 250 units out along -X. The player's
			// ped handle is passed as the ray's eighth argument.
			Assert.Equal(-250f, (float)ray[3], 3);
			Assert.Equal(0f, (float)ray[4], 3);
			Assert.Equal(Function.PlayerPedHandle, ray[7]);
			var texts = Texts();
			Assert.Equal(new[] { "Hit Position:", "X: 10.0000", "Y: 0.0000", "Z: 0.0000" }, texts.Take(4));
			Assert.Contains("Handle: 55", texts);
			Assert.Contains("Entity Type: Ped", texts);
			Assert.Contains("Entity Model: ACBear01 (0xBCFD0E7F, 3170700927)", texts);
			Assert.Contains("Health: 80/100", texts);
			// GET_ATTRIBUTE_CORE_VALUE answers 10 × (index + 1), so indices 0, 1 and 2 give [10,
			// 20, 30].
			Assert.Contains("Cores: [10, 20, 30]", texts);
			Assert.Contains("Is Player: False", texts);
			Assert.Contains("Distance: 10.000 meters", texts);
			// A speed of 10 m/s times 3.6 gives the 36.0 km/h on the same line.
			Assert.Contains("Speed: 36.0 KM/h (10.00 M/s)", texts);
			// The marker rect is drawn at the screen point written to the projection native's
			// output arguments, (0.5, 0.25).
			Assert.Contains(CallsTo(Hash.DRAW_RECT), args => (float)args[0] == 0.5f && (float)args[1] == 0.25f);
			Assert.Empty(CallsTo(Hash.SET_ENTITY_COORDS_NO_OFFSET));

			// Attack is just-pressed for one tick, which starts the grab. The next tick, with the
			// press released, moves entity 55 to the map-only ray's hit point (20, 5, 0).
			Hold(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, Control.Attack);
			Tick();
			Hold(Hash.IS_DISABLED_CONTROL_JUST_PRESSED);
			ClearCalls();
			Tick();
			var moved = CallsTo(Hash.SET_ENTITY_COORDS_NO_OFFSET).Single();
			Assert.Equal(new object[] { 55, 20f, 5f, 0f }, moved.Take(4));

			// Attack is just-released for one tick, which ends the grab. The tick after that moves
			// nothing, even though the release answer is still held.
			Hold(Hash.IS_DISABLED_CONTROL_JUST_RELEASED, Control.Attack);
			Tick();
			ClearCalls();
			Tick();
			Assert.Empty(CallsTo(Hash.SET_ENTITY_COORDS_NO_OFFSET));
		}

		[Fact]
		public void CrosshairInfoNamesModelsByTheirTypeAndShowsCoresForPedsOnly()
		{
			AnswerRaycasts(77);
			// Entity type 2 is shown as Vehicle, and the model name is taken from VehicleHash
			// because IS_MODEL_A_VEHICLE answers true. No Cores line appears for an entity that is
			// not a ped.
			Answer(Hash.GET_ENTITY_TYPE, 2);
			Answer(Hash.GET_ENTITY_MODEL, (uint)VehicleHash.Cart01);
			Answer(Hash.IS_MODEL_A_VEHICLE, true);
			Switch("Debug Menu", "Display Crosshair Info");

			ClearCalls();
			Tick();
			Assert.Contains("Entity Type: Vehicle", Texts());
			Assert.Contains("Entity Model: Cart01 (0xCEDED274, 3470709364)", Texts());
			Assert.DoesNotContain(Texts(), text => text.StartsWith("Cores:"));

			// With type 3 and no model check answering true, the name becomes "Unknown", but the
			// hex and decimal forms of the model are still printed.
			Answer(Hash.GET_ENTITY_TYPE, 3);
			Answer(Hash.IS_MODEL_A_VEHICLE, false);
			ClearCalls();
			Tick();
			Assert.Contains("Entity Type: Object", Texts());
			Assert.Contains("Entity Model: Unknown (0xCEDED274, 3470709364)", Texts());
		}

		[Fact]
		public void CrosshairInfoDrawsNothingWithoutAHitAndGrabsNothingPast200Metres()
		{
			// No raycast answers are set yet, so nothing is hit and nothing is drawn.
			Switch("Debug Menu", "Display Crosshair Info");
			ClearCalls();
			Tick();
			Assert.Empty(Texts());
			Assert.Empty(CallsTo(Hash.DRAW_RECT));

			// The hit is now 210 metres away. The info is still shown, but pressing Attack starts
			// no grab beyond 200 metres.
			AnswerRaycasts(55, 210f);
			Hold(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, Control.Attack);
			Tick();
			ClearCalls();
			Tick();
			Assert.Contains("Handle: 55", Texts());
			Assert.Empty(CallsTo(Hash.SET_ENTITY_COORDS_NO_OFFSET));
		}

		[Fact]
		public void NoclipFliesTheFrozenInvisiblePlayerWithACameraUntilDisabled()
		{
			Answer(Hash.GET_GAMEPLAY_CAM_COORD, new Vector3(10f, 20f, 30f));
			Answer(Hash.GET_GAMEPLAY_CAM_ROT, new Vector3(-5f, 0f, 90f));
			Answer(Hash.GET_CAM_COORD, new Vector3(10f, 20f, 30f));
			Answer(Hash.GET_CAM_ROT, new Vector3(-5f, 0f, 90f));
			Switch("Debug Menu", "Toggle Noclip");

			// Turning noclip on creates a scripted camera at the gameplay camera's position and
			// rotation. Its handle, 101, is then activated and rendered, and the player ped 1 is
			// placed on it, frozen and made invincible.
			var camera = CallsTo(Hash.CREATE_CAM_WITH_PARAMS).Single();
			Assert.Equal(new object[] { "DEFAULT_SCRIPTED_CAMERA", 10f, 20f, 30f, -5f, 0f, 90f }, camera.Take(7));
			Assert.Equal(new object[] { 101, true }, CallsTo(Hash.SET_CAM_ACTIVE).Single());
			Assert.Equal(true, CallsTo(Hash.RENDER_SCRIPT_CAMS).Single()[0]);
			Assert.Equal(new object[] { 1, 10f, 20f, 30f }, CallsTo(Hash.SET_ENTITY_COORDS_NO_OFFSET).Single().Take(4));
			Assert.Equal(new object[] { 1, -5f, 0f, 90f }, CallsTo(Hash.SET_ENTITY_ROTATION).Single().Take(4));
			Assert.Equal(new object[] { 1, true }, CallsTo(Hash.FREEZE_ENTITY_POSITION).Single());
			Assert.Equal(new object[] { 1, true }, CallsTo(Hash.SET_ENTITY_INVINCIBLE).Single());

			// Holding move-up asks for an offset of (0, 0.1, 0) from the ped. The camera and the
			// ped are both placed at the point returned, (10, 20.1, 30).
			Hold(Hash.IS_CONTROL_PRESSED, Control.InputMoveUpOnly);
			Answer(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS, new Vector3(10f, 20.1f, 30f));
			ClearCalls();
			Tick();
			Assert.Single(CallsTo((Hash)0xC41F4B6E23FE6A4A));
			// Every noclip tick hides the ped again with alpha 0 and visibility off.
			Assert.Equal(new object[] { 1, 0, false }, CallsTo(Hash.SET_ENTITY_ALPHA).Single());
			Assert.Equal(new object[] { 1, false }, CallsTo(Hash.SET_ENTITY_VISIBLE).Single());
			Assert.Equal(new object[] { 1, 0f, 0.1f, 0f }, CallsTo(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS).Single());
			Assert.Equal(new object[] { 101, 10f, 20.1f, 30f }, CallsTo(Hash.SET_CAM_COORD).Single());
			Assert.Equal(new object[] { 1, 10f, 20.1f, 30f }, CallsTo(Hash.SET_ENTITY_COORDS_NO_OFFSET).Single().Take(4));

			ClearCalls();
			// Turning noclip off destroys camera 101, stops rendering script cameras, and
			// unfreezes the ped and shows it again. After that, a tick asks for no movement
			// offset.
			Switch("Debug Menu", "Toggle Noclip");
			Assert.Equal(new object[] { 101, true }, CallsTo(Hash.DESTROY_CAM).Single());
			Assert.Equal(false, CallsTo(Hash.RENDER_SCRIPT_CAMS).Single()[0]);
			Assert.Equal(new object[] { 1, false }, CallsTo(Hash.FREEZE_ENTITY_POSITION).Single());
			Assert.Single(CallsTo(Hash.RESET_ENTITY_ALPHA));
			Assert.Equal(new object[] { 1, true }, CallsTo(Hash.SET_ENTITY_VISIBLE).Single());
			ClearCalls();
			Tick();
			Assert.Empty(CallsTo(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS));
		}

		/// <summary>
		/// One noclip tick with these controls held; the offset the ped is moved by, as "x y z".
		/// </summary>
		private string NoclipStep(params Control[] held)
		{
			// The same controls answer both the enabled and the disabled press checks, so either
			// check sees them held.
			Hold(Hash.IS_CONTROL_PRESSED, held);
			Hold(Hash.IS_DISABLED_CONTROL_PRESSED, held);
			ClearCalls();
			Tick();
			// The ped handle is skipped, and the x, y and z offsets are joined with up to three
			// decimals, for example "0 0.1 0".
			return string.Join(" ", CallsTo(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS).Single().Skip(1).Select(v => $"{v:0.###}"));
		}

		[Fact]
		public void NoclipSpeedTakesOneMultiplierInOrderAndStaysWithinItsLimits()
		{
			Switch("Debug Menu", "Toggle Noclip");

			// Only the first multiplier held applies. Sprint doubles the base step of 0.1 to 0.2
			// here, even though HudSpecial and Duck are also held.
			Assert.Equal("0 0.2 0", NoclipStep(Control.InputMoveUpOnly, Control.Sprint, Control.HudSpecial, Control.Duck));
			// Without Sprint, HudSpecial applies next: 0.1 × 10 gives a sideways step of 1.
			Assert.Equal("-1 0 0", NoclipStep(Control.InputMoveLeftOnly, Control.HudSpecial, Control.Duck));
			// Duck alone scales the step down to 0.01.
			Assert.Equal("0 -0.01 0", NoclipStep(Control.InputMoveDownOnly, Control.Duck));
			// FrontendRb and FrontendLb move up and down by half the base step, 0.05.
			Assert.Equal("0 0 0.05", NoclipStep(Control.FrontendRb));
			Assert.Equal("0.1 0 -0.05", NoclipStep(Control.InputMoveRightOnly, Control.FrontendLb));

			// Fifty steps while holding SelectPrevWeapon push the speed to its upper limit, a
			// forward step of 3.2.
			for (var i = 0; i < 50; i++)
				NoclipStep(Control.FrontendRb, Control.SelectPrevWeapon);
			Assert.Equal("0 3.2 0", NoclipStep(Control.InputMoveUpOnly));
			// Seventy steps while holding SelectNextWeapon bring it down to the floor of 0.01.
			for (var i = 0; i < 70; i++)
				NoclipStep(Control.FrontendRb, Control.SelectNextWeapon);
			Assert.Equal("0 0.01 0", NoclipStep(Control.InputMoveUpOnly));
		}

		[Fact]
		public void NoclipLookTurnsCameraAndPedAndDropsAPitchStepPast89Degrees()
		{
			Answer(Hash.GET_CAM_ROT, new Vector3(86f, 0f, 0f));
			Switch("Debug Menu", "Toggle Noclip");

			Function.Answers[Hash.GET_DISABLED_CONTROL_NORMAL] = args =>
				(Control)(uint)args[1] == Control.LookLr ? 0.5f : (Control)(uint)args[1] == Control.CinematicCamUd ? -0.5f : 0f;
			ClearCalls();
			Tick();
			// Starting from a pitch of 86, a look normal of 0.5 turns the yaw from 0 to -5, and
			// -0.5 on the vertical axis raises the pitch to 88.5. The ped takes the same rotation.
			Assert.Equal(new object[] { 101, 88.5f, 0f, -5f, 2 }, CallsTo(Hash.SET_CAM_ROT).Single());
			Assert.Equal(new object[] { 1, 88.5f, 0f, -5f }, CallsTo(Hash.SET_ENTITY_ROTATION).Single().Take(4));

			// Another vertical step from 88.5 would give 91, past 89, so it is dropped. The pitch
			// stays at 88.5 while the yaw still moves on to -10.
			Answer(Hash.GET_CAM_ROT, new Vector3(88.5f, 0f, -5f));
			ClearCalls();
			Tick();
			Assert.Equal(new object[] { 101, 88.5f, 0f, -10f, 2 }, CallsTo(Hash.SET_CAM_ROT).Single());
		}

		[Fact]
		public void KeyListenersLogPressedControlsAndNormalsWhileEnabled()
		{
			Hold(Hash.IS_DISABLED_CONTROL_JUST_PRESSED, Control.InputMoveUpOnly, Control.Jump);
			Hold(Hash.IS_CONTROL_JUST_PRESSED, Control.Jump, Control.Sprint);
			Function.Answers[Hash.GET_DISABLED_CONTROL_NORMAL] = args => (Control)(uint)args[1] == Control.LookLr ? 0.5f : 0f;
			Tick();
			// Before either listener is switched on, a tick logs no control lines.
			Assert.DoesNotContain("[INFO] Control", Log);

			Switch("Debug Menu", "Normals Listener (Console)");
			Tick();
			// Only controls with a nonzero normal are listed, with three decimals.
			Assert.Contains("[INFO] Control Normals: [LookLr, 0.500]", Log);
			Assert.DoesNotContain("Pressed", Log);

			Switch("Debug Menu", "Key Listener (Console)");
			Tick();
			// The first line lists the disabled just-pressed controls. Jump is held in both
			// checks, so it is left out of the Enabled* line, and only Sprint is shown there.
			Assert.Contains("[INFO] Pressed 2 Keys: [InputMoveUpOnly, Jump]", Log);
			Assert.Contains("[INFO] Pressed 1 Enabled* Keys: [Sprint]", Log);
		}

		/// <summary>
		/// This reads the control, the second argument of each DISABLE_CONTROL_ACTION call, in call
		/// order, so repeated controls stay in the list.
		/// </summary>
		private Control[] Disabled() => CallsTo(Hash.DISABLE_CONTROL_ACTION).Select(args => (Control)(uint)args[1]).ToArray();
	}
}
