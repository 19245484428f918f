/*
 * Memory share levels that double at each step from 500 to 2000; Custom is zero.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum MemoryShare
    {
        Custom = 0,
        High   = 2000,
        Normal = 1000,
        Low    =  500,

    }
}
