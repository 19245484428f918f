namespace ZenvoNor
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="RequestType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum RequestType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Create = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reconstruct = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Revert = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ApplyProfile = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Snapshot = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Backup = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Extend = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Startup = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reboot = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Suspend = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Shutdown = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerOn = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerOff = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reset = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerCycle = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dump = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LedTurnOn = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LedTurnOff = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AcpiShutdown = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Assign = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Release = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Replace = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reconfigure = 23,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ChangeGroup = 24,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Deploy = 25,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        MoveVM = 26,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failover = 27,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        OptimizedPlacement = 28,
    }
}
