/*
 * Collection priority levels: Default is zero, followed by High, Middle and Low in that order.
 */
namespace ZenvoNor.WebConnector.Base
{
    public enum WebCollectPriority
    {
        Default = 0,
        High    = 1,
        Middle  = 2,
        Low     = 3,
    }
}
