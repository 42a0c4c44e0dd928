/*
 * Covers the ped, pickup and animation menus. The spawn lists are split from the PedHash model
 * names: 129 horses, 145 models whose names start with AC, and the other 1417 as humans. Spawning
 * loads a model, creates the ped ahead of the player and dresses it, and the ped created becomes
 * the current ped that the later Outfit, Ped Scale and mount items act on, so those items make no
 * calls when no spawn has succeeded.
 */
using System.Linq;
using System.Windows.Forms;
using RDR2.Math;
using RDR2.Native;
using Renbedor.DevTools.Classes;
using Renbedor.DevTools.Classes.External;
using Xunit;

namespace DevTools.Tests
{
	public class PedTests : ClientTest
	{
		[Fact]
		public void SpawnMenusSortHorsesAnimalsAndHumansAndSpawnAheadOfThePlayer()
		{
			Open("Ped Menu", "Horse Menu");
			var horses = Client.Menus.CurrentMenu;
			Assert.Equal(129, horses.Count);
			Assert.All(horses, item => Assert.Contains("horse", item.Label.ToLower()));
			Assert.Equal("[1/129]", horses.CurrentItem.Description);
			Press(Keys.Back);
			Open("Animal Menu");
			var animals = Client.Menus.CurrentMenu;
			Assert.Equal(145, animals.Count);
			Assert.All(animals, item => Assert.StartsWith("AC", item.Label));
			Assert.Contains(animals, item => item.Label == "ACWolf");
			Press(Keys.Back);
			Open("Human Menu");
			var humans = Client.Menus.CurrentMenu;
			// The 1691 ped models minus the horses and the animals leave 1417 humans.
			Assert.Equal(1691 - 129 - 145, humans.Count);
			Assert.Contains(humans, item => item.Label == "PlayerZero");
			Assert.DoesNotContain(humans, item => item.Label.StartsWith("AC"));

			Answer(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS, new Vector3(5f, 6f, 7f));
			Answer(Hash.GET_ENTITY_HEADING, 45f);
			ClearCalls();
			Press(Keys.Return);
			// A spawned ped is placed one unit ahead of player ped 1 and takes the player's
			// heading of 45.
			Assert.Equal(new object[] { 1, 0f, 1f, 0f }, CallsTo(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS).Single());
			var spawned = (uint)(PedHash)System.Enum.Parse(typeof(PedHash), humans.CurrentItem.Label);
			Assert.Equal(new object[] { spawned, 5f, 6f, 7f, 45f }, CallsTo(Hash.CREATE_PED).Single().Take(5));
			Assert.Equal(new object[] { spawned }, CallsTo(Hash.SET_MODEL_AS_NO_LONGER_NEEDED).Single());
			// The new ped wears an outfit before its model is released.
			var spawnSteps = new[] { Hash.CREATE_PED, Hash._SET_RANDOM_OUTFIT_VARIATION, Hash.SET_MODEL_AS_NO_LONGER_NEEDED };
			// The order is checked among these three natives only: the outfit is set after
			// CREATE_PED and before the model is released.
			Assert.Equal(spawnSteps, Function.Calls.Select(call => call.Hash).Where(spawnSteps.Contains).ToArray());
			Assert.Equal(new object[] { 101, true }, CallsTo(Hash._SET_RANDOM_OUTFIT_VARIATION).Single());

			Press(Keys.Back);
			Highlight("Outfit");
			// The spinners act on the spawned ped, handle 101. Left on Outfit sets preset 64.
			Press(Keys.Left);
			Assert.Equal(new object[] { 101, 64, false }, CallsTo(Hash._SET_PED_OUTFIT_PRESET).Single());
			Highlight("Ped Scale");
			Press(Keys.Right);
			Assert.Equal(101, CallsTo(Hash._SET_PED_SCALE).Single()[0]);
		}

		[Fact]
		public void SpawnListsPageBy11AndAFailedSpawnLeavesNoCurrentPed()
		{
			Open("Ped Menu", "Human Menu");
			var humans = Client.Menus.CurrentMenu;
			// The spawn lists page by 11: Right moves from 0 to 11 and Left moves back. A further
			// Left from 0 wraps to the last item.
			Press(Keys.Right);
			Assert.Equal(11, humans.CurrentIndex);
			Press(Keys.Left);
			Assert.Equal(0, humans.CurrentIndex);
			Press(Keys.Left);
			Assert.Equal(humans.Count - 1, humans.CurrentIndex);

			// The model never loads, so no ped is created. Every later action then finds no
			// current ped and calls nothing.
			Answer(Hash.HAS_MODEL_LOADED, false);
			Press(Keys.Return);
			Assert.Empty(CallsTo(Hash.CREATE_PED));
			Assert.Empty(CallsTo(Hash._SET_RANDOM_OUTFIT_VARIATION));
			Press(Keys.Back);
			Highlight("Outfit");
			Press(Keys.Right);
			Highlight("Ped Scale");
			Press(Keys.Right);
			Highlight("Mount/Dismount Animal");
			Press(Keys.Return);
			Assert.Empty(CallsTo(Hash._SET_PED_OUTFIT_PRESET));
			Assert.Empty(CallsTo(Hash._SET_PED_SCALE));
			Assert.Empty(CallsTo(Hash.TASK_MOUNT_ANIMAL));
		}

		[Fact]
		public void MountDismountRidesTheCurrentPedAndOpeningWhileRidingAdoptsTheMount()
		{
			Open("Ped Menu", "Horse Menu");
			// Return spawns a horse, ped 101, and Back goes up so the mount item can be reached.
			Press(Keys.Return, Keys.Back);
			Highlight("Mount/Dismount Animal");
			Press(Keys.Return);
			Assert.Equal(new object[] { 1, 101 }, CallsTo(Hash.TASK_MOUNT_ANIMAL).Single().Take(2));

			Answer(Hash.IS_PED_ON_MOUNT, true);
			Press(Keys.Return);
			Assert.Equal(1, CallsTo(Hash.TASK_DISMOUNT_ANIMAL).Single()[0]);

			// The player is now riding ped 77. Reopening the Ped Menu takes it as the current ped,
			// so the outfit is set on 77.
			Answer(Hash.GET_MOUNT, 77);
			Press(Keys.Back);
			Open("Ped Menu");
			Highlight("Outfit");
			Press(Keys.Right);
			Assert.Equal(77, CallsTo(Hash._SET_PED_OUTFIT_PRESET).Single()[0]);
		}

		[Fact]
		public void PickupMenuSpawnsEachPickupTwoUnitsAheadOfThePlayer()
		{
			Open("Pickup Menu");
			var pickups = Client.Menus.CurrentMenu;
			// Pickups are listed in name order, and each description shows the position and the
			// pickup's hash in hex.
			Assert.Equal(new[] { "AmmoArrow", "AmmoArrowConfusion", "AmmoArrowDisorient" }, pickups.Take(3).Select(item => item.Label));
			Assert.Equal("WeaponThrownTomahawkMp", pickups.Last().Label);
			Assert.Equal("[1/133] 0xED1D97D9", pickups.CurrentItem.Description);

			Answer(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS, new Vector3(5f, 6f, 7f));
			ClearCalls();
			Press(Keys.Return);
			// Pickups are placed two units ahead of the player, twice as far as spawned peds.
			Assert.Equal(new object[] { 1, 0f, 2f, 0f }, CallsTo(Hash.GET_OFFSET_FROM_ENTITY_IN_WORLD_COORDS).Single());
			Assert.Equal(new object[] { (uint)PickupType.AmmoArrow, 5f, 6f, 7f }, CallsTo(Hash.CREATE_PICKUP).Single().Take(4));

			Press(Keys.Right);
			Assert.Equal(11, pickups.CurrentIndex);
			Press(Keys.Left);
			Assert.Equal(0, pickups.CurrentIndex);
		}

		[Fact]
		public void AnimationMenuStartsScenariosInPlaceAndClearsThePlayersTasks()
		{
			Open("Animation Menu");
			var groups = Client.Menus.CurrentMenu;
			Assert.Equal(AnimationData.Scenarios.Keys.Select(key => key + " →").Concat(new[] { "Clear Animation", "Clear Animation Immediately" }),
				groups.Select(item => item.Label));

			Open("more_camp_scenario.dat");
			var scenarios = Client.Menus.CurrentMenu;
			Assert.Equal($"[1/{AnimationData.Scenarios["more_camp_scenario.dat"].Count}]", scenarios.CurrentItem.Description);
			Answer(Hash.GET_HASH_KEY, 0x1234u);
			ClearCalls();
			Press(Keys.Return);
			Assert.Equal(new object[] { "WORLD_CAMP_JACK_SIT_GROUND_MALE_A" }, CallsTo(Hash.GET_HASH_KEY).Single());
			// The scenario name is hashed with GET_HASH_KEY and started in place on player 1 with
			// that hash.
			Assert.Equal(new object[] { 1, 0x1234u, -1, true, 0, -1082130432, false }, CallsTo(Hash._TASK_START_SCENARIO_IN_PLACE).Single());
			// Aside from the pause-menu check and the player ped lookup, the first call clears the
			// player's tasks at once, before the scenario starts.
			Assert.Equal(Hash.CLEAR_PED_TASKS_IMMEDIATELY, Function.Calls.First(call => call.Hash != Hash.IS_PAUSE_MENU_ACTIVE && call.Hash != Hash.PLAYER_PED_ID).Hash);
			Press(Keys.Right);
			Assert.Equal(11, scenarios.CurrentIndex);

			Press(Keys.Back);
			ClearCalls();
			Highlight("Clear Animation");
			Press(Keys.Return);
			// Clear Animation calls CLEAR_PED_TASKS on player 1. The immediate item uses the other
			// native.
			Assert.Equal(new object[] { 1, true, true }, CallsTo(Hash.CLEAR_PED_TASKS).Single());
			Highlight("Clear Animation Immediately");
			Press(Keys.Return);
			Assert.Single(CallsTo(Hash.CLEAR_PED_TASKS_IMMEDIATELY));
		}
	}
}
