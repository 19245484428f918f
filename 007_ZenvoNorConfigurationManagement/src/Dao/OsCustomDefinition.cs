using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// Reads OS custom definition parameter rows that belong to an OS custom setting.
    /// </summary>
    public class OsCustomDefinition : Element<Model.OsCustomDefinition>
    {

        internal OsCustomDefinition(Transaction session)
            : base(session)
        {
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.OsCustomDefinitionTableAdapters.TBL_OsCustomDefinitionTableAdapter>();
        }

        /// <summary>
        /// Writes the row whole by its key: 001's OsCustomDefinition records no changes (its setters are plain), so
        /// Element's update by the recorded changes wrote nothing (a host profile's edited domain).
        /// </summary>
        public override void Update(Model.OsCustomDefinition model)
        {
            ModifyModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                TableAdapter.Update(model);
            });
        }
		/// <summary>
		/// OSカスタム定義パラメタ値一覧を取得する
		/// OSカスタム設定モデル
		/// </summary>
		public IEnumerable<ZenvoNor.Model.OsCustomDefinition> Enumerate(ZenvoNor.Model.OsCustomSetting model)
		{
			return EnumerateModel<Model.OsCustomDefinition>(
				() =>
				{
					// A null model is rejected before the adapter is queried.
					Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
					return ((Adapter.OsCustomDefinitionTableAdapters.TBL_OsCustomDefinitionTableAdapter)TableAdapter).Enumerate( model);
				});
		}
	}
}
