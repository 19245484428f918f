/*
 * Answers the performance graph screen's requests by building one Hashtable and writing it as JSON
 * at the end of Page_Load. The "action" parameter picks the work. "change" and "resetGraphSetting"
 * reload stored graph settings, and reset first deletes the user's own setting. "saveGraphSetting"
 * turns request fields into a Setting and stores it, "check" validates the dates and period of a
 * graph request, and any other value builds the full initial state: breadcrumb, group name,
 * selection combo box and settings. The "mode" parameter (perfInfo, node, groupnode, drilldown,
 * perfsum, hostSum) chooses the behavior in nearly every helper, and helpers add straight into the
 * shared Hashtable, whose Add throws on a duplicate key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Business;
using WebConsole.Plugins;
using WebConsole.Serialize;
using WebConsole.Web.Util;

public partial class Operating_Action_PerformanceGraphAction : TALTANORPage
	{

		#region "Fields"

		/// <summary>
		/// Used only by the "check" branch, to log start and end dates that fail to convert.
		/// </summary>
		private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Operating_Action_PerformanceGraphAction).Name);

		#endregion

		#region "EventHandlers"

		/// <summary>
		/// Each branch adds its keys to serializerData and then falls through to the single
		/// Response.Write at the end. The date errors in the "check" branch are the exception: they
		/// write the response themselves and return early.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
			// Response構築
			Hashtable serializerData = new Hashtable();

			// Stays empty unless mode is one of the four modes that have per-indicator titles. The
			// empty list is still passed on, so InitGraphSetting always gets a non-null list.
			List<string> perfTitleList = new List<string>();

			// When there is no "action" parameter the value is null, and !"check".Equals(null) is
			// true, so a plain first request runs the initial-display branch.
			string action =  Request["action"];
			if (action == "change"){
				// Only perfInfo, node, groupnode and drilldown show a scale settings table. For
				// the other modes the list stays empty.
				if ("perfInfo" == Request["mode"] || "node" == Request["mode"] || "groupnode" == Request["mode"] || "drilldown" == Request["mode"]) {
					perfTitleList = getPerfTitleList(Request["mode"]);
				}
				// false asks for the user's individual setting ahead of the common one. The empty
				// target makes the individual condition take its ids from the request parameters.
				GraphSetting currentGraphSetting = this.GetGraphSetting(false,string.Empty);
				this.InitGraphSetting(serializerData, currentGraphSetting,perfTitleList);
			} else if (action == "saveGraphSetting") {

                // Holds the individual setting first and, when requested, a second entry for the
                // common setting. Both are saved in one call.
                List<GraphSetting> graphSettingList = new List<GraphSetting>();

                GraphSetting graphSetting = new GraphSetting();
                // An empty target makes the condition use hostid, groupid, modelid and perfInfo
                // straight from the request.
                graphSetting.SettingCondition = CreateIndividualSettingCondition(string.Empty);
                graphSetting.Setting = SetGraphSetting(Request["mode"]);

                graphSettingList.Add(graphSetting);

				// Only the exact string "true" also saves the setting as common. The common
				// condition has no UserID, only the mode and the groupId value.
				string isCommonSetting = Request["commonSetting"];
                if (isCommonSetting == "true")
                {
                    GraphSetting commonGraphSetting = new GraphSetting();
                    commonGraphSetting.SettingCondition = CreateCommonSettingCondition();
                    // The common entry reuses the same Setting object as the individual one rather
                    // than a separate copy.
                    commonGraphSetting.Setting = graphSetting.Setting;

                    graphSettingList.Add(commonGraphSetting);
                }

                ISysmonPfmManager manager = TALTANORUtility.GetManagerByType(typeof(ISysmonPfmManager).Name) as ISysmonPfmManager;
                // Nothing is added to serializerData in this branch, so the final write sends the
                // serialized empty Hashtable.
                manager.SaveGraphSetting(graphSettingList.ToArray());

			} else if (action == "resetGraphSetting") {
                ISysmonPfmManager manager = TALTANORUtility.GetManagerByType(typeof(ISysmonPfmManager).Name) as ISysmonPfmManager;

                SettingCondition individualSetting = CreateIndividualSettingCondition(string.Empty);
                // Only the user's individual condition is deleted. Any common setting for the
                // group stays in place and is what the reload below falls back to.
                manager.DeleteGraphSetting(new SettingCondition[] { individualSetting });

				if ("perfInfo" == Request["mode"] || "node" == Request["mode"] || "groupnode" == Request["mode"] || "drilldown" == Request["mode"]) {
					perfTitleList = getPerfTitleList(Request["mode"]);
				}
                // With commonOnly true, the individual slot in the condition array is null, so
                // only the common setting or the dummy setting can come back.
                GraphSetting defaultGraphSetting = this.GetGraphSetting(true, string.Empty);
				this.InitGraphSetting(serializerData, defaultGraphSetting, perfTitleList);
			}
            else if (!"check".Equals(action))
            {
				// Initial-display branch: breadcrumb ("nodepath"), group name, one selection combo
				// box, then the graph settings chosen by that combo box.
				string mode = Request["mode"];
                string title = "";
                if (mode == "drilldown")
                {
                    // In drilldown, modelid names a model group. Its name goes to the client as
                    // modelName and also starts the breadcrumb title.
                    Guid modelId = TALTANORUtility.StringToGuid(Request["modelid"]);
                    IGroupManager gManager =TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                    ServerGroup model = gManager.QueryGroupById(modelId);
                    string modelName = model.Name;
                    serializerData.Add("modelName", modelName);
                    title = modelName+Resources.Messages.MenuItem_Performance_DrillDown;
                    // The ids are escaped with JavaScriptStringEncode before they are placed
                    // inside the single-quoted literals of the onclick script below.
                    string jsModelId = HttpUtility.JavaScriptStringEncode(Request["modelid"]);
                    string jsGroupId = HttpUtility.JavaScriptStringEncode(Request["groupid"]);
                    // Clicking the summary node of the breadcrumb reopens the graph page in
                    // perfsum mode for the same model and group.
                    string onClickAction = "javascript:openSettingView('Operating/PerformanceGraph.aspx', 'Operating/Action/PerformanceGraphAction.aspx',{ parameters : {'mode' : 'perfsum', 'modelid' : '" + jsModelId + "', 'groupid' : '" + jsGroupId + "' },actionParameters: {'mode' : 'perfsum', 'modelid' : '" + jsModelId + "', 'groupid' : '" + jsGroupId + "' } });";
                    serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["groupid"],Resources.Messages.MenuItem_Performance_Summary,onClickAction, title,"javascript:void(0);"));

                }
                else {
                    // A mode not listed here leaves title as the empty string, and the breadcrumb
                    // is built with it.
                    switch (mode)
                    {
                        case "perfInfo":
                            title = Resources.Messages.MenuItem_Performance_PerInfo;
                            break;
                        case "node":
                            title = Resources.Messages.MenuItem_Performance_Node;
                            break;
                        case "groupnode":
                            title = Resources.Messages.MenuItem_Performance_GroupNode;
                            break;
                        case "perfsum":
                            title = Resources.Messages.MenuItem_Performance_Summary;
                            break;
                        case "hostSum":
                            title = Resources.Messages.MenuItem_Performance_HostSummary;
                            break;
                    }

                    // A non-empty formMachineDetailLink adds a breadcrumb node that links back to
                    // the machine detail view of the host in hostid.
                    string formMachineDetailLink = Request["formMachineDetailLink"];
                    if (string.IsNullOrEmpty(formMachineDetailLink))
                    {
                        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["groupid"], title, null));
                    }
                    else {
                        ServerDefinition currentSelectedServerDefinition = this.GetSelectedHost();
                        // Ids are formatted with "N", 32 hex digits and no hyphens, which is the
                        // id format used by the other links and conditions in this page.
                        string machineDetailLink = "javascript:openSettingView('Operating/MachineDetail.aspx','Operating/Action/MachineDetailAction.aspx',{parameters:{'action' : 'showhost','id': '"
                            + currentSelectedServerDefinition.Identifier.ToString("N") + "','groupid':'" + currentSelectedServerDefinition.OwnerGroupId.ToString("N")
                            + "'},actionParameters:{'action' : 'showhost','id': '"
                            + currentSelectedServerDefinition.Identifier.ToString("N") + "','groupid':'" + currentSelectedServerDefinition.OwnerGroupId.ToString("N")
                            + "'}})";
                        serializerData.Add("nodepath", TALTANORUtility.GetNodepath(currentSelectedServerDefinition.OwnerGroupId.ToString("N"),
                                                                              currentSelectedServerDefinition.HostName, machineDetailLink, title, "javascript:return void(0);"));
                    }

                }

				// Request[...] lookups ignore case, so "groupId" here reads the same parameter as
				// "groupid" elsewhere.
				Guid groupId = TALTANORUtility.StringToGuid(Request["groupId"]);
                IGroupManager gManager2 = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
                ServerGroup group = gManager2.QueryGroupById(groupId);
				serializerData.Add("groupName", group.Name);
								
				// Computed before the combo box because InitPerfInfoCombobox builds its items from
				// this list.
				if ("perfInfo" == mode || "node" == mode || "groupnode" == mode || "drilldown" == mode) {
					perfTitleList = getPerfTitleList(Request["mode"]);
				}
				// combBox
				string selectedTarget = string.Empty;
				// perfInfo and hostSum choose a host, perfsum chooses a model, and the remaining
				// modes choose a performance indicator. The chosen item's value becomes the target
				// that keys the user's individual setting.
				if (mode == "perfInfo" || mode == "hostSum")
				{
					selectedTarget = this.InitHostCombobox(serializerData);
				}
				else if (mode == "perfsum")
				{
					selectedTarget = this.InitModelCombobox(serializerData);
				}
				else {
					selectedTarget = this.InitPerfInfoCombobox(serializerData,perfTitleList);
				}

                // A non-empty selectedTarget replaces the request ids in the individual condition,
                // so the stored setting matches what the combo box shows.
                GraphSetting graphSetting = this.GetGraphSetting(false, selectedTarget);
				this.InitGraphSetting(serializerData, graphSetting,perfTitleList);
			}
			else {
				// グラフ表示ボタンクリック時入力チェック
                DateTime startDateTime = DateTime.MinValue;
                try
                {
                    // The request carries the date as a JavaScript time value in milliseconds. A
                    // bad value ends the request through one of the two catch blocks.
                    startDateTime = TALTANORUtility.ConvertJSDateValueToUTCDateTime(Request["startDateTime"]);
                }
                catch (FormatException fe) {

                    // The error response holds only the error key. Returning here skips the final
                    // Response.Write, so the response is written once.
                    logger.Error("The format of start date is incorrect", fe);

                    serializerData.Add("startdateerror", "Format");
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    return;

                }
                catch (ArgumentException ae)
                {

                    logger.Error("The start date is incorrect", ae);

                    serializerData.Add("startdateerror", "Argument");
                    Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                    return;
                }

                //期間チェック
                TimeSpan periodTimeSpan = TimeSpan.MinValue;
                // int.Parse throws if isSpecifiedEndTime is missing or not numeric. 1 means the
                // user gave an explicit end time.
                if (int.Parse(Request["isSpecifiedEndTime"]) == 1)
                {
                    DateTime endDateTime = DateTime.MinValue;
                    try
                    {
                        endDateTime = TALTANORUtility.ConvertJSDateValueToUTCDateTime(Request["endDateTime"]);
                    }
                    catch (FormatException fe)
                    {

                        logger.Error("The format of end date is incorrect", fe);

                        serializerData.Add("enddateerror", "Format");
                        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                        return;

                    }
                    catch (ArgumentException ae)
                    {

                        logger.Error("The end date is incorrect", ae);

                        serializerData.Add("enddateerror", "Argument");
                        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
                        return;
                    }

                    // Milliseconds become ticks by multiplying by 10,000. For example, start
                    // 400000 and end 1000000 give 6,000,000,000 ticks, a 10-minute period.
                    periodTimeSpan = new TimeSpan(long.Parse(Request["endDateTime"]) * 10000) - new TimeSpan(long.Parse(Request["startDateTime"]) * 10000);
                }
                else
                {
                    string period = Request["period"];
                    string periodUnit = Request["periodUnit"];
                    // Without an explicit end, the period comes from a count and a unit, both
                    // passed as request strings.
                    periodTimeSpan = SysmonPfmUtility.GetPeriodTimeSpan(period, periodUnit);
                }

                //グラフ点間隔チェック
                TimeSpan plotIntervalTimeSpan = TimeSpan.MinValue;
                string autoPlotInterval = Request["autoPlotInterval"];
                if (autoPlotInterval != "true")
                {
                    plotIntervalTimeSpan = SysmonPfmUtility.GetIntervalTimeSpan(Request["plotInterval"]);
                }
                else
                {
                    // The automatic plot interval is a fortieth of the period. For example, a
                    // 10-minute period (600 s) gives a 15-second interval.
                    plotIntervalTimeSpan = new TimeSpan(periodTimeSpan.Ticks / 40);
                }

                int graphMode = int.Parse(Request["graphMode"]);
                // For Plot graphs the window starts at startDateTime. Writing the test as MaxValue
                // minus the spans avoids computing start + period + interval, which could go past
                // DateTime.MaxValue.
                if (graphMode == (int)ZenvoNor.UniversalConnector.GraphMode.Plot)
                {
                    if (int.Parse(Request["isSpecifiedEndTime"]) != 1)
                    {
                        if (startDateTime >= DateTime.MaxValue - periodTimeSpan - plotIntervalTimeSpan)
                        {
                            serializerData.Add("isErrorPeriod", true);
                        }
                    }

                    //開始時刻－グラフ点間隔≦1753/1/1
                    if (startDateTime - plotIntervalTimeSpan < new DateTime(1753, 1, 1))
                    {
                        // Reached when startDateTime minus one plot interval falls before
                        // 1753-01-01. These checks only set flags and do not end the request.
                        serializerData.Add("isErrorStartTime", true);
                    }
                }
                else
                {
                    // Other graph modes end at the current time, so the check is that now minus
                    // the period stays on or after 1753-01-01.
                    if (DateTime.UtcNow - periodTimeSpan < new DateTime(1753, 1, 1))
                    {
                        serializerData.Add("isErrorPeriod", true);
                    }
                }
				//MachineSummary
				if (!String.IsNullOrEmpty(Request["modelid"])) {
					// Machine summary: the page size comes from graphpagesize, or else from
					// configuration with "20" as the fallback.
					List<string> keyList = new List<string>();
					List<string> filterInfoListSEG = GetPerfTitlesFromFilterSetting("perfsum" , ref keyList);
                    string pageSize = string.IsNullOrEmpty(Request["graphpagesize"]) ? 
					                                       CustomConfigManager.Instance.GetStringValue("Operting","PerformanceGraph.MachineSummary.DefaultPageSize","20")
															: Request["graphpagesize"];
					serializerData.Add("pagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox", pageSize,"Operting", "PerformanceGraph.MachineSummary.PageSizes")); 
					// InitPerfTitleTable clears filterInfoListSEG and refills it with the table's
					// row ids. The two lists sent next therefore match the table's rows, not the
					// raw request.
					serializerData.Add("perfTitleListTable", this.InitPerfTitleTable(TALTANORUtility.ParseStringToInt(pageSize), filterInfoListSEG));
					List<string> filterInfoListSEG2 = getEncodePerfTitleList(filterInfoListSEG);
					serializerData.Add("perfTitleList",filterInfoListSEG);
					serializerData.Add("encodePerfTitleList", filterInfoListSEG2);
				}
				//hostSum
				if (!String.IsNullOrEmpty(Request["hostid"])) {
					// keyList2 collects the first 16 characters of each entry in lunList. It is
					// sent to the client wrapped in a PerfornaviParameter.
					List<string> keyList2 = new List<string>();
					List<string> filterInfoListMachineSummary = GetPerfTitlesFromFilterSetting("hostSum", ref keyList2);
                    string pageSize = string.IsNullOrEmpty(Request["graphpagesize"]) ? 
					                                       CustomConfigManager.Instance.GetStringValue("Operting","PerformanceGraph.MachineSummary.DefaultPageSize","20") 
														   : Request["graphpagesize"]; 
					serializerData.Add("pagesizescombobox", TALTANORUtility.CreatePageSizeSelectComboBox("pagesizescombobox",pageSize,"Operting", "PerformanceGraph.MachineSummary.PageSizes"));
					serializerData.Add("perfTitleListTable", this.InitPerfTitleTable(TALTANORUtility.ParseStringToInt(pageSize), filterInfoListMachineSummary));

					List<string> encodeFilterInfoListMachineSummary = getEncodePerfTitleList(filterInfoListMachineSummary);
					serializerData.Add("perfTitleList",filterInfoListMachineSummary);
					serializerData.Add("encodePerfTitleList", encodeFilterInfoListMachineSummary);
					// Only the hostSum path sends this key list. The perfsum path above builds its
					// own list but does not send it.
					serializerData.Add("perfornaviparameters", new PerfornaviParameter(keyList2));
				}
			}

			Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
		}

		#endregion

		#region "Privates"

	    /// <summary>
	    /// Builds the current user's condition, with GraphID set to the mode and GUID set to the
	    /// group, model or host depending on the mode. A non-empty defaultSelectedTarget, which is
	    /// a combo box value, replaces the request parameter that names the target. A mode not
	    /// listed here leaves only UserID and GraphID set.
	    /// </summary>
	    private SettingCondition CreateIndividualSettingCondition(string defaultSelectedTarget)
	    {
            SettingCondition setting = new SettingCondition();
            setting.UserID = this.GetCurrentUserId();
            string mode = Request["mode"];
            setting.GraphID = mode;
            switch (mode)
            {
                case "node":
                case "groupnode":
                    // Parsing to a Guid and printing with "N" turns the request id into one fixed
                    // format, whatever the client sent.
                    setting.GUID = TALTANORUtility.StringToGuid(Request["groupid"]).ToString("N");
                    setting.HostID = null;
                    setting.ModelID = null;
                    if (string.IsNullOrEmpty(defaultSelectedTarget))
                    {
                        // The perfInfo title is stored URL-encoded, so titles with spaces or
                        // symbols fit the stored key.
                        setting.PerfInfo = System.Web.HttpUtility.UrlEncode(Request["perfInfo"]);
                    }
                    else {
                        setting.PerfInfo = System.Web.HttpUtility.UrlEncode(defaultSelectedTarget);
                    }
                    break;
                case "drilldown":
                    setting.GUID = TALTANORUtility.StringToGuid(Request["modelid"]).ToString("N");
                    setting.HostID = null;
                    setting.ModelID = null;
                    if (string.IsNullOrEmpty(defaultSelectedTarget))
                    {
                        setting.PerfInfo = System.Web.HttpUtility.UrlEncode(Request["perfInfo"]);
                    }
                    else {
                        setting.PerfInfo = System.Web.HttpUtility.UrlEncode(defaultSelectedTarget);
                    }
                    break;
                case "perfInfo":
                case "hostSum":
                    if (string.IsNullOrEmpty(defaultSelectedTarget))
                    {
                        // GUID and HostID both get the normalized host id through the chained
                        // assignment.
                        setting.GUID = setting.HostID = TALTANORUtility.StringToGuid(Request["hostid"]).ToString("N");
                    }
                    else
                    {
                        // The target comes from InitHostCombobox, which already returns the id in
                        // "N" format, so it is stored as is.
                        setting.GUID = defaultSelectedTarget;
                        setting.HostID = defaultSelectedTarget;
                    }
                    setting.ModelID = null;
                    setting.PerfInfo = null;
                    break;
                case "perfsum":
                    // perfsum is keyed by the group, while ModelID carries the selected model.
                    setting.GUID = TALTANORUtility.StringToGuid(Request["groupId"]).ToString("N");
                    setting.HostID = null;
                    if (string.IsNullOrEmpty(defaultSelectedTarget))
                    {
                        setting.ModelID = TALTANORUtility.StringToGuid(Request["modelid"]).ToString("N");
                    }
                    else
                    {
                        setting.ModelID = defaultSelectedTarget;
                    }   
                    setting.PerfInfo = null;
                    break;
            }

            return setting;
	    }

        /// <summary>
        /// The shared condition has no UserID. GUID is the groupId string exactly as sent, without
        /// the Guid reformatting the individual condition applies.
        /// </summary>
        private SettingCondition CreateCommonSettingCondition()
        {
            SettingCondition setting = new SettingCondition();
            setting.GraphID = Request["mode"];
            setting.GUID = Request["groupId"];
            return setting;
        }

        /// <summary>
        /// Always returns a two-element array: the individual condition (or null) first and the
        /// common condition second.
        /// </summary>
        private SettingCondition[] GetSettingCondition(bool commonOnly,string  selectedTarget)
        {
            List<SettingCondition> result = new List<SettingCondition>();

            SettingCondition individualSetting;

            if (!commonOnly)
            {
                individualSetting = this.CreateIndividualSettingCondition(selectedTarget);
                result.Add(individualSetting);
            }
            else
            {
                // A null placeholder keeps the common condition in the second position, even when
                // only the common setting is wanted.
                result.Add(null);
            }

            SettingCondition publicSetting = this.CreateCommonSettingCondition();
            result.Add(publicSetting);

            return result.ToArray();
        }
		
		/// <summary>
		/// Any exception from the manager is swallowed, and a null result is replaced by the dummy
		/// setting. Callers can therefore read setting.Setting without checks.
		/// </summary>
		private GraphSetting GetGraphSetting(bool commonOnly,string selectedTarget)
		{
            SettingCondition[] settingCondition = this.GetSettingCondition(commonOnly,selectedTarget);

			GraphSetting graphSetting = null;
			try{
				ISysmonPfmManager manager = (ISysmonPfmManager)TALTANORUtility.GetManagerByType(typeof(ISysmonPfmManager).Name);
                graphSetting = manager.GetGraphSetting(settingCondition);
			} catch{
			}

            //get the dummy graph setting to avoid the exception when the setting is unusable
            if (graphSetting == null) {
                graphSetting = SysmonPfmUtility.CreateDummySetting();
            }

			return graphSetting;
		}
		
		/// <summary>
		/// Writes the stored setting into the response in the shape the screen's controls expect.
		/// Drilldown gets only a search window and the scale, limit and filter parts.
		/// </summary>
		private void InitGraphSetting(Hashtable serializerData,GraphSetting setting,List<string> perfTitleList )
		{
			string mode = Request["mode"]; 
			if (mode != "drilldown") {
				serializerData.Add("statInfo", setting.Setting.Statistic);
				serializerData.Add("type", setting.Setting.GraphType);
				if (setting.Setting.GraphType == (int)GraphType.Line) {
					serializerData.Add("updateInterval", setting.Setting.UpdateInterval);
					// A Line graph always shows a window that ends now and reaches back over the
					// stored period.
					serializerData.Add("initSearchStartDateTime",DateTime.UtcNow-SysmonPfmUtility.GetPeriodTimeSpan(setting.Setting.Period.ToString(),setting.Setting.PeriodUnit.ToString()));
                    serializerData.Add("initSearchEndDateTime", DateTime.UtcNow);
				}
				else{
                    // StartTime and EndTime are kept as millisecond strings, the same values
                    // SetGraphSetting copied from the request.
                    serializerData.Add("initSearchStartDateTime", TALTANORUtility.ConvertJSDateValueToUTCDateTime(setting.Setting.StartTime));
                    if (string.IsNullOrWhiteSpace(setting.Setting.EndTime))
                    {
                        serializerData.Add("isSpecifiedEndTime", 0);
                        // With no end time stored, the end is the start plus the period in
                        // milliseconds (ticks / 10000). For example, start 1000000 and a 1-hour
                        // period (36,000,000,000 ticks, which is 3,600,000 ms) give an end of
                        // 4600000.
                        serializerData.Add("initSearchEndDateTime", TALTANORUtility.ConvertJSDateValueToUTCDateTime((long.Parse(setting.Setting.StartTime) 
                            + (SysmonPfmUtility.GetPeriodTimeSpan(setting.Setting.Period.ToString(), setting.Setting.PeriodUnit.ToString()).Ticks / 10000)).ToString()));
                    }
                    else {
                        serializerData.Add("isSpecifiedEndTime", 1);
                        serializerData.Add("initSearchEndDateTime", TALTANORUtility.ConvertJSDateValueToUTCDateTime(setting.Setting.EndTime));
                    }

				}
				serializerData.Add("period", setting.Setting.Period);
				serializerData.Add("periodUnit", setting.Setting.PeriodUnit);
				serializerData.Add("autoPlotInterval", setting.Setting.AutoSetPlotInterval);
				if (!setting.Setting.AutoSetPlotInterval) {
					serializerData.Add("plotInterval", setting.Setting.PlotInterval);
				}
				if (mode == "perfInfo" || mode == "node" || mode == "groupnode") {
					serializerData.Add("thresholdCheck", setting.Setting.ThresholdCheckBox);		
					this.InitThresholdCombobox(serializerData, setting.Setting.ThresholdSelect,mode);
				}
			}
			else {//drilldown 
				// The drilldown window is set only on the initial display, when there is no
				// action, and it uses the period parameters from the request.
				if(String.IsNullOrWhiteSpace(Request["action"])){
					serializerData.Add("initSearchStartDateTime",DateTime.UtcNow-SysmonPfmUtility.GetPeriodTimeSpan(Request["period"],Request["periodUnit"]));
                    serializerData.Add("initSearchEndDateTime", DateTime.UtcNow);
				}	
			}
			// initScaleSettingTable also adds the perfTitleList and encodePerfTitleList keys for
			// these four modes.
			if (mode == "perfInfo" || mode == "node" || mode == "groupnode" || mode == "drilldown") {
				initScaleSettingTable(serializerData, setting.Setting.ScaleSettings, perfTitleList);
				serializerData.Add("lowerLimit", setting.Setting.LowerLimit);
				serializerData.Add("upperLimit", setting.Setting.UpperLimit);
			}
			
			if ("perfInfo" == mode || "hostSum" == mode || "perfsum" == mode || "drilldown" == mode) {
				this.InitFilterSetting(serializerData, setting.Setting.FilterSetting,mode);
			} 
            if ("hostSum" == mode || "perfsum" == mode)
			{
				int defaultPageSize = CustomConfigManager.Instance.GetIntValue("Operting", "PerformanceGraph.MachineSummary.DefaultPageSize", 20);
				// A stored PageSize of 0 means none was saved, so the configured default (20 if
				// unset) is sent instead.
				serializerData.Add("pagesize", setting.Setting.PageSize == 0 ? defaultPageSize : setting.Setting.PageSize);
			}
		}
		
		/// <summary>
		/// Returns the hosts of the group whose machine detail belongs to the model in modelid, as
		/// id string to host name. Hosts without a detail are skipped.
		/// </summary>
		private Dictionary<string,string> InitRunningHostList(Guid groupId)
		{

            IGroupManager manager =  TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as  IGroupManager;
			Dictionary<ServerDefinition, MachineDetail> hosts=manager.EnumerateHostDetailByGroupId(groupId);
			ServerGroup model = manager.QueryGroupById(TALTANORUtility.StringToGuid(Request["modelid"]));
		
			Dictionary<string,string> returnHosts = new Dictionary<string,string>();
			foreach(ServerDefinition s in hosts.Keys){
				MachineDetail md = hosts[s]; 
				if(md !=null ){
					// Membership is checked through the detail's ServerGroupId, not the server
					// definition itself.
					if(md.ServerGroupId == model.Identifier){
						returnHosts.Add(TALTANORUtility.GuidToString(s.Identifier),s.HostName);
					}	
				}
			}
			return returnHosts;
		}
		/// <summary>
		/// Returns the host's profile indicator names, each tagged "MachinePerfIndicator". The
		/// first occurrence of a duplicate name is kept, and the profile name comes back through
		/// profileName.
		/// </summary>
		private Dictionary<string,string> GetMachinePerfTitles(String hostId,out string profileName)
		{
			
			Dictionary<string,string> machinePerfTitles = new Dictionary<string,string>();
            IGroupManager gManager =  TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as  IGroupManager;
            MonitoringProfile profile = gManager.GetMonitoringProfile(ZenvoNor.ElementType.ServerDefinition, TALTANORUtility.StringToGuid(hostId));
		
			// A profile whose settings array is empty is replaced by the dummy profile. A null
			// profile gives a null name and no titles.
			if(profile == null)
			{
				profileName = null;
				return machinePerfTitles;
			}
			// A profile whose MonitoringSettings is null is not replaced here and goes on to the
			// loop unchanged.
			if(profile !=null && profile.MonitoringSettings!=null && profile.MonitoringSettings.Length == 0)
			{
				profile = SysmonPfmUtility.CreateDummyMonitoringProfile();
			}
			profileName = profile.Name;
			MonitoringSetting[] settings = profile.MonitoringSettings;
		
			foreach(MonitoringSetting ms in settings){	
				if(!machinePerfTitles.ContainsKey(ms.Name)){
					machinePerfTitles.Add(ms.Name,"MachinePerfIndicator");
				}
			}
			return machinePerfTitles;
		}
		/// <summary>
		/// Returns LUN indicator names tagged "LunPerfIndicator", taken from the storage monitoring
		/// profile. The map is empty when the host has no disk volumes or the profile has no
		/// settings.
		/// </summary>
		private Dictionary<string,string> GetLunPerfTitles(List<DiskVolumeDetail> diskVolumes)
		{
		
			Dictionary<string,string> lunPerfTitles = new Dictionary<string,string>();
			if(diskVolumes.Count >0){
				MonitoringProfile profileLun = SysmonPfmUtility.GetiStorageMonitoringProfile();
				if(profileLun !=null && profileLun.MonitoringSettings!=null && profileLun.MonitoringSettings.Length >0){
					foreach(MonitoringSetting ms in profileLun.MonitoringSettings){
						if(!lunPerfTitles.ContainsKey(ms.Name)){
							lunPerfTitles.Add(ms.Name,"LunPerfIndicator");
						}
					}
				}
			}
			return lunPerfTitles;
			
		}
		/// <summary>
		/// The three lists are parallel: each index pairs a display row, its encoded row id and its
		/// selected flag. Callers must keep them the same length.
		/// </summary>
		private WebConsole.Serialize.TALTANORTableView InitFilterSettingTable(List<ViewModel> performanceFilter,List<string> encodeFilterInfoList,bool[] isSelectedArray)
		{
			FilterSettingTableModel tableModel = new FilterSettingTableModel(this, 1);
			tableModel.SetObjects(performanceFilter.ToArray(), encodeFilterInfoList.ToArray(),null, isSelectedArray);
			TALTANORTableView result =TALTANORUtility.CreateTALTANORTableView(tableModel);
			return result;
		}
		
		/// <summary>
		/// Turns the checked filter entries from the request into graph titles. Machine indicators
		/// are used as they are, and LUN indicators are paired with each LUN. Modes other than
		/// hostSum, perfInfo and perfsum return an empty list.
		/// </summary>
		private List<string> GetPerfTitlesFromFilterSetting(string mode, ref List<string> euiList)
		{
			List<string> filterInfoList = new List<string>();
			if ("hostSum" == mode || "perfInfo" == mode) {
				string[] machinePerfIndicatorList = TALTANORUtility.StringSplit(Request["machinePerfIndicatorList"]);
				string[] LunPerfIndicatorList = TALTANORUtility.StringSplit(Request["lunPerfIndicatorList"]);

				string[] hostList = TALTANORUtility.StringSplit(Request["hostList"]); 
				string[] Luns = TALTANORUtility.StringSplit(Request["lunList"]);
					
				// Machine indicators count only when at least one host row is checked as well.
				if( !(hostList== null || hostList.Length < 1) && 
					!(machinePerfIndicatorList== null || machinePerfIndicatorList.Length < 1)) {
						filterInfoList.AddRange(machinePerfIndicatorList);
				}	

				if ( !( Luns == null || Luns.Length < 1) && 
					 !( LunPerfIndicatorList== null || LunPerfIndicatorList.Length < 1)){
					foreach(string s in Luns){
						// Each LUN id must be at least 16 characters long, or Substring throws.
						// Only this prefix goes into euiList.
						euiList.Add( s.Substring(0,16));		
						foreach(string ss in LunPerfIndicatorList){
							// One title per LUN and indicator, as "indicator\LUN". For example, 2
							// LUNs and 3 indicators give 6 titles.
							filterInfoList.Add(ss + "\\" + s);		
						}
					}
				} 
				return filterInfoList;
			}
			else if ("perfsum" == mode)
			{
				// perfsum has no LUN part, so only the machine indicators are used.
				string[]perfTitleSEG = TALTANORUtility.StringSplit(Request["machinePerfIndicatorList"]);
				if (perfTitleSEG != null && perfTitleSEG.Length > 0)
				{
					filterInfoList.AddRange(perfTitleSEG);
				}
			}
			return filterInfoList;
		}
		
		private void InitFilterSetting(Hashtable serializerData, FilterSetting filterSetting, string mode)
		{
			/*
			 * drilldown machine	selected=false	selected=false
			 * drilldown machine	selected=true	selected=true
			 * drilldown machine	null	selected=false
			 * drilldown machine	selected=true(selectAll)	selected=true
			 * perfsum perf		selected=false	selected=false
			 * perfsum perf		selected=true	selected=true
			 * perfsum perf		null	selected=false
			 * perfsum perf		selected=true(selectAll)	selected=true
			 * performance machine	selected=false	Selected=false
			 * performance machine	selected=true	Selected=true
			 * performance machine	null	Selected=false
			 * performance machine	selected=true(selectAll)	Selected=true
			 * performance lun	selected=false	Selected=false
			 * performance lun	selected=true	Selected=true
			 * performance lun	null	Selected=false
			 * performance lun	selected=true(selectAll)	Selected=true
			 */
			//drilldown
			if (mode == "drilldown") {
				// Drilldown builds one host table. With no saved filter every host is checked. A
				// saved filter with hosts checks only those hosts, and one without hosts checks
				// none.
				List<bool> isSelectedArray = new List<bool>();
				Dictionary<string, string> runningHostList = this.InitRunningHostList(TALTANORUtility.StringToGuid(Request["groupId"]));
				List<ViewModel> hosts = new List<ViewModel>();
				List<string> encodeHosts = new List<string>();

				// The rows always come from the hosts running now, and the saved filter decides
				// only the checkboxes.
				if (filterSetting != null) {
					if (filterSetting.Hosts != null && filterSetting.Hosts.Length > 0) {
						List<string> hostsFromSetting = new List<string>(filterSetting.Hosts);
						foreach (string key in runningHostList.Keys) {
							encodeHosts.Add(key);
							ViewModel vhost = new ViewModel(runningHostList[key], "Host");
							hosts.Add(vhost);
							SetSelectedStatus(isSelectedArray, hostsFromSetting, key);
						}
					}
					else {
						foreach (string key in runningHostList.Keys) {
							encodeHosts.Add(key);
							ViewModel vhost = new ViewModel(runningHostList[key], "Host");
							hosts.Add(vhost);
							isSelectedArray.Add(false);
						}
					}

				}
				else {
					// No saved filter at all: every row starts checked.
					foreach (string key in runningHostList.Keys) {
						encodeHosts.Add(key);
						ViewModel vhost = new ViewModel(runningHostList[key], "Host");
						hosts.Add(vhost);
						isSelectedArray.Add(true);
					}
				}

				serializerData.Add("hosttable", this.InitFilterSettingTable(hosts, encodeHosts, isSelectedArray.ToArray()));
				return;
			}
			
			//perfsum
			if ("perfsum" == mode) {
                IGroupManager gManager =  TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as  IGroupManager;
				Guid modelguid = Guid.Empty;
				// "defaultModel" is not an id. It stands for the first subgroup once the default
				// model has been sorted to the end of the list.
				if("defaultModel" == Request["modelid"]){
					ServerGroupCollection models =  gManager.EnumerateSubGroup(TALTANORUtility.StringToGuid(Request["groupid"]));
					SysmonPfmUtility.SortDefaultModelToTail(models);
					modelguid = models[0].Identifier;
				}else{
					modelguid = TALTANORUtility.StringToGuid(Request["modelid"]);
				}
				string monitorProfileGotInModelSumPerfInfo = string.Empty;
				List<string> dbList = SysmonPfmUtility.GetPerfTitlesByModelId(modelguid,out monitorProfileGotInModelSumPerfInfo);
				List<bool> isSelectedArray = new List<bool>();
				List<ViewModel> modelSumPerfInfos = new List<ViewModel>();//targets
				List<string> encodeModelSumPerfInfos = new List<string>();
				// A saved selection is used only while its profile name still matches the model's
				// current profile, compared ignoring case. Otherwise every indicator is checked.
				if(filterSetting != null && string.Equals(monitorProfileGotInModelSumPerfInfo, filterSetting.MachineMonitorProfile,StringComparison.CurrentCultureIgnoreCase)){
					if(filterSetting.MachinePerfIndicators!=null && filterSetting.MachinePerfIndicators.Length >0 ){
						
						List<string> machinePerfIndicatorsFromSetting = new List<string>();
						foreach(string s in filterSetting.MachinePerfIndicators){
							machinePerfIndicatorsFromSetting.Add(s);
						}
						
						// Saved indicators are stored URL-encoded by SetFilterSettings, so each
						// title is encoded before the comparison.
						foreach(string t in dbList){
							string encodeT = HttpUtility.UrlEncode(t);
							encodeModelSumPerfInfos.Add(encodeT);
							ViewModel vmodelsumperfinfo = new ViewModel(t,"MachinePerfIndicator");
							modelSumPerfInfos.Add(vmodelsumperfinfo);
							SetSelectedStatus(isSelectedArray,machinePerfIndicatorsFromSetting,encodeT);
						}
					}else{
						foreach(string t in dbList){
							encodeModelSumPerfInfos.Add(HttpUtility.UrlEncode(t));
							ViewModel vmodelsumperfinfo = new ViewModel(t,"MachinePerfIndicator");
							modelSumPerfInfos.Add(vmodelsumperfinfo);
							isSelectedArray.Add(false);
						}
					}
				}else{
					foreach(string t  in dbList){
						encodeModelSumPerfInfos.Add(HttpUtility.UrlEncode(t));
						ViewModel vmodelsumperfinfo = new ViewModel(t, "MachinePerfIndicator");
						modelSumPerfInfos.Add(vmodelsumperfinfo);
						isSelectedArray.Add(true);
					}
				}
				serializerData.Add("perfindicatortable", this.InitFilterSettingTable(modelSumPerfInfos,encodeModelSumPerfInfos,isSelectedArray.ToArray()));
				return;
			}
			
			//2个graph(perfInfo|hostsum)
			List<bool> isRowSelectedMachine= new List<bool>();
			List<bool> isRowSelectedHost=new List<bool>();
			
			List<DiskVolumeDetail> diskVolumes = SysmonPfmUtility.EnumerateDiskVolumeDetailByServerDefinitionId(TALTANORUtility.StringToGuid(Request["hostid"]));
			string monitorProfile = string.Empty;
			Dictionary<string,string> machinePerfTitles = this.GetMachinePerfTitles(Request["hostid"],out monitorProfile );
			Dictionary<string,string> lunPerfTitles = this.GetLunPerfTitles(diskVolumes);
			
			List<string> encodedTitleListMachine = new List<string>();
			List<string> encodedTitleListHost = new List<string>();
			
			List<ViewModel> perfInfoFormatedTitlesMachine = new List<ViewModel>();
			ViewModel vm;
			List<ViewModel> perfInfoFormatedTitlesHost = new List<ViewModel>();
			
			vm = new ViewModel(Resources.Messages.Text_Host, "Host");
			perfInfoFormatedTitlesHost.Add(vm);
			// The first target row always stands for the host itself. Its id is the URL-encoded
			// Performance.Text_Host resource.
			encodedTitleListHost.Add(HttpUtility.UrlEncode(Resources.Performance.Text_Host));
			if(filterSetting != null && string.Equals(monitorProfile, filterSetting.MachineMonitorProfile,StringComparison.CurrentCultureIgnoreCase)){
				List<string> machinePerfIndicatorsFromSetting = new List<string>();
				if(filterSetting.MachinePerfIndicators != null){
					foreach(string s in filterSetting.MachinePerfIndicators){
						machinePerfIndicatorsFromSetting.Add(s);
					}
				}
				List<string> lunPerfIndicatorsFromSetting = new List<string>();
				if(filterSetting.LUNPerfIndicators != null){
					foreach(string s in filterSetting.LUNPerfIndicators){
						lunPerfIndicatorsFromSetting.Add(s);
					}
				}
				
				// A saved selection that names any machine or LUN indicator checks rows by
				// matching encoded names. If it names none, every indicator row is unchecked.
				if(machinePerfIndicatorsFromSetting.Count >0 || lunPerfIndicatorsFromSetting.Count >0){
					foreach(string mc in machinePerfTitles.Keys){
						if("MachinePerfIndicator" == machinePerfTitles[mc]){
							string encodedMachinePerfTitle = System.Web.HttpUtility.UrlEncode(mc);
							// The "Machine" and "Lun" suffixes keep the ids apart when a machine
							// indicator and a LUN indicator share a name. UrlEncode leaves letters
							// unchanged, so "CPU Usage" gives "CPU+UsageMachine" whether the
							// suffix is added before or after encoding.
							encodedTitleListMachine.Add(encodedMachinePerfTitle+"Machine");
							vm = new ViewModel(mc, machinePerfTitles[mc]);
							perfInfoFormatedTitlesMachine.Add(vm);
							SetSelectedStatus(isRowSelectedMachine, machinePerfIndicatorsFromSetting, encodedMachinePerfTitle);
						}
					}
					foreach (string ls in lunPerfTitles.Keys)
					{
						if ("LunPerfIndicator" == lunPerfTitles[ls])
						{
							string encodedLunPerfTitle = HttpUtility.UrlEncode(ls);
							encodedTitleListMachine.Add(encodedLunPerfTitle + "Lun");
							ViewModel vmLun = new ViewModel(ls, lunPerfTitles[ls]);
							perfInfoFormatedTitlesMachine.Add(vmLun);
							SetSelectedStatus(isRowSelectedMachine, lunPerfIndicatorsFromSetting, encodedLunPerfTitle);
						}
					}
				}else{
					foreach(string key in machinePerfTitles.Keys){
						encodedTitleListMachine.Add(HttpUtility.UrlEncode(key + "Machine"));
						vm = new ViewModel(key,machinePerfTitles[key]);
						perfInfoFormatedTitlesMachine.Add(vm);
						isRowSelectedMachine.Add(false);
					}
					foreach(string key in lunPerfTitles.Keys){
						encodedTitleListMachine.Add(HttpUtility.UrlEncode(key + "Lun"));
						vm = new ViewModel(key, lunPerfTitles[key]);
						perfInfoFormatedTitlesMachine.Add(vm);
						isRowSelectedMachine.Add(false);
					}
				}
				
				// This flag belongs to the host row added first. The saved filter checks it only
				// when its Hosts list is non-empty.
				if(filterSetting.Hosts != null && filterSetting.Hosts.Length > 0){
					isRowSelectedHost.Add(true);
				}else{
					isRowSelectedHost.Add(false);
				}
				List<string> lunsFromSetting = new List<string>();
				
				if(filterSetting.LUNs != null){
					lunsFromSetting.AddRange(filterSetting.LUNs);
				}
				// Disk volume rows use UniqueId as the row id and are checked only when that id
				// appears in the saved LUNs.
				if(lunsFromSetting.Count >0 ){
					foreach(DiskVolumeDetail d in diskVolumes){
						string formatedDiskVolumeName = d.UniqueId + "(" + d.Name + ")";
						encodedTitleListHost.Add(d.UniqueId);
						vm = new ViewModel(formatedDiskVolumeName, "Lun"); 
						perfInfoFormatedTitlesHost.Add(vm);
						SetSelectedStatus(isRowSelectedHost, lunsFromSetting, d.UniqueId);	
					}
				}else{
					foreach(DiskVolumeDetail d in diskVolumes){
						string formatedDiskVolumeName = d.UniqueId + "(" + d.Name + ")";
						encodedTitleListHost.Add(d.UniqueId);
						vm = new ViewModel(formatedDiskVolumeName, "Lun"); 
						perfInfoFormatedTitlesHost.Add(vm);
						isRowSelectedHost.Add(false);
					}
				}
			}else{
				foreach(string key in machinePerfTitles.Keys){
					encodedTitleListMachine.Add(HttpUtility.UrlEncode(key + "Machine"));
					vm = new ViewModel(key,machinePerfTitles[key]);
					perfInfoFormatedTitlesMachine.Add(vm);
					isRowSelectedMachine.Add(true);
				}
				foreach(string key in lunPerfTitles.Keys){
					encodedTitleListMachine.Add(HttpUtility.UrlEncode(key + "Lun"));
					vm = new ViewModel(key, lunPerfTitles[key]);
					perfInfoFormatedTitlesMachine.Add(vm);
					isRowSelectedMachine.Add(true);
				}
				// A host with no machine or LUN indicators at all still gets a table, filled from
				// the dummy profile with every row checked.
				if(perfInfoFormatedTitlesMachine.Count == 0){
					MonitoringProfile p = SysmonPfmUtility.CreateDummyMonitoringProfile();
					MonitoringSetting[] ss = p.MonitoringSettings;
					foreach(MonitoringSetting setting in ss){
						encodedTitleListMachine.Add(HttpUtility.UrlEncode(setting.Name + "Machine"));
						vm = new ViewModel(setting.Name,"MachinePerfIndicator");
						perfInfoFormatedTitlesMachine.Add(vm);
						isRowSelectedMachine.Add(true);
					} 
				}
				// Without a usable saved filter, the host row and every disk volume row start
				// checked.
				isRowSelectedHost.Add(true);
				foreach (DiskVolumeDetail d in diskVolumes)
				{
					string formatedDiskVolumeName = d.UniqueId + "(" + d.Name + ")";
					encodedTitleListHost.Add(d.UniqueId);
					vm = new ViewModel(formatedDiskVolumeName, "Lun");
					perfInfoFormatedTitlesHost.Add(vm);
					isRowSelectedHost.Add(true);
				}
			}
			
			serializerData.Add("perfindicatortable",this.InitFilterSettingTable(perfInfoFormatedTitlesMachine, encodedTitleListMachine,isRowSelectedMachine.ToArray()));
			serializerData.Add("hostluntable",this.InitFilterSettingTable(perfInfoFormatedTitlesHost,encodedTitleListHost,isRowSelectedHost.ToArray()));
	
		}
		
		/// <summary>
		/// Appends exactly one flag for each call, which keeps the flag list in step with the rows.
		/// The match is an exact, case-sensitive List.Contains.
		/// </summary>
		private void SetSelectedStatus(List<bool> selectedStatus, List<string> existStringList, string targetString)
		{
			if (existStringList.Contains(targetString))
			{
				selectedStatus.Add(true);
			}
			else
			{
				selectedStatus.Add(false);
			}
		}
		
		/// <summary>
		/// Looks up the host named by hostid. It is used only for the machine detail breadcrumb.
		/// </summary>
		private ServerDefinition GetSelectedHost()
		{
			ServerDefinition selectedHost = null;
            IGroupManager gManager =  TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as  IGroupManager;
			Guid selectedHostId = TALTANORUtility.StringToGuid(Request["hostid"]);
			selectedHost = gManager.QueryServerDefinitionById(selectedHostId);
			return selectedHost;
		}
		
		/// <summary>
		/// Returns a new list with each title URL-encoded, in the same order and with the same
		/// count.
		/// </summary>
		private List<string> getEncodePerfTitleList(List<string> perfTitleList)
		{
			List<string> encodePerfTitleList = new List<string>();
			foreach (string title in perfTitleList) {
				encodePerfTitleList.Add(HttpUtility.UrlEncode(title));
			}
			return encodePerfTitleList;
		}

		/// <summary>
		/// Fills the host combo box from the group's assigned hosts and checks the one whose "N" id
		/// equals hostid. The returned value is the chosen host's id in "N" format.
		/// </summary>
		private string InitHostCombobox(Hashtable serializerData)
		{
			List<ServerDefinition> serverDefs = this.GetAssignedServerDefination(TALTANORUtility.StringToGuid(Request["groupid"]));
			TALTANORMenu menu = new TALTANORMenu();
			menu.id = "hostselect";
			Guid hostGuid = TALTANORUtility.StringToGuid(Request["hostid"]);
			string currentHost = hostGuid.ToString("N");
			int bef = 0;
			TALTANORMenuItem chosenItem = null;
			foreach(ServerDefinition serverDef in serverDefs) {
				TALTANORMenuItem item = new TALTANORMenuItem();
				item.name = serverDef.HostName;
				item.action = serverDef.Identifier.ToString("N");
				if (item.action == currentHost) {
					item.selected = true;
					chosenItem = item;
				}
				menu.Add(item);
				// The first item is the fallback choice until an item that matches the request is
				// seen, since a later match overwrites chosenItem. With no hosts at all,
				// chosenItem stays null and an empty target is returned.
				if (bef == 0 && null == chosenItem) {
					chosenItem = item;
					bef++; 
				}
			}

			serializerData.Add("hostselectCombBox",menu);
			return chosenItem == null ? string.Empty : chosenItem.action;
		}

		
		/// <summary>
		/// Keeps the hosts of the group whose machine detail exists and whose machine id is not
		/// Guid.Empty.
		/// </summary>
		List<ServerDefinition> GetAssignedServerDefination(Guid guid)
		{
			List<ServerDefinition> serverDefs = new List<ServerDefinition>();
            IGroupManager gManager =  TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as  IGroupManager;
            Dictionary<ServerDefinition, MachineDetail> hosts = gManager.EnumerateHostDetailByGroupId(guid);
			foreach(ServerDefinition serverDef in hosts.Keys){
				MachineDetail md = hosts[serverDef];
				if(md != null){
					// A Guid.Empty machine id excludes the host, just as a missing detail does.
					if(md.Machine.Identifier != Guid.Empty){
						serverDefs.Add(serverDef);
					}
				}
			}
			return serverDefs;
		}
		
		/// <summary>
		/// Fills the indicator combo box from perfTitleList. Only drilldown preselects the
		/// URL-decoded perfInfo title; other modes fall back to the first title.
		/// </summary>
		private string InitPerfInfoCombobox(Hashtable serializerData,List<string> perfTitleList)
		{
			TALTANORMenu menu = new TALTANORMenu();
			menu.id = "perfinfoselect";
			int bef = 0;
		
			TALTANORMenuItem chosenItem = null;
			foreach(string title in perfTitleList){
				TALTANORMenuItem item = new TALTANORMenuItem();
				item.name = title;
				item.action = title;
				// Later items are still compared after the first title has been taken as the
				// fallback, so a matching title replaces it.
				if("drilldown" == Request["mode"] && title == HttpUtility.UrlDecode(Request["perfInfo"])){
					item.selected = true;
					chosenItem = item;
				}
				menu.Add(item);
				if (bef == 0 && null == chosenItem) {
					chosenItem = item;
					bef++; 
				}
			}
			serializerData.Add("perfinfoselectCombBox",menu);
			return chosenItem.action;
		}
		
		//getPerfTitleList
		private List<string> getPerfTitleList(string mode)
		{
			List<string> perfTitleList = new List<string>();
			List<string> errorList = new List<string>();
			if (mode == "groupnode") {//group
				perfTitleList = SysmonPfmUtility.GetPerfTitles(TALTANORUtility.StringToGuid(Request["groupid"]));
			}else if(mode == "drilldown"){
				string monitorProfile = string.Empty;
				perfTitleList = SysmonPfmUtility.GetPerfTitlesByModelId(TALTANORUtility.StringToGuid(Request["modelid"]),out monitorProfile);
			}
			else if(mode == "node"){//drillDown
				// hostid may hold several ids, which StringToGuidArray splits into an array.
				perfTitleList = SysmonPfmUtility.GetPerfTitles(TALTANORUtility.StringToGuidArray(Request["hostid"]), false, false, ref errorList);
			}else{//ManualOperation or HealthCheck
				perfTitleList = SysmonPfmUtility.GetPerfTitles(TALTANORUtility.StringToGuidArray(Request["hostid"]), true, false, ref errorList);
			}

			return perfTitleList;	
		}
	    
		/// <summary>
		/// Fills the threshold combo box and checks the entry that matches the stored
		/// ThresholdSelect. groupnode lists the group's models, node lists the requested hosts, and
		/// other modes list indicator titles.
		/// </summary>
		private void InitThresholdCombobox(Hashtable serializerData, string setting, string mode)
		{
			TALTANORMenu menu = new TALTANORMenu();
			menu.id = "thresholdselect";
			if (mode == "groupnode") {
                IGroupManager gManager =  TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as  IGroupManager;
				ServerGroupCollection models = gManager.EnumerateSubGroup(TALTANORUtility.StringToGuid(Request["groupid"]));
				SysmonPfmUtility.SortDefaultModelToTail(models);

				for (int i=0;i<models.Count;i++) {
					TALTANORMenuItem item = new TALTANORMenuItem();
					item.name = models[i].Name;
					item.action = models[i].Identifier.ToString("N");
                    // The stored value is parsed as a Guid, so any id format that StringToGuid
                    // accepts matches the model.
                    if (models[i].Identifier == TALTANORUtility.StringToGuid(setting))
                    {
						item.selected = true;
					}
					menu.Add(item);
				}
			} else if(mode == "node"){
				// Only the assigned servers that also appear in the requested hostid list get an
				// item.
				Guid[] hostIds = TALTANORUtility.StringToGuidArray(Request["hostid"]);
				List<ServerDefinition> servers = this.GetAssignedServerDefination(TALTANORUtility.StringToGuid(Request["groupid"]));

                foreach (ServerDefinition server in servers)
                {
                    TALTANORMenuItem item = new TALTANORMenuItem();
					item.name = server.HostName;
					item.action = server.Identifier.ToString("N");
                    // Items are added inside the loop over hostIds, once for each id in the list
                    // that matches.
                    for (int i = 0; i < hostIds.Length; i++)
                    {
                        if (item.action == hostIds[i].ToString("N"))
                        {
							if(server.Identifier.Equals(TALTANORUtility.StringToGuid(setting))){
								item.selected = true;        
							}
							menu.Add(item);
						}
					}	
				}
			} else{
				List<string> perfTitleList = new List<string>();
				List<string> error = new List<string>();
				perfTitleList = SysmonPfmUtility.GetPerfTitles(TALTANORUtility.StringToGuidArray(Request["hostid"]), true, false, ref error);
				foreach(string title in perfTitleList){
					TALTANORMenuItem item = new TALTANORMenuItem();
					item.name = title;
					item.action = title;
					// SetGraphSetting stores the perfInfo threshold URL-encoded, so each title is
					// encoded before the comparison.
					if(HttpUtility.UrlEncode(title).Equals(setting)){
						item.selected = true;
					}
					menu.Add(item);
				}
			}

			serializerData.Add("thresholdselectCombBox",menu);
		}
		
		/// <summary>
		/// Lists the group's models with the default model sorted to the end. It checks the model
		/// whose "N" id equals modelid, otherwise the first one, and returns the chosen model's "N"
		/// id.
		/// </summary>
		private string InitModelCombobox(Hashtable serializerData)
		{
            IGroupManager gManager =  TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as  IGroupManager;
			ServerGroupCollection models = gManager.EnumerateSubGroup(TALTANORUtility.StringToGuid(Request["groupid"]));
			SysmonPfmUtility.SortDefaultModelToTail(models);

			TALTANORMenu menu = new TALTANORMenu();
			menu.id = "modelselect";
			int bef = 0;
			TALTANORMenuItem chosenItem = null;
			foreach(ServerGroup model in models){
				TALTANORMenuItem item = new TALTANORMenuItem();
				item.name = model.Name;
				item.action = model.Identifier.ToString("N");
				// This is a plain string comparison, so modelid matches only when it is sent in
				// "N" format with the same letter case that ToString("N") produces.
				if(model.Identifier.ToString("N") == Request["modelid"]) {
					item.selected = true;
					chosenItem = item;
				}
				menu.Add(item);
				if (bef == 0 && null == chosenItem) {
					chosenItem = item;
					bef++; 
				}
			}
			serializerData.Add("modelselectCombBox",menu);
			return chosenItem.action;
		}
		
		/// <summary>
		/// Builds the scale settings table from the stored ScaleSettings and sends the title list,
		/// its encoded form and the table view.
		/// </summary>
		private void initScaleSettingTable(Hashtable serializerData, ScaleSetting[] setting, List<string> perfTitleList)
		{
			List<string> encodePerfTitleList = getEncodePerfTitleList(perfTitleList);
			ScaleSettingTableModel tableModel = new ScaleSettingTableModel(setting, 3);
			// Row ids combine the encoded title with its index. For example, "CPU Usage" at index
			// 0 gives "CPU+UsagescalesettingcomboboxrowId0".
			tableModel.SetObjects(perfTitleList.ToArray(), this.GetRowsId(encodePerfTitleList));
			TALTANORTableView view = TALTANORUtility.CreateTALTANORTableView(tableModel);
			serializerData.Add("perfTitleList", perfTitleList);
			serializerData.Add("encodePerfTitleList",encodePerfTitleList);
			serializerData.Add("scaleSettingTableView",view);
		}
		
		/// <summary>
		/// Appending the index keeps the ids unique even for repeated or null titles. A null title
		/// gets only the suffix and the index.
		/// </summary>
		private string[] GetRowsId(List<string> list)
		{
			List<string> encodeList = new List<string>();
			for (int i = 0; i < list.Count; i++) {
				if(list[i] != null){
					encodeList.Add(list[i] + "scalesettingcomboboxrowId" + i);
				}else{
					encodeList.Add("scalesettingcomboboxrowId" + i);
				}
			}
			return encodeList.ToArray();
		}
		
		
		/// <summary>
		/// Parses comma-separated entries of the form "name|ON" or "name|X|scale". For example,
		/// "CPU|ON,Mem|OFF|2.5" gives CPU with auto scale and scale 1.0, and Mem with a fixed scale
		/// of 2.5.
		/// </summary>
		private ScaleSetting[] GetScaleSettingData(string scaleSettingInfo)
		{
			List<ScaleSetting> scaleSettingList = new List<ScaleSetting>();
			string[] ss = null;
			if (!string.IsNullOrEmpty(scaleSettingInfo)) {
				ss = scaleSettingInfo.Split(',');
			}
			for (int i = 0; ss != null && i < ss.Length; i++) {
				ScaleSetting s = new ScaleSetting();
				// An entry with a name needs a second part, and a third part when the second is
				// not "ON", or the indexing throws. An entry with an empty name still adds a
				// default ScaleSetting.
				string[] vs = ss[i].Split('|');
				if(!string.IsNullOrEmpty(vs[0])){
					s.PerfInforName = vs[0];
					// Any value other than exactly "ON" means manual scale, and the third part is
					// parsed with double.Parse.
					if(vs[1] =="ON"){
						s.AutoScale = true;
						s.Scale = 1.0f;
					}else{
						s.AutoScale = false;
						s.Scale = double.Parse(vs[2]);
					}
				}
				scaleSettingList.Add(s);
			}
		
			return scaleSettingList.ToArray();
		}
		
		/// <summary>
		/// Builds a Setting from the request fields, mirroring what InitGraphSetting writes back.
		/// Drilldown skips the general fields and keeps only scale, limits and filter. Missing or
		/// non-numeric fields throw from the Parse calls.
		/// </summary>
		private Setting SetGraphSetting(string mode)
		{
			Setting setting = new Setting();
			if (mode != "drilldown") {
				setting.Statistic = int.Parse(Request["statInfo"]);
                setting.GraphType = int.Parse(Request["graphMode"]);
				// When no updateInterval is sent, the update interval defaults to 1.
				if (setting.GraphType == (int)GraphMode.Line) {
					setting.UpdateInterval = 1;
					if (!string.IsNullOrEmpty(Request["updateInterval"])) {
						setting.UpdateInterval = int.Parse(Request["updateInterval"]);
					}
					setting.Period = int.Parse(Request["period"]);
					setting.PeriodUnit = int.Parse(Request["periodUnit"]);
				}
                else if (setting.GraphType == (int)GraphMode.Plot)
                {
					setting.StartTime = Request["startDateTime"];
                    // An explicit end stores Specify and DateTime as the period and unit.
                    // InitGraphSetting, however, tells the two cases apart by whether EndTime is
                    // empty.
                    if (int.Parse(Request["isSpecifiedEndTime"]) == 1)
                    {
						setting.EndTime = Request["endDateTime"];
                        setting.Period = (int)PeriodSetting.Specify;
                        setting.PeriodUnit = (int)PeriodUnitSetting.DateTime;
					}else {
                        setting.EndTime = string.Empty;
						setting.Period = int.Parse(Request["period"]);
						setting.PeriodUnit = int.Parse(Request["periodUnit"]);
					}
				}
				
				string autoPlotInterval = Request["autoPlotInterval"];
                if (autoPlotInterval == "true")
                {
					setting.AutoSetPlotInterval = true;
                }
                else
                {
					setting.AutoSetPlotInterval = false;
					setting.PlotInterval = int.Parse(Request["plotInterval"]);
				}
				if (mode == "perfInfo" || mode == "node" || mode == "groupnode") {
					setting.ThresholdCheckBox = bool.Parse(Request["thresholdCheck"]);

					if (mode == "perfInfo") {
						// Only perfInfo stores the threshold URL-encoded, matching the encoded
						// comparison in InitThresholdCombobox. Model and host ids are stored as
						// sent.
						setting.ThresholdSelect = HttpUtility.UrlEncode(Request["thresholdValue"]);
					}else {
						setting.ThresholdSelect = Request["thresholdValue"];
					}
				}
			}
			
			if (mode == "perfInfo" || mode == "node" || mode == "groupnode" || mode == "drilldown") {
				setting.ScaleSettings = GetScaleSettingData(Request["scaleSettingInfo"]);
				// Both manual limits are required in these four modes. A missing or non-numeric
				// value throws.
				setting.UpperLimit = double.Parse(Request["manualUpperLimit"]);
				setting.LowerLimit = double.Parse(Request["manualLowerLimit"]);
			}
			
			if ("perfInfo" == mode || "hostSum" == mode || "perfsum" == mode || "drilldown" == mode) {
				SetFilterSettings(mode, setting);
			}

			if ("hostSum" == mode || "perfsum" == mode)
			{
				// PageSize is saved only for the two summary modes. InitGraphSetting treats 0 as
				// "use the configured default".
				setting.PageSize = TALTANORUtility.ParseStringToInt(Request["pageSize"]);
			}
			return setting;		
		}
		
		/// <summary>
		/// Each filter field is set only when its request parameter is present. An absent parameter
		/// leaves the field null, which InitFilterSetting treats as nothing selected for that list.
		/// </summary>
		private void SetFilterSettings(string mode, Setting graphSetting)
		{
			FilterSetting filterSetting =  new FilterSetting();
			// Indicators are stored URL-encoded together with the current profile name, so a later
			// profile change makes InitFilterSetting ignore the old selection.
			if (mode == "hostSum" || mode == "perfInfo") {
				if (Request["machinePerfIndicatorList"] != null){
					string[] vs = TALTANORUtility.StringSplit(Request["machinePerfIndicatorList"]);
					List<string> tt = new List<string>();
					for (int i = 0; i < vs.Length; i++) {
						tt.Add(HttpUtility.UrlEncode(vs[i]));	
					}
					filterSetting.MachinePerfIndicators = tt.ToArray();
					filterSetting.MachineMonitorProfile = this.GetMonitorProfileName(TALTANORUtility.StringToGuid(Request["hostid"]),mode);
				}
				
				if (Request["lunPerfIndicatorList"] != null) {
					string[] vs = TALTANORUtility.StringSplit(Request["lunPerfIndicatorList"]);
					List<string> tt = new List<string>();
					for (int i = 0; i < vs.Length; i++) {
						tt.Add(HttpUtility.UrlEncode(vs[i]));
					}
					filterSetting.LUNPerfIndicators = tt.ToArray();
				}
				
				if (Request["hostList"] != null)
				{
					filterSetting.Hosts = TALTANORUtility.StringSplit(Request["hostList"]);
				}
				if (Request["lunList"] != null) {
					string[] vs = TALTANORUtility.StringSplit(Request["lunList"]);
					List<string> tt = new List<string>();
					foreach(string s in vs){
						// Only the first 16 characters of each LUN id are stored, and shorter
						// entries make Substring throw.
						tt.Add(s.Substring(0,16));
					}
					filterSetting.LUNs = tt.ToArray();
				}
			}else if ( mode == "perfsum") {
				if (Request["machinePerfIndicatorList"] != null)
				{
					string[] vs = TALTANORUtility.StringSplit(Request["machinePerfIndicatorList"]);
					List<string> tt = new List<string>();
					for (int i = 0; i < vs.Length; i++) {
						tt.Add(HttpUtility.UrlEncode(vs[i]));
					}
					filterSetting.MachinePerfIndicators = tt.ToArray();
					filterSetting.MachineMonitorProfile = this.GetMonitorProfileName(TALTANORUtility.StringToGuid(Request["modelid"]),mode);
				}
			}else if (mode == "drilldown") {
				if(Request["hostList"] != null){
					filterSetting.Hosts = TALTANORUtility.StringSplit(Request["hostList"]);
				}
			}
			graphSetting.FilterSetting = filterSetting;
		}
		
		
		
		/// <summary>
		/// targetID is the host id for perfInfo and hostSum and the model id for perfsum, as the
		/// callers in SetFilterSettings pass them.
		/// </summary>
		private string GetMonitorProfileName(Guid targetID,string mode)
		{
			MonitoringProfile monitoringProfile = null;
            IGroupManager gManager =  TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as  IGroupManager;
            // perfsum looks the profile up for the model. All other modes look it up for the
            // host. When there is no profile, the name returned is null.
            ZenvoNor.ElementType elementType = mode == "perfsum" ? ZenvoNor.ElementType.ModelMachine : ZenvoNor.ElementType.ServerDefinition;
			monitoringProfile = gManager.GetMonitoringProfile(elementType, targetID);
			if (null == monitoringProfile) {
				return null;
			}
			return monitoringProfile.Name;
		}

		/// <summary>
		/// Looks the user up by login name and returns the id through GuidToString, or the empty
		/// string when the id is Guid.Empty.
		/// </summary>
		private string GetCurrentUserId(){
            IUserManager uManager =  TALTANORUtility.GetManagerByType(typeof(IUserManager).Name) as  IUserManager;
            UserAccount user = uManager.QueryUserAccountByName(WebConsole.Web.Util.LoginManager.UserName);
			Guid currentUserId = user.Identifier;
			if (currentUserId != Guid.Empty) {
				return TALTANORUtility.GuidToString(currentUserId);
			}else {
				return string.Empty;
			}
		}   

		/// <summary>
		/// Reuses the performance title table saved in the default detail view under
		/// "perftitlelisttable". It rebuilds and saves the table, limited to maxRow rows, when none
		/// is saved, when isHostChange is "true", or when the indicator set has changed.
		/// </summary>
		private TALTANORTableView InitPerfTitleTable(int maxRow,List<string> perfTitleList)
		{
			DefaultView defaultView = TALTANORUtility.GetDefaultDetailView();
			TALTANORTableView result = (TALTANORTableView)defaultView["perftitlelisttable"];
			string hostChangeFlg = Request["isHostChange"];
            // && binds tighter than ||, so the change check runs only when a saved table exists
            // and isHostChange is not "true".
            if (result == null || hostChangeFlg == "true" || result != null &&
                SysmonPfmUtility.IsPerfIndicatorChanged(result, perfTitleList))
			{
				PerfTitleListModel tableModel = new PerfTitleListModel(this,1);
				tableModel.SetObjects(perfTitleList.ToArray(), perfTitleList.ToArray());
				result = TALTANORUtility.CreateTALTANORTableView(tableModel,maxRow);
				TALTANORUtility.SaveDetailTableView(result, "perftitlelisttable");
			}
			// The caller's list is replaced in place with the table's row ids. Page_Load depends
			// on this, because it sends the same list object right after the call.
			perfTitleList.Clear();
			for (int i = 0; i < result.tableModel.rows.Length; i++) {
				perfTitleList.Add(result.tableModel.rows[i].rowId);
			}
			return result;
		}
		#endregion
	}
