/*
 * Returns one role by its identifier, with language-specific details for the requested culture.
 * The constructor stores the Guid in ParameterList under roleId, and InvokeImpl reads it back and
 * looks the role up in a CMDB transaction. It throws ArgumentException naming roleId when no such
 * role exists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// ロール情報取得API
	/// </summary>
	internal class QueryRole : OperationContract<Role>
	{
		private const string RoleIdKey = "roleId";
		/// <summary>
		/// 認証レベルを取得する
		/// </summary>
		override protected UserAccountType Authority { get { return UserAccountType.View; } }

		/// <summary>
		/// The constructor always replaces this default with its argument, even when that argument
		/// is null.
		/// </summary>
		private string culture = "ja";

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="roleId">ロールID</param>
		/// <param name="culture">言語カルチャ</param>
		public QueryRole(Guid roleId, string culture)
		{
			this.ParameterList[RoleIdKey] = roleId;
			this.culture = culture;
		}

		/// <summary>
		/// 設定した属性を使用してロールを返却する
		/// </summary>
		/// <returns>ロール情報</returns>
		override protected Role InvokeImpl()
		{
			Guid roleId = (Guid)ParameterList[RoleIdKey];
			Role role = new Role();
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				Dao.Role roleDao = tran.GetDao<Dao.Role>();
				role = roleDao.Read(roleId);

				// 未登録のロールがのぞまれていた場合...
				if ( role == null ) {
					// 存在しないので、例外を返す
					throw new ArgumentException(
						string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, RoleIdKey)
					);
				}

				//言語情報
				List<Role> roles = new List<Role>();	//引数を整形して渡すために、Role型のListを定義
				// RoleUtility.GetRoleCultureInfo takes a list, so the role is wrapped in a
				// one-element list. Its return value is not used; the role object placed in the
				// list is what the method returns.
				roles.Add(role);
				RoleUtility.GetRoleCultureInfo(roles, culture);	//該当ロールを取得した際の言語情報を設定して、Listで返却
			}
			return role;
		}
	}
}
