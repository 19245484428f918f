/*
 * Implements the "migrate machine" command. It takes a source virtual machine path and a
 * destination path, resolves each to a machine identifier in the virtual view, checks that each
 * names exactly one existing machine, and then calls MoveVirtualMachine with the migrate flag set.
 * ParseParams must run first, because it resets every field and applies the -n, -q and -ignorerule
 * switches that Invoke later reads through MoveMachine2. Any failed lookup throws an
 * ArgumentException carrying a localized message instead of returning a result.
 */
using System;

using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System.Globalization;
using ZenvoNor.DataAccess;


namespace ZenvoNor.Tools.VM
{
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// The spaced name and the single-word "migratemachine" alias reach the same command, and only
    /// -n, -q and -ignorerule are accepted as options.
    /// </summary>
    [Command("migrate machine", Help = "COMMANDMigrateMachine", Description = "TargetMigrateMachine")]
    [Command("migratemachine", Alias = "migrate machine")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 5, PollingInterval = 3000,Options=new string[] {"-n","-q","-ignorerule"})]
    class MigrateMachine : CommandBase
    {
        private string destGroupPath;
        private string sourceGroupPath;
        // Reset to empty in ParseParams and set by no option here, so the datastore search in
        // MoveMachine2 is skipped and Guid.Empty is passed as the datastore.
        private string datastoreName;
        // isMigrate true with isMove false sets this command apart from MoveMachine, which passes
        // the opposite pair to the same MoveVirtualMachine call.
        private bool isMigrate;
        private bool isMove;
        private bool autoPowerOn;
        private bool isQuick;
        private bool ignoreRule;

        // Resets every field before reading options, so values from an earlier parse cannot carry
        // into this one. The defaults are migrate, power on afterwards, not quick, and rules
        // enforced.
        protected override bool ParseParams(string[] args) {
            // Forward slashes become backslashes, so "grp/vm1" is stored as "grp\vm1".
            sourceGroupPath = CommandParams[0].Replace("/", "\\");
            destGroupPath = CommandParams[1].Replace("/", "\\");
            datastoreName = "";
            isMigrate = true;
            isMove = false;
            autoPowerOn = true;
            isQuick = false;
            ignoreRule = false;
            // Exactly two positional parameters are accepted; a missing or extra one fails with
            // the parameter-count message.
            if (CommandParams.Length != 2) {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            string errMessage;
            // Stops at the first unknown or malformed option and reports its message; options
            // checked before it have already changed the fields.
            foreach (string op in OptionParamTable.Keys) {
                if (!OptionCheck(op, out errMessage)) {
                    ParameterCheckErrorString = errMessage;
                    return false;
                }
            }
            return true;
        }
        protected override string Invoke() {
            return MoveMachine2();
        }
        private string MoveMachine2() {
            int count = 0;
            var client = Context.Instance.Proxy;

            // GetMachineId also reports how many machines matched the path. Guid.Empty means none
            // matched and a count above one means the name is ambiguous, so both cases are
            // rejected before the machine is queried.
            Guid sourceId = Utility.GetMachineId(ViewType.VirtualView,sourceGroupPath ,out count);
            if (sourceId == Guid.Empty)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "SourceName", sourceGroupPath));
            }
            if (count > 1)
            {
                throw new ArgumentException(
                    Utility.EditErrorMessage(Resource.SameMachineNameExist, sourceGroupPath));
            }
            // A resolved identifier must still load as a machine; if the query fails, the name is
            // reported as an invalid value rather than as not found.
            Machine source = Context.Instance.Proxy.QueryMachine(sourceId);
            if (source == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture ,Resource.InvalidValueError, "SourceName", sourceGroupPath));
            }
            
            // The destination goes through the same three checks as the source, and count is
            // overwritten here.
            Guid destId = Utility.GetMachineId(ViewType.VirtualView,destGroupPath,out count);
            if (destId == Guid.Empty)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, 
                    "DestinationName", destGroupPath));
            }
            if (count > 1)
            {
                throw new ArgumentException(
                    Utility.EditErrorMessage(Resource.SameMachineNameExist, destGroupPath));
            }
            Machine dest = Context.Instance.Proxy.QueryMachine(destId);
            if (dest == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, 
                    "DestinationName", destGroupPath));
            }

            Guid datastoreID = Guid.Empty;
            if (!string.IsNullOrEmpty(datastoreName))
            {
                // Scans the destination's partitions for one flagged as a datastore whose name
                // matches case-insensitively. The first match wins, and an unmatched name throws.
                foreach (DiskPartition dp in client.EnumerateDiskPartitionByMachineId(destId))
                {
                    if ((dp.Type & DiskType.DataStore) == DiskType.DataStore && !string.IsNullOrEmpty(dp.Name))
                    {
                        Logger.DebugLogging("Datastore Name : " + dp.Name);
                        if (dp.Name.Equals(datastoreName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            datastoreID = dp.Identifier;
                            break;
                        }
                    }
                }
                if (datastoreID == Guid.Empty)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.NotFound,
                        "DatastoreName", datastoreName));
                }
            }

            // The move is issued against the VM server machine that hosts the source, so a source
            // with no host is rejected here.
            MachineDetail machine = client.GetVMServerMachineByVMMachineId(sourceId);
            if (machine == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound,
                    "Source VMServer Machine", sourceGroupPath));
            }

            Logger.DebugLogging(string.Format("Source      Machine Name:{0}, ID: {1}", source.Name, sourceId.ToString("B")));
            Logger.DebugLogging(string.Format("Source  VMS Machine Name:{0}, ID: {1}", machine.Machine.Name, machine.Machine.Identifier.ToString("B")));
            Logger.DebugLogging(string.Format("Destination Machine Name:{0}, ID: {1}", dest.Name, destId.ToString("B")));
            Logger.DebugLogging(string.Format("Datastore Name:{0}, ID: {1}", datastoreName, datastoreID.ToString("B")));
            Logger.DebugLogging(string.Format("isMigrate:{0}", isMigrate));
            Logger.DebugLogging(string.Format("isMove:{0}", isMove));
            Logger.DebugLogging(string.Format("AutoPowerOn:{0}", autoPowerOn));
            Logger.DebugLogging(string.Format("isQuick:{0}", isQuick));
            Logger.DebugLogging(string.Format("ignoreRule:{0}", ignoreRule));

            // Arguments are positional: the host identifier, the destination, a one-element array
            // holding the source, the datastore, and then the flags. isQuick and the two fixed
            // false values fill slots that MoveMachine fills with false, withShutdown and
            // isOnlySystemDisk.
            var result = client.MoveVirtualMachine(machine.Machine.Identifier, destId, new Guid[] { sourceId }
                , datastoreID, isMigrate, isMove, false, autoPowerOn, isQuick, false, false, ignoreRule);

            return result;
        }

        // Validates one option key and applies it to the fields. The switch matches on a lowered
        // copy, but the table is indexed with the key as given. Each accepted switch must carry no
        // value, so "-q x" fails with a format error, and any other key fails as an invalid
        // parameter.
        private bool OptionCheck(String op1, out string errMessage)
        {
            string lowerOp = op1.ToLower(CultureInfo.CurrentCulture);
            errMessage = string.Empty;
            switch (lowerOp)
            {
                case "-n":
                    if (OptionParamTable[op1].Length != 0)
                    {
                        errMessage = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", "-n");
                        return false;
                    }
                    autoPowerOn = false;
                    break;
                case "-q":
                    if (OptionParamTable[op1].Length != 0)
                    {
                        errMessage = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", "-q");
                        return false;
                    }
                    isQuick = true;
                    break;
                case "-ignorerule":
                    if (OptionParamTable[op1].Length != 0)
                    {
                        errMessage = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", "-ignorerule");
                        return false;
                    }
                    ignoreRule = true;
                    break;
                default:
                    errMessage = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", op1);
                    return false;
            }
            return true;
        }
    }
}
