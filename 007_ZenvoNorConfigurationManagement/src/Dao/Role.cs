/*
 * Data-access object for roles and for how roles are linked to user accounts. Every link is
 * written through the RoleRelation DAO taken from the same Transaction session, and each relation
 * is built with the role identifier first and the user account identifier second. Most methods
 * pass their work as a delegate to ModifyModel, ReadModel, EnumerateModel or GetType. Deleting a
 * role removes its relation rows first and only then the role row. Relate replaces a role's whole
 * set of links in one call.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement.Adapter.RoleTableAdapters;
using ZenvoNor.Model;
using System.Data.SqlClient;

namespace ZenvoNor.ConfigurationManagement.Dao
{
	public class Role : Element<Model.Role>
	{
		internal Role (Transaction session) : base(session)
		{
			TableAdapter = session.GetAdapter<TBL_RoleTableAdapter>();
		}

		/// <summary>
		/// Relation rows are deleted before the base Delete removes the role row, so that no link
		/// refers to a role that no longer exists.
		/// </summary>
		public override void Delete (Model.Role model) 
		{
			Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
			ModifyModel(delegate() {
				RoleRelation roleRelationDao = Session.GetDao<RoleRelation>();
				roleRelationDao.DeleteRelated(model.Identifier);
			});
           
			base.Delete(model);
		}

		/// <summary>
		/// Returns the roles linked to the account, using the account identifier as the lookup key.
		/// </summary>
		public IEnumerable<Model.Role> Enumerate (Model.UserAccount model)
		{
			return EnumerateModel<Model.Role>(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				return ((TBL_RoleTableAdapter)TableAdapter).EnumerateByUserAccountId(model.Identifier);
			});
		}

		/// <summary>
		/// In each loop step the role identifier is passed as the first constructor argument and
		/// the account identifier as the second. This is the same order the Role-to-accounts
		/// overloads use, so both directions produce matching rows.
		/// </summary>
		public void Connect (Model.UserAccount model, IEnumerable<Model.Role> list)
		{
			ModifyModel(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
				RoleRelation dao = Session.GetDao<RoleRelation>();
				foreach (Model.Role currentExceptionRole in list) {
					Model.RoleRelation relation = new Model.RoleRelation(currentExceptionRole.Identifier, model.Identifier);
					dao.Create(relation);
				}
			});
		}

		/// <summary>
		/// Removes exactly the pairs that the matching Connect overload creates. Pairs that do not
		/// match are not touched.
		/// </summary>
		public void Disconnect (Model.UserAccount model, IEnumerable<Model.Role> list)
		{
			ModifyModel(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
				RoleRelation dao = Session.GetDao<RoleRelation>();
				foreach (Model.Role currentExceptionRole in list) {
					Model.RoleRelation relation = new Model.RoleRelation(currentExceptionRole.Identifier, model.Identifier);
					dao.Delete(relation);
				}
			});
		}

        /// <summary>
        /// The caller supplies a prepared relation. Its RoleId and UserAccountId are overwritten
        /// with the identifiers of the given role and account, and its other fields are kept as
        /// given before the relation is created.
        /// </summary>
        public void Connect(Model.Role role, Model.UserAccount userAccount, Model.RoleRelation roleRel)
        {
            ModifyModel(delegate {
                Utility.ThrowNullException(Utility.GetMethodName(), role, "role");
                Utility.ThrowNullException(Utility.GetMethodName(), userAccount, "userAccount");
                Utility.ThrowNullException(Utility.GetMethodName(), roleRel, "roleRel");
                roleRel.RoleId = role.Identifier;
                roleRel.UserAccountId = userAccount.Identifier;
                RoleRelation dao = Session.GetDao<RoleRelation>();
                dao.Create(roleRel);
            });
        }

		[Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
		public Dictionary<Model.Role, List<Model.RoleRelation>> EnumerateRoleLists (Model.UserAccount model)
		{
			try {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				Dictionary<Model.Role, List<Model.RoleRelation>> roleLists = new Dictionary<Model.Role, List<Model.RoleRelation>>();
				RoleRelation dao = Session.GetDao<RoleRelation>();
				foreach (Model.Role role in Enumerate(model)) {
					List<Model.RoleRelation> relations = new List<Model.RoleRelation>(dao.Enumerate(role, model));
					// Dictionary.Add throws if two roles yielded by Enumerate compare equal as
					// keys.
					roleLists.Add(role, relations);
				}
				return roleLists;
			} catch (SqlException ex) {
				throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, ex, ex.Number, ex.Message);
			}
		}

		/// <summary>
		/// Both keys are Guid values, so nothing is null-checked and the pair goes straight to the
		/// adapter's Read.
		/// </summary>
		public Model.Role Read (Guid userAccountId, Guid resourceId)
		{
			return ReadModel<Model.Role>(delegate() {
				return ((TBL_RoleTableAdapter)TableAdapter).Read(userAccountId, resourceId);
			});
		}

		/// <summary>
		/// Mirror of the account-side Connect. Here one role is linked to many accounts, and the
		/// role identifier is still the first constructor argument.
		/// </summary>
		public void Connect (Model.Role model, IEnumerable<Model.UserAccount> list)
		{
			ModifyModel(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
				RoleRelation dao = Session.GetDao<RoleRelation>();
				foreach (Model.UserAccount currentExceptionRole in list) {
					Model.RoleRelation relation = new Model.RoleRelation(model.Identifier, currentExceptionRole.Identifier);
					dao.Create(relation);
				}
			});
		}

		public void Disconnect (Model.Role model, IEnumerable<Model.UserAccount> list)
		{
			ModifyModel(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
				Utility.ThrowNullException(Utility.GetMethodName(), list, "list");
				RoleRelation dao = Session.GetDao<RoleRelation>();
				foreach (Model.UserAccount currentExceptionRole in list) {
					Model.RoleRelation relation = new Model.RoleRelation(model.Identifier, currentExceptionRole.Identifier);
					dao.Delete(relation);
				}
			});
		}

		/// <summary>
		/// Replaces every link of the role. DeleteRelated first removes all rows where the role
		/// identifier appears, and then one relation is created for each account in the list.
		/// </summary>
		public void Relate (Model.Role model, IEnumerable<Model.UserAccount> list)
		{
			ModifyModel(delegate() {
				RoleRelation dao = Session.GetDao<RoleRelation>();
				dao.DeleteRelated(model.Identifier);
				// A null list is accepted: the role ends up with no relations at all.
				if (list == null) return;

				foreach (Model.UserAccount userAccount in list) {
					Model.RoleRelation relation = new Model.RoleRelation(model.Identifier,userAccount.Identifier);
					dao.Create(relation);
				}
			});
		}

		/// <summary>
		/// Returns a single RoleType for the user through the GetType helper. The combining is done
		/// by the adapter's GetMergedRoleType query.
		/// </summary>
		public RoleType GetMergedRoleType (Model.UserAccount user)
		{
			return GetType<RoleType>(delegate() {
				Utility.ThrowNullException(Utility.GetMethodName(), user, "user");
				return ((TBL_RoleTableAdapter)TableAdapter).GetMergedRoleType(user);
			});
		}

        /// <summary>
        /// Hands the user object itself to the adapter, not only its identifier as
        /// Enumerate(UserAccount) does.
        /// </summary>
        public IEnumerable<Model.Role> EnumerateAll(Model.UserAccount user)
        {
            return EnumerateModel<Model.Role>(delegate {
                Utility.ThrowNullException(Utility.GetMethodName(), user, "user");

                return ((TBL_RoleTableAdapter)TableAdapter).EnumerateAll(user);
            });
        }
	}
}
