/*
 * Port VLAN kinds; values start at 1, so the default value 0 matches neither member.
 */
namespace ZenvoNor.Provider.SwitchBlade
{
    public enum LANEndPointType
    {
        PortVlan = 1,   
        TagVlan = 2,
    }
}
