/*
 * Answers requests for a category's detail page. "show" returns JSON with the breadcrumb, whether
 * the category has a resource pool or is a tenant, and which tab to open. "deleteTenant" and
 * "deleteCategory" both delete the group with the posted id and return without writing anything,
 * and any other action writes an empty table.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Resources;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor.Model;
using ZenvoNor;
using ZenvoNor.UniversalConnector;


public partial class Operation_Action_CategoryDetailAction : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable ht = new Hashtable();
        Guid categoryId = TALTANORUtility.StringToGuid(Request["id"]);
        switch (Request["action"])
        {

            case "show":
                // Show title with links
                ht.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                ht.Add("hasResourcePool", HasResourcePool(categoryId));
                ht.Add("isTenant", isTenant(categoryId));

                string tabPageId = "generaltab";
                // Coming from the topology view opens the integrated topology tab. After an
                // update, the tab last stored for this category in "categorydetailtabpanel" is
                // reused when one is recorded, and otherwise the general tab is the default.
                if (Request["from"] == "topology")
                {
                    tabPageId = "integratedtopologytab";
                }
                else if (Request["from"] == "update" && TALTANORUtility.GetSelectedTabPageId(categoryId, "categorydetailtabpanel") != null)
                {
                    tabPageId = TALTANORUtility.GetSelectedTabPageId(categoryId, "categorydetailtabpanel");
                }


                ht.Add("TabPageId", tabPageId);
                // Adds the key only when a non-empty value was supplied, so the client receives
                // that value here.
                if (!string.IsNullOrEmpty(Request["showResourcePool"]))
                {
                    ht.Add("showResourcePool", Request["showResourcePool"]);
                }
         
                break;


            case "deleteTenant":
            case "deleteCategory":
                ActionDeleteGroup(categoryId);
                return;
        }
        Response.Write(JsonSerializer.GetInstance().ToJson(ht));
    }

    /// <summary>
    /// 删除分组
    /// </summary>
    /// <param name="id"></param>
    private void ActionDeleteGroup(Guid id)
    {

        IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
       
        groupManager.DeleteGroup(id);
    }
   
    private Boolean HasResourcePool(Guid categoryId)
    {
        IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);

        // The tenant check looks at the top-level group of the category, not at the category
        // itself.
        ServerGroup serverGroup = groupManager.GetTopGroup(categoryId);
        //tenant category
        if (serverGroup.Type == ServerGroupType.Category && serverGroup.SubType == ServerGroupSubType.Organization)
        {
            return true;
        }


        // for operation category
        ResourcePoolSummary resourcePoolSummary = groupManager.GetResourcePoolSummary(categoryId, true);
        // A summary without a compound pool counts as no pool, the same as a null summary.
        if (resourcePoolSummary != null && resourcePoolSummary.ResourcePoolCompound != null)
        {
            return true;

        }
        return false;

    }

    private Boolean isTenant(Guid categoryId)
    {
        IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
        ServerGroup serverGroup = groupManager.QueryGroupById(categoryId);
        // Compares the sub-type's enum name as text, so only a group whose own sub-type is
        // Organization counts as a tenant; an id that finds no group returns false.
        if (serverGroup != null && "Organization" == serverGroup.SubType.ToString())
        {
            return true;
        }
        return false;
    }
    
}
