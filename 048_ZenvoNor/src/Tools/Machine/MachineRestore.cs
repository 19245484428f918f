/*
 * Validates the arguments of a machine restore command and asks the server to restore chosen hosts
 * of one server group. ParseParams checks the single Path parameter and the -host, -concurrent,
 * -interval, -imagename and -force options, and stores the parsed values in fields. Invoke takes
 * the tree node converted from Path, requires it to be a General group, and maps each -host name
 * to a machine ID within that group. It then sends the IDs and the concurrency settings to
 * RestoreMachine, or to RestoreMachineWithImage when an image name was given. A confirmation
 * prompt appears only when -imagename is used without -force.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Machine
{
    /// <summary>
    /// 着脱情報の作成とリストア情報の作成を行います
    /// </summary>
    [CommandAttribute(
        "machine restore",
        Help = "COMMANDMachineRestore",
        Description = "TargetMachineRestore")]
    [CommandConstantsAttribute(
        MinParamNumber = 3,
        Options = new string[] { "-host", "-concurrent", "-interval", "-imagename", "-force" })]
    [CommandParameterAttribute(
        Location = 0,
        ParamType = "Path",
        Length = 1,
        SubInformation = new string[] { "operation" })]
    internal class MachineRestore : CommandBase
    {
        /// <summary>
        /// 多重度のデフォルト
        /// </summary>
        private int multiplicity = 1;

        /// <summary>
        /// 実行間隔
        /// </summary>
        private int runningInterval;

        /// <summary>
        /// 確認フラグ
        /// </summary>
        private bool confirm;

        // Accepts exactly one Path parameter and requires at least one -host value; every other
        // option is optional. Each failed check stores a formatted message in
        // ParameterCheckErrorString and returns false at once, so only the first problem found is
        // reported.
        protected override bool ParseParams(string[] args)
        {
            if (this.CommandParams.Length <= 0)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "Path");
                return false;
            }

            if (this.CommandParams.Length > 1)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "Path");
                return false;
            }

            // -host is required; its values are matched against the group's host names later, in
            // Invoke.
            if (!this.OptionParamTable.ContainsKey("-host"))
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "-host");
                return false;
            }

            if (this.OptionParamTable["-host"].Length <= 0)
            {
                this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-host", "HostName");
                return false;
            }

            if (this.OptionParamTable.ContainsKey("-concurrent"))
            {
                if (this.OptionParamTable["-concurrent"].Length <= 0)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-concurrent", "Value");
                    return false;
                }

                if (this.OptionParamTable["-concurrent"].Length > 1)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-concurrent");
                    return false;
                }

                // TryParse writes straight into the field and a non-integer is rejected here. An
                // accepted value must still lie in 1..100: -concurrent 0 or 101 fails, while 1
                // passes; 1 is also the value used when the option is absent.
                if (!int.TryParse(this.OptionParamTable["-concurrent"][0], out this.multiplicity))
                {
                    this.ParameterCheckErrorString =
                        string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-concurrent", this.OptionParamTable["-concurrent"][0]);
                    return false;
                }

                // 多重度の範囲のチェックをおこなう。
                if (this.multiplicity < 1 || this.multiplicity > 100)
                {
                    this.ParameterCheckErrorString =
                    string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-concurrent", this.OptionParamTable["-concurrent"][0]);
                    return false;
                }
            }

            if (this.OptionParamTable.ContainsKey("-interval"))
            {
                if (this.OptionParamTable["-interval"].Length <= 0)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-interval", "Value");
                    return false;
                }

                if (this.OptionParamTable["-interval"].Length > 1)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifiedTwoOrMore, "-interval");
                    return false;
                }

                // Same pattern for the interval, with an allowed range of 0..99999. When -interval
                // is absent the field keeps 0.
                if (!int.TryParse(this.OptionParamTable["-interval"][0], out this.runningInterval))
                {
                    this.ParameterCheckErrorString =
                        string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-interval", this.OptionParamTable["-interval"][0]);
                    return false;
                }

                // 実行間隔の値チェックします。
                if (this.runningInterval < 0 || this.runningInterval > 99999)
                {
                    this.ParameterCheckErrorString =
                        string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-interval", this.OptionParamTable["-interval"][0]);
                    return false;
                }
            }

            if (this.OptionParamTable.ContainsKey("-imagename"))
            {
                if (this.OptionParamTable["-imagename"].Length <= 0)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-imagename", "Value");
                    return false;
                }

                // -imagenameオプションは指定された場合には、引数が1つに限ります
                if (this.OptionParamTable["-imagename"].Length > 1)
                {
                    this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.TooManyOptions, "-imagename");
                    return false;
                }

                // The confirm flag is set only inside the -imagename branch. A restore without an
                // image name therefore never prompts, and -force only suppresses the prompt for an
                // image restore.
                if (this.OptionParamTable.ContainsKey("-force"))
                {
                    this.confirm = false;
                }
                else
                {
                    this.confirm = true;
                }
            }

            return true;
        }

        /// <summary>
        /// バックアップイメージリストア。
        /// </summary>
        /// <returns>
        /// 処理ID、あるいは、nullを返します。
        /// </returns>
        protected override string Invoke()
        {
            // The first converted parameter is the tree node for Path. A missing node, or one with
            // an empty Guid, is reported as not found using the text the user typed.
            TreeNodeItem parentItem = (TreeNodeItem)this.CommandConversionParams[0];
            if ((parentItem == null) || (parentItem.Guid == Guid.Empty))
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "Path", this.CommandParams[0]));
            }

            // Only General server groups are accepted as the restore scope; any other group type
            // is an invalid value.
            if (parentItem.GroupType != ServerGroupType.General)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Path", this.CommandParams[0]));
            }

            Dictionary<string, Guid> hostIdMapping = new Dictionary<string, Guid>();
            // All host details of the group are fetched once and then searched for every -host
            // value.
            Dictionary<ServerDefinition, MachineDetail> serverDetails = Context.Instance.Proxy.EnumerateHostDetailByGroupId(parentItem.Guid);
            List<string> noMatchingHost = new List<string>();
            foreach (string hostString in this.OptionParamTable["-host"])
            {
                foreach (KeyValuePair<ServerDefinition, MachineDetail> serverDetail in serverDetails)
                {
                    // Host names are compared case-insensitively through ToLower. An entry is
                    // taken only if its definition has UsedFlag set and a non-empty MachineId, and
                    // the first such entry ends the inner search.
                    if (serverDetail.Key.HostName.ToLower() == hostString.ToLower() &&
                        serverDetail.Key.UsedFlag && serverDetail.Key.MachineId != Guid.Empty)
                    {
                        hostIdMapping.Add(hostString.ToLower(), serverDetail.Key.MachineId);
                        break;
                    }
                }

                // A host with no usable match is collected instead of thrown at once, so one error
                // lists every unknown name, for example "web1, web3".
                if (!hostIdMapping.ContainsKey(hostString.ToLower()))
                {
                    noMatchingHost.Add(hostString);
                }
            }

            if (noMatchingHost.Count > 0)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound4, string.Join(", ", noMatchingHost.ToArray())));
            }

            // The IDs come from the mapping's values, one per matched host.
            List<Guid> machineIds = new List<Guid>();
            foreach (KeyValuePair<string, Guid> pair in hostIdMapping)
            {
                machineIds.Add(pair.Value);
            }

            // These two keys carry the -concurrent and -interval values to the server; their
            // defaults are 1 and 0.
            Dictionary<string, int> concurrentExecutionParameter = new Dictionary<string, int>();
            concurrentExecutionParameter["Multiplicity"] = this.multiplicity;
            concurrentExecutionParameter["RunningInterval"] = this.runningInterval;

            // -imagename使用時、対象端末リスト件数が2件以上の場合
            if (this.OptionParamTable.ContainsKey("-imagename") && machineIds.Count > 1)
            {
                // An image restore targets exactly one machine. With -imagename, two or more
                // matched hosts are rejected before any prompt is shown.
                throw new System.ArgumentException(string.Format(
                                               CultureInfo.CurrentCulture,
                                               Resource.TooManyMachinesOnBackupRestore,
                                               "-imagename"));
            }

            if (this.confirm)
            {
                Console.WriteLine(Resource.Confirmation);
                string answer = Console.ReadLine();
                // Only the answer y, in any case, continues. Anything else prints the cancel
                // message and returns null without requesting a restore.
                if (!answer.Equals("y", StringComparison.CurrentCultureIgnoreCase))
                {
                    Console.WriteLine(Resource.Break);
                    return null;
                }

                Console.WriteLine(Resource.Continue);
            }

            Dictionary<string, string> machineParams = new Dictionary<string, string>();
            if (this.OptionParamTable.ContainsKey("-imagename"))
            {
                // ParseParams allows exactly one -imagename value, so this loop stores that single
                // name under BackupImageName.
                foreach (string imageString in this.OptionParamTable["-imagename"])
                {
                    machineParams["BackupImageName"] = imageString;
                }
            }

            // An empty machineParams means no -imagename was given, so the plain restore call is
            // used. Whichever call runs, its returned string is passed back as the processing ID.
            if (machineParams.Count == 0)
            {
                return Context.Instance.Proxy.RestoreMachine(machineIds.ToArray(), concurrentExecutionParameter);
            }

            return Context.Instance.Proxy.RestoreMachineWithImage(machineIds.ToArray(), concurrentExecutionParameter, machineParams);
        }
    }
}
