/*
 * Combinable flags for leaving a vehicle; each nonzero value is one distinct bit, so values can be
 * OR-ed together.
 */
using System;

namespace Renbedor.DevTools.Classes.External
{
    [Flags]
    public enum LeaveVehicleFlags
    {
        None = 0,
        WarpOut = 16,
        LeaveDoorOpen = 256,
        BailOut = 4096,
        MoveFromPassenger = 262144
    }
}
