/*
 * Prepares a KVM console connection for one machine through inherited steps that run in a fixed
 * order, reporting progress as each one finishes. It then builds the ConsoleInfo the caller reads
 * after the work completes: a GUI console with the host, port, encoded password and server
 * version.
 */
using System;
using System.Text;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Kvm {
    /// <summary>
    /// コンソール情報取得クラスです。
    /// </summary>
    public class GetConsoleInfo : KvmConsoleOperation, IGetConsoleInfo {

        /// <summary>
        /// コンソール情報を取得または設定します。
        /// </summary>
        public ZenvoNor.ConsoleInfo ConsoleInfo { get; private set; }

        /// <summary>
        /// 接続先候補一覧を取得または設定します。
        /// </summary>
        public ZenvoNor.ConsoleInfo[] CandidateConsoleInfo { get; private set; }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="manager">操作管理情報</param>
        /// <param name="machine">操作対象マシン</param>
        public GetConsoleInfo(ZenvoNor.Model.Manager manager, ZenvoNor.Model.Machine machine)
          : base(manager, machine) {
        }

        /// <summary>
        /// 処理を実行します。
        /// </summary>
        protected override void WorkerImpl() {
            // Progress goes to 30, 40 and 60 only after each inherited step returns, so if a step
            // throws, ConsoleInfo stays unset.
            CheckVM();
            ProgressPercentage = 30;

            SearchVM();
            ProgressPercentage = 40;

            CheckPowerOn();
            ProgressPercentage = 60;

            //コンソールセッション確立
            UpdateConsoleInfo();

            // This runs last, after every earlier step, and reads HostName, Port and Password from
            // the base class.
            ConsoleInfo = CreateConsoleInfo();
        }

        private ZenvoNor.ConsoleInfo CreateConsoleInfo() {
            ZenvoNor.ConsoleInfo info = new ZenvoNor.ConsoleInfo();
            info.Type = ConsoleType.KVM;
            info.HostName = HostName;
            info.PortNo = Port;
            // Target, TargetId and Account stay null, so only host, port and the encoded password
            // describe the connection.
            info.Target = null;
            info.TargetId = null;
            info.Account = null;
            info.Password = ZenvoNor.Encoding.Encode(Password);
            // A ProductName of "X" and a Version of "2" give "X 2".
            info.Version = string.Format("{0} {1}", VMServerManager.ProductName, VMServerManager.Version);
            info.IsGui = true;

            // Only the type, endpoint and version are traced, and the password is left out.
            Trace.Log(string.Format("Type    : {0}", info.Type));
            Trace.Log(string.Format("Connect : {0}:{1}", info.HostName, info.PortNo));
            Trace.Log(string.Format("Version : {0}", info.Version));
            return info;
        }
    }
}
