/*
 * Reads a started shape test once, in the constructor, through output arguments, and keeps the
 * results. Later property reads make no native calls. The hit entity goes through
 * Entity.FromHandle, so a 0 handle gives null and DitHitEntity is false.
 */
using RDR2.Native;
using RDR2.Math;

namespace Renbedor.DevTools.Classes.External.Util
{
    /// <summary>
    /// The game's answer to a shape test: whether it hit, where, and the entity hit.
    /// </summary>
    public sealed class RaycastResult
    {
        internal RaycastResult(int shapeTest)
        {
            var hit = new OutputArgument();
            var endCoords = new OutputArgument();
            var surfaceNormal = new OutputArgument();
            var entity = new OutputArgument();
            Function.Call<int>(Hash.GET_SHAPE_TEST_RESULT, shapeTest, hit, endCoords, surfaceNormal, entity);

            DitHit = hit.GetResult<bool>();
            HitPosition = endCoords.GetResult<Vector3>();
            HitEntity = Entity.FromHandle(entity.GetResult<int>());
        }

        public bool DitHit { get; }

        public bool DitHitEntity => HitEntity != null;

        public Vector3 HitPosition { get; }

        public Entity HitEntity { get; }
    }
}
