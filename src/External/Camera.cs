/*
 * Wraps a scripted camera's handle. Each property read or write calls one native with that handle,
 * so nothing is cached and every value comes live from the game.
 */
using System;
using RDR2.Native;
using RDR2.Math;

namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// A scripted camera. Dispose destroys it.
    /// </summary>
    public sealed class Camera : IDisposable
    {
        public Camera(int handle)
        {
            Handle = handle;
        }

        public int Handle { get; }

        public Vector3 Position {
            get => Function.Call<Vector3>(Hash.GET_CAM_COORD, Handle);
            set => Function.Call(Hash.SET_CAM_COORD, Handle, value.X, value.Y, value.Z);
        }

        public Vector3 Rotation {
            // Rotation order 2 is the same order World.CreateCamera passes when it makes the
            // camera, so values read and written here match its rotation.
            get => Function.Call<Vector3>(Hash.GET_CAM_ROT, Handle, 2);
            set => Function.Call(Hash.SET_CAM_ROT, Handle, value.X, value.Y, value.Z, 2);
        }

        public float FieldOfView => Function.Call<float>(Hash.GET_CAM_FOV, Handle);

        public void Dispose() => Function.Call(Hash.DESTROY_CAM, Handle, true);
    }
}
