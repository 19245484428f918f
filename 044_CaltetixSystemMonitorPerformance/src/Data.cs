/*
 * Serializable sample pairing a timestamp with a single-precision measured value.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
    [Serializable]
    public struct Data
    {
        public DateTime Time;
        public float Value;
    }
}
