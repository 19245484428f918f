/*
 * Data-access object for router definitions, which are treated as aggregates made up of routing
 * definitions and network profiles. Child rows point back to their router through ParentId. Create
 * writes the router row and then its children, and Delete removes the children before the router.
 * Read and both enumerations rebuild each router's RoutingList and InterfaceList from the child
 * DAOs, which are taken from the same Transaction session.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement.Adapter.RouterDefinitionTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	public class RouterDefinition : Element<Model.RouterDefinition>
	{
		internal RouterDefinition (Transaction session) : base(session)
		{
			TableAdapter = session.GetAdapter<TBL_RouterDefinitionTableAdapter>();
		}

		/// <summary>
		/// The router row is created first, then each child is stamped with the router's identifier
		/// and created. Network profiles are written before routing definitions. If either list is
		/// null, the foreach in the helpers throws after the router row has already been written.
		/// </summary>
		public override void Create (Model.RouterDefinition model)
		{
			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
			base.Create(model);

			ModifyModel(delegate() {
				NetworkProfile networkProfileDao = Session.GetDao<NetworkProfile>();
				CreateNetworkProfiles(networkProfileDao, model);
				RoutingDefinition routingDefinitionDao = Session.GetDao<RoutingDefinition>();
				CreateRoutingDefinitions(routingDefinitionDao, model);
			});
		}

		/// <summary>
		/// Routing definitions are removed in one call by parent id. Network profiles are
		/// enumerated and deleted one at a time through the NetworkProfile DAO. The router row is
		/// deleted last.
		/// </summary>
		public override void Delete (Model.RouterDefinition model) {
			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
			ModifyModel(delegate() {
				RoutingDefinition routingDefinitionDao = Session.GetDao<RoutingDefinition>();
				routingDefinitionDao.DeleteByParentId(model.Identifier);
				NetworkProfile networkProfileDao = Session.GetDao<NetworkProfile>();
				foreach (Model.NetworkProfile profile in networkProfileDao.Enumerate(model)) {
					networkProfileDao.Delete(profile);
				}
			});

			base.Delete(model);
		}

		/// <summary>
		/// If no row is found, null is returned and no child queries are made. Otherwise the
		/// routing definitions and then the network profiles are appended to the lists on the
		/// loaded model.
		/// </summary>
		public override Model.RouterDefinition Read (Guid identifier)
		{
			return ReadModel<Model.RouterDefinition>(delegate() {
				Model.RouterDefinition value = ((TBL_RouterDefinitionTableAdapter)TableAdapter).Read(identifier);
				if (value != null) {
					RoutingDefinition routingDao = Session.GetDao<RoutingDefinition>();
					foreach (Model.RoutingDefinition routing in routingDao.EnumerateByParentId(value.Identifier)) {
						// Append returns a value that is assigned back, so the list property ends
						// up holding the accumulated result.
						value.RoutingList = Utility.Append(value.RoutingList, routing);
					}
					NetworkProfile networkProfileDao = Session.GetDao<NetworkProfile>();
					foreach (Model.NetworkProfile profile in networkProfileDao.Enumerate(value)) {
						value.InterfaceList = Utility.Append(value.InterfaceList, profile);
					}
				}
				return value;
			});
		}

		/// <summary>
		/// Issues one query for the routers plus two child queries per router. For example, 3
		/// routers cost 1 + 2 × 3 = 7 queries. Every router in the returned list has its children
		/// attached.
		/// </summary>
		public override IEnumerable<Model.RouterDefinition> Enumerate ()
		{
			return EnumerateModel<Model.RouterDefinition>(delegate() {
				List<Model.RouterDefinition> enumValue = new List<Model.RouterDefinition>();
				RoutingDefinition routingDao = Session.GetDao<RoutingDefinition>();
				NetworkProfile networkProfileDao = Session.GetDao<NetworkProfile>();
				foreach (Model.RouterDefinition definition in ((TBL_RouterDefinitionTableAdapter)TableAdapter).Enumerate()) {
					foreach (Model.RoutingDefinition routing in routingDao.EnumerateByParentId(definition.Identifier)) {
						definition.RoutingList = Utility.Append(definition.RoutingList, routing);
					}
					foreach (Model.NetworkProfile profile in networkProfileDao.Enumerate(definition)) {
						definition.InterfaceList = Utility.Append(definition.InterfaceList, profile);
					}
					enumValue.Add(definition);
				}
				return enumValue;
			});
		}

		/// <summary>
		/// Does the same assembly as Enumerate, but only for routers whose parent id matches. The
		/// children are still looked up by each router's own identifier.
		/// </summary>
		public IEnumerable<Model.RouterDefinition> EnumerateByParentId (Guid parentid)
		{
			return EnumerateModel<Model.RouterDefinition>(delegate() {
				List<Model.RouterDefinition> enumValue = new List<Model.RouterDefinition>();
				RoutingDefinition routingDao = Session.GetDao<RoutingDefinition>();
				NetworkProfile networkProfileDao = Session.GetDao<NetworkProfile>();
				foreach (Model.RouterDefinition definition in ((TBL_RouterDefinitionTableAdapter)TableAdapter).EnumerateByParentId(parentid)) {
					foreach (Model.RoutingDefinition routing in routingDao.EnumerateByParentId(definition.Identifier)) {
						definition.RoutingList = Utility.Append(definition.RoutingList, routing);
					}
					foreach (Model.NetworkProfile profile in networkProfileDao.Enumerate(definition)) {
						definition.InterfaceList = Utility.Append(definition.InterfaceList, profile);
					}
					enumValue.Add(definition);
				}
				return enumValue;
			});
		}

		/// <summary>
		/// Changes each profile in place by setting its ParentId to the router identifier, so later
		/// reads through networkProfileDao.Enumerate(router) find it.
		/// </summary>
		private void CreateNetworkProfiles (NetworkProfile dao, Model.RouterDefinition model)
		{
			foreach (Model.NetworkProfile profile in model.InterfaceList) {
				profile.ParentId = model.Identifier;
				dao.Create(profile);
			}
		}

		/// <summary>
		/// Sets ParentId on each routing definition so that EnumerateByParentId and
		/// DeleteByParentId on this router's identifier reach it.
		/// </summary>
		private void CreateRoutingDefinitions (RoutingDefinition dao, Model.RouterDefinition model)
		{
			foreach (Model.RoutingDefinition definition in model.RoutingList) {
				definition.ParentId = model.Identifier;
				dao.Create(definition);
			}
		}
	}
}
