/*
 * Finds virtual machines that are registered on more than one Hyper-V host in a datacenter and
 * picks a primary host for each. The steps must run in order. GetHostSystemSpec fills Specs. The
 * caller then sets VirtualMachineDict with the VM statuses reported per manager.
 * CreateSelectManagerSpec groups those statuses by VM GUID into SelectManagerSpecsList, and
 * DecideSelectManagerSpec chooses each group's primary. Calling a later step, or reading HostInfo
 * or VmInfo, before the step that fills its field dereferences null.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
namespace ZenvoNor.Provider.VM.HyperV
{
    class SelectAndUnregister
    {
        List<HostSystemSpec> Specs;

        PhysicalGroup Datacenter;

        internal List<HostSystemSpec> HostInfo
        {
            get { return Specs; }
        }

        Dictionary<Manager, VirtualMachineStatus[]> virtualMachineDict;

        internal Dictionary<Manager, VirtualMachineStatus[]> VirtualMachineDict
        {
            get { return virtualMachineDict; }
            set { virtualMachineDict = value; }
        }

        List<SelectManagerSpecList> SelectManagerSpecsList;

        internal SelectManagerSpecList[] VmInfo
        {
            get { return SelectManagerSpecsList.ToArray(); }
        }

        internal SelectAndUnregister(PhysicalGroup Datacenter)
        {
            this.Datacenter = Datacenter;
        }

        /// <summary>
        /// Skips a host when no manager is found for it or when the manager version is below 6.2; a
        /// manager reporting "6.1.7601" is left out. Each kept host loads its machine list once,
        /// inside the HostSystemSpec constructor.
        /// </summary>
        internal HostSystemSpec[] GetHostSystemSpec()
        {
            List<HostSystemSpec> specs = new List<HostSystemSpec>();

            List<Machine> machines = DaoUtility.GetVmsMachines(Datacenter);

            List<string> executeMachineNames = new List<string>();

            foreach (Machine machine in machines)
            {
                Manager manager = DaoUtility.GetHostManagerByHost(machine);

                if (manager == null)
                {
                    Logger.Debug.Log(machine.Name + " does not have a manager model.");
                    continue;
                }

                if (!HyperVUtility.IsLastWindows2012(manager.Version))
                {
                    Logger.Debug.Log("The VM server({0}) is  prior to Windows Server 2012 . Recover skip .", machine.Name);
                    continue;
                }

                executeMachineNames.Add(machine.Name);
                var spec = new HostSystemSpec(manager, machine);
                specs.Add(spec);
            }

            Specs = specs;
            Logger.Debug.Log("The VM servers will to be recovered is : {0} ", string.Join(",",executeMachineNames));

            return specs.ToArray();
        }

        internal void CreateSelectManagerSpec()
        {
            // Maps each VM GUID to one SelectManagerSpec per host that reports that VM, so a VM
            // seen on three hosts ends up with a three-entry list.
            Dictionary<Guid, List<SelectManagerSpec>> selectManagerSpecDict = new Dictionary<Guid,List<SelectManagerSpec>>();

            foreach (var spec in Specs)
            {
                // The lookup relies on the Manager key's Equals and GetHashCode. A host whose
                // manager has no entry in VirtualMachineDict contributes nothing.
                if (VirtualMachineDict.ContainsKey(spec.Manager))
                {
                    foreach (var vmStatus in VirtualMachineDict[spec.Manager])
                    {
                        var selectManagerSpec = new SelectManagerSpec(spec);

                        selectManagerSpec.SetVirtualMachine(vmStatus);

                        if (selectManagerSpecDict.ContainsKey(vmStatus.Name))
                        {
                            selectManagerSpecDict[vmStatus.Name].Add(selectManagerSpec);
                        }
                        else
                        {
                            var list = new List<SelectManagerSpec>() { selectManagerSpec };
                            selectManagerSpecDict.Add(vmStatus.Name, list);
                        }
                    }
                }
            }

            SelectManagerSpecsList = new List<SelectManagerSpecList>();

            foreach (Guid name in selectManagerSpecDict.Keys)
            {
                List<SelectManagerSpec> selectManagerSpecs = selectManagerSpecDict[name];
                // A VM reported by only one host is not a duplicate and gets no group.
                if (selectManagerSpecs.Count < 2)
                {
                    continue;
                }

                List<string> arrangeHost = new List<string>();

                var specList = new SelectManagerSpecList(name);
                foreach (SelectManagerSpec selectManagerSpec in selectManagerSpecDict[name])
                {
                    // SetInfo copies the power, OS and operational status that Add uses to choose
                    // a bucket, so it has to run before specList.Add.
                    selectManagerSpec.SetInfo();
                    specList.Add(selectManagerSpec);
                    arrangeHost.Add(selectManagerSpec.HostSpec.Machine.Name);
                }

                SelectManagerSpecsList.Add(specList);
                Logger.Debug.Log("{0} is registered in {1}", specList.ElementName, string.Join(",", arrangeHost));
            }

            // An empty SelectManagerSpecsList is valid and makes DecideSelectManagerSpec do
            // nothing.
            if (this.SelectManagerSpecsList.Count < 1)
            {
                Logger.Debug.Log("Is no duplicate registration virtual machines in this DataCenter({0}) .", Datacenter.Name);
            }
        }

        /// <summary>
        /// Fills each group's PrimarySpec. A group can end up with none when no bucket holds
        /// exactly one entry and no host's machine list contains the VM GUID.
        /// </summary>
        internal void DecideSelectManagerSpec()
        {
            foreach (var specList in SelectManagerSpecsList)
            {
                specList.GetPrimarySelectManagerSpec();
                if (specList.PrimarySpec != null)
                {
                    Logger.Debug.Log("The primary VM server of " + specList.ElementName + " is  : " + specList.PrimarySpec.HostSpec.Machine.Name);
                }
                else
                {
                    Logger.Debug.Log("Can not get primary VM server of " + specList.ElementName);
                }
            }
        }
    }
}
