/*
 * Handles the virtual manager summary page's requests, chosen by the "action" value. "show" builds
 * a table view of the top-level virtual managers, saves it under the name virtualManagerlisttable
 * and returns it with the node path as JSON. "regularlyupdate" later reads the current page rows
 * of that saved table to build auto-update data. "collect", the three "manage" actions and
 * "delete" only call the VM or link managers and write no response body. Unknown actions do
 * nothing.
 */
using System;
using System.Collections;

using log4net;

using WebConsole.Business;
using WebConsole.Web;
using WebConsole.Web.Util;
using WebConsole.Serialize;

using ZenvoNor;
using ZenvoNor.Model;

public partial class Virtual_Action_VirtualSummaryAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Virtual_Action_VirtualSummaryAction).Name);  

    private const string RunningVm = "RunningVM";
	private const string UnusedVm = "UnusedVM";
	//
	// このページの PageLoad イベントに対するイベント ハンドラです。
	//
	protected void Page_Load(object sender, System.EventArgs e)
	{
	    Hashtable insertHashtable = new Hashtable(); 
	    switch (Request["action"]) 
	    {
		    // regularlyupdate  
		    case "regularlyupdate":
			    {
				    insertHashtable = RegularlyUpdate();
				    //The object results serialize
				    Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(insertHashtable));
			    }
			    break;
			// The query node show  
			case "show":
			    {
			        insertHashtable.Add("nodepath",  TALTANORUtility.GetNodepath(Request["id"]));
			        TALTANORTableView listTable = this.InitVirtualManagerList();
			        // Saving the view under this name lets later "regularlyupdate" requests find
			        // the current page rows, so the name must match TABLE_NAME in RegularlyUpdate.
			        TALTANORUtility.SaveDetailTableView(listTable, "virtualManagerlisttable", true);
			        insertHashtable.Add("virtualManagerList", listTable);
			        //The object results serialize
				    Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(insertHashtable));
			    }
    			break;
    		// 収集先が存在すれば全て実行する 
    		case "collect":
			    {
    			    CollectAll();
			    }
			    break;  
  		// All three actions share one handler; the manager type is read from the separate "type"
  		// request value, not from the action name.
  		case "manageESXi":
  		case "manageHyperV":
  		case "manageKvm":
  		    {
  		        AddDummyVirtualManager();
  		    }
  		    break;
		case "delete":
		    {
		        this.DeleteSelectManager ();
		    }
		    break;
	    }
   		
	}

    private void DeleteSelectManager()
    {
        // The selected ids are deleted one at a time; an exception from DeleteManager ends the
        // loop, so the ids after it are not processed.
        Guid[] selects = TALTANORUtility.StringToGuidArray (Request["selected"]);
        ILinkManagerManager manager = TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name) as ILinkManagerManager ;
        foreach (Guid deleteid in selects)
        {
            manager.DeleteManager(deleteid);
        }
		 
    }

    /// <summary>
    /// Builds a Manager with only its Type set, mapped from the "type" request value, and passes it
    /// to CreateManager together with an empty Guid.
    /// </summary>
    private void AddDummyVirtualManager()
    {
        Manager manager = new Manager ();
        switch (Request["type"]) 
        {  
        	case "ESXi":
        	    manager.Type = ManagerType.StandaloneEsxManager;
        	    break;
        	case "HyperV":
        	    manager.Type = ManagerType.HyperVManager;
        	    break;
        	case "Kvm":
        	    manager.Type = ManagerType.KvmManager;
        	    break; 
      	    default:  
      		    break;  
        }

        ILinkManagerManager virtualManager = TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name) as ILinkManagerManager;
        virtualManager.CreateManager(manager,Guid.Empty);
        
    }

    private TALTANORTableView InitVirtualManagerList()
    {
        IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        ManagerCollection virtualManagers = manager.EnumerateVirtualTop();
        ManagerListTableModel model = new ManagerListTableModel(4, false );

        // The managers and their id strings are passed as parallel arrays, both taken in the
        // collection's enumeration order.
        model.SetObjects(virtualManagers.ToArray(), GetManagerIdArray(virtualManagers));

        TALTANORTableView view = TALTANORUtility.CreateTALTANORTableView(model);
        return view;
    }

    /// <summary>
    /// Returns null, not an empty array, when the collection is null or has no items. Otherwise
    /// entry i is the Identifier of the i-th manager as a string, so three managers give a
    /// three-element array.
    /// </summary>
    private string[] GetManagerIdArray(ManagerCollection virtualManagers)
    {

        string[] vmids = null;
        if (virtualManagers != null && virtualManagers.Count > 0)
        {
            vmids = new string[virtualManagers.Count];
            int j = 0;
            foreach (Manager eachManager in virtualManagers)
            {
                vmids[j] = eachManager.Identifier.ToString();
                ++j;
            }
        }
        return vmids;
    }
    
	private void CollectAll()
	{
	    IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
	    manager.CollectVirtualManager();
	}
		
	
	
	//onLoad 事件での処理を行う
	private Hashtable RegularlyUpdate()
	{
		// ListTable名
        const string TABLE_NAME = "virtualManagerlisttable";

		// AutoUpdate対象行の取得
        TALTANORTableRow[] currentPageRows = TALTANORUtility.GetCurrentPageRows(TABLE_NAME);
		
		//  AutoUpdate対象行があれば、AutoUpdate対象行を更新する 
        TALTANORTableView updateTableView=null;
		// The list is rebuilt only when the client has rows on its current page; otherwise a null
		// view goes to GetAutoUpdateInfo together with the rows.
		if (currentPageRows != null && currentPageRows.Length > 0)
		{
		    updateTableView = this.InitVirtualManagerList();  
		} 

        return TALTANORUtility.GetAutoUpdateInfo(TABLE_NAME, updateTableView, currentPageRows);
		
	}
	  

	
}
