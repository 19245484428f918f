/*
 * Runs recovery operations on the machines listed in the request's "machineids", branching on
 * "action". "show" writes JSON with a list box of machine names and a node path. "Revert" and
 * "Reconstruct" send the ids, with integer parameters read from the request, to the group manager.
 * "ApplyMachineProfile" does the same with its own parameters. Only "show" writes a response body.
 * The id array is parsed once per request into a field before any branch reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WebConsole.Web.Util;
using WebConsole.Business;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Serialize;

public partial class Operating_Action_RecoverVMAction : TALTANORPage
{
    private Guid[] machinesIds;

    protected void Page_Load(object sender, EventArgs e)
    {
        machinesIds = TALTANORUtility.StringToGuidArray(Request["machineids"]);

        switch (Request["action"])
        {
            case "show":
                Hashtable serializerData = new Hashtable();
                InitializePageInfo(serializerData);
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                break;
            case "Revert":
                RevertVMs();
                break;
            case "Reconstruct":
                ReconstructVMs();
                break;
            case "ApplyMachineProfile":
                ApplyMachineProfile();
                break;
        }
    }

    private void InitializePageInfo(Hashtable serializerData)
    {
        MachineDetailCollection machines = GetMachinesByIds(machinesIds);
        serializerData.Add("machinelistbox", GetMachineListBox(machines));
        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"], Resources.Messages.MenuItem_RecoverVM, ""));
    }

    /// <summary>
    /// A null collection yields an empty menu. Item ids use the 32-digit "N" format without
    /// hyphens, and no action is set.
    /// </summary>
    private TALTANORMenu GetMachineListBox(MachineDetailCollection machines)
    {
        TALTANORMenu menu = new TALTANORMenu();
        menu.id = "machinelistbox";
        menu.name = menu.id;

        if (machines != null)
        {
            foreach (MachineDetail machine in machines)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.name = machine.Machine.Name;
                item.id = machine.Machine.Identifier.ToString("N");
                menu.Add(item);
            }
        }
        return menu;
    }

    private MachineDetailCollection GetMachinesByIds(Guid[] machineIds)
    {
        MachineDetailCollection machineCollection = null;

        IMachineManager theManager = (TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager);
        machineCollection = theManager.QueryMachines(machineIds);

        return machineCollection;
    }

    /// <summary>
    /// Revert and reconstruct take the same parameter set, built by GetParasFromRequest.
    /// </summary>
    private void RevertVMs()
    {
        IGroupManager theManager = (TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager);

        theManager.RevertMachine(machinesIds, GetParasFromRequest());        
    }

    private void ReconstructVMs()
    {
        IGroupManager theManager = (TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager);

        theManager.ReconstructMachine(machinesIds,GetParasFromRequest());
    }
    
    /// <summary>
    /// "parallel" and "runninginterval" must parse as integers, or int.Parse throws before the
    /// manager is called. The shutdown flag is 1 only for the exact string "true" and 0 for
    /// anything else, including a missing value.
    /// </summary>
    private void ApplyMachineProfile()
    {
        Dictionary<string, int> paras = new Dictionary<string, int>();
        paras.Add("Multiplicity", int.Parse(Request["parallel"]));
        paras.Add("RunningInterval", int.Parse(Request["runninginterval"]));
        if ("true".Equals(Request["checkboxshutdown"]))
        {
            paras.Add("ApplyProfileWithShutdown", 1);
        }
        else
        {
            paras.Add("ApplyProfileWithShutdown", 0);
        }

        IGroupManager theManager = (TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager);

        theManager.ApplyMachineProfile(machinesIds, paras);
    }

    /// <summary>
    /// Shared by revert and reconstruct. "DiskSize" is added only when "diskusage" is non-empty, so
    /// "20" gives DiskSize 20, while an empty value leaves the key out. "TurnOff" is always
    /// present, as 1 or 0.
    /// </summary>
    private Dictionary<string, int> GetParasFromRequest()
    {
        Dictionary<string, int> paras = new Dictionary<string, int>();
        string size = Request["diskusage"];
        
        paras.Add("Multiplicity",int.Parse(Request["parallel"]));
        paras.Add("RunningInterval",int.Parse(Request["runninginterval"]));
        
        if ("true".Equals(Request["turnoff"]))
        {
            paras.Add("TurnOff",1);
        }
        else
        {
            paras.Add("TurnOff", 0);
        }

        if (!string.IsNullOrEmpty(size))
        {
            paras.Add("DiskSize", int.Parse(size));
        }

        return paras;
    }
}
