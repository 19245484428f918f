namespace ZenvoNor.DataAccess
{
#pragma warning disable 1591

    [System.Runtime.Serialization.DataContractAttribute(Name = "ViewType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.DataAccess")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum ViewType
    {
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MonitoringView = 0,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ResourceView = 1,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GroupView = 2,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VirtualView = 3,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ControlView = 4,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PortalView = 5,
        // No view (the shell's datastore commands start from it).
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = -1,
        // 053 RoleUtility: another version's operations view
        Operations = 412,
        // 053's other spellings of the views (PhysicalGroup, Group, Virtual, Portal, Resource, Monitor) stand
        // under the names above: a second name of a value gave Enum.GetName either name under Mono, and
        // 061's tree resources are named after the view's name.
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Operation = Operations,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Machine = 896,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MANAGER = 897,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SERVER = 898,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PHYSICAL_NETWORK = 899,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        PHYSICAL_STORAGE = 900,
        // 053 server pieces: another version's members (aliases are other spellings of the built ones)
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Location = 1069,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RunningGroup = 1071,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Server = 1072,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ServerResource = 1073,
    }

#pragma warning restore 1591
}
