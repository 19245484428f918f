/*
 * Returns the list of views the logged-on user may open. One CMDB transaction covers the whole
 * call. First it decides from the HidePortalView general parameter and the registered managers
 * whether the portal view may be offered. It then either grants a fixed full set to system-level
 * users or builds the list from the user's system privileges through GenerateViewPermission, which
 * appends into the same list it is given. A final step drops the portal view when no portal
 * manager qualified.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using Manager = ZenvoNor.Model.Manager;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// ViewAccess権限の表示一覧取得API
	/// </summary>
	internal class GetViewAccessAuthority : OperationContract<List<ViewType>>
	{
		/// <summary>
		/// 認証レベルを取得する
		/// </summary>
		override protected UserAccountType Authority { get { return UserAccountType.View; } }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetViewAccessAuthority() { }

		/// <summary>
		/// ViewAccess権限の表示一覧取得処理(非同期)
		/// </summary>
		/// <returns>Monitor    = 0, // モニタリングビュー
		///          Machine    = 1, // システム構成ビュー
		///          Group      = 2, // グループ・業務構成ビュー
		///          Resource   = 3, // 仮想環境構成ビュー
		///          Operation  = 4, // 運用管理ビュー
		///          Portal     = 5  // ポータルビュー
		///         の配列</returns>
		override protected List<ViewType> InvokeImpl()
		{
			List<ViewType> viewPermissions = new List<ViewType>();
			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				// 1.Daoクラスのインスタンス化
				tran.GetDao<Dao.RoleRelation>();
				tran.GetDao<Dao.Role>();
				tran.GetDao<Dao.Privilege>();
				Dao.Manager managerDao = tran.GetDao<Dao.Manager>();

				// 2.「ポータルビューを表示しない」設定
				// ①[ポータルビューを表示しない]にチェックする場合、ポータルビューの表示能力を持ったマネージャーが
				//    PVMAに登録されているときは、"Portal"をレスポンスしない。
				// ②[ポータルビューを表示しない]にチェックしない場合、または、[ポータルビューを表示しない]にチェックする
				//　　が、ポータルビューの表示能力を持ったマネージャーが未登録の場合、"Portal"をレスポンスする。
				//　※[ポータルビューを表示しない]のデフォルト値はチェックなし
				bool existPortalManager = false;
				// existPortalManager can only become true when HidePortalView is absent or its
				// value is not "true" in any letter case. For example, "True" or "TRUE" skips the
				// manager scan, leaves the flag false and so keeps the portal view out of every
				// result.
				GeneralParameter generalParameter = Utility.GetGeneralParameter(tran, "HidePortalView");
				if (generalParameter == null || generalParameter.Value.ToUpper() != true.ToString().ToUpper())
				{
					// The scan stops at the first manager that IsVirtualManager accepts; with no
					// managers the flag stays false.
					foreach (Manager manager in managerDao.Enumerate())
					{
						if (ManagerUtility.IsVirtualManager(manager)==true)
						{
							existPortalManager = true;
							break;
						}
					}
				}

				// 3.ユーザの特権を取得
				// ログオンユーザを取得
				UserAccount logonUser = UserManagement.GetLogOnUser();

				//システムユーザーの場合
				if (UserManagement.IsInitUser() || UserManagement.IsTaltanorSystemUser() || !UserManagement.IsRoleAssignedUser(logonUser.Authority))
				{
					// Init users, system users and users without an assigned role get these five
					// views in this fixed order, plus the portal view only when a portal manager
					// was found; the privilege lookup is skipped for them.
					viewPermissions.Add(ViewType.Operation);	// 運用管理ビュー
					viewPermissions.Add(ViewType.MonitoringView);	// モニタリングビュー
					viewPermissions.Add(ViewType.Machine);	// システム構成ビュー
					viewPermissions.Add(ViewType.ResourceView);	// 仮想環境構成ビュー
					viewPermissions.Add(ViewType.GroupView);		// グループ・業務構成ビュー
					if(existPortalManager)
					{
						viewPermissions.Add(ViewType.PortalView);	// ポータルビュー
					}

					return viewPermissions;
				}

				// Each system privilege is passed in turn to GenerateViewPermission, which changes
				// viewPermissions in place, so the list order follows privilege order unless an
				// all-permission keyword resets it.
				Dao.UserPrivileges userPrivilegesDao = tran.GetDao<Dao.UserPrivileges>();
				Model.UserPrivileges userPrivilege = userPrivilegesDao.GetUserPrivileges(logonUser);

				// 権限がシステム特権の場合
				foreach (Privilege privilege in userPrivilege.System)
				{
					//4.ユーザの特権から表示一覧のリストを作成
					GenerateViewPermission(privilege, viewPermissions);
				}

				// 権限がポータル特権だがポータルマネージャーが未登録なら、"Portal"を取り除く
				if (!existPortalManager && viewPermissions.Contains(ViewType.PortalView))
				{
					// This step is needed because an all-permission keyword adds the portal view
					// unconditionally; e.g. a single AllPermission privilege with no portal
					// manager ends with five views.
					viewPermissions.Remove(ViewType.PortalView);
				}

			}
			return viewPermissions;
		}

		/// <summary>
		/// ViewAccessパーミッションの生成
		/// </summary>
		/// <param name="privilege">特権</param>
		/// <param name="list">ViewAccess特権情報リスト</param>
		private void GenerateViewPermission(Privilege privilege, List<ViewType> list)
		{
			// Keywords are compared after ToLower, so matching ignores letter case, and each
			// keyword maps to at most one view.
			ViewType viewAccess = ViewType.GroupView;
			//システム特権の「キーワード」が"AllViewPermission"の場合
			if (privilege.Keyword.ToLower() == "allviewpermission" ||
			 privilege.Keyword.ToLower() == "allpermission" ||
			 privilege.Keyword.ToLower() == "allsystempermission")
			{
				//全てのView権限情報を表示一覧のリストに追加する
				list.Clear();
				// Clearing first discards views added by earlier privileges, so the result is
				// always this full order whatever the privilege order; later privileges then only
				// hit the duplicate check below.
				list.Add(ViewType.Operation);		// 運用管理ビュー
				list.Add(ViewType.MonitoringView);			// モニタリングビュー
				list.Add(ViewType.Machine);			// システム構成ビュー
				list.Add(ViewType.ResourceView);		// 仮想環境構成ビュー
				list.Add(ViewType.GroupView);			// グループ・業務構成ビュー
				list.Add(ViewType.PortalView);			// ポータルビュー
				return;
			}
			//システム特権の「キーワード」が"EnumerateAvailableGroupNode"の場合 ポータルビュー(1174)
			else if (privilege.Keyword.ToLower() == "enumerateavailablegroupnode")
			{
				viewAccess = ViewType.PortalView;
			}
			//システム特権の「キーワード」が"EnumerateGroupTreeNode"の場合  グループ・業務構成ビュー(1161)
			else if (privilege.Keyword.ToLower() == "enumerategrouptreenode")
			{
				viewAccess = ViewType.GroupView;
			}
			//システム特権の「キーワード」が"EnumerateMachineTreeNode"の場合 システム構成ビュー(1158)
			else if (privilege.Keyword.ToLower() == "enumeratemachinetreenode")
			{
				viewAccess = ViewType.Machine;
			}
			//システム特権の「キーワード」が"EnumerateVirtualResourceTreeNode"の場合   仮想リソース構成ビ ュー(1163)
			else if (privilege.Keyword.ToLower() == "enumeratevirtualresourcetreenode")
			{
				viewAccess = ViewType.ResourceView;
			}
			//システム特権の「キーワード」が"MonitorView"の場合モニタリングビュー(1157)
			else if (privilege.Keyword.ToLower() == "monitorview")
			{
				viewAccess = ViewType.MonitoringView;
			}
			//システム特権の「キーワード」が"ManagementView"の場合 運用管理ビュー(1173)
			else if (privilege.Keyword.ToLower() == "managementview")
			{
				viewAccess = ViewType.Operation;
			}
			else
			{ 
				// Privileges with any other keyword add nothing.
				return;
			}
			//4-2.ユーザの特権が重複した場合
			if (list.Contains(viewAccess))
			{
				return;
			}
			// The Contains check above keeps each view once; e.g. MonitorView, ManagementView,
			// MonitorView yields [MonitoringView, Operation].
			list.Add(viewAccess);
			return;
		}
	}
}
