/*
 * Builds terminal-service connection details for a running Hyper-V virtual machine. WorkerImpl
 * validates and finds the VM, and throws InvalidStateException unless the VM is powered on. It
 * then looks up the VM's host manager. CreateConsoleInfo fills ConsoleInfo from that host manager,
 * the operation's Scope and, when present, the cluster manager above the host. The base receives
 * the GetConsoleInfo timeout setting, or 60 when it is absent, multiplied by 1000.
 */
using System;
using ZenvoNor;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
	internal class GetConsoleInfo : HyperVMachineOperation, IGetConsoleInfo
	{
		/// <summary>IGetConsoleInfo.ConsoleInfo</summary>
        public ConsoleInfo ConsoleInfo {get; private set;}

		/// <summary>IGetConsoleInfo.CandidateConsoleInfo</summary>
        public ConsoleInfo[] CandidateConsoleInfo { get; private set; }

        /// <summary>VM GC情報取得タイムアウトの設定キー</summary>
        private static readonly string KEY_TIMEOUT = "GetConsoleInfo";

        /// <summary>VM GC情報取得のデフォルトタイムアウト</summary>
        private static readonly int defaultTimeout = 60;

        /// <summary>
        /// I: コンソールインフォ取得パラメータ
        /// </summary>
        /// <param name="manager">ホストマネージャ</param>
        /// <param name="vm">コンソールインフォ対象仮想マシン</param>
		public GetConsoleInfo(Manager manager, Machine vm)
			: base(manager, vm, HyperVOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
		{
		}

        /// <summary>
        /// O: コンソール情報取得処理
        /// </summary>
        protected override void WorkerImpl()
        {
            //check vm。
            CheckVM();

            // Progress is reported as 30 after validation and 60 once the VM is confirmed running.
            ProgressPercentage = 30;

            // VM情報取って来る。
            HyperVVM hvvm = SearchVM(RequiredVMInfo.None);

            PowerStatus current_power = hvvm.GetPowerStatus();
            // Only S0 working counts as on; any other state is logged and turns into
            // InvalidStateException carrying the VM name.
            if (current_power != PowerStatus.ACPI_power_state_S0_working)
            {
                HyperVOperation.Debug.Log(string.Format("Power Status : {0}", current_power));
                string mes = string.Format(Resources.MSG_VM_NOT_ON, this.Machine.Name);
                throw new ZenvoNor.Provider.InvalidStateException(mes);
            }

            ProgressPercentage = 60;

            //hostmanager取得
            Manager hostmanager = DaoUtility.GetHostManagerByVM(this.Machine);

            //仮想マシンのコンソール情報取得
            this.ConsoleInfo = CreateConsoleInfo(hostmanager, hvvm);

            HyperVOperation.Trace.Log("ok");
        }

        /// <summary>
        /// コンソール接続情報を作成する
        /// </summary>
        /// <param name="hostmanager">ホストマネージャ</param>
        /// <param name="hvvm">対象仮想マシン</param>
        /// <returns>コンソール接続情報</returns>
        private ConsoleInfo CreateConsoleInfo(Manager hostmanager, HyperVVM hvvm)
        {
            ConsoleInfo info = new ConsoleInfo();

            // The console type is always terminal service with IsGui true, and the listening port
            // is read from this.Scope.
            info.Type = ConsoleType.Gui_Windows_Terminal_Service;

            //ターミナルサービスの待ち受けポート
            info.PortNo = this.Scope.GetTerminalServiceListenPort();

            info.Target = null;
            // TargetId carries the VM's Hyper-V name while Target is left null; Version joins the
            // host's product name and version with a space.
            info.TargetId = hvvm.Name.ToString();

            info.Version = string.Format("{0} {1}",
                hostmanager.ProductName, hostmanager.Version);

            info.IsGui = true;
            // 0.0.0.0ではRemote Desktop接続できない
            if (hostmanager.IpAddress != null && !(hostmanager.IpAddress.Equals(System.Net.IPAddress.Any)))
            {
                // A usable IP address takes priority over the host name. Null or IPAddress.Any
                // falls back to HostName.
                info.HostName = hostmanager.IpAddress.ToString();
            }
            else
            {
                info.HostName = hostmanager.HostName;
            }

            //cluster machineか？。
            // クラスタに所属している場合はクラスタ接続情報の認証を返す。
            Manager clustermanager = DaoUtility.GetClusterManagerByHostManager(hostmanager);
            // Credentials follow cluster membership. When a cluster manager exists, its user ID,
            // obtained through HyperVCluster.GetUserID, and its password replace the host's own
            // credentials.
            if (clustermanager != null)
            {
                info.Account = HyperVCluster.GetUserID(clustermanager); //クラスタ接続情報のユーザー名
                info.Password = clustermanager.Password; //クラスタ接続情報のパスワード
            }
            else
            {
                info.Account = hostmanager.UserId; //ホスト接続情報のユーザー名
                info.Password = hostmanager.Password; //ホスト接続情報のパスワード
            }
            // The trace logs whether a cluster was used, plus the endpoint, target, user and
            // version, but not the password.
            HyperVOperation.Trace.Log(
                string.Format("Cluster VM : {0}", clustermanager != null));
            HyperVOperation.Trace.Log(
                string.Format("Connect    : {0}:{1}", info.HostName, info.PortNo));
            HyperVOperation.Trace.Log(
                string.Format("Target     : {0}", info.TargetId));
            HyperVOperation.Trace.Log(
                string.Format("User       : {0}", info.Account));
            HyperVOperation.Trace.Log(
                string.Format("Version    : {0}", info.Version));

            return info;
        }
	}
}
