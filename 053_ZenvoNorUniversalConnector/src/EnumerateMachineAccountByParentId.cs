/*
 * Lists the machine accounts that the CMDB holds under one parent identifier. The constructor
 * stores the Guid in ParameterList under the parentId key. InvokeImpl reads it back, logs it, and
 * enumerates that parent's accounts inside a single transaction. It passes each Password through
 * UserManagement.ReplacePassword before collecting the results into an array.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

using System;
using System.Collections.Generic;

using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// マシンアカウント列挙
    /// </summary>
    internal class EnumerateMachineAccountByParentId : OperationContract<Model.MachineAccount[]>
    {
        /// <summary>
        /// 認可
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        private string parentIdParamKey = "parentId";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentId">ParentID</param>
        public EnumerateMachineAccountByParentId(Guid parentId)
        {
            ParameterList[parentIdParamKey] = parentId;
        }

        /// <summary>
        /// マシンアカウント列挙実行
        /// </summary>
        /// <returns>マシンアカウント情報</returns>
        protected override Model.MachineAccount[] InvokeImpl()
        {
            // The unboxing cast relies on the constructor having stored a Guid under this key; a
            // value of any other type would throw InvalidCastException.
            Guid parentId = (Guid)ParameterList[parentIdParamKey];
            Logger.DebugLogging(DLevel.Information, "Parent Identifier : " + parentId);

            Model.MachineAccount[] machineAccounts;

            using (Transaction transaction =
                Cmdb.Default.GetTransaction())
            {
                Dao.MachineAccount machineAccountDao =
                    transaction.GetDao<Dao.MachineAccount>();


                List<Model.MachineAccount> machineAccountList =
                    new List<Model.MachineAccount>();
                foreach (Model.MachineAccount each in machineAccountDao.Enumerate(parentId))
                {
                    // Replaced on each model before it is collected, the same way as in the
                    // unfiltered enumeration.
                    each.Password =
                        UserManagement.ReplacePassword(each.Password);

                    machineAccountList.Add(each);
                }

                // Built before the transaction closes; a parent with no accounts gives an empty
                // array.
                machineAccounts = machineAccountList.ToArray();
            }

            return machineAccounts;
        }
    }
}
