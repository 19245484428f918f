/*
 * Turns a stored restriction group into its API response shape, with the parent group given as a
 * full path. Member hosts are listed by path in the order the client returns them.
 */
using ZenvoNor.DataAccess;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Common.v20110902;

namespace ZenvoNor.WebConnector.Logics.Impl.v20151201
{
	/// <summary>
	/// 配置制約グループロジック
	/// </summary>
	internal class RestrictionGroupLogic : LogicBase, ILogic
	{
		/// <summary>
		/// The restriction group as the API shows it: its name, type, group and member hosts.
		/// </summary>
		internal Models.Responses.v20151201.RestrictionGroup CreateRestrictionGroupFromCmdbModel(ZenvoNor.ConfigurationManagement.Transaction session, ZenvoNor.Model.RestrictionGroup model)
		{
			var groupLogic = LogicFactory.Get<IGroupLogic>();
			var hostLogic = LogicFactory.Get<IHostLogic>();
			var hosts = new HostDesignators();
			// A null result from the client is replaced by an empty array, so a group with no
			// hosts yields an empty Hosts list rather than failing.
			foreach (var host in Client.EnumerateServerDefinitionByRestrictionGroup(model.Identifier) ?? new ZenvoNor.Model.ServerDefinition[0])
			{
				hosts.Add(new HostDesignator { Path = hostLogic.GetHostFullPath(session, host.OwnerGroupId, host.HostName) });
			}
			return new Models.Responses.v20151201.RestrictionGroup
			{
				Name = model.Name,
				Type = ((WebRestrictionGroupType)model.Type).ToString(),
				Group = groupLogic.GetGroupFullPath(session, model.ParentGroupId),
				Hosts = hosts,
			};
		}
	}
}
