/*
 * Implements the "move machine" command, also reachable as "movevm" and "movemachine". It resolves
 * a source virtual machine and a destination VM server from their paths, optionally finds a named
 * datastore on the destination, and calls MoveVirtualMachine with the move flag set. ParseParams
 * must run before Invoke, since it resets every field and applies the -datastore, -n, -s,
 * -onlysystemdisk and -ignorerule options that MoveMachine2 reads. Before the call, the managers
 * of source and destination are looked up, and extra rules apply when they differ. Every failed
 * check throws an ArgumentException with a localized message.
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
    /// Three names lead to this command; -datastore is the only option that takes a value.
    /// </summary>
    [Command("movevm", Alias = "move machine")]
    [Command("movemachine", Alias = "move machine")]
    [Command("move machine", Help = "COMMANDMoveMachine", Description = "TargetMoveMachine")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 8, PollingInterval = 3000,
        Options = new string[] { "-datastore", "-n", "-s", "-onlysystemdisk", "-ignorerule" })]
    class MoveMachine : CommandBase
    {
        private string destGroupPath;
        private string sourceGroupPath;
        private string datastoreName;
        private bool isMigrate;
        private bool isMove;
        private bool autoPowerOn;
        // True by default and cleared by -s. It is logged under the label isStorage and passed in
        // the MoveVirtualMachine slot that MigrateMachine fills with false.
        private bool withShutdown;
        // Set by -onlysystemdisk; MoveMachine2 throws if it is set when source and destination
        // have different managers.
        private bool isOnlySystemDisk;
        private bool ignoreRule;

        // Defaults are move rather than migrate, power on afterwards, shutdown enabled, all disks,
        // and rules enforced. They are set before any check, so a failed parse still leaves known
        // values.
        protected override bool ParseParams(string[] args)
        {
            // Forward slashes become backslashes, so "grp/vm1" is looked up as "grp\vm1".
            sourceGroupPath = CommandParams[0].Replace("/", "\\");
            destGroupPath = CommandParams[1].Replace("/", "\\");
            datastoreName = "";
            isMove = true;
            isMigrate = false;
            autoPowerOn = true;
            withShutdown = true;
            isOnlySystemDisk = false;
            ignoreRule = false;
            // Only the source and destination may be given positionally; any other count fails
            // with the parameter-count message.
            if (CommandParams.Length != 2)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }

            string errMessage;
            // The first invalid option ends parsing, and earlier options have already been
            // applied.
            foreach (string op in OptionParamTable.Keys)
            {
                if (!OptionCheck(op, out errMessage))
                {
                    ParameterCheckErrorString = errMessage;
                    return false;
                }
            }
            return true;
        }
        protected override string Invoke() {
            return MoveMachine2();
        }
        private string MoveMachine2()
        {
            int count = 0;
            var client = Context.Instance.Proxy;

            // Guid.Empty means no match, and a count above one means several machines share the
            // path. Both are refused so the move never targets an ambiguous machine.
            Guid sourceId = Utility.GetMachineId(ViewType.VirtualView,sourceGroupPath, out count);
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
            // The identifier must still load as a machine; a failed query is reported as an
            // invalid value, not as not found.
            Machine source = Context.Instance.Proxy.QueryMachine(sourceId);
            if (source == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "SourceName", sourceGroupPath));
            }

            // The destination passes the same checks, and count is reused and overwritten here.
            Guid destId = Utility.GetMachineId(ViewType.VirtualView,destGroupPath, out count);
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
            // Runs only when -datastore was given. Destination partitions are scanned for one
            // whose Type includes the DataStore flag and whose name matches case-insensitively
            // under the current culture; for example, "-datastore ds1" matches a partition named
            // "DS1". The first match supplies the identifier, and no match throws, so Guid.Empty
            // is passed only when no name was given.
            if (!string.IsNullOrEmpty(datastoreName))
            {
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

            // The move request names the VM server that currently hosts the source; a source
            // without one is rejected.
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
            Logger.DebugLogging(string.Format("isStorage:{0}", withShutdown));
            Logger.DebugLogging(string.Format("isOnlySystemDisk:{0}", isOnlySystemDisk));
            Logger.DebugLogging(string.Format("ignoreRule:{0}", ignoreRule));
            
            // The two managers come from different lookups: the source by its virtual machine
            // identifier, and the destination as a VM server machine. A null from either throws,
            // the source case with the same text as a missing host.
            var srcMgr = client.GetVirtualManagerByVMMachineId(sourceId);
            if (srcMgr == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound,
                    "Source VMServer Machine", sourceGroupPath));
            }
            Logger.DebugLogging(string.Format("Source  Manager:{0}, ID: {1}", srcMgr.HostName, srcMgr.Identifier.ToString("B")));

            var dstMgr = client.GetVirtualManagerByVMServerMachineId(destId);
            if (dstMgr == null)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound,
                    "DestinationName", destGroupPath));
            }
            Logger.DebugLogging(string.Format("Destination  Manager:{0}, ID: {1}", dstMgr.HostName, dstMgr.Identifier.ToString("B")));

            // Matching manager identifiers skip all three rules below. For a move across managers,
            // the destination manager must pass the type check, both managers must be of the same
            // type, and -onlysystemdisk is refused.
            if(srcMgr.Identifier != dstMgr.Identifier)
            {
                // This condition throws whenever the destination manager's type is not
                // VirtualCenter.
                if( dstMgr.Type != ManagerType.VirtualCenter || dstMgr.Type == ManagerType.HyperVCluster)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError,
                        "DestinationName", destGroupPath));
                }

                if (srcMgr.Type != dstMgr.Type)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError,
                        "DestinationName", destGroupPath));
                }

                // -onlysystemdisk is refused here even when both managers passed the type checks
                // above.
                if (isOnlySystemDisk)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError,
                        "Parameter", "-onlysystemdisk"));
                }
            }

            // Same positional call as in MigrateMachine, but with isMigrate false and isMove true,
            // a fixed false where MigrateMachine passes isQuick, and withShutdown and
            // isOnlySystemDisk in the next two slots. The result string is handed back unchanged
            // through Invoke.
            var result = client.MoveVirtualMachine(machine.Machine.Identifier, destId, new Guid[] { sourceId }
                , datastoreID, isMigrate, isMove, false, autoPowerOn, false, withShutdown, isOnlySystemDisk, ignoreRule);

            return result;
        }

        // Matches the lowered option name but indexes the table with the key as given. Switches
        // must carry no value, while -datastore needs exactly one: zero values is a format error,
        // and two or more produce the double-quotation message.
        private bool OptionCheck(String op1, out string errMessage)
        {
            string lowerOp = op1.ToLower(CultureInfo.CurrentCulture);
            errMessage = string.Empty;
            switch (lowerOp)
            {
                case "-datastore":
                    if (OptionParamTable[op1].Length == 0)
                    {
                        errMessage = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", "-datastore");
                        return false;
                    }
                    if (OptionParamTable[op1].Length > 1)
                    {
                        errMessage = string.Format(CultureInfo.CurrentCulture, Resource.NeedDoubleQuotation, "DatastoreName");
                        return false;
                    }
                    datastoreName = OptionParamTable[op1][0];
                    break;
                case "-n":
                    if (OptionParamTable[op1].Length != 0)
                    {
                        errMessage = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", "-n");
                        return false;
                    }
                    autoPowerOn = false;
                    break;
                case "-s":
                    if (OptionParamTable[op1].Length != 0)
                    {
                        errMessage = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", "-s");
                        return false;
                    }
                    withShutdown = false;
                    break;
                case "-onlysystemdisk":
                    if (OptionParamTable[op1].Length != 0)
                    {
                        errMessage = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", "-onlysystemdisk");
                        return false;
                    }
                    isOnlySystemDisk = true;
                    break;
                case "-ignorerule":
                    if (OptionParamTable[op1].Length != 0)
                    {
                        errMessage = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Parameter", "-ignorerule");
                        return false;
                    }
                    ignoreRule = true;
                    break;
                // Any key other than the five options fails as an invalid parameter, naming the
                // key as typed.
                default:
                    errMessage = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", op1);
                    return false;
            }
            return true;
        }
    }
}
