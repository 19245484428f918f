/*
 * Changes a key value registered in DPM for a machine, either its UUID or its MAC address, to a
 * new value. Worker reads the server's target list and returns early when a target with the new
 * UUID already exists. In UUID mode it requires the old UUID to be present and deletes the machine
 * before asking DPM to modify the computer entry. A failed list read or modify call raises
 * OperationException, while a modify call that runs but reports Result false only produces an
 * Information notification.
 */
namespace ZenvoNor.Provider.WinlinuxDpmProvider
{
    using Utility = ZenvoNor.Provider.DpmProvider.Utility;
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using ZenvoNor.Provider.DpmProvider;
    using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

    /// <summary>
    /// UpdateMachine class
    /// </summary>
    class UpdateMachine : OperationBase, IUpdateMachine
    {
        private Machine TgtMachine;
        private string KeyValue;
        private string NewValue;
        private bool IsUuid=true;
        /// <summary>
        /// className is computed once for the type and shared by the log calls of every instance.
        /// </summary>
        private static string className = Utility.GetClassName();

        /// <summary>
        /// UpdateMachine constructor
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <param name="machine">Machine</param>
        /// <param name="isUuid">isUuid</param>
        /// <param name="keyValue">keyValue</param>
        /// <param name="newValue">newValue</param>
        public UpdateMachine(Manager manager, Machine machine, bool isUuid, string keyValue, string newValue)
            : base(manager, false)
        {
            this.TgtMachine = machine;
            this.IsUuid = isUuid;
            this.KeyValue = keyValue;
            this.NewValue = newValue;
        }

        /// <summary>
        /// Worker method
        /// </summary>
        protected override void Worker()
        {
            DpmProviderLog.Begin(className);
            DpmProviderLog.Manager(className, base.Manager);
            WinlinuxDpmApi wapi = new WinlinuxDpmApi();
            try
            {
                string mac = Utility.GetMacAddress(this.TgtMachine);
                // The stored manager password is decoded once here and passed to both
                // DeleteComputer and ModifyComputerInfo.
                string passwd = Encoding.Decode(base.Manager.Password);
                DpmDpmSvInfo dpmSvInfo = new DpmDpmSvInfo();
                uint errCode = 0;
                string errMsg = "";
                // The server info call fills dpmSvInfo, whose TgtList is searched below; on
                // failure, the connection is set to Error only for connection-type error codes.
                if (wapi.GetDpmSvInfo(base.Manager.IpAddress.ToString(), dpmSvInfo, ref errCode, ref errMsg) == false)
                {
                    DpmProviderLog.Error(DpmProviderLog.FunctionType.OTHER, "GetDpmSvInfo(" + base.Manager.IpAddress + " err=" + errMsg, "Worker");
                    if (Utility.IsConnectedError(errCode))
                    {
                        Utility.UpdateConnectionStatus(base.Manager, ConnectionStatus.Error);
                    }
                    throw new OperationException(string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_COLLECT_MANAGER_LIST_ERR, Utility.GetManagerName(base.Manager), errMsg));
                }
                DpmProviderLog.DpmDpmSvInfo(className, dpmSvInfo, base.Manager.IpAddress.ToString());
                Utility.UpdateConnectionStatus(base.Manager, ConnectionStatus.Normal);
                List<DpmTgtInfo> cmdbTgtList = new List<DpmTgtInfo>(dpmSvInfo.TgtList);
                // This check runs in both modes and compares NewValue, read as a UUID, against
                // each registered target.
                DpmTgtInfo foundTgt = cmdbTgtList.Find(tgt => IsEqualUuid(tgt, this.NewValue));
                if (foundTgt != null)
                {
                    // DPM中に、NewValueのUuidを持つMachineが登録されている場合、
                    // そのMachineの構成情報は消さずに、その構成情報に対して
                    // 旧KeyValueが対象となっているDPM機能を消したいのでリターンする。
                    DpmProviderLog.Trace(className, string.Format("Machine({0}) is already regidtered to DPM.", this.NewValue));
                    DpmProviderLog.End(className);
                    return;
                }
                // Both sides are parsed as GUIDs before comparing, so a KeyValue that does not
                // parse never matches; in the UUID case that gives the not-found error.
                foundTgt = cmdbTgtList.Find(tgt => IsEqualUuid(tgt, this.KeyValue));
                // isUuid here reads the property, which returns the IsUuid field set by the
                // constructor.
                if ((isUuid == true) && (foundTgt == null))
                {
                    DpmProviderLog.Trace(className, string.Format("Machine({0}) is not regidtered to DPM.", this.KeyValue));
                    throw new OperationException(string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_TARGET_MACHINE_NOT_FOUND, this.TgtMachine.Name));
                }

                if (isUuid == true)
                {
                    DpmTgtSnr[] tgtSnr = new DpmTgtSnr[] { Utility.ConvertToDpmTgtSnr(this.TgtMachine) };
                    // In UUID mode the machine is deleted from DPM before the modify call; a
                    // failed delete is only traced, and the update goes on.
                    if (wapi.DeleteComputer(base.Manager.IpAddress.ToString(), passwd, tgtSnr) == false)
                    {
                        // 削除失敗しても、従来のエラーハンドリング踏襲。直接はエラーにしない。
                        DpmProviderLog.Trace(className, string.Format("Delete machine({0}) failed.", this.NewValue));
                    }
                }

                DpmModifyComputerInfo chgInfo = new DpmModifyComputerInfo();
                chgInfo.NewValue = this.NewValue;
                // An empty or null KeyValue makes the machine's own MAC the key with OperationType
                // 0; any other KeyValue is used as the key with OperationType 2.
                if (string.IsNullOrEmpty(this.KeyValue))
                {
                    chgInfo.TgtKey = mac;
                    chgInfo.OperationType = 0; //DPMは特定の定数を持っていない
                }
                else
                {
                    chgInfo.TgtKey = this.KeyValue;
                    chgInfo.OperationType = 2; //DPMは特定の定数を持っていない
                }
                // MAC更新時、同じ新旧値のとき、UUIDが指定してなければ（既存機の動的更新以外であれば）MACタイプを変更する
                if ((isUuid == false) && (mac.Equals(this.NewValue, StringComparison.CurrentCultureIgnoreCase)))
                {
                    // MacType is set to 2 only in MAC mode, when the machine's current MAC equals
                    // NewValue ignoring case; otherwise it keeps its default.
                    chgInfo.MacType = 2; //DPMは特定の定数を持っていない
                }
                
                // chgInfo is passed by ref so the call can fill Result, ErrCode and ErrMsg, which
                // are read right after.
                if (wapi.ModifyComputerInfo(base.Manager.IpAddress.ToString(), passwd, ref chgInfo) == false)
                {
                    DpmProviderLog.Error(className, "ERROR UpdateMachine:" + this.KeyValue);
                    throw new OperationException(string.Format(ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_MACHINE_UPDATE_ERR, Utility.GetServerName(this.TgtMachine.Name)));
                }
                // A call that returns true but with Result false is not treated as an error: it is
                // notified at Information level with the error code and traced, and Worker
                // finishes normally.
                if (chgInfo.Result == false)
                {
                    // EventLogだけ出す。
                    this.NotifyMessage(EventHistoryLevel.Information, ZenvoNor.Provider.DpmProvider.Resources.PVM_DPM_MACHINE_UPDATE_ERR2, Utility.GetServerName(this.TgtMachine.Name), Utility.GetManagerName(base.Manager), chgInfo.ErrCode);
                    DpmProviderLog.Trace(className, string.Format("Update machine info({0}) to DPM is failed.[{1}({2})]", isUuid ? "UUID" : "MAC", chgInfo.ErrMsg, chgInfo.ErrCode));
                }
            }
            catch (Exception e)
            {
                DpmProviderLog.Exception(className, e);
                throw;
            }
            // End is logged here for the normal path; the early return above logs its own End.
            DpmProviderLog.End(className);
        }
        /// <summary>
        /// These read-only properties expose the machine and the three values passed to the
        /// constructor.
        /// </summary>
        public Machine Machine
        {
            get { return this.TgtMachine; }
        }

        public bool isUuid
        {
            get { return this.IsUuid; }
        }

        public string keyValue
        {
            get { return this.KeyValue; }
        }

        public string newValue
        {
            get { return this.NewValue; }
        }

        private bool IsEqualUuid(DpmTgtInfo tgt, string uuid)
        {
            bool result = false;
            Guid tgtGuid = Guid.Empty;
            Guid guid = Guid.Empty;
            // Both strings must convert to GUIDs before EqualsUuid is consulted; if either
            // conversion fails the result stays false, so a target with an unparsable UUID never
            // matches.
            if (Utility.TryConvert(tgt.Uuid, ref tgtGuid) && Utility.TryConvert(uuid, ref guid))
            {
                result = ZenvoNor.InformationCollect.Utility.EqualsUuid(tgtGuid, guid);
            }
            return result;
        }
    }
}
