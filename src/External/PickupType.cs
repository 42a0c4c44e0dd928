namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// A few of the game's pickup hashes.
    /// </summary>
    public enum PickupType : uint
    {
        AmmoArrow = 0xED1D97D9,
        AmmoPistol = 0x20796A82,
        AmmoRepeater = 0x1DA6BABA,
        AmmoRevolver = 0x75F94AAC,
        AmmoRifle = 0xE4BD2FC6,
        AmmoShotgun = 0x77F3F2DD,
        HealthStandard = 0x8F707C18,
        MoneyVariable = 0xFE18F3AF,
        WeaponBow = 0xCF8F96F4,
        WeaponMeleeKnife = 0xCC6941A9,
        WeaponRevolverCattleman = 0xFBD1F250,
        WeaponThrownDynamite = 0x62EE031E,
    }
}
