namespace ZenvoNor.WBEM
{
    /// <summary>
    /// Common name member shared by the parameter and property shapes below.
    /// </summary>
    public interface ICimItem
    {
        string _Name { get; }
    }

    public interface ICimParameter : ICimItem
    {
        QualifierList _Qualifiers { get; }
    }

    public interface ICimProperty : ICimItem
    {
        string _Type { get; }

        string _Value { get; }

        QualifierList _Qualifiers { get; }

        bool _IsKeyProperty { get; }

        bool _IsInstance { get; }

        string ConvertToString();
    }

    public interface IObjectPath
    {
        string _Name { get; }
    }

    #region CIMStatusCode ----------------------------------------------------------------------
    /// <summary>
    /// Numeric status codes returned in error replies. Values run from 0 to 28 with no gaps, and
    /// the numbers must not be renumbered, because they are matched against codes sent by the
    /// server.
    /// </summary>
    public enum CIMStatusCode : uint
    {
        CIM_ERR_UNKNOWN = 0,
        CIM_ERR_FAILED = 1,
        CIM_ERR_ACCESS_DENIED = 2,
        CIM_ERR_INVALID_NAMESPACE = 3,
        CIM_ERR_INVALID_PARAMETER = 4,
        CIM_ERR_INVALID_CLASS = 5,
        CIM_ERR_NOT_FOUND = 6,
        CIM_ERR_NOT_SUPPORTED = 7,
        CIM_ERR_CLASS_HAS_CHILDREN = 8,
        CIM_ERR_CLASS_HAS_INSTANCES = 9,
        CIM_ERR_INVALID_SUPERCLASS = 10,
        CIM_ERR_ALREADY_EXISTS = 11,
        CIM_ERR_NO_SUCH_PROPERTY = 12,
        CIM_ERR_TYPE_MISMATCH = 13,
        CIM_ERR_QUERY_LANGUAGE_NOT_SUPPORTED = 14,
        CIM_ERR_INVALID_QUERY = 15,
        CIM_ERR_METHOD_NOT_AVAILABLE = 16,
        CIM_ERR_METHOD_NOT_FOUND = 17,
        CIM_ERR_UNEXPECTED_RESPONSE = 18,
        CIM_ERR_INVALID_RESPONSE_DESTINATION = 19,
        CIM_ERR_NAMESPACE_NOT_EMPTY = 20,
        CIM_ERR_INVALID_ENUMERATION_CONTEXT = 21,
        CIM_ERR_INVALID_OPERATION_TIMEOUT = 22,
        CIM_ERR_PULL_HAS_BEEN_ABANDONED = 23,
        CIM_ERR_PULL_CANNOT_BE_ABANDONED = 24,
        CIM_ERR_FILTERED_ENUMERATION_NOT_SUPPORTED = 25,
        CIM_ERR_CONTINUATION_ON_ERROR_NOT_SUPPORTED = 26,
        CIM_ERR_SERVER_LIMITS_EXCEEDED = 27,
        CIM_ERR_SERVER_IS_SHUTTING_DOWN = 28
    }
    #endregion

    #region ClientType -------------------------------------------------------------------------
    /// <summary>
    /// Values must keep their numeric codes, as they are exchanged as unsigned integers. 0 is
    /// Unknown and there are no gaps up to 21.
    /// </summary>
    public enum ClientType : uint
    {
        Unknown = 0,
        Other = 1,
        Standard = 2,
        Solaris = 3,
        HPUX = 4,
        OpenVMS = 5,
        Tru64 = 6,
        Netware = 7,
        Sequent = 8,
        AIX = 9,
        DGUX = 10,
        Dynix = 11,
        Irix = 12,
        CiscoiSCSIStorageRouter = 13,
        Linux = 14,
        MicrosoftWindows = 15,
        OS400 = 16,
        TRESPASS = 17,
        HI_UX = 18,
        VMwareESXi = 19,
        MicrosoftWindowsServer2008 = 20,
        MicrosoftWindowsServer2003 = 21,
        // 050 SMI-S provider: ESXi 5.1 is VMwareESXi; Windows Server 2012 takes the next value of the enumeration,
        // the Dell arrays' own platform type the first value of the vendor range (no file shows either value)
        VMware_ESXi_Server_51 = VMwareESXi,
        Windows_Server_2012 = 22,
        DellStoragePlatformType = 32768
    }
    #endregion

    #region ConnectionType ---------------------------------------------------------------------
    /// <summary>
    /// There is no 0 member, so default(ConnectionType) has no name.
    /// </summary>
    public enum ConnectionType : uint
    {
        Other = 1,
        FibreChannel = 2,
        ParallelSCSI = 3,
        SSA = 4,
        IEEE1394 = 5,
        RDMA = 6,
        iSCSI = 7,
        SAS = 8,
        ADT = 9
    }
    #endregion

    #region ErrorType --------------------------------------------------------------------------
    public enum ErrorType : uint
    {
        Unknown = 0,
        Other = 1,
        CommunicationsError = 2,
        QualityOfServiceError = 3,
        SoftwareError = 4,
        HardwareError = 5,
        EnvironmentalError = 6,
        SecurityError = 7,
        OversubscriptionError = 8,
        UnavailableResourceError = 9,
        UnsupportedOperationError = 10,
    }
    #endregion

    #region IDType -----------------------------------------------------------------------------
    /// <summary>
    /// There is no 0 member, so default(IDType) has no name.
    /// </summary>
    public enum IDType : uint
    {
        Other = 1,
        PortWWN = 2,
        NodeWWN = 3,
        Hostname = 4,
        iSCSIName = 5,
        // 050 SMI-S provider: an initiator's port WWN (WWN, WWPN) and iSCSI name (IQN) under other names
        WWN = PortWWN,
        WWPN = PortWWN,
        IQN = iSCSIName
    }
    #endregion

    #region JobState ---------------------------------------------------------------------------
    /// <summary>
    /// Value 1 is not defined, and the numbering starts again at 2 after Unknown. Code that
    /// compares raw values must allow for this gap.
    /// </summary>
    public enum JobState : uint
    {
        Unknown = 0,
        New = 2,
        Starting = 3,
        Running = 4,
        Suspended = 5,
        ShuttingDown = 6,
        Completed = 7,
        Terminated = 8,
        Killed = 9,
        Exception = 10,
        Service = 11,
        QueryPending = 12,
        // 050 SMI-S provider: a job that ended with errors is in Exception; the life cycle state "in service" is Service
        Completed_With_Errors = Exception,
        LifeCycleInService = Service
    }
    #endregion
    #region ThinProvisionedPoolType ------------------------------------------------------------
    /// <summary>
    /// CIM_StorageSetting.ThinProvisionedPoolType: the three kinds of thinly provisioned pool (050 SMI-S provider)
    /// </summary>
    public enum ThinProvisionedPoolType : uint
    {
        Unknown = 0,
        DataPool = 7,
        ReferencePool = 8,
        MixedPool = 9
    }
    #endregion
    #region SpaceLimitDetermination ------------------------------------------------------------
    /// <summary>
    /// CIM_StoragePool.SpaceLimitDetermination: a pool whose space limit is its size (Hard, 3) or only bounds its consumption
    /// (Soft, 4), as 050's SmisUtility.GetPoolSize reads them
    /// </summary>
    public enum SpaceLimitDetermination : uint
    {
        Allocated = 2,
        Hard = 3,
        Soft = 4
    }
    #endregion
    #region EMCClariion ------------------------------------------------------------------------
    /// <summary>
    /// The CLARiiON arrays' failover mode of a host's initiators (the -failovermode of Navisphere's storagegroup -sethost; 4 is ALUA)
    /// </summary>
    public enum EMCClariionFailoverMode
    {
        Mode0 = 0,
        Mode1 = 1,
        Mode2 = 2,
        Mode3 = 3,
        ALUA = 4
    }
    /// <summary>
    /// The CLARiiON arrays' initiator type of a host (the -type of storagegroup -sethost; 3 is CLARiiON Open, as 050's Clarix AddStorage sets)
    /// </summary>
    public enum EMCClariionInitiatorType
    {
        CLARION = 3
    }
    #endregion
}
