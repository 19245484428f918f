/*
 * Serializable pairing of a built-in resource's integer ID with its name.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
    [Serializable]
    public struct BuiltinResource
    {
        public Int32 ID;
        public String Name;
    }
}
