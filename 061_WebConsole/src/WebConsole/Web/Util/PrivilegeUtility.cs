/*
 * Builds a four-column privilege table view from role settings grouped under Guid keys. Each
 * non-empty group becomes one parent row. Its cells come from
 * PrivilegeListTableModel.ConvertToCell applied to the group's first RoleSetting, which puts the
 * user name in column 0. Under each parent sits one child row per setting, showing the role name,
 * the location (sometimes as a link that switches perspective) and a takeover marker. Location
 * links depend on the current HTTP request's "id" parameter.
 */
using System;
using System.Collections.Generic;
using System.Web;
using WebConsole.Serialize;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Model;
using ZenvoNor;
using ZenvoNor.DataAccess;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// 権限一覧テーブルクラス
    /// </summary>
    public class PrivilegeUtility
    {
        /// <summary>
        /// 作成テーブルビューを生成する。
        /// </summary>
        /// <param name="privilegeDic">権限一覧</param>
        /// <returns>create</returns>
        public static TALTANORTableView CreatePrivilegeListTableView(Dictionary<Guid, List<RoleSetting>> privilegeDic)
        {
            TALTANORTableView tableView = new TALTANORTableView();
            // The 4 here must match the width of the child rows created with TALTANORTableRow(4)
            // and the four columns (0 to 3) handled in ConvertToCell.
            PrivilegeListTableModel model = new PrivilegeListTableModel(4);
            // An empty dictionary adds no rows, but a table view is still built from the empty
            // model.
            if (privilegeDic.Keys != null && privilegeDic.Keys.Count > 0)
            {
                foreach (Guid key in privilegeDic.Keys)
                {
                    // Groups whose list is null or empty are skipped inside
                    // CreatePrivilegeListTableRow, so they produce no parent row.
                    CreatePrivilegeListTableRow(privilegeDic[key], model);
                }
            }
            tableView = TALTANORUtility.CreateTALTANORTableView(model);
            return tableView;
        }
        /// <summary>
        /// 1行を作る
        /// </summary>
        /// <param name="privilegeList">権限</param>
        /// <param name="model">meodel</param>
        private static void CreatePrivilegeListTableRow(List<RoleSetting> privilegeList, TALTANORTableModel model)
        {
            //行を追加する
            if (privilegeList != null && privilegeList.Count > 0)
            {
                List<TALTANORTableRow> childRow = new List<TALTANORTableRow>();
                //子行を追加する
                foreach (RoleSetting item in privilegeList)
                {
                    // Child rows keep the list's order. The parent row added after the loop is
                    // built from privilegeList[0], so that first setting's user represents the
                    // whole group.
                    TALTANORTableRow row = CreatePrivilegeRow(item);
                    childRow.Add(row);
                }
                //親行を追加する
                model.AddRow(privilegeList[0], "", false, false,childRow.ToArray());
            }
        }
        /// <summary>
        /// 権限は行ID
        /// </summary>
        /// <param name="roleSetting">権限設定</param>
        /// <returns>権限は行ID</returns>
        private static string GetPrivilegeRowId(RoleSetting roleSetting)
        {
            string privilegeRowId = "";
            if (roleSetting != null)
            {
                privilegeRowId = TALTANORUtility.GuidToString(roleSetting.Role.Identifier);
                // The row id has the form user:role:location. The user and location Guids use the
                // "N" format of 32 hex digits without hyphens, and the role part comes from
                // GuidToString. A null setting gives an empty id.
                privilegeRowId = roleSetting.User.Identifier.ToString("N") + ":" + privilegeRowId + ":" + roleSetting.LocationId.ToString("N");
            }
            return privilegeRowId;
        }
        /// <summary>
        /// ROW生成する。
        /// </summary>
        /// <param name="userRole">user－Role</param>
        /// <returns>作れたROW</returns>
        private static TALTANORTableRow CreatePrivilegeRow(RoleSetting roleSetting)
        {
            //親ノードには　List<RoleSetting>の先頭userを表示する
            TALTANORTableCell privilegeUserNameTableCell = TALTANORTableCell.CreateTextCell("");
            // The user-name cell is left blank in child rows, because the parent row already shows
            // the user.
            TALTANORTableCell privilegeNameTableCell = TALTANORTableCell.CreateTextCell(roleSetting.Role.Name);
            TALTANORTableCell privilegeLocationTableCell = CreateSettingPlaceCell(roleSetting);
            TALTANORTableCell privilegeTakeOverTableCell = CreateTakeOverCellCell(roleSetting);

            return new TALTANORTableRow(4)
            {
                cells = new TALTANORTableCell[] 
                { 
                    privilegeUserNameTableCell,
                    privilegeNameTableCell,
                    privilegeLocationTableCell,
                    privilegeTakeOverTableCell
                },
                rowId = GetPrivilegeRowId(roleSetting),
                showCheckbox = true
            };
        }

        /// <summary>
        /// 設置場所セルを生成する
        /// </summary>
        /// <param name="roleSetting">権限設定</param>
        /// <returns>設置場所セル</returns>
        private static TALTANORTableCell CreateSettingPlaceCell(RoleSetting roleSetting)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            cell = TALTANORTableCell.CreateTextCell(roleSetting.Location);
            // A setting with no location id is shown as plain text and never becomes a link.
            if (roleSetting.LocationId == Guid.Empty)
            {
                return cell;
            }
            //操作対象とロケーションが同じなら、リンクにしない
            Guid targetId = new Guid(HttpContext.Current.Request["id"]);
            // A location that equals the page's own target stays plain text, so there is no link
            // back to the current view.
            if (targetId.Equals(roleSetting.LocationId))
            {
                return cell;
            }
            //changePerspectiveAndOpenDetailView
            String perspectiveName = "";
            string locationType = "";
            // Any other view type still produces a link, with the perspective name and location
            // type left empty.
            cell.type = "link";
            ZenvoNor.DataAccess.ViewType selected = roleSetting.LocationViewType;
            switch (selected)
            {
                case ZenvoNor.DataAccess.ViewType.GroupView:
                    perspectiveName = "Operating";
                    locationType = "category";
                    break;
                case ZenvoNor.DataAccess.ViewType.ResourceView:
                    perspectiveName = "Resource";
                    locationType = "physicalgroup";
                    break;
                case ZenvoNor.DataAccess.ViewType.VirtualView:
                    perspectiveName = "Virtual";
                    // For VirtualView, locationType is set only for PhysicalGroup or Manager
                    // locations. Any other location type leaves it empty.
                    if (ZenvoNor.ElementType.PhysicalGroup.Equals(roleSetting.LocationType))
                    {
                        locationType = "datacenter";
                    }
                    else if (ZenvoNor.ElementType.Manager.Equals(roleSetting.LocationType))
                    {
                        locationType = "vmsmanager";
                    }
                    break;
                default:
                    break;
            }
            // For example, with GroupView this produces
            // changePerspectiveAndOpenDetailView('Operating','<id>',openSetPrivilegeView, true,
            // {targetId:'<id>', targetType:'category'}). The same location id appears twice in "N"
            // format.
            cell.href = "javascript:changePerspectiveAndOpenDetailView('" + perspectiveName + "','" + roleSetting.LocationId.ToString("N") + "',openSetPrivilegeView, true, {targetId:'" + roleSetting.LocationId.ToString("N") + "', targetType:'" + locationType + "'})";
            return cell;
        }

        /// <summary>
        /// テイクオーバセルを生成する
        /// </summary>
        /// <param name="roleSetting">権限設定</param>
        /// <returns>テイクオーバセルセル</returns>
        private static TALTANORTableCell CreateTakeOverCellCell(RoleSetting roleSetting)
        {
            TALTANORTableCell cell = new TALTANORTableCell();
            // A takeover setting shows the takeover image with the Yes text. Otherwise the cell
            // holds empty text.
            if (roleSetting.IsTakeOver)
            {
                cell = TALTANORTableCell.CreateImageCell(Resources.Images.Img_TakeOver_True, Resources.Messages.Text_Yes);
            }
            else
            {
                cell = TALTANORTableCell.CreateTextCell("");
            }
            return cell;
        }
        /// <summary>
        /// テーブルmodelクラス
        /// </summary>
        class PrivilegeListTableModel : TALTANORTableModel
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="columnCount">columnCount</param>
            public PrivilegeListTableModel(int columnCount)
                : base(columnCount)
            {

            }

            /// <summary>
            /// 指定されたオブジェクトのdicに対してcolumn番目列のCellを生成する。
            /// </summary>
            /// <param name="obj">dic のオブジェクト</param>
            /// <param name="column">column</param>
            /// <returns>create cell</returns>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell taltanorCell = new TALTANORTableCell();
                // The object is the RoleSetting that AddRow received, which is the group's first
                // setting. Only column 0 carries data, the user name. Columns 1 to 3 get empty
                // text, and any other column gets the fresh empty cell.
                RoleSetting roleSetting = obj as RoleSetting;
                switch (column)
                {
                    case 0: taltanorCell = TALTANORTableCell.CreateTextCell(roleSetting.User.Name); break;
                    case 1: taltanorCell = TALTANORTableCell.CreateTextCell(""); break;
                    case 2: taltanorCell = TALTANORTableCell.CreateTextCell(""); break;
                    case 3: taltanorCell = TALTANORTableCell.CreateTextCell(""); break;
                    default:
                        break;
                }
                return taltanorCell;

            }

        }



    }
}
