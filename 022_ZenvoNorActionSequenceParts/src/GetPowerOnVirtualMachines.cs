using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using CmdbDao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
    using DeviceType = ZenvoNor.MachineType;
    /// <summary>
    /// Search list of the power on(active) virtual machines.
    /// </summary>
    public class GetPowerOnVirtualMachines : PartBase
    {
        /// <summary>
        /// VMServer Type Machine Parameter Name
        /// </summary>
        public const string VMSERVERMACHINE = "VMServerMachine";

        /// <summary>
        /// Virtual Machine List Parameter Name
        /// </summary>
        public const string VMMACHINES = "vmActiveMachines";

        /// <summary>
        /// Starting flag for stopped or paused virtual machines
        /// </summary>
        public const string ISNEETSTARTVMS = "IsNeedStartVMs";

        /// <summary>
        ///  VM Server Machine
        /// </summary>
        private Machine vmServerMachine = null;

        /// <summary>
        /// Virual Machine List
        /// </summary>
        private Machine[] vmActiveMachines = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public GetPowerOnVirtualMachines()
        {
            // parameter
            ParamKeyList.Add(new KeyValuePair<string, Type>(VMSERVERMACHINE, typeof(Machine)));
            // Declared as both an input and an output; the input value is read but replaced before
            // it is returned.
            ParamKeyList.Add(new KeyValuePair<string, Type>(VMMACHINES, typeof(Machine[])));
            ParamKeyList.Add(new KeyValuePair<string, Type>(ISNEETSTARTVMS, typeof(bool)));

            // Lock Target
            LockTarget.AddLockTargetKey(VMSERVERMACHINE, ASLockManager.LockAction.WRITE, true);

            PartsParamsDescription.Add(VMSERVERMACHINE, new ParamsDescription("VMServer Machine"));
            PartsDescription = ZenvoNor.ActionSequence.Resource.GetPowerOnVirtualMachines_PartsDescription;
        }

        /// <summary>
        /// Main logic.
        /// </summary>
        public override void Invoke()
        {
            // Validate parameters.
            ValidateParameters();

            // Only VM Server(type is for Machine)
            if ((vmServerMachine.Type & DeviceType.VMManagementServer) !=
                DeviceType.VMManagementServer)
            {
                // For a machine that is not a VM management server, no outputs are set and any
                // earlier values stay as they were.
                return;
            }

            // Create list of the virtual machines which VM Server manages.
            vmActiveMachines = CreatePowerOnVirtualMachineList().ToArray();

            //Output (Virtual machine list)
            SetReturnValue(VMMACHINES, vmActiveMachines);

            // Stop/pause virtual machine exists.
            bool needStartingVms = (vmActiveMachines.Length > 0) ? true : false;

            //Output
            SetReturnValue(ISNEETSTARTVMS, needStartingVms);
        }

        /// <summary>
        /// Validate parameters
        /// </summary>
        private void ValidateParameters()
        {
            // VMServerMachine (required)
            vmServerMachine = PartsParams[VMSERVERMACHINE] as Machine;
            if (vmServerMachine == null)
            {
                ThrowArgumentNullException(
                    ZenvoNor.ActionSequence.Resource.Part_MachineInfo);
            }

            // The incoming list is kept only until Invoke overwrites it with the freshly built
            // list.
            vmActiveMachines = PartsParams[VMMACHINES] as Machine[];
        }

        /// <summary>
        /// Create list of power on virtual machines.
        /// </summary>
        /// <returns>The virtual machine list.</returns>
        private List<Machine> CreatePowerOnVirtualMachineList()
        {
            List<Machine> vmListResult = new List<Machine>();

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                CmdbDao.Machine machineDao = transaction.GetDao<CmdbDao.Machine>();
                CmdbDao.Manager managerDao = transaction.GetDao<CmdbDao.Manager>();
                // The manager record is what links the host machine to the virtual machines it
                // runs.
                Manager vmServerManager = managerDao.Find(vmServerMachine);
                if (vmServerManager == null)
                {
                    // Without a manager record the virtual machines cannot be listed, so this is
                    // an operation failure rather than an empty result.
                    ThrowFailOperationException("Not Found vmServerManager");
                }
                // Virtual machine list which VM Server manages.
                vmListResult = new List<Machine>(machineDao.Enumerate(vmServerManager));
            }

            // Check virtual machine existence.
            if (vmListResult.Count == 0)
            {
                // An empty list means IsNeedStartVMs is set to false.
                return vmListResult;
            }

            return CreateActiveVmList(vmListResult);
        }

        /// <summary>
        /// It run on the provider side and acquire the power status of virtual machine.
        /// </summary>
        /// <param name="targetVmlist">Target virtual machines.</param>
        /// <returns>Result of confirming power status.</returns>
        private List<Machine> ExecuteGetMachineStatus(List<Machine> targetVmlist)
        {
            // Keyed by identifier so a machine reported on by several operations is added only
            // once.
            Dictionary<Guid, Machine> resultVmMap = new Dictionary<Guid, Machine>();

            //Get the operation instance of GetMachineStatuse.
            IGetMachineStatus[] ops = OperationFactory.GetMachineStatus(MachineStatusScope.Machine, targetVmlist);
            // No operation means no status can be checked, so none of the stopped candidates count
            // as powered on.
            if (ops.Length <= 0)
            {
                return new List<Machine>();
            }

            // Acquire virtual machine power status.
            foreach (IOperation op in ops)
            {
                // All operations run before any results are read, and the results are then matched
                // per machine.
                op.Invoke();
            }

            foreach (Machine vm in targetVmlist)
            {
                // Acquire the relevant information.
                foreach (IGetMachineStatus op in ops)
                {
                    // An operation that failed is skipped; its machines count as on only if
                    // another operation reports them as on.
                    if (op.Exception == null)
                    {
                        if (op.MachineStatus.ContainsKey(vm.Identifier) &&
                            !resultVmMap.ContainsKey(vm.Identifier) &&
                            op.MachineStatus[vm.Identifier].PowerStatus == PowerStatus.On)
                        {
                            resultVmMap.Add(vm.Identifier, vm);
                            // The first operation reporting the machine as on is enough; the
                            // remaining ones are not checked.
                            break;
                        }
                    }
                }
            }

            return new List<Machine>(resultVmMap.Values);
        }

        /// <summary>
        ///Create list of power on virtual machines.
        /// </summary>
        /// <param name="allVmlist">List of all virtual machines.</param>
        /// <returns>List of power on virtual machines.</returns>
        private List<Machine> CreateActiveVmList(List<Machine> allVmlist)
        {
            List<Machine> resultVmList = new List<Machine>();
            List<Machine> targetList = new List<Machine>();

            VirtualMachineStatusChecker vmStatusChecker;
            foreach (Machine vm in allVmlist)
            {
                // Only virtual machines.
                if ((vm.Type & DeviceType.VirtualMachine) == DeviceType.VirtualMachine)
                {
                    // The checker decides from stored state; machines it does not call active are
                    // confirmed by a live status query below.
                    vmStatusChecker = new VirtualMachineStatusChecker(vm, base.JobId);

                    // Only the virtual machines which Management Blade manages
                    if (vmStatusChecker.IsTargetVm)
                    {
                        if (vmStatusChecker.IsActive)
                        {
                            // Power on

                            resultVmList.Add(vm);
                        }
                        else
                        {
                            // Not active by stored state, but the provider may still report the
                            // machine as on.
                            targetList.Add(vm);
                        }
                    }
                }
            }

            if (targetList.Count == 0)
            {
                // Skips the provider call when every target machine is already known to be active.
                return resultVmList;
            }

            // Acquire the power status of virtual machine that stopped or paused.
            List<Machine> powerOnVmList = ExecuteGetMachineStatus(targetList);
            if (powerOnVmList.Count == 0)
            {
                return resultVmList;
            }

            // Append to power on list
            resultVmList.AddRange(powerOnVmList);
            return resultVmList;
        }
    }
}
