/*
 * Creation job for one overlay VLAN setting. It validates the setting's scope, name and
 * description, rejects a name already used in the scope, then runs a single configure job with the
 * Create request and returns its JobId.
 */
using ZenvoNor.Model;
using ZenvoNor.Core;
namespace ZenvoNor.UniversalConnector
{
	internal class CreateVxlan : ConfigureVxlan
	{
		public CreateVxlan(OverlayVlanSetting vxlan)
		{
			this.ParameterList[KEY_VXLAN] = vxlan;
			this.Request = ProfileRequest.Create;
		}

		protected override void ValidateParameter()
		{
			this.GetParameter();

			// A setting that fails the unit-name check is reported with the DataIsTooLong message,
			// quoting the name, or "Name" when the name is empty.
			if (!Utility.StringChecke(Utility.StringCheckType.UnitName, this.Vxlan.Name))
			{
				throw new System.ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageDataIsTooLong, (string.IsNullOrEmpty(this.Vxlan.Name) ? "Name" : this.Vxlan.Name)));
			}

			// Null or empty descriptions pass, a 256-character description passes, and a
			// 257-character one fails.
			if (!string.IsNullOrEmpty(this.Vxlan.Description)
				&& this.Vxlan.Description.Length > 256)
			{
				throw new System.ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageDataIsTooLong, (string.IsNullOrEmpty(this.Vxlan.Description) ? "Description" : this.Vxlan.Description)));
			}
		}

		protected override string InvokeImpl()
		{
			// The duplicate-name check runs before any job exists, so a clash throws and no job is
			// issued.
			if (this.IsSameVxlanName())
			{
				throw new System.ArgumentException(string.Format(this.Culture, Resource.ArgumentExceptionMessageAlreadyRegistered, this.Vxlan.Name));
			}

			// Jobの発行
			// タスクオーダーの生成
			EventBase[] events = new EventBase[] { EventData };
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
