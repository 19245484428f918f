/*
 * Refreshes every SwitchBlade manager marked as a refresh-all target by running a CollectVLANBase
 * operation for each in turn. Managers are read in a short transaction, a failing manager's
 * exception is logged without stopping the others, and progress advances by a fixed step per
 * processed manager before being set to 100 at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;

namespace ZenvoNor.Provider.SwitchBlade
{
	/// <summary>
	/// 機器設定収集を行います。
	/// </summary>
	public class RefreshAll : SwitchBladeOperationBase, IRefreshAll
	{
		/// <summary>
		/// Operationを初期化します。
		/// </summary>
		public RefreshAll()
			: base( null )
		{
		}

		/// <summary>
		/// 開始する
		/// </summary>
		protected override void Worker()
		{

			SwitchBladeProviderLog.NetDebugLog( MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG,
				string.Format( CultureInfo.CurrentCulture, Resources.TraceRefreshAll, Resources.Start ) );
			// With no managers the step stays 100, but the loop then does nothing and progress
			// goes straight to 100.
			int step = 100;
			List<Manager> managers = null;
			using ( Transaction session = Cmdb.Default.GetTransaction() )
			{
				ManagerDao managerDao = session.GetDao<ManagerDao>();
				managers = new List<Manager>( managerDao.Enumerate( ManagerType.NetworkSwitchBlade ) );
			}
			if ( 0 < managers.Count )
			{
				// Integer division leaves one step for the end: three managers give 25 each,
				// reaching 75 before the final 100; seven managers give 100 / 8 = 12.
				step = 100 / ( managers.Count + 1 );
			}
			foreach ( Manager managerModel in managers )
			{
				//マネージャー一括リフレッシュ対象かどうか
				if ( managerModel.RefreshAllTarget )
				{
					//機器VLAN更新
					CollectVLANBase o = new CollectVLANBase( managerModel );
					// Failures are checked through Exception after Invoke rather than caught, and
					// the loop continues with the next manager.
					o.Invoke();
					if ( o.Exception != null )
					{
						SwitchBladeProviderLog.NetExceptionLog( MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, o.Exception );
						SwitchBladeProviderLog.NetDebugLog( MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR,
							string.Format( CultureInfo.CurrentCulture, Resources.ErrorManagerInternally, getManagerString( managerModel ), o.Exception.Message ) );
					}
					// Progress advances only for target managers, so skipped managers leave a gap
					// that the final call to 100 closes.
					this.SetProgressPercentage( MethodBase.GetCurrentMethod().ReflectedType.Name, ProgressPercentage + step );
				}
			}
			this.SetProgressPercentage( MethodBase.GetCurrentMethod().ReflectedType.Name, 100 );
			SwitchBladeProviderLog.NetDebugLog( MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.DEBUG,
				string.Format( CultureInfo.CurrentCulture, Resources.TraceRefreshAll, Resources.End ) );
		}
	}
}
