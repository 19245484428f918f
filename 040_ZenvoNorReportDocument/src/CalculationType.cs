/*
 * Internal choice among Sum, Average and Count; None is the default value.
 */
namespace ZenvoNor.ReportDocument
{
    internal enum CalculationType
    {
        None,
        Sum,
        Average,
        Count,
    }
}
