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
        SuperUser = Administrators,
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
        // 053 server set: names of another version that the connector's operations read
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ADMIN = Administrators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Admin = Administrators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemAdministrator = Administrators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OPERATION = Operators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Operation = Operators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemOperator = Operators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        View = Viewer,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ViewUser = Viewer,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ApplicationManager = 657,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DeploymentManager = 658,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GroupUser = 659,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Guest = 660,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MachineOperator = Operators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Middle = 662,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Modify = 663,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OrdinaryUser = 664,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Partition_Admin = GeneralUser, // a partition's (tenant's) administrator: an account its roles limit
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Provisioning = 666,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReadOnly = Viewer,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReadWrite = 668,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceAdmin = Administrators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Some = 670,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemManagerModifiable = 671,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnitAdministrator = Administrators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UniversalConnectorUser = 673,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Web = 674,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones: the roles
        // named as administrators, operators or viewers that 053's operations require are those three roles,
        // which Authority ranks; the others stay values of their own, which Authority ranks by their names)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AccountManager = 684,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DPMAdmin = Administrators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Editor = 687,
        General = GeneralUser,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GlobalAdministrator = Administrators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GroupAdministrator = Administrators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LimitedReadWrite = 691,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MgrUserAuth = 692,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Modifier = 693,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Monitor = 695,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Observer = Viewer,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpAdmin = Administrators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpeUserAuth = 699,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpenAdministrator = Administrators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OpenOperator = Operators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Operate = Operators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationAndUtility = 703,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationAuthenticated = 704,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        OperationGroup = 705,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        POLICY = 706,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProductOperator = Operators,
        REFERENCE = Reference,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReadOnlyUser = Viewer,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reader = Viewer,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReferenceAuthority = 713,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RegisteredUsers = 714,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Restricted = 715,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Role = 716,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sales = 717,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SecurityAdministrator = Administrators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerOperator = Operators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Service = 720,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SiteOperator = Operators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        State = 722,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sub1 = 723,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Sub2 = 724,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SupervisorAuthority = 725,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SysManager = 726,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SystemProvisioningApi = 729,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TenantAdministrator = Administrators,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Undefined = 731,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UserRead = 732,
        VIEW = Viewer,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ViewCategory = 733,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ViewGroup = 734,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VmsOperator = Operators,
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
        // 053 server set: names of another version that the connector's operations read
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Active = 106,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ReachMaxLogin = 107,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StopByAdminisrator = 108,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StopByFailure = 109,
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
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WithoutVlanConfig = 10,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TagVlan = 11,
        // Other versions' names used by the providers (021/033/045/054).
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Access = 284,
        // Other versions' names used by the network providers (029).
        VLAN = Vlan,
        TaggedVlan = TagVlan,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        General = 285,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Client = 670,
        Disable = None,
        ExplicitTag = Vlan,
        PortGroup = Port,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PrivateExplicitTag = 671,
        PrivateVlan = Private,
        Tagged = TagVlan,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Untagged = 672,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UplinkNativeVlan = 673,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UplinkNormalVlan = 674,
        Xen_NotUsed = None,
        Xen_Tagged = TagVlan,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DistributedPortGroup = 621,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Isolated = 622,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PortBaseAndTrunk = 623,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VLANID = 624,
        // 022 parts: members of another version
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ContainerPrivate = 919,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DV = 920,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DVXE = 921,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DownlinkPrivate = 922,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        External = 923,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManagerService = 924,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NonTagging = 925,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UplinkPublic = 926,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMS = 927,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VMSTrunk = 928,
        // Other versions' names used by the NetvisorPro provider (029). A user VLAN is port based (the device's codes: 1 port, 2 MAC, 3 protocol, 4 subnet).
        PortBase = Port,
        MACBase = MacAddress,
        ProtocolBase = Protocol,
        SubnetBase = IpSubnet,
        User = Port,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Reserved = 2902,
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
