/*
 * Tests the player menu items against the recorded native calls and the log: toggles that act when
 * switched or on every tick, the model list with its model preloading and success or failure
 * messages, wrapping outfit and core spinners, scale, and a weapons menu whose list and spinner
 * states follow the weapon group, ammo type and inventory natives.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RDR2.Native;
using Renbedor.DevTools.Classes.External;
using Xunit;

namespace DevTools.Tests
{
	public class PlayerTests : ClientTest
	{
		[Fact]
		public void GodModeMakesThePlayerInvincibleUntilDisabled()
		{
			Switch("Player Menu", "God Mode");
			Assert.Equal(new object[] { 1, true }, CallsTo(Hash.SET_ENTITY_INVINCIBLE).Single());

			ClearCalls();
			Switch("Player Menu", "God Mode");
			Assert.Equal(new object[] { 1, false }, CallsTo(Hash.SET_ENTITY_INVINCIBLE).Single());
		}

		[Fact]
		public void InfiniteStaminaRestoresStaminaEveryTickWhileEnabled()
		{
			Switch("Player Menu", "Infinite Stamina");
			ClearCalls();
			Tick();
			// While Infinite Stamina is enabled, each tick makes one call to this hash with 0 and
			// 100.
			Assert.Equal(new object[] { 0, 100f }, CallsTo((Hash)0xC41F4B6E23FE6A4A).Single());

			Switch("Player Menu", "Infinite Stamina");
			ClearCalls();
			Tick();
			Assert.Empty(CallsTo((Hash)0xC41F4B6E23FE6A4A));
		}

		[Fact]
		public void ChangePedModelListsEveryModelAndSetsTheHighlightedOne()
		{
			Open("Player Menu", "Change Ped Model");
			var menu = Client.Menus.CurrentMenu;
			// The list holds every PedHash name sorted by name. Its description numbers the item
			// out of 1,691, with a thousands separator, followed by the model hash in hex.
			Assert.Equal(Enum.GetValues(typeof(PedHash)).Cast<PedHash>().Select(hash => $"{hash}").OrderBy(name => name), menu.Select(item => item.Label));
			Assert.Equal("[1/1,691] - 0x8F361781", menu.CurrentItem.Description);

			ClearCalls();
			// Moving the highlight releases the model that was highlighted and requests the next
			// one, so the model is loading before Return is pressed.
			Press(Keys.Down);
			Assert.Equal(new object[] { (uint)PedHash.ACAlligator01 }, CallsTo(Hash.SET_MODEL_AS_NO_LONGER_NEEDED).Single());
			Assert.Equal(new object[] { (uint)PedHash.ACAlligator02, false }, CallsTo(Hash.REQUEST_MODEL).Single());

			ClearCalls();
			Press(Keys.Return);
			Assert.Equal(new object[] { 0, (uint)PedHash.ACAlligator02, false }, CallsTo(Hash.SET_PLAYER_MODEL).Single());
			Assert.Contains("[INFO] Changing Ped Model to ACAlligator02 (0xA0B33A7B) was successful.", Log);

			// When the model fails to load, SET_PLAYER_MODEL is skipped and the failure is logged.
			Answer(Hash.HAS_MODEL_LOADED, false);
			ClearCalls();
			Press(Keys.Return);
			Assert.Empty(CallsTo(Hash.SET_PLAYER_MODEL));
			Assert.Contains("[INFO] Changing Ped Model to ACAlligator02 (0xA0B33A7B) was unsuccessful.", Log);

			// The highlight is at index 1 after the earlier Down, so Right jumps 11 to 12. Eleven
			// Downs reach 23, and Left goes back 11 to 12.
			Press(Keys.Right);
			Assert.Equal(12, menu.CurrentIndex);
			Press(Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down);
			Press(Keys.Left);
			Assert.Equal(12, menu.CurrentIndex);
		}

		[Fact]
		public void ChangePedOutfitSetsEachPresetAndWrapsAtBothEnds()
		{
			Open("Player Menu");
			Highlight("Change Ped Outfit");
			Press(Keys.Right);
			Press(Keys.Left);
			Press(Keys.Left);
			Press(Keys.Right);
			// Presets run from 0 to 255 and wrap: Right sets 1, Left sets 0, Left again wraps to
			// 255, and Right wraps back to 0.
			Assert.Equal(new object[] { 1, 0, 255, 0 }, CallsTo(Hash._SET_PED_OUTFIT_PRESET).Select(args => args[1]));
		}

		[Fact]
		public void CoreSpinnersSetValuesAndRanksAndAreReadAgainOnEachOpen()
		{
			Answer(Hash._GET_ATTRIBUTE_CORE_VALUE, 50);
			Answer(Hash.GET_ATTRIBUTE_BASE_RANK, 7);
			Open("Player Menu");
			Highlight("Health");
			Press(Keys.Right);
			// A Health value read as 50 steps right to 55 and is set on core 0 of player 1.
			Assert.Equal(new object[] { 1, 0, 55 }, CallsTo(Hash._SET_ATTRIBUTE_CORE_VALUE).Single());
			Assert.Contains("[INFO] Setting Health Value to 55", Log);

			Highlight("DeadEye Rank");
			Press(Keys.Right);
			// DeadEye is rank 2. From the read rank of 7, one step right gives 0.
			Assert.Equal(new object[] { 1, 2, 0 }, CallsTo(Hash.SET_ATTRIBUTE_BASE_RANK).Single());
			Assert.Contains("[INFO] Setting DeadEye Rank to 0", Log);

			// The cores are read again when the Player Menu is reopened. The new value of 100
			// shows in the Stamina detail, and one step right sets core 1 to 0.
			Answer(Hash._GET_ATTRIBUTE_CORE_VALUE, 100);
			Press(Keys.Back);
			Open("Player Menu");
			Highlight("Stamina");
			Assert.Equal("← 100 →", Client.Menus.CurrentMenu.CurrentItem.Detail);
			Press(Keys.Right);
			Assert.Equal(new object[] { 1, 1, 0 }, CallsTo(Hash._SET_ATTRIBUTE_CORE_VALUE).Last());
		}

		[Fact]
		public void PedScaleSetsThePlayersScaleOnEachStep()
		{
			Open("Player Menu");
			Highlight("Ped Scale");
			Press(Keys.Right);
			// One step right sets the player's scale to 1.05.
			Assert.Equal(1.05f, (float)CallsTo(Hash._SET_PED_SCALE).Single()[1], 4);
		}

		[Fact]
		public void WeaponsMenuGivesAndRemovesWeaponsAndFollowsTheInventory()
		{
			var animals = new[] { WeaponHash.Animal, WeaponHash.Horse, WeaponHash.Bear };
			var noAmmo = new[] { WeaponHash.Unarmed, WeaponHash.MeleeKnife, WeaponHash.Lasso };
			// Animal-group weapons and weapons without an ammo type are left out of the list,
			// which leaves Infinite Ammo followed by the other WeaponHash names.
			Function.Answers[Hash.GET_WEAPONTYPE_GROUP] = args =>
				animals.Contains((WeaponHash)(uint)args[0]) ? (uint)WeaponGroup.Animal : (uint)WeaponGroup.Revolver;
			Function.Answers[Hash.GET_PED_AMMO_TYPE_FROM_WEAPON] = args =>
				noAmmo.Contains((WeaponHash)(uint)args[1]) ? 0u : 0x64356159u;
			Open("Player Menu", "Weapons Menu");
			var menu = Client.Menus.CurrentMenu;
			Assert.Equal(new[] { "Infinite Ammo" }.Concat(Enum.GetValues(typeof(WeaponHash)).Cast<WeaponHash>().Except(animals.Concat(noAmmo)).Select(weapon => $"{weapon}")),
				menu.Select(item => item.Label));

			ClearCalls();
			Highlight("RepeaterHenry");
			// A weapon the ped lacks is only given, with 100 ammo.
			Press(Keys.Right);
			Assert.Empty(CallsTo(Hash.REMOVE_WEAPON_FROM_PED));
			Assert.Equal(new object[] { 1, (uint)WeaponHash.RepeaterHenry, 100, true }, CallsTo(Hash._GIVE_WEAPON_TO_PED_2).Single().Take(4));

			// Once the ped has the weapon, Right removes it and gives it again, and Left only
			// removes it.
			Answer(Hash.HAS_PED_GOT_WEAPON, true);
			ClearCalls();
			Highlight("ShotgunPump");
			Press(Keys.Right);
			Assert.Equal((uint)WeaponHash.ShotgunPump, CallsTo(Hash.REMOVE_WEAPON_FROM_PED).Single()[1]);
			Assert.Single(CallsTo(Hash._GIVE_WEAPON_TO_PED_2));
			ClearCalls();
			Press(Keys.Left);
			Assert.Single(CallsTo(Hash.REMOVE_WEAPON_FROM_PED));
			Assert.Empty(CallsTo(Hash._GIVE_WEAPON_TO_PED_2));

			Function.Answers[Hash.HAS_PED_GOT_WEAPON] = args => (uint)args[1] == (uint)WeaponHash.PistolMauser;
			// A tick sets each weapon spinner from HAS_PED_GOT_WEAPON, so only PistolMauser shows
			// Enabled.
			Tick();
			Assert.Equal(new[] { "PistolMauser" }, menu.Where(item => item.Detail == "← Enabled →").Select(item => item.Label));

			// The current weapon is read for both hands, told apart by args[3], and infinite ammo
			// is set on each of them. The sort fixes the order in which the two calls are
			// compared.
			Function.Answers[Hash.GET_CURRENT_PED_WEAPON] = args =>
			{
				((OutputArgument)args[1]).Value = (int)args[3] == 0 ? (uint)WeaponHash.RevolverCattleman : (uint)WeaponHash.PistolMauser;
				return true;
			};
			ClearCalls();
			Highlight("Infinite Ammo");
			Press(Keys.Right);
			Assert.Equal(new[] { new object[] { 1, true, (uint)WeaponHash.RevolverCattleman }, new object[] { 1, true, (uint)WeaponHash.PistolMauser } },
				CallsTo(Hash.SET_PED_INFINITE_AMMO).OrderBy(args => (uint)args[2] != (uint)WeaponHash.RevolverCattleman));
		}
	}
}
