/*
 * Converts a VMware virtual machine that is marked as a template into a template structure, with a
 * machine profile built by running the virtual machine converter over the same object. The result
 * is cached on vm.StructureObject. The single-argument Convert prepares its own inputs and then
 * calls the three-argument overload. Those inputs are an optional datastore browser, gated by a
 * registry value and by the VM not being a template, and every distributed switch of the
 * connection, each refreshed and scanned first.
 */
using System;
using System.Text;
using System.IO;

using ZenvoNor.Provider.VM;
using ZenvoNor.Model;
using VimApi;
using VMwareNs = ZenvoNor.Provider.VM.VMware;
using ZenvoNor;

namespace ZenvoNor.Provider.VM.VMware {
    /// <summary>
    /// VMware 用テンプレート変換クラス。
    /// </summary>
    public class VMwareTemplate : TemplateStructure {
        internal VMwareTemplate(VirtualMachine template) {
            Model.Name = template.Name;
            Model.ManagedName = template.Name;
            Model.Uuid = template.GetUuid();
            Model.Location = ConvertLocation(template);
            Model.Path = template.ConfigFile;
            Model.Type = ScenarioType.Template;
            Model.TargetScope = TargetScope.System;
            Model.ScenarioPolicy = ScenarioPolicy.None;
            Model.ExtendedParameters["VMwareCustomize"] = null;
        }
        /// <summary>
        /// Uses the first path from GetVmtxPath; any exception, including an empty result, gives a
        /// null location.
        /// </summary>
        private static string ConvertLocation( VirtualMachine template)
        {
            try {
                return SdkUtils.GetVmtxPath(template.ConfigFile)[0];
            } catch ( System.Exception ) {
                // nothing to do
            }
            return null;
        }
        /// <summary>
        /// Errors are logged and give a null profile. The finally block clears vm.StructureObject,
        /// so a value left there by the virtual machine conversion does not remain, and the
        /// template can be stored there afterwards.
        /// </summary>
        private static ZenvoNor.Model.MachineProfile ConvertToMachineProfile(VirtualMachine vm
            , HostDatastoreBrowserUtils browserUtils, DistributedVirtualSwitchBase[] dvSwitches) {
            try {                
                VMwareVirtualMachine instance = VMwareVirtualMachine.Convert(vm, browserUtils, dvSwitches);
                return instance.CreateMachineProfile();
            }
            catch ( System.Exception x) {
                Logger.Information.Error(x.Message);
            }
            finally {
                vm.StructureObject = null;
            }
            return null;
        }
        internal static VMwareTemplate Convert(VirtualMachine vm) {
            Logger.Information.Trace5("called : "+vm.Name);
            if (null != vm.StructureObject) return (VMwareTemplate) vm.StructureObject;
            HostDatastoreBrowserUtils browserUtils = null;
            // For templates, browserUtils stays null even when the registry value is 1.
            if (1 == RegistryUtility.TryGetDword("CollectDeltaFileSize", 0) && !vm.Template) 
            {
                var browser = new HostDatastoreBrowser(vm.Conn, vm.EnvironmentBrowserObjects.datastoreBrowser);
                browserUtils = new HostDatastoreBrowserUtils(browser);
                browserUtils.CollectVmdkFileInfo(vm.DatastoreObjects);
            }
            // Every distributed switch on the connection is refreshed and scanned before
            // conversion.
            DistributedVirtualSwitchBase[] dvSwitches = DistributedVirtualSwitchBase.FindAll(vm.Conn);
            foreach (DistributedVirtualSwitchBase dvSwitch in dvSwitches)
            {
                dvSwitch.RefreshAll();
                dvSwitch.Scan();
            }
            return Convert(vm, browserUtils, dvSwitches);
        }
        internal static VMwareTemplate Convert(VirtualMachine vm
            , HostDatastoreBrowserUtils browserUtils, DistributedVirtualSwitchBase[] dvSwitches)
        {
            Logger.Information.Trace5("called : " + vm.Name);
            if (null != vm.StructureObject) return (VMwareTemplate)vm.StructureObject;
            VMwareTemplate instance = new VMwareTemplate(vm);
            // The profile is built before caching, because ConvertToMachineProfile clears
            // vm.StructureObject in its finally block.
            instance.MachineProfile = ConvertToMachineProfile(vm, browserUtils, dvSwitches);
            vm.StructureObject = instance;
            return instance;
        }
    }
}
