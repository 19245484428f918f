/*
 * Answers the integrated-topology tab of a category. On "show" it parses the "id" request value.
 * If that id names a server group of subtype Organization, it asks for the topology as a Tenant
 * node; otherwise it asks for it as a Category node. The result is written as JSON. Any other
 * action writes no response.
 */
using System;
using System.Collections;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;

using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Web.Util;
using ServerGroup = ZenvoNor.Model.ServerGroup;


public partial class Operating_Action_CategoryTabAction_CategoryIntegratedTopologyAction : TALTANORPage
{
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {

        switch (Request["action"])
        {
            case "show":
                Hashtable serializerData = new Hashtable();
                Guid categoryId = TALTANORUtility.StringToGuid(Request["id"]);

                // Only the node type differs between the two branches. The same id is passed
                // either way.
                if (IsTenant(categoryId))
                {
                    serializerData.Add("taltanorIntegratedTopology", IntegratedTopologyUtility.GetTALTANORIntegratedTopology(categoryId, IntegratedTopologyNodeType.Tenant));
                }
                else
                {
                    serializerData.Add("taltanorIntegratedTopology", IntegratedTopologyUtility.GetTALTANORIntegratedTopology(categoryId, IntegratedTopologyNodeType.Category));
                }
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                break;
        }
    }

    /// <summary>
    /// Returns false when no group is found for the id, so an unknown id is treated as a category.
    /// </summary>
    private bool IsTenant(Guid groupId)
    {
        IGroupManager manager
            = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        ServerGroup group = manager.QueryGroupById(groupId);
        if (null != group && (group.SubType).Equals(ZenvoNor.ServerGroupSubType.Organization))
        {
            return true;
        }
        return false;
    }
}
