
/*
 * Settable record pairing a table key and column key with an indicator, calculation method and
 * unit conversion.
 */
namespace ZenvoNor.ReportDocument
{
    class PerfDataSetting
    {
        public string TableKey { get; set; }
        public string ColumnKey { get; set; }
        public string Indicator { get; set; }
        public CalculationMethod Calculation { get; set; }
        public UnitConversion UnitConversion { get; set; }
    }
}
