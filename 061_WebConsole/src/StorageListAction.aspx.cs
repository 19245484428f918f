/*
 * Handles every request from the storage list screen. Page_Load reads the "action" parameter, runs
 * at most one operation (tag or IOPS update, edit-form data, release, share, unshare, collection
 * or periodic refresh) and writes one JSON object back. Actions that do not return early then
 * rebuild four lists: pool tags, managed disk volumes, storage pools and managed disk arrays, plus
 * a summary table. These builders share the page's counter and total fields. The pool builder
 * fills the totals, the threshold flags and a per-array dictionary that the disk-array model
 * reads, so the summary and array tables depend on the pool list being built first in the same
 * request. Each list view is saved under its table name, so later sorting and periodic refreshes
 * can find it.
 */
using ZenvoNor.Model;
using WebConsole.Business;
using WebConsole.Serialize;
using WebConsole.Web.Util;
using System.Collections;
using System.Collections.Generic;
using System;
using ZenvoNor;
using Resources;
using System.Linq;
using log4net;

public partial class Resource_Storage_Action_StorageListAction : TALTANORPage
{
    static ILog logger = LogManager.GetLogger(typeof(Resource_Storage_Action_StorageListAction).Name);

    /// <summary>
    /// Number of managed disk arrays, set by InitDiskArrayListTable and shown in the first summary
    /// row.
    /// </summary>
    private int daCount = 0;

    /// <summary>
    /// Number of storage pools returned for the pool list, set by InitStoragePoolListTable.
    /// </summary>
    private int spCount = 0;

    /// <summary>
    /// Number of managed disk volumes gathered across every disk array, set by
    /// InitDiskVolumeListTable; the summary shows it in parentheses after allDvCount.
    /// </summary>
    private int dvCount = 0;

    /// <summary>
    /// Running total of pool Size, added to by InitStoragePoolListTable. A new page instance serves
    /// each request, so it starts at zero; building the pool list twice in one request would count
    /// every pool twice.
    /// </summary>
    private long size = 0;

    /// <summary>
    /// Running total of pool Usage, summed the same way as size; allocated usage in the summary is
    /// Usage over Size.
    /// </summary>
    private long usage = 0;

    /// <summary>
    /// Running total of pool PhysicalSize, the denominator of the physical usage rate in the
    /// summary.
    /// </summary>
    private long physicalsize = 0;

    /// <summary>
    /// Running total of pool ConsumedSize, the numerator of the physical usage rate in the summary.
    /// </summary>
    private long consumedsize = 0;

    /// <summary>
    /// Sum of AllDiskVolumeCount over the managed disk arrays, added to in InitDiskArrayListTable.
    /// </summary>
    private int allDvCount = 0;

    //判断是否存在超过提示值的存储（使用率或者容量使用率）
    private bool isExist_Over60 = false;

    /// <summary>
    /// Set when any single pool reaches 80; such a pool has also set isExist_Over60, because 80 is
    /// at least 60.
    /// </summary>
    private bool isExist_Over80 = false;

    /// <summary>
    /// Per-array totals keyed by DiskArrayId. InitStoragePoolListTable fills it, and the same
    /// instance is handed to DiskArrayListTableModel for its size and usage columns.
    /// </summary>
    private Dictionary<Guid, StorageInfo> diskArrayIdAndSize = new Dictionary<Guid, StorageInfo>();

    /// <summary>
    /// Snapshot of the page's counters and totals. It is the single object behind the summary
    /// table, so later changes to the page fields do not reach a table already built.
    /// </summary>
    private class BaseInfo
    {
        public int daCount;

        public int spCount;

        public int dvCount;

        public int allDvCount;

        public long Size;

        public long Usage;

        public long Physicalsize;

        public long Consumedsize;

        public bool IsExist_Over60;

        public bool IsExist_Over80;

        /// <summary>
        /// The argument order differs from the field order: alldvcount comes last, after the two
        /// flags. InitBaseInfoTable follows this order.
        /// </summary>
        public BaseInfo(int da, int sp, int dv, long size, long usage, long physicalsize, long consumedsize,bool isExist_Over60,bool isExist_Over80,int alldvcount)
        {
            this.daCount = da;

            this.spCount = sp;

            this.dvCount = dv;

            this.Size = size;

            this.Usage = usage;

            this.Physicalsize = physicalsize;

            this.Consumedsize = consumedsize;

            this.IsExist_Over60 = isExist_Over60;

            this.IsExist_Over80 = isExist_Over80;

            this.allDvCount = alldvcount;
        }
    }
    /// <summary>
    /// Totals for one disk array. It is a class, so the += updates in InitStoragePoolListTable
    /// change the object held in the dictionary in place.
    /// </summary>
    private class StorageInfo
    {
        public long Size;

        public long Usage;

        public long Physicalsize;

        public long Consumedsize;

        public StorageInfo(long size, long usage, long physicalsize, long consumedsize)
        {
            this.Size = size;

            this.Usage = usage;

            this.Physicalsize = physicalsize;

            this.Consumedsize = consumedsize;
        }
    }

    /// <summary>
    /// Renders a BaseInfo as a two-column table: a label cell, then a value cell, and an optional
    /// warning row at the end.
    /// </summary>
    private class BaseInfoTableModel : TALTANORObjectTableModel
    {
        private Resource_Storage_Action_StorageListAction page;

        /// <summary>
        /// The page is kept only for GetLocalResourceObject and GetGlobalResourceObject lookups
        /// while rows are built.
        /// </summary>
        public BaseInfoTableModel(Resource_Storage_Action_StorageListAction page)
        {
            this.page = page;
        }

        /// <summary>
        /// Each row is created right after its label and value cells are added. The rows come back
        /// in a fixed display order.
        /// </summary>
        public override TALTANORTableRow[] ConvertToRows(object obj)
        {
            float percent = 0.0f;

            if (obj is BaseInfo) {
                BaseInfo storageInfo = obj as BaseInfo;
                // One cell list is shared by every row, and more cells are added after each
                // CreateTALTANORTableRow call. Whether each row keeps only its own two cells depends on
                // CreateTALTANORTableRow.
                List<TALTANORTableCell> cellList = new List<TALTANORTableCell>();
                //DiskArray個数
                TALTANORTableCell cell1 = TALTANORTableCell.CreateTextCell(Messages.Text_DiskArrayNumber);
                // Only the first row's two cells get a 50% width. The later rows set no width.
                cell1.width = "50%";
                cellList.Add(cell1);
                TALTANORTableCell cell2 = TALTANORTableCell.CreateTextCell(storageInfo.daCount.ToString());
                cell2.width = "50%";
                cellList.Add(cell2);
                TALTANORTableRow row1 = TALTANORUtility.CreateTALTANORTableRow(cellList);

                //StoragePool個数
                TALTANORTableCell cell3 = TALTANORTableCell.CreateTextCell(Messages.Text_StoragePoolNumber);
                cellList.Add(cell3);
                TALTANORTableCell cell4 = TALTANORTableCell.CreateTextCell(storageInfo.spCount.ToString());
                cellList.Add(cell4);
                TALTANORTableRow row2 = TALTANORUtility.CreateTALTANORTableRow(cellList);

                //DiskVolume個数
                TALTANORTableCell cell5 = TALTANORTableCell.CreateTextCell(Messages.Text_DiskVolumeNumber + "(" + Messages.Text_ManagedStatus + ")");
                cellList.Add(cell5);
                // Shows all volumes, then managed volumes in parentheses; for example, allDvCount
                // 12 and dvCount 9 give "12(9)".
                TALTANORTableCell cell6 = TALTANORTableCell.CreateTextCell(storageInfo.allDvCount.ToString() + "(" + storageInfo.dvCount.ToString() + ")");
                cellList.Add(cell6);
                TALTANORTableRow row3 = TALTANORUtility.CreateTALTANORTableRow(cellList);

                //割当容量
                TALTANORTableCell cell9 = TALTANORTableCell.CreateTextCell(Messages.Text_LimitSize);
                cellList.Add(cell9);
                // Formats the byte count with StorageUtility.GetOptimizedSizeAndUnits, as the
                // other size rows do.
                TALTANORTableCell cell12 = TALTANORTableCell.CreateTextCell(StorageUtility.GetOptimizedSizeAndUnits(storageInfo.Size));
                cellList.Add(cell12);
                TALTANORTableRow row5 = TALTANORUtility.CreateTALTANORTableRow(cellList);

                //割当使用率
                TALTANORTableCell cell7 = TALTANORTableCell.CreateTextCell(Messages.Text_AllocatedSize);
                cellList.Add(cell7);
                // Allocated rate is Usage over Size. The same percent feeds both the label and the
                // tooltip text of the progress cell below.
                percent = TALTANORUtility.GetRatePercent(storageInfo.Usage, storageInfo.Size);
                string size = StorageUtility.GetOptimizedSizeAndUnits(storageInfo.Usage);
                // Passes the formatted percent as label and as tooltip, 50 as the bar argument,
                // the formatted usage size, and a fixed colour literal, matching the pool and
                // array lists' allocated columns.
                TALTANORTableCell cell8 = TALTANORTableCell.CreateProgressCell(string.Format(page.GetLocalResourceObject("Text_Format_F0").ToString(), percent), 50, size, "#00BFFF", string.Format(page.GetLocalResourceObject("Text_Format_F0").ToString(), percent));
                cellList.Add(cell8);
                TALTANORTableRow row7 = TALTANORUtility.CreateTALTANORTableRow(cellList);

                //物理容量
                TALTANORTableCell cell15 = TALTANORTableCell.CreateTextCell(Messages.Text_PhysicsVolume);
                cellList.Add(cell15);
                TALTANORTableCell cell16 = TALTANORTableCell.CreateTextCell(StorageUtility.GetOptimizedSizeAndUnits(storageInfo.Physicalsize));
                cellList.Add(cell16);
                TALTANORTableRow row10 = TALTANORUtility.CreateTALTANORTableRow(cellList);

                //物理使用率
                TALTANORTableCell cell10 = TALTANORTableCell.CreateTextCell(Messages.Text_RealUsage);
                cellList.Add(cell10);
                // Physical rate is Consumedsize over Physicalsize. The same ratio per pool decides
                // the 60/80 warning flags.
                percent = TALTANORUtility.GetRatePercent(storageInfo.Consumedsize, storageInfo.Physicalsize);
                size = StorageUtility.GetOptimizedSizeAndUnits(storageInfo.Consumedsize);
                // Unlike the allocated row, this bar comes from StorageUtility.CreateProgressCell
                // with Vector.Positive, the same call the list tables use for physical usage.
                TALTANORTableCell cell11 = StorageUtility.CreateProgressCell(percent, size, StorageUtility.Vector.Positive);
                cellList.Add(cell11);
                TALTANORTableRow row11 = TALTANORUtility.CreateTALTANORTableRow(cellList);

                //物理使用率超过60%或80%时，显示警告
                if (storageInfo.IsExist_Over60 || storageInfo.IsExist_Over80)
                {
                    // A one-cell row, so the warning spans the table instead of sitting in the
                    // label/value pair.
                    TALTANORTableRow rowOver = new TALTANORTableRow(1);

                    TALTANORTableCell cellOver;
                    // Over80 is tested first, so when both flags are set only the error icon and
                    // the 80 message appear.
                    if (storageInfo.IsExist_Over80)
                    {
                        cellOver = TALTANORTableCell.CreateImageTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Warning_Capacity_Over80"), Images.Img_Resource_Error, "");
                    }
                    else
                    {
                        cellOver = TALTANORTableCell.CreateImageTextCell((string)page.GetGlobalResourceObject("Messages", "Text_Warning_Capacity_Over60"), Images.Img_Resource_Warning, "");
                    }
                    // Spans both columns of the two-column layout.
                    cellOver.colSpan = "2";
                    rowOver.cells = new TALTANORTableCell[1] {cellOver};
                    // The warning row is appended last, after the seven regular rows.
                    return new TALTANORTableRow[] { row1, row2, row3, row5, row7, row10, row11, rowOver };
                }

                return new TALTANORTableRow[] { row1, row2, row3, row5, row7, row10, row11 };
            }
            // Any object other than BaseInfo yields no rows.
            return new TALTANORTableRow[] { };
        }
    }

    /// <summary>
    /// Builds one row per managed disk array. Its capacity columns 3 to 6 come from the shared
    /// per-array totals, not from the array object.
    /// </summary>
    private class DiskArrayListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Matches the seven switch cases, 0 to 6.
        /// </summary>
        public const int COLUMN_COUNT = 7;

        private Resource_Storage_Action_StorageListAction page;

        /// <summary>
        /// Same instance as the page's diskArrayIdAndSize. Its contents depend on
        /// InitStoragePoolListTable having run earlier in the request.
        /// </summary>
        private Dictionary<Guid, StorageInfo> diskArrayIdAndSize;

        public DiskArrayListTableModel(Resource_Storage_Action_StorageListAction page, Dictionary<Guid, StorageInfo> sizeList) :
            base(COLUMN_COUNT)
        {
            this.page = page;
            this.diskArrayIdAndSize = sizeList;
        }

        /// <summary>
        /// The object is cast with "as". A column outside 0 to 6 returns the blank cell created
        /// below.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();

            //DiskArray对像
            DiskArrayDetail diskArray = obj as DiskArrayDetail;
            float percent = 0.0f;

            string usageXml = "";

            switch (column)
            {
                case 0:
                    {
                        string tooltip = TALTANORUtility.GetResourceTooltip(diskArray);
                        // Name cell links to the array's selection URL, with the icon chosen from
                        // SummaryStatus, and sorts by name.
                        cell = TALTANORTableCell.CreateImageLinkCell(diskArray.Name, TALTANORUtility.GetActionSelectedUrlByGuid(diskArray.Identifier), StorageUtility.GetDiskArrayIcon(diskArray.SummaryStatus), tooltip);
                        cell.SetSortValue(diskArray.Name);
                        break;
                    }
                case 1:
                    {
                        cell.type = "text";
                        cell.text = diskArray.SerialNumber;
                        cell.SetSortValue(diskArray.SerialNumber);
                        break;

                    }
               case 2:
                    {
                        cell.type = "text";
                        cell.text = diskArray.Type;
                        cell.SetSortValue(diskArray.Type);
                        break;

                    }
                case 3:
                    {
                        cell.type = "number";
                        // An array with no pools in the pool list has no dictionary entry, so all
                        // four capacity columns show blank.
                        if (diskArrayIdAndSize.ContainsKey(diskArray.Identifier))
                        {
                            cell.text = StorageUtility.GetOptimizedSizeAndUnits(diskArrayIdAndSize[diskArray.Identifier].Size);
                            cell.SetSortValue(diskArrayIdAndSize[diskArray.Identifier].Size);
                        }
                        else
                        {
                            cell.text = "";
                            // Blank size cells sort with Int64.MinValue, below every real size.
                            cell.SetSortValue(Int64.MinValue);
                        }
                        break;
                    }
                case 4:
                    {
                        if (diskArrayIdAndSize.ContainsKey(diskArray.Identifier))
                        {
                            // Same Usage over Size rate as the summary's allocated row, here per
                            // array. The percent itself is the sort value.
                            percent = TALTANORUtility.GetRatePercent(diskArrayIdAndSize[diskArray.Identifier].Usage, diskArrayIdAndSize[diskArray.Identifier].Size);
                            usageXml = StorageUtility.GetOptimizedSizeAndUnits(diskArrayIdAndSize[diskArray.Identifier].Usage);
                            cell = TALTANORTableCell.CreateProgressCell(string.Format(page.GetLocalResourceObject("Text_Format_F0").ToString(), percent), 50, usageXml, "#00BFFF", string.Format(page.GetLocalResourceObject("Text_Format_F0").ToString(), percent));
                            
                            cell.SetSortValue(percent);
                        }
                        else
                        {
                            cell.type = "text";
                            cell.text = "";
                            // Single.MinValue puts arrays without pool data below any real
                            // percentage when sorting.
                            cell.SetSortValue(Single.MinValue);
                        }
                        break;
                    }
                case 5:
                    {
                        cell.type = "number";
                        if (diskArrayIdAndSize.ContainsKey(diskArray.Identifier))
                        {
                            cell.text = StorageUtility.GetOptimizedSizeAndUnits(diskArrayIdAndSize[diskArray.Identifier].Physicalsize);
                            cell.SetSortValue(diskArrayIdAndSize[diskArray.Identifier].Physicalsize);
                        }
                        else
                        {
                            cell.text = "";
                            cell.SetSortValue(Int64.MinValue);
                        }
                        break;
                    }
                case 6:
                    {
                        cell.type = "text";

                        // Physical usage per array is the summed ConsumedSize over summed
                        // PhysicalSize of its pools, not an average of pool rates. For example,
                        // pools at 10/100 and 90/100 give 100/200, which is 50.
                        if (diskArrayIdAndSize.ContainsKey(diskArray.Identifier))
                        {
                            percent = TALTANORUtility.GetRatePercent(diskArrayIdAndSize[diskArray.Identifier].Consumedsize, diskArrayIdAndSize[diskArray.Identifier].Physicalsize);
                            usageXml = StorageUtility.GetOptimizedSizeAndUnits(diskArrayIdAndSize[diskArray.Identifier].Consumedsize);

                            cell = StorageUtility.CreateProgressCell(percent, usageXml, StorageUtility.Vector.Positive);
                            cell.SetSortValue(percent);
                        }
                        else
                        {
                            cell.text = "";
                            cell.SetSortValue(Single.MinValue);
                        }
                        break;
                    }

            }
            return cell;

        }


    }

    /// <summary>
    /// Builds the storage pool list with eleven columns, reading all values straight from each
    /// StoragePool.
    /// </summary>
    private class StoragePoolListTableModel : TALTANORTableModel
    {
        /// <summary>
        /// Matches the switch cases 0 to 10; case 10 is the property icon.
        /// </summary>
        public const int COLUMN_COUNT = 11;

        private IStorageManager storageManager;

        private Resource_Storage_Action_StorageListAction page;

        private string parentId;


        public StoragePoolListTableModel(Resource_Storage_Action_StorageListAction page, string parentid) :
            base(COLUMN_COUNT)
        {
            this.page = page;
            storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
            // The parent id is JavaScript-string-encoded once here, because it is pasted inside
            // single-quoted literals in the openSettingView href.
            parentId = System.Web.HttpUtility.JavaScriptStringEncode(parentid);
        }

        /// <summary>
        /// Cells are built per column from the StoragePool. Numeric columns sort by raw value, not
        /// by the formatted text.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();

            //StoragePool对像
            StoragePool storagePool = obj as StoragePool;
            float percent = 0.0f;

            string usageXml = "";

            switch (column)
            {
                case 0:
                    {
                        string icon = StorageUtility.GetStoragePoolIcon(storagePool);
                        string tooltip = TALTANORUtility.GetResourceTooltip(storagePool);
                        // With no parent id (no "id" request parameter), the name is plain text.
                        // Otherwise it links to the pool detail view.
                        if (String.IsNullOrEmpty(parentId))
                        {
                            string name = storagePool.Name;
                            cell = TALTANORTableCell.CreateImageTextCell(name, icon, tooltip);
                            cell.SetSortValue(name);
                        }
                        else
                        {
                            // Sends the same id and parentId both as view parameters and as action
                            // parameters. ToString("N") gives the GUID as 32 hex digits without
                            // hyphens.
                            string href = "javascript:openSettingView('Resource/Storage/StoragePoolDetail.aspx','Resource/Storage/Action/StoragePoolDetailAction.aspx',{parameters:{action : 'show',id :'" + storagePool.Identifier.ToString("N") + "',parentId:'" + parentId + "'},actionParameters:{action : 'show',id :'" + storagePool.Identifier.ToString("N") + "',parentId:'" + parentId + "'}})";
                            string name = storagePool.Name;
                            cell = TALTANORTableCell.CreateImageLinkCell(name, href, icon, tooltip);
                            cell.SetSortValue(name);
                        }
                        break;
                    }
                case 1:
                    {
                        cell.type = "text";
                        cell.text = storagePool.RaidType;
                        cell.SetSortValue(storagePool.RaidType);
                        break;
                    }
                case 2:
                    {
                        cell.type = "text";
                        cell.text = storagePool.DiskStandardType;
                        cell.SetSortValue(storagePool.DiskStandardType);
                        break;
                    }
                case 3:
                    {
                        cell.type = "number";
                        cell.text = StorageUtility.GetOptimizedSizeAndUnits(storagePool.Size);
                        cell.SetSortValue(storagePool.Size);
                        break;
                    }
                case 4:
                    {
                        // Allocated usage rate of this pool (Usage over Size), shown as a progress
                        // bar and sorted by percent.
                        percent = TALTANORUtility.GetRatePercent(storagePool.Usage, storagePool.Size);
                        usageXml = StorageUtility.GetOptimizedSizeAndUnits(storagePool.Usage);
                        cell = TALTANORTableCell.CreateProgressCell(string.Format(page.GetLocalResourceObject("Text_Format_F0").ToString(), percent), 50, usageXml, "#00BFFF", string.Format(page.GetLocalResourceObject("Text_Format_F0").ToString(), percent));
                        cell.SetSortValue(percent);
                        break;
                    }
                case 5:
                    {
                        cell.type = "number";
                        cell.text = StorageUtility.GetOptimizedSizeAndUnits(storagePool.PhysicalSize);
                        cell.SetSortValue(storagePool.PhysicalSize);
                        break;
                    }
                case 6:
                    {
                        // Physical usage rate (ConsumedSize over PhysicalSize). The page-level
                        // warning flags come from this same ratio.
                        percent = TALTANORUtility.GetRatePercent(storagePool.ConsumedSize, storagePool.PhysicalSize);
                        usageXml = StorageUtility.GetOptimizedSizeAndUnits(storagePool.ConsumedSize);
                        cell = StorageUtility.CreateProgressCell(percent, usageXml, StorageUtility.Vector.Positive);
                        cell.SetSortValue(percent);
                        break;
                    }
                case 7:
                    {
                        cell.type = "number";
                        cell.text = storagePool.DiskVolumeCount.ToString();
                        cell.SetSortValue(storagePool.DiskVolumeCount);
                        break;
                    }
                case 8:
                    {
                        // Links to the owning disk array's selection URL and sorts by array name.
                        cell = TALTANORTableCell.CreateLinkCell(storagePool.DiskArrayName, TALTANORUtility.GetActionSelectedUrlByGuid(storagePool.DiskArrayId));
                        cell.SetSortValue(storagePool.DiskArrayName);
                        break;
                    }
                case 9:
                    {
                        // The tag is passed twice, as the cell text and as its second argument,
                        // like the unique-id cell in the volume list.
                        cell = TALTANORTableCell.CreateTextCell(storagePool.Tag, storagePool.Tag);
                        cell.SetSortValue(storagePool.Tag);
                        break;
                    }
                case 10:
                    {
                        cell.type = "image";
                        // Client-side hook that opens the pool editor for this pool's id.
                        cell.onclick = "javascript:editStoragePool('" + storagePool.Identifier.ToString("N") + "')";
                        cell.src = Images.Img_Property;
                        cell.alt = Messages.Text_Property;
                        break;
                    }
            }
            return cell;
        }
    }

    /// <summary>
    /// Builds the managed disk volume list. The owning array's name comes from a lookup passed in
    /// by InitDiskVolumeListTable.
    /// </summary>
    private class DiskVolumeListTableModel : TALTANORTableModel
    {
        private IStorageManager storageManager;

        string parentId;

        //使用卷组的编号获取卷组形式名称
        private Dictionary<Guid, string> diskArrayIdAndName = new Dictionary<Guid, string>();

        /// <summary>
        /// The caller passes 10, which matches cases 0 to 9.
        /// </summary>
        public DiskVolumeListTableModel(int columnCount, string parentId, Dictionary<Guid, string> diskArrayIdAndName) :
            base(columnCount)
        {
            storageManager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
            // Encoded for the same reason as in the pool model: parentId is embedded in
            // single-quoted JavaScript literals.
            this.parentId = System.Web.HttpUtility.JavaScriptStringEncode(parentId);
            this.diskArrayIdAndName = diskArrayIdAndName;
        }

        /// <summary>
        /// The object is cast with "as". A column outside 0 to 9 returns the blank cell.
        /// </summary>
        public override TALTANORTableCell ConvertToCell(object obj, int column)
        {
            TALTANORTableCell cell = new TALTANORTableCell();

            //DiskVolume对像
            DiskVolumeDetail diskVolume = obj as DiskVolumeDetail;

            switch (column)
            {
                case 0:
                    {
                        // Opens the volume detail view with the volume id, its array id and the
                        // parent id, repeated for view and action parameters.
                        string href = "javascript:openSettingView('Resource/Storage/DiskVolumeDetail.aspx','Resource/Storage/Action/DiskVolumeDetailAction.aspx',"
                                + "{parameters:{action : 'show',id :'" + diskVolume.Identifier.ToString("N")
                                + "',diskarrayid:'" + diskVolume.DiskArrayId.ToString("N")
                                + "',parentId:'" + parentId
                                + "'},actionParameters:{action : 'show',id :'" + diskVolume.Identifier.ToString("N")
                                + "',diskarrayid:'" + diskVolume.DiskArrayId.ToString("N")
                                + "',parentId:'" + parentId
                                + "'}})";

                        string icon = StorageUtility.GetDiskVolumeIcon(diskVolume);
                        string tooltip = TALTANORUtility.GetResourceTooltip(diskVolume);
                        cell = TALTANORTableCell.CreateImageLinkCell(diskVolume.Name, href, icon, tooltip);
                        cell.SetSortValue(diskVolume.Name);
                        break;
                    }
                case 1:
                    {
                        string uniqueId = diskVolume.UniqueId;
                        // The extended id is appended in parentheses only when present; for
                        // example, "A1" and "B2" become "A1(B2)".
                        if (!String.IsNullOrEmpty(diskVolume.ExtendedUniqueId))
                        {
                            uniqueId = uniqueId + "(" + diskVolume.ExtendedUniqueId + ")";
                        }
                        cell = TALTANORTableCell.CreateTextCell(uniqueId, uniqueId);
                        cell.SetSortValue(uniqueId);
                        break;
                    }
                case 2:
                    {
                        // An array id missing from the lookup gives an empty link text, but the
                        // link still targets that array id.
                        string boardName = diskArrayIdAndName.ContainsKey(diskVolume.DiskArrayId) ? diskArrayIdAndName[diskVolume.DiskArrayId] : String.Empty;
                        cell.type = "link";
                        cell.text = boardName;
                        cell.href = TALTANORUtility.GetActionSelectedUrlByGuid(diskVolume.DiskArrayId);
                        cell.SetSortValue(boardName);
                        break;
                    }
                case 3:
                    {
                        //格式拼接
                        string href = "javascript:openSettingView('Resource/Storage/StoragePoolDetail.aspx','Resource/Storage/Action/StoragePoolDetailAction.aspx',"
                                + "{parameters:{action : 'show',id :'" + diskVolume.StoragePoolId.ToString("N")
                                + "',parentId:'" + parentId
                                + "'},actionParameters:{action : 'show',id :'" + diskVolume.StoragePoolId.ToString("N")
                                + "',parentId:'" + parentId
                                + "'}})";
                        // The pool column links to the pool detail view built above, uses the name
                        // as tooltip and sorts by name.
                        string name = diskVolume.StoragePoolName;
                        cell = TALTANORTableCell.CreateLinkCell(name, href);
                        cell.title = name;
                        cell.SetSortValue(name);
                        break;
                    }
                case 4:
                    {
                        cell.type = "number";
                        cell.text = diskVolume.Number.ToString();
                        cell.SetSortValue(diskVolume.Number);
                        break;
                    }
                case 5:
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
                        // Sorts on the flag's string form, "True" or "False", not on the localized
                        // label.
                        cell.SetSortValue(diskVolume.SharedFlag.ToString());
                        break;
                    }
                case 6:
                    {
                        // Only the exact value "1" means in use; any other value means unused. A
                        // missing key or dictionary leaves the cell empty.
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
                case 7:
                    {
                        cell.type = "number";
                        cell.text = StorageUtility.GetOptimizedSizeAndUnits(diskVolume.Size);
                        cell.SetSortValue(diskVolume.Size);
                        break;
                    }
                case 8:
                    {
                        cell.type = "text";
                        cell.text = diskVolume.Tag;
                        cell.title = diskVolume.Tag;
                        cell.SetSortValue(diskVolume.Tag);
                        break;
                    }
                case 9:
                    {
                        cell.type = "image";
                        // Client-side hook that opens the volume editor for this volume.
                        cell.onclick = "javascript:editDiskVolume('" + diskVolume.Identifier.ToString("N") + "')";
                        cell.src = Images.Img_Property;
                        cell.alt = Messages.Text_Property;
                        break;
                    }
            }

            return cell;
        }
    }

    /// <summary>
    /// One endpoint for all list actions. Returning cases write their own JSON; breaking cases fall
    /// through to the full rebuild below, and so does a missing or unknown action.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // resp carries the full rebuild; itemHashTable is used only by the periodic refresh.
        Hashtable resp = new Hashtable();
        Hashtable itemHashTable = new Hashtable(); 
        string action = Request["action"];
        switch (action)
        {
            case "regularlyupdate":
                // The disk volume, storage pool and disk array tables are refreshed in this order.
                // The pool refresh fills diskArrayIdAndSize before the array refresh reads it.
                itemHashTable.Add("diskvolumelist", RegularlyUpdate("diskvolumelisttable"));
                itemHashTable.Add("storagepoollist", RegularlyUpdate("storagepoollisttable"));
                itemHashTable.Add("diskarraylist", RegularlyUpdate("diskarraylisttable"));
                Response.Write(JsonSerializer.GetInstance().ToJson(itemHashTable));
                return;
            //ステータス	権限	状態名	備考
            //予約（画面Refresh）	無	一覧	
            case "show":
                // Only "show" adds the node path and the page-size combo boxes on top of the
                // tables.
                resp.Add("nodepath", TALTANORUtility.GetNodepath(Request["id"]));
                resp.Add("displayCountCombBoxStoragePoolTag", TALTANORUtility.CreatePageSizeSelectComboBox("displayCountCombBoxStoragePoolTag", Request["displayCountCombBoxStoragePoolTag"], "Resource", "Storage.List.StoragePoolTag.PageSizes"));
                resp.Add("displayCountCombBox", TALTANORUtility.CreatePageSizeSelectComboBox("displayCountCombBox", Request["maxRow"], "Resource", "Storage.List.PageSizes"));
                resp.Add("displayCountCombBoxDiskArray", TALTANORUtility.CreatePageSizeSelectComboBox("displayCountCombBoxDiskArray", Request["DiskArraymaxRow"], "Resource", "Storage.List.DiskArray.PageSizes"));
                resp.Add("displayCountCombBoxStoragePool", TALTANORUtility.CreatePageSizeSelectComboBox("displayCountCombBoxStoragePool", Request["StoragePoolmaxRow"], "Resource", "Storage.List.StoragePool.PageSizes"));
                break;
            //ステータス	権限	状態名	備考
            //予約（画面Refresh）	無	確認メッセージ	
            case "release":
                // Release, collect, share and unshare change data first, then break, so the tables
                // rebuilt below reflect the change.
                ReleaseDiskVolume();
                break;
            case "collectstorage":
                CollectStorage();
                break;
            case "share":
                // The "selected" parameter is turned into GUIDs by
                // TALTANORUtility.StringToGuidArray before sharing.
                Guid[] diskVolumeIdArrayForShare= TALTANORUtility.StringToGuidArray(Request["selected"]);
                StorageUtility.ShareDiskVolume(diskVolumeIdArrayForShare);
                break;
            case "unshare":
                Guid[] diskVolumeIdArrayForUnshare= TALTANORUtility.StringToGuidArray(Request["selected"]);
                StorageUtility.UnShareDiskVolume(diskVolumeIdArrayForUnshare);
                break;
            case "editstoragepool":
                // The edit and tag actions write their own response and skip the full rebuild.
                initStoragePoolEditPage();
                return;
            case "editdiskvolume":
                initDiskVolumeEditPage();
                return;
            case "editstoragepooltag":
                UpdateStoragePoolTag();
                return;
            case "editdiskvolumetag":
                UpdateDiskVolumeTag();
                return;
            default:
                break;


        }
        // The page size for each table comes from its request parameter together with a resource
        // key.
        int maxRowForStoragePoolTag = TALTANORUtility.GetCurrentPageSize(Request["displayCountCombBoxStoragePoolTag"], "Resource", "Storage.List.StoragePoolTag.PageSizes");
        int maxRow = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Storage.List.PageSizes");
        int maxDARow = TALTANORUtility.GetCurrentPageSize(Request["DiskArraymaxRow"], "Resource", "Storage.Detail.DiskArray.PageSizes");
        int maxSPRow = TALTANORUtility.GetCurrentPageSize(Request["StoragePoolmaxRow"], "Resource", "Storage.Detail.StoragePool.PageSizes");

        // Build order matters. The volume list sets dvCount; the pool list sets spCount, the
        // totals, the flags and the per-array dictionary; the array list then reads that
        // dictionary and sets daCount and allDvCount.
        TALTANORTableView listTableviewforstoragepooltag = CreateStoragePoolTagListView(maxRowForStoragePoolTag);
        TALTANORTableView listTableviewfordiskvolume = CreateDiskVolumeListView(maxRow);
        TALTANORTableView listTableviewforstoragepool = CreateStoragePoolListView(maxSPRow);
        TALTANORTableView listTableviewfordiskarray = CreateDiskArrayListView(maxDARow);

        resp.Add("storagepooltaglisttable", listTableviewforstoragepooltag);
        resp.Add("diskvolumelisttable", listTableviewfordiskvolume);
        resp.Add("storagepoollisttable", listTableviewforstoragepool);
        resp.Add("diskarraylisttable", listTableviewfordiskarray);

        // Built after the four lists, since BaseInfo copies the counters and totals they set.
        resp.Add("baseinformationtable", InitBaseInfoTable());

        //排序情报一览
        TALTANORUtility.SaveDetailTableView(listTableviewforstoragepooltag, "stroagepooltaglisttable", true);
        TALTANORUtility.SaveDetailTableView(listTableviewfordiskvolume, "diskvolumelisttable", true);
        TALTANORUtility.SaveDetailTableView(listTableviewforstoragepool, "storagepoollisttable", true);
        TALTANORUtility.SaveDetailTableView(listTableviewfordiskarray, "diskarraylisttable", true);

        Response.Write(JsonSerializer.GetInstance().ToJson(resp));
    }

    /// <summary>
    /// Saves the tag first. The IOPS settings are sent only when the array's Manufacturer parses to
    /// CALTETIX and it uses the IOPS capability, and only if a submitted value differs from the
    /// pool's current one. Then the pool list is returned.
    /// </summary>
    private void UpdateStoragePoolTag()
    {
        Hashtable resp = new Hashtable();
        string tag = Request["tag"];
        Guid id = TALTANORUtility.StringToGuid(Request["targetId"]);

        IStorageManager manager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        // The tag is saved first, on its own, so it persists even when no IOPS values change.
        manager.SetTagByStoragePoolId(id, tag);

        StoragePool pool = manager.GetStoragePoolForResource(id);
        DiskArray array = manager.QueryDiskArray(pool.DiskArrayId);

        bool IsEqualIOPS = true;

        ManufacturerId Manufacturer = ManufacturerId.Unknown;
        // An empty or unmatched Manufacturer string fails TryParse and falls back to Unknown,
        // which skips the IOPS branch.
        if (!Enum.TryParse<ManufacturerId>(array.Manufacturer, out Manufacturer))
        {
            Manufacturer = ManufacturerId.Unknown;
        }

        StorageProfile storageProfile = new StorageProfile();
        // IOPS values are considered only for CALTETIX arrays whose UsesCapability has the IOPS
        // bit. For any other array IsEqualIOPS stays true, and UpdateStoragePool is not called.
        if (Manufacturer == ManufacturerId.CALTETIX && (array.UsesCapability & StorageCapability.IOPS) == StorageCapability.IOPS)
        {
            if (storageProfile.ExtendedParameters == null)
            {
                storageProfile.ExtendedParameters.Clear();
            }

            //StoragePool的Guid
            storageProfile.PoolId = pool.PoolId;
            storageProfile.TargetGuid = array.Identifier;
            storageProfile.ExtendedParameters.Add("IOPS", "UPDATE");

            // An empty field becomes "0" before the comparison below, so a blank input matches a
            // stored value of 0.
            String iopsguidValue = Request["iopsguid"] == "" ? "0" : Request["iopsguid"];
            storageProfile.ExtendedParameters.Add("IOPSGuide", iopsguidValue);


            // The enable flags and threshold are taken as sent, without the empty-to-"0" default.
            String enablelimitValue = Request["iopslimitenable"];
            storageProfile.ExtendedParameters.Add("LimitEnable", enablelimitValue);


            String enablereservationValue = Request["iopsreservationenable"];
            storageProfile.ExtendedParameters.Add("ReservationEnable", enablereservationValue);

            String thresholdValue = Request["iopsthreshold"];
            storageProfile.ExtendedParameters.Add("ReservationControlThreshold", thresholdValue);

            String limitValue = Request["iopslimit"] == "" ? "0" : Request["iopslimit"];
            storageProfile.ExtendedParameters.Add("LimitDefault", limitValue);

            String reservationValue = Request["iopsreservation"] == "" ? "0" : Request["iopsreservation"];
            storageProfile.ExtendedParameters.Add("ReservationDefault", reservationValue);

            storageProfile.ExtendedParameters.Add("StoragePoolIdentifier", TALTANORUtility.GuidToString(pool.Identifier));

            // Every submitted value is compared as a string with the pool's current value through
            // ToString. The first mismatch sets IsEqualIOPS to false, and the profile is then
            // sent.
            if (storageProfile.ExtendedParameters["IOPSGuide"].Equals(pool.IOPSGuide.ToString()))
            {
                if (storageProfile.ExtendedParameters["LimitEnable"].Equals(pool.LimitEnable.ToString()))
                {
                    if (storageProfile.ExtendedParameters["ReservationEnable"].Equals(pool.ReservationEnable.ToString()))
                    {
                        if (storageProfile.ExtendedParameters["ReservationControlThreshold"].Equals(pool.ReservationControlThreshold.ToString()))
                        {
                            if (storageProfile.ExtendedParameters["LimitDefault"].Equals(pool.LimitDefault.ToString()))
                            {
                                if (storageProfile.ExtendedParameters["ReservationDefault"].Equals(pool.ReservationDefault.ToString()))
                                {
                                    IsEqualIOPS = true;
                                }
                                else
                                {
                                    IsEqualIOPS = false;
                                }
                            }
                            else
                            {
                                IsEqualIOPS = false;
                            }
                        }
                        else
                        {
                            IsEqualIOPS = false;
                        }
                    }
                    else
                    {
                        IsEqualIOPS = false;
                    }
                }
                else
                {
                    IsEqualIOPS = false;
                }

            }
            else
            {
                IsEqualIOPS = false;
            }
        }

        if (!IsEqualIOPS)
        {
            manager.UpdateStoragePool(storageProfile);
        }

        // Only the storage pool list is rebuilt and returned, and it is saved under the same name
        // RegularlyUpdate uses.
        int maxRow = TALTANORUtility.GetCurrentPageSize(Request["StoragePoolmaxRow"], "Resource", "Storage.Detail.StoragePool.PageSizes");
        TALTANORTableView listTableview = CreateStoragePoolListView(maxRow);
        TALTANORUtility.SaveDetailTableView(listTableview, "storagepoollisttable", true);
        resp.Add("storagepoollisttable", listTableview);
        Response.Write(JsonSerializer.GetInstance().ToJson(resp));
    }

    /// <summary>
    /// Saves the tag, then sends one UpdateDiskVolume when the name, the size or the IOPS settings
    /// differ from the volume's current values. It returns the rebuilt disk volume list.
    /// </summary>
    private void UpdateDiskVolumeTag()
    {
        Hashtable resp = new Hashtable();
        string tag = Request["tag"];
        Guid id = TALTANORUtility.StringToGuid(Request["targetId"]);

        IStorageManager manager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;

        // As with pools, the tag is written before, and apart from, any volume update.
        manager.SetTagByDiskVolumeId(id, tag);

        DiskVolumeDetail diskVolume = manager.GetDiskVolumeDetail(id);

        DiskArrayDetail diskArray = manager.GetDiskArrayDetail(diskVolume.DiskArrayId);


        StorageProfile storageProfile = new StorageProfile();
        if (storageProfile.ExtendedParameters == null)
        {
            storageProfile.ExtendedParameters.Clear();
        }
        // The old name and size are sent with the profile, together with the volume number.
        storageProfile.ExtendedParameters.Add("OldVolumeName", diskVolume.Name);
        storageProfile.ExtendedParameters.Add("OldVolumeSize", diskVolume.Size.ToString());
        storageProfile.Number = diskVolume.Number;

        bool NoNeedModify = false;
        if (diskArray != null)
        {
            storageProfile.TargetGuid = diskArray.Identifier;

            // How name and size are taken depends on the array's Type string. For any Type not
            // listed, NoNeedModify is true, so the update can only be triggered by an IOPS change.
            switch (diskArray.Type)
            {
                case "iStorage":
                case "SeldaTor":
                case "CLARiX":
                case "CLARiiON":
                    storageProfile.Name = Request["volumename"];
                    storageProfile.Size = diskVolume.Size;
                    NoNeedModify = diskVolume.Name.Equals(storageProfile.Name);
                    break;
                case "SMI-S":
                    storageProfile.Name = Request["volumename"];
                    // For SMI-S the submitted size is multiplied by 1024 before comparing; for
                    // example, "10" gives 10240, which must equal diskVolume.Size to count as
                    // unchanged.
                    storageProfile.Size = TALTANORUtility.ParseStringToInt(Request["volumesize"]) * 1024;
                    NoNeedModify = (diskVolume.Name.Equals(storageProfile.Name) && (diskVolume.Size == storageProfile.Size));
                    break;
                default:
                    NoNeedModify = true;
                    break;
            }
        }
        else
        {
            // With no array found, the profile keeps the current name and size, but NoNeedModify
            // stays false, so UpdateDiskVolume is still called.
            storageProfile.Name = diskVolume.Name;
            storageProfile.Size = diskVolume.Size;
        }

        ManufacturerId Manufacturer = ManufacturerId.Unknown;
        // A null array forces Unknown, which makes the CALTETIX test below fail before
        // diskArray.UsesCapability is read.
        if (diskArray == null || !Enum.TryParse<ManufacturerId>(diskArray.Manufacturer, out Manufacturer))
        {
            Manufacturer = ManufacturerId.Unknown;
        }

        bool IsEqualIOPSValueAndRecord = true;

        if (Manufacturer == ManufacturerId.CALTETIX && (diskArray.UsesCapability & StorageCapability.IOPS) == StorageCapability.IOPS)
        {
            // Empty limit and reservation inputs count as 0. The comparisons use the ToString
            // forms of both values.
            int iopslimitValue = Request["iopslimit"] == "" ? 0 : TALTANORUtility.ParseStringToInt(Request["iopslimit"]);
            int iopsreservationValue = Request["iopsreservation"] == "" ? 0 : TALTANORUtility.ParseStringToInt(Request["iopsreservation"]);
            String iopsrecordValue = Request["iopsrecord"];
            if (iopslimitValue.ToString().Equals(diskVolume.Limit.ToString()))
            {
                if (iopsreservationValue.ToString().Equals(diskVolume.Reservation.ToString()))
                {
                    if (iopsrecordValue.Equals(diskVolume.LimitReport.ToString()))
                    {
                        IsEqualIOPSValueAndRecord = true;
                    }
                    else
                    {
                        IsEqualIOPSValueAndRecord = false;
                    }
                }
                else
                {
                    IsEqualIOPSValueAndRecord = false;
                }
            }
            else
            {
                IsEqualIOPSValueAndRecord = false;
            }

            // IOPS fields are added to the profile only when a value changed. For example, a
            // stored limit of 500 and a submitted empty limit (0) add them.
            if (!IsEqualIOPSValueAndRecord)
            {
                storageProfile.ExtendedParameters.Add("IOPS", "UPDATE");
                storageProfile.Limit = iopslimitValue;
                storageProfile.Reservation = iopsreservationValue;
                storageProfile.ExtendedParameters.Add("LimitReport", iopsrecordValue);
            }
        }
        // The update runs if either the name/size check or the IOPS check found a difference.
        if (!NoNeedModify || !IsEqualIOPSValueAndRecord)
        {
            manager.UpdateDiskVolume(storageProfile);
        }

        // The volume list uses the "maxRow" page size, the same parameter Page_Load uses for this
        // table.
        int maxRow = TALTANORUtility.GetCurrentPageSize(Request["maxRow"], "Resource", "Storage.List.PageSizes");
        TALTANORTableView listTableview = CreateDiskVolumeListView(maxRow);
        resp.Add("diskvolumelisttable", listTableview);
        TALTANORUtility.SaveDetailTableView(listTableview, "diskvolumelisttable", true);

        Response.Write(JsonSerializer.GetInstance().ToJson(resp));
    }

    /// <summary>
    /// iopsflag tells the client whether to show the IOPS fields. It is true only for CALTETIX
    /// arrays that use the IOPS capability.
    /// </summary>
    private void initStoragePoolEditPage()
    {
        Hashtable resp = new Hashtable();

        Guid id = TALTANORUtility.StringToGuid(Request["storagepoolid"]);

        IStorageManager manager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        StoragePool storagepool = manager.GetStoragePoolForResource(id);

        DiskArray diskArray = manager.QueryDiskArray(storagepool.DiskArrayId);

        bool IsIOPSCapability = false;

        ManufacturerId Manufacturer = ManufacturerId.Unknown;
        if (!Enum.TryParse<ManufacturerId>(diskArray.Manufacturer, out Manufacturer))
        {
            Manufacturer = ManufacturerId.Unknown;
        }

        if (Manufacturer == ManufacturerId.CALTETIX && (diskArray.UsesCapability & StorageCapability.IOPS) == StorageCapability.IOPS)
        {
            IsIOPSCapability = true;
        }

        // The manufacturer and capability test decides which fields
        // StorageUtility.initStoragePoolInfo is asked to include.
        resp.Add("storagepoolordiskvolumeinfo", StorageUtility.initStoragePoolInfo(storagepool,IsIOPSCapability));

        resp.Add("iopsflag", IsIOPSCapability);

        Response.Write(JsonSerializer.GetInstance().ToJson(resp));
    }

    /// <summary>
    /// Returns edit-form data for one disk volume. It uses the same CALTETIX-and-IOPS test as the
    /// pool editor to set iopsflag.
    /// </summary>
    private void initDiskVolumeEditPage()
    {
        Hashtable resp = new Hashtable();
        Guid id = TALTANORUtility.StringToGuid(Request["diskvolumeid"]);

        IStorageManager manager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        DiskVolumeDetail diskvolume = manager.GetDiskVolumeDetail(id);
        DiskArray diskArray = manager.QueryDiskArray(diskvolume.DiskArrayId);

        bool IsIOPSCapability = false;

        ManufacturerId Manufacturer = ManufacturerId.Unknown;
        if (!Enum.TryParse<ManufacturerId>(diskArray.Manufacturer, out Manufacturer))
        {
            Manufacturer = ManufacturerId.Unknown;
        }

        if (Manufacturer == ManufacturerId.CALTETIX && (diskArray.UsesCapability & StorageCapability.IOPS) == StorageCapability.IOPS)
        {
            IsIOPSCapability = true;
        }

        resp.Add("storagepoolordiskvolumeinfo", StorageUtility.initDiskVolumeInfo(diskvolume,IsIOPSCapability));

        resp.Add("iopsflag", IsIOPSCapability);

        Response.Write(JsonSerializer.GetInstance().ToJson(resp));
    }


    /// <summary>
    /// Builds the volume list and attaches a row sorter before the initial sort.
    /// </summary>
    private TALTANORTableView CreateDiskVolumeListView(int maxRow)
    {
        TALTANORTableView listTableview = InitDiskVolumeListTable(maxRow);

        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        sorter.SetModel(listTableview.tableModel);
        IntComparator intcom = new IntComparator();
        // Column 4 holds the volume Number, so it gets an IntComparator.
        sorter.SetComparator(intcom, 4);
        listTableview.tableModel.SetSorter(sorter);
        // The initial sort is on column 0, the volume name.
        listTableview.tableModel.Sort(0, true);
        return listTableview;
    }


    /// <summary>
    /// Asks the storage manager to collect storage.
    /// </summary>
    private string CollectStorage()
    {
        IStorageManager manager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        return manager.CollectStorage();
    }

    /// <summary>
    /// Splits the "selected" string with TALTANORUtility.StringSplit; entries may be empty, and the
    /// caller filters them.
    /// </summary>
    private string[] GetSelectedId(string selected)
    {
        string[] diskvolumeIdArrayForExclusion = null;

        diskvolumeIdArrayForExclusion = TALTANORUtility.StringSplit(selected);

        return diskvolumeIdArrayForExclusion;
    }

    //ストレージ解放処理
    private void ReleaseDiskVolume()
    {
        // Empty entries are skipped, for example from a trailing separator, so StringToGuid only
        // sees non-empty ids.
        string[] selectIds = GetSelectedId(Request["selected"]);

        List<Guid> ids = new List<Guid>();
        //リソースを除外する
        foreach (string id in selectIds)
        {
            if (!String.IsNullOrEmpty(id))
            {
                Guid guid = TALTANORUtility.StringToGuid(id);
                ids.Add(guid);
            }
        }
        IStorageManager manager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        // Sets every selected volume to Discovered. The volume list lists only Managed volumes, so
        // released volumes drop out of the rebuild in this same request.
        manager.ChangeDiskVolumeManagedStatus(ManagedStatus.Discovered, ids.ToArray());
    }

    private TALTANORObjectTableView InitBaseInfoTable()
    {
        BaseInfoTableModel tableModel = new BaseInfoTableModel(this);
        // Copies the current field values; calling this before the list builders would show zeros.
        tableModel.SetObject(new BaseInfo(daCount, spCount, dvCount, this.size, this.usage, physicalsize, consumedsize,this.isExist_Over60,this.isExist_Over80,allDvCount));
        return new TALTANORObjectTableView() { tableModel = tableModel };
    }

    private TALTANORTableView CreateStoragePoolTagListView(int maxRow)
    {
        //一覧Viewの作成
        TALTANORTableView listTableview = StorageUtility.InitStoragePoolTagListTable(null, this, maxRow, 7);

        //ソート
        listTableview.tableModel.Sort(0, true);

        // This save runs without the flag that Page_Load passes when it saves the tag list again.
        TALTANORUtility.SaveDetailTableView(listTableview, "storagepooltaglisttable");

        return listTableview;
    }


    /// <summary>
    /// Builds the disk array list and sorts it on column 0, the array name.
    /// </summary>
    private TALTANORTableView CreateDiskArrayListView(int maxRow)
    {
        //一覧Viewの作成
        TALTANORTableView listTableview = InitDiskArrayListTable(maxRow);

        //ソート
        listTableview.tableModel.Sort(0, true);

        return listTableview;
    }

    private TALTANORTableView InitDiskArrayListTable(int maxRow)
    {
        IStorageManager manager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;

        //取得管理中DiskArray
        List<DiskArrayDetail> diskArrayList = manager.EnumerateDiskArrayDetailByManageStatus(ManagedStatus.Managed);

        // Counts only arrays with Managed status.
        daCount = diskArrayList.Count;

        foreach (DiskArrayDetail diskarray in diskArrayList)
        {
            // Sums the per-array AllDiskVolumeCount for the summary's first value in the volume
            // row.
            allDvCount += diskarray.AllDiskVolumeCount;
        }

        TALTANORTableView listview = new TALTANORTableView();

        // Passes the page's dictionary by reference, so the model sees whatever
        // InitStoragePoolListTable has added.
        DiskArrayListTableModel diskArrayListTableModel = new DiskArrayListTableModel(this, diskArrayIdAndSize);

        //一覧Viewの作成
        diskArrayListTableModel.SetObjects(diskArrayList.ToArray(), setRowId(diskArrayList));
        // Builds the view with TALTANORUtility.CreateTALTANORTableView at the requested page size.
        listview = TALTANORUtility.CreateTALTANORTableView(diskArrayListTableModel, maxRow);

        return listview;
    }

    /// <summary>
    /// Row ids are the array identifiers in "N" format, in list order, so row i lines up with
    /// object i.
    /// </summary>
    private string[] setRowId(List<DiskArrayDetail> arrayList)
    {
        string[] diskArrayIds = new string[arrayList.Count];
        for (int i = 0; i < arrayList.Count; i++)
        {
            diskArrayIds[i] = arrayList[i].Identifier.ToString("N");
        }
        return diskArrayIds;
    }

    private TALTANORTableView CreateStoragePoolListView(int maxRow)
    {
        // The "id" request parameter becomes the parent id in the pool detail links.
        TALTANORTableView listTableview = InitStoragePoolListTable(maxRow, Request["id"]);

        TALTANORTableRowSorter sorter = new TALTANORTableRowSorter();
        sorter.SetModel(listTableview.tableModel);

        // Sorts on column 0, the pool name.
        listTableview.tableModel.Sort(0, true);

        return listTableview;
    }

    /// <summary>
    /// Besides building the view, this accumulates the page totals, the warning flags and the
    /// per-array totals used by the summary and array tables.
    /// </summary>
    private TALTANORTableView InitStoragePoolListTable(int maxRow, string parentid)
    {
        IStorageManager manager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;

        //検索中のストレージプール
        List<StoragePool> poolList = manager.EnumerateStoragePoolForResourceByDiskArrayId(null);

        // The pool enumeration is called with a null array id, and its count becomes spCount.
        spCount = poolList.Count;

        foreach (StoragePool storagepool in poolList)
        {
            long size = storagepool.Size;
            long usage = storagepool.Usage;

            long physicalsize = storagepool.PhysicalSize;
            long consumedsize = storagepool.ConsumedSize;


            // The local variables shadow the fields, so this.size and the others are needed to
            // reach the running totals.
            this.size += size;
            this.usage += usage;

            this.physicalsize += physicalsize;
            this.consumedsize += consumedsize;

            // The flags are per pool: one pool at or above 60 sets isExist_Over60 even if the
            // overall total stays lower. For example, a rate of 85 sets both flags.
            if (TALTANORUtility.GetRatePercent(consumedsize, physicalsize) >= 60)
            {
                isExist_Over60 = true;
            }
            if (TALTANORUtility.GetRatePercent(consumedsize, physicalsize) >= 80)
            {
                isExist_Over80 = true;
            }

            // The first pool of an array creates its entry; each later pool of the same array adds
            // its four values to that entry.
            if (diskArrayIdAndSize.ContainsKey(storagepool.DiskArrayId))
            {
                diskArrayIdAndSize[storagepool.DiskArrayId].Size += size;

                diskArrayIdAndSize[storagepool.DiskArrayId].Usage += usage;

                diskArrayIdAndSize[storagepool.DiskArrayId].Physicalsize += physicalsize;

                diskArrayIdAndSize[storagepool.DiskArrayId].Consumedsize += consumedsize;
            }
            else
            {
                diskArrayIdAndSize[storagepool.DiskArrayId] = new StorageInfo(size, usage, physicalsize, consumedsize);
            }
        }

        TALTANORTableView listview = new TALTANORTableView();

        // Builds the pool model with the page and the parent id, which decides whether pool names
        // become links.
        StoragePoolListTableModel storagePoolListTableModel = new StoragePoolListTableModel(this, parentid);

        //一覧Viewの作成
        storagePoolListTableModel.SetObjects(poolList.ToArray(), setRowId(poolList));
        listview = TALTANORUtility.CreateTALTANORTableView(storagePoolListTableModel, maxRow);

        return listview;
    }

    private string[] setRowId(List<StoragePool> poolList)
    {
        string[] storagePoolIds = new string[poolList.Count];
        for (int i = 0; i < poolList.Count; i++)
        {
            storagePoolIds[i] = poolList[i].Identifier.ToString("N");
        }
        return storagePoolIds;
    }

    /// <summary>
    /// Gathers Managed volumes array by array and records each array's name for the volume model's
    /// array column.
    /// </summary>
    private TALTANORTableView InitDiskVolumeListTable(int maxRow)
    {
        //取得したDiskVolume
        DiskArrayCollection  diskArrayList = new DiskArrayCollection();
        List<DiskVolumeDetail> diskVolumeList = new List<DiskVolumeDetail>();
        //一覧画面でStorageBoardの名称を表示する。そのためにdictionaryを準備する。
        Dictionary<Guid, string> diskArrayIdAndName = new Dictionary<Guid, string>();

        IStorageManager manager = TALTANORUtility.GetManagerByType(typeof(IStorageManager).Name) as IStorageManager;
        // Every array from EnumerateDiskArray is visited, whatever its own status; only the
        // volumes are filtered by Managed status.
        diskArrayList = manager.EnumerateDiskArray();

        foreach (DiskArray diskArray in diskArrayList)
        {
            diskArrayIdAndName[diskArray.Identifier] = diskArray.Name;
            //DiskArrayに属するSTpoolに属するした管理中DiskVolumeを取得
            diskVolumeList.AddRange(manager.EnumerateDiskVolumeDetailByDiskArrayId(diskArray.Identifier, ManagedStatus.Managed));
        }

        // dvCount is the number of managed volumes gathered from all arrays.
        dvCount = diskVolumeList.Count;

        TALTANORTableView listview = new TALTANORTableView();

        // Ten columns, matching DiskVolumeListTableModel's cases 0 to 9. The "id" request
        // parameter becomes the parent id in the links.
        DiskVolumeListTableModel diskVolumeListTableModel = new DiskVolumeListTableModel(10, Request["id"], diskArrayIdAndName);

        //一覧Viewの作成
        diskVolumeListTableModel.SetObjects(diskVolumeList.ToArray(), setRowId(diskVolumeList));
        listview = TALTANORUtility.CreateTALTANORTableView(diskVolumeListTableModel, maxRow);

        return listview;
    }

    /// <summary>
    /// Row ids are volume identifiers in "N" format, aligned with the object array by index.
    /// </summary>
    private string[] setRowId(List<DiskVolumeDetail> diskVolumeeList)
    {
        string[] diskVolumeIds = new string[diskVolumeeList.Count];
        for (int i = 0; i < diskVolumeeList.Count; i++)
        {
            diskVolumeIds[i] = diskVolumeeList[i].Identifier.ToString("N");
        }
        return diskVolumeIds;
    }

    /// <summary>
    /// Rebuilds one saved table at the page size stored in its previous view. GetAutoUpdateInfo
    /// then works with the new view and the current page rows.
    /// </summary>
    private Hashtable RegularlyUpdate(string tableName)
    {

        // Reads the current page rows of the saved table.
        TALTANORTableRow[] rows = TALTANORUtility.GetCurrentPageRows(tableName);

        TALTANORTableView oldView = TALTANORUtility.GetDetailTableView(tableName);

        //DiskVolume or StoragePool
        TALTANORTableView tableview = null;
        // With no current rows, nothing is rebuilt and a null view is passed on. If the pool table
        // is skipped this way, the array table refreshed after it sees an empty per-array
        // dictionary.
        if (rows != null && rows.Length > 0)
        {
            if (tableName == "diskvolumelisttable") { 
                tableview = CreateDiskVolumeListView(oldView.maxRows);
            } else if (tableName == "storagepoollisttable") { 
                tableview = CreateStoragePoolListView(oldView.maxRows);
            } else { 
                tableview = CreateDiskArrayListView(oldView.maxRows);
            }
        }

        return TALTANORUtility.GetAutoUpdateInfo(tableName, tableview, rows);
    }

}
