/*
 * Deletes the unapplied (unnamed) computer-system profile of a server definition. The constructor
 * stores the definition id in ParameterList, and InvokeImpl reads it back. InvokeImpl opens a CMDB
 * transaction, rejects a missing or in-use definition, and locks the definition's resource. It
 * then deletes the first unnamed profile it finds, commits, and releases the lock. The operation
 * always returns null, whether or not a profile was found.
 */
using System;
using System.Globalization;
using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 論理物理構成削除メソッドクラス
    /// </summary>
    internal class DeleteLogicalMachineProfile : OperationContract<Object>
    {
        /// <summary>
        /// サーバ定義識別子パラメータキー
        /// </summary>
        private const string targetHostIdParamKey = "serverDefinitionId";

        /// <summary>
        /// 契約情報が用いるUserAccountTypeを取得します。
        /// </summary>
        /// <value>System</value>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.System; }
        }

        /// <summary>
        /// 操作コントラクトのコンストラクタです。
        /// </summary>
        /// <param name="serverDefinitionId">サーバ定義識別子</param>
        internal DeleteLogicalMachineProfile(Guid serverDefinitionId)
            :base()
        {
            // The id travels through ParameterList instead of a field, so InvokeImpl must read it
            // back under the same key.
            this.ParameterList[targetHostIdParamKey] = serverDefinitionId;
        }

        /// <summary>
        /// 実際の処理を行うメソッドです。
        /// </summary>
        /// <returns>処理結果</returns>
        protected override Object InvokeImpl()
        {
            Guid serverDefinitionId = (Guid)ParameterList[targetHostIdParamKey];

            // 属性値の取得
            using (ZenvoNor.ConfigurationManagement.Transaction transaction = Cmdb.Default.GetTransaction())
            {
                var serverDefinitionDao = transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                var computerSystemProfileDao = transaction.GetDao<ConfigurationManagement.Dao.ComputerSystemProfile>();

                var serverDefinition = serverDefinitionDao.Read(serverDefinitionId);
                // A missing definition is reported as an argument error before any lock is taken.
                if (serverDefinition == null)
                {
                    throw new ArgumentException(
                        String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerDefinitionNotFound)
                    );
                }
                // A definition in use by a running host cannot lose its profile, and the error
                // message names the host.
                if (serverDefinition.UsedFlag)
                {
                    throw new ArgumentException(
                        String.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionIsHostRunning, serverDefinition.HostName)
                    );
                }
                // The lock is taken before the profile search, and the finally block releases it
                // on every exit path.
                var reservations = LockResource(new Guid[] { serverDefinition.Identifier });
                try
                {
                    // サーバ構成情報の削除
                    ZenvoNor.Model.ComputerSystemProfile computerSystemProfile = null;
                    // Only the first profile with NamedFlag false is taken; named (applied)
                    // profiles are never deleted here.
                    foreach (Model.ComputerSystemProfile profile in computerSystemProfileDao.Enumerate(serverDefinition))
                    {
                        if (!profile.NamedFlag)
                        {
                            computerSystemProfile = profile;
                            break;
                        }
                    }
                    if (computerSystemProfile == null)
                    {
                        // When no unnamed profile exists, the method returns without Commit, but
                        // the finally block still unlocks and the using block disposes the
                        // transaction.
                        return null;
                    }
                    computerSystemProfileDao.Delete(computerSystemProfile);
                    // Commit runs only after a successful delete and before the lock is released.
                    transaction.Commit();
                }
                finally
                {
                    UnlockResource(reservations);
                }
            }

            return null;
        }

      
    }
}
