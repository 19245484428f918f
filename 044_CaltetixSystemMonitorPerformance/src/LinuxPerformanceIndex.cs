/*
 * Serializable pairing of a Linux performance index's integer ID with its name.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
    [Serializable]
    public struct LinuxPerformanceIndex
    {
        public Int32 ID;
        public String Name;
    }
}
