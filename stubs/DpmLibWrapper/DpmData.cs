// Stand-in for the data types of the deployment manager's (DPM) library wrapper
// (ZenvoNor.Provider.DpmProvider.DpmLibWrapper; no registry serves it): plain holders with only
// the members that 009's DPM providers set and read. Compiled into the library.
namespace ZenvoNor.Provider.DpmProvider.DpmLibWrapper
{
    using System;

    /// <summary>A managed machine as the manager reports it (GetTgtData).</summary>
    public class DpmTgtData
    {
        public string ServerName;
        public string MacAddress;
        public string[] MacAddressList;
        public string IdentName;
        public string Uuid;
        public Guid? UuidOfGuid;
        public bool Result;
        public uint ErrCode;
        public string ErrMes;
        public uint OPErrCode;
        public string OPErrMsg;
        public bool GetPowerStatus = true;
        public uint PowerStatus;
        public uint ClStatus;
        public uint OsType;
        public string OSName;
        public string SPName;
        public string GrpName;
        public string GroupPath;
        public uint ServerType;
        public string SnrName;
        public uint AutoUpdateStatus;
        public string[] AppNameList;
        public string[] HFNameList;
        public bool GetAgentStatus;
        public bool AgentStatus;
    }

    /// <summary>An HP-UX machine's collected data.</summary>
    public class DpmTgtHPUXData
    {
        public string TgtKey;
        public bool Result;
        public uint ErrCode;
        public string ErrMsg;
        public string CpuName;
        public uint CpuSpeed;
        public string CpuVersion;
        public DpmNICInfo[] DpmNICInfoList;
        public ulong MemSize;
        public string OSName;
        public string OSVer;
        public string ProductName;
    }

    /// <summary>A machine (and scenario) an operation is asked for.</summary>
    public class DpmTgtSnr
    {
        public string TgtKey;
        public string MacAddress;
        public string SnrName;
        public string ImageName;
        public string[] PkgNameList;
        public string[] PkgOptionList;
        public bool Result;
        public uint ErrCode;
        public string ErrMsg;
    }

    /// <summary>A machine listed in the manager's information (GetDpmSvInfo).</summary>
    public class DpmTgtInfo
    {
        public string ServerName;
        public string MacAddress;
        public string Uuid;
        public Guid? UuidOfGuid;
        public string IdentName;
    }

    /// <summary>A scenario listed in the manager's information.</summary>
    public class DpmSnrInfo
    {
        public string SnrName;
    }

    /// <summary>The manager's information: version, scenarios and machines.</summary>
    public class DpmDpmSvInfo
    {
        public string DpmVersion;
        public DpmSnrInfo[] SnrList;
        public DpmTgtInfo[] TgtList;
    }

    /// <summary>A scenario's name and result.</summary>
    public class DpmSnr
    {
        public string SnrName;
        public bool Result;
        public uint ErrCode;
        public string ErrMsg;
    }

    /// <summary>An image a scenario uses.</summary>
    public class DpmImgInfo
    {
        public uint Img;
        public string[] ImgNameList;
        public bool bIncludeCOMPNAME;
        public bool bIncludeMAC;
        public bool bIncludeUUID;
    }

    /// <summary>A scenario's data (GetSnrData).</summary>
    public class DpmSnrData
    {
        public DpmSnr Snr;
        public DpmImgInfo[] ImgList;
        public uint OSType;
        public uint ParaType;
        public string ParaFileName;
        public bool PowerOffAfterSnr;
        public bool RebootAfterUpdate;
        public bool RebootBeforeSnr;
        public bool UpdateNow;
        public bool NeedWaitAfterCallback;
        public ValueType[] Func;
        public uint RestoreType;
        public string SnrGroupPath;
        public uint timeUpdate;
    }

    /// <summary>An image stored on the manager (GetImageList).</summary>
    public class DpmImageInfo
    {
        public string ImageName;
        public string Path;
        public string CreateDateTime;
        public uint BackupImageType;
    }

    /// <summary>The connection to a manager's web server.</summary>
    public class DpmWebSvCon
    {
        public string WebSvName;
        public uint CommPro;
        public uint PortNo;
        public uint TimeOut;
    }

    /// <summary>A manager's web server (GetWebSvInfo).</summary>
    public class DpmWebSvInfo
    {
        public string ServerName;
        public string IPAddress;
        public string ProductName;
        public string ProductVersion;
    }

    /// <summary>A network card of a machine.</summary>
    public class DpmNICInfo
    {
        public string MacAddress;
        public string[] GateWayList;
        public DpmIpInfo[] IpInfoList;
        public DpmIpv6Info[] Ipv6InfoList;
        public string[] Ipv6GateWayList;
        public string[] DnsList;
        public string[] Ipv6DnsList;
        public string[] WinsList;
    }

    public class DpmIpInfo
    {
        public string IPAddress;
        public string NetMask;
    }

    public class DpmIpv6Info
    {
        public string IPAddress;
        public string V6PrefixLen;
    }

    /// <summary>Machines to move into a group (MoveComputer).</summary>
    public class DpmComputerMoveInfo
    {
        public string GroupPath;
        public DpmTgtSnr[] TgtList;
    }

    /// <summary>An ESX parameter file entry (ModifyESXParameterFile).</summary>
    public class DpmESXParaInfo
    {
        public string SnrName;
        public string Hostname;
        public string TimeZone;
        public string RootPasswd;
        public string IpAddr;
        public string NetMask;
        public string GateWay;
        public string DNSServer;
        public uint ErrCode;
        public string ErrMes;
    }

    /// <summary>A Windows parameter file (CreatePrepFile).</summary>
    public class DpmPrepCompData
    {
        public string TgtKey;
        public string ServerName;
        public string MacAddress;
        public string AdminPasswd;
        public string WorkName;
        public string DomName;
        public string DomAccount;
        public string DomPasswd;
        public string ProductKey;
        public string UserName;
        public string CompName;
        public DpmNICInfo[] NICList;
        public string[] ScriptList;
        public uint OsType;
        public bool Result;
        public uint ErrCode;
        public string ErrMsg;
    }

    /// <summary>A Linux parameter file (CreateLinuxPrepFile).</summary>
    public class DpmPrepLinuxData
    {
        public string TgtKey;
        public string ServerName;
        public string MacAddress;
        public string TimeZone;
        public string RootPasswd;
        public string[] DNSServerList;
        public DpmNICInfo[] NICList;
        public string[] ScriptList;
        public bool Result;
        public uint ErrCode;
        public string ErrMes;
    }

    /// <summary>A machine to register on the manager (CreateComputer).</summary>
    public class DpmComputerData
    {
        public string TgtKey;
        public string ComputerName;
        public string MacAddress;
        public bool MacValid;
        public uint GroupKind;
        public string GroupPath;
        public uint VMtype;
        public string VMversion;
        public bool Result;
        public uint ErrCode;
        public string ErrMsg;
    }

    /// <summary>A sysprep file sent to the manager (SendSysprepData).</summary>
    public class DpmPrepFileCopyDataInfo
    {
        public uint ByteSize;
        public byte[] FileData;
    }

    /// <summary>The machine a sysprep file is for.</summary>
    public class DpmPrepFileCopyComputerInfo
    {
        public string TgtKey;
        public string MacAddress;
        public uint OsType;
        public string AdminiPasswd;
    }

    /// <summary>A change of a machine's key on the manager (ModifyComputerInfo).</summary>
    public class DpmModifyComputerInfo
    {
        public string TgtKey;
        public string NewValue;
        public uint MacType;
        public uint OperationType;
        public bool Result;
        public uint ErrCode;
        public string ErrMsg;
    }

    /// <summary>A file deployed to machines (FileOperation).</summary>
    public class DpmFileOperationInfo
    {
        public string Uuid;
        public string MacAddress;
        public bool Upload;
        public bool Delete;
        public bool UploadReplace;
        public string SrcFilePath;
        public string DstPath;
        public uint Type;
        public bool Compression;
        public bool Replace;
        public bool Encryption;
        public uint Os;
        public bool AccessSet;
        public string UserName;
        public uint AccessValue1;
        public uint AccessValue2;
        public uint FileSize;
        public byte[] FileData;
        public uint ErrCode;
        public string ErrMsg;
    }

    /// <summary>A change the manager notifies.</summary>
    public class DpmChgInfo
    {
        public uint ChgTgtType;
        public string WebSvName;
        public string NewValue1;
        public string NewValue3;
    }

    public class DpmNoticeEventArgs : EventArgs
    {
        public DpmChgInfo[] ChgInfoList;
    }

    public class DpmScenarioCallbakEventArgs : EventArgs
    {
        public string WebIP;
        public string Uuid;
        public string MacAddress;
        public string ImageName;
        public bool Result;
        public uint CurPhaseNo;
        public uint PhaseCnt;
        public uint ErrCode;
        public string ErrMes;
    }

    public delegate void DpmScenarioCallbackHandler(object sender, DpmScenarioCallbakEventArgs e);

    public enum DpmImageType { BackupArea }

    public enum DpmImageFormat { All }
}
