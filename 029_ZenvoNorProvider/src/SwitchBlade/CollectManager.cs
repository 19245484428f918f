/*
 * Runs the two collection steps for one manager in order: CollectSwitchBase, then CollectVLANBase.
 * If a step records an Exception, it is rethrown, which skips the remaining step and progress
 * update and passes the error on to whatever invoked this operation. Progress is set to 50 after
 * the first step and 100 after the second.
 */
using System;
using System.Reflection;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider.NetworkProvider;

namespace ZenvoNor.Provider.SwitchBlade
{
	/// <summary>
	/// CollectManager クラスは、SwitchBladeOperationBase クラスから派生し、
	/// CALTETIX Provisioningサーバの管理対象を示すManagerモデルのうち、
	/// SwitchBladeのNetworkDeviceとの間の関連モデル情報の収集を
	/// おこないます。
	/// </summary>
	public class CollectManager : SwitchBladeOperationBase, ICollectManager
	{
		/// <summary>
		/// 対象の管理対象を取得します。
		/// </summary>
		public Manager TargetManager
		{
			get { return this.Manager; }
		}

		/// <summary>
		/// CollectManager クラスのインスタンスを初期化します。
		/// </summary>
		public CollectManager(Manager manager)
			: base(manager)
		{
		}

		/// <summary>
		/// 実際の処理を行います。
		/// </summary>
		protected override void Worker()
		{
			SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
				String.Format(CultureInfo.CurrentCulture, Resources.TraceCollectManager, Resources.Start, getManagerString(Manager)));
			
			// A protocol is created for this manager; DeleteProtocol in finally runs even when a
			// step's error is rethrown.
			CreateProtocol(Manager);

			try 
			{
				CollectSwitchBase collectSwitch = new CollectSwitchBase(Manager);
				collectSwitch.Invoke();

				if (collectSwitch.Exception != null)
				{
					// Throwing here skips the VLAN step, both progress updates and the end trace.
					throw collectSwitch.Exception;
				}

				SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 50);

				CollectVLANBase collectVLAN = new CollectVLANBase(Manager);
				collectVLAN.Invoke();

				if (collectVLAN.Exception != null)
				{
					throw collectVLAN.Exception;
				}

				SetProgressPercentage(MethodBase.GetCurrentMethod().ReflectedType.Name, 100);

				SwitchBladeProviderLog.NetDebugLog(MethodBase.GetCurrentMethod().ReflectedType.Name, DLevel.INFO,
					String.Format(CultureInfo.CurrentCulture, Resources.TraceCollectManager, Resources.End, getManagerString(Manager))); 
			}
			finally
			{
				DeleteProtocol();
			}
		}
	}
}
