using System;
using System.Web.Profile;
using System.Web.UI.HtmlControls;

public partial class Operating_GroupTab_HostDatastoreSetting : TALTANORPage
{
    /// <summary>
    /// ページの初期化を行います。
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        
    }
}
