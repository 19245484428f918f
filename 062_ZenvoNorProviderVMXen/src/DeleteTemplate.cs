/*
 * Deletes a Xen template and its scenario record through the hooks of XenVMDeleteOperation.
 * GetVmReference resolves the template or throws InvalidTemplateException, and PreCheck only logs.
 * DeleteProcess holds the Template lock while it destroys the template and then removes the
 * database entry.
 */
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using XenAPI;


namespace ZenvoNor.Provider.VM.Xen
{
	/// <summary>
	/// テンプレートの削除を行うクラスです。
	/// </summary>
	public class DeleteTemplate : XenVMDeleteOperation, IDeleteTemplate
	{
		private static readonly string KEY_TIMEOUT = "DeleteTimeout";
		Scenario template;

		/// <summary>
		/// テンプレート情報を取得します。
		/// </summary>
		public Scenario Template { get { return this.template; } }

		/// <summary>
		/// DeleteTemplateを初期化します。
		/// </summary>
		/// <param name="manager">管理サーバ</param>
		/// <param name="template">シナリオ情報</param>
		public DeleteTemplate(Manager manager, Scenario template)
			: base(manager, XenOperation.GetTimeout(KEY_TIMEOUT, 600) * 1000)
		{
			this.template = template;
		}

		/// <summary>
		/// テンプレートを検索し、VM参照を返す
		/// </summary>
		protected override XenRef<XenAPI.VM> GetVmReference()
		{
			// A null reference means the template is not in the pool.
			XenRef<XenAPI.VM> vmReference = Factory.VM.GetReference(Template);
			if (null == vmReference)
			{
				throw new InvalidTemplateException(string.Format(Resources.XEN_LOG_API_NOT_FOUND, "Template"));
			}
			return vmReference;
		}

		/// <summary>
		/// 削除前処理
		/// </summary>
		protected override void PreCheck()
		{
			XenOperation.Debug.Log(string.Format("DeleteTemplate -> Target:[{0}]", this.template.Name));
		}

		/// <summary>
		/// テンプレートの削除完了通知のメソッドをコールします。
		/// </summary>
		protected override void Collect()
		{
			XenOperation.Debug.Log(string.Format("Delete Template from DB. -> Target:[{0}]", this.template.Name));
			CmdbUtility.DeleteTemplate(this.Template, new NotifyMessageDelegate(NotifyMessage));
		}

		/// <summary>
		/// テンプレートを削除するプロキシメソッドです。
		/// </summary>
		protected override void DeleteProcess()
		{
			// Captured before the lock wait so that ExtendTimeout can account for time spent
			// blocked.
			System.DateTime beginTimeout = System.DateTime.Now;

			try
			{
				// The Template lock spans both the Xen destroy and the database delete.
				System.Threading.Monitor.Enter(XenMutex.Template);
				XenOperation.Debug.Log("Lock DeleteTemplate start");

				ExtendTimeout(beginTimeout);

				CallApiDestroy();
				ProgressPercentage = 90;
				// Runs only after CallApiDestroy returns; if destroy throws, the scenario record
				// is kept.
				Collect();
				XenOperation.Debug.Log("Lock DeleteTemplate end");
			}
			finally
			{
				System.Threading.Monitor.Exit(XenMutex.Template);
			}
		}
	}
}
