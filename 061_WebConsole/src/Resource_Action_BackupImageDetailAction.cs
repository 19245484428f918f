/*
 * Answers the backup-image detail page. On "show" it fetches the ScenarioImage for the "id"
 * request value from the VM manager. It then adds the node path and a basic information table.
 * BasicInfoTableModel lays the image out as five label and value rows: name, path, backup date,
 * description and image type, split 30% and 70%. Name, path and description labels come from the
 * global Messages resources; backup date and image type come from the page's local resources. Any
 * other action writes an empty table.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using log4net;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;

using WebConsole.Serialize;
using WebConsole.Business;
using WebConsole.Web.Util;
using System.Collections;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;


/// <summary>
/// 资源管理处理类。
/// </summary>
public partial class Resource_Action_BackupImageDetailAction : TALTANORPage
{
    /// <summary>
    /// 日志记录器。
    /// </summary>
    private static ILog logger = LogManager.GetLogger(
        System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name);

    /// <summary>
    /// 基本信息表格模型。
    /// </summary>
    private class BasicInfoTableModel : TALTANORObjectTableModel
    {
        /// <summary>
        /// Supplies both global and page-local resource lookups for the label cells.
        /// </summary>
        private TALTANORPage page;

        public BasicInfoTableModel(TALTANORPage page)
        {
            this.page = page;
        }

        /// <summary>
        /// 重写object模型方法。
        /// </summary>
        /// <param name="obj">获取的东西模型</param>
        /// <returns>SSC表格行的数组。</returns>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            ScenarioImage image = obj as ScenarioImage;
            List<TALTANORTableRow> rows = new List<TALTANORTableRow>();
            List<TALTANORTableCell> cells = new List<TALTANORTableCell>();
            TALTANORTableCell cell1 = new TALTANORTableCell();
            cell1 = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_ImageName"));
            cell1.width = "30%";
            cells.Add(cell1);
            TALTANORTableCell cell2 = TALTANORTableCell.CreateTextCell(image.Name);
            cell2.width = "70%";
            cells.Add(cell2);
            TALTANORTableRow row1 = TALTANORUtility.CreateTALTANORTableRow(cells);
            rows.Add(row1);

            TALTANORTableCell cell3 = new TALTANORTableCell();
            cell3 = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_ImagePath"));
            cell3.width = "30%";
            cells.Add(cell3);
            TALTANORTableCell cell4 = TALTANORTableCell.CreateTextCell(image.Path);
            cell4.width = "70%";
            cells.Add(cell4);
            TALTANORTableRow row2 = TALTANORUtility.CreateTALTANORTableRow(cells);
            rows.Add(row2);

            TALTANORTableCell cell5 = new TALTANORTableCell();
            cell5 = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_BackupDate"));
            cell5.width = "30%";
            cells.Add(cell5);
            TALTANORTableCell cell6 = TALTANORTableCell.CreateTextCell((image.CreateTime).ToString());
            cell6.width = "70%";
            cells.Add(cell6);
            TALTANORTableRow row3 = TALTANORUtility.CreateTALTANORTableRow(cells);
            rows.Add(row3);

            TALTANORTableCell cell7 = new TALTANORTableCell();
            cell7 = TALTANORTableCell.CreateTextCell((string)page.GetGlobalResourceObject("Messages", "Text_BackupInformation"));
            cell7.width = "30%";
            cells.Add(cell7);
            TALTANORTableCell cell8 = TALTANORTableCell.CreateTextCell(image.Description);
            cell8.width = "70%";
            cells.Add(cell8);
            TALTANORTableRow row4 = TALTANORUtility.CreateTALTANORTableRow(cells);
            rows.Add(row4);

            TALTANORTableCell cell9 = new TALTANORTableCell();
            cell9 = TALTANORTableCell.CreateTextCell((string)page.GetLocalResourceObject("Text_ImageType"));
            cell9.width = "30%";
            cells.Add(cell9);
            TALTANORTableCell cell10 = null;
            // The resource key is "Text_" followed by the enum name. For a value named X it looks
            // up "Text_X", so each BackupImageType value needs a matching local resource entry.
            cell10 = TALTANORTableCell.CreateTextCell(
                (string)page.GetLocalResourceObject("Text_" + (image.BackupImageType).ToString())
                );
            cell10.width = "70%";
            cells.Add(cell10);
            TALTANORTableRow row5 = TALTANORUtility.CreateTALTANORTableRow(cells);
            rows.Add(row5);

            return rows.ToArray();
        }
    }

    /// <summary>
    /// 系统内部状态属性。
    ///</summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    /// <summary>
    /// 备份镜像详细信息的后台类页面加载事件。
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        Hashtable serializerData = new Hashtable();
        switch (Request["action"])
        {
            case "show":
                IVMManager vmmanager = TALTANORUtility.GetManagerByType(
                    typeof(IVMManager).Name) as IVMManager;
                ScenarioImage image = vmmanager.QueryScenarioImage(TALTANORUtility.StringToGuid(Request["id"]));
                // The node path is built from the raw "id" string, not the parsed Guid.
                serializerData.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                serializerData.Add("basicinfotable", InitBasicInfoTable(image));

                break;
        }

        // The response is written for every action, so an unknown action gets an empty JSON table.
        Response.Write(JsonSerializer.GetInstance().ToJson(serializerData));
    }
    /// <summary>
    /// 初始化备份镜像基本信息列表。
    /// </summary>
    /// <returns>备份镜像基本信息列表。</returns>
    private TALTANORObjectTableView InitBasicInfoTable(ScenarioImage image)
    {

        // The model holds the single image. The view only wraps the model for serialization.
        BasicInfoTableModel basicInfoTableModel = new BasicInfoTableModel(this);
        basicInfoTableModel.SetObject(image);
        return new TALTANORObjectTableView { tableModel = basicInfoTableModel };
    }


}
