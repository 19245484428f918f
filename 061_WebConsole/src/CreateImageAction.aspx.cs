/*
 * Answers the image-creation page's requests. Page_Load picks a handler from the "action" request
 * value; each handler fills one Hashtable, which is then written to the response as JSON. "Create"
 * gathers the template, machine, snapshot and server data that fill the form. "createimage" builds
 * a ScenarioImage from the posted fields and hands it to the VM manager. "updatevmfslist" returns
 * the datastore list for a chosen server. Managers are looked up by interface name on every call,
 * and the node path needs a perspective manager kept in session.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Plugins;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using ZenvoNor.DataAccess;
using Machine = ZenvoNor.Model.Machine;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;

public partial class Virtual_Action_CreateImageAction : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // The match is case-sensitive, so "create" or a missing action falls to default and an
        // empty table is serialized.
        String cat = Request["action"];
        Hashtable serializer = new Hashtable();
        switch (cat)
        {
            case "Create": InitImagePage(serializer); break;
            case "createimage": Createimage(serializer); break;
            case "updatevmfslist": UpdateVmfsComboxByVmServer(serializer); break;
            default: break;
        }
        // Serialization runs after the switch for every action. Createimage adds no keys, so its
        // response carries an empty table.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializer));
    }

    private void UpdateVmfsComboxByVmServer(Hashtable serializer)
    {
        Guid vmserverIdentify = TALTANORUtility.StringToGuid(Request["vmserveridentifier"]);
        serializer.Add("VMFSList", MachineUtility.GetVmfsListCombox(vmserverIdentify));
    }

    private void Createimage(Hashtable serializer)
    {
        // The template detail is loaded first because its Type decides whether a snapshot name is
        // read, and its MachineId is passed to AddeImage.
        Guid templateIdentifier = TALTANORUtility.StringToGuid(Request["templateId"]);
        IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        SoftwareDetail scenarioDetail = scenarioManager.GetSoftwareDetailBySoftwareId(templateIdentifier);

        IVMManager vmManager = 
            TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

        ScenarioImage img = new ScenarioImage();
        img.Name = Request["imagename"];

        //VM MACHINE Administor password
        if ("true".Equals(Request["update"]) && ("true".Equals(Request["updatepassword"])))
        {
            // The password is touched only when both "update" and "updatepassword" are exactly
            // "true". A blank field stores string.Empty rather than leaving the property unset.
            if (!string.IsNullOrEmpty(Request["password"]))
            {
                img.MasterMachinePassword = Request["password"];
            }
            else
            {
                img.MasterMachinePassword = string.Empty;
            }
        }

        //Get Snapshot Name
        string snapshotName = "";
        // A bitwise test, so a Type with LinkedClone combined with other flags still matches. Any
        // other type stores an empty snapshot name.
        if ((scenarioDetail.Type & global::ZenvoNor.ScenarioType.LinkedClone) == global::ZenvoNor.ScenarioType.LinkedClone)
        {
            snapshotName = Request["snapshotName"];
        }
        img.SnapshotName = snapshotName;

        //Get VMMode
        if ("true".Equals(Request["vmmode"]))
        {
            // Only the exact lowercase string "true" gives true; "True" or a missing field gives
            // false.
            img.VmMode = true;
        }
        else
        {
            img.VmMode = false;
        }

        //Get VMServer Identifier
        Guid vmServerIdentifier = new Guid(Request["vmserverlistcombox"]);

        // The server id above is parsed with the Guid constructor, which throws if the field is
        // missing or malformed. The datastore id goes through StringToGuid instead.
        Guid vmfsIdentifier = TALTANORUtility.StringToGuid(Request["vmfslistcombox"]);

        img.FixedReplicaFlag = false;
        if (!string.IsNullOrEmpty(Request["fixedreplica"]))
        {
            // Boolean.Parse accepts "true" or "false" in any letter case and throws on other
            // non-empty text.
            img.FixedReplicaFlag = Boolean.Parse(Request["fixedreplica"]);
        }
        bool isDefaultImage = false;
        // Any non-empty value counts as checked, since a browser posts a checkbox field only when
        // it is ticked.
        if (!string.IsNullOrEmpty(Request["defaultimagecheckbox"]))
        {
            isDefaultImage = true;
        }

        vmManager.AddeImage(templateIdentifier, img, vmfsIdentifier, vmServerIdentifier, scenarioDetail.MachineId, isDefaultImage);
    }

    private void InitImagePage(Hashtable serializer)
    {
        Guid templateIdentifier = TALTANORUtility.StringToGuid(Request["templateId"]);

        IScenarioManager scenarioManager =
            TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        SoftwareDetail scenarioDetail = scenarioManager.GetSoftwareDetailBySoftwareId(templateIdentifier);

        // Scenario Masters
        serializer.Add("TemplateName", scenarioDetail.Name);
        serializer.Add("TemplateType", ScenarioUtility.GetSoftwareType(scenarioDetail.Type));

        // Node Path information.
        InitNodaPath(serializer, scenarioDetail);

        serializer.Add("VMName", scenarioDetail.MachineName);
        // Machine-based keys are added only when the template has a machine. Without one, a
        // linked-clone template still gets an empty snapshot table.
        if (scenarioDetail.MachineId != Guid.Empty)
        {
            // Default image.
            IVMManager vmManager =
                TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            string defaultImageName =
                vmManager.GetDefaultImageName(scenarioDetail.MachineId, scenarioDetail.Identifier);
            serializer.Add("ImageName", defaultImageName);

            IMachineManager machineManager =
                TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            Machine vmMachine = machineManager.QueryMachine(scenarioDetail.MachineId);

            if ((scenarioDetail.Type & global::ZenvoNor.ScenarioType.LinkedClone)
                == global::ZenvoNor.ScenarioType.LinkedClone)
            {
                // hasfixedreplica is added only for linked-clone templates on VMware or Hyper-V
                // machines. Otherwise the key is absent rather than false.
                if ((vmMachine.Type & global::ZenvoNor.MachineType.VMware)
                    == global::ZenvoNor.MachineType.VMware ||
                    (vmMachine.Type & global::ZenvoNor.MachineType.HyperV)
                    == global::ZenvoNor.MachineType.HyperV)
                {
                    serializer.Add("hasfixedreplica", true);
                }
            }

            // Check whether system type is kvm.
            if ((vmMachine.Type & global::ZenvoNor.MachineType.Kvm)
                == global::ZenvoNor.MachineType.Kvm)
            {
                // Added only when the Kvm flag is set; the key is absent otherwise.
                serializer.Add("isKVM", true);
            }

            if ((scenarioDetail.Type & global::ZenvoNor.ScenarioType.LinkedClone)
                == global::ZenvoNor.ScenarioType.LinkedClone)
            {
                serializer.Add("snapshotlist", CreateSnapshotListTableView(vmMachine.Identifier));
            }

            // Virtual machine Information.
            serializer.Add("VMLocation", vmMachine.Location);
            // The host server is resolved from the VM. Its identifier seeds both the server list
            // and the datastore list, so the form opens with the VM's current host.
            MachineDetail vmwareServerMachine = vmManager.GetVMServerMachineByVMMachineId(vmMachine.Identifier);

            serializer.Add("VMSName", vmwareServerMachine.Machine.Name);
            serializer.Add("VMServerList", MachineUtility.GetVmServerListCombox(vmwareServerMachine.Machine.Identifier));
            serializer.Add("VMFSList", MachineUtility.GetVmfsListCombox(vmwareServerMachine.Machine.Identifier));
        }
        else if ((scenarioDetail.Type & global::ZenvoNor.ScenarioType.LinkedClone)
                == global::ZenvoNor.ScenarioType.LinkedClone)
        {
            Snapshot[] snapshotArray = new Snapshot[0];
            // An empty array is passed with the same argument 3 as CreateSnapshotListTableView, so
            // the page gets the table shape with no rows.
            serializer.Add("snapshotlist", MachineUtility.InitSnapshotListTable(snapshotArray, 3));
        }

        // Only a flag is sent; the stored password itself is never put in the response.
        if (scenarioDetail.ScenarioImage != null &&
            !string.IsNullOrEmpty(scenarioDetail.ScenarioImage.MasterMachinePassword))
        {
            serializer.Add("hasSetPassword", true);
        }
    }

    private void InitNodaPath(Hashtable serializer, SoftwareDetail templateDetail)
    {
        // Requires a perspective manager stored in session under "perspectiveManager" before this
        // page is called.
        IPerspectiveManager perspectiveManager = Session["perspectiveManager"] as IPerspectiveManager;
        IPerspective currentPerspective = perspectiveManager.CurrentPerspective;
        String currentPerspectiveName = currentPerspective.Name;

        serializer.Add("viewName", currentPerspectiveName);

        // The Resource perspective gets a single-step path. Every other perspective gets an extra
        // link back to the template detail view.
        if ("Resource".Equals(currentPerspectiveName))
        {
            serializer.Add("NodePath", TALTANORUtility.GetNodepath(templateDetail.Identifier.ToString("N"), Resources.Messages.MenuItem_CreateImage, "javascript:return void(0);"));
        }
        else
        {
            // parentid is encoded because it is placed inside single-quoted script strings in a
            // javascript: URL. The raw value is still passed to GetNodepath.
            String parentIdLiteral = EncodeScriptUrlString(Request["parentid"]);
            String linkUrl = "javascript:openSettingView('Resource/Software/TemplateDetail.aspx', 'Resource/Software/Action/TemplateDetailAction.aspx',{ parameters : { 'action':'show', 'id':'" +
                       templateDetail.Identifier.ToString("N") + "','parentid':'" + parentIdLiteral +
                       "'},actionParameters: {'action':'show', 'id':'" + templateDetail.Identifier.ToString("N") + "','parentid':'" + parentIdLiteral + "'} });";
            serializer.Add("NodePath", TALTANORUtility.GetNodepath(Request["parentid"], templateDetail.Name, linkUrl, Resources.Messages.MenuItem_CreateImage, "javascript:return void(0);"));
        }

    }

    private static string EncodeScriptUrlString(string value)
    {
        return HttpUtility.JavaScriptStringEncode(value).Replace("%", "\\u0025");
    }

    private TALTANORTableView CreateSnapshotListTableView(Guid vmMachineIdentifier)
    {
        IVMManager vmManager =
                TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        // Snapshots come from the VM manager and go through the same table helper and column
        // argument as the empty case in InitImagePage.
        Snapshot[] snapshotArray = vmManager.EnumerateSnapshotByMachineId(vmMachineIdentifier);
        return MachineUtility.InitSnapshotListTable(snapshotArray, 3);
    }
}
