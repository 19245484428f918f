/*
 * Collects model information for every SwitchBlade manager in the CMDB by running a CollectManager
 * operation for each one in turn. The manager list is read in a short transaction that closes
 * before any per-manager work starts. A failing manager is logged and skipped, so one failure does
 * not end the run. Progress advances by an equal share per manager and is set to 100 at the end.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;

namespace ZenvoNor.Provider.SwitchBlade
{
	/// <summary>
	/// CollectAll クラスは、SwitchBladeOperationBase クラスから派生し、
	/// ICollectAll インターフェイスを実装して、ネットワーク関連の
	/// 操作を行うオペレーションのすべてのモデル情報の収集を行います。
	/// </summary>
	public class CollectAll : SwitchBladeOperationBase, ICollectAll
	{
		/// <summary>
		/// CollectAll クラスのインスタンスを初期化します。
		/// </summary>
		public CollectAll()
			: base(null)
		{
		}

		/// <summary>
		/// 実際の処理を行います。
		/// </summary>
		protected override void Worker()
		{
			SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
				String.Format(CultureInfo.CurrentCulture, Resources.TraceCollectAll, Resources.Start));

			// The initial 100 is kept only when no managers exist, and then the loop below never
			// runs.
			int progress = 100;

			List<Manager> managers = null;
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				ZenvoNor.ConfigurationManagement.Dao.Manager dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
				managers = new List<Manager>(dao.Enumerate(ManagerType.SwitchBlade));
			}

			if (managers.Count > 0)
			{
				// Dividing by count plus one keeps the loop short of 100. For example, 3 managers
				// give a step of 25, so progress is 75 after the loop; 6 managers give 14 each,
				// because of integer division.
				progress = 100 / (managers.Count + 1);
			}

			foreach (Manager manager in managers)
			{
				CollectManager operation = new CollectManager(manager);
				operation.Invoke();
				
				// The failure is read from the operation's Exception property. It is logged, and
				// the loop continues with the next manager.
				if (operation.Exception != null)
				{
					SwitchBladeProviderLog.NetExceptionLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, operation.Exception);
					
					SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
						String.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerInternally,
							getManagerString(manager),
							operation.Exception.Message));
				}

				// Progress advances whether or not this manager failed.
				SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, ProgressPercentage + progress);
			}

			SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 100);

			SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
				String.Format(CultureInfo.CurrentCulture, Resources.TraceCollectAll, Resources.End));
		}
	}
}
