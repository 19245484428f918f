/*
 * Looks up name server definitions through one table adapter: by server group, by server
 * definition, or by group narrowed to a name server type and optionally a NIC number. Each method
 * checks its argument for null inside the wrapper delegate and returns the adapter's result. The
 * two identifier-based Enumerate overloads pass only the owner's Identifier, so the same adapter
 * query serves groups and servers.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement.Adapter.NameServerDefinitionTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao{
	/// <summary>
	/// ネームサーバ定義情報をサポートする。
	/// </summary>
	public class NameServerDefinition : Element<ZenvoNor.Model.NameServerDefinition> {

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="session"></param>
		internal NameServerDefinition(Transaction session) : base(session) {

			TableAdapter = session.GetAdapter<TBL_NameServerDefinitionTableAdapter>();
		}

		/// <summary>
		/// ネームサーバを列挙する。
		/// </summary>
		/// <returns></returns>
		public IEnumerable<ZenvoNor.Model.NameServerDefinition> Enumerate(ZenvoNor.Model.ServerGroup model) {

			return this.EnumerateModel<ZenvoNor.Model.NameServerDefinition>(delegate() {

				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

				// Only the group's Identifier reaches the adapter, in the same call the
				// server-definition overload makes.
				return ((TBL_NameServerDefinitionTableAdapter)TableAdapter).Enumerate(model.Identifier);
			});
		}

		/// <summary>
		/// ネームサーバを列挙する。
		/// </summary>
		/// <returns></returns>
		public IEnumerable<ZenvoNor.Model.NameServerDefinition> Enumerate(ZenvoNor.Model.ServerDefinition model) {

			return this.EnumerateModel<ZenvoNor.Model.NameServerDefinition>(delegate() {

				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

				// This is the same adapter query as for a group; only the identifier value decides
				// which definitions come back.
				return ((TBL_NameServerDefinitionTableAdapter)TableAdapter).Enumerate(model.Identifier);
			});
		}

		/// <summary>
		/// ネームサーバを取得する。
		/// </summary>
		/// <param name="model"></param>
		/// <param name="nameServerType"></param>
		/// <param name="nicNumber"></param>
		/// <returns></returns>
		public ZenvoNor.Model.NameServerDefinition Read(ZenvoNor.Model.ServerGroup model,
		                                                              NameServerType nameServerType,
		                                                              int nicNumber) {
			return this.ReadModel<ZenvoNor.Model.NameServerDefinition>(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				// The whole group model, the name server type and the NIC number go to the
				// adapter, which returns a single definition rather than a sequence.
				return ((TBL_NameServerDefinitionTableAdapter)TableAdapter).Read(model, nameServerType, nicNumber);
			});
		}

		/// <summary>
		/// ネームサーバを列挙する。
		/// </summary>
		/// <param name="model"></param>
		/// <param name="nameServerType"></param>
		/// <returns></returns>
		public IEnumerable<ZenvoNor.Model.NameServerDefinition> Enumerate(ZenvoNor.Model.ServerGroup model,
		                                                                                NameServerType nameServerType) {
			return this.EnumerateModel<ZenvoNor.Model.NameServerDefinition>(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				// Unlike Read, no NIC number is passed, and the adapter returns a sequence.
				return ((TBL_NameServerDefinitionTableAdapter)TableAdapter).Enumerate(model, nameServerType);
			});
		}
	}
}
