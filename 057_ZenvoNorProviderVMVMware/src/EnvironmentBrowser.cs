using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.Provider.VM.VMware;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// EnvironmentBrowser 操作クラス
	/// </summary>
	public class EnvironmentBrowser : ManagedObject
	{
		/// <summary>
		/// 情報クラス名
		/// </summary>
		public static string CLASS { get { return "EnvironmentBrowser"; } }

		#region コンストラクタ

		/// <summary>
		/// EnvironmentBrowser
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="mor">ManagedObjectReference</param>
		public EnvironmentBrowser(Connection conn, ManagedObjectReference mor)
			: base(conn, mor)
		{

		}

		/// <summary>
		/// EnvironmentBrowser
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="oc">ObjectContent</param>
		public EnvironmentBrowser(Connection conn, ObjectContent oc)
			: base(conn, oc.obj)
		{
			// Seeds the property cache from the retrieved property set, so the first read of a
			// property needs no further server call.
			this.UpdateProperties(oc.propSet);
		}

		/// <summary>
		/// プロパティテーブルの作成
		/// </summary>
		/// <returns>プロパティテーブル</returns>
		protected override Dictionary<string, Type> CreatePropertyTable()
		{
			Dictionary<string, Type> table = base.CreatePropertyTable();
			// The datastore browser is the only property this wrapper adds; its name must match
			// PROP_datastoreBrowser so GetProperty, Refresh and Touch can look it up.
			table.Add(PROP_datastoreBrowser, typeof(ManagedObjectReference));
			return table;
		}

		/// <summary>
		/// 配列生成（Refresh時の再生成用）
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="mors">EnvironmentBrowserのRefManagedObjectReference</param>
		/// <returns>EnvironmentBrowserの配列</returns>
		public static EnvironmentBrowser[] CreateArray(Connection conn, ManagedObjectReference[] mors)
		{
			// Each element goes through the connection factory; a null array makes
			// Array.ConvertAll throw ArgumentNullException.
			return Array.ConvertAll(mors, conn.CreateEnvironmentBrowser);
		}

		/// <summary>
		/// 配列生成（Refresh時の再生成用）
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="ocs">ObjectContentの配列</param>
		/// <returns>EnvironmentBrowserの配列</returns>
		public static EnvironmentBrowser[] CreateArray(Connection conn, ObjectContent[] ocs)
		{
			return Array.ConvertAll(ocs, conn.CreateEnvironmentBrowser);
		}

		#endregion // コンストラクタ

		#region 操作メソッド

		/// <summary>
		/// QueryConfigOption
		/// </summary>
		/// <param name="host">HostSystem</param>
		/// <returns>VirtualMachineConfigOption</returns>
		internal VirtualMachineConfigOption QueryConfigOption(HostSystem host)
		{
			VirtualMachineConfigOption option = null;

			try
			{
				// A null host leaves hostMor null, so the query is not tied to a particular host.
				ManagedObjectReference hostMor = null;
				if (host != null)
				{
					hostMor = host.Self;
				}
				// The second argument, the option key, is always null here.
				option = this.Conn.VimService.QueryConfigOption(this.Self, null, hostMor);
			}
			catch (System.Threading.ThreadAbortException)
			{
				// ThreadAbortException is rethrown as it is; every other failure is wrapped in
				// OperationException with the original as inner exception.
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}

			return option;
		}

		/// <summary>
		/// QueryConfigOption
		/// </summary>
		/// <returns>VirtualMachineConfigOption</returns>
		internal VirtualMachineConfigOption QueryConfigOption()
		{
			// Same as passing a null host: no host reference is sent.
			return QueryConfigOption(null);
		}

		/// <summary>
		/// QueryConfigTarget
		/// </summary>
		/// <param name="host">HostSystem</param>
		/// <returns>ConfigTarget</returns>
		internal ConfigTarget QueryConfigTarget(HostSystem host)
		{
			ConfigTarget target = null;

			try
			{
				// Unlike QueryConfigOption, a null host is not allowed here; host.Self throws
				// NullReferenceException before any server call.
				target = this.Conn.VimService.QueryConfigTarget(this.Self, host.Self);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}

			// A null reply is reported through the trace assertion instead of being returned
			// silently.
			ManagedClass.Trace.AssertNotNull(target, String.Format(Resource.VimApiNullReturnError, "ConfigTarget", "QueryConfigTarget"));

			return target;
		}

		#endregion // 操作メソッド

		/// <summary>
		/// EnvironmentBrowser インスタンス取得
		/// </summary>
		/// <param name="pack">ManagedObjectPack</param>
		/// <param name="conn">Connection</param>
		/// <param name="mor">ManagedObjectReference</param>
		/// <returns>EnvironmentBrowser</returns>
		internal static new EnvironmentBrowser GetInstance(ManagedObjectPack pack, Connection conn, ManagedObjectReference mor)
		{
			// A null reference gives null, not an exception, so callers can pass unset references
			// straight in.
			if (null == mor)
			{
				return null;
			}

			// The pack holds at most one wrapper per reference; a known reference returns the
			// cached instance so it is never created twice.
			if (pack.Contains(mor))
			{
				return (EnvironmentBrowser)pack.Get(mor);
			}

			EnvironmentBrowser obj = new EnvironmentBrowser(conn, mor);
			pack.Add(obj);

			return obj;
		}
		#region プロパティ

		/// <summary>
		/// 名称：EnvironmentBrowser の データストア・ブラウザを受け取る
		/// タイプ：ManagedObjectReference
		/// 属性：取得可
		/// </summary>
		public static string PROP_datastoreBrowser { get { return "datastoreBrowser"; } }
		/// <summary>
		/// 名称：EnvironmentBrowser の データストア・ブラウザを受け取る
		/// タイプ：ManagedObjectReference
		/// 属性：取得可
		/// </summary>
		public ManagedObjectReference datastoreBrowser
		{
			get
			{
				Object property = this.GetProperty(PROP_datastoreBrowser);
				return (ManagedObjectReference)property;
			}
		}
		/// <summary>
		/// 名称：EnvironmentBrowser の データストア・ブラウザの最新情報に更新する
		/// インタフェース：datastoreBrowser プロパティ
		/// タイプ：ManagedObjectReference
		/// </summary>
		public ManagedObjectReference RefreshdatastoreBrowser()
		{
			Object ret = this.Refresh(PROP_datastoreBrowser);
			return (ManagedObjectReference)ret;
		}
		/// <summary>
		/// 名称：EnvironmentBrowser の データストア・ブラウザをクリアして再取得する
		/// インタフェース：datastoreBrowser プロパティ
		/// </summary>
		public void TouchdatastoreBrowser()
		{
			this.Touch(PROP_datastoreBrowser);
		}

		#endregion
	}
}
