/*
 * Builds the objects a web console page renders for server groups. These are table models and
 * views for scenarios, NICs, groups and resource pools; drop-down menus for models, monitoring
 * profiles, resource pools, managers and balance levels; and Hashtables of settings keyed by
 * client-side field names. Many methods get a manager interface through
 * TALTANORUtility.GetManagerByType with the interface's name, fetch domain objects from it, and
 * turn them into cells, rows or menu items. The static class keeps no fields, so each call stands
 * alone. A few methods read HttpContext.Current.Request, and SetSelectedProfileName and
 * SetOptimizedStartup change the objects passed to them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using WebConsole.Business;
using WebConsole.Serialize;
using System.Web;
using Scenario = ZenvoNor.Model.Scenario;
using ResourcePool = ZenvoNor.Model.ResourcePool;
using Resources;
using IpVersion = ZenvoNor.IpVersionType;
using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;
using Manager = ZenvoNor.Model.Manager;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using Machine = ZenvoNor.Model.Machine;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// Group Utility Class
    /// ※ 画面制御に関わるデータ変換ロジックは、GroupUtilityクラスに記述する事。
    /// </summary>
    public static class GroupUitlity
    {
        #region InitSoftwareTable
        #region SoftwareTableModel Class
        /// <summary>
        /// InitSoftwareTable時に使用するモデルクラス
        /// </summary>
        class SoftwareTableModel : TALTANORTableModel
        {
            public SoftwareTableModel(int columnCount)
                : base(columnCount)
            {
            }

            /// <summary>
            /// Produces one cell per object and column for the scenario table. Only column 0 is
            /// filled, with the scenario name as both text and sort value. Any other column gets
            /// the default empty cell created first. The object is expected to be a Scenario: the
            /// `as` cast yields null for anything else, and column 0 would then fail on the Name
            /// access.
            /// </summary>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell cell = new TALTANORTableCell();

                Scenario software = obj as Scenario;
                switch (column)
                {
                    case 0:
                        cell = TALTANORTableCell.CreateTextCell(software.Name);
                        cell.SetSortValue(software.Name); //SortValueの代入
                        break;
                }

                return cell;
            }
        }
        #endregion

        /// <summary>
        /// ソフトウェア系テーブル初期化
        /// </summary>
        /// <param name="scenarioList">シナリオリスト</param>
        /// <returns>テーブルのView</returns>
        public static TALTANORTableView InitSoftwareTable(List<Scenario> scenarioList)
        {
            TALTANORTableView resultView = new TALTANORTableView();
            // A single-column model, so only column 0 of ConvertToCell is ever asked for.
            SoftwareTableModel model = new SoftwareTableModel(Constant.COMSTATIC_COLUMNCOUNT_1);
            // A null list leaves the model without rows, but a view holding that empty model is
            // still returned, so callers never get null.
            if (scenarioList != null)
            {
                // Objects and row ids come from the same list in the same order, so index i of the
                // id array always belongs to scenario i.
                model.SetObjects(scenarioList.ToArray(), GetRowId(scenarioList));
            }
            resultView.tableModel = model;
            return resultView;
        }

        /// <summary>
        /// Builds one row id per scenario from its Identifier, keeping list order. The list must
        /// not be null; InitSoftwareTable only calls this after its own null check.
        /// </summary>
        private static string[] GetRowId(List<Scenario> scenarioList)
        {
            List<string> rowId = new List<string>();
            foreach (Scenario scenario in scenarioList)
            {
                rowId.Add(scenario.Identifier.ToString());
            }

            return rowId.ToArray();
        }
        #endregion

        /// <summary>
        /// 監視可能なIPアドレスリストから監視するIPアドレスを取得する
        /// </summary>
        /// <param name="ipList">監視可能なIPアドレスリスト</param>
        /// <returns>監視するIPアドレス、無い場合は為NULL</returns>
        public static IpAddressDefinition GetMonitorIPAddress(IpAddressDefinitionCollection ipList)
        {
            // Returns the first entry whose Monitoring flag is true and ignores any later ones. An
            // empty collection, or one where no entry is monitored, gives null. The collection
            // itself must not be null, because the foreach would throw.
            foreach (IpAddressDefinition ip in ipList)
            {
                if (ip.Monitoring == true)
                {
                    return ip;
                }
            }
            return null;
        }

        #region InitNICListTable
        #region NICListTableModel Class
        /// <summary>
        /// InitNICListTable時に使用するモデルクラス
        /// </summary>
        class NICListTableModel : TALTANORTableModel
        {
            public NICListTableModel(int columnCount)
                : base(columnCount)
            {
            }

            /// <summary>
            /// Each row object is a whole IpAddressDefinitionCollection standing for one NIC. Every
            /// column is read from element 0 only; the remaining addresses of the NIC are rendered
            /// as extra rows built by InitNICListTable. A null or empty collection gives the
            /// default empty cell for every column.
            /// </summary>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell cell = new TALTANORTableCell();

                IpAddressDefinitionCollection nicList = obj as IpAddressDefinitionCollection;

                if (nicList != null && nicList.Count > 0)
                {
                    switch (column)
                    {
                        //NIC
                        case 0:
                            {
                                // The NIC number column is built as a number cell with CSS class
                                // "center".
                                int nicNumber = nicList[0].NicNumber;
                                cell = TALTANORTableCell.CreateNumberCell(nicNumber.ToString());
                                cell.css = "center";
                                break;
                            }
                        //IPアドレス
                        case 1:
                            {
                                // The address column stays an empty default cell when the address
                                // is null or its text is empty, rather than showing a blank text
                                // cell.
                                if (nicList[0].IpAddress != null && !string.IsNullOrEmpty(nicList[0].IpAddress.ToString()))
                                {
                                    cell = TALTANORTableCell.CreateTextCell(nicList[0].IpAddress.ToString());
                                }
                                break;
                            }
                        //サブネットマスク
                        case 2:
                            {
                                // IPv4 entries show the net mask, or "" when it is null. Any other
                                // version shows the subnet prefix length as plain text; for
                                // example, a prefix of 64 is shown as "64".
                                if (nicList[0].IpVersion == IpVersion.IPv4)
                                {
                                    cell = TALTANORTableCell.CreateTextCell(nicList[0].NetMask != null ? nicList[0].NetMask.ToString() : "");
                                }
                                else
                                {
                                    int prefix = nicList[0].SubnetPrefixLength;
                                    cell = TALTANORTableCell.CreateTextCell(prefix.ToString());
                                }
                                break;
                            }
                        //デフォルトゲートウェイ
                        case 3:
                            {
                                // The gateway shows "" when it is null, so the cell is always a
                                // text cell even with no gateway.
                                cell = TALTANORTableCell.CreateTextCell(nicList[0].Gateway != null ? nicList[0].Gateway.ToString() : "");
                                break;
                            }
                        //設定
                        case 4:
                            {
                                // Column 4 is an image button, not text. Its click calls the page
                                // script editNICInfo with the NIC number; NIC 2, for example,
                                // gives "javascript:editNICInfo('2');".
                                cell.type = "image";
                                //編集ダイアログ呼び出しスクリプト
                                cell.onclick = string.Format("javascript:editNICInfo('{0}');", nicList[0].NicNumber.ToString());
                                cell.src = Images.Img_Property;
                                cell.alt = Messages.Button_Edit;
                                break;
                            }
                    }
                }
                return cell;
            }
        }
        #endregion

        /// <summary>
        /// NIC情報テーブル生成
        /// </summary>
        /// <param name="nicList">NIC情報の配列</param>
        /// <returns>NICテーブルView</returns>
        public static TALTANORTableView InitNICListTable(IpAddressDefinitionCollection[] nicList)
        {
            // Builds the NIC table. Each array element is one NIC: its first address becomes the
            // main row through NICListTableModel, and every further address becomes an extra row
            // attached to it.
            TALTANORTableView view = null;

            //NICリスト用モデルを生成
            NICListTableModel list = new NICListTableModel(Constant.COMSTATIC_COLUMNCOUNT_5);

            // A null or empty array still produces a view, built from a model with no rows.
            if (nicList != null && nicList.Length > 0)
            {
                foreach (IpAddressDefinitionCollection nics in nicList)
                {
                    // Null or empty NIC collections are skipped, so no row without a first address
                    // ever reaches ConvertToCell.
                    if (nics != null && nics.Count > 0)
                    {
                        List<TALTANORTableRow> rowList = new List<TALTANORTableRow>();

                        //先頭要素を除外します
                        for (int i = 1, size = nics.Count; i < size; i++)
                        {
                            IpAddressDefinition ip = nics[i];
                            // Null entries inside a NIC collection are skipped without leaving a
                            // gap row.
                            if (ip != null)
                            {
                                TALTANORTableRow row = new TALTANORTableRow(Constant.COMSTATIC_COLUMNCOUNT_5);
                                TALTANORTableCell[] cell = new TALTANORTableCell[Constant.COMSTATIC_COLUMNCOUNT_5];
                                // The NIC column of an extra row is blank, so only the main row
                                // shows the NIC number.
                                cell[0] = TALTANORTableCell.CreateTextCell(string.Empty);
                                cell[1] = TALTANORTableCell.CreateTextCell(ip.IpAddress != null ? ip.IpAddress.ToString() : string.Empty);

                                // Same rule as the main row: a mask for IPv4, and a prefix length
                                // for every other version.
                                if (ip.IpVersion == IpVersion.IPv4)
                                {
                                    cell[2] = TALTANORTableCell.CreateTextCell(ip.NetMask != null ? ip.NetMask.ToString() : string.Empty);
                                }
                                else
                                {
                                    cell[2] = TALTANORTableCell.CreateTextCell(ip.SubnetPrefixLength.ToString());
                                }

                                cell[3] = TALTANORTableCell.CreateTextCell(ip.Gateway != null ? ip.Gateway.ToString() : string.Empty);
                                // The settings column is left blank on extra rows, so the edit
                                // button appears only once per NIC, on its main row.
                                cell[4] = TALTANORTableCell.CreateTextCell(string.Empty);

                                row.cells = cell;
                                // An extra row's id is the address's own Identifier, without the
                                // "|nic" suffix the main row carries, so the two kinds of ids can
                                // be told apart.
                                row.rowId = TALTANORUtility.GuidToString(ip.Identifier);
                                // Extra rows never show a selection checkbox.
                                row.showCheckbox = false;
                                rowList.Add(row);
                            }
                        }

                        // The collection itself is the row object, and the extra rows built above
                        // go with it. The row id joins the first address's Identifier and the NIC
                        // number with '|'; for NIC 1 it reads "<guid>|1".
                        list.AddRow(nics, TALTANORUtility.GuidToString(nics[0].Identifier) + "|" + nics[0].NicNumber.ToString(), false, rowList.ToArray());
                    }
                }
            }

            // The view is built through TALTANORUtility here, while other table builders in this
            // class set tableModel directly.
            view = TALTANORUtility.CreateTALTANORTableView(list);

            return view;
        }
        #endregion

        /// <summary>
        /// 表示エリア配下グループリスト表示（非ページング）
        /// </summary>
        /// <param name="groups">ServerGroupCollection</param>
        /// <returns>ServerGroupCollectionによって生成されたSSCTableView</returns>
        public static TALTANORTableView InitGroupListTable(ServerGroupCollection groups)
        {
            // The model is given two columns, but GroupTableModel fills only column 0, so column 1
            // always holds an empty default cell.
            TALTANORTableView resultView = new TALTANORTableView();
            GroupTableModel model = new GroupTableModel(2);

            // A null collection leaves the model empty; the view is still returned.
            if (groups != null)
            {
                model.SetObjects(groups.ToArray(), RowId(groups));
            }
            resultView.tableModel = model;
            return resultView;
        }

        /// <summary>
        /// Builds one row id per group from its Identifier, in collection order, so ids line up
        /// with the objects passed to SetObjects.
        /// </summary>
        private static string[] RowId(ServerGroupCollection groups)
        {
            List<string> rowIds = new List<string>();
            foreach (ServerGroup group in groups)
            {
                rowIds.Add(group.Identifier.ToString());
            }

            return rowIds.ToArray();
        }

        #region GroupTableModel Class
        /// <summary>
        /// InitGroupListTable時に使用するモデルクラス
        /// </summary>
        class GroupTableModel : TALTANORTableModel
        {
            public GroupTableModel(int columnCount) : base(columnCount)
            {
            }

            /// <summary>
            /// Renders a ServerGroup in the group table. Column 0 sets the group name as text, sort
            /// value and title; every other column keeps the default empty cell. A non-ServerGroup
            /// object makes the cast yield null.
            /// </summary>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell cell = new TALTANORTableCell();

                ServerGroup group = obj as ServerGroup;
                switch (column)
                {
                    case 0:
                        cell = TALTANORTableCell.CreateTextCell(group.Name);
                        cell.SetSortValue(group.Name); //SortValueの代入
                        cell.title = group.Name;
                        break;
                }

                return cell;
            }
        }
        #endregion

        #region CreateGroupListTableView Method
        /// <summary>
        /// ページング対応のグループリストテーブルを生成します。
        /// </summary>
        /// <param name="groupList">グループツリーアイテム配列</param>
        /// <param name="maxRow">1ページあたりの最大行数</param>
        /// <returns>生成されたグループリストテーブル</returns>
        public static TALTANORTableView CreateGroupListTableView(TreeNodeItem[] groupList, int maxRow)
        {
            //4列のモデルを生成
            GroupListTableModel model = new GroupListTableModel(Constant.COMSTATIC_COLUMNCOUNT_4);

            //モデルにデータを設定
            model.SetObjects(groupList, GetGroupRowIds(groupList));

            // Sorting on column 0, ascending, before the paged view is built means page 1 holds
            // the first rows of the sorted order, not of the input order.
            model.Sort(0, true); //初期ソート

            //指定された最大行数ごとにページングをして、テーブルを返却
            TALTANORTableView resultView = TALTANORUtility.CreateTALTANORTableView(model, maxRow);

            return resultView;
        }

        /// <summary>
        /// 指定すると配列にグループのIDを設定して返します
        /// </summary>
        /// <param name="groups">グループツリーアイテム配列</param>
        /// <returns>グループIDの配列</returns>
        private static string[] GetGroupRowIds(TreeNodeItem[] groups)
        {
            // The id array is sized to the input, and each slot takes the Guid of the tree item at
            // the same index.
            string[] groupIds = new string[groups.Length];
            for (int i = 0; i < groups.Length; i++)
            {
                groupIds[i] = groups[i].Guid.ToString();
            }
            return groupIds;
        }
        #endregion

        /// <summary>
        /// GuidをRowIDに変換するメソッド
        /// </summary>
        /// <param name="hostInfo">HostInformation[]対象</param>
        /// <returns>GuidをRowIDに変換したstring[]</returns>
        public static string[] GetHostRowIds(HostInformation[] hostInfo)
        {
            // Builds one id per host from its server definition's Identifier, in input order. Each
            // HostInformation must carry a non-null serverDefinition.
            List<string> groupIds = new List<string>();

            foreach (HostInformation ht in hostInfo)
            {
                ServerDefinition serverDef = ht.serverDefinition;
                groupIds.Add(serverDef.Identifier.ToString());
            }
            return groupIds.ToArray();
        }

        /// <summary>
        /// IPアドレス顧客に返却用のデータを生成します。<br/> IPが無い場合は　自動取得するので空文字で返す
        /// </summary>
        /// <param name="ipDef">IPアドレス</param>
        /// <returns>画面顧客に返却用のデータ</returns>
        public static TALTANORTableCell CreateHostIPAddressCell(IpAddressDefinition ipDef)
        {
            // Handles three cases. A null definition shows the localized automatic-IP text. A
            // definition with no address shows an empty string. Otherwise the address text is
            // shown, and the address object itself, not its text, is handed to SetSortValue.
            TALTANORTableCell cell = new TALTANORTableCell();
            if (ipDef != null)
            {
                if (ipDef.IpAddress != null)
                {
                    cell.text = ipDef.IpAddress.ToString();
                    cell.SetSortValue(ipDef.IpAddress);
                }
                else
                {
                    cell.text = string.Empty;
                    cell.SetSortValue(cell.text);
                }
            }
            else
            {
                cell.text = Messages.Text_IPAuto;
                cell.SetSortValue(cell.text);
            }
            // The cell type is set to "text" in all three cases.
            cell.type = "text";

            return cell;
        }

        /// <summary>
        /// グループ別ホスト一覧を取得する。
        /// </summary>
        /// <param name="groupId">グループID</param>
        /// <returns>ホスト情報</returns>
        public static HostInformation[] GetHostListInformation(Guid groupId)
        {
            // Builds one HostInformation per server definition returned by
            // EnumerateHostDetailByGroupId for the group. The output order follows the
            // dictionary's key enumeration.
            List<HostInformation> hostInfoList = new List<HostInformation>();

            //IGroupManagerからグループ別ホスト一覧を取得する。
            IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            Dictionary<ServerDefinition, MachineDetail> dictionary = groupManager.EnumerateHostDetailByGroupId(groupId);

            //グループ別ホスト一覧をリストに変換して、返却する。
            foreach (ServerDefinition serverDef in dictionary.Keys)
            {
                MachineDetail machineDetail = dictionary[serverDef];

                Machine machine = null;
                // A machine whose Identifier is Guid.Empty counts as no machine, so
                // HostInformation gets null. machineDetail.Machine itself must not be null for
                // this check.
                if (machineDetail.Machine.Identifier != Guid.Empty)
                {
                    machine = machineDetail.Machine;
                }

                IpAddressDefinition ipAddress = null;
                // Only the address is copied into a new definition. When the detail has no address
                // the value stays null, which CreateHostIPAddressCell shows as the automatic-IP
                // text.
                if (machineDetail.IpAddress != null)
                {
                    ipAddress = new IpAddressDefinition();
                    ipAddress.IpAddress = machineDetail.IpAddress;
                }

                // This ServerGroup is built only to carry the group name and subtype for display;
                // no other property is set.
                ServerGroup groupType = new ServerGroup();
                groupType.Name = machineDetail.ServerGroupName;
                groupType.SubType = machineDetail.ServerGroupSubType;

                HostInformation hostInfo = new HostInformation(serverDef, machine, ipAddress, groupType);
                hostInfoList.Add(hostInfo);
            }
            return hostInfoList.ToArray();
        }

        /// <summary>
        /// DictionaryからStringに変換し文字列を生成します
        /// </summary>
        /// <param name="dic">対象DIC</param>
        /// <returns>文字列</returns>
        public static string ConvertDictionaryToString(Dictionary<Guid, string> dic)
        {
            // Joins the dictionary's values with the localized comma symbol and ignores the keys.
            // A null or empty dictionary gives "".
            StringBuilder sb = new StringBuilder();
            if (dic == null)
            {
                return sb.ToString();
            }
            else if (dic.Count <= 0 || dic.Values.Count < 0)
            {
                return sb.ToString();
            }
            else
            {
                // count rises only when a separator is written, so no separator follows the last
                // value. For values A, B and C, separators go after A (count 0) and after B (count
                // 1) but not after C (count 2 equals Count minus 1), giving A,B,C.
                int count = 0;
                foreach (string value in dic.Values)
                {
                    sb.Append(value);
                    if (count != dic.Values.Count - 1)
                    {
                        sb.Append(Messages.Symbol_Comma);
                        count++;
                    }
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// ConfigStatusをSSCTableCellに変換します
        /// </summary>
        /// <param name="configSta">ConfigStatus</param>
        /// <returns>TALTANORTableCell</returns>
        public static TALTANORTableCell ConvertConfigStatusToTableCell(ConfigStatus configSta)
        {
            // Established shows the localized "set" text. Unestablished and Indispensable both
            // show an empty string, and any other status shows the localized unknown text.
            TALTANORTableCell cell = new TALTANORTableCell();
            if (configSta.Equals(ConfigStatus.Established))
            {
                cell.text = Messages.Text_ConfigStatus_Setted;
            }
            else if (configSta.Equals(ConfigStatus.Unestablished))
            {
                cell.text = string.Empty;
            }
            else if (configSta.Equals(ConfigStatus.Indispensable))
            {
                cell.text = string.Empty;
            }
            else
            {
                cell.text = Messages.Text_Unknown;
            }
            return cell;
        }

        #region
        /// <summary>
        /// 表示エリア配下モデル種類のご取得する。
        /// </summary>
        /// <returns>TALTANORMenu</returns>
        public static TALTANORMenu InitModelListForProfileSetting(Guid serverGroupId,ref int modelCount)
        {
            // Looks up the subgroups (models) of the group and builds the menu from them through
            // the overload below.
            IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            ServerGroupCollection modelCollection = groupManager.EnumerateSubGroup(serverGroupId);
            // modelCount is only written when the collection is non-null; otherwise it keeps the
            // caller's value. The count includes Container subgroups, which the overload leaves
            // out of the menu.
            if (modelCollection != null)
            {
                modelCount = modelCollection.Count;
            }
            return GroupUitlity.InitModelListForProfileSetting(modelCollection);
        }
        /// <summary>
        /// モデル種類のコンボボックスのデータ取得
        /// </summary>
        /// <returns></returns>
        public static TALTANORMenu InitModelListForProfileSetting(ServerGroupCollection modelCollection)
        {
            // Builds the model drop-down. A first blank entry uses Guid.Empty in "N" format (32
            // hex digits, no hyphens) as both id and action, so "nothing chosen" still posts a
            // parseable Guid.
            TALTANORMenu result = new TALTANORMenu();

            result.id = "modellist";
            result.name = "modellist";

            //アクションがないリスト用
            TALTANORMenuItem supitem = new TALTANORMenuItem();
            supitem.action = Guid.Empty.ToString("N");
            supitem.name = "";
            supitem.id = Guid.Empty.ToString("N");
            result.Add(supitem);


            // The collection must not be null, because the foreach would throw.
            foreach (ServerGroup item in modelCollection)
            {
                //リンカメンテ用のIdは除く
                if (item.SubType != ServerGroupSubType.Container)
                {
                    TALTANORMenuItem menuItem = new TALTANORMenuItem();
                    // Group ids use the "N" format here, not TALTANORUtility.GuidToString, so
                    // whatever reads the posted value must accept that form.
                    menuItem.action = item.Identifier.ToString("N");
                    menuItem.name = item.Name;
                    menuItem.id = item.Identifier.ToString("N");
                    result.Add(menuItem);                    
                }
            }
            return result;
        }
        #endregion


        #region ESMPROInfo
        /// <summary>
        /// ESMPRO/ServerManager設定項目の初期化
        /// </summary>
        /// <param name="group">グループ</param>
        /// <returns></returns>
        public static Hashtable InitESMPROInfo(ServerGroup group)
        {
            // Fills the ESMPRO settings fields. The two flags always get a key: when the group
            // parameter is missing they fall back to the false and true constants. group must not
            // be null.
            Hashtable htmlSerializerHashtable = new Hashtable();
            if (group.ExtendedParameters != null && group.ExtendedParameters.ContainsKey("EnableESMPROSettings"))
            {
                htmlSerializerHashtable.Add("enableESMPRO", group.ExtendedParameters["EnableESMPROSettings"]);                
            }
            else
            {
                htmlSerializerHashtable.Add("enableESMPRO", Constant.COMSTATIC_FALSE);                
            }

            // The entry-server-manager flag defaults to true, unlike the enable flag above, which
            // defaults to false.
            if (group.ExtendedParameters != null && group.ExtendedParameters.ContainsKey("IsEntryServerManager"))
            {
                htmlSerializerHashtable.Add("isentryservermanager", group.ExtendedParameters["IsEntryServerManager"]);
            }
            else
            {
                htmlSerializerHashtable.Add("isentryservermanager", Constant.COMSTATIC_TRUE);
            }

            //group情報が足りない時に、htmlSerializerHashtableに値を追加しない。
            if (group.ExtendedParameters == null)
            {
                return htmlSerializerHashtable;
            }

            // When parameters exist but a key is missing, the entry is still added with a null
            // value. When parameters are null, interval and retrycount are absent from the table
            // altogether.
            string interval =
               group.ExtendedParameters.ContainsKey("ServerStatusPollingInterval")
                   ? group.ExtendedParameters["ServerStatusPollingInterval"] : null;
            htmlSerializerHashtable.Add("interval", interval);
            string retryCount =
                 group.ExtendedParameters.ContainsKey("ServerDownDetectionRetryCount")
                     ? group.ExtendedParameters["ServerDownDetectionRetryCount"] : null;
            htmlSerializerHashtable.Add("retrycount", retryCount);

            return htmlSerializerHashtable;
        }
        #endregion

        /// <summary>
        /// Maps a profile source to its localized label; any value not listed falls through to the
        /// default text.
        /// </summary>
        public static string GetProfileSourceToString(ProfileSource source)
        {
            switch (source)
            {
                case ProfileSource.Group:
                    return Messages.Text_Group;
                case ProfileSource.Model:
                    return Messages.Text_Model;
                case ProfileSource.Host:
                    return Messages.Text_Host;
                case ProfileSource.Scenario:
                    return Messages.Text_Scenario;
                case ProfileSource.Machine:
                    return Messages.Text_Machine;
                default:
                    return Messages.Text_ProfileSourceDefault;
            }
        }

        /// <summary>
        /// 冗長機能の初期化
        /// </summary>
        /// <param name="group">選択グループ</param>
        /// <param name="serializerHashTable">serializerHashTable</param>
        public static void InitScaleOutScaleIn(ServerGroup group, ref Hashtable serializerHashTable)
        {
            // Hashtable.Add throws ArgumentException if a key already exists, so this must run
            // only once on a given table, and on one that does not already hold these keys.
            serializerHashTable.Add("enablescaleout", group.ScaleOutGroup);
            serializerHashTable.Add("maxrunningcount", group.MaxRunningCount);
            serializerHashTable.Add("scaleoutcount", group.ScaleOutCount);
            serializerHashTable.Add("minrunningcount", group.MinRunningCount);
            serializerHashTable.Add("scaleincount", group.ScaleInCount);
            // Force gives partialscalein false and Weak gives true. Any other mode adds no
            // partialscalein key at all.
            if (group.ScaleInMode.Equals(ScaleInMode.Force))
            {
                serializerHashTable.Add("partialscalein", false);
            }
            else if (group.ScaleInMode.Equals(ScaleInMode.Weak))
            {
                serializerHashTable.Add("partialscalein", true);
            }
        }

        #region
        /// <summary>
        /// TopPage監視設定項目取得
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="modelId"></param>
        /// <returns></returns>
        public static TALTANORWebAliveMonitoringDefinition InitBandAliveMonitor(Guid groupId, Guid modelId)
        {
            // Fetches the alive-monitoring definition for the group and model pair and converts it
            // for the page; a null definition gives a null result.
            IGroupManager manage = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            AliveMonitoringDefinition result = manage.GetAliveMonitoringDefinition(groupId, modelId);
            TALTANORWebAliveMonitoringDefinition webalive = ConverAliveMonitorDefinition(result);
            return webalive;
        }


        /// <summary>
        /// TALTANORWebAliveMonitoringDefinitionに変更
        /// </summary>
        /// <param name="monitorDefine"></param>
        /// <returns></returns>
        private static TALTANORWebAliveMonitoringDefinition ConverAliveMonitorDefinition(AliveMonitoringDefinition monitorDefine)
        {
            // Copies display and enable flags and splits the monitoring target flags into three
            // booleans. For example, MonitoringTargetType = Ping | OSState gives EnablePingMonitor
            // true, EnablePortMonitor false and EnableVMSMonitor true.
            TALTANORWebAliveMonitoringDefinition alive = null;
            if (monitorDefine != null)
            {
                alive = new TALTANORWebAliveMonitoringDefinition();
                alive.DisplayEnable = monitorDefine.DisplayEnable;
                alive.EnableDefinition = monitorDefine.EnableDefinition;
                alive.EnablePingMonitor = (monitorDefine.MonitoringTargetType & AliveMonitoringTargetType.Ping) == AliveMonitoringTargetType.Ping;
                alive.EnablePortMonitor = (monitorDefine.MonitoringTargetType & AliveMonitoringTargetType.PortConnect) == AliveMonitoringTargetType.PortConnect;
                alive.EnableVMSMonitor = (monitorDefine.MonitoringTargetType & AliveMonitoringTargetType.OSState) == AliveMonitoringTargetType.OSState;
                alive.MonitoringPort = monitorDefine.MonitoringPort;
            }
            return alive;
        }
        #endregion

        #region PerformanceMonitor
        /// <summary>
        /// 性能監視の初期化
        /// </summary>
        /// <param name="serverId">グループまたはホストのID</param>
        /// <param name="targetType">モデル/ホスト(Group/Host)</param>
        /// <returns></returns>
        public static Hashtable initPerformanceMonitor(Guid serverId, ElementType targetType)
        {
            // Fills the performance monitoring fields for a host or a group. The profile read from
            // the manager must not be null, because its ExtendedParameters and TakeOverFlag are
            // used without checks.
            Hashtable htmlSerializerHashtable = new Hashtable();
            // モニタリングプロファイル取得
            MonitoringProfile profile = new MonitoringProfile();
            // Only ElementType.ServerDefinition reads the host profile; every other element type
            // reads the profile as a ServerGroup.
            if (targetType == ElementType.ServerDefinition)
            {
                profile = GetMonitorProfile(ElementType.ServerDefinition, serverId);
            }
            else
            {
                profile = GetMonitorProfile(ElementType.ServerGroup, serverId);
            }
            // プロファイル名初期化
            MonitoringProfile[] profileNameList = GetProfileNameList(serverId, targetType);
            string noInputProfileId = string.Empty;
            // The menu lists the profiles available for the target, with the current profile
            // marked as selected.
            TALTANORMenu profileNameMenu = CreateProfileNameMemu(profileNameList, profile, ref noInputProfileId);
            htmlSerializerHashtable.Add("profilename", profileNameMenu);
            Dictionary<String, String> extendedParameter = profile.ExtendedParameters;
            // Performance機能の利用
            htmlSerializerHashtable.Add("performanceenable", !profile.TakeOverFlag);
            // Sysmon性能情報収集ソフト
            if (extendedParameter.ContainsKey("SysmonPerfManagerName")
                && !string.IsNullOrEmpty(extendedParameter["SysmonPerfManagerName"]))
            {
                htmlSerializerHashtable.Add("sysmonservername", extendedParameter["SysmonPerfManagerName"]);
            }
            else
            {
                htmlSerializerHashtable.Add("sysmonservername", "");
            }
            // ポート番号
            if (extendedParameter.ContainsKey("SysmonPerfPortNo")
                && !string.IsNullOrEmpty(extendedParameter["SysmonPerfPortNo"]))
            {
                htmlSerializerHashtable.Add("sysmonportnumber", extendedParameter["SysmonPerfPortNo"]);
            }
            else
            {
                htmlSerializerHashtable.Add("sysmonportnumber", "");
            }
            // マシンアカウント
            if (extendedParameter.ContainsKey("SysmonPerfAccountName")
                && !string.IsNullOrEmpty(extendedParameter["SysmonPerfAccountName"]))
            {
                htmlSerializerHashtable.Add("machineaccout", extendedParameter["SysmonPerfAccountName"]);
            }
            else
            {
                htmlSerializerHashtable.Add("machineaccout", string.Empty);
            }
            // パスワード
            if (extendedParameter.ContainsKey("SysmonPerfAccountPassword")
                && !string.IsNullOrEmpty(extendedParameter["SysmonPerfAccountPassword"]))
            {
                // The stored password is never sent to the page. A fixed mask is sent when one is
                // set and "" when not, so the page can only tell whether a password exists.
                htmlSerializerHashtable.Add("accountpassword", "******");
            }
            else
            {
                htmlSerializerHashtable.Add("accountpassword", string.Empty);
            }

            return htmlSerializerHashtable;
        }

        /// <summary>
        /// プロファイルコンボボックスを生成
        /// </summary>
        /// <param name="profileNameList"></param>
        /// <param name="profile"></param>
        /// <returns></returns>
        private static TALTANORMenu CreateProfileNameMemu(MonitoringProfile[] profileNameList, MonitoringProfile profile, ref string noInputProfileId)
        {
            // Builds the profile drop-down. The order is: the "do not monitor" entry, a Public
            // option group for Shared profiles, a Private option group for Dedicated profiles, and
            // possibly a trailing entry for a current profile that is not in the list.
            TALTANORMenu profileNameMenu = new TALTANORMenu();
            profileNameMenu.id = "profilenameSelect";
            profileNameMenu.name = "profilenameSelect";

            TALTANORMenuItem item = new TALTANORMenuItem();
            // The action of the "do not monitor" entry is the localized text itself;
            // SetSelectedProfileName recognises this choice by comparing the posted value with
            // that same text.
            item.action = Messages.Text_Donot_Monitoring; //nullの場合の対応
            item.name = Messages.Text_Donot_Monitoring;
            item.id = string.Empty;
            profileNameMenu.Add(item);

            TALTANORMenuItem sharedGourp = new TALTANORMenuItem();
            sharedGourp.menuItemType = "OptGroup"; //共有区分のグループ
            sharedGourp.name = Messages.Text_Public;

            TALTANORMenuItem assignGourp = new TALTANORMenuItem();
            assignGourp.menuItemType = "OptGroup";//割当区分のグループ
            assignGourp.name = Messages.Text_Private;

            // isAny records whether the current profile was found among the listed ones, which
            // decides the trailing entry added below.
            bool isAny = false;
            foreach (var item1 in profileNameList)
            {
                //グループに入れる為に作成
                TALTANORMenuItem groupItem = new TALTANORMenuItem();
                groupItem.id = TALTANORUtility.GuidToString(item1.Identifier);
                groupItem.name = item1.Name;
                groupItem.action = TALTANORUtility.GuidToString(item1.Identifier);

                // Matching is by name, not Identifier. Every listed profile with the current
                // profile's name is marked selected.
                if (profile != null && profile.Name.Equals(item1.Name))
                {
                    groupItem.selected = true;
                    isAny = true;
                }

                // Profiles whose pool type is neither Dedicated nor Shared are built but added to
                // neither group, so they do not appear in the menu.
                switch (item1.ResourcePoolType)
                {
                    case ResourcePoolType.Dedicated:
                        assignGourp.Add(groupItem);
                        break;
                    case ResourcePoolType.Shared:
                        sharedGourp.Add(groupItem);
                        break;
                }

                // Profiles whose metrics need no account input get "_noinput" appended to their
                // action, so the page can tell them apart. SetSelectedProfileName strips the
                // suffix before parsing the Guid. noInputProfileId ends up holding the last such
                // profile.
                if (isNoInputAccoutProfile(item1))
                {
                    noInputProfileId = TALTANORUtility.GuidToString(item1.Identifier);
                    groupItem.action = groupItem.action + "_noinput";
                }
            }
            // The Shared group is always added before the Dedicated group, whatever the order of
            // the input list.
            profileNameMenu.Add(sharedGourp);
            profileNameMenu.Add(assignGourp);

            // A named current profile that was not in the list is still shown, appended and
            // selected, with its id resolved by name from the reference profiles. profile must be
            // non-null here, because Name is read without a check.
            if (!string.IsNullOrEmpty(profile.Name) && !isAny)
            {
                TALTANORMenuItem item2 = new TALTANORMenuItem();
                item2.name = profile.Name;
                Guid profileId = GetRealProfileIdByName(profile.Name);
                item2.id = item2.action = TALTANORUtility.GuidToString(profileId);
                if (isNoInputAccoutProfile(profile))
                {
                    item2.action = item2.action + "_noinput";
                }
                item2.selected = true;
                profileNameMenu.Add(item2);
            }

            return profileNameMenu;
        }

        /// <summary>
        /// 図りプロファイル名はから実際のプロファイルのIDを取得
        /// </summary>
        /// <param name="profileName">プロファイル名</param>
        /// <returns>プロファイル</returns>
        private static Guid GetRealProfileIdByName(string profileName)
        {
            // Returns the Identifier of the first reference profile whose name equals profileName
            // exactly (case-sensitive); Guid.Empty if none matches or the list is null or empty.
            Guid profileID = Guid.Empty;
            IProfileManager manager = (IProfileManager)TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name);
            MonitoringProfile[] profiles = manager.EnumerateReferenceMonitoringProfile();
            if (profiles != null && profiles.Length > 0)
            {
                foreach (var item in profiles)
                {
                    if (profileName.Equals(item.Name))
                    {
                        profileID = item.Identifier;
                        break;
                    }
                }
            }

            return profileID;
        }

        /// <summary>
        /// アカウント入力が不要なプロファイルかどうかを判定する
        /// </summary>
        /// <param name="profile">監視プロファイル</param>
        /// <returns>全ての監視項目が対象メトリックの場合はtrue。それ以外の場合はfalse </returns>
        private static bool isNoInputAccoutProfile(MonitoringProfile profile)
        {
            // Returns true only when every MetricId in the profile's settings is in the fixed id
            // list below. A null profile or null settings give false; an empty settings array
            // gives true, because the loop never runs.
            bool result = false;

            List<int> ids = new List<int>(new int[] {
                11,
                12,
                13,
                14,
                31,
                32,
                33,
                34,
                35,
                36,
                37,
                38,
                51,
                71,
                72,
                73,
                74,
                101,
            });

            if (profile != null && profile.MonitoringSettings != null)
            {
                result = true;
                foreach (var item in profile.MonitoringSettings)
                {
                    if (!ids.Contains(item.MetricId))
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 選択したプロファイルに情報を設定する
        /// </summary>
        /// <param name="profile">モニタリングプロファイル</param>
        /// <param name="selectedProfile">選択したプロファイル</param>
        /// <param name="targetId">モニタ対象機リソースID</param>
        /// <param name="targetType">モニタ対象機リソース種別</param>
        public static void SetSelectedProfileName(MonitoringProfile profile, string selectedProfile, Guid targetId, ElementType targetType)
        {
            // The posted value is either the "do not monitor" text or a profile Guid, possibly
            // with "_noinput" appended. The first disables the profile and clears its name and
            // settings; anything else enables it and copies data from the profile found by id.
            if (!string.IsNullOrEmpty(selectedProfile) && selectedProfile.Equals(Messages.Text_Donot_Monitoring))
            {
                profile.Enabled = false;
                profile.Name = string.Empty;
                profile.MonitoringSettings = new MonitoringSetting[0];
            }
            else
            {
                profile.Enabled = true;
                if (!string.IsNullOrEmpty(selectedProfile))
                {
                    // For example, "<guid>_noinput" becomes "<guid>", which StringToGuid can then
                    // parse.
                    selectedProfile = selectedProfile.Replace("_noinput", "");
                }
                IProfileManager manager = (IProfileManager)TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name);
                // The selected value must parse as a profile GUID. An unknown id raises
                // TALTANORException rather than leaving the profile unchanged.
                MonitoringProfile resultProfile = manager.GetMonitoringProfileById(TALTANORUtility.StringToGuid(selectedProfile));
                if (resultProfile != null)
                {
                    // Settings, name, description, pool type and tenant are copied from the found
                    // profile; the target profile's own other properties are left as they were,
                    // except Enabled, set above.
                    profile.MonitoringSettings = resultProfile.MonitoringSettings;
                    profile.Name = resultProfile.Name;
                    profile.Description = resultProfile.Description;
                    profile.ResourcePoolType = resultProfile.ResourcePoolType;
                    profile.TenantId = resultProfile.TenantId;
                }
                else
                {
                    //プロファイルの指定が見つかりません
                    throw new TALTANORException(new FaultException(Messages.Text_MonitoringProfileSpecifyNotFound));
                }
            }
        }

        /// <summary>
        /// IGroupManager.GetMonitoringProfile（ElementType, Guid）を呼び出す
        /// </summary>
        /// <param name="type">リソースタイプ</param>
        /// <param name="serverId">GROUPまたはHOSTのID</param>
        /// <returns>モニタリングプロファイル</returns>
        private static MonitoringProfile GetMonitorProfile(ElementType type, Guid serverId)
        {
            // Thin wrapper that gets the monitoring profile of a host or group from IGroupManager.
            IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            MonitoringProfile profile = groupManager.GetMonitoringProfile(type, serverId);
            return profile;
        }

        /// <summary>
        /// プロファイル名取得
        /// </summary>
        public static MonitoringProfile[] GetProfileNameList(Guid targetId, ElementType targetType)
        {
            // Keeps only available profiles whose TargetId is Guid.Empty, in the order returned by
            // the profile manager.
            List<MonitoringProfile> profileList = new List<MonitoringProfile>();
            IProfileManager profileManager = (IProfileManager)TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name);
            MonitoringProfile[] selectedProfileList = profileManager.EnumerateAvailableMonitoringProfile(targetId, targetType);
            foreach (var monitorProfile in selectedProfileList)
            {
                // Profiles with a non-empty TargetId are dropped from the result.
                if (monitorProfile.TargetId.Equals(Guid.Empty))
                {
                    profileList.Add(monitorProfile);
                }
            }
            return profileList.ToArray();
        }

        /// <summary>
        /// プロファイルIDからマシンリストを取得する
        /// </summary>
        /// <param name="selected">Array型の文字列</param>
        /// <returns>マシンIDの抽出リスト</returns>
        public static List<Guid> GetSelectedMachinelist(string selected)
        {
            // Parses the selection into Guids and returns those server-definition ids that have a
            // machine, in input order. Unlike GetSelectedMachineId, the ids returned are the
            // server-definition ids themselves, not machine ids.
            List<Guid> idlist = new List<Guid>();
            Guid[] ids = TALTANORUtility.StringToGuidArray(selected);
            IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            foreach (Guid serverDefId in ids)
            {
                Machine machine = groupManager.GetMachineOfServerDefinition(serverDefId);
                if (machine != null)
                {
                    idlist.Add(serverDefId);
                }
            }
            return idlist;
        }

        /// <summary>
        /// プロファイルIDからマシンリストを取得する
        /// </summary>
        /// <param name="selected">Array型の文字列</param>
        /// <returns>マシンIDの抽出リスト</returns>
        public static List<Guid> GetSelectedMachineId(string selected)
        {
            // Splits the selection into strings, parses each as a server-definition Guid, and
            // returns the Identifier of the machine behind each one, skipping definitions with no
            // machine.
            List<Guid> idlist = new List<Guid>();                        
            string[] ids = TALTANORUtility.StringSplit(selected);
            IGroupManager groupManager = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            foreach (string serverDefId in ids)
            {
                Machine machine = groupManager.GetMachineOfServerDefinition(TALTANORUtility.StringToGuid(serverDefId));
                if (machine != null)
                {
                    idlist.Add(machine.Identifier);
                }
            }
            return idlist;
        }
        #endregion

        /// <summary>
        ///  ResourcePoolソート機能
        /// </summary>
        /// <param name="poolArray">ResourcePool</param>
        /// <returns>並び替え後のResourceCapacityの集合</returns>
        public static ResourceCapacity[] SortingResoucePoolType(ResourcePool[] poolArray)
        {
            //静的リソースタイプを比較して順序を変えました。
            Array.Sort(poolArray, new ResourceTypeCompare());

            List<ResourceCapacity> retList = new List<ResourceCapacity>();
            List<ResourceCapacity> datastoreList = new List<ResourceCapacity>();
            List<ResourceCapacity> lentList = new List<ResourceCapacity>();

            //ResourceCapacity初期化
            ResourceCapacity[] resource = GetTextAndUnitByResourceType(poolArray);

            //  Datastore、LUN结果分类
            for (int i = 0; i < resource.Length; i++)
            {
                // Rows are split by resourceType as set in GetTextAndUnitByResourceType:
                // LogicalDisk goes to the datastore block, StorageVolume to the LUN block, and
                // everything else stays in place.
                if (resource[i].resourceType == ResourceType.LogicalDisk)
                {
                    datastoreList.Add(resource[i]);
                }
                else if (resource[i].resourceType == ResourceType.StorageVolume)
                {
                    lentList.Add(resource[i]);
                }
                else
                {
                    retList.Add(resource[i]);
                }
            }
            retList.AddRange(sortDataStoreTag(datastoreList.ToArray()));
            retList.AddRange(sortLun(lentList.ToArray()));

            return retList.ToArray();
        }

        /// <summary>
        /// Datastoreタグ排序 (只按tagsName排序)
        /// </summary>
        /// <param name="datastore">Datastoreタグ</param>
        /// <returns>排序後(Tags名を持たない要素は上位に表示させる)</returns>
        public static List<ResourceCapacity> sortDataStoreTag(ResourceCapacity[] datastore)
        {
            // Untagged datastores (empty AllocationCondition) come first, in input order, followed
            // by tagged ones sorted with TagCompareAsc. For example, [A tagged, B untagged, C
            // tagged] gives B, then A and C in comparer order.
            List<ResourceCapacity> retResources = new List<ResourceCapacity>();

            List<ResourceCapacity> tagResources = new List<ResourceCapacity>();
            int i = 0;
            while (i < datastore.Length)
            {
                if (!string.IsNullOrEmpty(datastore[i].resourcePool.AllocationCondition))
                {
                    tagResources.Add(datastore[i]);
                }
                else
                {
                    retResources.Add(datastore[i]);
                }
                i++;
            }
            ResourceCapacity[] tagArrays = tagResources.ToArray();
            Array.Sort(tagArrays, new TagCompareAsc());
            for (int j = 0; j < tagArrays.Length; j++)
            {
                retResources.Add(tagArrays[j]);
            }
            return retResources;
        }


        /// <summary>
        /// Luz排序 (按AllocationUnits和tagsName排序)
        /// </summary>
        /// <param name="lun">LUN</param>
        /// <returns>排序後(Tags名を持たない要素は上位に表示させる)</returns>
        public static List<ResourceCapacity> sortLun(ResourceCapacity[] lun)
        {
            // Groups LUNs by size, then emits groups from smallest to largest; within each group
            // untagged LUNs come first in input order, then tagged ones sorted with TagCompareAsc.
            // For example, sizes 200, 100 and 100 give both 100 LUNs before the 200 LUN.
            List<ResourceCapacity> retResoruces = new List<ResourceCapacity>();

            Dictionary<int, List<ResourceCapacity>> idResource = new Dictionary<int, List<ResourceCapacity>>();

            int i;

            for (i = 0; i < lun.Length; i++) //整理LUN相同的，放在一个键值对里
            {
                // AllocationUnits is parsed with int.Parse, so a null or non-numeric value throws
                // here and stops the whole sort.
                int key = int.Parse(lun[i].resourcePool.AllocationUnits);
                if (!idResource.ContainsKey(key))
                {
                    List<ResourceCapacity> value = new List<ResourceCapacity>();
                    value.Add(lun[i]);
                    idResource.Add(key, value);
                }
                else
                {
                    idResource[key].Add(lun[i]);
                }
            }

            //按AllocationUnits排序
            Dictionary<int, List<ResourceCapacity>> sortedResource = idResource.OrderBy(o => o.Key).ToDictionary(o => o.Key, p => p.Value);

            //LUN拆分，没标记tag的留出来，输出。按GB分类的tag, 输出
            foreach (int key in sortedResource.Keys)
            {
                List<ResourceCapacity> idRarray = idResource[key];
                List<ResourceCapacity> un_Tags = new List<ResourceCapacity>();
                List<ResourceCapacity> tags = new List<ResourceCapacity>();
                for (i = 0; i < idRarray.Count; i++)
                {
                    // The tag check is the same as for datastores: a non-empty AllocationCondition
                    // counts as tagged.
                    if (!string.IsNullOrEmpty(idRarray[i].resourcePool.AllocationCondition))
                    {
                        tags.Add(idRarray[i]);
                    }
                    else
                    {
                        un_Tags.Add(idRarray[i]);
                    }
                }
                ResourceCapacity[] tagArray = tags.ToArray();
                //tagArray排序
                Array.Sort(tagArray, new TagCompareAsc());
                for (int j = 0; j < tagArray.Length; j++)
                {
                    un_Tags.Add(tagArray[j]);
                }
                // A group's untagged entries come before its sorted tagged entries, and the group
                // is added whole before the next size is handled.
                retResoruces.AddRange(un_Tags);
            }
            return retResoruces;
        }



        /// <summary>
        /// リソースプール中表示用名称を取得します。
        /// </summary>
        /// <param name="type">リソースプール内リソースタイプ情報</param>        
        /// <returns></returns>
        public static string GetTextByResourceType(ResourceType type)
        {
            // Gives the short label for a resource type. Processor uses the vCPU type text here,
            // while GetTextAndUnitByResourceType labels it with the CPU text. LogicalDisk and
            // DiskDrive share the disk label, and any type not listed gives "".
            string retType = "";
            switch (type)
            {
                case ResourceType.Processor:
                    retType = Messages.Text_Type_vCPU;
                    break;
                case ResourceType.Vcpu:
                    retType = Messages.Text_VCPUCount;
                    break;
                case ResourceType.Memory:
                    retType = Messages.Text_Memory;
                    break;
                case ResourceType.LogicalDisk:
                    retType = Messages.Text_Type_Disk;
                    break;
                case ResourceType.Capacity:
                    retType = Messages.Text_ResourcePoolCapacity;
                    break;
                case ResourceType.ComputerSystem:
                    retType = Messages.Text_VMNumber;
                    break;
                case ResourceType.DiskDrive:
                    retType = Messages.Text_Type_Disk;
                    break;
                case ResourceType.StorageVolume:
                    retType = Messages.Text_LUN;
                    break;
                case ResourceType.EthernetConnection:
                    //未サポートのためブランク設定
                    break;
                case ResourceType.DmtfReserved:
                    //未サポートのためブランク設定
                    break;
                case ResourceType.VendorReserved:

                    //未サポートのためブランク設定
                    break;
            }

            return retType;
        }

        /// <summary>
        /// 返却用リソースプール情報配列に詰め替え。＋タイプ別に表示用名称取得
        /// </summary>
        /// <param name="poolArray">リソースプール配列</param>
        /// <returns>変換後のリソースプール配列</returns>
        private static ResourceCapacity[] GetTextAndUnitByResourceType(ResourcePool[] poolArray)
        {
            // Makes one ResourceCapacity per pool, in input order, with a display label and, for
            // some types, a unit. Only Processor (MHz), Memory (MB) and LogicalDisk (GB) get
            // units.
            List<ResourceCapacity> list = new List<ResourceCapacity>();

            foreach (var item3 in poolArray)
            {
                ResourceCapacity resource = new ResourceCapacity();
                // EthernetConnection, DmtfReserved, VendorReserved and any type not listed leave
                // resourceType, type and units unset, but the entry is still added below.
                switch (item3.Type)
                {
                    case ResourceType.Processor:
                        resource.resourceType = ResourceType.Processor;
                        resource.type = Messages.Text_CPU;
                        resource.units = Messages.Text_Unit_MHz;
                        break;
                    case ResourceType.Vcpu:
                        resource.resourceType = ResourceType.Vcpu;
                        resource.type = Messages.Text_VCPUCount;
                        break;
                    case ResourceType.Memory:
                        resource.resourceType = ResourceType.Memory;
                        resource.type = Messages.Text_Memory;
                        resource.units = Messages.Text_Unit_MB;//単位MB
                        break;
                    case ResourceType.LogicalDisk:
                        resource.resourceType = ResourceType.LogicalDisk;
                        if (string.IsNullOrEmpty(item3.AllocationCondition)) //タグなし
                        {
                            resource.type = Messages.Text_SubResourcePool_Datastore; //データストア
                        }
                        else
                        {
                            // A tagged datastore shows its tag in parentheses; a tag "gold" gives
                            // "<datastore label> (gold)".
                            resource.type = Messages.Text_SubResourcePool_Datastore + " (" + item3.AllocationCondition + ")";
                        }
                        resource.units = Messages.Text_Unit_GB;//単位GB
                        break;
                    case ResourceType.Capacity:
                        resource.resourceType = ResourceType.Capacity;
                        resource.type = Messages.Text_ResourcePoolCapacity; //容量
                        break;
                    case ResourceType.ComputerSystem:
                        resource.resourceType = ResourceType.ComputerSystem;
                        resource.type = Messages.Text_VMNumber; //VM台数
                        break;
                    case ResourceType.StorageVolume:
                        resource.resourceType = ResourceType.StorageVolume;

                        if (string.IsNullOrEmpty(item3.AllocationCondition)) //タグなし
                        {
                            // LUN labels always include the size; units "100" gives "<LUN>
                            // (100<GB>)", and with tag "gold" it gives "<LUN> (100<GB>,gold)".
                            resource.type = Messages.Text_LUN + " (" + item3.AllocationUnits + Messages.Text_Unit_GB + ")"; //LUN
                        }
                        else
                        {
                            resource.type = Messages.Text_LUN + " (" + item3.AllocationUnits + Messages.Text_Unit_GB + "," + item3.AllocationCondition + ")"; //LUN
                        }
                        break;

                    case ResourceType.EthernetConnection:
                        //未サポートのためブランク設定
                        break;
                    case ResourceType.DmtfReserved:
                        //未サポートのためブランク設定
                        break;
                    case ResourceType.VendorReserved:
                        //未サポートのためブランク設定
                        break;
                }
                // The source pool is kept on each entry because sortDataStoreTag and sortLun read
                // AllocationCondition and AllocationUnits from it.
                resource.resourcePool = item3;
                list.Add(resource);
            }
            return list.ToArray();
        }


        /// <summary>
        /// ディスクの場合はGB換算し、それ以外は負の値を0として返す。
        /// </summary>
        /// <param name="type">リソースプール内リソースタイプ</param>
        /// <param name="usageMB">使用量(MB換算)</param>
        public static string ChangeMBToGBByType(ResourceType type, long usageMB)
        {
            //ディスクの場合はGB換算後の値を返す
            if (ResourceType.LogicalDisk.Equals(type))
            {
                // Only LogicalDisk goes through the MB-to-GB conversion; how negative values come
                // out on that path is up to TALTANORUtility.ChangeUnitMBToGB.
                return TALTANORUtility.ChangeUnitMBToGB(usageMB);
            }
            else
            {
                //使用量が負の値の場合は0とする
                return (usageMB < Constant.COMSTATIC_NUM_0 ? Constant.COMSTATIC_NUM_0 : usageMB).ToString();
            }

        }

        /// <summary>
        /// 数値管理がGroupに受け取ったIDは存在するかの判定
        /// </summary>
        /// <param name="group">ゲループ</param>
        /// <returns>True or False</returns>
        public static bool ManagementIdIsExist(ServerGroup group)
        {
            // The result depends only on these three properties of the passed group; no lookup is
            // made.
            if (group.ParentGroupId == Guid.Empty //親GroupID== 空白Guid
                && group.Type == ServerGroupType.Category //且つ、Typeが”Category”
                && group.SubType == ServerGroupSubType.Organization) //且つ、SubTypeが”Organization”の群
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// リソースプールコンボボックス生成
        /// </summary>
        /// <param name="groupId">CopmoundGroupId</param>
        /// <param name="selected">選択されたID</param>
        /// <param name="menu">コンボボックス</param>
        /// <returns>TALTANORMenu</returns>
        public static TALTANORMenu GetResourcePoolInfor(Guid groupId, Guid selected, TALTANORMenu menu)
        {
            // Passing an existing menu appends the pools to it; null creates a new menu. No blank
            // entry is added.
            if (menu == null)
            {
                // コンボボックス初期化
                menu = new TALTANORMenu();
                menu.id = "resourcepoollistcombox";
                menu.name = "resourcepoollistcombox";
            }

            IGroupManager groupManage = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            ResourcePoolCompound[] result = groupManage.EnumerateAssignAvailableResourcePool(groupId);
            foreach (var item in result)
            {
                // プール名もコンボボックスに入れる
                TALTANORMenuItem item1 = new TALTANORMenuItem();
                item1.id = TALTANORUtility.GuidToString(item.Identifier);
                item1.name = item.Name;
                // Here the action joins the pool id and name with no separator, for example
                // "<guid>Pool1", so it differs from the item id.
                item1.action = TALTANORUtility.GuidToString(item.Identifier) + item.Name;
                // The selected pool is marked by Identifier equality; if no pool matches, nothing
                // is marked.
                if (item.Identifier.Equals(selected))
                {
                    item1.selected = true;
                }
                menu.Add(item1);
            }

            return menu;
        }

        /// <summary>
        /// 原リソースプール情報を基に、関連リソースプールを取得
        /// </summary>
        /// <param name="groupId">選択グループID</param>
        /// <param name="selected">未指定時：Guid.Empty、指定値：リソースプールのid</param>
        /// <param name="isCategoryCreate">選択グループが分類グループ直下ならTRUE、下位グループならFLASE。</param>
        /// <returns>コンボボックス</returns>
        public static TALTANORMenu GetResourcePoolInfor(Guid groupId, Guid selected, bool isCategoryCreate)
        {

            // Builds the pool drop-down. It starts with a "not set" entry whose action is
            // Guid.Empty, so leaving it chosen posts the empty id.
            TALTANORMenu poolMenu = new TALTANORMenu();
            poolMenu.id = "resourcepoollistcombox";
            poolMenu.name = "resourcepoollistcombox";

            //「未設定」表示用にブランク入力
            TALTANORMenuItem poolitem = new TALTANORMenuItem();
            poolitem.id = "resourcepoollistcombox_null";
            poolitem.action = TALTANORUtility.GuidToString(Guid.Empty);
            poolitem.name = Messages.Text_Not_Setting;
            poolMenu.Add(poolitem);

            // isHave records whether the selected id was among the available pools.
            bool isHave = false;

            IGroupManager groupManage = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            ResourcePoolCompound[] resultLessGroup = groupManage.EnumerateAvailableResourcePool(groupId, isCategoryCreate);
            foreach (var item in resultLessGroup)
            {
                // プール名もコンボボックスに入れる
                TALTANORMenuItem item1 = new TALTANORMenuItem();
                item1.id = TALTANORUtility.GuidToString(item.Identifier);
                item1.name = item.Name;
                item1.action = TALTANORUtility.GuidToString(item.Identifier);

                Guid itemId = item.Identifier;
                if (itemId.Equals(selected))
                {
                    item1.selected = true;
                    isHave = true;
                }

                poolMenu.Add(item1);
            }

            //リソースプールは存在しないのみ空白になる
            if (!isHave)
            {
                // When a non-empty selection is not among the available pools, that pool is looked
                // up by id and appended as the selected entry, so a current assignment still
                // shows. A Guid.Empty selection adds nothing, and "not set" stays the default.
                Guid emptyId = Guid.Empty;
                if (!emptyId.Equals(selected))
                {
                    TALTANORMenuItem notSetPoolMenu = new TALTANORMenuItem();
                    Dictionary<ResourcePoolCompound, ServerGroup> notSetPools = groupManage.GetResourcePool(selected);
                    ResourcePoolCompound notSetPool = GetResourcePoolFromDictionary(notSetPools);
                    notSetPoolMenu.id = TALTANORUtility.GuidToString(notSetPool.Identifier);
                    notSetPoolMenu.name = notSetPool.Name;
                    notSetPoolMenu.action = TALTANORUtility.GuidToString(notSetPool.Identifier);
                    notSetPoolMenu.selected = true;
                    poolMenu.Add(notSetPoolMenu);
                }
            }

            return poolMenu;
        }

        /// <summary>
        /// Dictionaryからリソースプールを取得
        /// </summary>
        /// <param name="poolDic">プールのDic</param>
        /// <returns>プール</returns>
        private static ResourcePoolCompound GetResourcePoolFromDictionary(Dictionary<ResourcePoolCompound, ServerGroup> poolDic)
        {
            // Returns the last key met while enumerating the dictionary, or a new empty
            // ResourcePoolCompound when it has none; the ServerGroup values are ignored. poolDic
            // must not be null.
            ResourcePoolCompound pool = new ResourcePoolCompound();
            foreach (var item in poolDic.Keys)
            {
                pool = item;
            }

            return pool;
        }

        /// <summary>
        /// マネージャ管理情報プルダウンの生成
        /// </summary>
        /// <param name="subGroup">選択マネージャ</param>
        /// <returns>TALTANORMenu</returns>
        public static TALTANORMenu GetDpmManagerListComboxBySubGroup(ServerGroup subGroup)
        {
            // The first entry is "not set", with id "dpmmanagerlistcomboxempty" and no action.
            // DpmWinLinux managers follow, each with its Identifier as both id and action.
            TALTANORMenu managerMenu = new TALTANORMenu();
            // コンボボックス初期化
            managerMenu.id = "dpmmanagerlistcombox";
            managerMenu.name = "dpmmanagerlistcombox";

            //なしのアイテムを作成して、セットする。
            TALTANORMenuItem supitem = new TALTANORMenuItem();
            supitem.id = managerMenu.id + "empty";
            supitem.name = Messages.Text_Not_Setting;
            managerMenu.Add(supitem);

            ILinkManagerManager manager = (ILinkManagerManager)TALTANORUtility.GetManagerByType(typeof(ILinkManagerManager).Name);
            ManagerCollection manasCollection = manager.EnumerateManagerByType(ManagerType.DpmWinLinux);
            if (manasCollection != null && manasCollection.Count > 0)
            {
                // Sorts the fetched collection in place with the manager comparison before
                // listing.
                manasCollection.Sort(TALTANORComparison.CompareManagerByManagerIpOrHostName);
                foreach (Manager item in manasCollection)
                {
                    if (item != null)
                    {
                        // 数値管理リストプルダウン
                        TALTANORMenuItem menuItem = new TALTANORMenuItem();
                        // A manager is pre-selected when its IP address equals the group's
                        // DpmManagerIpAddress. A null group, or a manager with no IP, leaves it
                        // unselected.
                        if (subGroup != null && item.IpAddress != null && item.IpAddress.Equals(subGroup.DpmManagerIpAddress))
                        {
                            menuItem.selected = true;
                        }
                        menuItem.action = TALTANORUtility.GuidToString(item.Identifier); //アクションにマネージャーId
                        menuItem.name = getManagerLabelByManager(item);
                        menuItem.id = TALTANORUtility.GuidToString(item.Identifier);
                        managerMenu.Add(menuItem);
                    }
                }
            }
            return managerMenu;
        }
        /// <summary>
        /// マネージャーのIPアドレスの表示設定
        /// </summary>
        /// <param name="manager">マネージャー</param>
        /// <returns></returns>
        private static string getManagerLabelByManager(Manager manager)
        {
            // The label takes the first non-null of IP address, host name and URL, in that order;
            // it is "" when all are null or the manager itself is null.
            string resultStr = string.Empty;
            if (manager != null)
            {
                if (manager.IpAddress != null)
                {
                    resultStr=manager.IpAddress.ToString();
                }
                else if (manager.HostName != null)
                {
                    resultStr=manager.HostName;
                }
                else if (manager.Url != null)
                {
                    resultStr = manager.Url.ToString();
                }
            }
            return resultStr;
        }


        #region リソースプールリスト
        /// <summary>
        /// リソースプールリスト表示（モデル設定画面はサブグループのリソースプールリストを表示）
        /// </summary>
        /// <returns>TALTANORTableView</returns>
        public static TALTANORTableView InitResourcePoolList(Guid resourcePoolId, TALTANORPage page)
        {
            //リソースプールと仮配置数を取得
            IGroupManager groupManage = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            // The pools are looked up by the "id" value of the current HTTP request, read through
            // HttpContext.Current.
            Dictionary<ResourcePoolCompound, EstimatedAllocation[]> resourPoolDic = groupManage.EnumerateResourcePoolwithEstimated(
                TALTANORUtility.StringToGuid(HttpContext.Current.Request["id"]));

            Dictionary<ResourceType, ResourceSummaryThreshold> resourcePoolInfos = null;
            // Thresholds come from the first pool key only; if the dictionary is empty they stay
            // null and the model receives null.
            foreach (var item in resourPoolDic.Keys)
            {
                resourcePoolInfos = groupManage.GetResourceSummaryThreshold(item.Identifier);
                break;
            }

            return GroupUitlity.InitResourcePooListTableView(GetResourcePoolAndEstimatedAllocation(resourPoolDic),
                page, resourcePoolInfos);
        }

        /// <summary>
        /// リソースプールリスト表示（トポロジーポップアップ用）
        /// </summary>
        /// <returns>TALTANORTableView</returns>
        public static TALTANORTableView InitTopologyPopupResourcePoolList(Guid resourcePoolId, TALTANORPage page)
        {
            //リソースプールと仮配置数を取得
            IGroupManager groupManage = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            Dictionary<ResourcePoolCompound, EstimatedAllocation[]> resourPoolDic = groupManage.EnumerateResourcePoolwithEstimated(
                resourcePoolId);

            Dictionary<ResourceType, ResourceSummaryThreshold> resourcePoolInfos = null;

            // The type of the group's first subgroup decides the path: a VMServer group reads its
            // pool compound directly, and any other type uses the estimated-allocation data.
            ServerGroupType groupType = GetModelType(resourcePoolId);

            ResourcePoolAndVMNumber[] poolVMNumbers = null;
            if (groupType != ServerGroupType.VMServer)
            {
                // For non-VMServer groups the thresholds come from the first pool key only, as in
                // InitResourcePoolList.
                foreach (var item in resourPoolDic.Keys)
                {
                    resourcePoolInfos = groupManage.GetResourceSummaryThreshold(item.Identifier);
                    break;
                }
                poolVMNumbers = GetResourcePoolAndEstimatedAllocation(resourPoolDic);
            }
            else
            {
                Dictionary<ResourcePoolCompound, ServerGroup> poolGroup = groupManage.GetResourcePool(resourcePoolId);
                ResourcePoolAndVMNumber poolVMNumber = new ResourcePoolAndVMNumber();
                // When several compounds come back, each pass overwrites the same row object, so
                // the last key's values win. EstimatedAllocation is never set on this single row.
                foreach (var item in poolGroup.Keys)
                {
                    GetResourcePoolByType(poolVMNumber, item.ResourcePools);
                    resourcePoolInfos = groupManage.GetResourceSummaryThreshold(item.Identifier);
                    poolVMNumber.ResourcePoolCompound = item;

                }
                poolVMNumbers = new List<ResourcePoolAndVMNumber>() { poolVMNumber }.ToArray();
            }
            return GroupUitlity.InitTopologyPopupResourcePooListTableView(poolVMNumbers,
                page, resourcePoolInfos, resourcePoolId, groupType);
        }

        /// <summary>
        /// 選択numnberのGroupタイプを取得
        /// </summary>
        /// <param name="groupId">グループID</param>
        /// <returns>先頭サブグループのタイプ。無い場合はUnknown</returns>
        private static ServerGroupType GetModelType(Guid groupId)
        {
            // Returns the Type of the first subgroup, or Unknown when there is none.
            IGroupManager groupManage = (IGroupManager)TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name);
            ServerGroupCollection subGroup = groupManage.EnumerateSubGroup(groupId);
            if (subGroup != null && subGroup.Count > 0)
            {
                ServerGroupType result = subGroup[0].Type;
                return result;
            }
            return ServerGroupType.Unknown;
        }

        /// <summary>
        /// フェクチされたリソースプール値をテーブル生成(トポロジーポップアップ用)
        /// </summary>
        /// <param name="poolVMNumbers">リソースプールと仮配置数</param>
        /// <returns></returns>
        private static TALTANORTableView InitTopologyPopupResourcePooListTableView(ResourcePoolAndVMNumber[] poolVMNumbers,
            TALTANORPage page, Dictionary<ResourceType, ResourceSummaryThreshold> resourcePoolInfo, Guid resourcePoolId, ServerGroupType groupType)
        {
            // The topology model has four columns and also gets the group id and type. Its rows
            // are set without explicit row ids.
            TopologyPopupPoolListTableModel model =
                new TopologyPopupPoolListTableModel(4, page, resourcePoolInfo, resourcePoolId, groupType);
            if (poolVMNumbers != null || poolVMNumbers.Length > 0)
            {
                model.SetObjects(poolVMNumbers);
            }

            TALTANORTableView view = new TALTANORTableView();
            view.tableModel = model;
            return view;
        }

        /// <summary>
        /// フェクチされたリソースプール値をテーブル生成(リソースプール設定用)
        /// </summary>
        /// <param name="poolVMNumbers">リソースプールと仮配置数</param>
        /// <returns></returns>
        private static TALTANORTableView InitResourcePooListTableView(ResourcePoolAndVMNumber[] poolVMNumbers, 
            TALTANORPage page, Dictionary<ResourceType, ResourceSummaryThreshold> resourcePoolInfo)
        {
            TALTANORTableView view = new TALTANORTableView();
            // The settings-screen model has five columns, and its rows get the ids built by
            // GetPoolListRowIds.
            PoolListTableModel model = new PoolListTableModel(5, page, resourcePoolInfo);
            if (poolVMNumbers != null || poolVMNumbers.Length > 0)
            {
                model.SetObjects(poolVMNumbers, GetPoolListRowIds(poolVMNumbers));
            }

            view.tableModel = model;
            return view;
        }

        /// <summary>
        /// リソースプールと仮配置数を作成
        /// </summary>
        /// <param name="pools">DictionaryKeyにリソースプール、Valueに仮配置数</param>
        /// <returns>配列にリソースプールと仮配置数の配列</returns>
        private static ResourcePoolAndVMNumber[] GetResourcePoolAndEstimatedAllocation(Dictionary<ResourcePoolCompound, EstimatedAllocation[]> pools)
        {
            // Makes one row per pool compound, pairing it with its estimated-allocation array and
            // the per-type figures copied by GetResourcePoolByType.
            List<ResourcePoolAndVMNumber> returnList = new List<ResourcePoolAndVMNumber>();
            foreach (var item in pools.Keys)
            {
                ResourcePoolAndVMNumber poolVMNumber = new ResourcePoolAndVMNumber();
                poolVMNumber.ResourcePoolCompound = item;
                poolVMNumber.EstimatedAllocation = pools[item];
                GetResourcePoolByType(poolVMNumber, item.ResourcePools);
                returnList.Add(poolVMNumber);
            }
            return returnList.ToArray();
        }

        /// <summary>
        /// リソースプールの集合から、Memory、Vcpu、LogicalDiskリソースプールの値を設定
        /// </summary>
        /// <param name="poolVMNumber">リソースプールと仮配置数</param>
        /// <param name="resourcePools">リソースプールのリスト</param>
        private static void GetResourcePoolByType(ResourcePoolAndVMNumber poolVMNumber, ResourcePool[] resourcePools)
        {
            // Copies consumed and capacity values for Memory, Vcpu and LogicalDisk pools and
            // ignores every other type. If a type repeats, the later pool overwrites the earlier
            // one. resourcePoolType ends up as the type of the last matching pool.
            foreach (var item in resourcePools)
            {
                switch (item.Type)
                {
                    case ResourceType.Memory:
                        poolVMNumber.MemoryCurrentlyConsumed = item.CurrentlyConsumed;
                        poolVMNumber.MemoryCapacity = item.Capacity;
                        poolVMNumber.resourcePoolType = item.Type;
                        break;
                    case ResourceType.Vcpu:
                        poolVMNumber.CpuCurrentlyConsumed = item.CurrentlyConsumed;
                        poolVMNumber.CpuCapacity = item.Capacity;
                        poolVMNumber.resourcePoolType = item.Type;
                        break;
                    case ResourceType.LogicalDisk:
                        poolVMNumber.DiskCurrentlyConsumed = item.CurrentlyConsumed;
                        poolVMNumber.DiskCapacity = item.Capacity;
                        poolVMNumber.resourcePoolType = item.Type;
                        break;
                }
            }
        }

        /// <summary>
        /// プールリストのrowIdを生成する
        /// </summary>
        /// <param name="pools">リソースプールと仮配置数の配列</param>
        /// <returns>IdとMenuIdと結合された文字列</returns>
        private static string[] GetPoolListRowIds(ResourcePoolAndVMNumber[] pools)
        {
            string[] retStrArray = new string[pools.Length];
            // For three pools the ids are "<guid0>_0", "<guid1>_1" and "<guid2>_2", with the
            // index appended after an underscore.
            for (int i = 0; i < pools.Length; i++)
            {
                // A row without a compound still gets an id built from Guid.Empty, so no slot in
                // the array is left null.
                if (pools[i].ResourcePoolCompound != null)
                {
                    retStrArray[i] = TALTANORUtility.GuidToString(pools[i].ResourcePoolCompound.Identifier) + Constant.STR_UNDERLINE + i;
                }
                else
                {
                    retStrArray[i] = TALTANORUtility.GuidToString(Guid.Empty) + Constant.STR_UNDERLINE + i;
                }
            }
            return retStrArray;
        }
        #endregion


        /// <summary>
        /// 最適配置のコンボボックス生成
        /// </summary>
        /// <param name="subGroup">グループサブタイプ</param>
        /// <returns>TALTANORMenu</returns>
        public static TALTANORMenu CreateOptimizedCombox(ServerGroup subGroup)
        {
            // Three fixed entries: not set (empty action), enable and disable. The stored
            // "OptimizedStartup" value "Enabled" selects enable and "Disabled" selects disable;
            // any other value, or a missing key, selects not set. When subGroup is non-null, its
            // ExtendedParameters must not be null.
            TALTANORMenu optimized = new TALTANORMenu();
            optimized.id = "optimizedSelected";

            TALTANORMenuItem eItem = new TALTANORMenuItem();
            eItem.name = Messages.Text_Not_Setting;
            eItem.action = Constant.STR_EMPTY;
            TALTANORMenuItem item1 = new TALTANORMenuItem();
            item1.name = Messages.Text_Enable;
            item1.action = Constant.COMSTATIC_TRUE;
            TALTANORMenuItem item2 = new TALTANORMenuItem();
            item2.name = Messages.Text_Disable;
            item2.action = Constant.COMSTATIC_FALSE;
            if (subGroup != null && subGroup.ExtendedParameters.ContainsKey("OptimizedStartup"))
            {
                // These stored strings are the same ones RequestStringToDBString writes when the
                // page posts "true" or "false".
                if (subGroup.ExtendedParameters["OptimizedStartup"] == "Enabled")
                {
                    item1.selected = true;
                }
                else if (subGroup.ExtendedParameters["OptimizedStartup"] == "Disabled")
                {
                    item2.selected = true;
                }
                else
                {
                    eItem.selected = true;
                }
            }
            else
            {
                eItem.selected = true;
            }

            optimized.Add(eItem);
            optimized.Add(item1);
            optimized.Add(item2);

            return optimized;
        }


        /// <summary>
        /// 数値管理に関する値ないとき、コンボボックスを作る
        /// </summary>
        /// <param name="subGroup">選択グループ</param>
        /// <returns>コンボボックス</returns>
        public static TALTANORMenu CreateOperDisDataHasNothingCombox(ServerGroup subGroup)
        {
            TALTANORMenu optDistributeLv = new TALTANORMenu();
            optDistributeLv.id = "operHasNothingDistributeLevel";
            optDistributeLv.name = "operHasNothingDistributeLevel";

            //値なしはまず上に作る
            TALTANORMenuItem supitem = new TALTANORMenuItem();
            // The "not set" entry is always marked selected, even when a stored level also marks
            // one of the numbered entries below.
            supitem.name = Messages.Text_Not_Setting;
            supitem.action = Constant.STR_EMPTY;
            supitem.selected = true;
            optDistributeLv.Add(supitem);

            // The entries are the levels 0 to 3, each with its digit as name and action and the
            // menu id plus that digit as its id.
            for (int i = 0; i < 4; i++)
            {
                //アイテム作成
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.id = optDistributeLv.id + i.ToString();
                item.action = i.ToString();
                item.name = i.ToString();
                #region DB_ExtendedParam
                if (subGroup != null)
                {
                    // The match is an exact string comparison, so a stored "02" selects no entry
                    // while "2" selects level 2.
                    item.selected = subGroup.ExtendedParameters.ContainsKey("BalanceLevel") ? i.ToString().Equals(subGroup.ExtendedParameters["BalanceLevel"]) : false;
                }
                #endregion

                optDistributeLv.Add(item);
            }
            return optDistributeLv;
        }

        /// <summary>
        /// 数値管理に関する値あるとき、コンボボックスを作る
        /// </summary>
        /// <param name="subGroup">選択グループ</param>
        /// <returns>コンボボックス</returns>
        public static TALTANORMenu CreateOperDisDataCombox(ServerGroup subGroup)
        {
            TALTANORMenu optDistributeLv = new TALTANORMenu();
            optDistributeLv.id = "operDistributeLevel";
            optDistributeLv.name = "operDistributeLevel";

            int optiDistrLv = 0;
            try
            {
                // Any failure here falls back to -1: a missing key, a null group or parameters, or
                // a value that is not a number.
                optiDistrLv = int.Parse(subGroup.ExtendedParameters["BalanceLevel"]);
            }
            catch
            {
                optiDistrLv = -1;
            }
            //Comboxを作る
            for (int i = 0; i < 4; i++)
            {
                //アイテム作成
                TALTANORMenuItem item = new TALTANORMenuItem();
                item.id = optDistributeLv.id + i.ToString();
                item.action = i.ToString();
                item.name = i.ToString();
                // A parsed level of 0 to 3 selects that entry. -1 selects level 1 as the default;
                // any other parsed number, such as 7, selects nothing.
                if (optiDistrLv == i)
                {
                    item.selected = true;
                }
                else if (i == 1 && optiDistrLv == -1)
                {
                    item.selected = true;
                }
                optDistributeLv.Add(item);
            }
            return optDistributeLv;
        }

        /// <summary>
        /// リクエストから、選択された値を書き込む
        /// </summary>
        /// <param name="subGroup">グループ</param>
        public static void SetOptimizedStartup(ServerGroup subGroup)
        {
            // Reads the field named like the menu id set in CreateOptimizedCombox. If the field is
            // absent, the group is left unchanged.
            string optimized = HttpContext.Current.Request["optimizedSelected"];
            if (optimized != null)
            {
                // The value is overwritten when the key exists and added otherwise, so exactly one
                // "OptimizedStartup" entry remains. Anything other than "true" or "false",
                // including the empty "not set" action, is stored as "".
                if (subGroup.ExtendedParameters.ContainsKey("OptimizedStartup"))
                {
                    subGroup.ExtendedParameters["OptimizedStartup"] = RequestStringToDBString(optimized);
                }
                else
                {
                    subGroup.ExtendedParameters.Add("OptimizedStartup", RequestStringToDBString(optimized));
                }
            }
        }

        /// <summary>
        /// 「リクエスト」から「DB」に変換
        /// </summary>
        /// <param name="requestString">リクエストのString</param>
        /// <returns>DBのString</returns>
        private static string RequestStringToDBString(string requestString)
        {
            string optimizedString = "";

            // The match is case-sensitive: "True" or "FALSE" fall to the default and give "".
            switch (requestString)
            {
                case "true":
                    optimizedString = "Enabled";
                    break;
                case "false":
                    optimizedString = "Disabled";
                    break;
                default:
                    optimizedString = "";
                    break;
            }
            return optimizedString;
        }
    }
}
