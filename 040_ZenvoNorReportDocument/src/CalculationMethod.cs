/*
 * Internal choice among None, Average, Max and Latest; None is the default value.
 */
namespace ZenvoNor.ReportDocument
{
    internal enum CalculationMethod
    {
        None,
        Average,
        Max,
        Latest,
    }
}
