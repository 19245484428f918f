/*
 * Lists organized-definition rows that belong to an OS custom setting, running the adapter query
 * inside the inherited EnumerateModel helper; the OsCustomSetting DAO uses this list to delete
 * each child before removing the setting itself.
 */
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class OrganizedDefinition : Element<Model.OrganizedDefinition>
    {
        internal OrganizedDefinition(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.OrganizedDefinitionTableAdapters.TBL_OrganizedDefinitionTableAdapter>();
        }

		/// <summary>
		/// 組織固有情報定義適用情報一覧
		/// OSセシテムカスタム設定モデル
		/// </summary>
		public IEnumerable<ZenvoNor.Model.OrganizedDefinition> Enumerate(ZenvoNor.Model.OsCustomSetting model)
		{
			return EnumerateModel<Model.OrganizedDefinition>(
				() =>
				{
					// A null setting is rejected here, inside the delegate, before the adapter is
					// queried.
					Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
					return ((Adapter.OrganizedDefinitionTableAdapters.TBL_OrganizedDefinitionTableAdapter)TableAdapter).Enumerate(model);
				});
		}
    }
}
