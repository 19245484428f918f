/*
 * Serves the manager list page's AJAX requests. The "action" request value picks an optional step:
 * building the node path, deleting the selected managers, or starting data collection for all or
 * for selected managers. After that step, every request rereads all managers and writes a JSON
 * object to the response, including a request with no action or an unknown one. The list is turned
 * into cells by ManagerListTableModel, a five-column model covering type and name, connection
 * status, version, address and an edit button. Each step looks up the ILinkManagerManager through
 * TALTANORUtility.GetManagerByType instead of keeping it in a field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using ZenvoNor.Model;
using ZenvoNor;
using ZenvoNor.DataAccess;
using WebConsole.Web.Util;
using WebConsole.Serialize;
using log4net;
using WebConsole.Business;
using Manager = ZenvoNor.Model.Manager;

public partial class Control_Action_ManagerListAction : TALTANORPage
{


    private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Control_Action_ManagerListAction).Name);

    /// <summary>
    /// Page_Load refills this on every request after the requested action has run, and nothing else
    /// in this class reads it.
    /// </summary>
    List<Manager> allManager = new List<Manager>();

    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable returnData = new Hashtable();

        // Only "show" adds to returnData, so the response to a delete or collect request holds
        // just the refreshed table.
        switch (Request["action"])
        {
            case "show":      //ページ表示時に呼ばれる場合
                //パスを作る
                returnData.Add("nodepath", InitNodepath(Request["id"]));

                break;

            case "delete":    //削除の場合
                DeleteSelectedManager();

                break;

            case "collectAll":  // APIのデータ回収の場合
                CollectAll();

                break;
            case "collectSelected": // APIのデータ回収の場合
                CollectSelectedManager();
                break;
        }


        // Reading the list after the switch means the table is built from the state left by the
        // action just performed.
        allManager = GetAllManager();
        //テーブルを作る
        TALTANORTableView managerListTableView = InitManagerListTable(allManager);
        returnData.Add("managerlisttable", managerListTableView);
        Response.Write(JsonSerializer.GetInstance().ToJson(returnData));

    }

    private List<Manager> GetAllManager()
    {
        ManagerCollection mc = null;
        ILinkManagerManager manager = (ILinkManagerManager)TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name);
        mc = manager.EnumerateManager();

        // The null-conditional gives null, not an empty list, when EnumerateManager returns no
        // collection.
        return mc?.ToList();
    }

    private void DeleteSelectedManager()
    {
        string[] selectedIDs = null;

        //選択された項目のIDを取得する
        selectedIDs = TALTANORUtility.StringSplit(Request["selected"]);

        // Empty entries in the split result are skipped, and each remaining ID is converted to a
        // Guid and deleted on its own, with the service looked up again for each ID.
        foreach (string id in selectedIDs)
        {
            //1つずつ削除する
            if (!string.IsNullOrEmpty(id))
            {

                ILinkManagerManager manager = (ILinkManagerManager)TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name);
                manager.DeleteManager(TALTANORUtility.StringToGuid(id));
            }
        }
    }

    private TALTANORMenu InitNodepath(string targetObjectId)
    {
        return TALTANORUtility.GetNodepath(targetObjectId);
    }

    private TALTANORTableView InitManagerListTable(List<Manager> managerList)
    {
        // The count of 5 matches cases 0 to 4 in ConvertToCell.
        ManagerListTableModel  model=new ManagerListTableModel(5);

        // Objects and IDs go in as parallel arrays: position n of the ID array holds the
        // Identifier of the manager at position n.
        model.SetObjects(managerList.ToArray(), GetManagerIdArray(managerList));
        
        return TALTANORUtility.CreateTALTANORTableView(model);
    }

    private string[] GetManagerIdArray(List<Manager> managerList)
    {
        string[] idArray = null;
        // A null or empty list gives a null array rather than an empty one; otherwise there is one
        // string per manager, in list order.
        if (managerList != null && managerList.Count > 0)
        {
            idArray = new string[managerList.Count];
            int iCount = 0;
            foreach (Manager manager in managerList)
            {
                idArray[iCount] = manager.Identifier.ToString();
                iCount++;
            }
        }

        return idArray;
    }

    private void CollectAll()
    {
        ILinkManagerManager manager = (ILinkManagerManager)TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name);
        manager.CollectAll();
    }

    private void CollectSelectedManager()
    {
        string[] selectedIDs = null;

        //選択された項目のIDを取得する
        selectedIDs = TALTANORUtility.StringSplit(Request["selected"]);
        // Collection runs only for a non-empty selection, and all IDs are passed together in one
        // CollectManager call, unlike deletion, which goes ID by ID.
        if (selectedIDs != null && selectedIDs.Length > 0)
        {
            ILinkManagerManager linkManagerManager = (ILinkManagerManager)TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name);

            Guid[] managerArray = TALTANORUtility.StringArrayToGuidArray(selectedIDs);

            linkManagerManager.CollectManager(managerArray);
            
        }

    }
    /// <summary>
    /// ViewModel for manager list
    /// </summary>
    private class ManagerListTableModel : TALTANORTableModel
    {
        public ManagerListTableModel(int columnCount)
            : base(columnCount)
        {
        }
        public override TALTANORTableCell ConvertToCell(Object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            Manager manager = obj as Manager;

            switch (column)
            {
                // Column 0: Manager's type and name
                case 0:
                    cell.src = ImageManager.GetImageByManagerType(manager.Type);
                    // Without a product name, alt is set to a single space and the text stays
                    // empty, so the cell sorts as an empty string.
                    if (!string.IsNullOrEmpty(manager.ProductName))
                    {
                        cell.alt = manager.ProductName;
                        cell.text = manager.ProductName;
                    }
                    else
                    {
                        cell.alt = " ";
                        cell.text = string.Empty;
                    }
                    cell.SetSortValue(cell.text);
                    cell.isTextOnRight = "true";
                    cell.type = "imageText";
                    break;

                // Column 1: Manager's status
                case 1:
                    cell.text = ManagerUtility.GetManagerConnectionStatusText(manager.ConnectionStatus);
                    // Sorting uses the numeric enum value, so the column is ordered by status
                    // code, not by the displayed text.
                    cell.SetSortValue((int)manager.ConnectionStatus);
                    cell.type = "text";
                    break;

                // Column 2: Put version in <td>
                case 2:
                    if (manager.Version != null)
                    {
                        cell.text = manager.Version;
                    }
                    else
                    {
                        cell.text = string.Empty;
                    }
                    cell.SetSortValue(cell.text);
                    cell.type = "text";
                    break;

                // Column 3: Put host name, port number and URL in <td>
                case 3:
                    // The address falls back from host name to IP address, then URL, then empty.
                    // The port is added only when positive, e.g. HostName "srv01" with PortNo 8080
                    // gives "srv01:8080", while PortNo 0 gives "srv01".
                    if (!string.IsNullOrEmpty(manager.HostName))
                    {
                        if (manager.PortNo > 0)
                        {
                            cell.text = manager.HostName + ":" + manager.PortNo;
                        }
                        else
                        {
                            cell.text = manager.HostName;
                        }
                           
                    }
                    else if (manager.IpAddress != null && !string.IsNullOrEmpty(manager.IpAddress.ToString()))
                    {
                        if (manager.PortNo > 0)
                        {
                            cell.text = manager.IpAddress.ToString() + ":" + manager.PortNo;
                        }
                        else
                        {
                            cell.text = manager.IpAddress.ToString();
                        }
                    }
                    else if (manager.Url != null && manager.Url.OriginalString != null)
                    {
                        // Only a SeldaTor manager with no host name or IP gets its URL as a link
                        // that opens it in a new window. JavaScriptStringEncode keeps quotes in
                        // the URL from ending the script string. The early break skips setting the
                        // type to "text".
                        if (manager.Type == ManagerType.SeldaTor)
                        {
                            cell = TALTANORTableCell.CreateLinkCell(manager.Url.OriginalString, "javascript:var managerUrl = window.open('" + HttpUtility.JavaScriptStringEncode(manager.Url.OriginalString) + "')");
                            cell.SetSortValue(cell.text);
                            break;
                        }
                        cell.text = manager.Url.OriginalString;
                    }
                    else
                    {
                        cell.text = string.Empty;
                    }
                    cell.SetSortValue(cell.text);
                    cell.type = "text";
                    break;

                // Column 4: Manager's edit button
                case 4:
                    // Default value
                    bool  enableEditSetting = true;

                    // Manager types which cannot edit setting
                    if (   manager.Type == ManagerType.HyperVManager
                        || manager.Type == ManagerType.StandaloneEsxManager
                        || manager.Type == ManagerType.KvmManager
                        )
                    {
                        enableEditSetting = false;
                    }
                    // Hyper-V server
                    if ( manager.Type == ManagerType.HyperVHost )
                    {
                        // For a Hyper-V host, the virtual manager owning its installed machine is
                        // looked up, and editing is turned off when that parent is a Hyper-V
                        // cluster.
                        IMachineManager manager2 = (IMachineManager)TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);
                        Manager  parentManager = manager2.GetVirtualManagerByVMServerMachineId(manager.InstalledMachineId);
                        if (ManagerType.HyperVCluster == parentManager.Type)
                        {
                            enableEditSetting = false;
                        }
                    }

                    if (enableEditSetting)
                    {
                        cell.src = Resources.Images.Img_Property;
                        cell.alt = Resources.Messages.Button_Edit;
                        // The same action and manager id go to both the setting page and its
                        // action page. parentId is read on the client from the selected tree node,
                        // not from this request.
                        cell.onclick = "javascript:openSettingView('Control/ManagerSetting.aspx'"
                                              + ",'Control/Action/ManagerSettingAction.aspx'"
                                              + ",{parameters:{ action : 'edit', id : '" + manager.Identifier + "' , parentId : mainbody.lefttree.selected.id},"
                                              + "actionParameters:{action : 'edit',id : '" + manager.Identifier + "' , parentId : mainbody.lefttree.selected.id}})";
                        cell.type = "image";
                    }
                    else
                    {
                        // A cell that cannot be edited shows an error image with a cannot-edit
                        // tooltip and gets no onclick.
                        cell.src = Resources.Images.Img_Edit_Error;
                        cell.alt = Resources.Messages.Text_Button_CannotEdit;
                        cell.type = "image";
                    }
                    break;
            }
            return cell;
        }
    }

}
