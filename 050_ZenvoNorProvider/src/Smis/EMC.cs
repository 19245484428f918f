/*
 * Specializes several SMI-S provider objects so that they call array-specific CIM methods and set
 * array-specific properties. ExposePathsEx is the entry point for exposure. It reloads
 * EnvironmentData, calls ExposePathsWithNameAndHostType or ExposePaths depending on
 * MaskingCapabilities, then finds the resulting protocol controller and calls ChangeProperties on
 * its EMCAuthorizedPrivilegeObj privileges. EnvironmentData is the shared state: its FailoverMode
 * and InitiatorType are compared against fields on privileges and on client setting data, and
 * Reload is called before those values are read. The other classes handle creating a hardware ID
 * with an extra node ID argument, and resizing and renaming volumes as separate steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.WBEM;
using ZenvoNor;

namespace ZenvoNor.Provider.Smis
{
    /// <summary>
    /// Builds the parameter lists for the exposure methods, invokes them through the inherited
    /// Client and InstanceName, and adds a post-exposure step that adjusts privilege properties.
    /// </summary>
    internal class EMCControllerConfigurationServiceObj : ControllerConfigurationServiceObj
    {
        public EMCControllerConfigurationServiceObj()
            :
            base()
        {

        }

        #region".NET Framework 3.5"
        /// <summary>
        /// Returns the raw response when the return code is success or job-start, and throws
        /// OperationException for any other code. Each parameter is left out entirely when its
        /// input is empty or null instead of being sent as an empty array.
        /// </summary>
        public override CIM ExposePaths(List<string /* PropertyValue */> LUNames, Dictionary<string /* PropertyValue */, string /* PropertyValue */> InitiatorPortIDs, object controller)
        {
            // One DeviceAccesses entry is added per LU name so the two arrays line up index by
            // index; for example, three LU names give ["2","2","2"].
            List<string /* PropertyValue */> deviceAccesses = new List<string /* PropertyValue */>();

            foreach (var sID in LUNames)
            {
                deviceAccesses.Add("2");
            }

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.FUNC, string.Format("$ {0}.{1}()", SmisUtility.GetClassName(), SmisUtility.GetMethodName()));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> LUNames={0}", string.Join(",", LUNames)));
            // The log joins each pair as Value/Key with a slash, while the parameter actually sent
            // joins them with a colon, so the logged text differs from what goes on the wire.
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> InitiatorPortIDs={0}", string.Join(",", InitiatorPortIDs.Select(x => string.Join("/", x.Value, x.Key)).ToArray())));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> ProtocolControllers={0}", controller));

            List<PARAMVALUE> param = new List<PARAMVALUE>();
            // Because deviceAccesses always has the same count as LUNames, either both arrays are
            // sent or neither is.
            if (LUNames.Count != 0)
            {
                param.Add(new PARAMVALUE("LUNames", PARAMVALUEPARAMTYPE.@string, new VALUEARRAY(LUNames.ToArray())));
            }
            if (deviceAccesses.Count != 0)
            {
                param.Add(new PARAMVALUE("DeviceAccesses", PARAMVALUEPARAMTYPE.uint16, new VALUEARRAY(deviceAccesses.ToArray())));
            }
            if (InitiatorPortIDs.Count != 0)
            {
                // Each dictionary entry becomes one string with the value first, then the key; for
                // example, key "K1" with value "V1" is sent as "V1:K1".
                param.Add(new PARAMVALUE("InitiatorPortIDs", PARAMVALUEPARAMTYPE.@string, new VALUEARRAY(InitiatorPortIDs.Select(x => string.Join(":", x.Value, x.Key)).ToArray())));
            }
            if (controller != null)
            {
                // controller may be an INSTANCENAME, which is used as is, or a string, which is
                // wrapped with the INSTANCENAME(string) constructor; any other type throws
                // InvalidCastException at the string cast.
                param.Add(new PARAMVALUE("ProtocolControllers", PARAMVALUEPARAMTYPE.reference, new VALUEREFARRAY(new VALUEREFERENCE(controller is INSTANCENAME ? (INSTANCENAME)controller : new INSTANCENAME((string)controller)))));
            }

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format("$ InvokeMethod ---> {0}()", "ExposePaths"));
            CIM response = Client.InvokeMethod(InstanceName, "ExposePaths", param);
            string returnValue = response._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString();
            // Looks up the text for the numeric return code in the class's method metadata; an
            // empty result means the code has no known text, which selects the UnknownError
            // resource instead of OperationError.
            string strValue = SmisUtility.GetReturnValueString(ClassInfo._Methods["ExposePaths"], returnValue);
            string message = string.Format("{0}[{1}]", strValue, returnValue);
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.FUNC, string.Format(">>>> ReturnValue={0}", message));
            // Job-start is returned just like success, so callers must check the return value
            // themselves to know whether a job is still running; ExposePathsEx does this.
            if (returnValue == SMISObjectBase.CIM_RETURN_SUCCESS || returnValue == SMISObjectBase.CIM_RETURN_JOBSTART)
            {
                return response;
            }
            // The same formatted message is logged here and then thrown, so the log entry matches
            // the exception text.
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.TRACE, string.Format(strValue == string.Empty ? Resources.SMIS_UnknownError : Resources.SMIS_OperationError, message));
            if (strValue != string.Empty)
            {
                throw new OperationException(string.Format(Resources.SMIS_OperationError, message));
            }
            else
            {
                throw new OperationException(string.Format(Resources.SMIS_UnknownError, message));
            }
        }

        /// <summary>
        /// Uses the same return-code handling as ExposePaths and additionally passes
        /// ClientSettingData and, only when no controller is given, ElementName.
        /// </summary>
        public override CIM ExposePathsWithNameAndHostType(string name, List<string /* PropertyValue */> LUNames, Dictionary<string /* PropertyValue */, string /* PropertyValue */> InitiatorPortIDs, object controller, StorageClientSettingDataObj clientSetting)
        {
            List<string /* PropertyValue */> deviceAccesses = new List<string /* PropertyValue */>();

            foreach (var sID in LUNames)
            {
                deviceAccesses.Add("2");
            }

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.FUNC, string.Format("$ {0}.{1}()", SmisUtility.GetClassName(), SmisUtility.GetMethodName()));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> LUNames={0}", string.Join(",", LUNames)));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> InitiatorPortIDs={0}", string.Join(",", InitiatorPortIDs.Select(x => string.Join("/", x.Value, x.Key)).ToArray())));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> ElementName={0}", name));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> ClientSettingData={0}", clientSetting == null ? null : clientSetting.InstanceName));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> ProtocolControllers={0}", controller));

            List<PARAMVALUE> param = new List<PARAMVALUE>();
            if (LUNames.Count != 0)
            {
                param.Add(new PARAMVALUE("LUNames", PARAMVALUEPARAMTYPE.@string, new VALUEARRAY(LUNames.ToArray())));
            }
            if (deviceAccesses.Count != 0)
            {
                param.Add(new PARAMVALUE("DeviceAccesses", PARAMVALUEPARAMTYPE.uint16, new VALUEARRAY(deviceAccesses.ToArray())));
            }
            if (InitiatorPortIDs.Count != 0)
            {
                param.Add(new PARAMVALUE("InitiatorPortIDs", PARAMVALUEPARAMTYPE.@string, new VALUEARRAY(InitiatorPortIDs.Select(x => string.Join(":", x.Value, x.Key)).ToArray())));
            }
            // The client setting is sent as a single reference, whereas ProtocolControllers below
            // is sent as a reference array holding one element.
            if (clientSetting != null)
            {
                param.Add(new PARAMVALUE("ClientSettingData", PARAMVALUEPARAMTYPE.reference, new VALUEREFERENCE(clientSetting.InstanceName)));
            }
            // ElementName is sent only when there is no existing controller; when a controller is
            // passed, name is logged but not sent.
            if (controller != null)
            {
                param.Add(new PARAMVALUE("ProtocolControllers", PARAMVALUEPARAMTYPE.reference, new VALUEREFARRAY(new VALUEREFERENCE((controller is INSTANCENAME ? (INSTANCENAME)controller: new INSTANCENAME((string)controller))))));
            }
            else
            {
                param.Add(new PARAMVALUE("ElementName", PARAMVALUEPARAMTYPE.@string, name));
            }

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format("$ InvokeMethod ---> {0}()", "ExposePathsWithNameAndHostType"));
            CIM response = Client.InvokeMethod(InstanceName, "ExposePathsWithNameAndHostType", param);
            string returnValue = response._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString();
            string strValue = SmisUtility.GetReturnValueString(ClassInfo._Methods["ExposePathsWithNameAndHostType"], returnValue);
            string message = string.Format("{0}[{1}]", strValue, returnValue);
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.FUNC, string.Format(">>>> ReturnValue={0}", message));
            if (returnValue == SMISObjectBase.CIM_RETURN_SUCCESS || returnValue == SMISObjectBase.CIM_RETURN_JOBSTART)
            {
                return response;
            }
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.TRACE, string.Format(strValue == string.Empty ? Resources.SMIS_UnknownError : Resources.SMIS_OperationError, message));
            if (strValue != string.Empty)
            {
                throw new OperationException(string.Format(Resources.SMIS_OperationError, message));
            }
            else
            {
                throw new OperationException(string.Format(Resources.SMIS_UnknownError, message));
            }
        }
        #endregion

        /// <summary>
        /// Exposes LUs to initiators and then aligns the privileges of the resulting protocol
        /// controller with the current environment settings; it returns the exposure response even
        /// when no controller can be found.
        /// </summary>
        public override CIM ExposePathsEx(string name, List<string> LUNames, Dictionary<string, string> InitiatorPortIDs, ProtocolControllerObj controller, StorageClientSettingDataObj clientSetting, WatcherCallback callback)
        {
            // Reloads EnvironmentData so that LUNReverse here, and FailoverMode and InitiatorType
            // in ChangeProperties, reflect current values for this call.
            EnvironmentData.Reload();
            
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.FUNC, string.Format("$ {0}.{1}()", SmisUtility.GetClassName(), SmisUtility.GetMethodName()));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> failovermode={0}", EnvironmentData.FailoverMode));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> InitiatorType={0}", EnvironmentData.InitiatorType));
            // When LUNReverse is nonzero, the caller's list is reversed in place before either
            // exposure method sees it; for example, [a,b,c] is sent as [c,b,a]. The log line shows
            // the order before reversal.
            if (EnvironmentData.LUNReverse != 0)
            {
                SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> ReverseLUs={0}", string.Join(",", LUNames)));
                LUNames.Reverse();
            }


            ZenvoNor.WBEM.CIM response = null;
            // When MaskingCapabilities is null or does not report support, the code falls back to
            // ExposePaths, and name and clientSetting are dropped.
            if (MaskingCapabilities != null && MaskingCapabilities.ExposePathsWithNameAndHostTypeSupported)
            {
                // Only the controller's InstanceName is passed, which takes the INSTANCENAME
                // branch in the called method.
                response = ExposePathsWithNameAndHostType(name, LUNames, InitiatorPortIDs, controller == null ? null : controller.InstanceName, clientSetting);
            }
            else
            {
                response = ExposePaths(LUNames, InitiatorPortIDs, controller == null ? null : controller.InstanceName);
            }
            ProtocolControllerObj controller1 = null;


            // A non-success, non-job code never reaches this point, because the exposure methods
            // throw first.
            if (response._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString() == SMISObjectBase.CIM_RETURN_JOBSTART)
            {
                // The callback receives the client and the job response before the job's protocol
                // controllers are enumerated.
                callback(Client, response);
                // Only the first protocol controller associated with the Job out parameter is
                // used; the loop breaks immediately after taking it.
                foreach (ProtocolControllerObj obj in JobObj.EnumerateProtocolController(Client, SmisUtility.GetOutParam(response, "Job")))
                {
                    controller1 = obj;
                    break;
                }
            }
            else
            {
                // In the synchronous case, the controller is read from the ProtocolControllers out
                // parameter of the method response.
                controller1 = ProtocolControllerObj.GetInstance(Client, SmisUtility.GetOutParam(response, "ProtocolControllers"));
            }

            // With no controller found, the method logs an error and returns without adjusting any
            // privileges.
            if (controller1 == null)
            {
                SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.ERR, string.Format(Resources.TraceNotResponseElement, SmisUtility.GetMethodName(), "ProtocolControllers"));
                return response;
            }

            // Only privileges that are EMCAuthorizedPrivilegeObj instances are adjusted; any other
            // AuthorizedPrivilegeObj is skipped.
            foreach (AuthorizedPrivilegeObj obj in controller1.EnumerateAuthorizedPrivilege())
            {
                if (obj is EMCAuthorizedPrivilegeObj)
                {
                    ((EMCAuthorizedPrivilegeObj)obj).ChangeProperties();
                }
            }
            return response;
        }
    }

    /// <summary>
    /// Adds a lookup that picks client setting data according to the environment's failover mode
    /// and initiator type.
    /// </summary>
    internal class EMCComputerSystemObj : ComputerSystemObj
    {
        public EMCComputerSystemObj()
            :
            base()
        {
        }

        /// <summary>
        /// Returns the first setting data whose ClientTypeList contains type and whose two fields
        /// equal the reloaded environment values, or null if none match.
        /// </summary>
        public override StorageClientSettingDataObj GetStorageClientSettingData(ClientType type)
        {
            EnvironmentData.Reload();

            IEnumerable<StorageClientSettingDataObj> settingData = EnumerateStorageClientSettingData();

            foreach (var data in settingData)
            {
                // Because && short-circuits, the casts run only for items whose ClientTypeList
                // contains type, and such an item that is not an EMCStorageClientSettingDataObj
                // throws InvalidCastException.
                if (data.ClientTypeList.Contains(type)
                    && ((EMCStorageClientSettingDataObj)data).EMCFailoverMode == EnvironmentData.FailoverMode
                    && ((EMCStorageClientSettingDataObj)data).EMCInitiatorType == EnvironmentData.InitiatorType)
                {
                    return data;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Tracks four properties of a privilege instance locally, so that ChangeProperties can send
    /// SetProperty only for the values that differ.
    /// </summary>
    internal class EMCAuthorizedPrivilegeObj : AuthorizedPrivilegeObj
    {
        /// <summary>
        /// All four fields start at -1, which differs from the constant 1 used for ArrayCommPath
        /// and SerialNumberMode, so those two are pushed unless something else sets the fields
        /// first.
        /// </summary>
        public int EMCArrayCommPath = -1;
        public int EMCFailoverMode = -1;
        public int EMCInitiatorType = -1;
        public int EMCSerialNumberMode = -1;
        private const int ArrayCommPath = 1;
        private const int SerialNumberMode = 1;

        public EMCAuthorizedPrivilegeObj()
            :
            base()
        {
        }

        /// <summary>
        /// Exits without any call when all four properties already match. Otherwise it issues one
        /// SetProperty per differing property, in a fixed order: failover mode, initiator type,
        /// ArrayCommPath, serial number mode.
        /// </summary>
        public void ChangeProperties()
        {
            if (EMCFailoverMode == EnvironmentData.FailoverMode
                && EMCInitiatorType == EnvironmentData.InitiatorType
                && EMCArrayCommPath == ArrayCommPath
                && EMCSerialNumberMode == SerialNumberMode)
            {
                return;
            }

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.FUNC, string.Format("$ {0}.{1}()", SmisUtility.GetClassName(), SmisUtility.GetMethodName()));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> Privilege={0}", InstanceName));

            List<IPARAMVALUE> param = new List<IPARAMVALUE>();
            try
            {
                if (EMCFailoverMode != EnvironmentData.FailoverMode)
                {
                    SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> FailoverMode={0}->{1}", EMCFailoverMode, EnvironmentData.FailoverMode));

                    // The list is cleared before each property so that every SetProperty carries
                    // only instanceName, PropertyName and NewValue for that single property.
                    param.Clear();
                    param.Add(new IPARAMVALUE("instanceName", InstanceName));
                    param.Add(new IPARAMVALUE("PropertyName", "EMCFailoverMode"));
                    param.Add(new IPARAMVALUE("NewValue", EnvironmentData.FailoverMode.ToString()));
                    Client.SetProperty(InstanceName, param);
                    // The local field is updated only after SetProperty returns, so it mirrors the
                    // value the server has accepted.
                    EMCFailoverMode = EnvironmentData.FailoverMode;
                }
                if (EMCInitiatorType != EnvironmentData.InitiatorType)
                {
                    SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> InitiatorType={0}->{1}", EMCInitiatorType, EnvironmentData.InitiatorType));

                    param.Clear();
                    param.Add(new IPARAMVALUE("instanceName", InstanceName));
                    param.Add(new IPARAMVALUE("PropertyName", "EMCInitiatorType"));
                    param.Add(new IPARAMVALUE("NewValue", EnvironmentData.InitiatorType.ToString()));
                    Client.SetProperty(InstanceName, param);
                    EMCInitiatorType = EnvironmentData.InitiatorType;
                }
                if (EMCArrayCommPath != ArrayCommPath)
                {
                    SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> ArrayCommPath={0}->{1}", EMCArrayCommPath, ArrayCommPath));

                    param.Clear();
                    param.Add(new IPARAMVALUE("instanceName", InstanceName));
                    param.Add(new IPARAMVALUE("PropertyName", "EMCArrayCommPath"));
                    param.Add(new IPARAMVALUE("NewValue", ArrayCommPath.ToString()));
                    Client.SetProperty(InstanceName, param);
                    EMCArrayCommPath = ArrayCommPath;
                }
                if (EMCSerialNumberMode != SerialNumberMode)
                {
                    SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> SerialNumberMode={0}->{1}", EMCSerialNumberMode, SerialNumberMode));

                    param.Clear();
                    param.Add(new IPARAMVALUE("instanceName", InstanceName));
                    param.Add(new IPARAMVALUE("PropertyName", "EMCSerialNumberMode"));
                    param.Add(new IPARAMVALUE("NewValue", SerialNumberMode.ToString()));
                    Client.SetProperty(InstanceName, param);
                    EMCSerialNumberMode = SerialNumberMode;
                }
            }
            catch (Exception ex)
            {
                // If one SetProperty throws, properties already set stay changed with their fields
                // updated, and later ones are not attempted; the exception is logged and rethrown
                // unchanged.
                SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.TRACE, ex);
                throw;
            }

        }
    }

    /// <summary>
    /// Carries the initiator type and failover mode that GetStorageClientSettingData compares
    /// against EnvironmentData; both default to -1.
    /// </summary>
    internal class EMCStorageClientSettingDataObj : StorageClientSettingDataObj
    {
        public int EMCInitiatorType = -1;
        public int EMCFailoverMode = -1;

        public EMCStorageClientSettingDataObj()
            :
            base()
        {
        }
    }

    internal class EMCStorageHardwareIDManagementServiceObj : StorageHardwareIDManagementServiceObj
    {
        public EMCStorageHardwareIDManagementServiceObj()
            :
            base()
        {
        }

        /// <summary>
        /// Sends the pair's Key as StorageID and its Value as EMCNodeID, and passes the IDType as
        /// the enum's UInt16 value in decimal text.
        /// </summary>
        public override CIM CreateStorageHardwareID(KeyValuePair<string /* PropertyValue */, string /* PropertyValue */> storageID, IDType type, StorageClientSettingDataObj clientSetting)
        {
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.FUNC, string.Format("$ {0}.{1}()", SmisUtility.GetClassName(), SmisUtility.GetMethodName()));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> type={0}", type));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> storageID={0}/{1}", storageID.Value, storageID.Key));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> clientSetting={0}", clientSetting == null ? null : clientSetting.InstanceName));

            List<PARAMVALUE> param = new List<PARAMVALUE>();
            param.Add(new PARAMVALUE("IDType", PARAMVALUEPARAMTYPE.uint16, ((UInt16)type).ToString()));
            param.Add(new PARAMVALUE("StorageID", PARAMVALUEPARAMTYPE.@string, storageID.Key));
            param.Add(new PARAMVALUE("EMCNodeID", PARAMVALUEPARAMTYPE.@string, storageID.Value));
            // The Setting reference is omitted when clientSetting is null, so the call is made
            // without it.
            if (clientSetting != null)
            {
                param.Add(new PARAMVALUE("Setting", PARAMVALUEPARAMTYPE.reference, new VALUEREFERENCE(clientSetting.InstanceName)));
            }

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format("$ InvokeMethod ---> {0}()", "CreateStorageHardwareID"));
            CIM response = Client.InvokeMethod(InstanceName, "CreateStorageHardwareID", param);
            string returnValue = response._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString();
            string strValue = SmisUtility.GetReturnValueString(ClassInfo._Methods["CreateStorageHardwareID"], returnValue);
            string message = string.Format("{0}[{1}]", strValue, returnValue);
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.FUNC, string.Format(">>>> ReturnValue={0}", message));
            // Besides success, the literal return code "4096" is accepted and the response is
            // returned; every other code throws OperationException with the resolved text.
            if (returnValue == SMISObjectBase.CIM_RETURN_SUCCESS || returnValue == "4096")
            {
                return response;
            }
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.TRACE, string.Format(strValue == string.Empty ? Resources.SMIS_UnknownError : Resources.SMIS_OperationError, message));
            if (strValue != string.Empty)
            {
                throw new OperationException(string.Format(Resources.SMIS_OperationError, message));
            }
            else
            {
                throw new OperationException(string.Format(Resources.SMIS_UnknownError, message));
            }

        }
    }

    internal class EMCStorageConfigurationServiceObj : StorageConfigurationServiceObj
    {
        public EMCStorageConfigurationServiceObj()
            :
            base()
        {
        }

        /// <summary>
        /// Performs a resize and a rename as separate steps: the size goes through the base
        /// implementation with a null name, and the name goes through volume.UpdateName.
        /// </summary>
        public override CIM ModifyDiskVolume(StorageVolumeObj volume, string newName, int newSize)
        {
            CIM response = null;
            // A newSize of 0 means no resize, so the base call is skipped and response stays null.
            if (newSize != 0)
            {
                response = base.ModifyDiskVolume(volume, null, newSize);
            }

            // A null or empty newName skips the rename; with both newSize 0 and an empty name, the
            // method returns null.
            if (!string.IsNullOrEmpty(newName))
            {
                SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.FUNC, string.Format("$ {0}.{1}()", SmisUtility.GetClassName(), SmisUtility.GetMethodName()));
                SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> ElementName={0} -> {1}", volume.ElementName, newName));
                SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.DETAIL, string.Format(">>>> TheElement={0}", volume.InstanceName));

                volume.UpdateName(newName);

                // When only a rename happened, a response is built by hand so that callers can
                // read it like a successful CreateOrModifyElementFromStoragePool reply: return
                // value "0" and a TheElement reference to the volume.
                if (response == null)
                {
                    response = new CIM();
                    response.CIMVERSION = "2.0";
                    response.DTDVERSION = "2.0";

                    MESSAGE message = new MESSAGE();
                    message.PROTOCOLVERSION = "1.0";
                    // The AM and PM designators are replaced with "0" and "1", so the "t"
                    // specifier writes one digit; for example, 15:05:07 formats its time portion
                    // as 1:3:5:7, followed by :000.
                    System.Globalization.DateTimeFormatInfo format = new System.Globalization.DateTimeFormatInfo();
                    format.AMDesignator = "0";
                    format.PMDesignator = "1";
                    message.ID = string.Format(format, "{0:yyyy:M:d:t:h:m:s}:000", DateTime.Now);
                    response.Item = message;

                    SIMPLERSP rsp = new SIMPLERSP();
                    message.Item = rsp;

                    METHODRESPONSE method = new METHODRESPONSE();
                    method.NAME = "CreateOrModifyElementFromStoragePool";
                    rsp.Item = method;

                    RETURNVALUE returnValue = new RETURNVALUE();
                    returnValue.PARAMTYPE = PARAMVALUEPARAMTYPE.uint32;
                    returnValue.PARAMTYPESpecified = true;
                    returnValue.Item = "0";
                    PARAMVALUE param = new PARAMVALUE("TheElement", PARAMVALUEPARAMTYPE.reference, new VALUEREFERENCE(volume.InstanceName));
                    // The return value is placed before the TheElement parameter in Items.
                    method.Items = new object[] { returnValue, param };
                }
            }

            return response;
        }
    }
}
