/*
 * Static helpers that VM action-sequence parts use to classify a scenario template's Type flags
 * into an OperationType and to derive whether sysprep, a frozen replica or guest customization
 * applies. They also query power and guest OS status by trying the provider operations from
 * OperationFactory in turn, and poll for resource locks until they succeed, the caller is canceled
 * or a timeout passes. Most CMDB reads open a short-lived Transaction per call, while the
 * overloads that take a Transaction use the caller's. The IsRegisterDPMSetting overloads call
 * GetDPMIPAddress, which uses GetDPMIPAddressInScenario and IsVCTemplate, and may write the found
 * address back to a server group inside a lock on that group object.
 */
using Microsoft.Win32;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// VM操作有効性確認を提供するユーティリティ。
    /// </summary>
    public class VMOperationUtil
    {
        /// <summary>
        /// VMの操作種別を取得する
        /// </summary>
        /// <param name="template">テンプレート</param>
        /// <returns></returns>
        public static OperationType GetOperationType(Scenario template)
        {
            // The flag tests run in priority order, LinkedClone, then HwProfileClone, then
            // DiskClone, then Vm, so a Type with several bits is classified by the first match.
            // For example, a Type holding both the LinkedClone and DiskClone bits yields a linked
            // operation. Each test masks and compares for equality, so every bit of the flag must
            // be set.
            if ((template.Type & ScenarioType.LinkedClone) == ScenarioType.LinkedClone)
            {
                // Linked clones split on the customize key in ExtendedParameters: present gives
                // LinkedCreate, absent gives LinkedClone. IsNeedSysprep and NeedFrozenReplica both
                // branch on this result.
                if (IsVMwareCustomize(template))
                {
                    return OperationType.LinkedCreate;
                }
                else
                {
                    return OperationType.LinkedClone;
                }
            }
            else if ((template.Type & ScenarioType.HwProfileClone) == ScenarioType.HwProfileClone)
            {
                return OperationType.HwProfileClone;
            }
            else if ((template.Type & ScenarioType.DiskClone) == ScenarioType.DiskClone)
            {
                return OperationType.DiskClone;
            }
            else if (((template.Type & ScenarioType.Vm) == ScenarioType.Vm)
                && ((template.Type & ScenarioType.VirtualAppliance) != ScenarioType.VirtualAppliance))
            {
                // A plain Vm template counts as FullClone only when the VirtualAppliance bits are
                // absent, so an appliance template falls through to NONE.
                return OperationType.FullClone;
            }

            // NONE covers every Type without any of the flags tested above. IsNeedSysprep throws
            // NotSupportedException for this value, so callers that pass the result straight on
            // must expect that exception.
            return OperationType.NONE;
        }

        /// <summary>
        /// VM作成時にSysprepの消失が生じる種別であるか判定する
        /// </summary>
        /// <param name="opType">操作種別</param>
        /// <param name="template">テンプレート</param>
        /// <returns></returns>
        public static bool IsNeedSysprep(OperationType opType, Scenario template)
        {
            // The result is true only for LinkedClone, and for DiskClone without the customize
            // key. Every other listed type returns false, NONE throws, and any value not listed
            // reaches default and returns false. The first CheckDpmRegistableName overload checks
            // names only when this returns true.
            switch (opType)
            {
                case OperationType.FullClone:
                    return false;
                case OperationType.LinkedCreate:
                    return false;
                case OperationType.LinkedClone:
                    return true;
                case OperationType.HwProfileClone:
                    return false;
                case OperationType.DiskClone:
                    // DiskClone is the only case that also looks at the template. With the
                    // customize key it returns false, and without the key it returns true, the
                    // same condition NeedFrozenReplica uses for DiskClone.
                    if (VMOperationUtil.IsVMwareCustomize(template))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                case OperationType.ImageDiskClone:
                    return false;
                case OperationType.NONE:
                    throw new NotSupportedException("OperationType is invalid.");
                default:
                    return false;
            }
        }

        /// <summary>
        /// MachineProfileのCreateを実行する。
        /// </summary>
        /// <param name="vm">登録対象のマシン</param>
        /// <param name="template">テンプレート</param>
        /// <param name="properties">容量情報</param>
        public static void RegisterMachineProfile(Machine vm, Scenario template, IList<CustomProperty> properties)
        {
            // The profile is rebuilt rather than edited. The controller first deletes what exists
            // for the template, then creates the profile from properties, then connects it to the
            // template, and the three calls run in that order on the same controller.
            var controller = new MachineProfileController(vm);
            controller.Delete(template);
            controller.Create(properties);
            controller.Connect(template);
        }

        /// <summary>
        /// Same delete, create and connect sequence as the Machine overload, but the controller is
        /// built from an existing MachineProfile.
        /// </summary>
        public static void RegisterMachineProfile(MachineProfile profile, Scenario template, IList<CustomProperty> properties)
        {
            var controller = new MachineProfileController(profile);
            controller.Delete(template);
            controller.Create(properties);
            controller.Connect(template);
        }
        /// <summary>
        /// グループ・台数情報が該当しているかを返す。
        /// </summary>
        /// <param name="manager">対象のマネージャオブジェクト</param>
        /// <param name="datacenters">検査対象のデータセンタ情報のリスト</param>
        /// <param name="VmServerGroup">検査対象のサーバグループ</param>
        /// <returns></returns>
        public static bool IsMatchVMServerGroup(Manager manager, PhysicalGroupCollection datacenters, ServerGroup VmServerGroup)
        {
            // The arguments are checked in the order manager, datacenters, VmServerGroup, and the
            // formatted resource message names which of them was null.
            if (manager == null) {
                string message = string.Format(Resource.Part_ArgumentException, Resource.Part_ManagerInfo);
                throw new ArgumentNullException(message);}

            if (datacenters == null) {
                string message = string.Format(Resource.Part_ArgumentException, Resource.Part_DatacenterInfo);
                throw new ArgumentNullException(message);}

            if (VmServerGroup == null) {
                string message = string.Format(Resource.Part_ArgumentException, Resource.Part_ServerGroupInfo);
                throw new ArgumentNullException(message);}

            // A server group with no resource group, shown by an empty Guid, never matches, and no
            // database read is made.
            if (VmServerGroup.ResourceGroupId == Guid.Empty)
            {
                return false;
            }

            // The resource group is read fresh through DataAccess, and a missing record also
            // counts as no match.
            PhysicalGroup resourceGroup = DataAccess.PhysicalGroup.Read(VmServerGroup.ResourceGroupId);

            if (resourceGroup == null)
            {
                return false;
            }

            PartsLog.Logger(DLevel.WARN, "GroupSetting DataCenter:{0}", resourceGroup.Name);

            // データセンタのマネージャに対象のマネージャが該当するか
            foreach (Manager groupManager in DataAccess.Manager.Enumerate(resourceGroup))
            {
                // A match needs both conditions: the given manager must be among the managers of
                // the resource group, and the resource group's Identifier must appear in
                // datacenters. Example: a resource group R managed by A and B, with manager B and
                // datacenters {R, S}, gives true. Manager C gives false whatever datacenters
                // holds.
                if (groupManager.Identifier == manager.Identifier)
                {
                    // データセンタのリストと比較
                    foreach (PhysicalGroup datacenter in datacenters)
                    {
                        // 物理グループが該当するか
                        if (resourceGroup.Identifier == datacenter.Identifier)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 仮想マシンのコンソールの電源がオンかどうかを取得する。
        /// </summary>
        /// <param name="machine">マシン概要</param>
        /// <returns>仮想マシンのコンソールの電源がオンならtrue、それ以外はfalse</returns>
        public static bool IsPowerStatusOn(Machine machine)
        {
            // Thin wrapper that asks IsExpectedPowerStatus whether the status is PowerStatus.On,
            // so it shares that method's exceptions.
            return IsExpectedPowerStatus(machine, PowerStatus.On);
        }

        /// <summary>
        /// 仮想マシンが期待通りの動作中かどうかを取得する。
        /// </summary>
        /// <param name="machine">マシン概要</param>
        /// <param name="status">動作期待値</param>
        /// <returns>期待通りの状態ならtrue、期待と異なる状態ならfalse</returns>
        public static bool IsExpectedPowerStatus(Machine machine, PowerStatus status) {
            if (machine == null) {
                string message = string.Format(ZenvoNor.ActionSequence.Resource.Part_ArgumentException, Resource.Part_MachineInfo);
                throw new ArgumentNullException(message);}

            // The factory may return several operations for one machine, and they are tried in
            // array order until one completes cleanly. A null or empty array means no provider can
            // answer, which is reported as NotSupportedException rather than false.
            IGetPowerStatus[] ops = OperationFactory.GetPowerStatus(machine);
            if (ops == null || ops.Length == 0)
            {
                throw new NotSupportedException(string.Format(ZenvoNor.ActionSequence.Resource.Part_NotSupportedException, Resource.VMOperationUtl_GetPowerStatus_NotSupport, "-"));
            }

            foreach(IGetPowerStatus op in ops) {
                try
                {
                    // An exception thrown out of Invoke is logged with its stack trace and
                    // rethrown, which ends the loop. Only a failure recorded in op.Exception lets
                    // the next operation be tried.
                    op.Invoke();
                }
                catch (Exception ex)
                {
                    PartsLog.Logger(DLevel.ERROR, string.Format("GetPowerStatus Error:{0}", ex.Message));
                    if (ex.StackTrace != null)
                        PartsLog.Logger(DLevel.ERROR, ex.StackTrace);
                    throw;
                }

                // The first operation that completed without an exception decides the result by
                // comparing its PowerStatus with the expected one. An operation that did not
                // complete and has no exception is skipped without a log entry.
                if (op.Completed == true && op.Exception == null)
                {
                    return (status == op.PowerStatus);
                }
                else if (op.Exception != null)
                {
                    PartsLog.Logger(DLevel.ERROR, op.Exception.GetType().Name);
                    PartsLog.Logger(DLevel.ERROR, op.Exception.Message);
                }

            }

            // Reached only when no operation completed cleanly, so the method either returns a
            // compared result or throws. It never falls back to a default value.
            throw new FailStatusException(string.Format(Resource.VMOperationUtl_GetPowerStatus_Fail, machine.Name));
        }

        /// <summary>
        /// 仮想マシンのゲストOSが起動しているかどうかを取得する。
        /// </summary>
        /// <param name="machine">マシン概要</param>
        /// <returns>ゲストOSが起動している場合true、それ以外はfalse</returns>
        public static bool IsGuestOsStatusOn(Machine machine)
        {
            if (machine == null) {
                string message = string.Format(ZenvoNor.ActionSequence.Resource.Part_ArgumentException, Resource.Part_MachineInfo);
                throw new ArgumentNullException(message);}

            // Uses the same fallback pattern as IsExpectedPowerStatus over the operating-system
            // status operations, and takes its result from the first operation that completes
            // cleanly.
            IGetOperatingSystemStatus[] ops = OperationFactory.GetOperatingSystemStatus(machine);
            if (ops == null || ops.Length == 0)
            {
                throw new NotSupportedException(string.Format(ZenvoNor.ActionSequence.Resource.Part_NotSupportedException, Resource.VMOperationUtl_GetOperatingSystemStatus_NotSupport, "-"));
            }

            foreach(IGetOperatingSystemStatus op in ops) {
                try
                {
                    op.Invoke();
                    // WaitAsync is called right after Invoke inside the same try, so an exception
                    // from either call is logged and rethrown before Completed is read.
                    op.WaitAsync();
                }
                catch (Exception ex)
                {
                    PartsLog.Logger(DLevel.ERROR, string.Format("GetGuestOsStatus Error:{0}", ex.Message));
                    if (ex.StackTrace != null)
                        PartsLog.Logger(DLevel.ERROR, ex.StackTrace);
                    throw;
                }

                if (op.Completed == true && op.Exception == null)
                {
                    // Only OperatingSystemStatus.On gives true, and any other reported status
                    // gives false.
                    return (OperatingSystemStatus.On == op.OperatingSystemStatus);
                }
                else if (op.Exception != null)
                {
                    PartsLog.Logger(DLevel.ERROR, op.Exception.GetType().Name);
                    PartsLog.Logger(DLevel.ERROR, op.Exception.Message);
                }
            }

            throw new FailStatusException(string.Format(Resource.VMOperationUtl_GetOperatingSystemStatus_Fail, machine.Name));
        }

        /// <summary>
        /// ホスト名を取得する。
        /// </summary>
        /// <returns>IPAddress、URL、HostNameのいずれかの文字列</returns>
        public static string GetHostName(Manager host)
        {
            if (host == null) {
                string message = string.Format(ZenvoNor.ActionSequence.Resource.Part_ArgumentException, Resource.Part_ManagerInfo);
                throw new ArgumentNullException(message);}

            // Preference order is a non-empty HostName, then IpAddress, then Url, and the empty
            // string when none is set. For example, an empty HostName with an IpAddress set
            // returns the address's ToString() even if Url is also set.
            if (!String.IsNullOrEmpty(host.HostName))
                return host.HostName;
            if (host.IpAddress != null)
                return host.IpAddress.ToString();
            if (host.Url != null)
                return host.Url.ToString();

            return "";
        }

        /// <summary>
        /// レジストリ値を取得する。
        /// </summary>
        /// <param name="registryPath">レジストリパス</param>
        /// <param name="key">キー名</param>
        /// <param name="defaultValue">既定値</param>
        public static object GetValue(string registryPath, string key, object defaultValue)
        {
            // value starts as defaultValue so that the default is returned whenever the read does
            // not succeed.
            object value = defaultValue;

            // The path is opened under HKEY_LOCAL_MACHINE. OpenSubKey returns null for a missing
            // subkey, and a using block accepts a null resource.
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(registryPath))
            {
                try
                {
                    // RegistryKey.GetValue returns defaultValue when the named value is absent.
                    // Any exception, including the one raised when the subkey is missing and
                    // registryKey is null, is swallowed, so the caller then gets defaultValue.
                    value = registryKey.GetValue(key, defaultValue);
                }
                catch { }
            }

            return value;
        }

        /// <summary>
        /// ESXiサーバーであるかを取得する。
        /// </summary>
        /// <param name="machine">マシン概要</param>
        /// <returns>ESXiサーバーならtrue、それ以外はfalse</returns>
        public static bool IsESXiServer(Machine machine)
        {
            // Every bit of ManagementServerMask must be set on machine.Type, and any other machine
            // returns false without a database lookup. The manager found for the machine must
            // exist and its ProductName must equal the literal exactly, because == is an ordinal,
            // case-sensitive comparison.
            if (((machine.Type & MachineType.ManagementServerMask) == MachineType.ManagementServerMask))
            {
                Manager manager = DataAccess.Manager.Find(machine);

                return manager != null && manager.ProductName == "VMware ESXi";
            }

            return false;
        }

        /// <summary>
        /// VMware専用プロパティを保持しているかどうかを判定する
        /// </summary>
        public static bool IsVMwareCustomize(Scenario template)
        {
            // Only the presence of the key matters, not its value. GetOperationType, IsNeedSysprep
            // and IsSupportCustomize all branch on this check.
            return template.ExtendedParameters.ContainsKey("VMwareCustomize");
        }

        /// <summary>
        /// シナリオがサーバグループに関連付けられているかどうか
        /// </summary>
        /// <param name="scenario">シナリオオブジェクト</param>
        /// <returns>存在する場合は true, ない場合は false</returns>
        public static bool IsScenarioReleatedServerGroup(Scenario scenario)
        {
            // Each call opens its own transaction, only reads, and disposes the transaction on
            // return without a commit.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Scenario dao = session.GetDao<Dao.Scenario>();
                return dao.IsRelated(scenario);
            }
        }

        /// <summary>
        /// シナリオがサーバに関連付けられているかどうか
        /// </summary>
        /// <param name="scenario">シナリオオブジェクト</param>
        /// <returns>存在する場合は true, ない場合は false</returns>
        public static bool IsScenarioReleatedServerDefiniton(Scenario scenario)
        {
            // Runs the same dao.IsRelated(scenario) query as IsScenarioReleatedServerGroup, so
            // both methods return the same answer for a given scenario.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Scenario dao = session.GetDao<Dao.Scenario>();
                return dao.IsRelated(scenario);
            }
        }

        /// <summary>
        /// 配備指定に使うシナリオ(始動合図可能なしのnetboot)が登録されているかどうか。
        /// </summary>
        /// <param name="vm">仮想マシン</param>
        /// <param name="serverGroup">サーバグループ</param>
        /// <param name="serverDefinition">サーバ</param>
        /// <returns>存在する場合は true, ない場合は false</returns>
        public static bool IsRegisterDPMRestoreScenario(Machine vm, ServerGroup serverGroup, ServerDefinition serverDefinition)
        {
            // The three arguments are checked in the order vm, serverGroup, serverDefinition
            // before any scenario lookup is made.
            if (vm == null) {
                string message = string.Format(ZenvoNor.ActionSequence.Resource.Part_ArgumentException, Resource.Part_MachineInfo);
                throw new ArgumentNullException(message);}

            if (serverGroup == null) {
                string message = string.Format(ZenvoNor.ActionSequence.Resource.Part_ArgumentException, Resource.Part_ServerGroupInfo);
                throw new ArgumentNullException(message);}

            if (serverDefinition == null) {
                string message = string.Format(ZenvoNor.ActionSequence.Resource.Part_ArgumentException, Resource.Part_ServerDefinitionInfo);
                throw new ArgumentNullException(message);}

            // 仮想マシン
            foreach (Scenario scenario in DataAccess.Scenario.Enumerate(vm))
            {
                // The search order is the VM's own scenarios, then the parent server group if
                // there is one, then the server group, then the server definition. The first
                // restore scenario found ends the search with true and a WARN log saying where it
                // was found.
                if (VMOperationUtil.IsRestoreDPMScenario(scenario))
                {
                    PartsLog.Logger(DLevel.WARN, "{0} is registerd with Machine Model({1}).", scenario.Name, vm.Name);
                    return true;
                }
            }
            // 親グループ(サーバ)
            if (serverGroup.ParentGroupId != Guid.Empty)
            {
                // Only one parent level is examined here, whereas GetDPMIPAddressInScenario and
                // IsRegisterDPMSetting(ServerGroup) walk every ancestor up to the root.
                foreach (Scenario scenario in DataAccess.Scenario.Enumerate(DataAccess.ServerGroup.GetParent(serverGroup)))
                {
                    if (VMOperationUtil.IsRestoreDPMScenario(scenario))
                    {
                        PartsLog.Logger(DLevel.WARN, "{0} is registerd with ServerGroup Model({1}).", scenario.Name, serverGroup.Name);
                        return true;
                    }
                }
            }
            // サーバ
            foreach (Scenario scenario in DataAccess.Scenario.Enumerate(serverGroup))
            {
                if (VMOperationUtil.IsRestoreDPMScenario(scenario))
                {
                    PartsLog.Logger(DLevel.WARN, "{0} is registerd with ServerGroup Model({1}).", scenario.Name, serverGroup.Name);
                    return true;
                }
            }
            // サーバ定義
            foreach (Scenario scenario in DataAccess.Scenario.Enumerate(serverDefinition))
            {
                if (VMOperationUtil.IsRestoreDPMScenario(scenario))
                {
                    PartsLog.Logger(DLevel.WARN, "{0} is registerd with ServerDefinition Model({1}).", scenario.Name, serverDefinition.HostName);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// DPMシナリオかどうか
        /// </summary>
        /// <param name="scenario"></param>
        /// <returns></returns>
        public static bool IsInstallorRestoreDPMScenario(Scenario scenario)
        {
            // A null scenario gives false rather than an exception. The type test requires every
            // bit of ScenarioType.DPM to be set.
            if (scenario == null)
            {
                return false;
            }

            // シナリオ種別
            if ((scenario.Type & ScenarioType.DPM) == ScenarioType.DPM)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// DPM配備指定&netbootシナリオかどうか
        /// </summary>
        /// <param name="scenario"></param>
        /// <returns></returns>
        public static bool IsRestoreDPMScenario(Scenario scenario)
        {
            // Same pattern as IsInstallorRestoreDPMScenario but with the RestoreDPM flag, and
            // IsRegisterDPMRestoreScenario uses it for each scenario it enumerates.
            if (scenario == null)
            {
                return false;
            }

            // シナリオ種別
            if ((scenario.Type & ScenarioType.RestoreDPM) == ScenarioType.RestoreDPM)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// モデルを再読みして返す
        /// </summary>
        /// <typeparam name="TModel">モデルの型</typeparam>
        /// <typeparam name="TDao">ダオの型</typeparam>
        /// <param name="model">モデル</param>
        /// <returns>再読みしたモデル(nullが渡された場合はnullを戻す)</returns>
        public static TModel RefreshModel<TModel, TDao>(TModel model) where TModel : ModelBase where TDao : Dao.Element<TModel>
        {
            // A null model, or one with an empty ElementId, is returned unchanged without a
            // database read.
            if (model == null ||
                model.ElementId == Guid.Empty)
            {
                return model;
            }

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                TDao dao = session.GetDao<TDao>();
                // A fresh copy is read by ElementId through TDao in a new transaction. The model
                // passed in is not modified, so callers must use the return value.
                TModel modelNew = dao.Read(model.ElementId);

                if (modelNew == null)
                {
                    // When the record no longer exists the result is default(TModel), which is
                    // null, so callers must handle null even after passing a non-null model.
                    return default(TModel);
                }

                PartsLog.Logger(DLevel.INFO, string.Format("Refresh (reloaded object) : {0}", modelNew.ElementId));

                return modelNew;
            }
        }

        /// <summary>
        /// 指定したマシンが、マスタVMであるかを判定する。
        /// </summary>
        /// <param name="machine">マスタVMと判定する対象のマシン。</param>
        /// <param name="template">マスタVMであった場合に、対応するシナリオ</param>
        /// <returns>マスタVMであった場合trueを戻す。</returns>
        public static bool IsMasterVM(Machine machine, out Scenario template)
        {
            // The out parameter is set first so that it is null on every false path, including the
            // early argument check.
            template = null;

            if (machine == null ||
                machine.Identifier == Guid.Empty)
            {
                return false;
            }

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The enumeration is copied into a List inside the transaction, so it runs before
                // the session is disposed. When several scenarios name this machine as master,
                // only the first one in DAO order is reported.
                var tmpls = new List<Scenario>(
                    session.GetDao<Dao.Scenario>().EnumerateByMasterMachine(machine));
                if (tmpls.Count > 0)
                {
                    template = tmpls[0];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定したマシンが、マスタレプリカVMであるかを判定する。
        /// </summary>
        /// <param name="machine">マスタレプリカVMと判定する対象のマシン。</param>
        /// <param name="image">マスタレプリカVMであった場合に、対応するイメージ。</param>
        /// <returns>マスタレプリカVMであった場合trueを戻す。</returns>
        /// <remarks>
        /// 対応するイメージは、マシンに関連しているリソースに紐づくイメージと照合する。
        /// </remarks>
        public static bool IsMasterReplicaVM(Machine machine, out ScenarioImage image)
        {
            // The out parameter starts as null so that every false return leaves it null.
            image = null;

            if (machine == null ||
                machine.Identifier == Guid.Empty)
            {
                return false;
            }

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                var images = new List<ScenarioImage>(
                    session.GetDao<Dao.ScenarioImage>().Enumerate(machine));
                // Exactly one related image is required, and zero or several images give false.
                if (images.Count != 1)
                {
                    return false;
                }

                // The image's Location must equal the machine's Location ignoring case, because
                // the third argument of string.Compare is true. For example, locations that differ
                // only in letter case still match and the image is returned.
                if (string.Compare(images[0].Location, machine.Location, true) == 0)
                {
                    image = images[0];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///  既存ファイルが指定されているかどうか
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public static bool IsSpecifiedExistFile(StorageProfile profile)
        {
            // A profile refers to an existing file only when both Name and Location contain
            // non-whitespace text. For example, a Name that is set with a Location of only spaces
            // gives false.
            return !String.IsNullOrWhiteSpace(profile.Name) && !String.IsNullOrWhiteSpace(profile.Location);
        }

        /// <summary>
        /// 指定したVirtualMachineに対してロックを掛ける。
        /// vmがnullの場合は実施しない
        /// </summary>
        /// <param name="caller"></param>
        /// <param name="vm">仮想マシン</param>
        /// <param name="lockType">読み込みロック／書き込みロック</param>
        /// <param name="timeout">タイムアウト時間を秒単位で指定する。</param>
        public static void LockResourceForVM(PartBase caller, Machine vm, ASLockManager.LockAction lockType, int timeout = int.MaxValue)
        {
            // A null vm is a no-op, so callers may call this without checking first.
            if (vm == null)
            {
                return;
            }

            PartsLog.Logger(DLevel.TRACE, "Try to lock for VM={0} (timeout = {1}).", vm.Name, timeout);

            // Polling loop: each pass checks cancellation, then elapsed time against timeout in
            // seconds, then tries the lock. With the default int.MaxValue the loop in practice
            // waits until the lock is granted or the caller is canceled.
            var beginTime = DateTime.Now;
            while(true)
            {
                // Cancellation is checked before the timeout, so a canceled caller gets
                // CancelException even when the time has also run out.
                if (caller.IsCanceled)
                {
                    throw new CancelException();
                }

                // Elapsed time is measured with DateTime.Now from the first pass, and the
                // exception is thrown only once it strictly exceeds timeout. For example, with
                // timeout 5 and a lock that stays held, there are about five or six tries spaced
                // one second apart before TimeoutException.
                if ((DateTime.Now - beginTime).TotalSeconds > timeout)
                {
                    string message = string.Format("Could not lock for vm({0}).", vm.Name);
                    throw new TimeoutException(message);
                }

                try
                {
                    caller.LockTarget.LockResource(vm.Identifier, lockType, true);
                    PartsLog.Logger(DLevel.TRACE, "target machine was locked. (machine={0}, id={1})",
                                    vm.Name, vm.Identifier);
                    return;
                }
                catch (ReserveResourceException)
                {
                    // Only ReserveResourceException is retried, after a one-second sleep, and any
                    // other exception from LockResource reaches the caller at once.
                    Thread.Sleep(1000);
                    continue;
                }
            }
        }

        /// <summary>
        /// 指定したネットワーク機器に対してロックを掛ける。
        /// networkDeviceがnullの場合は実施しない
        /// </summary>
        /// <param name="caller"></param>
        /// <param name="networkDevice">ネットワーク機器</param>
        /// <param name="lockType">読み込みロック／書き込みロック</param>
        /// <param name="timeout">タイムアウト時間を秒単位で指定する。</param>
        /// <param name="dbLock">DBロックを使用するか</param>
        public static void LockResourceDetailForSwitch(PartBase caller, NetworkDevice networkDevice, ASLockManager.LockAction lockType, int timeout, bool dbLock)
        {
            // A null device is a no-op, like a null vm in LockResourceForVM.
            if (networkDevice == null)
            {
                return;
            }

            PartsLog.Logger(DLevel.TRACE, "Try to lock for NetworkDevice={0} (timeout = {1}).", networkDevice.Name, timeout);

            var beginTime = DateTime.Now;
            while(true)
            {
                if (caller.IsCanceled)
                {
                    throw new CancelException();
                }

                if ((DateTime.Now - beginTime).TotalSeconds > timeout)
                {
                    String message = string.Format("Could not lock for NetworkDevice({0}).", networkDevice.Name);
                    throw new TimeoutException(message);
                }

                try
                {
                    // dbLock is passed to LockResourceDetail and also decides below whether a
                    // ReserveResourceException is retried.
                    caller.LockTarget.LockResourceDetail(networkDevice.Identifier, lockType, dbLock);
                    PartsLog.Logger(DLevel.TRACE, "target NetworkDevice was locked. (networkDevice={0}, id={1})",
                                    networkDevice.Name, networkDevice.Identifier);
                    return;
                }
                catch (ReserveResourceException)
                {
                    // ReserveResourceException is retried after one second only when dbLock is
                    // true. With dbLock false it is rethrown at once, with no further attempt.
                    if (dbLock)
                    {
                        //DBで排他を掛けている場合はwaitを挟む
                        Thread.Sleep(1000);
                        continue;
                    }
                    else
                    {
                        //他でも排他が掛かっているのでwaitを挟まない
                        throw;
                    }
                }
                catch (LockResourceException)
                {
                    // LockResourceException is retried after one second whatever dbLock is. Each
                    // retry still passes the cancel and timeout checks at the top of the loop.
                    Thread.Sleep(1000);
                    continue;
                }
            }
        }

        /// <summary>
        /// EdgeCache複製元VMを取得する
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        internal static Machine GetRelatedEdgeCacheVM(Machine vm)
        {
            // EdgeCache複製先VMではない
            if ((vm.MachineSubType & MachineSubType.EdgeCacheVM) != MachineSubType.EdgeCacheVM)
            {
                // Only VMs carrying every EdgeCacheVM subtype bit are considered, and any other VM
                // returns null without a database read.
                return null;
            }
            // Candidates are the other VMs that share at least one disk with this VM, as returned
            // by GetSharedVMs.
            List<Machine> sharedVMs = GetSharedVMs(vm);
            if(sharedVMs.Count== 0)
            {
                return null;
            }
            // EdgeCache複製元/複製先でないVMを排除する
            sharedVMs.RemoveAll(m => !((m.MachineSubType & MachineSubType.EdgeCacheReplicaVm) == MachineSubType.EdgeCacheReplicaVm));
            // Exactly one replica must remain, so none and several both give null. Example:
            // sharing VMs A (replica) and B (plain) give A, while A (replica) and C (replica) give
            // null.
            if (sharedVMs.Count != 1)
            {
                return null;
            }
            return sharedVMs[0];
        }

        /// <summary>
        /// 指定したVMが使用しているLun配下のVMを取得する
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        internal static List<Machine> GetSharedVMs(Machine vm)
        {
            // The session is opened inside try and disposed in finally, so it is released on every
            // exit, including exceptions thrown by the DAO calls.
            Transaction session = null;
            Dao.DiskPartition diskDao;
            List<DiskPartition> disks;
            try
            {
                session = Cmdb.Default.GetTransaction();
                Dao.Machine machineDao = session.GetDao<Dao.Machine>();
                diskDao = session.GetDao<Dao.DiskPartition>();
                // 指定したVMのHardDiskを取得
                disks = new List<DiskPartition>(diskDao.Enumerate(vm));
                List<Machine> machines = new List<Machine>();
                // HardDiskに紐づいているVMを取得
                disks.ForEach(disk =>
                {
                    // 1件も取得できないことはない
                    machines.AddRange(machineDao.Enumerate(disk));
                });
                // 一致VMIDを除外する
                machines.RemoveAll(m => m.Identifier == vm.Identifier);
                // 結果を返却
                Dictionary<Guid, Machine> sharedVMs = new Dictionary<Guid, Machine>();
                // The dictionary keyed by Identifier keeps the first instance of each machine. For
                // example, a VM sharing both disk d1 and disk d2 with vm is collected twice but
                // returned once.
                machines.ForEach(m =>
                {
                    if (sharedVMs.ContainsKey(m.Identifier) == false)
                    {
                        sharedVMs.Add(m.Identifier, m);
                    }
                });

                // The list is empty when vm has no disks or no other machine uses them.
                return new List<Machine>(sharedVMs.Values);
            }
            finally
            {
                if (session != null)
                {
                    session.Dispose();
                }
            }
        }

        /// <summary>
        /// 引数で指定されたホストが示すホストプロファイルを返却する。
        /// </summary>
        /// <param name="servDef">ホスト</param>
        /// <returns>ホストが適用しているホストプロファイル</returns>
        internal static CustomProfile GetHostProfile(ServerDefinition servDef)
        {
            // データを取得する
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.CustomProfile dao = session.GetDao<Dao.CustomProfile>();

                // ホスト、及びホストグループ、及び、台数定義より、ホストプロファイルをアサインする
                return dao.GetCustomProfile(null, servDef);
            }
        }

        /// <summary>
        /// 引数で指定されたホストが示すホストプロファイルを返却する。
        /// </summary>
        /// <param name="servDef">ホスト</param>
        /// <param name="modelGroup">実行時サーバーグループ</param>
        /// <returns>ホストが適用しているホストプロファイル</returns>
        internal static CustomProfile GetHostProfile(ServerDefinition servDef, ServerGroup modelGroup)
        {
            // データを取得する
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.CustomProfile dao = session.GetDao<Dao.CustomProfile>();

                // ホスト、及びホストグループ、及び、台数定義より、ホストプロファイルをアサインする
                return dao.GetCustomProfile(null, servDef, modelGroup);
            }
        }

        /// <summary>
        /// 引数で指定されたシナリオが示すホストプロファイルを返却する。
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="scenario">シナリオ</param>
        /// <returns>ホストプロファイル</returns>
        internal static CustomProfile GetHostProfile(Transaction session, Scenario scenario)
        {
            // ホストプロファイルクラス
            Dao.CustomProfile dao = session.GetDao<Dao.CustomProfile>();

            // Uses the caller's transaction and leaves its lifetime, commit and disposal to the
            // caller.
            return dao.GetCustomProfile(scenario);
        }

        /// <summary>
        /// カスタム情報をホストプロファイルへ設定する
        /// </summary>
        /// <param name="customProfile">ホストプロファイル</param>
        /// <param name="group">実行時サーバーグループ</param>
        /// <param name="model">台数</param>
        /// <param name="host">ホスト</param>
        /// <param name="machine">マシン</param>
        internal static void SetCustomPropertyToHostProfile(CustomProfile customProfile, ServerGroup group, ServerGroup model, ServerDefinition host, Machine machine)
        {
            // A null profile is a no-op.
            if (customProfile == null)
            {
                return;
            }

            // カスタムプロパティ一式の取得
            foreach (CustomProperty customProperty in DataAccess.CustomProperty.EnumerateModel(host, model, group, machine, CustomPropertyType.All))
            {
                // Properties are appended after any already in CustomProperties, so calling this
                // twice on the same profile adds the set twice.
                customProfile.CustomProperties.Add(customProperty);
            }
        }

        /// <summary>
        /// マシンが持つホストプロファイルを取得する。
        /// </summary>
        /// <param name="machine">マシン</param>
        /// <returns>ホストプロファイル</returns>
        internal static CustomProfile GetHostProfile(Machine machine)
        {
            // データを取得する
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // 配備先の台数情報
                ServerDefinition servDef = session.GetDao<Dao.ServerDefinition>().Read(machine);
                // Both the server definition and the running group must exist, or null is
                // returned. The GetHostProfile call below opens a second transaction while this
                // one is still open.
                if (servDef == null) return null;

                // 配備先の台数の位置するグループ
                ServerGroup group = session.GetDao<Dao.ServerGroup>().GetRunning(machine);
                if (group == null) return null;

                // ホストプロファイルを取得する
                return GetHostProfile(servDef, group);
            }
        }

        /// <summary>
        /// マシンが持つマシンプロファイルを取得する。
        /// </summary>
        /// <param name="machine">マシン</param>
        /// <returns>マシンプロファイル</returns>
        internal static MachineProfile GetMachineProfile(Machine machine)
        {
            // A null machine returns null without opening a transaction.
            if (machine == null)
            {
                return null;
            }

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                return session.GetDao<Dao.MachineProfile>().GetMachineProfile(machine);
            }
        }

        /// <summary>
        /// サーバと台数情報からマシンプロファイルを取得する。
        /// </summary>
        /// <param name="def">サーバ</param>
        /// <param name="model">台数</param>
        /// <returns>マシンプロファイル</returns>
        internal static MachineProfile GetMachineProfile(ServerDefinition def, ServerGroup model)
        {
            // Either argument being null gives null, and no lookup is made.
            if (def == null || model == null)
            {
                return null;
            }

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                return session.GetDao<Dao.MachineProfile>().GetMachineProfile(def, model, true);
            }
        }

        /// <summary>
        /// シナリオからマシンプロファイルを取得する。
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="scenario">シナリオ</param>
        /// <returns>マシンプロファイル</returns>
        internal static MachineProfile GetMachineProfile(Transaction session, Scenario scenario)
        {
            // Uses the caller's transaction, like GetHostProfile(Transaction, Scenario).
            Dao.MachineProfile dao = session.GetDao<Dao.MachineProfile>();
            return dao.GetMachineProfileByScenario(scenario);
        }

        /// <summary>
        /// ストレージプロファイルの取得
        /// </summary>
        /// <param name="machineProfile">マシンプロファイル</param>
        /// <returns>既存ファイルが指定された仮想ディスクのストレージプロファイル</returns>
        internal static StorageProfile GetSpecifiedExistDisk(MachineProfile machineProfile)
        {
            // Returns the first storage profile, in stored order, that is virtual and names an
            // existing file, meaning Name and Location are both non-blank. A null machine profile
            // or no match gives null.
            return machineProfile == null
                       ? null
                       : machineProfile.StorageProfiles
                             .Where(s => s.Type.Equals(StorageType.Virtual))
                             .Where(s => IsSpecifiedExistFile(s))
                             .FirstOrDefault();
        }

        /// <summary>
        /// 引数で指定されたマシンプロファイルをManagerにインストール後の形式に変換する
        /// </summary>
        /// <param name="profile"></param>
        internal static void ConvertMachineProfileAfterInitialized(MachineProfile profile)
        {
            // Sets ActiveState to true on each network profile of the object passed in. Nothing is
            // saved here, so the change lives only in that object.
            if (profile == null)
            {
                return;
            }

            foreach (var nic in profile.NetworkProfiles)
            {
                nic.ActiveState = true;
            }
        }

        /// <summary>
        /// マシンアクセス実績を追加
        /// </summary>
        /// <param name="caller"></param>
        /// <param name="vm"></param>
        /// <param name="beforeProfile"></param>
        /// <param name="afterInitialized"></param>
        internal static void ModifyMachineAccessHistory(PartBase caller, Machine vm, MachineProfile beforeProfile,  bool afterInitialized)
        {
            // A null vm is rejected with ArgumentException, unlike the lock helpers, which treat
            // null as a no-op.
            if (vm == null)
            {
                throw new ArgumentException("vm parameter is invalid.");
            }

            //VMの最新MachineProfile
            MachineProfile profile = VMOperationUtil.GetMachineProfile(vm);
            if (profile == null)
            {
                caller.Logger(DLevel.WARN, " MachineProfile is Invalid.");
                return;
            }

            // When afterInitialized is true, the NICs of the after-image are marked active before
            // it is compared with beforeProfile.
            if (afterInitialized)
            {
                ConvertMachineProfileAfterInitialized(profile);
            }
            var history = new MachineAccessHistoryControl(caller, vm, beforeProfile, profile);
            // MachineAccessHistoryControl receives the caller, the VM, the before profile and the
            // after profile, and Modify writes the history from them.
            history.Modify();
        }

        /// <summary>
        /// DPMサーバのIPアドレスが登録されているか確認する
        /// サーバーグループか親サーバーグループに登録されているか
        /// </summary>
        /// <param name="group">対象のサーバグループ</param>
        /// <returns></returns>
        internal static bool IsRegisterDPMSetting(ServerGroup group)
        {
            // Recursive search: true when this group or any ancestor has DpmManagerIpAddress set.
            // Each step reads one parent from the database. Example: group G with no address under
            // parent P with an address gives true.
            if (group == null)
            {
                return false;
            }

            // DPM
            if (group.DpmManagerIpAddress != null)
            {
                return true;
            }

            // 親サーバーグループ(サーバ)
            if (group.ParentGroupId != Guid.Empty)
            {
                ServerGroup parentGroup = DataAccess.ServerGroup.GetParent(group);
                // If GetParent returns null, the recursive call reaches the null check above and
                // returns false.
                return IsRegisterDPMSetting(parentGroup);
            }

            return false;
        }

        /// <summary>
        /// DPMサーバのIPアドレスが登録されているか確認する
        /// </summary>
        /// <param name="group">サーバグループ</param>
        /// <param name="definition">サーバ</param>
        /// <param name="registFlag">gruoupにDPMサーバを登録を行うか</param>
        /// <returns></returns>
        internal static bool IsRegisterDPMSetting(ServerGroup group, ServerDefinition definition, bool registFlag)
        {
            // group_orig starts as group and may be replaced by its parent below. The lock is on
            // this ServerGroup object, so it only orders callers that share the same instance. A
            // null group reaches lock and throws, whereas the four-argument overload returns false
            // first.
            ServerGroup group_orig = group;
            lock (group)
            {
                // DPM
                if (VMOperationUtil.IsRegisterDPMSetting(group))
                {
                    PartsLog.Logger(DLevel.TRACE, "DPM Server is set in group.");
                    return true;
                }

                // No manager is passed, so whether the template counts as VC is decided inside
                // GetDPMIPAddress by IsVCTemplate.
                IPAddress ip = GetDPMIPAddress(group, definition, null);
                if (ip != null)
                {
                    PartsLog.Logger(DLevel.TRACE, "DPM Server is {0}", ip);

                    // 親サーバーグループ(サーバ)
                    if (Utility.IsModel(group.Type) && group.SubType == ServerGroupSubType.Server && group_orig.ParentGroupId != Guid.Empty)
                    {
                        group_orig = DataAccess.ServerGroup.GetParent(group_orig);
                    }

                    // With registFlag false nothing is written, but the method still returns true
                    // once an address is found. CheckDpmRegistableName uses this read-only mode.
                    if (registFlag)
                    {
                        PartsLog.Logger(DLevel.TRACE, "DPM Server({0}) set to group({1}).", ip.ToString(), group.Name);

                        // DB登録
                        using (Transaction session = Cmdb.Default.GetTransaction())
                        {
                            // group_orig is reloaded from the database before the address is set,
                            // so Update writes the current stored values plus the new address. The
                            // change is committed within this same transaction.
                            session.GetDao<Dao.ServerGroup>().Reload(group_orig);
                            Dao.ServerGroup dao = session.GetDao<Dao.ServerGroup>();
                            group_orig.DpmManagerIpAddress = ip;
                            dao.Update(group_orig, false);
                            session.Commit();
                        }
                    }
                    // true is returned whether or not the address was written, since it reports
                    // that an address exists.
                    return true;
                }
            }

            // 紐付けなし
            PartsLog.Logger(DLevel.TRACE, "No DPM Server.");
            // Reached when GetDPMIPAddress returned null, whether because no source had an address
            // or because the sources disagreed.
            return false;
        }

        /// <summary>
        /// DPMサーバのIPアドレスが登録されているか確認する
        /// </summary>
        /// <param name="group">サーバグループ</param>
        /// <param name="definition">サーバ</param>
        /// <param name="manager">VMSマネージャ</param>
        /// <param name="registFlag">gruoupにDPMサーバを登録を行うか</param>
        /// <returns></returns>
        internal static bool IsRegisterDPMSetting(ServerGroup group, ServerDefinition definition, Manager manager, bool registFlag)
        {
            // Same steps as the three-argument overload, but a null group returns false before the
            // lock. The manager is also passed to GetDPMIPAddress, so its type can decide the
            // VC-template case.
            ServerGroup group_orig = group;
            // 処理対象グループ取得チェック
            if (group == null)
            {
                PartsLog.Logger(DLevel.TRACE, "No group specified.");
                return false;
            }

            lock (group)
            {
                // DPM
                if (VMOperationUtil.IsRegisterDPMSetting(group))
                {
                    PartsLog.Logger(DLevel.TRACE, "DPM Server is set in group.");
                    return true;
                }

                // DPM
                IPAddress ip = GetDPMIPAddress(group, definition, manager);
                if (ip != null)
                {
                    PartsLog.Logger(DLevel.TRACE, "DPM Server is {0}", ip);

                    // 親サーバーグループ(サーバ)
                    if (Utility.IsModel(group.Type) && group.SubType == ServerGroupSubType.Server && group_orig.ParentGroupId != Guid.Empty)
                    {
                        group_orig = DataAccess.ServerGroup.GetParent(group_orig);
                    }

                    if (registFlag)
                    {
                        PartsLog.Logger(DLevel.TRACE, "DPM Server({0}) set to group({1}).", ip.ToString(), group.Name);

                        // DB登録
                        using (Transaction session = Cmdb.Default.GetTransaction())
                        {
                            session.GetDao<Dao.ServerGroup>().Reload(group_orig);
                            Dao.ServerGroup dao = session.GetDao<Dao.ServerGroup>();
                            group_orig.DpmManagerIpAddress = ip;
                            dao.Update(group_orig, false);
                            session.Commit();
                        }
                    }
                    return true;
                }
            }

            // 紐付けなし
            PartsLog.Logger(DLevel.TRACE, "No DPM Server.");
            return false;
        }

        /// <summary>
        /// DPMサーバのIPアドレスを取得する
        /// ScenarioImageは非対応
        /// </summary>
        /// <param name="group">サーバグループ</param>
        /// <param name="definition">サーバ</param>
        /// <param name="vmsManager">VMSマネージャ</param>
        /// <returns></returns>
        internal static IPAddress GetDPMIPAddress(ServerGroup group, ServerDefinition definition, Manager vmsManager)
        {
            // The sources are tried in order: SystemDispatch scenarios on the server definition,
            // then those on the group and its ancestors, then every management manager. Any
            // disagreement within a source, or between host and group, returns null at once
            // instead of moving on to the next source.
            IPAddress ip = null;

            // サーバへの確認
            if (definition != null)
            {
                PartsLog.Logger(DLevel.TRACE, "Search scenario in host.");

                // サーバ
                foreach (Scenario scenario in DataAccess.Scenario.Enumerate(definition))
                {
                    // Within the definition's SystemDispatch scenarios, every manager of the
                    // management type must report the same IpAddress, and the first conflict
                    // returns null. ip stays null when there are no such managers.
                    if ((scenario.Type & ScenarioType.SystemDispatch) == ScenarioType.SystemDispatch)
                    {
                        foreach (Manager manager in DataAccess.Manager.Enumerate(scenario))
                        {
                            if (manager.Type == ManagerType.CALTETIX_ESMPRO_Manager_Management)
                            {
                                if(ip == null)
                                {
                                    ip = manager.IpAddress;
                                }
                                else if (ip.Equals(manager.IpAddress) == false)
                                {
                                    PartsLog.Logger(DLevel.TRACE, "No DPM Server identified.");
                                    return null;
                                }
                            }
                        }
                    }
                }

                PartsLog.Logger(DLevel.TRACE, "DPM Server is {0}.", (ip != null) ? ip.ToString() : "none");
            }

            // サーバーグループ(サーバ)
            List<IPAddress> ipInGroup = GetDPMIPAddressInScenario(group);
            // When the host gave an address, every group address must equal it, and an empty group
            // list keeps the host address. Example: host X with group [X, X] gives X, while [X, Y]
            // gives null.
            if (ip != null)
            {
                foreach (IPAddress ipInGroupAddress in ipInGroup)
                {
                    if (ip.Equals(ipInGroupAddress) == false)
                    {
                        PartsLog.Logger(DLevel.TRACE, "No DPM Server identified.");
                        return null;
                    }
                }
                PartsLog.Logger(DLevel.TRACE, "DPM Server is {0} by scenario in host.", ip.ToString());
                return ip;
            }
            else if (ipInGroup.Count == 1)
            {
                PartsLog.Logger(DLevel.TRACE, "DPM Server is {0} by scenario in group.", ipInGroup[0].ToString());
                return ipInGroup[0];
            }
            else if (ipInGroup.Count > 1)
            {
                // With several group addresses, all must equal the first one. For example, [Y, Y,
                // Y] gives Y, while [Y, Z] gives null without a log entry.
                for (int num = 1; num < ipInGroup.Count; num++)
                {
                    if (ipInGroup[0].Equals(ipInGroup[num]) == false)
                    {
                        // うち一つでも一致しないものがあれば登録しない
                        return null;
                    }
                }
                PartsLog.Logger(DLevel.TRACE, "DPM Server is {0} by scenarios in group.", ipInGroup[0].ToString());
                return ipInGroup[0];
            }

            // ESMPROへの確認
            PartsLog.Logger(DLevel.TRACE, "DPM Server is identified by subsystem.");

            bool isVCTemplate = false;
            if (vmsManager != null)
            {
                // A VirtualCenter manager, or a VMS manager with any VirtualCenter among the
                // managers enumerated for it, marks the template as VC. In that case the
                // system-wide lookup is skipped and null is returned.
                if (vmsManager.Type == ManagerType.VirtualCenter)
                {
                    isVCTemplate = true;
                }
                else if (vmsManager.Type == ManagerType.VMS)
                {
                    // BladeSystemのGEではVMSの後にVirtualCenteがつながれることがあるため考慮
                    foreach (Manager topManager in DataAccess.Manager.Enumerate(vmsManager))
                    {
                        if (topManager.Type == ManagerType.VirtualCenter)
                        {
                            isVCTemplate = true;
                        }
                    }
                }
            }
            else
            {
                // With no manager given, the VC decision comes from the scenarios through
                // IsVCTemplate.
                isVCTemplate = IsVCTemplate(group, definition);
            }

            if (isVCTemplate == false)
            {
                // VC配備用のテンプレートの場合はなし。
                foreach (Manager manager_mac in DataAccess.Manager.Enumerate(ManagerType.CALTETIX_ESMPRO_Manager_Management))
                {
                    // Every manager of the management type in the whole system must share one
                    // address. When there are none, ip stays null, and when two addresses differ,
                    // the method returns null.
                    if (ip == null)
                    {
                        ip = manager_mac.IpAddress;
                    }
                    else if (ip.Equals(manager_mac.IpAddress) == false) 
                    {
                        // ESMPRO MACが複数ある場合は登録しない
                        PartsLog.Logger(DLevel.TRACE, "No DPM Server identified.");
                        return null;
                    }
                }

                if (ip != null) 
                {
                    PartsLog.Logger(DLevel.TRACE, "DPM Server is {0}.", ip.ToString());
                    return ip;
                }
            }
            // Both VC templates and an empty system-wide lookup end here with null.
            return null;
        }

        /// <summary>
        /// サーバーグループに登録されているDPMサーバ配備シナリオのDPMサーバIPアドレス一覧を取得する
        /// ScenarioImageは非対応
        /// </summary>
        /// <param name="group">サーバグループ</param>
        /// <returns></returns>
        public static List<IPAddress> GetDPMIPAddressInScenario(ServerGroup group)
        {
            // The result lists the group's addresses first, then those of each ancestor up to the
            // root. Duplicates are kept, and GetDPMIPAddress only compares the entries, so repeats
            // of one address do not change its result. A null group gives an empty list.
            List<IPAddress> retList = new List<IPAddress>();

            if (group == null)
            {
                return retList;
            }
            while (true)
            {
                // サーバーグループ(サーバ)
                foreach (Scenario scenario in DataAccess.Scenario.Enumerate(group))
                {
                    if ((scenario.Type & ScenarioType.SystemDispatch) == ScenarioType.SystemDispatch)
                    {
                        foreach (Manager manager in DataAccess.Manager.Enumerate(scenario))
                        {
                            if (manager.Type == ManagerType.CALTETIX_ESMPRO_Manager_Management)
                            {
                                retList.Add(manager.IpAddress);
                            }
                        }
                    }
                }

                // 親サーバーグループ(サーバ)
                if (group.ParentGroupId == Guid.Empty)
                {
                    break;
                }
                // The walk moves to the parent, and it stops once a group with an empty
                // ParentGroupId has been processed.
                group = DataAccess.ServerGroup.GetParent(group);
            }
            return retList;
        }

        /// <summary>
        /// VC配備先であるか判断
        /// </summary>
        /// <param name="group"></param>
        /// <param name="definition"></param>
        /// <returns></returns>
        private static bool IsVCTemplate(ServerGroup group, ServerDefinition definition)
        {
            // With both arguments null there is nothing to inspect, so the result is false.
            if (group == null && definition == null)
            {
                return false;
            }

            if (definition != null)
            {
                // サーバ
                foreach (Scenario scenario in DataAccess.Scenario.Enumerate(definition))
                {
                    // The first Vm-typed scenario found decides the result, searched on the
                    // definition first and then on the group and its ancestors. The result is
                    // whether that scenario has the customize key, so a definition scenario
                    // without the key gives false without looking at groups.
                    if ((scenario.Type & ScenarioType.Vm) == ScenarioType.Vm)
                    {
                        return scenario.ExtendedParameters.ContainsKey("VMwareCustomize");
                    }
                }
            }

            if (group != null)
            {
                while (true)
                {
                    // サーバーグループ(サーバ)
                    foreach (Scenario scenario in DataAccess.Scenario.Enumerate(group))
                    {
                        if ((scenario.Type & ScenarioType.Vm) == ScenarioType.Vm)
                        {
                            return scenario.ExtendedParameters.ContainsKey("VMwareCustomize");
                        }
                    }

                    // 親配備対象サーバーグループ(サーバ)
                    if (group.ParentGroupId == Guid.Empty)
                    {
                        break;
                    }
                    group = DataAccess.ServerGroup.GetParent(group);
                }
            }

            return false;
        }

        /// <summary>
        /// テンプレートを取得する
        /// </summary>
        /// <param name="caller"></param>
        /// <param name="modelGroup"></param>
        /// <param name="vmDefinition"></param>
        /// <returns></returns>
        public static Scenario GetTemplate(PartBase caller, ServerGroup modelGroup, ServerDefinition vmDefinition)
        {
            ScenarioCollection executes;

            // The lookup runs under the caller's JobId. A non-zero return code or an empty
            // collection gives null, and otherwise the first scenario is used.
            var tmplIO = new GetTargetGroupAndServerUtl(caller.JobId);
            int ret = tmplIO.GetTemplateIDInGroup(modelGroup, vmDefinition, out executes);
            if (ret != 0)
            {
                return null;
            }

            if (executes.Count <= 0)
            {
                return null;
            }

            return executes[0];
        }

        /// <summary>
        /// ゲストOSカスタマイズのサポート有無を返す
        /// </summary>
        /// <param name="template">シナリオ</param>
        /// <returns>ゲストOSカスタマイズのサポート有無</returns>
        public static bool IsSupportCustomize(Scenario template)
        {
            // Customization is unsupported only for LinkedClone or DiskClone templates without the
            // customize key. Every other template, including types GetOperationType leaves as
            // NONE, gives true.
            if ((template.Type & ScenarioType.LinkedClone) == ScenarioType.LinkedClone)
            {
                if (!IsVMwareCustomize(template))
                {
                    return false;
                }
            }
            else if ((template.Type & ScenarioType.DiskClone) == ScenarioType.DiskClone)
            {
                if (!IsVMwareCustomize(template))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// DPM登録に使えない文字がイメージ名、
        /// マシン名に含まれていないかをチェックする
        /// </summary>
        /// <param name="type">操作種別</param>
        /// <param name="template"></param>
        /// <param name="image"></param>
        /// <param name="source"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool CheckDpmRegistableName(OperationType type, Scenario template, ScenarioImage image, Machine source, out string errorMessage)
        {
            // errorMessage is always assigned and stays empty when the check passes.
            errorMessage = String.Empty;

            // SysPrepを使用しない場合はチェック不要
            if (!IsNeedSysprep(type, template))
            {
                return true;
            }

            // イメージ名のチェック
            if (image.Name.Contains(" "))
            {
                errorMessage = String.Format(Resource.VMOperationUtl_CheckDpmRegistableName_Error, image.Name);
                return false;
            }

            // ホスト名のチェック
            if (source.Name.Contains(" "))
            {
                errorMessage = String.Format(Resource.VMOperationUtl_CheckDpmRegistableName_Error, source.Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// DPM登録に使えない文字がホスト名に含まれていないかをチェックする
        /// </summary>
        /// <param name="group"></param>
        /// <param name="machine"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool CheckDpmRegistableName(ServerGroup group, Machine machine, out string errorMessage)
        {
            errorMessage = String.Empty;

            // Names are checked only when the group or an ancestor already has a DPM address
            // stored, and no address is derived from scenarios here.
            if(!IsRegisterDPMSetting(group))
            {
                return true;
            }

            // ホスト名のチェック
            if (machine.Name.Contains(" "))
            {
                errorMessage = String.Format(Resource.VMOperationUtl_CheckDpmRegistableName_Error, machine.Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// DPM登録に使えない文字がホスト名に含まれていないかをチェックする
        /// </summary>
        /// <param name="group"></param>
        /// <param name="machine"></param>
        /// <param name="definition"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool CheckDpmRegistableName(ServerGroup group, Machine machine, ServerDefinition definition, out string errorMessage)
        {
            errorMessage = String.Empty;

            // Unlike the overload above, this one also derives an address from scenarios and
            // managers. registFlag is false, so the check never writes to the database.
            if (!IsRegisterDPMSetting(group, definition, false))
            {
                return true;
            }

            // ホスト名のチェック
            if (machine.Name.Contains(" "))
            {
                errorMessage = String.Format(Resource.VMOperationUtl_CheckDpmRegistableName_Error, machine.Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// VM用のEsmproのManagedMachineTypeであるかを判断する
        /// </summary>
        /// <param name="machine">Machine</param>
        /// <returns>判断結果</returns>
        public static bool IsMgmtApp(Machine machine)
        {
            // true when either subtype flag is fully set on the machine.
            return IsTaltanorApp(machine) || IsVCenterApp(machine);
        }

        /// <summary>
        /// SSC用のEsmproのManagedMachineTypeであるかを判断する
        /// </summary>
        /// <param name="machine">Machine</param>
        /// <returns>判断結果</returns>
        public static bool IsTaltanorApp(Machine machine)
        {
            return ((machine.MachineSubType & MachineSubType.TALTANOR) == MachineSubType.TALTANOR);
        }

        /// <summary>
        /// VCenter用のEsmproのManagedMachineTypeであるかを判断する
        /// </summary>
        /// <param name="machine">Machine</param>
        /// <returns>判断結果</returns>
        public static bool IsVCenterApp(Machine machine)
        {
            return ((machine.MachineSubType & MachineSubType.VirtualCenter) == MachineSubType.VirtualCenter);
        }

        /// <summary>
        /// マスタレプリカVMであるかを判断する
        /// </summary>
        /// <param name="machine">Machine</param>
        /// <returns>マスタレプリカVMであるか判断結果</returns>
        public static bool IsMasterReplicaVm(Machine machine)
        {
            // Tests the MasterReplicaVm subtype bits, unlike IsMasterReplicaVM, which compares
            // image locations in the database.
            return ((machine.MachineSubType & MachineSubType.MasterReplicaVm) == MachineSubType.MasterReplicaVm);
        }

        /// <summary>
        /// EdgeCacheマスタレプリカVMであるかを判断する
        /// </summary>
        /// <param name="machine">Machine</param>
        /// <returns>マスタレプリカVMであるか判断結果</returns>
        public static bool IsEdgeCacheReplicaVm(Machine machine)
        {
            // Tests the same EdgeCacheReplicaVm bits that GetRelatedEdgeCacheVM uses to filter its
            // candidates.
            return ((machine.MachineSubType & MachineSubType.EdgeCacheReplicaVm) == MachineSubType.EdgeCacheReplicaVm);
        }

        /// <summary>
        /// Scenario情報を取得する
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="identifier">シナリオID</param>
        /// <returns>Scenario情報</returns>
        public static Scenario ReadScenario(Transaction session, Guid identifier)
        {
            // Uses the caller's transaction, and the result is whatever the DAO returns for the
            // identifier.
            Dao.Scenario dao = session.GetDao<Dao.Scenario>();
            return dao.Read(identifier);
        }

        /// <summary>
        /// ManagerからScenario情報を取得する
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="manager">マネージャ情報</param>
        /// <returns>Scenario情報</returns>
        public static Scenario[] GetScenario(Transaction session, Manager manager)
        {
            // マネージャが配下にマネージャを持つ可能性があるモノであるかチェックする
            if (IsVirtualManager(manager))
            {
                // マネージャが持つマネージャを全て取得する
                Manager[] managers = GetManagerByTopManager(session, manager);

                // 取得したマネージャからシナリオを取得る
                return managers.SelectMany(m => GetScenario(session, m)).ToArray();
            }
            else
            {
                // This else branch handles managers that are not virtual, whose scenarios are
                // enumerated directly. A virtual manager instead has its child managers resolved
                // through GetManagerByTopManager, and each child goes through GetScenario again,
                // so nested virtual managers are expanded recursively.
                Dao.Scenario dao = session.GetDao<Dao.Scenario>();
                return dao.Enumerate(manager).ToArray();
            }
        }

        /// <summary>
        /// Machine情報を取得する
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="identifier">マシンID</param>
        /// <returns>Machine情報</returns>
        public static Machine ReadMachine(Transaction session, Guid identifier)
        {
            Dao.Machine dao = session.GetDao<Dao.Machine>();
            return dao.Read(identifier);
        }

        /// <summary>
        /// ManagerからInstalledMachine情報を取得する
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="manager">マネージャ情報</param>
        /// <returns>Machine情報</returns>
        public static Machine ReadInstalledMachine(Transaction session, Manager manager)
        {
            Dao.Machine dao = session.GetDao<Dao.Machine>();
            // The machine is looked up by the manager's InstalledMachineId, the machine the
            // manager runs on.
            return dao.Read(manager.InstalledMachineId);
        }

        /// <summary>
        /// マネージャに紐付くMachine情報を取得する
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="manager">マネージャ情報</param>
        /// <returns>Machine情報</returns>
        public static Machine[] GetMachine(Transaction session, Manager manager)
        {
            Dao.Machine dao = session.GetDao<Dao.Machine>();
            // Enumerates every machine linked to the manager, and GetManagerByTopManager keeps
            // only the VCenter-typed ones from this array.
            return dao.Enumerate(manager).ToArray();
        }

        /// <summary>
        /// Managerが抱えるManager情報を取得する
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="manager">マネージャ情報</param>
        /// <returns>Manager情報</returns>
        public static Manager[] GetManagerByTopManager(Transaction session, Manager manager)
        {
            // マネージャに紐付くマシンの内、マネージャを抱えているマシンを取得する
            return GetMachine(session, manager).Where(m => ((m.Type & MachineType.VCenter) == MachineType.VCenter))
                                               .Select(m => FindManager(session, m))
                                               .ToArray();
        }

        /// <summary>
        /// Machine情報からManager情報を取得する
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="machine">マシン</param>
        /// <returns>Manager情報</returns>
        public static Manager FindManager(Transaction session, Machine machine)
        {
            Dao.Manager dao = session.GetDao<Dao.Manager>();
            // GetManagerByTopManager maps each VCenter-typed machine to its manager through this
            // lookup.
            var ret = dao.Find(machine);
            return ret;
        }

        /// <summary>
        /// Machine情報に紐付くManagerを全て返す
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="machine">マシン</param>
        /// <returns>Manager情報</returns>
        public static Manager[] GetVirtualManager(Transaction session, Machine machine)
        {
            Dao.Manager dao = session.GetDao<Dao.Manager>();
            // Keeps only the managers whose Type is one of those listed in IsVirtualManager.
            return dao.Enumerate(machine).Where(m => IsVirtualManager(m)).ToArray();
        }

        /// <summary>
        /// ScenarioImage情報を取得する
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="identifier">シナリオイメージID</param>
        /// <returns>ScenarioImage情報</returns>
        public static ScenarioImage ReadScenarioImage(Transaction session, Guid identifier)
        {
            Dao.ScenarioImage dao = session.GetDao<Dao.ScenarioImage>();
            return dao.Read(identifier);
        }

        /// <summary>
        /// ScenarioImageと関連の深いMachineを返す
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="image">シナリオイメージ情報</param>
        /// <returns>Machine情報</returns>
        public static Machine GetMasterReplicaVm(Transaction session, ScenarioImage image)
        {
            Dao.Machine dao = session.GetDao<Dao.Machine>();
            // Returns the first replica VM of the image that carries the MasterReplicaVm bits, or
            // null when none does.
            return dao.EnumerateReplicaVM(image).FirstOrDefault(m => IsMasterReplicaVm(m));
        }

        /// <summary>
        /// Machine から 特別な処理を行う必要のあるシナリオを返す
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="machine">仮想マシン情報</param>
        /// <returns>Scenario情報</returns>
        public static Scenario[] GetScenarioByMasterVm(Transaction session, Machine machine)
        {
            Dao.Scenario dao = session.GetDao<Dao.Scenario>();
            // The array is filled while the caller's session is in use, so the result is complete
            // before the caller disposes it.
            return dao.EnumerateByMasterMachine(machine).ToArray();
        }

        /// <summary>
        /// Machine から 特別な処理を行う必要のあるScenarioに対応したScenarioimageを返す
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="machine">仮想マシン情報</param>
        /// <returns>ScenarioImage情報</returns>
        public static ScenarioImage[] GetScenarioImageByMasterVm(Transaction session, Machine machine)
        {
            // イメージの取得
            Dao.ScenarioImage dao = session.GetDao<Dao.ScenarioImage>();
            // Flattens the images of every scenario that names this machine as master into one
            // array, in scenario order.
            return GetScenarioByMasterVm(session, machine).SelectMany(s => dao.Enumerate(s)).ToArray();
        }

        /// <summary>
        /// テンプレートから特別な処理を行う必要のあるScenarioimageを取得
        /// </summary>
        /// <param name="session">トランザクション</param>
        /// <param name="template">Scenario情報</param>
        /// <returns>ScenarioImage情報</returns>
        public static ScenarioImage[] GetScenarioImageByTemplate(Transaction session, Scenario template)
        {
            var dao = session.GetDao<Dao.ScenarioImage>();

            // 対象のシナリオを返す
            return dao.Enumerate(template).ToArray();
        }

        /// <summary>
        /// テンプレートが差分操作に該当しているか
        /// </summary>
        /// <param name="template">テンプレート</param>
        /// <returns>判定結果</returns>
        public static Boolean NeedFrozenReplica(Scenario template)
        {
            OperationType type = VMOperationUtil.GetOperationType(template);
            // Non-short-circuit | gives the same result for these comparisons. Examples:
            // LinkedCreate or LinkedClone gives true, DiskClone without the customize key gives
            // true, DiskClone with the key gives false, and FullClone gives false. Unlike
            // IsNeedSysprep, LinkedCreate counts here.
            return type == OperationType.LinkedCreate
                | type == OperationType.LinkedClone
                | (type == OperationType.DiskClone && !template.ExtendedParameters.ContainsKey("VMwareCustomize"));
        }

        /// <summary>
        /// VirtualManagerであるかを判断する。
        /// </summary>
        /// <param name="manager">マネージャ</param>
        /// <returns>判断結果</returns>
        public static Boolean IsVirtualManager(Manager manager)
        {
            // Exactly six manager types count as virtual. GetScenario, GetVirtualManager and
            // GetScenarioByTopManager rely on this to decide whether to look at child managers.
            return manager.Type == ManagerType.VirtualCenter
                || manager.Type == ManagerType.VirtualCenterStandardVmAddOn
                || manager.Type == ManagerType.VMSStandardEdition
                || manager.Type == ManagerType.VirtualCenterStandardIndependent
                || manager.Type == ManagerType.VirtualCenterStandardEdition
                || manager.Type == ManagerType.SigmaViewVirtualCenter;
        }

        /// <summary>
        /// Managerがインストールされたマシンに紐づく仮想マネージャから
        /// Scenario情報を取得する。
        /// </summary>
        /// <param name="manager">マネージャ情報</param>
        /// <returns>Scenario情報</returns>
        public static Scenario[] GetScenarioByTopManager(Manager manager)
        {
            // Within one transaction, this reads the machine the manager is installed on, then
            // that machine's virtual managers, then their scenarios. ToArray runs before the
            // session is disposed.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // マネージャに紐付くマシン
                Machine machine = ReadInstalledMachine(session, manager);

                // 取得したマネージャが持つマネージャを全て取得する
                Manager[] managers = GetVirtualManager(session, machine);

                // 取得したマネージャからシナリオを取得る
                return managers.SelectMany(m => GetScenario(session, m)).ToArray();
            }
        }

        /// <summary>
        /// Machine情報に紐付く仮想マネージャを取得する。
        /// </summary>
        /// <param name="machine">マシン情報</param>
        /// <returns>Manager情報</returns>
        public static Manager[] GetVirtualManager(Machine machine)
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // Opens its own transaction around the session-based overload, and the array is
                // filled before the transaction is disposed.
                return GetVirtualManager(session, machine);
            }
        }

        /// <summary>
        ///  ユニバーサルIDからシナリオ情報を取得
        /// </summary>
        /// <param name="id">ユニバーサルID</param>
        /// <returns></returns>
        public static Scenario FindScenarioByUniversalId(Guid id)
        {
            // An empty id returns null without a database read.
            if (id == Guid.Empty)
            {
                return null;
            }

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Scenario dao = session.GetDao<Dao.Scenario>();
                // Scans every scenario in enumeration order and returns the first whose
                // UniversalIdentifier matches, or null.
                return dao.Enumerate().FirstOrDefault(s=>s.UniversalIdentifier==id);
            }
        }

        /// <summary>
        /// ユニバーサルIDからScenarioImageを取得
        /// </summary>
        /// <param name="template">テンプレート</param>
        /// <param name="id">ユニバーサルID</param>
        /// <returns></returns>
        public static ScenarioImage FindScenarioImageByUniversalId(Scenario template, Guid id)
        {
            // A null template or an empty id returns null without a database read.
            if (template == null)
            {
                return null;
            }

            if(id==Guid.Empty)
            {
                return null;
            }

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.ScenarioImage dao = session.GetDao<Dao.ScenarioImage>();

                // Only the images of the given template are searched, so an image with this id
                // under another template is not found.
                return dao.Enumerate(template).FirstOrDefault(i=>i.UniversalIdentifier==id);
            }
        }
    }
}
