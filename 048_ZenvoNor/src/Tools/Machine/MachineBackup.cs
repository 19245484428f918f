/*
 * Starts a backup of named hosts inside one resource group. ParseParams checks the single path
 * argument and the options, and stores the concurrency and interval numbers in fields. Invoke
 * takes the path entry as a tree node and checks that it is an existing General group. It maps
 * each -host name to a machine ID from the group's host details, then calls BackupMachine, or
 * BackupMachineWithDescription when -description is given. Unmatched host names are all reported
 * together before any backup call, and a description is allowed only when a single machine is
 * targeted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.Machine
{
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    /// <summary>
    /// machine backup command
    /// * @COMMAND_LINE@ machine backup resourcegroup-path
    /// *   [-host hostname [hostname]]
    /// *   [-concurrent n]
    /// *   [-interval n]
    /// *   [-description text]
    /// *
    /// * m resourcegroup-path  : resourcegroup path
    /// * o -host              : backup host name
    /// * o -concurrent        : Simultaneous backup servers
    /// * o -interval          : Backup interval
    /// * o -description       : Backup description
    /// * 
    /// * Ex1: @COMMAND_LINE@ machine backup "/System/server/BACKUP_T1" -host host1 -concurrent 3 -description "backup message"
    /// </summary>
    [CommandAttribute("machine backup", Help = "COMMANDMachineBackup", Description = "TargetMachineBackup")]
    [CommandParameter(Location = 0, Length = 1, ParamType = "Path", SubInformation = new string[] { "operation" })]
    [CommandConstants(MinParamNumber = 3, Options = new string[] { "-host", "-concurrent", "-interval", "-description" })]
    class MachineBackup : CommandBase
    {
        // Defaults to 1 when -concurrent is absent; the accepted range is 1 to 100.
        private int multiplicity = 1;
        // Stays 0 when -interval is absent; the accepted range is 0 to 99999.
        private int runningInterval;

        #region checkParam
        /// <summary>
        /// Check the parameter.
        /// It is subclassed, and Override and is used.
        /// </summary>
        /// <param name="args">Parameter</param>
        /// <returns>result</returns>
        protected override bool ParseParams(string[] args)
        {
            //parameter check
            if (this.CommandParams.Length <= 0)
            {
                // Exactly one path is required: none fails here, and two or more fail just below.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "Path");
                return false;
            }

            if (1 < this.CommandParams.Length)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "Path");
                return false;
            }

            if (!this.OptionParamTable.ContainsKey("-host"))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-host");
                return false;
            }

            // -host given with no names fails; several names are allowed.
            if (this.OptionParamTable["-host"].Length <= 0)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-host", "HostName");
                return false;
            }

            //-concurrent
            if (this.OptionParamTable.ContainsKey("-concurrent"))
            {
                if (this.OptionParamTable["-concurrent"].Length <= 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-concurrent", "Value");
                    return false;
                }

                if (1 < this.OptionParamTable["-concurrent"].Length)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-concurrent");
                    return false;
                }

                // TryParse writes into the field even when it fails, but parsing then stops with
                // an error. For example, "-concurrent 3" stores 3, while "0" or "101" parse but
                // fail the range check.
                if (!int.TryParse(this.OptionParamTable["-concurrent"][0], out multiplicity))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-concurrent", this.OptionParamTable["-concurrent"][0]);
                    return false;
                }

                if (multiplicity < 1 || multiplicity > 100)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-concurrent", this.OptionParamTable["-concurrent"][0]);
                    return false;
                }
            }
            //-interval
            if (this.OptionParamTable.ContainsKey("-interval"))
            {
                if (this.OptionParamTable["-interval"].Length <= 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-interval", "Value");
                    return false;
                }

                if (1 < this.OptionParamTable["-interval"].Length)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-interval");
                    return false;
                }

                if (!int.TryParse(this.OptionParamTable["-interval"][0], out runningInterval))
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-interval", this.OptionParamTable["-interval"][0]);
                    return false;
                }

                // For example, "-interval -1" fails, and 0 or 99999 pass.
                if (runningInterval < 0 || runningInterval > 99999)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-interval", this.OptionParamTable["-interval"][0]);
                    return false;
                }
            }
            //-description
            if (this.OptionParamTable.ContainsKey("-description"))
            {
                if (this.OptionParamTable["-description"].Length <= 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-description", "Value");
                    return false;
                }

                if (1 < this.OptionParamTable["-description"].Length)
                {
                    // Only one description value is allowed.
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TooManyOptions, "-description");
                    return false;
                }

                // The limit is 255 characters: 255 passes and 256 fails.
                if (this.OptionParamTable["-description"][0].Length > 255)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TooManyCharacters, "-description");
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Command execution
        /// </summary>
        /// <returns>result</returns>
        protected override string Invoke()
        {
            //get the target tree node
            TreeNodeItem n = (TreeNodeItem)CommandConversionParams[0];
            // A null node, or one with an empty Guid, is reported as NotFound with the original
            // path text.
            if (n == null || n.Guid == Guid.Empty)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Path", CommandParams[0]));
            }

            // Only General groups are accepted; any other group type reports InvalidValueError for
            // the path.
            if (n.GroupType != ServerGroupType.General)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Path", CommandParams[0]));
            }

            //target machine search
            Dictionary<String, Guid> machineList = new Dictionary<string, Guid>();
            // Host details for the group are fetched once and searched for every -host name.
            Dictionary<ServerDefinition, MachineDetail> serverDetailDic = Context.Instance.Proxy.EnumerateHostDetailByGroupId(n.Guid);
            List<String> notFoundList = new List<String>();
            foreach (String hostName in OptionParamTable["-host"])
            {
                //Search for target machine ID
                foreach (KeyValuePair<ServerDefinition, MachineDetail> serverDetail in serverDetailDic)
                {
                    // Matching ignores case and skips entries without UsedFlag or with an empty
                    // MachineId. For example, -host HOST1 matches host name host1 only if that
                    // entry is in use and has a machine ID. The first match ends the inner loop.
                    if (serverDetail.Key.HostName.ToLower() == hostName.ToLower()
                        && serverDetail.Key.UsedFlag
                        && serverDetail.Key.MachineId != Guid.Empty)
                    {
                        // The key is the lowercased name. Naming the same host twice, in any
                        // casing, makes Add throw ArgumentException for the duplicate key on the
                        // second match.
                        machineList.Add(hostName.ToLower(), serverDetail.Key.MachineId);
                        break;
                    }
                }
                // Checking the dictionary after the inner loop shows whether this name matched.
                // For example, with hosts a, b and c where only b has no match, notFoundList ends
                // as [b].
                if (!machineList.ContainsKey(hostName.ToLower()))
                {
                    // Names keep their original spelling for the message, where they are joined
                    // with ", ".
                    notFoundList.Add(hostName);
                }
            }

            //Not found machine exception
            if (0 < notFoundList.Count)
            {
                //An exception occurs if the host is not found.
                throw new ArgumentException(
                    String.Format(CultureInfo.CurrentCulture, Resource.NotFound4, String.Join(", ",notFoundList.ToArray())));
            }

            //Get a unique ID for each machine
            List<Guid> targetIdsList = new List<Guid>();
            // Only the machine IDs are sent on; the host names are dropped.
            foreach (KeyValuePair<string, Guid> machine in machineList)
            {
                targetIdsList.Add(machine.Value);
            }

            // Both settings are passed as named integers; RunningInterval is 0 unless -interval
            // was given.
            Dictionary<String, int> opt = new Dictionary<string, int>();
            opt["Multiplicity"] = this.multiplicity;
            opt["RunningInterval"] = runningInterval;

            // This check runs after host lookup, so a description with two or more matched
            // machines fails only once all names have resolved.
            if (OptionParamTable.ContainsKey("-description") && targetIdsList.Count > 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.TooManyMachinesOnBackupRestore, "-description"));
            }

            Dictionary<String, String> backupInfo = new Dictionary<string, string>();
            if (OptionParamTable.ContainsKey("-description"))
            {
                foreach (String description in OptionParamTable["-description"])
                {
                    // ParseParams allows one value, so this loop sets the key once; the key text
                    // is sent exactly as written.
                    backupInfo["BackupDecsription"] = description;
                }
            }
            // An empty backupInfo means no -description was given, which selects the plain
            // BackupMachine call.
            if (backupInfo.Count == 0)
            {
                //Backup execution
                return Context.Instance.Proxy.BackupMachine(targetIdsList.ToArray(), opt);
            }
            else
            {
                //Backup execution
                return Context.Instance.Proxy.BackupMachineWithDescription(targetIdsList.ToArray(), opt, backupInfo);
            }
        }
    }
}
