/*
 * Static entry points that load, refresh and look up resource pool compounds. Each opens its own
 * transaction on the default CMDB, calls the matching DAO inside TryInvoke and casts the result
 * back with as. Enumerate climbs a server group's parent chain until one level has assignments.
 */
namespace ZenvoNor.DataAccess {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ConfigurationManagement;
	using Model;
	using DAO = ConfigurationManagement.Dao;

	public class ResourcePoolCompound : DataAccessBase<Model.ResourcePoolCompound, ResourcePoolCompoundCollection> {
		public static Model.ResourcePoolCompound Read(Guid targetId) {
			return TryInvoke(() => {
				// An empty Guid is rejected before any transaction is opened.
				if (targetId == Guid.Empty) {
					throw new ArgumentNullException("targetId");
				}
				using (var t = Cmdb.Default.GetTransaction()) {
					var dao = t.GetDao<DAO.ResourcePoolCompound>();
					return dao.Read(targetId);
				}
			}) as Model.ResourcePoolCompound;
		}

		public static Model.ResourcePoolCompound Reload(Model.ResourcePoolCompound rpc) {
			return TryInvoke(() => {
				if (rpc.Identifier == Guid.Empty) {
					throw new ArgumentNullException("file.Identifier");
				}
				using (var t = Cmdb.Default.GetTransaction()) {
					var dao = t.GetDao<DAO.ResourcePoolCompound>();
					// The caller's own instance is handed to the DAO and then returned.
					dao.Reload(rpc);
				}
				return rpc;
			}) as Model.ResourcePoolCompound;
		}

		public static IEnumerable<Model.ResourcePoolCompound> Enumerate(Model.ServerGroup model) {
			return TryInvoke(() => {
				if (model == null) {
					throw new ArgumentNullException("model");
				}
				if (model.Identifier == Guid.Empty) {
					throw new ArgumentException(string.Format(Resource.NOT_APPOINT_IDENTIFIER, "model.Identifier"));
				}
				using (var t = Cmdb.Default.GetTransaction()) {
					var sgDao = t.GetDao<DAO.ServerGroup>();
					var dao = t.GetDao<DAO.ResourcePoolCompound>();
					var sg = model;
					// The given group is tried first, then each parent in turn; if a group has
					// none but its parent has two, those two come back.
					do {
						var rpc = dao.EnumerateAssigned(sg);
						if (rpc.Count() != 0) {
							return rpc.ToArray();
						}

						sg = sgDao.GetParent(sg);
					} while (sg != null);
				}
				// Reached only after the chain ends at a group with no parent.
				return Enumerable.Empty<Model.ResourcePoolCompound>();
			}) as IEnumerable<Model.ResourcePoolCompound>;
		}
	}
}
