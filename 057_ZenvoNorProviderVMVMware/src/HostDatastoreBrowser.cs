using System;
using System.Collections.Generic;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// HostDatastoreBrowser 操作クラス
	/// </summary>
	public class HostDatastoreBrowser : ManagedObject
	{
		/// <summary>
		/// 情報クラス名
		/// </summary>
		public static string CLASS { get { return "HostDatastoreBrowser"; } }

		#region コンストラクタ

		/// <summary>
		/// HostDatastoreBrowser
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="mor">ManagedObjectReference</param>
		public HostDatastoreBrowser(Connection conn, ManagedObjectReference mor)
			: base(conn, mor)
		{

		}

		/// <summary>
		/// HostDatastoreBrowser
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="oc">ObjectContent</param>
		public HostDatastoreBrowser(Connection conn, ObjectContent oc)
			: base(conn, oc.obj)
		{
			// Seeds the property cache from the retrieved property set, so reading Datastore needs
			// no extra call.
			this.UpdateProperties(oc.propSet);
		}

		/// <summary>
		/// プロパティテーブルの作成
		/// </summary>
		/// <returns>プロパティテーブル</returns>
		protected override Dictionary<string, Type> CreatePropertyTable()
		{
			Dictionary<string, Type> table = base.CreatePropertyTable();
			// Must match the ManagedObjectReference[] cast in the Datastore getter.
			table.Add(PROP_Datastore, typeof(ManagedObjectReference[]));
			return table;
		}

		/// <summary>
		/// 配列生成（Refresh時の再生成用）
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="mors">HostDatastoreBrowserのRefManagedObjectReference</param>
		/// <returns>HostDatastoreBrowserの配列</returns>
		public static HostDatastoreBrowser[] CreateArray(Connection conn, ManagedObjectReference[] mors)
		{
			return Array.ConvertAll(mors, conn.CreateHostDatastoreBrowser);
		}

		/// <summary>
		/// 配列生成（Refresh時の再生成用）
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="ocs">ObjectContentの配列</param>
		/// <returns>HostDatastoreBrowserの配列</returns>
		public static HostDatastoreBrowser[] CreateArray(Connection conn, ObjectContent[] ocs)
		{
			return Array.ConvertAll(ocs, conn.CreateHostDatastoreBrowser);
		}

		#endregion // コンストラクタ

		#region 操作メソッド

		/// <summary>
		/// SearchDatastore_Task
		/// </summary>
		/// <param name="path">データストアのフルパス表現</param>
		/// <param name="spec">検索パターンと検索情報のタイプを含むオブジェクト</param>
		/// <returns>タスク</returns>
		internal Task SearchDatastore(String path, HostDatastoreBrowserSearchSpec spec)
		{
			ManagedObjectReference task = null;
			try
			{
				// Only starts the search; results come from the returned Task once it finishes.
				task = this.Conn.VimService.SearchDatastore_Task(this.Self, path, spec);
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

			ManagedClass.Trace.AssertNotNull(task, String.Format(Resource.VimApiNullReturnError, Task.CLASS, "SearchDatastore_Task"));

			return new Task(this.Conn, task);
		}

		/// <summary>
		/// SearchDatastoreSubFolders_Task
		/// </summary>
		/// <remarks>
		/// 検索対象のデータストアがサーバに接続されており、情報を要求するユーザーセッションが認証セッション用であり、
		/// データストアにアクセスが許可されていることが条件
		/// </remarks>
		/// <param name="path">データストアのフルパス表現</param>
		/// <param name="spec">検索パターンと検索情報のタイプを含むオブジェクト</param>
		/// <returns>タスク</returns>
		internal Task SearchDatastoreSubFolders(String path, HostDatastoreBrowserSearchSpec spec)
		{
			ManagedObjectReference task = null;
			try
			{
				// Like SearchDatastore, but the search also descends into the subfolders of path.
				task = this.Conn.VimService.SearchDatastoreSubFolders_Task(this.Self, path, spec);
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

			ManagedClass.Trace.AssertNotNull(task, String.Format(Resource.VimApiNullReturnError, Task.CLASS, "SearchDatastoreSubFolders_Task"));

			return new Task(this.Conn, task);
		}

		#endregion // 操作メソッド

		#region プロパティ

		/// <summary>
		/// 名称：探索対応のデータストアのリスト
		/// タイプ：ManagedObjectReference[]
		/// 属性：取得可
		/// </summary>
		public static string PROP_Datastore { get { return "datastore"; } }
		/// <summary>
		/// 名称：探索対応のデータストアのリスト
		/// タイプ：ManagedObjectReference[]
		/// 属性：取得可
		/// </summary>
		public ManagedObjectReference[] Datastore
		{
			get
			{
				Object property = this.GetProperty(PROP_Datastore);
				return (ManagedObjectReference[])property;
			}
		}
		/// <summary>
		/// 名称：探索対応のデータストアのリストの最新情報に更新する
		/// インタフェース：Datastore プロパティ
		/// タイプ：ManagedObjectReference[]
		/// </summary>
		public ManagedObjectReference[] RefreshDatastore()
		{
			Object ret = this.Refresh(PROP_Datastore);
			return (ManagedObjectReference[])ret;
		}
		/// <summary>
		/// 名称：探索対応のデータストアのリストをクリアして再取得する
		/// インタフェース：Datastore プロパティ
		/// </summary>
		public void TouchDatastore()
		{
			this.Touch(PROP_Datastore);
		}

		#endregion
	}
}
