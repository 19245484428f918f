/*
 * Reconfigures an existing virtual machine so that it matches a MachineProfile, and then records
 * the new configuration in the CMDB. WorkerImpl validates the profile into builder models, finds
 * and refreshes the VM and its host, and gets the recommended guest options and the VM's
 * datastore. It then builds specs, validates them, applies a single Reconfig task, handles disk
 * inflation, Tools mounting and traffic shaping, and finally writes the CMDB. The builder and
 * models fields are created in ValidateParameter and used later in WorkerImpl, so that method has
 * to run first. Subclasses can change the profile through ChangeMachineProfile before the specs
 * are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.VMware;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// 仮想マシンをマシンプロファイルで更新するクラスです。
    /// </summary>
    public class ModifyVMBase : EntityOperation, IModifyVM
    {
        /// <summary>
        /// 仮想マシン
        /// </summary>
        private Machine machine;

        /// <summary>
        /// マシンプロファイル
        /// </summary>
        private MachineProfile machineProfile;

        /// <summary>
        /// トレースログに出力するためのパラメ一タ文字列を保持する変数
        /// </summary>
        private string paramString;

        /// <summary>
        /// 更新する仮想マシンを配置するサーバ
        /// </summary>
        private HostSystem targetHost;

        /// <summary>
        /// 更新対象の仮想マシン
        /// </summary>
        protected VirtualMachine targetVM;

        /// <summary>
        /// VirtualMachineConfigSpec を生成するビルダです。
        /// </summary>
        private VirtualMachineConfigSpecBuilder builder;

        /// <summary>
        /// ビルダで使用するモデルへの参照です。
        /// </summary>
        private ConfigSpecBuilderModel[] models;

        /// <summary>
        /// 推奨されるゲスト構成オプションへの参照を保持します。
        /// </summary>
        private RecommendedReconfigOption reconfigOption;

        /// <summary>
        /// プロパティ: マシンを取得します。
        /// </summary>
        public Machine VM
        {
            get { return this.machine; }
        }

        /// <summary>
        /// プロパティ: マシンプロファイルを取得します。
        /// </summary>
        public MachineProfile MachineProfile
        {
            get { return this.machineProfile; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">操作を行うエンティティを保持しているManagerへの参照</param>
        /// <param name="machine">対象となる仮想マシン</param>
        /// <param name="machineProfile">仮想マシンプロファイル</param>
        /// <param name="timeout">タイムアウト</param>
        public ModifyVMBase(Manager manager, Machine machine, MachineProfile machineProfile, int timeout)
            : base(manager, timeout)
        {
            this.machine = machine;
            this.machineProfile = machineProfile;
            this.paramString = machine.Name;
        }

        /// <summary>
        /// メインのワーカースレッドが呼び出す非公開メソッドです。
        /// </summary>
        protected override void WorkerImpl()
        {
            // paramString holds the machine name and tags the start and end trace lines.
            VMwareOperation.Trace.Log("called : " + this.paramString);
            this.CheckManagerConnectionStatus();
            this.ProgressPercentage = 5;

            #region パラメータ検査

            // The profile is checked before the VM is looked up, so an invalid profile fails
            // without touching the server.
            this.ValidateParameter();
            this.ProgressPercentage = 10;

            #endregion
            #region 1. 対象の仮想マシン取得

            Connection conn = this.GetConnection(this.Manager);
            this.targetVM = this.FindVirtualMachine(conn, this.VM);
            this.targetVM.RefreshAll();
            // The VM must have no active task here, because the Reconfig below would compete with
            // it.
            this.CheckNoActiveTask(targetVM);
            this.ForeceUnmountToolsInstaller();
            this.ProgressPercentage = 20;

            #endregion
            #region 2. 更新情報の取得

            this.targetHost = new HostSystem(conn, this.targetVM.Host);
            this.targetHost.RefreshAll();
            this.ProgressPercentage = 30;

            this.reconfigOption = this.targetVM.GetRecommendedGuestConfigOption(this.targetHost);
            this.ProgressPercentage = 40;

            string[] path = this.targetVM.GetVmPathName();
            Datastore[] datastores = this.targetVM.GetAssociatedDatastores();
            // The datastore is chosen by comparing path[0] with each datastore's name, refreshing
            // each one as it is checked. If none matches, targetDatastore is null.
            Datastore targetDatastore = Array.Find<Datastore>(datastores, delegate(Datastore target)
            {
                target.RefreshAll();
                return string.Compare(path[0], target.DatastoreInfo.name) == 0;
            });
            #endregion
            #region 3. 構成情報設定ビルダのモデル、スペックを作成、設定

            // The hook runs before the specs are built, so changes to machineProfile made in it
            // are reflected in the spec.
            this.ChangeMachineProfile();
            ConfigSpecBuilderSpec[] spec = this.CreateBuilderSpecByMachineProfile(
                this.machineProfile,
                this.targetHost,
                this.targetVM,
                targetDatastore,
                this.reconfigOption);
            this.builder.SetConfigSpec(spec);

            #endregion
            #region 4. 妥当性確認(ドライバ,カーネル)

            foreach (ConfigSpecBuilderSpec builderSpec in this.builder.BuilderSpecs)
            {
                if (builderSpec.DoValidate)
                {
                    // A failed network-device validation is tolerated (NoOperation). Every other
                    // spec that asks for validation throws. The network result is used again later
                    // through SuccessValidate.
                    ErrorProcessType processType =
                         (builderSpec is NetworkDeviceConfigBuilderSpec)
                         ? ErrorProcessType.NoOperation
                         : ErrorProcessType.Exception;

                    builderSpec.Validate(processType);
                }
            }
            this.ProgressPercentage = 50;

            #endregion
            #region 5. 設定、変更内容の反映

            // The cap is raised to 80 before the long steps, the Reconfig and the disk work.
            this.ProgressLimit = 80;

            // The Set* helpers can adjust the spec after it is built, so they are passed ref. A
            // null result means nothing is changed, and no Reconfig task is started.
            VirtualMachineConfigSpec vmCSpec = this.builder.CreateVmConfigSpec();
            this.SetCustomHwFirmware(ref vmCSpec, this.machineProfile, this.targetVM, this.reconfigOption);
            this.SetCustomVcpuCoresPerSocket(ref vmCSpec, this.machineProfile, this.targetVM, this.reconfigOption);
            this.SetCustomVnicDevice(ref vmCSpec, this.machineProfile, this.targetVM, this.reconfigOption, false);
            this.SetCustomVscsiDevice(ref vmCSpec, this.machineProfile, this.targetVM, this.reconfigOption);

            this.InheritOneTimeCustomProperty(this.machineProfile);

            Task rcTask;
            if (vmCSpec != null)
            {
                rcTask = this.targetVM.Reconfig(vmCSpec);
                // The reconfiguration must finish before the disks are inflated and the Tools are
                // mounted.
                this.WaitFor(rcTask);
            }

            bool isInflate = this.InflateVirtualDisk(this.builder);

            this.MountVmwareTools(this.targetVM);

            NetworkDeviceConfigBuilderModel model =
                this.builder.ModelSpecs.FirstOrDefault(s => s is NetworkDeviceConfigBuilderModel)
                as NetworkDeviceConfigBuilderModel;
            // Traffic shaping is only applied when the network model exists and passed validation,
            // which ties it to the tolerated failure in step 4.
            if (model != null && model.SuccessValidate)
            {
                Dictionary<DistributedVirtualSwitchPortConnection, NetworkProfile> tsMap = this.CreateTrafficShapingMapping(this.targetVM, model);
                this.UpdateDvPortTrafficShaping(conn, tsMap);
            }
            this.ProgressPercentage = 80;

            // The wait happens only after disk inflation or when the VM is not powered off. With
            // the default registry value of 10 it lasts 10,000 ms, and a value of 0 skips it.
            if (isInflate || this.targetVM.PowerState != VirtualMachinePowerState.poweredOff)
            {
                int sleep = RegistryUtility.TryGetDword("WaitForUpdateHardware", 10) * 1000;
                if (sleep > 0)
                    System.Threading.Thread.Sleep(sleep);
            }
            // The CMDB is written last, so it reflects the VM as it is after every change above.
            this.WriteCMDB();
            this.ProgressPercentage = 100;

            #endregion

            VMwareOperation.Trace.Log("ok : " + this.paramString);
        }

        /// <summary>
        /// マシンプロファイルを変更するメソッドです
        /// </summary>
        protected virtual void ChangeMachineProfile()
        {
        }

        /// <summary>
        /// マシンプロファイルをチェックします
        /// </summary>
        private void ValidateParameter()
        {
            // The builder and models created here are also used in WorkerImpl, so this method must
            // run before the spec steps.
            this.models = this.CreateBuilderModelByMachineProfile(this.VM, null, this.machineProfile, false);
            this.builder = new VirtualMachineConfigSpecBuilder(this.models);
            this.builder.ValidateModelParams(ErrorProcessType.Exception);
        }

        /// <summary>
        /// VMware Tools インストーラのマウントを強制的に解除します
        /// </summary>
        private void ForeceUnmountToolsInstaller()
        {
            try
            {
                // An unmount is only tried when the installer is mounted and the VM is powered on.
                if (this.targetVM.ToolsInstallerMounted == false)
                    return;

                if (this.targetVM.PowerState != VirtualMachinePowerState.poweredOn)
                    return;

                // One optical profile with a request other than Nothing is enough. The installer
                // is unmounted once and the loop stops. Any failure is only logged, and the modify
                // goes on.
                foreach (StorageProfile s in this.SystemStorageProfleModel.GetAllOpticalStorageProfile())
                {
                    if (Equals(s.Request, ProfileRequest.Nothing))
                        continue;
                    this.targetVM.UnmountToolsInstaller();
                    this.targetVM.RefreshAll();
                    break;
                }

            }
            catch (Exception ex)
            {
                VMwareOperation.Verbose.Log(ex.Message);
            }
        }

        /// <summary>
        /// CMDBへ構成情報更新を依頼を行います
        /// </summary>
        private void WriteCMDB()
        {
            // 拡張ディスクのストレージプロファイル取得
            string[] extendedStorageProfileNames = null;
            // Only extended storage profiles whose request is Specify are passed on. Without a
            // profile model, null is passed.
            if (this.SystemStorageProfleModel != null)
            {
                extendedStorageProfileNames =
                    this.SystemStorageProfleModel
                        .GetAllExtendedStorageProfiles()
                            .Where(s => Equals(s.Request, ProfileRequest.Specify))
                                .Select(s => s.Name)
                                    .ToArray();
            }
            List<DiskPartition> list = DbUtil.GetPartitions(this.VM, extendedStorageProfileNames);
            List<DiskPartition> sharedPartition = DbUtil.GetSharedPartitions(list);

            this.Reload(this.targetVM);
            this.targetVM.RefreshAll();
            this.targetVM.Scan();
            VMwareVirtualMachine virtualMachine = VMwareVirtualMachine.Convert(this.targetVM, true);
            // Shared partitions are removed before pairing, so their datastore files are never
            // passed to DeleteDatastoreFile.
            list.RemoveAll(a => sharedPartition.Exists(p => p.Identifier == a.Identifier));
            Dictionary<DiskPartition, DatastoreFile> dic = DbUtil.GetPartitionPair(list);

            CmdbUtility.UpdateVM(this.VM, virtualMachine, ManagerType.VMServer, this.NotifyMessage);
            // Datastore files are deleted only after the CMDB update has been requested.
            this.DeleteDatastoreFile(dic);

            // The machine field is replaced with the freshly converted model, and its identifier
            // is used for the CP list update.
            this.machine = virtualMachine.Model;
            this.FinalizeCPList(this.machine.Identifier);
            
            DbUtil.UpdateVmCPList(this.machine.Identifier, this.DetectedCPList);
        }
    }
}
