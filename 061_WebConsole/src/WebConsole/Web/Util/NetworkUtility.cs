/*
 * Builds the web console's network views: table views, table cells and drop-down menus for network
 * devices, load balancer groups, VLAN ports, network settings, packet filters and virtual bridges,
 * plus lookups and localized status text for them. Data comes from an INetworkDeviceManager or
 * ILinkManagerManager obtained through TALTANORUtility.GetManagerByType. It is turned into row
 * objects with a matching row-id array and handed to a TALTANORTableModel subclass, whose
 * ConvertToCell renders one cell per row and column. The nested models call back into the static
 * cell helpers, such as GetNwDeviceNameCell and GetStringNetworkDeviceType, and read per-table
 * values passed at construction, such as a parent node id or a load balancer id. Every SetObjects
 * call pairs each object array with a row-id array of the same length and order.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using System.Net;
using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Perspective.Resource;
using System.Web.UI;
using System.Resources; 
using Resources;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// Stateless static helper: each public method either queries a manager on each call or works
    /// only on its arguments, so no set-up is needed and calls can come in any order.
    /// </summary>
    public static class NetworkUtility
    {
       /// <summary>
        /// init nw device list table
       /// </summary>
       /// <param name="nodeId"></param>
       /// <param name="nwDeviceList"></param>
       /// <param name="maxRow"></param>
       /// <param name="columnCount"></param>
       /// <returns></returns>
        public static TALTANORTableView InitNwDeviceListTable(string nodeId, List<NetworkDevice> nwDeviceList, int maxRow,int columnCount)
        {
            // The node id becomes the model's parentId, which ends up in each row's edit link in
            // column 4. The three arrays given to SetObjects line up by index: row i holds device
            // i, its row id and its checkbox flag.
            NwDeviceListTableModel tableModel =new NwDeviceListTableModel(columnCount,nodeId);
            //set nw device list data
            tableModel.SetObjects(nwDeviceList.ToArray(), setRowId(nwDeviceList), GetCheckboxStatus(nwDeviceList));
            // maxRow is forwarded to the view factory unchanged.
            return TALTANORUtility.CreateTALTANORTableView(tableModel,maxRow);
        }


        /// <summary>
        /// Produces one flag per device, in list order. A flag is true only for
        /// DistributedVirtualSwitch devices and false for every other type, so [GeneralSwitch,
        /// DistributedVirtualSwitch] yields [false, true]. An empty list gives an empty array.
        /// </summary>
        private static bool[] GetCheckboxStatus(List<NetworkDevice> switchList) 
        {
            bool[] checkboxStatus = new bool[switchList.Count];
            for (int i = 0; i < switchList.Count;i++ )
            {
                if (switchList[i].Type.Equals(NetworkDeviceType.DistributedVirtualSwitch))
                {
                    checkboxStatus[i] = true;
                }
                else
                {
                    checkboxStatus[i] = false;
                }
            }
            return checkboxStatus;
        }

        /// <summary>
        /// Row ids are each device Identifier in the Guid "N" format: 32 hex digits with no
        /// hyphens. This public overload takes NetworkDevice lists; the private overload with the
        /// same name below takes LoadBalancerGroup lists, and the compiler picks one by the
        /// argument type.
        /// </summary>
        public static string[] setRowId(List<NetworkDevice> nwDeviceList)
        {
           string[] rowIds = new string[nwDeviceList.Count];
           for ( int i=0;i<nwDeviceList.Count;i++)
           {
               rowIds[i] = nwDeviceList[i].Identifier.ToString("N");
           }
           return rowIds;
        }

        /// <summary>
        /// get all ports which has the specified vlanid
        /// </summary>
        /// <param name="vlan"></param>
        /// <returns></returns>
        public static SwitchWithPort[] GetPortsByVlan(DeviceVlan vlan)
        {
            // The manager is looked up by the interface's simple type name, freshly on each call.
            INetworkDeviceManager manger = (INetworkDeviceManager)TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name);
            // The manager returns each device together with its ports on the given VLAN id; the
            // loop below flattens that into one device/port pair per port.
            Dictionary<NetworkDevice, PortDetail[]> portDic = manger.EnumeratePortDetailWithNetworkDeviceByVlanId(vlan.Identifier);
            List<SwitchWithPort> switchWithPort = new List<SwitchWithPort>();
            // Devices whose ManagedStatus is not Managed are skipped with all their ports, so a
            // VLAN seen only on unmanaged devices yields an empty array. Pair order follows the
            // dictionary's key enumeration, then each device's port array order.
            foreach (NetworkDevice nwDevice in portDic.Keys)
            {
                // if the network device is managed
                if (nwDevice.ManagedStatus.Equals(ManagedStatus.Managed))
                {
                    PortDetail[] aPortArray = portDic[nwDevice];
                    foreach(PortDetail aPort in aPortArray)
                    {
                        SwitchWithPort aSwitchPort = new SwitchWithPort();
                        aSwitchPort.Port = aPort;
                        aSwitchPort.SwitchNetworkDevice = nwDevice;
                        switchWithPort.Add(aSwitchPort);
                    }
                }
            }
            return switchWithPort.ToArray();
        }

        /// <summary>
        /// GetNwDeviceNameCell
        /// </summary>
        /// <param name="nwDevice"></param>
        /// <returns></returns>
        public static TALTANORTableCell GetNwDeviceNameCell(NetworkDevice nwDevice)
        {
            // The outer cell is a container holding an image cell followed by a link cell. The
            // icon gets the device name as alt text and isTextOnRight, so the name is placed
            // beside it.
            TALTANORTableCell tableCell = new TALTANORTableCell();
            tableCell.type = "container";
            //icon
            TALTANORTableCell iconCell = new TALTANORTableCell();
            iconCell.src = GetNwDeviceIcon(nwDevice);
            iconCell.alt = nwDevice.Name;
            iconCell.isTextOnRight = "true";
            iconCell.type = "image";
            //name
            TALTANORTableCell nameCell = new TALTANORTableCell();
            nameCell.type = "link";
            nameCell.text = nwDevice.Name;
            // The link target is built from the device Guid by TALTANORUtility.
            nameCell.href = TALTANORUtility.GetActionSelectedUrlByGuid(nwDevice.Identifier);
            // The sort value is set on the outer container, so sorting this column orders rows by
            // device name rather than by icon.
            tableCell.SetSortValue(nwDevice.Name);
            tableCell.cells = new TALTANORTableCell[] { iconCell, nameCell };
            return tableCell;
        }

        /// <summary>
        /// get Load balancer or switch icon
        /// </summary>
        /// <param name="nwDevice"></param>
        /// <returns></returns>
        public static string GetNwDeviceIcon(NetworkDevice nwDevice)
        {
            // Picks an icon by device type only, ignoring status. GeneralSwitch and
            // DistributedVirtualSwitch share one icon, and any type not listed in the switch
            // leaves the result null.
            string icon = null;
            switch (nwDevice.Type)
            {
                case NetworkDeviceType.LoadBalancer:
                    icon = Resources.Images.Img_LoadBalancer;
                    break;
                case NetworkDeviceType.SwitchBlade:
                    icon = Resources.Images.Img_SwitchBlade;
                    break;
                case NetworkDeviceType.GeneralSwitch:
                case NetworkDeviceType.DistributedVirtualSwitch:
                    icon = Resources.Images.Img_GeneralSwitch;
                    break;
                case NetworkDeviceType.Unknown:
                    icon = Resources.Images.Img_Manager_Unknown;
                    break;
            }
            return icon;
        }

        /// <summary>
        /// Gets the switch and load balance icon.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public static string GetSwitchAndLoadBalanceIcon(NetworkDevice device)
        {
            // Chooses an icon by both type and SummaryStatus. Load balancers and switch blades
            // have their own icon sets; every other type, Unknown and DistributedVirtualSwitch
            // included, uses the general switch set.
            string result = null;
            // In each branch Normal, Error and Warning map to their own image, and any other
            // status falls to that set's Unknown variant, so every status gets an image from the
            // branch's set.
            if (device.Type == NetworkDeviceType.LoadBalancer)
            {
                switch (device.SummaryStatus)
                {
                    case SummaryStatus.Normal:
                        result = Resources.Images.Img_LoadBalancer;
                        break;

                    case SummaryStatus.Error:
                        result = Resources.Images.Img_LoadBalancer_Error;
                        break;

                    case SummaryStatus.Warning:
                        result = Resources.Images.Img_LoadBalancer_Warning;
                        break;

                    default:
                        result = Resources.Images.Img_LoadBalancer_Unknown;
                        break;
                }
            }
            else if (device.Type == NetworkDeviceType.SwitchBlade)
            {
                switch (device.SummaryStatus)
                {
                    case SummaryStatus.Normal:
                        result = Resources.Images.Img_SwitchBlade;
                        break;

                    case SummaryStatus.Error:
                        result = Resources.Images.Img_SwitchBlade_Error;
                        break;

                    case SummaryStatus.Warning:
                        result = Resources.Images.Img_SwitchBlade_Warning;
                        break;

                    default:
                        result = Resources.Images.Img_SwitchBlade_Unknown;
                        break;
                }
            }
            else
            {
                switch (device.SummaryStatus)
                {
                    case SummaryStatus.Normal:
                        result = Resources.Images.Img_GeneralSwitch;
                        break;

                    case SummaryStatus.Error:
                        result = Resources.Images.Img_GeneralSwitch_Error;
                        break;

                    case SummaryStatus.Warning:
                        result = Resources.Images.Img_GeneralSwitch_Warning;
                        break;

                    default:
                        result = Resources.Images.Img_GeneralSwitch_Unknown;
                        break;
                }
            }

            return result;
        }


        #region Lb group list
        /// <summary>
        /// init lb group list table
        /// </summary>
        /// <param name="lbGroupList"></param>
        /// <param name="maxRow"></param>
        /// <param name="columnCount"></param>
        /// <param name="loadBalancerId"></param>
        /// <returns></returns>
        public static TALTANORTableView InitLbGroupListTable(List<LoadBalancerGroup> lbGroupList, int maxRow, int columnCount,string loadBalancerId)
        {
            // The view created here is replaced by the one CreateTALTANORTableView returns below.
            TALTANORTableView tableView = new TALTANORTableView();
            //Create model
            LbGroupListTableModel tableModel = new LbGroupListTableModel(columnCount, loadBalancerId);
            //set lb group list data
            tableModel.SetObjects(lbGroupList.ToArray(),setRowId(lbGroupList));
            // loadBalancerId is kept by the model and written into both the detail link and the
            // edit link of every row.
            tableView =  TALTANORUtility.CreateTALTANORTableView(tableModel,maxRow);
            return tableView;
        }

        /// <summary>
        /// Uses the same "N" row-id rule as the public overload above, applied to load balancer
        /// groups; array index matches the group list index.
        /// </summary>
        private static string[] setRowId(List<LoadBalancerGroup> lbGroupList)
        {
            string[] rowIds = new string[lbGroupList.Count];
            for (int i = 0; i < lbGroupList.Count; i++)
            {
                rowIds[i] = lbGroupList[i].Identifier.ToString("N");
            }
            return rowIds;
        }
        #endregion
        /// <summary>
        /// Determines whether [is PFC exist].
        /// </summary>
        /// <returns></returns>
        public static bool IsPFCExist()
        {
            // Answers whether any registered manager has type ProgrammableFlowController. The scan
            // stops at the first match, and an empty collection returns false.
            ILinkManagerManager manager = (ILinkManagerManager)TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name);
            ManagerCollection managerCollection = manager.EnumerateManager();
            foreach (Manager mana in managerCollection)
            {
                if (ManagerType.ProgrammableFlowController.Equals(mana.Type))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get the load balancer
        /// </summary>
        /// <param name="id">The id of load balancer</param>
        /// <returns>The load balancer</returns>
        public static NetworkDevice GetLoadBalancer(string id)
        { 
            NetworkDeviceCollection nwDeviceCollection = new NetworkDeviceCollection();
            // The id string is converted to a Guid by TALTANORUtility before a one-element query
            // is made.
            Guid loadBlanacerId = TALTANORUtility.StringToGuid(id);
            INetworkDeviceManager manager = (INetworkDeviceManager)TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name);
            nwDeviceCollection = manager.QueryNetworkDevice(new Guid[]{loadBlanacerId});
            // Returns the device only when the query found something and the first result is a
            // load balancer. An id that matches a switch, or matches nothing, yields null, so
            // callers must check for null.
            if (nwDeviceCollection.Count > 0 && nwDeviceCollection[0].Type == NetworkDeviceType.LoadBalancer)
            {
                return nwDeviceCollection[0];
            }
            return null;
        }

        /// <summary>
        /// Get selected loadbalancer's port information
        /// </summary>
        ///<param name="loadBalancerId">The load balancer id</param>
        /// <returns>The port  information</returns>
        public static List<LoadBalancerGroup> GetLoadBalancerGroup(Guid loadBalancerId)
        {
            // The collection allocated here is replaced by the manager's result. The returned list
            // is a new List built from that collection, so adding or removing entries in it leaves
            // the collection unchanged.
            LoadBalancerGroupCollection lbCollection = new LoadBalancerGroupCollection();
            INetworkDeviceManager manager = (INetworkDeviceManager)TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name);
            lbCollection = manager.EnumerateLoadBalancerGroupByLoadBalancerId(loadBalancerId);
            return new List<LoadBalancerGroup>(lbCollection);
        }

        /// <summary>
        /// Select loadblanacer group by loadbalancer
        /// </summary>
        /// <param name="lbGroupId"></param>
        /// <returns></returns>
        public static LoadBalancerGroup QueryLoadBalancerGroup(Guid lbGroupId)
        {
            // Passes the group id straight to the manager; what comes back for an unknown id is up
            // to the manager.
            INetworkDeviceManager manager = (INetworkDeviceManager)TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name);
            return manager.QueryLoadBalancerGroup(lbGroupId);
        }

        /// <summary>
        /// Joins the non-empty VLAN names in list order, each followed by the comma symbol; null
        /// entries and entries with empty names are skipped. For names A, (empty), B the text is A,
        /// separator, B, separator before the last character is cut below.
        /// </summary>
        public static string GetVlans(IList<ZenvoNor.Model.VlanDefinition> vlanDefinition)
        {
            string vlanNames = string.Empty;            
            // A null list, or one with no named VLANs, leaves the text empty, and the empty string
            // is returned by the check below.
            if (vlanDefinition != null)
            {
                foreach (VlanDefinition vlan in vlanDefinition)
                {
                    if (vlan != null && !string.IsNullOrEmpty(vlan.Name) )
                    {
                        vlanNames += vlan.Name + Messages.Symbol_Comma;
                    }
                }
                vlanNames.TrimEnd(Messages.Symbol_Comma.ToCharArray());
            }
            if (string.IsNullOrEmpty(vlanNames))
            {
                return vlanNames;
            }
            // Cuts the final character, removing the separator appended after the last name.
            return vlanNames.Substring(0, vlanNames.Length - 1);

        }

        /// <summary>
        /// Get String type of networkDeviceType
        /// </summary>
        /// <param name="networkDeviceType"></param>
        /// <returns>string type of networkDeviceType</returns>
        public static string GetStringNetworkDeviceType(NetworkDeviceType networkDeviceType)
        {
            // Maps a device type to its localized label; any value not listed, Unknown included,
            // falls to the Unknown text.
            switch (networkDeviceType)
            {
                case NetworkDeviceType.GeneralSwitch:
                    return Messages.Text_Switch;
                case NetworkDeviceType.SwitchBlade:
                    return Messages.Text_SwitchbBlade;
                case NetworkDeviceType.DistributedVirtualSwitch:
                    return Messages.Text_DistributeSwitch;
                case NetworkDeviceType.LoadBalancer:
                    return Messages.Text_LB;
                default:
                    return Messages.Text_Unknown;
            }
        }

        //Convert networkType to string
        public static  string NetworkTypeToString(ZenvoNor.NetworkType networkType)
        {
            // NetworkType is read as a bit set. Each flag that is present appends the separator
            // and then its label, in the fixed order VirtualMachine, VMKernel, ServiceConsole,
            // Uplink.
            string typeStr = "";

            if ((networkType & NetworkType.VirtualMachine) == NetworkType.VirtualMachine)
            {
                typeStr += Messages.Symbol_Comma + Messages.Text_NetworkType_VirtualMachine;
            }
            if ((networkType & NetworkType.VMKernel) == NetworkType.VMKernel)
            {
                typeStr += Messages.Symbol_Comma + Messages.Text_NetworkType_VMKernel;
            }
            if ((networkType & NetworkType.ServiceConsole) == NetworkType.ServiceConsole)
            {
                typeStr += Messages.Symbol_Comma + Messages.Text_NetworkType_ServiceConsole;
            }

            if ((networkType & NetworkType.Uplink) == NetworkType.Uplink)
            {
                typeStr += Messages.Symbol_Comma + Messages.Text_NetworkType_Uplink;
            }
            // Drops the first character, the separator that precedes the first label. For
            // VirtualMachine plus Uplink the text goes from separator, VM label, separator, Uplink
            // label to VM label, separator, Uplink label. With no flags set it stays empty.
            if(typeStr.Length > 0 )
            {
                typeStr = typeStr.Substring(1, typeStr.Length - 1);
            }
            return typeStr;
        }

        //Convert VlanType to string
        public static string VlanTypeToString(ZenvoNor.VlanType vlanType)
        {
            // Maps VLAN types to labels. Port shares the Vlan label, and an unlisted value returns
            // an empty string.
            switch (vlanType)
            {
                case VlanType.None:
                    return Messages.Text_VlanType_None;
                case VlanType.Vlan:
                    return Messages.Text_VlanType_Vlan;
                case VlanType.Trunk:
                    return Messages.Text_VlanType_Trunk;
                case VlanType.Private:
                    return Messages.Text_VlanType_Private;
                case VlanType.Port:
                    return Messages.Text_VlanType_Vlan;
                default:
                    return "";
            }
        }

        //Convert BindStatus to string
        public static string BindStatusToString(BindStatus bindStatus)
        {
            // Tests the statuses one by one; any value not matched falls through to the Unknown
            // label.
            if (bindStatus.Equals(BindStatus.UnBinding))
            {
                return Messages.Text_BindStatus_UnBinding;
            }
            else if (bindStatus.Equals(BindStatus.Error))
            {
                return Messages.Text_BindStatus_Error;
            }
            else if (bindStatus.Equals(BindStatus.CancelingProcess))
            {
                return Messages.Text_BindStatus_CancelingProcess;
            }
            else if (bindStatus.Equals(BindStatus.BindingProcess))
            {
                return Messages.Text_BindStatus_BindingProcess;
            }
            else if (bindStatus.Equals(BindStatus.Binding))
            {
                return Messages.Text_BindStatus_Binding;
            }
            return Messages.Text_BindStatus_Unknown;
        }

        //Build vlanid of device vlan
        public static TALTANORTableCell CreateVlanIdCell(DeviceVlan vlan)
        {
            // Port and Vlan types show the VLAN id, with 0 shown as a blank cell. Private shows
            // the primary and secondary ids between the parenthesis symbols, joined by the comma
            // symbol, so 10 and 20 become (10,20) with those symbols. Trunk shows the None symbol,
            // and any other type a blank cell.
            TALTANORTableCell vlanIdCell = null;
            switch (vlan.Type)
            {
                case VlanType.Port:
                case VlanType.Vlan:
                    if (vlan.VlanId != 0)
                    {
                        vlanIdCell = TALTANORTableCell.CreateTextCell(vlan.VlanId.ToString());
                    }
                    else
                    {
                        vlanIdCell = TALTANORTableCell.CreateTextCell("");
                    }
                    break;
                case VlanType.Private:
                    vlanIdCell = TALTANORTableCell.CreateTextCell(Messages.Symbol_LeftParentheses + vlan.VlanId.ToString() + Messages.Symbol_Comma + vlan.SecondaryId.ToString() + Messages.Symbol_RightParentheses);
                    break;
                case VlanType.Trunk:
                    vlanIdCell = TALTANORTableCell.CreateTextCell(Messages.Symbol_None);
                    break;
                default:
                    vlanIdCell = TALTANORTableCell.CreateTextCell("");
                    break;
            }
            return vlanIdCell;
        }
        
        /// <summary>
        /// Takes the selected devices out of management by setting each one's ManagedStatus to
        /// Discovered and saving them all in a single UpdateNetworkDevice call.
        /// </summary>
        public static void ReleaseNwDevice(string selected)
        {
            // The selection string is parsed into Guids by TALTANORUtility. With no ids, or no
            // devices found for them, nothing is written.
            Guid[] ids = TALTANORUtility.StringToGuidArray(selected);
            if (ids.Length <= 0)
            {
                return;
            }

            INetworkDeviceManager networkDeviceManager = (INetworkDeviceManager)TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name);
            NetworkDeviceCollection networkDeviceCollection = networkDeviceManager.QueryNetworkDevice(ids);
            if (networkDeviceCollection.Count <= 0)
            {
                return;
            }
            foreach (NetworkDevice networkDevice in networkDeviceCollection)
            {
                networkDevice.ManagedStatus = ManagedStatus.Discovered;
            }
            // The whole queried collection, now changed, is written back in one call.
            networkDeviceManager.UpdateNetworkDevice(networkDeviceCollection.ToArray());
        }

        /// <summary>
        /// CollectNetworkDevice
        /// </summary>
        public static string CollectNetworkDevice(string collectType)
        {
            // Only the exact, case-sensitive strings collectloadbalancer and collectswitch start a
            // collection and return the manager's string. Any other value, null included, returns
            // null without calling the manager.
            INetworkDeviceManager networkDeviceManager = (INetworkDeviceManager)TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name);
            if ("collectloadbalancer".Equals(collectType))
            {
                return networkDeviceManager.CollectLoadBalancer();
            }
            else if ("collectswitch".Equals(collectType))
            {
                return networkDeviceManager.CollectSwitch();
            }
            return null;
        }

        /// <summary>
        /// Shows the port's address only when the port, its Parts, its Machine and the address are
        /// all present and the machine is Managed; every other case gives a blank text cell.
        /// </summary>
        public static TALTANORTableCell CreateMacAddressCell(PortDetail port)
        {
            TALTANORTableCell macAddressCell = null;
            if (port != null && port.Parts != null && port.Machine != null && ManagedStatus.Managed.Equals(port.Machine.ManagedStatus) && port.Parts.Address != null)
            {
                macAddressCell = TALTANORTableCell.CreateTextCell(port.Parts.Address);
            }
            else
            {
                macAddressCell = TALTANORTableCell.CreateTextCell("");
            }
            return macAddressCell;
        }

        /// <summary>
        /// Builds the connected-machine cell from the port's Machine and Parts. A managed machine
        /// with Parts shows the machine name and the Parts Location after " - NIC ". A managed
        /// machine without Parts shows the name alone. A missing or unmanaged machine, or a null
        /// Port, gives a blank cell.
        /// </summary>
        public static TALTANORTableCell CreateConnMachineAndNICCell(SwitchWithPort port, bool hasLink)
        {
            TALTANORTableCell machineAndNICCell = null;
            //it must connect to some machine
            if(port.Port != null)
            {
                //machine is normal and the parts is not null
                if (port.Port.Machine != null && ManagedStatus.Managed.Equals(port.Port.Machine.ManagedStatus) && port.Port.Parts != null)
                {
                    // With hasLink, the name becomes a link that calls openDetailView with the
                    // machine Guid in "N" format, and the NIC text sits in a separate text cell
                    // inside a container. Without hasLink, a single plain text cell holds text
                    // such as Host1 - NIC 2.
                    if (hasLink)
                    {
                        machineAndNICCell = new TALTANORTableCell();
                        machineAndNICCell.type = "container";
                        string link = "javascript:openDetailView('" + port.Port.Machine.Identifier.ToString("N") + "',null,true);";
                        TALTANORTableCell linkCell = TALTANORTableCell.CreateLinkCell(port.Port.Machine.Name, link);
                        TALTANORTableCell nicCell = TALTANORTableCell.CreateTextCell(" - NIC " + port.Port.Parts.Location);
                        machineAndNICCell.cells = new TALTANORTableCell[] { linkCell, nicCell };
                    }
                    else
                    {
                        machineAndNICCell = TALTANORTableCell.CreateTextCell(string.Format("{0} - NIC {1}", port.Port.Machine.Name, port.Port.Parts.Location));
                    }
                }
                //machine is normal but the parts is null
                else if (port.Port.Machine != null && ManagedStatus.Managed.Equals(port.Port.Machine.ManagedStatus) && port.Port.Parts == null)
                {
                    // Uses the same link rule as above, but the cell carries only the machine
                    // name, because there is no Parts Location to show.
                    if (hasLink)
                    {
                        string link = "javascript:openDetailView('" + port.Port.Machine.Identifier.ToString("N") + "',null,true);";
                        machineAndNICCell = TALTANORTableCell.CreateLinkCell(port.Port.Machine.Name, link);
                    }
                    else
                    {
                        machineAndNICCell = TALTANORTableCell.CreateTextCell(port.Port.Machine.Name);
                    }
                }
                else
                {
                    //machine is null
                    machineAndNICCell = TALTANORTableCell.CreateTextCell("");
                }
            }
            else
            {
                //port is null
                machineAndNICCell = TALTANORTableCell.CreateTextCell("");
            }
            return machineAndNICCell;
        }

        /// <summary>
        /// Returns null when the port has no switch device. For a switch blade the cell is a blank
        /// text cell. For any other switch it is a centred checkbox named tag_checkbox, ticked from
        /// the DevicePort TagType, with the DevicePort Identifier as its value.
        /// </summary>
        public static TALTANORTableCell CreateTagCell(SwitchWithPort port)
        {
            TALTANORTableCell tagCell = null;
            if (port.SwitchNetworkDevice != null)
            {
                tagCell = new TALTANORTableCell();
                tagCell.type = "checkBox";
                if (port.SwitchNetworkDevice.Type == NetworkDeviceType.SwitchBlade)
                {
                    tagCell = TALTANORTableCell.CreateTextCell("");
                }
                else
                {
                    tagCell.selected = port.Port.DevicePort.TagType;
                    tagCell.css = "center";
                    tagCell.name = "tag_checkbox";
                    // The checkbox id is the port Identifier followed by the TagType's text.
                    tagCell.id = port.Port.DevicePort.Identifier + port.Port.DevicePort.TagType.ToString();
                    tagCell.value = port.Port.DevicePort.Identifier.ToString();
                }
            }
            return tagCell;
        }
        
        #region Network setting define

        /// <summary>
        /// Initializes the network list
        /// </summary>
        /// <param name="targetId">The target id.</param>
        /// <returns></returns>
        public static TALTANORMenu InitNetworkList(Guid targetId)
        {
            INetworkDeviceManager manager = (INetworkDeviceManager)TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name);
            // Lists the networks the manager reports as available for the target, with the target
            // treated as a ServerGroup element.
            ZenvoNor.Model.Network[] networkList = manager.EnumerateAvailableNetwork(ElementType.ServerGroup, targetId);

            TALTANORMenu menuList = new TALTANORMenu();
            menuList.id = "networklistcombox";
            menuList.name = "networklistcombox";
            if (networkList != null && networkList.Length > 0)
            {
                for (int i = 0; i < networkList.Length; i++)
                {
                    TALTANORMenuItem menu = new TALTANORMenuItem();
                    // Only the first network is preselected, so the combo box opens on the first
                    // entry. A null or empty result gives a menu with no items.
                    if (i == 0)
                    {
                        menu.selected = true;
                    }
                    // The item action carries the network Guid in "N" format, while the item id is
                    // the menu id followed by the network name.
                    menu.action = networkList[i].Identifier.ToString("N");
                    menu.name = networkList[i].Name;
                    menu.id = menuList.id + networkList[i].Name;
                    menuList.Add(menu);
                }
            }

            return menuList;
        }

        /// <summary>
        /// Inits the switch list.
        /// </summary>
        /// <param name="networkDevices">The network devices.</param>
        /// <returns></returns>
        public static TALTANORMenu InitSwitchList(NetworkDevice[] networkDevices)
        {
            TALTANORMenu menuList = new TALTANORMenu();
            menuList.id = "switchlistcombox";
            menuList.name = "switchlistcombox";
            if (networkDevices != null)
            {
                foreach (NetworkDevice nwDevice in networkDevices)
                {
                    TALTANORMenuItem menu = new TALTANORMenuItem();
                    // Each item's action packs the device Guid, name and type name into one
                    // slash-separated string, such as guid/Switch01/GeneralSwitch. A null array
                    // gives an empty menu.
                    menu.action = TALTANORUtility.GuidToString(nwDevice.Identifier) + "/" + nwDevice.Name + "/" + nwDevice.Type.ToString();
                    menu.name = nwDevice.Name;
                    menu.id = menuList.id + nwDevice.Name;
                    menuList.Add(menu);
                }
            }
            return menuList;
        }

        /// <summary>
        /// Inits the vlan list.
        /// </summary>
        /// <param name="vlanCollection">The vlan list.</param>
        /// <returns></returns>
        public static TALTANORMenu InitVlanListCombox(DeviceVlanCollection vlanCollection)
        {
            TALTANORMenu vlanMenu = new TALTANORMenu();
            vlanMenu.id = "vlanlistcombox";
            vlanMenu.name = "vlanlistcombox";
            if (vlanCollection != null)
            {
                foreach (DeviceVlan deviceVlan in vlanCollection)
                {
                    TALTANORMenuItem menu = new TALTANORMenuItem();
                    // The action is the VLAN Guid, the numeric VLAN id and the VLAN name joined by
                    // slashes, such as guid/100/Vlan100. Unlike the switch list, the item id uses
                    // the Guid rather than the name. A null collection gives an empty menu.
                    menu.action = TALTANORUtility.GuidToString(deviceVlan.Identifier) + "/" + deviceVlan.VlanId.ToString() + "/" + deviceVlan.Name;
                    menu.name = deviceVlan.Name;
                    menu.id = vlanMenu.id + TALTANORUtility.GuidToString(deviceVlan.Identifier);
                    vlanMenu.Add(menu);
                }
            }
            return vlanMenu;
        }
        #endregion

        #region init network setting
        /// <summary>
        /// Groups the target's network settings into table rows. Settings that share a key merge
        /// into one SettingInfo: its NetworkId collects the network ids joined by |, and each NIC
        /// number is passed to its SetNicNumber.
        /// </summary>
        public static TALTANORTableView InitNetworkSettingListTable(Guid targetObjectId)
        {
            INetworkDeviceManager manager = (INetworkDeviceManager)TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name);
            NetworkSetting[] networkSettings = manager.EnumerateNetworkSettingByGroupId(targetObjectId);
            Dictionary<string, SettingInfo> settingInfoDic = new Dictionary<string, SettingInfo>();
            // Settings without a Network are skipped entirely.
            foreach (NetworkSetting networkSetting in networkSettings)
            {
                if (networkSetting.Network == null)
                {
                    continue;
                }

                // DirectFlag networks are keyed from the first VLAN definition only: tag type,
                // VLAN name, primary id, switch name, switch type and VLAN type. A DirectFlag
                // setting with no VLAN definitions adds no row.
                if (networkSetting.Network.DirectFlag)
                {
                    if (networkSetting.VlanDefinitions != null && networkSetting.VlanDefinitions.Count > 0)
                    {
                        VlanDefinition vlanDef = networkSetting.VlanDefinitions[0];
                        //tagType+vlanname+primaryid+switchname+switchtype+vlantype
                        string key = networkSetting.TagType.ToString() + vlanDef.Name + vlanDef.PrimaryId + vlanDef.SwitchName + vlanDef.SwitchType +vlanDef.Type;
                        if (settingInfoDic.ContainsKey(key))
                        {
                            SettingInfo settingInfo = settingInfoDic[key];
                            settingInfo.SetNicNumber(networkSetting.NicNumber);
                            // A repeated key adds no new row. For example, two settings on the
                            // same VLAN with NIC 1 and NIC 2 give one row whose NetworkId is
                            // id1|id2, with both NIC numbers passed to SetNicNumber.
                            settingInfo.NetworkId += "|" + networkSetting.Network.Identifier.ToString("N");
                        }
                        else
                        {
                            SettingInfo settingInfo = new SettingInfo();
                            settingInfo.NetworkId = networkSetting.Network.Identifier.ToString("N");
                            settingInfo.SetNicNumber(networkSetting.NicNumber);
                            settingInfo.Name = "";
                            settingInfo.SwitchName = vlanDef.SwitchName;
                            settingInfo.Tag = networkSetting.TagType;
                            settingInfo.NetworkLink = "";
                            // Direct rows get an empty display name and an empty network link. The
                            // switch name comes from the first VLAN definition, while the VLAN
                            // text lists every named definition.
                            settingInfo.VlanName = GetVlans(networkSetting.VlanDefinitions);
                            settingInfoDic.Add(key, settingInfo);
                        }
                    }
                }
                else
                {
                    //to identify the same network item
                    //networkid+networkname+switchname+vlanlist+tagtype
                    string aKeyValue = "";

                    // Other networks are keyed by the upper-cased network Guid and name, the
                    // upper-cased switch name of the first VLAN definition when present, the
                    // joined VLAN names and the tag type. So network and switch names match
                    // regardless of letter case, while VLAN names must match exactly.
                    aKeyValue += TALTANORUtility.GuidToString(networkSetting.Network.Identifier).ToUpper();
                    aKeyValue += networkSetting.Network.Name.ToUpper();
                    if (networkSetting.VlanDefinitions != null && networkSetting.VlanDefinitions.Count > 0
                        && networkSetting.VlanDefinitions[0].SwitchName != null)
                    {
                        aKeyValue += networkSetting.VlanDefinitions[0].SwitchName.ToUpper();
                    }
                    else
                    {
                        aKeyValue = aKeyValue ?? "";
                    }
                    
                    aKeyValue += GetVlans(networkSetting.VlanDefinitions);
                    aKeyValue += networkSetting.TagType.ToString();

                    if (settingInfoDic.ContainsKey(aKeyValue))
                    {
                        SettingInfo settingInfo = settingInfoDic[aKeyValue];
                        settingInfo.SetNicNumber(networkSetting.NicNumber);
                        settingInfo.NetworkId += "|" + networkSetting.Network.Identifier.ToString("N");
                    }
                    else
                    {
                        SettingInfo settingInfo = new SettingInfo();
                        settingInfo.NetworkId = networkSetting.Network.Identifier.ToString("N");
                        settingInfo.Name = networkSetting.Network.Name;
                        settingInfo.SetNicNumber(networkSetting.NicNumber);

                        // If the network speccifies a physical switch
                        if (networkSetting.VlanDefinitions != null && networkSetting.VlanDefinitions.Count > 0)
                        {
                            // Unlike direct rows, the switch column lists every distinct switch
                            // name across all VLAN definitions, through GetSwitchName.
                            settingInfo.SwitchName = GetSwitchName(networkSetting.VlanDefinitions);
                        }
                        else
                        {
                            settingInfo.SwitchName = "";
                        }

                        settingInfo.VlanName = GetVlans(networkSetting.VlanDefinitions);
                        settingInfo.Tag = networkSetting.TagType;

                        // The link switches to the Resource perspective at the network device root
                        // node and opens the network's detail view. It passes the network Guid in
                        // "N" format, with the root node id as parentId.
                        string nodeId = TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeNetworkDeviceRoot);
                        settingInfo.NetworkLink = "javascript:changePerspectiveAndOpenDetailView('Resource','" + nodeId + "', openNetworkDetailView, true, {id:'" + networkSetting.Network.Identifier.ToString("N") + "', parentId:'" + nodeId + "'})";
                        settingInfoDic.Add(aKeyValue, settingInfo);
                    }
                }

            }

            // init table view
            List<SettingInfo> settingInfoList = new List<SettingInfo>();
            // Rows come out in the dictionary's enumeration order.
            settingInfoList.AddRange(settingInfoDic.Values);
            TALTANORTableView tableView = new TALTANORTableView();
            // The model is built with 5 columns and attached directly to a new view.
            NetworkSettingTableModel HVTableModel = new NetworkSettingTableModel(5);
            HVTableModel.SetObjects(settingInfoList.ToArray(), SetRowId(settingInfoList.ToArray()));
            tableView.tableModel = HVTableModel;
            return tableView;
        }

        /// <summary>
        /// Builds each row id from NetworkId, the NIC number text with commas turned into |, and
        /// true or false for the tag, joined by /. For example, NetworkId a|b, NIC text 1,2 and a
        /// set tag give a|b/1|2/true.
        /// </summary>
        private static string[] SetRowId(SettingInfo[] values)
        {
            List<string> rowIds = new List<string>();
            foreach (SettingInfo value in values)
            {
                string rowId = value.NetworkId + "/" + value.GetNicNumber().Replace(',', '|') + "/" + (value.Tag ? "true" : "false");
                rowIds.Add(rowId);
            }
            return rowIds.ToArray();
        }
        /// <summary>
        /// Joins distinct switch names in first-seen order. Names are compared upper-cased, so Sw1
        /// and SW1 count once, and the first spelling is kept. Null entries and empty names are
        /// skipped, and the trailing separator is cut by dropping the last character.
        /// </summary>
        private static string GetSwitchName(IList<VlanDefinition> vlans)
        {
            string switchName = "";
            List<string> names = new List<string>();
            foreach (VlanDefinition vlan in vlans)
            {
                if( vlan != null && !string.IsNullOrEmpty(vlan.SwitchName))
                {
                    string curSwitchName = vlan.SwitchName.ToUpper();
                    if (!names.Contains(curSwitchName))
                    {
                        switchName += vlan.SwitchName + Messages.Symbol_Comma;
                        names.Add(curSwitchName);
                    }
                }
            }
            if (switchName.Length > 0)
            {
                int length = switchName.Length - 1;
                switchName = switchName.Substring(0, length);
            }
            return switchName;
        }
        #endregion

        /// <summary>
        /// 抽出されたプロファイルをパケットフィルタリングプロファイルが無い物はすべて抽出、
        /// パケットフィルタリングプロファイルが有る物はその文だけデータを作る
        /// </summary>
        /// <param name="firewallSetting"></param>
        /// <returns></returns>
        public static List<FirewallPacketFilteringProfile> GetFirewallPacketFilteringProfiles(FirewallSetting firewallSetting)
        {
            // Each row keeps its firewall profile's rule Number. DirectFlag rows take their
            // FireProfileId from the packet filtering profile's Identifier, while named rows take
            // it from the firewall profile's own Identifier. A null FirewallProfiles list gives an
            // empty list.
            List<FirewallPacketFilteringProfile> firewallPacketFilteringProfiles = new List<FirewallPacketFilteringProfile>();
            if (firewallSetting.FirewallProfiles != null)
            {
                //data source of table view
                foreach (FirewallProfile firewall in firewallSetting.FirewallProfiles)
                {
                    //User Defined
                    if (firewall.DirectFlag)
                    {
                        //collect all packet fitering profiles
                        if (firewall.PacketFilteringProfiles != null)
                        {
                            // A DirectFlag profile with a null filter list adds no rows.
                            foreach (PacketFilteringProfile filterProfile in firewall.PacketFilteringProfiles)
                            {
                                FirewallPacketFilteringProfile packetFilterTableData = new FirewallPacketFilteringProfile();
                                packetFilterTableData.ProfileName = Messages.Text_UserDefine;
                                packetFilterTableData.FireProfileId = filterProfile.Identifier;
                                packetFilterTableData.RuleNumber = firewall.Number;
                                packetFilterTableData.PacketFilteringProfile = filterProfile;
                                firewallPacketFilteringProfiles.Add(packetFilterTableData);
                            }
                        }
                    }
                    else
                    {
                        //collect all no packet fitering profiles
                        FirewallPacketFilteringProfile packetFilterTableData = new FirewallPacketFilteringProfile();
                        packetFilterTableData.ProfileName = firewall.Name;
                        packetFilterTableData.FireProfileId = firewall.Identifier;
                        packetFilterTableData.RuleNumber = firewall.Number;
                        // The null filter marks this as a named-profile row; PacketFiterTableModel
                        // then fills only the first two columns and blanks the rest.
                        packetFilterTableData.PacketFilteringProfile = null;
                        firewallPacketFilteringProfiles.Add(packetFilterTableData);
                    }
                }
            }
            return firewallPacketFilteringProfiles;
        }

        //Create packet filter table model
        #region Create packet filter table model
        public static TALTANORTableView CreatePacketFilterTableModel(int colunms, FirewallPacketFilteringProfile[] firewallPacketFilteringProfiles)
        {
            // The model always has 8 columns, matching cases 0 to 7 in ConvertToCell; the row ids
            // come from GetRowIds in the same order as the data.
            PacketFiterTableModel tableModel = new PacketFiterTableModel(8);
            tableModel.SetObjects(firewallPacketFilteringProfiles, GetRowIds(firewallPacketFilteringProfiles));
            TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(tableModel);
            return tableView;
        }


        /// <summary>
        /// Renders FirewallPacketFilteringProfile rows as rule number, profile name, protocol,
        /// source address and port, destination address and port, and handling.
        /// </summary>
        public class PacketFiterTableModel : TALTANORTableModel
        {
            public PacketFiterTableModel(int columnCount) : base(columnCount) { }
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell tableCell = null;
                FirewallPacketFilteringProfile firewallProfile = obj as FirewallPacketFilteringProfile;
                PacketFilteringProfile filteringFileProfile = firewallProfile.PacketFilteringProfile;
                // Rows without a filter show only the rule number and name; every column after 1
                // is blank for them.
                if (filteringFileProfile == null && column > 1)
                {
                    return TALTANORTableCell.CreateTextCell("");
                }
                switch (column)
                {
                    case 0:
                        tableCell = TALTANORTableCell.CreateNumberCell(firewallProfile.RuleNumber.ToString());
                        if (filteringFileProfile == null)
                        {
                            // For such rows, column 0 also carries a hidden value: the profile
                            // Guid in "N" format followed by the URL-encoded profile name.
                            tableCell.displayValue = firewallProfile.FireProfileId.ToString("N") + HttpUtility.UrlEncode(firewallProfile.ProfileName);
                        }
                        tableCell.css = "center";
                        break;
                    case 1:
                        tableCell = TALTANORTableCell.CreateTextCell(firewallProfile.ProfileName);
                        break;
                    case 2:
                        tableCell = TALTANORTableCell.CreateTextCell(NetworkUtility.GetProtocolType(filteringFileProfile.Protocol));
                        // The text shows the localized protocol, while displayValue holds the
                        // enum's integer value; the handling column below does the same.
                        tableCell.displayValue = ((int)filteringFileProfile.Protocol).ToString();
                        break;
                    case 3:
                        tableCell = TALTANORTableCell.CreateTextCell(filteringFileProfile.SourceIpAddress);
                        break;
                    case 4:
                        // A port of 0 is shown as an empty cell; the destination port column
                        // follows the same rule.
                        tableCell = TALTANORTableCell.CreateNumberCell(filteringFileProfile.SourcePort != 0 ? filteringFileProfile.SourcePort.ToString() : string.Empty);
                        break;
                    case 5:
                        tableCell = TALTANORTableCell.CreateTextCell(filteringFileProfile.DestinationIpAddress);
                        break;
                    case 6:
                        tableCell = TALTANORTableCell.CreateNumberCell(filteringFileProfile.DestinationPort != 0 ? filteringFileProfile.DestinationPort.ToString() : string.Empty);
                        break;
                    case 7:
                        tableCell = TALTANORTableCell.CreateTextCell(NetworkUtility.GetHandleType(filteringFileProfile.Handling));
                        tableCell.displayValue = ((int)filteringFileProfile.Handling).ToString();
                        break;
                }
                return tableCell;
            }
        }

        #endregion

        /// <summary>
        /// Gives one "N" Guid per row, in array order. For user-defined rows this is the filter
        /// profile's id; for named rows it is the firewall profile's id.
        /// </summary>
        private static string[] GetRowIds(FirewallPacketFilteringProfile[] Datas)
        {
            List<string> rowIds = new List<string>();
            for (int i = 0; i < Datas.Length; i++)
            {
                rowIds.Add(Datas[i].FireProfileId.ToString("N"));
            }
            return rowIds.ToArray();
        }

        /// <summary>
        /// Unlisted protocol values give an empty string, as unlisted handling values do in
        /// GetHandleType.
        /// </summary>
        public static string GetProtocolType(ProtocolType protocol)
        {
            switch (protocol)
            {
                case ZenvoNor.ProtocolType.Tcp:
                    return Messages.Text_Tcp;
                case ZenvoNor.ProtocolType.Udp:
                    return Messages.Text_Udp;
                case ZenvoNor.ProtocolType.Icmp:
                    return Messages.Text_Icmp;
                case ZenvoNor.ProtocolType.All:
                    return Messages.Text_All;
                default:
                    return string.Empty;
            }
        }

        public static string GetHandleType(TrafficHandlingType handlingType)
        {
            switch (handlingType)
            {
                case ZenvoNor.TrafficHandlingType.Accept:
                    return Messages.Text_Accept;
                case ZenvoNor.TrafficHandlingType.Drop:
                    return Messages.Text_Drop;
                case ZenvoNor.TrafficHandlingType.Reject:
                    return Messages.Text_Reject;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// An unparsable address is rethrown as an TALTANORException carrying the localized message; the
        /// original exception is not kept. This throws for null input as well.
        /// </summary>
        public static IPAddress ParseIP(string IPaddress)
        {
            // IPAddress.None is only the starting value. A successful parse always replaces it,
            // and a failed one throws, so it is never returned for bad input.
            IPAddress iPAddr = IPAddress.None;
            try
            {
                iPAddr = IPAddress.Parse(IPaddress);
            }
            catch
            {
                throw new TALTANORException(new TALTANORException(string.Format(Messages.Msg_Error_InvaliIPAddress, IPaddress)));
            }
            return iPAddr;
        }

        #region Init virtual bridge table model
        /// <summary>
        /// Init virtual bridge table model
        /// </summary>
        /// <param name="networkSetting"></param>
        /// <param name="isEditable"></param>
       /// <returns></returns>
        public static TALTANORTableView InitVirtualBridgeTable(NetworkSetting networkSetting, bool isEditable)
        {
            TALTANORTableView tableView = new TALTANORTableView();
            VirtualBridgeTableModel aTableModel = null;
            // The editable view gets a fourth column for the edit icon; the read-only view has
            // only name, mapping mode and VLAN id.
            if (isEditable)
            {
                aTableModel = new VirtualBridgeTableModel(4);
            }
            else
            {
                aTableModel = new VirtualBridgeTableModel(3);
            }
            // When the setting, its tenant setting or its bridge definitions are missing, no
            // objects are set on the model before the view is built.
            if (networkSetting != null && networkSetting.VirtualTenantNetworkSetting != null
                && networkSetting.VirtualTenantNetworkSetting.VirtualBridgeDefinitions != null)
            {
                // The definitions are copied into arrays twice, once for the rows and once for
                // their ids, in the same order so that indices match.
                aTableModel.SetObjects(new List<VirtualBridgeDefinition>(networkSetting.VirtualTenantNetworkSetting.VirtualBridgeDefinitions).ToArray(), GetVBridgeRowId(new List<VirtualBridgeDefinition>(networkSetting.VirtualTenantNetworkSetting.VirtualBridgeDefinitions).ToArray()));
            }
            tableView = TALTANORUtility.CreateTALTANORTableView(aTableModel);
            
            return tableView;
        }

        /// <summary>
        /// Gets the row id list
        /// </summary>
        /// <param name="virtualBridgeDefinition"></param>
        /// <returns></returns>
        private static string[] GetVBridgeRowId(VirtualBridgeDefinition[] virtualBridgeDefinition)
        {
            // Row ids are the VLAN ids as decimal text, the same value the edit link in column 3
            // passes to showEditVirtualBridgeDiv.
            List<string> rowIds = new List<string>();
            foreach (VirtualBridgeDefinition aDefinition in virtualBridgeDefinition)
            {
                rowIds.Add(aDefinition.VlanId.ToString());
            }
            return rowIds.ToArray();
        }

        #endregion
        #region Table Model
        /// <summary>
        /// Renders NetworkDevice rows in five columns: name, type, address, model name and edit
        /// operation. parentId is the tree node id given at construction and is used only in the
        /// edit link.
        /// </summary>
        private class NwDeviceListTableModel : TALTANORTableModel
        {
            private string parentId;

            //Constructor
            public NwDeviceListTableModel(int columnCount,string parentId) : base(columnCount)
            { 
                this.parentId = parentId;
            }
            /// <summary>
            /// Convert Nw device to cell
            /// </summary>
            /// <param name="obj"></param>
            /// <param name="column"></param>
            /// <returns></returns>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                // Starts from a blank cell that some columns fill in and others replace with a
                // ready-made cell.
                TALTANORTableCell tableCell = new TALTANORTableCell();
                NetworkDevice nwDevice = obj as NetworkDevice;
                switch (column)
                {
                    case 0://Name
                        tableCell = GetNwDeviceNameCell(nwDevice);
                        break;
                    case 1://Type
                        string typeString = GetStringNetworkDeviceType(nwDevice.Type);
                        tableCell.text = typeString;
                        tableCell.SetSortValue(typeString);
                        tableCell.type = "text";
                        break;
                    case 2://IpAddress
                        if (nwDevice.Type == NetworkDeviceType.DistributedVirtualSwitch)
                        {
                            if (nwDevice.ExtendedParameters != null && nwDevice.ExtendedParameters.ContainsKey("DataCenter"))
                            {
                                tableCell.text = nwDevice.ExtendedParameters["DataCenter"];
                                tableCell.SetSortValue(IPAddress.Parse("255.255.255.255"));
                            }
                            else
                            {
                                tableCell = TALTANORTableCell.CreateTextCell("");
                                tableCell.SetSortValue(tableCell.text);
                            }
                        }
                        else
                        {
                            // Other devices show their address only when it is set and is not
                            // IPAddress.None; otherwise the cell is blank and sorts by its empty
                            // text.
                            if (nwDevice.IpAddress != null && IPAddress.None != nwDevice.IpAddress)
                            {
                                tableCell.text = nwDevice.IpAddress.ToString();
                                tableCell.SetSortValue(nwDevice.IpAddress);
                            }
                            else
                            {
                                tableCell = TALTANORTableCell.CreateTextCell("");
                                tableCell.SetSortValue(tableCell.text);
                            }
                        }
                        break;
                    case 3://Model name
                        tableCell.text = nwDevice.ModelName;
                        tableCell.SetSortValue(nwDevice.ModelName);
                        tableCell.type = "text";
                        break;
                    case 4://Operation
                        //Edit detail image
                        tableCell.type = "image";
                        if (nwDevice != null)
                        {
                            // The edit icon opens the device edit page and its action page,
                            // passing the device Guid in "N" format and parentId to both.
                            tableCell.onclick = "javascript:openSettingView('Resource/Network/NetworkDeviceEdit.aspx', 'Resource/Network/Action/NetworkDeviceEditAction.aspx', { parameters : { action : 'edit', id : '" + nwDevice.Identifier.ToString("N") + "', parentId : '" + parentId + "' }, actionParameters : { action : 'edit', id : '" + nwDevice.Identifier.ToString("N") + "', parentId : '" + parentId + "' } });";
                            tableCell.src = Resources.Images.Img_Property;
                            tableCell.alt = Resources.Messages.Button_Edit;
                        }
                        break;
                    default:
                        break;
                }
                return tableCell;
            }
        }

        #region lb group list table model
        /// <summary>
        /// Load blanacer group list table model
        /// </summary>
        private class LbGroupListTableModel : TALTANORTableModel
        {
            /// <summary>
            /// Load balancer id given at construction and copied into the detail and edit links of
            /// each row.
            /// </summary>
            private string loadBalancerId;
            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="columnCount">count of columns</param>
            /// <param name="loadBalancerId">the load balancer id</param>
            public LbGroupListTableModel(int columnCount,string loadBalancerId) : base(columnCount)
            {
                this.loadBalancerId = loadBalancerId;
            }
            /// <summary>
            /// Convert object to table cell.
            /// </summary>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                // Six columns: group name with detail link, virtual IP, virtual port, segment with
                // mask length, default real server port, and edit operation.
                TALTANORTableCell tableCell = new TALTANORTableCell();
                LoadBalancerGroup loadBalancerGroup = obj as LoadBalancerGroup;
                switch (column)
                {
                    case 0://Group Name
                        // The name link opens the group detail page with action show, the group
                        // Guid from GuidToString and the lbid parameter.
                        string link ="javascript:openSettingView('Resource/Network/LoadBalancerGroupDetail.aspx', 'Resource/Network/Action/LoadBalancerGroupDetailAction.aspx', { parameters : { 'action' : 'show', 'id' : '" + TALTANORUtility.GuidToString(loadBalancerGroup.Identifier) + "', 'lbid' : '" + loadBalancerId + "' }, actionParameters : { 'action' : 'show', 'id' : '" + TALTANORUtility.GuidToString(loadBalancerGroup.Identifier) + "', 'lbid' : '" + loadBalancerId + "'} });";
                        string picPath = Resources.Images.Img_LoadBalancerGroup;                        
                        tableCell = TALTANORTableCell.CreateImageLinkCell(loadBalancerGroup.Name, link, picPath, loadBalancerGroup.Name);
                        tableCell.SetSortValue(loadBalancerGroup.Name);
                        break;
                    case 1://Virtual IP Address
                        tableCell.text = loadBalancerGroup.VirtualIpAddress == null ? "" : loadBalancerGroup.VirtualIpAddress.ToString();
                        tableCell.SetSortValue(tableCell.text);
                        tableCell.type = "text";
                        break;
                    case 2://Virtual Port
                        tableCell.text = loadBalancerGroup.VirtualPort.ToString();
                        tableCell.type = "number";
                        tableCell.SetSortValue(loadBalancerGroup.VirtualPort);
                        break;
                    case 3://mask length
                        if (loadBalancerGroup.Segment != null && loadBalancerGroup.NetMask != null)
                        {
                            // Shown only when both Segment and NetMask are set: the segment, then
                            // Symbol_Slash, then the number IPAddressUtil.GetMaskNumber returns
                            // for the mask. The cell sorts as text.
                            int maskLen = IPAddressUtil.GetMaskNumber(loadBalancerGroup.NetMask);
                            tableCell.text = loadBalancerGroup.Segment.ToString() + Messages.Symbol_Slash + maskLen.ToString();
                            tableCell.SetSortValue(tableCell.text);
                            tableCell.type = "text";
                        }
                        else
                        {
                            tableCell = TALTANORTableCell.CreateTextCell("");
                        }
                        break;
                    case 4://Default Port
                        tableCell.text = loadBalancerGroup.DefaultRealServerPort.ToString();
                        tableCell.SetSortValue(loadBalancerGroup.DefaultRealServerPort);
                        tableCell.type = "number";
                        break;
                    case 5://Operation
                        //Edit detail image
                        tableCell.type = "image";
                        // Protected groups show a cannot-edit icon with no click handler. Others
                        // get an edit link keyed by the group Guid in "N" format and lbid.
                        if (loadBalancerGroup.ProtectFlag)
                        {
                            tableCell.src = Resources.Images.Img_Edit_Error;
                            tableCell.alt = Resources.Messages.Text_Button_CannotEdit;
                        }
                        else
                        {
                            tableCell.onclick = "javascript:openSettingView('Resource/Network/EditLoadBalancerGroup.aspx', 'Resource/Network/Action/EditLoadBalancerGroupAction.aspx', { parameters : { 'action' : 'edit', 'id' : '" + loadBalancerGroup.Identifier.ToString("N") + "', 'lbid' : '" + loadBalancerId + "' }, actionParameters : { 'action' : 'edit', 'id' : '" + loadBalancerGroup.Identifier.ToString("N") + "', 'lbid' : '" + loadBalancerId + "'} });";
                            tableCell.src = Resources.Images.Img_Property;
                            tableCell.alt = Resources.Messages.Button_Edit;
                        }  
                        break;
                    default:
                        break;
                }
                return tableCell;
            }
        }
        #endregion
        #region virtual briodge setting
        /// <summary>
        /// Renders VirtualBridgeDefinition rows; the column count set at construction decides
        /// whether the operation column is shown.
        /// </summary>
        private class VirtualBridgeTableModel : TALTANORTableModel
        {
            public VirtualBridgeTableModel(int columnCount)
                : base(columnCount)
            {

            }

            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell tableCell = new TALTANORTableCell();
                VirtualBridgeDefinition aVirtualBridgeDefinition = obj as VirtualBridgeDefinition;

                // A row object that is not a VirtualBridgeDefinition yields the blank cell created
                // above.
                if (aVirtualBridgeDefinition != null)
                {
                    switch (column)
                    {
                        case 0: //switch
                            {
                                tableCell = TALTANORTableCell.CreateTextCell(aVirtualBridgeDefinition. Name);
                                tableCell.SetSortValue(aVirtualBridgeDefinition. Name);
                                break;
                            }
                        case 1:
                            {
                                // The Vlan mapping mode is shown as vlan-map, and any other mode
                                // by its enum name, while displayValue keeps the integer value.
                                string typeValue = NetworkResourceMappingType.Vlan.Equals(aVirtualBridgeDefinition.MappingMode) ? "vlan-map" : aVirtualBridgeDefinition.MappingMode.ToString();
                                tableCell = TALTANORTableCell.CreateTextCell(typeValue);
                                tableCell.SetSortValue(typeValue);
                                tableCell.displayValue = ((int)aVirtualBridgeDefinition.MappingMode).ToString();
                                break;
                            }
                        case 2:
                            {
                                tableCell = TALTANORTableCell.CreateNumberCell(aVirtualBridgeDefinition.VlanId.ToString());
                                tableCell.SetSortValue(aVirtualBridgeDefinition.VlanId.ToString()); 
                                break;
                            }
                        case 3://operation
                            {
                                // The edit icon and its text come from the Images and Messages
                                // global resources. The click calls showEditVirtualBridgeDiv with
                                // the row's VLAN id, which is also its row id.
                                tableCell = TALTANORTableCell.CreateImageLinkCell("", "javascript:showEditVirtualBridgeDiv('" + aVirtualBridgeDefinition.VlanId.ToString() + "')", HttpContext.GetGlobalResourceObject("Images", "Img_Property") as string, HttpContext.GetGlobalResourceObject("Messages", "Button_Edit") as string);
                                tableCell.css = "center";
                                break;
                            }
                        default:
                            break;
                    }
                }

                return tableCell;
            }
        }
        #endregion
        #endregion
    }
}
