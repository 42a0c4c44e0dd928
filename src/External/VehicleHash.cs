namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// A few of the game's vehicle model hashes.
    /// </summary>
    public enum VehicleHash : uint
    {
        Cart01 = 0xCEDED274,
        Cart02 = 0x85943FE0,
        Coach2 = 0x68F6F8F3,
        Buggy01 = 0xB3C45542,
        Buggy02 = 0xBE696A8C,
        Canoe = 0x578D6513,
        RowBoat = 0x9FD6BA58,
        Wagon02X = 0xEF1F4829,
        StageCoach001X = 0x7DBBF975,
        SupplyWagon = 0x9780442F,
        ArmySupplyWagon = 0x276DFE5E,
        HandCart = 0x590420FE,
    }
}
