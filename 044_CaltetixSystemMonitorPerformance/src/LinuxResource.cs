/*
 * Serializable pairing of a Linux resource's integer ID with its name.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
    [Serializable]
    public struct LinuxResource
    {
        public Int32 ID;
        public String Name;
    }
}
