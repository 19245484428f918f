/*
 * Handles the two requests behind a datastore settings form. For "show" it writes the datastore's
 * current values as JSON, and for "save" it copies posted form fields into the datastore detail
 * and stores it. Both paths fetch the detail through IVMManager using the datastoreId request
 * value, with Guid.Empty as the first argument. A request with no action, or any other action,
 * writes nothing.
 */
using System;
using System. Data;
using System. Configuration;
using System. Collections;
using System. Web;
using System. Web. Security;
using System. Web. UI;
using System. Web. UI. WebControls;
using System. Web. UI. WebControls. WebParts;
using System. Web. UI. HtmlControls;
using System. IO;
using System. Text;

using System. Collections. Specialized;


using WebConsole. Web. Util;
using WebConsole. Serialize;
using WebConsole. Business;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using DiskPartition = ZenvoNor.Model.DiskPartition;

public partial class Virtual_Action_DatastoreSettingAction : TALTANORPage {
    protected void Page_Load(object sender, EventArgs e) {
        string actionString = Request["action"];
        Guid datastoreId = TALTANORUtility.StringToGuid(Request["datastoreId"]);
        //edit
        if (!string.IsNullOrEmpty(actionString)) {           
            // The two checks are independent, but an action string can match only one of them, so
            // at most one handler runs.
            if (actionString.Equals("show")) {//initialize pop form
                initDataStorePage(datastoreId);
            }
            if (actionString.Equals("save")) {//save action
                SaveDatastoreSet(datastoreId);
            }           
        }        
    }

    /// <summary>
    /// Read-modify-write: the current detail is loaded first so that fields not on the form keep
    /// their stored values. Four fields are overwritten and the whole detail is then passed back to
    /// UpdateDatastoreDetail.
    /// </summary>
    private void SaveDatastoreSet(Guid datastoreId) {
        IVMManager iVMManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        DatastoreDetail detail = iVMManager.QueryDatastoreDetail(Guid.Empty, datastoreId);
        // A detail without a datastore gets a new DiskPartition, so the posted values have an
        // object to land on.
        if (detail.Datastore ==  null) {
            detail.Datastore = new DiskPartition();
        }
        string cacapity = Request["capacityvalue"];
        string maxunilization = Request["maxunilization"];
        string tagName = Request["tag"];
        string defaultDirectory = Request["defaultDirectoryValue"];
        detail.Datastore.Capacity = TALTANORUtility.ParseStringToInt(cacapity);
        detail.Datastore.DesiredMax = TALTANORUtility.ParseStringToInt(maxunilization);
        detail.Tag = tagName;
        // A missing or empty directory is stored as null, so "no default directory" has one
        // representation. initDataStorePage turns that null back into "".
        detail.Datastore.DefaultDirectory = string.IsNullOrEmpty(defaultDirectory) ? null : defaultDirectory;
        iVMManager.UpdateDatastoreDetail(detail);

    }

    /// <summary>
    /// The datastore keys are added only when the detail has a datastore. "tags" is always added,
    /// so the client gets at least that key.
    /// </summary>
    private void initDataStorePage(Guid diskId) {        
        Hashtable serializerData = new Hashtable();     
         IVMManager iVMManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
         DatastoreDetail detail = iVMManager.QueryDatastoreDetail(Guid.Empty, diskId); 
         if ( detail.Datastore != null) {
             serializerData.Add("nodepath", initNodePath(detail.Datastore.Name));
             serializerData.Add("name", detail.Datastore.Name);
             serializerData.Add("capacity", detail.Datastore.Capacity);
             serializerData.Add("maxutilization", detail.Datastore.DesiredMax);
             serializerData.Add("defaultDirectory", string.IsNullOrEmpty(detail.Datastore.DefaultDirectory) ? "" : detail.Datastore.DefaultDirectory);
         }
         serializerData.Add("tags", detail.Tag);
         Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
       }

    /// <summary>
    /// The breadcrumb starts from the tree node in Request["id"] and ends with the datastore name,
    /// whose link does nothing.
    /// </summary>
    private TALTANORMenu initNodePath(string DataStoreName) {
        return TALTANORUtility.GetNodepath(Request["id"], DataStoreName, "javascript:return void(0);");
    }
}
