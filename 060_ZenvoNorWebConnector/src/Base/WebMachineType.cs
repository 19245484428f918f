/*
 * Machine kinds coded 3 to 5; zero, 1 and 2 are not defined members.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebMachineType : int
    {
        Physical = 0x0003,
        VM       = 0x0004,
        VMServer = 0x0005,
    }
}
