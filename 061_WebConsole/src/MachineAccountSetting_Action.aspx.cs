/*
 * Serves the machine-account settings dialog as a JSON endpoint. Page_Load picks a branch from the
 * action request value, fills a Hashtable and writes it as JSON at the end; the edit, add and
 * confirm branches add nothing, so they return an empty table. The show branch builds the
 * account-type combo box, the protocol table and, for a logical machine, its physical machine;
 * getAddProtocol lists the protocols that an account of the chosen connect type can use. The add,
 * edit and confirm branches read form fields and pass an account plus a protocol list to the
 * machine manager. Submitted protocol rows are matched to the manager's candidate list by the
 * protocol's string form, which is also used as each table row id, and "--" marks an empty port or
 * monitor cell in both directions.
 */
using System;
using System.Linq;
using WebConsole.Web.Util;
using log4net;
using WebConsole.Business;
using WebConsole.Serialize;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using MachineUtility = WebConsole.Web.Util.MachineUtility;
using ManagerUtility = WebConsole.Web.Util.ManagerUtility;

public partial class Resource_MachineAccountSetting_Action : TALTANORPage, System.Web.SessionState.IRequiresSessionState  
{

    private static ILog logger = LogManager.GetLogger(typeof(Resource_MachineAccountSetting_Action).Name);
    /// <summary>
    /// Placeholder text for table cells that have no port or no monitor setting. getAddProtocols
    /// reads it back from submitted rows to mean port 0 or monitoring off, and both nested table
    /// models use it.
    /// </summary>
    private static string TOKEN = "--";

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable(); 
        
        // Parsed once and passed to the branches, although the helper methods that run later read
        // Request["machineid"] again themselves.
        Guid machineId = TALTANORUtility.StringToGuid(Request["machineid"]);
        // A missing or unlisted action runs no branch and leaves the Hashtable empty.
        switch (Request["action"])
        {
            case "show":
                //显示机克帐户
                showMachineAccout(machineId, serializerData);
                break;
            case "edit":
                //更新机器账户
                editMachineAccout(machineId);
                break;
            case "add":
                //追加机器账户
                addMachineAccout(machineId);
                break;
            case "confirm":
                //确认机克账户接续状态
                confirmMachineAccoutStatus(machineId);
                break;
            case "getAddProtocol":
                //获取追加协议表格
                serializerData.Add("addprotocolinfortable", InitAddProtocolInfoTable());
                break;
        }
        // Runs for every action, so the edit, add and confirm branches also get a serialized empty
        // table. Exceptions from the manager calls are not caught here.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// 显示机器账户详细
    /// </summary>
    /// <param name="machineId"></param>
    /// <param name="serializerData"></param>
    private void showMachineAccout(Guid machineId, Hashtable serializerData)
    {
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["machineid"]));
        string type = Request["type"];
        serializerData.Add("action", type);
        MachineAccount machineAccount;
        // type "add" shows an empty form. Any other value loads the existing account of the
        // connect type named by accountTypeComboBox.
        if ("add".Equals(type))
        {
            //是否存在既存账户
            if (!string.IsNullOrEmpty(Request["existedAccount"]))
            {
                // When one account already exists, the combo box is preset to the other connect
                // type and its choice is fixed. An existing "IB" account gives OOB, and any other
                // non-empty value gives IB.
                if (Request["existedAccount"] == "IB")
                {
                    //AccountType联动
                    serializerData.Add("accounttype", CreateAccountTypeComboBox(ConnectType.OOB));
                }
                else
                {
                    serializerData.Add("accounttype", CreateAccountTypeComboBox(ConnectType.IB));
                }
                serializerData.Add("disableAccountTypeCombobox", "true");
            }
            else
            {
                // No existing account is reported, so the form defaults to OOB and the combo box
                // stays enabled.
                serializerData.Add("accounttype", CreateAccountTypeComboBox(ConnectType.OOB));
                serializerData.Add("disableAccountTypeCombobox", "false");
            }
            // Passing null makes InitProtocolInfoTable skip SetObjects, so the table has its
            // columns but no rows.
            serializerData.Add("protocolinfortable", InitProtocolInfoTable(null, "add"));//追加时协议表格为空
        }
        else 
        {
            // If the query returns null, no account fields or protocol table are added, but the
            // machine lookup below still runs.
            machineAccount = getMachineAccount(machineId, MachineUtility.getMachineAccoutType(Request["accountTypeComboBox"]));
            if (machineAccount != null)
            {
                serializerData.Add("accounttype", CreateAccountTypeComboBox(machineAccount.Type));
                serializerData.Add("username", machineAccount.UserName);
                // The stored password is never returned; a fixed mask is sent instead.
                serializerData.Add("password", "****");
                serializerData.Add("hostname", machineAccount.Hostname);
                // "edit" gives editable port cells. Every other type, including "confirm", renders
                // ports as plain text (see ProtocolInforTableModel column 2).
                if ("edit".Equals(type))
                {
                    // The ?. operator passes null when the account has no protocol collection,
                    // which leaves the table empty.
                    serializerData.Add("protocolinfortable", InitProtocolInfoTable(machineAccount.Protocols?.ToArray(), "edit"));
                }
                else
                {
                    serializerData.Add("protocolinfortable", InitProtocolInfoTable(machineAccount.Protocols?.ToArray(), "confirm"));
                }
            }
        }
        
        IMachineManager mana = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        Machine machine = mana.QueryMachine(machineId);
        Machine physicalMachine = null ;
        //切り替え可能な物理機を探す
        if ((machine.MachineSubType & MachineSubType.LogicalMachine) == MachineSubType.LogicalMachine)
        {
            physicalMachine = mana.GetPhysicalMachine(machine.Identifier);
            if (physicalMachine != null) 
            {
                
                serializerData.Add("physicalmachinename", physicalMachine.Name);
                // The "N" format gives 32 hex digits without hyphens.
                serializerData.Add("physicalmachineid", physicalMachine.Identifier.ToString("N"));
            }
        }
    }

    /// <summary>
    /// 机器账户编辑
    /// </summary>
    /// <param name="machineId"></param>
    private void editMachineAccout(Guid machineId) 
    {
        // The account is looked up by machine and by the connect type chosen in the form. If none
        // is found, nothing is updated and no error is reported.
        MachineAccount machineAccount = getMachineAccount(machineId, MachineUtility.getMachineAccoutType(Request["accountTypeComboBox"]));
        if (machineAccount != null)
        {
            machineAccount.UserName = Request["username"];
            //密码部分非必填输入项目，未输入时，保持之前密码
            if (Request["password"] != null)
            {
                machineAccount.Password = Request["password"];
            }
            else 
            {
                // Only a field that is absent from the request becomes null. A field that is
                // present but empty is sent as an empty string.
                machineAccount.Password = null;
            }
            machineAccount.Hostname = Request["hostname"];

            // Any non-empty suresuccess value turns on IsForce; its content is not inspected.
            bool isForceUpdate = false;
            if (!string.IsNullOrEmpty(Request["suresuccess"]))
            {
                isForceUpdate = true;
            }

            UpdateMachineAccountSpec spec = new UpdateMachineAccountSpec();
            spec.MachineId = machineId;
            spec.MachineAccountId = machineAccount.Identifier;
            spec.Account = machineAccount;
            spec.IsForce = isForceUpdate;
            spec.TargetRange = TargetRange.Instracted;
            // Built from the submitted rows and the account's current protocols. Each pair's bool
            // is true only for a stored protocol that the form did not submit.
            spec.ProtocolList = getUpdateProtocolsList(); ;
            IMachineManager mana = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            mana.UpdateMachineAccountEx(spec);
        }
    }

    /// <summary>
    /// 机器账户追加
    /// </summary>
    /// <param name="machineId"></param>
    private void addMachineAccout(Guid machineId)
    {
        IMachineManager mana = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        // The new account is built from the form fields alone; no existing account is queried.
        MachineAccount machineAccount = new MachineAccount();
        machineAccount.UserName = Request["username"];
        machineAccount.Password = Request["password"];
        machineAccount.Hostname = Request["hostname"];
        bool isForceUpdate = false;
        if (!string.IsNullOrEmpty(Request["suresuccess"]))
        {
            isForceUpdate = true;
        }
        // The connect type comes from the combo-box value in the form.
        machineAccount.Type =  MachineUtility.getMachineAccoutType(Request["accountTypeComboBox"]);

        // getAddProtocols returns null when no rowids were submitted, and that null is passed on
        // unchanged.
        mana.CreateMachineAccount(machineId, machineAccount, TargetRange.Instracted, getAddProtocols(), isForceUpdate, false);
    }

    /// <summary>
    /// Sends the existing account back through UpdateMachineAccountEx with IsForce off and every
    /// current protocol paired with false. Nothing happens if no account of the chosen type exists.
    /// </summary>
    private void confirmMachineAccoutStatus(Guid machineId)
    {
        MachineAccount machineAccount = getMachineAccount(machineId, MachineUtility.getMachineAccoutType(Request["accountTypeComboBox"]));
        if (machineAccount != null)
        {
            // The user name, password and host name are cleared on the object sent. Only its
            // identifier, type and protocols still carry queried values.
            machineAccount.UserName = null;
            machineAccount.Password = null;
            machineAccount.Hostname = null;
            IMachineManager mana = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            UpdateMachineAccountSpec spec = new UpdateMachineAccountSpec();
            spec.MachineAccountId = machineAccount.Identifier;
            spec.MachineId = machineId;
            spec.Account = machineAccount;
            spec.IsForce = false;
            spec.ProtocolList = getConfirmProtocolsList();
            spec.TargetRange = TargetRange.Instracted;
            mana.UpdateMachineAccountEx(spec);
        }
    }

    /// <summary>
    /// Shared lookup for show, edit, confirm and the protocol-list builders. It returns the
    /// manager's result unchanged; callers treat null as no account.
    /// </summary>
    private MachineAccount getMachineAccount(Guid machineId, ConnectType accountType)
    {
        IMachineManager machineMana = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        return machineMana.QueryMachineAccountByParentId(machineId, accountType); 
    }
    #region 机器账户类型下拉列表元素

    /// <summary>
    /// Builds a two-item menu, OOB first and then IB. Each item's id, action and name are the
    /// enum's string form. Only the item equal to accountType is marked selected, so any other
    /// value leaves neither item selected.
    /// </summary>
    private TALTANORMenu CreateAccountTypeComboBox(ConnectType accountType)
    {
        TALTANORMenu menu = new TALTANORMenu();
        // The id and name match the accountTypeComboBox request field that the other branches read
        // back.
        menu.id = "accountTypeComboBox";
        menu.name = "accountTypeComboBox";
        
        TALTANORMenuItem oobItem = new TALTANORMenuItem();
        oobItem.id = TALTANORUtility.ConvertEnumTypeToString(ConnectType.OOB);
        oobItem.action = TALTANORUtility.ConvertEnumTypeToString(ConnectType.OOB);
        oobItem.name = TALTANORUtility.ConvertEnumTypeToString(ConnectType.OOB);
        
        if (accountType == ConnectType.OOB)
        {
            oobItem.selected = true;
        }
        menu.Add(oobItem);

        TALTANORMenuItem ibItem = new TALTANORMenuItem();
        ibItem.id = TALTANORUtility.ConvertEnumTypeToString(ConnectType.IB);
        ibItem.action = TALTANORUtility.ConvertEnumTypeToString(ConnectType.IB);
        ibItem.name = TALTANORUtility.ConvertEnumTypeToString(ConnectType.IB);
        
        if (accountType == ConnectType.IB)
        {
            ibItem.selected = true;
        }
        menu.Add(ibItem);
        return menu;
    }

    #endregion

    #region 机器账户停止动作表格
    /// <summary>
    /// 协议表格
    /// </summary>
    /// <param name="protocols">表格数据</param>
    /// <param name="type">画面种类 add edit confirm show</param>
    /// <returns></returns>
    private TALTANORTableView InitProtocolInfoTable(Protocol[] protocols, string type)
    {
        TALTANORTableView tableView = new TALTANORTableView();
        // Five columns, matching ConvertToCell cases 0 to 4: protocol, status, port, monitor and
        // last change time.
        ProtocolInforTableModel model = new ProtocolInforTableModel(this, 5, type);
        if (protocols != null)
        {
            // Row ids are the protocol names, index-aligned with the rows.
            model.SetObjects(protocols, setProtocolRowId(protocols));
        }
        tableView = TALTANORUtility.CreateTALTANORTableView(model);
        return tableView;
    }

    /// <summary>
    /// 追加机器账户时，协议信息表显示
    /// </summary>
    /// <returns></returns>
    private TALTANORTableView InitAddProtocolInfoTable()
    {
        TALTANORTableView tableView = new TALTANORTableView();
        // Three columns: protocol, port and monitor check box.
        AddProtocolInforTableModel model = new AddProtocolInforTableModel(3);
        Guid machineId = TALTANORUtility.StringToGuid(Request["machineid"]);
        // The connect type comes from the current combo-box value in the form, so the candidate
        // list follows the chosen type.
        ConnectType type = MachineUtility.getMachineAccoutType(Request["accountTypeComboBox"]);
        IMachineManager mana = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;

        //追加机器账户时，对应该账户的Protocol表格
        KeyValuePair<Protocol, ProtocolStatus>[] protocolsAndStatus = mana.EnumerateTargetProtocolByAccount(machineId, type);
        
        List<bool> checkList = new List<bool>();
        Protocol[] protocolRows = new Protocol[protocolsAndStatus.Length];
        // Splits the manager's pairs into parallel arrays. protocolRows[i] is the protocol, and
        // checkList[i] is true only when its status is IsDefault. For example, statuses
        // [IsDefault, other] give checks [true, false].
        for (int i = 0; i < protocolsAndStatus.Length; i++)
        {
            if (protocolsAndStatus[i].Value.Equals(ProtocolStatus.IsDefault))
            {
                checkList.Add(true);
            }
            else
            {
                checkList.Add(false);
            }
            protocolRows[i] = protocolsAndStatus[i].Key;
        }
        if (protocolRows != null)
        {
            // The default-status flags are passed as the fourth argument, index-aligned with the
            // rows and their ids.
            model.SetObjects(protocolRows, setProtocolRowId(protocolRows), null, checkList.ToArray());
        }

        tableView = TALTANORUtility.CreateTALTANORTableView(model);
        return tableView;
    }
    /// <summary>
    /// 设置协议表格的Id
    /// </summary>
    /// <param name="protocolList"></param>
    /// <returns></returns>
    private static String[] setProtocolRowId(Protocol[] protocolList)
    {
        // Each row id is the string form of the protocol's AccountProtocol. getAddProtocols later
        // matches submitted ids against that same form.
        String[] rowIds = new String[protocolList.Length];
        if (protocolList != null)
        {
            for (int i = 0; i < protocolList.Length; i++)
            {
                rowIds[i] = TALTANORUtility.ConvertEnumTypeToString(protocolList[i].AccountProtocol);
            }
        }
        return rowIds;
    }
    /// <summary>
    /// 协议表格
    /// </summary>
    private class ProtocolInforTableModel : WebConsole.Serialize.TALTANORTableModel
    {
        private TALTANORPage page;
        /// <summary>
        /// The screen mode passed by InitProtocolInfoTable; in ConvertToCell, only "confirm"
        /// changes the output.
        /// </summary>
        private string type = "";
        public ProtocolInforTableModel(TALTANORPage page, int columnCount, String type)
            : base(columnCount)
        {
            this.page = page;
            this.type = type;
        }

        /// <summary>
        /// obj is cast with as. A column outside 0 to 4 returns the empty cell created first.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            Protocol account = obj as Protocol;
            TALTANORTableCell cell = new TALTANORTableCell();
            switch (column)
            {
                case 0://协议
                    cell = TALTANORTableCell.CreateTextCell(TALTANORUtility.ConvertEnumTypeToString(account.AccountProtocol));
                    break;
                case 1://状态
                    // Shows the connection status as text produced by ManagerUtility.
                    cell = TALTANORTableCell.CreateTextCell(ManagerUtility.GetManagerConnectionStatusText(account.ConnectStatus));
                    break;
                case 2://端口
                    // Example: port 0 shows "--" as text. Port 22 shows "22" as a validateInput
                    // cell, or as plain text in confirm mode.
                    cell = new TALTANORTableCell();
                    //端口号为0时类型直接是text，显示"--"
                    if (account.PortNo == 0)
                    {
                        cell.text = TOKEN ;
                        cell.type = "text";
                    }
                    else 
                    {
                        cell.text = account.PortNo.ToString();
                        if ("confirm".Equals(type))
                        {
                            cell.type = "text";
                        }
                        else
                        {
                            cell.type = "validateInput";
                        }
                    }
                    break;
                case 3://勾选框
                    // Only IPMI rows show a monitor state, as the localized enable or disable
                    // text; every other protocol shows "--".
                    if (account.AccountProtocol != AccountProtocolType.IPMI)
                    {
                        cell = TALTANORTableCell.CreateTextCell(TOKEN );
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(account.MonitoringEnable ? Resources.Messages.Text_Enable : Resources.Messages.Text_Disable);
                    }
                    break;
                case 4:
                    // The protocol's last change time is rendered as a date-time cell.
                    cell = TALTANORTableCell.CreateDateTimeCell((DateTime?)account.TimeOfLastChange);
                    break;
            }
            return cell;
        }
    }

    /// <summary>
    /// 追加机器账户时，协议信息表
    /// </summary>
    private class AddProtocolInforTableModel : WebConsole.Serialize.TALTANORTableModel
    {
        public AddProtocolInforTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// Counterpart of ProtocolInforTableModel for the add screen. Protocol and port are plain
        /// text, with "--" for port 0, and only IPMI rows get a check box, preselected from
        /// MonitoringEnable.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            Protocol account = obj as Protocol;
            TALTANORTableCell cell = new TALTANORTableCell();
            switch (column)
            {
                case 0://协议
                    cell = TALTANORTableCell.CreateTextCell(TALTANORUtility.ConvertEnumTypeToString(account.AccountProtocol));
                    break;
                case 1://端口
                    if (account.PortNo == 0)
                    {
                        cell = TALTANORTableCell.CreateTextCell(Resource_MachineAccountSetting_Action.TOKEN);
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateTextCell(account.PortNo.ToString());
                    }
                    break;
                case 2://勾选框
                    if (account.AccountProtocol != AccountProtocolType.IPMI)
                    {
                        cell = TALTANORTableCell.CreateTextCell(Resource_MachineAccountSetting_Action.TOKEN);
                    }
                    else
                    {
                        // Only this cell is interactive; its selected state seeds the monitor
                        // setting sent back in protocolMonSettings.
                        cell = TALTANORTableCell.CreateCheckTextCell(Resources.Messages.Text_EnableMonitor);
                        cell.selected = account.MonitoringEnable;
                    }
                    break;
            }
            return cell;
        }
    }
    #endregion

    #region 机器账户提交

    /// <summary>
    /// 获得画面上所有协议列表
    /// </summary>
    /// <returns></returns>
    private Protocol[] GetAllProtocols()
    {
        // Re-runs the same candidate query that InitAddProtocolInfoTable uses, for the machine and
        // connect type in the request. Submitted row ids are matched against this list.
        Guid machineId = TALTANORUtility.StringToGuid(Request["machineid"]);
        ConnectType type = MachineUtility.getMachineAccoutType(Request["accountTypeComboBox"]);
        IMachineManager mana = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
        //追加机器账户时，画面的Protocol列表
        KeyValuePair<Protocol, ProtocolStatus>[] protocolsAndStatus = mana.EnumerateTargetProtocolByAccount(machineId, type);
        Protocol[] allProtocolList = new Protocol[protocolsAndStatus.Length];
        for (int i = 0; i < protocolsAndStatus.Length; i++)
        {
            allProtocolList[i] = protocolsAndStatus[i].Key;
        }
        return allProtocolList;
    }

    /// <summary>
    /// 获得机器账户追加时，用户输入的协议
    /// </summary>
    /// <returns></returns>
    private Protocol[] getAddProtocols()
    {
        Protocol[] allProtocolList = GetAllProtocols();
        // No rowids means that no protocol rows were submitted, and the caller receives null.
        if (string.IsNullOrEmpty(Request["rowids"]))
        {
            return null;
        }
        // rowids, protocolports and protocolMonSettings are comma-separated and index-aligned, so
        // entry i of each belongs to the same row. Example: rowids holding only the IPMI id,
        // protocolports "623" and protocolMonSettings equal to the localized enable text give the
        // IPMI candidate with PortNo 623 and MonitoringEnable true.
        String[] rowIds = Request["rowids"].Split(',');
        String[] protocolPort = Request["protocolports"].Split(',');
        String[] protocolMonSettings = Request["protocolMonSettings"].Split(',');
        // Sized by the number of rowids. An id with no matching candidate leaves a null slot,
        // which getUpdateProtocolsList skips.
        Protocol[] tmpProtocols = new Protocol[rowIds.Length];
        for (int i = 0; i < rowIds.Length; i++)
        {
            for (int j = 0; j < allProtocolList.Length; j++)
            {
                if (TALTANORUtility.ConvertEnumTypeToString(allProtocolList[j].AccountProtocol) == rowIds[i])
                {
                    // The candidate object itself is stored, and its PortNo and MonitoringEnable
                    // are set in place.
                    tmpProtocols[i] = allProtocolList[j];
                    // "--" means port 0. An empty entry keeps the port the manager returned, and
                    // any other value goes through int.Parse, which throws if it is not an
                    // integer.
                    if (TOKEN.Equals(protocolPort[i]))
                    {
                        tmpProtocols[i].PortNo = 0;
                    }
                    else if (!string.IsNullOrEmpty(protocolPort[i]))
                    {
                        tmpProtocols[i].PortNo = int.Parse(protocolPort[i]);
                    }

                    // Monitoring is on only when the entry equals the localized enable text. "--"
                    // and any other value turn it off.
                    if (TOKEN.Equals(protocolMonSettings[i]))
                    {
                        tmpProtocols[i].MonitoringEnable = false;
                    }
                    else if (Resources.Messages.Text_Enable.Equals(protocolMonSettings[i]))
                    {
                        tmpProtocols[i].MonitoringEnable = true;
                    }
                    else
                    {
                        tmpProtocols[i].MonitoringEnable = false;
                    }
                }
            }
        }
        return tmpProtocols;
    }

    #region  测试disabled
    /// <summary>
    /// Pairs every protocol of the freshly queried account with false, the flag
    /// getUpdateProtocolsList gives to submitted protocols, so no protocol is flagged true.
    /// </summary>
    private KeyValuePair<Protocol, bool>[] getConfirmProtocolsList()
    {
        Guid machineId = TALTANORUtility.StringToGuid(Request["machineid"]);
        MachineAccount machineAccount = getMachineAccount(machineId, MachineUtility.getMachineAccoutType(Request["accountTypeComboBox"]));
        Protocol[] protocols = machineAccount.Protocols?.ToArray();
        KeyValuePair<Protocol, bool>[] pair = new KeyValuePair<Protocol, bool>[protocols.Length];
        for (int i = 0; i < protocols.Length; i++)
        {
            pair[i] = new KeyValuePair<Protocol, bool>(protocols[i], false);
        }
        return pair;
    }

    /// <summary>
    /// Merges the submission with the stored account. Each submitted protocol is paired with false,
    /// and each stored protocol whose AccountProtocol was not submitted is paired with true.
    /// Example: stored P and Q with P submitted gives (P from the form, false) and then (Q, true).
    /// </summary>
    private KeyValuePair<Protocol, bool>[] getUpdateProtocolsList()
    {
        Protocol[] tempInputProtocols = null;
        // When the first call is non-null, getAddProtocols runs a second time, reading the request
        // again and re-querying the candidates.
        if (getAddProtocols() == null)
        {
            tempInputProtocols = new Protocol[0];
        }
        else 
        {
            tempInputProtocols = getAddProtocols();
        }
        Guid machineId = TALTANORUtility.StringToGuid(Request["machineid"]);
        MachineAccount machineAccount = getMachineAccount(machineId, MachineUtility.getMachineAccoutType(Request["accountTypeComboBox"]));
        // ToArray makes a separate array, so nulling entries below leaves the account's own
        // collection unchanged.
        Protocol[] protocols = machineAccount.Protocols?.ToArray();
        ArrayList newProtocolList = new ArrayList();
        for (int i = 0; i < tempInputProtocols.Length; i++)
        {
            //追加
            if (tempInputProtocols[i] != null)
            {
                newProtocolList.Add(new KeyValuePair<Protocol, bool>(tempInputProtocols[i], false));
                //更新
                for (int j = 0; j < protocols.Length; j++)
                {
                    if (tempInputProtocols[i].AccountProtocol == protocols[j].AccountProtocol)
                    {
                        // Matched stored entries are cleared so the removal pass skips them. break
                        // stops at the first stored protocol of the same type.
                        protocols[j] = null;
                        break;
                    }
                }
            }
        }
        for (int i = 0; i < protocols.Length; i++)
        {
            //削除
            if (protocols[i] != null)
            {
                newProtocolList.Add(new KeyValuePair<Protocol, bool>(protocols[i], true));
            }
        }

        // The ArrayList is copied into a typed array, with all submitted pairs before all removal
        // pairs.
        return (KeyValuePair<Protocol, bool>[])newProtocolList.ToArray(typeof(KeyValuePair<Protocol, bool>));
    }

    #endregion

    #endregion
}
