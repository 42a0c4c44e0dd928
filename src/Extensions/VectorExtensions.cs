/*
 * Straight-line distance between two points, the square root of the squared distance: (0,0,0) to
 * (3,4,0) gives 5.
 */
using System;
using RDR2.Math;

namespace Renbedor.DevTools.Classes.Extensions
{
    public static class VectorExtensions
    {
        public static float DistanceTo(this Vector3 from, Vector3 to) => (float)Math.Sqrt(from.DistanceToSquared(to));
    }
}
