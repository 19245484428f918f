/*
 * Abstract bases for KVM virtual-machine operations built on KvmMachineOperation, split into
 * console, power and snapshot operations. Each one overrides SearchVM to ask for the domain data
 * it needs; the console and power classes then read the located Domain to check its state or read
 * VNC settings. KvmConsoleOperation resolves a reachable host, port and password for a console
 * client. KvmPowerOperation checks power states, starts or resumes a domain, writes status back to
 * the CMDB, and can suspend the operation on a watcher that later calls ResumeProcess.
 * KvmSnapshotOperation checks the machine type and system volume before any snapshot work.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using ZenvoNor.DataAccess;
using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// コンソール接続処理基底クラス
    /// Machine 操作用のクラスからコンソール接続情報を取得する場合は、このクラスを使用してください。
    /// </summary>
    public abstract class KvmConsoleOperation : KvmMachineOperation
    {
        /// <summary>
        /// VM サーバのマネージャーを取得します。
        /// </summary>
        protected Manager VMServerManager { get; private set; }
        /// <summary>
        /// コンソール接続用ホスト名を取得します。
        /// </summary>
        protected string HostName { get; private set; }
        /// <summary>
        /// コンソール接続用ポートを取得します。
        /// </summary>
        protected int Port { get; private set; }
        /// <summary>
        /// コンソール接続用パスワードを取得します。
        /// </summary>
        protected string Password { get; private set; }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="manager">マネージャー</param>
        /// <param name="machine">仮想マシン</param>
        public KvmConsoleOperation(Manager manager, Machine machine)
            : base(manager, machine)
        {
        }

        /// <summary>
        /// VM を検索し、見つかった場合はドメインオブジェクトをセットする。
        /// ドメイン XML に "console" 要素を要求する。
        /// </summary>
        protected override void SearchVM()
        {
            // CheckPowerOn and UpdateConsoleInfo both read Domain, which this search sets, so the
            // search has to run before either of them.
            SearchVM(RequiredDomainInfo.Console);
        }

        /// <summary>
        /// 電源が ON になっているかどうか確認する。
        /// ON 以外の状態なら、InvalidStateException 例外をスローする。
        /// </summary>
        protected void CheckPowerOn()
        {
            // Reads the Domain.PowerStatus property; CheckPowerState below calls GetPowerStatus()
            // instead.
            PowerStatus powerStatus = Domain.PowerStatus;
            if (powerStatus != PowerStatus.on)
            {
                KvmOperation.Debug.Log(string.Format("Power Status : {0}", powerStatus));
                string message = string.Format(Resources.MSG_VM_NOT_ON, Machine.Name);
                // Throws InvalidStateException, while CheckPowerState throws OperationException,
                // so callers can catch the two cases apart.
                throw new InvalidStateException(message);
            }
        }

        /// <summary>
        /// VNC グラフィックデバイスから読み取った
        /// コンソール接続情報であるポート、パスワードを保持し、
        /// 仮想サーバのマネージャーを取得して、接続用ホスト名を保持する。
        /// </summary>
        protected void UpdateConsoleInfo()
        {
            LibvirtVGraphic graphic = Domain.GetVncGraphicDevice();
            // Throws before any property is assigned, so Port, Password and HostName keep their
            // earlier values, or their defaults on a first call.
            if (graphic == null)
            {
                throw new OperationException(Resources.MSG_NO_VM_CONSOLE_AVAILABLE);
            }
            KvmOperation.Trace.Log(string.Format("Graphics.Listen    : {0}", graphic.Listen));
            KvmOperation.Trace.Log(string.Format("Graphics.Port      : {0}", graphic.Port));
            KvmOperation.Trace.Log(string.Format("Graphics.AutoPort  : {0}", graphic.AutoPort));
            KvmOperation.Trace.Log(string.Format("Graphics.Keymap    : {0}", graphic.Keymap));
            if (graphic.Listen == null || System.Net.IPAddress.IsLoopback(graphic.Listen))
            {
                throw new OperationException(Resources.MSG_LOOPBACK_VM_CONSOLE);
            }
            // Port and Password are stored before the host manager lookup, so if that lookup
            // throws they are already updated but HostName is not.
            Port = graphic.Port;
            Password = graphic.Password;
            VMServerManager = DaoUtility.GetHostManagerByVM(Machine);
            if (!graphic.Listen.Equals(System.Net.IPAddress.Any))
            {
                HostName = graphic.Listen.ToString();
            }
            else if (VMServerManager.IpAddress != null
                  && !VMServerManager.IpAddress.Equals(System.Net.IPAddress.Any))
            {
                HostName = VMServerManager.IpAddress.ToString();
            }
            else
            {
                HostName = VMServerManager.HostName;
            }
            // Logs both manager values whichever branch picked HostName, so the choice can be
            // traced.
            KvmOperation.Trace.Log(string.Format("Manager.IPAddress  : {0}", VMServerManager.IpAddress));
            KvmOperation.Trace.Log(string.Format("Manager.HostName   : {0}", VMServerManager.HostName));
        }
    }

    /// <summary>
    /// 電源操作用の基底クラス。
    /// OperationSuspend されると次回のオペレーションまで再開されない。
    /// ResumeProcess て再開時の処理をコールされ再開されると、各クラスの
    /// ExecuteProvider メソッドで再開する。
    /// </summary>
    public abstract class KvmPowerOperation : KvmMachineOperation
    {
        /// <summary>
        /// KvmPowerOperation のインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">マネージャー</param>
        /// <param name="machine">仮想マシン</param>
        public KvmPowerOperation(Manager manager, Machine machine)
            : base(manager, machine)
        {
        }

        /// <summary>
        /// KvmPowerOperation のインスタンスを初期化します。
        /// </summary>
        /// <param name="manager">マネージャー</param>
        /// <param name="machine">仮想マシン</param>
        /// <param name="timeout">タイムアウト時間(秒)</param>
        public KvmPowerOperation(Manager manager, Machine machine, int timeout)
            : base(manager, machine, timeout)
        {
        }

        /// <summary>
        /// VM を検索し、見つかった場合はドメインオブジェクトをセットする。
        /// ドメイン XML に "domainInfo" 要素を要求する。
        /// </summary>
        protected override void SearchVM()
        {
            // Asks for domain info so the power state can be read from Domain.
            SearchVM(RequiredDomainInfo.DomainInfo);
        }

        /// <summary>
        /// 特定の電源状態で例外を発生させる
        /// </summary>
        /// <param name="actual">実際の電源状態</param>
        /// <param name="invalid">例外を発生させる電源状態</param>
        protected void CheckInvalidPowerStatus(PowerStatus actual, PowerStatus invalid)
        {
            // Rejects just the one given state; every other state passes. The message shows the
            // actual state.
            if (actual == invalid)
            {
                throw new InvalidStateException(string.Format(Resources.MSG_VM_BAD_POWER_STATE, actual));
            }
        }

        /// <summary>
        /// 指定された電源状態であるかを確かめます。
        /// 異なっていれば例外を発生させる
        /// </summary>
        /// <param name="expected">期待される電源状態</param>
        internal void CheckPowerState(PowerStatus expected)
        {
            // Queries the state again through GetPowerStatus() rather than reading the property,
            // then reports both the actual and the expected state if they differ.
            PowerStatus actual = Domain.GetPowerStatus();
            if (actual != expected)
            {
                throw new OperationException(string.Format(Resources.MSG_BAD_POWER_STATE, actual, expected));
            }
        }

        /// <summary>
        /// 指定された電源状態と、 OS 状態を CMDB の Machine に反映します。
        /// </summary>
        /// <param name="power">電源状態</param>
        /// <param name="os">OS 状態</param>
        protected void UpdateCmdbMachineStatus(PowerStatus power, OperatingSystemStatus os)
        {
            // Logs the new values before they are written, with the UUID and name identifying the
            // machine.
            KvmOperation.Debug.Log("{0}({1}) PW: {2}, OS: {3}", Machine.Uuid, Machine.Name, power, os);
            Machine.PowerStatus = power;
            Machine.OperatingSystemStatus = os;
            // Saves the whole Machine object, so any other unsaved changes to it are written too.
            CmdbUtility.UpdateMachine(Machine);
        }

        /// <summary>
        /// VM の電源を ON にする。既に ON の場合は何もせず false を返す。
        /// </summary>
        protected bool PowerOnVM()
        {
            PowerStatus powerStatus = Domain.PowerStatus;
            // Locks on Connection so these calls are serialized with any other code that locks the
            // same connection object.
            lock (Connection)
            {
                // VM が ON であるかどうかを確認する
                if (powerStatus == PowerStatus.on)
                {
                  // true : 既に ON なので何もしない
                  KvmOperation.Debug.Log("already on.");
                  // Returns early without touching the CMDB or checking the state again.
                  return false;
                }
                else if (powerStatus == PowerStatus.suspended)
                {
                  //ポーズ状態の場合は、リジューム
                  Domain.Resume();
                }
                else
                {
                  // false : 起動する
                  Domain.Start();
                }
            }
            // VM が ON になっていること
            CheckPowerState(PowerStatus.on);
            // Reached only after CheckPowerState has confirmed the domain is on; otherwise it has
            // thrown.
            return true;
        }

        /// <summary>
        /// Waits for the given domain to reach VIR_DOMAIN_SHUTOFF, giving the watcher the remaining
        /// TimeLeft, and registers ResumeProcess as the callback that continues the operation.
        /// </summary>
        internal void SuspendForVMOff(LibvirtDomain vm)
        {
            IWatcherHelper helper = new VMPowerStateWatcherHelper(vm, VirDomainState.VIR_DOMAIN_SHUTOFF);
            OperationSuspend(new KvmWatcher(helper, Manager, TimeLeft), ResumeProcess);
            // The flag is set after OperationSuspend returns.
            suspended = true;
        }
        internal void SuspendForVMAgentUp()
        {
            // Overwrites the domain's Name with the CMDB machine name before the agent watcher
            // helper receives Domain.
            Domain.Name = Machine.Name;
            IWatcherHelper helper = new VMAgentWatcherHelper(Domain);
            OperationSuspend(new KvmWatcher(helper, Manager, TimeLeft), ResumeProcess);
            suspended = true;
        }
    }

    /// <summary>
    /// Snapshot関連処理で使用する基底クラス
    /// </summary>
    abstract class KvmSnapshotOperation : KvmMachineOperation
    {
        /// <summary>
        /// Fixed snapshot name visible to other classes in this assembly.
        /// </summary>
        internal const string REPLICA_SNAPSHOT_NAME = ":Frozen-Replica";

        /// <summary>
        /// Stays null when the two-argument constructor is used.
        /// </summary>
        protected Snapshot snapshot;
        /// <summary>
        /// Assigned only by CheckPreCondition, so it is null until that has run.
        /// </summary>
        protected LibvirtStorageVolume systemVolume;

        public Machine VM { get { return this.Machine; } }
        public Snapshot Snapshot { get { return this.snapshot; } }

        public KvmSnapshotOperation(Manager manager, Machine vm, Snapshot snapshot)
            : base(manager, vm)
        {
            this.snapshot = snapshot;
        }
        public KvmSnapshotOperation(Manager manager, Machine vm)
            : base(manager, vm)
        {
        }

        /// <summary>
        /// SnapshotServiceを利用してVMのSnapshotを取得、操作する前に以下の確認を行う。
        /// ・MachineSubTypeがReplicaもしくはmasterであること。
        /// ・VMが取得されていること
        /// ・systemVolumeが取得されていること
        /// ・systemVolumeがスナップショット機能を持っているか、レプリカ用もしくはマスター用のディスクであること
        /// </summary>
        protected virtual void CheckPreCondition()
        {
            // Logged at TraceAll level so the machine's subtype shows up when a check below
            // rejects it.
            KvmOperation.TraceAll.Log("Machine:{0} {1}", machine.Name, machine.MachineSubType);
            // Rejects other machine types before any libvirt lookup is made.
            if ((!IsReplicaVM()) && (!IsMasterVM()))
                throw new NotSupportedException(Resources.MSG_SNAPSHOT_NOT_SUPPORT_VM);

            // This class does not override SearchVM, so the call goes to the concrete subclass's
            // version, or to the base one if there is none.
            this.SearchVM();
            systemVolume = Domain.GetSystemVolume();
            if (systemVolume == null)
                throw new NotSupportedException(Resources.MSG_SNAPSHOT_NOT_SUPPORT_VM);

            // The volume passes if it supports snapshots, or if its DiskType contains all the bits
            // of any of the three flags; for example, a volume without snapshot support but
            // flagged GoldenMaster passes.
            DiskType diskType = Converter.ToDiskType(systemVolume);
            if (!systemVolume.IsSnapshotSupported &&
                (diskType & DiskType.CommonReplica) != DiskType.CommonReplica &&
                (diskType & DiskType.MasterReplica) != DiskType.MasterReplica &&
                (diskType & DiskType.GoldenMaster) != DiskType.GoldenMaster)
            {
                KvmOperation.Debug.Log("Volume[{0}] does not support snapshots.", systemVolume.Path);
                throw new NotSupportedException(Resources.MSG_SNAPSHOT_NOT_SUPPORT_DISK);
            }
        }
    }
}
