/*
 * Serves the redistribution screen for a group. "showpage" returns JSON with a breadcrumb and a
 * table of the group's machines and the software each can update, and any other action starts
 * distribution to the group. The table walks the group's server definitions to machines, asks the
 * scenario manager for update software per machine and flattens the result into one
 * SoftwareInformation row per machine and software pair, which DistributeInfoTableModel turns into
 * four columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;
using WebConsole.Web;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using Machine = ZenvoNor.Model.Machine;

public partial class Operating_Action_SelectedDistributeSoftwareMethodAction : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Any action other than "showpage", including a missing one, starts distribution.
        if ("showpage".Equals(Request["action"]))
        {
            InitPage();
        }
        else
        {
            DistributeSoftwareInGroup();
        }
    }

    private void InitPage()
    {
        Hashtable serializerData = new Hashtable();
        serializerData.Add("distributeinformation", InitDistributeInformation(GetSoftwareInformation()));
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["groupid"], (string)GetGlobalResourceObject("Messages", "MenuItem_Redistribute"), "javascript:return void(0);"));
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    private void DistributeSoftwareInGroup()
    {
        // option and sequential must both be present; only the exact text "true" sets a flag, and
        // any other value gives false.
        Boolean isReinstall = Request["option"].Equals("true") ? true : false;
        Boolean isSequential = Request["sequential"].Equals("true") ? true : false;

        IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
        Guid groupId = TALTANORUtility.StringToGuid(Request["groupid"]);
        // Only the group id and the two flags are sent; individual machines are not picked on this
        // page.
        scenarioManager.DistributeSoftwareToMachinesInGroup(groupId, isReinstall, isSequential);
    }

    private MachineCollection GetMachineList()
    {
        IGroupManager groupmanager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        IMachineManager machinemanager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;

        // Definitions with no machine assigned (Guid.Empty) and ids the machine manager cannot
        // find are skipped; the order follows the definitions.
        ServerDefinitionCollection serverDefInfos = groupmanager.EnumerateServerDefinitionOfGroup(TALTANORUtility.StringToGuid(Request["groupid"]));
        MachineCollection machineInfos = new MachineCollection();

        foreach (ServerDefinition sd in serverDefInfos)
        {
            if (!sd.MachineId.Equals(Guid.Empty))
            {
                Machine machine = machinemanager.QueryMachine(sd.MachineId);
                if (machine != null)
                {
                    machineInfos.Add(machine);
                }
            }
        }

        return machineInfos;
    }

    /// <summary>
    /// Pairs one machine with one software detail so that each table row carries both.
    /// </summary>
    class SoftwareInformation
    {
        public Machine machine;
        public SoftwareDetail software;

        public SoftwareInformation(Machine machine, SoftwareDetail software)
        {
            this.machine = machine;
            this.software = software;

        }
    }

    private SoftwareInformation[] GetSoftwareInformation()
    {
        List<SoftwareInformation> softInfos = new List<SoftwareInformation>();
        IScenarioManager scenarioManager = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;


        MachineCollection machines = GetMachineList();
        foreach (Machine machine in machines)
        {
            // A machine with a null or empty list adds no rows; a machine with three update
            // packages adds three rows, each repeating that machine.
            SoftwareDetail[] softInfo = scenarioManager.EnumerateUpdateSoftwareDetailByMachineId(machine.Identifier);
            if (softInfo != null && softInfo.Length != 0)
            {
                foreach (SoftwareDetail soft in softInfo)
                {
                    SoftwareInformation softInfoDetail = new SoftwareInformation(machine, soft);
                    softInfos.Add(softInfoDetail);
                }
            }
        }
        return softInfos.ToArray();
    }

    private TALTANORTableView InitDistributeInformation(SoftwareInformation[] softInfo)
    {
        TALTANORTableView tableViewData = new TALTANORTableView();
        // Four columns, matching cases 0 to 3 of ConvertToCell.
        DistributeInfoTableModel tableModel = new DistributeInfoTableModel(this, 4);
        tableModel.SetObjects(softInfo);
        tableViewData.tableModel = tableModel;
        return tableViewData;
    }

    /// <summary>
    /// TableModel
    /// </summary>
    private class DistributeInfoTableModel : TALTANORTableModel
    {
        private TALTANORPage page;

        public DistributeInfoTableModel(TALTANORPage page, int columnCount)
            : base(columnCount)
        {
            this.page = page;
        }

        /// <summary>
        /// Column 0 is the machine name, 1 the software name, 2 the scenario point as text and 3
        /// the image creation time; each sets a sort value so that sorting uses the raw value.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            SoftwareInformation information = obj as SoftwareInformation;
            SoftwareDetail softdetail = information.software;

            switch (column)
            {
                case 0:
                    Machine machine = information.machine;
                    cell = TALTANORTableCell.CreateTextCell(machine.Name);
                    cell.SetSortValue(machine.Name);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(softdetail.Name, softdetail.Name);
                    cell.SetSortValue(softdetail.Name);
                    break;
                case 2:
                    string tool = ScenarioUtility.ScenarioPointTOString(softdetail.ScenarioPoint);
                    cell = TALTANORTableCell.CreateTextCell(tool, tool);
                    cell.SetSortValue(tool);
                    break;
                case 3:
                    // A missing image, or a creation time equal to DateTime.MinValue or
                    // SqlDateTime.MinValue, shows as empty with sort value -1. Such rows sort
                    // before real times, whose sort value is their non-negative Ticks, and
                    // returning here skips the date cell.
                    if (softdetail.ScenarioImage == null || softdetail.ScenarioImage.CreateTime == DateTime.MinValue || softdetail.ScenarioImage.CreateTime == SqlDateTime.MinValue.Value)
                    {
                        cell = TALTANORTableCell.CreateTextCell("");
                        cell.SetSortValue(-1);
                        return cell;
                    }
                    cell = TALTANORTableCell.CreateDateTimeCell(softdetail.ScenarioImage.CreateTime);
                    cell.SetSortValue(softdetail.ScenarioImage.CreateTime.Ticks);
                    break;
            }
            return cell;
        }
    }
}
