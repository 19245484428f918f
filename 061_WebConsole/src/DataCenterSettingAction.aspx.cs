/*
 * Answers requests from the data center add/edit form. Without a "submit" parameter it returns the
 * form's starting values as JSON. Those values are the node path, a display name for the virtual
 * manager and, when editing, the data center's name, description and managed status. With "submit"
 * it copies the posted fields into a data center and then either updates an existing one or
 * creates one under a virtual manager. The "action" parameter ("add" or "edit") picks the branch
 * in every method, and the meaning of "id" changes with it.
 */
using System;
using System.Collections;
using log4net;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using ZenvoNor.DataAccess;
using WebConsole.Web.Util;
using WebConsole.Perspective.Common;
using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
using Manager = ZenvoNor.Model.Manager;
/// <summary>
/// For screen DataCenterSettingAction
/// </summary>
public partial class Virtual_Action_DataCenterSettingAction : TALTANORPage
{
    /// <summary>
    /// Logger
    /// </summary>
    private static ILog logger = LogManager.GetLogger(typeof(Virtual_Action_DataCenterSettingAction).Name);

    /// <summary>
    /// Get Profile of User
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile) this.Context.Profile;
        }
    }

    /// <summary>
    /// Page application.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax) this.Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// PageLoad
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the presence of "submit" matters. If it is absent or empty the form is filled; any
        // non-empty value runs Execute.
        string sumit = Request["submit"];
        // If not have event.
        if (string.IsNullOrEmpty(sumit))
        {
            this.InitializeInputField();
        }
        else //Execute
        {
            this.Execute();
        }
    }

    /// <summary>
    /// Initialize Input Field
    /// </summary>
    private void InitializeInputField()
    {
        Hashtable serializerData = new Hashtable();
        // The node path is added first and can be null, because InitNodepath returns null when
        // "id" is missing or the action is neither "add" nor "edit".
        serializerData.Add("nodepath", this.InitNodepath());

        // Virtual Manager.
        Manager virtualManager = null;
        // For "add", "id" names the parent virtual manager and is looked up directly. For "edit",
        // "id" names the data center, and the manager that owns it is looked up instead.
        if ("add".Equals(Request["action"]))
        {
            ILinkManagerManager virtualCenterManager = TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name) as ILinkManagerManager;
            virtualManager = virtualCenterManager.QueryManager(TALTANORUtility.StringToGuid(Request["id"]));
        }
        else if ("edit".Equals(Request["action"]))
        {
            IVMManager virtualMgr = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            virtualManager = virtualMgr.GetVirtualManagerByDataCenterId(TALTANORUtility.StringToGuid(Request["id"]));
        }

        // If no manager was found, or the action is neither "add" nor "edit", the
        // "virtualcentername" key is left out of the response.
        if (virtualManager != null)
        {
            // SPT-694: Don't display the virtualCenter Password.
            if (!string.IsNullOrEmpty(virtualManager.HostName))
            {
                serializerData.Add("virtualcentername", virtualManager.HostName);
            }
            else if (virtualManager.IpAddress != null && !string.IsNullOrEmpty(virtualManager.IpAddress.ToString()))
            {
                serializerData.Add("virtualcentername", virtualManager.IpAddress.ToString());
            }
            else if (virtualManager.Url != null && !string.IsNullOrEmpty(virtualManager.Url.OriginalString))
            {
                serializerData.Add("virtualcentername", virtualManager.Url.OriginalString);
            }
            else
            {
                serializerData.Add("virtualcentername", string.Empty);
            }
        }

        // Data center.
        if ("edit".Equals(Request["action"]))
        {
            IPhysicalGroupManager physicalGroupManager = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;
            PhysicalGroup dataCenter = physicalGroupManager.QueryResource(TALTANORUtility.StringToGuid(Request["id"]));
            if (dataCenter != null)
            {
                serializerData.Add("name", dataCenter.Name);
                serializerData.Add("description", dataCenter.Description);

                // Get datacenter managed status.
                if (dataCenter.ManagedStatus == ManagedStatus.Managed)
                {
                    serializerData.Add("managedstatus", "Managed");
                }
                else if (dataCenter.ManagedStatus == ManagedStatus.Discovered)
                {
                    serializerData.Add("managedstatus", "Discovered");
                }
                else
                {
                    serializerData.Add("managedstatus", string.Empty);
                }
            }
        }

        // Writes the whole table as JSON. Keys whose lookups failed are simply missing rather than
        // null.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }

    /// <summary>
    /// Initialize nodepath.
    /// </summary>
    /// <returns>nodepath.</returns>
    private TALTANORMenu InitNodepath()
    {
        TALTANORMenu nodepath = null;
        if (Request["id"] != null)
        {
            // For "edit" the path ends at the existing node. For "add" it gets an extra entry
            // labelled with the "new" text and a null third argument.
            if ("edit".Equals(Request["action"]))
            {
                nodepath = TALTANORUtility.GetNodepath(Request["id"]);
            }
            else if ("add".Equals(Request["action"]))
            {
                nodepath = TALTANORUtility.GetNodepath(Request["id"], Resources.Messages.Text_New, null);
            }
        }

        return nodepath;
    }

    /// <summary>
    /// Execute Event
    /// </summary>
    private void Execute()
    {
       
        // Any other action does nothing and writes no response.
        if ("edit".Equals(Request["action"]))
        {
            this.EditDataCenter();
        }
        else if ("add".Equals(Request["action"]))
        {
            this.AddDataCenter();
        }
    }

    /// <summary>
    /// Edit Data Center.
    /// </summary>
    private void EditDataCenter()
    {
        IPhysicalGroupManager physicalGroupManager = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;
        IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
        Guid dataCenterId = TALTANORUtility.StringToGuid(Request["id"]);
        // Loads the stored data center first, so fields that were not posted keep their current
        // values when SetDataCenter runs.
        PhysicalGroup dataCenter = physicalGroupManager.QueryResource(dataCenterId);
        if (dataCenter != null)
        {
            this.SetDataCenter(dataCenter);
            Manager virtualMgr = vmManager.GetVirtualManagerByDataCenterId(dataCenterId);

            // The update is sent only when a virtual manager is found for the data center.
            // Otherwise the changes made by SetDataCenter are not passed to UpdateResource.
            if (virtualMgr != null)
            {
                physicalGroupManager.UpdateResource(dataCenter, virtualMgr.Identifier, dataCenterId);
            }
        }
    }

    /// <summary>
    /// Add Data Center.
    /// </summary>
    private void AddDataCenter()
    {
        PhysicalGroup dataCenter = new PhysicalGroup();
        // A new group is typed as a data center before the form values are applied. Its managed
        // status is left untouched, because SetDataCenter sets that only for "edit".
        dataCenter.Type = PhysicalGroupType.Datacenter;
        this.SetDataCenter(dataCenter);
        ILinkManagerManager virtualCenterManager = TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name) as ILinkManagerManager;
        // The owning manager comes from "virtualCenterId", not "id". If no manager is found,
        // nothing is created.
        Manager managerVo = virtualCenterManager.QueryManager(TALTANORUtility.StringToGuid(Request["virtualCenterId"]));
        if (managerVo != null)
        {
            IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            vmManager.CreateDataCenter(dataCenter, managerVo.Identifier);
        }
    }

    /// <summary>
    /// Set Data Center.
    /// </summary>
    /// <param name="dataCenter">Data Center.</param>
    private void SetDataCenter(PhysicalGroup dataCenter)
    {
        // A missing parameter leaves the field as it was. A parameter that is present but empty
        // overwrites the field with an empty string.
        if (Request["name"] != null)
        {
            dataCenter.Name = Request["name"];
        }

        if (Request["description"] != null)
        {
            dataCenter.Description = Request["description"];
        }

        if ("edit".Equals(Request["action"]))
        {
            // The checkbox value must be exactly "true" (case-sensitive) to mark the data center
            // as Managed. Any other value, including a missing one, marks it as Discovered.
            if (Request["setmanagedstatuscheck"] != null && "true".Equals(Request["setmanagedstatuscheck"]))
            {
                dataCenter.ManagedStatus = ManagedStatus.Managed;
            }
            else
            {
                dataCenter.ManagedStatus = ManagedStatus.Discovered;
            }
        }
    }
}
