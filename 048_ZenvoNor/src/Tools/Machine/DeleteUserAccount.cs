/*
 * Deletes one user account named by the single positional parameter. ParseParams looks the name up
 * among all accounts and keeps the match in userAccount, which Invoke then deletes by its
 * Identifier, so Invoke depends on a successful ParseParams.
 */
namespace ZenvoNor.Tools.Machine
{
    using System;
    using System.Globalization;
    using System.Linq;
    using ZenvoNor.Model;

    /// <summary>
    /// ユーザーアカウント削除クラス
    /// </summary>
    [Command("user-account delete", Alias = "delete user")]
    [Command("delete user", Help = "COMMANDDeleteUserAccount", Description = "TargetDeleteUserAccount")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 1)]
    internal class DeleteUserAccount : CommandBase
    {
        /// <summary> ユーザーアカウント </summary>
        private UserAccount userAccount;

        /// <summary>
        /// パラメータ解析
        /// </summary>
        /// <param name="args">コマンドライン引数</param>
        /// <returns>解析結果</returns>
        protected override bool ParseParams(string[] args)
        {
            // All accounts are fetched and matched by name ignoring case, so "Admin" finds
            // "admin"; the first match is kept.
            var userAccountTable = Context.Instance.Proxy.EnumerateUserAccount().ToList();

            // アカウント存在チェック
            userAccount = userAccountTable.Find((account) => CommandParams[0].Equals(account.Name, StringComparison.OrdinalIgnoreCase));
            // An unknown name fails parsing before any deletion is attempted.
            if (userAccount == null)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "UserName", CommandParams[0]);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 当該コマンドが持する処理の実行
        /// </summary>
        /// <returns>終了コード</returns>
        protected override string Invoke()
        {
            // Deletion goes by identifier rather than by name.
            Context.Instance.Proxy.DeleteUserAccount(userAccount.Identifier);

            return null;
        }
    }
}
