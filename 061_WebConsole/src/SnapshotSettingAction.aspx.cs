/*
 * Serves a snapshot page whose behavior is chosen by the "action" request value. The "showfortake"
 * and "showforedit" actions gather page data into one Hashtable and write it to the response as
 * JSON, while "take" and "edit" pass the request values to the VM manager. The helper methods that
 * fill the Hashtable each read the action and other request values themselves. Each adds its own
 * key and runs once per request, because Hashtable.Add throws on a duplicate key.
 */
using System;
using WebConsole.Web.Util;
using System.Collections;
using WebConsole.Business;
using System.Web.UI.WebControls;
using ZenvoNor.Model;
using WebConsole.Serialize;

public partial class Virtual_Action_SnapshotSettingAction : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string action = Request["action"];
        // A missing or unrecognized action reaches the default case, so nothing is written to the
        // response.
        switch (action)
        {
            case "showfortake":
                InitPageforTakeSnapshot();
                break;
            case "showforedit":
                InitPageforEditSnapshot();
                break;
            case "take":
                TakeSnapshot();
                break;
            case "edit":
                UpdateSnapshot();
                break;
            default:
                break;
        }

    }

    private void InitPageforTakeSnapshot()
    {
        Hashtable responseData = new Hashtable();

        InitPageNodePath(responseData);
        InitVMList(responseData);

        Response.Write(JsonSerializer.GetInstance().ToJson(responseData));

    }

    private void InitPageNodePath(Hashtable responseData)
    {
        string action = Request["action"];
        TALTANORMenu nodepath = null;
        // For any other action, nodepath stays null and is still added, so the JSON always has a
        // "nodepath" key. The take page labels the path with a fixed menu text, and the edit page
        // labels it with the snapshot name.
        switch (action)
        {
            case "showfortake":
                nodepath = TALTANORUtility.GetNodepath(Request["id"], Resources.Messages.MenuItem_TakeSnapshot, null);
                break;
            case "showforedit":
                nodepath = TALTANORUtility.GetNodepath(Request["id"], Request["snapshotname"], null);
                break;
            default:
                break;
        }
        responseData.Add("nodepath", nodepath);
    }

    private void InitPageforEditSnapshot()
    {
        Hashtable responseData = new Hashtable();

        InitPageNodePath(responseData);
        InitSnapshotName(responseData);
        InitSnapshotDescrption(responseData);
        InitVMList(responseData);

        Response.Write(JsonSerializer.GetInstance().ToJson(responseData));
    }

    private void InitSnapshotName(Hashtable responseData)
    {
        string snapshotname = Request["snapshotname"];
        responseData.Add("snapshotname", snapshotname);
    }

    private void InitSnapshotDescrption(Hashtable responseData)
    {
        string snapshotname = Request["snapshotname"];
        Guid vmId = TALTANORUtility.StringToGuid(Request["id"]);
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

        // The snapshot is looked up by the VM id and snapshot name from the request, so the edit
        // page shows the stored description.
        Snapshot snapshot = vmManager.QuerySnapshot(vmId, snapshotname);

        responseData.Add("description", snapshot.Description);
    }


    private void InitVMList(Hashtable responseData)
    {
        string action = Request["action"];
        TALTANORMenu vmlist = null;
        // The take page lists every VM from "vmidlist", which may be several. The edit page lists
        // only the one VM given by "id", because a snapshot is edited on one VM at a time.
        switch (action)
        {
            case "showfortake":
                Guid[] vmIdList = TALTANORUtility.StringToGuidArray(Request["vmidlist"]);
                vmlist = CreateVMListBox(vmIdList);
                break;
            case "showforedit":
                Guid vmId = TALTANORUtility.StringToGuid(Request["id"]);
                vmlist = CreateVMListBox(new Guid[] { vmId });
                break;
            default:
                break;
        }
        responseData.Add("vmlist", vmlist);
    }

    private TALTANORMenu CreateVMListBox(Guid[] vmIdList)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "vmlistbox";

        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        MachineDetailCollection vmList = vmManager.QueryMachines(vmIdList);

        // The machines are copied out of the detail collection into an array so they can be sorted
        // by their Name property before the list items are built.
        Machine[] machineList = new Machine[vmList.Count];
        for (int i = 0; i < vmList.Count; i++)
        {
            machineList[i] = vmList[i].Machine;
        }
        TALTANORUtility.Sort(machineList, "Name", false);

        foreach (Machine machine in machineList)
        {
            TALTANORMenuItem item = new TALTANORMenuItem();
            item.name = machine.Name;
            // Each item only displays a name: the void script action does nothing on click, and
            // the machine name also serves as the item id.
            item.action = "javascript:void(0)";
            item.id = machine.Name;
            menu.Add(item);
        }
        return menu;
    }

    private void TakeSnapshot()
    {
        Guid[] vmIdList = TALTANORUtility.StringToGuidArray(Request["vmidlist"]);
        Snapshot snapshot = new Snapshot();
        snapshot.Name = Request["snapshotname"];
        snapshot.Description = Request["description"];
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

        // One snapshot object, with the name and description from the request, is passed along
        // with the whole id list in a single call.
        vmManager.CreateSnapshot(vmIdList,snapshot);
    }

    private void UpdateSnapshot()
    {
        Guid vmId = TALTANORUtility.StringToGuid(Request["id"]);
        string oldSnapshotName = Request["oldname"];
        Snapshot snapshot;
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

        // The existing snapshot is found by "oldname", and that old name is passed again to
        // UpdateSnapshot. This is what makes a rename possible: with oldname "a" and snapshotname
        // "b", the snapshot stored as "a" is updated to carry the name "b".
        snapshot = vmManager.QuerySnapshot(vmId, oldSnapshotName);
        snapshot.Name = Request["snapshotname"];
        snapshot.Description = Request["description"];

        vmManager.UpdateSnapshot(vmId, oldSnapshotName, snapshot);

    }

}
