/*
 * Serves JSON data for an image settings view. Page_Load reads "action" and "id", fills a
 * hashtable and writes it out through JsonSerializer. For "show", InitImageSetting loads the
 * scenario image and adds its fields. It calls InitNodePath first, which builds the breadcrumb
 * path and finds the template the image belongs to, and then adds the template and VM server
 * fields. For "updateimage", UpdateImage sets or clears the image's master machine password and
 * saves the image. Any other action writes out an empty table.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

using Resources;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Plugins;
using Machine = ZenvoNor.Model.Machine;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;

public partial class Virtual_Action_ImageSettingAction : TALTANORPage, IRequiresSessionState
{
	/// <summary>
	/// Key/value pairs for the JSON reply. Page_Load replaces this table at the start of each
	/// request.
	/// </summary>
	private Hashtable serializerData = new Hashtable();
	private Guid imageGuid = System.Guid.Empty;
    /// <summary>
    /// Template of the current image. Only InitNodePath assigns it, so it is null until that method
    /// has run.
    /// </summary>
    private SoftwareDetail templateDetail;

    protected void Page_Load(object sender, EventArgs e)
    {
        string action = Request["action"];

        serializerData = new Hashtable();
        // Parsed before the switch because both actions look up the image by this identifier.
        imageGuid = TALTANORUtility.StringToGuid(Request["id"]);

        switch (action)
        {
            case "show":
                {
                    InitImageSetting();
                    break;
                }
            case "updateimage":
                {
                    UpdateImage();
                    break;
                }
        }

        // Written for every action, so an unknown or missing action still returns the serialized
        // (empty) table.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    private void InitImageSetting()
	{
		IVMManager imageManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
		ScenarioImage imageInfo = imageManager.QueryScenarioImage(imageGuid);
		// Must run before the template fields below, because it is what sets templateDetail.
		InitNodePath(imageInfo);
		serializerData.Add("ImageName", imageInfo.Name);
		serializerData.Add("VMFS", imageInfo.Location);
		serializerData.Add("VMServer", imageInfo.HostName);
		//Target Information
        serializerData.Add("TemplateName", templateDetail.Name);
        serializerData.Add("TemplateType", ScenarioUtility.GetSoftwareType(templateDetail.Type));
       
        serializerData.Add("VMName", templateDetail.MachineName);
		// Check machine ID
        if (templateDetail.MachineId != Guid.Empty)
		{
			IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            Machine machine = machineManager.QueryMachine(templateDetail.MachineId);
			// The VM server is looked up through the VM machine's own identifier, not through the
			// template.
			MachineDetail VMServer = imageManager.GetVMServerMachineByVMMachineId(machine.Identifier);
			serializerData.Add("VMSName", VMServer.Machine.Name);
			serializerData.Add("VMLocation", machine.Location);
		}

        // Only the fact that a password exists is reported, never the password itself. The key is
        // absent when the password is null.
        if (imageInfo.MasterMachinePassword != null)
        {
            serializerData.Add("hasSetPassword", "true");
        }
    }

    /// <summary>
    /// Sets templateDetail and adds "nodepath". If no tree path is found for the current
    /// perspective and image id, the template comes from the "templateId" parameter and the path is
    /// assembled here. Otherwise the template is read from the found path.
    /// </summary>
    private void InitNodePath(ScenarioImage imageInfo)
    {
        // Expects a perspective manager to be stored in the session.
        IPerspectiveManager pm = Session["perspectiveManager"] as IPerspectiveManager;
        IPerspective per = pm.CurrentPerspective;

        TALTANORTreeNode[] tParents = TALTANORUtility.GetTreeFullPatchTreeNodes(per.Name, Request["id"]);
        IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        if (tParents == null)
        {
            templateDetail = scenarioManager.GetSoftwareDetailBySoftwareId(TALTANORUtility.StringToGuid(Request["templateId"]));

            // Encoded because both values are spliced into the quoted javascript: strings below.
            string parentId = HttpUtility.JavaScriptStringEncode(Request["parentid"]);
            string imageId = HttpUtility.JavaScriptStringEncode(Request["id"]);

            // Link to the template detail view. Page and action get the same parameters, with the
            // identifier in "N" form (32 hex digits, no hyphens).
            String template = "javascript:openSettingView('Resource/Software/TemplateDetail.aspx', 'Resource/Software/Action/TemplateDetailAction.aspx'," +
                            "{ parameters : { 'action':'show', 'id':'" + templateDetail.Identifier.ToString("N") + "' ,'parentid':'" + parentId + "' }," +
                            "actionParameters: {'action':'show', 'id':'" + templateDetail.Identifier.ToString("N") + "' ,'parentid':'" + parentId + "' } });";

            String imageURL = "javascript:openSettingView('Virtual/ImageDetail.aspx','Virtual/Action/ImageDetailAction.aspx', " +
                "{parameters:{'action' : 'show','templateId':'" + templateDetail.Identifier.ToString("N") + "','parentid':'" + parentId + "','id': '" + imageId + "'}," +
                "actionParameters:{'action' : 'show','templateId':'" + templateDetail.Identifier.ToString("N") + "','parentid':'" + parentId + "','id': '" + imageId + "'}})";

            TALTANORMenu nodepath = TALTANORUtility.GetNodepath(Request["parentid"], templateDetail.Name, template,
                imageInfo.Name, imageURL);

            // Last breadcrumb item for the current edit step; its action does nothing when
            // clicked.
            TALTANORMenuItem processGroupItem = new TALTANORMenuItem();
            processGroupItem.name = (String)GetGlobalResourceObject("Messages", "MenuItem_EditImage");
            processGroupItem.action = "javascript:return void(0);";
            nodepath.Add(processGroupItem);

            serializerData.Add("nodepath", nodepath);
        }
        else
        {
            // The node before the last is taken as the template. For a path such as [root,
            // template, image], that gives template. The path needs at least two nodes.
            string softwareId = tParents[tParents.Length - 2].id;
            templateDetail = scenarioManager.GetSoftwareDetailBySoftwareId(TALTANORUtility.StringToGuid(softwareId));
            serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], (String)GetGlobalResourceObject("Messages", "MenuItem_EditImage"), "javascript:return void(0);"));
        }
    }

	private void UpdateImage()
	{
		bool updateFlag = false;
		string password = string.Empty;
		// Three cases. If "update" and "updatepassword" are both "true", the request password is
		// used, with a missing one becoming the empty string. If "update" is "true" but
		// "updatepassword" is not, nothing is saved. If "update" is anything else, the password is
		// set to null.
		if ("true".Equals(Request["update"]))
		{
			//change password
			if ("true".Equals(Request["updatepassword"]))
			{
				if (string.IsNullOrEmpty(Request["password"]))
				{
					password = string.Empty;
				}
				else
				{
					password = Request["password"];
				}
				updateFlag = true;
			}
		}
		else
		{
			password = null;
			updateFlag = true;
		}
		if (updateFlag)
		{
			IVMManager imageManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
			ScenarioImage imageInfo = imageManager.QueryScenarioImage(imageGuid);
			// The image is fetched again so that only its password changes before it is saved.
			// updateFlag is always true at this point.
			imageInfo.MasterMachinePassword = password;
			imageManager.UpdateImage(imageInfo, updateFlag);
		}		
	}
}
