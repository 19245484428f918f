/*
 * Returns the software detail of every scenario in the CMDB. Inside a single transaction, all
 * scenarios the scenario DAO lists are passed in one call to
 * DataAccess.Scenario.ConvertSoftwareDetail. The call uses an empty target id, the
 * BackRestorePoint point and the Exclusive relation type. The converted sequence is copied into a
 * list before the transaction is disposed.
 */
using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>ソフトウェアのリストを返す。</summary>
    class EnumerateSoftwareDetail : OperationContract<IEnumerable<SoftwareDetail>>
    {
        protected override UserAccountType Authority { get { return UserAccountType.LimitedReadWrite; } }

        /// <summary>ソフトウェアのリストを返す。</summary>
        protected override IEnumerable<SoftwareDetail> InvokeImpl()
        {
            var result = new List<SoftwareDetail>();

            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var scenerioDao = transaction.GetDao<Dao.Scenario>();

                result = new List<SoftwareDetail>(
                                 DataAccess.Scenario.ConvertSoftwareDetail(transaction, Guid.Empty, ScenarioPoint.BackRestorePoint, ScenarioRelationType.Exclusive
                                                           , scenerioDao.Enumerate()));
            }
            return result;
        }
    }
}
