/*
 * Names a game model by its hash and drives its loading. Request asks the game to load it, and
 * Load polls until it is ready. MarkAsNoLongerNeeded lets the game free it again, which World and
 * Player call once they are done with the model. The PedHash and VehicleHash constructors only
 * cast their value to the same uint hash.
 */
using System;
using RDR2;
using RDR2.Native;

namespace Renbedor.DevTools.Classes.External
{
    public sealed class Model
    {
        public Model(uint hash)
        {
            Hash = hash;
        }

        public Model(PedHash hash) : this((uint)hash){}

        public Model(VehicleHash hash) : this((uint)hash){}

        public uint Hash { get; }

        public bool IsPed => Function.Call<bool>(RDR2.Native.Hash.IS_MODEL_A_PED, Hash);

        public bool IsVehicle => Function.Call<bool>(RDR2.Native.Hash.IS_MODEL_A_VEHICLE, Hash);

        public void Request() => Function.Call(RDR2.Native.Hash.REQUEST_MODEL, Hash, false);

        public void MarkAsNoLongerNeeded() => Function.Call(RDR2.Native.Hash.SET_MODEL_AS_NO_LONGER_NEEDED, Hash);

        /// <summary>
        /// Requests the model and waits, 10 ms at a time, until it has loaded. False once the timeout,
        /// in milliseconds, has passed.
        /// </summary>
        internal bool Load(int timeout = 1000)
        {
            Request();
            // The deadline is fixed before polling starts. With the default 1000 ms and 10 ms
            // waits, about 100 checks run before Load gives false.
            var timeoutTime = DateTime.UtcNow + TimeSpan.FromMilliseconds(timeout);
            while (!Function.Call<bool>(RDR2.Native.Hash.HAS_MODEL_LOADED, Hash))
            {
                if (DateTime.UtcNow > timeoutTime)
                    return false;
                // Script.Wait yields between checks so the game can go on loading the model.
                Script.Wait(10);
            }
            return true;
        }
    }
}
