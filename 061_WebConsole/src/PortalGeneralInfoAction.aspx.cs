/*
 * Answers the general tab's AJAX requests with JSON, picking the work from the "action" request
 * parameter. "show" builds the machine table for the tree node in "nodeId" plus a page-size combo
 * box. "ignore" and "maintenance" turn maintenance mode off or on for the selected rows through
 * the group manager, then rebuild the table. "regularlyupdate" reads the page rows of the table
 * saved under "portal-general-machinelisttable" and returns auto-update data. The show and
 * maintenance branches save that table under the same key, so "regularlyupdate" depends on one of
 * them having run first; MachineListTableModel turns each VMSummary into one cell per TableColumn.
 */
using log4net;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using Resources;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using MachineUtility = WebConsole.Web.Util.MachineUtility;

public partial class Portal_Action_PortalMainPageTabAction_PortalGeneralInfoAction : TALTANORPage
{
    /// <summary>
    /// Columns of the machine table, in the order ConvertToCell handles them.
    /// </summary>
    private enum TableColumn { HOST_NAME, VM_NAME, REQUEST_TYPE, APPLY_STATUS, POWER_ACTION, START_TIME, OWNER, EDIT }
    /// <summary>
    /// Table model over VMSummary rows; CreateMachineListTableView builds it with 8 columns, one
    /// per TableColumn value, so the column index given to ConvertToCell maps straight onto the
    /// enum.
    /// </summary>
    private class MachineListTableModel : TALTANORTableModel
    {
        public MachineListTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// The row object is cast with "as" and dereferenced without a check, so every row must be
        /// a non-null VMSummary; a column index outside TableColumn returns a null cell.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            VMSummary vmSummary = obj as VMSummary;
            // Detail, host and service profile may each be null; the request-type, status,
            // VM-name, power, start-time and owner builders fall back to an empty text cell, but
            // the host-name and edit builders read host members directly, so Host must be set.
            MachineDetail vmDetail = vmSummary.VMDetail;
            ServerDefinition host = vmSummary.Host;
            ServiceProfile serviceProfile = vmSummary.ServiceProfile;

            TALTANORTableCell cell = null;

            switch (column)
            {
                case (int)TableColumn.HOST_NAME:
                    cell = CreateHostNameCell(host, vmDetail);
                    break;
                case (int)TableColumn.VM_NAME:
                    cell = CreateVMNameCell(vmDetail);
                    break;
                case (int)TableColumn.REQUEST_TYPE:
                    cell = CreateRequestTypeCell(host);
                    break;
                case (int)TableColumn.APPLY_STATUS:
                    cell = CreateSummaryStatusCell(host);
                    break;
                case (int)TableColumn.POWER_ACTION:
                    cell = CreatePowerStatusCell(vmDetail);
                    break;
                case (int)TableColumn.START_TIME:
                    cell = CreateStartTimeCell(serviceProfile);
                    break;
                case (int)TableColumn.OWNER:
                    cell = CreateOwnerCell(serviceProfile);
                    break;
                case (int)TableColumn.EDIT:
                    cell = CreateEditCell(host);
                    break;
            }
            return cell;
        }

        private TALTANORTableCell CreateHostNameCell(ServerDefinition host, MachineDetail machineDetail)
        {
            TALTANORTableCell cell = null;
            // The machine is passed for the icon only when it exists and has a non-empty
            // Identifier; otherwise GetHostIcon receives null.
            String hostIconPath = MachineUtility.GetHostIcon(machineDetail != null
                && machineDetail.Machine != null
                && machineDetail.Machine.Identifier != Guid.Empty ? machineDetail.Machine : null);
            cell = TALTANORTableCell.CreateImageTextCell(host.HostName, hostIconPath, host.HostName);
            cell.title = host.HostName;
            // The sort value is the host name text, and CreateMachineListTableView sorts on this
            // column ascending, so rows come out in host-name order.
            cell.SetSortValue(cell.text);
            return cell;
        }

        private TALTANORTableCell CreateVMNameCell(MachineDetail vmDetail)
        {
            TALTANORTableCell cell = null;
            // A link to the client-side openVMDetail is made only when the machine has both a name
            // and a non-empty Identifier; any other row gets an empty cell whose empty sort text
            // groups those rows together.
            if (vmDetail != null && vmDetail.Machine != null
                && !string.IsNullOrEmpty(vmDetail.Machine.Name)
                && vmDetail.Machine.Identifier != Guid.Empty)
            {
                string cellText = vmDetail.Machine.Name;
                cell = TALTANORTableCell.CreateLinkCell(cellText, "javascript:openVMDetail('" + TALTANORUtility.GuidToString(vmDetail.Machine.Identifier) + "')");
                cell.title = cellText;
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
            }

            cell.SetSortValue(cell.text);
            return cell;
        }

        private TALTANORTableCell CreateRequestTypeCell(ServerDefinition host)
        {
            TALTANORTableCell cell = null;
            if (host != null)
            {
                // The host's RequestType code is turned into display text by MachineUtility, and
                // that same text is used as the tooltip and the sort value.
                string text = MachineUtility.GetMachineRequestType(host.RequestType);
                cell = TALTANORTableCell.CreateTextCell(text);
                cell.title = text;
            }

            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
            }

            cell.SetSortValue(cell.text);
            return cell;
        }

        private TALTANORTableCell CreateSummaryStatusCell(ServerDefinition host)
        {
            TALTANORTableCell cell = null;
            if (host != null)
            {
                // The sort value is taken from whatever text the status cell built by
                // MachineUtility carries.
                cell = MachineUtility.CreateMachineRequestStatusCell(host.RequestStatus);
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
            }

            cell.SetSortValue(cell.text);
            return cell;
        }

        private TALTANORTableCell CreatePowerStatusCell(ZenvoNor.Model.MachineDetail vmDetail)
        {
            TALTANORTableCell cell = null;
            // A power cell is built only for a machine with a non-empty Identifier; only the empty
            // branch sets a sort value in this method.
            if (vmDetail != null && vmDetail.Machine != null && vmDetail.Machine.Identifier != Guid.Empty)
            {
                cell = MachineUtility.CreateMachinePowerStatusCell(vmDetail.Machine);
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                cell.SetSortValue(cell.text);
            }

            return cell;
        }

        private TALTANORTableCell CreateStartTimeCell(ServiceProfile serviceProfile)
        {
            TALTANORTableCell cell = null;
            // MinValue and MaxValue are treated as "no start date", like null, and get an empty
            // cell.
            if (serviceProfile != null && serviceProfile.ServiceStartDate != null && serviceProfile.ServiceStartDate != DateTime.MinValue && serviceProfile.ServiceStartDate != DateTime.MaxValue)
            {
                cell = new TALTANORTableCell();
                cell.type = "text";
                // The date is shown in server local time as year/month/day; ToLocalTime treats a
                // value of Unspecified kind as UTC.
                string text = ((DateTime)serviceProfile.ServiceStartDate).ToLocalTime().ToString("yyyy/MM/dd");
                cell.text = text;
                cell.title = text;
                // Sorting uses the raw DateTime, not the text, so the order is chronological.
                cell.SetSortValue(serviceProfile.ServiceStartDate);
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
                // Empty rows sort as DateTime.MinValue, which places them before every real date
                // in ascending order.
                cell.SetSortValue(DateTime.MinValue);
            }
            return cell;
        }


        private TALTANORTableCell CreateOwnerCell(ServiceProfile serviceProfile)
        {
            TALTANORTableCell cell = null;
            // A null or empty owner gives an empty cell with an empty sort text.
            if (serviceProfile != null && ! string.IsNullOrEmpty(serviceProfile.Owner))
            {
                cell = TALTANORTableCell.CreateTextCell(serviceProfile.Owner);
                cell.title = serviceProfile.Owner;
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell(string.Empty);
            }

            cell.SetSortValue(cell.text);

            return cell;
        }

        private TALTANORTableCell CreateEditCell(ServerDefinition host)
        {
            TALTANORTableCell cell = null;
            string linkHandler;
            // The edit link is always produced and passes the host Identifier to the client-side
            // editServiceProfile, so host must be non-null; no sort value is set for this column.
            linkHandler = "javascript:editServiceProfile('" + TALTANORUtility.GuidToString(host.Identifier) + "');";
            cell = TALTANORTableCell.CreateImageLinkCell("", linkHandler, Resources.Images.Img_Property, Resources.Messages.Button_Edit);
            cell.css = "center";
            return cell;
        }
    }

    private static ILog logger = LogManager.GetLogger(typeof(Portal_Action_PortalMainPageTabAction_PortalGeneralInfoAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable respData = new Hashtable();
        // The "action" parameter selects the branch; any other value leaves respData empty, and
        // that empty table is what gets serialized.
        switch (Request["action"])
        {
            case "regularlyupdate":
                // This branch writes its own JSON and returns, so the final Response.Write does
                // not add a second document to the response.
                Response.Write(JsonSerializer.GetInstance().ToJson(this.RegularlyUpdate()));
                return;

            case "show":
                TALTANORTableView machineListTableView = CreateMachineListTableView();
                respData.Add("machinelisttable", machineListTableView);
                respData.Add("pagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox", null,
                    "Portal", "GeneralTab.MachineList.PageSizes"));
                // The saved view is what RegularlyUpdate later reads through the same key, so the
                // key must match there.
                TALTANORUtility.SaveDetailTableView(machineListTableView, "portal-general-machinelisttable", true);
                break;
            case "ignore":
            case "maintenance":
                // The raw split ids are kept only to compare their count with the resolved machine
                // ids.
                string[] hostIdList = TALTANORUtility.StringSplit(Request["selected"]);
                // "ignore" clears maintenance ("off"); "maintenance" sets it ("on").
                string maintenanceAction = Request["action"] == "ignore" ? "off" : "on";
                bool validMachineStatusFlag = true;
                // The flag starts true, and the helper clears it if any selected machine is
                // already in the requested state.
                List<Guid> machineIdList = GetSelectedMachineIdAndValidateSelectedMachineStatus(Request["selected"], maintenanceAction, ref validMachineStatusFlag);

                // When some selected server definition had no machine, no maintenance change is
                // made and no "result" key is sent; the client only gets the refreshed table.
                if (ValidateSelectedServerDefinition(hostIdList, machineIdList))
                {
                    respData.Add("result", true);
                    // A single machine in the wrong state blocks the change for the whole
                    // selection, and "maintenance": true is returned instead.
                    if (validMachineStatusFlag)
                    {
                        if (maintenanceAction == "off")
                        {
                            MaintenanceSelectedMachine(machineIdList.ToArray(), MaintenanceStatus.Off);
                        }
                        else
                        {
                            MaintenanceSelectedMachine(machineIdList.ToArray(), MaintenanceStatus.On);
                        }
                    }
                    else
                    {
                        respData.Add("maintenance", true);
                    }
                    // The table is rebuilt after SetMaintenanceMode, so the response reflects the
                    // new state.
                    TALTANORTableView machineListTableView1 = CreateMachineListTableView();
                    respData.Add("machinelisttable", machineListTableView1);
                    TALTANORUtility.SaveDetailTableView(machineListTableView1, "portal-general-machinelisttable", true);
                }
                else
                {
                    TALTANORTableView machineListTableView2 = CreateMachineListTableView();
                    respData.Add("machinelisttable", machineListTableView2);
                    TALTANORUtility.SaveDetailTableView(machineListTableView2, "portal-general-machinelisttable", true);
                }

                break;
        }

        Response.Write(JsonSerializer.GetInstance().ToJson(respData));
    }

    /// <summary>
    /// Builds the machine table for the node in "nodeId", with the page size taken from the
    /// "machinepagesize" parameter and the Portal page-size setting.
    /// </summary>
    private TALTANORTableView CreateMachineListTableView()
    {
        //ページサイズを取得
        int pageSize = TALTANORUtility.GetCurrentPageSize(Request["machinepagesize"],
            "Portal", "GeneralTab.MachineList.PageSizes");

        MachineListTableModel model = new MachineListTableModel(8);
        string nodeId = Request["nodeId"];
        //データ取得
        ElementType type = TALTANORUtility.GetTreeNodeTypeById(nodeId);
        IVMManager vmMngr = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

        // Both the node's element type and its Guid select which VM summaries are listed.
        VMSummary[] hosts = vmMngr.EnumerateVMSummary(type, TALTANORUtility.StringToGuid(nodeId));

        // Row ids line up with the hosts array index for index, as SetObjects receives them
        // together.
        string[] rowId = GetRowId(hosts);
        model.SetObjects(hosts, rowId);

        model.Sort(0, true);

        TALTANORTableView machineListTableView = TALTANORUtility.CreateTALTANORTableView(model, pageSize);
        return machineListTableView;
    }

    /// <summary>
    /// Returns one id per summary, the host Identifier as a string; Host must be non-null, and an
    /// empty array gives an empty result.
    /// </summary>
    private string[] GetRowId(VMSummary[] vmSummaryArray)
    {
        List<string> rowIdList = new List<string>();

        for (int i = 0; i < vmSummaryArray.Length; i++)
        {

            string rowId = TALTANORUtility.GuidToString(vmSummaryArray[i].Host.Identifier);
            rowIdList.Add(rowId);
        }

        return rowIdList.ToArray();
    }

    private void MaintenanceSelectedMachine(Guid[] machineId, MaintenanceStatus status)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // All selected machine ids go to the group manager in a single SetMaintenanceMode call.
        groupManager.SetMaintenanceMode(machineId, status);
    }

    private bool ValidateSelectedServerDefinition(string[] hostIdList, List<Guid> machineIdList)
    {
        // Only the counts are compared: for example, 3 selected ids with 2 resolved machines
        // returns false, while the ids themselves are never matched.
        return hostIdList.Length == machineIdList.Count;
    }

    /// <summary>
    /// 画面で選択したサーバ定義からマシンを取得し、マシンIDをステータスの妥当性を検証しIDリストで返却する
    /// </summary>
    /// <param name="selected">選択したサーバ定義一覧</param>
    /// <param name="maintenanceAction">メンテナンス設定("on")か解除("off")か</param>
    /// <param name="validStatusFlag">メンテナンス状態の妥当性</param>
    /// <returns>マシンIDリスト</returns>
    private List<Guid> GetSelectedMachineIdAndValidateSelectedMachineStatus(string selected, string maintenanceAction, ref bool validStatusFlag)
    {
        string[] idList = null;
        List<Guid> ret = new List<Guid>();

        // 選択された行の情報は文字列配列に変換 「行番号,行番号・・・・」
        idList = TALTANORUtility.StringSplit(selected);

        bool isMachine = false;
        // bool.Parse accepts only "true" or "false" (case-insensitive) and throws FormatException
        // on anything else; when the parameter is missing, entries are treated as server
        // definitions.
        if (!string.IsNullOrEmpty(Request["ismachine"]))
        {
            isMachine = bool.Parse(Request["ismachine"]);
        }

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        foreach (string entry in idList)
        {
            // In machine mode each entry is taken directly as a machine id, and the maintenance
            // state is not checked, so the flag stays true.
            if (isMachine)
            {
                ret.Add(TALTANORUtility.StringToGuid(entry));
                continue;
            }
            Machine machine = groupManager.GetMachineOfServerDefinition(TALTANORUtility.StringToGuid(entry));

            // A server definition without a machine adds nothing, so the list comes out shorter
            // than the input, and ValidateSelectedServerDefinition detects that.
            if (machine != null)
            {
                ret.Add(machine.Identifier);

                // Example: for "on", a machine whose MaintenanceOwner already has the Self bit
                // clears the flag; for "off", a machine without the Self bit clears it. The flag
                // is never set back to true.
                if ((maintenanceAction == "on"
                    && (machine.MaintenanceOwner & MaintenanceOwner.Self) == MaintenanceOwner.Self)
                    || (maintenanceAction == "off"
                    && (machine.MaintenanceOwner & MaintenanceOwner.Self) != MaintenanceOwner.Self))
                {
                    validStatusFlag = false;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// "モニタ中"ボタンを押下後にデータテーブルの更新を行います
    /// </summary>
    /// <returns></returns>
    private Hashtable RegularlyUpdate()
    {
        //現在Viewingしてるページを取得してくる。
        String key = "portal-general-machinelisttable";
        // These rows come from the view saved by the show or maintenance branches under the same
        // key.
        TALTANORTableRow[] currentPageRows = TALTANORUtility.GetCurrentPageRows(key);
        TALTANORUtility.GetDetailTableView(key);

        //表示ページに行がある場合、マシンリストを再取得する
        TALTANORTableView refreshTableView = null;
        if (currentPageRows != null && currentPageRows.Length > 0)
        {
            refreshTableView = CreateMachineListTableView();
        }

        // When the current page had no rows, refreshTableView stays null and no new enumeration is
        // done.
        return TALTANORUtility.GetAutoUpdateInfo(key, refreshTableView, currentPageRows);
    }
}
