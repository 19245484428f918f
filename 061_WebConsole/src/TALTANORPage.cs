/*
 * Base page for the console. It keeps every response uncached and turns a missing login into an
 * UnauthorizedAccessException. Other unhandled page errors become a JSON reply with status 500.
 * Page_PreLoad performs the login check, and the exception it throws reaches Page_Error, which
 * logs the user out instead of writing JSON. Other errors are pushed onto the shared
 * TALTANORExceptionHandler and then drained by ExitTaltanorExceptionByJson, so the push must come
 * before that call. The page also makes the resource lookups public and builds key-to-text tables
 * from resource files.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ZenvoNor.DataAccess;
using System.Threading;
using System.Resources;

using WebConsole.Serialize;
using WebConsole.Perspective.Common;
using WebConsole.Web.Util;

public class TALTANORPage : System.Web.UI.Page
{
    /// <summary>
    /// Starts as null and holds whatever action code a caller assigns through CurrentActionCode.
    /// </summary>
    private string currentActionCode = null;


    public string CurrentActionCode
    {
        get { return currentActionCode; }
        set { currentActionCode = value; }
    }

    protected void Page_PreLoad(object sender, EventArgs e)
    {
        // Marks the response uncacheable, so a browser or proxy does not serve a stored copy of
        // the page.
        Response.Cache.SetCacheability(HttpCacheability.NoCache);

        // 如果本页是浏览器打开的第一个页面，直接返回。
        if (HttpContext.Current.Request.UrlReferrer == null)
        {
            // A request with no referrer skips the login check entirely.
            return;
        }

        // 未登录且不是登录页面时，抛出未授权异常
        string loginPage = VirtualPathUtility.ToAbsolute("~/Login.aspx");
        // Passes when a credential is in session, or when either the referrer or the requested
        // path is the login page, compared case-insensitively; e.g. a request for /Main.aspx
        // referred from the login page passes without a credential. Otherwise the thrown exception
        // is handled by Page_Error, which logs out.
        if (HttpContext.Current.Session["TALTANORLoginCredential"] == null
            && !loginPage.ToLower().Equals(HttpContext.Current.Request.UrlReferrer.LocalPath.ToLower())
            && !loginPage.ToLower().Equals(HttpContext.Current.Request.Url.LocalPath.ToLower()))
        {
            throw new UnauthorizedAccessException();
        }
    }
    //页面在Edge模式下运行
    protected void init_Meta()
    {
        HttpBrowserCapabilities browser = Request.Browser;
        if (browser.Capabilities["preferredRenderingEngine"] != null)
        {
            string browserType = browser.Capabilities["preferredRenderingEngine"].ToString().ToLower();
            // Writes the tag only when a Trident 7.0, 6.0 or 5.0 token occurs in the lower-cased
            // engine string after its first character.
            if (browserType.IndexOf("trident/7.0") > 0 || browserType.IndexOf("trident/6.0") > 0 || browserType.IndexOf("trident/5.0") > 0)
            {
                Response.Write("<meta http-equiv='x-ua-compatible' content='IE=edge' />");
            }
        }
    }

    public void Page_Error(object sender, EventArgs e)
    {
        Exception exp = Server.GetLastError();
        if (exp == null)
        {
            return;
        }

        // 防止Page.Response.Redirect抛出的异常到达这里后被覆盖
        if (exp is ThreadAbortException)
        {
            return;
        }

        // 处理未登录或者超时发生的异常，跳转到首页
        if (exp is UnauthorizedAccessException)
        {
            // Returns without clearing the error and without writing the JSON reply.
            LoginManager.TALTANORLogout();
            return;
        }
        // Queues the converted exception on the shared handler; ExitTaltanorExceptionByJson reads
        // the first queued entry and then clears the queue.
        TALTANORExceptionHandler.GetInstance().Push(TALTANORUtility.ConvertToClientException(exp));
        Server.ClearError();
        this.ExitTaltanorExceptionByJson();
    }

    
    #region 处理本地化

    #region 资源文件
    /// <summary>
    /// 获取资源文件
    /// </summary>
    /// <param name="className">资源文件名（class name）</param>
    /// <param name="resourceKey">主键</param>
    /// <returns>Object</returns>
    public new object GetGlobalResourceObject(string className, string resourceKey)
    {
        // Hides the protected base lookup with a public one so code outside the page can read
        // resources through it; the three overloads below do the same.
        return base.GetGlobalResourceObject(className, resourceKey);
    }

    /// <summary>
    /// 获取资源文件
    /// </summary>
    /// <param name="className">资源文件名（class name）</param>
    /// <param name="resourceKey">主键</param>
    /// <param name="objType">对象类型</param>
    /// <param name="propName">属性名</param>
    /// <returns>Object</returns>
    public new object GetGlobalResourceObject(string className, string resourceKey, Type objType, string propName)
    {
        return base.GetGlobalResourceObject(className, resourceKey, objType, propName);
    }


    /// <summary>
    /// 对象获取资源文件
    /// </summary>
    /// <param name="resourceKey">资源主键</param>
    /// <returns>Object</returns>
    public new object GetLocalResourceObject(string resourceKey)
    {
        return base.GetLocalResourceObject(resourceKey);
    }

    /// <summary>
    /// 对象获取资源文件
    /// </summary>
    /// <param name="resourceKey">资源主键</param>
    /// <param name="objType">对象类型</param>
    /// <param name="propName">属性名</param>
    /// <returns>Object</returns>
    public new object GetLocalResourceObject(string resourceKey, Type objType, string propName)
    {
        return base.GetLocalResourceObject(resourceKey, objType, propName);
    }


    /// <summary>
    /// 获取资源文件model.
    /// </summary>
    /// <param name="manager">ResourceManager.</param>
    /// <returns>Hashtable.</returns>
    public Hashtable GetGlobalResHashTable(System.Resources.ResourceManager manager)
    {
        // Loads the set for CultureInfo.CurrentCulture, creating it if needed and falling back to
        // parent cultures; a null set leaves the table empty.
        System.Resources.ResourceSet resset = manager.GetResourceSet(System.Globalization.CultureInfo.CurrentCulture, true, true);
        Hashtable result = new Hashtable();
        if (resset != null)
        {
            IDictionaryEnumerator emu = resset.GetEnumerator();
            while (emu.MoveNext())
            {
                result.Add(emu.Key.ToString(), emu.Value.ToString());
            }
        }
        return result;
    }

    /// <summary>
    /// 根据主键列表获取全局资源
    /// </summary>
    /// <param name="resName">Resource File</param>
    /// <param name="keys">Keys</param>
    /// <returns>Hashtable.</returns>
    public Hashtable GetGlobalResHashTable(string resName,string[] keys)
    {
        Hashtable result = new Hashtable();
        // Each key maps to its resource text, or to an empty string when the resource is missing;
        // a key repeated in keys makes Hashtable.Add throw.
        foreach(string resKey in keys){
            object obj = this.GetGlobalResourceObject(resName,resKey);
            string resValue="";
            if(obj!=null){
                resValue = obj.ToString();
            }
            result.Add(resKey, resValue);
        }
        return result;
    }

    public Hashtable GetLocalResHashTable(string[] keys)
    {
        Hashtable result = new Hashtable();
        foreach (string resKey in keys)
        {
            // Same mapping as the global overload, but read from the page's local resources.
            object obj = this.GetLocalResourceObject(resKey);
            string resValue = "";
            if (obj != null)
            {
                resValue = obj.ToString();
            }
            result.Add(resKey, resValue);
        }
        return result;
    }

    #endregion 资源文件
    #endregion

    /// <summary>
    /// 异常处理——Ajax 页面处理
    /// </summary>
    public void ExitTaltanorExceptionByJson()
    {
        // 主异常。
        Hashtable result = new Hashtable();
        // Only the first queued exception is reported; when it has an inner exception, a second
        // entry carrying just the inner message is added, giving one or two entries.
        TALTANORException[] output = TALTANORExceptionHandler.GetInstance().ToArray();
        TALTANORException[] tmp = new TALTANORException[2];

        if (output[0].InnerException != null)
        {
            tmp = new TALTANORException[2];
            tmp[1] = new TALTANORException(output[0].InnerException.Message);
        }
        else
        {
            tmp = new TALTANORException[1];
        }
        tmp[0] = output[0];

        // Empties the shared queue so the next error starts from nothing.
        TALTANORExceptionHandler.GetInstance().Clear();

        Response.StatusCode = 500;

        String jsonStr = JsonSerializer.GetInstance().ToJson(tmp);

        // Discards any markup already buffered, so the body holds only the JSON array.
        Response.Clear();

        Response.Write(jsonStr);
        // Ends the response so nothing is rendered after the JSON.
        HttpContext.Current.Response.End();
    }
}
