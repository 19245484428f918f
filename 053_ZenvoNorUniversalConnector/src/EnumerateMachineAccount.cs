/*
 * Lists every machine account stored in the CMDB to callers at the User level. InvokeImpl opens
 * one transaction and reads the accounts from the machine account DAO. It sets each Password to
 * what UserManagement.ReplacePassword returns for it, then copies the results into an array that
 * outlives the transaction.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

using System.Collections.Generic;

using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// マシンアカウント列挙
    /// </summary>
    internal class EnumerateMachineAccount : OperationContract<Model.MachineAccount[]>
    {
        /// <summary>
        /// 認可
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EnumerateMachineAccount()
        {

        }

        /// <summary>
        /// マシンアカウント列挙実行
        /// </summary>
        /// <returns>マシンアカウント情報</returns>
        protected override Model.MachineAccount[] InvokeImpl()
        {
            Model.MachineAccount[] machineAccounts = null;

            using (Transaction transaction =
                Cmdb.Default.GetTransaction())
            {
                Dao.MachineAccount machineAccountDao =
                    transaction.GetDao<Dao.MachineAccount>();


                List<Model.MachineAccount> machineAccountList =
                    new List<Model.MachineAccount>();
                foreach (
                    Model.MachineAccount each in machineAccountDao.Enumerate())
                {
                    // The assignment comes before Add, so every element of the returned array
                    // carries the ReplacePassword result.
                    each.Password =
                        UserManagement.ReplacePassword(each.Password);

                    machineAccountList.Add(each);
                }

                // ToArray runs inside the using block, so the enumeration completes before the
                // transaction is disposed; an empty store yields an empty array, not null.
                machineAccounts = machineAccountList.ToArray();
            }

            return machineAccounts;
        }
    }
}
