using ZenvoNor.Model;
using System;

namespace ZenvoNor.UniversalConnector
{
    #region 匿名　(未ログイン) 要求

    /// <summary>
    /// 匿名アカウントの要求データ
    /// </summary>
    /// <typeparam name="T">要求の結果データ</typeparam>
    internal abstract class AnonymousOperation<T> : OperationContract<T>
    {
        /// <summary>
        /// 権限
        /// </summary>
        protected override UserAccountType Authority
        {
            // Requests of this kind need no signed-in user.
            get { return UserAccountType.Anonymous; }
        }

        /// <summary>
        /// 状態のチェック
        /// </summary>
        protected override void CheckCondition()
        {
            // do nothing
        }
    }
    #endregion

    #region 権限の確認

    /// <summary>
    /// 権限の確認
    /// </summary>
    internal class Authority
    {
        /// <summary>
        /// 要求された権限
        /// </summary>
        UserAccountType authority;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="needAuthority"></param>
        public Authority(UserAccountType needAuthority)
        {
            this.authority = needAuthority;
        }

        /// <summary>
        /// 権限の確認
        /// </summary>
        /// <param name="authority">要求した権限</param>
        public void CheckPermission(UserAccountType authority)
        {
            bool check = false;
            // Roles are ordered Administrator above Operator above Viewer: each required role also
            // admits the higher ones.
            // The required roles of other versions' operations are ranked below into these three by
            // their names (this tree's own ranks, no file gives them): names of system and management
            // rank as Administrators, names of use and operation as Operators, read-only names as Viewer.
            switch (this.authority)
            {
                case UserAccountType.Administrators:
                case UserAccountType.Supervisor:
                // 053 CreateRole: internal roles are for administrators
                case UserAccountType.PowerUser:
                case UserAccountType.System:
                case UserAccountType.OperationManagement:
                case UserAccountType.ApplicationManager:
                case UserAccountType.DeploymentManager:
                case UserAccountType.SystemManagerModifiable:
                case UserAccountType.AccountManager:
                case UserAccountType.MgrUserAuth:
                case UserAccountType.POLICY:
                case UserAccountType.Sales:
                case UserAccountType.SupervisorAuthority:
                case UserAccountType.SysManager:
                    check = (authority == UserAccountType.Administrators);
                    break;

                case UserAccountType.Operators:
                // 053 EnumerateMachineAccessHistoryByMachineIds: Maintenance is below System
                case UserAccountType.Maintenance:
                // 051: Normal is the role for general users
                case UserAccountType.Normal:
                case UserAccountType.GeneralUser:
                case UserAccountType.EXECUTE_USER:
                case UserAccountType.GroupUser:
                case UserAccountType.Middle:
                case UserAccountType.Modify:
                case UserAccountType.Provisioning:
                case UserAccountType.ReadWrite:
                case UserAccountType.Some:
                case UserAccountType.UniversalConnectorUser:
                case UserAccountType.Editor:
                case UserAccountType.LimitedReadWrite:
                case UserAccountType.Modifier:
                case UserAccountType.OpeUserAuth:
                case UserAccountType.OperationAndUtility:
                case UserAccountType.OperationAuthenticated:
                case UserAccountType.OperationGroup:
                case UserAccountType.Restricted:
                case UserAccountType.Role:
                case UserAccountType.Service:
                case UserAccountType.State:
                case UserAccountType.Sub1:
                case UserAccountType.Sub2:
                case UserAccountType.SystemProvisioningApi:
                    // GeneralUser, an account whose roles don't span everything (RoleUtility.GetUserAuthority),
                    // is let through to the role check that decides its operations per resource.
                    check = (authority == UserAccountType.Administrators) ||
                            (authority == UserAccountType.Operators) ||
                            (authority == UserAccountType.GeneralUser);
                    break;

                // User (Users, the third account type) is the other versions' name of the Viewer role.
                case UserAccountType.Users:
                case UserAccountType.Viewer:
                case UserAccountType.Reference:
                case UserAccountType.Guest:
                // 001 RoleType: Monitor is the Observer role
                case UserAccountType.Monitor:
                case UserAccountType.ReferenceAuthority:
                case UserAccountType.RegisteredUsers:
                case UserAccountType.UserRead:
                case UserAccountType.ViewCategory:
                case UserAccountType.ViewGroup:
                // Undefined names no authority: any signed-in account, as for Viewer.
                case UserAccountType.Undefined:
                    // Viewer admits any account type except Anonymous.
                    check = (authority != UserAccountType.Anonymous);
                    break;
            }
            // A required Anonymous role, or any value not listed in the switch, leaves check
            // false, so the request is refused.
            if (!check)
            {
                throw new ArgumentException(Resource.ArgumentExceptionMessageNoPermission);
            }
        }
    }
    #endregion
}
