/*
 * Serves one policy action's detail as JSON. With action=show it finds the action named by the
 * policyid, eventid and policyactionid request values, then builds a breadcrumb path, a two-column
 * table of the action's editable string parameters, and its condition and order. With action=edit
 * it stores the posted condition and parameter values and saves the action through the policy
 * manager. Both branches locate the action through GetCurrentAction. Results collect in
 * serializerData and nodepathList during one request, and Page_Load writes serializerData after
 * the branch finishes.
 */
using System;
using System.Linq;
using System.Collections;
using System.Web;

using System.Collections.Generic;
using WebConsole.Business;
using WebConsole.Serialize;
using ZenvoNor.DataAccess;
using WebConsole.Web.Util;

using WebConsole.Perspective.Resource;
using ZenvoNor.Model;
using ZenvoNor;
using PolicyParameters = ZenvoNor.Model.PolicyParameters;
using Policy = ZenvoNor.Model.Policy;

public partial class Control_Action_PolicyActionDetailAction : TALTANORPage  {
    private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Control_Action_PolicyActionDetailAction).Name);
    private IPolicyManager policyManager;
    /// <summary>
    /// Filled by InitPage and InitNodePath. Hashtable.Add throws on a duplicate key, so each key
    /// may be added only once per request.
    /// </summary>
    private Hashtable serializerData = new Hashtable();
    /// <summary>
    /// Each entry is a two-item list of display name and javascript link, kept in push order, for
    /// TALTANORUtility.GetNodepath.
    /// </summary>
    private List<List<string>> nodepathList = new List<List<string>>();
    /// <summary>
    /// Turns PolicyParameters rows into cells. Column 0 is the description as text, and column 1 is
    /// a container holding one textarea with the parameter value.
    /// </summary>
    private class PolicyParameterTableModel : TALTANORTableModel {
        private string actionName;
        public PolicyParameterTableModel(int columnCount, string actionName)
            : base(columnCount) {
            this.actionName = actionName;
        }
    
        /// <summary>
        /// Any column other than 0 or 1 comes back as an empty cell. If obj is not a
        /// PolicyParameters, both cases throw when they dereference it.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column) {
            TALTANORTableCell taltanorCell = new TALTANORTableCell();
            PolicyParameters policyParameters = obj as PolicyParameters;
            switch (column) {
                // Name  
                case 0:
                    taltanorCell.text = policyParameters.Description;
                    taltanorCell.type = "text";
                    taltanorCell.css = null;
                    break;
                // Val  
                case 1:
                    taltanorCell.type = "container";
                    TALTANORTableCell child = new TALTANORTableCell();
                    child.type = "textarea";
                    child.text = policyParameters.Parameter;
                    // Only the Content parameter of the PvmReportMail action gets a four-row
                    // textarea. Every other parameter gets one row.
                    if("PvmReportMail".Equals(actionName) && "Content".Equals(policyParameters.Description)) {
                        child.rowsSpan = "4";
                    } else {
                        child.rowsSpan = "1";
                    }
                    // The textarea name is the identifier in "N" form (32 hex digits, no hyphens)
                    // plus "_name". EditParas reads the posted value back under exactly this key,
                    // so both must change together.
                    child.name = policyParameters.Identifier.ToString("N") + "_name";
                    child.id = policyParameters.Identifier.ToString("N") + "_Id";
                    taltanorCell.cells = new TALTANORTableCell[] { child };
                    break;
            }
            return taltanorCell;
        }
    }
    protected void Page_Load(object sender, EventArgs e) {
        // The manager is looked up on every request, before either branch needs it.
        policyManager=TALTANORUtility.GetManagerByType(typeof(IPolicyManager).Name) as IPolicyManager; 
        switch(Request["action"]) {           
            case "show":
                InitPage();
                break;
            case "edit":                
                EditParas();
                break;
            // An unknown or missing action returns early, and nothing is written to the response.
            default:  
                return;
        }
        // After edit, nothing has been added to serializerData, so only the serialized empty table
        // is written.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }
    private void EditParas() {
        string condition = Request["condition"];
        string rowIds = Request["rowIds"];   
        string[] rowIdArray = null;
        if (!string.IsNullOrEmpty(rowIds)) {
            // The ids are expected in the same Guid "N" form that getparametersRowId produced for
            // the table rows.
            rowIdArray = TALTANORUtility.StringSplit(rowIds);
        }
        //Get the current PolicyActionOrder 
        PolicyActionOrder targetPolicyActionOrder = GetCurrentAction();
        // GetCurrentAction returns null when the ids match no action, so this branch needs valid
        // ids. The first action (ActionIndex 0) always gets an empty condition, as does a request
        // without one. Otherwise the posted text is stored as is.
        if (!string.IsNullOrEmpty(condition)) {
            if (targetPolicyActionOrder.PolicyAction.ActionIndex == 0) {
                targetPolicyActionOrder.PolicyAction.Condition = "";
            } else {
                targetPolicyActionOrder.PolicyAction.Condition = condition;
            }
        } else {
            targetPolicyActionOrder.PolicyAction.Condition = "";
        }
        //Parameters
        if (rowIdArray != null) {
            // For each posted id, every parameter is scanned. A posted id that matches no
            // parameter is ignored. A matched parameter whose textarea value is absent from the
            // request gets null.
            for (int i = 0; i < rowIdArray.Length; i++) {
          for(int j=0;j<targetPolicyActionOrder.Parameters.Count;j++){
                   if(targetPolicyActionOrder.Parameters[j].Identifier.ToString("N").Equals(rowIdArray[i])){
                     string parameter_name = rowIdArray[i] + "_name";
                     string parameter = Request[parameter_name];                     
                     targetPolicyActionOrder.Parameters[j].Parameter=parameter;
                }  
            }
        }
    }
      // The save runs even when no rowIds were posted, so a condition change alone is persisted.
      policyManager.UpdatePolicyAction(targetPolicyActionOrder);     
    }
   
    private void InitPage() {
        // InitNodePath runs first and adds "nodepath" only when the policy exists.
        InitNodePath();
        //Get the current PolicyActionOrder 
        PolicyActionOrder tempPolicyActionOrder = GetCurrentAction();
        TALTANORTableView parameterTable = new TALTANORTableView();
        // The column count of 2 matches the two cases in ConvertToCell. The helper also removes
        // non-editable parameters from this action's Parameters collection itself.
        parameterTable = InitActionParaListTable(tempPolicyActionOrder.Parameters, 2, tempPolicyActionOrder.PolicyAction.Action);
        serializerData.Add("paralist", parameterTable);
        serializerData.Add("action", tempPolicyActionOrder.PolicyAction.Action);
        serializerData.Add("actionName", tempPolicyActionOrder.PolicyAction.Description);
        serializerData.Add("actionIndex", tempPolicyActionOrder.PolicyAction.ActionIndex);
        // With a blank or missing label, order is the ActionIndex. Otherwise it is the label
        // parsed as an integer plus one, for example "2" gives 3. A non-numeric label makes
        // Int32.Parse throw.
        if (tempPolicyActionOrder.PolicyAction.ConditionLabel == null || string.IsNullOrEmpty(tempPolicyActionOrder.PolicyAction.ConditionLabel.Trim())) {
            serializerData.Add("order", tempPolicyActionOrder.PolicyAction.ActionIndex);
        } else {
            serializerData.Add("order",Int32.Parse(tempPolicyActionOrder.PolicyAction.ConditionLabel)+1);
        }
        String condition = GetCondition(tempPolicyActionOrder.PolicyAction);
        serializerData.Add("condition", condition);
        // The three pre-registration conditions get no otherCondition. A first action always
        // reaches this point as SERIAL_WHENEVER_PREVIOUS_ENDS, so it does get a description.
        if(!"PRE_REGISTRATION_ENDS".Equals(condition)
            && !"SERIAL_PRE_REGISTRATION_ENDS_NORMALLY".Equals(condition)
                 && !"SERIAL_PRE_REGISTRATION_ENDS_ABNORMALLY".Equals(condition)) {
            String otherCondition = GetDescriptionByCondition(condition);
            serializerData.Add("otherCondition", otherCondition);        
        }
    }
    private String GetCondition(ZenvoNor.Model.PolicyAction policyAction) {
        String condition = policyAction.Condition;
        // An empty stored condition is shown as SERIAL_PRE_REGISTRATION_ENDS_NORMALLY.
        if(string.IsNullOrEmpty(condition)) {
            condition = PolicyActionCondition.SERIAL_PRE_REGISTRATION_ENDS_NORMALLY.ToString();
        }
        // The first action overrides any stored value, which matches EditParas clearing the first
        // action's condition.
        if(policyAction.ActionIndex == 0) {
           condition=PolicyActionCondition.SERIAL_WHENEVER_PREVIOUS_ENDS.ToString();
        }
        
        return condition;
    }
    /// <summary>
    /// Convert condition to description that can show for site
    /// </summary>
    private String GetDescriptionByCondition(String condition) {
        // A string that names no enum member is returned unchanged. So is a member that none of
        // the four cases below handles.
        if(Enum.IsDefined(typeof(PolicyActionCondition), condition)) {
            PolicyActionCondition policyActionCondition = (PolicyActionCondition)Enum.Parse(typeof(PolicyActionCondition), condition, true);
            switch(policyActionCondition) {
                case PolicyActionCondition.SERIAL_PREVIOUS_ENDS_NORMALLY:
                    return Resources.Messages.Text_Condition_Success + ": " + Resources.Messages.Text_SERIAL_PREVIOUS_ENDS_NORMALLY;
                case PolicyActionCondition.SERIAL_PREVIOUS_ENDS_ABNORMALLY:
                    return  Resources.Messages.Text_Condition_Failed + ": " + Resources.Messages.Text_SERIAL_PREVIOUS_ENDS_ABNORMALLY;
                case PolicyActionCondition.PARALLEL:
                    return Resources.Messages.Text_Condition_Parallel + ": " + Resources.Messages.Text_PARALLEL;
                case PolicyActionCondition.SERIAL_WHENEVER_PREVIOUS_ENDS:
                    return Resources.Messages.Text_Condition_Absolute + ": " + Resources.Messages.Text_SERIAL_WHENEVER_PREVIOUS_ENDS;
            }
        }
        return condition;
    }
    /// <summary>
    /// Reads the three request ids, scans the policy's settings for the one whose Identifier equals
    /// eventid, then scans that setting's orders for the action id.
    /// </summary>
    private ZenvoNor.DataAccess.PolicyActionOrder GetCurrentAction() {
        Guid policyguid = TALTANORUtility.StringToGuid(Request["policyid"]);
        Guid policyActionGuid = TALTANORUtility.StringToGuid(Request["policyactionid"]);
        Guid policySettingGuid = TALTANORUtility.StringToGuid(Request["eventid"]);
        PolicyActionOrder targetPolicyActionOrder=null;
        //From policy get the current PolicyActionOrder
        Dictionary<ZenvoNor.Model.PolicySetting, PolicyActionOrder[]> policyActionOrderDictionary = policyManager.GetPolicyActionOrder(policyguid);
        foreach (KeyValuePair<ZenvoNor.Model.PolicySetting, PolicyActionOrder[]> kvp in policyActionOrderDictionary) {
            Guid guidFromPolicy = kvp.Key.Identifier;
            if (guidFromPolicy.Equals(policySettingGuid)) {
                foreach (PolicyActionOrder policyActionOrderFromPolicySetting in kvp.Value) {
                    if (policyActionOrderFromPolicySetting.PolicyAction.Identifier.Equals(policyActionGuid)) {
                        targetPolicyActionOrder = policyActionOrderFromPolicySetting;
                        break;
                    }
                }
                // The search stops at the first matching setting whether or not an action inside
                // it matched. It returns null if nothing matched.
                break;
            }
        }
        return targetPolicyActionOrder;
    }
    
    private void InitNodePath() {
        Guid policyguid = TALTANORUtility.StringToGuid(Request["policyid"]);
        Guid policyActionGuid = TALTANORUtility.StringToGuid(Request["policyactionid"]);
        Guid policySettingGuid = TALTANORUtility.StringToGuid(Request["eventid"]);
        Policy policy = policyManager.QueryPolicy(policyguid);
        if (policy != null) {
            // Nothing is added when the policy lookup returns null.
            string actionName = (string)GetGlobalResourceObject("Messages", "Text_PolicyHandlerSettingEdit"); ;
            string frompage = Request["frompage"];
            string groupid = Request["groupid"];
            string modelid = Request["modelid"];
            string radio = Request["radio"];
            string parentNodeId = groupid;
            Guid rootPolicyNodeId = ControlTreeNodeUtility.GetNodeIdByType(ControlTreeNodeType.PolicyNode);
            string rootpolicystr = rootPolicyNodeId.ToString("N");
            // pd, gd and hd are unterminated fragments of a JavaScript object literal.
            // PushNodepathItem closes each with "'}". For example, pd ends up as
            // 'action':'showdetail','id':'<policy>','policynodeid':'<root>'.
            string pd = "'action':'showdetail','id':'" + policyguid.ToString("N") + "','policynodeid':'" + rootpolicystr;
            // groupid, modelid and radio come straight from the request and are
            // JavaScript-string-encoded before being embedded. frompage is appended only after it
            // has equalled one of two literals.
            string groupidJs = HttpUtility.JavaScriptStringEncode(groupid);
            string modelidJs = HttpUtility.JavaScriptStringEncode(modelid);
            string radioJs = HttpUtility.JavaScriptStringEncode(radio);
            string gd = "'action':'edit','id':'" + modelidJs + "','groupid':'" + groupidJs;
            string hd = "'action':'edit',id:'" + policySettingGuid.ToString("N") + "','policyid':'" + policyguid.ToString("N") + "','radio':'" + radioJs;
            // The breadcrumb parent defaults to the group and falls back to the root policy node
            // when frompage is missing or empty.
            if (frompage == null || "".Equals(frompage)) {
                parentNodeId = rootpolicystr;
            }
            if ("groupproperty".Equals(frompage)) {
                pd += "','frompage':'" + frompage + "','groupid':'" + groupidJs;
                hd += "','frompage':'" + frompage + "','groupid':'" + groupidJs;              
            }
            if ("modelproperty".Equals(frompage)) {
                IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                Guid modelidGuid = TALTANORUtility.StringToGuid(modelid);
                Guid emptyGuid = Guid.Empty;
                // The model crumb and the model ids are added only when modelid yields a non-empty
                // Guid.
                if (!emptyGuid.Equals(modelidGuid)) {
                    ZenvoNor.Model.ServerGroup modelGroup = groupManager.QueryGroupById(modelidGuid);
                    pd += "','frompage':'" + frompage + "','groupid':'" + groupidJs + "','modelid':'" + modelidJs;
                    hd += "','frompage':'" + frompage + "','groupid':'" + groupidJs + "','modelid':'" + modelidJs;
                    PushNodepathItem(modelGroup.Name, "GeneralModelSetting", gd);
                }

            }       
            // Push order sets breadcrumb order: optional model, policy, handler settings, then
            // this page.
            PushNodepathItem(policy.Name, "PolicySetting", pd);
            PushNodepathItem(actionName, "PolicyHandle", hd);         
            PushNodepathItem((string)GetGlobalResourceObject("Messages", "Text_PolicyActionDetail"), "PolicyActionDetail", "");
            serializerData.Add("nodepath",TALTANORUtility.GetNodepath(parentNodeId, nodepathList));
        }
    }    
    /// <summary>
    /// Builds an openSettingView link for a known page. para is inserted twice, once as parameters
    /// and once as actionParameters, each closed with "'}".
    /// </summary>
    private void PushNodepathItem(string nodeName, string page, string para) {   
        string link = "javascript:return void(0);";
        switch(page) {
            case "GeneralModelSetting":
                link = "javascript:openSettingView('Operating/GeneralModelSetting.aspx','Operating/Action/GeneralModelSettingAction.aspx',{parameters:{"
                        + para + "'},"
                        + "actionParameters: {"
                        + para
                        + "'}});";
                break;
            case "PolicySetting":
                link = "javascript:openSettingView('Control/PolicySetting.aspx','Control/Action/PolicySettingAction.aspx',{parameters:{"
                        + para + "'},"
                        + "actionParameters:{"
                        + para
                     + "'}});";
                break;
            case "PolicyHandle":
                link = "javascript:openSettingView('Control/PolicyHandle.aspx','Control/Action/PolicyHandleAction.aspx',{parameters:{"
                        + para + "'},"
                        + "actionParameters:{"
                        + para
                      + "'}});";
                break;
            case "PolicyActionDetail":
                // The last crumb is the current page, so it keeps the inert void link.
                break;
            default:
                // An unknown page name adds no crumb at all.
                return;
        }
        List<string> item = new List<string>();
        item.Add(nodeName);
        item.Add(link);
        nodepathList.Add(item);
    }   
    /// <summary>
    /// Removes every parameter whose type is not EditableString from the passed collection itself.
    /// After each removal, i is stepped back so the element shifted into slot i is still checked.
    /// For example, types [Editable, Other, Other, Editable] leave [Editable, Editable].
    /// </summary>
    private static TALTANORTableView InitActionParaListTable(PolicyParametersCollection parameters, int columnCount, String actionName) {
        int i;
        for (i = 0; i < parameters.Count; i++) {
            PolicyParameters policyParameters = parameters[i];
            if (!policyParameters.Type.Equals(PolicyParametersType.EditableString)) {
                parameters.Remove(policyParameters);
                i--;
            }    
        }
          
        TALTANORTableView preset = new TALTANORTableView();
        PolicyParameterTableModel model = new PolicyParameterTableModel(columnCount,actionName);
        // The row ids are built from the filtered list, so they line up index for index with the
        // objects.
        model.SetObjects(parameters.ToArray() as PolicyParameters[], getparametersRowId(parameters.ToList()));
        preset = TALTANORUtility.CreateTALTANORTableView(model);
        return preset;
    }
    /// <summary>
    /// Returns a parallel array in which index i holds parameter i's identifier in "N" form. This
    /// is the form EditParas compares against in rowIds.
    /// </summary>
    private static string[] getparametersRowId(List<PolicyParameters> parameters) {
        string[] ret = new string[parameters.Count];
        for (int i = 0; i < parameters.Count; i++) {
            ret[i] = parameters[i].Identifier.ToString("N");
        }
        return ret;
    }
}
