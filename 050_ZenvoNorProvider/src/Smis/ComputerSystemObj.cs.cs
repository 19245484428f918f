/*
 * Wraps one CIM_ComputerSystem instance, which is the disk array, and walks from it to the related
 * storage objects. Each Enumerate method passes a relation element from Client.CimRelation to
 * AssociatorsOf. The service enumerations also attach the array and the CIM class definition to
 * every result, because the service objects need both when they invoke methods.
 * GetOperationalStatus and GetOtherIdentifyingInfo turn the comma-separated property strings into
 * a single status or WWN. EnumerateStorageVolume and GetStorageClientSettingData build on the
 * other enumerations rather than querying directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor;
using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;

namespace ZenvoNor.Provider.Smis
{
    using ElementType = ZenvoNor.WBEM.Storage.ElementType;
    /// <summary>
    /// APのデータを格納したオブジェクトです。
    /// </summary>
    internal class ComputerSystemObj : SMISObjectBase
    {
        /// <summary>SMIS上のクラス名です。</summary>
        public const string CIM_NAME = "CIM_ComputerSystem";

        /// <summary>他クラスとの関連名です。</summary>
        public const string RELATION_WITH_REGISTEREDPROFILE = "CIM_ElementConformsToProfile";
        
        /// <summary>SMIS上のクラス名を返します。</summary>
        public override string CIM_CLASS_NAME
        {
            get { return CIM_NAME; }
        }

        /// <summary>プロパティ:機器の名称を表します。</summary>
        public string Name;

        /// <summary>プロパティ:機器の WWN を表します。</summary>
        public string IdentifyingDescriptions;

        /// <summary>プロパティ:機器のシリアル番号を表します。</summary>
        public string OtherIdentifyingInfo;
        /// <summary>プロパティ:機器の状態を表します。</summary>
        public string OperationalStatus;
        #region 内部定数
        /// <summary>
        /// The values rise with severity (Ready 1, Unknown 2, Degraded 4, Faulted 8), and
        /// GetOperationalStatus compares them with &lt; so that the worse state wins. Only single
        /// values are assigned in this class and they are never combined as flags.
        /// </summary>
        [Flags]
        private enum StatusSeverity
        {
            /// <summary>正常(flags用)</summary>
            Ready = 0x01,
            /// <summary>不明(flags用)</summary>
            Unknown = 0x02,
            /// <summary>劣化(flags用)</summary>
            Degraded = 0x04,
            /// <summary>障害(flags用)</summary>
            Faulted = 0x08
        }

        /// <summary>
        /// The three lists below sort OperationalStatus values into the ready, degraded and faulted
        /// groups used by GetOperationalStatus. A parsed value that is in none of them counts as
        /// unknown. They are instance fields, so each object builds its own copies.
        /// </summary>
        private List<OperationalStatus> READY_STATUS = new List<OperationalStatus>
        {
	        ZenvoNor.WBEM.OperationalStatus.OK,
	        ZenvoNor.WBEM.OperationalStatus.Complete,
	        ZenvoNor.WBEM.OperationalStatus.Starting,
	        ZenvoNor.WBEM.OperationalStatus.Stressed,
	        ZenvoNor.WBEM.OperationalStatus.PowerMode,
	        ZenvoNor.WBEM.OperationalStatus.DMTF_Reserved
        };

        private List<OperationalStatus> DEGRADE_STATUS = new List<OperationalStatus>
        {
	        ZenvoNor.WBEM.OperationalStatus.Degraded,
	        ZenvoNor.WBEM.OperationalStatus.PredictiveFailure,
	        ZenvoNor.WBEM.OperationalStatus.NoContact,
	        ZenvoNor.WBEM.OperationalStatus.LostCommunication
        };

        private List<OperationalStatus> FAULT_STATUS = new List<OperationalStatus>
        {
	        ZenvoNor.WBEM.OperationalStatus.Error,
	        ZenvoNor.WBEM.OperationalStatus.NonRecoverableError,
	        ZenvoNor.WBEM.OperationalStatus.Stopping,
	        ZenvoNor.WBEM.OperationalStatus.Stopped,
	        ZenvoNor.WBEM.OperationalStatus.Aborted,
	        ZenvoNor.WBEM.OperationalStatus.Supporting
        };
        #endregion


        public ComputerSystemObj()
        {
        }

        /// <summary>
        /// ComputerSystem のインスタンスを取得します。プロバイダ以外から使用しないでください。
        /// </summary>
        /// <param name="client">WBEMクライアント</param>
        /// <param name="instanceName">ComputerSystem のインスタンス情報</param>
        /// <returns>ComputerSystem のインスタンス</returns>
        public static ComputerSystemObj GetInstance(WbemStorageClient client, object instanceName)
        {
            return GetInstance<ComputerSystemObj>(client, instanceName);
        }

        /// <summary>
        /// Pools come from the relation element for CIM_STORAGEPOOL, passed to AssociatorsOf with
        /// the StoragePool class name.
        /// </summary>
        public IEnumerable<StoragePoolObj> EnumerateStoragePool()
        {
            var storagePool = Client.CimRelation.GetElement(ElementType.CIM_STORAGEPOOL);
            return AssociatorsOf<StoragePoolObj>(StoragePoolObj.CIM_NAME, storagePool);
        }

        /// <summary>
        /// Runs each pool's own volume enumeration and collects all results into one list
        /// immediately, in pool order. A volume returned by two pools appears twice, because
        /// nothing removes duplicates.
        /// </summary>
        public IEnumerable<StorageVolumeObj> EnumerateStorageVolume()
        {
            var volumes = new List<StorageVolumeObj>();
            foreach (var pool in EnumerateStoragePool())
            {
                volumes.AddRange(pool.EnumerateStorageVolume());
            }
            return volumes;
        }

        public IEnumerable<ProtocolControllerObj> EnumerateProtocolController()
        {
            var protocolController = Client.CimRelation.GetElement(ElementType.CIM_PROTOCOLCONTROLLER);
            return AssociatorsOf<ProtocolControllerObj>(ProtocolControllerObj.CIM_NAME, protocolController);
        }

        /// <summary>
        /// Builds the configuration service objects and attaches this array, the service's CIM
        /// class definition and a masking capabilities object to each one. The class definition is
        /// fetched once and shared by all results.
        /// </summary>
        public IEnumerable<ControllerConfigurationServiceObj> EnumerateControllerConfigurationService()
        {
            var configurationServices = Client.CimRelation.GetElement(ElementType.CIM_CONTROLLERCONFIGURATIONSERVICE);
            var objs = new List<ControllerConfigurationServiceObj>(AssociatorsOf<ControllerConfigurationServiceObj>("CIM_ControllerConfigurationService", configurationServices));

            //classの取得
            var wc = (WbemClient)Client;
            // The cast requires Client to be a WbemClient at run time; any other client type
            // throws InvalidCastException here.
            CLASS classInfo = wc.GetClass("CIM_ControllerConfigurationService");

            //MaskingCapabilities:(ProtocolControllerMaskingCapabilities)の取得
            //自分の関連クラスExE001_ControllerConfigurationService -> ExE001_ProtocolControllerMaskingCapabilities はＸなので
            var maskingCapabilities = new List<ProtocolControllerMaskingCapabilitiesObj>(EnumerateProtocolControllerMaskingCapabilities());

            // The capabilities are listed once, before the loop, so every service object gets the
            // same instance.
            foreach (var obj in objs)
            {
                obj.Array = this;
                obj.ClassInfo = classInfo;

                #region 関連情報の先読み
                // Only the first capabilities object is used, because the loop breaks after one
                // assignment. If there are none, MaskingCapabilities is left as it was.
                foreach (var capabilities in maskingCapabilities)
	            {
                    obj.MaskingCapabilities = capabilities;

                    break;
                }
                #endregion
            }
            return objs;
        }

        public IEnumerable<StorageConfigurationServiceObj> EnumerateStorageConfigurationService()
        {
            var storageService = Client.CimRelation.GetElement(ElementType.CIM_STORAGECONFIGURATIONSERVICE);

            var objs = new List<StorageConfigurationServiceObj>(AssociatorsOf<StorageConfigurationServiceObj>("CIM_StorageConfigurationService", storageService));

            //classの取得
            var wc = (WbemClient)Client;
            CLASS classInfo = wc.GetClass("CIM_StorageConfigurationService");

            foreach (var obj in objs)
            {
                obj.Array = this;
                obj.ClassInfo = classInfo;
            }
            return objs;
        }

        public IEnumerable<PhysicalPackageObj> EnumeratePhysicalPackage()
        {
            var packages = Client.CimRelation.GetElement(ElementType.CIM_PHYSICALPACKAGE);
            return AssociatorsOf<PhysicalPackageObj>("CIM_PhysicalPackage", packages);
        }

        public IEnumerable<NetworkPortObj> EnumerateNetworkPort()
        {
            var ports = Client.CimRelation.GetElement(ElementType.CIM_NETWORKPORT);
            return AssociatorsOf<NetworkPortObj>("CIM_NetworkPort", ports);
        }

        /// <summary>
        /// Reduces the comma-separated OperationalStatus string to one HardwareStatus by taking the
        /// most severe recognized entry. For example, "OK,Degraded" gives Healthy for OK and then
        /// Warning for Degraded (4 &gt; 1), so the result is Warning. A null or empty string, or
        /// one with no token that parses to a defined value, returns Unknown.
        /// </summary>
        public virtual HardwareStatus GetOperationalStatus()
        {
            HardwareStatus ret = HardwareStatus.Unknown; //unknowun
            StatusSeverity severity = 0;

            if (String.IsNullOrEmpty(OperationalStatus))
            {
                return ret;
            }

            string[] statusList = OperationalStatus.Split(',');

            // Tokens that do not parse, or parse to an undefined value, are skipped and do not
            // count as unknown.
            foreach (string stat in statusList)
            {
                //機器ステータスの取得
                OperationalStatus os;
                //機器ステータス文字列から列挙体に変換
                if (Enum.TryParse(stat, out os) && Enum.IsDefined(typeof(OperationalStatus), os))
                {
                    //出力文字列、severity情報初期化
                    HardwareStatus sRet = HardwareStatus.Unknown;
                    StatusSeverity sSeverity = 0;

                    //正常の場合
                    if (READY_STATUS.Contains(os))
                    {
                        sRet = HardwareStatus.Healthy;
                        sSeverity = StatusSeverity.Ready;
                    }
                    //劣化の場合
                    else if (DEGRADE_STATUS.Contains(os))
                    {
                        sRet = HardwareStatus.Warning;
                        sSeverity = StatusSeverity.Degraded;
                    }
                    //障害の場合
                    else if (FAULT_STATUS.Contains(os))
                    {
                        sRet = HardwareStatus.Error;
                        sSeverity = StatusSeverity.Faulted;
                    }
                    //不明の場合
                    else
                    {
                        sRet = HardwareStatus.Unknown;
                        sSeverity = StatusSeverity.Unknown;
                    }

                    //stat関数のseverityより複数取得OperationalStatusのseverityの方が小さい場合のみ
                    if (severity < sSeverity)
                    {
                        // Because severity starts at 0, the first recognized token always sets the
                        // result. Later tokens replace it only when strictly more severe, so
                        // "Degraded,OK" stays Warning.
                        ret = sRet;
                        severity = sSeverity;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// IdentifyingDescriptions and OtherIdentifyingInfo are parallel comma-separated lists: the
        /// label at position n describes the value at position n. For example, descriptions
        /// "Serial,Node WWN" with info "S1,W1" return "W1". Labels are compared as split, with no
        /// trimming. Both fields must be non-null, because each is split unconditionally.
        /// </summary>
        public virtual string GetOtherIdentifyingInfo()
        {
            List<string> arryIdentifyingDescriptions = new List<string>(IdentifyingDescriptions.Split(','));
            List<string> arryOtherIdentifyingInfo = new List<string>(OtherIdentifyingInfo.Split(','));

            //デフォルトはすべて
            string wwn = OtherIdentifyingInfo;

            // Only the first "Node WWN" label is used. If no label matches, the whole unsplit
            // OtherIdentifyingInfo string is returned.
            for (int count = 0; count < arryIdentifyingDescriptions.Count; count++)
            {
                //ノードWWNの取得
                if (arryIdentifyingDescriptions[count].Equals("Node WWN", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (count < arryOtherIdentifyingInfo.Count)
                    {
                        wwn = arryOtherIdentifyingInfo[count];
                        break;
                    }
                    else
                    {
                        // A "Node WWN" label with no value at the same position yields an empty
                        // string rather than the full string.
                        wwn = "";
                        break;
                    }
                }
            }
            return wwn;
        }

        /// <summary>
        /// Returns the first client setting whose parsed ClientTypeList contains the requested
        /// type, or null when none does. Each call enumerates the settings again.
        /// </summary>
        public virtual StorageClientSettingDataObj GetStorageClientSettingData(ClientType type)
        {
            var results = EnumerateStorageClientSettingData();

            foreach (var scsd in results)
            {
                if (scsd.ClientTypeList.Contains(type))
                {
                    return scsd;
                }
            }
            return null;
        }

        public IEnumerable<StorageClientSettingDataObj> EnumerateStorageClientSettingData()
        {
            var storageClientSetting = Client.CimRelation.GetElement(ElementType.CIM_STORAGECLIENTSETTINGDATA);
            return AssociatorsOf<StorageClientSettingDataObj>(StorageClientSettingDataObj.CIM_NAME, storageClientSetting);
        }

        public IEnumerable<StorageHardwareIDManagementServiceObj> EnumerateStorageHardwareIDManagementService()
        {
            var hardwareIDManagementService = Client.CimRelation.GetElement(ElementType.CIM_HARDWAREIDMANAGEMENTSERVICE);
            var objs = new List<StorageHardwareIDManagementServiceObj>(AssociatorsOf<StorageHardwareIDManagementServiceObj>(StorageHardwareIDManagementServiceObj.CIM_NAME, hardwareIDManagementService));

            //classの取得
            var wc = (WbemClient)Client;
            CLASS classInfo = wc.GetClass(StorageHardwareIDManagementServiceObj.CIM_NAME);

            foreach (var obj in objs)
            {
                obj.Array = this;
                obj.ClassInfo = classInfo;
            }
            return objs;
        }

        /// <summary>
        /// CIM_ControllerConfigurationService enumeration uses this to fill in MaskingCapabilities
        /// for each service object.
        /// </summary>
        public IEnumerable<ProtocolControllerMaskingCapabilitiesObj> EnumerateProtocolControllerMaskingCapabilities()
        {
            var maskingCapabilities = Client.CimRelation.GetElement(ElementType.CIM_PROTOCOLCONTROLLERMASKINGCAPABILITIES);

            return AssociatorsOf<ProtocolControllerMaskingCapabilitiesObj>("CIM_ProtocolControllerMaskingCapabilities", maskingCapabilities);
        }
    }
}
