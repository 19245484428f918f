/*
 * Drives the switch group page by building two paged, sortable tables. One lists managed switch
 * blades, general switches and distributed virtual switches; the other lists unprotected port
 * VLANs. They are returned as JSON, together with page-size combo boxes and the node path. The
 * "action" parameter selects the first display, deleting selected VLANs, releasing selected
 * switches from management, or starting a collection, after which only the affected table is
 * rebuilt. Each build saves its view under "switchtable" or "vlantable". The "regularlyupdate"
 * action reads those saved rows and page sizes back to produce refresh data. Nested table models
 * turn each device or VLAN into cells, including icons whose scripts open the edit and detail
 * views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Web;
using log4net;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;

/// <summary>
/// 交换机共享组列表内容
/// </summary>
public partial class Resource_Network_Action_SwitchGroupListAction : TALTANORPage
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(Resource_Network_Action_SwitchGroupListAction).Name);
    /// <summary>
    /// Assigned at the start of every Page_Load, before the switch on the action, because all table
    /// builders and the delete and release helpers call through it.
    /// </summary>
    private INetworkDeviceManager networkManager = null;

    protected void Page_Load(object sender, EventArgs e)
    {
        string switchTableName = "switchtable";
        string vlanTableName   = "vlantable";

        Hashtable result = new Hashtable();
        this.networkManager = TALTANORUtility.GetManagerByType(typeof(INetworkDeviceManager).Name) as INetworkDeviceManager;

        // An unknown or missing action falls through to the final write, which sends the empty
        // result table as JSON.
        switch (Request["action"])
        {
            //定时刷新
            case "regularlyupdate":
                // This branch returns early, so the final write is skipped and the response holds
                // only the two update entries.
                result.Add("updateSwitchList", this.RegularlyUpdate(switchTableName));
                result.Add("updateVlanList", this.RegularlyUpdate(vlanTableName));
                Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(result));
                return;

            //初始化
            case "show":
                result.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                // Each combo box gets its own element id, posted max-row value and page-size key,
                // so the two tables page independently.
                result.Add("switchDisplayCountCombBox", TALTANORUtility.CreatePageSizeSelectComboBox("switchListDisplayCountCombBox", Request["switchMaxRow"], "Resource", "Network.SwitchList.PageSizes"));
                result.Add("vlanDisplayCountCombBox", TALTANORUtility.CreatePageSizeSelectComboBox("vlanListDisplayCountCombBox",   Request["vlanMaxRow"],   "Resource", "Network.SwitchVlanList.PageSizes"));
                this.initSwitchTable(result);
                this.initVlanTable(result);
                break;

            //删除Vlan
            case "deleteVlan":
                // The delete runs before the rebuild, so the returned VLAN table reflects the
                // removal. Only "vlanlisttable" is sent back for this action.
                this.DeleteVlan();
                this.initVlanTable(result);
                break;

            //解除管理
            case "releaseSwitch":
                // Only the switch table is rebuilt after a release. The VLAN table is not included
                // in this response.
                this.ReleaseSwitch();
                this.initSwitchTable(result);
                break;

            //采集
            case "collectswitch":
                // The action string itself ("collectswitch") is passed to the collection utility.
                // The switch table is rebuilt right after that call returns.
                NetworkUtility.CollectNetworkDevice(Request["action"]);
                this.initSwitchTable(result);
                break;
        }

        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(result));
    }

    private void  initSwitchTable(Hashtable serializerData)
    {
        // The row count is resolved from the posted switchMaxRow against the page sizes configured
        // under Resource / Network.SwitchList.PageSizes.
        int maxRow = TALTANORUtility.GetCurrentPageSize(Request["switchMaxRow"], "Resource", "Network.SwitchList.PageSizes");
        TALTANORTableView switchTableView = this.CreateSwitchTableView(maxRow);
        serializerData.Add("switchlisttable", switchTableView);
        // The view is saved under "switchtable", the same name that RegularlyUpdate later passes
        // to GetCurrentPageRows and GetDetailTableView.
        TALTANORUtility.SaveDetailTableView(switchTableView, "switchtable", true);
    }
    /// <summary>
    /// 创建交换机列表表格视图
    /// </summary>
    /// <param name="maxRow">最大行数</param>
    /// <returns>交换机列表表格视图</returns>
    private TALTANORTableView CreateSwitchTableView(int maxRow)
    {
        // Only these three device types are enumerated, and only managed devices are returned.
        NetworkDeviceType[] networkDeviceType = new NetworkDeviceType[] 
        {
            NetworkDeviceType.SwitchBlade,
            NetworkDeviceType.GeneralSwitch,
            NetworkDeviceType.DistributedVirtualSwitch
        };

        // 获得交换机信息
        NetworkDevice[] allSwitchInfoArray = networkManager.EnumerateManagedNetworkDeviceByType(networkDeviceType);
        TALTANORTableView switchInfo = this.InitSwitchInfoTable(allSwitchInfoArray, maxRow);
        return switchInfo;
    }

    /// <summary>
    /// 初始化交换机信息列表
    /// </summary>
    /// <param name="switchList">交换机信息列表</param>
    /// <param name="maxRow">最大行数</param>
    /// <returns>交换机分组列表表格视图</returns>
    private TALTANORTableView InitSwitchInfoTable(NetworkDevice[] switchList, int maxRow)
    {
        TALTANORTableView sw = null;
        // The column count of five matches cases 0 to 4 in switchTableModel.ConvertToCell. The
        // page's own id becomes the parentId embedded in each edit link.
        TALTANORTableModel model = new switchTableModel(5, Request["id"]);
        // The row ids and checkbox flags are built as arrays parallel to switchList, so index i in
        // each refers to the same device.
        model.SetObjects(switchList, this.SetSwitchRowId(switchList), this.GetCheckboxStatus(switchList));
        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        sorter.SetModel(model);
        // Only column 2, the IP column, gets a custom comparator. Its sort values are IPAddress
        // objects for devices with an address and strings for blank cells.
        sorter.SetComparator(new WebConsole.Serialize.IPAddressComparator(), 2);
        model.SetSorter(sorter);
        //デフォルトのソートを名称の降順に設定
        model.Sort(0, true);

        // The sorted model is paged into a view holding maxRow rows per page.
        sw = TALTANORUtility.CreateTALTANORTableView(model, maxRow);
        return sw;
    }

    /// <summary>
    /// 交换机列表表格模型
    /// </summary>
    private class switchTableModel : TALTANORTableModel
    {
        private string parentId;

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="columnCount">列数</param>
        /// <param name="parentId">父对象ID</param>
        public switchTableModel(int columnCount, string parentId) : base(columnCount)
        {
            // The parent id is encoded once here because it is spliced inside single-quoted
            // JavaScript strings in the edit icon's onclick.
            this.parentId = HttpUtility.JavaScriptStringEncode(parentId);
        }

        /// <summary>
        /// 从模型对象转换为单元格
        /// </summary>
        /// <param name="obj">模型对象（请设计为只读）</param>
        /// <param name="column">要转换的单元格的列</param>
        /// <returns>表格单元格对象</returns>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            NetworkDevice info = obj as NetworkDevice;

            if (info != null)
            {
                switch (column)
                {
                    case 0:
                        cell.type = "container";    //在基本帮助界面中，需要显示的内容由表格组成，故需要将cell的类型定义为哪一种container(指容器类型)

                        //创建cell行存放负载均衡器图片
                        TALTANORTableCell blBladeImg = new TALTANORTableCell();
                        // The image and the link become the two children of this container cell,
                        // image first, with isTextOnRight set on the image.
                        blBladeImg.src = NetworkUtility.GetSwitchAndLoadBalanceIcon(info);
                        blBladeImg.alt = info.Name;
                        blBladeImg.isTextOnRight = "true";
                        blBladeImg.type = "image";

                        //创建cell行存放负载均衡器名称
                        TALTANORTableCell link = new TALTANORTableCell();
                        link.type = "link";
                        link.text = info.Name;
                        link.href = TALTANORUtility.GetActionSelectedUrlByGuid(info.Identifier);

                        // Although the cell holds an image and a link, it sorts by the plain
                        // device name.
                        cell.SetSortValue(info.Name);
                        cell.cells = new TALTANORTableCell[] { blBladeImg, link };
                        break;

                    case 1:
                        // 型名
                        cell.text = NetworkUtility.GetStringNetworkDeviceType(info.Type);
                        cell.type = "text";
                        cell.SetSortValue(cell.text);
                        break;

                    case 2:
                        // IPアドレス
                        if (info.Type == NetworkDeviceType.DistributedVirtualSwitch)
                        {
                            // A distributed virtual switch shows its data center name instead of
                            // an address, but only when the extended parameters contain a
                            // "DataCenter" entry.
                            if (info.ExtendedParameters != null && info.ExtendedParameters.ContainsKey("DataCenter"))
                            {
                                //受管后再从VCM获取数据中心的信息
                                cell.text = info.ExtendedParameters["DataCenter"];
                                cell.SetSortValue(IPAddress.Parse("255.255.255.255"));
                            }
                            else
                            {
                                // Without a data center entry, the cell is an empty text cell
                                // whose sort key is the empty string.
                                cell = TALTANORTableCell.CreateTextCell("");
                                cell.SetSortValue(cell.text);
                            }
                        }
                        else
                        {
                            // Other devices with an address show its text and sort by the
                            // IPAddress object through the IP comparator set on column 2.
                            if (info.IpAddress != null && IPAddress.None != info.IpAddress)
                            {
                                cell.text = info.IpAddress.ToString();
                                cell.type = "text";
                                cell.SetSortValue(info.IpAddress);
                            }
                            else
                            {
                                // A device without a usable address becomes an empty text cell
                                // with an empty string sort key, the same as a distributed virtual
                                // switch without a data center.
                                cell = TALTANORTableCell.CreateTextCell("");
                                cell.SetSortValue(cell.text);
                            }
                        }
                        break;

                    case 3:
                        // 商品名
                        cell.text = info.ModelName;
                        cell.type = "text";
                        cell.SetSortValue(cell.text);
                        break;

                    case 4:
                        // 编辑
                        cell.src      = Resources.Images.Img_Property;
                        // The icon opens NetworkDeviceEdit.aspx with action 'edit', which
                        // NetworkDeviceEditAction handles by returning the device's JSON. The
                        // parameters and actionParameters objects carry identical values.
                        cell.onclick  = "javascript:openSettingView('Resource/Network/NetworkDeviceEdit.aspx', " +
                                                                          "'Resource/Network/Action/NetworkDeviceEditAction.aspx', " +
                                                                          "{ parameters : { action : 'edit', id : '" + TALTANORUtility.GuidToString(info.Identifier) + "', parentId : '" + this.parentId + "' }, " +
                                                                           "actionParameters : { action : 'edit', id : '" + TALTANORUtility.GuidToString(info.Identifier) + "', parentId : '" + this.parentId + "' } });";
                        cell.type = "image";
                        cell.alt = Resources.Messages.Button_Edit;
                        break;
                }
            }
            return cell;
        }
    }

    /// <summary>
    /// 判断单选框是否可变
    /// 当且仅当交换机为分散型虚拟交换机时不可变
    /// </summary>
    /// <param name="switchList">交换机列表</param>
    /// <returns>是否可用</returns>
    private bool[] GetCheckboxStatus(NetworkDevice[] switchList)
    {
        // Entry i is true exactly when switch i is a distributed virtual switch. For example,
        // [GeneralSwitch, DistributedVirtualSwitch] yields [false, true].
        bool[] status = new bool[switchList.Length];
        for (int i = 0; i < switchList.Length; i++)
        {
            if (switchList[i].Type.Equals(NetworkDeviceType.DistributedVirtualSwitch))
            {
                status[i] = true;
            }
            else
            {
                status[i] = false;
            }
        }
        return status;
    }

    /// <summary>
    /// 制作指定数组的NetworkDevice的id
    /// </summary>
    /// <param name="switchlist">交换机列表</param>
    /// <returns>交换机id</returns>
    private string[] SetSwitchRowId(NetworkDevice[] switchlist)
    {
        // The ids keep the order of the device array, so the model can pair row i with the id at
        // index i.
        string[] switchRowIdArray = new string[switchlist.Length];
        for (int i = 0, row = switchlist.Length; i < row; i++)
        {
            switchRowIdArray[i] = TALTANORUtility.GuidToString(switchlist[i].Identifier);
        }
        return switchRowIdArray;
    }

    /// <summary>
    /// 解除交换机托管状态
    /// </summary>
    private void ReleaseSwitch()
    {
        // The selected value is converted to a GUID array, and every id in it is released in a
        // single manager call.
        Guid[] id = TALTANORUtility.StringToGuidArray(Request["selected"]);
        this.networkManager.ReleaseNetworkDevice(id);
    }

    #region vlan

    /// <summary>
    /// 初始化交换机Vlan列表表格
    /// </summary>
    /// <param name="serializerData">序列化数据</param>
    private void initVlanTable(Hashtable serializerData)
    {
        //获取最大行数
        int maxRow = TALTANORUtility.GetCurrentPageSize(Request["vlanMaxRow"], "Resource", "Network.SwitchVlanList.PageSizes");
        // The VLAN page size comes from vlanMaxRow and the Network.SwitchVlanList.PageSizes key,
        // independent of the switch table.
        TALTANORTableView vlanTableView = this.CreateVlanTableView(maxRow);
        serializerData.Add("vlanlisttable", vlanTableView);
        // The view is saved under "vlantable" for RegularlyUpdate to read back.
        TALTANORUtility.SaveDetailTableView(vlanTableView, "vlantable", true);
    }

    /// <summary>
    /// 创建交换机Vlan列表表格视图
    /// </summary>
    /// <param name="maxRow">最大行数</param>
    /// <returns>交换机Vlan列表表格视图</returns>
    private TALTANORTableView CreateVlanTableView(int maxRow)
    {
        //获取交换机Vlan列表信息
        DeviceVlan[] vlanInfo = networkManager.EnumerateVlan();
        List<DeviceVlan> portVlan = new List<DeviceVlan>();

        // 获取端口VLAN
        foreach (DeviceVlan vlan in vlanInfo)
        {
            // Only port VLANs whose ProtectFlag is false are kept. Protected VLANs and other VLAN
            // types never appear in the table.
            if (vlan.Type == VlanType.Port && !vlan.ProtectFlag)
            {
                portVlan.Add(vlan);
            }
        }

        TALTANORTableView tableView = this.InitVlanInfoTable(portVlan.ToArray(), maxRow);

        return tableView;
    }

    /// <summary>
    /// 初始化交换机Vlan列表
    /// </summary>
    /// <param name="vlanList">交换机Vlan信息列表</param>
    /// <param name="maxRow">最大行数</param>
    /// <returns>交换机Vlan列表表格视图</returns>
    private TALTANORTableView InitVlanInfoTable(DeviceVlan[] vlanList, int maxRow)
    {
        TALTANORTableView sw = null;
        // Four columns match cases 0 to 3 in VlanTableModel.ConvertToCell. No checkbox status
        // array is passed to SetObjects here, unlike the switch table.
        TALTANORTableModel model = new VlanTableModel(4, Request["id"]);
        model.SetObjects(vlanList, this.SetVlanRowId(vlanList));
        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        sorter.SetModel(model);
        model.SetSorter(sorter);
        // The default sort is on column 1, the VLAN ID, using the same flag value as the switch
        // table's default sort. No custom comparator is set.
        model.Sort(1, true);

        sw = TALTANORUtility.CreateTALTANORTableView(model, maxRow);
        return sw;
    }

    /// <summary>
    /// 交换机Vlan列表表格模型
    /// </summary>
    private class VlanTableModel : TALTANORTableModel
    {
        private string parentId;

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="columnCount">列数</param>
        /// <param name="parentId">父对象ID</param>
        public VlanTableModel(int columnCount, string parentId) : base(columnCount)
        {
            // Encoded for the same reason as in switchTableModel: the value is spliced into
            // single-quoted JavaScript in the name link and edit icon.
            this.parentId = HttpUtility.JavaScriptStringEncode(parentId);
        }

        /// <summary>
        /// 从模型对象转换为单元格
        /// </summary>
        /// <param name="obj">模型对象（请设计为只读）</param>
        /// <param name="column">要转换的单元格的列</param>
        /// <returns>表格单元格对象</returns>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            DeviceVlan vlanInfo = obj as DeviceVlan;

            if (vlanInfo != null)
            {
                string vlanId = TALTANORUtility.GuidToString(vlanInfo.Identifier);
                switch (column)
                {
                    //名称
                    case 0:
                        cell.text = vlanInfo.Name;
                        // Clicking the name opens the VLAN detail view with action 'show'. The
                        // VLAN GUID goes in as id and the page id as parentId.
                        cell.onclick = "javascript:openSettingView('Resource/Network/VlanDetail.aspx'," +
                                                                  "'Resource/Network/Action/VlanDetailAction.aspx',"  +
                                                                  "{parameters:{action : 'show'," +
                                                                              "parentId :'" + parentId + "'," +
                                                                              "id :'" + vlanId + "'}," +
                                                                   "actionParameters:{action : 'show'," +
                                                                              "parentId :'" + parentId + "'," +
                                                                              "id :'" + vlanId + "'}})";
                        cell.type = "link";
                        cell.SetSortValue(cell.text);
                        break;

                    //VLAN ID
                    case 1:
                        // A VLAN ID of 0 is shown blank but still sorts by its number, so for
                        // example 0 sorts with value 0 while its cell displays nothing.
                        string id = vlanInfo.VlanId != 0 ? vlanInfo.VlanId.ToString() : "";
                        cell = TALTANORTableCell.CreateNumberCell(id);
                        cell.SetSortValue(vlanInfo.VlanId);
                        break;

                    // 使用数
                    case 2:
                        string usedCount = string.Empty;
                        cell.css = "right";

                        // When UsedDeviceNum is present, its string is both the displayed number
                        // and the sort key. Otherwise the cell is blank text with the integer sort
                        // key -1.
                        if (vlanInfo.ExtendedParameters.ContainsKey("UsedDeviceNum"))
                        {
                            usedCount = vlanInfo.ExtendedParameters["UsedDeviceNum"];
                            cell.text = usedCount;
                            cell.type = "number";
                            cell.SetSortValue(usedCount);
                        }
                        else
                        {
                            cell.text = usedCount;
                            cell.type = "text";
                            cell.SetSortValue(-1);
                        }
                        break;

                    case 3:
                        cell.src      = Resources.Images.Img_Property;
                        // The edit icon opens the VLAN setting view with action 'edit' and
                        // page:'switchgroup', alongside the parentId and the VLAN id.
                        cell.onclick  = "javascript:openSettingView('Resource/Network/VlanSetting.aspx'," +
                                                                    "'Resource/Network/Action/VlanSettingAction.aspx'," +
                                                                     "{parameters:{action : 'edit'," +
                                                                                 "parentId :'" + parentId + "',page:'switchgroup'," +
                                                                                 "id:'" + vlanId + "'}," +
                                                                      "actionParameters:{action : 'edit'," +
                                                                                 "parentId :'" + parentId + "',page:'switchgroup'," +
                                                                                 "id:'" + vlanId + "'}})";
                        cell.type = "image";
                        cell.alt = Resources.Messages.Button_Edit;
                        break;
                }
            }
            return cell;
        }
    }

    /// <summary>
    /// 制作指定数组的vlan的id
    /// </summary>
    /// <param name="vlans">vlan信息</param>
    /// <returns>vlan信息id</returns>
    private string[] SetVlanRowId(DeviceVlan[] vlans)
    {
        string[] vlanIds = new string[vlans.Length];
        for (int i = 0, row = vlans.Length; i < row; i++)
        {
            // Ids follow the order of the filtered VLAN array passed to SetObjects.
            vlanIds[i] = TALTANORUtility.GuidToString(vlans[i].Identifier);
        }
        return vlanIds;
    }

    /// <summary>
    /// 删除Vlan
    /// </summary>
    private void DeleteVlan()
    {
        Guid[] id = TALTANORUtility.StringToGuidArray(Request["selected"]);
        // All selected VLAN ids are removed in one manager call, with Guid.Empty as the second
        // argument.
        networkManager.DeleteVLAN(id, Guid.Empty);
    }

    #endregion

    #region 自动刷新

    /// <summary>
    /// 获取自动刷新数据
    /// </summary>
    /// <param name="tableName"></param>
    /// <returns></returns>
    private Hashtable RegularlyUpdate(string tableName)
    {
        // The rows of the current page and the view saved by the last table build are both read
        // back by the same table name.
        TALTANORTableRow[] rows = TALTANORUtility.GetCurrentPageRows(tableName);
        TALTANORTableView tableView = TALTANORUtility.GetDetailTableView(tableName);
        TALTANORTableView view = null;
        // The table is rebuilt only when the saved current page has rows, and it reuses the saved
        // view's maxRows so the page size is kept. Otherwise a null view is passed on with the
        // rows.
        if (rows != null && rows.Length > 0)
        {
            // Any table name other than "switchtable" builds the VLAN table. The rebuilt view is
            // not saved again here.
            if (tableName == "switchtable")
            {
                view = this.CreateSwitchTableView(tableView.maxRows);
            }
            else
            {
                view = this.CreateVlanTableView(tableView.maxRows);
            }
        }

        return TALTANORUtility.GetAutoUpdateInfo(tableName, view, rows);
    }
    #endregion

}
