/*
 * Decides whether a Xen host's management connection is Connected or NotResponding, then saves the
 * Manager records. WorkerImpl first tries an unmanaged session to the pool master. The outcome is
 * sorted into three cases: alive, certification failure, or any other error. For a master, that
 * outcome sets both the parent Manager and the host's Manager. For a slave, any master failure
 * aborts with OperationException. Otherwise the host's live flag and a trial login set the host
 * Manager alone. Both Managers are then written with CmdbUtility.UpdateManager, and progress moves
 * through 0, 30 and 80.
 */
using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// XenServer用のDisableVMServerのProvider
    /// 無効化を行います。
    /// VMWareの場合のUnManagedの代替として用いられます。
    /// 
    /// また、内部で以下XenAPIを実行します。
    /// DisableVMServerはXenManagerの生存確認、生存中の場合原則本体へのセッション接続も確認し、
    /// 問題ない場合本体に接続し、本体のXenManagerの接続状態を更新します。
    /// Slaveの場合は、Slaveのリソース管理情報のHost側の生存状態Liveフラグを確認し
    /// リソース管理情報のManagerの接続状態を変更するだけです。
    /// </summary>
    public class DisableVMServer : XenMachineOperation, IDisableVMServer
    {
        /// <summary>
        /// VMServerの接続確認を行います。
        /// </summary>
        private Manager vmServerManager;

        /// <summary>
        /// VMServerのインスタンスです。
        /// </summary>
        private Machine vmServerMachine;


        /// <summary>
        /// VMServerの接続確認を行うインスタンスを返します。
        /// </summary>
        public Manager VMServerManager
        {
            get { return this.vmServerManager; }
        }

        /// <summary>
        /// VMServerのインスタンスを返します。
        /// </summary>
        public Machine VMServerMachine
        {
            get { return this.vmServerMachine; }
        }


        /// <summary>
        /// DisableVMServerのタイムアウトキー
        /// </summary>
		private static readonly string KEY_TIMEOUT = "DisableVMServerTimeout";

        /// <summary>
        /// 指定するマシンをDisableにします。
        /// </summary>
        /// <param name="manager">
        /// 対象のリソース一覧が所属するManager。
        /// </param>
        /// <param name="vmServerManager">
        /// 対象のVMServerのManager。
        /// </param>
        /// <param name="vmServerMachine">初期化対象のVMServer</param>
        public DisableVMServer(Manager manager, Manager vmServerManager, Machine vmServerMachine)
            : base(manager, XenOperation.GetTimeout(KEY_TIMEOUT, 600) * 1000)
        {
            this.vmServerMachine = vmServerMachine;
            this.vmServerManager = vmServerManager;
        }


        /// <summary>
        /// メイン処理
        /// </summary>
        /// <exception cref="OperationException">
        /// 対象がSlaveで、Masterへのセッションが作成できない場合に発生します。
        /// </exception>
        protected override void WorkerImpl()
        {
            XenOperation.Trace.Log(string.Format("start MachienName:{0}.", this.VMServerMachine.Name));
            this.ProgressPercentage = 0;

            // Two flags encode three outcomes: alive is (true, false), a CertificationException is
            // (false, false), and any other exception is (false, true).
            bool masterIsAlive = false;
            bool isMasterError = false;

            try
            {
                this.GetUnManagedSession();
                masterIsAlive = true;
                XenOperation.Trace.Log("Master is alive.");
            }
            catch (CertificationException exp)
            {
                XenOperation.Trace.Log(exp.Message);
                //Master is not alive.
            }
            catch (Exception exp)
            {
                //キー取得失敗.
                XenOperation.Trace.Log(exp.Message);
                isMasterError = true;
            }
            this.ProgressPercentage = 30;

            // Master branch: only the (false, true) outcome gives NotResponding. A certification
            // failure falls into the final else and still sets Connected. Each chained assignment
            // gives both Managers the same value.
            if (DaoUtility.IsMaster(this.VMServerMachine))
            {
                XenOperation.Trace.Log(string.Format("TargetServer:{0} is Master.", this.VMServerMachine.Name));
                if (masterIsAlive)
                {
                    XenOperation.Trace.Log(string.Format("Set Manager:{0}'s ConnectionStatus Connected", this.VMServerMachine.Name));
                    this.Manager.ConnectionStatus = 
                        this.VMServerManager.ConnectionStatus = ConnectionStatus.Connected;
                }
                else if (isMasterError)
                {
                    XenOperation.Trace.Log(string.Format("Set XenHostManager:{0}'s ConnectionStatus NotResponding", this.VMServerMachine.Name));
                    this.Manager.ConnectionStatus =
                        this.VMServerManager.ConnectionStatus = ConnectionStatus.NotResponding;
                }
                else
                {
                    XenOperation.Trace.Log(string.Format("Set XenHostManager:{0}'s ConnectionStatus Connected", this.VMServerMachine.Name));
                    this.Manager.ConnectionStatus =
                        this.VMServerManager.ConnectionStatus = ConnectionStatus.Connected;
                }
            }
            else
            {
                XenOperation.Trace.Log(string.Format("TargetServer:{0} is Slave.", this.VMServerMachine.Name));
                // A slave is reached through the master, so both kinds of master failure end the
                // operation here, before any status is written or saved.
                if (!masterIsAlive)
                {
                    throw new OperationException(Resources.XEN_CANNOT_CREATE_MASTER_SESSION);
                }


                //接続状態をConnectにして良いか判定する
                //UpdateManagerの処理に入るのでその前にするべき
                XenRef<Host> hostRef = this.GetReference<Host>(this.VMServerMachine);
                // The live flag is read first, so a host the pool reports as not live is set to
                // NotResponding without any login attempt.
                if (!GetHostLiveState(hostRef))
                {
                    //Liveフラグが折れていたらNotRespondingにする
                    XenOperation.Trace.Log(string.Format("XenHostServer:{0}'s LiveField = false", this.VMServerMachine.Name));
                    XenOperation.Trace.Log(string.Format("Set XenHostManager:{0}'s ConnectionStatus NotResponding", this.VMServerMachine.Name));
                    // Only the host's Manager changes in the slave branch; the parent Manager
                    // keeps whatever status it already had.
                    this.VMServerManager.ConnectionStatus =  ConnectionStatus.NotResponding;
                }
                else
                {
                    //Slaveの稼働状況が良好なら、ログインを試みる。
                    XenOperation.Trace.Log(string.Format("XenHostServer:{0}'s LiveField = true", this.VMServerMachine.Name));
                    if (this.LoginSlave())
                    {
                        XenOperation.Trace.Log(string.Format("Set XenHostManager:{0}'s ConnectionStatus Connected", this.VMServerMachine.Name));
                        this.VMServerManager.ConnectionStatus = ConnectionStatus.Connected;

                    }
                    else
                    {
                        XenOperation.Trace.Log(string.Format("Set XenHostManager:{0}'s ConnectionStatus NotResponding", this.VMServerMachine.Name));
                        this.VMServerManager.ConnectionStatus = ConnectionStatus.NotResponding;
                    }
                }
            }
            this.ProgressPercentage = 80;

            // Both records are saved on every path that reaches this point, including the slave
            // case where the parent Manager's status was not changed.
            CmdbUtility.UpdateManager(this.Manager, false);
            CmdbUtility.UpdateManager(this.VMServerManager, false);

            XenOperation.Trace.Log("end.");
        }

        /// <summary>
        /// VMServerに対してSessionの作成を試みる。
        /// </summary>
        /// <returns>成否</returns>
        private bool LoginSlave()
        {
            // Returns false only for exceptions other than CertificationException and
            // ArgumentNullException. Those two count as success, so a rejected login still leaves
            // the slave Connected.
            XenLocalSession s = null;

            try
            {
                //Slave
                Manager manager = this.Manager;
                // vmServerManager is passed as the field itself, so any replacement made by
                // LoginSlaveServer stays on this object. manager is a local copy, so a replacement
                // of it is dropped.
                s = SessionManager.Instance.LoginSlaveServer(ref manager, ref vmServerManager, this.VMServerMachine, this.CancelLock);
                //logout.
                try
                {
                    // Logout errors are swallowed so that a login that succeeded is still reported
                    // as true.
                    s.local_logout();
                }
                catch
                {
                }
                return true;
            }
            catch (CertificationException exp)//ログイン不能
            {
                XenOperation.Trace.Log(exp.Message);
                return true;
            }
            catch (ArgumentNullException exp)//VNCを取得Error 取得できなかったときはNullが折れる
            {
                XenOperation.Trace.Log(exp.Message);
                return true;
            }
            catch (Exception exp)//上に出ない例外は、ログインがおかしいので、通知する
            {
                XenOperation.Trace.Log(exp.Message);
                return false;
            }
        }

    }
}
