/*
 * Reads monitoring thresholds. Enumerate returns the thresholds of one monitoring setting, which
 * MonitoringSetting uses to compare, create and delete them; Create, Update and Delete come from
 * the Element base.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.MonitoringThresholdTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao {
	public class MonitoringThreshold : Element<ZenvoNor.Model.MonitoringThreshold> {

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="session"></param>
		internal MonitoringThreshold(Transaction session) : base(session) {

			TableAdapter = session.GetAdapter<TBL_MonitoringThresholdTableAdapter>();
		}

		/// <summary>
		/// しきい値情報を列挙する。
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public IEnumerable<ZenvoNor.Model.MonitoringThreshold> Enumerate(ZenvoNor.Model.MonitoringSetting model) {

			return this.EnumerateModel<ZenvoNor.Model.MonitoringThreshold>(delegate() {

				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

				// The whole setting model is handed to the adapter, not just its Identifier.
				return ((TBL_MonitoringThresholdTableAdapter)TableAdapter).Enumerate(model);
			});
		}
	}
}
