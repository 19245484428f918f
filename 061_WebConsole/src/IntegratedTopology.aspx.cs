using System;
using System.Web.UI;

public partial class Operating_GroupTab_IntegratedTopology : TALTANORPage
{
    /// <summary>
    /// ページの初期化を行います。
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        
    }
}
