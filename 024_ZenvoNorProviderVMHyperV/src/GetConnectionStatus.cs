/*
 * Checks whether a Hyper-V manager can be reached and records the outcome in connectionstatus,
 * which the ConnectionStatus property exposes. Before it connects, WorkerImpl rejects managers
 * without the HyperV flag. It also returns Connecting straight away when the manager has no
 * cluster manager and is already in the Connecting state. Otherwise it opens a scope, checks the
 * connection, and maps each kind of exception to AccessDenied or Fail.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// [ProviderSpec A1-3-1-3]
    /// HyperVManager が管理する Hyper-V に接続する接続確認を行う。
    /// </summary>
    public class GetConnectionStatus : HyperVManagerOperation, IGetConnectionStatus
    {
        /// <summary>
        /// [ProviderSpec A1-3-1-3-5]
        /// ConnectionStatusを取得する。
        /// </summary>
        public ConnectionStatus ConnectionStatus
        {
            // Holds the default value until WorkerImpl has assigned a status.
            get { return connectionstatus; }
        }

        /// <summary>
        /// <see cref="GetConnectionStatus(Manager)"/>
        /// </summary>
        /// <param name="manager"> HyperV VMを管理するHyperVManager のmanager情報。</param>
        public GetConnectionStatus(Manager manager)
            : base(manager)
        {
        }

        /// <summary>
        /// [ProviderSpec A1-3-1-3-6]
        /// 接続確認処理を行う。
        /// </summary>
        protected override void WorkerImpl()
        {
            // The manager type must contain the HyperV flag. Otherwise the
            // operation throws before any connection is attempted.
            if ((Manager.Type & ManagerType.HyperV) != ManagerType.HyperV)
            {
                throw new OperationException(string.Format(Resources.MSG_INVALID_MANAGER_TYPE, this.Manager.Type));
            }

            // A manager that has no cluster manager and is already marked Connecting keeps that
            // status, and no connection attempt is made.
            Manager clustermanager = DaoUtility.GetClusterManagerByHostManager(Manager);
            if (null == clustermanager && Manager.ConnectionStatus == ConnectionStatus.Connecting)
            {
                connectionstatus = ConnectionStatus.Connecting;
                return;
            }

            try
            {
                Scope = HyperVWMI.Instance.GetScope(Manager);
                // Success is set only when both getting the scope and checking the connection
                // complete without an exception.
                Scope.CheckConnection();
                connectionstatus = ConnectionStatus.Success;
            }
            catch (ThreadAbortException)
            {
                // A thread abort is rethrown here so that it is not turned into a Fail status.
                throw;
            }
            catch (UnauthorizedAccessException)
            {
                // Authorization failures and certificate failures both map to AccessDenied.
                connectionstatus = ConnectionStatus.AccessDenied;
            }
            catch (CertificationException)
            {
                connectionstatus = ConnectionStatus.AccessDenied;
            }
            catch (COMException)
            {
                // Every other failure, COM or otherwise, is reported as Fail.
                connectionstatus = ConnectionStatus.Fail;
            }
            catch (Exception)
            {
                connectionstatus = ConnectionStatus.Fail;
            }
            // The outcome is logged on every path that reaches this line. The early Connecting
            // return skips it.
            Debug.Log("{0}: {1}", Manager.HostName, connectionstatus);
        }

        private ConnectionStatus connectionstatus;
    }
}
