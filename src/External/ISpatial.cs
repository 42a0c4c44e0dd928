/*
 * Contract for objects with a 3D position and rotation, both readable and writable.
 */
using RDR2.Math;

namespace Renbedor.DevTools.Classes.External
{
    public interface ISpatial
    {
        Vector3 Position { get; set; }
        Vector3 Rotation { get; set; }
    }
}
