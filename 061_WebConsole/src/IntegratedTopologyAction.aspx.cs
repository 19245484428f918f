/*
 * Answers AJAX requests for an integrated topology view and writes the result as one JSON object.
 * The action query value picks which Create methods run. Page_Load first reads the node id and
 * node type from the request. Each Create method then adds its result to a shared Hashtable under
 * its own key. For inittab, the tab flags of the node type decide two things: which single table
 * is filled first, and the four-entry bool array that tells the client which tabs exist.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WebConsole.Serialize;
using ZenvoNor.Model;
using WebConsole.Business;
using System.ServiceModel;
using Resources;
using ZenvoNor;
using WebConsole.Web.Util;
using ZenvoNor.UniversalConnector;
using StorageUtility = WebConsole.Web.Util.StorageUtility;

public partial class Operating_Action_GroupTabAction_IntegratedTopologyAction : TALTANORPage
{
    private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Operating_Action_GroupTabAction_IntegratedTopologyAction).Name);

    protected void Page_Load(object sender, EventArgs e)
    {
        IGroupManager groupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
        IJobLogManager jobManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;

        Hashtable serializerData = new Hashtable();
        Guid guid = TALTANORUtility.StringToGuid(Request["id"]);
        IntegratedTopologyNodeType topologyNodeType = IntegratedTopologyNodeType.None;
        // The type is optional, and a missing or empty value leaves None. Enum.Parse matches
        // member names ignoring case. Text that names no member throws ArgumentException, and then
        // no JSON is written.
        if (!String.IsNullOrEmpty(Request["type"]))
        {
            topologyNodeType = (IntegratedTopologyNodeType)Enum.Parse(typeof(IntegratedTopologyNodeType), Request["type"], true);
        }
        string action = Request["action"];
        // An action outside these cases adds nothing, so the response is the serialization of an
        // empty table.
        switch (action)
        {
            case "show":
                // This case ignores the parsed type and always asks for the topology as an
                // operation group.
                serializerData.Add("taltanorIntegratedTopology", IntegratedTopologyUtility.GetTALTANORIntegratedTopology(guid, IntegratedTopologyNodeType.OperationGroup));
                break;
            case "popup":
                // Keys popuptab and popupSummary differ, so the two Hashtable.Add calls cannot
                // collide, since Add throws ArgumentException on a repeated key.
                this.CreateHasPopupTab(serializerData, topologyNodeType);
                this.CreatePopupSummary(serializerData, guid, topologyNodeType);
                break;
            case "inittab":
                // The flags are read once and shared by both calls, so the table filled first and
                // the tabFlag array agree.
                TopologyPopupUtility.TopologyPopupTab tabFlag = TopologyPopupUtility.GetTabInfo(topologyNodeType);
                this.CreateInitTabTable(tabFlag, serializerData, guid, topologyNodeType);
                this.CreateTabCheckFlag(serializerData, tabFlag);
                break;
            case "event":
                this.CreateEventHistoryTable(serializerData, guid, topologyNodeType);
                break;
            case "job":
                this.CreateJobListTable(serializerData, guid);
                break;
            case "pool":
                this.CreateResourcePoolTable(serializerData, guid);
                break;
            case "basic":
                this.CreateBasicTable(serializerData, guid, topologyNodeType);
                break;
        }
        // Only what the chosen branch added is written, so keys not added are simply absent for
        // the client.
        Response.Write(WebConsole.Serialize.JsonSerializer.GetInstance().ToJson(serializerData));
    }

    private void CreateHasPopupTab(Hashtable serializerData, IntegratedTopologyNodeType topologyNodeType)
    {
        TopologyPopupUtility.TopologyPopupTab tabInfo = TopologyPopupUtility.GetTabInfo(topologyNodeType);

        // Any set flag, even Pool alone, gives true; only the None value means the node has no
        // popup tabs.
        bool hasPopup = tabInfo == TopologyPopupUtility.TopologyPopupTab.None ? false : true;

        serializerData.Add("popuptab", hasPopup);
    }

    private void CreatePopupSummary(Hashtable serializerData, Guid id, IntegratedTopologyNodeType topologyNodeType)
    {
        serializerData.Add("popupSummary", TopologyPopupUtility.InitTopologyPopupSummary(id, topologyNodeType));
    }

    private void CreateInitTabTable(TopologyPopupUtility.TopologyPopupTab tabFlag, Hashtable serializerData, Guid guid, IntegratedTopologyNodeType topologyNodeType)
    {
        // Only the first present tab in the order Basic, Event, Job, Pool is filled. For example,
        // flags Event and Job give only the eventhistorytable key. With no flag set, nothing is
        // added.
        if ((tabFlag & TopologyPopupUtility.TopologyPopupTab.Basic) == TopologyPopupUtility.TopologyPopupTab.Basic)
        {
            this.CreateBasicTable(serializerData, guid, topologyNodeType);
        }
        else if ((tabFlag & TopologyPopupUtility.TopologyPopupTab.Event) == TopologyPopupUtility.TopologyPopupTab.Event)
        {
            this.CreateEventHistoryTable(serializerData, guid, topologyNodeType);
        }
        else if ((tabFlag & TopologyPopupUtility.TopologyPopupTab.Job) == TopologyPopupUtility.TopologyPopupTab.Job)
        {
            this.CreateJobListTable(serializerData, guid);
        }
        else if ((tabFlag & TopologyPopupUtility.TopologyPopupTab.Pool) == TopologyPopupUtility.TopologyPopupTab.Pool)
        {
            this.CreateResourcePoolTable(serializerData, guid);
        }
    }

    private void CreateTabCheckFlag(Hashtable serializerData, TopologyPopupUtility.TopologyPopupTab tabFlag)
    {
        // Index 0 is Basic, 1 Event, 2 Job and 3 Pool, each tested on its own. For example, flags
        // Basic and Pool give [true, false, false, true].
        bool[] resultArr = new bool[4];
        if ((tabFlag & TopologyPopupUtility.TopologyPopupTab.Basic) == TopologyPopupUtility.TopologyPopupTab.Basic)
        {
            resultArr[0] = true;
        }

        if ((tabFlag & TopologyPopupUtility.TopologyPopupTab.Event) == TopologyPopupUtility.TopologyPopupTab.Event)
        {
            resultArr[1] = true;
        }

        if ((tabFlag & TopologyPopupUtility.TopologyPopupTab.Job) == TopologyPopupUtility.TopologyPopupTab.Job)
        {
            resultArr[2] = true;
        }

        if ((tabFlag & TopologyPopupUtility.TopologyPopupTab.Pool) == TopologyPopupUtility.TopologyPopupTab.Pool)
        {
            resultArr[3] = true;
        }

        serializerData.Add("tabFlag", resultArr);
    }

    private void CreateEventHistoryTable(
        Hashtable serializerData,
        Guid id,
        IntegratedTopologyNodeType topologyNodeType)
    {
        // The parent view comes from topologyviewtype and parentId, not from the node itself.
        // Enum.Parse throws when topologyviewtype is missing or names no member, so event requests
        // must send it.
        IntegratedTopologyNodeType parentNodeType = (IntegratedTopologyNodeType)Enum.Parse(typeof(IntegratedTopologyNodeType), Request["topologyviewtype"], true);
        Guid parentId = TALTANORUtility.StringToGuid(Request["parentId"]);

        // The options and the from-page are derived from the parent view. The element type used
        // for the event lookup comes from the node's own type.
        string popupOptions = TopologyPopupUtility.GetPopupOptions(parentNodeType, parentId);
        string popupFromPage = TopologyPopupUtility.GetPopupFromPage(parentNodeType);
        ZenvoNor.ElementType machineSubGroupElementType = TopologyPopupUtility.GetElementType(topologyNodeType);
        serializerData.Add("eventhistorytable", StorageUtility.InitEventHistoryListTable(id, machineSubGroupElementType,
                                                                                popupFromPage, popupOptions));
    }

    private void CreateJobListTable(Hashtable serializerData, Guid machineId)
    {
        // Only a TALTANORException is turned into a faulterror key in place of joblist; any other
        // exception propagates out of this method.
        try
        {
            IJobLogManager jobManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;

            JobDetail[] jobs = null;
            // The lookup is always made for a Machine element, so the id is read as a machine id
            // whatever the node type is.
            jobs = jobManager.EnumerateJobHistoryByModel(machineId, null, ZenvoNor.ElementType.Machine, Guid.Empty, false, 20);

            serializerData.Add("joblist", TopologyPopupUtility.InitTopologyPopupJobTable(jobs, machineId, this));
        }
        catch (TALTANORException ex)
        {
            // Only the inner exception's message is sent to the client, so this assumes
            // TALTANORException always wraps one.
            serializerData.Add("faulterror", ex.InnerException.Message);
        }
    }

    private void CreateResourcePoolTable(Hashtable serializerData, Guid id)
    {
        // The pool list goes under the poolList key, which the inittab path can also produce for
        // nodes whose first tab is Pool.
        serializerData.Add("poolList", GroupUitlity.InitTopologyPopupResourcePoolList(id, this));
    }

    private void CreateBasicTable(Hashtable serializerData, Guid id, IntegratedTopologyNodeType topologyNodeType)
    {
        // Stored under BasicInfoTable; both the basic action and inittab with the Basic flag reach
        // this method.
        serializerData.Add("BasicInfoTable", TopologyPopupUtility.InitTopologyPopupBasicTable(id, topologyNodeType, this));
    }
}
