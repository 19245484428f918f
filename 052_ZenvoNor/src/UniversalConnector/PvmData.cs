/*
 * Defines serializable int-backed enumerations for search result fields, logical-disk sharing,
 * storage kinds, switch port VLAN modes and switch kinds. Each member has an explicit number, so
 * its integer value stays fixed even if members are reordered.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.ServiceModel;
    
    
    /// <summary>
    /// Members run without gaps from 0 to 52, so a cast such as (PvmSearchResultType)19 gives
    /// IPAddress; an integer outside that range still casts without error but matches no named
    /// member.
    /// </summary>
    [System.SerializableAttribute()]
    public enum PvmSearchResultType : int {
        
        LogicalID = 0,
        
        MachineID = 1,
        
        HostName = 2,
        
        MACAddress = 3,
        
        PowerStatus = 4,
        
        HardwareStatus = 5,
        
        ManagedStatus = 6,
        
        PVMStatus = 7,
        
        ChassisType = 8,
        
        VMFlag = 9,
        
        ModelName = 10,
        
        ServerGroupID = 11,
        
        ServerGroupName = 12,
        
        DummyGroup = 13,
        
        VirtualResourceUseFlag = 14,
        
        VLANGroupID = 15,
        
        VLANGroupName = 16,
        
        SwitchID = 17,
        
        SwitchName = 18,
        
        IPAddress = 19,
        
        DiskArrayID = 20,
        
        DiskArrayName = 21,
        
        Storage_SubSystemID = 22,
        
        LDID = 23,
        
        LDName = 24,
        
        LDNumber = 25,
        
        LD_SharedFlag = 26,
        
        LD_UsedFlag = 27,
        
        DiskArrayType = 28,
        
        LBID = 29,
        
        LBName = 30,
        
        LB_Model = 31,
        
        LBIPAddress = 32,
        
        LBGroupID = 33,
        
        LBG_ResourceName = 34,
        
        LBGGroupName = 35,
        
        VIP = 36,
        
        VPort = 37,
        
        DeploymentID = 38,
        
        DeploymentName = 39,
        
        DepImage_Date = 40,
        
        TemplateID = 41,
        
        Template_Name = 42,
        
        VirtualCenterID = 43,
        
        VC_URL = 44,
        
        VC_ServerFarmID = 45,
        
        VC_Status = 46,
        
        VirtualMachineServerID = 47,
        
        VMName = 48,
        
        VMSName = 49,
        
        SwitchVLANID = 50,
        
        ParentID = 51,
        
        WWN = 52,
    }
    
    /// <summary>
    /// LOCAL is 0, so it is the value of any field of this type left unassigned.
    /// </summary>
    [System.SerializableAttribute()]
    public enum PvmStorageLDShareType : int {
        
        LOCAL = 0,
        
        SHARE = 1,
    }
    
    /// <summary>
    /// ISTORAGE is 0 and so is the default for an unset field, not OTHER, which is 2.
    /// </summary>
    [System.SerializableAttribute()]
    public enum PvmStorageType : int {
        
        ISTORAGE = 0,
        
        SYMMETRIX = 1,
        
        OTHER = 2,
    }
    
    /// <summary>
    /// UNKNOWN is 0, so an unassigned field of this type reads as UNKNOWN rather than a VLAN mode.
    /// </summary>
    [System.SerializableAttribute()]
    public enum PvmSwitchPortType : int {
        
        UNKNOWN = 0,
        
        PORT_VLAN = 1,
        
        TAG_VLAN = 2,
        
        SUBNET_VLAN = 3,
    }
    
    /// <summary>
    /// UNKNOWN is 0 here as well, so a default-initialized switch type is UNKNOWN.
    /// </summary>
    [System.SerializableAttribute()]
    public enum PvmSwitchType : int {
        
        UNKNOWN = 0,
        
        SWITCH_BLADE = 1,
        
        NETVISOR = 2,
    }
}
