/*
 * Numbers entity kinds from one (Ped 1, Vehicle 2, Object 3), so zero names no kind.
 */
using System;

namespace Renbedor.DevTools.Classes.External
{
    public enum EntityType
    {
        Ped = 1,
        Vehicle,
        Object
    }
}
