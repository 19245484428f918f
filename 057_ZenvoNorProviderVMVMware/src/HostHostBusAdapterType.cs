namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// ホストバスアダプターのタイプを表す列挙体。
    /// </summary>
    public enum HostHostBusAdapterType
    {
        /// <summary>
        /// 未定
        /// </summary>
        UnKnown,
        /// <summary>
        /// BlockAdapter
        /// </summary>
        BlockHba,
        /// <summary>
        /// FibreChannelNode
        /// </summary>
        FibreChannelHba,
        /// <summary>
        /// InternetSCSINode
        /// </summary>
        InternetScsiHba,
        /// <summary>
        /// ParallelScsiInitiatorNode
        /// </summary>
        ParallelScsiHba,
    }
}
