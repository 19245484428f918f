/*
 * A TALTANORPage subclass whose Page_Load does no work on any request.
 */
using System;
using System.Web;
using WebConsole.Web.Util;

public class Common_ErrorPage_401 : TALTANORPage
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
