namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// The game's ammo type hashes. Invalid is what the game gives for a weapon that takes no ammo.
    /// </summary>
    public enum AmmoType : uint
    {
        Invalid = 0x0,
    }
}
