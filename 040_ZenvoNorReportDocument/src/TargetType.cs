/*
 * Internal choice among VMServer, VM and PM; None is the default value.
 */
namespace ZenvoNor.ReportDocument
{
    internal enum TargetType
    {
        None,
        VMServer,
        VM,
        PM
    }
}
