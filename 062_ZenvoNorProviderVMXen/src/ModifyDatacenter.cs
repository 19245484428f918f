/*
 * Renames the Xen pool to the datacenter's name and then updates the datacenter record in the
 * database. WorkerImpl validates the name, sets the pool's name label through the master session,
 * and only afterwards calls Collect. A failed rename therefore leaves the database unchanged.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;


namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// データセンター情報の修正を行います。
	/// </summary>
	public class ModifyDatacenter : XenMachineOperation, IModifyDatacenter
	{
		private static readonly string KEY_TIMEOUT = "ModifyDatacenterTimeout";
		PhysicalGroup datacenter;

		/// <summary>
		/// データセンター情報を取得します。
		/// </summary>
		public PhysicalGroup Datacenter { get { return this.datacenter; } }

		/// <summary>
		/// ModifyDatacenterを初期化します。
		/// </summary>
		/// <param name="manager">管理サーバ</param>
		/// <param name="datacenter">データセンター情報</param>
		public ModifyDatacenter(Manager manager, PhysicalGroup datacenter)
			: base(manager, XenOperation.GetTimeout(KEY_TIMEOUT, 600) * 1000)
		{
			this.datacenter = datacenter;
		}

		/// <summary>
		/// マシンの作業内容を定義するプロキシメソッド
		/// </summary>
		protected override void WorkerImpl()
		{
			XenOperation.Debug.Log( "start."  );
			ProgressPercentage = 0;

			GetSession();
			GetFactory();

			PreCheck();
			ProgressPercentage = 10;

			// The pool reference comes from the factory, so GetFactory must run first.
			XenRef<XenAPI.Pool> reference = Factory.Pool.GetReference();
			CallApiSetNameLabel(reference);

			ProgressPercentage = 90;
			Collect();

			ProgressPercentage = 100;

			XenOperation.Debug.Log( "end."  );
		}

		/// <summary>
		/// 事前チェックを行う(プロキシメソッドです)
		/// </summary>
		void PreCheck()
		{
			// A null name raises ArgumentNullException and an empty one ArgumentException; a name
			// of only spaces passes both checks.
			if (datacenter.Name == null)
			{
				throw new System.ArgumentNullException(string.Format(Resources.XEN_LOG_PARAMETER_NULL, "Datacenter name"));
			}

			if (datacenter.Name == "")
			{
				throw new System.ArgumentException(string.Format(Resources.XEN_LOG_PARAMETER_EMPTY, "Datacenter name"));
			}

		}

		/// <summary>
		/// データセンター情報の更新完了通知のメソッドをコールします。
		/// </summary>
		void Collect()
		{
			// Writes the datacenter, carrying the new name, to the configuration database.
			CmdbUtility.UpdatePhysicalGroup(Datacenter);
		}

		/// <summary>
		/// poolの名称を変更する
		/// </summary>
		void CallApiSetNameLabel(XenRef<XenAPI.Pool> reference)
		{
			XenOperation.Debug.Log("start.");
			// プールの名称設定
			XenAPI.Pool.set_name_label(Session, reference.ToString(), Datacenter.Name);

			XenOperation.Trace.Log("end.");
		}
	}
}
