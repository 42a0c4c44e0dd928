/*
 * Tests the World and Vehicle menus through the ClientTest harness. Each test stubs native return
 * values with Answer, drives the menus with Open, Highlight, Press, Switch and Tick, then checks
 * the native calls recorded in Function.Calls or CallsTo and the menu state. Later Answer calls
 * replace earlier ones, so a test can change the game's state partway through.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RDR2.Math;
using RDR2.Native;
using Renbedor.DevTools.Classes.External;
using Xunit;

namespace DevTools.Tests
{
	public class WorldTests : ClientTest
	{
		[Fact]
		public void WarpMenuListsPlacesNearestFirstAndWarpsThePlayer()
		{
			Answer(Hash.GET_ENTITY_COORDS, new Vector3(1232.2f, -1251.082f, 73.67761f));
			Open("World Menu", "Warp Menu");
			var warps = Client.Menus.CurrentMenu;
			Tick();
			Assert.Equal(new[] { "Rhodes", "Rhodes Sheriff Station" }, warps.Take(2).Select(item => item.Label));
			Assert.Equal("(0m)", warps[0].Detail);
			// Each detail is a bracketed whole-metre distance with thousands separators, such as
			// "(1,234m)". The next assertion checks that at least one place is far enough away to
			// need a comma.
			Assert.All(warps, item => Assert.Matches(@"^\(\d{1,3}(,\d{3})*m\)$", item.Detail));
			Assert.Contains(warps, item => item.Detail.Contains(","));

			// After the player moves, only a Tick is needed for the list to be re-sorted, and
			// Armadillo becomes the nearest place.
			Answer(Hash.GET_ENTITY_COORDS, new Vector3(-3665.942f, -2612.436f, -14.08435f));
			Tick();
			Assert.Equal("Armadillo", warps[0].Label);

			Highlight("Tumbleweed");
			// Clearing the calls first keeps only the calls made by the Return press. The filter
			// then drops the reads of the player ped, the pause menu and the player's coordinates,
			// leaving just the warp sequence. Take(4) trims each call to the arguments being
			// compared.
			ClearCalls();
			Press(Keys.Return);
			var steps = Function.Calls.Where(call => call.Hash != Hash.PLAYER_PED_ID && call.Hash != Hash.IS_PAUSE_MENU_ACTIVE && call.Hash != Hash.GET_ENTITY_COORDS)
				.Select(call => $"{call.Hash}({string.Join(", ", call.Arguments.Take(4))})");
			Assert.Equal(new[]
			{
				"DO_SCREEN_FADE_OUT(150)", "SET_ENTITY_COORDS(1, -5517.369, -2936.822, -2.219431)", "FREEZE_ENTITY_POSITION(1, True)",
				"LOAD_SCENE(-5517.369, -2936.822, -2.219431)", "FREEZE_ENTITY_POSITION(1, False)", "DO_SCREEN_FADE_IN(150)"
			}, steps);
			// After the warp the highlight is expected back on the first entry.
			Assert.Equal(0, warps.CurrentIndex);
		}

		[Fact]
		public void RevealEntireMapHidesTheFogOfWarWhileEnabled()
		{
			Switch("World Menu", "Reveal Entire Map");
			Switch("World Menu", "Reveal Entire Map");
			Assert.Equal(new object[] { true, false }, CallsTo(Hash.SET_MINIMAP_HIDE_FOW).Select(args => args[0]));
		}

		[Fact]
		public void TimeMenuFreezesTheClockAndSetsEachFieldKeepingTheOthers()
		{
			Switch("World Menu", "Time Menu", "Freeze Time");
			Switch("World Menu", "Time Menu", "Freeze Time");
			// Switching Freeze Time on and then off pauses the clock with 1 and resumes it with 0.
			Assert.Equal(new object[] { 1, 0 }, CallsTo(Hash.PAUSE_CLOCK).Select(args => args[0]));

			Answer(Hash.GET_CLOCK_HOURS, 10);
			Answer(Hash.GET_CLOCK_MINUTES, 20);
			Answer(Hash.GET_CLOCK_SECONDS, 30);
			Open("World Menu", "Time Menu");
			Tick();
			Highlight("Current Hour");
			Assert.Equal("← 10 →", Client.Menus.CurrentMenu.CurrentItem.Detail);
			Press(Keys.Right);
			Highlight("Current Minute");
			Press(Keys.Left);
			Highlight("Current Second");
			Press(Keys.Right);
			// Each edit sends all three clock fields, changing only the edited one. For example,
			// Right on the hour turns 10 20 30 into 11 20 30.
			Assert.Equal(new[] { "11 20 30", "10 19 30", "10 20 31" },
				CallsTo(Hash.SET_CLOCK_TIME).Select(args => string.Join(" ", args.Take(3))));

			// The hour detail follows the game clock on the next Tick, not the last value the menu
			// set.
			Answer(Hash.GET_CLOCK_HOURS, 23);
			Tick();
			Highlight("Current Hour");
			Assert.Equal("← 23 →", Client.Menus.CurrentMenu.CurrentItem.Detail);
		}

		[Fact]
		public void CurrentDateStepsOneCalendarDay()
		{
			Open("World Menu", "Time Menu");
			Highlight("Current Date");
			// The game's date (its month counted from 0), the key, and the date it is set to.
			var steps = new[]
			{
				"31 11 1899 Right 1 0 1900", "1 0 1900 Left 31 11 1899", "28 1 1900 Right 1 2 1900", "1 2 1900 Left 28 1 1900",
				"28 1 1904 Right 29 1 1904", "30 3 1900 Right 1 4 1900"
			};
			// Each step string holds day, zero-based month, year, key, then the expected day,
			// month and year. For example, 31 11 1899 with Right becomes 1 0 1900. The 1904 step
			// covers 29 February in a leap year, and 30 3 with Right rolls into month 4.
			foreach (var step in steps.Select(step => step.Split(' ')))
			{
				Answer(Hash.GET_CLOCK_DAY_OF_MONTH, int.Parse(step[0]));
				Answer(Hash.GET_CLOCK_MONTH, int.Parse(step[1]));
				Answer(Hash.GET_CLOCK_YEAR, int.Parse(step[2]));
				Press((Keys)Enum.Parse(typeof(Keys), step[3]));
			}
			// The detail shows the answered game date, 30 3 1900, with a one-based month, not the
			// date the menu last set.
			Assert.Equal("30/04/1900", Client.Menus.CurrentMenu.CurrentItem.Detail);
			Assert.Equal(steps.Select(step => string.Join(" ", step.Split(' ').Skip(4))), CallsTo(Hash.SET_CLOCK_DATE).Select(args => string.Join(" ", args)));
		}

		[Fact]
		public void WeatherControlSetsEachTypeAndKeepsItWhilePersistent()
		{
			// Starting from the first weather type, one Right press should select the second enum
			// value.
			var second = (uint)Enum.GetValues(typeof(WeatherType)).Cast<WeatherType>().ElementAt(1);
			Open("World Menu", "Weather Control");
			Highlight("Weather Type");
			Press(Keys.Right);
			Assert.Equal(second, CallsTo(Hash._SET_WEATHER_TYPE).Single()[0]);

			Highlight("Persistent Weather");
			Press(Keys.Right);
			ClearCalls();
			Tick();
			Tick();
			// While Persistent Weather is on, every Tick applies the selected weather again.
			Assert.Equal(new object[] { second, second }, CallsTo(Hash._SET_WEATHER_TYPE).Select(args => args[0]));

			// Left on the still-highlighted Persistent Weather switches it off, so a Tick sends no
			// weather call.
			Press(Keys.Left);
			ClearCalls();
			Tick();
			Assert.Empty(CallsTo(Hash._SET_WEATHER_TYPE));
		}

		[Fact]
		public void SpawnVehicleReplacesTheCurrentVehicleAndSeatsThePlayer()
		{
			Answer(Hash.IS_PED_IN_ANY_VEHICLE, true);
			Answer(Hash.GET_VEHICLE_PED_IS_IN, 33);
			Answer(Hash.GET_ENTITY_COORDS, new Vector3(1f, 2f, 3f));
			Answer(Hash.GET_ENTITY_HEADING, 90f);
			Open("Vehicle Menu", "Spawn Vehicle Menu");
			var vehicles = Client.Menus.CurrentMenu;
			// Labels are compared sorted, so only the set of names must match VehicleHash, not
			// their order.
			Assert.Equal(Enum.GetNames(typeof(VehicleHash)).OrderBy(name => name), vehicles.Select(item => item.Label).OrderBy(name => name));
			var name = vehicles.CurrentItem.Label;

			ClearCalls();
			Press(Keys.Return);
			// The player's current vehicle, 33, is made a mission entity and then deleted through
			// an OutputArgument before the new one is created.
			Assert.Equal(33, CallsTo(Hash.SET_ENTITY_AS_MISSION_ENTITY).Single()[0]);
			Assert.Equal(33, ((OutputArgument)CallsTo(Hash.DELETE_ENTITY).Single()[0]).Value);
			// The vehicle is created from the label's VehicleHash value at the player's
			// coordinates and heading.
			Assert.Equal(new object[] { (uint)Enum.Parse(typeof(VehicleHash), name), 1f, 2f, 3f, 90f, true, true },
				CallsTo(Hash.CREATE_VEHICLE).Single().Take(7));
			Assert.Contains($"[INFO] successfully spawned {name}", Log);
			Assert.Equal(new object[] { 1, 101, -1 }, CallsTo(Hash.SET_PED_INTO_VEHICLE).Single());

			// Right moves the highlight eleven entries down, and Left moves it back.
			Press(Keys.Right);
			Assert.Equal(11, vehicles.CurrentIndex);
			Press(Keys.Left);
			Assert.Equal(0, vehicles.CurrentIndex);
		}

		[Fact]
		public void VehicleWorkOnFootDoesNothingAndAFailedSpawnSeatsNobody()
		{
			// With the model never loaded, the spawn fails. IS_PED_IN_ANY_VEHICLE is not answered
			// true, so no old vehicle is deleted.
			Answer(Hash.HAS_MODEL_LOADED, false);
			Open("Vehicle Menu", "Spawn Vehicle Menu");
			var name = Client.Menus.CurrentMenu.CurrentItem.Label;
			Press(Keys.Return);
			Assert.Empty(CallsTo(Hash.DELETE_ENTITY));
			Assert.Contains($"[INFO] unsuccessfully spawned {name}", Log);
			Assert.Empty(CallsTo(Hash.SET_PED_INTO_VEHICLE));

			// Back returns to the Vehicle Menu. On foot, the extras entry is hidden, and repair,
			// clean and dirt produce no vehicle calls.
			Press(Keys.Back);
			Assert.DoesNotContain(Client.Menus.CurrentMenu, item => item.IsVisible && item.Label.StartsWith("Vehicle Extras"));
			Highlight("Repair Vehicle");
			Press(Keys.Return);
			Highlight("Clean Vehicle");
			Press(Keys.Return);
			Highlight("Dirt Level");
			Press(Keys.Right);
			Assert.Empty(CallsTo(Hash.SET_VEHICLE_FIXED));
			Assert.Empty(CallsTo(Hash.SET_VEHICLE_DIRT_LEVEL));
		}

		[Fact]
		public void VehicleMenuRepairsCleansAndSwitchesTheVehiclesExtras()
		{
			Answer(Hash.GET_VEHICLE_PED_IS_IN, 33);
			// Only extras 2, 5 and 7 exist, and only 5 is on.
			Function.Answers[Hash.DOES_EXTRA_EXIST] = args => new[] { 2, 5, 7 }.Contains((int)args[1]);
			Function.Answers[Hash.IS_VEHICLE_EXTRA_TURNED_ON] = args => (int)args[1] == 5;
			Open("Vehicle Menu");
			Highlight("Repair Vehicle");
			Press(Keys.Return);
			Assert.Equal(new object[] { 33 }, CallsTo(Hash.SET_VEHICLE_FIXED).Single());
			Highlight("Clean Vehicle");
			Press(Keys.Return);
			Highlight("Dirt Level");
			Press(Keys.Right);
			// Cleaning sets the dirt to 0, and one Right press raises it by 0.05.
			Assert.Equal(new[] { "33 0", "33 0.05" }, CallsTo(Hash.SET_VEHICLE_DIRT_LEVEL).Select(args => $"{args[0]} {args[1]:0.###}"));

			Open("Vehicle Extras");
			var extras = Client.Menus.CurrentMenu;
			Assert.Equal("Vehicle Extras", extras.Title);
			Assert.Equal(new[] { "Extra #2 ← Disabled →", "Extra #5 ← Enabled →", "Extra #7 ← Disabled →" },
				extras.Where(item => item.IsVisible).Select(item => $"{item.Label} {item.Detail}"));
			Press(Keys.Right, Keys.Down);
			Assert.Equal("Extra #5", extras.CurrentItem.Label);
			Press(Keys.Right);
			// The third argument is False for extra 2, which showed Disabled, and True for extra
			// 5, which showed Enabled.
			Assert.Equal(new[] { "33 2 False", "33 5 True" }, CallsTo(Hash.SET_VEHICLE_EXTRA).Select(args => string.Join(" ", args)));
		}

		[Fact]
		public void VehicleExtrasGoesBackToTheVehicleMenuWithoutAVehicleOrItsExtras()
		{
			Answer(Hash.GET_VEHICLE_PED_IS_IN, 33);
			Answer(Hash.DOES_EXTRA_EXIST, true);
			Open("Vehicle Menu");
			Highlight("Vehicle Extras");
			// The vehicle is gone by the time Return is pressed, so the Vehicle Menu stays open.
			Answer(Hash.GET_VEHICLE_PED_IS_IN, 0);
			Press(Keys.Return);
			Assert.Equal("Vehicle Menu", Client.Menus.CurrentMenu.Title);

			Answer(Hash.GET_VEHICLE_PED_IS_IN, 33);
			// A vehicle with no extras also keeps the Vehicle Menu open, and no extra states are
			// read.
			Answer(Hash.DOES_EXTRA_EXIST, false);
			Press(Keys.Return);
			Assert.Equal("Vehicle Menu", Client.Menus.CurrentMenu.Title);
			Assert.Empty(CallsTo(Hash.IS_VEHICLE_EXTRA_TURNED_ON));
		}
	}
}
