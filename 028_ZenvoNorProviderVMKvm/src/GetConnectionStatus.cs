/*
 * Reports whether a KVM host manager can currently be reached, as Normal, Error or Disconnect. A
 * manager already marked Disconnect is reported as such without contacting the host. Otherwise it
 * borrows the shared connection from ConnectionManager and probes it. Storing it in Connection
 * lets the base CleanUp close it afterwards.
 */
using System;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm {
	/// <summary>
	/// 接続状態取得操作クラス
	/// </summary>
	public class GetConnectionStatus : KvmManagerOperation, IGetConnectionStatus {
		private ConnectionStatus connectionstatus;
		/// <summary>
		/// 接続状態取得結果
		/// </summary>
		public ConnectionStatus ConnectionStatus {
			get { return this.connectionstatus; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="manager">VMサーバ管理</param>
		public GetConnectionStatus(Manager manager)
			: base(manager) {
		}

		/// <summary>
		/// 指定したManagerへの接続確認
		/// </summary>
		protected override void WorkerImpl() {
			// A flag test, so any manager type that includes the KvmHost bit passes; this throw is
			// outside the try, so the base Worker handles it as an error.
			if ((Manager.Type & ManagerType.KvmHost) != ManagerType.KvmHost)
				throw new OperationException(string.Format(Resources.MSG_INVALID_MANAGER_TYPE, Manager.Type));

			try {
				if (Manager.ConnectionStatus == ConnectionStatus.Disconnect)
				{
					connectionstatus = ConnectionStatus.Disconnect;
				}
				else
				{
					Connection = ConnectionManager.Instance.GetConnection(Manager);
					Connection.CheckConnection();
					connectionstatus = ConnectionStatus.Normal;
				}

			} 
			catch (System.Threading.ThreadAbortException) { throw; }
			catch (LibvirtConnectionException)
			{
				connectionstatus = ConnectionStatus.Error;
			} 
			catch (Exception)
			{
				connectionstatus = ConnectionStatus.Error;
			}

			Debug.Log("{0}: {1}", Manager.HostName, connectionstatus);
		}
	}
}
