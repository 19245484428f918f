/*
 * Serves JSON for a delete-image view of one template. Page_Load first loads the template's
 * SoftwareDetail from "templateId". The "Delete" action then adds header data (name, type, node
 * path and VM details), while "deleteimage" removes the chosen images. For every action, known or
 * not, the image list table is added last and the whole Hashtable is written, so a deleteimage
 * response already holds the list as it stands after the removal.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using log4net;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;

using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;

public partial class Virtual_Action_DeleteImageAction : TALTANORPage
{
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return this.Context.Profile as System.Web.Profile.DefaultProfile;
        }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance as ASP.global_asax;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        string action = this.Request["action"];

        Guid templateId = TALTANORUtility.StringToGuid(this.Request["templateId"]);
        IScenarioManager softwareManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        // Fetched before the switch because both the header step and the image list step need it.
        SoftwareDetail templateDetail = softwareManager.GetSoftwareDetailBySoftwareId(templateId);
        Hashtable serializer = new Hashtable();
        switch (action)
        {
            case "Delete":
                this.initImagePage(serializer, templateDetail);
                break;
            case "deleteimage":
                Guid[] imageId = TALTANORUtility.StringToGuidArray(this.Request["imageId"]);
                DeleteImage(templateId, imageId);
                break;
        }

        // Runs after the switch, so any deletion has already happened when the list is read.
        this.initImageListTable(serializer, templateDetail);
        Response.Write(JsonSerializer.GetInstance().ToJson(serializer));
    }

    private void DeleteImage(Guid softwareId, Guid[] scenarioImageIds)
    {
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

        // A null image id array skips the call, leaving the template's images as they are.
        if (scenarioImageIds != null)
        {
            vmManager.DeleteImage(softwareId, scenarioImageIds);
        }

    }

    private void initImagePage(Hashtable serializer, SoftwareDetail templateDetail)
    {
        serializer.Add("TemplateName", templateDetail.Name);
        serializer.Add("TemplateType", ScenarioUtility.GetSoftwareType(templateDetail.Type));

        // parentid is JavaScript-encoded because it is placed inside single-quoted literals of the
        // script below; the template id in "N" format is plain hex and is inserted as is.
        string parentIdLiteral = System.Web.HttpUtility.JavaScriptStringEncode(this.Request["parentid"]);
        string settingActionfile = "javascript:openSettingView('Resource/Software/TemplateDetail.aspx', 'Resource/Software/Action/TemplateDetailAction.aspx',{ parameters : { 'action':'show', 'id':'" + templateDetail.Identifier.ToString("N") + "', 'parentid':'" + parentIdLiteral + "'},actionParameters: {'action':'show', 'id':'" + templateDetail.Identifier.ToString("N") + "', 'parentid':'" + parentIdLiteral + "'} });";

        // The final path item gets a "javascript:return void(0);" link that does not navigate.
        serializer.Add("NodePath", TALTANORUtility.GetNodepath(this.Request["parentid"], templateDetail.Name, settingActionfile, Resources.Messages.Button_DeleteImage, "javascript:return void(0);"));
        serializer.Add("VMName", templateDetail.MachineName);

        // VM details are looked up only when the template has a machine; VMLocation is then always
        // added, VMSName only when the extended parameters hold "VmsManagerName".
        if (templateDetail.MachineId != Guid.Empty)
        {
            IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;

            MachineDetail mDetail = machineManager.GetMachineDetailByMachineId(templateDetail.MachineId);

            if (mDetail.ExtendedParameters.ContainsKey("VmsManagerName"))
            {
                serializer.Add("VMSName", mDetail.ExtendedParameters["VmsManagerName"]);
            }
            serializer.Add("VMLocation", mDetail.Machine.Location);
        }
        
    }

    private void initImageListTable(Hashtable serializer, SoftwareDetail templateDetail)
    {
        int maxRows = TALTANORUtility.GetCurrentPageSize(this.Request["imagelistmaxrows"], "Virtual", "DeleteImage.Image.PageSizes");
        
        serializer.Add("imagelist", this.CreateImageListTableView(templateDetail, maxRows));

        // The page-size combo box is sent only when no "imagelistmaxrows" value came in; requests
        // that carry a page size get the list without it.
        if (String.IsNullOrEmpty(this.Request["imagelistmaxrows"]))
        {
            serializer.Add("imagelistcountcombBox", TALTANORUtility.CreatePageSizeSelectComboBox("imagelistcombobox", this.Request["imagelistmaxrows"], "Virtual", "DeleteImage.Image.PageSizes"));
        }
    }


    private TALTANORTableView CreateImageListTableView(SoftwareDetail templateDetail, int maxRows)
    {
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        // Each ScenarioImage of the template is paired with an int, and ScenarioUtility builds the
        // table from that map.
        Dictionary<ScenarioImage, int> softwareUsage = vmManager.EnumerateScenarioImageOfTemplate(templateDetail.Identifier);

        TALTANORTableView tableView = ScenarioUtility.InitimageListTable(softwareUsage, maxRows, this.Request["parentid"], templateDetail);
        // The rows are sorted on column index 1 before the view is returned.
        tableView.tableModel.Sort(1, true);
        return tableView;
    }
}
