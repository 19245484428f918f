/*
 * Target setting kinds; Password is zero, so an unassigned value selects Password.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebSystemConfigurationTarget : int
    {
        Password = 0x00,
        HostName = 0x01,
        IPAddress = 0x02
    }
}
