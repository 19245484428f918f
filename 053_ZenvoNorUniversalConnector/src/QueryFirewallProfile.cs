/*
 * Reads one firewall profile by identifier and returns it. The constructor stores the Guid.
 * InvokeImpl calls GetParameter, which reads the profile in a short transaction and throws
 * ArgumentException when none matches, so a non-null profile is the only normal result.
 */
using System;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Transaction = ZenvoNor.ConfigurationManagement.Transaction;
using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ファイアウォールプロファイルの情報を取得するクラス。
    /// </summary>
    internal class QueryFirewallProfile : OperationContract<FirewallProfile>
    {
        #region -- 定数 --

        private const string KEY_FIREWALLPROFILE = "firewallProfileId";

        #endregion

        #region -- フィールド --

        private FirewallProfile firewallProfile = null;

        #endregion

        #region -- プロパティ --

        protected override UserAccountType Authority
        {
            get 
            {
                // Reading asks for OperationAuthenticated, while the create, update and delete
                // operations beside it ask for OperationAndUtility.
                return UserAccountType.OperationAuthenticated;
            }
        }

        #endregion

        #region -- 構築／破棄 --

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="firewallProfileId">ファイアウォールプロファイルID</param>
        public QueryFirewallProfile(Guid firewallProfileId)
        {
            ParameterList[KEY_FIREWALLPROFILE] = firewallProfileId;
        }

        #endregion

        #region -- メソッド --

        private void GetParameter()
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.FirewallProfile firewallProfileDao = transaction.GetDao<Dao.FirewallProfile>();

                // The stored object is unboxed back to Guid. The transaction serves only this read
                // and is disposed without Commit.
                firewallProfile = firewallProfileDao.Read((Guid)ParameterList[KEY_FIREWALLPROFILE]);
            }

            if (firewallProfile == null)
            {
                throw new ArgumentException(string.Format(
                    Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "firewallProfile"));
            }
        }

        #region -- オーバーライド処理 --

        /// <summary>
        /// ファイアウォールプロファイルの情報を取得する処理。
        /// </summary>
        /// <returns>ファイアウォールプロファイルの情報</returns>
        protected override FirewallProfile InvokeImpl()
        {
            // パラメータを取得する
            GetParameter();

            return firewallProfile;
        }

        #endregion

        #endregion
    }
}
