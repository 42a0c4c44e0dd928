namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// The game's blip sprite hashes; no sprite is named by the mod yet.
    /// </summary>
    public enum BlipSprite : uint
    {
    }
}
