/*
 * Adds vehicle-only natives to Entity. Vehicle objects also come from Entity.FromHandle and
 * Ped.CurrentVehicle when the game reports a vehicle.
 */
using RDR2.Native;

namespace Renbedor.DevTools.Classes.External
{
    public sealed class Vehicle : Entity
    {
        public Vehicle(int handle) : base(handle){}

        public void Repair() => Function.Call(Hash.SET_VEHICLE_FIXED, Handle);

        /// <summary>
        /// 0 (clean) to 1.
        /// </summary>
        public float DirtLevel {
            set => Function.Call(Hash.SET_VEHICLE_DIRT_LEVEL, Handle, value);
        }
    }
}
