/*
 * Groups the ports of one VLAN by the switch that owns them. It reads the VLAN, indexes every
 * Switch and SwitchBlade device by identifier, and converts each VLAN port with
 * NetworkUtility.ConvertPortDetail into a bucket under its parent device identifier. At the end it
 * rekeys the buckets by the device objects. A VLAN port whose parent is not a known switch makes
 * the whole call throw ArgumentException.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {

    /// <summary>
    /// VLANに属するポート詳細をスイッチごとに列挙します。
    /// </summary>
    internal class EnumeratePortDetailWithNetworkDeviceByVlanId : OperationContract<Dictionary<Model.NetworkDevice, List<PortDetail>>> {
        private const string vlanIdParamKey = "vlanId";

        protected override UserAccountType Authority {
            get {
                return UserAccountType.Observer;
            }
        }

        public EnumeratePortDetailWithNetworkDeviceByVlanId(Guid vlanId) {
            ParameterList[vlanIdParamKey] = vlanId;
        }

        protected override Dictionary<Model.NetworkDevice, List<PortDetail>> InvokeImpl() {
            Guid vlanId = (Guid)ParameterList[vlanIdParamKey];
            // Intermediate grouping keyed by Guid. The device objects become keys only at the end,
            // after every bucket is complete.
            Dictionary<Guid, List<PortDetail>> portsByDeviceId = new Dictionary<Guid, List<PortDetail>>();
            Dictionary<Model.NetworkDevice, List<PortDetail>> result = new Dictionary<Model.NetworkDevice, List<PortDetail>>();
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                Dao.NetworkDevice deviceDao = session.GetDao<Dao.NetworkDevice>();
                Dao.DeviceVlan vlanDao = session.GetDao<Dao.DeviceVlan>();
                Dao.DevicePort portDao = session.GetDao<Dao.DevicePort>();
                // Index from identifier to device. Dictionary.Add throws if two devices share an
                // identifier.
                Dictionary<Guid, Model.NetworkDevice> switches = new Dictionary<Guid, Model.NetworkDevice>();

                Model.DeviceVlan vlan = vlanDao.Read(vlanId);
                if (vlan == null) {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "vlan"));
                }

                foreach (Model.NetworkDevice device in deviceDao.Enumerate()) {
                    if (device.Type == NetworkDeviceType.SwitchBlade || device.Type == NetworkDeviceType.Switch) {
                        switches.Add(device.Identifier, device);
                    }
                }

                foreach (Model.DevicePort port in portDao.Enumerate(vlan)) {
                    // A port whose parent is missing or is not a switch fails the whole call
                    // rather than being skipped.
                    if (!switches.ContainsKey(port.ParentId)) {
                        throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "networkDevice"));
                    }
                    Model.NetworkDevice device = switches[port.ParentId];
                    PortDetail portDetail = NetworkUtility.ConvertPortDetail(session, port);
                    if (!portsByDeviceId.ContainsKey(device.Identifier)) {
                        portsByDeviceId.Add(device.Identifier, new List<PortDetail>());
                    }
                    portsByDeviceId[device.Identifier].Add(portDetail);
                }

                // Devices with no ports on the VLAN never appear in the result, so each key is a
                // switch with at least one port.
                foreach (KeyValuePair<Guid, List<PortDetail>> entry in portsByDeviceId) {
                    result.Add(switches[entry.Key], entry.Value);
                }
            }
            return result;
        }
    }
}
