/*
 * Enumerations naming how a path or a host is designated.
 */
namespace ZenvoNor.WebConnector.Models
{
    public enum PathDesignatorType
    {
        /// <summary>
        /// Values start at 1, so a default zero matches no member.
        /// </summary>
        Resource = 1,
        Operations = 2,
        Virtual = 3
    };

    public enum HostDesignatorType
    {
        FullPath,
        VirtualViewPath,
        MachineUuid
    };
}
