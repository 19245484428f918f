/*
 * Data-access object for role relation rows, which tie a role to a user and, through further keys,
 * to a target resource of some type. Each method forwards one adapter query or delete, taken from
 * the shared Transaction session, through the ModifyModel, ReadModel or EnumerateModel helpers.
 * Role and RestrictionGroup-style owners use DeleteRelated for cleanup.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement.Adapter.RoleRelationTableAdapters;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	public class RoleRelation : Relation<Model.RoleRelation>
	{
		internal RoleRelation (Transaction session) : base(session)
		{
			TableAdapter = session.GetAdapter<TBL_RoleRelationTableAdapter>();
		}

		/// <summary>
		/// Deletes rows keyed by role id and then rows keyed by target id. This lets Role.Delete
		/// and Role.Relate clear a role's links with a single call.
		/// </summary>
		public void DeleteRelated (Guid elementId)
		{
			ModifyModel(delegate() {
				((TBL_RoleRelationTableAdapter)TableAdapter).DeleteByRoleId(elementId);
				((TBL_RoleRelationTableAdapter)TableAdapter).DeleteByTargetId(elementId);
			});
		}

		public IEnumerable<Model.RoleRelation> Enumerate (Model.Role model)
		{
			return EnumerateModel<Model.RoleRelation>(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				return ((TBL_RoleRelationTableAdapter)TableAdapter).EnumerateByRoleId(model.Identifier);
			});
		}

		/// <summary>
		/// Visible only inside this assembly. It is wrapped in ReadModel, so the adapter's
		/// EnumerateByTargetResourceId result is handled as a single model rather than a sequence.
		/// </summary>
		internal Model.RoleRelation Find(Guid targetResourceId)
		{
			return ReadModel<Model.RoleRelation>(
				delegate()
				{
					return ((TBL_RoleRelationTableAdapter)TableAdapter).EnumerateByTargetResourceId(targetResourceId);
				});
		}

		public IEnumerable<Model.RoleRelation> Enumerate(Model.UserAccount user)
		{
			return EnumerateModel<Model.RoleRelation>(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), user, "user");
				return ((TBL_RoleRelationTableAdapter)TableAdapter).EnumerateByUserId(user.Identifier);
			});
		}

		/// <summary>
		/// Deletes every relation pointing at the target resource, whatever its type.
		/// </summary>
		public void DeleteByTargetResourceId (Guid targetResourceId)
		{
			ModifyModel(delegate() {
				((TBL_RoleRelationTableAdapter)TableAdapter).DeleteByTargetResourceId(targetResourceId);
			});
		}

		/// <summary>
		/// Narrower than DeleteByTargetResourceId: a row is deleted only when both the target
		/// resource id and the target type string match.
		/// </summary>
		public void Delete (Guid targetResourceId, string targetType)
		{
			ModifyModel(delegate() {
                ((TBL_RoleRelationTableAdapter)TableAdapter).DeleteByTargetResourceIdAndType(targetResourceId, targetType);
			});
		}

		public IEnumerable<Model.RoleRelation> Enumerate (Model.Role role, UserType userType)
		{
			return EnumerateModel<Model.RoleRelation>(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), role, "role");
				return ((TBL_RoleRelationTableAdapter)TableAdapter).Enumerate(role, userType);
			});
		}

        /// <summary>
        /// Looks up one relation by all three of its keys: role, user and target. None of the three
        /// is null-checked because each is a Guid value.
        /// </summary>
        public Model.RoleRelation Read(Guid roleId, Guid userId, Guid targetId)
        {
            return ReadModel<Model.RoleRelation>(
                delegate
                {
                    return ((TBL_RoleRelationTableAdapter)TableAdapter).ReadByAllKey(roleId, userId, targetId);
                });
        }

        public IEnumerable<Model.RoleRelation> Enumerate(Model.Role role, Model.UserAccount user)
        {
            return EnumerateModel<Model.RoleRelation>(delegate {
                Utility.ThrowNullException(Utility.GetMethodName(), role, "role");
                Utility.ThrowNullException(Utility.GetMethodName(), user, "user");

                return ((TBL_RoleRelationTableAdapter)TableAdapter).Enumerate(role, user);
            });
        }
	}
}
