/*
 * Backs the group and rack setting form. Without a "submit" value, Page_Load answers with JSON for
 * the form: the node path, plus the current name and description when editing. With "submit", the
 * "action" prefix decides between creating a group under the "id" node and updating the group that
 * "id" names, and nothing is written back. In both paths the root tree node id is turned into
 * Guid.Empty.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ZenvoNor.Model;
using WebConsole.Perspective.Common;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web;
using WebConsole.Web.Util;
using WebConsole.Perspective.Resource;


public partial class Resource_Machine_Action_ResourceGroupSettingAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
	  protected void Page_Load(object sender, EventArgs e)
    {
        // Any non-empty "submit" value counts as a submission.
        if (string.IsNullOrEmpty(Request["submit"]))
        {
            Initialize();            
        }
        else
        {
            Execute();            
        }

    }

	  private void Initialize()
    {
        Hashtable serializerData = new Hashtable();
        // Prefix checks let "addgroup" and "addrack" share one path; a missing action makes
        // StartsWith throw NullReferenceException.
        if (Request["action"].StartsWith("edit"))
        {
            Guid id = ConvertToGuid(Request["id"]);
            PhysicalGroup group = GetPhysicalGroupById(id);
            serializerData.Add("name", group.Name);
            serializerData.Add("description", group.Description);
            serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
        }
        else if (Request["action"].StartsWith("add"))
        {
            serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], (String)GetGlobalResourceObject("Messages", "Text_New"), "javascript:return void(0);"));            
        }

        // An action that starts with neither prefix writes the empty table.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    private void Execute()
    {
        if (Request["action"].StartsWith("edit"))
        {
            UpdateGroup();
        }
        else if (Request["action"].StartsWith("add"))
        {
            AddGroup();
        }
        
    }

    private void AddGroup()
    {
        PhysicalGroup group = new PhysicalGroup();
        group.Name = Request["name"];
        group.Description = Request["description"];
        group.ManagedStatus = ZenvoNor.ManagedStatus.Managed; 
        // An "add" action other than these two leaves Type at the PhysicalGroup default.
        if ("addgroup".Equals(Request["action"]))
        {
            group.Type = ZenvoNor.PhysicalGroupType.UserSetting;
        }
        else if ("addrack".Equals(Request["action"]))
        {
            group.Type = ZenvoNor.PhysicalGroupType.Rack;
        }

        string rootID = TreeNodeIdUtility.GetNodeIdByType(1);
        IPhysicalGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;
        // Raw string check against the root id: the root gets Guid.Empty as parent, and any other
        // id is converted to a Guid.
        if (!Request["id"].Equals(rootID))
        {
            manager.CreateResource(group, Guid.Empty, ConvertToGuid(Request["id"]));
        }
        else
        {
            manager.CreateResource(group, Guid.Empty, Guid.Empty);
        }
    }

    private void UpdateGroup()
    {
        Guid id = ConvertToGuid(Request["id"]);
        PhysicalGroup group = GetPhysicalGroupById(id);
        group.Name = Request["name"];
        group.Description = Request["description"];

        IPhysicalGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;
        // The current parent is looked up and passed back, so an update changes name and
        // description without moving the group.
        PhysicalGroup parentGroup = manager.GetParentResourceByPhysicalGroupId(id);
        manager.UpdateResource(group, Guid.Empty, parentGroup.Identifier);
    }

    private PhysicalGroup GetPhysicalGroupById(Guid id)
    {
        IPhysicalGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;
        PhysicalGroup group = null;
        group = groupManager.QueryResource(id);
        return group;
    }
	   /// <summary>
    /// 文字列のIDをGuidに変換します。
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private Guid ConvertToGuid(string id)
    {
        Guid sid = new Guid();
        sid = TALTANORUtility.StringToGuid(id);
        return sid;
    }

    #region log4net object
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Resource_Machine_Action_ResourceGroupSettingAction).Name);
    #endregion


}
