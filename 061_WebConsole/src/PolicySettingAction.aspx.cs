/*
 * Answers the policy setting page's requests with JSON: Page_Load reads the "action" and "id"
 * parameters, runs the matching step (load the policy detail, save it, delete handler orders or
 * change their state) and then writes one serialized Hashtable. Apart from saveEdit, every request
 * ends with the policy's settings, sorted by reporter and event, shown in a five-column table
 * whose edit links pass the page's groupid, modelid and frompage on. The breadcrumb built on
 * showdetail is kept in session so that a later saveEdit can rename its last item without
 * rebuilding it. The three suppress options live in the policy's extended parameters, where "0"
 * means switched off.
 */
using log4net;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;
using System.Web;
using WebConsole.Business;
using WebConsole.Perspective.Resource;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using Policy = ZenvoNor.Model.Policy;
using ServerGroup = ZenvoNor.Model.ServerGroup;

public class Control_Action_PolicySettingAction : TALTANORPage
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(Control_Action_PolicySettingAction).Name);


    protected void Page_Load(object sender, EventArgs e)
    {
        // Collects every key of the JSON reply; each action adds its own entries before the shared
        // handler table is added below.
        Hashtable serializerData = new Hashtable();
        Guid policyIdentifier = TALTANORUtility.StringToGuid(Request["id"]);
        switch (Request["action"])
        {
            case "showdetail":
                // InitPage adds "nodepath" only for the frompage values it knows, and only when
                // the model group exists, so the session is written only when a breadcrumb was
                // built.
                serializerData = this.InitPage(serializerData, policyIdentifier);
                if (serializerData["nodepath"] != null)
                {
                    TALTANORUtility.SaveDetailViewDataToSession("PolicySetting_NodePath", serializerData["nodepath"]);
                }
                break;

            // Writes its own reply and returns early, so no handler table is sent; if the session
            // holds no TALTANORMenu, the response body stays empty.
            case "saveEdit":
                this.SavePolicy(policyIdentifier);
                if (TALTANORUtility.GetDetailViewDataFromSession("PolicySetting_NodePath") is TALTANORMenu)
                {
                    TALTANORMenu nodepath = TALTANORUtility.GetDetailViewDataFromSession("PolicySetting_NodePath") as TALTANORMenu;
                    // The last breadcrumb item is the policy itself, so renaming it to the
                    // submitted name keeps the path in step with the save just made.
                    nodepath.GetItem(nodepath.GetItemCount() - 1).name = Request["policyname"];
                    serializerData.Add("nodepath", nodepath);
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                }
                return;

            case "deleteResourceEvent":
                this.DeletePolicyOrder();
                // Tells the client which tab to show again after the deletion.
                serializerData.Add("tabIndex", "monitorEventTabpage");
                break;

            case "iseffictive":
                this.changeEventState();
                break;
        }
        // Runs for every action except saveEdit, including an unknown or missing action, which
        // just refreshes the table.
        List<ZenvoNor.Model.PolicySetting> resourceEventList = this.GetResourceEventList(policyIdentifier);
        // Sorting happens before InitHandlerListTable, because setRowId reads the same list and
        // its row ids must line up with the objects by index.
        resourceEventList.Sort(new Comparison<ZenvoNor.Model.PolicySetting>(TALTANORComparison.CompareResourceEventByReporterAndEvent));
        Guid nodeIdByType = ControlTreeNodeUtility.GetNodeIdByType(ControlTreeNodeType.PolicyNode);
        string policyNodeId = nodeIdByType.ToString("N");
        TALTANORTableView view = this.InitHandlerListTable(resourceEventList, policyNodeId, Request["groupid"], Request["modelid"], Request["frompage"]);
        serializerData.Add("eventhandlerlisttable", view);
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    private void changeEventState()
    {
        Guid[] rowIds = TALTANORUtility.StringToGuidArray(Request["rowIds"]);
        IPolicyManager manager = TALTANORUtility.GetManagerByType(typeof(IPolicyManager).Name) as IPolicyManager;
        manager.UpdatePolicySettingStatus(rowIds);
    }

    /// <summary>
    /// Fills serializerData with the breadcrumb, name, description and the three suppress options
    /// of the policy, and returns the same table it was given.
    /// </summary>
    private Hashtable InitPage(Hashtable serializerData, Guid policyIdentifier)
    {
        IPolicyManager manager = TALTANORUtility.GetManagerByType(typeof(IPolicyManager).Name) as IPolicyManager;
        Policy policy = manager.QueryPolicy(policyIdentifier);
        string frompage = Request["frompage"];
        // No frompage means the page was opened from the policy tree, so the path starts at the
        // tree's policy node.
        if ((frompage == null) || "".Equals(frompage))
        {
            Guid nodeIdByType = ControlTreeNodeUtility.GetNodeIdByType(ControlTreeNodeType.PolicyNode);
            string policyNodeId = nodeIdByType.ToString("N");
            serializerData.Add("nodepath", TALTANORUtility.GetNodepath(policyNodeId, policy.Name, "javascript:void(0);"));
        }
        else if ("groupproperty".Equals(frompage))
        {
            serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["groupid"], policy.Name, "javascript:void(0);"));
        }
        else if ("modelproperty".Equals(frompage))
        {
            IGroupManager manager2 = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            Guid groupsId = TALTANORUtility.StringToGuid(Request["modelid"]);
            Guid empty = Guid.Empty;
            // An absent or unreadable modelid gives Guid.Empty, in which case no breadcrumb is
            // added at all.
            if (!empty.Equals(groupsId))
            {
                ServerGroup group = manager2.QueryGroupById(groupsId);
                if (group != null)
                {
                    // The middle breadcrumb link reopens the model's setting view in edit mode,
                    // with the same parameters for the page and for its action.
                    string modellink = "javascript:openSettingView('Operating/GeneralModelSetting.aspx', 'Operating/Action/GeneralModelSettingAction.aspx',{ parameters : { 'action' : 'edit', 'id' : '" + group.Identifier.ToString("N") + "', 'groupid' : '" + Request["groupid"] + "' },actionParameters: {'action': 'edit', 'id' : '" + group.Identifier.ToString("N") + "', 'groupid' : '" + Request["groupid"] + "' } });";
                    serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["groupid"], group.Name, modellink, policy.Name, "javascript:void(0);"));
                }
            }
        }
        serializerData.Add("name", policy.Name);
        serializerData.Add("discription", policy.Description);
        // If GetSuppressValue caught a NullReferenceException it returns an empty list, so the [0]
        // index throws ArgumentOutOfRangeException; this is swallowed, and the suppress keys added
        // before the failure stay while the rest are missing.
        try
        {
            // The second argument is the seconds shown when the option is off: 180 for the two
            // activeness options, 60 for CPU load.
            List<string> esmSuppress = this.GetSuppressValue(policy, "ESMActivenessSuppress", "180");
            serializerData.Add("ESMActivenessSuppressChecked", esmSuppress[0]);
            serializerData.Add("ESMActivenessSuppress", esmSuppress[1]);
            List<string> vmSuppress = this.GetSuppressValue(policy, "VMActivenessSuppress", "180");
            serializerData.Add("VMActivenessSuppressChecked", vmSuppress[0]);
            serializerData.Add("VMActivenessSuppress", vmSuppress[1]);
            List<string> cpuSuppress = this.GetSuppressValue(policy, "CPULoadFailureSuppress", "60");
            serializerData.Add("CPULoadFailureSuppressChecked", cpuSuppress[0]);
            serializerData.Add("CPULoadFailureSuppress", cpuSuppress[1]);
        }
        catch (ArgumentOutOfRangeException)
        {
        }
        return serializerData;
    }


    /// <summary>
    /// Get suppress value.
    /// </summary>
    /// <param name="policy">policy</param>
    /// <param name="suppressName">suppress name</param>
    /// <param name="defaultValue">default value</param>
    /// <returns>suppress value</returns>
    private List <string> GetSuppressValue(Policy policy, string suppressName, string defaultValue)
    {
        // Holds two strings: the checkbox state ("true" or "false") and the seconds to show.
        List<string> result = new List<string>();
        try
        {
            // A stored value counts as on only when present, non-null, non-empty and not "0". For
            // example "300" gives ["true", "300"], while "0", "" or a missing key gives ["false",
            // defaultValue].
            if (policy.ExtendedParameters.ContainsKey(suppressName) && policy.ExtendedParameters[suppressName] != null && policy.ExtendedParameters [suppressName].Length > 0 && policy.ExtendedParameters [suppressName] != "0")
            {
                result.Add("true");
                result.Add(policy.ExtendedParameters[suppressName]);
            }
            else
            {
                result.Add("false");
                result.Add(defaultValue);
            }
        }
        catch (NullReferenceException)
        {
        }
        return result;
    }

    private List<ZenvoNor.Model.PolicySetting> GetResourceEventList(Guid policyIdentifier)
    {
        IPolicyManager manager = TALTANORUtility.GetManagerByType(typeof(IPolicyManager).Name) as IPolicyManager;
        // Only the dictionary's keys are used; the action orders attached to each setting are not
        // read here.
        Dictionary<ZenvoNor.Model.PolicySetting, PolicyActionOrder[]> dictionary = manager.GetPolicyActionOrder(policyIdentifier);
        List<ZenvoNor.Model.PolicySetting> list2 = new List<ZenvoNor.Model.PolicySetting>();
        foreach (ZenvoNor.Model.PolicySetting setting in dictionary.Keys)
        {
            list2.Add(setting);
        }
        return list2;
    }

    private void SavePolicy(Guid policyIdentifier)
    {
        IPolicyManager manager = TALTANORUtility.GetManagerByType(typeof(IPolicyManager).Name) as IPolicyManager;
        Policy policy = manager.QueryPolicy(policyIdentifier);
        // The policy is read first and then changed, so fields that the request does not carry
        // keep their stored values.
        policy.Name = Request["policyname"];
        policy.Description = Request["policyDiscription"];
        policy = this.SetPolicyExtendedParameters(policy);
        manager.UpdatePolicy(policy);
    }

    private Policy SetPolicyExtendedParameters(Policy policy)
    {
        // "0" is written when the checkbox is not "true" or the seconds field is empty, which
        // GetSuppressValue later reads back as off with its default seconds.
        string suppressValue = "0";
        if ("true".Equals(Request["checkboxCommon"]) && !string.IsNullOrEmpty(Request["secondsCommon"]))
        {
            // The submitted text is stored as it is; no check of its number or range happens here.
            suppressValue = Request["secondsCommon"];
        }
        // Updating an existing key and adding a missing one keeps exactly one entry per option;
        // Add alone would throw on a policy that already has the key.
        if (policy.ExtendedParameters.ContainsKey("ESMActivenessSuppress"))
        {
            policy.ExtendedParameters["ESMActivenessSuppress"] = suppressValue;
        }
        else
        {
            policy.ExtendedParameters.Add("ESMActivenessSuppress", suppressValue);
        }

        string vmSuppressValue = "0";
        if ("true".Equals(Request["checkboxVirtual"]) && !string.IsNullOrEmpty(Request["secondsVirtual"]))
        {
            vmSuppressValue = Request["secondsVirtual"];
        }
        if (policy.ExtendedParameters.ContainsKey("VMActivenessSuppress"))
        {
            policy.ExtendedParameters["VMActivenessSuppress"] = vmSuppressValue;
        }
        else
        {
            policy.ExtendedParameters.Add("VMActivenessSuppress", vmSuppressValue);
        }

        string cpuSuppressValue = "0";
        if ("true".Equals(Request["checkboxCPU"]) && !string.IsNullOrEmpty(Request["secondsCPU"]))
        {
            cpuSuppressValue = Request["secondsCPU"];
        }
        if (policy.ExtendedParameters.ContainsKey("CPULoadFailureSuppress"))
        {
            policy.ExtendedParameters["CPULoadFailureSuppress"] = cpuSuppressValue;
        }
        else
        {
            policy.ExtendedParameters.Add("CPULoadFailureSuppress", cpuSuppressValue);
        }
        return policy;
    }

    private void DeletePolicyOrder()
    {
        // Every item of the split string is turned into a Guid, so an item that cannot be read
        // still goes into the list, as whatever StringToGuid returns for it.
        string[] highPriorityIds = TALTANORUtility.StringSplit(Request["selected"]);
        List<Guid> list = new List<Guid>();
        foreach (string highPriorityId in highPriorityIds)
        {
            Guid item = TALTANORUtility.StringToGuid(highPriorityId);
            list.Add(item);
        }
        IPolicyManager manager = TALTANORUtility.GetManagerByType(typeof(IPolicyManager).Name) as IPolicyManager;
        manager.DeletePolicyOrder(list.ToArray());
    }

    private TALTANORTableView InitHandlerListTable(List<ZenvoNor.Model.PolicySetting> resourceEventList, string policyNodeId, string groupid, string modelid, string frompage)
    {
        TALTANORTableView view = new TALTANORTableView();
        // Five columns: reporter id, description, action order text, enabled state and the edit
        // image built in ConvertToCell.
        HandlerListTableModel model = new HandlerListTableModel(5, policyNodeId, groupid, modelid, frompage);
        // The object array and the row id array come from the same sorted list, so entry i of each
        // describes the same setting.
        model.SetObjects(resourceEventList.ToArray(), this.setRowId(resourceEventList));
        return TALTANORUtility.CreateTALTANORTableView(model);
    }

    private string[] setRowId(List<ZenvoNor.Model.PolicySetting> resourceEventList)
    {
        string[] array = new string[resourceEventList.Count];
        for (int i = 0; i < resourceEventList.Count; i++)
        {
            // Each row id is the setting's Identifier in "N" form, 32 hex digits without hyphens.
            array[i] = resourceEventList[i].Identifier.ToString("N");
        }
        return array;
    }

    /// <summary>
    /// Turns each PolicySetting into the table cells and keeps the request values needed to build
    /// the edit link of each row.
    /// </summary>
    private class HandlerListTableModel : TALTANORTableModel
    {
        private string policyNodeId;
        private string groupid;
        private string modelid;
        private string frompage;

        public HandlerListTableModel(int columnCount, string policyNodeId, string groupid, string modelid, string frompage) : base(columnCount)
        {
            this.policyNodeId = policyNodeId;
            // These three values come from the request and go inside single-quoted JavaScript
            // strings in the edit link, so they are escaped for that use; policyNodeId is a Guid
            // in "N" form and is stored as it is.
            this.groupid = HttpUtility.JavaScriptStringEncode(groupid);
            this.modelid = HttpUtility.JavaScriptStringEncode(modelid);
            this.frompage = HttpUtility.JavaScriptStringEncode(frompage);
        }

        /// <summary>
        /// Returns null for an object that is not a PolicySetting, and a blank cell for a column
        /// number outside 0 to 4.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            ZenvoNor.Model.PolicySetting setting = obj as ZenvoNor.Model.PolicySetting;
            if (setting != null)
            {
                switch (column)
                {
                    case 0:
                        cell = TALTANORTableCell.CreateTextCell(setting.ProviderId);
                        cell.SetSortValue(cell.text);
                        break;

                    case 1:
                        cell = TALTANORTableCell.CreateTextCell(setting.Description);
                        cell.SetSortValue(cell.text);
                        break;

                    case 2:
                        cell = TALTANORTableCell.CreateTextCell(setting.ActionOrderDescription);
                        cell.SetSortValue(cell.text);
                        break;

                    case 3:
                        // InvalidFlag set shows the localized "disable" text, otherwise "enable";
                        // the text itself is the sort value.
                        if (setting.InvalidFlag)
                        {
                            cell.text = Resources.Messages.Text_Disable;
                        }
                        else
                        {
                            cell.text = Resources.Messages.Text_Enable;
                        }
                        cell.SetSortValue(cell.text);
                        break;

                    case 4:
                        // Opens the handler edit view with the same parameter set for the page and
                        // for its action, so the handler page knows the policy, the setting and
                        // where the user came from.
                        cell.onclick = "javascript:openSettingView('Control/PolicyHandle.aspx', 'Control/Action/PolicyHandleAction.aspx', { parameters : { 'action' : 'edit', 'policynodeid' : '" + this.policyNodeId + "', " + "'policyid' : '" + setting.PolicyId.ToString("N") + "', " + "'id' : '" + setting.Identifier.ToString("N") + "', " + "'groupid' : '" + this.groupid + "'," + "'frompage' : '" + this.frompage + "', " + "'modelid' : '" + this.modelid + "'}," + "actionParameters :{ 'action' : 'edit', 'policynodeid' : '" + this.policyNodeId + "', " + "'policyid' : '" + setting.PolicyId.ToString("N") + "', " + "'id' : '" + setting.Identifier.ToString("N") + "', " + "'groupid' : '" + this.groupid + "'," + "'frompage' : '" + this.frompage + "', " + "'modelid' : '" + this.modelid + "'}});";
                        cell.src = Resources.Images.Img_Property;
                        cell.alt = Resources.Messages.Button_Edit;
                        cell.type = "image";
                        break;
                }
                return cell;
            }
            return null;
        }
    }
}
