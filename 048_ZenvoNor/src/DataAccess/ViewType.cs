namespace ZenvoNor.DataAccess
{ 
    using System.Runtime.Serialization;

    /// <summary>
    /// Specifies the type of Operation view
    /// </summary>
    [DataContract]
    public enum ViewType
    {
        /// <summary>
        /// Monitoring view
        /// </summary>
        [EnumMember]
        MonitoringView = 0,

        /// <summary>
        /// Resource view
        /// </summary>
        [EnumMember]
        ResourceView = 1,

        /// <summary>
        /// Group view
        /// </summary>
        [EnumMember]
        GroupView = 2,

        /// <summary>
        /// Virtual view
        /// </summary>
        [EnumMember]
        VirtualView = 3,

        /// <summary>
        /// Control view
        /// </summary>
        [EnumMember]
        ControlView = 4,

        /// <summary>
        /// Portal view
        /// </summary>
        [EnumMember]
        PortalView = 5,
    }

}
