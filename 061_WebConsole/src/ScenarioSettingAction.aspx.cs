/*
 * Returns a scenario's name, description and ID as JSON, after first saving posted edits when the
 * action is "edit". Page_Load runs the action step, then always reloads the scenario, so an edit
 * is reflected in the response. Requests whose scenariotype is BackupImage read and update a
 * scenario image through the VM manager. All other requests use the scenario manager's software
 * detail, and deploy-file scenarios also carry their type and deploy-permission fields.
 */
using System;
using System.Collections;
using WebConsole.Serialize;
using WebConsole.Business;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using WebConsole.Web.Util;
using System.Web;
using ZenvoNor;
using log4net;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;

public partial class Resource_Software_Action_ScenarioSettingAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable htParm = new Hashtable();
        // ID
        string id = Request["id"];
        // With any other or a missing action, neither branch runs and only the read below produces
        // the response.
        switch (Request["action"])
        {
            case "show":
                htParm.Add("nodepath", InitNodepath(id));
                break;
            case "edit":
                EditScenario(id);
                break;
        }

        // The edit has already been saved at this point, so the values read here are the updated
        // ones.
        if (Request["scenariotype"] == "BackupImage")
        {
            IVMManager im = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            ScenarioImage scenairoImageData = im.QueryScenarioImage(TALTANORUtility.StringToGuid(Request["id"]));
            htParm.Add("name", scenairoImageData.Name);
            htParm.Add("description", scenairoImageData.Description);
            htParm.Add("id", id);
        }
        else
        {
            SoftwareDetail detail = GetScenarioById(id);
            htParm.Add("name", detail.Name);
            htParm.Add("description", detail.Description);
            htParm.Add("id", id);
            // The bitwise AND isolates the DeployFile flag, so this also matches types that
            // combine DeployFile with other flags.
            if (ScenarioType.DeployFile.Equals(detail.Type & ScenarioType.DeployFile))
            {
                htParm.Add("scenariotype", TALTANORUtility.ConvertEnumTypeToString(detail.Type));

                if (detail.DeployFilePermission != null)
                {
                    ScenarioUtility.GetDeployPermission(detail.DeployFilePermission, htParm);

                }
                else
                {
                    // The deployfolder key is still sent, as an empty string, so the response has
                    // it whether or not permissions exist.
                    htParm.Add("deployfolder", string.Empty);
                }
            }
        }
        // Response.Write（JSONへシリアル化）
        Response.Write(JsonSerializer.GetInstance().ToJson(htParm));
    }

    /// <summary>
    /// シナリオ取得
    /// </summary>
    /// <param name="targetScenarioId"></param>
    /// <returns></returns>
    private SoftwareDetail GetScenarioById(string targetScenarioId)
    {
        IScenarioManager im = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        return im.GetSoftwareDetailBySoftwareId(TALTANORUtility.StringToGuid(targetScenarioId));
    }

    /// <summary>
    /// シナリオ編集
    /// </summary>
    /// <param name="targetScenarioId"></param>
    private void EditScenario(string targetScenarioId)
    {
        if (Request["scenariotype"] == "BackupImage")
        {
            IVMManager im = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            ScenarioImage detail = im.QueryScenarioImage(TALTANORUtility.StringToGuid(Request["id"]));
            detail.Name = Request["name"];
            // A missing description is stored as an empty string, while a missing name is assigned
            // as null.
            detail.Description = Request["description"] == null ? "" : Request["description"];
            IScenarioManager bm = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
            bm.UpdateBackupImage(detail);
        }
        else
        {
            IScenarioManager im = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
            SoftwareDetail detail = im.GetSoftwareDetailBySoftwareId(TALTANORUtility.StringToGuid(targetScenarioId));
            detail.Name = Request["name"];
            detail.Description = Request["description"] == null ? "" : Request["description"];
            // A permission object is created so SetDeployPermission always has a target, linked to
            // the same scenario image as the detail.
            if (detail.DeployFilePermission == null)
            {
                detail.DeployFilePermission = new DeployFilePermission();
                detail.DeployFilePermission.ScenarioImageId = detail.ScenarioImageId;
            }
            ScenarioUtility.SetDeployPermission(detail.DeployFilePermission, System.Guid.Empty);
            // When no deploy path results, the permission is cleared so that the update saves none
            // for this scenario.
            if (string.IsNullOrEmpty(detail.DeployFilePermission.DeployPath))
            {
                detail.DeployFilePermission = null;
            }
            im.UpdateSoftwareDetail(detail, false);
        }
    }

    /// <summary>
    /// nodepath取得
    /// </summary>
    /// <returns></returns>
    private TALTANORMenu InitNodepath(string targetObjectId)
    {
        //上層のツリーのクリック時の対応
        return TALTANORUtility.GetNodepath(targetObjectId);
    }
}
