namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// A few of the game's weapon hashes: animal attacks, firearms, a bow and weapons that take no ammo.
    /// </summary>
    public enum WeaponHash : uint
    {
        Unarmed = 0xA2719263,
        Animal = 0xF9FBAEBE,
        Horse = 0x8BD282A4,
        Bear = 0x1EC181D9,
        RevolverCattleman = 0x169F59F7,
        RepeaterCarbine = 0xF5175BA1,
        ShotgunPump = 0x31B7B9FE,
        RifleBoltaction = 0x772C8DD6,
        PistolMauser = 0x8580C63E,
        Bow = 0x88A8505C,
        MeleeKnife = 0xDB21AC8C,
        Lasso = 0x7A8A724A,
    }
}
