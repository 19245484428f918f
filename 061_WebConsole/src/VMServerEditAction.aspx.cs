/*
 * Loads one VM server from the id parameter, then either reports it for the edit form or saves a
 * new capacity. show writes JSON with the node path, host name, current Capacity and vmsTotalCost,
 * the used amount from MachineUtility parsed as an int. editvmserver stores the posted capacity on
 * the host's Machine, calls UpdateMachine and writes no response body. Other actions do nothing
 * after the lookup.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using log4net;
using WebConsole.Serialize;
using WebConsole.Business;
using ZenvoNor.Model;
using WebConsole.Web.Util;

public partial class Virtual_Action_VMServerEditAction : TALTANORPage
{
    private static ILog logger = LogManager.GetLogger(typeof(Virtual_Action_VMServerEditAction).Name);

    /// <summary>
    /// A missing or unparsable id, or a host without a Machine, throws TALTANORWebException before any
    /// action runs.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Guid id = WebConsole.Web.Util.TALTANORUtility.StringToGuid(Request["id"]);
        Guid invalidId = Guid.Empty;
        // invalidId is just Guid.Empty, so this rejects an id that parsed to the empty Guid.
        if (invalidId.Equals(id))
        {
            logger.Error("Can not get the specified VM Server.");
            throw new TALTANORWebException(Resources.Messages.Msg_Error_NoExsit);
        }
        IMachineManager machineManager = (IMachineManager)WebConsole.Web.Util.TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name);

        MachineDetail vmServer = machineManager.GetMachineDetailByMachineId(id);
        
        Machine vmsMachine = vmServer.Machine;

        if (vmsMachine == null)
        {
            logger.Error("Can not get the specified VM Server.");
            throw new TALTANORWebException(Resources.Messages.Msg_Error_NoExsit);
        }

        switch (Request["action"])
        {
            case "show":
                Hashtable serializeData = new Hashtable();
                string vmsText = (string)GetLocalResourceObject("Text_VMServerEdit");
                serializeData.Add("nodepath", WebConsole.Web.Util.TALTANORUtility.GetNodepath(Request["id"], vmsText, "javascript:return void(0);"));
                serializeData.Add("vmservername", vmsMachine.Name);
                serializeData.Add("capacityvalue", vmsMachine.Capacity);
                // int.Parse throws FormatException unless the used-amount text is a plain integer;
                // "12.5", for example, fails.
                serializeData.Add("vmsTotalCost", int.Parse(MachineUtility.GetVMSMachineUsedAmount(vmServer)));
                Response.Write(JsonSerializer.GetInstance().ToJson(serializeData));
                break;
            case "editvmserver":
                // A missing or non-numeric capacityvalue makes int.Parse throw before Capacity is
                // assigned, so nothing is saved.
                int capacityValue = int.Parse(Request["capacityvalue"]);
                vmsMachine.Capacity = capacityValue;
                machineManager.UpdateMachine(vmsMachine);
                break;
            default:
                break;
        }
    }
}
