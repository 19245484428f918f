/*
 * Handles the add-policy dialog's requests. With action "show" it writes JSON holding the node
 * path and a combobox that lists "New" followed by the standard policy names. With action "add" it
 * builds a logical-group policy from the posted form and asks the policy manager to create it,
 * passing the chosen standard policy name unless "New" was picked. Page_Load sets the
 * policyManager field before dispatching, and both paths rely on it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebConsole.Serialize;
using System.Web.Profile;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor;
using System.Collections;
using System.Collections.Generic;
using WebConsole.Web.Util;
using WebConsole.Business;
using System.Collections.Concurrent;
using log4net;
using Policy = ZenvoNor.Model.Policy;

public partial class Control_Action_PolicyAddAction : TALTANORPage
{
    private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Control_Action_PolicyAddAction).Name);
    private IPolicyManager policyManager;

    /// <summary>
    /// Page_Load
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Get a reference to PolicyManager
        policyManager = TALTANORUtility.GetManagerByType(typeof(IPolicyManager).Name) as IPolicyManager;

        switch (Request["action"])
        {
            case "show":
                InitPage();
                break;
            case "add":
                NewPolicyOrCopyDefaultPolicy();
                break;
        }
    }

    private void InitPage()
    {
        Hashtable returnData = new Hashtable();

        // The added "add policy" node in the path gets this no-op script as its action.
        string dummyNullAction = "javascript:return void(0);";

        /* 階層構造＞ポリシーの追加 */
        string nodename = Resources.Messages.MenuItem_AddPolicy;
        returnData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"],nodename, dummyNullAction));

        // The combobox id "defaultpolicylist" is also the request key that
        // NewPolicyOrCopyDefaultPolicy reads, so the two must stay equal.
        returnData.Add("standardpolicys", this.CreatePolicyNameComboBox("defaultpolicylist"));
        Response.Write(JsonSerializer.GetInstance().ToJson(returnData));
    }

    private TALTANORMenu CreatePolicyNameComboBox(string comboBoxId)
    {
        string[] standardPolicyNames = this.policyManager.GetStandardPolicyNames();

        TALTANORMenu comboBox = new TALTANORMenu();
        comboBox.id = comboBoxId;          //Work item 2353: Duplicate IDs cannot be used for objects on the same hierarchy, even on DIVs.

        // "New" always comes first and is preselected. Its name and action both hold the localized
        // text that the add request later compares against.
        TALTANORMenuItem newMenu = new TALTANORMenuItem();
        newMenu.name = Resources.Messages.Text_New;
        newMenu.action = Resources.Messages.Text_New;
        newMenu.id = comboBoxId + "new";
        newMenu.selected = true;
        comboBox.Add(newMenu);

        if (standardPolicyNames != null)
        {
            for (int i = 0; i < standardPolicyNames.Length; i++)
            {
                string standardPlicyName = standardPolicyNames[i];
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.name = standardPlicyName;
                item.action = standardPlicyName;
                // Item ids are the combobox id plus the array index, e.g. "defaultpolicylist0". A
                // null name list logs an error and leaves only "New".
                item.id = comboBoxId + i.ToString();
                comboBox.Add(item);
            }
        }
        else
        {
            logger.Error("Return standard policy name is null");
        }
        return comboBox;
    }

    private void NewPolicyOrCopyDefaultPolicy()
    {
        string defaultPolicyName = Request["defaultpolicylist"];

        // new action
        Policy policy = new Policy();
        policy.Name = Request["policyname"];
        policy.Description = Request["policyDiscription"];
        policy.Type = PolicyType.LogicalGroup;
        // A selection equal to the "New" text, compared with the current culture and ignoring
        // case, becomes null, so CreatePolicy gets null instead of a policy name.
        if (defaultPolicyName.Equals(Resources.Messages.Text_New, StringComparison.CurrentCultureIgnoreCase))
        {
            defaultPolicyName = null;
        }

        Dictionary<string, string> extendedParameters = new Dictionary<string, string>();
        extendedParameters.Add("ESMActivenessSuppress", "180");   //init value is 180(minutes)
        extendedParameters.Add("VMActivenessSuppress", "180");    //init value is 180(minutes)
        extendedParameters.Add("CPULoadFailureSuppress", "60");   //init value is 60(minutes)
        // Clearing first leaves exactly these three entries, whatever the new Policy started with.
        policy.ExtendedParameters.Clear(); foreach (KeyValuePair<string, string> item in extendedParameters) policy.ExtendedParameters.Add(item.Key, item.Value);
        
        // Create new policy or copy standard policy.
        policyManager.CreatePolicy(policy, defaultPolicyName);
    }
}
