/*
 * Reads a machine's hardware parts from the service behind WcfClient and reshapes them for the
 * console. Most public methods forward one service call and turn a FaultException into
 * TALTANORException. GetNicInformationOfMachine chains three lookups: the NIC parts of a machine,
 * sorted by Location; each NIC's first device port; and that port's network device.
 * GetDiskArrayByPartsId takes a part's first disk controller and then asks for that controller's
 * disk array. The private Query helpers reduce a collection to its first element, or to null when
 * it is empty.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor;
using ZenvoNor.UniversalConnector;
using WebConsole.Web;
namespace WebConsole.Business
{
    /// <summary>
    /// Partsマネージャ
    /// </summary>
    public class PartsManager : AbstractManager, IPartsManager
    {
        /// <summary>
        /// マシンの識別子に紐付く、搭載部品一覧を取得します。
        /// </summary>
        /// <param name="machineIdentifier">マシンの識別子</param>
        /// <returns>搭載部品一覧</returns>
        public ZenvoNor.Model.PartsCollection EnumeratePartsByMachineId(Guid machineIdentifier)
        {
            // The caller never receives this empty collection. It is replaced by the service
            // result, which may be null, or the method throws before returning.
            ZenvoNor.Model.PartsCollection partsList = new ZenvoNor.Model.PartsCollection();
            try
            {
                partsList = WcfClient.EnumeratePartsByMachineId(machineIdentifier);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new WebConsole.Web.Util.TALTANORException(ex);
            }
            return partsList;
        }
        /// <summary>
        /// マシンの識別子,部品種別に紐付く、搭載部品一覧を取得します。
        /// </summary>
        /// <param name="machineIdentifier">マシンの識別子</param>
        /// <param name="partsType">部品種別</param>
        /// <returns>搭載部品一覧</returns>
        public ZenvoNor.Model.PartsCollection EnumeratePartsByMachineIdAndType(Guid machineIdentifier, PartsType partsType)
        {
            // As above, this placeholder is always overwritten by the service result or abandoned
            // when the method throws.
            ZenvoNor.Model.PartsCollection partsList = new ZenvoNor.Model.PartsCollection();
            try
            {
                partsList = WcfClient.EnumeratePartsByMachineIdAndType(machineIdentifier, partsType);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new WebConsole.Web.Util.TALTANORException(ex);
            }
            return partsList;
        }
        /// <summary>
        /// パーツの識別子に紐付く、ポートデバイスの一覧を取得します。
        /// </summary>
        /// <param name="partsIdentifier">部品の識別子</param>
        /// <returns>ポートデバイスの一覧</returns>
        /// <exception cref="WebConsole.Web.Util.TALTANORException">WebConsole固有の例外</exception>
        public ZenvoNor.Model.DevicePortCollection EnumerateDevicePortByPartsId(Guid partsIdentifier)
        {

            // This value is overwritten by the service result before it can be returned.
            ZenvoNor.Model.DevicePortCollection devicePortCollection = new ZenvoNor.Model.DevicePortCollection();
            try
            {
                devicePortCollection = WcfClient.EnumerateDevicePortByPartsId(partsIdentifier);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new WebConsole.Web.Util.TALTANORException(ex);
            }
            return devicePortCollection;

        }
        /// <summary>
        /// マシンの識別子に紐付く、NIC情報を取得します。
        /// Port,Switchはnullの可能性があります。
        /// </summary>
        /// <param name="machineId">マシンの識別子</param>
        /// <returns>Key：NIC,Port,Switch NIC,Port,SwitchのListを返却</returns>
        public List<Dictionary<string, object>> GetNicInformationOfMachine(Guid machineId)
        {
            // One dictionary is added per NIC. A machine with no NICs yields an empty list, not
            // null.
            List<Dictionary<String, Object>> nicDevicePortSwitchs = new List<Dictionary<string, object>>();
            try
            {
                //NICの一覧を取得し、location順にソートする
                Parts[] nics = EnumeratePartsByMachineIdAndType(machineId, PartsType.Nic).ToArray();
                // The array is sorted in place by its Location property through
                // SortObjectByNumber. The result list follows that order.
                WebConsole.Web.Util.TALTANORUtility.SortObjectByNumber(nics, "Location");
                foreach (Parts nic in nics)
                {
                    Dictionary<String, Object> items = new Dictionary<string, object>();
                    // Only the first port of a NIC is used. A NIC with no ports gets a null Port
                    // entry.
                    DevicePort port = QueryDevicePortByPartsId(nic.Identifier);
                    NetworkDevice networkDevice = null;
                    if (port != null)
                    {
                        // The switch is looked up only when a port exists. Switch is null when
                        // there is no port or when the service finds no device for the port's
                        // NetworkDeviceId.
                        networkDevice = QueryNetworkDeviceByNetworkDeviceId(port.NetworkDeviceId);
                    }
                    // Callers read each entry by the exact keys "Nic", "Port" and "Switch", so
                    // renaming a key breaks those readers.
                    items.Add("Nic", nic);
                    items.Add("Port", port);
                    items.Add("Switch", networkDevice);
                    nicDevicePortSwitchs.Add(items);
                }
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new WebConsole.Web.Util.TALTANORException(ex);
            }
            return nicDevicePortSwitchs;
        }

        /// <summary>
        /// マシンの識別子に紐付く、HBA情報を取得します。
        /// </summary>
        /// <param name="machineId">マシンの識別子</param>
        /// <returns>HBA情報のリスト</returns>
        public Parts[] GetHbaInformationOfMachine(Guid machineId)
        {
            Parts[] parts = null;
            try
            {
                //HBAの一覧を取得し、location順にソートする
                List<Parts> partsList = new List<Parts>(EnumeratePartsByMachineIdAndType(machineId, PartsType.Hba));
                parts = partsList.ToArray();
                // The HBA array is sorted by Location through TALTANORUtility.Sort with false as
                // its third argument. This is a different helper from the SortObjectByNumber call
                // used for NICs.
                WebConsole.Web.Util.TALTANORUtility.Sort(parts, "Location", false);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new WebConsole.Web.Util.TALTANORException(ex);
            }
            return parts;
        }
        /// <summary>
        /// パーツの識別子に紐付く、ディスク配備情報を取得します。
        /// </summary>
        /// <param name="partsIdentifier">パーツの識別子</param>
        /// <returns>ディスク配備情報</returns>
        public ZenvoNor.Model.DiskArray GetDiskArrayByPartsId(Guid partsIdentifier)
        {
            // ディスクコントローラを取得
            ZenvoNor.Model.DiskController diskController = QueryDiskControllerByPartsId(partsIdentifier);
            // ディスク配備情報を取得
            if (diskController != null)
            {
                // Only the first controller on the part is consulted. Any others are ignored.
                return this.GetDiskArrayByDiskControllerId(diskController.Identifier);
            }
            // A part with no disk controller gives null instead of a disk array.
            return null;
        }

        /// <summary>
        /// ディスクコントローラの識別子に紐付く、ディスク配備情報を取得します。
        /// </summary>
        /// <param name="diskControllerIdentifier">ディスクコントローラの識別子</param>
        /// <returns>ディスク配備情報</returns>
        public ZenvoNor.Model.DiskArray GetDiskArrayByDiskControllerId(Guid diskControllerIdentifier)
        {
            try
            {
                // No local default; a fault is converted to TALTANORException and nothing is returned.
                return WcfClient.GetDiskArrayByDiskControllerId(diskControllerIdentifier);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new WebConsole.Web.Util.TALTANORException(ex);
            }
        }
        /// <summary>
        /// パーツの識別子に紐付く、ディスクコントローラの一覧を取得します。
        /// </summary>
        /// <param name="partsIdentifier">パーツの識別子</param>
        /// <returns>ディスクコントローラ一覧</returns>
        public ZenvoNor.Model.DiskControllerCollection EnumerateDiskControllerByPartsId(Guid partsIdentifier)
        {
            // This value is overwritten by the service result or abandoned on a fault.
            ZenvoNor.Model.DiskControllerCollection diskControllerList = new ZenvoNor.Model.DiskControllerCollection();
            try
            {
                diskControllerList = WcfClient.EnumerateDiskControllerByPartsId(partsIdentifier);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new WebConsole.Web.Util.TALTANORException(ex);
            }
            return diskControllerList;
        }
        /// <summary>
        /// 部品の種別に紐付く、未使用の部品一覧を取得します。
        /// </summary>
        /// <param name="partsType">部品の種別</param>
        /// <returns>未使用の部品一覧</returns>
        public ZenvoNor.Model.PartsCollection EnumerateUnusedPartsByType(PartsType partsType)
        {
            // The service decides what counts as unused for the given type. This method only
            // relays the result.
            ZenvoNor.Model.PartsCollection partsList = new ZenvoNor.Model.PartsCollection();
            try
            {
                partsList = WcfClient.EnumerateUnusedPartsByType(partsType);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new WebConsole.Web.Util.TALTANORException(ex);
            }
            return partsList;
        }

        /// <summary>
        /// スイッチの識別子に紐付く、未使用ポートの一覧を取得します。
        /// </summary>
        /// <param name="switchIdentifier">スイッチの識別子</param>
        /// <returns>未使用ポートの一覧</returns>
        public ZenvoNor.Model.DevicePortCollection EnumerateUnusedDevicePortBySwitchId(Guid switchIdentifier)
        {
            // The result lists only ports that the service reports as unused on that switch.
            ZenvoNor.Model.DevicePortCollection devicePortList = new ZenvoNor.Model.DevicePortCollection();
            try
            {
                devicePortList = WcfClient.EnumerateUnusedDevicePortBySwitchId(switchIdentifier);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new WebConsole.Web.Util.TALTANORException(ex);
            }
            return devicePortList;
        }

        /// <summary>
        /// パーツから対象のディスクコントローラを取得します
        /// </summary>
        /// <param name="partsIdentifier">パーツの識別子</param>
        /// <returns>ディスクコントローラ</returns>
        private ZenvoNor.Model.DiskController QueryDiskControllerByPartsId(Guid partsIdentifier)
        {
            try
            {
                ZenvoNor.Model.DiskControllerCollection diskControllerList = EnumerateDiskControllerByPartsId(partsIdentifier);
                // For example, a part with controllers [A, B] yields A, and a part with none
                // yields null.
                if (diskControllerList.Count > 0)
                {
                    return diskControllerList[0];
                }
                return null;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new WebConsole.Web.Util.TALTANORException(ex);
            }
        }

        /// <summary>
        /// パーツから対象のポートを取得します
        /// </summary>
        /// <param name="PartsId">パーツ識別子</param>
        /// <returns>ポート</returns>
        private ZenvoNor.Model.DevicePort QueryDevicePortByPartsId(Guid PartsId)
        {
            try
            {
                ZenvoNor.Model.DevicePortCollection devicePortList = EnumerateDevicePortByPartsId(PartsId);
                // The same first-or-null rule applies here: only element 0 of the port collection
                // is returned.
                if (devicePortList.Count > 0)
                {
                    return devicePortList[0];
                }
                return null;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new WebConsole.Web.Util.TALTANORException(ex);
            }
        }

        /// <summary>
        /// ネットワーク機器識別子から対象のネットワーク機器を取得します
        /// </summary>
        /// <returns></returns>
        private ZenvoNor.Model.NetworkDevice QueryNetworkDeviceByNetworkDeviceId(Guid networkDeviceId)
        {
            NetworkDeviceCollection networkDevices = null;
            NetworkDevice networkDevice = null;
            try
            {
                // The service takes an array of ids, so the single id is wrapped in a one-element
                // array.
                networkDevices = WcfClient.QueryNetworkDevice(new Guid[] { networkDeviceId });
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new WebConsole.Web.Util.TALTANORException(ex);
            }
            // The first device is returned when found. Otherwise the result is null.
            if (networkDevices.Count > 0)
            {
                networkDevice = networkDevices[0];
            }
            return networkDevice;
        }

        /// <summary>
        /// マシンの識別子に紐付く、ソケット物理CPU情報を取得します。
        /// </summary>
        /// <param name="machineId">マシンの識別子</param>
        /// <returns>ソケット物理CPU情報</returns>
        public Dictionary<PartsGroup, Parts> GetMachineSocketInfo(Guid machineId)
        {
            Dictionary<PartsGroup, Parts> dic = new Dictionary<PartsGroup, Parts>();
            try
            {
                // This map of socket groups to physical CPU parts replaces the empty dictionary
                // created above.
                dic = WcfClient.GetMachineSocketInfo(machineId);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new WebConsole.Web.Util.TALTANORException(ex);
            }
            return dic;
        }
    }
}
