/*
 * Serves AJAX requests for the resource root summary by dispatching on the action parameter and
 * writing one JSON object. The show and collectall actions build a three-column table of managed
 * and unmanaged counts for each resource kind, using the view summary manager, and save it under
 * summaryinformationtable. collectall first asks the link manager to collect all resources.
 * regularlyupdate rebuilds the table while the saved view shows rows and returns the auto-update
 * data. Each summary row is a string array of label, managed count, unmanaged count and tree node
 * id, which SummaryTableModel turns into cells.
 */
using System;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WebConsole.Serialize;
using System.Collections;
using WebConsole.Business;
using WebConsole.Perspective.Resource;
using System.Collections.Generic;
using WebConsole.Web.Util;
using Resources;
using ZenvoNor;
using ZenvoNor.DataAccess;

using log4net;

/// <summary>
/// System resource root action.
/// </summary>
public partial class Resource_Machine_Action_SystemResourceRootAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Resource_Machine_Action_SystemResourceRootAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing or unknown action leaves this table empty, so an empty JSON object is written.
        Hashtable serializerData = new Hashtable();
        // get the serialization result for different request

        switch (Request["action"])
        {
            case "regularlyupdate":
                // Polling replaces the table with the auto-update data and returns before the
                // shared write below.
                serializerData = RegularlyUpdate();
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));        
                return;
            case "show":
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                GetSummaryInformation(serializerData);
                break;
            case "collectall":
                // The summary is built after CollectAll returns, so the counts come from the view
                // summary read at that point. The string CollectAll returns is discarded.
                CollectAllResource();
                GetSummaryInformation(serializerData);
                break;
            default :
                break;
        }
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Gets the summary information.
    /// </summary>
    /// <param name="serializerData">The serializer data.</param>
    private void GetSummaryInformation(Hashtable serializerData)
    {
        // Saving the view under summaryinformationtable lets RegularlyUpdate find the current page
        // rows on later polls.
        TALTANORTableView summaryinformationtable = InitSummaryInformationTable();
        TALTANORUtility.SaveDetailTableView(summaryinformationtable, "summaryinformationtable", true);
        serializerData.Add("summaryinformationtable", summaryinformationtable);
    }

    /// <summary>
    /// Collects all resource.
    /// </summary>
    /// <returns></returns>
    private string CollectAllResource()
    {
        ILinkManagerManager linkManager = (ILinkManagerManager)TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name);
        return linkManager.CollectAll();
    }

    #region Summary Information
    /// <summary>
    /// Inits the summary information table.
    /// </summary>
    /// <returns></returns>
    private TALTANORTableView InitSummaryInformationTable()
    {
        TALTANORTableView tableView = new TALTANORTableView();
        // Three columns are shown: label, managed and unmanaged. The fourth array element is not a
        // column and only supplies the link target for column 0.
        SummaryTableModel tableModel = new SummaryTableModel(3);

        // these registerIds are used to refresh summary from ajax json
        List<string> registerIds = new List<string>();
        // C# evaluates arguments left to right, so CreateSummaryInfo fills registerIds before
        // ToArray copies it. Swapping the arguments would pass an empty id array. The ids line up
        // with the rows by index.
        tableModel.SetObjects(CreateSummaryInfo(registerIds), registerIds.ToArray());

        tableView.tableModel = tableModel;
        return tableView;
    }

    /// <summary>
    /// Creates the summary info.
    /// </summary>
    /// <param name="registerIds">Id list to register.</param>
    /// <returns></returns>
    private object[] CreateSummaryInfo(List<string> registerIds)
    {
        // Each resource block adds a row only when both of its count keys exist and are non-null.
        // A row and its register id of the form "Kind-" plus node id are always added together, so
        // the two lists stay the same length.
        List<object> summaryInfo = new List<object>();
        Dictionary<string, string> result = new Dictionary<string, string>();
        IViewSummaryManager manager = (IViewSummaryManager)TALTANORUtility.GetManagerByType(typeof(IViewSummaryManager).Name);
        result = manager.GetViewSummary(ViewType.ResourceView);

        /* Machine */
        string[] machine;
        if (result.ContainsKey("ManagedMachine")
            && result.ContainsKey("UnManagedMachine")
            && result["ManagedMachine"] != null
            && result["UnManagedMachine"] != null)
        {
            // Machine and Storage rows always carry their root node id, so they link even when
            // both counts are zero.
            machine = new string[] { Messages.Text_Machine, result["ManagedMachine"], result["UnManagedMachine"],
                TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeMachineRoot) };
            registerIds.Add("Machine-" + TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeMachineRoot));
           
            
           
            summaryInfo.Add(machine);
        }

        /* Switch */
        string[] Switch;
        if (result.ContainsKey("ManagedSwitch")
            && result.ContainsKey("UnManagedSwitch")
            && result["ManagedSwitch"] != null
            && result["UnManagedSwitch"] != null)
        {
            string managedSwitchUrl = "";
            
            // The counts are compared as strings. Both "0" gives an empty link, so column 0
            // renders without a link, while "00" or "1" adds the switch root node id.
            if ((result["ManagedSwitch"] != "0") || (result["UnManagedSwitch"] != "0"))
            {
                managedSwitchUrl = TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeSwitchRoot);
            }

            Switch = new string[] { Messages.Text_Switch, result["ManagedSwitch"], result["UnManagedSwitch"], managedSwitchUrl };
            registerIds.Add("Switch-" + TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeSwitchRoot));
          
   
          
            summaryInfo.Add(Switch);
        }

        /* Firewall */
        string[] Firewall;
        if (result.ContainsKey("ManagedFirewall")
            && result.ContainsKey("UnManagedFirewall")
            && result["ManagedFirewall"] != null
            && result["UnManagedFirewall"] != null)
        {
            string managedFirewallUrl = "";
            // Firewall follows the switch rule: it links only when either count string differs
            // from "0".
            if ((result["ManagedFirewall"] != "0") || (result["UnManagedFirewall"] != "0"))
            {
                managedFirewallUrl = TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeFirewallRoot);
            }

            Firewall = new string[] { Messages.Text_Firewall, result["ManagedFirewall"], result["UnManagedFirewall"], managedFirewallUrl };
            registerIds.Add("Firewall-" + TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeFirewallRoot));
            summaryInfo.Add(Firewall);
        }

        /* LoadBalancer */
        string[] LoadBalancer;
        if (result.ContainsKey("ManagedLoadBalancer")
            && result.ContainsKey("UnManagedLoadBalancer")
            && result["ManagedLoadBalancer"] != null
            && result["UnManagedLoadBalancer"] != null)
        {
            string managedLBUrl = "";
            // The load balancer link follows the same rule, using the load balancer root node id.
            if ((result["ManagedLoadBalancer"] != "0") || (result["UnManagedLoadBalancer"] != "0"))
            {
                managedLBUrl = TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeLoadBalenceRoot);
            }
            LoadBalancer = new string[] { Messages.Text_LB, result["ManagedLoadBalancer"], result["UnManagedLoadBalancer"], managedLBUrl };
            registerIds.Add("LoadBalancer-" + TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeLoadBalenceRoot));
            summaryInfo.Add(LoadBalancer);
        }

        /* Storage */
        string[] diskArray;
        if (result.ContainsKey("ManagedDiskArray")
            && result.ContainsKey("UnManagedDiskArray")
            && result["ManagedDiskArray"] != null
            && result["UnManagedDiskArray"] != null)
        {
          
           
            // Storage uses the disk array counts and, like Machine, always links to its root node.
            diskArray = new string[] { Messages.Text_Storage, result["ManagedDiskArray"], result["UnManagedDiskArray"], 
                TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeStorageRoot) };
            registerIds.Add("DiskArray-" + TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeStorageRoot));
            summaryInfo.Add(diskArray);

             
        }

        /* CustomObject */
        string[] CustomObject;
        if (result.ContainsKey("ManagedCustomObject")
            && result.ContainsKey("UnManagedCustomObject")
            && result["ManagedCustomObject"] != null
            && result["UnManagedCustomObject"] != null)
        {
            string customObjectUrl = "";
            // Custom objects are labelled with the device text and link only when either count
            // string differs from "0".
            if ((result["ManagedCustomObject"] != "0") || (result["UnManagedCustomObject"] != "0"))
            {
                customObjectUrl = TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeCustomObjectRoot);
            }
            CustomObject = new string[] { Messages.Text_Device, result["ManagedCustomObject"], result["UnManagedCustomObject"], customObjectUrl };
            registerIds.Add("CustomObject-" + TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeCustomObjectRoot));
            summaryInfo.Add(CustomObject);
        }

        /* Software */
        string[] Software;
        if (result.ContainsKey("ManagedSoftware")
            && result["ManagedSoftware"] != null)
        {
            // Software has no unmanaged count, so the literal "0" fills that column, and it always
            // links to the software root.
            Software = new string[] { Messages.Text_Software, result["ManagedSoftware"], "0", 
                TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeSoftwareRoot) };
            registerIds.Add("Software-" + TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeSoftwareRoot));
            summaryInfo.Add(Software);

        }

        /* Profile */

        int machineProfileCount = 0;
        int hostProfileCount = 0;
        int monitoringProfileCount = 0;
        // All three profile keys must be present and non-null before any is parsed. Otherwise all
        // counts stay 0.
        if (result.ContainsKey("ManagedMachineProfile")
            && result["ManagedMachineProfile"] != null
            && result.ContainsKey("ManagedHostProfile")
            && result["ManagedHostProfile"] != null
            && result.ContainsKey("ManagedMonitoringProfile")
            && result["ManagedMonitoringProfile"] != null)
        {

            // A parse failure stops at the failing value, keeping counts already parsed. With "3",
            // "x" and "2", machine stays 3, host throws and monitoring stays 0, so the total is 3.
            try
            {
                machineProfileCount = int.Parse(result["ManagedMachineProfile"]);
                hostProfileCount = int.Parse(result["ManagedHostProfile"]);
                monitoringProfileCount = int.Parse(result["ManagedMonitoringProfile"]);
            }
            catch (Exception)
            {

            }




        }


       
       

        string[] Profile;
        // The Profile row is added unconditionally and shows the sum of the three counts, with "0"
        // as unmanaged, even when no profile keys were returned.
        Profile = new string[] {Messages.Text_Profile, (machineProfileCount + hostProfileCount + monitoringProfileCount).ToString(), "0", 
            TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeProfileRoot) };
        registerIds.Add("Profile-" + TreeNodeIdUtility.GetNodeIdByType(TreeNodeIdUtility.TreeNodeProfileRoot));
        summaryInfo.Add(Profile);

        // Rows come out in the order Machine, Switch, Firewall, LoadBalancer, Storage,
        // CustomObject, Software, Profile, with any skipped kinds left out.
        return summaryInfo.ToArray();
    }

    /// <summary>
    /// Summary table model.
    /// </summary>
    private class SummaryTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryTableModel"/> class.
        /// </summary>
        /// <param name="columnCount">The column count.</param>
        public SummaryTableModel(int columnCount)
            : base(columnCount)
        {
        }

        /// <summary>
        /// this method is used to convert the specified object to a table cell.
        /// </summary>
        /// <param name="obj">This is the data object.</param>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // Column 0 becomes a container holding an icon and a link when data[3] is non-empty,
            // or a plain image and text cell otherwise. Columns 1 and 2 become number cells, and
            // any other column gets an empty cell.
            TALTANORTableCell cell = new TALTANORTableCell();
            // A non-array object gives null here, and the data[3] or data[1] index that follows
            // then throws.
            string[] data = obj as string[];
            switch (column)
            {
                case 0:
                    if (!string.IsNullOrEmpty(data[3]))
                    {
                        cell.type = "container";
                        TALTANORTableCell subCell1 = new TALTANORTableCell();
                        // The icon is chosen by comparing the label text with the Messages
                        // strings, so a row's label must be one of those exact texts to get an
                        // icon.
                        subCell1.src = GetIcon(data[0]);
                        subCell1.alt = data[0];
                        subCell1.isTextOnRight = "true";
                        subCell1.type = "image";

                        TALTANORTableCell subCell2 = new TALTANORTableCell()
                        {
                            type = "link",
                            text = data[0],
                            href = TALTANORUtility.GetActionSelectedUrl(data[3])
                        };

                        cell.cells = new TALTANORTableCell[] { subCell1, subCell2 };
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateImageTextCell(data[0], GetIcon(data[0]), data[0]);
                    }

                    break;

                case 1:
                    cell.text = data[1];
                    cell.type = "number";
                    break;

                case 2:
                    cell.text = data[2];
                    cell.type = "number";
                    break;
                default:
                    break;
            }
            return cell;
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <param name="resourceType">Type of the resource.</param>
        /// <returns></returns>
        private string GetIcon(string resourceType)
        {
            if (resourceType.Equals(Messages.Text_Machine))
            {
                return Images.Img_Tree_Machine;
            }
            else if (resourceType.Equals(Messages.Text_LB))
            {
                return Images.Img_LoadBalancer;
            }
            else if (resourceType.Equals(Messages.Text_Software))
            {
                return Images.Img_Software;
            }
            else if (resourceType.Equals(Messages.Text_Storage))
            {
                return Images.Img_Storage;
            }
            else if (resourceType.Equals(Messages.Text_Switch))
            {
                return Images.Img_Switch;
            }
            else if (resourceType.Equals(Messages.Text_Firewall))
            {
                return Images.Img_Firewall;
            }
            else if (resourceType.Equals(Messages.Text_Profile))
            {
                return Images.Img_Template;
            }
            else if (resourceType.Equals(Messages.Text_Device))
            {
                return Images.Img_Device;
            }

            // A label that matches none of the known texts gets an empty icon source.
            return "";
        }


    }
    #endregion

    #region Regularly Update
    /// <summary>
    /// Regularlies the update.
    /// Get Summaryinformation table view and refresh table view.
    /// Write table view to json to push client refresh this page.
    /// </summary>
    /// <returns></returns>
    private Hashtable RegularlyUpdate()
    {
        // The table is rebuilt from a fresh summary only while the saved view has rows on its
        // current page. Otherwise a null view is passed to GetAutoUpdateInfo.
        String tableViewId = "summaryinformationtable";
        TALTANORTableRow[] currentPageRows = TALTANORUtility.GetCurrentPageRows(tableViewId);
        TALTANORTableView tableView = null;

        if (currentPageRows != null && currentPageRows.Length > 0)
        {
            tableView = InitSummaryInformationTable();
        }
        return TALTANORUtility.GetAutoUpdateInfo(tableViewId, tableView, currentPageRows);
    }
    #endregion
}
