/*
 * Serializable pairing of a built-in performance index's integer ID with its name.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
    [Serializable]
    public struct BuiltinPerformanceIndex
    {
        public Int32 ID;
        public String Name;
    }
}
