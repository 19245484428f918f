/*
 * Collects switch and VLAN information for every SwitchBlade manager in the CMDB. The manager list
 * is read in a short transaction. Each manager then gets a CollectSwitchBase run and, only if that
 * run recorded no Exception, a CollectVLANBase run. Errors from either step are logged, and the
 * loop moves on to the next manager. Progress grows by an equal share per manager and is set to
 * 100 at the end.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;

namespace ZenvoNor.Provider.SwitchBlade
{
	/// <summary>
	/// CollectSwitch クラスは、SwitchBladeOperationBase クラスから派生し、
	/// ICollectSwitch インターフェイスを実装して、SwitchBlade関連の
	/// 操作をおこなうオペレーションのNetworkDeviceモデル情報の収集を行います。
	/// </summary>
	public class CollectSwitch : SwitchBladeOperationBase, ICollectSwitch
	{
		/// <summary>
		/// CollectSwitch クラスのインスタンスを初期化します。
		/// </summary>
		public CollectSwitch()
			: base(null)
		{
		}

		/// <summary>
		/// 実際の処理を行います。
		/// </summary>
		protected override void Worker()
		{
			SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
				String.Format(CultureInfo.CurrentCulture, Resources.TraceCollectSwitch, Resources.Start));

			int progress = 100;

			List<Manager> managers = null;
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				ZenvoNor.ConfigurationManagement.Dao.Manager dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
				managers = new List<Manager>(dao.Enumerate(ManagerType.SwitchBlade));
			}

			if (managers.Count > 0)
			{
				// Dividing by count plus one keeps the loop short of 100; for example, 4 managers
				// give a step of 20, which reaches 80 before the final update.
				progress = 100 / (managers.Count + 1);
			}

			foreach (Manager manager in managers)
			{
				CollectSwitchBase operation = new CollectSwitchBase(manager);
				operation.Invoke();

				if (operation.Exception != null)
				{
					SwitchBladeProviderLog.NetExceptionLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, operation.Exception);

					SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
						String.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerInternally,
							getManagerString(manager),
							operation.Exception.Message));
				}
				else
				{
					// The VLAN step runs only after the switch step succeeded for this manager.
					CollectVLANBase operation2 = new CollectVLANBase(manager);
					operation2.Invoke();

					if (operation2.Exception != null)
					{
						SwitchBladeProviderLog.NetExceptionLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, operation2.Exception);

						SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
							String.Format(CultureInfo.CurrentCulture, Resources.ErrorManagerInternally,
								getManagerString(manager),
								operation2.Exception.Message));
					}

					// Progress advances only for managers whose switch step succeeded; the final
					// update to 100 covers any gaps left by failures.
					SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, ProgressPercentage + progress);
				}
			}

			SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 100);

			SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
				String.Format(CultureInfo.CurrentCulture, Resources.TraceCollectSwitch, Resources.End));
		}
	}
}
