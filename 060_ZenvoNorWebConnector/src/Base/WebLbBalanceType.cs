/*
 * Balancing methods coded 1 to 4; zero is not a defined member.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebLbBalanceType : int // {FW,LB}BalanceType
    {
        RoundRobin      = 0x0001,
        LeastConnection = 0x0002,
        Weight          = 0x0003,
        ResponseTime    = 0x0004,
    }
}
