/*
 * Wraps a folder object reached over a Connection. Each operation makes one VimService call with
 * this object's Self reference, turns any failure other than ThreadAbortException into an
 * OperationException that carries the server's message, and wraps a returned task reference in a
 * new Task on the same connection. The child entities and child types are read through the
 * base-class GetProperty, Refresh and Touch calls, keyed by names that CreatePropertyTable
 * registers. CreateDatacenter reads childType before it calls the server, and GetHostFolder
 * accepts only a Datacenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VimApi;
using ZenvoNor.Provider.VM.VMware;

namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// Folder 操作クラス
	/// </summary>
	public class Folder : ManagedEntity
	{
		/// <summary>
		/// 情報クラス名
		/// </summary>
		public static string CLASS { get { return "Folder"; } }

		#region コンストラクタ

		/// <summary>
		/// Folder
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="mor">ManagedObjectReference</param>
		public Folder(Connection conn, ManagedObjectReference mor)
			: base(conn, mor)
		{

		}

		/// <summary>
		/// Folder
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="oc">ObjectContent</param>
		public Folder(Connection conn, ObjectContent oc)
			: base(conn, oc.obj)
		{
			// The propSet that arrives with the ObjectContent is loaded at once, so the properties
			// it contains need no further server read.
			this.UpdateProperties(oc.propSet);
		}

		/// <summary>
		/// プロパティテーブルの作成
		/// </summary>
		/// <returns>プロパティテーブル</returns>
		protected override Dictionary<string, Type> CreatePropertyTable()
		{
			// The types registered here must match the casts in the ChildEntity and ChildType
			// getters and the Refresh methods, or those casts can fail at run time.
			Dictionary<string, Type> table = base.CreatePropertyTable();
			table.Add(PROP_ChildEntity, typeof(ManagedObjectReference[]));
			table.Add(PROP_ChildType, typeof(string[]));
			return table;
		}

		/// <summary>
		/// 配列生成（Refresh時の再生成用）
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="mors">FolderのRefManagedObjectReference</param>
		/// <returns>Folderの配列</returns>
		public static Folder[] CreateArray(Connection conn, ManagedObjectReference[] mors)
		{
			// Array.ConvertAll keeps the length and order of mors, so element i of the result
			// wraps mors[i]; a null mors throws ArgumentNullException.
			return Array.ConvertAll(mors, conn.CreateFolder);
		}

		/// <summary>
		/// 配列生成（Refresh時の再生成用）
		/// </summary>
		/// <param name="conn">Connection</param>
		/// <param name="ocs">ObjectContentの配列</param>
		/// <returns>Folderの配列</returns>
		public static Folder[] CreateArray(Connection conn, ObjectContent[] ocs)
		{
			return Array.ConvertAll(ocs, conn.CreateFolder);
		}

		#endregion // コンストラクタ

		#region 操作メソッド

		/// <summary>
		/// RegisterVM_Task	指定したホストにテンプレートを登録する
		/// </summary>
		/// <param name="toPool">リソースプール</param>
		/// <param name="toHost">ホストシステム</param>
		/// <param name="vmxFile">vmxファイルのパス</param>
		/// <returns>タスク</returns>
		internal Task RegisterVM(ResourcePool toPool, HostSystem toHost, String vmxFile)
		{
			// The suffix test is case-sensitive: "a.vmtx" registers a template, while "a.vmx" or
			// "A.VMTX" registers an ordinary virtual machine placed in toPool.
			bool asTemplate = vmxFile.EndsWith("vmtx");
			ManagedObjectReference reference = null;
			if (!asTemplate)
			{
				// Only the non-template path reads toPool, so toPool may be null when a template
				// is registered; toHost is read on both paths.
				reference = toPool.Self;
			}

			ManagedObjectReference task = null;
			try
			{
				// The third argument, the name, is passed as null; the pool reference stays null
				// for templates.
				task = this.Conn.VimService.RegisterVM_Task(this.Self, vmxFile, null, asTemplate, reference, toHost.Self);
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;	// Refreshメソッド内で発生する ThreadAbortException はキャッチしない
			}
			catch (Exception e)
			{
				// The server's message goes into the text and the original exception becomes the
				// inner exception, so callers can still inspect the cause.
				String message = String.Format(Resource.VimApiExecutionError, e.Message);
				throw new OperationException(message, e);
			}

			// A null reference is caught here, before it can be wrapped into a Task that points at
			// nothing.
			ManagedClass.Trace.AssertNotNull(task, String.Format(Resource.VimApiNullReturnError, Task.CLASS, "RegisterVM_Task"));

			return new Task(this.Conn, task);
		}

		/// <summary>
		/// CreateDatacenter		データセンター作成
		/// </summary>
		/// <param name="name">データセンター名</param>
		/// <returns>データセンター</returns>
		internal Datacenter CreateDatacenter(String name)
		{
			//	データセンター管理フォルダ以外で操作実行
			String[] types = this.RefreshChildType();
			// childType is read fresh instead of from the cached ChildType getter, and it is
			// compared with == against Datacenter.CLASS. A null array from the read makes
			// Array.Exists throw ArgumentNullException.
			if (!Array.Exists(types, (String type) => { return (type == Datacenter.CLASS); }))
			{
				String error = String.Format(Resource.InvalidManagedEntityType, Datacenter.CLASS);
				ManagedClass.Trace.Log(error);
				// The specific reason goes only to the trace log; the thrown exception carries
				// just the generic InternalError text.
				throw new ArgumentException(Resource.InternalError);
			}

			ManagedObjectReference datacenter = null;
			try
			{
				datacenter = this.Conn.VimService.CreateDatacenter(this.Self, name);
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

			// Unlike the task methods, this message passes the requested datacenter name rather
			// than the API name.
			ManagedClass.Trace.AssertNotNull(datacenter, String.Format(Resource.VimApiNullReturnError, Datacenter.CLASS, name));

			return new Datacenter(this.Conn, datacenter);
		}

		/// <summary>
		/// AddStandaloneHost_Task	スタンドアロンホストの追加
		/// </summary>
		/// <param name="host">ホストアドレス</param>
		/// <param name="user">ユーザ名</param>
		/// <param name="password">パスワード</param>
		/// <param name="thumbprint">SSLの拇印</param>
		/// <returns>タスク</returns>
		internal Task AddStandaloneHost(String host, String user, String password, String thumbprint)
		{
			HostConnectSpec hcSpec = new HostConnectSpec();
			hcSpec.hostName = host;
			hcSpec.userName = user;
			hcSpec.password = password;
			hcSpec.sslThumbprint = thumbprint;

			ManagedObjectReference task = null;
			try
			{
				// The call sends no compute-resource spec and no license, and true for the
				// addConnected argument.
				task = this.Conn.VimService.AddStandaloneHost_Task(this.Self, hcSpec, null, true, null);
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

			ManagedClass.Trace.AssertNotNull(task, String.Format(Resource.VimApiNullReturnError, Task.CLASS, "AddStandaloneHost_Task"));

			return new Task(this.Conn, task);
		}

		/// <summary>
		/// MoveIntoFolder_Task		指定した管理エンティティをフォルダへ移動する。（データセンターのフォルダへの格納等）
		/// </summary>
		/// <param name="entities">移動する管理エンティティ</param>
		/// <returns>タスク</returns>
		internal Task MoveIntoFolder(ManagedEntity[] entities)
		{
			ManagedClass.Info.Log("called");

			// Any ManagedEntity type is accepted despite the list name, and references keep the
			// order of entities. A null array or a null element throws before any server call.
			List<ManagedObjectReference> hosts = new List<ManagedObjectReference>(entities.Length);
			foreach (ManagedEntity en in entities)
			{
				hosts.Add(en.Self);
			}
			ManagedObjectReference task = null;
			try
			{
				task = this.Conn.VimService.MoveIntoFolder_Task(this.Self, hosts.ToArray());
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

			ManagedClass.Trace.AssertNotNull(task, String.Format(Resource.VimApiNullReturnError, Task.CLASS, "MoveIntoFolder_Task"));

			return new Task(this.Conn, task);
		}

		/// <summary>
		/// リソースプールが保持する、ホストが属する単位のフォルダを取得する
		/// （ホストの追加等のためのルート）
		/// </summary>
		/// <param name="entity">リソースプールやホスト</param>
		/// <returns>接続単位のフォルダ</returns>
		internal static Folder GetHostFolder(ManagedEntity entity)
		{
			// The "as" cast turns both a null entity and any non-Datacenter into null, so both end
			// in the same ArgumentException.
			Datacenter pEntity = entity as Datacenter;
			if (pEntity == null)
			{
				String error = String.Format(Resource.InvalidManagedEntityType, Datacenter.CLASS);
				ManagedClass.Trace.Log(error);
				throw new ArgumentException(Resource.InternalError);
			}

			// The host folder reference is read fresh from the datacenter, and the Folder is built
			// on that datacenter's connection. It is not added to any ManagedObjectPack.
			return new Folder(pEntity.Conn, pEntity.RefreshHostFolder());
		}

		/// <summary>
		/// CreateVM_Task	仮想マシンの作成
		/// </summary>
		/// <param name="spec">作成する仮想マシンの構成</param>
		/// <param name="pool">仮想マシンを所有するリソース</param>
		/// <param name="host">仮想マシンを登録するホスト</param>
		/// <returns>作成処理</returns>
		internal Task CreateVM(VirtualMachineConfigSpec spec, ResourcePool pool, HostSystem host)
		{
			ManagedObjectReference task = null;
			try
			{
				// Both pool and host are dereferenced here, so neither may be null, unlike in
				// RegisterVM.
				task = this.Conn.VimService.CreateVM_Task(this.Self, spec, pool.Self, host.Self);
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

			ManagedClass.Trace.AssertNotNull(task, String.Format(Resource.VimApiNullReturnError, Task.CLASS, "CreateVM_Task"));

			return new Task(this.Conn, task);
		}

		/// <summary>
		/// Folder:CreateDistributedVirtualSwitch
		/// 分散仮想スイッチの作成
		/// </summary>
		/// <param name="spec">作成情報</param>
		/// <returns>分散仮想スイッチ作成タスク</returns>
		internal Task CreateDVS(DVSConfigSpec spec)
		{
			//	本バージョンでは vCenter Server 以外に接続する API ではない
			if (this.Conn.ValidateManagerVersion40Under(this.Conn.ServiceContent.about))
			{
				// When the version check on the server's about information returns true, the
				// method stops before any server call is made.
				throw new OperationException(Resource.NotSuportVersion);
			}

			// Only configSpec is set on the create spec; its other fields stay at their defaults.
			DVSCreateSpec dvsCreateSpec = new DVSCreateSpec();
			dvsCreateSpec.configSpec = spec;

			ManagedObjectReference task = null;
			try
			{
				task = this.Conn.VimService.CreateDVS_Task(this.Self, dvsCreateSpec);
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

			ManagedClass.Trace.AssertNotNull(task, String.Format(Resource.VimApiNullReturnError, Task.CLASS, "CreateDVS_Task"));

			return new Task(this.Conn, task);
		}
		#endregion // 操作メソッド

		#region プロパティ

		/// <summary>
		/// 名称：このフォルダ内の管理エンティティ
		/// タイプ：ManagedObjectReference[]
		/// 属性：取得可
		/// </summary>
		public static string PROP_ChildEntity { get { return "childEntity"; } }
		/// <summary>
		/// 名称：このフォルダ内の管理エンティティ
		/// タイプ：ManagedObjectReference[]
		/// 属性：取得可
		/// </summary>
		public ManagedObjectReference[] ChildEntity
		{
			get
			{
				Object property = this.GetProperty(PROP_ChildEntity);
				// The cast relies on the stored value having the ManagedObjectReference[] type
				// registered in CreatePropertyTable.
				return (ManagedObjectReference[])property;
			}
		}
		/// <summary>
		/// 名称：このフォルダ内の管理エンティティの最新情報に更新する
		/// インタフェース：ChildEntity プロパティ
		/// タイプ：ManagedObjectReference[]
		/// </summary>
		public ManagedObjectReference[] RefreshChildEntity()
		{
			// Refresh returns the property value as an object; it is cast to the registered array
			// type here.
			Object ret = this.Refresh(PROP_ChildEntity);
			return (ManagedObjectReference[])ret;
		}
		/// <summary>
		/// 名称：このフォルダ内の管理エンティティをクリアして再取得する
		/// インタフェース：ChildEntity プロパティ
		/// </summary>
		public void TouchChildEntity()
		{
			// Touch clears only the childEntity entry; childType is left unchanged.
			this.Touch(PROP_ChildEntity);
		}
		/// <summary>
		/// 名称：このフォルダに含むことのできる管理エンティティのタイプを表す動的配列
		/// タイプ：String[]
		/// 属性：取得可
		/// </summary>
		public static string PROP_ChildType { get { return "childType"; } }
		/// <summary>
		/// 名称：このフォルダに含むことのできる管理エンティティのタイプを表す動的配列
		/// タイプ：String[]
		/// 属性：取得可
		/// </summary>
		public String[] ChildType
		{
			get
			{
				Object property = this.GetProperty(PROP_ChildType);
				// The cast relies on the String[] type registered for childType.
				return (String[])property;
			}
		}
		/// <summary>
		/// 名称：このフォルダに含むことのできる管理エンティティのタイプを表す動的配列の最新情報に更新する
		/// インタフェース：ChildType プロパティ
		/// タイプ：String[]
		/// </summary>
		public String[] RefreshChildType()
		{
			// CreateDatacenter calls this method, so its type check always uses the value that
			// Refresh returns rather than the cached getter value.
			Object ret = this.Refresh(PROP_ChildType);
			return (String[])ret;
		}
		/// <summary>
		/// 名称：このフォルダに含むことのできる管理エンティティのタイプを表す動的配列をクリアして再取得する
		/// インタフェース：ChildType プロパティ
		/// </summary>
		public void TouchChildType()
		{
			// Touch acts only on the childType key; to get the value back, call ChildType or
			// RefreshChildType afterwards.
			this.Touch(PROP_ChildType);
		}
		#endregion
	}
}
