/*
 * Returns the features recorded as not supported, either all of them or only those for one
 * machine. Guid.Empty, the field's initial value, selects the unfiltered enumeration, and any
 * other ID goes to the DAO's per-machine overload.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
namespace ZenvoNor.UniversalConnector
{
    internal class GetDisabledFeature : OperationContract<IEnumerable<NotSupportedFeature>>
    {
        /// <summary>
        /// 権限
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        private Guid machineId = Guid.Empty;

        public GetDisabledFeature(Guid machineIdentifier)
        {
            this.machineId = machineIdentifier;
        }

        protected override IEnumerable<NotSupportedFeature> InvokeImpl()
        {
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                // Both branches copy into a new List, so the returned sequence is fully read
                // before the transaction is disposed.
                if (machineId == Guid.Empty)
                {
                    Dao.NotSupportedFeature dao = tran.GetDao<Dao.NotSupportedFeature>();
                    return (new List<NotSupportedFeature>(dao.Enumerate()));
                }
                return new List<NotSupportedFeature>(
                    tran.GetDao<Dao.NotSupportedFeature>().Enumerate(this.machineId));
            }
        }
    }
}
