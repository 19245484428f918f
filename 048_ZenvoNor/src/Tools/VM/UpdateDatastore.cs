/*
 * Changes the capacity, warning threshold and tags of one datastore, found by its name, through
 * the connector proxy. ParseParams runs first and fills the fields and three flags from the
 * command line. Invoke then reads them, so only options that were given are written. Invoke limits
 * the search to the VM servers under -path, or to every VM server when -path is absent, scans
 * their datastore partitions for the name, and fetches, edits and saves the matching datastore's
 * detail record. Errors in ParseParams return false with ParameterCheckErrorString set, while
 * errors in Invoke are thrown as ArgumentException.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.VM
{
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
    [Command("update datastore", Help = "COMMANDUpdateDatastore", Description = "TargetUpdateDatastore")]
    [CommandConstants(MinParamNumber = 3, Options = new String[] { "-path", "-capacity", "-desiredmax", "-tag" })]
    internal class UpdateDatastore : CommandBase
    {
        /// <summary>
        /// Datastore名称
        /// </summary>
        private String datastoreName;

        /// <summary>
        /// データストアのパス
        /// </summary>
        private String path;
        /// <summary>
        /// 容量
        /// </summary>
        private Int32 capacity;
        /// <summary>
        /// 警告しきい値
        /// </summary>
        private Int32 desiredmax;
        /// <summary>
        /// タグ
        /// </summary>
        private String[] tags;
        /// <summary>
        /// 容量のフラグ
        /// </summary>
        private Boolean capaFlag = false;
        /// <summary>
        /// 警告しきい値のフラグ
        /// </summary>
        private Boolean desiredFlag = false;
        /// <summary>
        /// タグのフラグ
        /// </summary>
        private Boolean tagsFlag = false;

        /// <summary>
        /// パラメータをチェックする。
        /// </summary>
        /// <param name="args">被パース文字列</param>
        /// <returns>成功：真、失敗：偽</returns>
        protected override Boolean ParseParams(String[] args)
        {
            // Index of the single value of a one-value option; -path reads it through this name,
            // while the numeric options use the literal 0.
            const int PARAMETER_NAME_FORMAT = 0;

            Logger.StartMessage();

            // Exactly one positional argument, the datastore name, is accepted; zero, two or more
            // fail here before any option is examined.
            if (CommandParams.Length != 1)
            {
                ParameterCheckErrorString = Utility.EditErrorMessage(Resource.ParameterNumberError);
                return false;
            }
            else
            {
                datastoreName = CommandParams[0];
            }

            // Options are read in whatever order the table yields them; keys other than the four
            // handled below fall into default and are ignored.
            foreach (String key in OptionParamTable.Keys)
            {
                switch (key)
                {
                    case "-path":
                        // -path must carry exactly one value, so "-path" with no value or with two
                        // values is a format error.
                        if (OptionParamTable[key].Length != 1)
                        {
                            ParameterCheckErrorString = Utility.EditErrorMessage(Resource.FormatError, "Parameter", key);
                            return false;
                        }
                        this.path = OptionParamTable[key][PARAMETER_NAME_FORMAT];
                        break;

                    case "-capacity":
                    case "-desiredmax":
                        if (OptionParamTable[key].Length != 1)
                        {
                            ParameterCheckErrorString = Utility.EditErrorMessage(Resource.FormatError, "Parameter", key);
                            return false;
                        }
                        Int32 number;
                        // A value that is not an Int32, such as "10GB" or a number beyond the
                        // Int32 range, fails as invalid before any range check.
                        if (!Int32.TryParse(OptionParamTable[key][0], out number))
                        {
                            ParameterCheckErrorString = Utility.EditErrorMessage(Resource.InvalidValueError, "Parameter", key);
                            return false;
                        }

                        if (key == "-capacity")
                        {
                            // Capacity must lie in 0 to 100000 inclusive: 100000 is kept, while
                            // 100001 or -1 is rejected.
                            if (number < 0 || 100000 < number)
                            {
                                ParameterCheckErrorString = Utility.EditErrorMessage(Resource.IllegalValueError, "Parameter", key);
                                return false;
                            }
                            this.capacity = number;
                            capaFlag = true;
                        }

                        if (key == "-desiredmax")
                        {
                            // The warning threshold is bounded to 0 to 100 inclusive, so 100
                            // passes and 101 fails.
                            if (number < 0 || 100 < number)
                            {
                                ParameterCheckErrorString = Utility.EditErrorMessage(Resource.IllegalValueError, "Parameter", key);
                                return false;
                            }
                            this.desiredmax = number;
                            desiredFlag = true;
                        }

                        break;

                    case "-tag":
                        // Every value after -tag is kept as given, with no count or content check;
                        // Invoke later joins them with spaces.
                        this.tags = OptionParamTable[key];
                        tagsFlag = true;
                        break;

                    default:
                        break;
                }
            }

            // A call with only a name, and perhaps -path, would change nothing, so at least one of
            // the three changing options is required; the error uses the same message as a wrong
            // argument count.
            if (!capaFlag && !desiredFlag && !tagsFlag)
            { 
                ParameterCheckErrorString = Utility.EditErrorMessage(Resource.ParameterNumberError);
                return false;
            }

            Logger.CompleteMessage();

            return true;
        }

        /// <summary>
        /// コマンドを実行する。
        /// </summary>
        /// <returns>コマンド実行結果メッセージ</returns>
        protected override String Invoke()
        {
            Logger.StartMessage();

            // Collects the identifiers of the VM servers whose datastores are searched for the
            // name.
            List<Guid> validVmsIds = new List<Guid>();
            //入力パスのチェック
            if (path != null)
            {
                int level;
                // Resolves -path against the virtual view; the result must be a VM server or a
                // datacenter node.
                TreeNodeItem node = Utility.GetTargetTreeNodeItem(ViewType.VirtualView, path, out level);

                //ターゲット指定自体が不正
                if (node == null || (((node.MachineType & MachineType.VMServer) != MachineType.VMServer) && ((node.PhysicalGroupType & PhysicalGroupType.Datacenter) != PhysicalGroupType.Datacenter)))
                {
                    // Thrown when the path resolves to no node, or to a node that is neither a VM
                    // server nor a datacenter.
                    throw new ArgumentException(Utility.EditErrorMessage(Resource.NotFound, "-path", path));
                }

                // A VM server node is searched on its own, while a datacenter is expanded to those
                // machines of its group whose type includes VMServer.
                if ((node.MachineType & MachineType.VMServer) == MachineType.VMServer)
                {
                    validVmsIds.Add(node.Guid);
                }
                else if ((node.PhysicalGroupType & PhysicalGroupType.Datacenter) == PhysicalGroupType.Datacenter)
                {
                    IEnumerable<Machine> vmsList = Context.Instance.Proxy.EnumerateMachineByPhysicalGroupId(node.Guid);
                    foreach (Machine vm in vmsList)
                    {
                        if ((vm.Type & MachineType.VMServer) == MachineType.VMServer)
                        {
                            validVmsIds.Add(vm.Identifier);
                        }
                    }
                }

                // A datacenter with no VM servers leaves nothing to search and is reported the
                // same way as a bad path.
                if (validVmsIds.Count == 0)
                {
                    throw new ArgumentException(Utility.EditErrorMessage(Resource.NotFound, "-path", path));
                }
            }
            else
            {
                // Without -path, every machine the proxy lists is checked and each VM server is
                // kept.
                IEnumerable<MachineDetail> machineDetails = Context.Instance.Proxy.EnumerateMachineDetail();
                foreach (MachineDetail machineDetail in machineDetails)
                {
                    if ((machineDetail.Machine.Type & MachineType.VMServer) == MachineType.VMServer)
                    {
                        validVmsIds.Add(machineDetail.Machine.Identifier);
                    }
                }
            }


            // Holds the first datastore whose name matches and stays null if none does.
            DiskPartition valiDatastore = null;
            // ターゲット検索
            foreach (Guid currVmsId in validVmsIds)
            {
                IEnumerable<DiskPartition> datastores = Context.Instance.Proxy.EnumerateDiskPartitionByMachineId(currVmsId);

                foreach (DiskPartition datastore in datastores)
                {
                    // Only partitions flagged as datastores that also have a non-empty name are
                    // compared.
                    if ((datastore.Type & DiskType.DataStore) == DiskType.DataStore && !String.IsNullOrEmpty(datastore.Name))
                    {
                        Logger.DebugLogging("Datastore Name : " + datastore.Name);
                        // The match is exact and case-sensitive under the current culture, so
                        // "DS1" does not match "ds1".
                        if (datastore.Name.Equals(datastoreName, StringComparison.CurrentCulture))
                        {
                            // One datastore can appear under several servers, for example when two
                            // hosts share it. A repeat with the same identifier is accepted. A
                            // second datastore with this name but a different identifier makes the
                            // name ambiguous and throws below.
                            if (valiDatastore == null)
                            {
                                valiDatastore = datastore;
                            }
                            else if(!(datastore.Identifier.Equals(valiDatastore.Identifier)))
                            {
                                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "DatastoreName", datastoreName));
                            }
                        }
                    }
                }
            }

            // No VM server in scope has a datastore with this name.
            if (valiDatastore == null)
            {
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.NotFound, "DatastoreName", datastoreName));
            }

            // The detail record is fetched by the datastore identifier, with Guid.Empty as the
            // first argument.
            DatastoreDetail datastoreDetail = Context.Instance.Proxy.QueryDatastoreDetail(Guid.Empty, valiDatastore.Identifier);

            // A detail without a Datastore object gets an empty one, so capacity and threshold can
            // still be set on it.
            if (datastoreDetail.Datastore == null)
            {
                datastoreDetail.Datastore = new DiskPartition();
            }

            // Only fields whose option was parsed are overwritten; the others keep the values read
            // from the proxy.
            if (capaFlag)
            {
                datastoreDetail.Datastore.Capacity = capacity;
            }

            if (desiredFlag)
            {
                datastoreDetail.Datastore.DesiredMax = desiredmax;
            }

            if (tagsFlag)
            {
                // Tags replace the stored tag string as one space-separated value; for example,
                // "-tag web db" stores "web db".
                datastoreDetail.Tag = String.Join(" ", tags);
            }

            // The edited record is sent back in a single call; nothing is written to the proxy
            // before this point.
            Context.Instance.Proxy.UpdateDatastoreDetail(datastoreDetail);

            Logger.CompleteMessage();

            // Returns no result message; every error case has already thrown above.
            return null;
        }
    }
}
