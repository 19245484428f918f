/*
 * Looks up a physical group by the identifier stored in the parameter list, checks that it is a
 * data center, and returns the network devices the device DAO enumerates under it. Both checks run
 * inside one CMDB transaction, and both throw ArgumentException with the same not-found message.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {

    /// <summary>
    /// データセンタ配下の分散仮想スイッチを列挙します。
    /// </summary>
    internal class EnumerateDistributedVirtualSwitchByDataCenterId : OperationContract<IEnumerable<Model.NetworkDevice>> {
        /// <summary>
        /// Key under which the constructor stores the data center identifier and from which
        /// InvokeImpl reads it back, so both sides must use this constant.
        /// </summary>
        private const string dataCenterIdParamkey = "dataCenterId";

        protected override UserAccountType Authority {
            get {
                return UserAccountType.Observer;
            }
        }

        public EnumerateDistributedVirtualSwitchByDataCenterId(Guid dataCenterId) {
            ParameterList[dataCenterIdParamkey] = dataCenterId;
        }

        protected override IEnumerable<Model.NetworkDevice> InvokeImpl() {
            Guid dataCenterId = (Guid)ParameterList[dataCenterIdParamkey];
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                Dao.NetworkDevice deviceDao = session.GetDao<Dao.NetworkDevice>();
                Dao.PhysicalGroup groupDao = session.GetDao<Dao.PhysicalGroup>();
                Model.PhysicalGroup dataCenter = groupDao.Read(dataCenterId);
                if (dataCenter == null) {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DataCenter"));
                }
                if (dataCenter.Type != PhysicalGroupType.DataCenter) {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "DataCenter"));
                }
                // Copying into a List reads the whole DAO enumeration while the transaction is
                // still open, before the using block disposes it.
                return new List<Model.NetworkDevice>(deviceDao.Enumerate(dataCenter));
            }
        }
    }
}
