/*
 * Applies edited settings of a KVM host manager. Parameters and duplicate host names are checked
 * first. Then a fresh connection is opened with the new settings, and the host's libvirt node UUID
 * must match the UUID stored for the manager's installed machine. If the host name, URL or port
 * changed, the cached shared connection under the old host name is discarded. If nothing relevant
 * changed, the update is skipped.
 */
using System;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm {
	public class ModifyHostManager : KvmManagerOperation, IModifyManager {
		private bool updatePassword;
		/// <summary>
		/// パスワード更新の有無
		/// </summary>
		public bool UpdatePassword {
			get { return this.updatePassword; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="manager">変更対象</param>
		/// <param name="updatePassword">パスワード更新の有無</param>
		public ModifyHostManager(Manager manager, bool updatePassword)
			: base(manager) {
				// When false, the save keeps the stored password.
				this.updatePassword = updatePassword;
		}

		/// <summary>
		/// 処理実行本体
		/// </summary>
		protected override void WorkerImpl() {
			CheckParams(Manager);
			CheckDuplicateManagerHostname(Manager, ManagerType.KvmHost);

			ValidateParameters();
			ProgressPercentage = 50;

			Manager old = DaoUtility.FindById<Manager, ConfigurationManagement.Dao.Manager>(Manager.Identifier);

			if (Manager.HostName != old.HostName 
				|| Manager.Url != old.Url
				|| Manager.PortNo != old.PortNo)
			{
				Debug.Log("Connection changed. Discard old connnection.");
				// Uses the stored record, because the table is keyed by the old host name.
				ConnectionManager.Instance.DeleteConnection(old);
			}
			else if (old.Description == Manager.Description && !updatePassword)
			{
				Debug.Log("No modification is detected.");
				// When these four fields match and no password update is requested, nothing is
				// saved.
				return;
			}

			ProgressPercentage = 90;
			CmdbUtility.UpdateManager(Manager, updatePassword);
		}

		/// <summary>
		/// The connection is built directly, not through ConnectionManager, so it is not shared;
		/// CleanUp closes it. Any failure building it becomes MSG_INVALID_HOST_SETTING.
		/// </summary>
		private void ValidateParameters() {
			try
			{
				Connection = new KvmConnection(Manager);
			}
			catch (Exception e)
			{
				throw new OperationException(Resources.MSG_INVALID_HOST_SETTING, e);
			}

			// Contacts the host to read its base node information, including the UUID compared
			// below.
			Connection.UpdateNode(RequiredNodeInfo.Base);

			Machine machine = DaoUtility.FindById<Machine, ConfigurationManagement.Dao.Machine>(Manager.InstalledMachineId);
			if (Connection.Node.Uuid != machine.Uuid) {
				throw new OperationException(Resources.MSG_DIFFERENT_HOST);
			}
		}
	}
}
