/*
 * Builds a machine summary for a CMDB virtual machine without contacting any hypervisor: the basic
 * record is made from the target machine's name with fixed running and powered-on states, while
 * the IP address, memory, physical CPU, quick statistics, storage and virtual CPU hooks all return
 * null. The three scan overrides leave the scan scope untouched, so nothing is added for virtual
 * machines, host systems or datastores. The target machine and scope are passed straight to the
 * base builder, which exposes the machine as TargetMachine.
 */
using System.Net;
using ZenvoNor.Model;
using OperatingSystemStatus = ZenvoNor.OperatingSystemStatus;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// CMDB仮想マシン用の概要情報ビルダクラス
    /// </summary>
    internal class CmdbMachineSummaryBuilder : MachineSummaryBuilder
    {
        /// <summary>
        /// 自分自身のManagedEntity
        /// </summary>
        internal override ManagedEntity Self
        {
            // No managed entity backs this builder, so anything that reads Self gets null rather
            // than an object to query.
            get { return null; }
        }

        /// <summary>
        /// CMDB仮想マシン用の概要情報ビルダを初期化します。
        /// </summary>
        /// <param name="targetMachine">管理サーバ</param>
        /// <param name="scope">スキャンスコープ</param>
        internal CmdbMachineSummaryBuilder(Machine targetMachine, MachineSummaryScopeUtils scope)
            : base(targetMachine, scope)
        {
        }

        /// <summary>
        /// マシンのIPアドレスを取得します。
        /// </summary>
        /// <returns>マシンのIPアドレス</returns>
        protected override IPAddress[] GetIPAddressesImpl()
        {
            //CMDBから情報を取得する機能は、未実装です。
            return null;
        }

        /// <summary>
        /// マシンの基本情報を取得します。
        /// </summary>
        /// <returns>マシンの基本情報</returns>
        protected override MachineBasic GetMachineBasicImpl()
        {
            // The name is copied from the machine given to the constructor, but the operating
            // system status and power status are constants, so every CMDB machine is reported as
            // Running and ON whatever its real state; for example, a machine named "db01" always
            // yields Name "db01", Running, ON.
            return new MachineBasic()
            {
                Name = this.TargetMachine.Name,
                OperatingSystemStatus = OperatingSystemStatus.Running,
                PowerStatus = PowerStatus.ON
            };
        }

        /// <summary>
        /// メモリの情報を取得します。
        /// </summary>
        /// <returns>メモリの情報</returns>
        protected override HardwareResource GetMemoryImpl()
        {
            //CMDBから情報を取得する機能は、未実装です。
            return null;
        }

        /// <summary>
        /// 物理CPUの情報を取得します。
        /// </summary>
        /// <returns>物理CPUの情報</returns>
        protected override PhysicalProcessor GetPhysicalCpuImpl()
        {
            //CMDBから情報を取得する機能は、未実装です。
            return null;
        }

        /// <summary>
        /// クイック統計を取得します。
        /// </summary>
        /// <returns>クイック統計</returns>
        protected override QuickStats GetQuickStatsImpl()
        {
            //CMDBから情報を取得する機能は、未実装です。
            return null;
        }

        /// <summary>
        /// 利用可能なストレージオブジェクトの一覧を取得します。
        /// <para>対象のデータストアが未対応のフォーマットだった場合には nullを返します。</para>
        /// </summary>
        /// <returns>利用可能なストレージオブジェクトの一覧</returns>
        protected override ZenvoNor.Model.Storage[] GetStoragesImpl()
        {
            //CMDBから情報を取得する機能は、未実装です。
            return null;
        }

        /// <summary>
        /// 仮想CPUの情報を取得します。
        /// </summary>
        /// <returns>仮想CPUの情報</returns>
        protected override HardwareResource GetVirtualCpuImpl()
        {
            //CMDBから情報を取得する機能は、未実装です。
            return null;
        }

        /// <summary>
        /// 仮想マシンの一覧情報を、スキャンスコープクラスに設定します。
        /// </summary>
        /// <param name="pack">対象パック</param>
        internal override void ScanVirtualMachines(ManagedObjectPack pack)
        {
        }

        /// <summary>
        /// ホストシステムの一覧情報を、スキャンスコープクラスに設定します。
        /// </summary>
        /// <param name="pack">対象パック</param>
        internal override void ScanHostSystems(ManagedObjectPack pack)
        {
        }

        /// <summary>
        /// データストアの一覧情報を、スキャンスコープクラスに設定します。
        /// </summary>
        /// <param name="pack">対象パック</param>
        internal override void ScanDatastores(ManagedObjectPack pack)
        {
        }
    }
}
