/*
 * Builds the storage screens of the web console. These cover the storage tree and list or detail
 * tables for disk volumes, storage pools, datastores, host and server group disk settings, pool
 * tags and event history, plus the combo boxes and icon paths they use. Public static methods
 * fetch data through managers looked up by interface name with TALTANORUtility.GetManagerByType.
 * They load it into private table models, whose ConvertToCell or ConvertToRows turns each object
 * into cells, and wrap the model in a table view. Several methods read HttpContext.Current.Request
 * directly, so they work only inside an HTTP request. SaveStorage reads parallel request fields
 * and writes disk settings through IGroupManager.
 */
using System;
using System.Collections.Generic;
using System.Web;
using ZenvoNor.Model;
using ZenvoNor;
using WebConsole.Perspective.Common;
using WebConsole.Serialize;
using WebConsole.Perspective.Resource;
using WebConsole.Business;
using System.Collections;
using ZenvoNor.UniversalConnector;
using System.Web.UI;
using ZenvoNor.DataAccess;
using Resources;
using DiskVolume = ZenvoNor.Model.DiskVolume;
using DiskArray = ZenvoNor.Model.DiskArray;
using LogicalDiskRelation = ZenvoNor.Model.LogicalDiskRelation;
using DiskPartition = ZenvoNor.Model.DiskPartition;
using StoragePool = ZenvoNor.Model.StoragePool;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// Storage 画面操作クラス
    /// </summary>
    public class StorageUtility
    {
        /// <summary>
        /// システム＞ストレージツリーを作成する
        /// </summary>
        /// <returns>ストレージツリー</returns>
        public static TALTANORTree GetStorageTree()
        {
            // One node maker builds the top node here and is also handed to
            // ResourceTreeNodeProvider through NodeMaker, so the child nodes below it come from
            // the same maker.
            TALTANORTreeNodeMaker maker;
            maker = new TALTANORTreeNodeMaker();

            TALTANORTreeNode toptree;
            // The node is created for the resource view under the key "Storage"; its id and text
            // are then overwritten on the next two lines, so whatever CreateTreeNode put in them
            // does not reach the page.
            toptree = maker.CreateTreeNode(ViewType.ResourceView, "Storage");
            // The id comes from TreeNodeIdUtility for the fixed type 2 and the text from the
            // localized message resource, so both change only through those two sources.
            toptree.id = TreeNodeIdUtility.GetNodeIdByType(2);
            toptree.text = Messages.TreeNode_Resource_Storage;

            ResourceTreeNodeProvider resourceTreeNodeProvider;
            resourceTreeNodeProvider = new ResourceTreeNodeProvider() { NodeMaker = maker };
            // The provider adds the StorageGroupTop children directly into toptree; nothing is
            // returned, and the tree below simply takes that filled node as its root.
            resourceTreeNodeProvider.CreateTreeByTreeNode(ViewType.ResourceView, NodeType.StorageGroupTop, toptree);
            TALTANORTree tree;
            tree = new TALTANORTree() { rootnode = toptree };
            return tree;
        }

        /// <summary>
        /// システム＞ストレージ画面ツリーを作成する
        /// </summary>
        /// <returns>ストレージ画面ツリー</returns>
        public static TALTANORTree CreateStorageTree()
        {
            // Only delegates to GetStorageTree, so both entry points return an identically built
            // tree.
            TALTANORTree tree;
            tree = GetStorageTree();
            return tree;
        }

        /// <summary>
        /// ディスクボリュームを共有フラグにします。
        /// </summary>
        /// <param name="targetIdentifier">ディスクボリュームの識別子</param>
        public static void ShareDiskVolume(Guid[] targetIdentifier)
        {
            // The manager is resolved by the interface's simple type name; the as cast gives null
            // when the registered object is not an IStorageManager, and the call below then throws
            // a NullReferenceException.
            IStorageManager m;
            m = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;

            // A single call applies the shared flag to every identifier in the array at once;
            // UnShareDiskVolume makes the same call with false.
            m.ChangeDiskVolumeSharedFlag(true, targetIdentifier);
        }

        /// <summary>
        /// ディスクボリュームを非共有フラグにします。
        /// </summary>
        /// <param name="targetIdentifier">ディスクボリュームの識別子</param>
        public static void UnShareDiskVolume(Guid[] targetIdentifier)
        {
            IStorageManager m;
            m = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;

            // Same lookup and call as ShareDiskVolume, with the flag set to false, so all listed
            // volumes become unshared together.
            m.ChangeDiskVolumeSharedFlag(false, targetIdentifier);
        }

        /// <summary>
        /// ディスクアレイ下のディスクボリュームのリストテーブル
        /// </summary>
        /// <param name="diskVolume">ディスクボリュームのリスト</param>
        /// <param name="maxRow">最大行数</param>
        /// <param name="columnCount">列数</param>
        /// <returns>テーブル構造</returns>
        public static TALTANORTableView InitDiskVolumeListTable(List<DiskVolume> diskVolume, int maxRow, int columnCount)
        {
            TALTANORTableView table = new TALTANORTableView();
            DiskVolumeListTableModel model;
            model = new DiskVolumeListTableModel(columnCount);
            // Row ids are built in list order, so row i's id is the 32-digit "N" form of the
            // Identifier of diskVolume[i], and matches the id that column 0 of
            // DiskVolumeListTableModel puts on its cell.
            string[] rowIds = StorageUtility.GetRowId(diskVolume);

            // SetObjects pairs each volume with the row id at the same index; the two arrays have
            // equal length because both come from the same list.
            model.SetObjects(diskVolume.ToArray(), rowIds);
            // The table view built in the first line of this method is replaced here by the one
            // the utility creates from the model and maxRow.
            table = TALTANORUtility.CreateTALTANORTableView(model, maxRow);
            return table;
        }

        /// <summary>
        /// ディスクアレイ下のディスクボリュームのリストテーブル
        /// </summary>
        /// <param name="diskVolume">ディスクボリュームのリスト</param>
        /// <param name="maxRow">最大行数</param>
        /// <param name="columnCount">列数</param>
        /// <returns>テーブル構造</returns>
        public static TALTANORTableView InitDiskVolumeListTable(List<DiskVolumeDetail> diskVolume, int maxRow, int columnCount, string parentId)
        {
            TALTANORTableView table = new TALTANORTableView();
            DiskVolumeDetailListTableModel model;
            // Passing parentId selects the link form of column 0 in
            // DiskVolumeDetailListTableModel; with an empty string, column 0 becomes a plain
            // icon-and-name container instead.
            model = new DiskVolumeDetailListTableModel(columnCount, parentId);
            // Uses the DiskVolumeDetail variant of the row-id helper, which produces the same
            // "N"-format Guid strings as GetRowId.
            string[] rowIds = GetDiskVolumeDetailRowId(diskVolume);
            model.SetObjects(diskVolume.ToArray(), rowIds);
            table = TALTANORUtility.CreateTALTANORTableView(model, maxRow);
            return table;
        }

        /// <summary>
        /// ストレージプール下のディスクボリュームのリストテーブル
        /// </summary>
        /// <param name="diskVolume">ディスクボリュームのリスト</param>
        /// <param name="maxRow">最大行数</param>
        /// <param name="columnCount">列数</param>
        /// <returns>テーブル構造</returns>
        public static TALTANORTableView InitDiskVolumeSettingTable(List<DiskVolume> diskVolume, int maxRow, int columnCount, Boolean isEdit)
        {
            TALTANORTableView table = new TALTANORTableView();
            DiskVolumeListTableModel model;
            model = new DiskVolumeListTableModel(columnCount);
            string[] rowIds = StorageUtility.GetRowId(diskVolume);
            // The flags depend only on isEdit: for example three volumes with isEdit true give
            // {true, true, true}, and with isEdit false give {false, false, false}.
            bool[] isChecked = StorageUtility.isSelectedArray(diskVolume, isEdit);

            // The same flags array is passed for both boolean arguments of SetObjects, so every
            // row carries the same value in both, all true in edit mode and all false otherwise.
            model.SetObjects(diskVolume.ToArray(), rowIds, isChecked, isChecked);
          
            table = TALTANORUtility.CreateTALTANORTableView(model, maxRow);
            return table;
        }
        /// <summary>
        /// ディスクアレイオブジェクトのリストを取得
        /// </summary>
        /// <param name="diskArrayGuid">ディスクアレイID</param>
        /// <returns>ディスクアレイオブジェクトのリスト</returns>
        public static ZenvoNor.Model.DiskArray GetDiskArray(Guid diskArrayGuid)
        {
            // An empty Guid short-circuits to a freshly constructed DiskArray without calling the
            // manager, so callers receive a default object rather than null for "no selection".
            Guid emptyGuid = Guid.Empty;
            if (emptyGuid.Equals(diskArrayGuid))
            {
                return new DiskArray();
            }
            IStorageManager storage;
            storage = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;

            // For any non-empty id, the manager's result is returned unchanged, including whatever
            // it returns when no array matches.
            return storage.QueryDiskArray(diskArrayGuid);
        }

        /// <summary>
        /// Produces one id per volume, in list order, as the Guid in "N" format: 32 hex digits with
        /// no hyphens or braces. An empty list yields an empty array.
        /// </summary>
        private static string[] GetRowId(List<DiskVolume> diskVolumeList)
        {
            string[] rowId = new string[diskVolumeList.Count];
            for (int i = 0; i < diskVolumeList.Count; i++)
            {
                rowId[i] = diskVolumeList[i].Identifier.ToString("N");
            }

            return rowId;
        }

        /// <summary>
        /// Same positional "N"-format id list as GetRowId, for DiskVolumeDetail objects.
        /// </summary>
        private static string[] GetDiskVolumeDetailRowId(List<DiskVolumeDetail> diskVolumeList)
        {
            string[] rowId = new string[diskVolumeList.Count];
            for (int i = 0; i < diskVolumeList.Count; i++)
            {
                rowId[i] = diskVolumeList[i].Identifier.ToString("N");
            }

            return rowId;
        }


        /// <summary>
        /// Returns an array as long as the list, with every element equal to isEdit; the volumes
        /// themselves are not inspected.
        /// </summary>
        private static bool[] isSelectedArray(List<DiskVolume> diskVolumeList, bool isEdit)
        {
            bool[] isChecked = new bool[diskVolumeList.Count];
            for (int i = 0; i < diskVolumeList.Count; i++ )
            {
                if (isEdit)
                {
                    isChecked[i] = true;
                }
                else
                {
                    isChecked[i] = false;
                }
            }
            return isChecked;
        }

        /// <summary>
        /// ディスクボリュームアイコンを取得
        /// </summary>
        /// <param name="diskVolume">ディスクボリューム</param>
        /// <returns>アイコン</returns>
        public static string GetDiskVolumeIcon(DiskVolume diskVolume)
        {
            // The DeletePending bit is tested first, so a volume that is pending deletion shows
            // the delete-pending icon even when its hardware status is Faulted or Degraded.
            if ((diskVolume.ManagedSubStatus & ManagedSubStatus.DeletePending) == ManagedSubStatus.DeletePending)     // 削除予定
                return Images.Img_DiskVolume_DeletePending;

            // Only Ready, Faulted and Degraded have their own icons; every other hardware status
            // falls through to the unknown icon.
            if (diskVolume.HardwareStatus == HardwareStatus.Ready)                 // 正常
                return Images.Img_DiskVolume;
            else if (diskVolume.HardwareStatus == HardwareStatus.Faulted)          // 障害
                return Images.Img_DiskVolume_Error;
            else if (diskVolume.HardwareStatus == HardwareStatus.Degraded)         // 警告
                return Images.Img_DiskVolume_Warning;
            else return Images.Img_DiskVolume_Unknown;                              // 不明 
        }

        /// <summary>
        /// ストレージプールアイコンを取得
        /// </summary>
        /// <param name="storagePool">ストレージプール</param>
        /// <returns>アイコン</returns>
        public static string GetStoragePoolIcon(StoragePool storagePool)
        {
            // Unlike GetDiskVolumeIcon, pools have no delete-pending check; the icon depends only
            // on HardwareStatus, with any status other than the three listed mapped to the unknown
            // icon.
            if (storagePool.HardwareStatus == HardwareStatus.Ready)           // 正常
                return Images.Img_StoragePool;
            else if (storagePool.HardwareStatus == HardwareStatus.Faulted)    // 障害
                return Images.Img_StoragePool_Error;
            else if (storagePool.HardwareStatus == HardwareStatus.Degraded)   // 警告
                return Images.Img_StoragePool_Warning;
            else return Images.Img_StoragePool_Unknown;                        // 不明   
        }

        /// <summary>
        /// ディスクボリュームを編集する権限をチェックする
        /// </summary>
        /// <param name="diskArrayType">ディスクアレイタイプ</param>
        /// <returns>権限を持ってる：True;権限を持ってない：False</returns>
        public static bool IsEditDiskArray(string diskArrayType,ManufacturerId manufactureId)
        {
            // A null type always denies editing, even for a CALTETIX manufacturer, because this
            // check comes first.
            if (diskArrayType == null)
            {
                return false;
            }
            bool result = false;

            // "NetAppStorage" is compared case-sensitively, while the CLARIX and CLARIION checks
            // upper-case the type first. A CALTETIX manufacturer allows editing whatever the type.
            if ("NetAppStorage".Equals(diskArrayType) || "CLARIX".Equals(diskArrayType.ToUpper()) || "CLARIION".Equals(diskArrayType.ToUpper()) || manufactureId == ManufacturerId.CALTETIX)
            {
                result = true;
            }
            return result;
        }

        public static string GetDiskTypeMessagesByDiskType(DiskType diskType)
        {
            // The flags are tested in a fixed order, Thick, Thin, Raw_Physical, Raw_Virtual,
            // Differencing, and the first match wins: a value carrying both Thin and Differencing
            // returns the Thin text.
            if ((diskType & DiskType.Thick) == DiskType.Thick)                       // Thick
            {
                return Messages.Text_DiskType_Thick;
            }
            else if ((diskType & DiskType.Thin) == DiskType.Thin)                    // Thin
            {
                return Messages.Text_DiskType_Thin;
            }
            else if ((diskType & DiskType.Raw_Physical) == DiskType.Raw_Physical)    // LUN（RDM（Physical））
            {
                return Messages.Text_DiskType_RDMPhysics;
            }
            else if ((diskType & DiskType.Raw_Virtual) == DiskType.Raw_Virtual)      // LUN（RDM（Virtual））
            {
                return Messages.Text_DiskType_RDMVirtual;
            }
            else if ((diskType & DiskType.Differencing) == DiskType.Differencing)   // 差分ディスク
            {
                return Messages.Text_DiskType_Differencing;
            }
            else                                                                     // 記憶済みのIDなし
            {
                // Reached when none of the five tested flags is fully present in diskType.
                return Messages.Text_DiskType_None;
            }
        }

        /// <summary>
        /// ストレージプール情報テーブルを作成
        /// </summary>
        /// <param name="storagePool">ストレージプールオブジェクト</param>
        /// <param name="iopsEnableFlag">IOPS機能フラグ</param>
        /// <returns>ストレージプール情報テーブル</returns>
        public static TALTANORObjectTableView initStoragePoolInfo(StoragePool storagePool, bool iopsEnableFlag)
        {
            // The model is given the IOPS flag before SetObject, because StoragePoolInfoModel
            // decides from that flag whether to append the IOPS rows when converting the pool.
            StoragePoolInfoModel model;
            model = new StoragePoolInfoModel(iopsEnableFlag);
            model.SetObject(storagePool);
            TALTANORObjectTableView table;
            table = new TALTANORObjectTableView();
            // The model is assigned straight to the view instead of going through
            // TALTANORUtility.CreateTALTANORTableView, so no maxRow is applied to this key-value
            // table.
            table.tableModel = model;
            return table;
        }

        /// <summary>
        /// Builds the explanatory row shown under a tag input: an empty first cell keeps the first
        /// column blank, and the second cell is a container with the hint label and the hint text.
        /// </summary>
        private static TALTANORTableRow GetTagHintDiscription()
        {
            TALTANORTableCell label;
            label = TALTANORTableCell.CreateTextCell(Messages.Text_Hint);
            // The "hintBr" CSS class is set only on the label cell, not on the hint text.
            label.css = "hintBr";
            TALTANORTableCell textarea;
            textarea = TALTANORTableCell.CreateTextCell(Messages.Text_TagHint);
            TALTANORTableCell containerCell;
            containerCell = new TALTANORTableCell
            {
                type = "container",
                cells = new TALTANORTableCell[] { label, textarea }
            };

            TALTANORTableRow row;
            row = new TALTANORTableRow(1);
            row.cells = new TALTANORTableCell[] { new TALTANORTableCell(), containerCell };
            return row;
        }

        /// <summary>
        /// ディスクボリューム情報テーブルを作成
        /// </summary>
        /// <param name="diskVolumeDetail">ディスクボリュームオブジェクト</param>
        /// <param name="iopsEnableFlag">IOPS機能フラグ</param>
        /// <returns>ディスクボリューム情報テーブル</returns>
        public static TALTANORObjectTableView initDiskVolumeInfo(DiskVolumeDetail diskVolumeDetail, bool iopsEnableFlag)
        {
            DiskVolumeInfoModel model;
            model = new DiskVolumeInfoModel(iopsEnableFlag);
            model.SetObject(diskVolumeDetail);
            TALTANORObjectTableView table;
            table = new TALTANORObjectTableView();
            table.tableModel = model;
            return table;
        }

        /// <summary>
        /// Every editable row here uses one id convention: the label gets id + "-label", the input
        /// gets id, and the error placeholder gets id + "-error". For example
        /// "editstoragepool_tag_input_id" gives "editstoragepool_tag_input_id-label" and
        /// "editstoragepool_tag_input_id-error".
        /// </summary>
        private static TALTANORTableRow GetTagRow(String id, string tag)
        {
            TALTANORTableCell label;
            label = TALTANORTableCell.CreateTextCell(Messages.Text_Tag);
            label.id = id + "-label";
            TALTANORTableCell containerCell;
            containerCell = new TALTANORTableCell();
            containerCell.type = "container";
            TALTANORTableCell textarea;
            textarea = TALTANORTableCell.CreateTextCell(tag);
            // The text cell is turned into a textarea after creation; the tag value passed in
            // stays as its text, and rowsSpan is the string "2".
            textarea.type = "textarea";
            textarea.rowsSpan = "2";
            textarea.id = id;
            textarea.width = "85%";
            TALTANORTableCell error;
            // The error cell starts with a single space rather than empty text, and carries the
            // "input-error" class so it can be located by its id.
            error = TALTANORTableCell.CreateTextCell(" ");
            error.id = id + "-error";
            error.css = "input-error";
            containerCell.cells = new TALTANORTableCell[] { textarea, error };

            TALTANORTableRow row;
            row = new TALTANORTableRow(1);
            row.cells = new TALTANORTableCell[] { label, containerCell };
            return row;
        }

        /// <summary>
        /// Builds the IOPS guide input row with the same label, input and error id convention as
        /// GetTagRow.
        /// </summary>
        private static TALTANORTableRow GetIOPSGuidRow(String id, string iopsGuid)
        {
            TALTANORTableCell label;
            label = TALTANORTableCell.CreateTextCell(Messages.Text_IopsGuid);
            label.id = id + "-label";
            TALTANORTableCell containerCell;
            containerCell = new TALTANORTableCell();
            containerCell.type = "container";
            TALTANORTableCell input;
            input = TALTANORTableCell.CreateInputCell("");
            // Only the exact string "0" is treated as unset and left blank. For example, IOPSGuide
            // 0 becomes "0" and shows an empty input, while 250 shows "250".
            if (iopsGuid != "0")
            {
                input.text = iopsGuid;
            }
            input.id = id;
            input.width = "85%";
            TALTANORTableCell error;
            error = TALTANORTableCell.CreateTextCell(" ");
            error.id = id + "-error";
            error.css = "input-error";
            containerCell.cells = new TALTANORTableCell[] { input, error };

            TALTANORTableRow row;
            row = new TALTANORTableRow(1);
            row.cells = new TALTANORTableCell[] { label, containerCell };
            return row;
        }

        /// <summary>
        /// The two checkboxes always get the fixed ids "limitenable" and "reservationenable"; the
        /// id parameter is used only for the label's "-label" id, so this row can appear only once
        /// per page without id clashes.
        /// </summary>
        private static TALTANORTableRow GetIOPSControlRow(String id, bool limitEnable, bool reservationEnable)
        {
            TALTANORTableCell label;
            label = TALTANORTableCell.CreateTextCell(Messages.Text_IopsControl);
            label.id = id + "-label";
            TALTANORTableCell containerCell;
            containerCell = new TALTANORTableCell();
            containerCell.type = "container";
            TALTANORTableCell checkBoxCell;
            checkBoxCell = new TALTANORTableCell();
            checkBoxCell.type = "checkBox";
            checkBoxCell.id = "limitenable";
            checkBoxCell.selected = limitEnable;
            checkBoxCell.text = Messages.Text_limitControl;
            TALTANORTableCell checkBoxCell1;
            checkBoxCell1 = new TALTANORTableCell();
            checkBoxCell1.type = "checkBox";
            checkBoxCell1.id = "reservationenable";
            checkBoxCell1.selected = reservationEnable;
            checkBoxCell1.text = Messages.Text_reservationControl;
            containerCell.cells = new TALTANORTableCell[] { checkBoxCell, checkBoxCell1 };

           TALTANORTableRow row;
            row = new TALTANORTableRow(1);
            row.cells = new TALTANORTableCell[] { label, containerCell };
            return row;
        }

        /// <summary>
        /// Shows totals as read-only text, not inputs. For example, limit 1200 and reservation 300
        /// give Text_Limit + ":1200", a line break cell, then Text_Reservation + ":300".
        /// </summary>
        private static TALTANORTableRow GetIOPSTotalRow(String id, long limit, long reservation)
        {
            TALTANORTableCell label;
            label = TALTANORTableCell.CreateTextCell(Messages.Text_IopsTotal);
            label.id = id + "-label";
            TALTANORTableCell containerCell;
            containerCell = new TALTANORTableCell();
            containerCell.type = "container";
            TALTANORTableCell atl;
            atl = new TALTANORTableCell();
            atl.type = "text";
            // The text cells use the fixed ids "limit" and "reservation"; as with
            // GetIOPSControlRow, id names only the label.
            atl.id = "limit";
            atl.text = Messages.Text_Limit +":"+ limit.ToString();
            TALTANORTableCell br;
            br = new TALTANORTableCell();
            br.type = "breakLine";
            TALTANORTableCell attservation;
            attservation = new TALTANORTableCell();
            attservation.type = "text";
            attservation.id = "reservation";
            attservation.text = Messages.Text_Reservation +":"+ reservation.ToString();
            containerCell.cells = new TALTANORTableCell[] { atl, br, attservation };

            TALTANORTableRow row;
            row = new TALTANORTableRow(1);
            row.cells = new TALTANORTableCell[] { label, containerCell };
            return row;
        }

        /// <summary>
        /// Unlike the guide and initial-value rows, the threshold is shown exactly as given, so a
        /// value of "0" appears as "0" rather than a blank input.
        /// </summary>
        private static TALTANORTableRow GetIOPSReservationThresholdRow(String id, string reservationThreshold)
        {
            TALTANORTableCell label;
            label = TALTANORTableCell.CreateTextCell(Messages.Text_ReservationThreshold);
            label.id = id + "-label";
            TALTANORTableCell containerCell;
            containerCell = new TALTANORTableCell();
            containerCell.type = "container";
            TALTANORTableCell input;
            input = TALTANORTableCell.CreateInputCell(reservationThreshold);
            input.id = id;
            input.width = "85%";
            TALTANORTableCell error;
            error = TALTANORTableCell.CreateTextCell(" ");
            error.id = id + "-error";
            error.css = "input-error";
            containerCell.cells = new TALTANORTableCell[] { input, error };

            TALTANORTableRow row;
            row = new TALTANORTableRow(1);
            row.cells = new TALTANORTableCell[] { label, containerCell };
            return row;
        }

        /// <summary>
        /// Builds one row with two sub-containers, limit and reservation, each made of a heading,
        /// an input at 25% width and an error cell at 5% width. Each uses its own id for "-label"
        /// and "-error", while id names only the row label.
        /// </summary>
        private static TALTANORTableRow GetIOPSVolumeInitialValueRow(String limitid, String reservationid, String id, string limitDefault, string reservationDefault, string popupType)
        {
            TALTANORTableCell label = new TALTANORTableCell();
            // A case-sensitive match on "storagepool" selects the initial-value label; any other
            // popupType, such as "diskvolume", selects the plain value label.
            if (popupType == "storagepool")
            {
                label = TALTANORTableCell.CreateTextCell(Messages.Text_IopsInitalValue);
            }
            else
            {
                label = TALTANORTableCell.CreateTextCell(Messages.Text_IopsValue);
            }
            label.id = id + "-label";
            TALTANORTableCell containerCell;
            containerCell = new TALTANORTableCell();
            containerCell.type = "container";

            TALTANORTableCell pHeadCell;
            pHeadCell = TALTANORTableCell.CreateTextCell(Messages.Text_Limit);
            pHeadCell.id = limitid + "-label";
            TALTANORTableCell pInputCell;
            pInputCell = TALTANORTableCell.CreateInputCell("");
            // As in GetIOPSGuidRow, the exact string "0" leaves the input blank. LimitDefault 0
            // shows an empty limit box, while ReservationDefault 300 shows "300".
            if (limitDefault != "0")
            {
                pInputCell.text = limitDefault;
            }
            pInputCell.id = limitid;
            pInputCell.width = "25%";
            TALTANORTableCell pErrorCell;
            pErrorCell = TALTANORTableCell.CreateTextCell(" ");
            pErrorCell.id = limitid + "-error";
            pErrorCell.css = "input-error";
            pErrorCell.width = "5%";
            TALTANORTableCell pValueCell;
            pValueCell = new TALTANORTableCell();
            pValueCell.type = "container";
            pValueCell.cells = new TALTANORTableCell[] { pHeadCell, pInputCell, pErrorCell };

            TALTANORTableCell hHeadCell;
            hHeadCell = TALTANORTableCell.CreateTextCell(Messages.Text_Reservation);
            hHeadCell.id = reservationid+"-label";
            TALTANORTableCell hInputCell;
            hInputCell = TALTANORTableCell.CreateInputCell("");
            // The reservation input follows the same "0"-means-blank rule as the limit input.
            if (reservationDefault != "0")
            {
                hInputCell.text = reservationDefault;
            }
            hInputCell.id = reservationid;
            hInputCell.width = "25%";
            TALTANORTableCell hErrorCell;
            hErrorCell = TALTANORTableCell.CreateTextCell(" ");
            hErrorCell.id = reservationid + "-error";
            hErrorCell.css = "input-error";
            hErrorCell.width = "5%";
            TALTANORTableCell hValueCell;
            hValueCell = new TALTANORTableCell();
            hValueCell.type = "container";
            hValueCell.cells = new TALTANORTableCell[] { hHeadCell, hInputCell, hErrorCell };

            containerCell.cells = new TALTANORTableCell[] { pValueCell, hValueCell };

            TALTANORTableRow row;
            row = new TALTANORTableRow(1);
            row.cells = new TALTANORTableCell[] { label, containerCell };
            return row;
        }

        /// <summary>
        /// Unlike the other input rows, the checkbox itself takes the id directly, and there is no
        /// container or error cell: the row holds just a label and the checkbox.
        /// </summary>
        private static TALTANORTableRow GetIOPSLimitControlRecordRow(String id, bool record)
        {
            TALTANORTableCell label;
            label = TALTANORTableCell.CreateTextCell(Messages.Text_IopsRecord);
            label.id = id + "-label";
            TALTANORTableCell checkBoxCell;
            checkBoxCell = new TALTANORTableCell();
            checkBoxCell.type = "checkBox";
            checkBoxCell.id = id;
            checkBoxCell.selected = record;

            TALTANORTableRow row;
            row = new TALTANORTableRow(1);
            row.cells = new TALTANORTableCell[] { label, checkBoxCell };
            return row;
        }

        /// <summary>
        /// Same label, input and error layout as the other input rows. The cell type is set to
        /// "input" explicitly after CreateInputCell, and the width is 85%.
        /// </summary>
        private static TALTANORTableRow GetVolumeNameRow(String id, string volumeName)
        {
            TALTANORTableCell label;
            label = TALTANORTableCell.CreateTextCell(Messages.Text_DiskVolumeName);
            label.id = id + "-label";
            TALTANORTableCell containerCell;
            containerCell = new TALTANORTableCell();
            containerCell.type = "container";
            TALTANORTableCell input;
            input = TALTANORTableCell.CreateInputCell(volumeName);
            input.type = "input";
            input.id = id;
            input.width = "85%";
            TALTANORTableCell error;
            error = TALTANORTableCell.CreateTextCell(" ");
            error.id = id + "-error";
            error.css = "input-error";
            containerCell.cells = new TALTANORTableCell[] { input, error };

            TALTANORTableRow row;
            row = new TALTANORTableRow(1);
            row.cells = new TALTANORTableCell[] { label, containerCell };
            return row;
        }

        /// <summary>
        /// The input is narrowed to 75% so that the GB unit text fits between it and the error
        /// cell; the order inside the container is input, unit, error.
        /// </summary>
        private static TALTANORTableRow GetVolumeSizeRow(String id, string volumeSize)
        {
            TALTANORTableCell label;
            label = TALTANORTableCell.CreateTextCell(Messages.Text_Size);
            label.id = id + "-label";
            TALTANORTableCell containerCell;
            containerCell = new TALTANORTableCell();
            containerCell.type = "container";
            TALTANORTableCell input;
            input = TALTANORTableCell.CreateInputCell(volumeSize);
            input.id = id;
            input.width = "75%";
            TALTANORTableCell size;
            size = TALTANORTableCell.CreateTextCell(Messages.Text_Unit_GB);
            TALTANORTableCell error;
            error = TALTANORTableCell.CreateTextCell(" ");
            error.id = id + "-error";
            error.css = "input-error";
            containerCell.cells = new TALTANORTableCell[] { input, size, error };

            TALTANORTableRow row;
            row = new TALTANORTableRow(1);
            row.cells = new TALTANORTableCell[] { label, containerCell };
            return row;
        }

        /// <summary>
        /// ディスクタイプ（差分ディスク、LUN）の文字列を取得
        /// </summary>
        /// <param name="diskType">ディスクタイプ</param>
        /// <returns>ディスクタイプ（差分ディスク、LUN）の文字列</returns>
        public static string GetDiskIndependentTypeMessagesByDiskType(DiskType diskType)
        {
            // Independent_RO is tested before Independent_RW, so a value with both bits set
            // returns the non-persistent text; a value with neither returns an empty string rather
            // than a "none" message.
            if ((diskType & DiskType.Independent_RO) == DiskType.Independent_RO)   // 非永続
            {
                return Messages.Text_DiskType_Nonpersistent;
            }
            else if ((diskType & DiskType.Independent_RW) == DiskType.Independent_RW)   // 永続
            {
                return Messages.Text_DiskType_Persistent;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// ディスクタイプ（差分ディスク、LUN）の判断
        /// </summary>
        /// <param name="diskType">ディスクタイプ</param>
        /// <returns>True:差分ディスク、LUN  False:ディスク</returns>
        public static bool IsIndependentDisk(DiskType diskType)
        {
            // Returns true exactly when GetDiskIndependentTypeMessagesByDiskType would return a
            // non-empty string, that is, when either independent bit is fully set.
            if ((diskType & DiskType.Independent_RO) == DiskType.Independent_RO || (diskType & DiskType.Independent_RW) == DiskType.Independent_RW)
            {
                return true;
            }
            else
            {
                return false;
            }    
        }

        /// <summary>
        /// ディスクタイプ（差分ディスク、LUN）のコンボボックスを作成
        /// </summary>
        /// <param name="controlId">コントロールID</param>
        /// <param name="type">ディスクタイプ</param>
        /// <returns>コンボボックス</returns>
        public static TALTANORMenu InitDiskIndependentTypeListComboBox(string controlId, DiskType type)
        {
            TALTANORMenu menu;
            menu = new TALTANORMenu();
            // id and name are both controlId, so the posted field name equals the control id.
            menu.id = controlId;
            menu.name = controlId;
            TALTANORMenuItem rwMenu;
            rwMenu = new TALTANORMenuItem();
            // Each item is selected independently when its bit is present in type: both can be
            // selected if both bits are set, and neither if none is.
            if (DiskType.Independent_RW.Equals((type & DiskType.Independent_RW)))
            {
                rwMenu.selected = true;
            }
            // The action is the enum member's name from ToString, so the value chosen in the combo
            // box is the text "Independent_RW" or "Independent_RO" rather than a number.
            rwMenu.action = DiskType.Independent_RW.ToString();
            rwMenu.name = GetDiskIndependentTypeMessagesByDiskType(DiskType.Independent_RW);
            menu.Add(rwMenu);

            TALTANORMenuItem roMenu;
            roMenu = new TALTANORMenuItem();
            if (DiskType.Independent_RO.Equals((type & DiskType.Independent_RO)))
            {
                roMenu.selected = true;
            }
            roMenu.action = DiskType.Independent_RO.ToString();
            roMenu.name = GetDiskIndependentTypeMessagesByDiskType(DiskType.Independent_RO);
            menu.Add(roMenu);

            return menu;
        }

        /// <summary>
        /// VMのData store一覧情報テーブルを取得
        /// </summary>
        /// <param name="subGroupId">サーバのホストが接続しているvCenter ID</param>
        /// <param name="elementType">対象モデルの種別</param>
        /// <param name="profileSource">プロファイル設定元</param>
        /// <returns>VMのData store一覧情報テーブル構造</returns>
        public static TALTANORTableView InitVMFSInfoTable(Guid subGroupId,ElementType elementType, ProfileSource profileSource)
        {
            IVMManager vmManager;
            vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            DatastoreDetail[] datastoreDetails;
            // The datastores are enumerated for the given sub group and element type;
            // profileSource is not used in the lookup and affects only the checkbox flags below.
            datastoreDetails = vmManager.EnumerateDatastoreSettingInfo(subGroupId, elementType);
            

            // A null result yields an empty table view with no model, instead of a model with zero
            // rows.
            if (datastoreDetails == null)
            {
                return new TALTANORTableView();
            }
            VMFSInfoTableModel tableModel;
            // The column count 8 matches ConvertToCell's cases 0 to 7; a different count would
            // request columns the model does not fill.
            tableModel = new VMFSInfoTableModel(8);
            // Row ids, disable flags and objects are parallel arrays built from the same
            // datastoreDetails, so index i refers to the same datastore in all three.
            tableModel.SetObjects(datastoreDetails,
                                  GetDatastoreRowId(datastoreDetails),
                                  GetDisableCheckboxFlags(datastoreDetails, profileSource));
            // The sort is on column 0, whose sort value is the datastore setting name.
            tableModel.Sort(0, true);
            return TALTANORUtility.CreateTALTANORTableView(tableModel);
        }

        /// <summary>
        /// Checkboxの制御処理
        /// </summary>
        /// <param name="datastoreDetails">Datastore情報</param>
        /// <param name="profileSource">プロファイル設定元</param>
        /// <returns>Checkboxの制御処理実行結果</returns>
        private static bool[] GetDisableCheckboxFlags(DatastoreDetail[] datastoreDetails, ProfileSource profileSource)
        {
            // A flag is true when the datastore's setting comes from a source other than
            // profileSource. For example, with profileSource Host, a datastore whose setting
            // source is Group gets true, and one set at Host gets false.
            List<bool> disableCheckboxFlags;
            disableCheckboxFlags = new List<bool>();
            foreach (DatastoreDetail datastoreDetail in datastoreDetails)
            {
                disableCheckboxFlags.Add(!profileSource.Equals(datastoreDetail.DatastoreSetting.Source));
            }
            return disableCheckboxFlags.ToArray();
        }

        /// <summary>
        /// Ids are purely positional: "datastoretable_row_0", "datastoretable_row_1" and so on,
        /// independent of the datastore's content. Column 7 of VMFSInfoTableModel builds its
        /// onclick argument with the same prefix from its own counter.
        /// </summary>
        private static string[] GetDatastoreRowId(DatastoreDetail[] datastoreDetails)
        {
            List<string> ids;
            ids = new List<string>();
            int index;
            index = 0;
            foreach (DatastoreDetail unuse in datastoreDetails)
            {
                ids.Add("datastoretable_row_" + index.ToString());
                ++index;
            }
            return ids.ToArray();
        }

        /// <summary>
        /// Data store一覧設定元を表示する
        /// </summary>
        /// <param name="source">プロファイル設定元</param>
        /// <returns>プロファイル設定元</returns>
        public static string GetDatastoreSettingSource(ProfileSource source)
        {
            // Sources other than Group, Model, Host and Scenario, including Unknown, fall through
            // to the default-value text.
            switch (source)
            {
                case ProfileSource.Group: return Messages.Text_Group;
                case ProfileSource.Model: return Messages.Text_Model;
                case ProfileSource.Host:  return Messages.Text_Host;
                case ProfileSource.Scenario: return Messages.Text_Scenario;
            }
            return Messages.Text_DefaultValue;
        }

        /// <summary>
        /// VMのData storeを取得して
        /// </summary>
        /// <param name="str">VMのData store情報</param>
        /// <returns>VMのData store情報（List型）</returns>
        public static List<string[]> GetDatastoreSettingArray(string str)
        {
            // Groups the split tokens into triples in order: six tokens give {t0,t1,t2} and
            // {t3,t4,t5}. Each triple is the shape that GetDatastoreSettings reads as parmas[0],
            // parmas[1] and parmas[2]. A null or empty string gives an empty list.
            List<string[]> datastoreData;
            datastoreData = new List<string[]>();
            if (!string.IsNullOrEmpty(str))
            {
                string[] parameter;
                parameter = TALTANORUtility.StringSplit(str);
                // The token count must be a multiple of three; otherwise indexing the last,
                // incomplete group throws IndexOutOfRangeException.
                for (int n = 0; n < parameter.Length; n += 3)
                {
                    string[] datastore = { parameter[n], parameter[n+1], parameter[n+2]};
                    datastoreData.Add(datastore);
                }
            }
            return datastoreData;
        }

        /// <summary>
        /// プラットフォームにData store設定情報を更新
        /// </summary>
        /// <param name="targetId">対象モデルのID</param>
        /// <param name="parmas">VMのData store情報</param>
        /// <param name="elementType">対象モデルの種別</param>
        /// <param name="source">プロファイル設定元</param>
        public static DatastoreSetting GetDatastoreSettings(Guid targetId, string[] parmas, ElementType elementType, ProfileSource source)
        {
            IVMManager vmmager;
            vmmager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            DatastoreSetting setting;
            // The existing setting is fetched by the first parameter and then overwritten, so the
            // fields not set below keep the values the manager returned.
            setting = vmmager.QueryDatastoreSetting(parmas[0], targetId, elementType);
            setting.TargetId = targetId;
            setting.Source = source;
            // The priority is parsed by TALTANORUtility.ParseStringToInt from the second
            // parameter.
            setting.Priority = TALTANORUtility.ParseStringToInt(parmas[1]);
            // Only the exact lower-case string "true" sets CandidateFlag; "True", "1" or anything
            // else clears it.
            if ("true".Equals(parmas[2]))
            {
                setting.CandidateFlag = true;
            }
            else
            {
                setting.CandidateFlag = false;
            }
            return setting;
        }

        /// <summary>
        /// Data store優先順のコンボボックる
        /// </summary>
        /// <param name="defaultPriority">優先順</param>
        /// <returns>コンボボックる</returns>
        public static TALTANORMenu CreatePriorityCombox(int defaultPriority)
        {
            // Builds a fixed 1–10 priority list. Item ids append the number to the menu id, so 3
            // gives "datastorepriority03" and 10 gives "datastorepriority010", and action and name
            // are the plain number text.
            TALTANORMenu menus;
            menus = new TALTANORMenu();
            menus.id = "datastorepriority0";
            for (int i = 1; i <= 10; ++i)
            {
                TALTANORMenuItem item;
                item = new TALTANORMenuItem();
                item.id = menus.id + i.ToString();
                item.action = i.ToString();
                item.name = i.ToString();
                // Only the item equal to defaultPriority is selected; a default outside 1–10, such
                // as 0, leaves no item selected.
                item.selected = i.Equals(defaultPriority);
                menus.Add(item);
            }
            return menus;
        }

        /// <summary>
        /// プログレスバーセル作成
        /// </summary>
        /// <param name="rate">割合</param>
        /// <param name="value">値</param>
        /// <param name="vec">方向</param>
        /// <returns>プログレスバーセル</returns>
        public static TALTANORTableCell CreateProgressCell(float rate, string value, Vector vec)
        {
            // The colour level is derived from rate and vec, but the displayed percentage always
            // uses rate itself. The bar width argument is the constant 50 in every branch.
            string rateFormat = Messages.Text_Format_F0;
            TALTANORTableCell cell = null;

            int level = 0;
            // An infinite rate is capped to 1000 for both the level and the displayed value, so it
            // lands in the red, over-100 branch and shows "1000" in Text_Format_F0.
            if (float.IsInfinity(rate))
            {
                level = 1000;
                rate = 1000;
            }
            else
            {
                // Positive uses the floored rate; Negatice uses 100 minus the rate. So rate 72.6
                // Positive gives level 72, and rate 30.2 Negatice gives floor(69.8) = 69, and both
                // are yellow.
                if (vec == Vector.Positive)
                {
                    level = (int)Math.Floor(rate);
                }
                else
                {
                    level = (int)Math.Floor(100 - rate);
                }
            }
            // Levels below 60 get the default colour, 60–79 "YELLOW", 80–100 "RED", and above 100
            // "RED" with the formatted rate as an extra argument. For example rate 150 Positive
            // gives level 150, which takes that last branch.
            if (level >= 60)
            {
                if (level >= 80)
                {
                    if (level > 100)
                    {
                        cell = TALTANORTableCell.CreateProgressCell(string.Format(rateFormat, rate), 50, value,
                                                                      "RED", string.Format(rateFormat, rate));
                    }
                    else
                    {
                        cell = TALTANORTableCell.CreateProgressCell(string.Format(rateFormat, rate), 50, value,
                                                                      "RED");
                    }
                }
                else
                {
                    cell = TALTANORTableCell.CreateProgressCell(string.Format(rateFormat, rate), 50, value,
                                                                  "YELLOW");
                }
            }
            else
            {
                cell = TALTANORTableCell.CreateProgressCell(string.Format(rateFormat, rate), 50, value);
            }
            return cell;
        }

        /// <summary>
        /// 最適化した値と単位
        /// </summary>
        /// <param name="megaBytes">値</param>
        /// <returns>最適化した値と単位</returns>
        public static string GetOptimizedSizeAndUnits(long megaBytes)
        {
            // Integer division picks the unit: at least 1,048,576 MB shows TB, at least 1024 MB
            // shows GB, and smaller values show MB. Zero and negative values always take the MB
            // branch.
            if ((megaBytes / 1048576) >= 1)
            {
                // The division is done in float and then rounded to two decimals. For example
                // 2,621,440 MB gives 2.5 and "2.5" + TB, and 1536 MB in the GB branch gives "1.5"
                // + GB.
                double tbValue = Math.Round((double)(megaBytes / 1048576f), 2);
                return tbValue + Messages.Text_Unit_TB;
            }
            else if ((megaBytes / 1024) >= 1)
            {
                return Math.Round((double)(megaBytes / 1024f), 2) + Messages.Text_Unit_GB;
            }
            else
            {
                // Below 1024 the value is shown as the whole number of megabytes with no rounding,
                // for example 512 gives "512" + MB.
                return megaBytes + Messages.Text_Unit_MB;
            }
        }

        /// <summary>
        /// ディスクアレイコンボボックスに
        /// </summary>
        /// <returns>ディスクアレイコンボボックス</returns>
        public static TALTANORMenu InitDiskArrayList()
        {
            IStorageManager manager;
            manager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
            ZenvoNor.Model.DiskArray[] diskArrayList;
            // Only arrays whose manage status is Managed are listed.
            diskArrayList = manager.EnumerateDiskArrayByManageStatus(ManagedStatus.Managed).ToArray();
            // リストを名前でソートしておく
            TALTANORUtility.Sort(diskArrayList, "Name", false);
            TALTANORMenu menu;
            menu = new TALTANORMenu();
            menu.id = "diskarraylist";
            menu.name = "diskarraylist";
            foreach (DiskArray da in diskArrayList)
            {
                TALTANORMenuItem menuItem;
                menuItem = new TALTANORMenuItem();
                // The action concatenates the 32-character "N" Guid and the name, so the first 32
                // characters are always the array id and the rest is the name. The item id instead
                // uses the default hyphenated Guid format.
                menuItem.action = da.Identifier.ToString("N") + da.Name;
                menuItem.name = da.Name;
                menuItem.id = menu.id + da.Identifier.ToString();
                menu.Add(menuItem);
            }
            return menu;
        }

        /// <summary>
        /// ディスクアレイ下の使用していデスクボリュームを取得
        /// </summary>
        /// <param name="diskArrayId">ディスクアレイID</param>
        /// <returns>ディスクボリューム</returns>
        public static DiskVolume[] GetUnusedDiskVolume(Guid diskArrayId, bool isHost)
        {
            // An empty array id returns an empty array without calling the manager.
            Guid emptyGuid = Guid.Empty;
            if (emptyGuid.Equals(diskArrayId))
            {
                return new DiskVolume[0];
            }
            IStorageManager manager;
            manager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
            List<DiskVolume> diskVolumeList;
            diskVolumeList = new List<DiskVolume>(manager.EnumerateDiskVolumeByDiskArrayIdAndManaged(diskArrayId, ManagedStatus.Managed));
            // Two exclusion sources are merged: Guids listed in the request's "exist" field, and
            // ids the manager reports as already set for this array and the request's "id".
            // Duplicates between them do no harm, because the list is only used with Contains.
            Guid[] usedGuids = TALTANORUtility.StringToGuidArray(HttpContext.Current.Request["exist"]);
            Guid[] alreadySetting = manager.EnumerateAlreadySettingDiskVolumeId(diskArrayId, TALTANORUtility.StringToGuid(HttpContext.Current.Request["id"]));
            List<Guid> usedDisks = new List<Guid>();
            if (usedGuids != null && usedGuids.Length > 0)
            {
                foreach (Guid guid in usedGuids)
                {
                    usedDisks.Add(guid);
                }
            }
            if (alreadySetting != null && alreadySetting.Length > 0)
            {
                foreach (Guid guid1 in alreadySetting)
                {
                    usedDisks.Add(guid1);
                }
            }
            List<ZenvoNor.Model.DiskVolume> cachlist;
            cachlist = new List<ZenvoNor.Model.DiskVolume>();
            for (int i = 0; i < diskVolumeList.Count; i++)
            {
                // Volumes in the exclusion list are dropped first; the remaining ones are then
                // filtered by the host or non-host rule below.
                if (!usedDisks.Contains(diskVolumeList[i].Identifier))
                {
                    // In host mode a volume is skipped only when it has a HostUsedFlag, the flag
                    // is not "0", and it is unshared. Shared volumes stay even when in use, and
                    // volumes without the flag stay.
                    if (isHost)
                    {
                        // ホスト時の場合、Shareフラグがオフかつ未使用時は選択可能
                        if (diskVolumeList[i].ExtendedParameters.ContainsKey("HostUsedFlag")
                            && diskVolumeList[i].ExtendedParameters["HostUsedFlag"] != "0"
                            && !diskVolumeList[i].SharedFlag)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // サーバグループ・モデル時の場合、Shareフラグがオフの場合、選択不可
                        if(!diskVolumeList[i].SharedFlag){
                            continue;
                        }
                    }
                    cachlist.Add(diskVolumeList[i]);
                }
            }
            return cachlist.ToArray();
        }

        /// <summary>
        /// ディスクアレイ下のディスクボリュームのリストテーブルを初期化
        /// </summary>
        /// <param name="diskVolumeList">ディスクボリュームのリスト</param>
        /// <param name="maxRow">最大行数</param>
        /// <param name="isEdit">選択状態</param>
        /// <returns>テーブル構造</returns>
        public static TALTANORTableView InitDiskVolumeListTable(DiskVolume[] diskVolumeList, int maxRow, bool isEdit)
        {
            // Four columns matches DiskVolumeListTableModel's cases 0 to 3, and isEdit sets every
            // row's selection flags. The result is then sorted on column 0, whose sort value is
            // the volume name.
            TALTANORTableView table = InitDiskVolumeSettingTable(new List<DiskVolume>(diskVolumeList), maxRow, 4, isEdit);
            table.tableModel.Sort(0, true);
            return table;
        }

        /// <summary>
        /// ディスク情報の初期化
        /// </summary>
        /// <param name="diskVolumData">ディスク情報保存オブジェクト</param>
        /// <param name="hostDisk">ディスク情報</param>
        /// <param name="profileSource">プロファイル設定元</param>
        public static void InitEditDiskValue(Hashtable diskVolumData, HostDiskInformation hostDisk, ProfileSource profileSource)
        {
            // Hashtable.Add throws ArgumentException on a duplicate key, so diskVolumData must not
            // already contain any of the keys this method adds.
            diskVolumData.Add("diskarrayComboBox", CreateDiskComboBox(hostDisk));

            // The page size comes from the request's "maxRow" value through GetCurrentPageSize,
            // with "Operting" and "Group.Storage.PageSizes" passed as its other two arguments.
            int maxRow = TALTANORUtility.GetCurrentPageSize(HttpContext.Current.Request["maxRow"], "Operting", "Group.Storage.PageSizes");

            // The table holds just the host disk's own volume, built through the edit path so that
            // this single row is flagged.
            ZenvoNor.Model.DiskVolume[] diskVolumeList = new ZenvoNor.Model.DiskVolume[1];
            diskVolumeList[0] = hostDisk.DiskVolume;
            TALTANORTableView diskvolumeTable;
            diskvolumeTable = StorageUtility.InitDiskVolumeListTable(diskVolumeList, maxRow, true);
            diskVolumData.Add("diskvolumelisttable", diskvolumeTable);
            diskVolumData.Add("hba", hostDisk.HbaNumber);
            diskVolumData.Add("bootDevice", hostDisk.BootDevice);
            // The "lun" and "setedlun" keys are added only for a Host source, so for Group or
            // Model these keys are absent from the table. A stored -1 becomes an empty string.
            if (profileSource == ProfileSource.Host)
            {
                if (hostDisk.Lun != -1)
                {
                    diskVolumData.Add("lun", hostDisk.Lun);
                }
                else
                {
                    diskVolumData.Add("lun", "");
                }
                if (hostDisk.ConnectLun != -1)
                {
                    diskVolumData.Add("setedlun", hostDisk.ConnectLun);
                }
                else
                {
                    diskVolumData.Add("setedlun", "");
                }
            }
            // The page-size combo box is built with the same "Operting" and
            // "Group.Storage.PageSizes" arguments used to read maxRow, and the current size is
            // passed as text.
            diskVolumData.Add("rowsdata", TALTANORUtility.CreatePageSizeSelectComboBox("diskVolumeTableMaxRow", maxRow.ToString(), "Operting", "Group.Storage.PageSizes"));
            // Reads hostDisk.DiskArray.Type directly, so this method needs a non-null DiskArray on
            // hostDisk, unlike CreateDiskComboBox, which checks for null.
            diskVolumData.Add("diskarraytype", hostDisk.DiskArray.Type);
            diskVolumData.Add("storageIdentifier", HttpContext.Current.Request["storageId"]);
            // The table view is saved under the key "diskvoluemtable", spelled as shown; a later
            // lookup has to use the same string.
            TALTANORUtility.SaveDetailTableView(diskvolumeTable, "diskvoluemtable");
        }

        /// <summary>
        /// 単一ディスクアレイコンボボックスに
        /// </summary>
        /// <returns>ディスクアレイコンボボックス</returns>
        public static TALTANORMenu CreateDiskComboBox(HostDiskInformation hostDisk)
        {
            TALTANORMenu menu;
            menu = new TALTANORMenu();
            menu.id = "diskarraylist";
            menu.name = "diskarraylist";
            // Gives the same id, name and action format as InitDiskArrayList, but with at most one
            // item; a null hostDisk or a null DiskArray yields an empty menu.
            if (hostDisk != null && hostDisk.DiskArray != null)
            {
                TALTANORMenuItem menuItem;
                menuItem = new TALTANORMenuItem();
                menuItem.action = hostDisk.DiskArray.Identifier.ToString("N") + hostDisk.DiskArray.Name;
                menuItem.name = hostDisk.DiskArray.Name;
                menuItem.id = menu.id + hostDisk.DiskArray.Identifier.ToString();
                menu.Add(menuItem);
            }
            return menu;
        }

        /// <summary>
        /// ディスク情報を取得
        /// </summary>
        /// <param name="profileSource">プロファイル設定元</param>
        /// <returns>ディスク情報</returns>
        public static HostDiskInformation GetHostDisk(ProfileSource profileSource)
        {
            IGroupManager Manager;
            Manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            HostDiskInformation hostDiskInformation;
            // This placeholder, built on an empty-Guid relation, is what gets returned when
            // profileSource is anything other than Model, Group or Host.
            hostDiskInformation = new HostDiskInformation(new LogicalDiskRelation(Guid.Empty, Guid.Empty));
            switch (profileSource)
            {
                // Model and Group share the server group lookup; both lookups take the volume id
                // from "storageId" and the owner id from "id" in the request.
                case ProfileSource.Model:
                case ProfileSource.Group:
                    hostDiskInformation = Manager.GetServerGroupDiskSettingByDiskVolumeId(TALTANORUtility.StringToGuid(HttpContext.Current.Request["storageId"])
                                                                                         , TALTANORUtility.StringToGuid(HttpContext.Current.Request["id"]));
                    break;
                case ProfileSource.Host:
                    hostDiskInformation = Manager.GetHostDiskSettingByDiskVolumeId(TALTANORUtility.StringToGuid(HttpContext.Current.Request["storageId"])
                                                                                  , TALTANORUtility.StringToGuid(HttpContext.Current.Request["id"]));
                    break;
            }
            return hostDiskInformation;
        }

        /// <summary>
        /// ディスク情報を取得
        /// </summary>
        /// <param name="targetIdStr">対象IDストリング</param>
        /// <param name="profileSource">プロファイル設定元</param>
        /// <param name="modelId">モデルID</param>
        /// <returns>ディスク情報</returns>
        public static Dictionary<ProfileSource, HostDiskInformation[]> GetHostDiskInformation(string targetIdStr, ProfileSource profileSource, Guid modelId)
        {
            IGroupManager manager;
            manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            Guid targetId;
            targetId = TALTANORUtility.StringToGuid(targetIdStr);
            HostDiskInformation[] diskInfo = null;
            // Model and Group read the server group settings for targetId; Host reads host
            // settings, which also need modelId.
            switch (profileSource)
            {
                case ProfileSource.Model:
                case ProfileSource.Group:
                    diskInfo = manager.EnumerateServerGroupDiskSetting(targetId);
                    break;
                case ProfileSource.Host:
                    diskInfo = manager.EnumerateHostDiskSetting(targetId, modelId);
                    break;
            }
            // Sorting happens before grouping. Each ParentType group below therefore keeps the
            // TALTANORComparison order. A profile source other than Model, Group or Host leaves
            // diskInfo null, and this sort fails.
            Array.Sort(diskInfo, new Comparison<HostDiskInformation>(TALTANORComparison.HostDiskInformation));
            // The result always has the four keys Group, Host, Model and Unknown, each with a
            // possibly empty array, so callers can index any of them without checking.
            Dictionary<ProfileSource, HostDiskInformation[]> info;
            info = new Dictionary<ProfileSource, HostDiskInformation[]>();

            List<HostDiskInformation> groupInfo;
            groupInfo = new List<HostDiskInformation>();
            List<HostDiskInformation> modelInfo;
            modelInfo = new List<HostDiskInformation>();
            List<HostDiskInformation> hostInfo;
            hostInfo = new List<HostDiskInformation>();
            List<HostDiskInformation> unknowInfo;
            unknowInfo = new List<HostDiskInformation>();

            for (int i = 0; i < diskInfo.Length; i++)
            {
                // Entries are routed by their own ParentType, not by the requested profileSource;
                // a ParentType outside the four handled values is dropped.
                switch(diskInfo[i].ParentType)
                {
                    case ProfileSource.Group:
                        groupInfo.Add(diskInfo[i]);
                        break;
                    case ProfileSource.Host:
                        hostInfo.Add(diskInfo[i]);
                        break;
                    case ProfileSource.Model:
                        modelInfo.Add(diskInfo[i]);
                        break;
                    case ProfileSource.Unknown:
                        unknowInfo.Add(diskInfo[i]);
                        break;
                    default:
                        break;
                }
            }

            info.Add(ProfileSource.Group, groupInfo.ToArray());
            info.Add(ProfileSource.Host, hostInfo.ToArray());
            info.Add(ProfileSource.Model, modelInfo.ToArray());
            info.Add(ProfileSource.Unknown, unknowInfo.ToArray());
            return info;
        }

        /// <summary>
        /// プラットフォームにストーレジの設定情報を保存
        /// </summary>
        public static void SaveStorage(ProfileSource profileSource)
        {
            // The request fields are parallel lists: index i in "order", "bootDevice",
            // "hbanumber", "isnetapp", "netappip" and "lun" describes the volume at index i of
            // "diskvolume". Fields absent from the request stay as empty arrays.
            Guid[] diskArrays = TALTANORUtility.StringToGuidArray(HttpContext.Current.Request["diskvolume"]);
            Guid groupId = TALTANORUtility.StringToGuid(HttpContext.Current.Request["id"]);
            // 追加順序
            string[] orders = new string[0];
            string[] hbas = new string[0];
            string[] hostAddresses = new string[0];
            string[] lunes = new string[0];
            string[] bootDevices = new string[0];
            string[] isNetapps = new string[0];

            if (HttpContext.Current.Request["order"] != null)
            {
                orders = TALTANORUtility.StringSplit(HttpContext.Current.Request["order"]);
            }
            if (HttpContext.Current.Request["isnetapp"] != null)
            {
                isNetapps = TALTANORUtility.StringSplit(HttpContext.Current.Request["isnetapp"]);
            }
            if (HttpContext.Current.Request["hbanumber"] != null)
            {
                hbas = TALTANORUtility.StringSplit(HttpContext.Current.Request["hbanumber"]);
            }
            if (HttpContext.Current.Request["netappip"] != null)
            {
                hostAddresses = TALTANORUtility.StringSplit(HttpContext.Current.Request["netappip"]);
            }
            if (HttpContext.Current.Request["lun"] != null)
            {
                lunes = TALTANORUtility.StringSplit(HttpContext.Current.Request["lun"]);
            }
            if (HttpContext.Current.Request["bootDevice"] != null)
            {
                bootDevices = TALTANORUtility.StringSplit(HttpContext.Current.Request["bootDevice"]);
            }
            List<HostDiskInformation> hostDisks;
            hostDisks = new List<HostDiskInformation>();
            TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name);

            if (diskArrays != null)
            {
                for (int i = 0; i < diskArrays.Length; i++)
                {
                    // An empty order entry means the volume is left out of the saved list. For any
                    // included volume, orders, bootDevices, hbas and isNetapps must each have an
                    // entry at i, or the indexing throws.
                    if (orders[i] != "")
                    {
                        HostDiskInformation disk;
                        disk = new HostDiskInformation(new LogicalDiskRelation(Guid.Empty, Guid.Empty));
                        // The volume carries only its identifier; no other volume data is loaded
                        // before saving.
                        disk.DiskVolume = new DiskVolume();
                        disk.DiskVolume.Identifier = diskArrays[i];
                        // Int32.Parse throws FormatException when the order text is not an
                        // integer, which aborts the whole save before anything is written.
                        disk.DiskIndex = Int32.Parse(orders[i]);
                        // Only the exact value "image" marks the disk as a boot device.
                        if (bootDevices[i] == "image")
                        {
                            disk.BootDevice = true;
                        }
                        else
                        {
                            disk.BootDevice = false;
                        }
                        // The lun list may be missing entirely, since a zero length is checked, or
                        // blank at i; either case stores -1, the same value that InitEditDiskValue
                        // and the table models treat as "no LUN".
                        if (lunes.Length > 0 && lunes[i] != "")
                        {
                            disk.Lun = TALTANORUtility.ParseStringToInt(lunes[i]);
                        }
                        else
                        {
                            disk.Lun = -1;
                        }
                        string hbastr;
                        // The HBA text is URL-decoded first; "ALL" is then stored as an empty
                        // HbaNumber, which the storage tables display as Text_All with cell id
                        // "ALL".
                        hbastr = HttpUtility.UrlDecode(hbas[i]);
                        // Only the exact string "false" takes the HBA path; any other value, such
                        // as "true", takes the host address path, which needs an entry at i in
                        // "netappip".
                        if ("false".Equals(isNetapps[i]))
                        {
                            if ("ALL".Equals(hbastr))
                            {
                                disk.HbaNumber = string.Empty;
                            }
                            else
                            {
                                disk.HbaNumber = hbastr; ;
                            }
                        }
                        else
                        {
                            // An empty address is stored as null; the storage tables show
                            // Text_Unknown for a Volume-type disk whose HostAddress is null.
                            if (!string.IsNullOrEmpty(hostAddresses[i]))
                            {
                                disk.HostAddress = hostAddresses[i];
                            }
                            else
                            {
                                disk.HostAddress = null;
                            }
                        }
                        // ParentType records the source used for this save, which
                        // GetHostDiskInformation later uses to put the entry in its bucket.
                        disk.ParentType = profileSource;
                        hostDisks.Add(disk);
                    }
                }
            }

            IGroupManager Manager;
            Manager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;
            // Model and Group both save as server group settings for the request's id, and Host
            // saves host settings. For any other source nothing is written, and the list built
            // above is not used.
            switch (profileSource)
            {
                case ProfileSource.Model:
                case ProfileSource.Group:
                    Manager.UpdateServerGroupDiskSetting(groupId, hostDisks.ToArray());
                    break;
                case ProfileSource.Host:
                    Manager.UpdateHostDiskSetting(groupId, hostDisks.ToArray());
                    break;
                default :
                    break;
            }
        }

        /// <summary>
        /// サーバグループ・モデルのストレージリストテーブルを初期化
        /// </summary>
        /// <param name="ldList">ディスク情報リスト</param>
        /// <param name="column">列数</param>
        /// <returns>ストレージリストテーブル</returns>
        public static TALTANORTableView InitServerGroupStorageTable(HostDiskInformation[] ldList, int column)
        {
            TALTANORTableView tableView;
            tableView = new TALTANORTableView();
            ServerGroupStorageTableModel model;
            model = new ServerGroupStorageTableModel(column);
            // A null list leaves the model without objects, but the model is still sorted and
            // attached, so the page gets an empty table rather than null.
            if (ldList != null)
            {
                // Row ids, checked flags and objects come from the same array, so they line up by
                // index; each entry needs a non-null DiskVolume for GetRowId.
                model.SetObjects(ldList, GetRowId(ldList), IsChecked(ldList));
            }
            model.Sort(0, true);
            tableView.tableModel = model;
            return tableView;
        }

        /// <summary>
        /// ストレージリストテーブルを初期化
        /// </summary>
        /// <param name="ldList">ディスク情報リスト</param>
        /// <param name="column">列数</param>
        /// <returns>ストレージリストテーブル</returns>
        public static TALTANORTableView InitStorageTable(HostDiskInformation[] ldList, int column)
        {
            TALTANORTableView tableView;
            tableView = new TALTANORTableView();
            StorageTableModel model;
            model = new StorageTableModel(column);
            if (ldList != null)
            {
                // Same handling as InitServerGroupStorageTable, but with StorageTableModel, which
                // has an extra LUN column and orders its edit and error columns differently.
                model.SetObjects(ldList, GetRowId(ldList), IsChecked(ldList));
            }
            model.Sort(0, true);
            tableView.tableModel = model;
            return tableView;
        }

        public static bool[] IsChecked(HostDiskInformation[] ldList)
        {
            bool[] isChecked = new bool[ldList.Length];
            for (int i = 0; i < ldList.Length; i++)
            {
                // Only ErrorCode 2 marks a row as checked. The table models also treat that code
                // specially: a blank order cell, ConnectLun instead of Lun, and a cannot-edit icon
                // instead of the edit link.
                if (ldList[i].ErrorCode == 2)
                {
                    isChecked[i] = true;
                }
                else
                {
                    isChecked[i] = false;
                }
            }
            return isChecked;
        }


        /// <summary>
        /// 行ID取得
        /// </summary>
        /// <param name="ldList">ホスト一覧</param>
        /// <returns>行IDのリスト</returns>
        public static string[] GetRowId(HostDiskInformation[] ldList)
        {
            string[] ldIdStrs;
            ldIdStrs = new string[ldList.Length];
            for (int i = 0; i < ldList.Length; i++)
            {
                // Row ids use the volume's "N"-format Guid, the same form the editStorage links in
                // the table models use, so a row id and its edit link name the same volume.
                ldIdStrs[i] = ldList[i].DiskVolume.Identifier.ToString("N");
            }
            return ldIdStrs;
        }

        /// <summary>
        /// エラーコードセルを作成
        /// </summary>
        /// <param name="diskInfo">ディスク情報</param>
        /// <returns>エラーコードセル</returns>
        private static TALTANORTableCell CreateErrorCodeCell(HostDiskInformation diskInfo)
        {
            TALTANORTableCell errorCodeCell = null;
            int intCode = diskInfo.ErrorCode;
            // Codes 1 to 4 and 0 have fixed displays; any other code gets a number cell with the
            // "none" symbol and, unlike code 0, no "center" class.
            switch (intCode)
            {
                case 1:
                    errorCodeCell = TALTANORTableCell.CreateImageCell(Images.Img_BootDevice_True, "");
                    break;
                case 2:
                    errorCodeCell = TALTANORTableCell.CreateImageCell(Images.Img_Tick_Red, Messages.Text_ErrorCode_2);
                    errorCodeCell.title = Messages.Text_ErrorCode_2;
                    break;
                case 3:
                    // For code 3 the message depends on volume type: a Volume-type disk formats
                    // the message with ConnectHost, and any other type formats it with ConnectLun.
                    if (diskInfo.DiskVolume.Type == DiskVolumeType.Volume)
                    {
                        errorCodeCell = TALTANORTableCell.CreateImageCell(Images.Img_Warning, string.Format(Messages.Text_ErrorCode_3_NFS, diskInfo.ConnectHost));
                        errorCodeCell.title = string.Format(Messages.Text_ErrorCode_3_NFS, diskInfo.ConnectHost);
                    }
                    else
                    {
                        errorCodeCell = TALTANORTableCell.CreateImageCell(Images.Img_Warning, string.Format(Messages.Text_ErrorCode_3, diskInfo.ConnectLun.ToString()));
                        errorCodeCell.title = string.Format(Messages.Text_ErrorCode_3, diskInfo.ConnectLun.ToString());
                    }
                    break;
                case 4:
                    errorCodeCell = TALTANORTableCell.CreateImageCell(Images.Img_Warning, Messages.Text_ErrorCode_4);
                    errorCodeCell.title = Messages.Text_ErrorCode_4;
                    break;
                case 0:
                    errorCodeCell = TALTANORTableCell.CreateTextCell(Messages.Symbol_None);
                    errorCodeCell.css = "center";
                    break;
                default:
                    errorCodeCell = TALTANORTableCell.CreateNumberCell(Messages.Symbol_None);
                    break;
            }

            return errorCodeCell;
        }

        /// <summary>
        /// ストレージプールのTag一覧テーブルを初期化
        /// </summary>
        /// <param name="diskArray">ディスクアレイ</param>
        /// <returns>ストレージプールのTag一覧テーブル</returns>
        public static TALTANORTableView InitStoragePoolTagListTable(DiskArray diskArray, TALTANORPage page, int maxRow, int columnCount)
        {
            IStorageManager manager;
            manager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
            StoragePoolTagSummary[] storagePoolTagList;
            // Tag summaries are enumerated for the given array; a null result leaves the model
            // empty, but it is still wrapped with maxRow.
            storagePoolTagList = manager.EnumerateStoragePoolTagSummary(diskArray);
            TALTANORTableView tableView;
            tableView = new TALTANORTableView();
            StoragePooTagListTableModel model;
            // The page is kept by the model so that its column 2 can read the "Text_Format_F0"
            // local resource from it.
            model = new StoragePooTagListTableModel(page, columnCount);
            if (storagePoolTagList != null)
            {
                model.SetObjects(storagePoolTagList);
            }
            tableView = TALTANORUtility.CreateTALTANORTableView(model, maxRow);
            return tableView;
        }

        public static TALTANORTableView InitEventHistoryListTable(Guid targetId, ElementType Type, string fromPage, string parameters)
        {
            // null is passed as the request value, so only the page-size setting under "Resource"
            // and "EventHistoryListTable.PageSizes" decides maxRow, not the request.
            int maxRow = TALTANORUtility.GetCurrentPageSize(null, "Resource", "EventHistoryListTable.PageSizes");
            IJobLogManager JobLogManager;
            JobLogManager = TALTANORUtility.GetManagerByType(typeof(IJobLogManager).Name) as IJobLogManager;
            
            EventHistory[] histories = JobLogManager.EnumerateEventHistoryOfTarget(targetId, Type);
            TALTANORTableView tableView;
            tableView = new TALTANORTableView();
            EventHistoryTableModel model;
            // Four columns match EventHistoryTableModel's cases 0 to 3. fromPage and parameters
            // are placed as text inside the link script of column 0.
            model = new EventHistoryTableModel(4, fromPage, parameters);
            // Null or empty histories leave the model without objects, but the sort, view creation
            // and save below still run.
            if (histories != null && histories.Length > 0)
            {
                model.SetObjects(histories, GetEventHistoryRowlId(histories));
            }
            // The sort is on column 1, whose sort value is the accept date in ticks.
            model.Sort(1, false);
            tableView = TALTANORUtility.CreateTALTANORTableView(model,maxRow);
            // The view is saved under "eventhistorytable" before being returned.
            TALTANORUtility.SaveDetailTableView(tableView,"eventhistorytable");
            return tableView;
        }

        private static string[] GetEventHistoryRowlId(EventHistory[] eventHistoryList)
        {
            string[] rowIDs;
            rowIDs = new string[eventHistoryList.Length];
            for (int i = 0; i < eventHistoryList.Length; i++)
            {
                // Row ids use TALTANORUtility.GuidToString, while the volume tables use the "N" format
                // directly.
                rowIDs[i] = TALTANORUtility.GuidToString(eventHistoryList[i].Identifier);
            }
            return rowIDs;
        }

        public static string GetServerityToString(int severity)
        {
            // Values 0 to 11 each map to a message; any other severity leaves the initial empty
            // string. The event table sorts on this text, so severities order by their localized
            // label, not by number.
            string serverityMessage="";
            switch (severity)
            {
                case (2):
                    serverityMessage = Messages.Text_Information;
                    break;
                case (3):
                    serverityMessage = Messages.Text_DegradedOrWarning;
                    break;
                case (4):
                    serverityMessage = Messages.Text_Minor;
                    break;
                case (5):
                    serverityMessage = Messages.Text_Major;
                    break;
                case (6):
                    serverityMessage = Messages.Text_Critica;
                    break;
                case (7):
                    serverityMessage = Messages.Text_FatalOrNonRecoverable;
                    break;
                case (8):
                    serverityMessage = Messages.Text_Success;
                    break;
                case (9):
                    serverityMessage = Messages.Text_Event_Error;
                    break;
                case (10):
                    serverityMessage = Messages.Text_SecurityIssue;
                    break;
                case (11):
                    serverityMessage = Messages.Text_ServiceUnavailable;
                    break;
                case (0):
                    serverityMessage = Messages.Text_Unknown;
                    break;
                case (1):
                    serverityMessage = Messages.Text_Other;
                    break;
            }
            return serverityMessage;
        }

        /// <summary>
        /// ディスクアレイアイコンを取得
        /// </summary>
        /// <param name="summaryStatus">ディスクアレイの状態</param>
        /// <returns>アイコン</returns>
        public static string GetDiskArrayIcon(SummaryStatus summaryStatus)
        {
            // Normal is tested first, then Error, then Warning, so a status carrying both Normal
            // and Error bits shows the normal icon.
            if ((summaryStatus & SummaryStatus.Normal) == SummaryStatus.Normal)
            {
                return Images.Img_DiskArray;
            }
            else if ((summaryStatus & SummaryStatus.Error) == SummaryStatus.Error)
            {
                return Images.Img_DiskArray_Error;
            }
            else if ((summaryStatus & SummaryStatus.Warning) == SummaryStatus.Warning)
            {
                return Images.Img_DiskArray_Warning;
            }
            else
            {
                return Images.Img_DiskArray_Unknown;
            }
        }

        #region IOPS Control

        public static bool GetIOPSFlag(ZenvoNor.Model.DiskArray diskArray)
        {
            if (null != diskArray)
            {
                // Enum.TryParse is case-sensitive by default and also accepts numeric strings. On
                // failure, including a null Manufacturer, the value is explicitly reset to
                // Unknown, which never equals CALTETIX.
                ManufacturerId manufactureId = ManufacturerId.Unknown;
                if (!Enum.TryParse(diskArray.Manufacturer, out manufactureId))
                {
                    manufactureId = ManufacturerId.Unknown;
                }
                // IOPS is shown only when the manufacturer is CALTETIX and the array actually uses
                // the IOPS capability bit. A null array always gives false.
                if (manufactureId == ManufacturerId.CALTETIX 
                    && StorageCapability.IOPS == (StorageCapability.IOPS & diskArray.UsesCapability))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// ディスクボリューム一覧テーブルModel
        /// </summary>
        private class DiskVolumeListTableModel : TALTANORTableModel
        {
            /// <summary>
            /// An empty parentId gives column 0 a plain icon-and-name container; a non-empty one
            /// gives it an image link to the volume detail page, with parentId sent as both
            /// diskarrayid and parentId.
            /// </summary>
            string parentId;
            /// <summary>
            /// ディスクボリューム一覧テーブルModelのコンストラクタ
            /// </summary>
            /// <param name="columnCount">列数</param>
            public DiskVolumeListTableModel(int columnCount)
                : base(columnCount)
            {
                // The one-argument constructor sets "" so that column 0 takes the plain, non-link
                // form.
                parentId = "";
            }
            /// <summary>
            /// ディスクボリューム一覧テーブルModelのコンストラクタ
            /// </summary>
            /// <param name="columnCount">列数</param>
            public DiskVolumeListTableModel(int columnCount,string parentId)
                : base(columnCount)
            {
                this.parentId = parentId;
            }


            /// <summary>
            /// オブザーバから必要列情報を取得しセルに格納する
            /// </summary>
            /// <param name="obj">オブザーバ</param>
            /// <param name="column">任意の列</param>
            /// <returns>テーブルのセル</returns>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell cell;
                cell = new TALTANORTableCell();
                DiskVolume diskVolume;
                // Every object handed to this model must be a DiskVolume; any other type makes
                // diskVolume null, and the first member access throws.
                diskVolume = obj as DiskVolume;
                switch (column)
                {
                    // I-System01-SC-015-002-1「No」
                    case 0:
                        {
                            string diskVolumeIconPath;
                            diskVolumeIconPath = StorageUtility.GetDiskVolumeIcon(diskVolume);
                            string iconTitle = TALTANORUtility.GetResourceTooltip(diskVolume);
                            // Only the exact empty string selects the plain form; a null parentId
                            // takes the link branch, where string concatenation renders it as
                            // empty text.
                            if(parentId == ""){
                                cell.type = "container";
                                TALTANORTableCell iconCell ;
                                iconCell = new TALTANORTableCell();
                                iconCell.src = diskVolumeIconPath;
                                iconCell.alt = iconTitle;
                                iconCell.isTextOnRight = "true";
                                iconCell.type = "image";

                                TALTANORTableCell nameCell ;
                                nameCell = new TALTANORTableCell();
                                nameCell.type = "text";
                                nameCell.text = diskVolume.Name;

                                // Both branches sort column 0 by name, so the icon and link form
                                // do not affect ordering.
                                cell.SetSortValue(diskVolume.Name);
                                cell.cells = new TALTANORTableCell[] { iconCell, nameCell };
                            }else{
                                string linkUrl;
                                linkUrl = "javascript:openSettingView('Resource/Storage/DiskVolumeDetail.aspx','Resource/Storage/Action/DiskVolumeDetailAction.aspx',"
                                                        + "{parameters:{action : 'show',id :'" + diskVolume.Identifier.ToString("N") 
                                                        + "',diskarrayid:'" + parentId
                                                        +"',parentId:'" + parentId
                                                        + "'},actionParameters:{action : 'show',"
                                                        + "id :'" + diskVolume.Identifier.ToString("N") + "',diskarrayid:'" + parentId
                                                        + "',parentId:'" + parentId + "'}})";
                                cell = TALTANORTableCell.CreateImageLinkCell(diskVolume.Name, linkUrl, diskVolumeIconPath,iconTitle);
                                cell.SetSortValue(diskVolume.Name);
                            }
                            // The cell id is the same "N"-format Guid that GetRowId gives this
                            // row.
                            cell.id = diskVolume.Identifier.ToString("N");
                            break;
                        }
                    case 1:
                        {
                            cell.type = "number";
                            cell.text = diskVolume.Number.ToString();
                            // The sort uses the numeric Number, so 10 sorts after 9 rather than
                            // after 1.
                            cell.SetSortValue(diskVolume.Number);
                            break;
                        }
                    case 2:
                        {
                            cell.type = "text";
                            if (diskVolume.SharedFlag)
                            {
                                cell.text = Messages.Text_Shared;
                            }
                            else
                            {
                                cell.text = Messages.Text_UnShared;
                            }
                            // The sort value is bool.ToString(), "True" or "False", so ordering
                            // follows those words rather than the localized shared or unshared
                            // text.
                            cell.SetSortValue(diskVolume.SharedFlag.ToString());
                            break;
                        }
                    case 3:
                        {
                            // A HostUsedFlag of "1" shows in use and any other present value shows
                            // unused; a missing flag or null ExtendedParameters gives an empty
                            // cell. The raw flag text is the sort value.
                            if (diskVolume.ExtendedParameters != null && diskVolume.ExtendedParameters.ContainsKey("HostUsedFlag"))
                            {
                                if (diskVolume.ExtendedParameters["HostUsedFlag"].Equals("1"))
                                {
                                    cell = TALTANORTableCell.CreateTextCell(Messages.Text_InUse);
                                }
                                else
                                {
                                    cell = TALTANORTableCell.CreateTextCell(Messages.Text_Unused);
                                }
                                cell.SetSortValue(diskVolume.ExtendedParameters["HostUsedFlag"]);
                            }
                            else
                            {
                                cell = TALTANORTableCell.CreateTextCell("");
                                cell.SetSortValue("");
                            }
                            break;
                        }
                }

                // A column number outside 0 to 3 returns the blank cell created at the top.
                return cell;
            }

        }

        /// <summary>
        /// Renders DiskVolumeDetail rows across nine columns, 0 to 8. In the link form of column 0,
        /// diskarrayid comes from the volume's own DiskArrayId rather than from parentId.
        /// </summary>
        private class DiskVolumeDetailListTableModel : TALTANORTableModel
        {
            string parentId;
            /// <summary>
            /// ディスクボリューム一覧テーブルModelのコンストラクタ
            /// </summary>
            /// <param name="columnCount">列数</param>
            public DiskVolumeDetailListTableModel(int columnCount)
                : base(columnCount)
            {
                this.parentId = "";
            }
            /// <summary>
            /// ディスクボリューム一覧テーブルModelのコンストラクタ
            /// </summary>
            /// <param name="columnCount">列数</param>
            public DiskVolumeDetailListTableModel(int columnCount, string parentId)
                : base(columnCount)
            {
                this.parentId = parentId;
            }


            /// <summary>
            /// オブザーバから必要列情報を取得しセルに格納する
            /// </summary>
            /// <param name="obj">オブザーバ</param>
            /// <param name="column">任意の列</param>
            /// <returns>テーブルのセル</returns>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell cell;
                cell = new TALTANORTableCell();
                DiskVolumeDetail diskVolumeDetail;
                diskVolumeDetail = obj as DiskVolumeDetail;
                switch (column)
                {
                    // I-System01-SC-015-002-1「No」
                    case 0:
                        {
                            string diskVolumeIconPath;
                            diskVolumeIconPath = StorageUtility.GetDiskVolumeIcon(diskVolumeDetail);
                            string iconTitle = TALTANORUtility.GetResourceTooltip(diskVolumeDetail);
                            // As in DiskVolumeListTableModel, only an exact empty parentId selects
                            // the plain icon-and-name container.
                            if (parentId == "")
                            {
                                cell.type = "container";
                                TALTANORTableCell iconCell;
                                iconCell = new TALTANORTableCell();
                                iconCell.src = diskVolumeIconPath;
                                iconCell.alt = iconTitle;
                                iconCell.isTextOnRight = "true";
                                iconCell.type = "image";

                                TALTANORTableCell nameCell;
                                nameCell = new TALTANORTableCell();
                                nameCell.type = "text";
                                nameCell.text = diskVolumeDetail.Name;

                                cell.SetSortValue(diskVolumeDetail.Name);
                                cell.cells = new TALTANORTableCell[] { iconCell, nameCell };
                            }
                            else
                            {
                                string linkUrl;
                                linkUrl = "javascript:openSettingView('Resource/Storage/DiskVolumeDetail.aspx','Resource/Storage/Action/DiskVolumeDetailAction.aspx',"
                                                        + "{parameters:{action : 'show',id :'" + diskVolumeDetail.Identifier.ToString("N")
                                                        + "',diskarrayid:'" + diskVolumeDetail.DiskArrayId.ToString("N")
                                                        + "',parentId:'" + parentId
                                                        + "'},actionParameters:{action : 'show',"
                                                        + "id :'" + diskVolumeDetail.Identifier.ToString("N") + "',diskarrayid:'" + diskVolumeDetail.DiskArrayId.ToString("N")
                                                        + "',parentId:'" + parentId + "'}})";
                                cell = TALTANORTableCell.CreateImageLinkCell(diskVolumeDetail.Name, linkUrl, diskVolumeIconPath, iconTitle);
                                cell.SetSortValue(diskVolumeDetail.Name);
                            }
                            cell.id = diskVolumeDetail.Identifier.ToString("N");
                            break;
                        }
                    case 1:
                        {
                            // The extended id, when present, is appended in parentheses: UniqueId
                            // "U1" with ExtendedUniqueId "X9" gives "U1(X9)". That combined text
                            // is the cell text, its second argument and the sort value.
                            string uniqueId = diskVolumeDetail.UniqueId;
                            if(!string.IsNullOrEmpty(diskVolumeDetail.ExtendedUniqueId)){
                                uniqueId = uniqueId + "(" + diskVolumeDetail.ExtendedUniqueId + ")";
                            }
                            cell = TALTANORTableCell.CreateTextCell(uniqueId, uniqueId);
                            cell.SetSortValue(uniqueId);
                            break;
                        }
                    case 2:
                        {
                            string linkUrl;
                            // Links the pool column to the storage pool detail page, using
                            // StoragePoolId in "N" format and passing this model's parentId
                            // unchanged.
                            linkUrl = "javascript:openSettingView('Resource/Storage/StoragePoolDetail.aspx','Resource/Storage/Action/StoragePoolDetailAction.aspx',"
                                                    + "{parameters:{action : 'show',id :'" + diskVolumeDetail.StoragePoolId.ToString("N")
                                                   + "',parentId:'" + parentId
                                                   + "'},actionParameters:{action : 'show',"
                                                   + "id :'" + diskVolumeDetail.StoragePoolId.ToString("N")
                                                    + "',parentId:'" + parentId + "'}})";
                            string title = diskVolumeDetail.StoragePoolName;
                            cell = TALTANORTableCell.CreateLinkCell(title, linkUrl);
                            cell.title = title;
                            cell.SetSortValue(title);
                            break;
                        }
                    case 3:
                        {
                            cell.type = "number";
                            cell.text = diskVolumeDetail.Number.ToString();
                            cell.SetSortValue(diskVolumeDetail.Number);
                            break;
                        }
                    case 4:
                        {
                            cell.type = "text";
                            if (diskVolumeDetail.SharedFlag)
                            {
                                cell.text = Messages.Text_Shared;
                            }
                            else
                            {
                                cell.text = Messages.Text_UnShared;
                            }
                            cell.SetSortValue(diskVolumeDetail.SharedFlag.ToString());
                            break;
                        }
                    case 5:
                        {
                            if (diskVolumeDetail.ExtendedParameters != null && diskVolumeDetail.ExtendedParameters.ContainsKey("HostUsedFlag"))
                            {
                                if (diskVolumeDetail.ExtendedParameters["HostUsedFlag"].Equals("1"))
                                {
                                    cell = TALTANORTableCell.CreateTextCell(Messages.Text_InUse);
                                }
                                else
                                {
                                    cell = TALTANORTableCell.CreateTextCell(Messages.Text_Unused);
                                }
                                cell.SetSortValue(diskVolumeDetail.ExtendedParameters["HostUsedFlag"]);
                            }
                            else
                            {
                                cell = TALTANORTableCell.CreateTextCell("");
                                cell.SetSortValue("");
                            }
                            break;
                        }
                    case 6:
                        {
                            cell.type = "number";
                            // The displayed text uses the TB, GB or MB form, but the sort uses the
                            // raw Size, so 1.5 TB sorts above 900 GB even though "1.5" is the
                            // smaller number.
                            cell.text = StorageUtility.GetOptimizedSizeAndUnits(diskVolumeDetail.Size);
                            cell.SetSortValue(diskVolumeDetail.Size);
                            break;
                        }
                    //ID:I-System01-SC-015-010-1 Tag列
                    case 7:
                        {
                            // The tag is the text, tooltip and sort value.
                            cell.text = diskVolumeDetail.Tag;
                            cell.title = diskVolumeDetail.Tag;
                            cell.SetSortValue(diskVolumeDetail.Tag);
                            break;
                        }
                    // I-System01-SC-015-002-1 「Property」
                    case 8:
                        {
                            cell.type = "image";
                            // The property column opens editDiskVolume with the "N"-format id and
                            // sets no sort value.
                            cell.onclick = "javascript:editDiskVolume('" + diskVolumeDetail.Identifier.ToString("N") + "')";
                            cell.src = Images.Img_Property;
                            cell.alt = Messages.Text_Property;
                            break;
                        }
                }

                return cell;
            }
        }

        /// <summary>
        /// ストレージプール情報Model
        /// </summary>
        private class StoragePoolInfoModel : TALTANORObjectTableModel
        {
            /// <summary>
            /// Set once in the constructor; when true, ConvertToRows appends the five IOPS rows
            /// after the tag hint row.
            /// </summary>
            bool iopsflag;
            /// <summary>
            ///  ストレージプール情報Modelのコンストラクタ
            /// </summary>
            /// <param name="iopsFlag">IOPS機能フラグ</param>
            public StoragePoolInfoModel(bool iopsFlag)
            {
                iopsflag = iopsFlag;
            }

            /// <summary>
            /// オブザーバから必要列情報を取得しセルに格納する
            /// </summary>
            /// <param name="obj">オブザーバ</param>
            /// <returns>テーブルの列</returns>
            public override TALTANORTableRow[] ConvertToRows(object obj)
            {
                // ストレージプールの場合
                if (obj is StoragePool)
                {

                    StoragePool storagePool;
                    storagePool = obj as StoragePool;

                    List<TALTANORTableCell> cells;
                    cells = new List<TALTANORTableCell>();
                    List<TALTANORTableRow> rows;
                    rows = new List<TALTANORTableRow>();

                    
                    // ディスクアレイ
                    TALTANORTableCell diskArrayHeadCell;
                    diskArrayHeadCell = TALTANORTableCell.CreateTextCell(Messages.Text_DiskArray);
                    diskArrayHeadCell.width = "40%";
                    cells.Add(diskArrayHeadCell);

                    TALTANORTableCell diskArrayValueCell;
                    diskArrayValueCell = TALTANORTableCell.CreateTextCell(storagePool.DiskArrayName);
                    diskArrayValueCell.width = "60%";
                    cells.Add(diskArrayValueCell);

                    TALTANORTableRow diskArrayRow;
                    diskArrayRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                    rows.Add(diskArrayRow);

                    // ストレージプール名
                    TALTANORTableRow poolNameRow;
                    poolNameRow = TALTANORTableRow.CreatTextRow(Messages.Text_StoragePoolName, storagePool.Name);
                    rows.Add(poolNameRow);

                    // RAIDタイプ
                    TALTANORTableRow raidTypeRow;
                    raidTypeRow = TALTANORTableRow.CreatTextRow(Messages.Text_StoragePoolRaid, storagePool.RaidType);
                    rows.Add(raidTypeRow);

                    // ディスクタイプ
                    TALTANORTableRow diskTypeRow;
                    diskTypeRow = TALTANORTableRow.CreatTextRow(Messages.Text_Type2, storagePool.DiskStandardType);
                    rows.Add(diskTypeRow);

                    // 割り当て上限容量
                    TALTANORTableRow limitRow;
                    limitRow = TALTANORTableRow.CreatTextRow(Messages.Text_LimitSize, StorageUtility.GetOptimizedSizeAndUnits(storagePool.Size));
                    rows.Add(limitRow);

                    // プログレスバー作成
                    float allocatedRate;
                    // GetRatePercent gives the allocated percentage of Usage over Size; this bar
                    // always uses the fixed colour "#00BFFF" and shows the rate label, with no
                    // 60/80/100 colouring.
                    allocatedRate = TALTANORUtility.GetRatePercent(storagePool.Usage, storagePool.Size);
                    string allocatedUsedsize;
                    allocatedUsedsize = StorageUtility.GetOptimizedSizeAndUnits(storagePool.Usage);

                    TALTANORTableCell allocatedHeadCell;
                    allocatedHeadCell = TALTANORTableCell.CreateTextCell(Messages.Text_AllocatedSize);
                    cells.Add(allocatedHeadCell);

                    TALTANORTableCell allocatedProgressbar;
                    allocatedProgressbar = TALTANORTableCell.CreateProgressCell(string.Format(Messages.Text_Format_F0, allocatedRate), 50, allocatedUsedsize, "#00BFFF",
                        string.Format(Messages.Text_Format_F0, allocatedRate));
                    cells.Add(allocatedProgressbar);
 

                    TALTANORTableRow allocatedProgressbarRow;
                    allocatedProgressbarRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                    rows.Add(allocatedProgressbarRow);

                    // ストレージプール実容量
                    TALTANORTableRow realSizeRow;
                    realSizeRow = TALTANORTableRow.CreatTextRow(Messages.Text_PhysicsVolume, StorageUtility.GetOptimizedSizeAndUnits(storagePool.PhysicalSize));
                    rows.Add(realSizeRow);

                    // 実際の使用容量
                    string realConsumedSize;
                    // プログレスバー作成
                    float realConsumedRate;
                   
                    // The real-consumed bar measures ConsumedSize against PhysicalSize and goes
                    // through CreateProgressCell with Positive, so 85% consumed shows red and 65%
                    // yellow.
                    realConsumedRate = TALTANORUtility.GetRatePercent(storagePool.ConsumedSize, storagePool.PhysicalSize);
                    realConsumedSize = StorageUtility.GetOptimizedSizeAndUnits(storagePool.ConsumedSize);

                    TALTANORTableCell realConsumedHeadCell;
                    realConsumedHeadCell = TALTANORTableCell.CreateTextCell(Messages.Text_RealUsage);
                    cells.Add(realConsumedHeadCell);

                    TALTANORTableCell realConsumedProgressbar;
                    realConsumedProgressbar = StorageUtility.CreateProgressCell(realConsumedRate, realConsumedSize, Vector.Positive);
                    cells.Add(realConsumedProgressbar);

                    TALTANORTableRow realConsumedProgressbarRow;
                    realConsumedProgressbarRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                    rows.Add(realConsumedProgressbarRow);
  

                    // ディスクボリューム一数
                    TALTANORTableRow volumeNumberRow;
                    // The volume count is shown as plain text, not as a number cell.
                    volumeNumberRow = TALTANORTableRow.CreatTextRow(Messages.Text_DiskVolumeNumber, storagePool.DiskVolumeCount.ToString());
                    rows.Add(volumeNumberRow);

                    // Tag輸入框
                    rows.Add(StorageUtility.GetTagRow("editstoragepool_tag_input_id", storagePool.Tag));
                    // Tag輸入欄説明
                    rows.Add(StorageUtility.GetTagHintDiscription());

                    // The IOPS rows use "editstoragepool_" ids and are appended in the order
                    // guide, control checkboxes, totals, threshold, initial values; the
                    // initial-value row gets the "storagepool" label.
                    if (iopsflag == true)
                    {
                        // IOPS制御
                        rows.Add(StorageUtility.GetIOPSGuidRow("editstoragepool_iopsguid_input_id", storagePool.IOPSGuide.ToString()));
                        // IOPS制御 チェックボックス
                        rows.Add(StorageUtility.GetIOPSControlRow("editstoragepool_iopscontrol_input_id", storagePool.LimitEnable, storagePool.ReservationEnable));
                        // IOPS合計値
                        rows.Add(StorageUtility.GetIOPSTotalRow("editstoragepool_iopstotal_input_id", storagePool.TotalLimit, storagePool.TotalReservation));
                        // IOPS予約閾値
                        rows.Add(StorageUtility.GetIOPSReservationThresholdRow("editstoragepool_iopsthreshold_input_id", storagePool.ReservationControlThreshold.ToString()));
                        // IOPSボリューム初期値
                        rows.Add(StorageUtility.GetIOPSVolumeInitialValueRow("editstoragepool_limitinitial_input_id", "editstoragepool_reservationinitial_input_id", "editstoragepool_initial_input_id", storagePool.LimitDefault.ToString(), storagePool.ReservationDefault.ToString(), "storagepool"));

                    }

                    return rows.ToArray();
                }
                else
                {
                    return new TALTANORTableRow[0];
                }
            }
        }


        /// <summary>
        /// ディスクボリューム情報Model
        /// </summary>
        private class DiskVolumeInfoModel : TALTANORObjectTableModel
        {
            bool iopsflag;
            /// <summary>
            /// ディスクボリューム情報Modelのコンストラクタ
            /// </summary>
            /// <param name="iopsFlag">IOPS機能フラグ</param>
            public DiskVolumeInfoModel(bool iopsFlag)
            {
                iopsflag = iopsFlag;
            }

            /// <summary>
            /// オブザーバから必要列情報を取得しセルに格納する
            /// </summary>
            /// <param name="obj">オブザーバ</param>
            /// <returns>テーブルの列</returns>
            public override TALTANORTableRow[] ConvertToRows(object obj)
            {
                // ディスクボリュームの場合
                if (obj is DiskVolumeDetail)
                {
                    DiskVolumeDetail diskvolumeDetail = obj as DiskVolumeDetail;
                    List<TALTANORTableCell> cells = new List<TALTANORTableCell>();
                    List<TALTANORTableRow> rows = new List<TALTANORTableRow>();

                    // ディスクアレイ
                    TALTANORTableCell diskArrayHeadCell;
                    diskArrayHeadCell = TALTANORTableCell.CreateTextCell(Messages.Text_DiskArray);
                    diskArrayHeadCell.width = "35%";
                    cells.Add(diskArrayHeadCell);

                    TALTANORTableCell diskArrayValueCell;
                    diskArrayValueCell = TALTANORTableCell.CreateTextCell(diskvolumeDetail.DiskArrayName);
                    diskArrayValueCell.width = "65%";
                    cells.Add(diskArrayValueCell);

                    TALTANORTableRow diskArrayRow;
                    diskArrayRow = TALTANORUtility.CreateTALTANORTableRow(cells);
                    rows.Add(diskArrayRow);

                    // ストレージプール名
                    TALTANORTableRow poolNameRow;
                    poolNameRow = TALTANORTableRow.CreatTextRow(Messages.Text_StoragePoolName, diskvolumeDetail.StoragePoolName);
                    rows.Add(poolNameRow);

                    // DVの番号
                    TALTANORTableRow numberRow;
                    numberRow = TALTANORTableRow.CreatTextRow(Messages.Text_DiskVolumeNumber2, diskvolumeDetail.Number.ToString());
                    rows.Add(numberRow);

                    // 一意識別名
                    TALTANORTableRow uniqueIDRow;
                    uniqueIDRow = TALTANORTableRow.CreatTextRow(Messages.Text_SerialNumber, diskvolumeDetail.UniqueId);
                    rows.Add(uniqueIDRow);


                    IStorageManager manage;
                    // The manager is looked up and the array detail fetched on each conversion,
                    // because the name and size rows depend on the array's Type.
                    manage = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
                    ZenvoNor.Model.DiskArrayDetail diskarray;
                    diskarray = manage.GetDiskArrayDetail(diskvolumeDetail.DiskArrayId);

                    // ディスクボリューム名
                    if (diskarray != null)
                    {
                        // The five listed type strings, compared ignoring case, make the name
                        // editable through GetVolumeNameRow; any other type shows the name as
                        // read-only text.
                        if ("iStorage".Equals(diskarray.Type, StringComparison.OrdinalIgnoreCase)
                            || "SeldaTor".Equals(diskarray.Type, StringComparison.OrdinalIgnoreCase)
                            || "CLARiX".Equals(diskarray.Type, StringComparison.OrdinalIgnoreCase)
                            || "CLARiiON".Equals(diskarray.Type, StringComparison.OrdinalIgnoreCase)
                            || "SMI-S".Equals(diskarray.Type, StringComparison.OrdinalIgnoreCase))
                        {
                            rows.Add(StorageUtility.GetVolumeNameRow("editdiskvolume_volumename_input_id", diskvolumeDetail.Name));
                        }
                        else
                        {
                            TALTANORTableRow volumeNameRow = TALTANORTableRow.CreatTextRow(Messages.Text_DiskVolumeName, diskvolumeDetail.Name);
                            rows.Add(volumeNameRow);
                        }

                    }

                    // ディスクボリュームの共有状態
                    string sharedStatus = ""; ;
                    if (diskvolumeDetail.SharedFlag)
                    {
                        sharedStatus = Messages.Text_Shared;
                    }
                    else
                    {
                        sharedStatus = Messages.Text_UnShared;
                    }
                    TALTANORTableRow sharedStatusRow;
                    sharedStatusRow = TALTANORTableRow.CreatTextRow(Messages.Text_ShareStatus, sharedStatus);
                    rows.Add(sharedStatusRow);

                    // ディスクボリュームのの使用状態
                    TALTANORTableRow useStatusRow = null;
                    string useStatus=""; 
                    // The usage text follows the same rule as the list tables ("1" means in use,
                    // other values unused), but here the row is still added with empty text when
                    // the flag is missing.
                    if (diskvolumeDetail.ExtendedParameters != null && diskvolumeDetail.ExtendedParameters.ContainsKey("HostUsedFlag"))
                    {
                        if (diskvolumeDetail.ExtendedParameters["HostUsedFlag"].Equals("1"))
                        {
                            useStatus = Messages.Text_InUse;
                        }
                        else
                        {
                            useStatus = Messages.Text_Unused;
                        }
                    }

                    useStatusRow = TALTANORTableRow.CreatTextRow(Messages.Text_UsageStatus, useStatus);
                    rows.Add(useStatusRow);

                    // 容量
                    if(diskarray != null && "SMI-S".Equals(diskarray.Type, StringComparison.OrdinalIgnoreCase)){
                        rows.Add(StorageUtility.GetVolumeSizeRow("editdiskvolume_volumesize_input_id", (diskvolumeDetail.Size/1024).ToString()));
                    }else{
                        TALTANORTableRow sizeRow;
                        sizeRow = TALTANORTableRow.CreatTextRow(Messages.Text_Size, (diskvolumeDetail.Size/1024).ToString() + Messages.Text_Unit_GB);
                        rows.Add(sizeRow);
                    }

                    // Tag輸入框
                    rows.Add(StorageUtility.GetTagRow("editdiskvolume_tag_input_id", diskvolumeDetail.Tag));
                    // Tag輸入欄説明
                    rows.Add(StorageUtility.GetTagHintDiscription());

                    // Disk volumes show their own Limit and Reservation (a "0" shows as blank)
                    // under the "diskvolume" label. The row label id is "initial_input_id",
                    // without the "editdiskvolume_" prefix its two inputs use.
                    if (iopsflag == true)
                    {
                        // IOPS制御 最大値
                        rows.Add(StorageUtility.GetIOPSVolumeInitialValueRow("editdiskvolume_limitinitial_input_id", "editdiskvolume_reservationinitial_input_id", "initial_input_id", diskvolumeDetail.Limit.ToString(), diskvolumeDetail.Reservation.ToString(), "diskvolume"));
                        // IOPS制御 制御ログ出力
                        rows.Add(StorageUtility.GetIOPSLimitControlRecordRow("editdiskvolume_iopsrecord_id", diskvolumeDetail.LimitReport));
                    }
                    return rows.ToArray();
                }
                else
                {
                    return new TALTANORTableRow[0];
                }
            }
        }

        /// <summary>
        /// データストアテーブル
        /// </summary>
        private class VMFSInfoTableModel : TALTANORTableModel
        {
            /// <summary>
            /// Counts conversions of column 7 to build the onclick argument "datastoretable_row_" +
            /// i. It matches the positional ids from GetDatastoreRowId only while column 7 is
            /// converted once per row, in the same order those ids were generated.
            /// </summary>
            int i;
            /// <summary>
            /// データストアテーブルModelコンストラクタ
            /// </summary>
            /// <param name="columnCount">列数</param>
            public VMFSInfoTableModel(int columnCount)
                : base(columnCount)
            {
            }

            /// <summary>
            /// オブザーバから必要列情報を取得しセルに格納する
            /// </summary>
            /// <param name="obj">オブザーバ</param>
            /// <param name="column">任意の列</param>
            /// <returns>テーブルの列</returns>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell fschildCell = null;
                DatastoreDetail fsde;
                // Each object must be a DatastoreDetail, and its DatastoreSetting must be
                // non-null, since the name and priority columns read it unconditionally. The
                // Datastore partition may be null, which the size and usage columns handle.
                fsde = obj as DatastoreDetail;

                DiskPartition fschild;
                fschild = fsde.Datastore;
                DatastoreSetting fssetting;
                fssetting = fsde.DatastoreSetting;
                switch (column)
                {
                    // データストア名
                    case 0:
                        fschildCell = TALTANORTableCell.CreateTextCell(fssetting.Name);
                        fschildCell.title = fssetting.Name;
                        // The name is URL-encoded into displayValue, while the text and tooltip
                        // keep it unencoded.
                        fschildCell.displayValue = HttpUtility.UrlEncode(fssetting.Name);
                        fschildCell.SetSortValue(fssetting.Name);
                        break;
                    // 総容量
                    case 1:
                        // A missing partition or a negative size shows the "none" symbol and sorts
                        // as -1, below any real size.
                        if (fschild == null || fschild.Size < 0)
                        {
                            fschildCell = TALTANORTableCell.CreateNumberCell(Messages.Symbol_None);
                            fschildCell.SetSortValue(Convert.ToDouble(-1));
                        }
                        else
                        {
                            double size;
                            // Size is divided by 1024.0 and shown with two decimals, for example
                            // 2048 gives "2.00" and 1536 gives "1.50", with the unrounded double
                            // as the sort value.
                            size = fschild.Size / 1024.0;
                            fschildCell = TALTANORTableCell.CreateNumberCell(size.ToString("F2"));
                            fschildCell.SetSortValue(size);
                        }
                        break;
                    // 空き容量 / 総容量
                    case 2:
                        string desiredMax;
                        // DesiredMax is shown after a slash; a missing partition or a negative
                        // value shows the "none" symbol in its place.
                        desiredMax = (fschild == null || fschild.DesiredMax < 0) ?
                                     Messages.Symbol_None : fschild.DesiredMax.ToString();

                        // A size of zero is excluded here as well as negative values, which keeps
                        // the percentage division below from dividing by zero.
                        if (fschild == null || fschild.Size <= 0 || fschild.Usage < 0)
                        {
                            fschildCell = TALTANORTableCell.CreateNumberCell(Messages.Symbol_None + Messages.Symbol_Slash + desiredMax);
                            fschildCell.SetSortValue(Convert.ToDouble(-1));
                        }
                        else
                        {
                            double usage;
                            // Usage is a percentage of Size: Usage 300 and Size 1200 give 25,
                            // shown as "25" + slash + desiredMax, and sorted by the unrounded
                            // value.
                            usage = (double)(fschild.Usage * 100) / (double)fschild.Size;
                            fschildCell = TALTANORTableCell.CreateNumberCell(usage.ToString("F0") + Messages.Symbol_Slash + desiredMax);
                            fschildCell.SetSortValue(usage);
                        }
                        break;
                    // VM数 / 最大数
                    case 3:
                        string capacity;
                        capacity = (fschild == null || fschild.Capacity < 0) ?
                                    Messages.Symbol_None : fschild.Capacity.ToString();
                            
                        // A negative VM count shows the "none" symbol and sorts as -1; Capacity
                        // after the slash has its own "none" rule.
                        if (fsde.VMCount < 0)
                        {
                            fschildCell = TALTANORTableCell.CreateNumberCell(Messages.Symbol_None + Messages.Symbol_Slash + capacity);
                            fschildCell.SetSortValue(-1);
                        }
                        else
                        {
                            fschildCell = TALTANORTableCell.CreateNumberCell(fsde.VMCount.ToString() + Messages.Symbol_Slash + capacity);
                            fschildCell.SetSortValue(fsde.VMCount);
                        }
                        break;
                    // 優先度
                    case 4:
                        // A priority of zero or less means unset and sorts as -1, below the 1–10
                        // priorities offered by CreatePriorityCombox.
                        if (fssetting.Priority <= 0)
                        {
                            fschildCell = TALTANORTableCell.CreateNumberCell(Messages.Symbol_None);
                            fschildCell.SetSortValue(-1);
                        }
                        else
                        {
                            fschildCell = TALTANORTableCell.CreateNumberCell(fssetting.Priority.ToString());
                            fschildCell.SetSortValue(fssetting.Priority);
                        }

                        break;
                    // 配置先候補
                    case 5:
                        // Candidates sort as 1 and others as -1, so sorting this column groups
                        // candidate datastores together.
                        if (fssetting.CandidateFlag)
                        {
                            fschildCell = TALTANORTableCell.CreateImageCell(Images.Img_Snapshot_Current, "");
                            fschildCell.SetSortValue(1);
                        }
                        else
                        {
                            fschildCell = TALTANORTableCell.CreateTextCell("");
                            fschildCell.SetSortValue(-1);
                        }
                        break;
                    //  :Data store一覧設定元表示
                    case 6:
                        string source;
                        // The localized source text is both shown and used for sorting.
                        source = StorageUtility.GetDatastoreSettingSource(fssetting.Source);
                        fschildCell = TALTANORTableCell.CreateTextCell(source);
                        fschildCell.SetSortValue(source);
                        break;
                    //  プロパティ
                    case 7:
                        fschildCell = TALTANORTableCell.CreateImageCell(Images.Img_Property, Messages.Text_Property);
                        // The counter is read before being incremented, so the first conversion
                        // links row 0.
                        fschildCell.onclick = "javascript:openDatastoreSetting( 'datastoretable_row_" + i.ToString() + "')";
                        ++i;
                        break;
                }
                return fschildCell;
            }

        }

        /// <summary>
        /// サーバグループ・モデルのストレージリストテーブルModel
        /// </summary>
        private class StorageTableModel : TALTANORTableModel
        {
            /// <summary>
            /// サーバグループ・モデルのストレージリストテーブルModelコンストラクタ
            /// </summary>
            /// <param name="columnCount">列数</param>
            public StorageTableModel(int columnCount)
                : base(columnCount)
            {
            }

            /// <summary>
            /// オブザーバから必要列情報を取得しセルに格納する
            /// </summary>
            /// <param name="obj">オブザーバ</param>
            /// <param name="column">任意の列</param>
            /// <returns>テーブルの列</returns>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell cell;
                cell = new TALTANORTableCell();
                HostDiskInformation diskInfo;
                diskInfo = obj as HostDiskInformation;
                // Renders HostDiskInformation across eleven columns, 0 to 10: order, boot, LUN,
                // array, volume, shared, HBA, host address, error code, edit, and a final cell set
                // only for one array type.
                switch (column)
                {
                    case 0:
                        // Rows with ErrorCode 2 show a blank order and sort as Int32.MaxValue, so
                        // in ascending order they come after every row with a real DiskIndex.
                        if (diskInfo.ErrorCode != 2)
                        {
                            cell = TALTANORTableCell.CreateNumberCell(diskInfo.DiskIndex.ToString());
                            cell.SetSortValue(diskInfo.DiskIndex);
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell("");
                            cell.SetSortValue(Int32.MaxValue);
                        }
                        break;
                    case 1:
                        cell = diskInfo.BootDevice ? TALTANORTableCell.CreateImageCell(Images.Img_BootDevice_True, "") : TALTANORTableCell.CreateTextCell("");
                        break;
                    case 2:
                        string lun = "";
                        // An ErrorCode 2 row shows ConnectLun instead of the configured Lun; in
                        // either case -1 is shown as blank.
                        if (diskInfo.ErrorCode != 2)
                        {
                            if (diskInfo.Lun != -1)
                            {
                                lun = diskInfo.Lun.ToString();
                            }
                        }
                        else
                        {
                            if (diskInfo.ConnectLun != -1)
                            {
                                lun = diskInfo.ConnectLun.ToString();
                            }
                        }
                        cell = TALTANORTableCell.CreateNumberCell(lun);
                        break;
                    case 3:
                        // A null DiskArray gives empty text and a null cell id; otherwise the cell
                        // id is the array's hyphenated Guid.
                        string diskArray = null;
                        string id = null;
                        if (diskInfo.DiskArray != null)
                        {
                            diskArray = diskInfo.DiskArray.Name;
                            id = diskInfo.DiskArray.Identifier.ToString();
                            cell.title = diskArray;
                        }
                        else
                        {
                            diskArray = "";
                        }
                        cell = TALTANORTableCell.CreateTextCell(diskArray);
                        cell.id = id;
                        break;
                    case 4:
                        string diskVolume = null;
                        if (diskInfo.DiskVolume != null)
                        {
                            diskVolume = diskInfo.DiskVolume.Name;
                        }
                        else
                        {
                            diskVolume = "";
                        }
                        cell = TALTANORTableCell.CreateTextCell(diskVolume);
                        cell.title = diskVolume;
                        break;
                    case 5:
                        string sharedStatus = null;
                        // A null DiskVolume shows empty text instead of the shared state.
                        if (diskInfo.DiskVolume != null)
                        {
                            if (diskInfo.DiskVolume.SharedFlag)
                            {
                                sharedStatus = Messages.Text_Shared;
                            }
                            else
                            {
                                sharedStatus = Messages.Text_UnShared;
                            }
                        }
                        else
                        {
                            sharedStatus = "";
                        }
                        cell = TALTANORTableCell.CreateTextCell(sharedStatus);
                        break;
                    case 6:
                        // Reads DiskVolume.Type, so every row needs a non-null DiskVolume here.
                        // Volume-type disks and ErrorCode 2 rows get empty text with id "ALL"; an
                        // empty HbaNumber shows Text_All with id "ALL", the value SaveStorage
                        // turns back into an empty HbaNumber.
                        if (diskInfo.ErrorCode != 2 && diskInfo.DiskVolume.Type != DiskVolumeType.Volume)
                        {
                            if (string.IsNullOrEmpty(diskInfo.HbaNumber))
                            {
                                cell = TALTANORTableCell.CreateTextCell(Messages.Text_All);
                                cell.id = "ALL";
                            }
                            else
                            {
                                cell = TALTANORTableCell.CreateTextCell(diskInfo.HbaNumber);
                                cell.id = diskInfo.HbaNumber;
                                cell.title = diskInfo.HbaNumber;
                            }
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell("");
                            cell.id = "ALL";
                        }
                        break;
                    case 7:
                        // Only Volume-type disks show a host address; a null address shows
                        // Text_Unknown, with the volume's hyphenated Guid as the cell id.
                        if (diskInfo.DiskVolume.Type == DiskVolumeType.Volume)
                        {
                            if (diskInfo.HostAddress != null)
                            {
                                cell = TALTANORTableCell.CreateTextCell(diskInfo.HostAddress);
                                cell.title = diskInfo.HostAddress;
                            }
                            else
                            {
                                cell = TALTANORTableCell.CreateTextCell(Messages.Text_Unknown);
                                cell.id = diskInfo.DiskVolume.Identifier.ToString();
                            }
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell("");
                        }

                        break;
                    case 8:
                        cell = StorageUtility.CreateErrorCodeCell(diskInfo);
                        // The cell id carries the numeric error code as text, whichever display
                        // CreateErrorCodeCell chose.
                        cell.id = diskInfo.ErrorCode.ToString();
                        break;
                    case 9:
                        // An ErrorCode 2 row gets the cannot-edit icon instead of the editStorage
                        // link; both forms are centered.
                        if (diskInfo.ErrorCode != 2)
                        {
                            cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:editStorage('" + diskInfo.DiskVolume.Identifier.ToString("N") + "')",
                             Images.Img_Property, Messages.Button_Edit);
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateImageTextCell("", Images.Img_Edit_Error, Messages.Text_Button_CannotEdit);
                        }
                        cell.css = "center";
                        break;
                    case 10:
                        // The text "true" is set only when the array type equals the listed string
                        // exactly; otherwise this column returns the empty default cell.
                        if (diskInfo.DiskArray != null && diskInfo.DiskArray.Type == "NetAppStorage")
                        {
                            cell.text = "true";
                        }
                        break;
                }
                return cell;
            }

        }

        /// <summary>
        /// サーバグループ・モデルのストレージリストテーブルModel
        /// </summary>
        private class ServerGroupStorageTableModel : TALTANORTableModel
        {
            /// <summary>
            /// サーバグループ・モデルのストレージリストテーブルModelコンストラクタ
            /// </summary>
            /// <param name="columnCount">列数</param>
            public ServerGroupStorageTableModel(int columnCount)
                : base(columnCount)
            {
            }

            /// <summary>
            /// オブザーバから必要列情報を取得しセルに格納する
            /// </summary>
            /// <param name="obj">オブザーバ</param>
            /// <param name="column">任意の列</param>
            /// <returns>テーブルの列</returns>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell cell;
                cell = new TALTANORTableCell();
                HostDiskInformation diskInfo;
                diskInfo = obj as HostDiskInformation;
                // Same cells as StorageTableModel without the LUN column, so later columns shift
                // down by one. The edit cell here is column 7 and the error code column 8, whereas
                // StorageTableModel puts the error code at 8 and the edit cell at 9.
                switch (column)
                {
                    case 0:
                        // As in StorageTableModel, ErrorCode 2 rows get a blank order and sort
                        // after all indexed rows.
                        if (diskInfo.ErrorCode != 2)
                        {
                            cell = TALTANORTableCell.CreateNumberCell(diskInfo.DiskIndex.ToString());
                            cell.SetSortValue(diskInfo.DiskIndex);
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell("");
                            cell.SetSortValue(Int32.MaxValue);
                        }
                        break;
                    case 1:
                        cell = diskInfo.BootDevice ? TALTANORTableCell.CreateImageCell(Images.Img_BootDevice_True, "") : TALTANORTableCell.CreateTextCell("");
                        break;
                    case 2:
                        string diskArray = null;
                        string id = null;
                        if (diskInfo.DiskArray != null)
                        {
                            diskArray = diskInfo.DiskArray.Name;
                            id = diskInfo.DiskArray.Identifier.ToString();
                            cell.title = diskArray;
                        }
                        else
                        {
                            diskArray = "";
                        }
                        cell = TALTANORTableCell.CreateTextCell(diskArray);
                        cell.id = id;
                        break;
                    case 3:
                        string diskVolume = null;
                        if (diskInfo.DiskVolume != null)
                        {
                            diskVolume = diskInfo.DiskVolume.Name;
                        }
                        else
                        {
                            diskVolume = "";
                        }
                        cell = TALTANORTableCell.CreateTextCell(diskVolume);
                        cell.title = diskVolume;
                        break;
                    case 4:
                        string sharedStatus = null;
                        if (diskInfo.DiskVolume != null)
                        {
                            if (diskInfo.DiskVolume.SharedFlag)
                            {
                                sharedStatus = Messages.Text_Shared;
                            }
                            else
                            {
                                sharedStatus = Messages.Text_UnShared;
                            }
                        }
                        else
                        {
                            sharedStatus = "";
                        }
                        cell = TALTANORTableCell.CreateTextCell(sharedStatus);
                        break;
                    case 5:
                        // Same HBA rule as StorageTableModel: "ALL" ids for empty or
                        // non-applicable HBAs, and a non-null DiskVolume is required.
                        if (diskInfo.ErrorCode != 2 && diskInfo.DiskVolume.Type != DiskVolumeType.Volume)
                        {
                            if (string.IsNullOrEmpty(diskInfo.HbaNumber))
                            {
                                cell = TALTANORTableCell.CreateTextCell(Messages.Text_All);
                                cell.id = "ALL";
                            }
                            else
                            {
                                cell = TALTANORTableCell.CreateTextCell(diskInfo.HbaNumber);
                                cell.id = diskInfo.HbaNumber;
                                cell.title = diskInfo.HbaNumber;
                            }
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell("");
                            cell.id = "ALL";
                        }
                        break;
                    case 6:
                        if (diskInfo.DiskVolume.Type == DiskVolumeType.Volume)
                        {
                            if (diskInfo.HostAddress != null)
                            {
                                cell = TALTANORTableCell.CreateTextCell(diskInfo.HostAddress);
                                cell.title = diskInfo.HostAddress;
                            }
                            else
                            {
                                cell = TALTANORTableCell.CreateTextCell(Messages.Text_Unknown);
                                cell.id = diskInfo.DiskVolume.Identifier.ToString();
                            }
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateTextCell("");
                        }

                        break;
                    case 7:
                        if (diskInfo.ErrorCode != 2)
                        {
                            cell = TALTANORTableCell.CreateImageLinkCell("", "javascript:editStorage('" + diskInfo.DiskVolume.Identifier.ToString("N") + "')",
                             Images.Img_Property, Messages.Button_Edit);
                        }
                        else
                        {
                            cell = TALTANORTableCell.CreateImageTextCell("", Images.Img_Edit_Error, Messages.Text_Button_CannotEdit);
                        }
                        cell.css = "center";
                        break;
                    case 8:
                        cell = StorageUtility.CreateErrorCodeCell(diskInfo);
                        cell.id = diskInfo.ErrorCode.ToString();
                        break;
                    case 9:
                        // Marks rows of the one listed array type with "true"; all other rows keep
                        // an empty cell.
                        if (diskInfo.DiskArray != null && diskInfo.DiskArray.Type == "NetAppStorage")
                        {
                            cell.text = "true";
                        }
                        break;
                }
                return cell;
            }

        }

        /// <summary>
        /// ストレージプールのTag一覧テーブルModel
        /// </summary>
        private class StoragePooTagListTableModel : TALTANORTableModel
        {
            /// <summary>
            /// Kept for column 2, which reads its number format from this page's local resource
            /// "Text_Format_F0" instead of from Messages.
            /// </summary>
            TALTANORPage page;
            /// <summary>
            /// ストレージプールのTag一覧テーブルModel
            /// </summary>
            /// <param name="page">ページ</param>
            /// <param name="columnCount">列数</param>
            public StoragePooTagListTableModel(TALTANORPage page, int columnCount)
                : base(columnCount)
            {
                this.page = page;
            }

            /// <summary>
            /// オブザーバから必要列情報を取得しセルに格納する
            /// </summary>
            /// <param name="obj">オブザーバ</param>
            /// <param name="column">任意の列</param>
            /// <returns>テーブルの列</returns>
            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell cell;
                cell = new TALTANORTableCell();
                StoragePoolTagSummary tag;
                tag = obj as StoragePoolTagSummary;
                // プログレスバーの割合
                float rate = float.Epsilon;
                // プログレスバーの値
                string value = "";

                // Columns 1, 3 and 5 show sizes in TB, GB or MB. Columns 1 and 3 sort on their raw
                // sizes; column 5 shows MaxVolumeSize but sorts on PhysicalSize.
                switch (column)
                {
                    case 0:
                        cell = TALTANORTableCell.CreateTextCell(tag.TagName);
                        cell.SetSortValue(tag.TagName);
                        break;
                    case 1:
                        cell = TALTANORTableCell.CreateNumberCell(StorageUtility.GetOptimizedSizeAndUnits(tag.Size));
                        cell.SetSortValue(tag.Size);
                        break;
                    case 2:
                        // The allocated bar uses the fixed colour "#00BFFF" and sorts by the rate,
                        // like the allocated bar in StoragePoolInfoModel.
                        rate = TALTANORUtility.GetRatePercent(tag.Usage, tag.Size);
                        value = StorageUtility.GetOptimizedSizeAndUnits(tag.Usage);

                        cell = TALTANORTableCell.CreateProgressCell(string.Format(page.GetLocalResourceObject("Text_Format_F0").ToString(), rate), 50, value, "#00BFFF",
                         string.Format(page.GetLocalResourceObject("Text_Format_F0").ToString(), rate));
                        cell.SetSortValue(rate);
                        break;
                    case 3:
                        cell = TALTANORTableCell.CreateNumberCell(StorageUtility.GetOptimizedSizeAndUnits(tag.PhysicalSize));
                        cell.SetSortValue(tag.PhysicalSize);
                        break;
                    case 4:
                        // プログレスバー
                        rate = TALTANORUtility.GetRatePercent(tag.ConsumedSize, tag.PhysicalSize);
                        value = StorageUtility.GetOptimizedSizeAndUnits(tag.ConsumedSize);
                        cell = StorageUtility.CreateProgressCell(rate, value, Vector.Positive);
                        cell.SetSortValue(rate);
                        break;
                    case 5:
                        cell = TALTANORTableCell.CreateNumberCell(StorageUtility.GetOptimizedSizeAndUnits(tag.MaxVolumeSize));
                        cell.SetSortValue(tag.PhysicalSize);
                        break;
                    case 6:
                        TALTANORTableCell[] cellss;
                        // One link cell per disk array, each with a newline appended to its name
                        // and the array's selection URL from GetActionSelectedUrlByGuid; the cell
                        // array itself is passed as the sort value.
                        cellss = new TALTANORTableCell[tag.DiskArrayList.Count];
                        for(int i = 0;i<tag.DiskArrayList.Count;i++){
                            DiskArray disk = tag.DiskArrayList[i];
                            TALTANORTableCell nameCell = TALTANORTableCell.CreateLinkCell(disk.Name + "\n", TALTANORUtility.GetActionSelectedUrlByGuid(disk.Identifier));
                            cellss[i] = nameCell;
                        }
                        cell.type = "container";
                        cell.cells = cellss;
                        cell.SetSortValue(cellss);
                        
                        break;
                }
                return cell;
            }
        }

        private class EventHistoryTableModel : TALTANORTableModel
        {
            /// <summary>
            /// Both strings are inserted verbatim into the link script; linkParameters goes between
            /// a comma and the closing brace of each parameters object, so it must be valid
            /// object-literal member text.
            /// </summary>
            private string fromPage;
            private string linkParameters;
            public EventHistoryTableModel(int columnCount, string frompage, string paramaters)
                : base(columnCount)
            {
                fromPage = frompage;
                linkParameters = paramaters;
            }

            public override TALTANORTableCell ConvertToCell(object obj, int column)
            {
                TALTANORTableCell cell=null;
                EventHistory eventHistory;
                eventHistory = obj as EventHistory;
                switch (column)
                {
                    case 0:
                        string linkUrl;
                        // The event number appears inside quotes in both the parameters and
                        // actionParameters objects, together with fromPage as eventFromPage.
                        linkUrl = "javascript:openSettingView('Monitor/EventDetail.aspx','Monitor/Action/EventDetailAction.aspx',"
                                                                   + "{parameters:{action : 'show',id :'" + eventHistory.EventNumber + "',eventFromPage:'" + fromPage + "'," + linkParameters +
                                                                   "},actionParameters:{action : 'show',"
                                                                   + "id :'" + eventHistory.EventNumber + "',eventFromPage:'" + fromPage + "'," + linkParameters + "}})";
                        cell = TALTANORTableCell.CreateLinkCell(eventHistory.EventNumber, linkUrl);
                        cell.SetSortValue(eventHistory.EventNumber);
                        cell.css = "breakword";
                        break;
                    case 1:
                        // The date sorts by Ticks, so ordering is chronological rather than by the
                        // formatted text.
                        cell = TALTANORTableCell.CreateDateTimeCell(eventHistory.AcceptDate);
                        cell.SetSortValue(eventHistory.AcceptDate.Ticks);
                        cell.css = "breakword";
                        break;
                    case 2:
                        // The severity column sorts on the localized label from
                        // GetServerityToString; an unmapped severity shows and sorts as an empty
                        // string.
                        cell = TALTANORTableCell.CreateTextCell(GetServerityToString(eventHistory.Severity));
                        cell.SetSortValue(cell.text);
                        cell.css = "breakword";
                        break;
                    case 3:
                        // The message is both the text and the sort value; like every column here,
                        // it uses the "breakword" class.
                        cell = TALTANORTableCell.CreateTextCell(eventHistory.Message);
                        cell.SetSortValue(cell.text);
                        cell.css = "breakword";
                        break;
                }
                return cell;
            }

        }

        /// <summary>
        /// プログレスバーの方向
        /// </summary>
        public enum Vector
        {
            /// <summary>
            /// 正方向
            /// </summary>
            Positive,
            /// <summary>
            /// 負方向
            /// </summary>
            Negatice
        }
    }
}
