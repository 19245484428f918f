/*
 * Wraps one VMware vSphere virtual machine managed object. Each property is declared as a static
 * PROP_ path string, with a cached getter, a Refresh method that reads the value again from the
 * server, and a Touch method; the base class keeps the values and CreatePropertyTable with
 * FilterPropertyTable decides which paths are fetched. Operations such as power control, guest
 * shutdown and reboot, reconfiguration, cloning, customization, migration, snapshots and template
 * marking call Conn.VimService with Self. Most of them log a failure and rethrow it as
 * OperationException, while ThreadAbortException passes through unchanged. Static Find methods
 * locate machines through the search index or a bulk property retrieval. Device helpers merge the
 * current hardware list with snapshot devices to answer questions about disks, controllers,
 * datastores and free device slots, and ScanNext collects the related host, datastore, snapshot,
 * environment browser and network objects into a pack.
 */
using System;
using System.Collections.Generic;
using VimApi;
using System.Net;
using System.IO;
using System.Xml.Serialization;
using ZenvoNor.Provider.VM;
using SystemProvisioning = ZenvoNor;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// VMware 仮想マシンのオブジェクトクラスです。
    /// </summary>
    public class VirtualMachine : ManagedEntity
    {
        /// <summary>
        /// VM起動場所決定ポリシーキー。
        /// </summary>
        internal const string EXTRA_PARAM_LOCATION_POLICY_KEY = "uuid.action";

        /// <summary>
        /// VM起動場所セットキー。
        /// </summary>
        internal const string EXTRA_PARAM_VM_LOCATION_SET_KEY = "zenvonor.vm.vmware.location";

        /// <summary>
        /// VM起動場所の最終更新キー。
        /// </summary>
        internal const string EXTRA_PARAM_VM_UPDATE_SET_KEY = "zenvonor.vm.vmware.update";

        /// <summary>
        /// VMにstickする起動場所決定ポリシー。常に有効となる
        /// </summary>
        internal const string EXTRA_PARAM_ALWAYS_KEEP = "keep";

        /// <summary>
        /// BIOS起動デバイス制御キー。
        /// </summary>
        internal const string EXTRA_PARAM_BIOS_POLICY_KEY = "bios.bootDeviceClasses";

        /// <summary>
        /// BIOS起動時ネットブートを許可するポリシー。
        /// </summary>
        internal const string EXTRA_PARAM_BIOS_NET = "allow:net";

        /// <summary>
        /// BIOS起動時ネットブートを禁止するポリシー。
        /// </summary>
        internal const string EXTRA_PARAM_BIOS_NotNET = "deny:net";

        /// <summary>
        /// BIOS起動時ネットブート及びHDDブートを禁止するポリシー。
        /// </summary>
        internal const string EXTRA_PARAM_BIOS_NotNET_HDD = "deny:net,hd";

        /// <summary>
        /// BIOS起動時の全制御を解除するポリシー。
        /// </summary>
        internal const string EXTRA_PARAM_BIOS_ALL = "deny:";

        /// <summary>
        /// Held in a plain field, not through GetProperty/SetProperty like the other related
        /// objects below. SetVirtualMachineSnapshot and ScanNext replace it, and it stays null
        /// until one of them runs.
        /// </summary>
        private VirtualMachineSnapshotTreeObject[] virtualMachineSnapshotTreeObjects;

        /// <summary>
        /// Config Version
        /// </summary>
        internal int ConfigVersion
        {
            get
            {
                // Parses the cached config.version string through ConvertVersion, so "vmx-07"
                // gives 7. A missing or unparsable version gives 0.
                return ConvertVersion(Version);
            }
        }

        /// <summary>
        /// IsPrimary
        /// </summary>
        internal bool IsPrimary
        {
            get
            {
                // When FtInfo is null, or holds the secondary's config type, the as-cast yields
                // null and the result is false. FilterPropertyTable drops config.ftInfo for the
                // oldest managers, so on those this property has nothing to test.
                return null != FtInfo as FaultTolerancePrimaryConfigInfo;
            }
        }

        /// <summary>
        /// IsSecondary
        /// </summary>
        internal bool IsSecondary
        {
            get
            {
                // Mirror of IsPrimary: only a FaultToleranceSecondaryConfigInfo makes this true. A
                // machine without fault tolerance is therefore neither primary nor secondary.
                return null != FtInfo as FaultToleranceSecondaryConfigInfo;
            }
        }

        /// <summary>
        /// IsValid
        /// </summary>
        internal bool IsValid
        {
            get
            {
                // Only the inaccessible and invalid states fail the check; disconnected and
                // orphaned machines pass. Because the ConnectionState getter falls back to
                // connected when it has no value, a machine whose state was never loaded also
                // counts as valid.
                return VirtualMachineConnectionState.inaccessible != ConnectionState && VirtualMachineConnectionState.invalid != ConnectionState;
            }
        }

        /// <summary>
        /// ManagerVersionによって、プロパティにフィルターをかける
        /// </summary>
        /// <param name="table">プロパティ</param>
        /// <returns>フィルターされたプロパティ</returns>
        protected override Dictionary<string, Type> FilterPropertyTable(Dictionary<string, Type> table)
        {
            // When ValidateManagerVersion50Under returns false, the table reaches the base filter
            // untouched. The checks then run from the newer threshold to the older one, and each
            // further threshold removes its properties on top of those already removed.
            if (Conn.ValidateManagerVersion50Under(Conn.ServiceContent.about) == false)
            {
                return base.FilterPropertyTable(table);
            }
            // The entries are copied into a new dictionary so that the removals below never change
            // the table the caller passed in.
            Dictionary<string, Type> plist = new Dictionary<string, Type>();
            foreach (KeyValuePair<string, Type> kv in table)
            {
                plist.Add(kv.Key, kv.Value);
            }
            // Dropping OperationsReady and NumCoresPerSocket here means their getters return their
            // no-value defaults, false and 1, rather than server values.
            if (plist.ContainsKey(PROP_OperationsReady))
            {
                plist.Remove(PROP_OperationsReady);
            }
            if (plist.ContainsKey(PROP_NumCoresPerSocket))
            {
                plist.Remove(PROP_NumCoresPerSocket);
            }
            // Reached only when the 5.0 check was true. If the 4.0 check is false, only the two
            // properties above are dropped; otherwise the eight below go as well, ten in all.
            if (Conn.ValidateManagerVersion40Under(Conn.ServiceContent.about) == false)
            {
                return base.FilterPropertyTable(plist);
            }
            //4.0より、PropertyFilter時、未対応プロパティが存在すると、
            //情報取得に失敗するので、以下条件で取得対象プロパティからの除外を実施する。
            if (plist.ContainsKey(PROP_FtInfo))
            {
                plist.Remove(PROP_FtInfo);
            }
            if (plist.ContainsKey(PROP_InstanceUuid))
            {
                plist.Remove(PROP_InstanceUuid);
            }
            if (plist.ContainsKey(PROP_ToolsRunningStatus))
            {
                plist.Remove(PROP_ToolsRunningStatus);
            }
            if (plist.ContainsKey(PROP_LayoutEx))
            {
                plist.Remove(PROP_LayoutEx);
            }

            // The CPU and memory hot-plug flags and the hot-plug memory limit fall under the same
            // condition; their getters then report false or 0.
            if (plist.ContainsKey(PROP_CpuHotAddEnabled))
            {
                plist.Remove(PROP_CpuHotAddEnabled);
            }
            if (plist.ContainsKey(PROP_CpuHotRemoveEnabled))
            {
                plist.Remove(PROP_CpuHotRemoveEnabled);
            }
            if (plist.ContainsKey(PROP_HotPlugMemoryLimit))
            {
                plist.Remove(PROP_HotPlugMemoryLimit);
            }
            if (plist.ContainsKey(PROP_MemoryHotAddEnabled))
            {
                plist.Remove(PROP_MemoryHotAddEnabled);
            }
            // On this path the base filter always receives the trimmed copy, never the original
            // table.
            return base.FilterPropertyTable(plist);
        }

        /// <summary>
        /// VMのuuidを取得します。
        /// </summary>
        /// <returns>uuid</returns>
        public Guid GetUuid()
        {
            try
            {
                // Spaces are replaced by '0' before parsing, so a UUID string containing blanks
                // keeps its length and can still parse. A null Uuid throws inside Replace and,
                // like a format error, ends in the catch below.
                return new Guid(Uuid.Replace(' ', '0'));
            }
            catch (Exception)
            {
                //empty guid
            }
            // Guid.Empty stands for "no usable UUID", so a caller cannot tell a missing value from
            // an unparsable one.
            return Guid.Empty;
        }

        /// <summary>
        /// VMのInstance UUIDを取得します。
        /// </summary>
        /// <returns>Instance UUID</returns>
        public Guid GetInstanceUuid()
        {
            try
            {
                // Same parsing as GetUuid, but on config.instanceUuid. FilterPropertyTable removes
                // that property for the oldest managers, and a null value there also ends in
                // Guid.Empty.
                return new Guid(InstanceUuid.Replace(' ', '0'));
            }
            catch (Exception)
            {
                //empty guid
            }
            return Guid.Empty;
        }

        /// <summary>
        /// VMの電源を投入します。
        /// </summary>
        /// <returns>タスク</returns>
        public Task PowerOn()
        {
            // Entry is logged before the call, so a failure log line always follows a "called"
            // line for the same operation.
            ManagedClass.Info.Log("called");

            ManagedObjectReference moref = null;
            try
            {
                // The second argument is the target host; passing null leaves host selection to
                // the server. A failure is logged and rethrown as OperationException, with the API
                // message formatted through Resource.VimApiExecutionError and the original
                // exception kept as inner exception.
                moref = Conn.VimService.PowerOnVM_Task(Self, null);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // ThreadAbortException is caught before the general clause and rethrown, so an
                // aborting thread is never reported as an OperationException.
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware PowerOnVM_Task API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            // The task reference returned by the server must be non-null before it is wrapped into
            // a Task.
            ManagedClass.Trace.AssertNotNull(moref, "taskRef");

            Task task = new Task(Conn, moref);
            // Power, reset, suspend, reconfigure, migrate, relocate, ClearLocationId and the
            // SetExtraConfig overloads call Activate before returning. Clone, Customize,
            // CreateSnapshot and RemoveAllSnapshots return their Task without it.
            task.Activate();//カウント
            return task;
        }

        /// <summary>
        /// VMの電源を切ります。
        /// </summary>
        /// <returns>タスク</returns>
        public Task PowerOff()
        {
            ManagedClass.Info.Log("called");

            ManagedObjectReference moref = null;
            try
            {
                // Same pattern as PowerOn: the VIM call only starts a server task, and the wrapped
                // Task is the handle to its progress.
                moref = Conn.VimService.PowerOffVM_Task(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware PowerOffVM_Task API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            ManagedClass.Trace.AssertNotNull(moref, "taskRef");

            Task task = new Task(Conn, moref);
            task.Activate();//カウント
            return task;
        }

        /// <summary>
        /// VMをリセットします。
        /// </summary>
        /// <returns>タスク</returns>
        public Task Reset()
        {
            ManagedClass.Info.Log("called");

            ManagedObjectReference moref = null;
            try
            {
                // Reset follows the PowerOn pattern exactly; only the VIM method and the log text
                // differ.
                moref = Conn.VimService.ResetVM_Task(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware ResetVM_Task API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            ManagedClass.Trace.AssertNotNull(moref, "taskRef");

            Task task = new Task(Conn, moref);
            task.Activate();//カウント
            return task;
        }

        /// <summary>
        /// VMをサスペンドします。
        /// </summary>
        /// <returns>タスク</returns>
        public Task Suspend()
        {
            ManagedClass.Info.Log("called");

            ManagedObjectReference moref = null;
            try
            {
                // Suspend follows the same pattern; the returned Task tracks the suspend on the
                // server.
                moref = Conn.VimService.SuspendVM_Task(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware SuspendVM_Task API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            ManagedClass.Trace.AssertNotNull(moref, "taskRef");

            Task task = new Task(Conn, moref);
            task.Activate();//カウント
            return task;
        }

        /// <summary>
        /// VMguestをシャットダウンできるかどうかを取得します。
        /// </summary>
        public bool EnableShutdown
        {
            get
            {
                // A guest shutdown or reboot is only attempted when the tools report toolsOk or
                // toolsOld. toolsNotRunning, which the ToolsStatus getter returns when it has no
                // value, makes this false and sends the Try methods straight to PowerOff.
                return (ToolsStatus == VirtualMachineToolsStatus.toolsOk || ToolsStatus == VirtualMachineToolsStatus.toolsOld);
            }
        }

        /// <summary>
        /// VMguestをシャットダウンします。
        /// </summary>
        public void Shutdown()
        {
            ManagedClass.Info.Log("called");

            try
            {
                // Unlike the other calls in this class, ShutdownGuest runs through InvokeMethod.
                // The catch clauses below expect typed VMware exceptions from it. ShutdownGuest
                // returns no task, so completion cannot be followed from here.
                InvokeMethod(delegate() { Conn.VimService.ShutdownGuest(Self); });
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (VMwareInvalidPowerStateException exInvalid)
            {
                ManagedClass.Trace.Log("VMware ShutdownGuest API failed. Reason : " + exInvalid.Message);
                InvalidPowerState invalidfault = exInvalid.Fault;
                // IsExistingState compares the fault's current state with poweredOff. A match ends
                // the call normally instead of raising.
                if (InvalidPowerStateExtension.IsExistingState(invalidfault, VirtualMachinePowerState.poweredOff))
                {
                    //出荷状態VM（スナップショットが含まれた状態の為、再起動時に電源投入される）の
                    //シャットダウンはpoweredOffを維持している為、InvalidApiExceptionの発生状態となる。
                    //引き続き、シャットダウン動作にとどまることは、問題ないことから、
                    //PowerOffからのInvalidApiExceptionの発生は問題なしと判定し、例外を通知しないように対応する。
                    return;
                }
                // An invalid power state other than poweredOff is rethrown with its original type
                // and stack.
                throw;
            }
            catch (Exception ex)
            {
                // Other failures are rethrown unchanged rather than wrapped. This is what lets
                // TryShutdownAndPowerOff catch VMwareToolsUnavailableException by type.
                ManagedClass.Trace.Log("VMware ShutdownGuest API failed. Reason : " + ex.Message);
                //VM停止→電源OFF時済みなので、ここでは呼出し側にExceptionを通知
                throw;
            }
        }

        /// <summary>
        /// VMguestに対し、シャットダウンを実施し、シャットダウン出来ない場合は、電源OFFします。
        /// </summary>
        /// <returns>生成したタスクの登録先</returns>
        public Task TryShutdownAndPowerOff()
        {
            try
            {
                // Without usable tools the guest cannot be asked to shut down, so the machine is
                // powered off at once and the power-off Task is returned.
                if (!EnableShutdown)
                {
                    return PowerOff();
                }
                // Shutdown returns nothing, so a successful request falls through to the null
                // result below. The caller gets no task for the guest shutdown itself.
                Shutdown();
            }
            catch (VMwareToolsUnavailableException)
            {
                // The registry DWORD HandleToolsUnavailable, read with 1 as the fallback, chooses
                // the reaction. A value of 0 propagates the exception; any other value powers the
                // machine off instead. Example: with the fallback of 1 in effect, the Task from
                // PowerOff is returned.
                if (0 == RegistryUtility.TryGetDword("HandleToolsUnavailable", 1))
                {
                    throw ;
                }
                return PowerOff();
            }
            // A null result means a guest shutdown was requested. A non-null Task means a
            // power-off was started instead.
            return null;
        }

        /// <summary>
        /// VMguestをリブートします。
        /// </summary>
        public void Reboot()
        {
            ManagedClass.Info.Log("called");

            try
            {
                // RebootGuest is called directly rather than through InvokeMethod and, like
                // ShutdownGuest, returns no task.
                Conn.VimService.RebootGuest(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                ManagedClass.Trace.Log("VMware RebootGuest API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                // SOAP faults go to VmwareSdkException.ThrowException, so the caller sees the
                // exception type that helper raises instead of OperationException. Because the
                // catch below wraps everything else, a VMwareToolsUnavailableException can only
                // reach TryRebootAndPowerOff through this path.
                VmwareSdkException.ThrowException(message, ex);
                //ここからは呼ばれないはず
            }
            catch (Exception ex)
            {
                //VM再起動=簡易再起動。電源OFF操作は実施しない為、電源OFF操作を呼出し側で対応する。
                ManagedClass.Trace.Log("VMware RebootGuest API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                // Non-SOAP failures become OperationException. TryRebootAndPowerOff does not catch
                // that type, so these never fall back to a power-off.
                throw new OperationException(message, ex);
            }
        }

        /// <summary>
        /// VMguestに対し、リブートを実施し、リブート出来ない場合は、電源OFFします。
        /// </summary>
        /// <returns>生成したタスクの登録先</returns>
        public Task TryRebootAndPowerOff()
        {
            try
            {
                // Same decision as TryShutdownAndPowerOff: without usable tools the machine is
                // powered off instead of rebooted, and the returned Task belongs to that
                // power-off.
                if (!EnableShutdown)
                {
                    return PowerOff();
                }
                Reboot();
            }
            catch (VMwareToolsUnavailableException)
            {
                // Same registry switch as for shutdown: 0 lets the exception through, any other
                // value falls back to a hard power-off.
                if (0 == RegistryUtility.TryGetDword("HandleToolsUnavailable", 1))
                {
                    throw;
                }
                return PowerOff();
            }
            // A null result means the reboot request was accepted. There is no task to follow for
            // a guest reboot.
            return null;
        }

        /// <summary>
        /// VMguestに対してNMI送信を実施します。
        /// </summary>
        public void SendNMI()
        {
            ManagedClass.Info.Log("called");
            try
            {
                // SendNMI splits faults the same way as Reboot: SOAP faults go through
                // VmwareSdkException, everything else is wrapped in OperationException.
                Conn.VimService.SendNMI(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                ManagedClass.Trace.Log("VMware SendNMI API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                VmwareSdkException.ThrowException(message, ex);
                //ここからは呼ばれないはず
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware SendNMI API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        /// <summary>
        /// 仕様情報をもとにVMの構成を変更します。
        /// </summary>
        /// <param name="spec">仕様情報</param>
        /// <returns>タスク</returns>
        public Task Reconfig(VirtualMachineConfigSpec spec)
        {
            ManagedClass.Info.Log("called");

            ManagedObjectReference moref = null;
            try
            {
                // The spec is sent as given. UpdateConectionState, RemoveDisk and UnmountIso build
                // their device-change specs and submit them through this method, so they share its
                // logging, wrapping and Activate call.
                moref = Conn.VimService.ReconfigVM_Task(Self, spec);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware ReconfigVM_Task API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            ManagedClass.Trace.AssertNotNull(moref, "taskRef");

            Task task = new Task(Conn, moref);
            task.Activate();//カウント
            return task;
        }

        /// <summary>
        /// VMを複製します。
        /// </summary>
        /// <param name="name">VM名</param>
        /// <param name="folder">Folder</param>
        /// <param name="spec">仕様情報</param>
        /// <returns>タスク</returns>
        public Task Clone(string name, ManagedObjectReference folder, VirtualMachineCloneSpec spec)
        {
            ManagedClass.Info.Log("called");

            ManagedObjectReference moref = null;
            try
            {
                // The VIM call takes folder before name, the reverse of this method's parameter
                // order. A null reference fails the assertion below.
                moref = Conn.VimService.CloneVM_Task(Self, folder, name, spec);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware CloneVM_Task API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            ManagedClass.Trace.AssertNotNull(moref, "taskRef");

            // Returned without Activate, unlike PowerOn and Reconfig.
            return new Task(Conn, moref);
        }


        /// <summary>
        /// カスタマイズ仕様がVMに適用可能かどうかを検証します。
        /// </summary>
        /// <param name="spec">仕様情報</param>
        public void CheckCustomizationSpec(CustomizationSpec spec)
        {
            ManagedClass.Info.Log("called");
            try
            {
                // A rejected spec comes back as an OperationException whose message contains the
                // server's fault text. Customize searches that text for the changeSID case.
                Conn.VimService.CheckCustomizationSpec(Self, spec);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware CustomizeVM_Task API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        /// <summary>
        /// 仮想マシン名、IPアドレス、ドメイン、ホスト名を設定してVMをカスタマイズします（スナップショットにも適用されます）。
        /// </summary>
        /// <param name="spec">仕様情報</param>
        /// <returns>タスク</returns>
        public Task Customize(CustomizationSpec spec)
        {
            ManagedClass.Info.Log("called");

            try
            {
                // Validation runs before the customization so that one known spec problem can be
                // corrected in place first.
                CheckCustomizationSpec(spec);
            }
            catch (OperationException ex)
            {
                // Only a message mentioning options.changeSID triggers the correction. Any other
                // validation failure is swallowed here, the spec is still submitted, and
                // CustomizeVM_Task decides the outcome.
                if (ex.Message.Contains("options.changeSID"))
                {
                    // The spec object passed in is modified in place, so the caller's own spec
                    // also ends up with changeSID set.
                    ForceChagneSID(spec);
                }
            }

            ManagedObjectReference moref = null;
            try
            {
                // A failure at this step, unlike one during validation, is logged, wrapped in
                // OperationException and thrown.
                moref = Conn.VimService.CustomizeVM_Task(Self, spec);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware CustomizeVM_Task API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            ManagedClass.Trace.AssertNotNull(moref, "taskRef");

            // Returned without Activate, like Clone.
            return new Task(Conn, moref);
        }

        /// <summary>
        /// Sysprepを強制的にセットアップモードで起動するようにします。
        /// </summary>
        /// <param name="spec">仕様情報</param>
        private void ForceChagneSID(CustomizationSpec spec)
        {
            // Only Windows customization options carry changeSID. A null spec or non-Windows
            // options leave everything unchanged, and nothing is logged in that case.
            if (null == spec || !(spec.options is CustomizationWinOptions))
            {
                return;
            }
            ManagedClass.Info.Log("called");
            (spec.options as CustomizationWinOptions).changeSID = true;
        }

        /// <summary>
        /// VM情報の移行を行います。
        /// </summary>
        /// <param name="pool">ResourcePoolオブジェクト</param>
        /// <param name="host">HostSystemオブジェクト</param>
        /// <returns>タスク</returns>
        public Task Migrate(ResourcePool pool, HostSystem host)
        {
            ManagedClass.Info.Log("called");

            // The destination power state is fixed at poweredOn and handed to MigrateVM_Task
            // together with the default move priority.
            VirtualMachinePowerState dstPowerState = VirtualMachinePowerState.poweredOn;

            ManagedObjectReference moref = null;
            try
            {
                // pool and host must both be non-null. A null one throws inside the try and
                // surfaces as OperationException, not as NullReferenceException.
                moref = Conn.VimService.MigrateVM_Task(Self, pool.Self, host.Self, VirtualMachineMovePriority.defaultPriority, dstPowerState, false);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware MigrateVM_Task API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            ManagedClass.Trace.AssertNotNull(moref, "taskRef");

            Task task = new Task(Conn, moref);
            task.Activate();//カウント
            return task;
        }

        /// <summary>
        /// ゲストの応答を実施します。
        /// </summary>
        /// <param name="questionId">応答要求ID</param>
        /// <param name="answerChoice">応答内容</param>
        public void AnswerVM(String questionId, String answerChoice)
        {
            ManagedClass.Info.Log("called");
            try
            {
                // questionId and answerChoice go to the server unchanged. The pending question and
                // its choices can be read through the Question property, and any failure is
                // wrapped in OperationException.
                Conn.VimService.AnswerVM(Self, questionId, answerChoice);
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VMware AnswerVM API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        /// <summary>
        /// VMをDNS名から検索します。
        /// </summary>
        /// <param name="conn">接続対象</param>
        /// <param name="dnsName">DNS名</param>
        /// <returns>Virtual Machineオブジェクト</returns>
        public static VirtualMachine FindByDnsName(Connection conn, string dnsName)
        {
            ManagedClass.Verbose.Log("called : " + dnsName);
            // The service content's search index is the entry point for the DNS, UUID and
            // inventory-path lookups.
            ManagedObjectReference searchIndex = conn.ServiceContent.searchIndex;

            ManagedObjectReference moref = null;
            try
            {
                // A null datacenter searches the whole inventory, and true limits the search to
                // virtual machines rather than hosts.
                moref = conn.VimService.FindByDnsName(searchIndex, (ManagedObjectReference)null, dnsName, true);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // A failed search is logged and treated like no match, so the caller receives null
                // rather than an exception.
                ManagedClass.Trace.Log("VirtualMachine.FindByDnsName() failed : " + ex);
            }
            if (moref == null)
            {
                return null;
            }

            ManagedClass.Verbose.Log("found : " + dnsName);

            // Built from the reference alone; this constructor loads no property values.
            return new VirtualMachine(conn, moref);
        }

        /// <summary>
        /// VMをUUIDから検索します。
        /// </summary>
        /// <param name="conn">接続対象</param>
        /// <param name="uuid">UUID</param>
        /// <returns>Virtual Machineオブジェクト</returns>
        public static VirtualMachine FindByUuid(Connection conn, string uuid)
        {
            // Searches by BIOS UUID. Use the three-argument overload with true to match instance
            // UUIDs instead.
            return FindByUuid(conn, uuid, false);
        }

        /// <summary>
        /// VMをUUIDから検索します。
        /// </summary>
        /// <param name="conn">接続対象</param>
        /// <param name="uuid">UUID</param>
        /// <param name="instanceUuid">Instance UUID</param>
        /// <returns>Virtual Machineオブジェクト</returns>
        public static VirtualMachine FindByUuid(Connection conn, string uuid, bool instanceUuid)
        {
            ManagedClass.Verbose.Log("called : " + uuid);
            ManagedObjectReference searchIndex = conn.ServiceContent.searchIndex;

            ManagedObjectReference moref = null;
            try
            {
                // instanceUuid fills both of the last two arguments and chooses between
                // instance-UUID and BIOS-UUID matching.
                moref = conn.VimService.FindByUuid(searchIndex, (ManagedObjectReference)null, uuid, true, instanceUuid, instanceUuid);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log(ex.Message);
                //BladeLogic使用時の問題(UUIDがからで取得できないケース回避)
                //BladdLogic環境下で指定のセッションにて、指定UUIDでの取得に失敗する状態を確認した為、
                //再度新規セッションで問合せを実施するように対応する。
                Connection conn2 = null;
                // On failure the lookup is repeated once on a fresh connection opened with the
                // same URL, user and password. The retry still uses the search index reference
                // taken from the original session.
                moref = null;
                try
                {
                    ManagedClass.Trace.Log("Retry VirtualMachine.FindByUuid().");
                    conn2 = Connection.GetUnmanagedConnection(conn.Url, conn.User, conn.Pass);
                    moref = conn2.VimService.FindByUuid(searchIndex, (ManagedObjectReference)null, uuid, true, instanceUuid, instanceUuid);
                }
                catch (Exception sub_ex)
                {
                    ManagedClass.Trace.Log("VirtualMachine.FindByUuid() failed : " + sub_ex);
                }
                finally
                {
                    try
                    {
                        // The extra session is logged out and disposed whatever the retry did. If
                        // GetUnmanagedConnection itself threw, conn2 is null and the resulting
                        // exception is absorbed by the empty catch.
                        conn2.VimService.Logout(conn2.ServiceContent.sessionManager);
                        conn2.VimService.Dispose();
                    }
                    catch { }
                }
            }
            if (moref == null)
            {
                return null;
            }

            ManagedClass.Verbose.Log("found : " + uuid);

            // The result is tied to the original conn even when the retry found it, so the
            // temporary session is not needed afterwards.
            return new VirtualMachine(conn, moref);
        }

        /// <summary>
        /// インベントリのインスタンスパスから検索します。
        /// </summary>
        /// <param name="conn">接続対象</param>
        /// <param name="path">インスタンスパス</param>
        /// <returns>Virtual Machineオブジェクト</returns>
        public static VirtualMachine FindByInventoryPath(Connection conn, string path)
        {
            ManagedClass.Verbose.Log("called : " + path);
            ManagedObjectReference searchIndex = conn.ServiceContent.searchIndex;

            ManagedObjectReference moref = null;
            try
            {
                // The path is an inventory path made of names separated by slashes, such as
                // "dc1/vm/web01". It may also resolve to an object that is not a virtual machine,
                // and the reference is wrapped as one regardless.
                moref = conn.VimService.FindByInventoryPath(searchIndex, path);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("VirtualMachine.FindByInventoryPath() failed : " + ex);
            }
            if (moref == null)
            {
                return null;
            }

            ManagedClass.Verbose.Log("found : " + path);

            return new VirtualMachine(conn, moref);
        }

        private static ObjectContent[] RetrieveAll(Connection conn, string[] properties)
        {
            try
            {
                // Errors from the bulk retrieval are logged and an empty array is returned.
                // FindByName then yields null and FindAll an empty array, so no exception reaches
                // the caller.
                return conn.RetrieveVirtualMachine(properties);
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("conn.RetrieveVirtualMachine() failed" + ex);
            }
            return new ObjectContent[0];
        }

        private static ObjectContent[] RetrieveAll(Datacenter dc, string[] properties)
        {
            try
            {
                // Same fallback as the connection overload, but the retrieval is limited to the
                // given datacenter.
                return dc.RetrieveVirtualMachine(properties);
            }
            catch (Exception ex)
            {
                ManagedClass.Trace.Log("dc.RetrieveVirtualMachine() failed" + ex);
            }
            return new ObjectContent[0];
        }

        /// <summary>
        /// VMを名前から検索します。
        /// </summary>
        /// <param name="conn">接続対象</param>
        /// <param name="name">検索する名前</param>
        /// <returns>Vrtual Machineオブジェクト</returns>
        public static VirtualMachine FindByName(Connection conn, string name)
        {
            ManagedClass.Verbose.Log("called : " + name);
            // Only the name is retrieved, which keeps the bulk query small. The returned object
            // carries just that one property.
            string[] properties = new string[] { ManagedEntity.PROP_Name };
            ObjectContent[] ocs = RetrieveAll(conn, properties);
            // The inherited FindByName helper picks the matching ObjectContent from the retrieved
            // set; null means no machine has that name.
            ObjectContent oc = FindByName(ocs, name, true);
            if (oc != null)
            {
                // This constructor passes the retrieved property set to UpdateProperties, so the
                // name travels with the new object.
                return new VirtualMachine(conn, oc);
            }
            return null;
        }

        /// <summary>
        /// Datacenter内の仮想マシンを名称から検索します。
        /// </summary>
        /// <param name="dc">Datacenterオブジェクト</param>
        /// <param name="name">検索する名前</param>
        /// <returns>Vrtual Machineオブジェクト</returns>
        public static VirtualMachine FindByName(Datacenter dc, string name)
        {
            ManagedClass.Verbose.Log("called : " + name);
            string[] properties = new string[] { ManagedEntity.PROP_Name };
            ObjectContent[] ocs = RetrieveAll(dc, properties);
            ObjectContent oc = FindByName(ocs, name, true);
            if (oc != null)
            {
                // dc.Conn ties the result to the datacenter's connection.
                return new VirtualMachine(dc.Conn, oc);
            }
            return null;
        }

        /// <summary>
        /// VM情報を全てFindします。
        /// </summary>
        /// <param name="conn">接続対象</param>
        /// <returns>Vrtual Machineオブジェクトの配列</returns>
        public static VirtualMachine[] FindAll(Connection conn)
        {
            ManagedClass.Verbose.Log("called");
            // Ten properties for every machine are requested in one retrieval: name, uuid, power
            // state, guest state, tools status, extra config, snapshot, device list, connection
            // state and template flag.
            string[] properties = new string[] 
            { 
                ManagedEntity.PROP_Name, 
                PROP_Uuid, 
                PROP_PowerState, 
                PROP_GuestState, 
                PROP_ToolsStatus, 
                PROP_ExtraConfig, 
                PROP_Snapshot, 
                PROP_Device, 
                PROP_ConnectionState, 
                PROP_Template 
            };
            // Only Template is read by the filter. Any VM whose template property is unset
            // counts as a non-template.
            VirtualMachine[] vms = CreateArray(conn, RetrieveAll(conn, properties));
            // IsNotTemplate reads only Template; the other nine properties are simply carried
            // along with the results.
            return Array.FindAll(vms, IsNotTemplate);
        }

        /// <summary>
        /// VMテンプレート情報を全てFindします。
        /// テンプレート用途
        /// </summary>
        /// <param name="conn">接続対象</param>
        /// <returns>Vrtual Machineオブジェクトの配列</returns>
        public static VirtualMachine[] FindAllTemplates(Connection conn)
        {
            ManagedClass.Verbose.Log("called");
            string[] properties = new string[] { ManagedEntity.PROP_Name, PROP_Template };
            // Only name and template are fetched. The filter keeps machines whose Template getter
            // returns true.
            VirtualMachine[] vms = CreateArray(conn, RetrieveAll(conn, properties));
            return Array.FindAll(vms, IsTemplate);//テンプレートの場合のみ抽出
        }

        /// <summary>
        /// Datacenter内の生成ユーザVM情報を全てFindします。
        /// </summary>
        /// <param name="dc">Datacenterオブジェクト</param>
        /// <returns>Vrtual Machineオブジェクトの配列</returns>
        public static VirtualMachine[] FindAll(Datacenter dc)
        {
            ManagedClass.Verbose.Log("called");
            // Unlike FindAll(Connection), this overload fetches only name and template for the
            // machines in the datacenter.
            string[] properties = new string[] { ManagedEntity.PROP_Name, PROP_Template };
            VirtualMachine[] vms = CreateArray(dc.Conn, RetrieveAll(dc, properties));
            return Array.FindAll(vms, IsNotTemplate);//テンプレート以外の場合のみ抽出
        }

        /// <summary>
        /// Datacenter内のVMテンプレート情報を全てFindします。
        /// テンプレート用途
        /// </summary>
        /// <param name="dc">Datacenterオブジェクト</param>
        /// <returns>Vrtual Machineオブジェクトの配列</returns>
        public static VirtualMachine[] FindAllTemplates(Datacenter dc)
        {
            ManagedClass.Verbose.Log("called");
            string[] properties = new string[] { ManagedEntity.PROP_Name, PROP_Template };
            VirtualMachine[] vms = CreateArray(dc.Conn, RetrieveAll(dc, properties));
            return Array.FindAll(vms, IsTemplate);//テンプレートの場合のみ抽出
        }
        
        /// <summary>
        /// Template returns false when it has no value, so these predicates put a machine without a
        /// loaded flag into the non-template group.
        /// </summary>
        private static bool IsTemplate(VirtualMachine vm) { return vm.Template; }
        private static bool IsNotTemplate(VirtualMachine vm) { return !vm.Template; }

        internal Task ClearLocationId()
        {
            VirtualMachineConfigSpec spec = new VirtualMachineConfigSpec();
            // An empty locationId is the only field set, so the reconfigure changes nothing else.
            // Unlike Reconfig, no "called" entry is logged.
            spec.locationId = "";

            ManagedObjectReference moref = null;
            try
            {
                moref = Conn.VimService.ReconfigVM_Task(Self, spec);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            // The assertion message comes from Resource.VimApiNullReturnError and names Task.CLASS
            // and the API that returned nothing.
            ManagedClass.Trace.AssertNotNull(moref, string.Format(Resource.VimApiNullReturnError, Task.CLASS, "ReconfigVM_Task"));

            Task task = new Task(Conn, moref);
            task.Activate();//カウント
            return task;
        }

        internal Task SetVmsAffinity(string uuid)
        {
            Dictionary<string, string> option = new Dictionary<string, string>();
            // Three extraConfig entries are written together: the location policy key set to keep,
            // the location key set to the given uuid, and the update key set to the current time.
            option.Add(EXTRA_PARAM_LOCATION_POLICY_KEY, EXTRA_PARAM_ALWAYS_KEEP);
            option.Add(EXTRA_PARAM_VM_LOCATION_SET_KEY, uuid);
            // DateTime.Now.ToString() gives local time in the current culture's format, so the
            // stored text depends on the regional settings of the process.
            option.Add(EXTRA_PARAM_VM_UPDATE_SET_KEY, DateTime.Now.ToString());
            // Returns the reconfigure Task, or null when SetExtraConfig has nothing to send.
            return SetExtraConfig(option);
        }

        internal Task SetExtraConfig(Dictionary<string,string> option)
        {
            // RefreshExtraConfig reads the current entries from the server rather than the cache,
            // so the merge starts from the latest list.
            List<OptionValue> extraConfigs = new List<OptionValue>(RefreshExtraConfig());
            foreach (KeyValuePair<string, string> pair in option)
            {
                string extraKey = pair.Key;
                string extraValue = pair.Value;

                OptionValue existOption = null;
                // Keys match exactly and case-sensitively. The first existing entry with that key
                // is the one changed in place.
                existOption = extraConfigs.Find(delegate(OptionValue opt) { return opt.key == extraKey; });
                if (existOption != null)
                {
                    ManagedClass.Trace.Log("Use existing OptionValue");
                    // An equal string value is left alone. Unlike the single-key overload, the
                    // loop carries on and the reconfigure still runs even when nothing changed.
                    if (existOption.value is String && (string)existOption.value == extraValue)
                    {
                        ManagedClass.Trace.Log("OptionValue.Value = " + extraValue);
                    }
                    else
                    {
                        // An existing value that is not a string is replaced by the new string,
                        // even if it would print the same.
                        existOption.value = extraValue;
                    }
                }
                else
                {
                    ManagedClass.Trace.Log("Create new OptionValue");
                    existOption = new OptionValue();
                    existOption.key = extraKey;
                    existOption.value = extraValue;
                    // New keys are appended after the existing entries.
                    extraConfigs.Add(existOption);
                }
            }

            // The list can only be empty here when the machine had no extra config and the
            // dictionary was empty too.
            if (extraConfigs.Count == 0)
            {
                return null;
            }

            VirtualMachineConfigSpec spec = new VirtualMachineConfigSpec();
            // The whole merged list is sent, not just the changed keys. Example: existing a=1 and
            // b=2 with option b=3 and c=4 sends a=1, b=3 and c=4.
            spec.extraConfig = extraConfigs.ToArray();

            ManagedObjectReference moref = null;
            try
            {
                moref = Conn.VimService.ReconfigVM_Task(Self, spec);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            ManagedClass.Trace.AssertNotNull(moref, string.Format(Resource.VimApiNullReturnError, ZenvoNor.Provider.VM.VMware.Task.CLASS, "ReconfigVM_Task"));

            ZenvoNor.Provider.VM.VMware.Task task = new ZenvoNor.Provider.VM.VMware.Task(Conn, moref);
            task.Activate();//カウント
            return task;
        }

        internal Task SetExtraConfig(string extraKey, string extraValue)
        { 
            List<OptionValue> extraConfigs = new List<OptionValue>(RefreshExtraConfig());

            OptionValue existOption = null;
            // Same exact, case-sensitive key lookup as the dictionary overload.
            existOption = extraConfigs.Find(delegate(OptionValue opt) { return opt.key == extraKey; });
            if (existOption != null)
            {
                ManagedClass.Trace.Log("Use existing OptionValue");
                if (existOption.value is String && (string)existOption.value == extraValue)
                {
                    ManagedClass.Trace.Log("OptionValue.Value = " + extraValue);
                    // When the same string value is already present, no reconfigure is issued and
                    // null is returned.
                    return null;
                }
                existOption.value = extraValue;
            }
            else
            {
                ManagedClass.Trace.Log("Create new OptionValue");
                existOption = new OptionValue();
                existOption.key = extraKey;
                existOption.value = extraValue;
                extraConfigs.Add(existOption);
            }

            VirtualMachineConfigSpec spec = new VirtualMachineConfigSpec();
            // As in the dictionary overload, the full list including the one changed entry is
            // submitted.
            spec.extraConfig = extraConfigs.ToArray();

            ManagedObjectReference moref = null;
            try
            {
                moref = Conn.VimService.ReconfigVM_Task(Self, spec);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            ManagedClass.Trace.AssertNotNull(moref, string.Format(Resource.VimApiNullReturnError, Task.CLASS, "ReconfigVM_Task"));

            Task task = new Task(Conn, moref);
            task.Activate();//カウント
            return task;            
        }

        internal HostSystem GetAssociatedHost()
        {
            // RefreshHost reads runtime.host again, so a migration since the last load is
            // reflected. A null reference fails the assertion before a HostSystem is built.
            ManagedObjectReference moref = RefreshHost();
            ManagedClass.Trace.AssertNotNull(moref, string.Format(Resource.VimApiNullReturnError, HostSystem.CLASS, "RefreshHost"));
            return new HostSystem(Conn, moref);
        }

        /// <summary>
        /// 登録されたVirtualMachineをvCenter管理一覧から除外します。
        /// </summary>
        internal void Unregister()
        {
            try
            {
                // Unregistering returns no task, so the call completes as soon as the server
                // answers.
                Conn.VimService.UnregisterVM(this.Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        internal VirtualEthernetCard[] GetNicDeviceInfo()
        {
            List<VirtualEthernetCard> searchNics = new List<VirtualEthernetCard>();
            // RefreshDevice fetches the current hardware list, so NICs added since the last load
            // are included. Devices referenced only by snapshots are not.
            VirtualDevice[] devices = RefreshDevice();
            foreach (VirtualDevice device in devices)
            {
                // Any subclass of VirtualEthernetCard counts, whatever the adapter model.
                if (device is VirtualEthernetCard)
                {
                    VirtualEthernetCard searchNic = (VirtualEthernetCard)device;
                    searchNics.Add(searchNic);
                }
            }
            // Sorted by unitNumber ascending; example: cards on units 9, 7 and 8 come out as 7, 8,
            // 9, which IsFilledMacAddress and callers see in that order.
            searchNics.Sort(delegate(VirtualEthernetCard card1, VirtualEthernetCard card2) { return card1.unitNumber - card2.unitNumber; }); 
            return searchNics.ToArray();
        }

        /// <summary>
        /// UUID検索でTemplateのみを検索したい時
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="uuid"></param>
        /// <returns></returns>
        public static VirtualMachine FindTemplateByUuid(Connection conn, string uuid)
        {
            ManagedClass.Verbose.Log("called");
            string[] properties = new string[] { PROP_Uuid,PROP_Template };
            // There is no try/catch here. Unlike RetrieveAll, a retrieval failure propagates to
            // the caller.
            ObjectContent[] values = conn.RetrieveVirtualMachine(properties);
            ObjectContent target = Array.Find(values, delegate(ObjectContent content)
            {
                if (content.propSet == null)
                {
                    return false;
                }
                // Matches on the uuid property only, by exact, case-sensitive string equality.
                // Contents without a property set are skipped.
                DynamicProperty search = Array.Find(content.propSet, delegate(DynamicProperty dp) { return dp.name == PROP_Uuid && dp.val is string && uuid == (string)dp.val; });
                return (null != search);
            });
            if (target == null)
            {
                return null;
            }
            // Built from target.obj alone, so the retrieved uuid and template values are not
            // copied into the new object.
            return new VirtualMachine(conn, target.obj);
        }

        internal void MarkAsTemplate()
        {
            try
            {
                // A WebException is handed to VmwareSdkException.ThrowException; any other
                // exception becomes OperationException.
                Conn.VimService.MarkAsTemplate(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (WebException ex)
            {
                ManagedClass.Trace.Log("MarkAsTemplate failed : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                VmwareSdkException.ThrowException(message, ex); ;
            }
            catch (Exception ex)
            {
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        internal void MarkAsVirtualMachine()
        {
            try
            {
                // The host comes from a fresh runtime.host read, and the pool is that host's root
                // resource pool. Both are passed to MarkAsVirtualMachine, and a failure in either
                // lookup is wrapped like the API call.
                HostSystem host = GetAssociatedHost();
                ResourcePool pool = host.GetRootResourcePool();
                Conn.VimService.MarkAsVirtualMachine(Self, pool.Self, host.Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        /// <summary>
        /// データストア移行を行います。
        /// </summary>
        /// <param name="spec">仕様情報</param>
        /// <returns>タスク</returns>
        internal Task Relocate(VirtualMachineRelocateSpec spec)
        {
            ManagedClass.Info.Log("called");

            ManagedObjectReference moref = null;
            try
            {
                // Uses the default move priority; the spec alone decides the target datastore and
                // any other placement.
                moref = Conn.VimService.RelocateVM_Task(Self, spec, VirtualMachineMovePriority.defaultPriority, false);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            ManagedClass.Trace.AssertNotNull(moref, string.Format(Resource.VimApiNullReturnError, Task.CLASS, "RelocateVM_Task"));

            Task task = new Task(Conn, moref);
            task.Activate();//カウント
            return task;
        }

        /// <summary>
        /// vmware-upgrade-helperを導入するisoイメージファイルを接続します。
        /// </summary>
        internal void MountToolsInstaller()
        {
            ManagedClass.Info.Log("called");
            try
            {
                // SOAP faults are routed through VmwareSdkException, which lets
                // TryReMountToolsInstaller recognise an invalid-state fault by type.
                Conn.VimService.MountToolsInstaller(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                ManagedClass.Trace.Log("VMware MountToolsInstaller API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                VmwareSdkException.ThrowException(message, ex);
            }
            catch (Exception ex)
            {
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        /// <summary>
        /// vmware-upgrade-helperを導入するisoイメージファイルを遮断します。
        /// </summary>
        internal void UnmountToolsInstaller()
        {
            ManagedClass.Info.Log("called");
            try
            {
                Conn.VimService.UnmountToolsInstaller(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
        }

        internal void TryReMountToolsInstaller()
        {
            try
            {
                // A VMwareInvalidStateException triggers one unmount and a second mount. A failure
                // on the second attempt, or during the unmount, propagates to the caller.
                MountToolsInstaller();
            }
            catch (VMwareInvalidStateException)
            {
                UnmountToolsInstaller();
                MountToolsInstaller();
            }
        }

        /// <summary>
        /// OVFのエクスポートを行います。
        /// </summary>
        /// <returns>HTTP NFCリース</returns>
        internal HttpNfcLease ExportVm()
        {
            ManagedClass.Info.Log("called");

            ManagedObjectReference moref1 = null;
            try
            {
                // Export yields an HttpNfcLease reference instead of a task. The lease is returned
                // as its own object, and no Activate is involved.
                moref1 = Conn.VimService.ExportVm(Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            ManagedClass.Trace.AssertNotNull(moref1, "leaseRef");

            return new HttpNfcLease(Conn, moref1);
        }

        /// <summary>
        /// 対応する関係にある複数のデータストアオブジェクトを取得します。
        /// </summary>
        /// <returns>データストアオブジェクトの配列</returns>
        internal Datastore[] GetAssociatedDatastores()
        {
            // The current datastore list is read fresh; datastores referenced only by snapshot
            // disks are appended afterwards.
            ManagedObjectReference[] datastores = RefreshDatastores();
            List<Datastore> results = new List<Datastore>(datastores.Length);
            Array.ForEach(datastores, delegate(ManagedObjectReference ds) { results.Add(new Datastore(Conn, ds)); });
            ManagedObjectReference[] datastore_mors = GetDatastoreMoRefFromSnaphost();
            Array.ForEach(datastore_mors, delegate(ManagedObjectReference ds)
            {
                // Compared by type and Value. Example: a machine on ds-1 with snapshot disks on
                // ds-1 and ds-2 yields ds-1 and then ds-2.
                if (!Array.Exists(datastores, delegate(ManagedObjectReference mor) { return mor.type == ds.type && mor.Value == ds.Value; }))
                {
                    results.Add(new Datastore(Conn, ds));
                }
            });
            return results.ToArray();
        }

        /// <summary>
        /// 対応する関係にある複数のデータストアオブジェクトから、vmdkファイルを格納するストアを選び取得します。
        /// </summary>
        /// <returns>vmdkを含んだストアオブジェクトの配列</returns>
        internal Datastore[] GetDatastoresWithVmdk()
        {
            List<Datastore> results = new List<Datastore>();
            // Includes disks referenced by snapshots. A datastore holding several disks is added
            // once per disk, so the array can repeat entries.
            foreach (VirtualDisk vDisk in GetVirtualDevices<VirtualDisk>())
            {
                // Disks for which no datastore is found give null and are skipped.
                Datastore ds = VirtualDiskObject.GetDatastore(Conn, vDisk);
                if (ds != null)
                {
                    results.Add(ds);
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// 割り当てられている全仮想ディスクの容量を計算し、 byte 単位で返します。
        /// </summary>
        /// <returns>Byte単位の容量</returns>
        public Int64 GetTotalVirtualDiskSize()
        {
            VirtualDevice[] refreshVirtualDevices = RefreshDevice();
            Int64 Total = 0;
            foreach (VirtualDevice vDevice in refreshVirtualDevices)
            {
                if (vDevice is VirtualDisk)
                {

                    // capacityInKB times 1024 gives bytes; example: 20971520 KB becomes
                    // 21474836480 bytes. Only the freshly read current devices count, not snapshot
                    // disks.
                    Total += ((VirtualDisk)vDevice).capacityInKB * 1024;
                }
            }
            return Total;
        }

        /// <summary>
        /// EnvironmentBrowserオブジェクトを取得します。
        /// </summary>
        /// <returns>EnvironmentBrowserオブジェクト</returns>
        public EnvironmentBrowser GetEnvironmentBrowser()
        {
            // environmentBrowser is read fresh rather than from the cache.
            return new EnvironmentBrowser(Conn, RefreshEnvironmentBrowser());
        }

        public VirtualMachineTicket AcquireTicket(string ticketType)
        {
            // Passed straight through: errors are neither logged nor wrapped.
            return Conn.VimService.AcquireTicket(Self, ticketType);
        }

        public VirtualMachineMksTicket AcquireMksTicket()
        {
            return Conn.VimService.AcquireMksTicket(Self);
        }

        public VirtualMachineConfigInfo GetVirtualMachineConfigInfo()
        {
            // Retrieves the whole config property. Only the first ObjectContent and its first
            // property are used, and a value of another type yields null through the as-cast.
            ObjectContent[] ocs = Conn.RetrieveProperties(this.Self, new string[]{"config"});
            if(ocs[0].propSet != null && ocs[0].propSet[0] != null)
            {
                return ocs[0].propSet[0].val as VirtualMachineConfigInfo;
            }
            return null;
        }

        /// <summary>
        /// VMXファイルパスをDatastore名とパスに分割して取得
        /// </summary>
        /// <returns>配列[データストア名、パス]</returns>
        public string[] GetVmPathName()
        {
            // Uses the cached config.files.vmPathName. An empty or missing value throws
            // OperationException with CanNotGetVMXPath.
            if (string.IsNullOrEmpty(ConfigFile))
            {
                throw new OperationException(ZenvoNor.Provider.VM.VMware.Resource.CanNotGetVMXPath);
            }
            // SdkUtils.GetVmxPath splits the path into datastore name and path. Null means the
            // format was not recognised, and the raw value goes into the InvalidVMXPath message.
            string[] paths = SdkUtils.GetVmxPath(ConfigFile);
            if (paths == null)
            {
                throw new OperationException(string.Format(ZenvoNor.Provider.VM.VMware.Resource.InvalidVMXPath, ConfigFile));
            }
            return paths;
        }

        /// <summary>
        /// 全てのMACアドレスが取得できているかどうか
        /// </summary>
        /// <returns>はいの場合 true</returns>
        public bool IsFilledMacAddress()
        {
            // Uses the freshly read NIC list. A machine without NICs returns true.
            VirtualEthernetCard[] vNics = this.GetNicDeviceInfo();
            foreach (VirtualEthernetCard vNic in vNics)
            {
                if (string.IsNullOrEmpty(vNic.macAddress))
                {
                    VMwareLogger.Trace1.Log("MacAddress is Empty");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// スナップショットを取得する。
        /// </summary>
        /// <param name="name">スナップショット名</param>
        /// <param name="description">スナップショット説明</param>
        /// <param name="memory">メモリを含めるかどうか</param>
        /// <param name="quiesce">Quiesceフィルターの有無</param>
        /// <returns>タスク</returns>
        internal Task CreateSnapshot(String name, String description, bool memory, bool quiesce)
        {
            ManagedObjectReference moref = null;
            try
            {
                // memory and quiesce are passed through unchanged. The Task is returned without
                // Activate.
                moref = Conn.VimService.CreateSnapshot_Task(Self, name, description, memory, quiesce);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            ManagedClass.Trace.AssertNotNull(moref, string.Format(Resource.VimApiNullReturnError, Task.CLASS, "CreateSnapshot_Task"));

            return new Task(Conn,moref);
        }

        /// <summary>
        /// スナップショットを取得しているかどうか
        /// </summary>
        internal bool IsSnapshoted
        {
            get
            {
                // Reads the cached snapshot property. A null cached value reports false even if
                // snapshots exist on the server.
                return null != this.Snapshot;
            }
        }

        /// <summary>
        /// ディスクがすべて同じフォルダにあるかどうか
        /// </summary>
        internal bool IsDisksOneDirectory()
        {
            VirtualDisk[] vDisks = this.GetVirtualDevices<VirtualDisk>();
            // A machine without disks counts as fully in one directory.
            if (vDisks.Length == 0)
            {
                return true;
            }
            foreach (VirtualDisk vDisk in vDisks)
            {
                // Stops at the first disk found outside the VMX location.
                if (!IsDiskOneDirectory(vDisk))
                {
                    return false;
                }
            }
            return true;
        }

        internal bool IsDiskOneDirectory(VirtualDisk disk)
        {
            // A disk without file backing cannot be placed anywhere else, so it counts as in
            // place; the same holds for an empty file name.
            VirtualDeviceFileBackingInfo backingInfo = disk.backing as VirtualDeviceFileBackingInfo;
            if (backingInfo == null)
            {
                return true;
            }
            if (string.IsNullOrEmpty(backingInfo.fileName))
            {
                return true;
            }
            // GetVmPathName throws OperationException when the VMX path is missing or unparsable,
            // and that exception escapes IsDisksOneDirectory too.
            string[] owner = GetVmPathName();
            string ownerDS = owner[0];
            string ownerPath = owner[1];
            // SdkUtils.GetVmdkPath splits the disk file name in the same way. A null result makes
            // the disk count as outside.
            string[] paths = SdkUtils.GetVmdkPath(backingInfo.fileName);
            if (paths == null)
            {
                ManagedClass.Trace.Log("Can not parse vmdk path : " + backingInfo.fileName);
                return false;
            }
            string targetDS = paths[0];
            string targetPath = paths[1];
            // Datastore and path must both match exactly, including case. A disk on the same
            // datastore but in another folder returns false.
            if (targetDS != ownerDS)
            {
                return false;
            }
            if (targetPath != ownerPath)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// スナップショットを参照するデバイスのオブジェクトを生成して返します。
        /// </summary>
        /// <returns>生成したデバイスのオブジェクト</returns>
        internal VirtualDevice[] GetRefDeviceFromSnapshot()
        {
            // Without snapshot info there are no snapshot devices, so an empty array is returned.
            if (null == this.Snapshot)
            {
                return new VirtualDevice[]{};
            }
            // All snapshot references in the tree are collected, wrapped, refreshed in one batch
            // with VirtualMachineSnapshot.Refresh, and only then asked for their devices.
            ManagedObjectReference[] moors = VirtualMachineSnapshot.GetSnapshotInfos(this.Snapshot);
            VirtualMachineSnapshot[] snapObjs = Array.ConvertAll(moors, delegate(ManagedObjectReference mor) { return new VirtualMachineSnapshot(this.Conn, mor); });
            VirtualMachineSnapshot.Refresh(Conn, snapObjs);
            return VirtualMachineSnapshot.GetDevices(snapObjs);
        }

        internal ManagedObjectReference[] GetDatastoreMoRefFromSnaphost()
        {
            List<ManagedObjectReference> mors = new List<ManagedObjectReference>();
            VirtualDevice[] vDevices = GetRefDeviceFromSnapshot();
            if (vDevices.Length == 0)
            {
                return mors.ToArray();
            }
            // Only disks with file backing, a non-empty file name and a datastore reference
            // contribute.
            Array.ForEach(vDevices, delegate(VirtualDevice vdevice) 
            {
                if (!(vdevice is VirtualDisk))
                {
                    return;
                }
                if (!(vdevice.backing is VirtualDeviceFileBackingInfo))
                {
                    return;
                }
                VirtualDeviceFileBackingInfo backing = vdevice.backing as VirtualDeviceFileBackingInfo;
                if (null == backing || string.IsNullOrEmpty(backing.fileName) || null == backing.datastore)
                {
                    return;
                }
                // Deduplicated by type and Value, so each datastore appears once however many
                // snapshot disks it holds.
                if (!mors.Exists(delegate(ManagedObjectReference mor) { return mor.type == backing.datastore.type && mor.Value == backing.datastore.Value; }))
                {
                    mors.Add(backing.datastore);
                }
            });
            return mors.ToArray();
        }

        private VirtualMachineSnapshot ConvertVirtualMachineSnapshot(ManagedObjectReference mor)
        {
            return new VirtualMachineSnapshot(this.Conn, mor);
        }

        /// <summary>
        /// サーバOSおよび、スナップショット設定分の仮想デバイス一覧を返します。
        /// </summary>
        /// <returns>仮想デバイス一覧</returns>
        internal VirtualDevice[] GetVirtualDevices()
        {
            List<VirtualDevice> results = new List<VirtualDevice>(GetRefDeviceFromSnapshot());
            // Snapshot devices come first, then the cached Device list. A device present in both
            // appears twice.
            results.AddRange(this.Device);
            return results.ToArray();
        }

        /// <summary>
        /// サーバOSおよび、スナップショット設定分の仮想デバイス一覧を返します。
        /// </summary>
        /// <returns>仮想デバイス一覧</returns>
        internal T[] GetVirtualDevices<T>() where T : VirtualDevice
        {
            List<VirtualDevice> vDeviceList = new List<VirtualDevice>(GetVirtualDevices());
            // The type test also accepts subclasses of T, so the as-cast in Converter cannot yield
            // null afterwards.
            List<VirtualDevice> targetList = vDeviceList.FindAll(delegate(VirtualDevice vdevice) { return vdevice is T; });
            return targetList.ConvertAll<T>(this.Converter<VirtualDevice, T>).ToArray();
        }

        /// <summary>
        /// スナップショット以外の仮想デバイス一覧を返します。
        /// </summary>
        /// <returns>仮想デバイス一覧</returns>
        internal T[] GetVirtualDevicesWithoutSnapshot<T>() where T : VirtualDevice
        {
            // Only the cached current devices are searched; snapshot-only devices are left out.
            List<VirtualDevice> vDeviceList = new List<VirtualDevice>(this.Device);
            List<VirtualDevice> targetList = vDeviceList.FindAll(delegate(VirtualDevice vdevice) { return vdevice is T; });
            return targetList.ConvertAll<T>(this.Converter<VirtualDevice, T>).ToArray();
        }

        /// <summary>
        /// 特定のバス番号を持つVirtualControllerを返します。
        /// </summary>
        /// <typeparam name="T">VirtualController型</typeparam>
        /// <param name="busNumber">バス番号</param>
        /// <returns>特定のバス番号を持つVirtualController</returns>
        internal T FindVirtualControllerByBusNumber<T>(int busNumber) where T: VirtualController
        {
            // Returns the first controller of type T with that bus number, or null when none has
            // it.
            return Array.Find(this.GetVirtualDevicesWithoutSnapshot<T>(), delegate(T target) { return target.busNumber == busNumber; });
        }

        internal VirtualDevice[] GetVirtualDeviceByController(VirtualController ctrl)
        {
            // Returns null for a null controller or an empty device list. It returns an empty
            // array when devices exist but none is attached to the controller, so callers must
            // handle both.
            if (ctrl == null)
            {
                return null;
            }
            if (Device == null || Device.Length == 0)
            {
                return null;
            }
            // A device belongs to the controller when its controllerKey equals the controller's
            // key.
            return Array.FindAll<VirtualDevice>(Device, delegate(VirtualDevice target) { return ctrl.key == target.controllerKey; });
        }

        private T Converter<K, T>(K device) where K : VirtualDevice where T : K
        {
            // Plain as-cast; it returns null for a device that is not a T, which is why callers
            // filter by type first.
            return device as T;
        }

        /// <summary>
        /// 指定したVirtualDiskのファイルがストレージにあるかどうか
        /// </summary>
        internal bool HasVmdk(VirtualDisk vDisk)
        {
            // A missing disk or backing returns false without searching.
            if (null == vDisk || null == vDisk.backing)
            {
                return false;
            }
            VirtualDeviceFileBackingInfo backing = vDisk.backing as VirtualDeviceFileBackingInfo;
            if (null == backing || string.IsNullOrEmpty(backing.fileName))
            {
                return false;
            }
            // Searches current and snapshot disks for the identical fileName string. A file-backed
            // disk taken from this machine's own list therefore finds itself.
            VirtualDisk[] vDisks = this.GetVirtualDevices<VirtualDisk>();
            return Array.Exists(
                vDisks, 
                delegate(VirtualDisk item)
                {
                    if (null == item.backing)
                    {
                        return false;
                    }
                    VirtualDeviceFileBackingInfo vDiskBacking = item.backing as VirtualDeviceFileBackingInfo;
                    if (null == vDiskBacking || string.IsNullOrEmpty(vDiskBacking.fileName))
                    {
                        return false;
                    }
                    if (backing.fileName == vDiskBacking.fileName)
                    {
                        return true;
                    }
                    return false;
                });
        }

        /// <summary>
        /// 仮想マシン配置ホストが指定したデータストアのオブジェクトと対応しているかどうか
        /// </summary>
        /// <param name="ds">対象のデータストアオブジェクト</param>
        /// <returns>対応する場合 true</returns>
        internal bool CheckCorresponding(Datastore ds)
        {
            Datastore[] dss = GetAssociatedDatastores();
            // The datastores are gathered in one pack and refreshed together before IsSame
            // compares them.
            ManagedObjectPack pack = new ManagedObjectPack(Conn);
            Array.ForEach(dss, pack.Add);
            pack.RefreshAll();
            // True only when every associated datastore IsSame as ds. Example: a machine on ds-1
            // and ds-2 checked against ds-1 gives false. With no datastores the loop does nothing
            // and the result is true.
            foreach (Datastore item in dss)
            {
                if (!Datastore.IsSame(item, ds))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 指定のネットワークインタフェースの接続状態を更新します。
        /// </summary>
        /// <param name="vNics">対象のネットワークインタフェース</param>
        /// <param name="isConnected">true 接続, false 未接続</param>
        /// <param name="state">更新前の電源状態</param>
        /// <returns>生成したタスクの登録先</returns>
        internal Task UpdateConectionState(VirtualEthernetCard[] vNics, bool isConnected, VirtualMachinePowerState state)
        {
            // Only IsConnected carries a requested value; Name is left null.
            VirtualEthernetCardBindSpec bindSpec = new VirtualEthernetCardBindSpec()
            {
                IsConnected = isConnected
                ,Name = null
            };
            List<VirtualDeviceConfigSpec> changeConfigSpecs = new List<VirtualDeviceConfigSpec>();
            foreach (VirtualEthernetCard item in vNics)
            {
                // The pre-update power state is passed on to CreateUpdateConfigSpec. A null spec
                // for a card is skipped.
                VirtualDeviceConfigSpec editConfigSpec = VirtualEthernetCardObject.CreateUpdateConfigSpec(item, bindSpec, state);
                if (editConfigSpec.IsNotNull())
                {
                    changeConfigSpecs.Add(editConfigSpec);
                }
            }
            // When no card needs a change, null is returned and no reconfigure is sent.
            if (changeConfigSpecs.Count <= 0)
            {
                return null;
            }
            VirtualMachineConfigSpec reconfigSpec = new VirtualMachineConfigSpec();
            reconfigSpec.deviceChange = changeConfigSpecs.ToArray();
            return Reconfig(reconfigSpec);
        }

        /// <summary>
        /// 指定のディスクを除外します。
        /// </summary>
        /// <param name="vDisks">対象のディスク</param>
        /// <returns>生成したタスクの登録先</returns>
        internal Task RemoveDisk(VirtualDisk[] vDisks)
        {
            List<VirtualDeviceConfigSpec> changeConfigSpecs = new List<VirtualDeviceConfigSpec>();
            // Every disk gets a remove spec. An empty array still submits a reconfigure with an
            // empty device-change list.
            foreach (VirtualDisk item in vDisks)
            {
                VirtualDeviceConfigSpec removeConfigSpec = VirtualDiskObject.CreateRemoveConfigSpec(item);
                changeConfigSpecs.Add(removeConfigSpec);
            }
            VirtualMachineConfigSpec reconfigSpec = new VirtualMachineConfigSpec();
            reconfigSpec.deviceChange = changeConfigSpecs.ToArray();
            return Reconfig(reconfigSpec);
        }

        /// <summary>
        /// 指定したISOイメージの接続を解除します。
        /// </summary>
        /// <param name="vCdroms">対象のISOイメージ</param>
        /// <returns>生成したタスクの登録先</returns>
        internal Task UnmountIso(VirtualCdrom[] vCdroms)
        {
            List<VirtualDeviceConfigSpec> changeConfigSpecs = new List<VirtualDeviceConfigSpec>();
            foreach (VirtualCdrom item in vCdroms)
            {
                // Each VirtualCdrom passed in is modified in place: its backing is replaced with
                // the default backing before the edit spec is built from it.
                item.backing = VirtualCdromObject.DefaultBacking();
                VirtualDeviceConfigSpec editConfigSpec = VirtualCdromObject.CreateEditConfigSpec(item);
                changeConfigSpecs.Add(editConfigSpec);
            }       
            VirtualMachineConfigSpec reconfigSpec = new VirtualMachineConfigSpec();
            reconfigSpec.deviceChange = changeConfigSpecs.ToArray();
            return Reconfig(reconfigSpec);
        }

        internal Dictionary<VirtualController, List<VirtualDevice>> GetCtrlDeviceMap()
        {
            Dictionary<VirtualController, List<VirtualDevice>> results = new Dictionary<VirtualController, List<VirtualDevice>>();
            List<VirtualController> ctrlList = new List<VirtualController>();
            // The first pass registers every controller with an empty list, so controllers without
            // devices still appear in the map.
            foreach (VirtualDevice vDevice in this.Device)
            {
                VirtualController vCtrl = vDevice as VirtualController;
                if (null != vCtrl)
                {
                    results.Add(vCtrl, new List<VirtualDevice>());
                    ctrlList.Add(vCtrl);
                }
            }
            foreach (VirtualDevice vDevice in this.Device)
            {
                // The second pass files each device under the controller whose key equals its
                // controllerKey. Example: a CD-ROM whose controllerKey equals an IDE controller's
                // key lands in that controller's list; devices with no matching controller are
                // left out.
                VirtualController vCtrl = ctrlList.Find(delegate(VirtualController target) { return target.key == vDevice.controllerKey; });
                if (null != vCtrl)
                {
                    if (!results.ContainsKey(vCtrl))
                    {
                        results.Add(vCtrl, new List<VirtualDevice>());
                    }
                    results[vCtrl].Add(vDevice);
                }
            }
            return results;
        }

        /// <summary>
        /// 取得したスナップショットをすべて削除します
        /// </summary>
        /// <returns>処理用タスク</returns>
        public Task RemoveAllSnapshots()
        {
            ManagedClass.Info.Log("called");

            ManagedObjectReference moref = null;
            try
            {
                // Removes every snapshot of the machine in one server task.
                moref = Conn.VimService.RemoveAllSnapshots_Task(Self, true, false);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                //既に取得しているスナップショットを破棄する処理であり、
                //処理的に問題ない、もしくは問題発生した場合警告メッセージを
                //出力して処理を中止することとする。
                ManagedClass.Trace.Log("VMware RemoveAllSnapshots_Task API failed. Reason : " + ex.Message);
                string message = string.Format(Resource.VimApiExecutionError, ex.Message);
                throw new OperationException(message, ex);
            }
            ManagedClass.Trace.AssertNotNull(moref, "taskRef");

            // Returned without Activate, like CreateSnapshot.
            return new Task(Conn, moref);
        }

        internal static Predicate<T> IsEqualsKey<T>(T target) where T : VirtualDevice
        {
            return
               delegate(T vDevice)
               {
                   // Matches on the device key only; the device type is not compared.
                   return vDevice.key == target.key;
               };
        }

        internal T[] GetMasterVirtualDevice<T>(VirtualDevice[] Devices, T[] vDevices) where T:VirtualDevice
        {
            // Returns the matching instances from Devices, not from vDevices. Example: Devices
            // with disks keyed 2000 and 2001 and vDevices holding a disk keyed 2001 yields the
            // 2001 entry from Devices.
            List<VirtualDevice> targets = new List<VirtualDevice>(Devices).FindAll(delegate(VirtualDevice device) { return device is T; });
            T[] targetDevices = targets.ConvertAll<T>(this.Converter<VirtualDevice, T>).ToArray();
            return Array.FindAll<T>(
                   targetDevices,
                   delegate(T vDevice)
                   {
                       return Array.Exists<T>(
                           vDevices,
                           VirtualMachine.IsEqualsKey<T>(vDevice));
                   });
        }

        internal MachineStatus GetMachineStatus(HostSystem host)
        {
            MachineStatus status = new MachineStatus();
            // Power and OS status are always filled. With a null host the CPU and memory fields
            // keep their defaults.
            status.PowerStatus = VMwareVirtualMachine.ConvertPS(this.PowerState);
            status.OperatingSystemStatus = VMwareVirtualMachine.ConvertOSS(this.PowerState, this.GuestState, this.ToolsStatus);
            if (null == host)
            {
                return status;
            }
            VirtualMachineQuickStats VQS = QuickStats;
            status.CpuCount = this.CPU;
            // Integer arithmetic. Example: overallCpuUsage 1200, host cpuMhz 2400 and 2 CPUs give
            // 1200*100/(2400*2) = 25.
            status.CpuUsage = ((VQS.overallCpuUsage * 100) / ((host.HardwareSummary.cpuMhz) * (CPU)));
            if (status.PowerStatus == SystemProvisioning.PowerStatus.ON)
            {
                // hostMemoryUsage is reported only while the machine is on. Any other power state
                // gives -1.
                status.MemoryUsage = VQS.hostMemoryUsage;
            }
            else
            {
                status.MemoryUsage = -1;
            }
            return status;
        }

        /// <summary>
        /// VMの構成情報にUUIDが設定されているかどうかを取得します。
        /// </summary>
        internal bool HasUuid
        {
            get
            {
                // Each read performs a fresh config retrieval, so this property costs a server
                // round trip every time.
                VirtualMachineConfigInfo configInfo = GetVirtualMachineConfigInfo();
                if (null == configInfo)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(configInfo.uuid))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// ゲストOS情報から、推奨ハードウェアコンフィギュレーションオプションを取得します。
        /// </summary>
        /// <param name="host">HostSystemオブジェクト</param>
        /// <returns>推奨ハードウェアコンフィギュレーションオプション</returns>
        internal RecommendedReconfigOption GetRecommendedGuestConfigOption(HostSystem host)
        {
            VirtualMachineConfigInfo info = GetVirtualMachineConfigInfo();
            EnvironmentBrowser environmentBrowser = GetEnvironmentBrowser();
            VirtualMachineConfigOption configOption = environmentBrowser.QueryConfigOption();
            // guestId is matched against descriptor ids ignoring case. No match throws
            // OperationException with NotSupportedGuestOS.
            GuestOsDescriptor guestOSDescriptor = Array.Find(configOption.guestOSDescriptor, delegate(GuestOsDescriptor target) { return string.Compare(target.id, info.guestId, true) == 0; });
            if (guestOSDescriptor == null)
            {
                string message = string.Format(ZenvoNor.Provider.VM.VMware.Resource.NotSupportedGuestOS);
                VMwareLogger.Trace1.Log(message);
                throw new OperationException(message);
            }
            // The guest descriptor, the browser's hardware options and the host together form the
            // recommendation.
            return new RecommendedReconfigOption(guestOSDescriptor, configOption.hardwareOptions, host);
        }

        internal VirtualController[] GetSupportedDiskController(RecommendedReconfigOption supportOption)
        {
            List<VirtualController> controllerList = new List<VirtualController>(this.GetVirtualDevicesWithoutSnapshot<VirtualController>());
            // Requires exact runtime type equality with one of the supported types; a subclass of
            // a supported type does not match.
            List<VirtualController> targetList = controllerList.FindAll(delegate(VirtualController ctrl) { return Array.Exists(supportOption.SupportedDiskControllers, delegate(Type type) { return type == ctrl.GetType(); }); });
            // Sorted with the recommended-controller comparer. GetEmptyDeviceSlot walks
            // controllers in the order given, so this order decides which controller receives a
            // new device.
            targetList.Sort(VirtualControllerObject.SortRecommendedDiskController(supportOption));
            return targetList.ToArray();
        }

        internal VirtualDeviceSlot GetEmptyDeviceSlot<T>(RecommendedReconfigOption reconfigOption, VirtualController[] supportCtrls, Dictionary<VirtualController, List<VirtualDevice>> map) where T : VirtualDeviceOption
        {
            VirtualController targetCtrl = null;
            int targetUnitNumber = -1;
            foreach (VirtualController vController in supportCtrls)
            {
                // A controller qualifies when the cached power state is poweredOff or it supports
                // hot add for T.
                if (PowerState == VirtualMachinePowerState.poweredOff
                    || reconfigOption.SupportedHotAdd<T>(vController))//機種でサポートしているか
                {
                    int maxNumber = reconfigOption.SupportedMaxDeviceNum(vController);//機種、バスタイプによって可能な最大数
                    // Controllers missing from the map are skipped entirely.
                    if (map.ContainsKey(vController))
                    {
                        List<VirtualDevice> vDevices = map[vController];
                        // An empty IDE controller takes unit 0 directly. For a disk on bus 0 the
                        // controller is skipped instead.
                        if (vDevices.Count == 0 && VirtualControllerObject.IsVirtualIDEController(vController))
                        {
                            //IDE1を消さないように。
                            if (typeof(T) == typeof(VirtualDiskOption) && vController.busNumber == 0)
                            {
                                continue;
                            }
                            targetCtrl = vController;
                            targetUnitNumber = 0;
                            break;
                        }
                        // Maps unit numbers to devices. Duplicate unit numbers on one controller
                        // would make Add throw.
                        Dictionary<int, VirtualDevice> dic = new Dictionary<int, VirtualDevice>();
                        foreach (VirtualDevice vDevice in vDevices)
                        {
                            dic.Add(vDevice.unitNumber, vDevice);
                        }
                        //ディスクの対応しない番号をHIT範囲外排除
                        if (typeof(T) == typeof(VirtualDiskOption) && vController.busNumber == 0 && !dic.ContainsKey(0))
                        {
                            //IDE1を消さないように。
                            dic[0] = new VirtualDevice();
                        }
                        if (VirtualControllerObject.IsVirtualSCSIController(vController))
                        {
                            // SCSI unit 7 is held by the controller itself. Example: with the
                            // machine off, a SCSI controller on bus 0 with disks at units 0 to 6
                            // and maxNumber 16 yields unit 8. Note that the bus-0 reservation
                            // above applies to any controller type: an empty SCSI bus 0 gets 0 and
                            // 7 blocked, so a disk lands on unit 1.
                            dic[7] = new VirtualDevice();
                        }
                        //コントローラも機種でサポートした最大数の仮想デバイスを備えることができるかチェック
                        for (int unitNumber = 0; unitNumber < maxNumber; unitNumber++)
                        {
                            // Takes the lowest free unit below maxNumber, and the first controller
                            // with one wins.
                            if (!dic.ContainsKey(unitNumber))
                            {
                                targetCtrl = vController;
                                targetUnitNumber = unitNumber;
                                break;
                            }
                        }
                        if (targetCtrl != null)
                        {
                            break;
                        }
                    }
                }
            }
            if (null == targetCtrl)
            {
                // Null when no qualifying controller has a free unit.
                return null;
            }
            return new VirtualDeviceSlot() {Ctrl = targetCtrl, UnitNumber = targetUnitNumber};
        }

        /// <summary>
        /// RDSへのリソースプールへの中間リソースプールツリーを入手します。
        /// </summary>
        internal Stack<ResourcePoolTreeElement> GetResourcePoolStack()
        {
            // Starts from the cached resourcePool reference; the owner is refreshed before the
            // tree is built.
            ResourcePool rp = new ResourcePool(Conn, Pool);
            rp.RefreshOwner();
            ResourcePoolTree tree = ResourcePoolTree.Create(rp);
            // The stack holds the tree elements related to this machine's pool as found in the
            // tree.
            return tree.GetRelationElement(tree.FindByRef(rp));
        }

        internal static int ConvertVersion(string version)
        {
            if (string.IsNullOrEmpty(version))
            {
                return 0;
            }
            int result = 0;
            // "vmx-" is stripped before parsing. Example: "vmx-10" gives 10, and a failed TryParse
            // leaves 0.
            int.TryParse(version.Replace("vmx-", ""), out result);
            return result;
        }

        /// <summary>
        /// 配置ホストのオブジェクト
        /// </summary>
        public HostSystem HostSystemObject
        {
            // The related-object properties are stored under names starting with "*" through
            // GetProperty and SetProperty. Only ScanNext assigns them, through the private
            // setters.
            get { return (HostSystem)GetProperty("*HostSystemObject"); }
            private set { SetProperty("*HostSystemObject", value); }
        }

        /// <summary>
        /// データストアのオブジェクト
        /// </summary>
        public Datastore[] DatastoreObjects
        {
            get { return (Datastore[])GetProperty("*DatastoreObjects"); }
            private set { SetProperty("*DatastoreObjects", value); }
        }

        /// <summary>
        /// スナップショットツリーのオブジェクト
        /// </summary>
        public VirtualMachineSnapshotTreeObject[] VirtualMachineSnapshotTreeObjects
        {
            get { return virtualMachineSnapshotTreeObjects; }
            private set { virtualMachineSnapshotTreeObjects = value; }
        }

        /// <summary>
        /// EnvironmentBrowserのオブジェクト
        /// </summary>
        public EnvironmentBrowser EnvironmentBrowserObjects
        {
            get { return (EnvironmentBrowser)GetProperty("*EnvironmentBrowserObjects"); }
            private set { SetProperty("*EnvironmentBrowserObjects", value); }
        }

        /// <summary>
        /// ネットワークのオブジェクト
        /// </summary>
        public NetworkBase[] NetworkObjects
        {
            get { return (NetworkBase[])GetProperty("*NetworkObjects"); }
            private set { SetProperty("*NetworkObjects", value); }
        }

        internal void SetVirtualMachineSnapshot(ManagedObjectPack pack)
        {
            // Rebuilds just the snapshot tree from the pack without rescanning host, datastores or
            // networks.
            VirtualMachineSnapshotTreeObjects = VirtualMachineSnapshotTreeObject.Create(pack, this);
        }

        /// <summary>
        /// 関連オブジェクトを収集します。
        /// </summary>
        /// <param name="pack">収集先</param>
        protected override void ScanNext(ManagedObjectPack pack)
        {
            Logger.Information.Trace5("called : " + Self.Value, new object[0]);
            // Uses the cached Host, Datastores, EnvironmentBrowser and Networks references, so
            // these must be loaded before ScanNext runs.
            HostSystemObject = HostSystem.GetInstance(pack, Conn, Host);
            DatastoreObjects = Datastore.GetInstances(pack, Conn, Datastores);
            VirtualMachineSnapshotTreeObjects = VirtualMachineSnapshotTreeObject.Create(pack, this);
            if (!Template)
            {
                // Skipped for templates, so EnvironmentBrowserObjects keeps whatever value it had
                // before.
                EnvironmentBrowserObjects = ZenvoNor.Provider.VM.VMware.EnvironmentBrowser.GetInstance(pack, Conn, this.EnvironmentBrowser);
            }
            NetworkObjects = NetworkBase.GetInstances(pack, Conn, Networks);
            Logger.Information.Trace5("end", new object[0]);
        }

        /// <summary>
        /// クラス名
        /// </summary>
        public static string CLASS
        {
            get { return "VirtualMachine"; }
        }

        /// <summary>
        /// Holds only the reference; no property values are loaded here.
        /// </summary>
        public VirtualMachine(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        public VirtualMachine(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            // The retrieved property set is handed to UpdateProperties, so FindByName and bulk
            // results carry their fetched values.
            UpdateProperties(oc.propSet);
        }

        /// <summary>
        /// 取得対象のプロパティ一覧を作成します。
        /// </summary>
        /// <returns>プロパティ名と型の一覧</returns>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            // Maps each property path to its expected type. FilterPropertyTable later removes the
            // version-dependent entries for older managers.
            Dictionary<string, Type> table = base.CreatePropertyTable();
            table.Add(PROP_PowerState, typeof(VirtualMachinePowerState));
            table.Add(PROP_GuestState, typeof(string));
            table.Add(PROP_HeartbeatStatus, typeof(ManagedEntityStatus));
            table.Add(PROP_ConnectionState, typeof(VirtualMachineConnectionState));
            table.Add(PROP_Template, typeof(bool));
            table.Add(PROP_Host, typeof(ManagedObjectReference));
            table.Add(PROP_Pool, typeof(ManagedObjectReference));
            table.Add(PROP_CPU, typeof(int));
            // Listed here but removed by FilterPropertyTable when the 5.0 check is true.
            table.Add(PROP_NumCoresPerSocket, typeof(int));
            table.Add(PROP_CpuAllocation, typeof(ResourceAllocationInfo));
            table.Add(PROP_Memory, typeof(int));
            table.Add(PROP_MemoryAllocation, typeof(ResourceAllocationInfo));
            table.Add(PROP_Disk, typeof(GuestDiskInfo[]));
            table.Add(PROP_Nic, typeof(int));
            table.Add(PROP_Device, typeof(VirtualDevice[]));
            table.Add(PROP_Datastores, typeof(ManagedObjectReference[]));
            table.Add(PROP_DatastoreUrl, typeof(VirtualMachineConfigInfoDatastoreUrlPair[]));
            table.Add(PROP_HostName, typeof(string));
            table.Add(PROP_IPAddress, typeof(string));
            table.Add(PROP_GuestId, typeof(string));
            table.Add(PROP_GuestFullName, typeof(string));
            table.Add(PROP_Uuid, typeof(string));
            table.Add(PROP_GuestFamily, typeof(string));
            table.Add(PROP_InstanceUuid, typeof(string));
            table.Add(PROP_QuickStats, typeof(VirtualMachineQuickStats));
            table.Add(PROP_ConfigFile, typeof(string));
            table.Add(PROP_NicInfo, typeof(GuestNicInfo[]));
            table.Add(PROP_ToolsStatus, typeof(VirtualMachineToolsStatus));
            table.Add(PROP_OperationsReady, typeof(bool));
            table.Add(PROP_EnvironmentBrowser, typeof(ManagedObjectReference));
            table.Add(PROP_ExtraConfig, typeof(OptionValue[]));
            table.Add(PROP_Snapshot, typeof(VirtualMachineSnapshotInfo));
            table.Add(PROP_Version, typeof(string));
            table.Add(PROP_BootTime, typeof(DateTime));
            table.Add(PROP_LayoutEx, typeof(VirtualMachineFileLayoutEx));
            table.Add(PROP_Networks, typeof(ManagedObjectReference[]));
            table.Add(PROP_ToolsInstallerMounted, typeof(bool));
            table.Add(PROP_Question, typeof(VirtualMachineQuestionInfo));
            table.Add(PROP_ToolsRunningStatus, typeof(string));
            table.Add(PROP_FtInfo, typeof(FaultToleranceConfigInfo));
            table.Add(PROP_CpuHotAddEnabled, typeof(bool));
            table.Add(PROP_CpuHotRemoveEnabled, typeof(bool));
            table.Add(PROP_HotPlugMemoryLimit, typeof(long));
            table.Add(PROP_MemoryHotAddEnabled, typeof(bool));
            return table;
        }

        public static VirtualMachine[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            // Each element is built by conn.CreateVirtualMachine rather than by a constructor
            // here.
            return Array.ConvertAll<ManagedObjectReference, VirtualMachine>(mors, conn.CreateVirtualMachine);
        }

        public static VirtualMachine[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll<ObjectContent, VirtualMachine>(ocs, conn.CreateVirtualMachine);
        }

        public static string PROP_PowerState { get { return "runtime.powerState"; } }

        public VirtualMachinePowerState PowerState
        {
            get
            {
                object value = GetProperty(PROP_PowerState);
                // Falls back to poweredOff when no value is cached. GetMachineStatus and
                // GetEmptyDeviceSlot then treat the machine as off.
                return value != null ? (VirtualMachinePowerState)value : VirtualMachinePowerState.poweredOff;
            }
        }

        public VirtualMachinePowerState RefreshPowerState()
        {
            object value = Refresh(PROP_PowerState);
            // Same fallback as the cached getter, applied to the freshly read value.
            return value != null ? (VirtualMachinePowerState)value : VirtualMachinePowerState.poweredOff;
        }

        public void TouchPowerState() { Touch(PROP_PowerState); }

        public static string PROP_GuestState { get { return "guest.guestState"; } }

        public string GuestState
        {
            get { return (string)GetProperty(PROP_GuestState); }
        }

        public string RefreshGuestState() { return (string)Refresh(PROP_GuestState); }

        public void TouchGuestState() { Touch(PROP_GuestState); }

        public static string PROP_HeartbeatStatus { get { return "guestHeartbeatStatus"; } }

        public ManagedEntityStatus HeartbeatStatus
        {
            get
            {
                object value = GetProperty(PROP_HeartbeatStatus);
                // Falls back to red when no value is present.
                return value != null ? (ManagedEntityStatus)value : ManagedEntityStatus.red;
            }
        }

        public ManagedEntityStatus RefreshHeartbeatStatus()
        {
            object value = Refresh(PROP_HeartbeatStatus);
            return value != null ? (ManagedEntityStatus)value : ManagedEntityStatus.red;
        }

        public void TouchHeartbeatStatus() { Touch(PROP_HeartbeatStatus); }

        public static string PROP_ConnectionState { get { return "summary.runtime.connectionState"; } }

        public VirtualMachineConnectionState ConnectionState
        {
            get
            {
                object value = GetProperty(PROP_ConnectionState);
                // Falls back to connected, which makes IsValid true for a machine whose state was
                // never loaded.
                return value != null ? (VirtualMachineConnectionState)value : VirtualMachineConnectionState.connected;
            }
        }

        public VirtualMachineConnectionState RefreshConnectionState()
        {
            object value = Refresh(PROP_ConnectionState);
            return value != null ? (VirtualMachineConnectionState)value : VirtualMachineConnectionState.connected;
        }

        public void TouchConnectionState() { Touch(PROP_ConnectionState); }

        public static string PROP_Template { get { return "summary.config.template"; } }

        public bool Template
        {
            get
            {
                object value = GetProperty(PROP_Template);
                // Falls back to false, so an unloaded flag counts as a normal machine in FindAll.
                return value != null && (bool)value;
            }
        }

        public bool RefreshTemplate()
        {
            object value = Refresh(PROP_Template);
            return value != null && (bool)value;
        }

        public void TouchTemplate() { Touch(PROP_Template); }

        public static string PROP_Host { get { return "runtime.host"; } }

        public ManagedObjectReference Host
        {
            get { return (ManagedObjectReference)GetProperty(PROP_Host); }
        }

        /// <summary>
        /// Used by GetAssociatedHost to follow the machine to its current host.
        /// </summary>
        public ManagedObjectReference RefreshHost() { return (ManagedObjectReference)Refresh(PROP_Host); }

        public void TouchHost() { Touch(PROP_Host); }

        public static string PROP_Pool { get { return "resourcePool"; } }

        public ManagedObjectReference Pool
        {
            get { return (ManagedObjectReference)GetProperty(PROP_Pool); }
        }

        public ManagedObjectReference RefreshPool() { return (ManagedObjectReference)Refresh(PROP_Pool); }

        public void TouchPool() { Touch(PROP_Pool); }

        public static string PROP_CPU { get { return "config.hardware.numCPU"; } }

        public int CPU
        {
            get
            {
                object value = GetProperty(PROP_CPU);
                // Falls back to 0 CPUs when no value is present.
                return value != null ? (int)value : 0;
            }
        }

        public int RefreshCPU()
        {
            object value = Refresh(PROP_CPU);
            return value != null ? (int)value : 0;
        }

        public void TouchCPU() { Touch(PROP_CPU); }

        public static string PROP_NumCoresPerSocket { get { return "config.hardware.numCoresPerSocket"; } }

        public int NumCoresPerSocket
        {
            get
            {
                object value = GetProperty(PROP_NumCoresPerSocket);
                // Falls back to 1, which is also the result whenever FilterPropertyTable removed
                // the property.
                return value != null ? (int)value : 1;
            }
        }

        public int RefreshNumCoresPerSocket()
        {
            object value = Refresh(PROP_NumCoresPerSocket);
            return value != null ? (int)value : 1;
        }

        public void TouchNumCoresPerSocket() { Touch(PROP_NumCoresPerSocket); }

        public static string PROP_CpuAllocation { get { return "config.cpuAllocation"; } }

        public ResourceAllocationInfo CpuAllocation
        {
            get { return (ResourceAllocationInfo)GetProperty(PROP_CpuAllocation); }
        }

        public ResourceAllocationInfo RefreshCpuAllocation() { return (ResourceAllocationInfo)Refresh(PROP_CpuAllocation); }

        public void TouchCpuAllocation() { Touch(PROP_CpuAllocation); }

        public static string PROP_Memory { get { return "config.hardware.memoryMB"; } }

        public int Memory
        {
            get
            {
                object value = GetProperty(PROP_Memory);
                // Read from memoryMB, so the value is in megabytes; it falls back to 0.
                return value != null ? (int)value : 0;
            }
        }

        public int RefreshMemory()
        {
            object value = Refresh(PROP_Memory);
            return value != null ? (int)value : 0;
        }

        public void TouchMemory() { Touch(PROP_Memory); }

        public static string PROP_MemoryAllocation { get { return "config.memoryAllocation"; } }

        public ResourceAllocationInfo MemoryAllocation
        {
            get { return (ResourceAllocationInfo)GetProperty(PROP_MemoryAllocation); }
        }

        public ResourceAllocationInfo RefreshMemoryAllocation() { return (ResourceAllocationInfo)Refresh(PROP_MemoryAllocation); }

        public void TouchMemoryAllocation() { Touch(PROP_MemoryAllocation); }

        public static string PROP_Disk { get { return "guest.disk"; } }

        public GuestDiskInfo[] Disk
        {
            get { return (GuestDiskInfo[])GetProperty(PROP_Disk); }
        }

        public GuestDiskInfo[] RefreshDisk() { return (GuestDiskInfo[])Refresh(PROP_Disk); }

        public void TouchDisk() { Touch(PROP_Disk); }

        public static string PROP_Nic { get { return "summary.config.numEthernetCards"; } }

        public int Nic
        {
            get
            {
                object value = GetProperty(PROP_Nic);
                // Counts configured ethernet cards from the summary; falls back to 0.
                return value != null ? (int)value : 0;
            }
        }

        public int RefreshNic()
        {
            object value = Refresh(PROP_Nic);
            return value != null ? (int)value : 0;
        }

        public void TouchNic() { Touch(PROP_Nic); }

        public static string PROP_Device { get { return "config.hardware.device"; } }

        public VirtualDevice[] Device
        {
            // The cached list feeds GetVirtualDevices, GetCtrlDeviceMap and
            // GetVirtualDeviceByController, while RefreshDevice feeds GetNicDeviceInfo and
            // GetTotalVirtualDiskSize.
            get { return (VirtualDevice[])GetProperty(PROP_Device); }
        }

        public VirtualDevice[] RefreshDevice() { return (VirtualDevice[])Refresh(PROP_Device); }

        public void TouchDevice() { Touch(PROP_Device); }

        public static string PROP_Datastores { get { return "datastore"; } }

        public ManagedObjectReference[] Datastores
        {
            get { return (ManagedObjectReference[])GetProperty(PROP_Datastores); }
        }

        /// <summary>
        /// GetAssociatedDatastores starts from this fresh read.
        /// </summary>
        public ManagedObjectReference[] RefreshDatastores() { return (ManagedObjectReference[])Refresh(PROP_Datastores); }

        public void TouchDatastores() { Touch(PROP_Datastores); }

        public static string PROP_DatastoreUrl { get { return "config.datastoreUrl"; } }

        public VirtualMachineConfigInfoDatastoreUrlPair[] DatastoreUrl
        {
            get { return (VirtualMachineConfigInfoDatastoreUrlPair[])GetProperty(PROP_DatastoreUrl); }
        }

        public VirtualMachineConfigInfoDatastoreUrlPair[] RefreshDatastoreUrl() { return (VirtualMachineConfigInfoDatastoreUrlPair[])Refresh(PROP_DatastoreUrl); }

        public void TouchDatastoreUrl() { Touch(PROP_DatastoreUrl); }

        public static string PROP_HostName { get { return "guest.hostName"; } }

        public string HostName
        {
            get { return (string)GetProperty(PROP_HostName); }
        }

        public string RefreshHostName() { return (string)Refresh(PROP_HostName); }

        public void TouchHostName() { Touch(PROP_HostName); }

        public static string PROP_IPAddress { get { return "guest.ipAddress"; } }

        public string IPAddress
        {
            get { return (string)GetProperty(PROP_IPAddress); }
        }

        public string RefreshIPAddress() { return (string)Refresh(PROP_IPAddress); }

        public void TouchIPAddress() { Touch(PROP_IPAddress); }

        public static string PROP_GuestId { get { return "summary.config.guestId"; } }

        public string GuestId
        {
            get { return (string)GetProperty(PROP_GuestId); }
        }

        public string RefreshGuestId() { return (string)Refresh(PROP_GuestId); }

        public void TouchGuestId() { Touch(PROP_GuestId); }

        public static string PROP_GuestFullName { get { return "summary.config.guestFullName"; } }

        public string GuestFullName
        {
            get
            {
                object value = GetProperty(PROP_GuestFullName);
                // Falls back to an empty string rather than null.
                return value != null ? (string)value : string.Empty;
            }
        }

        public string RefreshGuestFullName()
        {
            object value = Refresh(PROP_GuestFullName);
            return value != null ? (string)value : string.Empty;
        }

        public void TouchGuestFullName() { Touch(PROP_GuestFullName); }

        public static string PROP_Uuid { get { return "config.uuid"; } }

        public string Uuid
        {
            // Source string for GetUuid; it may contain spaces, which GetUuid turns into zeros.
            get { return (string)GetProperty(PROP_Uuid); }
        }

        public string RefreshUuid() { return (string)Refresh(PROP_Uuid); }

        public void TouchUuid() { Touch(PROP_Uuid); }

        public static string PROP_GuestFamily { get { return "guest.guestFamily"; } }

        public string GuestFamily
        {
            get { return (string)GetProperty(PROP_GuestFamily); }
        }

        public string RefreshGuestFamily() { return (string)Refresh(PROP_GuestFamily); }

        public void TouchGuestFamily() { Touch(PROP_GuestFamily); }

        public static string PROP_InstanceUuid { get { return "config.instanceUuid"; } }

        public string InstanceUuid
        {
            get { return (string)GetProperty(PROP_InstanceUuid); }
        }

        public string RefreshInstanceUuid() { return (string)Refresh(PROP_InstanceUuid); }

        public void TouchInstanceUuid() { Touch(PROP_InstanceUuid); }

        public static string PROP_QuickStats { get { return "summary.quickStats"; } }

        public VirtualMachineQuickStats QuickStats
        {
            get { return (VirtualMachineQuickStats)GetProperty(PROP_QuickStats); }
        }

        public VirtualMachineQuickStats RefreshQuickStats() { return (VirtualMachineQuickStats)Refresh(PROP_QuickStats); }

        public void TouchQuickStats() { Touch(PROP_QuickStats); }

        public static string PROP_ConfigFile { get { return "config.files.vmPathName"; } }

        public string ConfigFile
        {
            get { return (string)GetProperty(PROP_ConfigFile); }
        }

        public string RefreshConfigFile() { return (string)Refresh(PROP_ConfigFile); }

        public void TouchConfigFile() { Touch(PROP_ConfigFile); }

        public static string PROP_NicInfo { get { return "guest.net"; } }

        public GuestNicInfo[] NicInfo
        {
            get { return (GuestNicInfo[])GetProperty(PROP_NicInfo); }
        }

        public GuestNicInfo[] RefreshNicInfo() { return (GuestNicInfo[])Refresh(PROP_NicInfo); }

        public void TouchNicInfo() { Touch(PROP_NicInfo); }

        public static string PROP_ToolsStatus { get { return "guest.toolsStatus"; } }

        public VirtualMachineToolsStatus ToolsStatus
        {
            get
            {
                object value = GetProperty(PROP_ToolsStatus);
                // Falls back to toolsNotRunning, which makes EnableShutdown false.
                return value != null ? (VirtualMachineToolsStatus)value : VirtualMachineToolsStatus.toolsNotRunning;
            }
        }

        public VirtualMachineToolsStatus RefreshToolsStatus()
        {
            object value = Refresh(PROP_ToolsStatus);
            return value != null ? (VirtualMachineToolsStatus)value : VirtualMachineToolsStatus.toolsNotRunning;
        }

        public void TouchToolsStatus() { Touch(PROP_ToolsStatus); }

        public static string PROP_OperationsReady { get { return "guest.guestOperationsReady"; } }

        public bool OperationsReady
        {
            get
            {
                object value = GetProperty(PROP_OperationsReady);
                // Falls back to false, and stays false whenever FilterPropertyTable removed the
                // property.
                return value != null && (bool)value;
            }
        }

        public bool RefreshOperationsReady()
        {
            object value = Refresh(PROP_OperationsReady);
            return value != null && (bool)value;
        }

        public void TouchOperationsReady() { Touch(PROP_OperationsReady); }

        public static string PROP_EnvironmentBrowser { get { return "environmentBrowser"; } }

        public ManagedObjectReference EnvironmentBrowser
        {
            get { return (ManagedObjectReference)GetProperty(PROP_EnvironmentBrowser); }
        }

        public ManagedObjectReference RefreshEnvironmentBrowser() { return (ManagedObjectReference)Refresh(PROP_EnvironmentBrowser); }

        public void TouchEnvironmentBrowser() { Touch(PROP_EnvironmentBrowser); }

        public static string PROP_ExtraConfig { get { return "config.extraConfig"; } }

        public OptionValue[] ExtraConfig
        {
            get { return (OptionValue[])GetProperty(PROP_ExtraConfig); }
        }

        /// <summary>
        /// SetExtraConfig merges into this fresh read rather than into the cached ExtraConfig.
        /// </summary>
        public OptionValue[] RefreshExtraConfig() { return (OptionValue[])Refresh(PROP_ExtraConfig); }

        public void TouchExtraConfig() { Touch(PROP_ExtraConfig); }

        public static string PROP_Snapshot { get { return "snapshot"; } }

        public VirtualMachineSnapshotInfo Snapshot
        {
            // A null value makes IsSnapshoted false and GetRefDeviceFromSnapshot return an empty
            // array.
            get { return (VirtualMachineSnapshotInfo)GetProperty(PROP_Snapshot); }
        }

        public VirtualMachineSnapshotInfo RefreshSnapshot() { return (VirtualMachineSnapshotInfo)Refresh(PROP_Snapshot); }

        public void TouchSnapshot() { Touch(PROP_Snapshot); }

        public static string PROP_Version { get { return "config.version"; } }

        public string Version
        {
            // ConfigVersion parses this string into a number.
            get { return (string)GetProperty(PROP_Version); }
        }

        public string RefreshVersion() { return (string)Refresh(PROP_Version); }

        public void TouchVersion() { Touch(PROP_Version); }

        public static string PROP_BootTime { get { return "runtime.bootTime"; } }

        public DateTime BootTime
        {
            get
            {
                object value = GetProperty(PROP_BootTime);
                // Falls back to DateTime.MinValue when no boot time is present.
                return value != null ? (DateTime)value : DateTime.MinValue;
            }
        }

        public DateTime RefreshBootTime()
        {
            object value = Refresh(PROP_BootTime);
            return value != null ? (DateTime)value : DateTime.MinValue;
        }

        public void TouchBootTime() { Touch(PROP_BootTime); }

        public static string PROP_LayoutEx { get { return "layoutEx"; } }

        public VirtualMachineFileLayoutEx LayoutEx
        {
            get { return (VirtualMachineFileLayoutEx)GetProperty(PROP_LayoutEx); }
        }

        public VirtualMachineFileLayoutEx RefreshLayoutEx() { return (VirtualMachineFileLayoutEx)Refresh(PROP_LayoutEx); }

        public void TouchLayoutEx() { Touch(PROP_LayoutEx); }

        public static string PROP_Networks { get { return "network"; } }

        public ManagedObjectReference[] Networks
        {
            get { return (ManagedObjectReference[])GetProperty(PROP_Networks); }
        }

        public ManagedObjectReference[] RefreshNetworks() { return (ManagedObjectReference[])Refresh(PROP_Networks); }

        public void TouchNetworks() { Touch(PROP_Networks); }

        public static string PROP_ToolsInstallerMounted { get { return "runtime.toolsInstallerMounted"; } }

        public bool ToolsInstallerMounted
        {
            get
            {
                object value = GetProperty(PROP_ToolsInstallerMounted);
                return value != null && (bool)value;
            }
        }

        public bool RefreshToolsInstallerMounted()
        {
            object value = Refresh(PROP_ToolsInstallerMounted);
            return value != null && (bool)value;
        }

        public void TouchToolsInstallerMounted() { Touch(PROP_ToolsInstallerMounted); }

        public static string PROP_Question { get { return "runtime.question"; } }

        public VirtualMachineQuestionInfo Question
        {
            get { return (VirtualMachineQuestionInfo)GetProperty(PROP_Question); }
        }

        public VirtualMachineQuestionInfo RefreshQuestion() { return (VirtualMachineQuestionInfo)Refresh(PROP_Question); }

        public void TouchQuestion() { Touch(PROP_Question); }

        public static string PROP_ToolsRunningStatus { get { return "guest.toolsRunningStatus"; } }

        public string ToolsRunningStatus
        {
            get { return (string)GetProperty(PROP_ToolsRunningStatus); }
        }

        public string RefreshToolsRunningStatus() { return (string)Refresh(PROP_ToolsRunningStatus); }

        public void TouchToolsRunningStatus() { Touch(PROP_ToolsRunningStatus); }

        public static string PROP_FtInfo { get { return "config.ftInfo"; } }

        public FaultToleranceConfigInfo FtInfo
        {
            // IsPrimary and IsSecondary test the runtime type of this value.
            get { return (FaultToleranceConfigInfo)GetProperty(PROP_FtInfo); }
        }

        public FaultToleranceConfigInfo RefreshFtInfo() { return (FaultToleranceConfigInfo)Refresh(PROP_FtInfo); }

        public void TouchFtInfo() { Touch(PROP_FtInfo); }

        public static string PROP_CpuHotAddEnabled { get { return "config.cpuHotAddEnabled"; } }

        public bool CpuHotAddEnabled
        {
            get
            {
                object value = GetProperty(PROP_CpuHotAddEnabled);
                return value != null && (bool)value;
            }
        }

        public bool RefreshCpuHotAddEnabled()
        {
            object value = Refresh(PROP_CpuHotAddEnabled);
            return value != null && (bool)value;
        }

        public void TouchCpuHotAddEnabled() { Touch(PROP_CpuHotAddEnabled); }

        public static string PROP_CpuHotRemoveEnabled { get { return "config.cpuHotRemoveEnabled"; } }

        public bool CpuHotRemoveEnabled
        {
            get
            {
                object value = GetProperty(PROP_CpuHotRemoveEnabled);
                return value != null && (bool)value;
            }
        }

        public bool RefreshCpuHotRemoveEnabled()
        {
            object value = Refresh(PROP_CpuHotRemoveEnabled);
            return value != null && (bool)value;
        }

        public void TouchCpuHotRemoveEnabled() { Touch(PROP_CpuHotRemoveEnabled); }

        public static string PROP_HotPlugMemoryLimit { get { return "config.hotPlugMemoryLimit"; } }

        public long HotPlugMemoryLimit
        {
            get
            {
                object value = GetProperty(PROP_HotPlugMemoryLimit);
                // Falls back to 0 when no limit is present or the property was filtered out.
                return value != null ? (long)value : 0L;
            }
        }

        public long RefreshHotPlugMemoryLimit()
        {
            object value = Refresh(PROP_HotPlugMemoryLimit);
            return value != null ? (long)value : 0L;
        }

        public void TouchHotPlugMemoryLimit() { Touch(PROP_HotPlugMemoryLimit); }

        public static string PROP_MemoryHotAddEnabled { get { return "config.memoryHotAddEnabled"; } }

        public bool MemoryHotAddEnabled
        {
            get
            {
                object value = GetProperty(PROP_MemoryHotAddEnabled);
                // Falls back to false, like the other hot-plug flags.
                return value != null && (bool)value;
            }
        }

        public bool RefreshMemoryHotAddEnabled()
        {
            object value = Refresh(PROP_MemoryHotAddEnabled);
            return value != null && (bool)value;
        }

        /// <summary>
        /// Like every Touch method here, it only passes its property path to the base class's
        /// Touch.
        /// </summary>
        public void TouchMemoryHotAddEnabled() { Touch(PROP_MemoryHotAddEnabled); }
    }
}
