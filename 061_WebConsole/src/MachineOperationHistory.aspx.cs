using System;
using System.Web.Profile;
using System.Web.UI.HtmlControls;
using log4net;
using WebConsole.Web.Util;
using WebConsole.Web;

public partial class Operating_GroupTab_MachineOperationHistory : TALTANORPage
{ 
    /// <summary>
    /// ページの初期化を行います。
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        
    }
}
