namespace ZenvoNor
{
    [System.Runtime.Serialization.DataContractAttribute(Name = "TeamingType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.FlagsAttribute()]
    public enum TeamingType
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Aft = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Alb = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Rlb = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sft = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Slb = 16,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sla = 32,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dla = 64,
    }

    [System.Runtime.Serialization.DataContractAttribute(Name = "ThresholdType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ThresholdType
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LowerWarning = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LowerError = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpperWarning = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UpperError = 3,
    }

    [System.Runtime.Serialization.DataContractAttribute(Name = "TrafficHandlingType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum TrafficHandlingType
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Accept = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Drop = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reject = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NOT_FILTER = 4,
        // Another version's name of None (the shell).
        NotConfigured = None,
    }

    [System.Runtime.Serialization.DataContractAttribute(Name = "UserAccountType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum UserAccountType
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Administrators = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Operators = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Users = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserSetting = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Normal = 5,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AdminNormal = 6,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MspOperator = 7,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MspManager = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MspTenant = 9,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CaltetixScale = 10,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        User = Users,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reference = 11,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = Unknown,
        // Another version's spellings (008 Role)
        SystemAdmin = Administrators,
        Operator = Operators,
        // 053 Authority: the read-only role and requests without a signed-in user.
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Viewer = 523,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Anonymous = 524,
        // 053 RoleUtility: the authorities another version derives from roles, and the one not yet derived
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Supervisor = 525,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PowerUser = 526,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GeneralUser = 527,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Undecided = 528,
        // 053 UserManagement: another version's authorities
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SuperUser = 529,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SSCSSPReadWrite = 530,
        // 053 UniversalConnectorServer: another version's authority of a user who may run an operation
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EXECUTE_USER = 531,
        // 053 UniversalConnector: another version's authorities of the system's own, maintenance and operation-management operations
        [System.Runtime.Serialization.EnumMemberAttribute()]
        System = 532,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Maintenance = 533,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationManagement = 534,
    }

    [System.Runtime.Serialization.DataContractAttribute(Name = "UserDisabledType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum UserDisabledType
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserSetting = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Lockout = 2,
    }

    [System.Runtime.Serialization.DataContractAttribute(Name = "VlanType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum VlanType
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Port = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MacAddress = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Protocol = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IpSubnet = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 5,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Vlan = 6,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Trunk = 7,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Private = 8,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MappedBridgeIF = 9,
        // The KVM provider's kinds (028): a bridge without VLAN configuration and a tagged VLAN bridge.
        WithoutVlanConfig = 10,
        TagVlan = 11,
        // Other versions' names used by the providers (021/033/045/054).
        Access = 284,
        // Other versions' names used by the network providers (029).
        VLAN = Vlan,
        TaggedVlan = TagVlan,
        General = 285,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        Client = 670,
        Disable = None,
        ExplicitTag = TagVlan,
        PortGroup = Port,
        PrivateExplicitTag = 671,
        PrivateVlan = Private,
        Tagged = TagVlan,
        Untagged = 672,
        UplinkNativeVlan = 673,
        UplinkNormalVlan = 674,
        Xen_NotUsed = None,
        Xen_Tagged = TagVlan,
    }

    [System.Runtime.Serialization.DataContractAttribute(Name = "VmsLicenseMode", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum VmsLicenseMode
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SocketOrOS = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OSOnly = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OnlyUncheckedVmhost = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Disable = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IMode = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 5,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMode = 6,
    }
}
