/*
 * Returns the private VLANs of one distributed virtual switch. InvokeImpl reads the device by the
 * identifier saved in the parameter list. It throws ArgumentException if the device is missing or
 * its type is not DistributedVirtualSwitch. Otherwise it copies the private VLANs the DAO
 * enumerates for the device into a list.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {

    /// <summary>
    /// 分散仮想スイッチのプライベートVLANを列挙します。
    /// </summary>
    internal class EnumeratePrivateVlanBydvSwitchId : OperationContract<IEnumerable<Model.PrivateVlan>> {
        /// <summary>
        /// Key shared by the constructor and InvokeImpl. Its string value is used as written, and
        /// both sides must keep using this constant.
        /// </summary>
        private const string dvSwitchIdParamKey = "dvSwitichId";

        protected override UserAccountType Authority {
            get {
                return UserAccountType.Observer;
            }
        }

        public EnumeratePrivateVlanBydvSwitchId(Guid dvSwitichId) {
            ParameterList[dvSwitchIdParamKey] = dvSwitichId;
        }

        protected override IEnumerable<Model.PrivateVlan> InvokeImpl() {
            Guid dvSwitchId = (Guid)ParameterList[dvSwitchIdParamKey];
            List<Model.PrivateVlan> privateVlans = new List<Model.PrivateVlan>();
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                Dao.PrivateVlan privateVlanDao = session.GetDao<Dao.PrivateVlan>();
                Dao.NetworkDevice deviceDao = session.GetDao<Dao.NetworkDevice>();
                Model.NetworkDevice dvSwitch = deviceDao.Read(dvSwitchId);
                if (dvSwitch == null) {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "dvSwitch"));
                }
                // A switch of any other type is refused with the not-used message rather than
                // returning an empty list.
                if (dvSwitch.Type != NetworkDeviceType.DistributedVirtualSwitch) {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotUsed, "switch"));
                }
                privateVlans.AddRange(privateVlanDao.Enumerate(dvSwitch));
            }
            return privateVlans;
        }
    }
}
