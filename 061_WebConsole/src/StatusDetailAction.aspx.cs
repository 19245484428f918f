/*
 * Returns JSON for a machine's hardware parts status view. The "action" value chooses show,
 * diagnosis, reset or delete, and that step runs first. Every request, including an unknown
 * action, then gets a "statuslist" table built afterwards, so it reflects any change just made.
 * "show" also adds a node path and calls ReadHardwarePartsStatus before the list is read.
 * StatusTableModel turns each status into four cells: display name, state, up time, and a hidden
 * URL-encoded part name. Reset and delete URL-decode the names they receive in partsNames.
 */
using System;
using System.Collections;
using ZenvoNor.DataAccess;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using System.Collections.Generic;
using System.Web;
using ZenvoNor;
using ZenvoNor.Model;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using HardwarePartsStatus = ZenvoNor.DataAccess.HardwarePartsStatus;


/// <summary>
/// This class is for machine status detail action
/// To return the data of view-operating/statusdetail.aspx
/// </summary>

public partial class Operating_Action_StatusDetailAction : TALTANORPage
{
    /// <summary>
    /// page load event handler
    /// </summary>
    /// <param name="sender">sender information</param>
    /// <param name="e">page event argument</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        String action = Request["action"];
        Guid machineId = TALTANORUtility.StringToGuid(Request["machineId"]);
        Hashtable responseHashtable = new Hashtable();
        switch (action)
        {
            case "show":
                responseHashtable.Add("nodepath", InitNodePath());
                IMachineManager mgr = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
                // The read happens before InitStatusTable enumerates the statuses, so the list
                // that follows comes after it.
                mgr.ReadHardwarePartsStatus(machineId);
            
                break;
            case "diagnosis":
                comprehensiveDiagnosis(machineId);
                break;
            case "reset":
                Resst(machineId);
                break;
            case "delete":
                DeleteStatus(machineId);
                break;
        }
        // Added outside the switch so every action returns the current table, read after any
        // delete, reset or diagnosis.
        responseHashtable.Add("statuslist", InitStatusTable(machineId));
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(responseHashtable));
    }

    /// <summary>
    /// Splits partsNames, URL-decodes each entry, and calls DeleteHardwarePartsStatus once with all
    /// names. It makes no call when the split yields nothing.
    /// </summary>
    private void DeleteStatus(Guid machineId)
    {
        IMachineManager mgr = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        string[] toBeDelStatus = TALTANORUtility.StringSplit(Request["partsNames"]);
        List<string> toBeDelname = new List<string>();
        for (int i = 0; i < toBeDelStatus.Length; i++)
        {
            toBeDelname.Add(HttpUtility.UrlDecode(toBeDelStatus[i]));
        }
        if (toBeDelname.Count > 0)
        {
            mgr.DeleteHardwarePartsStatus(machineId, toBeDelname.ToArray());
        }
    }

    private TALTANORMenu InitNodePath()
    {
        // Without an id, the path holds only the status detail label, keyed by machineId.
        if (string.IsNullOrEmpty(Request["id"]))
        {
            return TALTANORUtility.GetNodepath(Request["machineId"], Resources.Messages.Link_StatusDetail, "javascript:return void(0);");
        }
        ServerDefinition host = GetSelectedHost();
        // Builds a script link that reopens MachineDetail with action "showhost". The host id and
        // its owner group id are passed in both parameters and actionParameters.
        string link = "javascript:openSettingView('Operating/MachineDetail.aspx','Operating/Action/MachineDetailAction.aspx',"
                         + "{parameters:{'action' : 'showhost','id': '" + host.Identifier.ToString("N") + "','groupid':'"
                             + host.OwnerGroupId.ToString("N") + "'},actionParameters:{'action' : 'showhost','id': '"
                                 + host.Identifier.ToString("N") + "','groupid':'" + host.OwnerGroupId.ToString("N") + "'}})";


        return TALTANORUtility.GetNodepath(host.OwnerGroupId.ToString("N"), host.HostName, link, Resources.Messages.Link_StatusDetail
        , "javascript:return void(0);");
    }

    /// <summary>
    /// Looks the host up by the request's id through IGroupManager and returns whatever
    /// QueryServerDefinitionById gives back.
    /// </summary>
    private ServerDefinition GetSelectedHost()
    {
        ServerDefinition host = null;
        IGroupManager mgr
            = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        Guid hostId = TALTANORUtility.StringToGuid(Request["id"]);
        host = mgr.QueryServerDefinitionById(hostId);


        return host;
    }

    //get machine status
    private TALTANORTableView InitStatusTable(Guid machineId)
    {
        IMachineManager mgr = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        HardwarePartsStatus[] hardwarePartsStatus = mgr.EnumerateHardwarePartsStatus(machineId);
        // The column count of 4 matches the four cases handled in ConvertToCell.
        StatusTableModel model = new StatusTableModel(4, machineId);
        model.SetObjects(hardwarePartsStatus, GetRowId(hardwarePartsStatus));
        TALTANORTableView view = TALTANORUtility.CreateTALTANORTableView(model);
        return view;
    }

    /// <summary>
    /// Row ids are just positions, so three statuses get "0", "1" and "2".
    /// </summary>
    private String[] GetRowId(ZenvoNor.DataAccess.HardwarePartsStatus[] hardwarePartsStatus)
    {
        String[] rowId = new String[hardwarePartsStatus.Length];
        for (int i = 0; i < hardwarePartsStatus.Length; i++)
        {
            rowId[i] = i.ToString();
        }
        return rowId;
    }

    //update all machine status
    private void comprehensiveDiagnosis(Guid machineId)
    {
        IMachineManager mgr = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        // Any non-empty isFlagForHWStatus value, even "false", sets isUpdate to true.
        Boolean isUpdate = !string.IsNullOrEmpty(Request["isFlagForHWStatus"]);
        mgr.ComprehensiveDiagnosisHardwarePartsStatus(machineId, isUpdate);
    }

    //reset machine status
    private void Resst(Guid machineId)
    {
        IMachineManager mgr = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        string[] toBeReset = TALTANORUtility.StringSplit(Request["partsNames"]);
        for (int i = 0; i < toBeReset.Length; i++)
        {
            mgr.UpdateHardwarePartsStatusByString(machineId, HttpUtility.UrlDecode(toBeReset[i]), HardwarePartsState.Ready.ToString());
        }
    }


    //status table model
    class StatusTableModel : TALTANORTableModel
    {
        private Guid machineId;
        public StatusTableModel(int columnCount, Guid machineId)
            : base(columnCount)
        {
            this.machineId = machineId;
        }
        /// <summary>
        /// Maps one status and column index to a cell. A column outside 0 to 3, or column 2 without
        /// an up time, returns a null cell.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = null;
            ZenvoNor.DataAccess.HardwarePartsStatus status = obj as ZenvoNor.DataAccess.HardwarePartsStatus;
            switch (column)
            {
                case 0:
                    cell = TALTANORTableCell.CreateTextCell(status.HardwarePartsDisplayName);
                    cell.SetSortValue(cell.text);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(status.PartsStateDisplayName);
                    cell.SetSortValue(cell.text);
                    break;
                case 2:
                    // UpTime is nullable, and the sort value uses its ticks so rows order by time
                    // rather than by display text.
                    if (status.UpTime != null)
                    {
                        cell = TALTANORTableCell.CreateDateTimeCell(status.UpTime);
                        cell.SetSortValue(status.UpTime.Value.Ticks);
                    }
                    break;
                case 3:
                    // The name is URL-encoded and hidden by CSS, so the column holds the raw part
                    // name without being shown.
                    cell = TALTANORTableCell.CreateTextCell(System.Web.HttpUtility.UrlEncode(status.Name));
                    cell.css = "hide";
                    break;
            }
            return cell;
        }
    }
}
