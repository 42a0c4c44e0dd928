namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// A few of the game's ped model hashes. PedController files a name containing "horse" as a horse
    /// and one starting with "ac" as another animal, so the animal models' names start with AC.
    /// </summary>
    public enum PedHash : uint
    {
        ACHorseAmericanPaintOvero = 0xE52CB9B2,
        ACHorseAndalusianDarkBay = 0xE57FC660,
        ACHorseArabianBlack = 0x88D6A59E,
        ACHorseArabianGrey = 0x05052866,
        ACHorseArabianWhite = 0xC8DA3400,
        ACHorseKentuckySaddleBlack = 0xF1430568,
        ACHorseKentuckySaddleGrey = 0x78B24176,
        ACHorseMorganBay = 0x790B9F4B,
        ACAlligator01 = 0x8F361781,
        ACBear01 = 0xBCFD0E7F,
        ACBuck01 = 0x8AF5C2A8,
        ACCougar01 = 0x056154F7,
        ACCow = 0xFCFA9E1E,
        ACCoyote01 = 0x1CA6B883,
        ACDeer01 = 0x423417A7,
        ACFox01 = 0x0F0F6D94,
        AFMArmTownfolk01 = 0x9854FB06,
        AFMArmTownfolk02 = 0x2ECE27FA,
        AFMAsbTownfolk01 = 0x6A01E5AF,
        AFMBlWTownfolk01 = 0x68D9612B,
        AFMBlWUpperClass01 = 0x559F1795,
        AMMCardGamePlayers01 = 0xC7458219,
        AMMDominoesPlayers01 = 0xD4B37D8A,
        CSJohnMarston = 0x05B6D06D,
        PlayerZero = 0x0D7114C9,
        PlayerThree = 0x00B69710,
    }
}
