/*
 * Wraps two SMI-S CIM classes: storage hardware IDs and the storage configuration service.
 * StorageHardwareIDObj follows association links from a hardware ID. It keeps only the associated
 * objects whose instance names also appear in a second list, taken from a given array or
 * controller configuration service. StorageConfigurationServiceObj builds a PARAMVALUE list and
 * calls an extrinsic method on its own InstanceName through Client.InvokeMethod. It then turns the
 * return code into text through ClassInfo and either returns the whole response or throws
 * OperationException. ClassInfo is read only after the call has been sent, so it must be set
 * before any of these methods runs.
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
    #region CIM_StorageHardwareID_Obj

    /// <summary>
    /// Wrapper for one CIM_StorageHardwareID instance; its two enumeration methods share one
    /// filter-by-instance-name pattern.
    /// </summary>
    class StorageHardwareIDObj : SMISObjectBase
    {
        /// <summary>
        /// Hides the base CIM_NAME; CIM_CLASS_NAME returns it, so base-class code that reads the
        /// virtual property sees this class's CIM name.
        /// </summary>
        public new const string CIM_NAME        = "CIM_StorageHardwareID";
        public override string CIM_CLASS_NAME { get { return CIM_NAME; } }

        public string  StorageID;
        public int     IDType;

        public StorageHardwareIDObj()
        {
        }

        /// <summary>
        /// Hides the base factory so callers get a typed StorageHardwareIDObj from the generic
        /// GetInstance&lt;T&gt;.
        /// </summary>
        public static new StorageHardwareIDObj GetInstance(ZenvoNor.WBEM.Storage.WbemStorageClient client, object instanceName)
        {
            return GetInstance<StorageHardwareIDObj>(client, instanceName);
        }

        /// <summary>
        /// CIM_ElementSettingData
        /// 関連するCIM_StorageClientSettingDataリストを取得する.
        /// </summary>
        public IEnumerable<StorageClientSettingDataObj> EnumerateStorageClientSettingData(ComputerSystemObj array)
        {
            // The ElementSettingData association element tells AssociatorsOf which link to follow
            // from this hardware ID.
            var element     = Client.CimRelation.GetElement(ElementType.ElementSettingData);
            var r           = new List<StorageClientSettingDataObj>();

            //storageclientsettingdata for another array is removed
            var rlist       = new List<StorageClientSettingDataObj>(array.EnumerateStorageClientSettingData());
            
            foreach (var item in AssociatorsOf<StorageClientSettingDataObj>(StorageClientSettingDataObj.CIM_NAME, element))
            {
                // !All(name differs) is the same as "some entry has an equal name", so an item is
                // kept only if the array also lists it. Names are compared as strings. For
                // example, associators A, B, C against an array list of B, D give [B]. An empty
                // array list makes All true for every item, so the result is empty. Duplicate
                // associators are each kept.
                if (!rlist.All(x => x.InstanceName.ToString() != item.InstanceName.ToString()))
                {
                    r.Add(item);
                }
            }

            // The result is a fully built List, so every associator has already been fetched and
            // filtered when this returns.
            return r;
        }

        /// <summary>
        /// Unlike the other two enumerations, the associated privileges are returned without any
        /// cross-check against a second list.
        /// </summary>
        public IEnumerable<AuthorizedPrivilegeObj> EnumerateAuthorizedPrivilege()
        {
            var element = Client.CimRelation.GetElement(ElementType.AuthorizedPrivilege);
            return AssociatorsOf<AuthorizedPrivilegeObj>(AuthorizedPrivilegeObj.CIM_NAME, element);
        }

        /// <summary>
        /// CIM_AuthorizedSubject
        /// 関連するCIM_ProtocolControllerリストを取得する.
        /// </summary>
        public IEnumerable<ProtocolControllerObj> EnumerateProtocolController(ControllerConfigurationServiceObj controllerConfService)
        {
            // The AuthorizedSubject association element selects the controllers this hardware ID
            // is authorized on.
            var element     = Client.CimRelation.GetElement(ElementType.AuthorizedSubject);
            var r           = new List<ProtocolControllerObj>();

            // The controllers known to the given configuration service form the allow-list for the
            // filter below.
            var rlist       = new List<ProtocolControllerObj>(controllerConfService.EnumerateProtocolController());

            foreach (var item in AssociatorsOf<ProtocolControllerObj>(ProtocolControllerObj.CIM_NAME, element))
            {
                // Same rule as the setting-data filter: a controller is kept only if its instance
                // name string matches one of the service's controllers; an empty service list
                // yields an empty result.
                if (!rlist.All(x => x.InstanceName.ToString() != item.InstanceName.ToString()))
                {
                    r.Add(item);
                }
            }

            return r;
        }
    }
    #endregion CIM_StorageHardwareID_Obj

    #region CIM_StorageConfigurationService_Obj

    /// <summary>
    /// Wrapper for a CIM_StorageConfigurationService instance. Each method sends one extrinsic call
    /// and treats both plain success and a queued job as success.
    /// </summary>
    class StorageConfigurationServiceObj : SMISObjectBase
    {
        public new const string CIM_NAME        = "CIM_StorageConfigurationService";
        public override string CIM_CLASS_NAME { get { return CIM_NAME; } }

        /// <summary>
        /// Class definition whose _Methods entries are used to turn numeric return codes into
        /// descriptive text.
        /// </summary>
        public CLASS                        ClassInfo;
        public ComputerSystemObj            Array;

        public StorageConfigurationServiceObj()
        {
        }

        /// <summary>
        /// CIM_StorageConfigurationService
        /// CreateOrModifyElementFromStoragePool
        /// プールよりの作成.
        /// In  ElementName[string]  : 作成する CIM_StorageVolume の名称. 省略可能, nullは省略したものと見なす
        ///     InPool[REF(CIM_StoragePool)]: CIM_StoragePool への参照を指定
        ///     ElementType[uint16]  : 作成資源タイプ [1:unknown,2:Raw,3:Composite,4:Mirrored,5:Thinly Provisioned, ..]
        ///     Size[uint64] : 作成する CIM_StorageVolume のサイズ 単位:Byte
        /// Out OUT[REF(CIM_StorageVolume)]: 作成した CIM_StorageVolume への参照.
        /// ReturnValue[uint32] : 戻り値[0:成功, 4096(0x1000):管理管理 にて ジョブキュー されました, その他：失敗]
        /// </summary>
        public virtual CIM CreateOrModifyElementFromStoragePool(string name, long size, object pool, StorageElementType type)
        {
            // The pool may be given as an INSTANCENAME or as a string that is wrapped in one; any
            // other object type fails at the (string) cast with InvalidCastException.
            INSTANCENAME p      = (pool is INSTANCENAME?(INSTANCENAME)pool: new INSTANCENAME((string)pool));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Method, String.Format("$ {0}.{1}()", SmisUtility.GetClassName(), SmisUtility.GetMethodName()));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Process, String.Format(">>>> ElementName={0}", name));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Process, String.Format(">>>> Size={0} MB", size));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Process, String.Format(">>>> InPool={0}", p));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Process, String.Format(">>>> ElementType={0}", type));

            // The size argument is in megabytes and is sent in bytes. For example, 100 becomes
            // 100*1024*1024 = 104857600. The product is computed in long before the unsigned cast,
            // so size is expected to be non-negative.
            var byteSize = (UInt64)(size*1024L*1024L);
            // input
            var inArgs  = new List<PARAMVALUE>();                            
            // ElementName is sent only when a non-empty name is given; the other three parameters
            // are always sent.
            if (!String.IsNullOrEmpty(name))                                            inArgs.Add(new PARAMVALUE("ElementName", PARAMVALUEPARAMTYPE.@string,       name));
                                                                                        // The enum value is cast to uint and sent as text
                                                                                        // typed uint16.
                                                                                        inArgs.Add(new PARAMVALUE("ElementType", PARAMVALUEPARAMTYPE.uint16,        ((uint)type).ToString()));
                                                                                        inArgs.Add(new PARAMVALUE("Size",        PARAMVALUEPARAMTYPE.uint64,        byteSize.ToString()));
                                                                                        inArgs.Add(new PARAMVALUE("InPool",      PARAMVALUEPARAMTYPE.reference,     new VALUEREFERENCE(p)));

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Process, String.Format("$ InvokeMethod ---> {0}()", "CreateOrModifyElementFromStoragePool"));
            // The call targets this service's own InstanceName; the pool is passed only as the
            // InPool reference argument.
            var outArgs = Client.InvokeMethod(InstanceName, "CreateOrModifyElementFromStoragePool", inArgs);
            // The return code is kept as a string and compared against the CIM_RETURN_SUCCESS and
            // CIM_RETURN_JOBSTART constants below.
            var returnV = outArgs._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString();
            var returnD = SmisUtility.GetReturnValueString(ClassInfo._Methods["CreateOrModifyElementFromStoragePool"], returnV);
            // Combines description and code for logs and exceptions; description X with code 4
            // gives "X[4]".
            var extraStr= String.Format("{0}[{1}]", returnD, returnV);
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Method, String.Format(">>>> ReturnValue={0}", extraStr));

            // Both outcomes return the full response, so the caller must tell an immediate result
            // from a started job by reading the response itself.
            if(returnV == CIM_RETURN_SUCCESS || returnV == CIM_RETURN_JOBSTART)
            {
                return outArgs;
            }
            else
            {
                // An empty description means ClassInfo had no text for this code. That case is
                // logged and thrown with the unknown-error format; otherwise the operation-error
                // format is used.
                SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Error, String.Format(returnD != ""?Resources.SMIS_OperationError:Resources.SMIS_UnknownError, extraStr));
                if(returnD != ""){
                    throw new OperationException(String.Format(Resources.SMIS_OperationError, extraStr));
                }else{
                    throw new OperationException(String.Format(Resources.SMIS_UnknownError, extraStr));
                }
            }
        }

        /// <summary>
        /// CIM_StorageConfigurationService
        /// CreateOrModifyElementFromStoragePool
        /// サイズ拡張サブコマンド
        /// In  ElementType[uint16]   : CIM_StorageVolume タイプ [2:Raw,3:Composite,4:Mirrored,5:Thinly Provisioned, ..]
        ///     TheElement[REF(CIM_StorageVolume)]:  CIM_StorageVolume への参照を指定
        ///     ElementName[string]: 作成する CIM_StorageVolume の名称. 省略可能, nullは省略したものと見なす
        ///     Size[uint64]       : 作成する CIM_StorageVolume のサイズ 単位:Byte
        /// ReturnValue[uint32] : 戻り値[0:成功, 4096(0x1000):管理管理 にて ジョブキュー されました, その他：失敗]
        /// </summary>
        public virtual CIM ModifyDiskVolume(StorageVolumeObj volume, string newName, int newSize)
        {
            // Only two element types are sent: ThinlyProvisioned for thin volumes and Raw for all
            // others.
            var osType      = volume.ThinlyProvisioned ? StorageElementType.ThinlyProvisioned : StorageElementType.Raw;

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Method, String.Format("$ {0}.{1}()", SmisUtility.GetClassName(), SmisUtility.GetMethodName()));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Process, String.Format(">>>> ElementName={0} -> {1}", volume.ElementName, newName));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Process, String.Format(">>>> Size={0}", newSize));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Process, String.Format(">>>> ElementType={0}", osType));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Process, String.Format(">>>> TheElement={0}", volume.InstanceName));

            // input
            var inArgs  = new List<PARAMVALUE>();
            // Name and size are both optional; each is added only when supplied.
            if (!String.IsNullOrEmpty(newName))                                         inArgs.Add(new PARAMVALUE("ElementName", PARAMVALUEPARAMTYPE.@string,       newName));
            if (newSize != 0)
            {
                // newSize is widened to UInt64 before multiplying, so 4096 MB gives 4294967296
                // bytes without int overflow; a newSize of 0 leaves Size out of the call.
                var sizeU = (UInt64)newSize * 1024UL * 1024UL;                          inArgs.Add(new PARAMVALUE("Size",        PARAMVALUEPARAMTYPE.uint64,        sizeU.ToString()));
            }
                                                                                       inArgs.Add(new PARAMVALUE("ElementType", PARAMVALUEPARAMTYPE.uint16,        ((uint)osType).ToString()));
                                                                                        // Passing TheElement (the existing volume) with no
                                                                                        // InPool is what makes this call modify a volume
                                                                                        // instead of creating one, through the same method.
                                                                                        inArgs.Add(new PARAMVALUE("TheElement",  PARAMVALUEPARAMTYPE.reference,     new VALUEREFERENCE(volume.InstanceName)));

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Process, String.Format("$ InvokeMethod ---> {0}()", "CreateOrModifyElementFromStoragePool"));
            // Same extrinsic method as creation, so its return codes are described through the
            // same _Methods entry.
            var outArgs = Client.InvokeMethod(InstanceName, "CreateOrModifyElementFromStoragePool", inArgs);
            var returnV = outArgs._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString();
            var returnD = SmisUtility.GetReturnValueString(ClassInfo._Methods["CreateOrModifyElementFromStoragePool"], returnV);
            var extraStr= String.Format("{0}[{1}]", returnD, returnV);
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Method, String.Format(">>>> ReturnValue={0}", extraStr));

            // Success and job-queued are handled exactly as in
            // CreateOrModifyElementFromStoragePool: the response is returned, and any other code
            // throws.
            if(returnV == CIM_RETURN_SUCCESS || returnV == CIM_RETURN_JOBSTART)
            {
                return outArgs;
            }
            else
            {
                SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Error, String.Format(returnD != ""?Resources.SMIS_OperationError:Resources.SMIS_UnknownError, extraStr));
                if(returnD != ""){
                    throw new OperationException(String.Format(Resources.SMIS_OperationError, extraStr));
                }else{
                    throw new OperationException(String.Format(Resources.SMIS_UnknownError, extraStr));
                }
            }
        }

        /// <summary>
        /// CIM_StorageConfigurationService
        /// ReturnToStoragePool
        /// ユーザーデータ削除サブコマンド
        /// In  TheElement[REF(CIM_StorageVolume)]:  削除する CIM_StorageVolume への参照を指定.
        /// ReturnValue[uint32] : 戻り値[0:成功, 4096(0x1000):管理管理 にて ジョブキュー されました, その他：失敗]
        /// </summary>
        public virtual CIM ReturnToStoragePool(object volume)
        {
            // Accepts an INSTANCENAME or a string form of the volume's instance name, like the
            // pool argument of the create method.
            INSTANCENAME n      = (volume is INSTANCENAME? (INSTANCENAME)volume: new INSTANCENAME((string)volume));

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Method, String.Format("$ {0}.{1}()", SmisUtility.GetClassName(), SmisUtility.GetMethodName()));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Process, String.Format(">>>> TheElement={0}", n));

            // input
            var inArgs  = new List<PARAMVALUE>();
                                                                                        // The volume reference is the only input argument
                                                                                        // for ReturnToStoragePool.
                                                                                        inArgs.Add(new PARAMVALUE("TheElement", PARAMVALUEPARAMTYPE.reference,     new VALUEREFERENCE(n)));

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Process, String.Format("$ InvokeMethod ---> {0}()", "ReturnToStoragePool"));
            var outArgs = Client.InvokeMethod(InstanceName, "ReturnToStoragePool", inArgs);
            var returnV = outArgs._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString();
            // The return code is described through the ReturnToStoragePool entry, so ClassInfo
            // must describe that method as well.
            var returnD = SmisUtility.GetReturnValueString(ClassInfo._Methods["ReturnToStoragePool"], returnV);
            var extraStr= String.Format("{0}[{1}]", returnD, returnV);
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Method, String.Format(">>>> ReturnValue={0}", extraStr));

            if(returnV == CIM_RETURN_SUCCESS || returnV == CIM_RETURN_JOBSTART)
            {
                return outArgs;
            }
            else
            {
                // Errors are reported through the same two formats as the other methods, chosen by
                // whether a description was found.
                SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Error, String.Format(returnD != ""?Resources.SMIS_OperationError:Resources.SMIS_UnknownError, extraStr));
                if(returnD != ""){
                    throw new OperationException(String.Format(Resources.SMIS_OperationError, extraStr));
                }else{
                    throw new OperationException(String.Format(Resources.SMIS_UnknownError, extraStr));
                }
            }
        }
    }
    #endregion CIM_StorageConfigurationService_Obj
}
