namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 監視対象の列挙型。
    /// </summary>
    public enum VMwareEvnetCategoryType
    {
        /// <summary>
        /// UnKnown has the value zero and is the default value. The type name is spelled
        /// VMwareEvnetCategoryType, so it must be referenced with that spelling.
        /// </summary>
        UnKnown,       
        /// <summary>
        /// VM電源状態。
        /// </summary>
        VmPowerState,  
        /// <summary>
        /// Vmハートビート。
        /// </summary>
        VmHeartbeat,  
        /// <summary>
        ///  VmCPU使用率。
        /// </summary>
        VmCpuUsage,    
        /// <summary>
        ///  Vmメモリ量。
        /// </summary>
        VmMemUsage,   
        /// <summary>
        ///  ホスト接続状態。
        /// </summary>
        HostConnection, 
        /// <summary>
        ///  ホストCPU使用率。
        /// </summary>
        HostCpuUsage,   
        /// <summary>
        ///  ホストメモリ量。
        /// </summary>
        HostMemUsage,   
        /// <summary>
        ///  データストア使用量。
        /// </summary>
        DatastoreUsage, 
        /// <summary>
        ///  データストア最大割り当て量。
        /// </summary>
        DatastoreProvision,
        ///<summary>
        /// データストアのアクセス状態。
        ///</summary>
        DatastoreAccess
    }
}
