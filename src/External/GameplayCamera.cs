using RDR2.Native;
using RDR2.Math;

namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// The game's own camera, which follows the player.
    /// </summary>
    public static class GameplayCamera
    {
        public static Vector3 Position => Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_COORD);

        public static Vector3 Rotation => Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_ROT, 2);
    }
}
