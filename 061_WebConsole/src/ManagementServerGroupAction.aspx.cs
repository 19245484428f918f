/*
 * Serves the management server list as JSON and deletes selected servers. Page_Load handles the
 * action first, adding a node path for show or deleting the posted servers for
 * deletemanagementserver. It then reads the server list on every request and writes it as a
 * ten-column table. Because the list is read after the delete, the reply shows the servers that
 * remain. Rows are keyed by display name, the same value DeleteManagmentServer matches against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebConsole.Business;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Model;
using log4net;

public partial class Monitor_Action_ManagementServerGroupAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Monitor_Action_ManagementServerGroupAction).Name);


    #region referenced Properties
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    #endregion referenced Properties



    /// <summary>
    /// autoupdate, and any unknown or missing action, only refresh the table.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable data = new Hashtable();

        string action = Request["action"];
        if (action != null)
        {
            switch (action)
            {
                case "autoupdate":
                    break;
                
				case "show":
                    data.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                    break;

				case "deletemanagementserver":
					DeleteManagmentServer();
                    break;
				default:
					break;

            }
        }

        ManagementServerInformation[] managementServerList = GetManagementServerList();

        TALTANORTableView managementServerListTable = InitManagementServerListTable(managementServerList);

        data.Add("managementserverlisttable", managementServerListTable);

        Response.Write(JsonSerializer.GetInstance().ToJson(data));
    }

    private ManagementServerInformation[] GetManagementServerList()
    {
        IManagementServerManager manager = TALTANORUtility.GetManagerByType(typeof(IManagementServerManager).Name) as IManagementServerManager;
        return manager.EnumerateManagementServer();
    }

    /// <summary>
    /// Keeps only the posted names that match a current server's DisplayName, so names no longer in
    /// the list are dropped before the delete call. A name posted twice, or shared by two servers,
    /// is added once per match, and an empty selection passes an empty array.
    /// </summary>
    private void DeleteManagmentServer()
    {
        string[] selectedManagementServers = TALTANORUtility.StringSplit(Request["selected"]);
        ManagementServerInformation[] serverList = GetManagementServerList();
        List<string> namelist = new List<string>();
        foreach (string r in selectedManagementServers)
        {
            if (!string.IsNullOrEmpty(r))
            {
                foreach (ManagementServerInformation m in serverList)
                {
                    if (m.DisplayName == r)
                    {
                        namelist.Add(m.DisplayName);
                    }
                }

            }
        }

		IManagementServerManager manager = TALTANORUtility.GetManagerByType(typeof(IManagementServerManager).Name) as IManagementServerManager;
		manager.DeleteManagementServer(namelist.ToArray());
    }

    /// <summary>
    /// Asks the management server manager to collect server information; nothing is returned to the
    /// client.
    /// </summary>
    private void CollectManagementServer()
    {
		IManagementServerManager manager = TALTANORUtility.GetManagerByType(typeof(IManagementServerManager).Name) as IManagementServerManager;
		manager.CollectManagementServerInformation();
    }

    #region managementServer list table 
    /// <summary>
    /// The ten columns are: a name link, the connect status, seven group counts and an edit icon.
    /// </summary>
    private TALTANORTableView InitManagementServerListTable(ManagementServerInformation[] managementServerList)
    {
        TALTANORTableView tableView = new TALTANORTableView();

        ManagementServerListTableModel model = new ManagementServerListTableModel(10);
		model.SetObjects(managementServerList, setRowId(managementServerList));

        tableView = TALTANORUtility.CreateTALTANORTableView(model);

        return tableView;
    }

	/// <summary>
	/// Returns one id per server, in list order, so SetObjects can pair each row with that server's
	/// display name.
	/// </summary>
	private string[] setRowId(ManagementServerInformation[] managementServerList)
	{
		string[] retValue = new string[managementServerList.Length];

		for (int i = 0; i < managementServerList.Length; i++)
		{
			retValue[i] = managementServerList[i].DisplayName;
		}

		return retValue;
	}

    private class ManagementServerListTableModel : TALTANORTableModel
    {
        public ManagementServerListTableModel(int columnCount)
            : base(columnCount)
        { }

        /// <summary>
        /// Returns null for any object that is not a ManagementServerInformation.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            ManagementServerInformation managementServerObj = obj as ManagementServerInformation;
            if (managementServerObj == null)
            {
                return null;
            }

            switch (column)
            {
                
                case 0:
					// The server URL is JavaScript-string-encoded before it goes into window.open,
					// and clicking the cell opens it in a new window.
					string url = "javascript:var openurl = window.open('" + HttpUtility.JavaScriptStringEncode(managementServerObj.Url.ToString()) + "');";
                    cell = TALTANORTableCell.CreateImageLinkCell(managementServerObj.DisplayName, url, Resources.Images.Img_ManagementServer, managementServerObj.DisplayName);
                    cell.alt = managementServerObj.DisplayName;
                    cell.SetSortValue(managementServerObj.DisplayName);
                    break;
                case 1:
                    cell = TALTANORTableCell.CreateTextCell(managementServerObj.ConnectStatus);
                    cell.SetSortValue(managementServerObj.ConnectStatus);
                    break;
                case 2:
                    // Columns 2 to 8 show the GroupSummary counts Normal, Warning, Error, Execute,
                    // Maintenance, Unknown and Total. Each count's integer value is its sort
                    // value. A missing summary gives a blank cell with an empty sort value.
                    if (managementServerObj.GroupSummary != null)
                    {
                        int nomal = managementServerObj.GroupSummary.Normal;
                        cell = TALTANORTableCell.CreateNumberCell(nomal.ToString());
						cell.SetSortValue(managementServerObj.GroupSummary.Normal);
                    }
                    else
                    {
						cell = TALTANORTableCell.CreateNumberCell("");
						cell.SetSortValue("");
                    }
                    break;
                case 3:
                    if (managementServerObj.GroupSummary != null)
                    {
                        int warning = managementServerObj.GroupSummary.Warning;
						cell = TALTANORTableCell.CreateNumberCell(warning.ToString());
						cell.SetSortValue(managementServerObj.GroupSummary.Warning);
                    }
                    else
                    {
						cell = TALTANORTableCell.CreateNumberCell("");
						cell.SetSortValue("");
                    }
                    break;
                case 4:
                    if (managementServerObj.GroupSummary != null)
                    {
                        int error = managementServerObj.GroupSummary.Error;
						cell = TALTANORTableCell.CreateNumberCell(error.ToString());
						cell.SetSortValue(managementServerObj.GroupSummary.Error);
                    }
                    else
                    {
						cell = TALTANORTableCell.CreateNumberCell("");
						cell.SetSortValue("");
                    }
                    break;
                case 5:
                    if (managementServerObj.GroupSummary != null)
                    {
                        int execute = managementServerObj.GroupSummary.Execute;
						cell = TALTANORTableCell.CreateNumberCell(execute.ToString());
						cell.SetSortValue(managementServerObj.GroupSummary.Execute);
                    }
                    else
                    {
						cell = TALTANORTableCell.CreateNumberCell("");
						cell.SetSortValue("");
                    }
                    break;
                case 6:
                    if (managementServerObj.GroupSummary != null)
                    {
                        int maintenance = managementServerObj.GroupSummary.Maintenance;
						cell = TALTANORTableCell.CreateNumberCell(maintenance.ToString());
						cell.SetSortValue(managementServerObj.GroupSummary.Maintenance);
                    }
                    else
                    {
						cell = TALTANORTableCell.CreateNumberCell("");
						cell.SetSortValue("");
                    }
                    break;
                case 7:
                    if (managementServerObj.GroupSummary != null)
                    {
                        int unknown = managementServerObj.GroupSummary.Unknown;
						cell = TALTANORTableCell.CreateNumberCell(unknown.ToString());
						cell.SetSortValue(managementServerObj.GroupSummary.Unknown);
                    }
                    else
                    {
						cell = TALTANORTableCell.CreateNumberCell("");
						cell.SetSortValue("");
                    }
                    break;

				case 8:
				{
					if (managementServerObj.GroupSummary != null)
					{
						cell = TALTANORTableCell.CreateNumberCell(managementServerObj.GroupSummary.Total.ToString());
						cell.SetSortValue(managementServerObj.GroupSummary.Total);
					}
					else
					{
						cell = TALTANORTableCell.CreateNumberCell("");
						cell.SetSortValue("");
					}                    

					break;
				} 
                case 9:
                {
                    // The edit icon opens the server management view in edit mode for this display
                    // name, encoded for the script string. It runs under the fixed manager tree
                    // node id, formatted as 32 hex digits.
                    Guid treeNodeId = MonitorTreeNodeProvider.TALTANORManagerNode_Id;
					String treenodeid = treeNodeId.ToString("N");
					String Displayname = HttpUtility.JavaScriptStringEncode(managementServerObj.DisplayName);
					cell.type = "image";
					cell.onclick = "javascript:openSettingView('Monitor/ServerManagement.aspx', 'Monitor/Action/ServerManagementAction.aspx', { parameters : { action : 'edit', DisplayName : '" + Displayname + "', treenodeid : '" + treenodeid + "' }, actionParameters : { action : 'edit', DisplayName : '" + Displayname + "', treenodeid : '" + treenodeid + "' } });";
					cell.src = Resources.Images.Img_Property;
					cell.alt = Resources.Messages.Button_Edit;
					break;
                }
            }

            return cell;
        }
    }

    #endregion managementServer list table 
}
