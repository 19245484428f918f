/*
 * Invokes the CreateStorageHardwareID and DeleteStorageHardwareID extrinsic methods on one
 * hardware ID management service of the array, and lists the hardware IDs it manages. Both
 * invocations follow the same steps: build PARAMVALUE arguments, call Client.InvokeMethod on this
 * service's InstanceName, and read the numeric return value from the response. They then map that
 * value to text through ClassInfo and either return the response or throw OperationException.
 * ClassInfo must be set before either call.
 * ComputerSystemObj.EnumerateStorageHardwareIDManagementService sets it, along with Array, for
 * every object it returns.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;

namespace ZenvoNor.Provider.Smis
{
    using ElementType = ZenvoNor.WBEM.Storage.ElementType;
    /// <summary>
    /// ディスクアレイでのストレージサーバハードウェア ID 管理機能を提供します。
    /// </summary>
    internal class StorageHardwareIDManagementServiceObj : SMISObjectBase
    {
        /// <summary>SMIS上のクラス名です。</summary>
        public const string CIM_NAME = "CIM_StorageHardwareIDManagementService";

        /// <summary>ClassInfoを読むことが可能</summary>
        public CLASS ClassInfo = null;

        /// <summary>
        /// CIM_ComputerSystem Object
        /// </summary>
        public ComputerSystemObj Array = null;

        /// <summary>SMIS上のクラス名を返します。</summary>
        public override string CIM_CLASS_NAME
        {
            get { return CIM_NAME; }
        }

        public StorageHardwareIDManagementServiceObj()
        {
        }

        /// <summary>
        /// Lists the hardware IDs related to this service through the CIM_STORAGEHARDWAREID
        /// relation element.
        /// </summary>
        public IEnumerable<StorageHardwareIDObj> EnumerateStorageHardwareID()
        {
            var hardwareID = Client.CimRelation.GetElement(ElementType.CIM_STORAGEHARDWAREID);
            return AssociatorsOf<StorageHardwareIDObj>("CIM_StorageHardwareID", hardwareID);
        }

        /// <summary>
        /// Asks the array to create a hardware ID and returns the raw CIM response on success. Any
        /// other return value throws OperationException. Only storageID.Key is sent;
        /// storageID.Value appears only in the log.
        /// </summary>
        public virtual CIM CreateStorageHardwareID(KeyValuePair<string, string> storageID, IDType type, StorageClientSettingDataObj clientSetting)
        {
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Trace, String.Format("$ {0}.{1}()", SmisUtility.GetClassName(), SmisUtility.GetMethodName()));


            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Information, String.Format(">>>> type={0}", type));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Information, String.Format(">>>> storageID={0}/{1}", storageID.Value, storageID.Key));
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Information, String.Format(">>>> clientSetting={0}", clientSetting == null ? null : clientSetting.InstanceName));

            //パラメータを詰める
            List<PARAMVALUE> args = new List<PARAMVALUE>();
            // IDType is sent as the enum's numeric value in text form, typed as uint16.
            args.Add(new PARAMVALUE("IDType", PARAMVALUEPARAMTYPE.uint16, ((uint)type).ToString()));
            args.Add(new PARAMVALUE("StorageID", PARAMVALUEPARAMTYPE.@string, storageID.Key));

            if (clientSetting != null)
            {
                // The Setting reference is added only when a client setting is given. With null,
                // the call carries just IDType and StorageID.
                args.Add(new PARAMVALUE("Setting", PARAMVALUEPARAMTYPE.reference, new VALUEREFERENCE(clientSetting.InstanceName)));
            }

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Information, String.Format("$ InvokeMethod ---> {0}()", "CreateStorageHardwareID"));
            //HardwareIDの作成要求
            CIM response = Client.InvokeMethod(InstanceName, "CreateStorageHardwareID", args);
            // The return value is read as a string and compared as a string below. For example,
            // "0" and "00" would not count as equal.
            string cimReturnValue = response._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString();

            // Looks up the text for this return code in the method definition from ClassInfo. An
            // empty result means no text was found, and that selects the unknown-error message
            // below.
            string returnValue =
                SmisUtility.GetReturnValueString(ClassInfo._Methods["CreateStorageHardwareID"], cimReturnValue);

            // Combines the text and the numeric code for logs and exceptions. For example, an
            // unmatched code 5 gives "[5]".
            string retValueString = string.Format("{0}[{1}]", returnValue, cimReturnValue);

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Trace, String.Format(">>>> ReturnValue={0}", retValueString));

            if (cimReturnValue == SMISObjectBase.CIM_RETURN_SUCCESS
                || cimReturnValue == "4096") //HardwareID作成で成功したのに、レスポンスに0x1000が返ってくることが確認されている（詳細不明ですが動いています）
            {
                return response;
            }

            // The error is logged with the same message that the exception below carries.
            SmisProviderLog.DebugLog(
                SmisUtility.GetClassName(),
                DLevel.Error,
                String.Format(
                returnValue == ""
                    ? Resources.SMIS_UnknownError
                    : Resources.SMIS_OperationError,
                retValueString)
            );

            // Both branches throw. They differ only in the resource format: a known code uses
            // SMIS_OperationError, and an unknown code uses SMIS_UnknownError.
            if (returnValue != "")
            {
                throw new OperationException(
                    String.Format(
                        Resources.SMIS_OperationError,
                        retValueString
                    )
                );
            }
            else
            {
                throw
                    new OperationException(
                        String.Format(
                            Resources.SMIS_UnknownError,
                            retValueString
                        )
                    );
            }
        }

        /// <summary>
        /// Removes the given hardware ID by passing its InstanceName as the HardwareID reference.
        /// The result is handled like CreateStorageHardwareID: the response comes back on success,
        /// and OperationException is thrown otherwise. hardwareID must not be null, because its
        /// InstanceName is read before the call.
        /// </summary>
        public virtual CIM DeleteStorageHardwareID(StorageHardwareIDObj hardwareID)
        {
            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Trace, String.Format("$ {0}.{1}()", SmisUtility.GetClassName(), SmisUtility.GetMethodName()));

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Information, String.Format(">>>> HardwareID={0}", hardwareID.InstanceName));

            //パラメータを詰める
            List<PARAMVALUE> args = new List<PARAMVALUE>();
            args.Add(new PARAMVALUE("HardwareID", PARAMVALUEPARAMTYPE.reference, new VALUEREFERENCE(hardwareID.InstanceName)));

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Information, String.Format("$ InvokeMethod ---> {0}()", "DeleteStorageHardwareID"));
            //HardwareIDの削除要求
            CIM response = Client.InvokeMethod(InstanceName, "DeleteStorageHardwareID", args);
            string cimReturnValue = response._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString();

            // This uses the DeleteStorageHardwareID method definition, so ClassInfo must describe
            // a class that has that method.
            string returnValue =
                SmisUtility.GetReturnValueString(ClassInfo._Methods["DeleteStorageHardwareID"], cimReturnValue);

            string retValueString = string.Format("{0}[{1}]", returnValue, cimReturnValue);

            SmisProviderLog.DebugLog(SmisUtility.GetClassName(), DLevel.Trace, String.Format(">>>> ReturnValue={0}", retValueString));

            if (cimReturnValue == SMISObjectBase.CIM_RETURN_SUCCESS
                || cimReturnValue == "4096") //DeleteStorageHardwareID作成で成功したのに、レスポンスに0x1000が返ってくることが確認されている（詳細不明ですが動いています）
            {
                return response;
            }

            SmisProviderLog.DebugLog(
                SmisUtility.GetClassName(),
                DLevel.Error,
                String.Format(
                    returnValue == ""
                        ? Resources.SMIS_UnknownError
                        : Resources.SMIS_OperationError,
                retValueString)
            );

            // Both branches throw: a return code with known text uses the operation error message,
            // and an unknown one uses the unknown error message.
            if (returnValue != "")
            {
                throw new OperationException(
                    String.Format(
                        Resources.SMIS_OperationError,
                        retValueString
                    )
                );
            }
            else
            {
                throw
                    new OperationException(
                        String.Format(
                            Resources.SMIS_UnknownError,
                            retValueString
                        )
                    );
            }

        }
    }
}
