/*
 * Extends Entity with the natives that act on a single ped: mount and vehicle lookups, outfit and
 * scale, the attribute cores, and the weapon in each hand. Weapons come back as Weapon objects
 * bound to this ped. GiveWeapon sends the fixed add reason with every gift and can then top up the
 * clip.
 */
using RDR2.Native;

namespace Renbedor.DevTools.Classes.External
{
    public sealed class Ped : Entity
    {
        // The game's add-item reason for a plain gift.
        private const uint AddReasonDefault = 0x2CD419DC;

        public Ped(int handle) : base(handle){}

        /// <summary>
        /// Builds a new Tasks on each read. It keeps only this ped, so no state is shared between
        /// reads.
        /// </summary>
        public Tasks Tasks => new Tasks(this);

        public bool IsPlayer => Function.Call<bool>(Hash.IS_PED_A_PLAYER, Handle);

        public bool IsOnMount => Function.Call<bool>(Hash.IS_PED_ON_MOUNT, Handle);

        public Ped CurrentMount {
            get
            {
                var handle = Function.Call<int>(Hash.GET_MOUNT, Handle);
                // The game answers 0 when the ped rides nothing, so callers get null rather than a
                // Ped wrapping handle 0.
                return handle == 0 ? null : new Ped(handle);
            }
        }

        public bool IsInVehicle => Function.Call<bool>(Hash.IS_PED_IN_ANY_VEHICLE, Handle, false);

        public Vehicle CurrentVehicle {
            get
            {
                var handle = Function.Call<int>(Hash.GET_VEHICLE_PED_IS_IN, Handle, false);
                // The same rule applies as for CurrentMount: a 0 handle means no vehicle and gives
                // null.
                return handle == 0 ? null : new Vehicle(handle);
            }
        }

        /// <summary>
        /// The outfit preset.
        /// </summary>
        public int Outfit {
            set => Function.Call(Hash._SET_PED_OUTFIT_PRESET, Handle, value, false);
        }

        public float Scale {
            set => Function.Call(Hash._SET_PED_SCALE, Handle, value);
        }

        /// <summary>
        /// Each core property reads one value through GetCoreValue, with the PedCore value as the
        /// game's core index.
        /// </summary>
        public int HealthCore => GetCoreValue(PedCore.Health);

        public int StaminaCore => GetCoreValue(PedCore.Stamina);

        public int DeadEyeCore => GetCoreValue(PedCore.DeadEye);

        /// <summary>
        /// Core values run from 0 to 100.
        /// </summary>
        public int GetCoreValue(PedCore core) => Function.Call<int>(Hash._GET_ATTRIBUTE_CORE_VALUE, Handle, (int)core);

        public void SetCoreValue(PedCore core, int value) => Function.Call(Hash._SET_ATTRIBUTE_CORE_VALUE, Handle, (int)core, value);

        public int GetCoreRank(PedCore core) => Function.Call<int>(Hash.GET_ATTRIBUTE_BASE_RANK, Handle, (int)core);

        public void SetCoreRank(PedCore core, int rank) => Function.Call(Hash.SET_ATTRIBUTE_BASE_RANK, Handle, (int)core, rank);

        public Weapon CurrentWeaponLeftHand => GetCurrentWeapon(1);

        public Weapon CurrentWeaponRightHand => GetCurrentWeapon(0);

        /// <summary>
        /// attachPoint is the game's hand: 0 the primary (right), 1 the secondary (left).
        /// </summary>
        private Weapon GetCurrentWeapon(int attachPoint)
        {
            // The weapon hash comes back through this output argument, not through the native's
            // bool return, which is discarded here.
            var hash = new OutputArgument();
            Function.Call<bool>(Hash.GET_CURRENT_PED_WEAPON, Handle, hash, false, attachPoint, false);
            return new Weapon(this, hash.GetResult<WeaponHash>());
        }

        /// <summary>
        /// Gives the weapon with ammoCount rounds; equipNow puts it in the hand, isAmmoLoaded fills its
        /// clip, and permanentDegradation above 0 wears it.
        /// </summary>
        public void GiveWeapon(WeaponHash weapon, int ammoCount, bool equipNow, bool isAmmoLoaded, float permanentDegradation)
        {
            // The weapon is given first, so that the clip native below finds it on the ped.
            Function.Call(Hash._GIVE_WEAPON_TO_PED_2, Handle, (uint)weapon, ammoCount, equipNow, false, 0, false, 0.5f, 1f,
                AddReasonDefault, false, permanentDegradation, false);
            // The clip is filled to the weapon's maximum for this ped, as read from the game. With
            // isAmmoLoaded false, the clip is left as the give native set it.
            if (isAmmoLoaded)
                Function.Call(Hash.SET_AMMO_IN_CLIP, Handle, (uint)weapon,
                    Function.Call<int>(Hash.GET_MAX_AMMO_IN_CLIP, Handle, (uint)weapon, true));
        }
    }
}
