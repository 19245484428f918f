/*
 * Creates one role relation that ties a role to a user account for a target resource, inside one
 * configuration database transaction. ValidateParameter rejects a missing relation or empty role
 * or account IDs and clears TargetType. InvokeImpl then reads the role and the account, maps an
 * empty target to the system target for system-target roles, and lets RoleUtility fill TargetType
 * and the display name. It refuses a duplicate of the same target, account and role, locks the IDs
 * involved, creates the relation plus a mirrored manager/machine relation, commits, unlocks and
 * logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    using Reservation = ZenvoNor.Model.Reservation;
	/// <summary>
	/// 役割をユーザーアカウントに関連づけます。
	/// </summary>
	internal class AddRoleToResource : OperationContract<object>
	{
		/// <summary>
		/// Relation passed to the constructor; the operation changes it in place (TargetType,
		/// TargetResourceId, IsTakeOverRole), so a caller that reuses the same object sees those
		/// changes.
		/// </summary>
		RoleRelation relation;
		
		/// <summary>
		/// 実行に必要な権限を取得します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get
			{
				return UserAccountType.System;
			}
		}

		/// <summary>
		/// 役割権限の確認を行います。
		/// </summary>
		protected override bool CheckRolePermission
		{
			get { return true; }
		}

        /// <summary>
        /// Declares the system target ID as the resource this operation is checked against,
        /// building a new one-element list on each read.
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                List<Guid> list = new List<Guid>();
                list.Add(RoleUtility.TARGET_SYSTEM_ID);
                return list;
            }
        }

		/// <summary>
		/// ロギングを行うかどうか
		/// </summary>
		protected sealed override bool UseEvent
		{
			get { return true; }
		}

		/// <summary>
		/// 役割をユーザーアカウントに関連づけます。
		/// </summary>
		/// <param name="relation">
		/// ユーザーアカウントIDとターゲットリソースID、役割IDを持つオブジェクト。
		/// </param>
		public AddRoleToResource(RoleRelation relation)
		{
			this.relation = relation;
		}

		/// <summary>
		/// パラメータを検証します。
		/// </summary>
		protected override void ValidateParameter()
		{
			// Only the role and account IDs are required; an empty TargetResourceId is allowed
			// here and handled later in InvokeImpl.
			if (relation == null || relation.RoleId == Guid.Empty || relation.UserAccountId == Guid.Empty)
			{
				throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
					Resource.ArgumentExceptionMessage, "roleRelation"));
			}
			// Clearing TargetType means InvokeImpl depends on SetTargetTypeToRelation to fill it
			// again; if it is still empty afterwards, the call is rejected.
			relation.TargetType = string.Empty;
		}

		/// <summary>
		/// 指定したユーザーアカウントに指定された役割を関連づけます。
		/// </summary>
		/// <returns>なし</returns>
		protected override object InvokeImpl()
		{
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				Dao.RoleRelation dao = session.GetDao<Dao.RoleRelation>();
				Dao.Role roleDao = session.GetDao<Dao.Role>();
				Dao.UserAccount userDao = session.GetDao<Dao.UserAccount>();
				Role role = null;
				UserAccount account = null;
				// The assignments inside the condition short-circuit: when the role is missing,
				// the account is never read, and either missing record gives the same argument
				// error.
				if ((role = roleDao.Read(relation.RoleId)) == null ||
					(account = userDao.Read(relation.UserAccountId)) == null)
				{
					throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
					Resource.ArgumentExceptionMessage, "roleRelation"));
				}
				// The merged account, not the raw stored one, is what feeds the authority test and
				// the role enumeration below.
				account = RoleUtility.MergeUserAuthority(account);
				//指定されたTargetResourceId引数がEmptyである場合で登録しようとしている役割がシステム管理の役割の場合は、
				//TargetResourceIdをRoleUtility.TARGET_SYSTEM_IDに変換し続けて処理を行う必要がある。
				if (((role.RoleType & RoleType.SystemTarget) == RoleType.SystemTarget) &&
					(relation.TargetResourceId == Guid.Empty))
				{
					// Assigning a system-target role with no explicit target requires the
					// logged-on user to hold System authority; otherwise the call fails with a
					// no-permission message.
					UserAccount logOnUser = UserManagement.GetLogOnUser();
					if (logOnUser.Authority != UserAccountType.System)
					{
						throw new ArgumentException(
							string.Format(System.Globalization.CultureInfo.CurrentCulture,
							Resource.ArgumentExceptionMessageNoPermission));
					}
					// When the account's authority does not count as role-assigned, the call
					// fails. The loop picks the first of the account's roles that carries a
					// mapping-setting flag so the message can name it, and falls back to a blank
					// Role when none matches.
					if (!UserManagement.IsRoleAssignedUser(account.Authority))
					{
						Role target = new Role();
						foreach (Role r in roleDao.Enumerate(account))
						{
							if ((r.RoleType & RoleType.MappingSettingSystem) == RoleType.MappingSettingSystem ||
							   (r.RoleType & RoleType.MappingSettingResourcePool) == RoleType.MappingSettingResourcePool ||
							   (r.RoleType & RoleType.MappingSettingGroup) == RoleType.MappingSettingGroup)
							{
								target = r;
								break;
							}
						}
						// The chosen role is passed through RoleUtility.GetRoleCultureInfo with
						// the current culture name before its Name goes into the message.
						RoleUtility.GetRoleCultureInfo(new List<Role>() { target }, System.Globalization.CultureInfo.CurrentCulture.Name);
						throw new ArgumentException(
							string.Format(System.Globalization.CultureInfo.CurrentCulture,
							Resource.ExecuteExceptionAlreadyRegisteredRoleToSameResource, Resource.System, target != null ? target.Name : string.Empty));
					}
					// Example: a SystemTarget role sent with TargetResourceId equal to Guid.Empty
					// by a System user continues with TargetResourceId set to
					// RoleUtility.TARGET_SYSTEM_ID.
					relation.TargetResourceId = RoleUtility.TARGET_SYSTEM_ID;
				}

				string targetName = string.Empty;
				// SetTargetTypeToRelation is given the session and the relation, and returns the
				// target's display name through targetName. That name is later used in the
				// duplicate message and in the operation log, and TargetType is tested for
				// emptiness just below.
				RoleUtility.SetTargetTypeToRelation(session, relation, ref targetName);

				if (relation.TargetType == string.Empty)
				{
					throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
					Resource.ArgumentExceptionMessage, "roleRelation"));
				}
				// A relation with no target, or with the system target, is marked IsTakeOverRole;
				// any other target keeps the caller's value.
				if (relation.TargetResourceId == Guid.Empty || relation.TargetResourceId == RoleUtility.TARGET_SYSTEM_ID)
				{
					relation.IsTakeOverRole = true;
				}
				//指定したユーザアカウント、リソース、役割に対して既に役割登録がされている場合は新たに登録を行わずエラーを返す。
				RoleRelation existRelation = CheckExistRoleRelation(new List<RoleRelation>(dao.Enumerate()), relation);
				// The duplicate test scans every stored relation in memory. On a match, the role
				// named in the error is the one read from the existing relation.
				if (existRelation != null)
				{
					Role targetRole = roleDao.Read(existRelation.RoleId);
					string cultureName = System.Globalization.CultureInfo.CurrentCulture.Name;
					RoleUtility.GetRoleCultureInfo(new List<Role>() { targetRole }, cultureName);
					throw new ArgumentException(
						string.Format(System.Globalization.CultureInfo.CurrentCulture,
						Resource.ExecuteExceptionAlreadyRegisteredRoleToSameResource, targetName, targetRole != null ? targetRole.Name : "")
						);
				}
				Reservation[] locks = null;
				// Locks cover the role, the account and, when set, the target. After the mapping
				// above, a system-target role also locks TARGET_SYSTEM_ID.
				List<Guid> guidList = new List<Guid>() { relation.RoleId, relation.UserAccountId };
				if (relation.TargetResourceId != Guid.Empty)
				{
					guidList.Add(relation.TargetResourceId);
				}
				locks = LockResource( guidList.ToArray() );
				// Once the locks are held, role and account are read again, so a record removed
				// since the first reads stops the call before any relation is created. The finally
				// block releases the locks whether or not creation succeeds.
				try
				{
					//存在しないDAOを指定した場合はArgumentException、何もしないで処理終了する。
					if (roleDao.Read(relation.RoleId) == null ||
						userDao.Read(relation.UserAccountId) == null)
					{
						throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture,
						Resource.ArgumentExceptionMessage, "roleRelation"));
					}

					dao.Create(relation); //役割関連づけを行う。

					// A relation on a manager is mirrored onto the machine it is installed on, and
					// a relation on a machine is mirrored onto the manager found for it. Both use
					// the same role, account and take-over flag, and nothing extra is created when
					// no manager is found.
					if (relation.TargetType == "vmsmanager")
					{
						Dao.Manager managerDao = session.GetDao<Dao.Manager>();
						Manager manager = managerDao.Read(relation.TargetResourceId);
						if (manager != null)
						{
							RoleRelation newRelation = new RoleRelation(relation.RoleId, relation.UserAccountId,
																manager.InstalledMachineId,
																"vmsmachine", relation.IsTakeOverRole);
							dao.Create(newRelation);
						}
					}
					else if (relation.TargetType == "vmsmachine")
					{
						Dao.Manager managerDao = session.GetDao<Dao.Manager>();
						Dao.Machine machine = session.GetDao<Dao.Machine>();
						Manager manager = managerDao.Find(machine.Read(relation.TargetResourceId));
						if (manager != null)
						{
							RoleRelation newRelation = new RoleRelation(relation.RoleId, relation.UserAccountId,
																manager.Identifier,
																"vmsmanager", relation.IsTakeOverRole);
							dao.Create(newRelation);
						}
					}
					// Commit runs only after every create has succeeded; an exception before this
					// line skips it.
					session.Commit();
				}
				finally
				{
					UnlockResource(locks);
				}
				// Logging runs after the locks are released, and only when the commit path
				// finished without throwing.
				InformationLog(
					EventHistoryLevel.Operation,
					ActionLog.GetMessageWithTarget(EventData.EventHistory,
										Resource.TargetPrivilegeSetting,
										targetName,
										Resource.ActionChange)
					);
			}
			return null;	// 戻り値なしの場合nullを返す
		}
		/// <summary>
		/// 指定したリストの中に、指定した関連情報が登録されていないか確認する。
		/// </summary>
		/// <param name="list">関連情報リスト</param>
		/// <param name="relation">関連情報確認用関連情報</param>
		/// <returns>既に指定した関連情報がリストの中に含まれている場合はリストの中の関連情報を返し。
		/// 含まれていない場合はnullを返す。</returns>
		private RoleRelation CheckExistRoleRelation(List<RoleRelation> list, RoleRelation relation)
		{
			// Linear scan that returns the first stored relation whose target, account and role
			// IDs all equal the candidate's; TargetType and IsTakeOverRole are not compared.
			foreach (RoleRelation r in list)
			{
				if (relation.TargetResourceId == r.TargetResourceId &&
					relation.UserAccountId == r.UserAccountId &&
					relation.RoleId == r.RoleId)
				{
					return r;
				}
			}
			return null;
		}
	}
}
