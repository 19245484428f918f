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
            switch (this.authority)
            {
                case UserAccountType.Administrators:
                    check = (authority == UserAccountType.Administrators);
                    break;

                case UserAccountType.Operators:
                    check = (authority == UserAccountType.Administrators) ||
                            (authority == UserAccountType.Operators);
                    break;

                // User (Users, the third account type) is the other versions' name of the Viewer role.
                case UserAccountType.Users:
                case UserAccountType.Viewer:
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
