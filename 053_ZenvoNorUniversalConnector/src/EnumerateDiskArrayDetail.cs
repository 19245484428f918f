/*
 * Returns each disk array detail record the DAO enumerates, copied into a list while the CMDB
 * transaction is still open. The caller must have the ServerOperator account type.
 */
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector {

    internal class EnumerateDiskArrayDetail : OperationContract<IEnumerable<DiskArrayDetail>> {

        protected override UserAccountType Authority {
            get { return UserAccountType.ServerOperator; }
        }

        protected override IEnumerable<DiskArrayDetail> InvokeImpl() {

            using(var session = ConfigurationManagement.Cmdb.Default.GetTransaction()) {

                var dao = session.GetDao<ConfigurationManagement.Dao.DiskArrayDetail>();

                var result = new List<DiskArrayDetail>(dao.Enumerate());

                return result;
            }
        }
    }
}
