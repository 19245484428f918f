/*
 * Holds the maximum, minimum and default of four values (quantity, weight, limit and reservation)
 * as plain fields. Nothing enforces that minimum ≤ default ≤ maximum.
 */
using System.Management;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// ProcessorMemorySettingData value class
    /// </summary>
    internal class ProcessorMemorySettingDataInfo
    {
        internal ulong QuantityMax;
        internal ulong QuantityMin;
        internal ulong QuantityDefault;
        internal uint WeightMax;
        internal uint WeightMin;
        internal uint WeightDefault;
        internal ulong LimitMax;
        internal ulong LimitMin;
        internal ulong LimitDefault;
        internal ulong ReservationMax;
        internal ulong ReservationMin;
        internal ulong ReservationDefault;
    }
}
