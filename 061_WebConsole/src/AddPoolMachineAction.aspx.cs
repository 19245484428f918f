/*
 * Serves JSON for a page that moves unused machines into a group's resource pool, and branches on
 * the "action" request value. "show" lists the subgroups of the requested id as a selector. It
 * picks the first option's group and returns that group's unused-machine table, the breadcrumb and
 * a page-size selector. "modelchanged" returns only the table for a newly chosen group, and
 * "submit" assigns the posted machine ids to the chosen group without writing a response.
 * Page_Load sets the shared groupManager field before any branch, and InitMachineListTable relies
 * on it.
 */
using System;
using System.Linq;
using System.Collections;
using System.Web;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using log4net;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;

/// <summary>
/// 资源池管理 action 页面
/// </summary>
public partial class Operating_Action_AddPoolMachineAction : TALTANORPage
{
    /// <summary>
    /// 页面动作
    /// </summary>
    private string action;

    /// <summary>
    /// Set at the start of every request in Page_Load; InitMachineListTable reads it, so that
    /// method cannot run before this assignment.
    /// </summary>
    public IGroupManager groupManager;

    /// <summary>
    /// 页面加载
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        action = Request["action"];
        groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        if ("show".Equals(action))
        {
            Guid machineId = TALTANORUtility.StringToGuid(Request["id"]);
            Hashtable action_data = new Hashtable();

            TALTANORMenu nodePath = TALTANORUtility.GetNodepath(Request["id"], Resources.Messages.MenuItem_AddPoolMachine,"");
            action_data.Add("nodepath", nodePath);
            action_data.Add("pagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox", Request["pagesize"], "Operting", "AddPoolMachine.MachineList.PageSizes"));

            ServerGroupCollection modelList = groupManager.EnumerateSubGroup(machineId);
            modelList.Sort(TALTANORComparison.ServerGroupByName);
            //model and 31treenode binding
            TALTANORMenu modelSelectCB = CreateModelSelectCombBox(modelList);

            action_data.Add("modelcombobox", modelSelectCB);            

            // The selector is rebuilt here only to read its first option. Container subgroups are
            // left out and the unassigned option is appended last, so this is the first
            // non-container subgroup by name, or the unassigned option when there is none.
            string firstAction = CreateModelSelectCombBox(modelList).menuitems[0].action;
            // Non-container option actions begin with the 32 hex digits of the group id in "N"
            // form, followed by the name, so the first 32 characters give back the id. A shorter
            // action, such as the empty value left when no container subgroup exists, yields
            // Guid.Empty.
            Guid containId = firstAction.Length >= 32 ? TALTANORUtility.StringToGuid(firstAction.Substring(0, 32)) : Guid.Empty;
            action_data.Add("machinelisttable", InitMachineListTable(containId));
            //if container only one ,no arrow to display menu
            if (modelList!=null&&modelList.Count==1)
            {
                action_data.Add("hidemodelcombobox", true);
            }
            Response.Write(JsonSerializer.GetInstance().ToJson(action_data));

            return;
        }


        if ("modelchanged".Equals(action))
        {
            Hashtable action_data = new Hashtable();
            // the model combobox is changed the deatail of table also changed
            Guid modelid = new Guid(Request["modelid"]);
            action_data.Add("machinelisttable", InitMachineListTable(modelid));


            Response.Write(JsonSerializer.GetInstance().ToJson(action_data));

            return;
        }

        if ("submit".Equals(action))
        {
            Guid groupto = new Guid(Request["modelid"]);

            Guid[] machineids = TALTANORUtility.StringToGuidArray(Request["machineids"]);

            // Nothing is written after the assignment, so the client receives an empty body.
            groupManager.ResourceToGroupPool(groupto, machineids);

            return ;
        }
    }

    /// <summary>
    /// init the table of group existing machine
    /// </summary>
    /// <param name="serverGroupId">model id can be a container or a common group</param>
    /// <returns>sscsereial table view</returns>
    private TALTANORTableView InitMachineListTable(Guid serverGroupId)
    {
        MachineDetailCollection machines = groupManager.EnumerateUnusedMachineDetail(serverGroupId);

        int selectPageSize = TALTANORUtility.GetCurrentPageSize(Request["pagesize"], "Operting", "AddPoolMachine.MachineList.PageSizes");
        // Only unused machines under the given group are listed; a null collection stays null
        // through the conditional access.
        TALTANORTableView taltanorTableView = MachineUtility.InitMachineListTable(machines?.ToList(), selectPageSize,false);
        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        sorter.SetModel(taltanorTableView.tableModel);
        taltanorTableView.tableModel.SetSorter(sorter);
        // The table is sorted on column 0 before it is saved under "machinelisttable", so the
        // stored view and the returned one share that order.
        taltanorTableView.tableModel.Sort(0, true);
        TALTANORUtility.SaveDetailTableView(taltanorTableView, "machinelisttable");
        return taltanorTableView;
        
    }
    //create model comboboxes
    private TALTANORMenu CreateModelSelectCombBox(ServerGroupCollection modelList)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "modelcombobox";

        string tencentvalue = string.Empty;
        if (modelList != null)
        {
            
            for(int i=0;i<modelList.Count;i++)
            {
                // Container subgroups do not become options. When several exist, only the last
                // one's id is kept, and it becomes both the id and the action of the unassigned
                // option appended at the end.
                if(modelList[i].SubType == ServerGroupSubType.Container)
                {
                    tencentvalue = TALTANORUtility.GuidToString(modelList[i].Identifier);
                }
                else
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
                    item.name = modelList[i].Name;
                    item.action = modelList[i].Identifier.ToString("N") + modelList[i].Name;
                    item.id = modelList[i].Identifier.ToString("N");
                    menu.Add(item);
                }
            }
            
        }
        // This is appended even when modelList is null, so the menu is never empty and
        // menuitems[0] always exists.
        TALTANORMenuItem notAssging = new TALTANORMenuItem();
        notAssging.action = tencentvalue;
       
        notAssging.name = Resources.Messages.Text_Not_Assigning;
       
        notAssging.id = tencentvalue;
        
        
        menu.Add(notAssging);
        return menu;
        
    }

    private static ILog logger = LogManager.GetLogger(typeof(Operating_Action_AddPoolMachineAction).Name);
}
