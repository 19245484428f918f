/*
 * Reads and maintains parts groups and their links to parts, machines, physical groups, other
 * parts groups and NIC teamings, using the session's table adapter or other DAOs taken from the
 * same session. Queries are passed to EnumerateModel and writes to ModifyModel as lambdas, and the
 * null checks run inside those lambdas. Machine links are PartsGroupRelation rows keyed (parts
 * group, machine), while physical-group links are PhysicalGroupRelation rows keyed (physical
 * group, parts group). Connecting a machine to a group that is not Individuality type also copies
 * that group's parts into the machine's Individuality group through CreateGeneral, and
 * disconnecting removes them again.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
namespace ZenvoNor.ConfigurationManagement.Dao
{
	/// <summary>
	/// Data Access Object for TBL_PartsGroup table.
	/// </summary>
	public class PartsGroup : Element<ZenvoNor.Model.PartsGroup>
	{
		/// <summary>
		/// Takes the typed TBL_PartsGroup adapter from the session, so every query and write below
		/// goes through that session; the Enumerate overloads cast TableAdapter back to this
		/// adapter type.
		/// </summary>
		internal PartsGroup(Transaction session) : base(session)
		{
			this.TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.PartsGroupTableAdapters.TBL_PartsGroupTableAdapter>();
		}

		/// <summary>
		/// Clears the relation rows that mention the group before the base class deletes the group
		/// row itself.
		/// </summary>
		public override void Delete(ZenvoNor.Model.PartsGroup model)
		{
			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
			this.ModifyModel(() =>
			{
				// Removes PartsGroupRelation rows that hold this identifier on either side, which
				// covers both machine links and links between parts groups.
				var dao1 = Session.GetDao<PartsGroupRelation>();
				dao1.DeleteRelated(model.Identifier);

				// PhysicalGroupRelation rows that reference the group are removed through that
				// DAO's own DeleteRelated.
				var dao2 = Session.GetDao<PhysicalGroupRelation>();
				dao2.DeleteRelated(model.Identifier);
			});
			// Runs outside the ModifyModel lambda, after the relation deletions have been issued.
			base.Delete(model);
		}

		/// <summary>
		/// Uses the adapter's EnumerateByTargetId query with the part's identifier, the same query
		/// the Machine overload uses.
		/// </summary>
		public IEnumerable<ZenvoNor.Model.PartsGroup> Enumerate(ZenvoNor.Model.Parts model)
		{
			return this.EnumerateModel<ZenvoNor.Model.PartsGroup>(() => {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				return (((ZenvoNor.ConfigurationManagement.Adapter.PartsGroupTableAdapters.TBL_PartsGroupTableAdapter)(this.TableAdapter)).EnumerateByTargetId(model.Identifier)); });
		}

		/// <summary>
		/// Same target-identifier query, narrowed to one PartsGroupType.
		/// </summary>
		public IEnumerable<ZenvoNor.Model.PartsGroup> Enumerate(ZenvoNor.Model.Parts model, PartsGroupType partsGroupType)
		{
			return this.EnumerateModel<ZenvoNor.Model.PartsGroup>(() => {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				return (((ZenvoNor.ConfigurationManagement.Adapter.PartsGroupTableAdapters.TBL_PartsGroupTableAdapter)(this.TableAdapter)).EnumerateByTargetId(model.Identifier, partsGroupType)); });
		}

		/// <summary>
		/// Passes the whole physical group to the adapter rather than its identifier; the
		/// NicTeaming overload does the same.
		/// </summary>
		public IEnumerable<ZenvoNor.Model.PartsGroup> Enumerate(ZenvoNor.Model.PhysicalGroup model)
		{
			return this.EnumerateModel<ZenvoNor.Model.PartsGroup>(() => {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				return (((ZenvoNor.ConfigurationManagement.Adapter.PartsGroupTableAdapters.TBL_PartsGroupTableAdapter)(this.TableAdapter)).Enumerate(model)); });
		}

		public IEnumerable<ZenvoNor.Model.PartsGroup> Enumerate(ZenvoNor.Model.PhysicalGroup model, PartsGroupType partsGroupType)
		{
			return this.EnumerateModel<ZenvoNor.Model.PartsGroup>(() => {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				return (((ZenvoNor.ConfigurationManagement.Adapter.PartsGroupTableAdapters.TBL_PartsGroupTableAdapter)(this.TableAdapter)).Enumerate(model, partsGroupType)); });
		}

		/// <summary>
		/// Adds one PhysicalGroupRelation per listed group, with the physical group first and the
		/// parts group second; Disconnect builds the same key to delete.
		/// </summary>
		public void Connect(ZenvoNor.Model.PhysicalGroup model, IEnumerable<ZenvoNor.Model.PartsGroup> list)
		{
			this.ModifyModel(() =>
			{
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

				var dao = Session.GetDao<PhysicalGroupRelation>();
				foreach (ZenvoNor.Model.PartsGroup partsGroupModel in list)
				{
					ZenvoNor.Model.PhysicalGroupRelation relation = new ZenvoNor.Model.PhysicalGroupRelation(model.Identifier, partsGroupModel.Identifier);
					dao.Create(relation);
				}
			});
		}

		public void Disconnect(ZenvoNor.Model.PhysicalGroup model, IEnumerable<ZenvoNor.Model.PartsGroup> list)
		{
			this.ModifyModel(() =>
			{
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

				var dao = Session.GetDao<PhysicalGroupRelation>();
				foreach (ZenvoNor.Model.PartsGroup partsGroupModel in list)
				{
					ZenvoNor.Model.PhysicalGroupRelation relation = new ZenvoNor.Model.PhysicalGroupRelation(model.Identifier, partsGroupModel.Identifier);
					dao.Delete(relation);
				}
			});
		}

		/// <summary>
		/// Uses the same EnumerateByTargetId query as the Parts overload, keyed on the machine's
		/// identifier.
		/// </summary>
		public IEnumerable<ZenvoNor.Model.PartsGroup> Enumerate(ZenvoNor.Model.Machine model)
		{
			return this.EnumerateModel<ZenvoNor.Model.PartsGroup>(() => {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				return (((ZenvoNor.ConfigurationManagement.Adapter.PartsGroupTableAdapters.TBL_PartsGroupTableAdapter)(this.TableAdapter)).EnumerateByTargetId(model.Identifier)); });
		}

		/// <summary>
		/// CreateGeneral and Disconnect(Machine, list) call this with PartsGroupType.Individuality
		/// to find the machine's Individuality group.
		/// </summary>
		public IEnumerable<ZenvoNor.Model.PartsGroup> Enumerate(ZenvoNor.Model.Machine model, PartsGroupType partsGroupType)
		{
			return this.EnumerateModel<ZenvoNor.Model.PartsGroup>(() => {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				return (((ZenvoNor.ConfigurationManagement.Adapter.PartsGroupTableAdapters.TBL_PartsGroupTableAdapter)(this.TableAdapter)).EnumerateByTargetId(model.Identifier, partsGroupType)); });
		}

		/// <summary>
		/// Links each listed group to the machine, and for groups that are neither Individuality
		/// nor Machine type also copies their parts into the machine's Individuality group.
		/// </summary>
		public void Connect(ZenvoNor.Model.Machine model, IEnumerable<ZenvoNor.Model.PartsGroup> list)
		{
			this.ModifyModel(() =>
			{
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

				var dao = Session.GetDao<PartsGroupRelation>();
				foreach (ZenvoNor.Model.PartsGroup partsGroupModel in list)
				{
					// The parts group identifier comes first and the machine identifier second;
					// Disconnect(Machine, list) deletes the same key, and CreateGeneral writes it
					// for a newly created Individuality group.
					ZenvoNor.Model.PartsGroupRelation relation = new ZenvoNor.Model.PartsGroupRelation(partsGroupModel.Identifier, model.Identifier);
					dao.Create(relation);

					// Create relation between Generic Machine's parts group and unique parts.
					if (partsGroupModel.Type != PartsGroupType.Individuality && partsGroupModel.Type != PartsGroupType.Machine)
					{
						var daoParts = Session.GetDao<Parts>();
						var partsList = new List<ZenvoNor.Model.Parts>();
						foreach (var partsModel in daoParts.Enumerate(partsGroupModel))
						{
							partsList.Add(partsModel);
						}
						// Example: the machine's Individuality group already holds P1 and the
						// connected group holds P1 and P2, so CreateGeneral links only P2 to it.
						this.CreateGeneral(model, partsList);
					}
				}
			});
		}

		/// <summary>
		/// For each listed group, first removes that group's parts from every Individuality group
		/// of the machine, then deletes the (parts group, machine) relation.
		/// </summary>
		public void Disconnect(ZenvoNor.Model.Machine model, IEnumerable<ZenvoNor.Model.PartsGroup> list)
		{
			this.ModifyModel(() =>
			{
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

				var dao = Session.GetDao<PartsGroupRelation>();
				var daoParts = Session.GetDao<Parts>();
				var daoPartsGroup = Session.GetDao<PartsGroup>();
				foreach (ZenvoNor.Model.PartsGroup partsGroupModel in list)
				{
					// Delete relation between mulch pattern machine's parts group and unique parts.
					foreach (var machineGroupModel in daoPartsGroup.Enumerate(model, PartsGroupType.Individuality))
					{
						// A relation is deleted only when Read finds it; a part that was never in
						// the Individuality group gives null and is skipped.
						foreach (var partsModel in daoParts.Enumerate(partsGroupModel))
						{
							var relation = dao.Read(machineGroupModel.Identifier, partsModel.Identifier);
							if (relation != null)
							{
								dao.Delete(relation);
							}
						}
					}

					ZenvoNor.Model.PartsGroupRelation model2 = new ZenvoNor.Model.PartsGroupRelation(partsGroupModel.Identifier, model.Identifier);
					dao.Delete(model2);
				}
			});
		}

		/// <summary>
		/// Uses the adapter's EnumerateByPartsGroupId query with the given group's identifier.
		/// </summary>
		public IEnumerable<ZenvoNor.Model.PartsGroup> Enumerate(ZenvoNor.Model.PartsGroup model)
		{
			return this.EnumerateModel<ZenvoNor.Model.PartsGroup>(() => {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				return (((ZenvoNor.ConfigurationManagement.Adapter.PartsGroupTableAdapters.TBL_PartsGroupTableAdapter)(this.TableAdapter)).EnumerateByPartsGroupId(model.Identifier)); });
		}

		public void Connect(ZenvoNor.Model.PartsGroup model, IEnumerable<ZenvoNor.Model.PartsGroup> list)
		{
			this.ModifyModel(() =>
			{
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

				var dao = Session.GetDao<PartsGroupRelation>();
				foreach (ZenvoNor.Model.PartsGroup partsGroupModel in list)
				{
					// Each row has the given group first and the listed group second.
					ZenvoNor.Model.PartsGroupRelation relation = new ZenvoNor.Model.PartsGroupRelation(model.Identifier, partsGroupModel.Identifier);
					dao.Create(relation);
				}
			});
		}

		public void Disconnect(ZenvoNor.Model.PartsGroup model, IEnumerable<ZenvoNor.Model.PartsGroup> list)
		{
			this.ModifyModel(() =>
			{
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

				var dao = Session.GetDao<PartsGroupRelation>();
				foreach (ZenvoNor.Model.PartsGroup partsGroupModel in list)
				{
					ZenvoNor.Model.PartsGroupRelation relation = new ZenvoNor.Model.PartsGroupRelation(model.Identifier, partsGroupModel.Identifier);
					// Removal goes through DeleteWithReverse, while Connect above creates only the
					// one-direction row.
					dao.DeleteWithReverse(relation);
				}
			});
		}

		/// <summary>
		/// Create relation between Generic Machine's parts group and unique parts.
		/// </summary>
		/// <param name="machineModel">Machine model</param>
		/// <param name="list">List of parts model</param>
		/// <remarks>
		/// 固有機種のパーツグループに対
		/// してすでに登録されているパーツを登録した場合、汎用機器のパーツグループにもそのパーツを登録する。
		/// </remarks>
		internal void CreateGeneral(ZenvoNor.Model.Machine machineModel, IEnumerable<ZenvoNor.Model.Parts> list)
		{
			// Puts the given parts into an Individuality group linked to the machine, using the
			// first one found or creating one when none exists.
			this.ModifyModel(() =>
			{
				Utility.ThrowNullException(Utility.GetMethodName(), machineModel, "machineModel");
				Utility.ThrowNullException(Utility.GetMethodName(), list, "list");

				var partsDao = Session.GetDao<Parts>();
				var relationDao = Session.GetDao<PartsGroupRelation>();

				// Enumerate generic parts group.
				var uniqueList = new List<ZenvoNor.Model.Parts>();
				foreach (var genericPartsGroupModel in this.Enumerate(machineModel, PartsGroupType.Individuality))
				{
					foreach (var uniquePartsModel in list)
					{
						// A part is kept only if it has no relation to this group yet, so no
						// duplicate relation rows are created.
						if (relationDao.Read(genericPartsGroupModel.Identifier, uniquePartsModel.Identifier) == null)
						{
							uniqueList.Add(uniquePartsModel);
						}
					}
					// When every part is already linked, Connect is not called at all.
					if (uniqueList.Count > 0)
					{
						partsDao.Connect(genericPartsGroupModel, uniqueList);
					}
					// Returns from the lambda after the first Individuality group, so any further
					// ones are left untouched and the creation steps below run only when the
					// machine has none.
					return;
				}

				// Create generic parts group if not exist, and connect machine model.
				ZenvoNor.Model.PartsGroup partsGroupModel = new ZenvoNor.Model.PartsGroup();
				// Because the new group is Individuality type, the Connect(Machine, list) call
				// below skips the branch that would call CreateGeneral again.
				partsGroupModel.Type = PartsGroupType.Individuality;
				this.Create(partsGroupModel);
				var partsGroupModelList = new List<ZenvoNor.Model.PartsGroup>();
				partsGroupModelList.Add(partsGroupModel);
				// Writes the (new group, machine) relation, which the Individuality-typed
				// Enumerate at the top of this method finds on the next call.
				this.Connect(machineModel, partsGroupModelList);

				// Connect parts model and generic parts group.
				partsDao.Connect(partsGroupModel, list);
			});
		}

		public IEnumerable<ZenvoNor.Model.PartsGroup> Enumerate(ZenvoNor.Model.NicTeaming model)
		{
			return this.EnumerateModel<ZenvoNor.Model.PartsGroup>(() =>
			{
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				return (((ZenvoNor.ConfigurationManagement.Adapter.PartsGroupTableAdapters.TBL_PartsGroupTableAdapter)(this.TableAdapter)).Enumerate(model));
			});
		}
	}
}
