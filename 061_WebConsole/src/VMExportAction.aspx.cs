/*
 * Handles the export page's requests for one virtual machine, collecting the results in a
 * Hashtable that is always written back as JSON. The "id" request value is parsed into the VM
 * Guid. That Guid is used to look up the hosting server machine and also serves as the export
 * target. "show" returns the node path and the export file type choices, "exportvm" starts the
 * export and returns its file-transfer ticket, and any other action writes an empty JSON object.
 */
using System;
using System.Collections;

using WebConsole.Web;

using WebConsole.Web.Util;
using WebConsole.Business;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Serialize;

public partial class Virtual_Action_VMExportAction : TALTANORPage
{
	//
	// このページの PageLoad イベントに対するイベント ハンドラです。
	//
	protected void Page_Load(object sender, System.EventArgs e)
	{
	    IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;  
	    System.Guid vmId = TALTANORUtility.StringToGuid(Request["id"]);  
		
	    MachineDetail machineDetail = manager.GetVMServerMachineByVMMachineId(vmId);
	    Hashtable insertHashtable = new Hashtable(); 
	    
	    switch (Request["action"]) 
		{  
		    // The query node show  
		    case "show":
            {
                String virtualmachinefolder = (string)GetLocalResourceObject("Text_VMExport");
                insertHashtable.Add("nodepath",TALTANORUtility.GetNodepath(Request["id"], virtualmachinefolder, "javascript:return void(0);"));
                // The file type choices depend on the element id of the server machine that hosts
                // this VM, which was looked up from the VM id above.
                insertHashtable.Add("exportfiletype", MachineUtility.GetVMTypeListCombox(machineDetail.ElementId, "exportfile"));
		    }
            break;
            case "exportvm":
            {
                // The client receives the same ticket that exportVM handed to the export call, so
                // it can refer to this transfer later.
                insertHashtable.Add("ticket", exportVM(vmId));
            }
            break;  
  		default:  
  			break;  
  		}  
	    //The object results serialize
        Response.Write(JsonSerializer.GetInstance().ToJson(insertHashtable));
	}


    public string exportVM(Guid vmId)
    {
        IVMManager manager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        FileExtensionType targetFileExtensionType = (FileExtensionType)TALTANORUtility.ConvertStringToEnum(typeof(FileExtensionType), Request["exportfile"]);
        string exportFolder = Request["exportfolder"];
        
        IMachineManager mmanager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;  
        // The ticket is taken before the export starts, so the same value is passed to
        // ExportVirtualMachine and returned to the page.
        string ticket = mmanager.GetTicketForFileTransfer(); 
        manager.ExportVirtualMachine(vmId,targetFileExtensionType,exportFolder,ticket);
        return ticket;
    }
}
