/*
 * Read-only description of a remote desktop target: host, address and port, plus the domain, user
 * and password to log on with.
 */
using System.Net;

namespace ZenvoNor.Gui.MsTscAxControl
{
    public interface IRdpEndPoint
    {
        string HostName { get; }
        IPAddress TargetAddress { get; }
        int PortNo { get; }
        string TargetId { get; }
        string Domain { get; }
        string UserName { get; }
        string ClearPassword { get; }
    }
}
