/*
 * Reads OS service profile rows either by their owning OS custom setting or by service name, and
 * deletes rows by service name; the OsCustomSetting delete cascade lists profiles through the
 * setting and removes them one by one.
 */
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// OSサービスプロファイル
    /// </summary>
    public class OsServiceProfile : Element<Model.OsServiceProfile>
    {
        internal OsServiceProfile(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.OsServiceProfileTableAdapters.TBL_OsServiceProfileTableAdapter>();
        }
		/// <summary>
		/// OSサービスプロファイルの取得
		/// OSカスタム設定モデル
		/// </summary>
		public IEnumerable<ZenvoNor.Model.OsServiceProfile> Enumerate(ZenvoNor.Model.OsCustomSetting model)
		{
			return EnumerateModel<Model.OsServiceProfile>(
                     () =>
                     {
                         // A null setting is rejected inside the delegate, before the adapter
                         // query runs.
                         Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                         return ((Adapter.OsServiceProfileTableAdapters.TBL_OsServiceProfileTableAdapter)TableAdapter).Enumerate(model);
                     });
		}

        /// <summary>
        /// OSサービスプロファイルの取得
        /// Name指定取得
        /// </summary>
        public IEnumerable<ZenvoNor.Model.OsServiceProfile> EnumerateByName(string Name)
        {
            return EnumerateModel<Model.OsServiceProfile>(
                     () =>
                     {
                         // The parameter is named Name and is matched against the service name; a
                         // null value throws, and an empty string is passed on.
                         Utility.ThrowNullException(Utility.GetMethodName(), Name, "Name");
                         return ((Adapter.OsServiceProfileTableAdapters.TBL_OsServiceProfileTableAdapter)TableAdapter).EnumerateByServiceName(Name);
                     });
        }

        /// <summary>
        /// OSサービスプロファイルの物理削除
        /// Name指定の物理削除 共有名付きNWのサービス名で使用
        /// </summary>
        public void DeleteByName(string Name)
        {
            // Unlike EnumerateByName, the name is not checked for null here; rows with that
            // service name are removed in a single adapter call.
            ModifyModel(
                () =>
                {
                    ((Adapter.OsServiceProfileTableAdapters.TBL_OsServiceProfileTableAdapter)TableAdapter).DeleteByServiceName(Name);
                });
        }
    }
}
