/*
 * Handles AJAX requests for a host's datastore settings and answers each with JSON built in one
 * Hashtable. The "action" parameter picks a branch: build a navigation path from a machine id,
 * load one setting for editing, save a setting, or delete several settings. Each branch sets
 * targetId, the server definition identifier the shared tail uses. After the switch every request,
 * including an unknown or missing action, gets the datastore list and host id added and written
 * out. When no branch runs, targetId stays Guid.Empty and the list is still built for it.
 */
using System;
using System.Collections;
using log4net;
using System.Web;

using WebConsole.Web.Util;
using WebConsole.Serialize;
using WebConsole.Business;
using ZenvoNor;
using ZenvoNor.Model;

public partial class Operating_Action_GroupTabAction_HostDatastoreSettingAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Operating_Action_GroupTabAction_HostDatastoreSettingAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        Guid targetId= Guid.Empty;

        Hashtable serializerData = new Hashtable();
 
        switch (Request["action"])
        {
            case "showForDatastore":
                // This branch receives a machine id rather than the host id, so it is mapped to
                // its server definition, and server.Identifier becomes the target for the shared
                // list below.
                Guid machineId = TALTANORUtility.StringToGuid(Request["machineId"]);
                IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
                ServerDefinition server = machineManager.GetServerDefinitionByMachineId(machineId);
                targetId = server.Identifier;
                // The path text is the localized format filled with the host name, and its link
                // target is a script that does nothing.
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"],
                                                      string.Format(GetLocalResourceObject("Text_Path_Host_Datastore_Setting").ToString(),server.HostName),
                                                      "javascript:return void(0);"));
              break;

            case "openSettingPage":
               targetId = TALTANORUtility.StringToGuid(Request["id"]);
               // The helper writes its keys into the same table; Hashtable.Add throws on a
               // duplicate key, so they must differ from "nodepath", "datastorelist" and "hostId".
               initDatastoreSettingPage(targetId, serializerData);
               break;

            case "submitSetting":
               targetId = TALTANORUtility.StringToGuid(Request["id"]);
               UpdateSetting(targetId);
               break;

            case "destorySetting":
               targetId = TALTANORUtility.StringToGuid(Request["id"]);
               DestorySetting(targetId);
               break;

            default:
                break;
        }

        // This runs after the submit and delete branches, so the list written out is read after
        // those changes.
        serializerData.Add("datastorelist", StorageUtility.InitVMFSInfoTable(targetId, ElementType.ServerDefinition, ProfileSource.Host));

        serializerData.Add("hostId", TALTANORUtility.GuidToString(targetId));
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    private void initDatastoreSettingPage(Guid targetId, Hashtable serializerData)
    {
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
       
        // The disk name arrives URL-encoded and is decoded before the lookup by name, target and
        // element type.
        DatastoreSetting model = vmManager.QueryDatastoreSetting(HttpUtility.UrlDecode(Request["diskname"]), targetId, ElementType.ServerDefinition);

        serializerData.Add("datastorename", model.Name);
        serializerData.Add("source", StorageUtility.GetDatastoreSettingSource(ProfileSource.Host));
        serializerData.Add("destinationvmset", model.CandidateFlag);

        serializerData.Add("priorityList", StorageUtility.CreatePriorityCombox(model.Priority));
    }

    private void UpdateSetting(Guid targetId)
    {
        // Positions 0, 1 and 2 hold the raw request values for name, priority and destinationvmset
        // in the order GetDatastoreSettings receives them; no value is checked here.
        string[] datastoreParams = new string[3];
       
        datastoreParams[0] = Request["datastoreName"];
        datastoreParams[1] = Request["priority"];
        datastoreParams[2] = Request["destinationvmset"];
 
        // The update call takes an array, so the single built setting is wrapped in a one-element
        // array.
        DatastoreSetting[] updateDatastoreSettings = new DatastoreSetting[1];
        updateDatastoreSettings[0] = StorageUtility.GetDatastoreSettings(targetId, datastoreParams, ElementType.ServerDefinition, ProfileSource.Host);

        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        vmManager.UpdateDatastoreSetting(ElementType.ServerDefinition, targetId, updateDatastoreSettings);
    }

    private void DestorySetting(Guid targetId)
    {
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
 
        // The names arrive as one request value that is split first, and each piece is then
        // URL-decoded in place.
        String[] names = TALTANORUtility.StringSplit(Request["disknames"]);

        for (int i = 0; i < names.Length; i++) 
        {
            names[i]=HttpUtility.UrlDecode(names[i]);
        }

        // All decoded names go to the manager in one call for this server definition.
        vmManager.DeleteDatastoreSetting(names,targetId,ElementType.ServerDefinition);
    }

   
}
