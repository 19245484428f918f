/*
 * Moves workloads off a machine named by a path and returns the proxy's result string. ParseParams
 * takes one or two positional parameters (source and optional destination) and a set of value-less
 * options. Invoke resolves both paths to machine ids and branches on the source type. For a VM
 * server, it calls FailoverVMServer with the move method worked out from the move options. For a
 * virtual machine, it moves just that VM to the destination through its host server with
 * MoveVirtualMachine. Options that do not fit the chosen branch are rejected before any proxy
 * operation runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Failover
    /// </summary>
    [CommandAttribute("evacuate machine",
        Help = "COMMANDEvacuateMachine", Description = "TargetEvacuateMachine")]
    [CommandAttribute("evacuatemachine", Alias = "evacuate machine")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 9, PollingInterval = 3000,
        Options = new string[] { "-all", "-migration", "-move", "-failover", "-q", "-s", "-onlysystemdisk", "-ignorerule", "-reboot" })]
    class EvacuateMachine : CommandBase
    {
        // Path of the source machine from the first positional parameter; destinationPath is set
        // only when a second one is given.
        private string groupPath = null;
        private string destinationPath = null;
        // These constants serve both as switch labels and as arguments to GetMoveMethodParameter,
        // so the collected keys and the lookup keys always match.
        private const string keyMigrationFlag = "-migration";
        private const string keyMoveFlag = "-move";
        private const string keyFailoverFlag = "-failover";
        private bool allFlg = false;
        private bool destinationFlg = false;
        private bool quickMigrationFlg = false;
        private bool storageMigrationFlg = false;
        private bool onlySystemDiskFlg = false;
        private bool ignoreRuleFlg = false;
        private bool dependentRebootFlg = false;
        // Collects whichever of -migration, -move and -failover were given, in table order. More
        // than one can be present; the VM server branch resolves them into three booleans.
        private List<string> moveOptions;

        // Reads CommandParams and OptionParamTable rather than args. All fields are reset first,
        // and moveOptions gets a new list on each call.
        protected override bool ParseParams(string[] args)
        {
            this.groupPath = null;
            this.destinationPath = null;
            this.allFlg = false;
            this.destinationFlg = false;
            this.quickMigrationFlg = false;
            this.storageMigrationFlg = false;
            this.onlySystemDiskFlg = false;
            this.ignoreRuleFlg = false;
            this.dependentRebootFlg = false;
            this.moveOptions = new List<string>();

            // More than two positional parameters is an error; with exactly one, there is no
            // destination and destinationFlg stays false.
            if (CommandParams.Length > 2)
            {
                this.ParameterCheckErrorString = String.Format(
                    CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            this.groupPath = CommandParams[0];
            if (CommandParams.Length == 2)
            {
                this.destinationPath = CommandParams[1];
                this.destinationFlg = true;
            }

            foreach (string key in this.OptionParamTable.Keys)
            {
                // Every option must be a bare switch; any option whose entry holds values is
                // rejected and named in the error.
                if (this.OptionParamTable[key].Length > 0)
                {
                    this.ParameterCheckErrorString = String.Format(
                        CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", key);
                    return false;
                }

                switch (key)
                {
                    case "-all":
                        this.allFlg = true;
                        break;

                    // The three move-method options share one case and are only collected here,
                    // not checked for conflicts.
                    case keyMigrationFlag:
                    case keyMoveFlag:
                    case keyFailoverFlag:
                        moveOptions.Add(key);
                        break;

                    case "-q":
                        this.quickMigrationFlg = true;
                        break;

                    case "-s":
                        this.storageMigrationFlg = true;
                        break;

                    case "-onlysystemdisk":
                        this.onlySystemDiskFlg = true;
                        break;

                    case "-ignorerule":
                        this.ignoreRuleFlg = true;
                        break;

                    case "-reboot":
                        this.dependentRebootFlg = true;
                        break;

                    default:
                        this.ParameterCheckErrorString = String.Format(
                            CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", key);
                        return false;
                }
            }

            return true;
        }

        protected override string Invoke()
        {
            global::UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            Guid sourceMachineId = Guid.Empty;
            Guid destinationMachineId = Guid.Empty;
            int matchedCount = 0;

            // matchedCount above 1 means the path matches several machines, so the name is
            // ambiguous. The same variable is reused for the destination lookup.
            sourceMachineId = Utility.GetMachineId(ViewType.VirtualView, this.groupPath, out matchedCount);
            if (matchedCount > 1)
            {
                throw (new ArgumentException(Utility.EditErrorMessage(Resource.SameMachineNameExist, this.groupPath)));
            }
            if (this.destinationFlg)
            {
                destinationMachineId = Utility.GetMachineId(ViewType.VirtualView, this.destinationPath, out matchedCount);
                if (matchedCount > 1)
                {
                    throw (new ArgumentException(Utility.EditErrorMessage(Resource.SameMachineNameExist, this.destinationPath)));
                }
            }

            // Guid.Empty means "not found". This runs after both ambiguity checks, so an ambiguous
            // destination is reported before a missing source.
            if (sourceMachineId == Guid.Empty)
            {
                throw (new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound, "Source", " Machine")));
            }
            if (this.destinationFlg && destinationMachineId == Guid.Empty)
            {
                throw (new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound, "Destination", " Machine")));
            }

            // A found id can still come back from QueryMachine as null, which is reported as "not
            // found".
            Machine sourceMachine = proxy.QueryMachine(sourceMachineId);
            if (sourceMachine == null)
            {
                throw (new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound, "Source", " Machine")));
            }

            // Type is treated as bit flags. The VMServer test comes first, so a machine that has
            // both bits set takes the server branch.
            if ((sourceMachine.Type & MachineType.VMServer) != 0)
            {
                // -onlysystemdisk and -ignorerule apply only to moving a single VM, so they are
                // rejected for a VM server source.
                if (this.onlySystemDiskFlg)
                {
                    throw (new ArgumentException(String.Format(
                        CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-onlysystemdisk")));
                }

                if (this.ignoreRuleFlg)
                {
                    throw (new ArgumentException(String.Format(
                        CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-ignorerule")));
                }

                bool migrationFlg = false;
                bool moveFlg = false;
                bool failoverFlg = false;
                VmOperationUtility.GetMoveMethodParameter(this.moveOptions, keyMigrationFlag, keyMoveFlag, keyFailoverFlag,
                    out migrationFlg, out moveFlg, out failoverFlg);
                // Without a destination, Guid.Empty is passed as the target. The storage argument
                // is the inverse of -s, so giving -s passes false in that position.
                if (destinationMachineId == Guid.Empty)
                {
                    return proxy.FailoverVMServer(sourceMachineId, destinationMachineId, migrationFlg, moveFlg, failoverFlg,
                        this.allFlg, this.quickMigrationFlg, !this.storageMigrationFlg, dependentRebootFlg);
                }

                // With a destination, its existence is confirmed before the same FailoverVMServer
                // call is made.
                Machine destinationMachine = proxy.QueryMachine(destinationMachineId);
                if (destinationMachine == null)
                {
                    throw (new ArgumentException(String.Format(
                        CultureInfo.CurrentCulture, Resource.NotFound, "Destination", " Machine")));
                }

                return proxy.FailoverVMServer(sourceMachineId, destinationMachineId, migrationFlg, moveFlg, failoverFlg,
                    this.allFlg, this.quickMigrationFlg, !this.storageMigrationFlg, dependentRebootFlg);
            }
            else if ((sourceMachine.Type & MachineType.VirtualMachine) != 0)
            {
                // -all, any move-method option (the first one is named in the error) and -reboot
                // belong to the server branch, so they are rejected here.
                if (this.allFlg)
                {
                    throw (new ArgumentException(String.Format(
                        CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-all")));
                }

                if (moveOptions.Count > 0)
                {
                    throw (new ArgumentException(String.Format(
                        CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", moveOptions[0])));
                }

                if (this.dependentRebootFlg)
                {
                    throw (new ArgumentException(String.Format(
                        CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", "-reboot")));
                }

                // Moving a single VM needs an explicit destination, unlike the server branch.
                if (destinationMachineId == Guid.Empty)
                {
                    throw (new ArgumentException(String.Format(
                        CultureInfo.CurrentCulture, Resource.NotFound, "Destination", " Machine")));
                }

                Machine destinationMachine = proxy.QueryMachine(destinationMachineId);
                if (destinationMachine == null)
                {
                    throw (new ArgumentException(String.Format(
                        CultureInfo.CurrentCulture, Resource.NotFound, "Destination", " Machine")));
                }

                // The destination must have the VMServer or VirtualMachine bit set; a machine with
                // neither bit is rejected.
                if ((destinationMachine.Type & MachineType.VMServer) == 0 &&
                    (destinationMachine.Type & MachineType.VirtualMachine) == 0)
                {
                    throw (new ArgumentException(String.Format(
                        CultureInfo.CurrentCulture, Resource.TypeError, "DestinationType", "")));
                }

                // The VM's current host server is looked up because MoveVirtualMachine takes that
                // server's id first, with the source VM passed as a one-element array.
                MachineDetail vmserverMachine = proxy.GetVMServerMachineByVMMachineId(sourceMachineId);
                if (vmserverMachine == null)
                {
                    throw (new ArgumentException(String.Format(
                        CultureInfo.CurrentCulture, Resource.NotFound, "Source", " VMServer Machine")));
                }

                return proxy.MoveVirtualMachine(vmserverMachine.Machine.Identifier, destinationMachineId,
                    new Guid[] { sourceMachineId },
                    Guid.Empty, false, false, true, true, false, false, this.onlySystemDiskFlg, this.ignoreRuleFlg);
            }
            else
            {
                // A source with neither the VMServer nor the VirtualMachine bit cannot be
                // evacuated.
                throw (new ArgumentException(String.Format(
                    CultureInfo.CurrentCulture, Resource.TypeError, "SourceType", "")));
            }
        }
    }
}
