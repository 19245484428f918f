/*
 * A TALTANORPage subclass with an empty Page_Load, so it adds no behavior beyond its base class on
 * any request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using WebConsole.Business;
using ZenvoNor.Model;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Perspective.Resource;

public class Resource_Network_VlanSetting : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
