namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>StdRegProv のメソッドの戻り値。</summary>
    internal enum ReturnCode : uint
    {
        ReturnCode_OK = 0,
    }

    /// <summary>Win32_Process.Create の戻り値。</summary>
    internal enum PROCESS_CREATE_FAILED : uint
    {
        RETURN_OK = 0,
        ACCESS_DENIED = 2,
        INSUFFICIENT_PRIVILEGE = 3,
        UNKNOWN_FAILURE = 8,
        PATH_NOT_FOUND = 9,
        INVALID_PARAMETER = 21,
    }

    /// <summary>Hyper-V の仮想マシン構成の上限。</summary>
    internal static class HyperV_ConstM
    {
        /// <summary>ネットワークアダプタの上限（合成 8 + レガシー 4）。</summary>
        internal const int NIC_MAX = 12;
    }

    /// <summary>コントローラの WMI リソースタイプ。</summary>
    internal enum HyperV_ResourceType : ushort
    {
        /// <summary>合成 SCSI コントローラ（Parallel SCSI HBA）。</summary>
        TALTANORController = HyperVWMIBase.RESOURCE_TYPE_SCSIController,
    }
}
