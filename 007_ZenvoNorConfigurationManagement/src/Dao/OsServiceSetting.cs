/*
 * Reads and deletes OS service setting rows keyed by a machine identifier. The adapter's parent-id
 * query serves the read and its machine-id delete serves the removal, and each runs through the
 * inherited helpers.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class OsServiceSetting : Element<Model.OsServiceSetting>
    {
        internal OsServiceSetting(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.OsServiceSettingTableAdapters.TBL_OsServiceSettingTableAdapter>();
        }
		/// <summary>
		/// OSサービス設定の取得
		/// 親IDに紐づくOSサービス一覧を取得する
		/// 親ID
		/// </summary>
		public IEnumerable<ZenvoNor.Model.OsServiceSetting> EnumerateByMachineId(System.Guid machineId)
		{
			return EnumerateModel<Model.OsServiceSetting>(
				() =>
				{
					Utility.ThrowNullException(Utility.GetMethodName(), machineId, "machineId");
					// The machine identifier is passed to the adapter as the parent identifier.
					return ((Adapter.OsServiceSettingTableAdapters.TBL_OsServiceSettingTableAdapter)TableAdapter).EnumerateByParentId(machineId);
				});
		}
        /// <summary>
        /// 指定した物理サーバに関連づくデータを物理削除する
        /// </summary>
        public void DeleteByMachineId(System.Guid machineId)
        {
            // Removes the rows in one adapter call with no argument check, so Guid.Empty is passed
            // through.
            ModifyModel(
                () =>
                {
                    ((Adapter.OsServiceSettingTableAdapters.TBL_OsServiceSettingTableAdapter)TableAdapter).DeleteByMachineId(machineId);
                });
        }
    }
}
