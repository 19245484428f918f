/*
 * Codes for group kinds; several names are aliases sharing another member's value, so converting
 * such a value back to a name may yield either one.
 */
namespace ZenvoNor.ConfigurationManagement.Condition
{
    public enum GroupTypeForSmartGroup
    {
        Unknown = 0,
        ResouceMachineTop = 1,
        OperationTop = 2,
        VirtualTop = 3,
        PhysicalGroup = 4,
        ServerGroup = 5,
        ResourcePool = 6,
        Manager = 7,
        DataCenter = 8,
        SmartGroup = 99999,
        // another version's names (053 smart group commands)
        NotFound = Unknown,
        StaticServerGroup = ServerGroup,
        WorkArea = SmartGroup,
        VariantType = 9
    }
}
