namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// The game's seat indices.
    /// </summary>
    public enum VehicleSeat
    {
        Driver = -1,
    }
}
