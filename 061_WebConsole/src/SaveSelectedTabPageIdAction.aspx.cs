/*
 * Records in the session which tab page is selected for a tag cloud and tree node, then sends a
 * one-space body.
 */
using System;
using System.Web;


public partial class Common_MainPage_Action_SaveSelectedTabPageIdAction : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if ("saveSelectedIndex".Equals(Request["action"]))
        {
            String selectedTabPageId = Request["selectedTabpageId"];
            String tagCloudId = Request["tagcloudId"];
            String treeNodeId = Request["nodeId"];
            // Key format is "tagcloudId.nodeId.SelectedTabPageId". For example, "tc1" and "n5"
            // give "tc1.n5.SelectedTabPageId"; a missing parameter leaves its part empty.
            String tabpageKey = tagCloudId + "." + treeNodeId + ".SelectedTabPageId";
            HttpContext.Current.Session[tabpageKey] = selectedTabPageId;
        }

        Response.Write(" ");
    }
}
