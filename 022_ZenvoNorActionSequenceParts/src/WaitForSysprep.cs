/*
 * Waits for the agent on a virtual machine as one action-sequence step. Invoke requires the work
 * group, model group, server definition and machine. It then stops without error at the first
 * unmet condition: the machine is not a VM, no manager is given, the custom profile's OS is
 * outside the Windows family, the server definition has IP address definitions, no template passes
 * VMOperationUtil.IsVMwareCustomize, or the deployment list is empty. Otherwise it builds a
 * WaitForAgent operation with a timeout taken from the registry or defaulting to 900 and runs it
 * through ProviderOperation; IsTemplateVMwareCustomize and GetTemplateCollection supply the
 * template check and GetRegistryKey the timeout.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Provider;
using ZenvoNor.DataAccess;
using System.Collections.Generic;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.ActionSequence.Parts
{
    public class WaitForSysprep : PartBase
    {
        private const string keyWorkGroup = "WorkGroup";
        private const string keyModelGroup = "ModelGroup";
        private const string keyServerDefinition = "ServerDefinition";
        private const string keyMachine = "Machine";
        private const string keyManager = "Manager";

        public WaitForSysprep()
        {
            this.PartsDescription = Resource.WaitForSysprep_PartsDescription;
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyWorkGroup, typeof(ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyModelGroup, typeof(ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyServerDefinition, typeof(ServerDefinition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyMachine, typeof(ZenvoNor.Model.Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyManager, typeof(ZenvoNor.Model.Manager)));

            // All five inputs are locked only as operation targets; Invoke reads CMDB data but
            // writes none.
            this.LockTarget.AddLockTargetKey(keyWorkGroup, ZenvoNor.ActionSequence.ASLockManager.LockAction.OperationTarget, true);
            this.LockTarget.AddLockTargetKey(keyModelGroup, ZenvoNor.ActionSequence.ASLockManager.LockAction.OperationTarget, true);
            this.LockTarget.AddLockTargetKey(keyServerDefinition, ZenvoNor.ActionSequence.ASLockManager.LockAction.OperationTarget, true);
            this.LockTarget.AddLockTargetKey(keyMachine, ZenvoNor.ActionSequence.ASLockManager.LockAction.OperationTarget, true);
            this.LockTarget.AddLockTargetKey(keyManager, ZenvoNor.ActionSequence.ASLockManager.LockAction.OperationTarget, true);
        }

        public override void Invoke()
        {
            //引数の取得
            ServerGroup workGroup = PartsParams[keyWorkGroup] as ServerGroup;
            if (workGroup == null)
            {
                this.ThrowArgumentNullException(keyWorkGroup);
            }

            ServerGroup modelGroup = PartsParams[keyModelGroup] as ServerGroup;
            if (modelGroup == null)
            {
                this.ThrowArgumentNullException(keyModelGroup);
            }

            ServerDefinition definition = PartsParams[keyServerDefinition] as ServerDefinition;
            if (definition == null)
            {
                this.ThrowArgumentNullException(keyServerDefinition);
            }

            ZenvoNor.Model.Machine machine = PartsParams[keyMachine] as ZenvoNor.Model.Machine;
            if (machine == null)
            {
                this.ThrowArgumentNullException(keyMachine);
            }

            // 下記の場合は正常終了。(VM以外)
            if ((machine.Type & MachineType.VirtualMachine) == 0)
            {
                // A machine without the VirtualMachine bit ends here, before the manager or custom
                // profile is examined.
                PartsLog.Logger(DLevel.INFO, "MachineType is not VM. MachineType : {0}", machine.Type.ToString());
                return;
            }

            ZenvoNor.Model.Manager manager = PartsParams[keyManager] as ZenvoNor.Model.Manager;
            if (manager == null)
            {
                PartsLog.Logger(DLevel.INFO, "Since manager is null, a normal end is carried out. ");
                return;
            }

            ZenvoNor.Model.CustomProfile customProfile = null;
            // The transaction only reads the work group's custom profile and is disposed without a
            // commit.
            using (Transaction tran = (ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction()))
            {

                ZenvoNor.ConfigurationManagement.Dao.CustomProfile accessor = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.CustomProfile>();
                customProfile = accessor.GetCustomProfile(workGroup);
            }

            // A work group without a custom profile is an error, unlike the other checks, which
            // end normally.
            if (customProfile == null)
                ThrowFailStatusException(Resource.DataRead_InformationNotFound, string.Format("CustomProfile of {0}", workGroup.Name));
            

            // Linux and VMwareESX are logged on their own; the next test then ends the part for
            // every other OS except Windows, WindowsLtsc and WindowsHpc.
            if ((customProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.Linux)
                || (customProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.VMwareESX))
            {
                PartsLog.Logger(DLevel.INFO, "OS is {0}. Return false.", customProfile.OsCustomSetting.OperatingSystemType.ToString());
                return;
            }
            if ((customProfile.OsCustomSetting.OperatingSystemType != OperatingSystemType.Windows)
                && (customProfile.OsCustomSetting.OperatingSystemType != OperatingSystemType.WindowsLtsc)
                && (customProfile.OsCustomSetting.OperatingSystemType != OperatingSystemType.WindowsHpc))
            {
                PartsLog.Logger(DLevel.INFO, "OS is not Windows. OS : {0}", customProfile.OsCustomSetting.OperatingSystemType.ToString());
                return;
            }

            // IPアドレスの割り当てがある場合はfalseを返す
            IpAddressDefinitionCollection ipList = IPAddressDefinition.Enumerate(definition);
            // Any IP address definition on the server definition ends the part; the wait happens
            // only when none is defined.
            if (ipList.Count > 0)
            {
                PartsLog.Logger(DLevel.INFO, "Count of IPList is not zero.");
                return;
            }

            // Check Template
            if (!IsTemplateVMwareCustomize(modelGroup, definition))
            {
                // Also reached when the template lookup failed, because GetTemplateCollection then
                // returns an empty collection.
                PartsLog.Logger(DLevel.INFO, "Template is customize type.return false.");
                return;
            }

            List<SoftwareDetail> deployList = null;
            // Any exception while building the deployment list becomes an operation failure
            // carrying the original message.
            try
            {
                deployList = ZenvoNor.DataAccess.DeploymentUtl.GetScenarioListFromServerGroup(machine, modelGroup, workGroup, definition, AS_DEPLOY_LINE.ExpandOrWait, true, false, true);
            }
            catch (Exception e)
            {
                this.ThrowFailOperationException(e.Message);
            }

            // A null or empty list ends the part normally without waiting.
            if (deployList == null || deployList.Count <= 0)
            {
                PartsLog.Logger(DLevel.INFO, "DeploymentList is null ,or less than 0.");
                return;
            }

            object value = null;
            int timeOut;
            // A stored registry value replaces the default wait, e.g. 1800 gives a wait of 1800,
            // while a missing key or a non-numeric value leaves 900.
            if (this.GetRegistryKey("WaitForAgentTimeOutValue", out timeOut))
                value = timeOut;

            int wait = 900; // 15分待つ
            if (value != null)
                wait = (int)value;

            this.Operation = OperationFactory.WaitForAgent(manager, machine, wait);

            //サポートしていない仮想マシンの場合
            if (this.Operation == null)
            {
                // A null operation means WaitForAgent is unavailable for this VM, which is logged
                // and raised as not supported.
                this.Logger(DLevel.ERROR, "WaitForAgent is not support. : VM({0})", machine.Name);
                this.ThrowNotSupportedException(Resource.WaitForSysprep_PartsDescription);
            }

            //I/F実行
            ProviderOperation providerInvoker = new ProviderOperation(this);
            providerInvoker.InvokeOperation<IOperation>(this.Operation);
        }

        /// <summary>
        /// Returns true at the first template for which VMOperationUtil.IsVMwareCustomize holds,
        /// and false when none does or the collection is empty; each template is logged before it
        /// is tested.
        /// </summary>
        private bool IsTemplateVMwareCustomize(ServerGroup modelGroup, ServerDefinition serverDefinition)
        {

            ScenarioCollection scenarios = GetTemplateCollection(modelGroup, serverDefinition);
            foreach (ZenvoNor.Model.Scenario scenario in scenarios)
            {
                PartsLog.Logger(DLevel.ERROR, "Template Name[{0}]Type[{1}]", scenario.ManagedName, scenario.Type.ToString());

                if (VMOperationUtil.IsVMwareCustomize(scenario) == true)
                {
                    PartsLog.Logger(DLevel.WARN, "Template({0}) is customize type.({1})", scenario.ManagedName, scenario.Type.ToString());
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the group's templates for the server definition when GetTemplateIDInGroup
        /// reports 0, otherwise a new empty collection.
        /// </summary>
        private ZenvoNor.Model.ScenarioCollection GetTemplateCollection(ServerGroup group, ServerDefinition serverdef)
        {
            ZenvoNor.Model.ScenarioCollection templateCollection = null;

            // The utility is created with this job's id and disposed by the using block on either
            // return path.
            using (GetTargetGroupAndServerUtl util = new GetTargetGroupAndServerUtl(this.JobId))
            {
                if (util.GetTemplateIDInGroup(group, serverdef, out templateCollection) == 0)
                {
                    return templateCollection;
                }
            }

            return new ScenarioCollection();
        }

        /// <summary>
        /// Reads an integer from a fixed read-only subkey under HKEY_LOCAL_MACHINE. A missing
        /// subkey makes OpenSubKey return null, so GetValue throws; a missing value yields the
        /// "invalid value" default, which Convert.ToInt32 cannot parse. Either way the catch sets
        /// -1 and returns false.
        /// </summary>
        private bool GetRegistryKey(string key, out int value)
        {
            try
            {
                using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\CALTETIX\\PVM\\ActionSequence", false))
                {
                    // A DWORD value or a numeric string converts, e.g. "600" gives 600.
                    value = Convert.ToInt32(regkey.GetValue(key, "invalid value"));
                    return true;
                }
            }
            catch (Exception)
            {
                value = -1;
                return false;
            }
        }
    }
}
