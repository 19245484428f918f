/*
 * Builds the JSON payload for a machine's general-detail tab, selected by the request's "action"
 * parameter. For "show" it gathers host, machine, managed IP, group and access-history data into
 * Hashtables. Each Hashtable feeds one nested table model, whose ConvertToRows override turns it
 * into label/value rows; a third model is fed the host's service profile instead. For "eventinfo"
 * it returns a single event table for a machine and status kind. Missing records never stop the
 * page: each model substitutes empty text cells, so the client always gets the same table shapes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebConsole.Business;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using Resources;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServiceProfile = ZenvoNor.Model.ServiceProfile;

public partial class Operating_Action_MachineDetailTabAction_MachineDetailGeneral : TALTANORPage
{
    #region - Property

    /// <summary>
    /// Returns null rather than throwing when the context's profile is not a DefaultProfile,
    /// because of the "as" cast.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (Context.Profile as System.Web.Profile.DefaultProfile);
        }
    }
    /// <summary>
    /// Uses the same "as" cast, so it yields null if the running application object is not the
    /// compiled global.asax type.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (Context.ApplicationInstance as ASP.global_asax);
        }
    }


    #endregion

    /// <summary>
    /// Whatever the action, exactly one JSON document is written to the response; an unknown or
    /// missing action serializes an empty Hashtable.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable result = new Hashtable();
        // The two branches read different query keys for the machine: "show" uses "id", while
        // "eventinfo" uses "machineid" plus "statustype".
        switch (Request["action"])
        {
            case "show":
                Guid machineId = TALTANORUtility.StringToGuid(Request["id"]);
                Hashtable baseInfoTable = GetBaseInfoTable(machineId);
                Hashtable operatingInfoTable = GetOperatingInfoTable(machineId);
                result.Add("baseinformationtable", InitBaseInfoTable(baseInfoTable));
                result.Add("operatinginformationtable", InitOperatingInfoTable(operatingInfoTable));
                // This reuses the host looked up for the base table, so the service-profile table
                // depends on GetBaseInfoTable having run first; when the host is missing, a null
                // ServerDefinition is passed on.
                result.Add("serviceprofileinfotable", InitServiceProfileInfoTable(baseInfoTable["ServerDefinition"] as ServerDefinition));
                break;
            case "eventinfo":
                Guid machineid = TALTANORUtility.StringToGuid(Request["machineid"]);
                StatusType type = StatusType.None;
                // Only the exact, case-sensitive text "HardwareStatus" selects hardware events;
                // any other value, including a missing parameter, falls through to ExecuteStatus.
                // The hardware-status and execute-status cells built below pass these same two
                // strings to openCauseEvent.
                type = Request["statustype"] == "HardwareStatus" ? StatusType.HardwareStatus : StatusType.ExecuteStatus;
                result.Add("eventinfotable", MachineUtility.InitEventInfoTable(machineid, type));
                break;
        }
        // The Hashtable keys become the JSON property names the client reads, so renaming a key
        // here changes the client contract.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(result));
    }


    /// <summary>
    /// Produces a Hashtable with "ServerDefinition" and "Machine" always present, possibly null,
    /// and "ManagedIP" only when the host exists. BaseInfoTableModel relies on Hashtable returning
    /// null for the missing key.
    /// </summary>
    private Hashtable GetBaseInfoTable(Guid hostId)
    {
        Hashtable result = new Hashtable();

        ServerDefinition host = null;
        Machine machine = null;

        host = GetSelectedHost(hostId);
        machine = GetMachineOfServerDefinition(hostId);

        // The managed IP is looked up only for an existing host, so an unknown id never reaches
        // GetPrimaryIPAddressDefinitionByHostId.
        if (host != null)
        {
            IpAddressDefinition ipAddressDefinition = GetManagedIpAddress(hostId);
            result.Add("ManagedIP", ipAddressDefinition);
            result.Add("ServerDefinition", host);
        }
        else
        {
            result.Add("ServerDefinition", null);
        }
        if (machine != null)
        {
            result.Add("Machine", machine);
        }
        else
        {
            result.Add("Machine", null);
        }


        return result;
    }
    /// <summary>
    /// Resolves the group manager by interface name on each call and returns whatever
    /// QueryServerDefinitionById gives for the id, possibly null.
    /// </summary>
    private ServerDefinition GetSelectedHost(Guid hostId)
    {
        ServerDefinition host = null;

        IGroupManager groupmanager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        host = groupmanager.QueryServerDefinitionById(hostId);

        return host;
    }
    /// <summary>
    /// The same id is used as a server-definition id here; the machine attached to that definition
    /// is returned, or null.
    /// </summary>
    private Machine GetMachineOfServerDefinition(Guid serverId)
    {
        Machine machine = null;

        IGroupManager groupmanager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        machine = groupmanager.GetMachineOfServerDefinition(serverId);

        return machine;
    }

    /// <summary>
    /// Returns the primary IP definition for the host; the caller only calls this once it has
    /// confirmed the host exists.
    /// </summary>
    private IpAddressDefinition GetManagedIpAddress(Guid hostId)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        IpAddressDefinition ipAddressDefinition = groupManager.GetPrimaryIPAddressDefinitionByHostId(hostId);
        return ipAddressDefinition;
    }

    /// <summary>
    /// Builds the operating-info Hashtable. "Model" is always added, possibly null, but the path,
    /// machine, history and isOnlyOne keys exist only when both host and machine were found. The
    /// two lookups are repeated here independently of GetBaseInfoTable.
    /// </summary>
    private Hashtable GetOperatingInfoTable(Guid hostId)
    {
        Hashtable result = new Hashtable();
        Machine machine = null;
        ServerDefinition host = null;
        machine = GetMachineOfServerDefinition(hostId);
        host = GetSelectedHost(hostId);

        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // The group is resolved from the host's RunningGroupId, so a machine without a host shows
        // no model even when it exists.
        ServerGroup model = host != null ? groupManager.QueryGroupById(host.RunningGroupId) : null;

        // Both records are required because the view path and access history are keyed on the
        // machine identifier.
        if (host != null && machine != null)
        {
            IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            Dictionary<ViewType, string> pathDictionary = machineManager.GetMachineViewPath(machine.Identifier);
            string fullPath = "";
            // Only the resource-view path is used; if the dictionary has no ResourceView entry,
            // the path stays empty and the resource cell is rendered without a link.
            if (pathDictionary.ContainsKey(ViewType.ResourceView))
            {
                fullPath = pathDictionary[ViewType.ResourceView];
            }

            bool isOnlyOne = false;
            // isOnlyOne comes back through the out parameter and later decides whether the
            // last-reconstruct-time row is shown.
            MachineAccessHistoryDetail machinehistorydetail = MachineUtility.GetMachineAccessHistoryDetail(machine.Identifier, out isOnlyOne);

            result.Add("FullMachinePath", fullPath);
            result.Add("Machine", machine);
            result.Add("MachineHistoryDetail", machinehistorydetail);
            result.Add("isOnlyOne", isOnlyOne);
        }
        // Added unconditionally so OperatingInfoTableModel can read "Model" even when the
        // machine-dependent keys were skipped.
        result.Add("Model", model);
        return result;
    }

    /// <summary>
    /// Wraps a BaseInfoTableModel fed with the base Hashtable in a table view; the model's
    /// ConvertToRows expects exactly the keys GetBaseInfoTable writes.
    /// </summary>
    private TALTANORObjectTableView InitBaseInfoTable(Hashtable baseResource)
    {
        BaseInfoTableModel tableModel = new BaseInfoTableModel(this);
        tableModel.SetObject(baseResource);
        TALTANORObjectTableView table = new TALTANORObjectTableView();
        table.tableModel = tableModel;
        return table;
    }

    /// <summary>
    /// Same wrapping as the base table, but the model reads the keys written by
    /// GetOperatingInfoTable.
    /// </summary>
    private TALTANORObjectTableView InitOperatingInfoTable(Hashtable baseResource)
    {
        OperatingInfoTableModel tableModel = new OperatingInfoTableModel(this);
        tableModel.SetObject(baseResource);
        TALTANORObjectTableView table = new TALTANORObjectTableView();
        table.tableModel = tableModel;
        return table;
    }

    /// <summary>
    /// The profile manager is asked for the service profile of the given host, which may be null;
    /// ServiceProfileInfoTableModel handles a null profile by emitting empty cells.
    /// </summary>
    private TALTANORObjectTableView InitServiceProfileInfoTable(ServerDefinition host)
    {
        IProfileManager manager = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
        ServiceProfile serviceProfile = manager.GetServiceProfile(host);

        ServiceProfileInfoTableModel tableModel = new ServiceProfileInfoTableModel(this);
        tableModel.SetObject(serviceProfile);

        TALTANORObjectTableView table = new TALTANORObjectTableView();
        table.tableModel = tableModel;

        return table;
    }

    /// <summary>
    /// Turns the base Hashtable into five label/value rows: host name, tag, managed IP, OS type and
    /// product key.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// Held only to look up localized label strings from the "Messages" global resources.
        /// </summary>
        private TALTANORPage page;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// セルを所定クラスに放り込む
        /// </summary>
        /// <param name="obj">入力オブジェクト</param>
        /// <returns>テーブルのRow集</returns>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            // Any input other than a Hashtable yields null rather than an empty row array.
            if (obj is Hashtable)
            {
                Hashtable baseResource = obj as Hashtable;
                ServerDefinition host = baseResource["ServerDefinition"] as ServerDefinition;
                WebConsole.Serialize.TALTANORTableRow hostnameRow = new TALTANORTableRow(1);
                WebConsole.Serialize.TALTANORTableCell hostnametitleCells = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_HostName"));
                // Each value cell falls back to an empty string when the host is missing, so the
                // row layout stays the same.
                WebConsole.Serialize.TALTANORTableCell hostnameCells = TALTANORTableCell.CreateTextCell(host != null ? host.HostName : "");
                hostnameCells.width = "50%";
                hostnametitleCells.width = "50%";
                WebConsole.Serialize.TALTANORTableCell[] hostnameCellList = { hostnametitleCells, hostnameCells };
                hostnameRow.cells = hostnameCellList;

                IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                // The tag lookup is skipped for a missing host, which avoids dereferencing
                // host.Identifier.
                string tag = host != null ? manager.GetTagByHostId(host.Identifier) : "";

                WebConsole.Serialize.TALTANORTableRow machinetagRow = new TALTANORTableRow(1);
                WebConsole.Serialize.TALTANORTableCell machinetagtitleCells = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Tag"));
                WebConsole.Serialize.TALTANORTableCell machinetagCells = TALTANORTableCell.CreateTextCell(tag);
                hostnameCells.width = "50%";
                hostnametitleCells.width = "50%";
                WebConsole.Serialize.TALTANORTableCell[] machinetagCellList = { machinetagtitleCells, machinetagCells };
                machinetagRow.cells = machinetagCellList;

                TALTANORTableRow machineManagedIPRow = new TALTANORTableRow(1);
                TALTANORTableCell machineManagedIPTitleCells = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_IPAddress"));
                // Reads null when "ManagedIP" was never added, that is when the host was missing,
                // and the null is passed straight to the IP-cell helper.
                IpAddressDefinition ipaddressdef = baseResource["ManagedIP"] as IpAddressDefinition;
                TALTANORTableCell machineManagedIPCells = GroupUitlity.CreateHostIPAddressCell(ipaddressdef);
                WebConsole.Serialize.TALTANORTableCell[] machineManagedIPTitleCellList = { machineManagedIPTitleCells, machineManagedIPCells };
                machineManagedIPRow.cells = machineManagedIPTitleCellList;

                TALTANORTableRow operatingSystemRow = new TALTANORTableRow(1);
                TALTANORTableCell operatingSystemTitleCells = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_OSType"));
                // The stored OperatingSystem value is turned into display text by MachineUtility
                // rather than shown raw.
                TALTANORTableCell operatingSystemCells = TALTANORTableCell.CreateTextCell(host != null ? MachineUtility.GetOperatingSystem(host.OperatingSystem) : "");
                WebConsole.Serialize.TALTANORTableCell[] operatingSystemCellList = { operatingSystemTitleCells, operatingSystemCells };
                operatingSystemRow.cells = operatingSystemCellList;

                TALTANORTableRow productKeyRow = new TALTANORTableRow(1);
                TALTANORTableCell productKeyTitleCells = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_ProductKey"));
                TALTANORTableCell productKeyCells = TALTANORTableCell.CreateTextCell(host != null ? host.ProductKey : "");
                WebConsole.Serialize.TALTANORTableCell[] productKeyCellList = { productKeyTitleCells, productKeyCells };
                productKeyRow.cells = productKeyCellList;

                // The array order here is the display order of the rows.
                TALTANORTableRow[] result = { 
                                           hostnameRow ,
                                           machinetagRow ,
                                           machineManagedIPRow ,
                                           operatingSystemRow ,
                                           productKeyRow
                                           };
                return result;
            }
            // Reached only for non-Hashtable input.
            return null;
        }
    }

    /// <summary>
    /// Converts the operating Hashtable into the status rows of the tab. Every value cell depends
    /// on machine, model or access history, and each falls back to an empty text cell when its
    /// source is null. Two rows are conditional: the maintenance-owner hint row and the
    /// last-reconstruct-time row.
    /// </summary>
    private class OperatingInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// Used only to resolve the resource and model labels by key; the other labels come from
        /// the strongly typed Messages class.
        /// </summary>
        private TALTANORPage page;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OperatingInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// セルを所定クラスに放り込む
        /// </summary>
        /// <param name="obj">入力オブジェクト</param>
        /// <returns>テーブルのRow集</returns>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            // Any input other than a Hashtable yields null.
            if (obj is Hashtable)
            {
                Hashtable baseResource = obj as Hashtable;
                // Absent keys read as null from a Hashtable, so every local below can be null when
                // host or machine was not found.
                Machine machine = baseResource["Machine"] as Machine;
                string fullpath = baseResource["FullMachinePath"] as string;
                ServerGroup model = baseResource["Model"] as ServerGroup;
                MachineAccessHistoryDetail machinehistorydetail = baseResource["MachineHistoryDetail"] as MachineAccessHistoryDetail;

                TALTANORTableRow resourceRow = new TALTANORTableRow(1);
                TALTANORTableCell resourceTitleCell = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Resource"));
                resourceTitleCell.width = "50%";
                TALTANORTableCell resourceCell = null;
                // A non-empty path can only come from the branch where the machine was found, so
                // machine is non-null inside this block.
                if (!string.IsNullOrEmpty(fullpath))
                {
                    // The link target is built from the machine identifier, which is passed twice
                    // to the perspective-change URL helper.
                    resourceCell = TALTANORTableCell.CreateLinkCell(fullpath, TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Resource", machine.Identifier, machine.Identifier));
                }
                else
                {
                    resourceCell = TALTANORTableCell.CreateLinkCell("", "");
                }
                resourceCell.width = "50%";
                WebConsole.Serialize.TALTANORTableCell[] resourceCellList = { resourceTitleCell ,  resourceCell};
                resourceRow.cells = resourceCellList;

                TALTANORTableRow summaryStatusRow = new TALTANORTableRow(1);
                // Summary status uses the same text twice, as the displayed label and as the
                // image's alternate text.
                TALTANORTableCell summaryStatusTitleCells = TALTANORTableCell.CreateTextCell(Messages.Text_SummaryStatus);
                TALTANORTableCell summaryStatusCells = null;
                if (machine != null)
                {
                    summaryStatusCells = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetStringMachineSummaryStatus(machine), MachineUtility.GetStringMachineSummaryStatusImg(machine), MachineUtility.GetStringMachineSummaryStatus(machine));
                }
                else
                {
                    summaryStatusCells = TALTANORTableCell.CreateTextCell("");
                }
                WebConsole.Serialize.TALTANORTableCell[] summaryStatusCellList = { summaryStatusTitleCells, summaryStatusCells };
                summaryStatusRow.cells = summaryStatusCellList;


                TALTANORTableRow executeStatusRow = new TALTANORTableRow(1);
                TALTANORTableCell executeStatusTitleCells = TALTANORTableCell.CreateTextCell(Messages.Text_ExecuteStatus);
                TALTANORTableCell executeStatusCells = null;
                if (machine != null)
                {
                    // Only an aborted execution becomes a clickable link; it opens the cause event
                    // for this machine with the "ExecuteStatus" kind. Every other status is a
                    // plain image-and-text cell.
                    if (machine.ExecuteStatus == ExecuteStatus.Abort)
                    {
                        // ToString("N") writes the Guid as 32 hex digits without hyphens, which
                        // keeps the JavaScript string argument free of other characters.
                        string detailUrl = "javascript:openCauseEvent('" + machine.Identifier.ToString("N") + "','ExecuteStatus')";
                        executeStatusCells = TALTANORTableCell.CreateImageLinkCell(MachineUtility.GetExecuteStatusOfMachine(machine.ExecuteStatus), detailUrl, MachineUtility.GetExecuteStatusOfMachineImg(machine), MachineUtility.GetExecuteStatusOfMachine(machine.ExecuteStatus));
                    }
                    else
                    {
                        executeStatusCells = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetExecuteStatusOfMachine(machine.ExecuteStatus), MachineUtility.GetExecuteStatusOfMachineImg(machine), MachineUtility.GetExecuteStatusOfMachine(machine.ExecuteStatus));
                    }
                }
                else
                {
                    executeStatusCells = TALTANORTableCell.CreateTextCell("");
                }
                WebConsole.Serialize.TALTANORTableCell[] executeStatusCellList = { executeStatusTitleCells, executeStatusCells };
                executeStatusRow.cells = executeStatusCellList;

                TALTANORTableRow runningStatusRow = new TALTANORTableRow(1);
                TALTANORTableCell runningStatusTitleCells = TALTANORTableCell.CreateTextCell(Messages.Text_RunningStatus);
                TALTANORTableCell runningStatusCells = null;
                if (machine != null)
                {
                    runningStatusCells = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetRunningStatusOfMachine(machine.RunningStatus), MachineUtility.GetRunningStatusOfMachineImg(machine), MachineUtility.GetRunningStatusOfMachine(machine.RunningStatus));
                }
                else
                {
                    runningStatusCells = TALTANORTableCell.CreateTextCell("");
                }
                WebConsole.Serialize.TALTANORTableCell[] runningStatusCellList = { runningStatusTitleCells, runningStatusCells };
                runningStatusRow.cells = runningStatusCellList;

                // The power-status row has no title cell built here; its cells are exactly the
                // list returned by CreatePowerStatusCellList from an empty list, the machine and
                // the access history.
                TALTANORTableRow powerStatusRow = new TALTANORTableRow(1);
                List<TALTANORTableCell> powerStatusCells = new List<WebConsole.Serialize.TALTANORTableCell>();
                WebConsole.Serialize.TALTANORTableCell[] powerStatusCellList = { };
                powerStatusCellList = MachineUtility.CreatePowerStatusCellList(powerStatusCells,
                                                                                machine,
                                                                                machinehistorydetail
                                                                                ).ToArray();
                powerStatusRow.cells = powerStatusCellList;

                TALTANORTableRow hardwareStatusRow = new TALTANORTableRow(1);
                TALTANORTableCell hardwareStatusTitleCells = TALTANORTableCell.CreateTextCell(Messages.Text_HardwareStatus);
                TALTANORTableCell hardwareStatusCells = new TALTANORTableCell();
                // Reads a custom setting from the "Operting" section with "true" as the default,
                // so the special hardware handling below is on unless the setting says otherwise.
                string reserve5Flg = CustomConfigManager.Instance.GetStringValue("Operting", "MachineDetail.UpdateHarewareStatustrue", "true");
                if (machine != null)
                {
                    TALTANORTableCell hardwareStatusImageTextLink = null;
                    // The comparison ignores case, so "TRUE" or "True" also enables it; any other
                    // value, including "false", takes the plain image-and-text branch.
                    if (reserve5Flg.ToLower() == "true")
                    {
                        // Tests whether the Reserved5 bit is set in ManagedSubStatus; for example,
                        // when the value has Reserved5 plus other bits, masking leaves Reserved5,
                        // and the test passes. Together with Ready, it shows a dash instead of the
                        // status.
                        if ((machine.ManagedSubStatus & ZenvoNor.ManagedSubStatus.Reserved5) == ManagedSubStatus.Reserved5 &&
                            machine.HardwareStatus == HardwareStatus.Ready)
                        {
                            hardwareStatusImageTextLink = TALTANORTableCell.CreateTextCell("-");
                        }
                        else if (machine.HardwareStatus == HardwareStatus.Degraded
                                || machine.HardwareStatus == HardwareStatus.Faulted)
                        {
                            // Degraded or Faulted hardware becomes a link that opens the cause
                            // event with the "HardwareStatus" kind, the same string that the
                            // "eventinfo" branch maps to StatusType.HardwareStatus.
                            string detailUrl = "javascript:openCauseEvent('" + machine.Identifier.ToString("N") + "','HardwareStatus')";
                            hardwareStatusImageTextLink = TALTANORTableCell.CreateImageLinkCell(MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus), detailUrl, MachineUtility.GetHardwareStatusOfMachineImg(machine), MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus));
                        }
                        else
                        {
                            hardwareStatusImageTextLink = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus), MachineUtility.GetHardwareStatusOfMachineImg(machine), MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus));
                        }
                    }
                    else
                    {
                        hardwareStatusImageTextLink = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus), MachineUtility.GetHardwareStatusOfMachineImg(machine), MachineUtility.GetHardwareStatusOfMachine(machine.HardwareStatus));
                    }
                    // Whatever status cell was chosen above, a separate status-detail link wrapped
                    // in parentheses is always appended for an existing machine.
                    string detailUrlOfHardware = "javascript:openStatusDetailPage('" + machine.Identifier.ToString("N") + "')";
                    TALTANORTableCell hardwareStatusDetailLink = TALTANORTableCell.CreateLinkCell(Messages.Symbol_LeftParentheses + Messages.Link_StatusDetail + Messages.Symbol_RightParentheses, detailUrlOfHardware);
                    // When the Reserved4 bit is set, the detail link gets the
                    // "hardWareStatusColor" CSS class so it stands out.
                    if ((machine.ManagedSubStatus & ZenvoNor.ManagedSubStatus.Reserved4) == ManagedSubStatus.Reserved4)
                    {
                        hardwareStatusDetailLink.css = "hardWareStatusColor";
                    }
                    // The value cell becomes a container of three children: the status cell, a run
                    // of spaces as a visual gap, and the detail link.
                    hardwareStatusCells.type = "container";
                    TALTANORTableCell hardwareStatusSpace = TALTANORTableCell.CreateTextCell("     ");
                    hardwareStatusCells.cells = new TALTANORTableCell[] { 
                        hardwareStatusImageTextLink,
                        hardwareStatusSpace,
                        hardwareStatusDetailLink
                    };
                }
                else
                {
                    hardwareStatusCells = TALTANORTableCell.CreateTextCell("");
                }
                WebConsole.Serialize.TALTANORTableCell[] hardwareCellList = { hardwareStatusTitleCells, hardwareStatusCells };
                hardwareStatusRow.cells = hardwareCellList;

                TALTANORTableRow policyStatusRow = new TALTANORTableRow(1);
                TALTANORTableCell policyStatusTitleCells = TALTANORTableCell.CreateTextCell(Messages.Text_PolicyStatus);
                TALTANORTableCell policyStatusCells = null;
                if (machine != null)
                {
                    policyStatusCells = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetEventPolicyStatusOfMachine(machine.EventPolicyStatus), MachineUtility.GetEventPolicyStatusOfMachineImg(machine), MachineUtility.GetEventPolicyStatusOfMachine(machine.EventPolicyStatus));
                }
                else
                {
                    policyStatusCells = TALTANORTableCell.CreateTextCell("");
                }
                WebConsole.Serialize.TALTANORTableCell[] policyStatusCellList = { policyStatusTitleCells, policyStatusCells };
                policyStatusRow.cells = policyStatusCellList;




                TALTANORTableRow OSStatusRow = new TALTANORTableRow(1);
                TALTANORTableCell OSStatusTitleCells = TALTANORTableCell.CreateTextCell(Messages.Text_OSStatus);
                TALTANORTableCell OSStatusCells = null;
                if (machine != null)
                {
                    OSStatusCells = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetOperatingSystemStatusOfMachine(machine.OperatingSystemStatus), MachineUtility.GetOperatingSystemStatusOfMachineImgForDetail(machine.OperatingSystemStatus),
                        MachineUtility.GetOperatingSystemStatusOfMachine(machine.OperatingSystemStatus));
                }
                else
                {
                    OSStatusCells = TALTANORTableCell.CreateTextCell("");
                }
                WebConsole.Serialize.TALTANORTableCell[] OSStatusCellList = { OSStatusTitleCells, OSStatusCells };
                OSStatusRow.cells = OSStatusCellList;

                TALTANORTableRow maintenanceStatusRow = new TALTANORTableRow(1);
                TALTANORTableCell maintenanceStatusTitleCells = TALTANORTableCell.CreateTextCell(Messages.Text_MaintenanceStatus);
                TALTANORTableCell maintenanceStatusCells = null;
                if (machine != null)
                {
                    maintenanceStatusCells = TALTANORTableCell.CreateImageTextCell(MachineUtility.GetMaintenanceStatusOfMachine(machine.MaintenanceOwner), MachineUtility.GetMaintenanceStatusOfMachineImg(machine), MachineUtility.GetMaintenanceStatusOfMachine(machine.MaintenanceOwner));
                }
                else
                {
                    maintenanceStatusCells = TALTANORTableCell.CreateTextCell("");
                }
                WebConsole.Serialize.TALTANORTableCell[] maintenanceStatusCellList = { maintenanceStatusTitleCells, maintenanceStatusCells };
                maintenanceStatusRow.cells = maintenanceStatusCellList;

                // The model row shows the name of the server group resolved from the host's
                // RunningGroupId, or empty when none was found.
                TALTANORTableRow modelRow = new TALTANORTableRow(1);
                TALTANORTableCell modelTitleCells = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "OperatingInfoTable_Model"));
                TALTANORTableCell modelCells = null;
                if (model != null)
                {
                    modelCells = TALTANORTableCell.CreateTextCell(model.Name);
                }
                else
                {
                    modelCells = TALTANORTableCell.CreateTextCell("");
                }
                WebConsole.Serialize.TALTANORTableCell[] modelCellList = { modelTitleCells, modelCells };
                modelRow.cells = modelCellList;

                TALTANORTableRow bootedTimeRow = new TALTANORTableRow(1);
                TALTANORTableCell bootedTimeTitleCells = TALTANORTableCell.CreateTextCell(Messages.Text_Virtual_StartTime);
                TALTANORTableCell bootedTimeCells = null;
                // The uptime is shown only when every link in the chain exists and the machine is
                // currently powered on; a powered-off machine shows an empty cell even if a
                // PowerOn time is recorded.
                if (machine != null && machine.PowerStatus == PowerStatus.On && machinehistorydetail != null && machinehistorydetail.MachineAccessHistory != null && machinehistorydetail.MachineAccessHistory.PowerOn != null)
                {
                    // Elapsed ticks are measured against UtcNow and divided by 600,000,000 ticks,
                    // which is one minute at 100 ns per tick. For example, a PowerOn 90.5 minutes
                    // ago gives 90, because integer division truncates.
                    bootedTimeCells = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetBootTimeFromMinute((System.DateTime.UtcNow.Ticks - machinehistorydetail.MachineAccessHistory.PowerOn.Value.Ticks) / 600000000));
                }
                else
                {
                    bootedTimeCells = TALTANORTableCell.CreateTextCell("");
                }
                WebConsole.Serialize.TALTANORTableCell[] bootedTimeCellList = { bootedTimeTitleCells, bootedTimeCells };
                bootedTimeRow.cells = bootedTimeCellList;

                TALTANORTableRow totalBootedTimeRow = new TALTANORTableRow(1);
                TALTANORTableCell totalBootedTimeTitleCells = TALTANORTableCell.CreateTextCell(Messages.Text_Vitrual_StartCumulativeOnTime);
                TALTANORTableCell totalBootedTimeCells = null;
                // The cumulative on-time is stored in minutes and is converted to a TimeSpan
                // before formatting. It does not require the machine to be powered on.
                if (machinehistorydetail != null && machinehistorydetail.MachineAccessHistory != null)
                {
                    totalBootedTimeCells = TALTANORTableCell.CreateTextCell(TALTANORUtility.GetBootTime(TimeSpan.FromMinutes(machinehistorydetail.MachineAccessHistory.TotalPowerOnMinutes)));
                }
                else
                {
                    totalBootedTimeCells = TALTANORTableCell.CreateTextCell("");
                }
                WebConsole.Serialize.TALTANORTableCell[] totalBootedTimeCellList = { totalBootedTimeTitleCells, totalBootedTimeCells };
                totalBootedTimeRow.cells = totalBootedTimeCellList;

                // The creation date comes from the template deploy history; without a machine, or
                // without a history entry, the cell stays empty.
                DeployHistory templatedeployhistory = null;
                if (machine != null)
                {
                    templatedeployhistory = MachineUtility.GetTemplateDeployHistoryByMachineId(machine.Identifier);
                }

                TALTANORTableRow createDateTimeRow = new TALTANORTableRow(1);
                TALTANORTableCell createDateTimeTitleCells = TALTANORTableCell.CreateTextCell(Messages.Text_CreateDate);
                TALTANORTableCell createDateTimeCells = null;
                if (templatedeployhistory != null)
                {
                    createDateTimeCells = TALTANORTableCell.CreateDateTimeCell(templatedeployhistory.DeployDate);
                }
                else
                {
                    createDateTimeCells = TALTANORTableCell.CreateTextCell("");
                }
                WebConsole.Serialize.TALTANORTableCell[] createDateTimeCellList = { createDateTimeTitleCells, createDateTimeCells };
                createDateTimeRow.cells = createDateTimeCellList;

                TALTANORTableRow revisionStartRow = new TALTANORTableRow(1);
                TALTANORTableCell revisionStartTitleCells = TALTANORTableCell.CreateTextCell(Messages.Text_LastReconstructTime);
                TALTANORTableCell revisionStartCells = null;
                if (machinehistorydetail != null && machinehistorydetail.MachineAccessHistory != null)
                {
                    revisionStartCells = TALTANORTableCell.CreateDateTimeCell(machinehistorydetail.MachineAccessHistory.RevisionStart);
                }
                else
                {
                    revisionStartCells = TALTANORTableCell.CreateTextCell("");
                }
                WebConsole.Serialize.TALTANORTableCell[] revisionStartCellList = { revisionStartTitleCells, revisionStartCells };
                revisionStartRow.cells = revisionStartCellList;

                // Rows are appended in display order, which differs from the order they were built
                // in above.
                List<TALTANORTableRow> list = new List<TALTANORTableRow>();
                list.Add(resourceRow);
                list.Add(summaryStatusRow);

                // The hint row is inserted right after the summary only when the VM bit is set in
                // MaintenanceOwner, so the row count varies by one.
                if (machine != null && (machine.MaintenanceOwner & MaintenanceOwner.VM) == MaintenanceOwner.VM)
                {
                    list.Add(MachineUtility.CreateMaintenanceOwnerHintRow());
                }

                list.Add(powerStatusRow);
                list.Add(runningStatusRow);
                list.Add(OSStatusRow);
                list.Add(hardwareStatusRow);
                list.Add(executeStatusRow);
                list.Add(policyStatusRow);
                list.Add(maintenanceStatusRow);
                list.Add(modelRow);
                list.Add(bootedTimeRow);
                list.Add(totalBootedTimeRow);
                list.Add(createDateTimeRow);

                // The last-reconstruct-time row appears only when isOnlyOne was recorded and is
                // false. A missing key, meaning no host or machine, omits it, and so does a true
                // value.
                if (baseResource.ContainsKey("isOnlyOne")
                    && !(bool)baseResource["isOnlyOne"])
                {
                    list.Add(revisionStartRow);
                }
                return list.ToArray();
            }
            return null;
        }
    }

    /// <summary>
    /// Produces four label/value rows: service start date, service end date, owner and principal.
    /// Unlike the other models, it accepts any input and never returns null.
    /// </summary>
    private class ServiceProfileInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// Used only to resolve the four row labels from the "Messages" global resources.
        /// </summary>
        private TALTANORPage page;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ServiceProfileInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// セルを所定クラスに放り込む
        /// </summary>
        /// <param name="obj">入力オブジェクト</param>
        /// <returns>テーブルのRow集</returns>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            // The "as" cast gives null for a null profile or any other type, and both lead to the
            // empty-cell branch.
            ServiceProfile serviceProfile = obj as ServiceProfile;
            TALTANORTableRow serviceStartDateRow = new TALTANORTableRow(1);
            TALTANORTableRow serviceEndDateRow = new TALTANORTableRow(1);
            TALTANORTableRow ownerRow = new TALTANORTableRow(1);
            TALTANORTableRow actorRow = new TALTANORTableRow(1);

            TALTANORTableCell serviceStartDateTitleCells = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Start_Datetime"));
            TALTANORTableCell serviceEndDateTitleCells = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_End_Datetime"));
            TALTANORTableCell ownerTitleCells = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_VMOwner"));
            TALTANORTableCell actorTitleCells = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_VMPrincipal"));

            TALTANORTableCell serviceStartDateCells = null;
            TALTANORTableCell serviceEndDateCells = null;
            TALTANORTableCell ownerCells = null;
            TALTANORTableCell actorCells = null;
            // With a profile, the dates go through CreateDateTimeCell and owner and principal
            // become text; without one, all four values are empty text, so the row count stays at
            // four either way.
            if (serviceProfile != null)
            {
                serviceStartDateCells = TALTANORTableCell.CreateDateTimeCell(serviceProfile.ServiceStartDate);
                serviceEndDateCells = TALTANORTableCell.CreateDateTimeCell(serviceProfile.ServiceEndDate);
                ownerCells = TALTANORTableCell.CreateTextCell(serviceProfile.Owner);
                actorCells = TALTANORTableCell.CreateTextCell(serviceProfile.Actor);
            }
            else
            {
                serviceStartDateCells = TALTANORTableCell.CreateTextCell("");
                serviceEndDateCells = TALTANORTableCell.CreateTextCell("");
                ownerCells = TALTANORTableCell.CreateTextCell("");
                actorCells = TALTANORTableCell.CreateTextCell("");
            }
            WebConsole.Serialize.TALTANORTableCell[] serviceStartDateCellList = { serviceStartDateTitleCells, serviceStartDateCells };
            WebConsole.Serialize.TALTANORTableCell[] serverEndDateCellList = { serviceEndDateTitleCells, serviceEndDateCells };
            WebConsole.Serialize.TALTANORTableCell[] ownerCellList = { ownerTitleCells, ownerCells };
            WebConsole.Serialize.TALTANORTableCell[] actorCellList = { actorTitleCells, actorCells };
            serviceStartDateRow.cells = serviceStartDateCellList;
            serviceEndDateRow.cells = serverEndDateCellList;
            ownerRow.cells = ownerCellList;
            actorRow.cells = actorCellList;
            // The array order is the display order: start, end, owner, principal.
            TALTANORTableRow[] result = { 
                                           serviceStartDateRow,
                                           serviceEndDateRow,
                                           ownerRow,
                                           actorRow
                                           };
            return result;
        }
    }
}
