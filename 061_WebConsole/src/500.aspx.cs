/*
 * Shows a list of error messages passed in the request. Page_Load first calls
 * GetExceptionFromSession, which parses the "error" request value as a JSON array of
 * TALTANORException into currentExceptionArray. It then calls InitPageElement, which uses
 * GetErrorInfo to build one div per message and writes the result into errorpagemessage. The order
 * matters because GetErrorInfo reads the field that the first step sets.
 */
using System;
using System.ServiceModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using WebConsole.Serialize;
using WebConsole.Web.Util;

public class Common_ErrorPage_500 : TALTANORPage
{
    private TALTANORException[] currentExceptionArray;
    protected HtmlGenericControl errorpagecontent;
    protected HtmlGenericControl errorpagemessage;
    
    private void GetExceptionFromSession()
    {
        string sessionErr = Request["error"];
        // When "error" is missing or empty the array stays null, so the message area gets an empty
        // string.
        if (!string.IsNullOrEmpty(sessionErr))
        {
            this.currentExceptionArray = JsonSerializer.GetInstance().ArrayFromJson<TALTANORException>(sessionErr);
        }
    }

    private string GetErrorInfo()
    {
        string str = "";
        if (this.currentExceptionArray != null)
        {
            foreach (TALTANORException exception in this.currentExceptionArray)
            {
                // Each message is HTML-encoded before it is wrapped, because the string goes into
                // InnerHtml.
                str = str + "<div>" + HttpUtility.HtmlEncode(exception.Message) + "</div>";
            }
        }
        return str;
    }

    private void InitPageElement()
    {
        string content = "";
        content = this.GetErrorInfo();
        this.errorpagemessage.InnerHtml = content;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        this.GetExceptionFromSession();
        this.InitPageElement();
    }
}
