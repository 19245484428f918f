/*
 * Converts each port of one switch into a PortDetail. InvokeImpl reads the device and requires it
 * to exist and to be a Switch or SwitchBlade. It then passes each port from the port DAO to
 * NetworkUtility.ConvertPortDetail along with the same session.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {

    /// <summary>
    /// スイッチのポート詳細を列挙します。
    /// </summary>
    internal class EnumeratePortDetailByNetworkDeviceId : OperationContract<IEnumerable<PortDetail>> {
        /// <summary>
        /// Key linking the constructor's device identifier to InvokeImpl.
        /// </summary>
        private const string networkDeviceIdParamkey = "networkDeviceId";

        protected override UserAccountType Authority {
            get {
                return UserAccountType.Observer;
            }
        }

        public EnumeratePortDetailByNetworkDeviceId(Guid networkDeviceId) {
            ParameterList[networkDeviceIdParamkey] = networkDeviceId;
        }

        protected override IEnumerable<PortDetail> InvokeImpl() {
            Guid networkDeviceId = (Guid)ParameterList[networkDeviceIdParamkey];
            List<PortDetail> portDetails = new List<PortDetail>();
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                Dao.NetworkDevice deviceDao = session.GetDao<Dao.NetworkDevice>();
                Dao.DevicePort portDao = session.GetDao<Dao.DevicePort>();
                Model.NetworkDevice device = deviceDao.Read(networkDeviceId);
                if (device == null) {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "networkDevice"));
                }
                // Any other device type is refused with the not-used message instead of returning
                // an empty list.
                if (device.Type != NetworkDeviceType.Switch && device.Type != NetworkDeviceType.SwitchBlade) {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, "netowkDevice"));
                }
                foreach (Model.DevicePort port in portDao.Enumerate(device)) {
                    // The conversion is given the open session, so it must finish before the using
                    // block ends.
                    portDetails.Add(NetworkUtility.ConvertPortDetail(session, port));
                }
            }
            return portDetails;
        }
    }
}
