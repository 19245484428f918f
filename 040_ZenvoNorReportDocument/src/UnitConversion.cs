/*
 * Internal choice of byte or decimal prefix conversion, up or down, plain or 2; None is the
 * default.
 */
namespace ZenvoNor.ReportDocument
{
    internal enum UnitConversion
    {
        None,
        BytePrefixUp,
        BytePrefixUp2,
        BytePrefixDown,
        BytePrefixDown2,
        DecimalPrefixUp,
        DecimalPrefixUp2,
        DecimalPrefixDown,
        DecimalPrefixDown2,
    }
}
