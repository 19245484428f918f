/*
 * Serves a page-change request for a table view fetched through TALTANORUtility. It parses
 * tableviewid, maxrows and currentpage from the request and sets them on the view, then lets
 * overwriteCurrentPageRows adjust them. It then computes totalPages, saves the applied values to
 * session and writes the view as JSON.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Profile;
using log4net;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using ASP;

public partial class Common_TableAction_TableMultiPageAction : TALTANORPage
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(Common_TableAction_TableMultiPageAction).Name);
    /// <summary>
    /// Defaults are used only when the request values fail to parse; maxRows then comes from
    /// TALTANORUtility.GetMaxRows, not from this 5.
    /// </summary>
    int maxRows = 5;        //請求的最大行數
    int currentPage = 1;    //要求的頁面編號
    /// <summary>
    /// If GetDetailTableView returns null, Page_Load throws NullReferenceException at its first use
    /// of the view.
    /// </summary>
    TALTANORTableView currentView;
    string viewId;

    protected DefaultProfile Profile
    {

        get{return (DefaultProfile)this.Context.Profile;}
    }

    protected global_asax ApplicationInstance
    {

        get{return (global_asax)this.Context.ApplicationInstance;}
    }

    /// <summary>
    /// 表格分頁執行類別，執行流程如下：
    /// 1.初始化參數
    /// 2.抓取相關TableView
    /// 3.計算總頁數
    /// 4.回傳
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        //初始化參數
        initPageArg();

        currentView.currentPage = currentPage;
		currentView.maxRows = maxRows;
		TALTANORUtility.overwriteCurrentPageRows(currentView, viewId);
        //計算總頁數
        TALTANORTableModel model = currentView.tableModel;
        int dataCount = 0;
        if (model != null)
        {
            dataCount = model.GetRowCount();
        }
        if (dataCount != 0)
        {
            // Rounds up: 23 rows at 5 per page give 4 + 1 = 5 pages, and 20 rows give 4. An empty
            // or missing model gives 1 page, and a maxRows of 0 with data throws
            // DivideByZeroException.
            if (dataCount % currentView.maxRows != 0)
            {
                currentView.totalPages = dataCount / currentView.maxRows + 1;
            }
            else
            {
                currentView.totalPages = dataCount / currentView.maxRows;
            }
        }
        else 
        {
            currentView.totalPages = 1;
        }

        //設定Session的參數記憶值
        TALTANORUtility.SetTablePositionToSession(viewId, "maxrows", currentView.maxRows.ToString());
        // Both values are read from currentView after overwriteCurrentPageRows, so session keeps
        // what was actually applied rather than the raw request text.
        TALTANORUtility.SetTablePositionToSession(viewId, "currentpage", currentView.currentPage.ToString());

        //回傳
        Response.Write(JsonSerializer.GetInstance().ToJson(currentView));
    }

    //初始化參數
    private void initPageArg()
    {
        //目前頁面、頁面總數、每頁行數
        string tmpCurPage = null;
        string tmpMaxRows = null;
        // Missing parameters are null, and Int32.Parse(null) throws; the bare catches below turn
        // that into the fallbacks, while negative or zero numbers parse and are kept.
        viewId = Request["tableviewid"];
        tmpMaxRows = Request["maxrows"];
        tmpCurPage = Request["currentpage"];

        //嘗試取到url返還的最大行數，若失敗則取預設值
        try{maxRows = Int32.Parse(tmpMaxRows);}
        catch{ maxRows = TALTANORUtility.GetMaxRows();}

        //嘗試取到url返還的頁面編號，若失敗則取預設值1
        try{currentPage = Int32.Parse(tmpCurPage);}
        catch{currentPage = 1;}

        currentView = TALTANORUtility.GetDetailTableView(viewId);

    }
}
