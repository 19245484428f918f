/*
 * Turns a stored placement restriction into its API response shape. The group is given as a full
 * path, and the restriction flag bits are split into separate boolean fields. The source and the
 * target are each resolved by CreateRestrictionItem, either to a restriction group name or to a
 * host path with its UUID. All lookups use the session the caller passes in.
 */
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Common.v20140410;
namespace ZenvoNor.WebConnector.Logics.Impl.v20151201
{
	/// <summary>
	/// 配置制約ロジック
	/// </summary>
	internal class PlacementRestrictionLogic : LogicBase, ILogic
	{
		/// <summary>
		/// The restriction as the API shows it: its model group, type, source and target, priority and flags.
		/// </summary>
		internal Models.Responses.v20151201.PlacementRestriction CreatePlacementRestrictionFromCmdbModel(ZenvoNor.ConfigurationManagement.Transaction session, ZenvoNor.Model.PlacementRestriction model)
		{
			var groupLogic = LogicFactory.Get<IGroupLogic>();
			// Each flag bit is tested on its own. For example, a flag with SourceIsGroup and Force
			// set gives a group source, a host target, Force true and Weak false.
			return new Models.Responses.v20151201.PlacementRestriction
			{
				Group = groupLogic.GetGroupFullPath(session, model.GroupId),
				Type = model.Type.ToString(),
				Source = CreateRestrictionItem(session, model.SourceId, (model.Flag & RestrictionFlag.SourceIsGroup) != 0),
				Target = CreateRestrictionItem(session, model.TargetId, (model.Flag & RestrictionFlag.TargetIsGroup) != 0),
				Priority = model.Priority,
				Force = (model.Flag & RestrictionFlag.Force) != 0,
				Weak = (model.Flag & RestrictionFlag.Weak) != 0,
			};
		}

		/// <summary>
		/// A restriction group by its name, a host by its path and machine UUID; null for an empty id.
		/// </summary>
		private Models.Responses.v20151201.RestrictionItem CreateRestrictionItem(ZenvoNor.ConfigurationManagement.Transaction session, System.Guid id, bool isGroup)
		{
			// An empty id means this side of the restriction is not set, and the item is returned
			// as null.
			if (id == System.Guid.Empty)
			{
				return null;
			}
			if (isGroup)
			{
				// If the restriction group record is missing, the item still reports the group
				// type but with a null name.
				var restrictionGroup = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.RestrictionGroup>().Read(id);
				return new Models.Responses.v20151201.RestrictionItem
				{
					Type = WebRestrictionItemType.RestrictionGroup.ToString(),
					RestrictionGroup = restrictionGroup == null ? null : restrictionGroup.Name,
				};
			}
			var hostLogic = LogicFactory.Get<IHostLogic>();
			// The host path comes from its owner group and host name; the UUID is filled in only
			// when a machine is assigned to the host.
			var host = hostLogic.GetHostDetail(session, id);
			return new Models.Responses.v20151201.RestrictionItem
			{
				Type = WebRestrictionItemType.Host.ToString(),
				Path = hostLogic.GetHostFullPath(session, host.OwnerGroupId, host.HostName),
				UUID = host.IsMachineAssigned ? host.MachineUuid.ToString() : null,
			};
		}
	}
}
