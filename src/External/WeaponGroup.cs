/*
 * Weapon groups as the game's hashes, read through Weapon.Group. The enum is uint so that hashes
 * above int.MaxValue, such as Revolver, fit without a sign.
 */
namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// The game's weapon group hashes.
    /// </summary>
    public enum WeaponGroup : uint
    {
        Revolver = 0xBE5B8969,
        Pistol = 0x18D5FA97,
        Animal = 0xA00FC1E4,
        Melee = 0xD49321D4,
        MeleeThrowable = 0x5C4C5883,
        Shotgun = 0x33431399,
        SniperRifle = 0xB7BBD827,
        Kit = 0xC715F939,
        Rifle = 0x39D5C192,
        Bow = 0xB5FD67CD,
        Lasso = 0x126210C3,
        Repeater = 0xDC8FB3E9,
        FishingRod = 0x60B51DA4,
    }
}
