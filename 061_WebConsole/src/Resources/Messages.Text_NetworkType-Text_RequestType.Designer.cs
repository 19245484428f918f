namespace Resources
{
    /// <summary>
    /// リソースクラス
    /// </summary>
    public partial class Messages
    {

        /// <summary>
        ///   VirtualMachine に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NetworkType_VirtualMachine
        {
            get
            {
                return ResourceManager.GetString("Text_NetworkType_VirtualMachine", resourceCulture);
            }
        }

        /// <summary>
        ///   VMKernel に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NetworkType_VMKernel
        {
            get
            {
                return ResourceManager.GetString("Text_NetworkType_VMKernel", resourceCulture);
            }
        }

        /// <summary>
        ///   New に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_New
        {
            get
            {
                return ResourceManager.GetString("Text_New", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Next に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Next
        {
            get
            {
                return ResourceManager.GetString("Text_Next", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Next Page に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NextPage
        {
            get
            {
                return ResourceManager.GetString("Text_NextPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Next Period に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NextPeriod
        {
            get
            {
                return ResourceManager.GetString("Text_NextPeriod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Network Interface に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NIC
        {
            get
            {
                return ResourceManager.GetString("Text_NIC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Network Interface List に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NICList
        {
            get
            {
                return ResourceManager.GetString("Text_NICList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NIC Name に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NICName
        {
            get
            {
                return ResourceManager.GetString("Text_NICName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NIC \{0\} に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NICNumber
        {
            get
            {
                return ResourceManager.GetString("Text_NICNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Network Interface Setting に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NICSetting
        {
            get
            {
                return ResourceManager.GetString("Text_NICSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   No に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_No
        {
            get
            {
                return ResourceManager.GetString("Text_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Node に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Node
        {
            get
            {
                return ResourceManager.GetString("Text_Node", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Node List に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NodeList
        {
            get
            {
                return ResourceManager.GetString("Text_NodeList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   None に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_None
        {
            get
            {
                return ResourceManager.GetString("Text_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   None に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NoneId
        {
            get
            {
                return ResourceManager.GetString("Text_NoneId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   No Disk Setting！ It is necessary to set [disk unit] to the server specification that assigns it.に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NoSettingStorageList
        {
            get
            {
                return ResourceManager.GetString("Text_NoSettingStorageList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Not Assigning に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Not_Assigning
        {
            get
            {
                return ResourceManager.GetString("Text_Not_Assigning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Not Setting に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Not_Setting
        {
            get
            {
                return ResourceManager.GetString("Text_Not_Setting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   N/A に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NotAvailable
        {
            get
            {
                return ResourceManager.GetString("Text_NotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   - に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NullTime
        {
            get
            {
                return ResourceManager.GetString("Text_NullTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Number に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Number
        {
            get
            {
                return ResourceManager.GetString("Text_Number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   No. に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NumberDisplay
        {
            get
            {
                return ResourceManager.GetString("Text_NumberDisplay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Number of Disk Arrays に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NumberOf_DiskArray
        {
            get
            {
                return ResourceManager.GetString("Text_NumberOf_DiskArray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Number of Disk Volumes に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NumberOf_DiskVolume
        {
            get
            {
                return ResourceManager.GetString("Text_NumberOf_DiskVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Number of Storage Pools に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NumberOf_StoragePool
        {
            get
            {
                return ResourceManager.GetString("Text_NumberOf_StoragePool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Number of Times に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_NumberOfTimes
        {
            get
            {
                return ResourceManager.GetString("Text_NumberOfTimes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Occurrence Date に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OccuredDate
        {
            get
            {
                return ResourceManager.GetString("Text_OccuredDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OFF に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OFF
        {
            get
            {
                return ResourceManager.GetString("Text_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ON に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ON
        {
            get
            {
                return ResourceManager.GetString("Text_ON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Only LinkedClone And DiskClone に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OnlyLinkedCloneAndDiskClone
        {
            get
            {
                return ResourceManager.GetString("Text_OnlyLinkedCloneAndDiskClone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Open Scope に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Open_Scope
        {
            get
            {
                return ResourceManager.GetString("Text_Open_Scope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Level1: Operation Entry Processing is pre-deployed in Active,Rsv,Operation.  に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Operating_HostSetting_Level1
        {
            get
            {
                return ResourceManager.GetString("Text_Operating_HostSetting_Level1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Level2: Operation Entry Processing is pre-deployed in Active,Rsv.  に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Operating_HostSetting_Level2
        {
            get
            {
                return ResourceManager.GetString("Text_Operating_HostSetting_Level2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Level3: Operation Entry Processing is pre-deployed in Active.  に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Operating_HostSetting_Level3
        {
            get
            {
                return ResourceManager.GetString("Text_Operating_HostSetting_Level3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Level4: Operation Entry Processing is pre-deployed in Rsv.  に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Operating_HostSetting_Level4
        {
            get
            {
                return ResourceManager.GetString("Text_Operating_HostSetting_Level4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Level5: Operation Entry Processing is not performed in any servers.  に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Operating_HostSetting_Level5
        {
            get
            {
                return ResourceManager.GetString("Text_Operating_HostSetting_Level5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Operating Information に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OperatingInfo
        {
            get
            {
                return ResourceManager.GetString("Text_OperatingInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Enabled に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OperationalStatus
        {
            get
            {
                return ResourceManager.GetString("Text_OperationalStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Operation Group に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OperationGroup
        {
            get
            {
                return ResourceManager.GetString("Text_OperationGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Operation Information に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OperationInfo
        {
            get
            {
                return ResourceManager.GetString("Text_OperationInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Operational Tasks Setting に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OperationSetting
        {
            get
            {
                return ResourceManager.GetString("Text_OperationSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Oper Cumulative EnterTime に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OperCumulativeEnterTime
        {
            get
            {
                return ResourceManager.GetString("Text_OperCumulativeEnterTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   This Physical Server currently has {0} operation(s) assigned to it. <br /> A maximum of 9 can be assigned. に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OperDistributeLevel
        {
            get
            {
                return ResourceManager.GetString("Text_OperDistributeLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Oper Enter Date Time に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OperEnterDateTime
        {
            get
            {
                return ResourceManager.GetString("Text_OperEnterDateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Oper Enter Time に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OperEnterTime
        {
            get
            {
                return ResourceManager.GetString("Text_OperEnterTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Oper Release Time に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OperReleaseTime
        {
            get
            {
                return ResourceManager.GetString("Text_OperReleaseTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Optimized Startup に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OptimizedStartup
        {
            get
            {
                return ResourceManager.GetString("Text_OptimizedStartup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Option に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Option
        {
            get
            {
                return ResourceManager.GetString("Text_Option", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Option Setting に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Option_Setting
        {
            get
            {
                return ResourceManager.GetString("Text_Option_Setting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Optional に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Optional
        {
            get
            {
                return ResourceManager.GetString("Text_Optional", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Organization に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Organization
        {
            get
            {
                return ResourceManager.GetString("Text_Organization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OS に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OS
        {
            get
            {
                return ResourceManager.GetString("Text_OS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OS Setting に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OS_Setting
        {
            get
            {
                return ResourceManager.GetString("Text_OS_Setting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OS Name に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSName
        {
            get
            {
                return ResourceManager.GetString("Text_OSName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OS Only に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSOnly
        {
            get
            {
                return ResourceManager.GetString("Text_OSOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OS Operation に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSOperation
        {
            get
            {
                return ResourceManager.GetString("Text_OSOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OS Status に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSStatus
        {
            get
            {
                return ResourceManager.GetString("Text_OSStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OS Running に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSStatus_Running
        {
            get
            {
                return ResourceManager.GetString("Text_OSStatus_Running", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OS Type に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSType
        {
            get
            {
                return ResourceManager.GetString("Text_OSType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   HP-UX に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSType_Hpux
        {
            get
            {
                return ResourceManager.GetString("Text_OSType_Hpux", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Linux に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSType_Linux
        {
            get
            {
                return ResourceManager.GetString("Text_OSType_Linux", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Linux IPF に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSType_LinuxIpf
        {
            get
            {
                return ResourceManager.GetString("Text_OSType_LinuxIpf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OpenVZ に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSType_LX
        {
            get
            {
                return ResourceManager.GetString("Text_OSType_LX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   - に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSType_Target
        {
            get
            {
                return ResourceManager.GetString("Text_OSType_Target", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Unknown に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSType_Unknown
        {
            get
            {
                return ResourceManager.GetString("Text_OSType_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Guest に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSType_WG
        {
            get
            {
                return ResourceManager.GetString("Text_OSType_WG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Windows に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSType_Windows
        {
            get
            {
                return ResourceManager.GetString("Text_OSType_Windows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Windows Client に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSType_WindowsClient
        {
            get
            {
                return ResourceManager.GetString("Text_OSType_WindowsClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Windows IPF に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSType_WindowsIpf
        {
            get
            {
                return ResourceManager.GetString("Text_OSType_WindowsIpf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Windows Server に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSType_WindowsServer
        {
            get
            {
                return ResourceManager.GetString("Text_OSType_WindowsServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Hypver-V に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSType_WN
        {
            get
            {
                return ResourceManager.GetString("Text_OSType_WN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OS Type に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OSType2
        {
            get
            {
                return ResourceManager.GetString("Text_OSType2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Other に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Other
        {
            get
            {
                return ResourceManager.GetString("Text_Other", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Other Operation に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OtherOperation
        {
            get
            {
                return ResourceManager.GetString("Text_OtherOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   's value exceeds the maximum value:  に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OverMaxValue
        {
            get
            {
                return ResourceManager.GetString("Text_OverMaxValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Owned VM に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OwnedVM
        {
            get
            {
                return ResourceManager.GetString("Text_OwnedVM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Owned VM/VMS に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_OwnedVMVMS
        {
            get
            {
                return ResourceManager.GetString("Text_OwnedVMVMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Owner に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Owner
        {
            get
            {
                return ResourceManager.GetString("Text_Owner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Owner Name に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Owner_Name
        {
            get
            {
                return ResourceManager.GetString("Text_Owner_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Package Name に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Package_Name
        {
            get
            {
                return ResourceManager.GetString("Text_Package_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Packet Filter Setting に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Packet_Filter
        {
            get
            {
                return ResourceManager.GetString("Text_Packet_Filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Packet Filter に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PacketFilter
        {
            get
            {
                return ResourceManager.GetString("Text_PacketFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Packet Filter Add に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PacketFilterAdd
        {
            get
            {
                return ResourceManager.GetString("Text_PacketFilterAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Parallel に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PARALLEL
        {
            get
            {
                return ResourceManager.GetString("Text_PARALLEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Input Value of {0} exceeded Maximum value. に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Parameter_ExceededMaximum
        {
            get
            {
                return ResourceManager.GetString("Text_Parameter_ExceededMaximum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Parameter List に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ParameterList
        {
            get
            {
                return ResourceManager.GetString("Text_ParameterList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Parameter Name に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ParameterName
        {
            get
            {
                return ResourceManager.GetString("Text_ParameterName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Parameter に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ParameterSetting
        {
            get
            {
                return ResourceManager.GetString("Text_ParameterSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The Customize Parameter which add "@" below are {0}. に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ParameterSettingHint
        {
            get
            {
                return ResourceManager.GetString("Text_ParameterSettingHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Password に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Password
        {
            get
            {
                return ResourceManager.GetString("Text_Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Password (Again) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Password_Again
        {
            get
            {
                return ResourceManager.GetString("Text_Password_Again", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Path に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Path
        {
            get
            {
                return ResourceManager.GetString("Text_Path", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Performance Excess Report に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerforExcessReport
        {
            get
            {
                return ResourceManager.GetString("Text_PerforExcessReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Performance Monitor に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Performance_Monitor
        {
            get
            {
                return ResourceManager.GetString("Text_Performance_Monitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Performance Setting Value に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Performance_Setting_Value
        {
            get
            {
                return ResourceManager.GetString("Text_Performance_Setting_Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Threshold List に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerformInfor_List
        {
            get
            {
                return ResourceManager.GetString("Text_PerformInfor_List", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Threshold Setting に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerformInfor_Setting
        {
            get
            {
                return ResourceManager.GetString("Text_PerformInfor_Setting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Threshold Setting に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerformInfor_ThresholdSetting
        {
            get
            {
                return ResourceManager.GetString("Text_PerformInfor_ThresholdSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Lower Limit Error Exceeded に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerformThreshold_LowerErrorExceed
        {
            get
            {
                return ResourceManager.GetString("Text_PerformThreshold_LowerErrorExceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Lower Limit Error Recovery に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerformThreshold_LowerErrorRecovery
        {
            get
            {
                return ResourceManager.GetString("Text_PerformThreshold_LowerErrorRecovery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Lower Limit Warning Exceeded に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerformThreshold_LowerWarningExceed
        {
            get
            {
                return ResourceManager.GetString("Text_PerformThreshold_LowerWarningExceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Lower Limit Warning Recovery に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerformThreshold_LowerWarningRecovery
        {
            get
            {
                return ResourceManager.GetString("Text_PerformThreshold_LowerWarningRecovery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Threshold Settings に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerformThreshold_Setting
        {
            get
            {
                return ResourceManager.GetString("Text_PerformThreshold_Setting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Upper Limit Error Exceeded に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerformThreshold_UpperErrorExceed
        {
            get
            {
                return ResourceManager.GetString("Text_PerformThreshold_UpperErrorExceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Upper Limit Error Recovery に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerformThreshold_UpperErrorRecovery
        {
            get
            {
                return ResourceManager.GetString("Text_PerformThreshold_UpperErrorRecovery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Upper Limit Warning Exceeded に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerformThreshold_UpperWarningExceed
        {
            get
            {
                return ResourceManager.GetString("Text_PerformThreshold_UpperWarningExceed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Upper Limit Warning Recovery に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerformThreshold_UpperWarningRecovery
        {
            get
            {
                return ResourceManager.GetString("Text_PerformThreshold_UpperWarningRecovery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Threshold Object に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerforObject
        {
            get
            {
                return ResourceManager.GetString("Text_PerforObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Performance Reply Report に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerforReplyReport
        {
            get
            {
                return ResourceManager.GetString("Text_PerforReplyReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Statistical Method に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerforStatisticalMethod
        {
            get
            {
                return ResourceManager.GetString("Text_PerforStatisticalMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Threshold に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerforThreshold
        {
            get
            {
                return ResourceManager.GetString("Text_PerforThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Threshold Status に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerforThresholdStatus
        {
            get
            {
                return ResourceManager.GetString("Text_PerforThresholdStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Performance Type に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PerforType
        {
            get
            {
                return ResourceManager.GetString("Text_PerforType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Perseat に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Perseat
        {
            get
            {
                return ResourceManager.GetString("Text_Perseat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Physical Machine Name に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Physical_Machine_Name
        {
            get
            {
                return ResourceManager.GetString("Text_Physical_Machine_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Physics Volume に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PhysicsVolume
        {
            get
            {
                return ResourceManager.GetString("Text_PhysicsVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pin Option に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PinOption
        {
            get
            {
                return ResourceManager.GetString("Text_PinOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Policy に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Policy
        {
            get
            {
                return ResourceManager.GetString("Text_Policy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Policy Action に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PolicyAction
        {
            get
            {
                return ResourceManager.GetString("Text_PolicyAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Policy Action Detail に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PolicyActionDetail
        {
            get
            {
                return ResourceManager.GetString("Text_PolicyActionDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Reconfigure the Performance Monitoring Policy for This Resource に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PolicyHandlerSettingEdit
        {
            get
            {
                return ResourceManager.GetString("Text_PolicyHandlerSettingEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Configure the Performance Monitoring Policy for This Resource に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PolicyHandlerSettingNew
        {
            get
            {
                return ResourceManager.GetString("Text_PolicyHandlerSettingNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Policy Name に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PolicyName
        {
            get
            {
                return ResourceManager.GetString("Text_PolicyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Performance Monitoring Name に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PolicyRuleName
        {
            get
            {
                return ResourceManager.GetString("Text_PolicyRuleName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Performance Monitoring に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PolicySetting
        {
            get
            {
                return ResourceManager.GetString("Text_PolicySetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Policy Status に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PolicyStatus
        {
            get
            {
                return ResourceManager.GetString("Text_PolicyStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pool Capacity に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PoolCapacity
        {
            get
            {
                return ResourceManager.GetString("Text_PoolCapacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pool Name に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PoolName
        {
            get
            {
                return ResourceManager.GetString("Text_PoolName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Port に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Port
        {
            get
            {
                return ResourceManager.GetString("Text_Port", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Connection に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Port_Connection
        {
            get
            {
                return ResourceManager.GetString("Text_Port_Connection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Portal Start Date に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Portal_StartDate
        {
            get
            {
                return ResourceManager.GetString("Text_Portal_StartDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Device に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PortConnection_Device
        {
            get
            {
                return ResourceManager.GetString("Text_PortConnection_Device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Internal Connection に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PortConnection_Server
        {
            get
            {
                return ResourceManager.GetString("Text_PortConnection_Server", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Unused に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PortConnection_Unused
        {
            get
            {
                return ResourceManager.GetString("Text_PortConnection_Unused", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Port Group に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PortGroup
        {
            get
            {
                return ResourceManager.GetString("Text_PortGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Port Group List に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PortGroupList
        {
            get
            {
                return ResourceManager.GetString("Text_PortGroupList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Port Group Name に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PortGroupName
        {
            get
            {
                return ResourceManager.GetString("Text_PortGroupName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Port List に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PortList
        {
            get
            {
                return ResourceManager.GetString("Text_PortList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Port Number に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PortNumber
        {
            get
            {
                return ResourceManager.GetString("Text_PortNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Power に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Power
        {
            get
            {
                return ResourceManager.GetString("Text_Power", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Power Operation に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PowerOperation
        {
            get
            {
                return ResourceManager.GetString("Text_PowerOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Power Status に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PowerStatus
        {
            get
            {
                return ResourceManager.GetString("Text_PowerStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Power OFF に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PowerStatus_Off
        {
            get
            {
                return ResourceManager.GetString("Text_PowerStatus_Off", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Power ON に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PowerStatus_On
        {
            get
            {
                return ResourceManager.GetString("Text_PowerStatus_On", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Standby に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PowerStatus_Suspend
        {
            get
            {
                return ResourceManager.GetString("Text_PowerStatus_Suspend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   - に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PowerStatus_Unknown
        {
            get
            {
                return ResourceManager.GetString("Text_PowerStatus_Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PRE_REGISTRATION_ENDS に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PRE_REGISTRATION_ENDS
        {
            get
            {
                return ResourceManager.GetString("Text_PRE_REGISTRATION_ENDS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Back To Group に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PreviousPoolStatus_Group
        {
            get
            {
                return ResourceManager.GetString("Text_PreviousPoolStatus_Group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Back To Shared に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PreviousPoolStatus_Shared
        {
            get
            {
                return ResourceManager.GetString("Text_PreviousPoolStatus_Shared", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Primary DNS に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PrimaryDNS
        {
            get
            {
                return ResourceManager.GetString("Text_PrimaryDNS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Primary ID に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PrimaryId
        {
            get
            {
                return ResourceManager.GetString("Text_PrimaryId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Primary WINS に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PrimaryWINS
        {
            get
            {
                return ResourceManager.GetString("Text_PrimaryWINS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Priority に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Priority
        {
            get
            {
                return ResourceManager.GetString("Text_Priority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Private IP に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Private
        {
            get
            {
                return ResourceManager.GetString("Text_Private", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Private VLAN に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PrivateVLAN
        {
            get
            {
                return ResourceManager.GetString("Text_PrivateVLAN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Private VLAN List に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PrivateVLANList
        {
            get
            {
                return ResourceManager.GetString("Text_PrivateVLANList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Privilege に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Privilege
        {
            get
            {
                return ResourceManager.GetString("Text_Privilege", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Processor に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Processor
        {
            get
            {
                return ResourceManager.GetString("Text_Processor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0}GHz に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ProcessorDescFormat_G
        {
            get
            {
                return ResourceManager.GetString("Text_ProcessorDescFormat_G", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0}MHz に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ProcessorDescFormat_M
        {
            get
            {
                return ResourceManager.GetString("Text_ProcessorDescFormat_M", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Product Key に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ProductKey
        {
            get
            {
                return ResourceManager.GetString("Text_ProductKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Product Name に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ProductName
        {
            get
            {
                return ResourceManager.GetString("Text_ProductName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Profile に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Profile
        {
            get
            {
                return ResourceManager.GetString("Text_Profile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Profile Allocation に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Profile_Allocation
        {
            get
            {
                return ResourceManager.GetString("Text_Profile_Allocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Profile (Import) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Profile_import
        {
            get
            {
                return ResourceManager.GetString("Text_Profile_import", resourceCulture);
            }
        }
        
        /// <summary>
        ///   A profile cannot be deleted when there are source VM deployments or VM deployments on it. に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Profile_Link
        {
            get
            {
                return ResourceManager.GetString("Text_Profile_Link", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Profile Name に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Profile_Name
        {
            get
            {
                return ResourceManager.GetString("Text_Profile_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   <center>Cannot delete profile due to these containing source VM deployments or VM deployments.</center>
        /// に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Profile_Reference
        {
            get
            {
                return ResourceManager.GetString("Text_Profile_Reference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Profile Information に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ProfileInfo
        {
            get
            {
                return ResourceManager.GetString("Text_ProfileInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Profile Source に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ProfileSource
        {
            get
            {
                return ResourceManager.GetString("Text_ProfileSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Default に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ProfileSourceDefault
        {
            get
            {
                return ResourceManager.GetString("Text_ProfileSourceDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Profile Summary に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ProfileSummary
        {
            get
            {
                return ResourceManager.GetString("Text_ProfileSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Progress に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Progress
        {
            get
            {
                return ResourceManager.GetString("Text_Progress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Property に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Property
        {
            get
            {
                return ResourceManager.GetString("Text_Property", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Property Name に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PropertyName
        {
            get
            {
                return ResourceManager.GetString("Text_PropertyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Protocol に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Protocol
        {
            get
            {
                return ResourceManager.GetString("Text_Protocol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Public IP に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Public
        {
            get
            {
                return ResourceManager.GetString("Text_Public", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Public IP に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_PublicIP
        {
            get
            {
                return ResourceManager.GetString("Text_PublicIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Rack に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Rack
        {
            get
            {
                return ResourceManager.GetString("Text_Rack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RAID に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Raid
        {
            get
            {
                return ResourceManager.GetString("Text_Raid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Range に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Range
        {
            get
            {
                return ResourceManager.GetString("Text_Range", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Read に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Read
        {
            get
            {
                return ResourceManager.GetString("Text_Read", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Read and Execute に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ReadAndExecute
        {
            get
            {
                return ResourceManager.GetString("Text_ReadAndExecute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Real Server に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RealServer
        {
            get
            {
                return ResourceManager.GetString("Text_RealServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Real Server List に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RealServerList
        {
            get
            {
                return ResourceManager.GetString("Text_RealServerList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Real Usage に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RealUsage
        {
            get
            {
                return ResourceManager.GetString("Text_RealUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Are you sure to re-connect the server?<br />This operation is performed by using MasterKey. に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ReconnectVMServerConfirm
        {
            get
            {
                return ResourceManager.GetString("Text_ReconnectVMServerConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Reconstruct Time に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ReconstructTime
        {
            get
            {
                return ResourceManager.GetString("Text_ReconstructTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Record EvenLog に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RecordEventLog
        {
            get
            {
                return ResourceManager.GetString("Text_RecordEventLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Reference に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Reference
        {
            get
            {
                return ResourceManager.GetString("Text_Reference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Reference VM List に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ReferVMList
        {
            get
            {
                return ResourceManager.GetString("Text_ReferVMList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Reference VM Number に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ReferVMNumber
        {
            get
            {
                return ResourceManager.GetString("Text_ReferVMNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Register に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Register
        {
            get
            {
                return ResourceManager.GetString("Text_Register", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Register in EsmPro/AC に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RegisterEsmpro
        {
            get
            {
                return ResourceManager.GetString("Text_RegisterEsmpro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Change the status of Management OS to Registered. Regardless of this setting, the status of server is automatically changed to Registered when the information is communicated from the service processor or management server. に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RegisterEsmpro_Hint
        {
            get
            {
                return ResourceManager.GetString("Text_RegisterEsmpro_Hint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Reject に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Reject
        {
            get
            {
                return ResourceManager.GetString("Text_Reject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Relational Settings に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RelationSetting
        {
            get
            {
                return ResourceManager.GetString("Text_RelationSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Administrated VM(Pool) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_relationSource
        {
            get
            {
                return ResourceManager.GetString("Text_relationSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Admin VM Host に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_relationSourceHost
        {
            get
            {
                return ResourceManager.GetString("Text_relationSourceHost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Administrated VM(Pool) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_relationTarget
        {
            get
            {
                return ResourceManager.GetString("Text_relationTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Admin VM Host に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_relationTargetHost
        {
            get
            {
                return ResourceManager.GetString("Text_relationTargetHost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Relation Type に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RelationType
        {
            get
            {
                return ResourceManager.GetString("Text_RelationType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Release に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Release
        {
            get
            {
                return ResourceManager.GetString("Text_Release", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Set the period to operate to the released server to revoke. に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ReleaseDescription1
        {
            get
            {
                return ResourceManager.GetString("Text_ReleaseDescription1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The period to operate to the server released from Active to revoke and to pass during screening after operation need will be stored. に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ReleaseDescription2
        {
            get
            {
                return ResourceManager.GetString("Text_ReleaseDescription2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Release Resource に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ReleaseResource
        {
            get
            {
                return ResourceManager.GetString("Text_ReleaseResource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Renotify に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_Renotify
        {
            get
            {
                return ResourceManager.GetString("Text_Renotify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Replica VM & Profile に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ReplicaVM
        {
            get
            {
                return ResourceManager.GetString("Text_ReplicaVM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Report Source に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_ReportSource
        {
            get
            {
                return ResourceManager.GetString("Text_ReportSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Aborted に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RequestStatus_Aborted
        {
            get
            {
                return ResourceManager.GetString("Text_RequestStatus_Aborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Approved に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RequestStatus_Approved
        {
            get
            {
                return ResourceManager.GetString("Text_RequestStatus_Approved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Completed に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RequestStatus_Completed
        {
            get
            {
                return ResourceManager.GetString("Text_RequestStatus_Completed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Failed に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RequestStatus_Failed
        {
            get
            {
                return ResourceManager.GetString("Text_RequestStatus_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Processing に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RequestStatus_Processing
        {
            get
            {
                return ResourceManager.GetString("Text_RequestStatus_Processing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Rejected に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RequestStatus_Rejected
        {
            get
            {
                return ResourceManager.GetString("Text_RequestStatus_Rejected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Requested に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RequestStatus_Requested
        {
            get
            {
                return ResourceManager.GetString("Text_RequestStatus_Requested", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Request Type に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RequestType
        {
            get
            {
                return ResourceManager.GetString("Text_RequestType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ACPI Shutdown に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RequestType_AcpiShutdown
        {
            get
            {
                return ResourceManager.GetString("Text_RequestType_AcpiShutdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Apply Profile に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RequestType_ApplyProfile
        {
            get
            {
                return ResourceManager.GetString("Text_RequestType_ApplyProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Assign に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RequestType_Assign
        {
            get
            {
                return ResourceManager.GetString("Text_RequestType_Assign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Backup に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RequestType_Backup
        {
            get
            {
                return ResourceManager.GetString("Text_RequestType_Backup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Change Group に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RequestType_ChangeGroup
        {
            get
            {
                return ResourceManager.GetString("Text_RequestType_ChangeGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Create に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RequestType_Create
        {
            get
            {
                return ResourceManager.GetString("Text_RequestType_Create", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Deploy に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string Text_RequestType_Deploy
        {
            get
            {
                return ResourceManager.GetString("Text_RequestType_Deploy", resourceCulture);
            }
        }
    }
}
