/*
 * Internal choice among And, Or and Not; None is the default value.
 */
namespace ZenvoNor.ReportDocument
{
    internal enum ConditionType 
    {
        None,
        And,
        Or,
        Not,
    }
}
