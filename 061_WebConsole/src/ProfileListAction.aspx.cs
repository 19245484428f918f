/*
 * Returns the JSON for the profile summary screen, and only the "show" action fills it: the tree
 * node path, plus a two-column table of machine, host and monitoring profiles with their counts.
 * GetSummaryInfo joins two sources, the resource-view summary counts and the child nodes of the
 * selected tree node, into ProfileSummaryInformation objects. SummaryTableModel then renders each
 * object as an icon link to its tree node and a number cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using Res = Resources.Messages;
using ResImage = Resources.Images;

public partial class Resource_Profile_Action_ProfileListAction : TALTANORPage
{

    protected void Page_Load(object sender, EventArgs e)
    {
        #region 初始化参数

        Hashtable serializerData = new Hashtable();

        string action = this.Request["action"];
        // Any other action, or none, writes the serialized empty Hashtable.
        if ("show".Equals(action))
        {
            serializerData.Add("nodepath", TALTANORUtility.GetNodepath(this.Request["id"]));
            serializerData.Add("summaryinformationtable", this.CreateSummaryInfoTableView());
        }
        this.Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));

        #endregion
    }

    /// <summary>
    /// 创建概要信息列表
    /// </summary>
    private TALTANORTableView CreateSummaryInfoTableView()
    {
        // Two columns: 0 holds the icon link and 1 the count.
        SummaryTableModel summaryDataModel = new SummaryTableModel(this, 2);
        summaryDataModel.SetObjects(this.GetSummaryInfo());
        TALTANORTableView baseInfoTableView = TALTANORUtility.CreateTALTANORTableView(summaryDataModel);
        return baseInfoTableView;
    }
    /// <summary>
    /// 获取概要信息
    /// </summary>
    private ProfileSummaryInformation[] GetSummaryInfo()
    {
        // The cast throws if the manager found is not an IViewSummaryManager.
        IViewSummaryManager viewSummaryManage = (IViewSummaryManager)TALTANORUtility.GetManagerByType(typeof(IViewSummaryManager).Name);
        Dictionary<string, string> viewSummary = viewSummaryManage.GetViewSummary(ZenvoNor.DataAccess.ViewType.ResourceView);
        List<ProfileSummaryInformation> proflieSummaryInfo = new List<ProfileSummaryInformation>();
        // The selected node's children are searched for each profile type's node id; a type's Id
        // is "" when no child matches.
        TALTANORTreeNode nodes = TALTANORUtility.GetSelectTreeNode(this.Request["id"]);
        ProfileSummaryInformation machineProfileSummaryInfo = new ProfileSummaryInformation();
        machineProfileSummaryInfo.Type = "MachineProfile";
        machineProfileSummaryInfo.Id = this.GetProfileChildreNodeId(nodes.children, machineProfileSummaryInfo.Type);
        // A missing key or a null value gives a count of 0; any other value goes through
        // int.Parse, which throws on text that is not a whole number. Example:
        // "ManagedMachineProfile" mapped to "12" gives Count 12.
        if (viewSummary.ContainsKey("ManagedMachineProfile"))
        {
            machineProfileSummaryInfo.Count = int.Parse(viewSummary["ManagedMachineProfile"] == null ? "0" : viewSummary["ManagedMachineProfile"]);
        }
        else
        {
            machineProfileSummaryInfo.Count = 0;
        }
        ProfileSummaryInformation hostProfileSummaryInfo = new ProfileSummaryInformation();
        hostProfileSummaryInfo.Type = "HostProfile";
        hostProfileSummaryInfo.Id = this.GetProfileChildreNodeId(nodes.children, hostProfileSummaryInfo.Type);
        // Same rule for host profiles, keyed by "ManagedHostProfile".
        if (viewSummary.ContainsKey("ManagedHostProfile"))
        {
            hostProfileSummaryInfo.Count = int.Parse(viewSummary["ManagedHostProfile"] == null ? "0" : viewSummary["ManagedHostProfile"]);
        }
        else
        {
            hostProfileSummaryInfo.Count = 0;
        }
        ProfileSummaryInformation monitorProfileSummaryInfo = new ProfileSummaryInformation();
        monitorProfileSummaryInfo.Type = "MonitorProfile";
        monitorProfileSummaryInfo.Id = this.GetProfileChildreNodeId(nodes.children, monitorProfileSummaryInfo.Type);
        // The summary key is "ManagedMonitoringProfile", while the Type used for node matching,
        // label and icon is "MonitorProfile".
        if (viewSummary.ContainsKey("ManagedMonitoringProfile"))
        {
            monitorProfileSummaryInfo.Count = int.Parse(viewSummary["ManagedMonitoringProfile"] == null ? "0" : viewSummary["ManagedMonitoringProfile"]);
        }
        else
        {
            monitorProfileSummaryInfo.Count = 0;
        }
        // The fixed order machine, host, monitor becomes the row order of the table.
        proflieSummaryInfo.Add(machineProfileSummaryInfo);
        proflieSummaryInfo.Add(hostProfileSummaryInfo);
        proflieSummaryInfo.Add(monitorProfileSummaryInfo);
        return proflieSummaryInfo.ToArray();
    }


    /// <summary>
    /// Returns the id of the first child whose Value equals nodeType, else ""; the foreach casts
    /// each element to TALTANORTreeNode, so any other element type throws.
    /// </summary>
    private String GetProfileChildreNodeId(IList children, string nodeType)
    {
        foreach (TALTANORTreeNode node in children)
        {
            if (node.Value.Equals(nodeType))
            {
                return node.id;
            }
        }
        return "";
    }
    /// <summary>
    /// 概要信息列表信息
    /// </summary>
    private class SummaryTableModel : TALTANORTableModel
    {

        private TALTANORPage page;

        public SummaryTableModel(TALTANORPage page, int columnCount)
            : base(columnCount)
        {
            this.page = page;
        }

        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            // as yields null for any other type, and reading Type below would then throw.
            ProfileSummaryInformation profSumarryInfo = obj as ProfileSummaryInformation;
            // A column other than 0 or 1 returns this blank cell.
            TALTANORTableCell summaryInfoCell = new TALTANORTableCell();
            switch (column)
            {
                case 0:
                    string profileType = "";
                    // An unrecognized type leaves the label empty.
                    switch (profSumarryInfo.Type)
                    {
                        //machineprofile
                        case "MachineProfile":
                            profileType = (String)page.GetGlobalResourceObject("Messages", "Text_MachineProfile");
                            break;
                        //hostprofile
                        case "HostProfile":
                            profileType = (String)page.GetGlobalResourceObject("Messages", "Text_HostProfile");
                            break;
                        //monitorprofile
                        case "MonitorProfile":
                            profileType = (String)page.GetGlobalResourceObject("Messages", "Text_MonitorProfile");
                            break;
                    }
                    // The link target is built from the tree node id found in GetSummaryInfo.
                    string actionUrl = TALTANORUtility.GetActionSelectedUrl(profSumarryInfo.Id);
                    string imageName = GetIcon(profSumarryInfo.Type);
                    summaryInfoCell = TALTANORTableCell.CreateImageLinkCell(profileType, actionUrl, imageName, profileType);
                    break;
                case 1:
                    // The count is rendered as a number cell from its decimal text.
                    summaryInfoCell = TALTANORTableCell.CreateNumberCell(profSumarryInfo.Count.ToString());
                    break;
            }
            return summaryInfoCell;
        }

        private string GetIcon(string profileType)
        {

            // All three known types map to the same "Img_Profile" image; any other type gets "".
            switch (profileType)
            {
                //machineprofile
                case "MachineProfile":
                    return (String)page.GetGlobalResourceObject("Images", "Img_Profile");
                //hostprofile
                case "HostProfile":
                    return (String)page.GetGlobalResourceObject("Images", "Img_Profile");
                //monitorprofile
                case "MonitorProfile":
                    return (String)page.GetGlobalResourceObject("Images", "Img_Profile");
            }
            return "";
        }
    }

    /// <summary>
    /// 概要信息定义
    /// </summary>
    private class ProfileSummaryInformation
    {
        /// <summary>
        /// Holds one of "MachineProfile", "HostProfile" or "MonitorProfile" as set in
        /// GetSummaryInfo, which chooses both the label and the icon.
        /// </summary>
        private string typeField;

        private string idField;

        private int countField;

        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        public string Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        public int Count
        {
            get
            {
                return this.countField;
            }
            set
            {
                this.countField = value;
            }
        }

    }
}
