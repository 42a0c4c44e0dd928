using RDR2.Native;

namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// One weapon hash as one ped holds it, or may hold it.
    /// </summary>
    public sealed class Weapon
    {
        // The game's remove-item reason for a plain removal.
        private const uint RemoveReasonDefault = 0xF77DE93D;

        private readonly Ped _owner;
        private readonly WeaponHash _hash;

        public Weapon(Ped owner, WeaponHash hash)
        {
            _owner = owner;
            _hash = hash;
        }

        public WeaponGroup Group => Function.Call<WeaponGroup>(Hash.GET_WEAPONTYPE_GROUP, (uint)_hash);

        public AmmoType AmmoType => Function.Call<AmmoType>(Hash.GET_PED_AMMO_TYPE_FROM_WEAPON, _owner.Handle, (uint)_hash);

        public bool IsPresent => Function.Call<bool>(Hash.HAS_PED_GOT_WEAPON, _owner.Handle, (uint)_hash, 0, false);

        public void Remove() => Function.Call(Hash.REMOVE_WEAPON_FROM_PED, _owner.Handle, (uint)_hash, true, RemoveReasonDefault);

        public bool InfiniteAmmo {
            set => Function.Call(Hash.SET_PED_INFINITE_AMMO, _owner.Handle, value, (uint)_hash);
        }
    }
}
