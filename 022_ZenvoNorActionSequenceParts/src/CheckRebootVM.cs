/*
 * Decides whether a virtual machine needs a reboot step and reports the answer in the IsReboot
 * return value. The constructor declares four model inputs and the boolean output, and puts
 * reference locks on the four inputs. Invoke sets IsReboot to false, checks the inputs, then runs
 * a chain of early returns: the machine must be a VM, GetRegisterDPMSetting must find a setting
 * for the model group, the work group's custom profile must name a Windows OS, the server
 * definition must have IP addresses, and a template must be a VMware customize type. Only then is
 * a registry value read, and only the value 2 sets IsReboot to true.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;
    using ZenvoNor;
    using ZenvoNor.Model;
    using Resource = ZenvoNor.ActionSequence.Resource;

    public class CheckRebootVM : PartBase
    {
        /// <summary>
        /// Each key names both an input parameter and, for IsReboot, the output written with
        /// SetReturnValue.
        /// </summary>
        private const string keyWorkGroup      = "WorkGroup";
        private const string keyModelGroup     = "ModelGroup";
        private const string keyServerDefinition     = "ServerDefinition";
        private const string keyMachine        = "Machine";
        private const string keyIsReboot = "IsReboot";

        public CheckRebootVM()
        {
            PartsDescription = Resource.CheckRebootVM_PartsDescription;
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyWorkGroup, typeof(ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyModelGroup, typeof(ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyServerDefinition, typeof(ServerDefinition)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyMachine, typeof(Machine)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyIsReboot, typeof(Boolean)));

            LockTarget.AddLockTargetKey(keyWorkGroup, ASLockManager.LockAction.Reference, true);
            LockTarget.AddLockTargetKey(keyModelGroup, ASLockManager.LockAction.Reference, true);
            LockTarget.AddLockTargetKey(keyServerDefinition, ASLockManager.LockAction.Reference, true);
            LockTarget.AddLockTargetKey(keyMachine, ASLockManager.LockAction.Reference, true);
        }

        public override void Invoke()
        {
            // This is set before any check, so every early return below leaves IsReboot false.
            SetReturnValue(keyIsReboot, false);

            ServerGroup workGroup = PartsParams[keyWorkGroup] as ServerGroup;
            if (workGroup == null)
            {
                ThrowArgumentNullException(keyWorkGroup);
            }

            ServerGroup modelGroup = PartsParams[keyModelGroup] as ServerGroup;
            if (modelGroup == null)
            {
                ThrowArgumentNullException(keyModelGroup);
            }

            ServerDefinition serverDefinition = PartsParams[keyServerDefinition] as ServerDefinition;
            if (serverDefinition == null)
            {
                ThrowArgumentNullException(keyServerDefinition);
            }

            Machine machine = PartsParams[keyMachine] as Machine;
            if (machine == null)
            {
                ThrowArgumentNullException(keyMachine);
            }

            // This is a bit test on the type flags, so a type that combines VirtualMachine with
            // other flags still passes.
            if ((machine.Type & ZenvoNor.MachineType.VirtualMachine) == 0)
            {
                PartsLog.Logger(DLevel.DETAIL, "MachineType is not VM. MachineType : {0}", machine.Type.ToString());
                return;
            }
            // A model group with no DPM registration setting ends the check with IsReboot false.
            if (GetRegisterDPMSetting(modelGroup) == null)
            {
                PartsLog.Logger(DLevel.DETAIL, "Not Auto Entry to DPM. DpmManagerIpAddress is null.");
                return;
            }
            CustomProfile workGroupCustomProfile = null;
            // The transaction is used only to read the work group's custom profile and is disposed
            // before the profile is used.
            using (ZenvoNor.ConfigurationManagement.Transaction t = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.CustomProfile daoCustomProfile =
                    t.GetDao<ZenvoNor.ConfigurationManagement.Dao.CustomProfile>();
                workGroupCustomProfile = daoCustomProfile.GetCustomProfile(workGroup);
            }
            // A missing profile is a failure, not a false result.
            if(workGroupCustomProfile == null)
            {
                ThrowFailStatusException(Resource.DataRead_InformationNotFound, string.Format("CustomProfile of {0}", workGroup.Name));
            }
            if (workGroupCustomProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.AIX
                    || workGroupCustomProfile.OsCustomSetting.OperatingSystemType == OperatingSystemType.FreeBSD)
            {
                PartsLog.Logger(DLevel.DETAIL, "OS is {0}. Return false.", workGroupCustomProfile.OsCustomSetting.OperatingSystemType.ToString());
                return;
            }
            // Only WindowsNT, WindowsXP and WindowsFamilies continue past here.
            if (workGroupCustomProfile.OsCustomSetting.OperatingSystemType != OperatingSystemType.WindowsNT
                    && workGroupCustomProfile.OsCustomSetting.OperatingSystemType != OperatingSystemType.WindowsXP
                    && workGroupCustomProfile.OsCustomSetting.OperatingSystemType != OperatingSystemType.WindowsFamilies)
            {
                PartsLog.Logger(DLevel.DETAIL, "OS is not Windows. OS : {0}", workGroupCustomProfile.OsCustomSetting.OperatingSystemType.ToString());
                return;
            }
            IpAddressDefinitionCollection iplist = DataAccess.IPAddressDefinition.Enumerate(serverDefinition);
            if (iplist.Count == 0)
            {
                PartsLog.Logger(DLevel.DETAIL, "Count of IPList is zero.");
                return;
            }
            // Continues only if at least one template for the group and definition is a VMware
            // customize type; an empty template list also returns here.
            if (!IsTemplateVMwareCustomize(modelGroup, serverDefinition))
            {
                PartsLog.Logger(DLevel.DETAIL, "Template is customize type.return false.");
                return;
            }
            int value;
            // A missing key, a missing value or a non-numeric value all return here with IsReboot
            // left false.
            if (!GetRegistryKey("CheckReboot", out value))
            {
                PartsLog.Logger(DLevel.DETAIL, "Registry doesn't exist");
                return;
            }
            if (value == 2)
            {
                SetReturnValue(keyIsReboot, true);
            }
        }

        /// <summary>
        /// Logs each template as it is examined and returns true at the first VMware customize
        /// match, so later templates are not examined.
        /// </summary>
        private bool IsTemplateVMwareCustomize(ServerGroup modelGroup, ServerDefinition serverDefinition)
        {
            foreach (Scenario scenario in GetTemplateCollection(modelGroup, serverDefinition))
            {
                PartsLog.Logger(DLevel.DEBUG, "Template Name[{0}]Type[{1}]", scenario.ManagedName, scenario.Type.ToString());
                if (VMOperationUtil.IsVMwareCustomize(scenario))
                {
                    PartsLog.Logger(DLevel.TRACE, "Template({0}) is customize type.({1})", scenario.ManagedName, scenario.Type.ToString());
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the collection only when GetTemplateIDInGroup returns status 0; any other status
        /// gives an empty collection, which the caller treats as having no customize template.
        /// </summary>
        private ScenarioCollection GetTemplateCollection(ServerGroup group, ServerDefinition serverdef)
        {
            ScenarioCollection ret = null;
            using (GetTargetGroupAndServerUtl util = new GetTargetGroupAndServerUtl(this.JobId))
            {
                if (util.GetTemplateIDInGroup(group, serverdef, out ret) == 0)
                {
                    return ret;
                }
            }
            return new ScenarioCollection();
        }

        /// <summary>
        /// The subkey is opened read-only. An absent value name yields the default string, which
        /// makes Convert.ToInt32 throw a FormatException, and an absent subkey makes regkey null.
        /// Both cases end in the catch with -1 and false. For example, a stored DWORD of 2 gives
        /// value 2 and true.
        /// </summary>
        private bool GetRegistryKey(string key, out int value)
        {
            try
            {
                using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CALTETIX\PVM\ActionSequence", false))
                {
                    value = Convert.ToInt32(regkey.GetValue(key, "invalid value"));
                    return true;
                }
            }
            catch(Exception)
            {
                value = -1;
                return false;
            }
        }
    }
}
