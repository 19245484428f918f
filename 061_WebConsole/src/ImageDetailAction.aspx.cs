/*
 * Builds the JSON data for an image detail view. "show" loads the scenario image and adds a
 * breadcrumb and a base-information table, plus the list of referring VMs when the template is a
 * linked clone. "delete" removes the selected VMs and then rebuilds that list, so one response
 * carries the updated table. InitNodePath sets templateDetail, which InitBaseInfoTable and the
 * linked-clone check in Page_Load then read, so it must run first. Every helper adds to the shared
 * serializerData, which is serialized once at the end of Page_Load.
 */
using System;
using System.Linq;
using System. Data;
using System. Configuration;
using System. Collections;
using System. Collections. Generic;
using System. Web;
using System. Web. Security;
using System. Web. UI;
using System. Web. UI. WebControls;
using System. Web. UI. WebControls. WebParts;
using System. Web. UI. HtmlControls;
using System. IO;
using System. Text;

using System. Collections. Specialized;


using WebConsole. Web. Util;
using WebConsole. Serialize;
using WebConsole. Business;
using ZenvoNor;
using WebConsole.Plugins;
using Resources;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;

public partial class Virtual_Action_ImageDetailAction : TALTANORPage {    
    /// <summary>
    /// Set only by InitNodePath, from the perspective-dependent template lookup. It is read
    /// afterwards to pick the table layout and the linked-clone rows.
    /// </summary>
    private SoftwareDetail templateDetail;
    /// <summary>
    /// Holds the whole response for one request. Hashtable.Add throws on a duplicate key, so each
    /// key may be added only once per request.
    /// </summary>
    private Hashtable serializerData = new Hashtable();
    protected void Page_Load(object sender, EventArgs e) {
        if (Request["action"] != null) {
            switch (Request["action"]) {
                case "show":
                    Guid scenarioId = TALTANORUtility.StringToGuid(Request["id"]);
                    IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;                    
                    ScenarioImage image = manager.QueryScenarioImage(scenarioId);
                    // Must come before InitBaseInfoTable and the check below, because it fills
                    // templateDetail.
                    InitNodePath(image);
                    serializerData.Add("baseinformationtable", InitBaseInfoTable(image));
                    // Type is a flag set, so the linked-clone bit is masked out rather than
                    // compared for equality. This means a type that combines flags still
                    // qualifies.
                    if ((templateDetail.Type & ScenarioType.LinkedClone) == ScenarioType.LinkedClone) {
                        InitReferVMInfo();
                    }
                    break;
                case "delete":
                    string vmIds = Request["vmid"];
                    DeleteVM(vmIds);
                    // Request["id"] is read again here as the image id. After the deletion the
                    // list is requeried, so the deleted VMs no longer appear.
                    InitReferVMInfo();
                    break;
            }
        }
        // Runs for every request, including one with no action or an unknown action. In those
        // cases whatever serializerData holds, possibly nothing, is written.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// The current perspective comes from the session's perspective manager and decides how both
    /// the template and the breadcrumb are found.
    /// </summary>
    private void InitNodePath(ScenarioImage imageInfo) {
        IPerspectiveManager manager = Session["perspectiveManager"] as IPerspectiveManager;
        IPerspective currentPerspective = manager.CurrentPerspective;
        string currentGoing = currentPerspective.Name;
        IScenarioManager sceManager = (TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name)) as IScenarioManager;
        WebConsole.Serialize.TALTANORTreeNode[] nodes;
        string templateId;
        if ("Resource".Equals(currentGoing)) {                    
            serializerData.Add("nodepath", TALTANORUtility.GetNodepath(
               Request["id"]));
            // In the Resource perspective the template is the node just above the last one on the
            // tree path of Request["id"]. For a path of four nodes, nodes[2] is used.
            nodes = TALTANORUtility.GetTreeFullPatchTreeNodes(currentGoing, Request["id"]);
            templateId = nodes[nodes.Length - 2].id;
            templateDetail =
                sceManager.GetSoftwareDetailBySoftwareId(TALTANORUtility.StringToGuid(templateId));
             }else {
                 // In other perspectives the template id and parent id come from the request. The
                 // breadcrumb then has a template entry that opens the template detail view,
                 // followed by the image name as a final entry with no action.
                 templateDetail = sceManager.GetSoftwareDetailBySoftwareId(TALTANORUtility.StringToGuid(Request["templateId"]));
                // parentid is placed inside single-quoted JavaScript string literals within a
                // javascript: link, so it is encoded first.
                string parentIdLiteral = EncodeJsString(Request["parentid"]);
                // The template id uses the "N" format, which is 32 hex digits with no hyphens. The
                // same parameters are passed both for the view and for its action page.
                string action = "javascript:openSettingView('Resource/Software/TemplateDetail.aspx', 'Resource/Software/Action/TemplateDetailAction.aspx',{ parameters : { 'action':'show', 'id':'" 
                                + templateDetail.Identifier.ToString("N")  + "' ,'parentid':'"+ parentIdLiteral +
                                                       "' },actionParameters: {'action':'show', 'id':'" + templateDetail.Identifier.ToString("N") +
                                                       "' ,'parentid':'" + parentIdLiteral + "' } });";                
            serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["parentid"],
                                                                    templateDetail.Name,
                                                                    action,
                                                                    imageInfo.Name,
                                                                    "javascript:return void(0);"));
        }
    }

    private static string EncodeJsString(string value) {
        return HttpUtility.JavaScriptStringEncode(value).Replace("%", "\\u0025");
    }

    private TALTANORObjectTableView InitBaseInfoTable(ScenarioImage imageInfo) {
        // The model gets the template type so that ConvertToRows knows whether to add the
        // linked-clone rows. SetObject hands it the image to convert.
        BaseInfoTableModel infoModel = new BaseInfoTableModel(templateDetail.Type);
        infoModel.SetObject(imageInfo);

        return new TALTANORObjectTableView { tableModel = infoModel };
    }

    private void InitReferVMInfo() {
        string idStr = Request["id"];
        Guid id = TALTANORUtility.StringToGuid(idStr);

        // The page size comes from the request value if present, otherwise from the
        // ImageDetail.VMList.PageSizes setting of the Virtual view.
        int maxRow = TALTANORUtility.GetCurrentPageSize(Request["refervmlistmaxrows"], "Virtual", "ImageDetail.VMList.PageSizes");
        // The page-size combo box is sent only when the request carries no page size, so later
        // requests that change the size do not receive it again.
        if (String.IsNullOrEmpty(Request["refervmlistmaxrows"])) {
            serializerData.Add("refervmlistcountcombBox",
                       TALTANORUtility.CreatePageSizeSelectComboBox("refervmlistcombobox", Request["refervmlistmaxrows"], "Virtual", "ImageDetail.VMList.PageSizes"));
        }

        IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        // These are the VMs created as differential clones of this image, and they become the rows
        // of the table.
        MachineDetail[] machines = manager.EnumerateDifferentialCloneVMByScenarioImageId(id);

        TALTANORTableView view = CreateReferVMListTable(machines, maxRow);

        serializerData.Add("refervmlist", view);
        TALTANORUtility.SaveDetailTableView(view, "refervmlisttable");
        serializerData.Add("templateType", "Differentail Clone");
    }

    private TALTANORTableView CreateReferVMListTable(MachineDetail[] machines, int maxRow) {
        // The column count comes from the enum's Count member, which follows the eight real
        // columns and so equals 8.
        ReferVMListTableModel tableModel = new ReferVMListTableModel(this, (int)RefervmlisttableColumn.Count);
        tableModel.SetObjects(machines, GetRowId(machines));
        return TALTANORUtility.CreateTALTANORTableView(tableModel, maxRow);
    }

    /// <summary>
    /// Row ids run parallel to the machines: entry i is machines[i]'s identifier in the
    /// 32-hex-digit "N" format.
    /// </summary>
    private static String[] GetRowId(MachineDetail[] machines) {
        String[] rowIds = new String[machines.Length];
        for (int i = 0; i < machines.Length; i++) {
            rowIds[i] = machines[i].Machine.Identifier.ToString("N");
        }
        return rowIds;
    }
    
    private void DeleteVM(string vmIds) {
        IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        // vmIds is parsed into GUIDs. When none come out, nothing is deleted and the deletedisk
        // parameter is never read.
        Guid[] ids = TALTANORUtility.StringToGuidArray(vmIds);
        if (ids != null && ids.Length > 0) {
            // Boolean.Parse accepts only "true" or "false", ignoring case and surrounding spaces.
            // Any other value, or a missing one, throws.
            bool deleteDisk = Boolean.Parse(Request["deletedisk"]);
            manager.DeleteVirtualMachine(ids, deleteDisk);
        }
    }

    /// <summary>
    /// Builds the label/value rows of the image's base-information table. The scenario type passed
    /// in decides whether linked-clone rows appear.
    /// </summary>
    class BaseInfoTableModel : TALTANORObjectTableModel {
        private ScenarioType scenarioType;

        public BaseInfoTableModel(ScenarioType scenarioType) {
            this.scenarioType = scenarioType;
        }

        public override TALTANORTableRow[] ConvertToRows(object obj) {
            ScenarioImage image = obj as ScenarioImage;

            List<TALTANORTableRow> result = new List<TALTANORTableRow>();
            WebConsole.Serialize.TALTANORTableCell cell = new TALTANORTableCell();
            WebConsole.Serialize.TALTANORTableCell cell1 = new TALTANORTableCell();

            // Only the first row sets the column widths, 30% for the label and 70% for the value.
            TALTANORTableRow row = TALTANORTableRow.CreatTextRow(Messages.Text_ImageName, image.Name, "30%", "70%");
            result.Add(row);

            TALTANORTableRow row1 = TALTANORTableRow.CreatTextRow(Messages.Text_VMServerName, image.HostName);
            result.Add(row1);

            TALTANORTableRow row2 = TALTANORTableRow.CreatTextRow(Messages.Text_Location, image.Location);
            result.Add(row2);

            TALTANORTableRow row3 = TALTANORTableRow.CreatTextRow(Messages.Text_Path, image.Path);
            result.Add(row3);

            // A generation of 0 is shown as the "none" symbol; any other number is shown as text,
            // so 3 becomes "3".
            String generation = image.GenerationNumber == 0 ? Messages.Symbol_None : "" + image.GenerationNumber;
            TALTANORTableRow row4 = TALTANORTableRow.CreatTextRow(Messages.Text_Generation, generation);
            result.Add(row4);

            // This row is built by hand because its value cell may be a date-time cell rather than
            // plain text.
            TALTANORTableRow row5 = new TALTANORTableRow(1);
            cell = TALTANORTableCell.CreateTextCell(Messages.Text_CreateDate);
            // Both DateTime.MinValue and the SQL Server datetime minimum are treated as unset and
            // shown as an empty cell.
            if (image.CreateTime == DateTime.MinValue || image.CreateTime == System.Data.SqlTypes.SqlDateTime.MinValue.Value) {
                cell1 = TALTANORTableCell.CreateTextCell("");
            } else {
                cell1 = TALTANORTableCell.CreateDateTimeCell(image.CreateTime);
            }
            row5.cells = new[] { cell, cell1 };
            result.Add(row5);

            TALTANORTableRow row6 = TALTANORTableRow.CreatTextRow(Messages.Text_SourceVM, image.MasterMachineName);
            result.Add(row6);

            IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

            // The source snapshot and the count of referring differential clones are shown only
            // for linked-clone templates.
            if ((scenarioType & ScenarioType.LinkedClone) == ScenarioType.LinkedClone) {
                TALTANORTableRow row7 = TALTANORTableRow.CreatTextRow(Messages.Text_SourceSnapshot, image.SnapshotName);
                result.Add(row7);

                int differentialCloneCount = manager.GetDifferetialCloneInstalledCount(image.Identifier);                
                TALTANORTableRow row8 = TALTANORTableRow.CreatTextRow(Messages.Text_ReferVMNumber, differentialCloneCount.ToString());
                result.Add(row8);
            }

            MachineDetail replicaMachine = manager.GetMasterReplicaMachineDetailByScenarioImageId(image.Identifier);
            String replicaMachineName = replicaMachine.Machine.Name;
            // A fixed replica is marked by appending the "fixed" text after a space.
            if (image.FixedReplicaFlag) {
                replicaMachineName = replicaMachineName + " " + Messages.Text_Fixed;
            }
            TALTANORTableRow row9 = TALTANORTableRow.CreatTextRow(Messages.Text_ReplicaVM, replicaMachineName);
            result.Add(row9);

            TALTANORTableRow row10 = null;
            if (image.VmMode) {
                row10 = TALTANORTableRow.CreatTextRow(Messages.Text_VMMode, Messages.Text_Enable);
            } else {
                row10 = TALTANORTableRow.CreatTextRow(Messages.Text_VMMode, Messages.Text_Disable);
            }
            result.Add(row10);

            return result.ToArray();
        }
    }

    /// <summary>
    /// One cell per column for each machine referring to the image; each cell carries a sort value
    /// so the table can sort on the client.
    /// </summary>
    /// <summary>
    /// Columns of the referring VM table, in the order ConvertToCell handles them; Count is their number.
    /// </summary>
    enum RefervmlisttableColumn { DisplayName, VMServerName, Location, Group, Hostname, Status, PowerStatus, CreateDate, Count }

    class ReferVMListTableModel : TALTANORTableModel {

        private TALTANORPage page;

        public ReferVMListTableModel(TALTANORPage page, int columnCount)
            : base(columnCount) {
            this.page = page;
        }

        /// <summary>
        /// The column number is cast to the enum and one cell is built for the machine. A column
        /// outside the handled cases returns the empty cell created at the top.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column) {
            TALTANORTableCell cell = new TALTANORTableCell();
            MachineDetail machine = obj as MachineDetail;
            RefervmlisttableColumn index = (RefervmlisttableColumn)column;
            switch ((RefervmlisttableColumn)column) {
                case RefervmlisttableColumn.DisplayName:
                    String imageName = MachineUtility.GetMachineIcon(machine.Machine);
                    String sortValue = "";

                    cell = TALTANORTableCell.CreateImageLinkCell(machine.Machine.Name, TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Virtual", machine.Machine.Identifier, machine.Machine.Identifier), imageName, machine.Machine.Name);
                    sortValue = machine.Machine.Name;
                    cell.SetSortValue(sortValue);
                    break;
                case RefervmlisttableColumn.VMServerName:
                    string vmServerName = "";
                    Guid vmServerId = Guid.Empty;
                    // The server name and id are optional extended parameters. A missing id leaves
                    // Guid.Empty, which gives a plain text cell in place of a link.
                    if (machine.ExtendedParameters.ContainsKey("VmsManagerName")) {
                        vmServerName = machine.ExtendedParameters["VmsManagerName"];
                    }
                    if (machine.ExtendedParameters.ContainsKey("VMServerIdentifier")) {
                        vmServerId = TALTANORUtility.StringToGuid(machine.ExtendedParameters["VMServerIdentifier"]);
                    }
                    if (vmServerId != Guid.Empty) {
                        cell = TALTANORTableCell.CreateLinkCell(vmServerName,
                                                           TALTANORUtility.GetChangePerspectiveActionUrlByGuid(
                                                               "Virtual", vmServerId,
                                                               vmServerId));
                    } else {
                        cell = TALTANORTableCell.CreateTextCell(vmServerName);
                    }
                    cell.title = vmServerName;
                    cell.SetSortValue(cell.text);
                    break;
                case RefervmlisttableColumn.Location:
                    cell = TALTANORTableCell.CreateTextCell(machine.Machine.Location);
                    cell.title = machine.Machine.Location;
                    cell.SetSortValue(cell.text);
                    break;
                case RefervmlisttableColumn.Group:
                    // The owner group is linked only while the machine is on and has a group name;
                    // otherwise the cell is empty. The sort value is taken from the cell text in
                    // both cases.
                    if (machine.Machine.RunningStatus == RunningStatus.On &&
                        !String.IsNullOrEmpty(machine.OwnerGroupName)) {
                        cell = TALTANORTableCell.CreateLinkCell(machine.OwnerGroupName,
                                                                  TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Operating",
                                                                        machine.OwnerGroupId, machine.OwnerGroupId, true));
                        cell.title = machine.OwnerGroupName;
                    } else {
                        cell = TALTANORTableCell.CreateTextCell("");
                    }
                    cell.SetSortValue(cell.text);
                    break;
                case RefervmlisttableColumn.Hostname:
                    cell = TALTANORTableCell.CreateTextCell(machine.HostName);
                    cell.title = machine.HostName;
                    cell.SetSortValue(cell.text);
                    break;
                case RefervmlisttableColumn.Status:
                    string statusStr = "";
                    statusStr = MachineUtility.GetStringMachineSummaryStatus(machine.Machine);
                    // An unknown status is shown as plain text. Any other status gets an icon and
                    // a tooltip, but the status text is used for sorting in every case.
                    if (statusStr.Equals(Messages.Text_MachineStatus_Unknown)) {
                        cell = TALTANORTableCell.CreateTextCell(statusStr);
                    } else {
                        String statusTooltip =
                            MachineUtility.GetMachineSummaryStatusTooltip(machine.Machine);
                        cell = TALTANORTableCell.CreateImageTextCell(statusStr,
                                                                MachineUtility.GetMachineSummaryStatusImg(machine.Machine),
                                                                statusTooltip, statusTooltip);
                    }
                    cell.SetSortValue(statusStr);
                    break;
                case RefervmlisttableColumn.PowerStatus:
                    string status = "";
                    status = MachineUtility.GetPowerStatusOfMachine(machine.Machine);
                    // Power status follows the same rule: plain text when unknown, icon and text
                    // otherwise, and the text is always the sort value.
                    if (status.Equals(Messages.Text_PowerStatus_Unknown)) {
                        cell = TALTANORTableCell.CreateTextCell(status);
                    } else {
                        String powerImage = MachineUtility.GetMachinePowerStatusImg(machine.Machine);
                        cell = TALTANORTableCell.CreateImageTextCell(status, powerImage, status);
                    }
                    cell.SetSortValue(status);
                    break;
                case RefervmlisttableColumn.CreateDate:
                    // The cell is filled only when CreateDate is not null. Otherwise the default
                    // empty cell is returned without a sort value.
                    if (machine.CreateDate != null) {
                        cell = TALTANORTableCell.CreateDateTimeCell(machine.CreateDate);
                        cell.SetSortValue(machine.CreateDate);
                    }
                    break;
            }
            return cell;
        }
    }
}
