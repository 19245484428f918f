/*
 * CPU share levels that double at each step from 250 to 4000; Custom is zero.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum CpuShare
    {
        Custom  = 0,
        Highest = 4000,
        High    = 2000,
        Normal  = 1000,
        Low     =  500,
        Lowest  =  250,
    }
}
