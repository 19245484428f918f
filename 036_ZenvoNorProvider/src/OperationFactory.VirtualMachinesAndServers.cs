/*
 * Builds operation objects for virtual machines, VM servers, templates, datacenters and snapshots.
 * Most methods first check their required arguments with CheckArgumentIsNotNull. They then gather
 * a list of candidate managers, either from GetManagerList, from GetManagerListOfTemplate or
 * through the out parameters of a GetInformation overload. Finally they hand that list, a priority
 * setting and a lambda to CreateOperation; the lambda forwards the caller's arguments, plus the
 * manager it is given, to the matching method of a factory f. Shorter overloads fill in defaults
 * and delegate to the fuller one. ReplaceVMServer is the one method here that opens its own Cmdb
 * transaction for the lookups.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// OperationオブジェクトのInstanceを生成する。<br />
    /// トランザクション中にオペレーションを作成して返す<br />
    /// 必要に応じて、既に持っている項目を使い、優先順位を見て作成すべきプラグインをセレクティング<br />
    /// 仮想化プラグインDLLは想定しない作りに<br />
    /// </summary>
    public static partial class OperationFactory
    {
        #region 複数の仮想化製品でコンテストするもの
        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合はテンプレートの配置先データストアから<br />
        /// 見つからない場合はVMServerから同じIPアドレスを持つmanagerで探す。<br />
        /// </summary>
        public static ICloneEmptyVM CloneEmptyVM(Machine vm,
                                                 Scenario template,
                                                 MachineProfile machineProfile,
                                                 Manager vmServerManager,
                                                 DiskPartition datastore)
        {
            // Only vm, template and vmServerManager are checked, and this happens before any
            // lookup, so a null machineProfile or datastore reaches the factory unchanged.
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(template, "template");
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");

            // These locals are filled by GetInformation before the lambda below is created, and
            // the lambda captures them. The factory therefore receives the looked-up values, not
            // defaults.
            List<Manager> managers;
            Machine sourceVM;
            Machine vmServerMachine;
            // This five-argument overload takes the template and the target manager. Besides the
            // candidate managers and the VM server machine, it also yields sourceVM, which the
            // factory needs and the caller does not supply.
            GetInformation(template, vmServerManager, out managers, out sourceVM, out vmServerMachine);

            // PrioritiesVMDefault and the managers list decide which factory CreateOperation
            // calls; the lambda only maps the chosen manager and the captured values onto
            // ICloneEmptyVMFactory.CloneEmptyVM.
            return CreateOperation<ICloneEmptyVMFactory, ICloneEmptyVM>(managers,
                                                                      PrioritiesVMDefault,
                                                                      (f, manager) => f.CloneEmptyVM(manager,
                                                                                          vm,
                                                                                          template,
                                                                                          sourceVM,
                                                                                          machineProfile,
                                                                                          vmServerManager,
                                                                                          vmServerMachine,
                                                                                          datastore));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合はテンプレートの配置先データストアから<br />
        /// 見つからない場合はVMServerから同じIPアドレスを持つmanagerで探す。<br />
        /// </summary>
        public static ICreateReplicaVM CreateReplicaVM(Machine vm,
                                                       Machine masterVM,
                                                       Snapshot snapshot,
                                                       Manager vmServerManager,
                                                       DiskPartition datastore)
        {
            // snapshot and datastore are not checked, so either may be null when it reaches the
            // factory.
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(masterVM, "masterVM");
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");

            List<Manager> managers;
            Machine vmServerMachine;
            // Lookup is keyed on masterVM rather than on the new vm, because the replica is
            // derived from the master, which is what already exists in the configuration data.
            GetInformation(masterVM, vmServerManager, out managers, out vmServerMachine);

            // The lambda passes both the target vmServerManager and the vmServerMachine resolved
            // from it, so the factory gets the manager record and the machine record of the
            // destination server together.
            return CreateOperation<ICreateReplicaVMFactory, ICreateReplicaVM>(managers,
                                                                               PrioritiesVMDefault,
                                                                               (f, manager) => f.CreateReplicaVM(manager,
                                                                                                      vm,
                                                                                                      masterVM,
                                                                                                      snapshot,
                                                                                                      vmServerManager,
                                                                                                      vmServerMachine,
                                                                                                      datastore));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合はテンプレートの配置先データストアから<br />
        /// 見つからない場合はVMServerから同じIPアドレスを持つmanagerで探す。<br />
        /// </summary>
        public static ICopyVM CopyVM(Machine vm, Machine sourceVM, Manager vmServerManager, DiskPartition datastore)
        {
            // The four-argument form always requests a replica copy by passing true for isReplica;
            // callers wanting a full copy must use the five-argument overload with false.
            return CopyVM(vm, sourceVM, vmServerManager, datastore, true);
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合はテンプレートの配置先データストアから<br />
        /// 見つからない場合はVMServerから同じIPアドレスを持つmanagerで探す。<br />
        /// </summary>
        public static ICopyVM CopyVM(Machine vm, Machine sourceVM, Manager vmServerManager, DiskPartition datastore, bool isReplica)
        {
            // datastore is not checked and may be null; the two VMs and the target manager must be
            // present.
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(sourceVM, "sourceVM");
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");

            List<Manager> managers;
            Machine vmServerMachine;
            // The candidate managers and server machine are looked up from sourceVM, the machine
            // that already exists, together with the destination vmServerManager.
            GetInformation(sourceVM, vmServerManager, out managers, out vmServerMachine);

            return CreateOperation<ICopyVMFactory, ICopyVM>(managers,
                                                                 PrioritiesVMDefault,
                                                                 (f, manager) => f.CopyVM(manager,
                                                                               vm,
                                                                               sourceVM,
                                                                               vmServerManager,
                                                                               vmServerMachine,
                                                                               datastore,
                                                                               isReplica));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。
        /// </summary>
        public static IReconstructVM ReconstructVM(Machine vm,
                                                   Machine replicaVM,
                                                   CustomProfile customProfile,
                                                   MachineProfile machineProfile,
                                                   Scenario template)
        {
            // Only vm is checked; replicaVM, customProfile, machineProfile and template may all be
            // null when passed on to the factory.
            CheckArgumentIsNotNull(vm, "vm");

            // Candidates come straight from GetManagerList(vm) with no separate VM server lookup,
            // so the factory receives no vmServerManager or vmServerMachine for this operation.
            return CreateOperation<IReconstructVMFactory, IReconstructVM>(OperationFactory.GetManagerList(vm),
                                                                        PrioritiesVMDefault,
                                                                        (f, manager) => f.ReconstructVM(manager,
                                                                                             vm,
                                                                                             replicaVM,
                                                                                             customProfile,
                                                                                             machineProfile,
                                                                                             template));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。
        /// </summary>
        public static ISysprepVM SysprepVM(Machine vm, CustomProfile customProfile)
        {
            // Passing null for machineProfile is legal here, because the three-argument overload
            // does not check that parameter.
            return SysprepVM(vm, customProfile, null);
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。
        /// </summary>
        public static ISysprepVM SysprepVM(Machine vm, CustomProfile customProfile, MachineProfile machineProfile)
        {
            // vm and customProfile must be present; machineProfile is left unchecked so that the
            // two-argument overload can pass null.
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(customProfile, "customProfile");

            // The candidate managers are those of the VM itself, found through GetManagerList(vm).
            return CreateOperation<ISysprepVMFactory, ISysprepVM>(OperationFactory.GetManagerList(vm),
                                                                       PrioritiesVMDefault,
                                                                       (f, manager) => f.SysprepVM(manager,
                                                                                        vm,
                                                                                        customProfile,
                                                                                        machineProfile));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。
        /// </summary>
        public static IInitialStartupVM InitialStartupVM(Machine vm, CustomProfile customProfile)
        {
            // Both arguments are required, and there is no shorter overload that defaults
            // customProfile.
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(customProfile, "customProfile");

            // Candidates again come from the VM's own manager list; the factory receives only the
            // chosen manager, vm and customProfile.
            return CreateOperation<IInitialStartupVMFactory, IInitialStartupVM>(OperationFactory.GetManagerList(vm),
                                                                              PrioritiesVMDefault,
                                                                              (f, manager) => f.InitialStartupVM(manager,
                                                                                                      vm,
                                                                                                      customProfile));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。
        /// </summary>
        public static IDeleteVM DeleteVM(Machine vm, bool deleteVirtualDisk, bool force)
        {
            // The force flag selects between two factory interfaces. false goes to
            // IDeleteVMFactory and true to IForceDeleteVMFactory, yet both return IDeleteVM, so
            // callers handle the result the same way. This wrapper does no null check of its own;
            // the target overload does.
            if (!force)
            {
                // Example: DeleteVM(vm, true, false) lands here and becomes DeleteVM(vm, true),
                // removing the virtual disk through the normal delete factory.
                return DeleteVM(vm, deleteVirtualDisk);
            }
            else
            {
                // Example: DeleteVM(vm, false, true) becomes ForceDeleteVM(vm, false), keeping the
                // disk but using the forced delete factory.
                return ForceDeleteVM(vm, deleteVirtualDisk);
            }
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。
        /// </summary>
        public static IDeleteVM DeleteVM(Machine vm, bool deleteVirtualDisk)
        {
            // The null check lives here rather than in the three-argument dispatcher, so both
            // paths into this method are covered.
            CheckArgumentIsNotNull(vm, "vm");

            // Only the VM's own managers are candidates, and deleteVirtualDisk is forwarded as
            // given.
            return CreateOperation<IDeleteVMFactory, IDeleteVM>(OperationFactory.GetManagerList(vm),
                                                              PrioritiesVMDefault,
                                                              (f, manager) => f.DeleteVM(manager, vm, deleteVirtualDisk));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。
        /// </summary>
        public static IDeleteVM ForceDeleteVM(Machine vm, bool deleteVirtualDisk)
        {
            // The same null check is repeated here, because this method is also public and can be
            // called directly.
            CheckArgumentIsNotNull(vm, "vm");

            // The factory type differs from DeleteVM, while the result type IDeleteVM is shared,
            // so forced and normal deletes can be returned through the same variable.
            return CreateOperation<IForceDeleteVMFactory, IDeleteVM>(OperationFactory.GetManagerList(vm),
                                                                       PrioritiesVMDefault,
                                                                       (f, manager) => f.ForceDeleteVM(manager, vm, deleteVirtualDisk));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。
        /// </summary>
        public static IModifyVM ModifyVM(Machine vm, MachineProfile machineProfile)
        {
            // Both vm and machineProfile are required, because the profile carries the new
            // settings the factory applies.
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(machineProfile, "machineProfile");

            // Candidates come from the VM's own manager list, with no lookup of a VM server.
            return CreateOperation<IModifyVMFactory, IModifyVM>(OperationFactory.GetManagerList(vm),
                                                              PrioritiesVMDefault,
                                                              (f, manager) => f.ModifyVM(manager, vm, machineProfile));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。
        /// </summary>
        public static IMigrateVM MigrateVM(Machine vm, Manager vmServerManager)
        {
            // The two-argument form passes false for withSuspend.
            return MigrateVM(vm, vmServerManager, false);
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合はテンプレートの配置先データストアから<br />
        /// 見つからない場合はナレッジのみで作業(IP型VMサーバーなど）する。<br />
        /// vmServerManager.signatureがnullの場合VMServerMachineがnullになることがある。<br />
        /// </summary>
        public static IMigrateVM MigrateVM(Machine vm, Manager vmServerManager, bool withSuspend)
        {
            // vm and the destination vmServerManager must be non-null; a null vmServerMachine can
            // still come back from the lookup, as the summary above notes.
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");

            List<Manager> managers;
            Machine vmServerMachine;
            // This uses the four-argument lookup keyed on the migrating vm and the destination
            // manager, unlike MoveVM, which keys on the manager alone.
            GetInformation(vm, vmServerManager, out managers, out vmServerMachine);

            // withSuspend is captured and forwarded unchanged to IMigrateVMFactory.MigrateVM
            // together with the resolved server machine.
            return CreateOperation<IMigrateVMFactory, IMigrateVM>(managers,
                                                               PrioritiesVMDefault,
                                                               (f, manager) => f.MigrateVM(manager,
                                                                                vm,
                                                                                vmServerManager,
                                                                                vmServerMachine,
                                                                                withSuspend));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合はテンプレートの配置先データストアから<br />
        /// 見つからない場合はナレッジのみで作業(IP型VMサーバーなど）する。<br />
        /// vmServerManager.signatureがnullの場合VMServerMachineがnullになることがある。<br />
        /// </summary>
        public static IMoveVM MoveVM(Machine vm, Manager vmServerManager, DiskPartition datastore, bool withShutdown)
        {
            // The short form passes false for onlySystemDisk, so the move covers more than the
            // system disk.
            return OperationFactory.MoveVM(vm, vmServerManager, datastore, withShutdown, false);
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合はテンプレートの配置先データストアから<br />
        /// 見つからない場合はナレッジのみで作業(IP型VMサーバーなど）する。<br />
        /// vmServerManager.signatureがnullの場合VMServerMachineがnullになることがある。<br />
        /// </summary>
        public static IMoveVM MoveVM(Machine vm,
                                     Manager vmServerManager,
                                     DiskPartition datastore,
                                     bool withShutdown,
                                     bool onlySystemDisk)
        {
            // datastore is not checked and may be null when it reaches the factory.
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");

            List<Manager> managers;
            Machine vmServerMachine;
            // The lookup takes only vmServerManager. Unlike MigrateVM, the vm does not take part
            // in choosing the candidate managers or in resolving vmServerMachine.
            GetInformation(vmServerManager, out managers, out vmServerMachine);

            // withShutdown and onlySystemDisk are passed through as separate flags, so any
            // combination of the two reaches IMoveVMFactory.MoveVM.
            return CreateOperation<IMoveVMFactory, IMoveVM>(managers,
                                                          PrioritiesVMDefault,
                                                          (f, manager) => f.MoveVM(manager,
                                                                        vm,
                                                                        vmServerManager,
                                                                        vmServerMachine,
                                                                        datastore,
                                                                        withShutdown,
                                                                        onlySystemDisk));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合はテンプレートの配置先データストアから<br />
        /// 見つからない場合はVMServerから同じIPアドレスを持つmanagerで探す。<br />
        /// </summary>
        public static IFailoverVM FailoverVM(Machine vm, Manager vmServerManager)
        {
            // Both the VM and the target server manager are required before the lookup runs.
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");

            List<Manager> managers;
            Machine vmServerMachine;
            // This is the same VM-plus-manager lookup as MigrateVM, so the candidates and server
            // machine are resolved in the same way for both operations.
            GetInformation(vm, vmServerManager, out managers, out vmServerMachine);
            
            // The factory receives the target manager and the machine record of that server along
            // with the VM.
            return CreateOperation<IFailoverVMFactory, IFailoverVM>(managers,
                                                                  PrioritiesVMDefault,
                                                                  (f, manager) => f.FailoverVM(manager,
                                                                                    vm,
                                                                                    vmServerManager,
                                                                                    vmServerMachine));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// VMServer追加はManager登録前なので、IDでの取得が行えない。<br />
        /// 操作内容が不十分になる可能性が高いのでProjectで取得したManagerとPluginで実行中のコネクションを比較し<br />
        /// Pluginを選ぶことを推奨<br />
        /// </summary>
        public static IAddVMServer AddVMServer(Manager vmServerManager, Machine vmServerMachine, PhysicalGroup datacenter)
        {
            // All three arguments are required, because the new server's manager and machine are
            // both supplied by the caller rather than looked up.
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
            CheckArgumentIsNotNull(vmServerMachine, "vmServerMachine");
            CheckArgumentIsNotNull(datacenter, "datacenter");

            // Candidates come from the datacenter, not from vmServerManager. No GetInformation
            // call is made, and the caller's vmServerMachine is passed straight through.
            return CreateOperation<IAddVMServerFactory, IAddVMServer>(OperationFactory.GetManagerList(datacenter),
                                                                PrioritiesVMDefault,
                                                                (f, manager) => f.AddVMServer(manager,
                                                                                   vmServerManager,
                                                                                   vmServerMachine,
                                                                                   datacenter));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合は配下のVMからManagerを取得して検索を行う。<br />
        /// </summary>
        public static IRemoveVMServer RemoveVMServer(Manager vmServerManager)
        {
            // Only the server manager is needed; the server machine is resolved from it.
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");

            List<Manager> managers;
            Machine vmServerMachine;
            // This is the manager-only lookup, which yields both the candidate managers and the VM
            // server machine.
            GetInformation(vmServerManager, out managers, out vmServerMachine);

            // This is the only call in the file that passes PrioritiesVMStandaloneFirst instead of
            // PrioritiesVMDefault. Changing it here changes how CreateOperation orders the
            // candidates for server removal only.
            return CreateOperation<IRemoveVMServerFactory, IRemoveVMServer>(managers,
                                                                          PrioritiesVMStandaloneFirst,
                                                                          (f, manager) => f.RemoveVMServer(manager,
                                                                                                vmServerManager,
                                                                                                vmServerMachine));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合は配下のVMからManagerを取得して検索を行う。<br />
        /// やっかいなのはmanagerの取得のみで、他はTransaction中呼び出す前に取得しなくてもUpdateで使えるので検証すること。<br />
        /// </summary>
        public static IModifyVMServer ModifyVMServer(Manager vmServerManager, Machine vmServerMachine)
        {
            // Both records are required, because the machine is taken from the caller rather than
            // resolved from the manager.
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
            CheckArgumentIsNotNull(vmServerMachine, "vmServerMachine");

            // Candidates are those of vmServerMachine through GetManagerList, so a machine with no
            // managers yields whatever empty result GetManagerList returns for it.
            return CreateOperation<IModifyVMServerFactory, IModifyVMServer>(OperationFactory.GetManagerList(vmServerMachine),
                                                                       PrioritiesVMDefault,
                                                                       (f, manager) => f.ModifyVMServer(manager,
                                                                                             vmServerManager,
                                                                                             vmServerMachine));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合は配下のVMからManagerを取得して検索を行う。<br />
        /// </summary>
        public static IConnectVMServer ConnectVMServer(Manager vmServerManager)
        {
            // Only the server manager is required; the matching machine comes from the lookup
            // below.
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");

            List<Manager> managers;
            Machine vmServerMachine;
            // This is the same manager-only lookup used by the other server operations, so Connect
            // and Disconnect resolve identical candidates for the same manager.
            GetInformation(vmServerManager, out managers, out vmServerMachine);

            // The factory receives the manager passed in and the machine found for it.
            return CreateOperation<IConnectVMServerFactory, IConnectVMServer>(managers,
                                                                            PrioritiesVMDefault,
                                                                            (f, manager) => f.ConnectVMServer(manager,
                                                                                                   vmServerManager,
                                                                                                   vmServerMachine));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合は配下のVMからManagerを取得して検索を行う。<br />
        /// </summary>
        public static IDisconnectVMServer DisconnectVMServer(Manager vmServerManager)
        {
            // Only the server manager is required here as well.
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");

            List<Manager> managers;
            Machine vmServerMachine;
            // The resolution matches ConnectVMServer, keeping the pair symmetrical in which plugin
            // they reach.
            GetInformation(vmServerManager, out managers, out vmServerMachine);

            return CreateOperation<IDisconnectVMServerFactory, IDisconnectVMServer>(managers,
                                                                                  PrioritiesVMDefault,
                                                                                  (f, manager) => f.DisconnectVMServer(manager,
                                                                                                            vmServerManager,
                                                                                                            vmServerMachine));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合は配下のVMからManagerを取得して検索を行う。<br />
        /// </summary>
        public static IInitializeVMServer InitializeVMServer(Manager vmServerManager,
                                                      ServerDefinition serverDefinition,
                                                      CustomProfile customProfile)
        {
            // All three inputs are required; serverDefinition and customProfile are forwarded
            // unchanged after the lookup.
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
            CheckArgumentIsNotNull(serverDefinition, "serverDefinition");
            CheckArgumentIsNotNull(customProfile, "customProfile");

            List<Manager> managers;
            Machine vmServerMachine;
            // The server machine is resolved from the manager, so the caller supplies only
            // configuration data, not the machine record.
            GetInformation(vmServerManager, out managers, out vmServerMachine);

            // The factory receives the chosen manager, the server manager and machine, then the
            // definition and profile, in that order.
            return CreateOperation<IInitializeVMServerFactory, IInitializeVMServer>(managers,
                                                                                  PrioritiesVMDefault,
                                                                                  (f, manager) => f.InitializeVMServer(manager,
                                                                                                            vmServerManager,
                                                                                                            vmServerMachine,
                                                                                                            serverDefinition,
                                                                                                            customProfile));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 位置を変更する<br />
        /// </summary>
        public static IMoveVMServer MoveVMServer(Manager vmServerManager, PhysicalGroup datacenter)
        {
            // The destination datacenter is required along with the server manager.
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
            CheckArgumentIsNotNull(datacenter, "datacenter");

            List<Manager> managers;
            Machine vmServerMachine;
            // Candidates are resolved from the server being moved, not from the destination
            // datacenter, unlike AddVMServer.
            GetInformation(vmServerManager, out managers, out vmServerMachine);

            // The destination datacenter is passed last to IMoveVMServerFactory.MoveVMServer.
            return CreateOperation<IMoveVMServerFactory, IMoveVMServer>(managers,
                                                                      PrioritiesVMDefault,
                                                                      (f, manager) => f.MoveVMServer(manager,
                                                                                          vmServerManager,
                                                                                          vmServerMachine,
                                                                                          datacenter));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合は配下のVMからManagerを取得して検索を行う。<br />
        /// </summary>
        public static IDisableVMServer DisableVMServer(Manager vmServerManager)
        {
            // Only the server manager is required for disabling.
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");

            List<Manager> managers;
            Machine vmServerMachine;
            // The manager-only lookup supplies the candidates and the server machine.
            GetInformation(vmServerManager, out managers, out vmServerMachine);

            return CreateOperation<IDisableVMServerFactory, IDisableVMServer>(managers,
                                                                            PrioritiesVMDefault,
                                                                            (f, manager) => f.DisableVMServer(manager,
                                                                                                   vmServerManager,
                                                                                                   vmServerMachine));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合は配下のVMからManagerを取得して検索を行う。<br />
        /// </summary>
        public static IReplaceVMServer ReplaceVMServer(Manager vmServerManager, Manager destinationVMServerManager)
        {
            // Both the source and the destination server managers must be non-null. These checks
            // run before the try block, so their exceptions are not wrapped.
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");
            CheckArgumentIsNotNull(destinationVMServerManager, "destinationVMServerManager");

            // These are assigned inside the try block. The compiler accepts their use after it
            // because every catch below ends by throwing.
            Machine vmServerMachine;
            Machine destinationVMServerMachine;
            List<Manager> managers;

            // The lookups are done inline instead of through GetInformation, because two server
            // machines are needed: one for the source and one for the destination.
            try
            {
                // The transaction is disposed when the using block ends, before CreateOperation
                // runs, so only the lookups happen inside it.
                using (Transaction t = Cmdb.Default.GetTransaction())
                {
                    // This DAO serves only the GetManagers call below, while machineDao serves
                    // both machine lookups.
                    ZenvoNor.ConfigurationManagement.Dao.Manager managerDao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();

                    ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                    vmServerMachine = OperationFactory.GetVMServerMachine(vmServerManager, machineDao);
                    // The destination machine is only passed on to the factory and plays no part
                    // in choosing candidates.
                    destinationVMServerMachine = OperationFactory.GetVMServerMachine(destinationVMServerManager, machineDao);
                    // Candidates come from the source server machine, so the plugin that manages
                    // the current server is the one considered for the replacement.
                    managers = OperationFactory.GetManagers(vmServerMachine, managerDao);
                }
            }

            catch (ArgumentException)
            {
                // Argument errors are rethrown with throw; which keeps the original stack trace,
                // instead of being wrapped below.
                throw;
            }
            catch (System.Threading.ThreadAbortException)
            {
                // A thread abort is also let through unchanged; without this clause, the general
                // Exception handler would wrap it.
                throw;
            }
            catch (Exception e)
            {
                // Any other failure during the lookups is wrapped in CmdbOperationException with
                // the original as its cause. In that case no operation is created.
                throw new CmdbOperationException(e);
            }

            // The factory receives the source pair, then the destination pair, each as a manager
            // and its resolved machine.
            return CreateOperation<IReplaceVMServerFactory, IReplaceVMServer>(managers,
                                                                            PrioritiesVMDefault,
                                                                            (f, manager) =>
                                                                                f.ReplaceVMServer(manager,
                                                                                                  vmServerManager,
                                                                                                  vmServerMachine,
                                                                                                  destinationVMServerManager,
                                                                                                  destinationVMServerMachine));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。<br />
        /// vmServerManagerがnull(NameはnullになっていることもあるがManager.IDがnull）の場合は配下のVMからManagerを取得して検索を行う。<br />
        /// </summary>
        public static IRecoverVMServer RecoverVMServer(Manager vmServerManager)
        {
            // Only the server manager is required for recovery.
            CheckArgumentIsNotNull(vmServerManager, "vmServerManager");

            List<Manager> managers;
            Machine vmServerMachine;
            // The server machine and candidates are resolved from the manager in the same way as
            // the other server operations.
            GetInformation(vmServerManager, out managers, out vmServerMachine);

            return CreateOperation<IRecoverVMServerFactory, IRecoverVMServer>(managers,
                                                                            PrioritiesVMDefault,
                                                                            (f, manager) => f.RecoverVMServer(manager,
                                                                                                   vmServerManager,
                                                                                                   vmServerMachine));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。
        /// </summary>
        public static ICreateTemplate CreateTemplate(Scenario template,
                                                     CustomProfile customProfile,
                                                     Machine sourceVM,
                                                     Manager vmServerManager,
                                                     DiskPartition datastore)
        {
            // vmServerManager and datastore are not checked, because a null manager selects the
            // lookup branch below and a null datastore is passed on as is.
            CheckArgumentIsNotNull(template, "template");
            CheckArgumentIsNotNull(sourceVM, "sourceVM");

            List<Manager> managers;
            Machine vmServerMachine;
            // The lookup branch is taken when no server manager is given or when
            // IsVMScenario(template) is true. In the second case, a caller-supplied
            // vmServerManager is discarded and replaced.
            if (vmServerManager == null || IsVMScenario(template))
            {
                // This overload writes vmServerManager through an out parameter. Because the
                // lambda captures that parameter variable, the factory sees the manager found from
                // sourceVM, not the caller's argument.
                GetInformation(sourceVM, out managers, out vmServerManager, out vmServerMachine);
            }
            else
            {
                // Here the caller's manager is kept and used, together with sourceVM, to find the
                // candidates and the server machine.
                GetInformation(sourceVM, vmServerManager, out managers, out vmServerMachine);
            }

            return CreateOperation<ICreateTemplateFactory, ICreateTemplate>(managers,
                                                                          PrioritiesVMDefault,
                                                                          (f, manager) => f.CreateTemplate(manager,
                                                                                                template,
                                                                                                customProfile,
                                                                                                sourceVM,
                                                                                                vmServerManager,
                                                                                                vmServerMachine,
                                                                                                datastore));
        }

        /// <summary>
        /// Shorthand for CreateTemplate with no server manager and no datastore, so the server
        /// manager is always taken from sourceVM.
        /// </summary>
        public static ICreateTemplate CreateTemplate(Scenario template, CustomProfile customProfile, Machine sourceVM)
        {
            // Both trailing nulls flow into the five-argument overload, where the null manager
            // triggers the sourceVM lookup.
            return CreateTemplate(template, customProfile, sourceVM, null, null);
        }


        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。
        /// </summary>
        public static IDeleteTemplate DeleteTemplate(Scenario template)
        {
            // Only the template is needed, because both the candidates and the factory arguments
            // come from it.
            CheckArgumentIsNotNull(template, "template");

            // Candidates come from GetManagerListOfTemplate rather than GetManagerList, since the
            // subject is a Scenario, not a Machine.
            return CreateOperation<IDeleteTemplateFactory, IDeleteTemplate>(OperationFactory.GetManagerListOfTemplate(template),
                                                                          PrioritiesVMDefault,
                                                                          (f, manager) => f.DeleteTemplate(manager, template));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。
        /// </summary>
        public static IModifyTemplate ModifyTemplate(Scenario template)
        {
            // As with DeleteTemplate, only the template is required.
            CheckArgumentIsNotNull(template, "template");

            // Candidate resolution matches DeleteTemplate, so both reach the same plugins for a
            // given template.
            return CreateOperation<IModifyTemplateFactory, IModifyTemplate>(OperationFactory.GetManagerListOfTemplate(template),
                                                                          PrioritiesVMDefault,
                                                                          (f, manager) => f.ModifyTemplate(manager, template));
        }

        /// <summary>
        /// [VM操作] 機能モジュールを作成し、返す
        /// vmServerManagerがnullの場合はテンプレートの配置先データストア配下にあるServerDefinitionから同じIPアドレスを持つVMServerを探す<br />
        /// 見つからない場合はナレッジ操作のみとして処理を進める。<br />
        /// サーバがIP型である場合も、キーであるmachine.IDが取れないこともありうる<br />
        /// </summary>
        public static IMoveTemplate MoveTemplate(Scenario template, Manager vmServerManager, DiskPartition datastore)
        {
            // vmServerManager may be null; a null value selects the template-only branch instead
            // of failing.
            CheckArgumentIsNotNull(template, "template");

            List<Manager> managers;
            Machine vmServerMachine;
            // Example: MoveTemplate(t, null, ds) takes this branch, and the factory receives null
            // for both vmServerManager and vmServerMachine along with ds.
            if (vmServerManager == null)
            {
                // Without a server manager, the candidates are just the template's own managers.
                managers = GetManagerListOfTemplate(template);
                // This assignment is required before the lambda captures the variable, because C#
                // does not allow an unassigned local to be captured.
                vmServerMachine = null;
            }
            else
            {
                // With a server manager, this lookup keys on the template and the manager, filling
                // both the candidates and the server machine.
                GetInformation(template, vmServerManager, out managers, out vmServerMachine);
            }

            // The factory receives whatever the branch produced, including the nulls from the
            // first branch.
            return CreateOperation<IMoveTemplateFactory, IMoveTemplate>(managers,
                                                                      PrioritiesVMDefault,
                                                                      (f, manager) => f.MoveTemplate(manager,
                                                                                          template,
                                                                                          vmServerManager,
                                                                                          vmServerMachine,
                                                                                          datastore));
        }
        #endregion // 複数の仮想化製品でコンテストするもの

        #region そもそも今回は使わないので実装はあきらめるもの
        /// <summary>
        /// [グループ操作] 機能モジュールを作成し、返す
        /// Managerをnewし、操作用オブジェクトを返す。ManagerResourceProviderMappingが登録されていないManager<br />
        /// 登録のタイミングはトランザクション独自に行えるので、Factoryは従来の通り行う。<br />
        /// </summary>
        public static ICreateDatacenter CreateDatacenter(PhysicalGroup datacenter, Manager manager)
        {
            // Both the datacenter and the manager that will own it are required.
            CheckArgumentIsNotNull(datacenter, "datacenter");
            CheckArgumentIsNotNull(manager, "manager");

            // This CreateOperation overload takes a single manager and no priority setting, so no
            // candidate list is built. The lambda forwards the caller's manager and the
            // datacenter.
            return CreateOperation<ICreateDatacenterFactory, ICreateDatacenter>(manager,
                                                                              (f, managerModel) =>
                                                                              f.CreateDatacenter(manager,
                                                                                                            datacenter));
        }

        /// <summary>
        /// [データセンター操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。
        /// </summary>
        public static IDeleteDatacenter DeleteDatacenter(PhysicalGroup datacenter)
        {
            // Only the datacenter is required.
            CheckArgumentIsNotNull(datacenter, "datacenter");

            // Candidates are the datacenter's own managers through the PhysicalGroup overload of
            // GetManagerList.
            return CreateOperation<IDeleteDatacenterFactory, IDeleteDatacenter>(OperationFactory.GetManagerList(datacenter),
                                                                              PrioritiesVMDefault,
                                                                              (f, manager) =>
                                                                              f.DeleteDatacenter(manager, datacenter));
        }

        /// <summary>
        /// [データセンター操作] 機能モジュールを作成し、返す
        /// 仮想マシンのマネージャをTransactionに登録し、操作用オブジェクトを返す。
        /// </summary>
        public static IModifyDatacenter ModifyDatacenter(PhysicalGroup datacenter)
        {
            // Only the datacenter is required.
            CheckArgumentIsNotNull(datacenter, "datacenter");

            // Candidate resolution matches DeleteDatacenter, so both operations consider the same
            // managers.
            return CreateOperation<IModifyDatacenterFactory, IModifyDatacenter>(OperationFactory.GetManagerList(datacenter),
                                                                              PrioritiesVMDefault,
                                                                              (f, manager) =>
                                                                              f.ModifyDatacenter(manager, datacenter));
        }
        #endregion // そもそも今回は使わないので実装はあきらめるもの

        #region 今回はとりあえず単一の仮想化製品を前提にするもの

        /// <summary>
        /// Creates the snapshot operation object. Candidates come from the VM's own managers, with
        /// no VM server lookup.
        /// </summary>
        public static ICreateSnapshot CreateSnapshot(Machine vm, Snapshot snapshot)
        {
            // Both the VM and the snapshot description must be supplied.
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(snapshot, "snapshot");

            // The chosen manager, the VM and the snapshot are forwarded to
            // ICreateSnapshotFactory.CreateSnapshot.
            return CreateOperation<ICreateSnapshotFactory, ICreateSnapshot>(OperationFactory.GetManagerList(vm),
                                                                          PrioritiesVMDefault,
                                                                          (f, manager) => f.CreateSnapshot(manager, vm, snapshot));
        }

        #endregion // 今回はとりあえず単一の仮想化製品を前提にするもの
    }
}
