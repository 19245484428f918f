/*
 * Works out whether the OS of a Xen VM or host is Started or Stopped and stores the answer in
 * osStatus for the property. WorkerImpl first checks whether the pool manager answers. If it does
 * not, a VM causes a ConnectionException, a master host is Stopped, and any other host is judged
 * by whether the machine's own manager from GetManager answers. When the pool manager answers, a
 * session is opened and the status is read through the VM or host reference. A non-master host
 * flagged for recover_slaves is handled by running RecoverSlaves when its own manager is
 * reachable. A non-master host reported as Started is still downgraded to Stopped if its own
 * manager is unreachable.
 */
using System;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using ZenvoNor;

namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// マシンのOSの状態を取得する操作を行うクラスです。
	/// </summary>
	public class GetOperatingSystemStatus : XenPowerOperation, IGetOperatingSystemStatus
    {
        private OperatingSystemStatus osStatus;
        /// <summary>
        /// マシンオブジェクトのOSの状態を取得します。
        /// </summary>
        public OperatingSystemStatus OperatingSystemStatus
        {
            get { return osStatus; }
        }


		/// <summary>
		/// <see cref="GetOperatingSystemStatus"/>クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="manager">マネージャオブジェクト</param>
		/// <param name="machine">関連するマシンオブジェクト</param>
        public GetOperatingSystemStatus( Manager manager, Machine machine )
            : base( manager, machine , 60000 )
        {
        }

        /// <summary>
        /// 操作の処理を実装します。
        /// </summary>
        protected override void WorkerImpl()
        {
            Debug.Log( string.Format( "{0} : start. -> Target:[{1}](VM:[{2}])", "GetOperationgSystemStatus", Machine.Name, IsVM() ) );

            // 接続確認
            if ( !XenApiUtilities.IsAlive( Manager, CancelLock ) )
            {
                // 管理サーバーにアクセスできない場合はぬける
                Debug.Log( string.Format( "PoolMaster is down. MachineIsMaster is [{0}].", DaoUtility.IsMaster( Machine ) ) );

                // VMの場合は接続エラー
                if( IsVM( Machine ) )
                {
                    // A VM's state cannot be judged without the pool manager, so this is reported
                    // as a connection failure instead of a status.
                    throw new ConnectionException( CreateConnectionErrorMessage( Manager ) );
                }

                // マスターでない場合はブレード自体に接続してみる
                if( DaoUtility.IsMaster( Machine ) )
                {
                    // For a master host, the unreachable pool manager is the host itself, so it is
                    // treated as stopped.
                    osStatus = OperatingSystemStatus.Stopped;
                    Debug.Log( string.Format( "{0} : end. -> Target:[{1}](OS:[{2}])", "GetOperationgSystemStatus", Machine.Name, osStatus ) );
                    return ;
                }
                else
                {
                    // マネージャを優先する
                    Manager manager = GetManager( Machine );
                    if ( !XenApiUtilities.IsAlive( manager, CancelLock ) )
                    {
                        // 本体にもアクセスできない。
                        osStatus = OperatingSystemStatus.Stopped;
                        Debug.Log( string.Format( "{0} : end. -> Target:[{1}](OS:[{2}])", "GetOperationgSystemStatus", Machine.Name, osStatus ) );
                        return;
                    }

                    // 本体にはアクセスできるときはケーブルが抜けている。
                    osStatus = OperatingSystemStatus.Started;
                    Debug.Log( string.Format( "{0} : end. -> Target:[{1}](OS:[{2}])", "GetOperationgSystemStatus", Machine.Name, osStatus ) );
                    return;
                }
            }

            // セッション取得
            GetSession();
            
            if ( this.IsVM() )
            {
                // VM情報の取得
                XenAPI.XenRef<XenAPI.VM> vmRef = this.GetReference<XenAPI.VM>( Machine );
                if ( vmRef == null )
                {
                    throw new OperationException( string.Format( Resources.XEN_LOG_NOT_FOUND_VM, Machine.Name ) );
                }
            
                // OSの状態を取得
                osStatus = this.GetOperatingSystemStatus( vmRef );
            }
            else
            {
                // リカバリー処理処理が必要かどうかはブレード本体へのアクセスで判定する。
                // HostAPIでは、停止中でも情報を取得可能なため、管理サーバーとつながらずに、本体のみVECターゲットになっている
                // 場合は、独自の処理を行う。
                if ( !DaoUtility.IsMaster( Machine) && Machine.ExtendedParameters.ContainsKey( Converter.KEY_XEN_RECOVER_SLAVES ) )
                {
                    Debug.Log( string.Format( "Target Machine:[{0}] is Host. and need XenAPI:recover_slaves.", Machine.Name ) );
                    Manager manager = GetManager( Machine );
                    if ( XenApiUtilities.IsAlive( manager, CancelLock ) )
                    {
                        // 本体がとれているので、Slaveの復旧を実施しましょう。
                        Debug.Log( "Excuting RecoverSlaves." );
                        // Started is set only after RecoverSlaves returns; if it throws, osStatus
                        // is left unchanged and the exception propagates.
                        XenApiUtilities.RecoverSlaves( Manager, Session, CancelLock, LockRecover );
                        osStatus = OperatingSystemStatus.Started;
                    }
                    else
                    {
                        // 本体にアクセスできないため、停止中と判定する
                        osStatus = OperatingSystemStatus.Stopped;
                    }
                }
                else
                {
                    // ホスト情報の取得
                    XenAPI.XenRef<XenAPI.Host> hostRef = this.GetReference<XenAPI.Host>( Machine );
                    if ( hostRef == null )
                    {
                        throw new OperationException( string.Format( Resources.XEN_LOG_NOT_FOUND_VMS, Machine.Name ) );
                    }
                    
                    // OSの状態を取得
                    osStatus = this.GetOperatingSystemStatus( hostRef );

                    // ブレード単体へのアクセスで確認した場合には、Manager動作状態との擦り合わせを行う。
                    if ( osStatus == OperatingSystemStatus.Started && !DaoUtility.IsMaster( Machine ) && !XenApiUtilities.IsAlive( GetManager( Machine ), CancelLock ) )
                    {
                        // この状態に見えた以上は接続の途切れを検知したのだと解釈する。
                        osStatus = OperatingSystemStatus.Stopped;
                    }
                }
            }

            Debug.Log( string.Format( "{0} : end. -> Target:[{1}](OS:[{2}])", "GetOperationgSystemStatus", Machine.Name, osStatus ) );
        }

        /// <summary>
        /// Builds and logs a connection error naming the manager URI; if URI creation or formatting
        /// throws, it returns an empty string without logging.
        /// </summary>
        private string CreateConnectionErrorMessage( Manager manager )
        {
            string mesasge = "";
            try
            {
                Uri uri = SessionManager.CreateUri( manager );
                mesasge = string.Format( "{0} {1}", Resources.XEN_LOG_CONNECTION_ERROR_SERVER, uri );
                XenOperation.Error.Log( mesasge );
            }
            catch
            {
            }
            return mesasge;
        }
    }
}
