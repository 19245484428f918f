/*
 * Builds a job that imports virtual machines from an image file into a server group, one VM per
 * server definition. The constructor stores the group, server definitions and file type in
 * ParameterList and picks a strategy once: ImportVirtualMachineLocal when fileUploadTicket is
 * null, empty or whitespace, otherwise ImportVirtualMachineRemote. ValidateParameter runs the base
 * checks and then the strategy's checks. GetActionOrder reads the entities from the configuration
 * store in one transaction and passes them to the strategy, which returns the ordered action list.
 * GetResult returns the job id, but first rethrows any exception raised by the first action frame
 * of a synchronous run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Core;
using ZenvoNor.Model;
using MD = ZenvoNor.ConfigurationManagement.Dao;
using System.Globalization;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// イメージファイルから仮想マシン登録API
    /// </summary>
    class ImportVirtualMachineToGroup : JobOperation<string>
    {
        /// <summary>Guidのシリアライズ用のキー。</summary>
        const string serverGroupIdKey = "serverGroupId";
        /// <summary>
        /// These keys link the constructor, which writes ParameterList, to the typed getters below,
        /// which cast the stored values back, so a stored value must have the type its getter casts
        /// to.
        /// </summary>
        const string serverDefinitionIdsKey = "serverDefinitionIds";
        const string typeKey = "type";

        /// <summary>
        /// Set once in the constructor; validation, order building and logging all go through this
        /// strategy object.
        /// </summary>
        ImportVirtualMachineMethod method;

        /// <summary>
        /// Each getter unboxes the value that the constructor stored under its key.
        /// </summary>
        System.Guid serverGroupId { get { return (Guid)ParameterList[serverGroupIdKey]; } }
        System.Guid[] serverDefinitionIds { get { return (Guid[])ParameterList[serverDefinitionIdsKey]; } }
        FileExtensionType type { get { return (FileExtensionType)ParameterList[typeKey]; } }

        protected override UserAccountType Authority
        {
            get
            {
                return (UserAccountType.Operators);
            }
        }

        protected override bool CheckRolePermission
        {
            get
            {
                return true;
            }
        }

        protected override string PrivilegeKeyword
        {
            get
            {
                return "createvirtualmachine";
            }
        }

        /// <summary>
        /// Permission is checked against exactly one resource, the server group, whose id is read
        /// straight from ParameterList.
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                return new List<System.Guid>() { (System.Guid)ParameterList[serverGroupIdKey] };
            }
        }

        protected override ElementType TargetResourceType
        {
            get
            {
                return (ElementType.ServerGroup);
            }
        }

        /// <summary>
        /// イメージファイルから仮想マシン登録API コンストラクタ
        /// </summary>
        public ImportVirtualMachineToGroup(Machine vm, Guid serverGroupId, Guid vmServerMachineId, Guid datastoreId, Guid[] serverDefinitionIds, Guid resourcePoolId, DirectoryContents dirContents, FileContents[] fileContents,
            FileExtensionType type, string fileUploadTicket)
        {
            this.ParameterList[serverGroupIdKey] = serverGroupId;
            this.ParameterList[serverDefinitionIdsKey] = serverDefinitionIds;
            this.ParameterList[typeKey] = type;

            // For example, a ticket of "   " selects the local path and ignores fileContents,
            // while any non-blank ticket selects the remote path and ignores dirContents.
            if (string.IsNullOrWhiteSpace(fileUploadTicket))
            {
                method = new ImportVirtualMachineLocal(vm, vmServerMachineId, datastoreId, resourcePoolId, type, dirContents);
            }
            else
            {
                method = new ImportVirtualMachineRemote(vm, vmServerMachineId, datastoreId, resourcePoolId, type, fileContents, fileUploadTicket);
            }
        }

        /// <summary>
        /// パラメータチェックを行う
        /// </summary>
        protected sealed override void ValidateParameter()
        {
            // An exception of any type from the strategy's checks is rethrown as
            // ArgumentException, with its message inserted into the localized argument-error text.
            base.ValidateParameter();
            try
            {
                this.method.ValidateParameter();
            }
            catch (Exception e)
            {
                throw new ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), e.Message));
            }
        }
        /// <summary>
        /// AcntionOrderの実行順序を設定する
        /// </summary>
        protected override ActionOrder[] GetActionOrder()
        {
            Logger.DebugLogging(DLevel.INFORM, "Group Identifier            : " + serverGroupId);
            using (var tran = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var defDao = tran.GetDao<MD.ServerDefinition>();
                var groupDao = tran.GetDao<MD.ServerGroup>();
                var machineDao = tran.GetDao<MD.Machine>();
                var diskDao = tran.GetDao<MD.DiskPartition>();
                var poolDao = tran.GetDao<MD.ResourcePoolCompound>();

                // Each id is read separately, so the order of servers matches serverDefinitionIds;
                // the strategies use that order to index hosts and number the orders.
                var servers = serverDefinitionIds.Select(i => defDao.Read(i)).ToArray();

                var serverGroup = groupDao.Read(serverGroupId);

                // Guid.Empty means not specified: the strategy then gets null, and the log below
                // writes an empty name.
                var vmServerMachine = method.VmServerMachineId != System.Guid.Empty ? machineDao.Read(method.VmServerMachineId) : null;

                var datastore = method.DatastoreId != System.Guid.Empty ? diskDao.Read(method.DatastoreId) : null;

                var resourcePool = method.ResourcePoolId != System.Guid.Empty ? poolDao.Read(method.ResourcePoolId) : null;

                // The strategy fills HostNameList during this call, so the log text must be built
                // after it.
                ActionOrder[] actions = method.GetActionOrder(servers, serverGroup, vmServerMachine, datastore, resourcePool);

                logParameter = string.Format(Culture, "Machine is {0}, Host is {1}, Group is {2}, VMS Machine is {3}, Disk is {4}, Pool is {5}",
                    method.SpecifiedVmName, string.Join(",", method.HostNameList), serverGroup.Name, vmServerMachine != null ? vmServerMachine.Name : string.Empty,
                    datastore != null ? datastore.Name : string.Empty, resourcePool != null ? resourcePool.Name : string.Empty);

                return (actions);
            }
        }

        /// <summary>
        /// 仮想マシン登録API用のジョブ結果編集
        /// </summary>
        protected override String GetResult(ZenvoNor.Core.Job job)
        {
            // Only synchronous runs with at least one action frame are checked, and only the first
            // frame's exception is rethrown.
            if (this.IsSync && job.GetActionFrame().Length > 0)
            {
                var e = job.GetActionFrame()[0].HappenedException;
                if (e != null)
                {
                    throw e;
                }
            }
            Logger.DebugLogging(DLevel.INFORM, "JobId : " + job.JobId);
            return job.JobId;
        }

        /// <summary>
        /// 仮想マシンのインポートを行うクラス
        /// </summary>
        internal abstract class ImportVirtualMachineMethod
        {
            /// <summary>
            /// 仮想マシンインポートのジョブを取得
            /// </summary>
            public abstract ActionOrder[] GetActionOrder(ServerDefinition[] hosts, ServerGroup serverGroup, Machine vmServerMachine, DiskPartition datastore, ResourcePoolCompound resourcePool);

            public Machine Vm { get; set; }
            public Guid VmServerMachineId { get; set; }
            public Guid DatastoreId { get; set; }
            public Guid ResourcePoolId { get; set; }
            public FileExtensionType Type { get; set; }
            public string SpecifiedVmName { get; set; }
            public List<String> HostNameList { get; set; }

            /// <summary>
            /// Holds the target settings shared by both strategies; subclasses add their own file
            /// source and build the action list.
            /// </summary>
            public ImportVirtualMachineMethod(Machine vm, Guid vmServerMachineId, Guid datastoreId, Guid resourcePoolId, FileExtensionType type)
            {
                this.Vm = vm;
                this.VmServerMachineId = vmServerMachineId;
                this.DatastoreId = datastoreId;
                this.ResourcePoolId = resourcePoolId;
                this.Type = type;
                // SpecifiedVmName is null when there is no vm or its name is empty, so later
                // naming treats both cases as no name given.
                this.SpecifiedVmName = this.Vm != null && !string.IsNullOrEmpty(this.Vm.Name) ? this.Vm.Name : null;
                // Starts empty and gets one name for each host while GetActionOrder runs.
                this.HostNameList = new List<string>();
            }

            /// <summary>
            /// プロパティーチェックを行う
            /// </summary>
            public virtual void ValidateParameter()
            {
                // Only a supplied name is checked; a name that fails the VMName check is reported
                // with the data-too-long message.
                if (!string.IsNullOrEmpty(SpecifiedVmName) && !Utility.StringChecke(Utility.StringCheckType.VMName, SpecifiedVmName))
                {
                    throw new System.ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, SpecifiedVmName));
                }
            }

            /// <summary>
            /// 引数で指定されたプロパティの空チェックを行い、空のときは例外を送出する。
            /// </summary>
            protected void CheckArgumentIsNull(object property, string propertyName)
            {
                // Only null counts as missing here, so an empty string passes.
                if (property != null)
                {
                    return;
                }

                throw (new ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, propertyName)));
            }
        }

        /// <summary>
        /// ローカルイメージファイルによる仮想マシンインポート
        /// </summary>
        internal class ImportVirtualMachineLocal : ImportVirtualMachineMethod
        {
            public DirectoryContents DirContents { get; set; }

            public ImportVirtualMachineLocal(Machine vm, Guid vmServerMachineId, Guid datastoreId, Guid resourcePoolId, FileExtensionType type, DirectoryContents dirContents)
                : base(vm, vmServerMachineId, datastoreId, resourcePoolId, type)
            {
                this.DirContents = dirContents;
            }

            /// <summary>
            /// プロパティーチェックを行う
            /// </summary>
            public override void ValidateParameter()
            {
                base.ValidateParameter();
                // Validates the local directory contents before any orders are built.
                DirectoryContentsUtility.CheckForImport(DirContents);
            }

            /// <summary>
            /// ローカルイメージファイルによる仮想マシンインポートのジョブを取得
            /// </summary>
            public override ActionOrder[] GetActionOrder(ServerDefinition[] hosts, ServerGroup serverGroup, Machine vmServerMachine, DiskPartition datastore, ResourcePoolCompound resourcePool)
            {
                // アップロードするイメージファイルを配置するディレクトリを作る。
                DirectoryContentsUtility.CreateDirectoryContents(DirContents, Type);

                var actions = new List<ActionOrder>();

                // i serves as both the order index and the position in hosts, so the first host
                // gets order 0.
                int i = 0;
                Machine vm = null;
                foreach (var host in hosts)
                {
                    vm = new Machine();
                    // A given name is used only for a single host; for example, with two hosts and
                    // the name "web", each VM takes its host's HostName so the names don't clash.
                    vm.Name = (string.IsNullOrEmpty(SpecifiedVmName) || hosts.Length > 1) ? host.HostName : SpecifiedVmName;
                    this.CheckArgumentIsNull(vm.Name, "vm.Name");
                    this.HostNameList.Add(vm.Name);
                    // The local path passes a null upload ticket and hands over DirContents
                    // instead.
                    var action = ActionOrder.ImportMachineToGroupOrder(Guid.Empty, i, null, serverGroup, vm, hosts[i], vmServerMachine, datastore, false, false, resourcePool, DirContents);
                    // The VM name is appended to the description so the order for each host can be
                    // told apart.
                    action.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", vm.Name);
                    actions.Add(action);
                    i++;
                }

                return actions.ToArray();
            }
        }

        /// <summary>
        /// リモートイメージファイルによる仮想マシンインポート
        /// </summary>
        internal class ImportVirtualMachineRemote : ImportVirtualMachineMethod
        {
            /// <summary>
            /// The files to upload and the upload ticket; the upload, import and cleanup orders all
            /// share the ticket.
            /// </summary>
            public FileContents[] FileContents { get; set; }
            public string FileUploadTicket { get; set; }

            public ImportVirtualMachineRemote(Machine vm, Guid vmServerMachineId, Guid datastoreId, Guid resourcePoolId, FileExtensionType type, FileContents[] fileContents, string fileUploadTicket)
                : base(vm, vmServerMachineId, datastoreId, resourcePoolId, type)
            {
                this.FileContents = fileContents;
                this.FileUploadTicket = fileUploadTicket;
            }

            /// <summary>
            /// プロパティーチェックを行う
            /// </summary>
            public override void ValidateParameter()
            {
                base.ValidateParameter();
                DirectoryContentsUtility.CheckForImport(FileContents);
            }

            /// <summary>
            /// リモートイメージファイルによる仮想マシンインポートのジョブを取得
            /// </summary>
            public override ActionOrder[] GetActionOrder(ServerDefinition[] hosts, ServerGroup serverGroup, Machine vmServerMachine, DiskPartition datastore, ResourcePoolCompound resourcePool)
            {
                ActionOrder action = null;
                var actions = new List<ActionOrder>();

                // ファイル転送

                action = ActionOrder.UploadFileOrder(Guid.Empty, 0, FileUploadTicket, Type, FileContents, null, hosts);
                // Order 0 uploads the files for all hosts at once, before any import order.
                actions.Add(action);

                // イメージから登録

                int i = 1;
                // i starts at 1 because index 0 is the upload, so host k (counted from 0) gets
                // order k+1 and hosts[i - 1].
                Machine vm = null;
                foreach (var host in hosts)
                {
                    vm = new Machine();
                    vm.Name = (string.IsNullOrEmpty(SpecifiedVmName) || hosts.Length > 1) ? host.HostName : SpecifiedVmName;
                    this.CheckArgumentIsNull(vm.Name, "vm.Name");
                    this.HostNameList.Add(vm.Name);

                    action = ActionOrder.ImportMachineToGroupOrder(Guid.Empty, i, FileUploadTicket, serverGroup, vm, hosts[i - 1], vmServerMachine, datastore, false, false, resourcePool, null);
                    action.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", vm.Name);
                    // Each import waits on the OnComplete condition with label "0", which ties it
                    // to the upload order.
                    action.Condition = PolicyActionCondition.OnComplete.ToString();
                    action.ConditionLabel = "0";  // RPAのジョブグループの中で対象になるオーダーのインデックスは、常に0からになる。
                    actions.Add(action);

                    i++;
                }

                // 搬入用ファイルの削除。

                action = ActionOrder.CleanupTransferFileOrder(Guid.Empty, i, FileUploadTicket);
                action.Condition = PolicyActionCondition.OnResult.ToString();
                // After the loop i equals hosts.Length + 1, so the cleanup is index i and its
                // label points at the last import; with two hosts the orders are upload 0, imports
                // 1 and 2, cleanup 3 labelled "2".
                action.ConditionLabel = (i - 1).ToString();  // RPAのジョブグループの中の最後のオーダーのインデックス
                actions.Add(action);

                return actions.ToArray();
            }
        }
    }
}
