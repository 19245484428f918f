/*
 * Handles the group property tab's alive-monitor save request and answers with JSON. Page_Load
 * resolves the group manager into the shared field, then, for "savealivemonitor", writes the
 * settings and rebuilds the tab data from storage. The "enabledefinition" request value drives
 * both writers: "esmpro" turns the ESMPRO definition on and the in-band one off, "inband" does the
 * reverse, and any other value turns both off. The ESMPRO part is written, and later returned,
 * only when the group's first subgroup is not a VM group.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using WebConsole.Serialize;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Web.Util;
using System.Collections;
using log4net;


public partial class Operating_Action_GroupPropertyTabForm_AliveMonitorAction : TALTANORPage, System.Web.SessionState.IRequiresSessionState
{
    
    /// <summary>
    /// Assigned in Page_Load before any helper runs; UpdateESMPROSettingInfo,
    /// UpdateInBandSettingInfo and InitAliveMonitorTabInfo all read it, so they must not be called
    /// before that assignment.
    /// </summary>
    private IGroupManager groupM;

    private static ILog logger = LogManager.GetLogger(typeof(Operating_Action_GroupPropertyTabForm_AliveMonitorAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        //do action by action
        string action = Request["action"];
        // The group id comes from the "id" request value and is passed unchanged to every helper
        // below.
        Guid groupId = TALTANORUtility.StringToGuid(Request["id"]);
        Hashtable serializerHashTable = new Hashtable();

        groupM = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

        // Only "savealivemonitor" is handled; any other action leaves the response empty.
        switch (action)
        {
            //Save the alive monitoring settings.
            case "savealivemonitor":
                // Saving must come before loading so that the JSON reflects the values just
                // stored.
                UpdateAliveMonitorSettingInfo(groupId);
                InitAliveMonitorTabInfo(serializerHashTable, groupId);
                Response.Write(JsonSerializer.GetInstance().ToJson(serializerHashTable));
                break;
        }
    }

    #region// alive monitor method

    /// <summary>
    /// update alive monitor setting infomation to database
    /// </summary>
    /// <param name="groupId">groupd identifier.</param>
    private void UpdateAliveMonitorSettingInfo(Guid groupId)
    {
        // Starts as Unknown, so a group with no subgroups (or a null collection) still takes the
        // ESMPRO branch below.
        ServerGroupType type = ServerGroupType.Unknown;
        IGroupManager manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        // Only the first subgroup's type is examined; later subgroups do not affect the decision.
        ServerGroupCollection groups = manager.EnumerateSubGroup(groupId);

        if (groups != null && groups.Count > 0)
        {
            type = groups[0].Type;
        }
        // Passes for every type except VM, Unknown included, so ESMPRO settings are skipped only
        // when the first subgroup is a VM group. The in-band update that follows runs in every
        // case.
        if (ServerGroupType.Unknown.Equals(type) || !ServerGroupType.VM.Equals(type))
        {
            UpdateESMPROSettingInfo(groupId);
        }
        UpdateInBandSettingInfo(groupId);
    }

    private void UpdateESMPROSettingInfo(Guid groupId)
    {
        ServerGroup serverGroup = null;

        //When it is server group
        serverGroup = groupM.QueryGroupById(groupId);

        // The group's existing extended parameters are edited in place, so keys not touched below
        // keep their stored values.
        Dictionary<string, string> esmproSetting = serverGroup.ExtendedParameters;
        if (esmproSetting == null)
        {
            esmproSetting = new Dictionary<string, string>();
        }

        string isEnableDefinition = Request["enabledefinition"];
        if (!string.IsNullOrEmpty(isEnableDefinition))
        {
            // Any value other than "esmpro" turns the entry-server flag off, including "inband".
            if ("esmpro".Equals(isEnableDefinition))
            {
                //Get entry server info.
                esmproSetting["IsEntryServerManager"] = "true";

                string enableMonitor = Request["enablemonitor"];
                if (!string.IsNullOrEmpty(enableMonitor))
                {
                    // Interval and retry count are copied verbatim from the request, with no
                    // parsing or range check.
                    esmproSetting["EnableESMPROSettings"] = enableMonitor;
                    esmproSetting["ServerStatusPollingInterval"] = Request["interval"];
                    esmproSetting["ServerDownDetectionRetryCount"] = Request["retrycount"];
                }
                else
                {
                    // With monitoring unchecked, only the enable flag is reset; the stored
                    // interval and retry count keys are left as they were.
                    esmproSetting["EnableESMPROSettings"] = "false";
                }
            }
            else
            {
                esmproSetting["IsEntryServerManager"] = "false";
            }
        }
        else
        {
            esmproSetting["IsEntryServerManager"] = "false";
        }

        //Update ESMPRO Alive monitoring setting to group
        groupM.SetEsmproSettingsToGroup(groupId, esmproSetting);
    }
    /// <summary>
    /// Save band monitoring settings
    /// </summary>
    /// <param name="groupId">group identifier.</param>
    private void UpdateInBandSettingInfo(Guid groupId)
    {
        // Guid.Empty as the second argument selects the group-level definition; if none exists, a
        // new one is built and saved.
        AliveMonitoringDefinition inBandSetting = this.groupM.GetAliveMonitoringDefinition(groupId, Guid.Empty);
        if (inBandSetting == null)
        {
            inBandSetting = new AliveMonitoringDefinition();
        }
        string isEnableDefinition = Request["enabledefinition"];
        if (!string.IsNullOrEmpty(isEnableDefinition))
        {
            if ("inband".Equals(isEnableDefinition))
            {
                inBandSetting.EnableDefinition = true;
                // Each checked box ORs in one flag, so ticking ping and port gives Ping |
                // PortConnect, and ticking none leaves None. A box counts as checked when its
                // request value is non-empty.
                AliveMonitoringTargetType monitorTargetType = AliveMonitoringTargetType.None;

                if (!string.IsNullOrEmpty(Request["enablepingmonitor"]))
                {
                    monitorTargetType |= AliveMonitoringTargetType.Ping;
                }
                if (!string.IsNullOrEmpty(Request["enableportmonitor"]))
                {
                    monitorTargetType |= AliveMonitoringTargetType.PortConnect;
                }
                if (!string.IsNullOrEmpty(Request["vmsmonitoring"]))
                {
                    monitorTargetType |= AliveMonitoringTargetType.OSState;
                }

                inBandSetting.MonitoringTargetType = monitorTargetType;
                inBandSetting.MonitoringPort = Request["monitoringport"];
            }
            else
            {
                // Only the enable flag is cleared here; the stored target types and port stay
                // unchanged.
                inBandSetting.EnableDefinition = false;
            }
        }
        else
        {
            inBandSetting.EnableDefinition = false;
        }

        //Set the band setting.
        this.groupM.UpdateAliveMonitoringDefinition(inBandSetting);
    }

    /// <summary>
    /// alive monitoring init.
    /// </summary>
    /// <param name="serializerHashTable">serializer hash table.</param>
    /// <param name="groupId">group id.</param>
    private void InitAliveMonitorTabInfo(Hashtable serializerHashTable, Guid groupId)
    {
        ServerGroup group = null;

        // An empty id skips the lookup, and a group that is not found leaves the table empty.
        if (!Guid.Empty.Equals(groupId))
        {
            group = groupM.QueryGroupById(groupId);
        }
        if (group != null)
        { 
            if (!Guid.Empty.Equals(group.Identifier))
            {
                ServerGroupCollection subGroups = groupM.EnumerateSubGroup(groupId);

                // Uses the same first-subgroup test as UpdateAliveMonitorSettingInfo, so ESMPRO
                // data is returned only for groups whose ESMPRO settings can be saved.
                if (subGroups == null || subGroups.Count == 0 || subGroups[0].Type != ServerGroupType.VM)
                {
                    serializerHashTable.Add("ESMPROData", GroupUitlity.InitESMPROInfo(group));
                }

                // In-band data is added whenever the group exists, whatever its subgroup type.
                serializerHashTable.Add("InBandAliveMonitor", WebConsole.Web.Util.GroupUitlity.InitBandAliveMonitor(groupId, Guid.Empty));
            }
        }
    }

    #endregion
}
