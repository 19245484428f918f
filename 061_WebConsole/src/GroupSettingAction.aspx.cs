/*
 * Serves a group settings form through a single page. A request without a "submit" value gets a
 * JSON object of initial form data, and a request with it creates or updates a server group. Both
 * paths branch on the "action" request value: edit actions load the group named by "id", while add
 * actions treat "id" as the parent. Initialize and initResourcePoolItemsData fill one Hashtable
 * that is serialized once at the end, and Execute sends additions to AddGroup and edits to
 * UpdateGroup. SetResourcePoolValue is shared by both write paths for category groups and copies
 * pool, tenant, DPM manager and balance fields from the form onto the group.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ZenvoNor;
using ZenvoNor.Model;
using System.Collections;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;

public partial class Operating_Action_GroupSettingAction : TALTANORPage
{
	protected void Page_Load(object sender, EventArgs e)
	{
		// An empty or missing "submit" value means the form is being opened, so only initial data
		// is written and Execute never runs.
		if (string.IsNullOrEmpty(Request["submit"])) {
			Initialize();
			return;
		}
		Execute();
		// After a submit, the response body is a single space rather than JSON.
		Response.Write(" ");
	}

	/// <summary>
	/// 初始化页面
	/// </summary>
	private void Initialize()
	{
		// Each key becomes a JSON property name. Hashtable.Add throws on a duplicate key, so every
		// branch below adds each key at most once.
		Hashtable dataSerializer = new Hashtable();
		String message = null;
		if ("editgroup".Equals(Request["action"]) ||
		    "editcategory".Equals(Request["action"]) ||
		    "edittenant".Equals(Request["action"])) {
			IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof (IGroupManager).Name) as IGroupManager;
			Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);
			// In edit actions "id" names the group itself, and its default model supplies the
			// current machine type selection.
			var group = groupManager.QueryGroupById(groupId);
			ServerGroup model = ModelUtility.GetDefaultModel(groupId);

			dataSerializer.Add("groupname", group.Name);
			dataSerializer.Add("groupdescription", group.Description);
			dataSerializer.Add("machinetype", ModelUtility.InitMachineTypeListCombobox(model.Type.ToString()));
			// When the group has a management id, the tenant id is sent together with the
			// "isDisabled" flag.
			if (GroupUitlity.ManagementIdIsExist(group)) {
				dataSerializer.Add("resourceManagementId", group.TenantId);
				dataSerializer.Add("isShowed", true);
				dataSerializer.Add("isDisabled", true);
			}

			//edit resource pool,dpm manager
			if ("editcategory".Equals(Request["action"]) || "edittenant".Equals(Request["action"])) {
				// false marks this as an edit rather than a creation when the pool list is built.
				initResourcePoolItemsData(dataSerializer, group, groupId, false);
				dataSerializer.Add("hideMachineType", true);

			}
			dataSerializer.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));

		}
		else if (Request["action"] == "updateostypecombox") {
			// Only the OS type list is returned here, rebuilt for the posted machine type. The OS
			// type argument is always WindowsServer.
			ServerGroupType serverGroupType = (ServerGroupType) TALTANORUtility.ConvertStringToEnum(typeof (ServerGroupType), Request["machineType"]);
			dataSerializer.Add("ostypelist", HostProfileUtility.initOSTypeComboxinOperatingView(OperatingSystemType.WindowsServer, serverGroupType));

		}
		else {
			// message labels the new, not yet saved node in the node path.
			message = (string) GetGlobalResourceObject("Messages", "Text_New");

			//show os type
			if ("addgroup".Equals(Request["action"])) {
				// When CheckVPCC is true, the OS list is built for WindowsClient on VM and a
				// "vpcc" flag is added; otherwise it is built for WindowsServer with an Unknown
				// group type.
				if (TALTANORUtility.CheckVPCC()) {
					dataSerializer.Add("ostypelist", HostProfileUtility.initOSTypeComboxinOperatingView(OperatingSystemType.WindowsClient, ServerGroupType.VM));
					dataSerializer.Add("vpcc", true);
				}
				else {
					dataSerializer.Add("ostypelist", HostProfileUtility.initOSTypeComboxinOperatingView(OperatingSystemType.WindowsServer, ServerGroupType.Unknown));
				}
				dataSerializer.Add("machinetype", ModelUtility.InitMachineTypeListCombobox("Physical"));
			}

			//set resource pool,dpm manager
			if ("addcategory".Equals(Request["action"]) || "addtenant".Equals(Request["action"])) {
				IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof (IGroupManager).Name) as IGroupManager;
				// Here "id" is the parent. If no group is found, "isShowed" is true for a tenant
				// and false for a category.
				var group = groupManager.QueryGroupById(TALTANORUtility.StringToGuid(Request["id"]));
				if (group == null) {
					if ("addtenant".Equals(Request["action"])) {
						dataSerializer.Add("isShowed", true);
					}
					else {
						dataSerializer.Add("isShowed", false);
					}
				}
				// group may be null at this point, in which case initResourcePoolItemsData leaves
				// the selected pool as Guid.Empty.
				initResourcePoolItemsData(dataSerializer, group, TALTANORUtility.StringToGuid(Request["id"]), true);
				dataSerializer.Add("hideMachineType", true);

			}

			//for set node path
			dataSerializer.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], message, "javascript:return void(0);"));
		}

		//return the result
		Response.Write(JsonSerializer.GetInstance().ToJson(dataSerializer));
	}

	private void initResourcePoolItemsData(Hashtable dataSerializer, ServerGroup group, Guid groupId, bool isCategoryCreate)
	{
		var resourcepool = Guid.Empty;
		if (group != null) {
			resourcepool = group.ResourceGroupId;
		}
		// A groupId equal to this fixed identifier is passed on as Guid.Empty, so the pool list is
		// built as if no group id were given.
		var groupIdStr = new Guid("{244B301D-EE29-48db-A68D-C8018692C244}");
		if (groupIdStr.Equals(groupId)) {
			groupId = Guid.Empty;
		}
		TALTANORMenu pools = GroupUitlity.GetResourcePoolInfor(groupId, resourcepool, isCategoryCreate);
		dataSerializer.Add("resourcepool", pools);
		TALTANORMenu innerMenus = GroupUitlity.GetDpmManagerListComboxBySubGroup(group);
		dataSerializer.Add("dpmserver", innerMenus);
		dataSerializer.Add("optimizedSelected", GroupUitlity.CreateOptimizedCombox(group));
		dataSerializer.Add("operDistributeData", GroupUitlity.CreateOperDisDataHasNothingCombox(group));
	}

	/// <summary>
	/// Action:处理from submit 的动作。
	/// </summary>
	private void Execute()
	{
		// Any other action value changes nothing, and the caller still writes the single-space
		// body.
		if ("editgroup".Equals(Request["action"]) ||
		    "editcategory".Equals(Request["action"]) ||
		    "edittenant".Equals(Request["action"])) {
			UpdateGroup();
		}
		else if ("addgroup".Equals(Request["action"]) ||
		         "addcategory".Equals(Request["action"]) ||
		         "addtenant".Equals(Request["action"])) {
			AddGroup();
		}
		return;
	}

	private void AddGroup()
	{

		ServerGroup tempGroup = new ServerGroup();
		// For additions "id" is the parent of the new group, not the group itself.
		Guid parentGroupId = TALTANORUtility.StringToGuid(Request["id"]);
		tempGroup.Name = Request["groupname"];
		tempGroup.Description = Request["groupdescription"];
		ServerGroup tempModel = new ServerGroup();
		tempGroup.ParentGroupId = parentGroupId;

		IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof (IGroupManager).Name) as IGroupManager;
		// A "group" type creates a General group together with its model. Any other type creates a
		// Category group without one, after the pool fields are filled.
		if ("group".Equals(Request["type"])) {
			tempGroup.Type = ServerGroupType.General;
			tempGroup.Priority = 1;
			tempGroup.PoolServerSearchMode = PoolRange.GroupOnly;
			// Enum.Parse ignores case here, but it throws on an unknown name or a missing field.
			var machineType = (ServerGroupType) Enum.Parse(typeof (ServerGroupType), Request["machinetypelistcombox"], true);
			tempModel.Type = machineType;
			var ostype = (OperatingSystemType) Enum.Parse(typeof (OperatingSystemType), Request["ostypelistcombox"], true);
			tempGroup.OperatingSystemType = ostype;
			// Only WindowsServer and Linux groups are marked as scale-out.
			if ((tempGroup.OperatingSystemType == OperatingSystemType.WindowsServer)
			    || (tempGroup.OperatingSystemType == OperatingSystemType.Linux)) {
				tempGroup.ScaleOutGroup = true;
			}
			groupManager.CreateGroupAndModel(tempGroup, tempModel);
		}
		else {
			tempGroup.Type = ServerGroupType.Category;
			SetResourcePoolValue(tempGroup);
			groupManager.CreateGroup(tempGroup);
		}
	}

	//process resource pool operation,optimized placement operation, dpm manager operation in server group setting
	private void SetResourcePoolValue(ServerGroup subGroup)
	{
		IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof (IGroupManager).Name) as IGroupManager;
		// A tenant stores the management id as its TenantId and leaves ResourceGroupId untouched.
		// Other categories take the pool from the combobox.
		if ("tenant".Equals(Request["type"])) {
			subGroup.SubType = ServerGroupSubType.Organization;
			subGroup.TenantId = Request["managementIdInput"];
		}
		else {
			subGroup.ResourceGroupId = TALTANORUtility.StringToGuid(Request["resourcepoollistcombox"]);
		}
		// An empty DPM selection, or an id that matches no manager, leaves DpmManagerIpAddress
		// null.
		if (!string.IsNullOrEmpty(Request["dpmmanagerlistcombox"])) {
			Guid dpmmanager = TALTANORUtility.StringToGuid(Request["dpmmanagerlistcombox"]);
			ILinkManagerManager linkManger = TALTANORUtility.GetManagerByType(typeof (ILinkManagerManager).Name) as ILinkManagerManager;
			Manager dpmManagerObj = linkManger.QueryManager(dpmmanager);
			subGroup.DpmManagerIpAddress = dpmManagerObj != null ? dpmManagerObj.IpAddress : null;
		}
		else {
			subGroup.DpmManagerIpAddress = null;
		}
		if (subGroup.ExtendedParameters == null) {
			subGroup.ExtendedParameters.Clear();
		}
		// If the field is missing, BalanceLevel keeps its value. An empty string sets it to null,
		// and any other text is stored as given.
		if (Request["operHasNothingDistributeLevel"] != null) {
			if (Request["operHasNothingDistributeLevel"].Equals(""))
				subGroup.ExtendedParameters["BalanceLevel"] = null;
			else
				subGroup.ExtendedParameters["BalanceLevel"] = Request["operHasNothingDistributeLevel"];
		}
		GroupUitlity.SetOptimizedStartup(subGroup);
		// The placement call is skipped while Identifier is Guid.Empty.
		if (!Guid.Empty.Equals(subGroup.Identifier)) {
			groupManager.SetOptimizedPlacement(subGroup.Identifier, subGroup.ExtendedParameters);
		}
	}

	private void UpdateGroup()
	{
		// The stored group is loaded and only its name and description are overwritten, plus the
		// pool fields for categories.
		Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);
		IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof (IGroupManager).Name) as IGroupManager;
		var updateGroup = groupManager.QueryGroupById(groupId);
		updateGroup.Name = Request["groupname"];
		updateGroup.Description = Request["groupdescription"];

		//if it set resource pool,dpm manager
		if (ServerGroupType.Category.Equals(updateGroup.Type)) {
			SetResourcePoolValue(updateGroup);
		}
		// For categories, SetResourcePoolValue may already have saved placement settings before
		// this update runs.
		groupManager.UpdateGroup(updateGroup,false);
	}
}
