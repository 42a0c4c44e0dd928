using System;

namespace Renbedor.DevTools.Classes.External.Util
{
    /// <summary>
    /// The game's shape test flags: what a raycast can hit.
    /// </summary>
    [Flags]
    public enum IntersectOptions
    {
        Everything = -1,
        Map = 1,
        Vegetation = 256,
    }
}
