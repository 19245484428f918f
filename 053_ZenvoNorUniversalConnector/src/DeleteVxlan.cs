/*
 * Deletion job for one overlay VLAN setting given by its id. It issues the same single-order job
 * as creation, but with the Delete request.
 */
using ZenvoNor.Core;
using ZenvoNor.Model;
using System;
namespace ZenvoNor.UniversalConnector
{
	internal class DeleteVxlan : ConfigureVxlan
	{
		private Guid VxlanId;

		public DeleteVxlan(Guid vxlanId) : base()
		{
			this.VxlanId = vxlanId;
			this.Request = ProfileRequest.Delete;
		}

		protected override void ValidateParameter()
		{
			using (ConfigurationManagement.Transaction transaction = ConfigurationManagement.Cmdb.Default.GetTransaction())
			{
				ConfigurationManagement.Dao.OverlayVlanSetting dao = transaction.GetDao<ConfigurationManagement.Dao.OverlayVlanSetting>();
				// A missing record is replaced by a new empty setting, so GetParameter always
				// receives an object and decides through its TargetId check.
				this.ParameterList[KEY_VXLAN] = dao.Read(VxlanId) ?? new OverlayVlanSetting();
			}
			GetParameter();
		}

		protected override string InvokeImpl()
		{
			// If the setting is no longer registered at invoke time, the method returns null and
			// creates no job.
			if (ExistsVxlan() == false)
			{
				return null;
			}

			// Jobの発行
			// タスクオーダーの生成
			EventBase[] events = new EventBase[]{ EventData };
			ActionOrder[] orders = this.GetActionOrder();
			if ((orders == null) || (orders.Length <= 0))
			{
				return null;
			}
			// Jobの生成
			Job job = new Job(events, orders);
			// 情報ログの出力
			this.OutputInformationLog();
			// ジョブの実行
			job.DoJob(this.IsSync);
			if (this.Logging) Logger.DebugLogging(DLevel.INFO, "JobId : " + job.JobId);
			// 結果の取得
			return this.GetResult(job);
		}
	}
}
