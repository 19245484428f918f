/*
 * Serves the page that registers discovered machines. The register action switches the checked
 * machines to Managed under the chosen parent and writes no response. Any other request gets JSON
 * containing a target tree, a page-size combo box and a sorted table of the machines whose status
 * is Discovered. The table view is also saved under unmanagedmachinelisttable, the same key used
 * in the JSON.
 */
using System;
using System.Linq;
using log4net;
using System.Web;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using System.Collections;
using WebConsole.Business;
using ZenvoNor;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;

public partial class Resource_Machine_Action_RegisterMachineAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState {

    private static ILog logger = LogManager.GetLogger(typeof(Resource_Machine_Action_RegisterMachineAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        // register returns before anything is written, so the response body is empty.
        if ("register".Equals(Request["action"]))
        {
            RegisterMachine(Request["parentid"], Request["unmanagedmachinelisttable-checkbox"]);
            return;
        }
        Hashtable serializerData = new Hashtable();
        if ("showunmanagedmachine".Equals(Request["action"]))
        {
            serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], (string)GetLocalResourceObject("Text_RegisterMachine"), "javascript:void(0);"));
        }
        // A request whose from value is "group" gets no tree; every other value does.
        if (!"group".Equals(Request["from"]))
        {
            TALTANORTree tree = null;
            tree = MachineUtility.GetChildMachineTree(new string[] { "UserSetting", "Rack" });

            //物理サーバ配下のグループを選択できないように、
            //かつ、ノードが走査できないために、この判定が必要
            if (tree.rootnode.children.Count == 0)
            {
                serializerData.Add("nochildnode", "true");
            }
            serializerData.Add("tree", tree);
        }

        serializerData.Add("displayCountCombBox", TALTANORUtility.CreatePageSizeSelectComboBox("displayCountCombBox", null, "Resource", "Machine.Register.List.PageSizes"));

        List<MachineDetail> unmanagedMachineList = GetAllUnmanagedMachineDetail();
        // Read from the same configuration key as the combo box above, so the table and the
        // selector agree on page sizes.
        int unmanagedMachineListPageSize = TALTANORUtility.GetCurrentPageSize(null, "Resource", "Machine.Register.List.PageSizes");
        TALTANORTableView unmanagedMachineListTableView = MachineUtility.InitDeletableMachineListTable(unmanagedMachineList, unmanagedMachineListPageSize);
        TALTANORTableRowSorter tabelSorter = new TALTANORTableRowSorter();
        tabelSorter.SetModel(unmanagedMachineListTableView.tableModel);
        unmanagedMachineListTableView.tableModel.SetSorter(tabelSorter);
        // Rows are sorted ascending by column 0 before serializing.
        unmanagedMachineListTableView.tableModel.Sort(0, true);
        serializerData.Add("unmanagedmachinelisttable", unmanagedMachineListTableView);

        TALTANORUtility.SaveDetailTableView(unmanagedMachineListTableView, "unmanagedmachinelisttable");
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    private void RegisterMachine(string parentId, string selected)
    {
        // selected holds the values of the table's checkbox field, parsed into machine ids.
        Guid[] siteGuid = TALTANORUtility.StringToGuidArray(selected);
        Guid parentGuid = TALTANORUtility.StringToGuid(parentId);
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        machineManager.ChangeMachinesManagedStatus(siteGuid, parentGuid, ZenvoNor.ManagedStatus.Managed);
    }

    private List<MachineDetail> GetAllUnmanagedMachineDetail()
    {
        MachineDetailCollection allMachineDetailList = new MachineDetailCollection();
        IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        // Lists only machines whose status is Discovered. A null collection is returned as null.
        allMachineDetailList = machineManager.EnumerateMachineDetailByManagedStatus(ManagedStatus.Discovered);
        return allMachineDetailList?.ToList();
    }
}
