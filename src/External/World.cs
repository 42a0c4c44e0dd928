using System;
using System.Threading.Tasks;
using RDR2.Native;
using RDR2.Math;
using Renbedor.DevTools.Classes.External.Util;

namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// Cameras, raycasts, spawning, the weather and the game clock.
    /// </summary>
    public static class World
    {
        public static Camera CreateCamera(Vector3 position, Vector3 rotation, float fieldOfView) =>
            new Camera(Function.Call<int>(Hash.CREATE_CAM_WITH_PARAMS, "DEFAULT_SCRIPTED_CAMERA", position.X, position.Y,
                position.Z, rotation.X, rotation.Y, rotation.Z, fieldOfView, false, 2));

        /// <summary>
        /// Renders the camera; null gives the view back to the gameplay camera.
        /// </summary>
        public static Camera RenderingCamera {
            set
            {
                if (value != null)
                    Function.Call(Hash.SET_CAM_ACTIVE, value.Handle, true);
                Function.Call(Hash.RENDER_SCRIPT_CAMS, value != null, false, 0, true, false, 0);
            }
        }

        /// <summary>
        /// Casts a ray from the gameplay camera along its view for the given distance, passing through
        /// ignore.
        /// </summary>
        public static RaycastResult CrosshairRaycast(float distance, IntersectOptions options, Entity ignore)
        {
            var source = GameplayCamera.Position;
            var rotation = GameplayCamera.Rotation;
            double pitch = rotation.X * Math.PI / 180, yaw = rotation.Z * Math.PI / 180;
            var target = source + new Vector3((float)(-Math.Sin(yaw) * Math.Cos(pitch) * distance),
                (float)(Math.Cos(yaw) * Math.Cos(pitch) * distance), (float)(Math.Sin(pitch) * distance));

            var shapeTest = Function.Call<int>(Hash._START_SHAPE_TEST_RAY, source.X, source.Y, source.Z, target.X, target.Y,
                target.Z, (int)options, ignore?.Handle ?? 0, 4);
            return new RaycastResult(shapeTest);
        }

        /// <summary>
        /// The screen point of a world position, each axis from 0 to 1.
        /// </summary>
        public static Vector2 World3dToScreen2d(Vector3 position)
        {
            var x = new OutputArgument();
            var y = new OutputArgument();
            Function.Call<bool>(Hash.GET_SCREEN_COORD_FROM_WORLD_COORD, position.X, position.Y, position.Z, x, y);
            return new Vector2(x.GetResult<float>(), y.GetResult<float>());
        }

        /// <summary>
        /// Null where the model never loads or the game creates no ped.
        /// </summary>
        public static Task<Ped> CreatePed(PedHash hash, Vector3 position, float heading)
        {
            var model = new Model(hash);
            var handle = model.Load()
                ? Function.Call<int>(Hash.CREATE_PED, model.Hash, position.X, position.Y, position.Z, heading, false, true, false, false)
                : 0;
            // The game draws a new ped only once it wears an outfit.
            if (handle != 0)
                Function.Call(Hash._SET_RANDOM_OUTFIT_VARIATION, handle, true);
            model.MarkAsNoLongerNeeded();
            return Task.FromResult(handle == 0 ? null : new Ped(handle));
        }

        /// <summary>
        /// Null where the model never loads or the game creates no vehicle.
        /// </summary>
        public static Task<Vehicle> CreateVehicle(VehicleHash hash, Vector3 position, float heading, bool isNetwork, bool scriptHostVehicle)
        {
            var model = new Model(hash);
            var handle = model.Load()
                ? Function.Call<int>(Hash.CREATE_VEHICLE, model.Hash, position.X, position.Y, position.Z, heading, isNetwork,
                    scriptHostVehicle, false, false)
                : 0;
            model.MarkAsNoLongerNeeded();
            return Task.FromResult(handle == 0 ? null : new Vehicle(handle));
        }

        public static void CreatePickup(PickupType type, Vector3 position) =>
            Function.Call(Hash.CREATE_PICKUP, (uint)type, position.X, position.Y, position.Z, 0, 0, false, 0, 0, 0f, 0);

        public static WeatherType CurrentWeather {
            set => Function.Call(Hash._SET_WEATHER_TYPE, (uint)value, true, true, false, 0f, false);
        }

        public static TimeSpan CurrentTime => new TimeSpan(Function.Call<int>(Hash.GET_CLOCK_HOURS),
            Function.Call<int>(Hash.GET_CLOCK_MINUTES), Function.Call<int>(Hash.GET_CLOCK_SECONDS));

        public static int CurrentDay => Function.Call<int>(Hash.GET_CLOCK_DAY_OF_MONTH);

        /// <summary>
        /// 1 to 12; the game counts months from 0.
        /// </summary>
        public static int CurrentMonth => Function.Call<int>(Hash.GET_CLOCK_MONTH) + 1;

        public static int CurrentYear => Function.Call<int>(Hash.GET_CLOCK_YEAR);

        /// <summary>
        /// month runs from 1 to 12, as CurrentMonth does.
        /// </summary>
        public static void SetClockDate(int day, int month, int year) => Function.Call(Hash.SET_CLOCK_DATE, day, month - 1, year);
    }
}
