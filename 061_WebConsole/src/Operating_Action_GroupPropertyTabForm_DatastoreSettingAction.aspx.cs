/*
 * Serves the datastore-setting dialog of a group's property tab. Page_Load requires a non-empty
 * "id" and dispatches on "action": it loads one datastore's setting for the dialog, saves an
 * edited setting, or deletes settings for several disks. After a save or delete it reloads the
 * group's datastore list, so the client receives the refreshed table in the same reply. Every path
 * that gets past the id check writes a JSON object; an unknown action writes an empty one.
 */
using System;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;
using System.Collections;
using WebConsole.Business;
using WebConsole.Web.Util;
using System.Web.UI;

public partial class Operating_Action_GroupPropertyTabForm_DatastoreSettingAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string id = this.Request["id"];
        // Without an id nothing is written to the response at all.
        if (!string.IsNullOrEmpty(id))
        {
            Hashtable resultTable = new Hashtable();
            Guid targetId = TALTANORUtility.StringToGuid(id);
            string action = this.Request["action"];
            switch (action)
            {
                case "openSettingPage":
                    resultTable = this.initDatastoreSettingPage(targetId);
                    break;
                case "submitSetting":
                    this.UpdateSetting(targetId);
                    resultTable.Add("datastorelist", StorageUtility.InitVMFSInfoTable(targetId, ZenvoNor.ElementType.ServerGroup, ProfileSource.Group));
                    break;
                case "destorySetting":
                    this.DestorySetting(targetId);
                    resultTable.Add("datastorelist", StorageUtility.InitVMFSInfoTable(targetId, ZenvoNor.ElementType.ServerGroup, ProfileSource.Group));
                    break;
            }
            Response.Write(JsonSerializer.GetInstance().ToJson(resultTable));
        }
    }

    /// <summary>
    /// Disk names arrive as one joined request value and are URL-decoded one by one in place before
    /// the delete call.
    /// </summary>
    private void DestorySetting(Guid targetId)
    {
        IVMManager vMManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        string[] disknames = TALTANORUtility.StringSplit(this.Request["disknames"]);

        for (int i = 0; i < disknames.Length; i++)
        {
            disknames[i] = System.Web.HttpUtility.UrlDecode(disknames[i]);
        }
        vMManager.DeleteDatastoreSetting(disknames, targetId, ZenvoNor.ElementType.ServerGroup);
    }

    private void UpdateSetting(Guid targetId)
    {
        // The order is positional: name, priority, then destination flag, and GetDatastoreSettings
        // receives the values in exactly that order.
        string[] properties = new string[] { this.Request["datastoreName"], this.Request["priority"], this.Request["destinationvmset"] };

        DatastoreSetting setting = StorageUtility.GetDatastoreSettings(targetId, properties, ZenvoNor.ElementType.ServerGroup, ProfileSource.Group);

        IVMManager vMManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

        // Only one setting is edited at a time, so it is wrapped in a one-element array for the
        // batch API.
        vMManager.UpdateDatastoreSetting(ZenvoNor.ElementType.ServerGroup, targetId, new DatastoreSetting[1] { setting });
    }

    private Hashtable initDatastoreSettingPage(Guid targetId)
    {
        Hashtable resultTable = new Hashtable();
        IVMManager vMManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        // The disk name is URL-decoded to match the decoding applied on delete.
        DatastoreSetting datastoreSetting = vMManager.QueryDatastoreSetting(System.Web.HttpUtility.UrlDecode(Request["diskname"])
            , targetId, ZenvoNor.ElementType.ServerGroup);
        resultTable.Add("datastorename", datastoreSetting.Name);
        resultTable.Add("source", StorageUtility.GetDatastoreSettingSource(ProfileSource.Group));
        resultTable.Add("destinationvmset", datastoreSetting.CandidateFlag);
        // The stored priority is passed so that the combo box is built with that value.
        resultTable.Add("priorityList", StorageUtility.CreatePriorityCombox(datastoreSetting.Priority));

        return resultTable;
    }
}
