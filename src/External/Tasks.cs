using RDR2.Native;

namespace Renbedor.DevTools.Classes.External
{
    /// <summary>
    /// The tasks of one ped.
    /// </summary>
    public sealed class Tasks
    {
        private readonly Ped _ped;

        public Tasks(Ped ped)
        {
            _ped = ped;
        }

        public void ClearAll() => Function.Call(Hash.CLEAR_PED_TASKS, _ped.Handle, true, true);

        public void ClearAllImmediately() => Function.Call(Hash.CLEAR_PED_TASKS_IMMEDIATELY, _ped.Handle, true, true);

        /// <summary>
        /// Plays the scenario until it is cleared. The game reads heading as a float, so callers pass its
        /// bits: -1082130432 is -1.0f.
        /// </summary>
        public void StartScenarioInPlace(string scenario, bool playEnterAnim, int heading) =>
            Function.Call(Hash._TASK_START_SCENARIO_IN_PLACE, _ped.Handle, Function.Call<uint>(Hash.GET_HASH_KEY, scenario), -1,
                playEnterAnim, 0, heading, false);

        public void MountAnimal(Ped mount) => Function.Call(Hash.TASK_MOUNT_ANIMAL, _ped.Handle, mount.Handle, -1, -1, 1f, 0, 0, 0);

        /// <summary>
        /// The game dismounts the ped from whatever it rides, so mount names it for the caller only.
        /// </summary>
        public void DismountAnimal(Ped mount) => Function.Call(Hash.TASK_DISMOUNT_ANIMAL, _ped.Handle, 0, 0, 0, 0, 0);

        public void WarpIntoVehicle(Vehicle vehicle, VehicleSeat seat) =>
            Function.Call(Hash.SET_PED_INTO_VEHICLE, _ped.Handle, vehicle.Handle, (int)seat);
    }
}
