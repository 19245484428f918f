/*
 * Lists the custom network definitions of one OS custom setting. Enumerate checks the setting for
 * null and hands the whole model to the table adapter; other operations come from the Element
 * base.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.NetworkCustomDefinitionTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao {
	/// <summary>
	/// OS カスタムネットワーク定義情報
	/// </summary>
	public class NetworkCustomDefinition : Element<ZenvoNor.Model.NetworkCustomDefinition> {

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="session"></param>
		internal NetworkCustomDefinition(Transaction session) : base(session) {

			TableAdapter = session.GetAdapter<TBL_NetworkCustomDefinitionTableAdapter>();
		}

		/// <summary>
		/// ネットワークを列挙する。
		/// </summary>
		/// <returns></returns>
		public IEnumerable<ZenvoNor.Model.NetworkCustomDefinition> Enumerate(ZenvoNor.Model.OsCustomSetting model) {

			return this.EnumerateModel<ZenvoNor.Model.NetworkCustomDefinition>(delegate() {

				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

				// The adapter receives the whole OsCustomSetting model, not just an identifier.
				return ((TBL_NetworkCustomDefinitionTableAdapter)TableAdapter).Enumerate(model);
			});
		}
	}
}
