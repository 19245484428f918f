/*
 * Sorts a stored table view on request. It records the column, direction and page 1 in session,
 * parses the column and sorts the model. Only when Sort returns true does it reset to page 1, save
 * the view and write it as JSON; otherwise the response body is empty.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Profile;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using WebConsole.Business;
using log4net;
using ASP;

public partial class Common_TableAction_TableSortAction : TALTANORPage
{
    private TALTANORTableView currentView = null;
    private int sortColumn = 0;//要排的行 
    private bool isAsc = false;//是否遞增排序，false為逆序
    private string viewId;// 表格頁面id
    private int pageStatus = 0;// 頁面狀態
    /// <summary>
    /// 表格排序執行類別，執行流程如下：
    /// 1.初始化參數
    /// 2.抓取相關TableView
    /// 3.執行排序動作
    /// 4.回傳
    /// </summary>
    /// 
    
    protected DefaultProfile Profile
    {

        get{return (DefaultProfile)this.Context.Profile; }
    }

    protected global_asax ApplicationInstance
    {

        get{return (global_asax)this.Context.ApplicationInstance;}
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        //初始化參數並且抓取相關TableView	
        GetCurrentTableView();
        //排序動作
        Action();
        //轉網頁類封
        Finish();
    }
    //初始化參數並且抓取相關TableView
    private void GetCurrentTableView()
    {
        viewId = Request["tableviewid"];
        string tmpColum = Request["column"];
        TALTANORUtility.SetTablePositionToSession(viewId, "sortcolumn", tmpColum);
        TALTANORUtility.SetTablePositionToSession(viewId, "currentpage", "1");
        // The session values above are written before this parse, so a missing or non-numeric
        // column throws only after that text has been stored.
        sortColumn = Int32.Parse(tmpColum);

        string tmpIsAsc = Request["isasc"];
        TALTANORUtility.SetTablePositionToSession(viewId, "ascending", tmpIsAsc);
        // Only the exact lowercase "true" selects ascending; null or any other text keeps the
        // default false.
        if ("true".Equals(tmpIsAsc)) isAsc = true;

        currentView = TALTANORUtility.GetDetailTableView(viewId);
    }
    //排序動作
    private void Action()
    {
        TALTANORTableModel model = currentView.tableModel;
        // A null currentView throws NullReferenceException here.
        if (model.Sort(sortColumn, isAsc))
        {
            currentView.tableModel = model;
            // Matches the "currentpage" value "1" already written to session.
            currentView.currentPage = 1;
            pageStatus = 1;
        }
    }

    //轉網頁類封
    private void Finish()
    {
        if (pageStatus == 1)
        {
            TALTANORUtility.SaveDetailTableView(currentView, viewId, true);
            String strJson = JsonSerializer.GetInstance().ToJson(currentView);
            Response.Write(strJson);
        }
    }
}
