namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// The game's control action hashes that the mod reads or disables; ControlListener polls every one.
    /// </summary>
    public enum Control : uint
    {
        Aim = 0xF84FA74F,
        Attack = 0x07CE1E61,
        Attack2 = 0x0283C582,
        CinematicCamUd = 0x84574AE8,
        Cover = 0xDE794E3E,
        Duck = 0xDB096B85,
        FrontendLb = 0xE885EF16,
        FrontendPause = 0xD82E0BD2,
        FrontendPauseAlternate = 0x4A903C11,
        FrontendRb = 0x17BEC168,
        HudSpecial = 0x580C4473,
        InputMoveDownOnly = 0xD27782E3,
        InputMoveLeftOnly = 0x7065027D,
        InputMoveRightOnly = 0xB4E465B4,
        InputMoveUpOnly = 0x8FD015D8,
        LookLr = 0xA987235F,
        Map = 0xE31C6A41,
        NextWeapon = 0xFD0F0C2C,
        PcFreeLook = 0x8AAA0AD4,
        PrevWeapon = 0xCC1075A7,
        RevealHud = 0xCF8A4ECA,
        SelectItemWheel = 0x1F6D95E5,
        SelectNextWeapon = 0xD0842EDF,
        SelectPrevWeapon = 0xF78D7337,
        Sprint = 0x8FFC75D6,
    }
}
