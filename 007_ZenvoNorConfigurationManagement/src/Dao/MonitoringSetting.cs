/*
 * Stores monitoring settings and cascades each write to their thresholds through the
 * MonitoringThreshold DAO. Create writes the setting and then its thresholds. Update first
 * compares the stored thresholds with the model by Identifier and then updates the setting row.
 * Delete removes the thresholds before the setting. Enumerate lists the settings of one profile,
 * and the profile DAO uses it to find the rows to update or delete.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.MonitoringSettingTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao {
	public class MonitoringSetting : Element<ZenvoNor.Model.MonitoringSetting> {

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="session"></param>
		internal MonitoringSetting(Transaction session) : base(session) {

			TableAdapter = session.GetAdapter<TBL_MonitoringSettingTableAdapter>();
		}

		/// <summary>
		/// 監視情報を作る。
		/// </summary>
		/// <param name="model"></param>
		public override void Create(ZenvoNor.Model.MonitoringSetting model) {

			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
			base.Create(model);

			// Thresholds are written after the setting row, and each one gets model.Identifier as
			// its parent id.
			ModifyModel(delegate() {

				MonitoringThreshold dao = Session.GetDao<MonitoringThreshold>();
				foreach (ZenvoNor.Model.MonitoringThreshold threshold in model.MonitoringThresholds) {

					threshold.MonitoringSettingId = model.Identifier;
					dao.Create(threshold);
				}
			});
		}

		/// <summary>
		/// 監視情報を更新する。
		/// </summary>
		/// <param name="model"></param>
		public override void Update(ZenvoNor.Model.MonitoringSetting model) {

			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

			ModifyModel(delegate() {

				MonitoringThreshold dao = Session.GetDao<MonitoringThreshold>();
				// Stored thresholds are copied into a list so that matched ones can be removed;
				// whatever remains after the loop has no counterpart in the model and is deleted.
				// For example, stored {T1, T2} with model {T2, T3} give Update T2, Create T3,
				// Delete T1.
				List<ZenvoNor.Model.MonitoringThreshold> list = new List<ZenvoNor.Model.MonitoringThreshold>(dao.Enumerate(model));
				bool existFlag = false;

				foreach (ZenvoNor.Model.MonitoringThreshold threshold in model.MonitoringThresholds)
				{
					existFlag = false;
					foreach (ZenvoNor.Model.MonitoringThreshold item in list)
					{
						if (item.Identifier == threshold.Identifier)
						{
							threshold.MonitoringSettingId = model.Identifier;
							dao.Update(threshold);
							// Removing the match keeps it out of the delete pass, and the break
							// that follows ends the enumeration of the changed list.
							list.Remove(item);
							existFlag = true;
							break;
						}
					}
					if (!existFlag)
					{
						threshold.MonitoringSettingId = model.Identifier;
						dao.Create(threshold);
					}
				}

				foreach (ZenvoNor.Model.MonitoringThreshold item in list)
				{
					dao.Delete(item);
				}
			});
			// The setting row is updated last, after its thresholds.
			base.Update(model);
		}

		/// <summary>
		/// 監視情報を削除する。（監視項目とそのしきい値）
		/// </summary>
		/// <param name="model"></param>
		public override void Delete(ZenvoNor.Model.MonitoringSetting model) {

			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

			ModifyModel(delegate() {

				MonitoringThreshold dao = Session.GetDao<MonitoringThreshold>();
				// Thresholds are deleted first, then the setting row.
				foreach (ZenvoNor.Model.MonitoringThreshold threshold in dao.Enumerate(model)) {

					dao.Delete(threshold);
				}
			});
			base.Delete(model);
		}

		/// <summary>
		/// 監視情報を列挙する。
		/// </summary>
		/// <param name="model"></param>
		/// <returns></returns>
		public IEnumerable<ZenvoNor.Model.MonitoringSetting> Enumerate(ZenvoNor.Model.MonitoringProfile model) {

			return this.EnumerateModel<ZenvoNor.Model.MonitoringSetting>(delegate() {

				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

				// Settings are selected by the profile's Identifier alone.
				return ((TBL_MonitoringSettingTableAdapter)TableAdapter).Enumerate(model.Identifier);
			});
		}
	}
}
