/*
 * Wraps a CIM_ControllerConfigurationService instance on the storage array and drives path masking
 * through WBEM extrinsic methods. ExposePaths, HidePaths and ExposePathsWithNameAndHostType each
 * build a PARAMVALUE list, leaving out empty inputs, and call Client.InvokeMethod on this
 * InstanceName. They then turn the return code into a readable string through ClassInfo and throw
 * OperationException unless the code is success or job-started. ExposePathsEx picks one of the two
 * expose calls from MaskingCapabilities and hands job-started responses to a caller-supplied
 * watcher. ClassInfo must be assigned before any of these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;
using ZenvoNor.Provider.Smis;

namespace ZenvoNor.Provider.Smis
{
    using ElementType = ZenvoNor.WBEM.Storage.ElementType;
    /// <summary>
    /// Callers must fill ClassInfo, and for ExposePathsEx also MaskingCapabilities, before invoking
    /// the methods below. ClassInfo supplies the return-code descriptions, and MaskingCapabilities
    /// chooses the expose variant.
    /// </summary>
    class ControllerConfigurationServiceObj : SMISObjectBase
    {
        /// <summary>
        /// WBEMオブジェクト名
        /// </summary>
        new public const string CIM_NAME = "CIM_ControllerConfigurationService";

        /// <summary>
        /// クラス情報
        /// </summary>
        public CLASS ClassInfo = null;

        //===========================================================+
        // プロパティ定義											|
        //===========================================================+
        /// <summary>
        /// WBEMオブジェクト名
        /// </summary>
        public override string CIM_CLASS_NAME { get { return CIM_NAME; } }

        /// <summary>
        /// 装置情報
        /// </summary>
        public ComputerSystemObj Array = null;

        /// <summary>
        /// マスキング機能の情報を取得
        /// </summary>
        public ProtocolControllerMaskingCapabilitiesObj MaskingCapabilities = null;

        //===========================================================+
        // コンストラクタ 											|
        //===========================================================+
        /// <summary>
        /// ﾃﾞﾌｫﾙﾄ・ｺﾝｽﾄﾗｸﾀ
        /// </summary>
        public ControllerConfigurationServiceObj()
        {

        }

        /// <summary>
        /// プロトコルコントローラを列挙
        /// </summary>
        public IEnumerable<ProtocolControllerObj> EnumerateProtocolController()
        {
            // Asks the client's relation table which association elements link this service to
            // protocol controllers.
            ElementList elements = Client.CimRelation.GetElement(ElementType.PROTOCOLCONTROLLER);
            // AssociatorsOf follows those elements to instances of CIM_ProtocolController and maps
            // each one to a ProtocolControllerObj.
            return AssociatorsOf<ProtocolControllerObj>("CIM_ProtocolController", elements);
        }

        /// <summary>
        /// ターゲットの作成
        /// </summary>
        public virtual CIM ExposePaths(List<string> LUNames, Dictionary<string, string> InitiatorPortIDs, Object controller)
        {
            // Builds one DeviceAccesses entry per LU name, so the two arrays line up by index.
            // Every LU gets the same fixed code 2.
            List<string> deviceAccesses = new List<string>();
            foreach (string LUName in LUNames)
            {
                deviceAccesses.Add("2");
            }

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.TRACE, "$ " + SmisUtility.GetClassName() + "." + SmisUtility.GetMethodName() + "()");
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DEBUG, ">>>> LUNames=" + String.Join(",", LUNames));
            // Each dictionary entry is logged as "value/key". For example, key "A" with value "B"
            // logs as "B/A"; only the keys are sent to the array.
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DEBUG, ">>>> InitiatorPortIDs=" + String.Join(",", InitiatorPortIDs.Select(x => String.Join("/", x.Value, x.Key)).ToArray()));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DEBUG, ">>>> ProtocolControllers=" + controller);

            List<PARAMVALUE> paramValues = new List<PARAMVALUE>();
            // Empty lists are left out of the call entirely rather than sent as empty arrays.
            if (LUNames.Count != 0)
            {
                paramValues.Add(new PARAMVALUE("LUNames", PARAMVALUEPARAMTYPE.@string, new VALUEARRAY(LUNames.ToArray())));
            }
            if (deviceAccesses.Count != 0)
            {
                paramValues.Add(new PARAMVALUE("DeviceAccesses", PARAMVALUEPARAMTYPE.uint16, new VALUEARRAY(deviceAccesses.ToArray())));
            }
            if (InitiatorPortIDs.Count != 0)
            {
                // Only the dictionary keys become InitiatorPortIDs; the values appear only in the
                // log line above.
                paramValues.Add(new PARAMVALUE("InitiatorPortIDs", PARAMVALUEPARAMTYPE.@string, new VALUEARRAY(InitiatorPortIDs.Keys.Select(x => x.ToString()).ToArray())));
            }
            // A null controller omits ProtocolControllers. Any other object must be an
            // INSTANCENAME or a string path, or the cast throws InvalidCastException.
            if (controller != null)
            {
                paramValues.Add(new PARAMVALUE("ProtocolControllers", PARAMVALUEPARAMTYPE.reference, new VALUEREFARRAY(new VALUEREFERENCE[] { new VALUEREFERENCE((controller is INSTANCENAME) ? (INSTANCENAME)controller : new INSTANCENAME((String)controller)) })));
            }

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DEBUG, "$ InvokeMethod ---> " + "ExposePaths" + "()");
            // The call blocks for the response. The outcome is read from the method's return
            // value, not from an exception.
            CIM ret = Client.InvokeMethod(InstanceName, "ExposePaths", paramValues);
            String value = ret._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString();
            // Looks up a description for the numeric code in the class's method metadata; an empty
            // result means the code is unrecognized. This dereferences ClassInfo, so it throws if
            // ClassInfo is null.
            string valueStr = SmisUtility.GetReturnValueString(ClassInfo._Methods["ExposePaths"], value);
            // Combines the description and the code, e.g. description "X" with code "5" gives
            // "X[5]", or "[5]" when there is no description.
            string valueAll = String.Format("{0}[{1}]", valueStr, value);
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.TRACE, ">>>> ReturnValue=" + valueAll);

            // A job-started result is returned like success; the caller must follow the job to
            // learn the final outcome.
            if (value == CIM_RETURN_SUCCESS || value == CIM_RETURN_JOBSTART)
            {
                return ret;
            }

            // Logs with the same template that the following throw uses, so the log and the
            // exception message match.
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.ERROR, String.Format(valueStr != "" ? Resources.SMIS_OperationError : Resources.SMIS_UnknownError, valueAll));
            // The error template depends on whether the code had a description: known codes use
            // SMIS_OperationError and unknown ones SMIS_UnknownError.
            if (valueStr != "")
            {
                throw new OperationException(String.Format(Resources.SMIS_OperationError, valueAll));
            }
            else
            {
                throw new OperationException(String.Format(Resources.SMIS_UnknownError, valueAll));
            }
        }

        /// <summary>
        /// ターゲットの削除
        /// </summary>
        /// <param name="LUNames">LU名の配列</param>
        public virtual CIM HidePaths(List<string> LUNames, List<string> InitiatorPortIDs, Object controller)
        {
            // The controller is converted up front because, unlike ExposePaths, this call always
            // sends ProtocolControllers. The same INSTANCENAME-or-string rule applies.
            INSTANCENAME cont = (controller is INSTANCENAME) ? (INSTANCENAME)controller : new INSTANCENAME((String)controller);
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.TRACE, "$ " + SmisUtility.GetClassName() + "." + SmisUtility.GetMethodName() + "()");
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DEBUG, ">>>> LUNames=" + String.Join(",", LUNames));
            // InitiatorPortIDs here is a plain list sent as is, not a dictionary, and no
            // DeviceAccesses array is built for hiding.
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DEBUG, ">>>> InitiatorPortIDs=" + String.Join(",", InitiatorPortIDs));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DEBUG, ">>>> ProtocolControllers=" + cont);

            List<PARAMVALUE> paramValues = new List<PARAMVALUE>();
            if (LUNames.Count != 0)
            {
                paramValues.Add(new PARAMVALUE("LUNames", PARAMVALUEPARAMTYPE.@string, new VALUEARRAY(LUNames.ToArray())));
            }
            if (InitiatorPortIDs.Count != 0)
            {
                paramValues.Add(new PARAMVALUE("InitiatorPortIDs", PARAMVALUEPARAMTYPE.@string, new VALUEARRAY(InitiatorPortIDs.ToArray())));
            }
            // Added without a null check, so a controller reference is always part of the request.
            paramValues.Add(new PARAMVALUE("ProtocolControllers", PARAMVALUEPARAMTYPE.reference, new VALUEREFARRAY(new VALUEREFERENCE[] { new VALUEREFERENCE(cont) })));

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DEBUG, "$ InvokeMethod ---> " + "HidePaths" + "()");
            CIM ret = Client.InvokeMethod(InstanceName, "HidePaths", paramValues);
            String value = ret._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString();
            // Same return handling as ExposePaths, but keyed on the HidePaths method metadata.
            string valueStr = SmisUtility.GetReturnValueString(ClassInfo._Methods["HidePaths"], value);
            string valueAll = String.Format("{0}[{1}]", valueStr, value);
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.TRACE, ">>>> ReturnValue=" + valueAll);

            if (value == CIM_RETURN_SUCCESS || value == CIM_RETURN_JOBSTART)
            {
                return ret;
            }

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.ERROR, String.Format(valueStr != "" ? Resources.SMIS_OperationError : Resources.SMIS_UnknownError, valueAll));
            if (valueStr != "")
            {
                throw new OperationException(String.Format(Resources.SMIS_OperationError, valueAll));
            }
            else
            {
                throw new OperationException(String.Format(Resources.SMIS_UnknownError, valueAll));
            }            
        }

        /// <summary>
        /// Extended expose call that can also name a new controller and attach a client setting
        /// through ClientSettingData.
        /// </summary>
        public virtual CIM ExposePathsWithNameAndHostType(String name, List<string> LUNames, Dictionary<string, string> InitiatorPortIDs, Object controller, StorageClientSettingDataObj clientSetting)
        {
            List<string> deviceAccesses = new List<string>();
            foreach (string LUName in LUNames)
            {
                // Same per-LU fixed access code as in ExposePaths.
                deviceAccesses.Add("2");
            }

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.TRACE, "$ " + SmisUtility.GetClassName() + "." + SmisUtility.GetMethodName() + "()");
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DEBUG, ">>>> LUNames=" + String.Join(",", LUNames));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DEBUG, ">>>> InitiatorPortIDs=" + String.Join(",", InitiatorPortIDs.Select(x => String.Join("/", x.Value, x.Key)).ToArray()));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DEBUG, ">>>> ElementName=" + name);
            // Logs the setting's instance name, or an empty value when no setting is given.
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DEBUG, ">>>> ClientSettingData=" + ((clientSetting != null) ? clientSetting.InstanceName : null));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DEBUG, ">>>> ProtocolControllers=" + controller);

            List<PARAMVALUE> paramValues = new List<PARAMVALUE>();
            if (LUNames.Count != 0)
            {
                paramValues.Add(new PARAMVALUE("LUNames", PARAMVALUEPARAMTYPE.@string, new VALUEARRAY(LUNames.ToArray())));
            }
            if (deviceAccesses.Count != 0)
            {
                paramValues.Add(new PARAMVALUE("DeviceAccesses", PARAMVALUEPARAMTYPE.uint16, new VALUEARRAY(deviceAccesses.ToArray())));
            }
            if (InitiatorPortIDs.Count != 0)
            {
                paramValues.Add(new PARAMVALUE("InitiatorPortIDs", PARAMVALUEPARAMTYPE.@string, new VALUEARRAY(InitiatorPortIDs.Keys.Select(x => x.ToString()).ToArray())));
            }
            // ClientSettingData is sent as a single reference, not an array, and only when a
            // setting is given.
            if (clientSetting != null)
            {
                paramValues.Add(new PARAMVALUE("ClientSettingData", PARAMVALUEPARAMTYPE.reference, new VALUEREFERENCE(clientSetting.InstanceName)));
            }
            // ElementName is sent only when no existing controller is given. In that case it names
            // the controller the call creates; otherwise the name is logged but not sent.
            if (controller != null)
            {
                paramValues.Add(new PARAMVALUE("ProtocolControllers", PARAMVALUEPARAMTYPE.reference, new VALUEREFARRAY(new VALUEREFERENCE[] { new VALUEREFERENCE((controller is INSTANCENAME) ? (INSTANCENAME)controller : new INSTANCENAME((String)controller)) })));
            }
            else
            {
                paramValues.Add(new PARAMVALUE("ElementName", PARAMVALUEPARAMTYPE.@string, name));
            }

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DEBUG, "$ InvokeMethod ---> " + "ExposePathsWithNameAndHostType" + "()");
            CIM ret = Client.InvokeMethod(InstanceName, "ExposePathsWithNameAndHostType", paramValues);
            String value = ret._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString();
            // Return handling as in ExposePaths, keyed on this method's metadata entry.
            string valueStr = SmisUtility.GetReturnValueString(ClassInfo._Methods["ExposePathsWithNameAndHostType"], value);
            string valueAll = String.Format("{0}[{1}]", valueStr, value);
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.TRACE, ">>>> ReturnValue=" + valueAll);

            if (value == CIM_RETURN_SUCCESS || value == CIM_RETURN_JOBSTART)
            {
                return ret;
            }

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.ERROR, String.Format(valueStr != "" ? Resources.SMIS_OperationError : Resources.SMIS_UnknownError, valueAll));
            if (valueStr != "")
            {
                throw new OperationException(String.Format(Resources.SMIS_OperationError, valueAll));
            }
            else
            {
                throw new OperationException(String.Format(Resources.SMIS_UnknownError, valueAll));
            }
        }

        /// <summary>
        /// Chooses the expose variant the array supports and hooks job tracking. Failures throw
        /// from the chosen method before the job check is reached.
        /// </summary>
        public virtual CIM ExposePathsEx(String name, List<string> LUNames, Dictionary<string, string> InitiatorPortIDs, ProtocolControllerObj controller, StorageClientSettingDataObj clientSetting, WatcherCallback callback)
        {
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.TRACE, "$ " + SmisUtility.GetClassName() + "." + SmisUtility.GetMethodName() + "()");

            CIM ret = null;
            // Without capabilities information, or when the named variant is unsupported, it falls
            // back to ExposePaths. That call drops name and clientSetting.
            if (this.MaskingCapabilities != null && this.MaskingCapabilities.ExposePathsWithNameAndHostTypeSupported)
            {
                // Passes the controller's InstanceName, or null so that the callee omits
                // ProtocolControllers.
                ret = this.ExposePathsWithNameAndHostType(name, LUNames, InitiatorPortIDs, (controller == null) ? null : controller.InstanceName, clientSetting);
            }
            else
            {
                ret = this.ExposePaths(LUNames, InitiatorPortIDs, (controller == null) ? null : controller.InstanceName);
            }

            // Reads the return code again from the response; only job-started results are handed
            // on.
            if (ret._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString() == CIM_RETURN_JOBSTART)
            {
                // The callback receives the client and the full response so it can follow the
                // started job. It is not called on immediate success and must not be null when a
                // job starts.
                callback(Client, ret);
            }

            // Returns the raw response in both the success and the job-started case.
            return ret;
        }
    }
}
