using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using WebConsole.Serialize;
using WebConsole.Business;
using System.Web;
using System.Collections;
using log4net;
using System.ServiceModel;
using Resources;

namespace WebConsole.Web.Util
{
    /// <summary>
    /// 机能：机器相关的公共类，封装所有机器相关到公共方法
    /// </summary>
    public static class MachineUtility
    {
        /// <summary>
        /// Bit mask ANDed with the integer value of Machine.Type in IsVirtualMachine. Any
        /// overlapping bit makes the machine count as virtual, which in turn decides what
        /// ConvertMachineDetail2VMDetail converts and what the VM dispatch methods keep.
        /// </summary>
        private const int VirtualMahineType = 196608;

        /// <summary>
        /// Written to by GetHardwareOfMachine when no socket entry could be picked from a non-empty
        /// socket dictionary.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(typeof(MachineUtility).Name);

        /// <summary>
        /// Second logger under the same name as logger; GetHardwareOfMachine writes to it when the
        /// socket dictionary comes back empty.
        /// </summary>
        private static ILog loggerMachineUtility = LogManager.GetLogger(typeof(MachineUtility).Name);

        /// <summary>
        /// 公用-机器检索结果表格内容
        /// </summary>
        private class MovedMachineListTableModel : TALTANORTableModel
        {
            /// <summary>
            /// 构造器
            /// </summary>
            /// <param name="columnCount">列数</param>
            public MovedMachineListTableModel(int columnCount) : base(columnCount) { }

            /// <summary>
            /// 一行数据生成方法
            /// </summary>
            /// <param name="obj">单行数据</param>
            /// <param name="column">列序号</param>
            /// <returns>改行数据</returns>
            public override TALTANORTableCell ConvertToCell(Object obj, int column)
            {
                // Six columns for moved machines: 0 name link, 1 type, 2 summary status, 3 power,
                // 4 owner group as plain text, 5 MAC address. This default cell is the one case 4
                // fills in when the group is shown; every other case replaces it with a builder's
                // result, and a column outside 0 to 5 returns it unfilled.
                TALTANORTableCell table = new TALTANORTableCell();
                // Rows must be MachineDetail objects; the as-cast gives null for any other type,
                // and reading Machine on the next line would then throw NullReferenceException.
                MachineDetail machineDetail = obj as MachineDetail;

                Machine machine = machineDetail.Machine;
                switch (column)
                {
                    // 机器名
                    case 0:
                        // The link points at the selected-action URL built from the machine's own
                        // Identifier.
                        table = CreateMachineNameImageLinkCell(machine, TALTANORUtility.GetActionSelectedUrlByGuid(machine.Identifier));
                        // Each case in this model overwrites the builder's sort value with the
                        // cell's text, so sorting follows exactly what is displayed.
                        table.SetSortValue(table.text);
                        break;
                    // 机器类型
                    case 1:
                        // Type text comes from GetStringMachineType, so a logical VM server sorts
                        // by its joined label.
                        table = CreateMachineTypeCell(machine);                    
                        table.SetSortValue(table.text);
                        break;

                    // 机器汇总状态
                    case 2:
                        // Summary cell may carry an image and a tooltip, but sorting here uses
                        // only its text.
                        table = CreateMachineSummaryStatusCell(machine);        
                        table.SetSortValue(table.text);
                        break;

                    // 机器电源状态
                    case 3:
                        // Power text already gives OS status precedence over power status, so a
                        // running OS sorts under the running label rather than the powered-on one.
                        table = CreateMachinePowerStatusCell(machine);
                        table.SetSortValue(table.text);
                        break;

                    // 分区组
                    case 4:
                        // 当机器电源状态为开时，显示分区组；为关时，显示空串  Issues402
                        if (machine.RunningStatus == RunningStatus.On
                            && !string.IsNullOrEmpty(machineDetail.OwnerGroupName))
                        {
                            // 仅存放文本
                            table.type = TALTANORTableCellType.text.ToString();
                            // The group name appears only when RunningStatus is On and a group
                            // name exists. The cell keeps the plain text type set just above; the
                            // resource-view table in MachineListTableModel renders the same data
                            // as a link instead.
                            table.text = machineDetail.OwnerGroupName;
                        }
                        else
                        {
                            // Stopped machines, or running ones without a group name, get an empty
                            // text cell so the column still has a cell and sorts blank.
                            table = TALTANORTableCell.CreateTextCell("");
                        }

                        // Runs after both branches, so empty group cells sort as empty strings
                        // next to each other.
                        table.SetSortValue(table.text);
                        break;

                    // Mac地址
                    case 5:
                        table = CreateMachineMacAddressCell(machineDetail);
                        table.SetSortValue(table.text);
	                    // MAC text comes from MachineDetail.Address through
	                    // CreateMachineMacAddressCell.
	                    break;
                }

                // Returned cell is never null in this model because the default is created before
                // the switch.
                return table;
            }
        }

        /// <summary>
        /// 公用-机器检索结果表格内容
        /// </summary>
        private class MachineListTableModel : TALTANORTableModel
        {
            // 区分WEB资源列表和WEB分区组详细机器表格内容
            private bool isResourceView = true;

            /// <summary>
            /// 列数构造器
            /// </summary>
            /// <param name="columnCount">列数</param>
            /// <param name="isResourceView">true:显示资源视图一览；false:显示资源视图下属Machine列表</param>
            public MachineListTableModel(int columnCount, bool isResourceView) : base(columnCount) {
                // InitMachineListTable pairs true with 7 columns and false with 5, so cases 5 and
                // 6 are only asked for in resource view.
                this.isResourceView = isResourceView;
            }

            /// <summary>
            /// 一行数据生成方法
            /// </summary>
            /// <param name="obj">单行数据</param>
            /// <param name="column">列序号</param>
            /// <returns>改行数据</returns>
            public override TALTANORTableCell ConvertToCell(Object obj, int column)
            {
                // Unmatched column indexes return this empty default rather than null.
                TALTANORTableCell table = new TALTANORTableCell();
                // Same MachineDetail precondition as the moved-machine model: other row types make
                // the next line throw.
                MachineDetail machineDetail = obj as MachineDetail;
                Machine machine = machineDetail.Machine;
                switch (column)
                {
                    // 机器名
                    case 0:
                        // Resource view links to the machine's selected-action URL; group view
                        // builds a perspective-change URL to "Resource" with the machine
                        // Identifier passed as both ids.
                        if (isResourceView)
                        {
                            table = CreateMachineNameImageLinkCell(machine, TALTANORUtility.GetActionSelectedUrlByGuid(machine.Identifier));
                        }
                        else
                        {
                            table = CreateMachineNameImageLinkCell(machine, TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Resource", machine.Identifier, machine.Identifier, true));
                        }

                        // Unlike MovedMachineListTableModel, cases here keep the sort value the
                        // builder set, which for the name cell is the raw machine name.
                        break;

                    // 机槽(资源视图) 或 机器类型
                    case 1:
                        // Columns shift by one between views: resource view inserts the slot
                        // number at column 1, so each later status column sits one index further
                        // right. For example, column 3 is summary status in resource view but
                        // power status in group view.
                        if (isResourceView)
                        {
                            // Slot cell sorts numerically by Machine.Number, not by its text.
                            table = CreateMachineSlotNumCell(machine);
                        }
                        else
                        {
                            table = CreateMachineTypeCell(machine);
                        }

                        break;

                    // 机器类型(资源视图) 或 机器汇总状态
                    case 2:
                        // Resource view: column 2 is type. Group view: column 2 is summary status.
                        if (isResourceView)
                        {
                            table = CreateMachineTypeCell(machine);
                        }
                        else
                        {
                            table = CreateMachineSummaryStatusCell(machine);
                        }

                        break;

                    // 机器汇总状态(资源视图) 或 机器电源状态
                    case 3:
                        // Resource view: column 3 is summary status. Group view: column 3 is power
                        // status.
                        if (isResourceView)
                        {
                            table = CreateMachineSummaryStatusCell(machine);
                        }
                        else
                        {
                            table = CreateMachinePowerStatusCell(machine);
                        }

                        break;

                    // 机器电源状态(资源视图) 或 Mac地址
                    case 4:
                        // Resource view: column 4 is power status. Group view ends here with the
                        // MAC address.
                        if (isResourceView)
                        {
                            table = CreateMachinePowerStatusCell(machine);
                        }
                        else
                        {
                            // Group view places the MAC address at column 4, its last column.
                            table = CreateMachineMacAddressCell(machineDetail);
                        }

                        break;

                    // 分区组(仅资源视图)
                    case 5:
                        // 当机器电源状态为开时，显示分区组；为关时，显示空串  Issues402
                        if (machine.RunningStatus == RunningStatus.On
                            && !string.IsNullOrEmpty(machineDetail.OwnerGroupName))
                        {
                            // 作成链接
                            table.type = "link";
                            // Running machines with a group name get a link that switches to the
                            // "Operating" perspective for OwnerGroupId, passed as both ids.
                            table.text = machineDetail.OwnerGroupName;
                            // The href is set on the default cell, whose type was just set to
                            // "link".
                            table.href = TALTANORUtility.GetChangePerspectiveActionUrlByGuid("Operating", machineDetail.OwnerGroupId, machineDetail.OwnerGroupId, true);
                        }
                        else
                        {
                            // Stopped or ungrouped machines get an empty text cell, so no dangling
                            // link is rendered.
                            table = TALTANORTableCell.CreateTextCell("");
                        }
                        // Sort value is the group name, or empty, so grouped rows cluster by name.
                        table.SetSortValue(table.text);
                        break;

                    // MAC地址(仅资源视图)
                    case 6:
                        // Resource view's last column, index 6, holds the MAC address.
                        table = CreateMachineMacAddressCell(machineDetail);
                        break;
                }

                return table;
            }
        }

        /// <summary>
        /// 公用-Delete机器检索结果表格内容
        /// </summary>
        private class DeletableMachineListTableModel : TALTANORTableModel
        {
            /// <summary>
            /// Column count comes from InitDeletableMachineListTable, which always passes 6,
            /// matching cases 0 to 5 below.
            /// </summary>
            public DeletableMachineListTableModel(int columnCount) : base(columnCount) { }

            public override TALTANORTableCell ConvertToCell(Object obj, int column)
            {
                // Columns: 0 name with icon but no link, 1 type, 2 summary status, 3 power, 4 MAC,
                // 5 UUID. Builders set their own sort values here.
                TALTANORTableCell table = new TALTANORTableCell();
                // Rows must be MachineDetail; any other object yields null and the next line
                // throws.
                MachineDetail machineDetail = obj as MachineDetail;
                Machine machine = machineDetail.Machine;
                switch (column)
                {
                    // 机器名
                    case 0:
                        // Uses an image-plus-text cell, so in this table the name does not
                        // navigate anywhere.
                        table = CreateMachineNameImageTextCell(machine);
                        break;

                    // 机器类型
                    case 1:
                        table = CreateMachineTypeCell(machine);
                        break;

                    // 机器汇总状态
                    case 2:
                        table = CreateMachineSummaryStatusCell(machine);
                        break;

                    // 机器电源状态
                    case 3:
                        table = CreateMachinePowerStatusCell(machine);
                        break;

                    // Mac地址
                    case 4:
                        table = CreateMachineMacAddressCell(machineDetail);
                        break;

                    // 机器UUID
                    case 5:
                        // UUID column shows blank for an empty Guid and uppercase text otherwise.
                        table = CreateMachineUUIDCell(machine);
                        break;
                }

                return table;
            }
        }

        /// <summary>
        /// 公用-快照列表内容
        /// </summary>
        private class SnapshotListTableModel : TALTANORTableModel
        {
            /// <summary>
            /// Column count is whatever InitSnapshotListTable's caller passes; only columns 0 to 2
            /// are filled.
            /// </summary>
            public SnapshotListTableModel(int columnCount) : base(columnCount) { }

            public override TALTANORTableCell ConvertToCell(Object obj, int column)
            {
                // Starts null, so a column outside 0 to 2 returns null rather than an empty cell.
                TALTANORTableCell table = null;
                // Rows must be Snapshot objects; any other type makes the name read below throw.
                Snapshot shortTimeSnapshot = obj as Snapshot;

                switch (column)
                {
                    // 快照名
                    case 0:
                        // Name is shown as plain text.
                        table = TALTANORTableCell.CreateTextCell(shortTimeSnapshot.Name);
                        // The sort value is the name.
                        table.SetSortValue(shortTimeSnapshot.Name);
                        // The title is set to the full name as well, so a name truncated by the
                        // layout can still be read in full.
                        table.title = shortTimeSnapshot.Name;
                        break;

                    // 快照日付
                    case 1:
                        // Date cell shows CreateTime formatted by CreateDateTimeCell.
                        table = TALTANORTableCell.CreateDateTimeCell(shortTimeSnapshot.CreateTime);
                        // Sorting uses CreateTime.Ticks, a long, so order is chronological rather
                        // than by the formatted date text.
                        table.SetSortValue(shortTimeSnapshot.CreateTime.Ticks);
                        break;

                    // 快照路径
                    case 2:
                        // Path is shown as text, sorted by the raw path string, and repeated in
                        // the title.
                        table = TALTANORTableCell.CreateTextCell(shortTimeSnapshot.Path);
                        table.SetSortValue(shortTimeSnapshot.Path);
                        table.title = shortTimeSnapshot.Path;
                        break;
                }

                return table;
            }
        }
        #region CTable-自定义设定表格内容
        /// <summary>
        /// 公用-机器检索结果表格内容
        /// </summary>
        private class CustomSettingTableModel : TALTANORTableModel
        {
            /// <summary>
            /// Labels are read from resources once per model instance and handed to every input
            /// cell this model creates.
            /// </summary>
            private string PropertyNameLabel = Messages.Text_PropertyName;
            private string ValueLabel = Messages.Text_Value;
            /// <summary>
            /// initCustomSettingListTable creates this model with 2 columns, name and value.
            /// </summary>
            public CustomSettingTableModel(int columnCount) : base(columnCount) { }

            public override TALTANORTableCell ConvertToCell(Object obj, int column)
            {
                // Null rows and rows that are not CustomProperty produce a null cell.
                if (obj != null && obj is CustomProperty)
                {
                    // A column other than 0 or 1 returns null.
                    TALTANORTableCell table = null;
                    CustomProperty customSetting = (CustomProperty)obj;
                    switch (column)
                    {
                        // 自定义设定名
                        case 0:
                            // Editable input cell seeded with the property name, labelled with
                            // PropertyNameLabel, and wired to the client script
                            // onChangePropertyName(this).
                            table = TALTANORTableCell.CreateValidInputCell(customSetting.Name, PropertyNameLabel, "onChangePropertyName(this)");
                            table.SetSortValue(customSetting.Name);
                            break;

                        // 值
                        case 1:
                            // Same pattern for the value, wired to onChangeValue(this); the sort
                            // value is the current value text.
                            table = TALTANORTableCell.CreateValidInputCell(customSetting.Value, ValueLabel, "onChangeValue(this)");
                            table.SetSortValue(customSetting.Value);
                            break;
                    }

                    return table;
                }

                // Reached only for null rows or rows that are not CustomProperty.
                return null;
            }
        }
        #endregion

        #region 获取机器汇总状态
        /// <summary>
        /// 获取机器的汇总状态（按指定的优先级查询，有status出现，就不在接着找第二status）优先级按执行中、待机池、准备中、正常、错误、告警|未使用|停机中排列
        /// 执行中：
        ///     执行中
        /// 待机池：
        ///     待机池
        /// 准备中：
        ///     准备中
        /// 正常：
        ///     电源开，内部状态为（则内部状态代码为1，0为未知）正常
        ///     电源关，推定状态为正常
        ///     电源suspend，内部状态为正常
        /// 停机中：
        ///     已经不使用
        /// 错误：
        ///     抛出异常
        /// 告警：
        ///     抛出异常
        /// </summary>
        /// <param name="machine">被查询的机器</param>
        /// <returns>返回的机器状态</returns>
        public static string GetMachineSummaryStatusImg(Machine machine)
        {
            //获取机器的状态
            SummaryStatus machineSummaryStatus = machine.SummaryStatus;

            //如果该机器处于维护中，则返回维护中的相关图片
            if (machine.MaintenanceStatus == MaintenanceStatus.On)
            {
                //如果是正在被使用，返回对应的图片
                if ((machineSummaryStatus & SummaryStatus.Execute) == SummaryStatus.Execute)
                {
                    // Under maintenance, bits are checked in the order Execute, Pool, Normal,
                    // Error, Warning, Discovered, and the first set bit picks the image. For
                    // example, Execute|Error gives the maintenance-execute image, never the
                    // maintenance-error one.
                    return Images.Img_Resource_MaintenanceExecute;
                }
                // Pool is checked only when Execute is absent.
                if ((machineSummaryStatus & SummaryStatus.Pool) == SummaryStatus.Pool)
                {
                    return Images.Img_Resource_MaintenancePool;
                }
                // Normal outranks Error and Warning in this method, unlike
                // GetMachineSummaryStatus, where Error/Warning come first.
                if ((machineSummaryStatus & SummaryStatus.Normal) == SummaryStatus.Normal)
                {
                    return Images.Img_Resource_MaintenanceNormal;
                }
                // Error is reached only when Execute, Pool and Normal are all clear.
                if ((machineSummaryStatus & SummaryStatus.Error) == SummaryStatus.Error)
                {
                    return Images.Img_Resource_MaintenanceError;
                }
                if ((machineSummaryStatus & SummaryStatus.Warning) == SummaryStatus.Warning)
                {
                    return Images.Img_Resource_MaintenanceWarning;
                }
                // Discovered is the last specific maintenance image; a status with none of these
                // bits falls through to the plain maintenance image.
                if ((machineSummaryStatus & SummaryStatus.Discovered) == SummaryStatus.Discovered)
                {
                    return Images.Img_Resource_MaintenanceDiscovered;
                }

                //其他的情况就返回维护中的图片
                return Images.Img_Resource_Maintenance;
            }

            //机器没有处于维护中
            if ((machineSummaryStatus & SummaryStatus.Execute) == SummaryStatus.Execute)
            {
                // Outside maintenance the same priority order applies; only the image family
                // differs.
                return Images.Img_Resource_Execute;
            }
            if ((machineSummaryStatus & SummaryStatus.Pool) == SummaryStatus.Pool)
            {
                return Images.Img_Resource_Pool;
            }
            if ((machineSummaryStatus & SummaryStatus.Normal) == SummaryStatus.Normal)
            {
                // Normal outranks Error and Warning here too, so Normal|Error shows the normal
                // image.
                return Images.Img_Resource_Normal;
            }
            if ((machineSummaryStatus & SummaryStatus.Error) == SummaryStatus.Error)
            {
                // Error is reached only when Execute, Pool and Normal are all clear.
                return Images.Img_Resource_Error;
            }
            if ((machineSummaryStatus & SummaryStatus.Warning) == SummaryStatus.Warning)
            {
                return Images.Img_Resource_Warning;
            }
            if ((machineSummaryStatus & SummaryStatus.Discovered) == SummaryStatus.Discovered)
            {
                // Discovered is the last specific image checked outside maintenance.
                return Images.Img_Resource_Discovered;
            }

            // No recognised bit, for example a zero status, gives the unknown image.
            return Images.Img_Resource_Unknown;
        }
        #endregion

        #region 超维控台使用
        #region OS
        /// <summary>
        /// 获取系统类型
        /// </summary>
        /// <param name="type">OperatingSystemType</param>
        /// <returns>返回的显示系统类型</returns>
        public static string GetOperatingSystem(OperatingSystemType type)
        {
            // Pure pass-through to TALTANORUtility.GetStringOperatingSystemType, kept here so
            // pages call one utility class.
            return TALTANORUtility.GetStringOperatingSystemType(type);
        }
        #endregion

        #region 管理状态

        /// <summary>
        /// 获取机器的管理状态（普通管理状态+癌症管理状态）
        /// 在light、detail页面使用
        /// </summary>
        /// <param name="managedStatus">管理状态</param>
        /// <returns>返回机器的管理状态</returns>
        public static string GetManagedStatusOfMachine(ManagedStatus managedStatus)
        {
            // Convenience overload that supplies ManagedSubStatus.None as the sub-status.
            return GetManagedStatusOfMachine(managedStatus, ZenvoNor.ManagedSubStatus.None); ;
        }

        /// <summary>
        /// 获取机器的管理状态（普通管理状态+癌症管理状态）
        /// 在light、detail页面使用
        /// </summary>
        /// <param name="managedStatus">管理状态</param>
        /// <param name="managedSubStatus">癌症管理状态</param>
        /// <returns>返回机器的管理状态</returns>
        public static string GetManagedStatusOfMachine(ManagedStatus managedStatus, ManagedSubStatus managedSubStatus)
        {
            //如果癌症状态为Lost或者DeletePending，则显示N/A
            if (((managedSubStatus & ZenvoNor.ManagedSubStatus.Lost) == ZenvoNor.ManagedSubStatus.Lost)
                || ((managedSubStatus & ZenvoNor.ManagedSubStatus.DeletePending) == ZenvoNor.ManagedSubStatus.DeletePending))
            {
                // Lost or DeletePending overrides everything, including Managed, and the page
                // shows the not-available text.
                return Messages.Text_NotAvailable;
            }

            //机器的管理状态
            String text = Messages.TextUnManagedStatus;
            // The default is the unmanaged label, so any ManagedStatus value not listed in the
            // switch displays as unmanaged.
            switch (managedStatus)
            {
                //受管理的
                case ZenvoNor.ManagedStatus.Managed:
                    //"受管"
                    //管理状态为Reserved6，则显示for startup restrained  Issues446
                    text = Messages.Text_ManagedStatus;
                    // With Managed, a set Reserved6 bit swaps in the startup-restrained variant of
                    // the managed label.
                    if ((managedSubStatus & ZenvoNor.ManagedSubStatus.Reserved6) == ZenvoNor.ManagedSubStatus.Reserved6)
                    {
                        text = Messages.Text_Manage_StartupRestrained;
                    }
                    break;

                //不受管理的状态
                case ZenvoNor.ManagedStatus.Unknown:  //仅在对象为System Slot时，状态为Unknown
                // Unknown shares the Discovered branch, so both display as unmanaged.
                case ZenvoNor.ManagedStatus.Discovered:
                    //"不能受管"
                    //管理状态为Reserved6，则显示for startup restrained  Issues446
                    text = Messages.TextUnManagedStatus;
                    // With Unknown or Discovered, a set Reserved6 bit swaps in the
                    // startup-restrained variant of the unmanaged label.
                    if ((managedSubStatus & ZenvoNor.ManagedSubStatus.Reserved6) == ZenvoNor.ManagedSubStatus.Reserved6)
                    {
                        text = Messages.Text_UnManage_StartupRestrained;
                    }
                    break;
            }

            // Text is one of the managed label, the unmanaged label, or one of their two Reserved6
            // variants.
            return text;
        }

        // DeletePending状态优先级最高
        /// <summary>
        /// 获取机器的管理状态（普通管理状态+癌症管理状态）tooltip，仅在当机器的管理状态为Lost或DeletePending才会使用
        /// 在light、detail页面使用
        /// </summary>
        /// <param name="managedStatus">管理状态</param>
        /// <param name="managedSubStatus">癌症管理状态</param>
        /// <returns>返回机器的管理状态</returns>
        public static string GetLostAndDeletePendingTooltip(ManagedStatus managedStatus, ManagedSubStatus managedSubStatus)
        {
            //机器的管理状态
            string text = Messages.TextUnManagedStatus;
            // The base text from ManagedStatus is computed first and then replaced wholesale when
            // Lost or DeletePending is set. So the switch result only survives when neither bit is
            // present, and unlisted ManagedStatus values keep the unmanaged default.
            switch (managedStatus)
            {
                //受管理的
                case ZenvoNor.ManagedStatus.Managed:
                    //"受管"
                    text = Messages.Text_ManagedStatus;
                    break;

                //不受管理的状态
                case ZenvoNor.ManagedStatus.Discovered:
                    //"不能受管"
                    text = Messages.TextUnManagedStatus;
                    break;

                case ZenvoNor.ManagedStatus.Unknown:  //仅在对象为System Slot时，状态为Unknown
                    //"不能受管"
                    text = Messages.TextUnManagedStatus;
                    break;
            }
            //如果癌症状态为Lost，则显示 Issues473
            if ((managedSubStatus & ZenvoNor.ManagedSubStatus.Lost) == ZenvoNor.ManagedSubStatus.Lost
                || (managedSubStatus & ZenvoNor.ManagedSubStatus.DeletePending) == ZenvoNor.ManagedSubStatus.DeletePending)
            {
                // Either sub-status bit gives the same tooltip text; the base text is discarded,
                // not combined.
                text = Messages.Text_ResourceManageStatus_Tooltip;
            }

            // Callers use this as a tooltip next to the N/A text that GetManagedStatusOfMachine
            // returns for the same bits.
            return text;
        }

        /// <summary>
        /// 获取机器管理状态的图片地址
        /// </summary>
        /// <param name="machine">被查询的机器</param>
        /// <returns>返回的机器管理状态图片的全路径</returns>
        public static string GetManagedStatusOfMachineImg(Machine machine)
        {
            //如果癌症状态为Lost，则显示图片 Issues473
            if ((machine.ManagedSubStatus & ZenvoNor.ManagedSubStatus.DeletePending) == ZenvoNor.ManagedSubStatus.DeletePending
                || (machine.ManagedSubStatus & ZenvoNor.ManagedSubStatus.Lost) == ZenvoNor.ManagedSubStatus.Lost)
            {
                // Sub-status bits are checked before ManagedStatus; either bit gives the generic
                // warning image, matching the N/A text case.
                return Images.Img_Warning;
            }

            //受管理
            if (machine.ManagedStatus == ZenvoNor.ManagedStatus.Managed)
            {
                // Only Managed gets the managed image; every other ManagedStatus, Unknown
                // included, falls to the discovered image below.
                return Images.Img_Machine_ManagedStatus_Managed;
            }

            //资源库中发现的
            return Images.Img_Machine_ManagedStatus_Discovered;
        }
        #endregion

        #region 硬件状态

        /// <summary>
        /// 获取硬件状态
        /// </summary>
        /// <param name="type">机器硬件状态</param>
        /// <returns>返回的机器硬件状态</returns>
        public static string GetHardwareStatusOfMachine(HardwareStatus type)
        {
            // 未知
            string hardwareStatus = Messages.Text_Status_Unknown;
            // The default is the unknown text, so any HardwareStatus value not listed here
            // displays as unknown.
            switch (type)
            {
                case ZenvoNor.HardwareStatus.Unknown:
                    hardwareStatus = Messages.Text_Status_Unknown;
                    break;

                case ZenvoNor.HardwareStatus.Ready:
                    // Ready text is shown only in detail views; GetMachineSummaryStatus ignores
                    // it.
                    hardwareStatus = Messages.Text_HardwareStatus_Ready;
                    break;

                case ZenvoNor.HardwareStatus.Faulted:
                    // GetMachineSummaryStatus compares against this exact resource string, so this
                    // text doubles as a match key.
                    hardwareStatus = Messages.Text_HWStatus_Faulted;
                    break;

                case ZenvoNor.HardwareStatus.Degraded:
                    // Also used as a match key by GetMachineSummaryStatus and
                    // GetStringMachineSummaryStatusImg.
                    hardwareStatus = Messages.Text_HWStatus_Degraded;
                    break;
            }

            // Result is always one of four resource strings.
            return hardwareStatus;
        }


        /// <summary>
        /// 获取机器硬件状态的图片地址
        /// </summary>
        /// <param name="machine">被查询的机器</param>
        /// <returns>返回的机器硬件状态图片的全路径</returns>
        public static string GetHardwareStatusOfMachineImg(Machine machine)
        {
            //准备
            if (machine.HardwareStatus == ZenvoNor.HardwareStatus.Ready)
            {
                // Ready gets its own image, while the text for Ready never reaches the summary
                // status.
                return Images.Img_Machine_hw_ready;
            }

            //错误
            if (machine.HardwareStatus == ZenvoNor.HardwareStatus.Faulted)
            {
                // Faulted image.
                return Images.Img_Machine_hw_faulted;
            }

            //警报
            if (machine.HardwareStatus == ZenvoNor.HardwareStatus.Degraded)
            {
                // Degraded image.
                return Images.Img_Machine_hw_degraded;
            }

            // Unknown and any other value return an empty string, meaning no image.
            return "";
        }

        #endregion

        #region 电源状态
        /// <summary>
        /// 获取机器的电源状态
        /// 在light、detail页面使用
        /// </summary>
        /// <param name="machine">被查询的机器信息</param>
        /// <returns>返回的机器电源状态</returns>
        public static string GetPowerStatusOfMachine(Machine machine)
        {
            // Forwards the machine's OS and power statuses so list and detail pages share one
            // precedence rule.
            return GetPowerStatusOfMachine(machine.OperatingSystemStatus, machine.PowerStatus);
        }

        /// <summary>
        /// 获取机器的电源状态
        /// 在light、detail页面使用
        /// </summary>
        /// <param name="machine">被查询的机器的OSStatus和PowerStatus</param>
        /// <returns>返回的机器电源状态</returns>
        public static string GetPowerStatusOfMachine(OperatingSystemStatus osstatus, PowerStatus powerstatus)
        {
            //"启动中"
            if (osstatus == OperatingSystemStatus.On)
            {
                // OS status On takes precedence over power status: a machine with power On and OS
                // On shows the running text, not the power-on text.
                return Messages.Text_OSStatus_Running;
            }

            // "启动"
            if (powerstatus == PowerStatus.On)
            {
                // Reached only when the OS is not On.
                return Messages.Text_PowerStatus_On;
            }
            // "关闭"
            if (powerstatus == PowerStatus.Off)
            {
                return Messages.Text_PowerStatus_Off;
            }

            // "暂停"
            if (powerstatus == PowerStatus.Suspend)
            {
                // Suspend is the last named power state; anything else falls through to the
                // unknown text.
                return Messages.Text_PowerStatus_Suspend;
            }

            // "未知"
            return Messages.Text_PowerStatus_Unknown;
        }

        /// <summary>
        /// 获取机器电源状态的图片地址
        /// </summary>
        /// <param name="machine">被查询的机器</param>
        /// <returns>返回的机器电源状态图片的全路径</returns>
        public static string GetMachinePowerStatusImg(Machine machine)
        {
            // Same argument split as the text overload, so image and text for a machine always
            // come from the same inputs.
            return GetMachinePowerStatusImg(machine.OperatingSystemStatus, machine.PowerStatus);
        }

        /// <summary>
        /// 获取机器电源状态的图片地址
        /// </summary>
        /// <param name="machine">被查询的机器的OSStatus和PowerStatus</param>
        /// <returns>返回的机器电源状态图片的全路径</returns>
        public static string GetMachinePowerStatusImg(OperatingSystemStatus osstatus, PowerStatus powerstatus)
        {
            //启动中
            if (osstatus == OperatingSystemStatus.On)
            {
                // Mirrors GetPowerStatusOfMachine's order exactly, so the icon agrees with the
                // text for each combination.
                return Images.Img_OSStatus_Running;
            }

            // "启动"
            if (powerstatus == PowerStatus.On)
            {
                // Power-on image, shown only when the OS status is not On.
                return Images.Img_PowerStatus_On;
            }
            // "关闭"
            if (powerstatus == PowerStatus.Off)
            {
                // Power-off image.
                return Images.Img_PowerStatus_Off;
            }

            // "暂停"
            if (powerstatus == PowerStatus.Suspend)
            {
                // Suspend image.
                return Images.Img_PowerStatus_Suspend;
            }

            // "未知"
            return Images.Img_PowerStatus_Unknown;
        }

        /// <summary>
        /// 明细画面获取机器的电源状态
        /// </summary>
        /// <param name="strPowerStatus">机器电源状态</param>
        /// <returns>返回的机器电源状态</returns>
        public static string GetPowerStatusOfMachineDetail(Machine machine)
        {
            // "未知"
            string powerstatus = Messages.Text_PowerStatus_Unknown;
            // Unlike GetPowerStatusOfMachine, OS status is ignored; only PowerStatus decides, and
            // unlisted values show the unknown text.
            switch (machine.PowerStatus)
            {
                case ZenvoNor.PowerStatus.On:
                    // "启动"
                    powerstatus = Messages.Text_PowerStatus_On;
                    // On text regardless of whether the OS is running.
                    break;

                case ZenvoNor.PowerStatus.Off:
                    // "关闭"
                    powerstatus = Messages.Text_PowerStatus_Off;
                    break;

                case ZenvoNor.PowerStatus.Suspend:
                    // "暂停"
                    powerstatus = Messages.Text_PowerStatus_Suspend;
                    break;
            }

            // Result is one of four texts; CreatePowerStatusCellList uses it both as text and as
            // tooltip.
            return powerstatus;
        }

        /// <summary>
        /// 明细图标画面获取机器的电源状态
        /// </summary>
        /// <param name="machine">机器电源状态</param>
        /// <returns>返回的机器电源状态</returns>
        public static string GetPowerStatusOfMachineDetailImg(Machine machine)
        {
            // Only On and Suspend get an image; Off and every other value return an empty string.
            switch (machine.PowerStatus)
            {
                case ZenvoNor.PowerStatus.On:
                    // Detail-specific power-on image, distinct from the list image.
                    return Images.Img_MachineDetailPowerStatus_On;

                // "暂停"
                case ZenvoNor.PowerStatus.Suspend:
                    // Suspend reuses the list-view suspend image.
                    return Images.Img_PowerStatus_Suspend;
            }

            // Empty string means the detail cell shows text only.
            return "";
        }
        #endregion

        #region 运行状态

        /// <summary>
        /// 获取运行状态
        /// </summary>
        /// <param name="runStatus">机器运行状态</param>
        /// <returns>返回的机器期运行状态</returns>
        public static string GetRunningStatusOfMachine(RunningStatus runStatus)
        {
            // "关闭"
            string runningStatus = Messages.Text_RunningStatus_Off;
            // Unknown is shown as Off, the same as the default, so only On reads as running.
            switch (runStatus)
            {
                case ZenvoNor.RunningStatus.Unknown:
                    runningStatus = Messages.Text_RunningStatus_Off;
                    // Same text as Off.
                    break;

                case ZenvoNor.RunningStatus.On:
                    // On is the only value with its own text.
                    runningStatus = Messages.Text_RunningStatus_On;
                    break;

                case ZenvoNor.RunningStatus.Off:
                    runningStatus = Messages.Text_RunningStatus_Off;
                    break;
            }

            // Result is either the running-on text or the running-off text.
            return runningStatus;
        }

        /// <summary>
        /// 获取机器运行状态的图片地址
        /// </summary>
        /// <param name="machine">被查询的机器</param>
        /// <returns>返回的机器电源状态图片的全路径</returns>
        public static string GetRunningStatusOfMachineImg(Machine machine)
        {
            //启动
            if (machine.RunningStatus == RunningStatus.On)
            {
                // Only On has an image; any other RunningStatus returns empty.
                return Images.Img_Machine_RunningStatus_On;
            }

            return "";
        }

        /// <summary>
        /// 获取机器运行状态的图片地址
        /// </summary>
        /// <param name="status">被查询的机器的运行状态</param>
        /// <returns>返回的机器电源状态图片的全路径</returns>
        public static string GetRunningStatusOfMachineImg(RunningStatus status)
        {
            //启动
            if (status == RunningStatus.On)
            {
                // Same rule as the Machine overload, for callers that hold only the status.
                return Images.Img_Machine_RunningStatus_On;
            }

            return "";
        }

        #endregion

        #region 专机模式
        /// <summary>
        /// 获取专机模式
        /// </summary>
        /// <param name="type">机器专机模式</param>
        /// <returns>机器专机模式</returns>
        public static string GetDedicatedStatusOfMachine(DedicatedStatus type)
        {
            // 未知
            string dedicatedStatus = Messages.Text_Status_Unknown;
            // The default is unknown, so unlisted DedicatedStatus values display as unknown.
            switch (type)
            {
                case ZenvoNor.DedicatedStatus.Unknown:
                    dedicatedStatus = Messages.Text_Status_Unknown;
                    break;

                // 启动
                case ZenvoNor.DedicatedStatus.On:
                    // On text.
                    dedicatedStatus = Messages.Text_DedicatedStatus_On;
                    break;

                // 未启动
                case ZenvoNor.DedicatedStatus.Off:
                    // Off text.
                    dedicatedStatus = Messages.Text_DedicatedStatus_Off;
                    break;
            }

            // Result is one of three texts.
            return dedicatedStatus;
        }
        #endregion

        #region 策略反映状态
        /// <summary>
        /// 获取策略反映状态
        /// </summary>
        /// <param name="type">机器策略反映状态</param>
        /// <returns>机器策略反映状态</returns>
        public static string GetEventPolicyStatusOfMachine(EventPolicyStatus type)
        {
            // 未知
            string eventPolicyStatus = Messages.Text_Status_Unknown;
            // The default is unknown; the four listed values each map to one text.
            switch (type)
            {
                case ZenvoNor.EventPolicyStatus.Unknown:
                    eventPolicyStatus = Messages.Text_Status_Unknown;
                    break;

                // 反映
                case ZenvoNor.EventPolicyStatus.On:
                    // Fully reflected.
                    eventPolicyStatus = Messages.Text_EventPolicyStatus_On;
                    break;

                // 不反映
                case ZenvoNor.EventPolicyStatus.Off:
                    // Not reflected.
                    eventPolicyStatus = Messages.Text_EventPolicyStatus_Off;
                    break;

                // 部分反映
                case ZenvoNor.EventPolicyStatus.Partial:
                    // Partially reflected.
                    eventPolicyStatus = Messages.Text_EventPolicyStatus_Partial;
                    break;
            }

            // Result is one of four texts.
            return eventPolicyStatus;
        }

        /// <summary>
        /// 获取机器策略反映状态的图片地址
        /// </summary>
        /// <param name="machine">被查询的机器</param>
        /// <returns>返回的机器策略反映状态图片的全路径</returns>
        public static string GetEventPolicyStatusOfMachineImg(Machine machine)
        {
            //反映
            if (machine.EventPolicyStatus == EventPolicyStatus.On)
            {
                // On and Partial get images; Off and Unknown return empty.
                return Images.Img_Machine_PolicyStatus_On;
            }

            //部分反映
            if (machine.EventPolicyStatus == EventPolicyStatus.Partial)
            {
                // Partial has a separate image from full reflection.
                return Images.Img_Machine_PolicyStatus_Partial;
            }

            // Empty string means no policy image is shown.
            return "";
        }

        #endregion

        #region OS启动状态
        /// <summary>
        /// 获取OS启动状态
        /// </summary>
        /// <param name="type">机器OS启动状态</param>
        /// <returns>机器OS启动状态</returns>
        public static string GetOperatingSystemStatusOfMachine(OperatingSystemStatus type)
        {
            // 未知
            string operatingSystemStatus = Messages.Text_Status_Unknown;
            // The default is unknown; Unknown and unlisted values display as unknown.
            switch (type)
            {
                case ZenvoNor.OperatingSystemStatus.Unknown:
                    operatingSystemStatus = Messages.Text_Status_Unknown;
                    break;

                // OS启动中
                case ZenvoNor.OperatingSystemStatus.On:
                    // OS status reuses the running-status texts, so OS On reads the same as
                    // running On.
                    operatingSystemStatus = Messages.Text_RunningStatus_On;
                    break;

                // OS未启动
                case ZenvoNor.OperatingSystemStatus.Off:
                    // OS Off also reuses the running-off text.
                    operatingSystemStatus = Messages.Text_RunningStatus_Off;
                    break;
            }

            // Result is the unknown text or one of the two running texts.
            return operatingSystemStatus;
        }

        /// <summary>
        /// 获取机器OS启动状态的图片地址
        /// </summary>
        /// <param name="machine">被查询的机器</param>
        /// <returns>返回的机器OS启动状态图片的全路径</returns>
        public static string GetOperatingSystemStatusOfMachineImgForDetail(OperatingSystemStatus type)
        {
            //OS启动状态
            if (type == ZenvoNor.OperatingSystemStatus.On)
            {
                // Only OS On gets an image in detail view; all other values return empty.
                return Images.Img_Machine_OperatingSystemStatus_On;
            }

            return "";
        }

        #endregion

        #region 维护状态
        /// <summary>
        /// 获取维护状态
        /// </summary>
        /// <param name="type">机器维护状态</param>
        /// <returns>机器维护状态</returns>
        public static string GetMaintenanceStatusOfMachine(MaintenanceOwner owner)
        {
            // 维护状态
            string maintenanceStatus = Messages.Text_MaintenanceStatus_Off;
            // Only the Self bit of MaintenanceOwner counts. A machine whose MaintenanceOwner lacks
            // the Self bit shows the Off text, even if other owner bits are set.
            if ((owner & MaintenanceOwner.Self) == MaintenanceOwner.Self)
            {
                // 维护中
                maintenanceStatus = Messages.Text_MaintenanceStatus_On;
            }

            // Result is either the on text or the off text.
            return maintenanceStatus;
        }

        /// <summary>
        /// 获取机器维护状态的图片地址
        /// </summary>
        /// <param name="machine">被查询的机器</param>
        /// <returns>返回的机器维护状态图片的全路径</returns>
        public static string GetMaintenanceStatusOfMachineImg(Machine machine)
        {
            //维护状态
            if ((machine.MaintenanceOwner & MaintenanceOwner.Self) == MaintenanceOwner.Self)
            {
                // Same Self-bit rule as the text method, so the icon appears exactly when the on
                // text does.
                return Images.Img_Machine_MaintenanceStatus_On;
            }

            return "";
        }

        #endregion

        #region 上一个待机池归属
        /// <summary>
        /// 获取上一个待机池归属
        /// </summary>
        /// <param name="type">机器上一个待机池归属</param>
        /// <returns>机器上一个待机池归属</returns>
        public static string GetPreviousPoolStatusOfMachine(PreviousPoolStatus type)
        {
            // 未知
            string previousPoolStatus = Messages.Text_Status_Unknown;
            // The default is unknown; Shared and Group each get their own text.
            switch (type)
            {
                case ZenvoNor.PreviousPoolStatus.Unknown:
                    previousPoolStatus = Messages.Text_Status_Unknown;
                    break;

                // 共用池
                case ZenvoNor.PreviousPoolStatus.Shared:
                    // Shared pool text.
                    previousPoolStatus = Messages.Text_PreviousPoolStatus_Shared;
                    break;

                // 分区组
                case ZenvoNor.PreviousPoolStatus.Group:
                    // Group pool text.
                    previousPoolStatus = Messages.Text_PreviousPoolStatus_Group;
                    break;
            }

            // Result is one of three texts.
            return previousPoolStatus;
        }
        #endregion

        #region 执行状态
        /// <summary>
        /// 获取执行状态
        /// </summary>
        /// <param name="type">机器执行状态</param>
        /// <returns>机器执行状态</returns>
        public static string GetExecuteStatusOfMachine(ExecuteStatus type)
        {
            // 等待中
            string executeStatus = Messages.Text_ExecuteStatus_Wait;
            // The default is the wait text, and Unknown also maps to wait, so only InProcess and
            // Abort differ.
            switch (type)
            {
                case ZenvoNor.ExecuteStatus.Unknown:
                    executeStatus = Messages.Text_ExecuteStatus_Wait;
                    break;

                // 等待中
                case ZenvoNor.ExecuteStatus.Wait:
                    executeStatus = Messages.Text_ExecuteStatus_Wait;
                    break;

                // 处理中
                case ZenvoNor.ExecuteStatus.InProcess:
                    // InProcess uses the machine-status in-process text;
                    // GetStringMachineSummaryStatusImg later compares summary text against that
                    // same resource.
                    executeStatus = Messages.Text_MachineStatus_Inprocess;
                    break;

                // 中止(获得场景Profile处理失败或通知超维管理自动化代理失败)
                case ZenvoNor.ExecuteStatus.Abort:
                    // GetMachineSummaryStatus checks for this exact Abort text to decide whether
                    // to list an execution error.
                    executeStatus = Messages.Text_ExecuteStatus_Abort;
                    break;
            }

            // Result is one of three texts.
            return executeStatus;
        }

        /// <summary>
        /// 获取机器执行状态的图片地址
        /// </summary>
        /// <param name="machine">被查询的机器</param>
        /// <returns>返回的机器执行状态图片的全路径</returns>
        public static string GetExecuteStatusOfMachineImg(Machine machine)
        {
            // 中止
            if (machine.ExecuteStatus == ZenvoNor.ExecuteStatus.Abort)
            {
                // Abort outranks InProcess.
                return Images.Img_Machine_ExecuteStatus_Abort;
            }

            // 处理中
            if (machine.ExecuteStatus == ZenvoNor.ExecuteStatus.InProcess)
            {
                // In-process image.
                return Images.Img_Machine_ExecuteStatus_InProcess;
            }

            // Wait, Unknown and other values return empty, meaning no image.
            return "";
        }

        #endregion
        #endregion

        #region 明细设定使用
        #region 机器一览初期化内容(检索使用)
        /// <summary>
        /// 机器一览初期化内容
        /// </summary>
        /// <param name="machine">机器信息</param>
        /// <param name="maxRow">列数</param>
        /// <returns>port一览显示使用的表格内容</returns>
        public static TALTANORTableView InitMachineListTable(List<MachineDetail> machine, int maxRow, bool isResourceView)
        {
            // A null list returns null rather than an empty table, so callers must check the
            // result.
            if (machine == null)
            {
                return null;
            }

            // 设置表格数据，设置列头、增加表格行数据
            TALTANORTableView table = new TALTANORTableView();
            // The model type is fixed; only its column count and view flag differ between the two
            // layouts.
            MachineListTableModel dataModel = null;
            if (isResourceView)
            {
                // Resource view uses 7 columns: name, slot, type, summary, power, group link, MAC.
                dataModel = new MachineListTableModel(7, true);
            }
            else
            {
                // Group-detail view uses 5 columns: name, type, summary, power, MAC.
                dataModel = new MachineListTableModel(5, false);
            }
            // Row ids are aligned by index with the objects: each is the machine Identifier in "N"
            // format, 32 hex digits without hyphens.
            dataModel.SetObjects(machine.ToArray(), setRowId(machine));

            // maxRow is handed to CreateTALTANORTableView together with the model.
            table = TALTANORUtility.CreateTALTANORTableView(dataModel, maxRow);
            // The view created at the top is replaced by this result.
            return table;
        }
        #endregion

        #region 初始化移动结果表格
        /// <summary>
        /// 机器一览初期化内容
        /// </summary>
        /// <param name="machine">机器信息</param>
        /// <returns>port一览显示使用的表格内容</returns>
        public static TALTANORTableView InitMovedMachineListTable(MachineDetailCollection machines)
        {
            //// 设置表格数据，设置列头、增加表格行数据
            TALTANORTableView table = new TALTANORTableView();
            // Fixed 6 columns, matching cases 0 to 5 of MovedMachineListTableModel.
            MovedMachineListTableModel dataModel = new MovedMachineListTableModel(6);
            // The collection is wrapped in a List<MachineDetail> so the MachineDetail overload of
            // setRowId applies; a null collection throws here.
            dataModel.SetObjects(machines.ToArray(), setRowId(new List<MachineDetail>(machines)));
            // The model is assigned directly to the view rather than through
            // CreateTALTANORTableView, so no row limit is passed.
            table.tableModel = dataModel;
            return table;
        }
        #endregion

        /// <summary>
        /// 设置表格中每行的ID值（MachineDigest）
        /// </summary>
        /// <param name="rackServers">机器信息</param>
        /// <returns>行ID判断的Message Array</returns>
        private static string[] setRowId(List<Machine> machineList)
        {
            // Array length equals the list length, so ids line up one-to-one with rows.
            string[] rowIdArray = new string[machineList.Count];
            for (int i = 0; i < machineList.Count; i++)
            {
                // The "N" format gives 32 lowercase hex digits without hyphens.
                rowIdArray[i] = machineList[i].Identifier.ToString("N");
            }

            // The result is only used alongside the same list passed to SetObjects.
            return rowIdArray;
        }


        /// <summary>
        /// 设置表格中每行的ID值（MachineDigest）
        /// </summary>
        /// <param name="machines">机器信息</param>
        /// <returns>行ID判断的Message Array</returns>
        public static string[] setRowId(List<MachineDetail> machineDetailList)
        {
            // Same shape as the Machine overload, but it reads the id through
            // MachineDetail.Machine.
            string[] rowIdArray = new string[machineDetailList.Count];
            for (int i = 0; i < machineDetailList.Count; i++)
            {
                // An entry with a null Machine throws NullReferenceException.
                rowIdArray[i] = machineDetailList[i].Machine.Identifier.ToString("N");
            }

            // The ids match the format used by the VirtualMachineDetailCollection overload for the
            // same machine.
            return rowIdArray;
        }


        #region 初始化Delete机器一览表格
        /// <summary>
        /// Builds the 6-column delete list. Row ids are machine Identifiers in "N" format so a
        /// selected row can be traced back to its machine.
        /// </summary>
        public static TALTANORTableView InitDeletableMachineListTable(List<MachineDetail> machineDetail, int maxRow)
        {
            // 设置表格数据，设置列头、增加表格行数据
            TALTANORTableView table = new TALTANORTableView();
            // 6 columns, matching cases 0 to 5 of DeletableMachineListTableModel.
            DeletableMachineListTableModel dataModel = new DeletableMachineListTableModel(6);

            // 更改表格中，每行返回值，避免选择到的是tr等其他对象
            dataModel.SetObjects(machineDetail.ToArray(), setRowId(machineDetail));
            // maxRow is passed through as the row limit for the view.
            table = TALTANORUtility.CreateTALTANORTableView(dataModel, maxRow);

            // A null machineDetail list would already have thrown at ToArray.
            return table;
        }
        #endregion


        #region 创建机器名 + 机器图像 + 机器详细页链接的单元格
        /// <summary>
        /// 创建机器名 + 机器图像 + 机器详细页链接的单元格
        /// </summary>
        /// <param name="machine">机器</param>
        /// <param name="href">预设机能参数</param>
        /// <returns>新创建的单元格</returns>
        public static TALTANORTableCell CreateMachineNameImageLinkCell(Machine machine, string href)
        {
            // 得到相应机器类型对应的小图片
            string img = GetMachineIcon(machine);

            // 机器名
            string machineName = machine.Name;

            // 往表格增加数据
            TALTANORTableCell table = TALTANORTableCell.CreateImageLinkCell(machineName, href, img, machineName);
            // The icon comes from GetMachineIcon, which varies with type, summary status and power
            // state; the sort key is the raw machine name, so the icon has no effect on order.
            table.SetSortValue(machine.Name);
            // The caller supplies href, which is how the two machine list models point the same
            // cell at different pages.
            return table;
        }
        #endregion

        #region 创建机器名 + 机器图像的单元格
        /// <summary>
        /// 创建机器名 + 机器图像的单元格
        /// </summary>
        /// <param name="machine">机器</param>
        /// <returns>新创建的单元格</returns>
        public static TALTANORTableCell CreateMachineNameImageTextCell(Machine machine)
        {
            // 得到相应机器类型对应的小图片
            string img = GetMachineIcon(machine);

            // 机器名
            string machineName = machine.Name;

            // 往表格增加数据
            TALTANORTableCell table = TALTANORTableCell.CreateImageTextCell(machineName, img, machineName);
            // Same as the link variant but with no href; the name text is the sort key.
            table.SetSortValue(machine.Name);
            return table;
        }
        #endregion

        #region 创建机器类型的单元格
        /// <summary>
        /// 创建机器类型的单元格
        /// </summary>
        /// <param name="machine">机器</param>
        /// <returns>新创建的单元格</returns>
        public static TALTANORTableCell CreateMachineTypeCell(Machine machine)
        {
            // 机器类型
            string machineType = GetStringMachineType(machine);

            // 往表格增加数据
            TALTANORTableCell table = TALTANORTableCell.CreateTextCell(machineType);
            // Type text is the joined label from GetStringMachineType, used both for display and
            // as the sort key.
            table.SetSortValue(machineType);
            return table;
        }
        #endregion

        #region 创建机器汇总状态的单元格（机器有维护时，显示汇总+维护图片，否则，显示汇总状态图片）
        /// <summary>
        /// 创建机器汇总状态的单元格（机器有维护时，显示汇总+维护图片，否则，显示汇总状态图片）
        /// </summary>
        /// <param name="machine">机器</param>
        /// <returns>新创建的单元格</returns>
        public static TALTANORTableCell CreateMachineSummaryStatusCell(Machine machine)
        {
            // 机器的汇总状态
            string machineStatus = GetStringMachineSummaryStatus(machine);

            // 往表格增加数据
            TALTANORTableCell table;
            // When the summary text is the unknown label the cell has no image. That happens when
            // maintenance is off and GetMachineSummaryStatus found nothing to list; every other
            // result gets an image and a tooltip.
            if (machineStatus.Equals(Messages.Text_MachineStatus_Unknown))
            {
                //转换为无图片的TableCell
                table = TALTANORTableCell.CreateTextCell(machineStatus);
            }
            else
            {
                // 获取汇总状态图片的地址
                string machineStatusImgUrl = GetMachineSummaryStatusImg(machine);
                // Tooltip and text differ only under maintenance. For example, maintenance on with
                // Pool gives the text "pool" but the tooltip "(maintenance, pool)", because only
                // the tooltip inserts Maintenance in front of other statuses.
                string machineTooltip = GetMachineSummaryStatusTooltip(machine);
                // The image is chosen from the SummaryStatus bits in GetMachineSummaryStatusImg,
                // not from the text.
                table = TALTANORTableCell.CreateImageTextCell(machineStatus, machineStatusImgUrl, machineTooltip, machineTooltip);
            }

            // The sort key is the summary text without tooltip, so maintenance does not affect
            // order unless it is the only status.
            table.SetSortValue(machineStatus);

            return table;
        }

        #endregion

        #region 创建机器电源状态的单元格
        /// <summary>
        /// 创建机器电源状态的单元格
        /// </summary>
        /// <param name="machine">机器</param>
        /// <returns>新创建的单元格</returns>
        public static TALTANORTableCell CreateMachinePowerStatusCell(Machine machine)
        {
            // 机器电源状态
            string machinePowerStatus = GetPowerStatusOfMachine(machine);

            // Text and image use the same OS-before-power precedence.
            TALTANORTableCell table;
            // 获取电源状态图片的地址
            if (machinePowerStatus.Equals(Messages.Text_PowerStatus_Unknown))
            {
                //转换为无图片的TableCell
                table = TALTANORTableCell.CreateTextCell(machinePowerStatus);
            }
            else
            {
                // The unknown power text has no image; every other power text gets one.
                string machinePowerStatusImgUrl = GetMachinePowerStatusImg(machine);
                table = TALTANORTableCell.CreateImageTextCell(machinePowerStatus, machinePowerStatusImgUrl, machinePowerStatus);
            }

            // The sort key is the displayed power text.
            table.SetSortValue(machinePowerStatus);

            return table;
        }

        /// <summary>
        /// 创建机器电源状态的单元格
        /// </summary>
        /// <param name="machine">机器</param>
        /// <returns>新创建的单元格</returns>
        public static TALTANORTableCell CreateMachinePowerStatusCell(OperatingSystemStatus osstatus, PowerStatus powerstatus)
        {
            // 机器电源状态
            string machinePowerStatus = GetPowerStatusOfMachine(osstatus, powerstatus);

            // Overload for callers that hold the two statuses without a Machine; the logic is
            // identical.
            TALTANORTableCell table;
            // 获取电源状态图片的地址
            if (machinePowerStatus.Equals(Messages.Text_PowerStatus_Unknown))
            {
                //转换为无图片的TableCell
                table = TALTANORTableCell.CreateTextCell(machinePowerStatus);
            }
            else
            {
                // Image from the same pair of statuses as the text.
                string machinePowerStatusImgUrl = GetMachinePowerStatusImg(osstatus, powerstatus);
                table = TALTANORTableCell.CreateImageTextCell(machinePowerStatus, machinePowerStatusImgUrl, machinePowerStatus);
            }

            // The sort key is the displayed text.
            table.SetSortValue(machinePowerStatus);

            return table;
        }
        #endregion

        #region 创建机器MAC地址的单元格
        /// <summary>
        /// 创建机器MAC地址的单元格
        /// </summary>
        /// <param name="machineDetail">机器及分区组信息</param>
        /// <returns>新创建的单元格</returns>
        public static TALTANORTableCell CreateMachineMacAddressCell(MachineDetail machineDetail)
        {
            //MACアドレス
            TALTANORTableCell table = TALTANORTableCell.CreateTextCell(machineDetail.Address);
            // The address lives on MachineDetail, not Machine, which is why this builder takes the
            // detail object; the raw address is the sort key.
            table.SetSortValue(machineDetail.Address);
            return table;
        }
        #endregion

        #region 创建机器UUID的单元格
        /// <summary>
        /// 创建机器UUID的单元格
        /// </summary>
        /// <param name="machine">机器</param>
        /// <returns>新创建的单元格</returns>
        private static TALTANORTableCell CreateMachineUUIDCell(Machine machine)
        {
            // Guid.Empty shows as blank; any other UUID uses the default hyphenated format in
            // uppercase.
            string machineUUID = Guid.Empty != machine.Uuid ? machine.Uuid.ToString().ToUpper() : "";

            //机器UUID
            TALTANORTableCell table = TALTANORTableCell.CreateTextCell(machineUUID);
            // The sort key is the same uppercase string, so blank UUIDs sort together.
            table.SetSortValue(machineUUID);
            return table;
        }
        #endregion

        #region 创建机槽序号的单元格
        /// <summary>
        /// 创建机槽序号的单元格
        /// </summary>
        /// <param name="machine">机器</param>
        /// <returns>新创建的单元格</returns>
        private static TALTANORTableCell CreateMachineSlotNumCell(Machine machine)
        {
            //机槽序号
            int machineSlotNum = machine.Number;
            // Displayed as a string but sorted by the int Number, so slot 10 sorts after 9, not
            // after 1.
            TALTANORTableCell table = TALTANORTableCell.CreateNumberCell(machineSlotNum.ToString());
            table.SetSortValue(machine.Number);
            return table;
        }
        #endregion
        #endregion

        #region 机器图添加节点的方法

        /// <summary>
        /// 根据PhysicalGroup的类型创建Node返回给Tree的出口
        /// </summary>
        /// <param name="virtualGroup">包含子树的PhysicalGroup</param>
        /// <returns>创建返回给Tree的SSCTree的实例</returns>
        public static TALTANORTree GetChildMachineTree(string[] filterType)
        {
            //机器根节点
            TALTANORTreeNode rootNode = new TALTANORTreeNode();
            // The root id is Guid.Empty in "N" format, distinct from every group node, whose ids
            // are real group Identifiers.
            rootNode.id = Guid.Empty.ToString("N");
            rootNode.text = Messages.TreeNode_Resource_Machine;
            rootNode.icon = Images.Img_Tree_Machine;
            // The root has no navigation action.
            rootNode.action = "javascript:void(0);";
            // The root's Value is a marker string, while group nodes built by AddNode carry the
            // PhysicalGroup object itself.
            rootNode.Value = "Resource_Machine";

            // The manager is resolved by interface name; if the as-cast fails, the variable is
            // null and the next call throws.
            IPhysicalGroupManager physicalGroupManager = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;
            // Only top-level resource groups are fetched here; deeper levels are fetched per
            // user-setting group during recursion.
            PhysicalGroupCollection physicalGroupCollection = physicalGroupManager.EnumerateResourceTop();

            // Filter names are joined with commas and matched by substring later. For example,
            // {"Rack"} lets top-level racks through but drops every UserSetting group together
            // with the racks nested inside it.
            string strFilter = string.Join(",", filterType);

            // 按名称排序
            PhysicalGroup[] physicalGroupArray = physicalGroupCollection.ToArray();
            // Sibling groups are sorted by Name before nodes are added, so tree order follows that
            // sort.
            TALTANORUtility.Sort(physicalGroupArray, "Name", false);
            foreach (PhysicalGroup physicalGroup in physicalGroupArray)
            {
                // Each top-level group is handled by type; unmatched types add nothing.
                CreatePhysicalGroupNode(rootNode, physicalGroup, strFilter);
            }

            // 以Node创建Tree对象，返回给页面上控件使用
            TALTANORTree physicalGroupTree = new TALTANORTree { rootnode = rootNode };
            // The tree's rootnode is the root built above, with all accepted groups attached
            // beneath it.
            return physicalGroupTree;
        }

        /// <summary>
        /// 按类型创建物理群组的Node
        /// 目前只加载机柜和用户组!
        /// </summary>
        /// <param name="parentNode">要添加子树的父节点</param>
        /// <param name="physicalGroup">物理群组</param>
        private static void CreatePhysicalGroupNode(TALTANORTreeNode parentNode, PhysicalGroup physicalGroup, string filter)
        {
            //TreeNode创建只加载Rack和UserSetting
            //如果是UserSetting类型，需要添加该资源的直属子结点
            switch (physicalGroup.Type)
            {
                //如果是UserSetting类型，需要添加该资源的直属子结点
                case PhysicalGroupType.UserSetting:
                    // A substring test, so any filter text containing "UserSetting" matches.
                    // Accepted UserSetting groups become nodes and recurse into their children.
                    if(filter.IndexOf("UserSetting") >=0)
                        CreateResourceGroupNode(parentNode, physicalGroup, filter);
                    break;

                case PhysicalGroupType.Rack:
                    // Accepted racks become leaf nodes; no child lookup is made for them.
                    if (filter.IndexOf("Rack") >= 0)
                        AddNode(parentNode, physicalGroup);
                    break;
            }
        }

        /// <summary>
        /// 创建用户组的节点
        /// </summary>
        /// <param name="parentNode">树节点</param>
        /// <param name="physicalGroup">用户组信息</param>
        private static void CreateResourceGroupNode(TALTANORTreeNode parentNode, PhysicalGroup physicalGroup, string filter)
        {
            //创建物理机群组节点
            TALTANORTreeNode node = AddNode(parentNode, physicalGroup);

            //搜索机柜
            PhysicalGroupCollection physicalGroupCollection = new PhysicalGroupCollection();
            // The manager is resolved again for each user-setting group.
            IPhysicalGroupManager physicalGroupManager = TALTANORUtility.GetManagerByType(typeof(IPhysicalGroupManager).Name) as IPhysicalGroupManager;
            // One manager call per user-setting group, so a deep hierarchy costs one round-trip
            // per level.
            physicalGroupCollection = physicalGroupManager.EnumerateResourceByPhysicalGroupId(physicalGroup.Identifier);

            // 按名称排序
            PhysicalGroup[] physicalGroupArray = physicalGroupCollection.ToArray();
            // Children are sorted by Name, like the top level.
            TALTANORUtility.Sort(physicalGroupArray, "Name", false);
            foreach (PhysicalGroup physicalGroupSub in physicalGroupArray)
            {
                // Recurses with the new node as parent, so the node nesting mirrors the group
                // hierarchy; the filter string is passed down unchanged.
                CreatePhysicalGroupNode(node, physicalGroupSub, filter);
            }
        }
        #endregion

        #region TreeNode相关
        /// <summary>
        /// 向树添加节点
        /// </summary>
        /// <param name="parentNode">父节点</param>
        /// <param name="physicalGroup">物理群组</param>
        /// <returns>创建并添加后的节点值</returns>
        private static TALTANORTreeNode AddNode(TALTANORTreeNode parentNode, PhysicalGroup physicalGroup)
        {
            //创建物理机群组节点
            TALTANORTreeNode node = new TALTANORTreeNode();
            // The node id is the group Identifier in "N" format.
            node.id = physicalGroup.Identifier.ToString("N");
            node.text = physicalGroup.Name;
            // Icons exist only for UserSetting and Rack; any other type leaves icon unset.
            if (PhysicalGroupType.UserSetting.Equals(physicalGroup.Type))
            {
                node.icon = Images.Img_UserSetting;
            }
            else if (PhysicalGroupType.Rack.Equals(physicalGroup.Type))
            {
                // Rack icon.
                node.icon = Images.Img_Rack;
            }
            // Nodes carry no navigation action.
            node.action = "javascript:void(0);";
            // Value holds the PhysicalGroup object, unlike the root, whose Value is a string.
            node.Value = physicalGroup;
            // Nodes are appended in call order, which is the sorted order from the callers.
            parentNode.Add(node);
            // Returned so CreateResourceGroupNode can attach children to it.
            return node;
        }
        #endregion

        #region 转换物理群组的类型
        /// <summary>
        /// 转换枚举到String
        /// </summary>
        /// <param name="group">物理组</param>
        /// <returns>返回转换的字符串</returns>
        public static string GetPhysicalGroupStringType(PhysicalGroup group)
        {
            // Converts the group's enum Type through TALTANORUtility.ConvertEnumTypeToString.
            return TALTANORUtility.ConvertEnumTypeToString(group.Type);
        }
        #endregion

        #region 查收物理群组的类型名称（物理分区组或用户设定视图）
        /// <summary>
        /// 转换枚举到String
        /// </summary>
        /// <param name="group">物理组</param>
        /// <returns>返回转换的字符串</returns>
        public static string GetPhysicalGroupTypeToDisplay(PhysicalGroupType type)
        {
            // 未知
            string physicalGroupType = Messages.Text_Unknown;
            // The default is unknown; each listed PhysicalGroupType maps to one resource text.
            switch (type)
            {
                case ZenvoNor.PhysicalGroupType.Chassis:
                    physicalGroupType = Messages.Text_Chassis;
                    break;

                case ZenvoNor.PhysicalGroupType.Datacenter:
                    physicalGroupType = Messages.Text_Datacenter;
                    break;

                case ZenvoNor.PhysicalGroupType.DeviceGroup:
                    physicalGroupType = Messages.Text_DeviceGroup;
                    break;

                case ZenvoNor.PhysicalGroupType.Rack:
                    physicalGroupType = Messages.Text_Rack;
                    break;

                case ZenvoNor.PhysicalGroupType.Unknown:
                    physicalGroupType = Messages.Text_Unknown;
                    break;

                case ZenvoNor.PhysicalGroupType.UserSetting:
                    physicalGroupType = Messages.Text_UserSetting;
                    break;
            }

            // Result is one of six texts.
            return physicalGroupType;
        }
        #endregion

        #region 查收机器类型
        /// <summary>
        /// 从Machine.Type获得显示用的机器类型字符串
        /// </summary>
        /// <param name="type">机器类型</param>
        /// <returns>返回的机器类型</returns>
        public static string GetStringMachineType(Machine machine)
        {
            // When the LogicalMachine subtype is set, the label is "logical" plus, for VM servers,
            // one hypervisor name and "VM server". A logical machine that is not a VM server shows
            // just "logical".
            List<string> typeList = new List<string>();
            // 机器为逻辑型
            if ((machine.MachineSubType & MachineSubType.LogicalMachine) == MachineSubType.LogicalMachine)
            {
                // 逻辑型
                typeList.Add(Messages.Text_MachineSubType_Logical);
                // Hypervisor flags are tested in the order Xen, VMware, HyperV, Kvm, and only the
                // first hit is added.
                if ((machine.Type & MachineType.VMServer) == MachineType.VMServer)
                {
                    if ((machine.Type & MachineType.Xen) == MachineType.Xen)
                    {
                        typeList.Add(Messages.Text_MachineType_Xen);
                    }
                    else if ((machine.Type & MachineType.VMware) == MachineType.VMware)
                    {
                        typeList.Add(Messages.Text_MachineType_VMware);
                    }
                    else if ((machine.Type & MachineType.HyperV) == MachineType.HyperV)
                    {
                        typeList.Add(Messages.Text_MachineType_HyperV);
                    }
                    else if ((machine.Type & MachineType.Kvm) == MachineType.Kvm)
                    {
                        typeList.Add(Messages.Text_MachineType_Kvm);
                    }
                    // The VM server label is added even when no hypervisor flag matched.
                    typeList.Add(Messages.Text_MachineType_VMServer);
                }
            }
            else
            {
                // Non-logical machines delegate to the MachineType overload, which adds its own
                // unknown fallback.
                typeList.Add(GetStringMachineType(machine.Type));
            }
            // Joined with the resource comma symbol. For example, a logical VMware VM server gives
            // the logical, VMware and VM server labels in that order.
            return String.Join(Messages.Symbol_Comma, typeList.ToArray());
        }

        /// <summary>
        /// Builds the type label from flags in two independent parts: first a base kind (virtual or
        /// lost virtual with a hypervisor name, else Partition, else Blade, else Unitary), then the
        /// VM server part. For example, Unitary|VMServer|Kvm gives the labels Unitary, Kvm and VM
        /// server.
        /// </summary>
        public static string GetStringMachineType(MachineType machineType)
        {
            // Collects labels in display order; empty means no recognised flag.
            List<string> typeList = new List<string>();

            // Lost virtual machines get the same label sequence as live ones.
            if ((machineType & MachineType.VirtualMachine) == MachineType.VirtualMachine || (machineType & MachineType.LostVirtualMachine) == MachineType.LostVirtualMachine)
            {
                if ((machineType & MachineType.Xen) == MachineType.Xen)
                {
                    typeList.Add(Messages.Text_MachineType_Xen);
                }
                else if ((machineType & MachineType.VMware) == MachineType.VMware)
                {
                    typeList.Add(Messages.Text_MachineType_VMware);
                }
                else if ((machineType & MachineType.HyperV) == MachineType.HyperV)
                {
                    typeList.Add(Messages.Text_MachineType_HyperV);
                }
                else if ((machineType & MachineType.Kvm) == MachineType.Kvm)
                {
                    typeList.Add(Messages.Text_MachineType_Kvm);
                }
                // The generic virtual-machine label is added after the hypervisor name, even if no
                // hypervisor flag matched.
                typeList.Add(Messages.Text_MachineType_VirtualMachine);
            }
            else if ((machineType & MachineType.Partition) == MachineType.Partition)
            {
                // The else-if chain means a virtual machine never also gets Partition, Blade or
                // Unitary.
                typeList.Add(Messages.Text_MachineType_Partition);
            }
            else if ((machineType & MachineType.Blade) == MachineType.Blade)
            {
                typeList.Add(Messages.Text_MachineType_Blade);
            }
            else if ((machineType & MachineType.Unitary) == MachineType.Unitary)
            {
                typeList.Add(Messages.Text_MachineType_Unitary);
            }

            // A separate if, not else-if, so a value with a base kind and VMServer lists both
            // parts.
            if ((machineType & MachineType.VMServer) == MachineType.VMServer)
            {
                if ((machineType & MachineType.Xen) == MachineType.Xen)
                {
                    typeList.Add(Messages.Text_MachineType_Xen);
                }
                else if ((machineType & MachineType.VMware) == MachineType.VMware)
                {
                    typeList.Add(Messages.Text_MachineType_VMware);
                }
                else if ((machineType & MachineType.HyperV) == MachineType.HyperV)
                {
                    typeList.Add(Messages.Text_MachineType_HyperV);
                }
                else if ((machineType & MachineType.Kvm) == MachineType.Kvm)
                {
                    typeList.Add(Messages.Text_MachineType_Kvm);
                }

                typeList.Add(Messages.Text_MachineType_VMServer);
            }
            
            // No matching flag at all gives the single unknown label.
            if (typeList.Count == 0)
            {
                return Messages.Text_MachineType_Unknown;
            }

            // Labels are joined with the resource comma symbol.
            return String.Join(Messages.Symbol_Comma, typeList.ToArray());
        }
        #endregion

        #region 查询机器的汇总状态
        /// <summary>
        /// 从Machine.SummaryStatus获得显示用的机器状态字符串
        /// </summary>
        /// <param name="machine">被查询的机器</param>
        /// <returns>返回的机器状态</returns>
        public static string GetStringMachineSummaryStatus(Machine machine)
        {
            // The list holds zero, one or two entries; see GetMachineSummaryStatus.
            List<string> lstMachineStatus = GetMachineSummaryStatus(machine);

            //如果机器的Maintenance Owner不为0，汇总状态中要加入Maintenance
            //实际机器中Maintenance Status不为0且是Discovered的话，Maintenance Owner一定不是0,不会导致该处错误
            if (machine.MaintenanceStatus == MaintenanceStatus.On)
            {
                //如果机器状态为空，状态只显示Maintenance
                if (lstMachineStatus.Count == 0)
                {
                    // With maintenance on, Maintenance is listed only when nothing else was;
                    // otherwise maintenance appears only in the tooltip and image.
                    lstMachineStatus.Add(Messages.Text_MachineStatus_Maintenance);
                }
            }
            //如果机器的Maintenance Owner为0，且机器状态为空的情况
            else if (lstMachineStatus.Count == 0)
            {
                // With maintenance off and nothing listed, the unknown text is used;
                // CreateMachineSummaryStatusCell tests for it to drop the image.
                lstMachineStatus.Add(Messages.Text_MachineStatus_Unknown);
            }

            //如果机器状态超过1个，则显示为（(正在使用，错误)）的形式
            if (lstMachineStatus.Count > 1)
            {
                // Two entries format as "(a, b)" with comma and space. For example, Abort with a
                // Faulted hardware state gives "(abort, faulted)" using those resource texts.
                string strMachineStatus = "(";
                for (int i = 0; i < lstMachineStatus.Count - 1; i++)
                {
                    strMachineStatus = strMachineStatus + lstMachineStatus[i] + ", ";
                }
                strMachineStatus = strMachineStatus + lstMachineStatus[lstMachineStatus.Count - 1] + ")";

                return strMachineStatus;
            }

            // A single entry is returned bare. The list cannot be empty here because both empty
            // cases added an entry above.
            return lstMachineStatus[0];
        }


        /// <summary>
        /// 获取机器汇总状态的图片地址（用于管理，资源）
        /// </summary>
        /// <param name="machine">被查询的机器</param>
        /// <returns>返回的机器汇总状态图片的全路径</returns>
        public static string GetStringMachineSummaryStatusImg(Machine machine)
        {
            // Works from the formatted text, so it depends on exact resource strings matching.
            string strMachineSummaryStatus = GetStringMachineSummaryStatus(machine);
            //错误
            if ((strMachineSummaryStatus.IndexOf(Messages.Text_ExecuteStatus_Abort) != -1)
                || (strMachineSummaryStatus.Equals(Messages.Text_HWStatus_Faulted)))
            {
                // A two-entry text always contains the abort text, since only abort pairs with a
                // hardware text, so IndexOf covers combined strings too. A lone faulted text is
                // matched exactly.
                return Images.Img_SummaryStatus_Error;
            }

            //警报
            if (strMachineSummaryStatus.Equals(Messages.Text_HWStatus_Degraded))
            {
                // A lone degraded text gives the warning image.
                return Images.Img_Resource_Warning;
            }

            //维护
            if (strMachineSummaryStatus.Equals(Messages.Text_MachineStatus_Maintenance))
            {
                // Maintenance appears here only when it was the sole status.
                return Images.Img_Resource_Maintenance;
            }

            //正常
            if (strMachineSummaryStatus.Equals(Messages.Text_MachineStatus_Normal))
            {
                // Normal text.
                return Images.Img_Resource_Normal;
            }

            //正在使用
            if (strMachineSummaryStatus.Equals(Messages.Text_MachineStatus_Inprocess))
            {
                // In-process text, produced for the Execute bit, gives the execute image.
                return Images.Img_Resource_Execute;
            }

            //未使用
            if (strMachineSummaryStatus.Equals(Messages.Text_MachineStatus_Discovered))
            {
                // Discovered text. The pool text and the unknown text match none of these checks
                // and return empty.
                return Images.Img_SummaryStatus_Discovered;
            }

            //未知
            return "";
        }

        /// <summary>
        /// 获取机器汇总状态的Tooltip（用于管理，资源）
        /// </summary>
        /// <param name="machine">被查询的机器</param>
        /// <returns>返回的机器汇总状态图片的全路径</returns>
        public static string GetMachineSummaryStatusTooltip(Machine machine)
        {
            // Same list source as GetStringMachineSummaryStatus; only the maintenance handling
            // differs.
            List<string> lstMachineStatus = GetMachineSummaryStatus(machine);

            //如果机器的Maintenance Owner不为0，汇总状态中要加入Maintenance
            //实际机器中Maintenance Status不为0且是Discovered的话，Maintenance Owner一定不是0,不会导致该处错误
            if (machine.MaintenanceStatus == MaintenanceStatus.On)
            {
                //如果机器的状态不为空，状态显示为:状态,Maintenance (其中1:状态可能是单纯的执行中，也可能是正在使用状态或单纯使用状态，但不可能为未管理)
                if (lstMachineStatus.Count > 0)
                {
                    // Maintenance is inserted at the front, so maintenance with Pool reads
                    // "(maintenance, pool)" and a two-entry error list grows to three.
                    lstMachineStatus.Insert(0, Messages.Text_MachineStatus_Maintenance);
                }
                //如果机器状态为空，状态只显示Maintenance
                else
                {
                    // Maintenance alone.
                    lstMachineStatus.Add(Messages.Text_MachineStatus_Maintenance);
                }
            }
            //如果机器的Maintenance Owner为0，且机器状态为空的情况
            else if (lstMachineStatus.Count == 0)
            {
                // Unknown when maintenance is off and nothing was listed.
                lstMachineStatus.Add(Messages.Text_MachineStatus_Unknown);
            }

            //如果机器状态超过1个，则显示为（(正在使用，错误)）的形式
            if (lstMachineStatus.Count > 1)
            {
                // Same "(a, b, ...)" format as the display text, for any number of entries above
                // one.
                string strMachineStatus = "(";
                for (int i = 0; i < lstMachineStatus.Count - 1; i++)
                {
                    strMachineStatus = strMachineStatus + lstMachineStatus[i] + ", ";
                }
                strMachineStatus = strMachineStatus + lstMachineStatus[lstMachineStatus.Count - 1] + ")";

                return strMachineStatus;
            }

            // A single entry is returned bare; the list is never empty here.
            return lstMachineStatus[0];
        }
        #endregion

        #region 获取机器的汇总状态（按指定的优先级查询，有status出现，就不在接着找第二status）优先级按执行中、待机池、准备中、正常、正在使用、未使用等排列
        /// <summary>
        /// 获取机器的汇总状态（按指定的优先级查询，有status出现，就不在接着找第二status）优先级按执行中、待机池、准备中、正常、正在使用、未使用等排列
        /// 执行中：
        ///     执行中
        /// 待机池：
        ///     待机池
        /// 准备中：
        ///     准备中
        /// 正常：
        ///     电源开，内部状态为（则内部状态代码为1，0未知）正常
        ///     电源关，推定状态为正常
        ///     电源suspend，内部状态为正常
        /// 正在使用：
        ///     使用中
        /// 未使用：
        ///     未使用
        /// </summary>
        /// <param name="machine">被查询的机器</param>
        /// <returns>返回的机器状态</returns>
        private static List<string> GetMachineSummaryStatus(Machine machine)
        {
            // Reads the flags once; the checks below form a single else-if chain.
            SummaryStatus machineSummaryStatus = machine.SummaryStatus;
            // Returned lists hold at most two entries.
            List<string> lstMachineSummaryStatus = new List<string>();

            //当机器汇总状态为错误和警告时
            if (((machineSummaryStatus & SummaryStatus.Error) == SummaryStatus.Error)
                || ((machineSummaryStatus & SummaryStatus.Warning) == SummaryStatus.Warning))
            {
                // Error or Warning outranks Execute, Pool, Normal and Discovered. For example,
                // Execute|Error never yields the in-process text, only error details.
                String strMachineError = GetExecuteStatusOfMachine(machine.ExecuteStatus);
                String strMachineWaring = GetHardwareStatusOfMachine(machine.HardwareStatus);
                // Only Abort counts from the execute status; Wait and InProcess add nothing.
                if (strMachineError.Equals(Messages.Text_ExecuteStatus_Abort))
                {
                    lstMachineSummaryStatus.Add(strMachineError);
                }
                // Only Faulted or Degraded hardware texts are added. If neither applies, the list
                // stays empty even though Error or Warning is set, and callers fall back to
                // maintenance or unknown.
                if (strMachineWaring.Equals(Messages.Text_HWStatus_Faulted) || strMachineWaring.Equals(Messages.Text_HWStatus_Degraded))
                {
                    lstMachineSummaryStatus.Add(strMachineWaring);
                }
            }
            //执行中
            else if ((machineSummaryStatus & ZenvoNor.SummaryStatus.Execute) == ZenvoNor.SummaryStatus.Execute)
            {
                // Execute shows as the in-process text.
                lstMachineSummaryStatus.Add(Messages.Text_MachineStatus_Inprocess);
            }
            //待机池
            else if ((machineSummaryStatus & ZenvoNor.SummaryStatus.Pool) == ZenvoNor.SummaryStatus.Pool)
            {
                // Pool text.
                lstMachineSummaryStatus.Add(Messages.Text_MachineStatus_Pool);
            }
            //正常
            else if ((machineSummaryStatus & ZenvoNor.SummaryStatus.Normal) == ZenvoNor.SummaryStatus.Normal)
            {
                // Normal text.
                lstMachineSummaryStatus.Add(Messages.Text_MachineStatus_Normal);
            }
            //未使用
            else if ((machineSummaryStatus & ZenvoNor.SummaryStatus.Discovered) == ZenvoNor.SummaryStatus.Discovered)
            {
                // Discovered is the lowest priority; a status with none of these bits returns an
                // empty list.
                lstMachineSummaryStatus.Add(Messages.Text_MachineStatus_Discovered);
            }

            // Callers own the returned list and add maintenance or unknown entries to it.
            return lstMachineSummaryStatus;
        }
        #endregion

        #region 查询机器对应的图片
        /// <summary>
        /// 查询机器（分区组）对应的图片
        /// </summary>
        /// <param name="machine">机器</param>
        /// <returns>图片地址</returns>
        public static string GetMachineIcon(Machine machine)
        {
            // The icon key is the category from TALTANORUtility.GetMachineType plus, for most
            // categories, a status suffix; the key names an entry in the global "Images"
            // resources.
            TALTANORMachineType machineType = TALTANORUtility.GetMachineType(machine.Type);
            // The suffix comes from the Machine overload, which splits Pool and Normal by power
            // state into PowerOn or Suspend.
            string machineStatus = GetMachineSummaryStatusKey(machine); // 已使用机器

            // Categories not listed below use the unknown-machine icon.
            string machinetype = "Img_UnknownMachine";
            switch (machineType)
            {
                case TALTANORMachineType.VmwareLostVM:
                    // Lost VMs have fixed keys with no status suffix.
                    machinetype = "Img_VmwareLostVM";
                    break;
                case TALTANORMachineType.XenLostVM:
                    machinetype = "Img_XenLostVM";
                    break;
                case TALTANORMachineType.HyperVLostVM:
                    machinetype = "Img_HyperVLostVM";
                    break;
                case TALTANORMachineType.KvmLostVM:
                    machinetype = "Img_KvmLostVM";
                    break;
                case TALTANORMachineType.UnknownLostVM:
                    // Unknown lost VMs reuse the VMware lost-VM key.
                    machinetype = "Img_VmwareLostVM";
                    break;
                case TALTANORMachineType.VmwareVM:
                    // VM keys add a middle part from GetMiddlePath. For example, a VmwareVM with
                    // the Master subtype, SummaryStatus exactly Normal and power On gives
                    // "Img_VmwareVM_Master_PowerOn".
                    machinetype = "Img_VmwareVM_" + GetMiddlePath(machine.MachineSubType, machine.SummaryStatus) + machineStatus;
                    break;
                case TALTANORMachineType.XenVM:
                    machinetype = "Img_XenVM_" + GetMiddlePath(machine.MachineSubType, machine.SummaryStatus) + machineStatus;
                    break;
                case TALTANORMachineType.HyperVVM:
                    machinetype = "Img_HyperVVM_" + GetMiddlePath(machine.MachineSubType, machine.SummaryStatus) + machineStatus;
                    break;
                case TALTANORMachineType.KvmVM:
                    machinetype = "Img_KvmVM_" + GetMiddlePath(machine.MachineSubType, machine.SummaryStatus) + machineStatus;
                    break;
                case TALTANORMachineType.UnknownVM:
                    // Unknown VMs use a fixed key with no status.
                    machinetype = "Img_VmwareVM_Unknown";
                    break;
                case TALTANORMachineType.VmwareVMS:
                    // VM server keys have no middle part, only the status suffix.
                    machinetype = "Img_VmwareVMS_" + machineStatus;
                    break;
                case TALTANORMachineType.XenVMS:
                    machinetype = "Img_XenVMS_" + machineStatus;
                    break;
                case TALTANORMachineType.HyperVVMS:
                    machinetype = "Img_HyperVVMS_" + machineStatus;
                    break;
                case TALTANORMachineType.KvmVMS:
                    machinetype = "Img_KvmVMS_" + machineStatus;
                    break;
                case TALTANORMachineType.UnknownVMS:
                    // Unknown VM servers use a fixed key.
                    machinetype = "Img_VmwareVMS_Unknown";
                    break;
                case TALTANORMachineType.SigmaBlade:
                    // SigmaBlade and Blade share the "Img_Blade_" prefix, so they get identical
                    // icons.
                    machinetype = "Img_Blade_" + machineStatus;
                    break;
                case TALTANORMachineType.Unitary:
                    // Unitary machines.
                    machinetype = "Img_Unitary_" + machineStatus;
                    break;
                case TALTANORMachineType.Partition:
                    // Partitions.
                    machinetype = "Img_Partition_" + machineStatus;
                    break;
                case TALTANORMachineType.Blade:
                    machinetype = "Img_Blade_" + machineStatus;
                    break;
            }

            // A TALTANORPage instance is what exposes GetGlobalResourceObject here.
            TALTANORPage page = new TALTANORPage();

            // Every key composed above must exist in the Images global resources, because the
            // result is dereferenced with ToString.
            return page.GetGlobalResourceObject("Images", machinetype).ToString();
        }

        /// <summary>
        /// 获取NIC状态
        /// </summary>
        /// <param name="nic">NIC</param>
        /// <returns>根据Parts.Disable判断是否为Connection Status</returns>
        public static string GetNICStatusOfMachine(Parts nic)
        {
            // A null NIC gives an empty string rather than a status.
            if (nic == null)
            {
                return string.Empty;
            }

            // 未Disable则为Connected
            if (!nic.Disabled)
            {
                // Not disabled counts as connected; there is no separate unknown state.
                return Messages.Text_ConnectionStatus_Connected;
            }

            // 否则为Disconnected
            return Messages.Text_ConnectionStatus_Disconnected;
        }


        /// <summary>
        /// 获取NIC状态的图片地址
        /// </summary>
        /// <param name="nic">NIC</param>
        /// <returns>返回的NIC状态图片的全路径</returns>
        public static string GetNICStatusOfMachineImg(Parts nic)
        {
            // Same null rule as the text method, so text and image are both empty together.
            if (nic == null)
            {
                return string.Empty;
            }

            //未Disable则为Connected
            if (!nic.Disabled)
            {
                // Connected image.
                return Images.Img_NIC_Connected;
            }

            //否则为Disconnected
            return Images.Img_NIC_Disconnected;
        }

        /// <summary>
        /// Middle part of VM icon keys. Status is compared with ==, not a bit test, so only a
        /// SummaryStatus exactly Normal or exactly Pool gets a prefix, and Normal|Maintenance gets
        /// none. Subtype priority is Master, then MasterReplica or EdgeCacheReplica, then
        /// DiffClone.
        /// </summary>
        private static string GetMiddlePath(MachineSubType subType, SummaryStatus status)
        {
             // An empty middle part means the key is just type plus status.
             string middlePath = "";

            // Exact equality: any extra bit in status skips the subtype prefix.
            if (status == SummaryStatus.Normal || status == SummaryStatus.Pool)
            {
                if (((subType & MachineSubType.Master) == MachineSubType.Master))
                {
                    // Master wins when several subtype bits are present.
                    middlePath = "Master_";
                }
                else if (((subType & MachineSubType.MasterReplica) == MachineSubType.MasterReplica) ||
                    ((subType & MachineSubType.EdgeCacheReplica) == MachineSubType.EdgeCacheReplica))
                {
                    // Both replica kinds share one prefix.
                    middlePath = "Replica_";
                }
                else if (((subType & MachineSubType.DiffClone) == MachineSubType.DiffClone))
                {
                    // DiffClone is checked last.
                    middlePath = "DiffClone_";
                }
            }

            // The result always ends with an underscore when non-empty, so it concatenates
            // directly with the status suffix.
            return middlePath;
        }

        /// <summary>
        /// Host icon key is "Img_Host_" plus the SummaryStatus-only status key, with no power
        /// split; a null machine gets the default host image.
        /// </summary>
        public static string GetHostIcon(Machine machine)
        {
            if (machine != null)
            {
                // Uses the SummaryStatus overload, so a pooled host maps to "Pool" regardless of
                // power, unlike machine icons.
                string machineStatus = GetMachineSummaryStatusKey(machine.SummaryStatus);
                // Possible keys: Img_Host_ followed by Execute, Pool, Maintenance, Normal, Error,
                // Warning, Discovered or Unknown.
                string path = "Img_Host_" + machineStatus;
                TALTANORPage page = new TALTANORPage();
                // The composed key must exist in the Images resources because ToString is called
                // on the result.
                return page.GetGlobalResourceObject("Images", path).ToString();
            }

            // Null machine only.
            return Images.Img_Host_Define;
        }

        /// <summary>
        /// Priority Execute, Pool, Maintenance, Normal, Error, Warning, Discovered. Here the
        /// Maintenance summary bit outranks Normal and Error, while GetMachineSummaryStatusImg
        /// reads MaintenanceStatus instead of this bit.
        /// </summary>
        private static string GetMachineSummaryStatusKey(SummaryStatus summaryStatus)
        {
            // 执行中
            if ((summaryStatus & SummaryStatus.Execute) == SummaryStatus.Execute)
            {
                // Execute wins over every other bit.
                return "Execute";
            }
            // 待机池中
            if ((summaryStatus & SummaryStatus.Pool) == SummaryStatus.Pool)
            {
                return "Pool";
            }
            // 维护中
            if ((summaryStatus & SummaryStatus.Maintenance) == SummaryStatus.Maintenance)
            {
                // The Maintenance bit is checked before Normal.
                return "Maintenance";
            }
            // 正常
            if ((summaryStatus & SummaryStatus.Normal) == SummaryStatus.Normal)
            {
                return "Normal";
            }
            // 错误
            if ((summaryStatus & SummaryStatus.Error) == SummaryStatus.Error)
            {
                return "Error";
            }

            // 告警
            if ((summaryStatus & SummaryStatus.Warning) == SummaryStatus.Warning)
            {
                return "Warning";
            }
            // 未被管理
            if ((summaryStatus & SummaryStatus.Discovered) == SummaryStatus.Discovered)
            {
                return "Discovered";
            }
            
            // No recognised bit, for example zero, gives "Unknown".
            return "Unknown";
        }

        /// <summary>
        /// Same order as the SummaryStatus overload, but Pool and Normal are refined by
        /// PowerStatus: On gives "PowerOn", Suspend gives "Suspend", anything else gives "Pool" or
        /// "Normal". Pool with power On and Normal with power On both give "PowerOn".
        /// </summary>
        private static string GetMachineSummaryStatusKey(Machine machine)
        {
            // 执行中
            if ((machine.SummaryStatus & SummaryStatus.Execute) == SummaryStatus.Execute)
            {
                // Execute is not split by power.
                return "Execute";
            }
            // 待机池中
            if ((machine.SummaryStatus & SummaryStatus.Pool) == SummaryStatus.Pool)
            {
                // Powered-on pool machines use the PowerOn suffix.
                if (PowerStatus.On.Equals(machine.PowerStatus))
                { // 开机
                    return "PowerOn";
                }
                if (PowerStatus.Suspend.Equals(machine.PowerStatus))
                {
                    // 待机
                    return "Suspend";
                }
                // 关机
                return "Pool";
            }
            // 维护中
            if ((machine.SummaryStatus & SummaryStatus.Maintenance) == SummaryStatus.Maintenance)
            {
                // Maintenance is not split by power.
                return "Maintenance";
            }
            // 正常
            if ((machine.SummaryStatus & SummaryStatus.Normal) == SummaryStatus.Normal)
            {
                // Powered-on normal machines also use PowerOn, the same suffix as pooled ones.
                if (PowerStatus.On.Equals(machine.PowerStatus))
                { // 开机
                    return "PowerOn";
                }
                if (PowerStatus.Suspend.Equals(machine.PowerStatus))
                {
                    // 待机
                    return "Suspend";
                }
                // 关机
                return "Normal";
            }
            // 错误
            if ((machine.SummaryStatus & SummaryStatus.Error) == SummaryStatus.Error)
            {
                // Error and the later states are not split by power.
                return "Error";
            }

            // 告警
            if ((machine.SummaryStatus & SummaryStatus.Warning) == SummaryStatus.Warning)
            {
                return "Warning";
            }
            // 未被管理
            if ((machine.SummaryStatus & SummaryStatus.Discovered) == SummaryStatus.Discovered)
            {
                return "Discovered";
            }
            
            // No recognised bit gives "Unknown".
            return "Unknown";
        }


        #endregion

        #region 更改维护状态时检查选中的机器状态
        /// <summary>
        /// 通过选择的机器状态，判断是否可以做维护ON或OFF操作
        /// </summary>
        /// <param name="machineIdList">机器id数组</param>
        /// <param name="MaintenancAction">要变更的机器维护状态</param>
        /// <returns>true:可以操作；false:不可操作</returns>
        public static bool ValidateSelectedMachineStatus(Guid[] machineIdList, string MaintenancAction)
        {
            // Machines are collected in the same order as the ids.
            List<Machine> machine = new List<Machine>();
            // Resolved once for all ids.
            IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;

            foreach (Guid id in machineIdList)
            {
                // One QueryMachine call per id.
                Machine machine1 = machineManager.QueryMachine(id);
                // Whatever QueryMachine returns is added, null included; a null entry would throw
                // at the MaintenanceOwner read below.
                machine.Add(machine1);
            }

            // One conflicting machine rejects the whole selection: "on" fails if any machine
            // already has the Self owner bit, and "off" fails if any machine lacks it. Actions are
            // compared case-sensitively, so any other string never fails.
            for (int i = 0; i < machine.Count; i++)
            {
                //维护On时，选择了自己在维护中的机器
                //维护Off时，选择了别人或不在维护中的机器
                if (((MaintenancAction == "on") && ((machine[i].MaintenanceOwner & MaintenanceOwner.Self) == MaintenanceOwner.Self))
                    || ((MaintenancAction == "off") && ((machine[i].MaintenanceOwner & MaintenanceOwner.Self) != MaintenanceOwner.Self)))
                {
                    // First conflict ends the check.
                    return false;
                }
            }

            // An empty id array returns true.
            return true;
        }
        #endregion

        #region 设定启动机器列表
        /// <summary>
        /// 从所有机器物件中，查询未启动的机器条目
        /// </summary>
        /// <param name="allMachine">需要检索未启动机器的机器列表</param>
        /// <returns>未启动的机器列表</returns>
        public static List<MachineDetail> GetNotRunningMachine(List<MachineDetail> allMachine)
        {
            // Always returns a new list, never null.
            List<MachineDetail> notRunningMachine = new List<MachineDetail>();
            // Null or empty input gives the empty list.
            if (allMachine != null && allMachine.Count > 0)
            {
                // 遍历所有物件，将未启动物件加入列表中
                foreach (MachineDetail md in allMachine)
                {
                    // Anything not exactly On, including Off and Unknown, counts as not running.
                    // Entries keep their input order.
                    if (ZenvoNor.RunningStatus.On != md.Machine.RunningStatus)
                    {
                        // The same MachineDetail instances are added, not copies.
                        notRunningMachine.Add(md);
                    }
                }
            }

            // The input list is not modified.
            return notRunningMachine;
        }
        #endregion

        #region 刷新物件
        /// <summary>
        /// 「刷新物件」操作
        /// </summary>
        /// <param name="physicalServerIds">物件ID，使用逗号分隔多个</param>
        /// <param name="collectTargetRequest">采集对象标志</param>
        /// <param name="priority">采集优先度</param>
        /// <param name="isSync">是否强制采集</param>
        public static void RefreshMachine(string machineIds, CollectTargetMap collectTargetRequest, CollectPriority priority, bool isSync)
        {
            // Resolves the manager, converts the comma-separated id string to Guids, and calls
            // RefreshMachine only when at least one id results. A null or empty conversion skips
            // the refresh without error, and the other arguments are passed through unchanged.
            IMachineManager iMachineM = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;

            // 转换机器id
            Guid[] physicalServerIdArray = TALTANORUtility.StringToGuidArray(machineIds);

            // 有一个以上id，则进行刷新
            if (physicalServerIdArray != null && physicalServerIdArray.Length > 0)
            {
                // 业务共通调用
                iMachineM.RefreshMachine(physicalServerIdArray, collectTargetRequest, priority, isSync);
            }
        }
        #endregion

        #region 初始化Snapshot结果表格
        /// <summary>
        /// 初始化Snapshot结果表格
        /// </summary>
        /// <param name="snapshotList">Snapshot列表</param>
        /// <returns>初始化后的表格</returns>
        public static TALTANORTableView InitSnapshotListTable(Snapshot[] snapshotList, int columnCount)
        {
            // 设置表格数据，设置列头、增加表格行数据
            SnapshotListTableModel dataModel = new SnapshotListTableModel(columnCount);

            // 更改表格中，每行返回值为快照名，避免选择到的是tr等其他对象
            dataModel.SetObjects(snapshotList, getRowId(snapshotList));

            // The column count comes from the caller, but SnapshotListTableModel fills only
            // columns 0 to 2. No row limit is passed.
            return TALTANORUtility.CreateTALTANORTableView(dataModel);
        }

        /// <summary>
        /// 设置表格中每行的ID值
        /// </summary>
        /// <param name="snapshotList">快照Snapshot</param>
        /// <returns>行ID判断的Message Array</returns>
        private static string[] getRowId(Snapshot[] snapshotList)
        {
            // One id per snapshot, aligned by index.
            string[] rowIdArray = new string[snapshotList.Length];
            for (int i = 0; i < snapshotList.Length; i++)
            {
                // Row id is the URL-encoded snapshot name. For example, "daily backup" becomes
                // "daily+backup". Two snapshots with the same name get the same id.
                string url = HttpUtility.UrlEncode(snapshotList[i].Name);
                rowIdArray[i] = url;
            }

            // A null snapshot array throws at Length above.
            return rowIdArray;
        }
        #endregion

        #region 明细画面的Host物件名链接地址
        /// <summary>
        /// 明细画面的Host物件名链接地址
        /// </summary>
        /// <param name="machineDetail">物件明细信息</param>
        /// <param name="serverDefinition">Host定义信息</param>
        /// <returns>明细地方的Host物件名链接地址</returns>
        public static string GetHosNametLinkHref(MachineDetail machineDetail, ServerDefinition serverDefinition)
        {
            // Empty string is returned unless the detail, its owner group id, the server
            // definition and its id are all present and non-empty.
            string physicalServerLinkHref = string.Empty;

            // 加载Host详细画面
            if (machineDetail != null
                && machineDetail.OwnerGroupId != Guid.Empty
                && serverDefinition != null
                && serverDefinition.Identifier != Guid.Empty)
            {
                // 有参数时，切换透视图
                string perspective = "Operating";
                // Both ids use "N" format, so they contain only hex digits inside the
                // single-quoted script literals.
                string bladeFrameGroupID = machineDetail.OwnerGroupId.ToString("N");
                string serverID = serverDefinition.Identifier.ToString("N");
                // Builds a javascript: URL that calls changePerspectiveAndOpenDetailView with the
                // "Operating" perspective and the group id. It passes openHostDetailView as the
                // callback, true, and an object with hostId and groupId.
                physicalServerLinkHref = "javascript:" + "changePerspectiveAndOpenDetailView('" + perspective + "','" + bladeFrameGroupID + "'" + ", openHostDetailView, true, {hostId:'" + serverID + "', groupId:'" + bladeFrameGroupID + "'})";
            }

            // Callers treat an empty string as no link.
            return physicalServerLinkHref;
        }
        #endregion

        /// <summary>
        /// 查询类型相关功能
        /// </summary>
        /// <param name="name">传入查询字符类型</param>
        /// <returns>返回对应的声明</returns>
        public static ConnectType getMachineAccoutType(string name)
        {
            // Exact, case-sensitive match on the account name; unknown names, and null, fall to
            // Others.
            switch (name)
            {
                case "CMO":
                    // CMO.
                    return ConnectType.CMO;

                case "IB":
                    // IB.
                    return ConnectType.IB;
                // Both "OOB" and "BMC" map to OOB.
                case "OOB":
                // BMC is another name of OOB, and the one Enum.GetName may give for it
                case "BMC":
                    return ConnectType.OOB;
                case "Others":
                    // Others.
                    return ConnectType.Others;
                case "PIMIB":
                    // PIMIB.
                    return ConnectType.PIMIB;
                case "SYSMONIB":
                    // SYSMONIB.
                    return ConnectType.SYSMONIB;
                default:
                    // Any other string returns Others, so the method never throws.
                    return ConnectType.Others;

            }
        }

        /// <summary>
        /// 去得到对应Id 的S-管理器
        /// </summary>
        /// <param name="selectedMachines">选择机器的ID</param>
        /// <returns>返回对应的结果</returns>
        private static bool GetSelectedMachineId(string selectedMachines)
        {
            // Reused for each id in the loop.
            ServerDefinition serverDefinition;
            List<Guid> machineId = new List<Guid>();
            // Splits the selection string into ids with TALTANORUtility.StringSplit.
            string[] machines = TALTANORUtility.StringSplit(selectedMachines);

            // Resolved once for all ids.
            IMachineManager iMachineM = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;

            foreach (string s in machines)
            {
                // 取得machine对应的ServerDefinition
                serverDefinition = iMachineM.GetServerDefinitionByMachineId(TALTANORUtility.StringToGuid(s));
                // Returns false at the first id with no ServerDefinition.
                if (serverDefinition == null)
                {
                    return false;
                }
            }

            // True when every id has a definition, and also when the split yields no ids.
            return true;
        }

        #region 获取机器请求状态
        /// <summary>
        /// Builds an image-plus-text cell whose text joins every contained RequestStatus label. Its
        /// icon follows Completed, Processing, Failed priority, and the joined text doubles as the
        /// tooltip.
        /// </summary>
        public static TALTANORTableCell CreateMachineRequestStatusCell(RequestStatus status)
        {
            TALTANORTableCell table = new TALTANORTableCell();
            string typeName = GetMachineRequestStatus(status);
            string typeIcon = GetMachineRequestStatusIcon(status);
            // Text and tooltip are the same joined label string.
            table = TALTANORTableCell.CreateImageTextCell(typeName, typeIcon, typeName);
            return table;
        }

        /// <summary>
        /// Priority Completed, then Processing, then Failed. Other flags, such as Requested alone,
        /// give no icon.
        /// </summary>
        private static string GetMachineRequestStatusIcon(RequestStatus status)
        {
            if ((status & RequestStatus.Completed) == RequestStatus.Completed)
            {
                // Completed wins even when Failed is also set.
                return Images.Img_Resource_Normal;
            }

            if ((status & RequestStatus.Processing) == RequestStatus.Processing)
            {
                // Processing image.
                return Images.Img_Resource_Execute;
            }

            if ((status & RequestStatus.Failed) == RequestStatus.Failed)
            {
                // Failed is the last flag with an image.
                return Images.Img_Resource_Error;
            }

            // Empty means no icon.
            return string.Empty;
        }

        /// <summary>
        /// Walks every nonzero RequestStatus value in ascending numeric order, the order
        /// Enum.GetValues returns. For each value fully contained in status, it appends a label and
        /// the comma symbol. For example, Approved|Processing lists the approved label and then the
        /// processing label, in numeric order of the two values.
        /// </summary>
        public static string GetMachineRequestStatus(RequestStatus status)
        {
            //可能存在多个状态组合
            string type = string.Empty;
            // foreach with int unboxes each enum value, which requires RequestStatus to have an
            // int underlying type.
            foreach (int i in Enum.GetValues(typeof(RequestStatus)))
            {
                // Zero is skipped because (status & 0) == 0 would match every input.
                if (i != 0)
                {
                    // The int is turned back into RequestStatus through its name.
                    RequestStatus tempStatus = (RequestStatus)Enum.Parse(typeof(RequestStatus), Enum.GetName(typeof(RequestStatus), i), true);
                    // A value counts only when all of its bits are present in status.
                    if ((status & tempStatus) == tempStatus)
                    {
                        string tempTypeName = string.Empty;
                        // Each matched value gets the label of its first matching flag in this
                        // chain. A value with none of these flags adds an empty label, which still
                        // adds a separator.
                        if ((tempStatus & RequestStatus.Aborted) == RequestStatus.Aborted)
                        {
                            //中止
                            tempTypeName = Messages.Text_RequestStatus_Aborted;
                        }
                        else if ((tempStatus & RequestStatus.Approved) == RequestStatus.Approved)
                        {
                            //已承认
                            tempTypeName = Messages.Text_RequestStatus_Approved;
                        }
                        else if ((tempStatus & RequestStatus.Completed) == RequestStatus.Completed)
                        {
                            //完了
                            tempTypeName = Messages.Text_RequestStatus_Completed;
                        }
                        else if ((tempStatus & RequestStatus.Failed) == RequestStatus.Failed)
                        {
                            //失败
                            tempTypeName = Messages.Text_RequestStatus_Failed;
                        }
                        else if ((tempStatus & RequestStatus.Processing) == RequestStatus.Processing)
                        {
                            //进行中
                            tempTypeName = Messages.Text_RequestStatus_Processing;
                        }
                        else if ((tempStatus & RequestStatus.Rejected) == RequestStatus.Rejected)
                        {
                            //已拒绝
                            tempTypeName = Messages.Text_RequestStatus_Rejected;
                        }
                        else if ((tempStatus & RequestStatus.Requested) == RequestStatus.Requested)
                        {
                            //已依赖
                            tempTypeName = Messages.Text_RequestStatus_Requested;
                        }
                        else
                        {
                            tempTypeName = string.Empty;
                        }

                        // The separator follows every label, including the last one.
                        type = type + tempTypeName + Messages.Symbol_Comma;
                    }
                }
            }

            if (type.Length > 0)
            {
                // Drops the final character of the accumulated string.
                return type.Substring(0, type.Length - 1);
            }
            else
            {
                // No contained value, for example status zero, returns empty.
                return string.Empty;
            }
        }

        #endregion

        #region 获取Request类型

        /// <summary>
        /// 获取Request类型
        /// </summary>
        /// <param name="type">机器Request类型</param>
        /// <returns>机器Request类型</returns>
        public static string GetMachineRequestType(RequestType type)
        {
            // One label per RequestType; unlisted values return empty.
            switch (type)
            {
                //Apply Profile
                case RequestType.ApplyProfile:
                    // Each case returns immediately, so no fall-through is possible.
                    return Messages.Text_RequestType_ApplyProfile;

                case RequestType.Assign:
                    return Messages.Text_RequestType_Assign;

                case RequestType.Backup:
                    return Messages.Text_RequestType_Backup;

                case RequestType.ChangeGroup:
                    return Messages.Text_RequestType_ChangeGroup;

                case RequestType.Create:
                    return Messages.Text_RequestType_Create;

                case RequestType.Deploy:
                    return Messages.Text_RequestType_Deploy;

                case RequestType.Dump:
                    return Messages.Text_RequestType_Dump;

                case RequestType.Extend:
                    return Messages.Text_RequestType_Extend;

                case RequestType.LedTurnOff:
                    return Messages.Text_RequestType_LedTurnOff;

                case RequestType.LedTurnOn:
                    return Messages.Text_RequestType_LedTurnOn;

                case RequestType.MoveVM:
                    return Messages.Text_RequestType_MoveVM;

                case RequestType.PowerCycle:
                    return Messages.Text_RequestType_PowerCycle;

                case RequestType.PowerOff:
                    return Messages.Text_RequestType_PowerOff;

                case RequestType.PowerOn:
                    return Messages.Text_RequestType_PowerOn;

                case RequestType.Reboot:
                    return Messages.Text_RequestType_Reboot;

                case RequestType.Reconfigure:
                    return Messages.Text_RequestType_Reconfigure;

                case RequestType.Reconstruct:
                    return Messages.Text_RequestType_Reconstruct;

                case RequestType.Release:
                    return Messages.Text_RequestType_Release;

                case RequestType.Replace:
                    return Messages.Text_RequestType_Replace;

                case RequestType.Reset:
                    return Messages.Text_RequestType_Reset;

                case RequestType.Revert:
                    return Messages.Text_RequestType_Revert;

                case RequestType.Shutdown:
                    return Messages.Text_RequestType_Shutdown;

                case RequestType.Snapshot:
                    return Messages.Text_RequestType_Snapshot;

                case RequestType.Startup:
                    return Messages.Text_RequestType_Startup;

                case RequestType.Suspend:
                    return Messages.Text_RequestType_Suspend;

                case RequestType.AcpiShutdown:
                    return Messages.Text_RequestType_AcpiShutdown;

                case RequestType.Failover:
                    return Messages.Text_RequestType_Failover;
                case RequestType.OptimizedPlacement:
                    return Messages.Text_RequestType_OptimizedPlacement;

                default:
                    // Empty lets callers show a blank cell for unrecognised request types.
                    return string.Empty;
            }
        }

        #endregion

        /// <summary>
        /// 获得制造商ID
        /// </summary>
        /// <param name="machineSettings">机器的属性</param>
        /// <returns>制造商ID</returns>
        public static string GetStringManufacturerId(MachineSettings machineSettings)
        {
            // A null settings object gives an empty string.
            if (machineSettings != null)
            {
                // Casts the numeric id to ManufacturerId and returns the member name; a value with
                // no named member prints as its number.
                return ((ManufacturerId)machineSettings.ManufacturerId).ToString();
            }
            // Null settings only.
            return string.Empty;
        }

        /// <summary>
        /// 根据机器ID查询部署履历
        /// </summary>
        /// <param name="machineId">机器Id</param>
        /// <returns>机器部署履历对象</returns>
        public static DeployHistory GetTemplateDeployHistoryByMachineId(System.Guid machineId)
        {
            // Resolves the scenario manager for each call.
            IScenarioManager iScenarioM = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
            // Fetches all deploy history for the machine; the false argument is passed through to
            // the manager.
            DeployHistory[] deployHistoryList = iScenarioM.EnumerateDeployHistoryByMachineId(machineId, false);
            // The first entry carrying the Template scenario flag wins, in the order the manager
            // returned. Null is returned when none has it.
            foreach (DeployHistory history in deployHistoryList)
            {
                if ((history.ScenarioType & ScenarioType.Template) == ScenarioType.Template)
                {
                    // Returned at once; later template entries are not considered.
                    return history;
                }
            }

            // No template deployment found.
            return null;
        }

        /// <summary>
        /// 根据电源状态的文本和图片的列表
        /// </summary>
        /// <param name="cellList">想要添加的文本和图片的列表</param>
        /// <param name="machine">机器状态</param>
        /// <param name="machineHistoryDetail">机器明细信息</param>
        /// <returns>添加后的列表</returns>
        public static List<TALTANORTableCell> CreatePowerStatusCellList(List<TALTANORTableCell> cellList, Machine machine, MachineAccessHistoryDetail machineHistoryDetail)
        {
            // 电源：
            TALTANORTableCell powerStatus = TALTANORTableCell.CreateTextCell(Messages.Text_PowerStatus);

            // 电源状态：开/关/暂停
            TALTANORTableCell machinePowerStatusCell = new TALTANORTableCell();

            // Always appends exactly two cells to cellList: the power label, then a container
            // cell, or an empty text cell when machine is null. The same list instance is
            // returned.
            if (machine != null)
            {
                // 电源状态：开/关/暂停
                string machinePowerStatus = GetPowerStatusOfMachineDetail(machine);
                // Text and tooltip both come from GetPowerStatusOfMachineDetail, which ignores OS
                // status. The image exists only for On and Suspend.
                TALTANORTableCell machinePowerStatusDetail = TALTANORTableCell.CreateImageTextCell(machinePowerStatus, GetPowerStatusOfMachineDetailImg(machine), GetPowerStatusOfMachineDetail(machine));
                // These three cells stay null when no matching timestamp exists, and still go into
                // the container's cells array as null slots.
                TALTANORTableCell powerTime = null;
                TALTANORTableCell powerLeft = null;
                TALTANORTableCell powerRight = null;
                // 状态为开的场合
                if (machine.PowerStatus == PowerStatus.On)
                {
                    // On uses the PowerOn time, Off uses PowerOff, Suspend uses Suspend. Each
                    // check also requires a non-null history detail and history.
                    if (machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null && machineHistoryDetail.MachineAccessHistory.PowerOn != null)
                    {
                        // 状态开始时间
                        powerLeft = TALTANORTableCell.CreateTextCell(" (");
                        // The timestamp is wrapped as " (" time ")".
                        powerTime = TALTANORTableCell.CreateDateTimeCell(machineHistoryDetail.MachineAccessHistory.PowerOn);
                        powerRight = TALTANORTableCell.CreateTextCell(")");
                    }
                }
                    // 状态为关的场合
                else if (machine.PowerStatus == PowerStatus.Off)
                {
                    // Off uses the PowerOff time.
                    if (machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null && machineHistoryDetail.MachineAccessHistory.PowerOff != null)
                    {
                        // 状态开始时间
                        powerLeft = TALTANORTableCell.CreateTextCell(" (");
                        // Same wrapping for the off time.
                        powerTime = TALTANORTableCell.CreateDateTimeCell(machineHistoryDetail.MachineAccessHistory.PowerOff);
                        powerRight = TALTANORTableCell.CreateTextCell(")");
                    }
                }
                    // 状态为暂停的场合
                else if (machine.PowerStatus == PowerStatus.Suspend)
                {
                    // Suspend uses the Suspend time.
                    if (machineHistoryDetail != null && machineHistoryDetail.MachineAccessHistory != null && machineHistoryDetail.MachineAccessHistory.Suspend != null)
                    {
                        // 状态开始时间
                        powerLeft = TALTANORTableCell.CreateTextCell(" (");
                        // Same wrapping for the suspend time.
                        powerTime = TALTANORTableCell.CreateDateTimeCell(machineHistoryDetail.MachineAccessHistory.Suspend);
                        powerRight = TALTANORTableCell.CreateTextCell(")");
                    }
                }

                // 把SSCTableCellType.container:类型和电源状态的开始时间信息加入Cell
                machinePowerStatusCell.type = TALTANORTableCellType.container.ToString();
                // Fixed order: status, " (", time, ")". For example, power On with a PowerOn time
                // renders as the on text followed by the time in parentheses.
                machinePowerStatusCell.cells = new TALTANORTableCell[] { machinePowerStatusDetail, powerLeft, powerTime, powerRight };
            }
            else
            {
                // A null machine gives a blank value cell next to the label.
                machinePowerStatusCell = TALTANORTableCell.CreateTextCell("");
            }

            // 追加到machineTemplates中
            cellList.Add(powerStatus);
            // Label first, then value, so callers can lay them out as a label/value pair.
            cellList.Add(machinePowerStatusCell);

            // Same instance as the argument.
            return cellList;
        }

        /// <summary>
        /// 取得机器最后一次的状态变更时间
        /// </summary>
        /// <param name="machineID">机器MachineID</param>
        /// <param name="isOnlyOne">true:DB中仅有一笔机器的状态明细；false:DB中存在多笔机器的状态明细</param>
        /// <returns>机器最后一次状态明细信息</returns>
        public static MachineAccessHistoryDetail GetMachineAccessHistoryDetail(Guid machineID, out bool isOnlyOne)
        {
            // 取得机器的状态信息明细列表
            IMachineManager iMachineM = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            // Queries a single id; the two boolean arguments are passed through to the manager as
            // given.
            Dictionary<Guid, MachineAccessHistoryDetail[]> dic = iMachineM.EnumerateMachineAccessHistoryDetailNotGather(true, false, new Guid[] { machineID });
            // A missing key is treated as no history.
            MachineAccessHistoryDetail[] machineHistoryDetails = (dic.ContainsKey(machineID)) ? dic[machineID] : null;
            // Stays null when no history exists.
            MachineAccessHistoryDetail machineHistoryDetail = null;
            // Assigned before any branch, so the out parameter is set on every path as C#
            // requires.
            isOnlyOne = false;
            // Null or empty history leaves the result null and isOnlyOne false.
            if (machineHistoryDetails != null && machineHistoryDetails.Length > 0)
            {
                // The last element is taken as the most recent, which depends on the order the
                // manager returns.
                machineHistoryDetail = machineHistoryDetails[machineHistoryDetails.Length - 1];
                // isOnlyOne is true only when exactly one entry exists.
                if (machineHistoryDetails.Length == 1)
                {
                    isOnlyOne = true;
                }
            }

            // Callers pass this to CreatePowerStatusCellList, which accepts null.
            return machineHistoryDetail;
        }

        /// <summary>
        /// 判断machineID的机器是否属于逻辑分区
        /// </summary>
        /// <param name="machineID">machineID</param>
        /// <returns>true:属于分区逻辑；false：不属软分区逻辑</returns>
        public static bool IsRelatedMachine(Guid machineID)
        {
            // Resolved per call.
            IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            // True when the manager finds a logical machine for the id; the logical machine itself
            // is not returned.
            if (machineManager.GetLogicalMachine(machineID) != null)
            {
                return true;
            }

            return false;
        }


        #region 初始化自定义设定表格
        /// <summary>
        /// 公用-初始化自定义列表表格（机器及虚拟机）
        /// </summary>
        /// <param name="objectId">Object ID</param>
        /// <returns>机器及虚拟机用的自定义列表表格</returns>
        public static TALTANORTableView initCustomSettingListTable(Guid objectId)
        { 
            // 取得自定义信息列表
            IMachineManager syspho = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            // Custom properties of the given object, passed as-is to the model.
            CustomProperty[] customSettings = syspho.EnumerateCustomProperty(objectId);
            
            // 准备表格显示数据列表
            CustomSettingTableModel dataModel = new CustomSettingTableModel(2);
            // Row ids are each property's Identifier in "N" format; a null array gives an empty id
            // array.
            dataModel.SetObjects(customSettings, SetCustomSettingListTableRowId(customSettings));

            // 创建表格
            TALTANORTableView table = TALTANORUtility.CreateTALTANORTableView(dataModel);

            // No row limit is passed.
            return table;
        }
        #endregion

        #region 设置自定义设定列表的RowId
        /// <summary>
        /// 设置自定义设定列表的RowId
        /// </summary>
        /// <param name="customSettings">自定义属性列表</param>
        /// <returns>设置好RowID的列表</returns>
        private static string[] SetCustomSettingListTableRowId(CustomProperty[] customSettings)
        {
            // A list is used so null input returns an empty array rather than null.
            List<string> rowIdList = new List<string>();

            // A null or empty input skips the loop.
            if (customSettings != null && customSettings.Length > 0)
            {
                for (int i = 0; i < customSettings.Length; i++)
                {
                    // "N" format, aligned by index with the properties.
                    rowIdList.Add(customSettings[i].Identifier.ToString("N"));
                }
            }

            // Length equals the number of properties, or zero.
            return rowIdList.ToArray();
        }
        #endregion

        #region 得到当前Server类型的机器名

        /// <summary>
        /// 得到当前Server类型的机器名
        /// </summary>
        /// <param name="serverDefinitionIdentifiers">机器对应物理服务器id的string数组</param>
        /// <returns>当前Server类型的机器名</returns>
        public static string GetMachineNameByTypeTaltanorApp(string[] serverDefinitionIdentifiers)
        {
            // Empty result when nothing matches.
            string str = "";
            // Null input returns an empty string.
            if (serverDefinitionIdentifiers != null)
            {
                // Resolved once for all ids.
                IGroupManager iGroupManager = TALTANORUtility.GetManagerByType(typeof(IGroupManager).Name) as IGroupManager;

                foreach (string id in serverDefinitionIdentifiers)
                {
                    // 取得物理服务器
                    Machine machine = iGroupManager.GetMachineOfServerDefinition(TALTANORUtility.StringToGuid(id));
                    // Exact equality with Reserved3, so a subtype with any other bit also set is
                    // skipped.
                    if (machine != null && machine.MachineSubType == MachineSubType.Reserved3)
                    {
                        //只有机器类型为超维控台的才会被加入到删除失败的机器名字文字中
                        str = str + ", " + machine.Name;
                    }
                }
                // Empty means no Reserved3 machine was found.
                if (str != "")
                {
                    // Each name was prefixed with ", ", and Substring(1) drops only the comma. So
                    // the result keeps a leading space: ", a, b" becomes " a, b".
                    str = str.Substring(1);
                }
            }

            // Null input, no matches and all-null lookups all give an empty string.
            return str;
        }

        #endregion

        #region 得到当前Machine类型中稀疏类型的机器名
        /// <summary>
        /// 得到边缘机器类型的机器名
        /// </summary>
        /// <param name="machineid">机器id</param>
        /// <param name="type">机器类型</param>
        /// <returns>机器类型的机器名</returns>
        public static string GetMachineNameByMachineIdTypeTaltanorApp(string[] machineids)
        {
            // Same contract as GetMachineNameByTypeTaltanorApp, but ids are machine ids.
            string str = "";
            // Null input returns an empty string.
            if (machineids != null)
            {
                // Resolved once for all ids.
                IMachineManager iMachineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;

                foreach (string id in machineids)
                {
                    // Looks up by machine id directly rather than through a server definition.
                    Machine machine = iMachineManager.QueryMachine(TALTANORUtility.StringToGuid(id));
                    // Strict equality with Reserved3, as in GetMachineNameByTypeTaltanorApp; subtypes
                    // combined with other flags are skipped.
                    if (machine != null && machine.MachineSubType == MachineSubType.Reserved3)
                    {
                        //只有机器类型为超维控台的才会被加入到删除失败的机器名字文字中
                        str = str + ", " + machine.Name;
                    }
                }
                // Empty means no Reserved3 machine was found.
                if (str != "")
                {
                    // Leaves a leading space, as in the sibling method: ", a, b" becomes " a, b".
                    str = str.Substring(1);
                }
            }

            // Names appear in input-id order.
            return str;
        }
        #endregion

        #region 创建维护方式注释(维护:有维护资源的所有者,非维护:没有维护资源的所有者)行的单元格
        /// <summary>
        /// 创建维护方式注释行的单元格
        /// </summary>
        /// <returns>维护方式注释行的单元格</returns>
        public static TALTANORTableRow CreateMaintenanceOwnerHintRow()
        {
            // One-cell row holding the maintenance-owner hint text.
            TALTANORTableRow row = new TALTANORTableRow(1);
            TALTANORTableCell cell;
            //维护:有维护资源的所有者,非维护:没有维护资源的所有者
            cell = TALTANORTableCell.CreateTextCell(Messages.Text_MaintenanceOwnerHintMessage);
            // colSpan "2" lets the single hint cell span two columns.
            cell.colSpan = "2";
            TALTANORTableCell[] cells = new TALTANORTableCell[] { cell };

            // The row's only cell.
            row.cells = cells;
            // Callers append this row to a table themselves.
            return row;
        }
        #endregion

        #region 得到机的软硬件和事件发生的最新信息
        /// <summary>
        /// 得到机的软硬件和事件发生的最新信息
        /// <para>
        /// 若machineId == Guid.Empty，返回0值，不显示,是页面传参问题
        /// </para>
        /// </summary>
        /// <param name="machineId">机器ID</param>
        /// <param name="statusType">事件类型（硬件、机器、操作系统）</param>
        /// <returns>事件表格化的信息</returns>
        public static TALTANORTableView InitEventInfoTable(Guid machineId ,StatusType statusType)
        {
            // 1.查询
            Guid[] machineIds = new Guid[] { machineId };
            // Resolved per call.
            IMachineManager machineManager = TALTANORUtility.GetManagerByType(typeof(IMachineManager).Name) as IMachineManager;
            // Error events for the single machine id and the given status type.
            Dictionary<Guid, EventHistory[]> eventHistoryList = machineManager.EnumerateStatusErrorEventByTargetId(machineIds, statusType);

            // 2.list化
            EventInformationTableModel tableModel = new EventInformationTableModel(3);
            // The indexer requires machineId to be a key in the returned dictionary; if it is
            // absent, KeyNotFoundException is thrown.
            tableModel.SetObjects(eventHistoryList[machineId]);
            // 3 columns, no row limit.
            TALTANORTableView table = TALTANORUtility.CreateTALTANORTableView(tableModel);

            // The table holds whatever events the manager returned for that id.
            return table;
        }
        #endregion

        #region 取得机器的操作系统名
        /// <summary>
        /// 取得机器的操作系统名
        /// </summary>
        /// <param name="machineId">Machine机器ID</param>
        /// <returns>机器明细画面显示的操作系统名字</returns>
        public static string GetOperatingSystemName(Guid machineId)
        {
            // Resolved per call.
            IScenarioManager scenarioM = TALTANORUtility.GetManagerByType(typeof(IScenarioManager).Name) as IScenarioManager;
            // All installed software on the machine.
            InstalledSoftwareCollection softwarelist = scenarioM.EnumerateInstalledSoftwareByMachineId(machineId);
            // The first OperatingSystem entry wins, formatted as "Name Version". For example, name
            // "N" and version "2.1" give "N 2.1". None gives an empty string.
            foreach (InstalledSoftware software in softwarelist)
            {
                if (software.Type == SoftwareType.OperatingSystem)
                {
                    //System name + Version
                    return string.Format("{0} {1}", software.Name, software.Version);
                }
            }

            // No operating system entry found.
            return "";
        }
        #endregion

        #region 创建虚拟机化服务器列表
        /// <summary>
        /// 创建虚拟化服务器列表
        /// </summary>
        /// <param name="vmServerDetailList">VM服务器列表</param>
        /// <returns>虚拟化服务器列表的Table</returns>
        public static TALTANORTableView CreateVMServerListTable(MachineDetailCollection vmServerDetailList)
        {
            // 6 columns.
            VMServerListTableModel dataModel = new VMServerListTableModel(6);
            // The collection is wrapped in a List so the MachineDetail overload of setRowId
            // applies; ids are machine Identifiers in "N" format.
            dataModel.SetObjects(vmServerDetailList.ToArray(), setRowId(new List<MachineDetail>(vmServerDetailList)));
            // No row limit.
            return TALTANORUtility.CreateTALTANORTableView(dataModel);
        }
        /// <summary>
        /// 创建虚拟化服务器列表
        /// </summary>
        /// <param name="vmServerDetailList">VM服务器列表</param>
        /// <returns>虚拟化服务器列表的Table</returns>
        public static TALTANORTableView CreateVMServerListTableIncludeConnectionStatusColumn(MachineDetailCollection vmServerDetailList)
        {
            // 7 columns, one more than CreateVMServerListTable.
            VMServerListTableModelIncludeConnectionStatus dataModel = new VMServerListTableModelIncludeConnectionStatus(7);
            // Same row ids as the 6-column variant.
            dataModel.SetObjects(vmServerDetailList.ToArray(), setRowId(new List<MachineDetail>(vmServerDetailList)));
            // No row limit.
            return TALTANORUtility.CreateTALTANORTableView(dataModel);
        }

        #endregion

        #region 创建运行中的虚拟机的列表
        /// <summary>
        /// 创建运行中的虚拟机的列表
        /// </summary>
        /// <param name="runningVMList">运行中的虚拟机的List</param>
        /// <param name="maxRow">列表动作最大的行数</param>
        /// <returns>运行中的虚拟机的列表的Table</returns>
        public static TALTANORTableView CreateRunningVMListTable(VirtualMachineDetailCollection runningVMList, int maxRow)
        {
            // 7 columns.
            RunningVMListTableModel dataModel = new RunningVMListTableModel(7);
            // A null list leaves the model without objects; Sort and view creation still run.
            if (runningVMList != null)
            {
                // Ids use the VM's own machine Identifier.
                dataModel.SetObjects(runningVMList.ToArray(), setRowId(runningVMList));
            }
            // Sorted on column 0 before the view is built, so the first page is already ordered.
            dataModel.Sort(0, true);
            return TALTANORUtility.CreateTALTANORTableView(dataModel, maxRow);
        }

        /// <summary>
        /// 创建运行中的虚拟机的列表
        /// </summary>
        /// <param name="runningVMList">运行中的虚拟机的List</param>
        /// <param name="maxRow">列表动作最大的行数</param>
        /// <returns>运行中的虚拟机的列表的Table</returns>
        public static TALTANORTableView CreateRunningVMListTable4VMSDetail(VirtualMachineDetailCollection runningVMList, int maxRow)
        {
            // 6 columns. Unlike CreateRunningVMListTable, no Sort call is made here.
            RunningVMListTableModel4VMSDetail dataModel = new RunningVMListTableModel4VMSDetail(6);
            if (runningVMList != null)
            {
                // Ids use the VM's own machine Identifier.
                dataModel.SetObjects(runningVMList.ToArray(), setRowId(runningVMList));
            }

            // The row limit goes through GetTableMaxrows with key "runningvmlist-content" and
            // maxRow as fallback input.
            TALTANORTableView tableView = TALTANORUtility.CreateTALTANORTableView(dataModel, TALTANORUtility.GetTableMaxrows("runningvmlist-content", maxRow));

            // The same "runningvmlist-content" key positions the table; 0 and true are passed as
            // given.
            TALTANORUtility.SetTablePostion(tableView, "runningvmlist-content", 0, true);
            // View with limit and position applied.
            return tableView;
        }
        #endregion

        #region 创建未使用的虚拟机的列表
        /// <summary>
        /// 创建未使用的虚拟机的列表
        /// </summary>
        /// <param name="unusedVMList">未使用的虚拟机的List</param>
        /// <param name="maxRow">列表动作最大的行数</param>
        /// <returns>未使用的虚拟机的列表的Table</returns>
        public static TALTANORTableView CreateUnusedVMListTable(VirtualMachineDetailCollection unusedVMList, int maxRow)
        {
            // 7 columns.
            UnusedVMListTableModel dataModel = new UnusedVMListTableModel(7);
            if (unusedVMList != null)
            {
                // A null list leaves the model empty but still builds a view.
                dataModel.SetObjects(unusedVMList.ToArray(), setRowId(unusedVMList));
            }
            dataModel.Sort(0, true);
            // Pre-sorted on column 0.
            return TALTANORUtility.CreateTALTANORTableView(dataModel, maxRow);
        }

        /// <summary>
        /// 创建未使用的虚拟机的列表
        /// </summary>
        /// <param name="unusedVMList">未使用的虚拟机的List</param>
        /// <param name="maxRow">列表动作最大的行数</param>
        /// <returns>未使用的虚拟机的列表的Table</returns>
        public static TALTANORTableView CreateUnusedVMListTable4VMSDetail(VirtualMachineDetailCollection unusedVMList, int maxRow)
        {
            // 6 columns for the VM server detail page.
            UnusedVMListTableModel4VMSDetail dataModel = new UnusedVMListTableModel4VMSDetail(6);
            if (unusedVMList != null)
            {
                // Ids use the VM's own machine Identifier.
                dataModel.SetObjects(unusedVMList.ToArray(), setRowId(unusedVMList));
            }
            dataModel.Sort(0, true);
            // Pre-sorted on column 0, like the list-page variant.
            return TALTANORUtility.CreateTALTANORTableView(dataModel, maxRow);
        }
        #endregion

        #region 创建Master虚拟机的列表
        /// <summary>
        /// 创建Master虚拟机的列表
        /// </summary>
        /// <param name="masterVMList">Master虚拟机列表</param>
        /// <param name="maxRow">列表动作最大的行数</param>
        /// <returns>Master虚拟机的Table</returns>
        public static TALTANORTableView CreateMasterVMListTable(VirtualMachineDetailCollection masterVMList, int maxRow)
        {
            // 6 columns.
            MasterVMListTableModel dataModel = new MasterVMListTableModel(6);
            if (masterVMList != null)
            {
                // Ids use the VM's own machine Identifier.
                dataModel.SetObjects(masterVMList.ToArray(), setRowId(masterVMList));
            }
            dataModel.Sort(0, true);
            // Pre-sorted on column 0.
            return TALTANORUtility.CreateTALTANORTableView(dataModel, maxRow);
        }

        /// <summary>
        /// 创建Master虚拟机的列表
        /// </summary>
        /// <param name="masterVMList">Master虚拟机列表</param>
        /// <param name="maxRow">列表动作最大的行数</param>
        /// <returns>Master虚拟机的Table</returns>
        public static TALTANORTableView CreateMasterVMListTable4VMSDetail(VirtualMachineDetailCollection masterVMList, int maxRow)
        {
            // 5 columns for the VM server detail page.
            MasterVMListTableModel4VMSDetail dataModel = new MasterVMListTableModel4VMSDetail(5);
            if (masterVMList != null)
            {
                dataModel.SetObjects(masterVMList.ToArray(), setRowId(masterVMList));
            }
            dataModel.Sort(0, true);
            // Pre-sorted on column 0.
            return TALTANORUtility.CreateTALTANORTableView(dataModel, maxRow);
        }
        #endregion

        /// <summary>
        /// 设置虚拟机表格中每行的ID值
        /// </summary>
        /// <param name="vmList">虚拟机List</param>
        /// <returns>行ID判断的Message Array</returns>
        private static string[] setRowId(VirtualMachineDetailCollection vmList)
        {
            // One id per VM, aligned by index.
            string[] rowIdArray = new string[vmList.Count];
            for (int i = 0; i < vmList.Count; i++)
            {
                // Uses the VM's machine Identifier in "N" format, so the id matches the
                // MachineDetail overload for the same machine.
                rowIdArray[i] = vmList[i].VM.Machine.Identifier.ToString("N");
            }

            // A null collection throws at Count above; the Create*VM callers only call this for a
            // non-null list.
            return rowIdArray;
        }

        #region 检测机器是虚拟机
        /// <summary>
        /// 检测机器是虚拟机
        /// </summary>
        /// <param name="machine">machine</param>
        /// <returns>true:是虚拟机;false:不是虚拟机</returns>
        public static bool IsVirtualMachine(Machine machine)
        {
            // A null machine counts as not virtual.
            if (machine == null)
            {
                return false;
            }

            // Any overlap with VirtualMahineType counts; not all of its bits are needed.
            return (VirtualMahineType & (int)machine.Type) != 0;
        }
        #endregion

        #region 检测机器是VMServer
        /// <summary>
        /// 检测机器是VMServer
        /// </summary>
        /// <param name="machine">machine</param>
        /// <returns>true:是VMServer;false:不是VMServer</returns>
        public static bool IsVMSerevr(Machine machine)
        {
            // A null machine counts as not a VM server.
            if (machine == null)
            {
                return false;
            }

            // Requires every bit of VMServer, unlike IsVirtualMachine's any-bit test.
            return ((MachineType.VMServer == (machine.Type & MachineType.VMServer)));
        }
        #endregion

        #region 检测机器的子类型是否为差分克隆虚拟机（Reserved22）
        /// <summary>
        /// 检测机器的子类型是否为差分克隆虚拟机（Reserved22）
        /// </summary>
        /// <param name="machintSubType">MachineSubType</param>
        /// <returns>true:是差分克隆虚拟机；false:不是</returns>
        public static bool IsDiffCloneVM(MachineSubType machintSubType)
        {
            // DiffClone
            if ((0x400000 & (int)machintSubType) == 0x400000)
            {
                // Compares the subtype's int value against a literal bit, which must be set in
                // full.
                return true;
            }

            // Bit clear.
            return false;
        }
        #endregion

        #region 取得虚拟机类型
        /// <summary>
        /// 取得虚拟机类型
        /// </summary>
        /// <param name="machineType">machineType</param>
        /// <returns>虚拟机类型</returns>
        public static string GetVirtualMachineType(MachineType machineType)
        {
            // First hypervisor flag in the order Xen, VMware, HyperV, Kvm wins, converted with
            // ConvertEnumTypeToString.
            if ((machineType & MachineType.Xen) == MachineType.Xen)
            {
                return TALTANORUtility.ConvertEnumTypeToString(MachineType.Xen);
            }

            if ((machineType & MachineType.VMware) == MachineType.VMware)
            {
                return TALTANORUtility.ConvertEnumTypeToString(MachineType.VMware);
            }

            if ((machineType & MachineType.HyperV) == MachineType.HyperV)
            {
                return TALTANORUtility.ConvertEnumTypeToString(MachineType.HyperV);
            }
            if ((machineType & MachineType.Kvm) == MachineType.Kvm)
            {
                return TALTANORUtility.ConvertEnumTypeToString(MachineType.Kvm);
            }

            // No hypervisor flag gives an empty string.
            return string.Empty;
        }
        #endregion

        #region 虚拟机分类处理
        /// <summary>
        /// 虚拟机分类处理
        /// </summary>
        /// <param name="machines">machines</param>
        /// <returns>虚拟机列表数组：[0]:运行状态为开；[1]:运行状态不为开</returns>
        public static VirtualMachineDetailCollection[] DispatchVirtualMachine (MachineDetailCollection machines)
        {
            // Index 0 of the result.
            VirtualMachineDetailCollection runningVMList = new VirtualMachineDetailCollection();
            // Index 1 of the result.
            VirtualMachineDetailCollection unusedVMList = new VirtualMachineDetailCollection();

            IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

            // 按运行状态对虚拟机进行分类
            foreach (MachineDetail machineDetail in machines)
            {
                // Null or non-virtual entries convert to null and are left out of both lists.
                VirtualMachineDetail vmDetail = ConvertMachineDetail2VMDetail(machineDetail);
                if (vmDetail != null)
                {
                    // 运行状态为开的虚拟机放到运行中虚拟机列表中
                    if (RunningStatus.On == machineDetail.Machine.RunningStatus)
                    {
                        // Only RunningStatus exactly On goes to the running list.
                        runningVMList.Add(vmDetail);
                    }
                    else
                    {
                        // Off and Unknown both go to the unused list.
                        unusedVMList.Add(vmDetail);
                    }
                }
            }

            // Index 0 is running and index 1 is unused; both are always non-null, possibly empty.
            VirtualMachineDetailCollection[] result = new VirtualMachineDetailCollection[] { runningVMList, unusedVMList };

            // Input order is kept within each list.
            return result;
        }

        /// <summary>
        /// 虚拟机分类处理
        /// </summary>
        /// <param name="machines">machines</param>
        /// <param name="machineSubType">MachineSubType</param>
        /// <returns>虚拟机列表</returns>
        public static VirtualMachineDetailCollection DispatchVirtualMachineBySubType(MachineDetailCollection machines, MachineSubType machineSubType)
        {
            // The only list returned.
            VirtualMachineDetailCollection masterVMList = new VirtualMachineDetailCollection();

            IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;

            // 按子类型对虚拟机进行分类
            foreach (MachineDetail machineDetail in machines)
            {
                // Null or non-virtual entries are dropped.
                VirtualMachineDetail vmDetail = ConvertMachineDetail2VMDetail(machineDetail);
                if (vmDetail != null)
                {
                    // 找出Master虚拟机
                    if ((machineDetail.Machine.MachineSubType & machineSubType) == machineSubType)
                    {
                        // All bits of machineSubType must be present. Passing a value with no bits
                        // matches every virtual machine, because (x & 0) == 0.
                        masterVMList.Add(vmDetail);
                    }
                }
            }

            // Never null, possibly empty.
            return masterVMList;
        }
        #endregion

        #region 根据类型抽出文件内容
        /// <summary>
        /// 根据类型抽出文件内容
        /// </summary>
        /// <param name="selectType">文件类型</param>
        /// <returns>导出指定文件的内容</returns>
        public static FileContents[] GetFileContentsByType(VirtualMachineFormat selectType)
        {
            // Always returns a one-element array.
            List<FileContents> FileContentsList = new List<FileContents>(); // 虚拟机文件内容列表
            // The single entry, filled from the current request.
            FileContents fileConents = new FileContents();
            // Only the Type of the format decides whether content is read.
            switch (selectType.Type)
            {
                case FileExtensionType.Ova:
                case FileExtensionType.Vhd:
                    // Ova and Vhd leave Contents null.
                    fileConents.Contents = null;    // Ova或Vhd不需要得到内容
                    break;
                case FileExtensionType.Ovf:
                    // Ovf takes the raw "filestream" request value; other types leave Contents at
                    // its default.
                    fileConents.Contents = HttpContext.Current.Request["filestream"];
                    break;
            }
            // FullPath always comes from the "specifyfilevalue" request field, whatever the type.
            // HttpContext.Current must be set, so this only works during a request.
            fileConents.FullPath = HttpContext.Current.Request["specifyfilevalue"];

            // The list exists only to produce the array.
            FileContentsList.Add(fileConents);

            return FileContentsList.ToArray();
        }
        #endregion

        #region 将machineDetail转变成VirtualMachineDetail
        /// <summary>
        /// 将machineDetail转变成VirtualMachineDetail
        /// </summary>
        /// <param name="machineDetail">machineDetail</param>
        /// <returns>VirtualMachineDetail</returns>
        public static VirtualMachineDetail ConvertMachineDetail2VMDetail(MachineDetail machineDetail)
        {
            // Stays null for a null detail or a non-virtual machine.
            VirtualMachineDetail vmDetail = null;
            // 仅对Machine是虚拟机的进行处理
            if (machineDetail != null && IsVirtualMachine(machineDetail.Machine))
            {
                // Only virtual machines, as judged by IsVirtualMachine, are wrapped.
                vmDetail = new VirtualMachineDetail();
                // The original detail is stored by reference.
                vmDetail.VM = machineDetail;
                // VMS is a new MachineDetail whose Machine carries only the name and id read from
                // ExtendedParameters; no manager lookup is made.
                vmDetail.VMS = new MachineDetail();
                // A fresh Machine with default values apart from the two fields set below.
                vmDetail.VMS.Machine = new Machine();

                // 取得虚拟机对应的VMS名字
                vmDetail.VMS.Machine.Name = string.Empty;

                // A missing "VmsManagerName" key leaves the name empty.
                if (machineDetail.ExtendedParameters.ContainsKey("VmsManagerName"))
                {
                    // The name is copied as stored.
                    vmDetail.VMS.Machine.Name = machineDetail.ExtendedParameters["VmsManagerName"];
                }
                // 取得虚拟机对应的VMS的Id
                if (machineDetail.ExtendedParameters.ContainsKey("VMServerIdentifier"))
                {
                    // A missing "VMServerIdentifier" key leaves Identifier at its default;
                    // otherwise the string is converted with StringToGuid.
                    vmDetail.VMS.Machine.Identifier = TALTANORUtility.StringToGuid(machineDetail.ExtendedParameters["VMServerIdentifier"]);
                }
            }

            // Callers must handle null for non-virtual input.
            return vmDetail;
        }
        #endregion

        #region 创建TableView
        /// <summary>
        /// 创建选择模板画面用的ListTableView
        /// </summary>
        /// <param name="templates">模板一览</param>
        /// <param name="displayVMS">true：表示显示VMS列；false：不显示VMS列</param>
        /// <param name="pageSize">页面每页显示的条数</param>
        /// <returns>ListTableView</returns>
        public static TALTANORTableView CreateTemplateListTableView(ZenvoNor.DataAccess.SoftwareDetail[] templates, bool displayVMS, int pageSize,
            string fromPage, Guid parentId)
        {
            // Replaced by the result of CreateTALTANORTableView below.
            TALTANORTableView tableView = new TALTANORTableView();
            // 6 columns include the VMS column.
            int columnCount = 6;    // 含VMS列
            if (!displayVMS)
            {
                // 5 columns when the VMS column is hidden; the same flag goes to the model so its
                // column mapping agrees.
                columnCount = 5;    // 不含VMS列
            }
            // fromPage and parentId are passed through to the model.
            TemplateListTableModel dataModel = new TemplateListTableModel(columnCount, displayVMS, fromPage, parentId);
            // A null template array leaves the model empty.
            if (templates != null)
            {
                // Row ids come from GetTemplateRowIds, aligned by index.
                dataModel.SetObjects(templates, GetTemplateRowIds(templates));
            }
            // 缺省以第一列排序
            dataModel.Sort(0, true);

            // pageSize becomes the row limit.
            tableView = TALTANORUtility.CreateTALTANORTableView(dataModel, pageSize);

            return tableView;
        }

        /// <summary>
        /// 设置模板Rowid
        /// </summary>
        /// <param name="templates">模板一览</param>
        /// <returns>模板Rowid</returns>
        private static string[] GetTemplateRowIds(ZenvoNor.DataAccess.SoftwareDetail[] templates)
        {
            // One id per template.
            string[] rowIds = new string[templates.Length];
            for (int i = 0; i < templates.Length; i++)
            {
                // Identifier.ToString() with no format argument, unlike the machine row ids that
                // pass "N".
                rowIds[i] = templates[i].Identifier.ToString();
            }

            // A null array throws at Length; the only caller checks for null first.
            return rowIds;
        }
        #endregion

        #region 获取磁盘类型字符串
        /// <summary>
        /// 获取磁盘类型字符串
        /// </summary>
        /// <param name="type">磁盘类型</param>
        /// <returns>磁盘类型字符串</returns>
        public static string GetDiskTypeText(DiskType diskType)
        {
            // Each set flag adds its label in this fixed order, regardless of bit values.
            List<string> diskTypeList = new List<string>();
            if (DiskType.Vmdk == (DiskType.Vmdk & diskType))
            {
                // For example, Vmdk|Thin gives the vmdk label then the thin label.
                diskTypeList.Add(Messages.Text_DiskType_Vmdk);
            }
            if (DiskType.Vhd == (DiskType.Vhd & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_Vhd);
            }
            if (DiskType.Raw == (DiskType.Raw & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_Raw);
            }
            if (DiskType.Lvm == (DiskType.Lvm & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_Lvm);
            }
            if (DiskType.Qcow == (DiskType.Qcow & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_Qcow);
            }
            if (DiskType.Qcow2 == (DiskType.Qcow2 & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_Qcow2);
            }
            if (DiskType.RawFile == (DiskType.RawFile & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_RawFile);
            }
            if (DiskType.DataStore == (DiskType.DataStore & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_Datastore);
            }
            if (DiskType.Thin == (DiskType.Thin & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_Thin);
            }
            if (DiskType.Thick == (DiskType.Thick & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_Thick);
            }
            if (DiskType.Raw_Physical == (DiskType.Raw_Physical & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_RDMPhysics);
            }
            if (DiskType.Raw_Virtual == (DiskType.Raw_Virtual & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_RDMVirtual);
            }
            if (DiskType.Differencing == (DiskType.Differencing & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_Differencing);
            }
            if (DiskType.Independent_RW == (DiskType.Independent_RW & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_Persistent_Shortening);
            }
            if (DiskType.Independent_RO == (DiskType.Independent_RO & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_Nonpersistent_Shortening);
            }
            if (DiskType.SystemDisk == (DiskType.SystemDisk & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_SystemDisk);
            }
            if (DiskType.ExtendedDisk == (DiskType.ExtendedDisk & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_ExtendedDisk);
            }

            if (DiskType.Vvol == (DiskType.Vvol & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_Vvol);
            }
            if (DiskType.Vsan == (DiskType.Vsan & diskType))
            {
                diskTypeList.Add(Messages.Text_DiskType_Vsan);
            }

            // No recognised flag gives the single "none" label.
            if (diskTypeList.Count == 0)
            {
                diskTypeList.Add(Messages.Text_DiskType_None);
            }

            // Joined with a plain comma, not Symbol_Comma.
            return String.Join(",", diskTypeList.ToArray());
        }
        #endregion

        /// <summary>
        /// 按VM Format的类型取得文件格式的表现文字和扩展名
        /// </summary>
        /// <param name="type">VM文件格式的类型</param>
        /// <returns>VM文件格式</returns>
        public static VirtualMachineFormat GetVMFormatByType(string type)
        {
            // VM Format：DisplayName和FileExtension
            VirtualMachineFormat vmFormat = new VirtualMachineFormat();
            // Resolved per call.
            IVMManager vmManager = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            // The string is converted by ConvertStringToEnum and cast to FileExtensionType.
            FileExtensionType extType = (FileExtensionType)TALTANORUtility.ConvertStringToEnum(typeof(FileExtensionType), type);
            // The format object created above is replaced by the manager's result.
            vmFormat = vmManager.GetVirtualMachineFormatByType(extType);

            // Whatever the manager returns, null included.
            return vmFormat;
        }

        /// <summary>
        /// 获取虚拟机的硬件信息
        /// </summary>
        /// <param name="machineId">虚拟机的Id</param>
        /// <returns>返回虚拟机的 CPU ProductName  Processor  MemorySize </returns>
        public static System.Collections.Hashtable GetHardwareOfMachine(Guid machineId)
        {
            // Replaced by the manager result below.
            Dictionary<PartsGroup, Parts> Sockets = new Dictionary<PartsGroup, Parts>();
            // Replaced by the memory query below.
            PartsCollection parts = new PartsCollection();
            // Keys used: CPUProductName, Processor and MemorySize.
            System.Collections.Hashtable HarewareInfos = new System.Collections.Hashtable();

            // Resolved per call.
            IPartsManager partMana = TALTANORUtility.GetManagerByType(typeof(IPartsManager).Name) as IPartsManager;
            // Socket information keyed by parts group.
            Sockets = partMana.GetMachineSocketInfo(machineId);
            // An empty dictionary logs an error and stores empty CPU values.
            if (Sockets.Count <= 0)
            {
                // The message includes the count, which is zero or negative on this path.
                loggerMachineUtility.Error("MachineSocketInfo.count : " + Sockets.Count.ToString());
                // Empty strings keep the keys present for the page.
                HarewareInfos.Add("CPUProductName", "");
                HarewareInfos.Add("Processor", "");
            }
            else //虚拟机中该值应为0
            {
                // Set when a socket entry is picked.
                bool bFlag = false;
                // Holds the picked entry.
                KeyValuePair<PartsGroup, Parts> Socket = new KeyValuePair<PartsGroup, Parts>();
                // Takes the first entry of the dictionary and stops.
                foreach (KeyValuePair<PartsGroup, Parts> kv in Sockets)
                {
                    if (!kv.Equals(null))
                    {
                        Socket = kv;
                        bFlag = true;
                        break;
                    }
                }
                // Stays empty if no format branch below applies.
                string processor = "";
                if (bFlag)
                {
                    // The group supplies thread and socket counts.
                    PartsGroup parentGroup = Socket.Key;
                    // The part supplies the product name and frequency.
                    Parts parentPart = Socket.Value;
                    //CPUProductName
                    HarewareInfos.Add("CPUProductName", parentPart.Product.Replace("           ", "  "));
                    // Spec is read as the frequency value.
                    int freq = parentPart.Spec;
                    // The unit divisor comes from custom config "Resource" /
                    // "Machine.Detail.Processor_Size_Unit", with a default of 1000.
                    int freq_unit = CustomConfigManager.Instance.GetIntValue("Resource", "Machine.Detail.Processor_Size_Unit", 1000);
                    string freq_string = "";
                    // At or above one unit, the value is shown in the G format using double
                    // division; below it, the raw value uses the M format. With unit 1000, Spec
                    // 2400 gives 2.4 and Spec 800 gives 800.
                    if (freq >= freq_unit)
                    {
                        // freq * 1.00 forces floating-point division.
                        freq_string = string.Format(Messages.Text_ProcessorDescFormat_G, (freq * 1.00 / freq_unit));
                    }
                    else
                    {
                        // Raw value in the M format.
                        freq_string = string.Format(Messages.Text_ProcessorDescFormat_M, freq);
                    }
                    //Processor
                    if (parentGroup.CpuThreads != 0 && parentGroup.CpuSockets != 0)
                    {
                        // Threads and sockets both non-zero use the 3-parameter format. Only
                        // threads uses threads then frequency. Only sockets uses "<n> socket" then
                        // frequency. Both zero leaves processor empty.
                        processor = string.Format(Messages.Text_String_CPU_3Params, freq_string, parentGroup.CpuThreads, parentGroup.CpuSockets);
                    }
                    else if (parentGroup.CpuThreads != 0)
                    {
                        // Threads-only text.
                        processor = string.Format(Messages.Text_String_CPU_2Params, parentGroup.CpuThreads, freq_string);
                    }
                    else if (parentGroup.CpuSockets != 0)
                    {
                        // Sockets-only text, with the socket word appended to the count.
                        processor = string.Format(Messages.Text_String_CPU_2Params, parentGroup.CpuSockets + " " + Messages.Text_Socket, freq_string);
                    }
                }
                else
                {
                    // Logged when no entry was picked.
                    logger.Error("Cannot find data from Dictionary<PartsGroup,Parts>.");
                }
                // Added in both inner branches, so Processor is present whenever the dictionary
                // was non-empty.
                HarewareInfos.Add("Processor", processor);
            }
            // Memory parts are queried whatever the CPU result was.
            parts = partMana.EnumeratePartsByMachineIdAndType(machineId, PartsType.Memory);
            if (parts != null && parts.Count > 0)
            {
                // Running total of Spec over all memory parts.
                int spec = 0;
                //MemorySize
                foreach (Parts memory in parts)
                {
                    // For example, two parts with Spec 4096 each give 8192.
                    spec += memory.Spec;
                }
                if (spec > 0)
                {
                    // A positive total is formatted with the MB format.
                    HarewareInfos.Add("MemorySize", string.Format(Messages.Text_MemorySizeFormat_M, spec));
                }
                else
                {
                    // A zero total is stored as the literal "0".
                    HarewareInfos.Add("MemorySize", "0");
                }
            }
            else //虚拟机中该值为空
            {
                // No parts stores an empty string.
                HarewareInfos.Add("MemorySize", string.Empty);
            }
            // Processor and MemorySize are always present; CPUProductName is present whenever a
            // socket entry was read or the dictionary was empty.
            return HarewareInfos;
        }

        #region 判度是否是VC控制的ESXi(VM)
        /// <summary>
        /// True only when the machine has the VMware type flag and its manager from
        /// GetVirtualManagerByVMMachineId is of type VirtualCenter. Other machine types skip the
        /// manager call.
        /// </summary>
        public static bool IsManagedByVC(Machine virtualMachine)
        {
            // VM类型为VMWARE的页面
            if ((virtualMachine.Type & MachineType.VMware) == MachineType.VMware)
            {
                // Resolved only for VMware machines.
                IVMManager iVMM = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
                // Manager for this VM, looked up by Identifier.
                Manager vm = iVMM.GetVirtualManagerByVMMachineId(virtualMachine.Identifier);
                // VM类型为VMWARE，该VM受VirtualCenter控制
                if (vm != null && ManagerType.VirtualCenter == vm.Type)
                {
                    // Both the non-null check and the VirtualCenter type must hold.
                    return true;
                }
            }

            // Non-VMware machines and machines with no matching manager.
            return false;
        }
        #endregion

        #region 取得VM Server已分配的容量
        /// <summary>
        /// 取得VM Server已分配的容量
        /// </summary>
        /// <param name="vmsDetail">vmsDetail</param>
        /// <returns>VM Server已分配的容量</returns>
        public static string GetVMSMachineUsedAmount(MachineDetail vmsDetail)
        {
            // "0" is returned for a null detail, null parameters or a missing key.
            string usedAount = "0";
            if (vmsDetail != null)
            {
                // Extended parameters hold the cost as a string.
                Dictionary<string, string> parameters = vmsDetail.ExtendedParameters;
                if (parameters != null)
                {
                    // Scans for the exact key "VmsTotalCost", case-sensitively, and returns the
                    // stored string unparsed.
                    foreach (String key in parameters.Keys)
                    {
                        if (("VmsTotalCost".Equals(key)))
                        {
                            usedAount = parameters[key];
                            // The first match ends the scan.
                            break;
                        }
                    }
                }
            }
            // Returned as text; callers parse it if needed.
            return usedAount;
        }
        #endregion

        #region 获取虚拟服务器的列表
        /// <summary>
        /// 获取虚拟服务器的列表
        /// </summary>
        /// <param name="vmsId">vmsId</param>
        /// <returns>虚拟服务器列表的下拉框</returns>
        public static TALTANORMenu GetVmServerListCombox(Guid vmsId)
        {
            //机器管理器
            IVMManager iMachineM = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            // Menu id and name are both "vmserverlistcombox".
            TALTANORMenu menu = new TALTANORMenu();
            menu.id = "vmserverlistcombox";
            menu.name = "vmserverlistcombox";
            // Finds the data center of the given VM server; it must be non-null for the next line.
            PhysicalGroup datacenter = iMachineM.GetDataCenterByVMSId(vmsId);
            // All VM servers in that data center, the given one included.
            MachineCollection vmServers = iMachineM.EnumerateVMServerByDataCenterId(datacenter.Identifier);
            // 按名称排序
            vmServers.Sort(TALTANORComparison.CompareMachineByName);
            // An empty result gives a menu with no items.
            if (vmServers != null && vmServers.Count > 0)
            {
                foreach (Machine vmServer in vmServers)
                {
                    TALTANORMenuItem submenu = new TALTANORMenuItem();
                    // The entry for vmsId itself is preselected, so the menu opens on the current
                    // server.
                    if (vmsId.Equals(vmServer.Identifier))
                    {
                        submenu.selected = true;
                    }
                    // The action carries the server id in "N" format.
                    submenu.action = vmServer.Identifier.ToString("N");
                    submenu.name = vmServer.Name;
                    // The item id is the menu id followed by the server id, for example
                    // "vmserverlistcombox" plus 32 hex digits.
                    submenu.id = menu.id + vmServer.Identifier.ToString("N");
                    menu.Add(submenu);
                }
            }

            // Items are in name order.
            return menu;
        }
        #endregion

        #region 获取VMFS列表
        /// <summary>
        /// 获取VMFS列表
        /// </summary>
        /// <param name="vmsId">vmsId</param>
        /// <returns>VMFS列表</returns>
        public static TALTANORMenu GetVmfsListCombox(Guid vmsId)
        {
            // VMFS列表对象
            List<string> dataStoreName = new List<string>();
            // Menu id and name are both "vmfslistcombox".
            TALTANORMenu menu = new TALTANORMenu();
            menu.id = "vmfslistcombox";
            menu.name = "vmfslistcombox";
            // 所有DiskPartition信息
            IVMManager iPartitionM = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            //数据仓库，包含内部磁盘，SAN，和NAS
            DiskPartitionCollection diskPartions = iPartitionM.EnumerateDataStoreByMachineId(vmsId);

            // 将DiskPartition的Name显示出来
            if (diskPartions != null)
            {
                // 按名称排序
                diskPartions.Sort(TALTANORComparison.CompareDiskPartionByName);
                // Sorted by name before items are added.
                foreach (DiskPartition diskp in diskPartions)
                {
                    TALTANORMenuItem submenu = new TALTANORMenuItem();
                    // The action is the partition id in "N" format.
                    submenu.action = diskp.Identifier.ToString("N");

                    // The label is the name followed directly by DefaultDirectory, with no
                    // separator, when a directory is present.
                    submenu.name = diskp.Name + (string.IsNullOrEmpty(diskp.DefaultDirectory) ? "" : diskp.DefaultDirectory);
                    // The item id equals the action.
                    submenu.id = diskp.Identifier.ToString("N");
                    menu.Add(submenu);
                }
            }
            // A null result from the manager gives an empty menu.
            return menu;
        }
        #endregion

        #region 准备VMFormat内容
        /// <summary>
        /// 准备VMFormat内容
        /// </summary>
        /// <param name="vmsId">vmsId</param>
        /// <param name="type">文件类型</param>
        /// <returns>VMFormat内容下拉框</returns>
        public static TALTANORMenu GetVMTypeListCombox(Guid vmsId, string type)
        {
            // Menu name and id both come from the caller's type string.
            TALTANORMenu menu = new TALTANORMenu();
            menu.name = type;
            menu.id = type;

            // 类型一览信息
            VirtualMachineFormat[] vmformat = null;
            // 得到虚拟机格式
            IProfileManager iprofileM = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
            // Formats supported for the given VM server.
            vmformat = iprofileM.GetVirtualMachineForamt(vmsId);
            // 设置虚拟机格式的菜单项
            foreach (VirtualMachineFormat format in vmformat)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();  // 菜单项
                item.name = format.DisplayName; //显示值
                // action and id are both the FileExtensionType name; display uses DisplayName.
                item.action = item.id = format.Type.ToString();  // 后台处理值
                // Items keep the manager's order.
                menu.Add(item);
            }
            // When the request carries a non-empty "filetype" value, it is passed to
            // SetSelectedItem. Only this overload preselects, and it needs HttpContext.Current.
            if (!string.IsNullOrEmpty(HttpContext.Current.Request["filetype"]))
            {
                menu.SetSelectedItem(HttpContext.Current.Request["filetype"]);
            }
            // Returned with or without a selection.
            return menu;
        }
        #endregion

        #region 准备VMFormat内容
        /// <summary>
        /// 准备VMFormat内容
        /// </summary>
        /// <param name="selectGroup">selectGroup</param>
        /// <param name="resourcePoolId">resourcePoolId</param>
        /// <param name="type">文件类型</param>
        /// <returns>VMFormat内容下拉框</returns>
        public static TALTANORMenu GetVMTypeListCombox(ServerGroup selectGroup, Guid resourcePoolId, string type)
        {
            // Same menu shape as the vmsId overload.
            TALTANORMenu menu = new TALTANORMenu();
            menu.name = type;
            menu.id = type;

            // 类型一览信息
            VirtualMachineFormat[] vmformat = null;
            // 得到虚拟机格式
            IProfileManager iprofileM = TALTANORUtility.GetManagerByType(typeof(IProfileManager).Name) as IProfileManager;
            // Formats for a server group and resource pool instead of a single VM server.
            vmformat = iprofileM.GetVirtualMachineForamt(selectGroup, resourcePoolId);
            // 设置虚拟机格式的菜单项
            foreach (VirtualMachineFormat format in vmformat)
            {
                TALTANORMenuItem item = new TALTANORMenuItem();  // 菜单项
                item.name = format.DisplayName; //显示值
                // action and id are the FileExtensionType name.
                item.action = item.id = format.Type.ToString();  // 后台处理值
                menu.Add(item);
            }

            // No request-based preselection in this overload.
            return menu;
        }
        #endregion

        #region 扩张磁盘信息填充内容
        /// <summary>
        /// 扩张磁盘信息填充内容
        /// </summary>
        /// <param name="extDiskArry">StorageProfile</param>
        /// <param name="diskNum">磁盘数量</param>
        /// <param name="slotInfos">DeviceSlotInformation</param>
        /// <param name="lunseting">LunSetting</param>
        /// <param name="machineType">MachineType</param>
        /// <returns>扩张磁盘信息</returns>
        public static ExtendDiskInfomation InitExtendDiskInfo(StorageProfile[] extDiskArry, int diskNum, DeviceSlotInformation[] slotInfos, LunSetting[] lunseting, MachineType machineType)
        {
            // Filled field by field from extDiskArry[diskNum].
            ExtendDiskInfomation extdisk = new ExtendDiskInfomation();
            // 系统量磁盘扩张
            string extDiskTagFlag = Guid.NewGuid().ToString();

            // 磁盘种数
            extdisk.ExtendDiskTagFlag = extDiskTagFlag;        // 系统磁盘标示
            // A new random tag and Identifier on each call, so two calls for the same disk never
            // share ids.
            extdisk.Identifier = Guid.NewGuid();
            // The source starts empty.
            extdisk.ExtendDiskSource = string.Empty;
            // 空文件，则填入无
            extdisk.ExtendDiskfile = string.IsNullOrEmpty(extDiskArry[diskNum].Name) ? Messages.Symbol_None : extDiskArry[diskNum].Name;
            // Control ids use diskNum + 1, so index 0 gives "extdisktypecombobox1". The menu comes
            // from InitExistExtendDiskTypeListComboBox.
            extdisk.ExtendDiskType = InitExistExtendDiskTypeListComboBox("extdisktypecombobox" + (diskNum + 1), extDiskArry[diskNum].DiskType, machineType);
            // The independent flag and its menu both derive from the disk's DiskType.
            extdisk.IsExtendDiskIndependent = StorageUtility.IsIndependentDisk(extDiskArry[diskNum].DiskType);
            // Independent-type menu with the same numbered id scheme.
            extdisk.ExtendDiskModelType = StorageUtility.InitDiskIndependentTypeListComboBox("extdiskindependenttypecombobox" + (diskNum + 1), extDiskArry[diskNum].DiskType);
            // Size is stored as text.
            extdisk.ExtendDiskSize = extDiskArry[diskNum].Size.ToString();
            // 空文件，则填入无
            extdisk.ExtDiskDatastore = string.IsNullOrEmpty(extDiskArry[diskNum].Location) ? Messages.Symbol_None : extDiskArry[diskNum].Location;
            // Controller type name.
            string mytype = extDiskArry[diskNum].ControllerType.ToString();
            // Bus number.
            int mybus = extDiskArry[diskNum].BusNumber;
            // The bus key is the controller type name followed by the bus number, so type name T
            // on bus 1 gives "T1"; it indexes the dictionary built next.
            string mytype2 = mytype + mybus.ToString();
            // Available bus numbers and positions, built from the slot info and all extend disks;
            // the third argument is null here.
            Dictionary<string, List<string>> allbusnumberstate = MachineProfileUtility.GetEnableBusNumberAndPositionDictionary(slotInfos, extDiskArry, null);
            // 已存在磁盘的总线情况
            extdisk.ExtendDiskBusNumber = MachineProfileUtility.GetExsitedBusNumberCombobox("extenddiskbusnumbercombobox" + (diskNum + 1), mytype2, allbusnumberstate);
            // The position menu uses the same bus key and the disk's current Position.
            extdisk.ExtendDiskPosition = MachineProfileUtility.GetExsitedPositionCombobox("extenddiskpositioncombobox" + (diskNum + 1), mytype2, extDiskArry[diskNum].Position.ToString(), allbusnumberstate);
            // LUN text is matched by the disk's UniqueId.
            extdisk.ExtendDiskTargetLun = GetExtendDiskTargetLun(extDiskArry[diskNum].UniqueId, lunseting);
            // ExtendIsEmpty is set to the string "true".
            extdisk.ExtendIsEmpty = "true";

            // Callers collect one of these per existing disk.
            return extdisk;
        }

        /// <summary>
        /// 获取ExtendDisk一致的LUN.
        /// </summary>
        /// <param name="UniqueId">Extend Disk的唯一标示</param>
        /// <param name="lunseting">LunSetting</param>
        /// <returns>ExtendDisk一致的LUN</returns>
        private static string GetExtendDiskTargetLun(string UniqueId, LunSetting[] lunseting)
        {
            // Stays empty when no LUN matches.
            string exstring = string.Empty;

            // lunseting must be non-null for this loop.
            foreach (LunSetting li in lunseting)
            {
                // 判断的Extend Disk的标识
                if (li.UniqueId.Equals(UniqueId))
                {
                    // The first LUN whose UniqueId equals the disk's is used. Its name and size
                    // are formatted, with the size converted from MB to GB and suffixed with the
                    // GB unit.
                    exstring = string.Format(Messages.ErrorMachineStatus_OneParameter, li.Name, TALTANORUtility.ChangeUnitMBToGB(Convert.ToInt64(li.Size)) + Messages.Text_Unit_GB);
                    break;
                }
            }
            // Empty when no LUN matched.
            return exstring;
        }
        #endregion

        #region 取得机器新建的磁盘画面中的「磁盘类型」
        /// <summary>
        /// 取得新建系统的磁盘画面或模板中的磁盘信息画面中的「磁盘类型」
        /// </summary>
        /// <param name="controlId">下拉框的ID</param>
        /// <param name="defaultSelected">DiskType</param>
        /// <param name="machineType">机器类型:VMServer下是否有VMFS</param>
        /// <param name="isDiffCloneVM">是否是差分克隆虚拟机</param>
        /// <returns>机器新建的磁盘画面中的「磁盘类型」</returns>
        public static TALTANORMenu InitSystemDiskTypeListComboBox(string controlId, DiskType defaultSelected, MachineType machineType, bool isDiffCloneVM)
        {
            // Menu id and name both come from controlId.
            TALTANORMenu createDiskTypeList = new TALTANORMenu();
            createDiskTypeList.id = controlId;
            createDiskTypeList.name = controlId;

            // Thin
            TALTANORMenuItem thinItem = new TALTANORMenuItem();
            // The Thin item is added when the default includes Thin; otherwise only for HyperV
            // machines that are not differencing-clone VMs.
            thinItem.action = MachineProfileUtility.ExtendDiskTypeToString(DiskType.Thin);
            thinItem.name = MachineUtility.GetDiskTypeText(DiskType.Thin);
            if (DiskType.Thin.Equals(DiskType.Thin & defaultSelected))
            {
                // Preselected when the default contains Thin.
                thinItem.selected = true;
                createDiskTypeList.Add(thinItem);
            }
            else
            {
                // 磁盘厚度熏想：VC(Thin、Fat)、Xen(Fat)和HyperV(Dynamic、Fixed)
                if (MachineType.HyperV.Equals(machineType & MachineType.HyperV))
                {
                    // 差分克隆虚拟机HV无法选择vhd
                    if (!isDiffCloneVM)
                    {
                        // An unselected Thin option for HyperV only.
                        createDiskTypeList.Add(thinItem);
                    }
                }
            }
            // Thick
            TALTANORMenuItem thickItem = new TALTANORMenuItem();
            // The Thick item is added when the default includes Thick; otherwise for HyperV or
            // VMware machines that are not differencing-clone VMs.
            thickItem.action = MachineProfileUtility.ExtendDiskTypeToString(DiskType.Thick);
            thickItem.name = MachineUtility.GetDiskTypeText(DiskType.Thick);
            if (DiskType.Thick.Equals(DiskType.Thick & defaultSelected))
            {
                // Preselected when the default contains Thick.
                thickItem.selected = true;
                createDiskTypeList.Add(thickItem);
            }
            else
            {
                // 磁盘厚度熏想：VC(Thin、Fat)、Xen(Fat)和HyperV(Dynamic、Fixed)
                if (MachineType.HyperV.Equals(machineType & MachineType.HyperV)
                    || MachineType.VMware.Equals(machineType & MachineType.VMware))
                {
                    // 差分克隆虚拟机HV无法选择vhdx
                    if (!isDiffCloneVM)
                    {
                        // For example, VMware with a Thin default gives Thin selected plus Thick.
                        // Xen with a Thick default gives only Thick.
                        createDiskTypeList.Add(thickItem);
                    }
                }
            }
            
            // May be empty, for example on a non-HyperV, non-VMware machine whose default has
            // neither Thin nor Thick.
            return createDiskTypeList;
        }

        /// <summary>
        /// 取得新建系统的磁盘画面或模板中的磁盘信息画面中的「磁盘类型」
        /// </summary>
        /// <param name="controlId">下拉框的ID</param>
        /// <param name="defaultSelected">DiskType</param>
        /// <param name="machineType">机器类型:VMServer下是否有VMFS</param>
        /// <returns>机器新建的磁盘画面中的「磁盘类型」</returns>
        public static TALTANORMenu InitExistExtendDiskTypeListComboBox(string controlId, DiskType defaultSelected, MachineType machineType)
        {
            // Replaced in the non-raw branch.
            TALTANORMenu existExtendTypeList = new TALTANORMenu();
            // Non-raw defaults reuse the system-disk menu with the differencing-clone flag false.
            if (!DiskType.Raw.Equals(DiskType.Raw & defaultSelected))
            {
                // Thin/Thick choices follow InitSystemDiskTypeListComboBox's rules.
                existExtendTypeList = InitSystemDiskTypeListComboBox(controlId, defaultSelected, machineType, false);
            }
            else
            {
                // Raw disks get a menu holding only the raw variants present in the default, each
                // preselected.
                existExtendTypeList.id = controlId;
                existExtendTypeList.name = controlId;

                // RAW_PHYSICAL
                if (DiskType.Raw_Physical.Equals(DiskType.Raw_Physical & defaultSelected))
                {
                    TALTANORMenuItem rawPhysicalItem = new TALTANORMenuItem();
                    rawPhysicalItem.action = MachineProfileUtility.ExtendDiskTypeToString(DiskType.Raw_Physical);
                    rawPhysicalItem.name = MachineUtility.GetDiskTypeText(DiskType.Raw_Physical);
                    rawPhysicalItem.selected = true;
                    // Raw_Physical item, selected.
                    existExtendTypeList.Add(rawPhysicalItem);
                }

                // RAW_VIRTUAL
                if (DiskType.Raw_Virtual.Equals(DiskType.Raw_Virtual & defaultSelected))
                {
                    TALTANORMenuItem rawVirtualItem = new TALTANORMenuItem();
                    rawVirtualItem.action = MachineProfileUtility.ExtendDiskTypeToString(DiskType.Raw_Virtual);
                    rawVirtualItem.name = MachineUtility.GetDiskTypeText(DiskType.Raw_Virtual);
                    rawVirtualItem.selected = true;
                    // Raw_Virtual item, selected; if the default holds both raw bits, both items
                    // are selected.
                    existExtendTypeList.Add(rawVirtualItem);
                }
            }

            // No selectable alternatives are offered for an existing raw disk.
            return existExtendTypeList;
        }

        /// <summary>
        /// 取得新建系统的磁盘画面或模板中的磁盘信息画面中的「磁盘类型」
        /// </summary>
        /// <param name="controlId">下拉框的ID</param>
        /// <param name="machineType">机器类型:VMServer下是否有VMFS</param>
        /// <returns>机器新建的磁盘画面中的「磁盘类型」</returns>
        public static TALTANORMenu InitNewExtendDiskTypeListComboBox(string controlId, MachineType machineType)
        {
            // Always starts from the menu built for a HyperV type with a Thin default, whatever
            // machineType is, so Thin is preselected and Thick follows it.
            TALTANORMenu newExtendTypeList = InitSystemDiskTypeListComboBox(controlId, DiskType.Thin, MachineType.HyperV, false);
            // VMWARE和HyperV有RW
            if (MachineType.VMware.Equals(MachineType.VMware & machineType) || MachineType.HyperV.Equals(MachineType.HyperV & machineType))
            {
                // VMware or HyperV machines get an extra item whose action is Raw_Physical.
                TALTANORMenuItem rawVirtualItem = new TALTANORMenuItem();
                rawVirtualItem.action = MachineProfileUtility.ExtendDiskTypeToString(DiskType.Raw_Physical);
                rawVirtualItem.name = MachineUtility.GetDiskTypeText(DiskType.Raw_Physical);
                // Added unselected after Thin and Thick.
                newExtendTypeList.Add(rawVirtualItem);
            }
            // 仅 VMWARE 才有RO
            if (MachineType.VMware.Equals(MachineType.VMware & machineType))
            {
                // Only VMware machines get the Raw_Virtual item.
                TALTANORMenuItem rawPhysicalItem = new TALTANORMenuItem();
                rawPhysicalItem.action = MachineProfileUtility.ExtendDiskTypeToString(DiskType.Raw_Virtual);
                rawPhysicalItem.name = MachineUtility.GetDiskTypeText(DiskType.Raw_Virtual);
                // Added last.
                newExtendTypeList.Add(rawPhysicalItem);
            }

            // Order is Thin, Thick, then any raw items.
            return newExtendTypeList;
        }
        #endregion

        #region 磁盘参数初始化
        /// <summary>
        /// 磁盘参数初始化
        /// </summary>
        /// <param name="vmId">虚拟机Id</param>
        /// <returns>机槽和SCSI的数组合集</returns>
        public static List<ExtendDiskInfomationList> GetExtendDiskBusNumberAndPosition(Guid vmId)
        {
            // Empty unless bus numbers were found.
            List<ExtendDiskInfomationList> extDiskList = new List<ExtendDiskInfomationList>();
            // Resolved per call.
            IVMManager vmM = TALTANORUtility.GetManagerByType(typeof(IVMManager).Name) as IVMManager;
            // Device slots of the VM.
            DeviceSlotInformation[] slotInfos = vmM.EnumerateDeviceSlots(vmId);
            // Passed empty to the next call and read afterwards, so that call is what fills it.
            Dictionary<int, string> busNumber = new Dictionary<int, string>();
            // Builds the available bus/position dictionary from the slots; no existing disks are
            // passed.
            Dictionary<string, List<string>> allbusnumberstate = MachineProfileUtility.GetEnableBusNumberAndPositionDictionary(slotInfos, null, busNumber);

            // No bus numbers gives an empty list, never null.
            if (busNumber.Count > 0)
            {
                // Disk entries built from the bus numbers, the availability dictionary and the
                // slots.
                extDiskList = MachineProfileUtility.GetExtendDiskInfo(busNumber, allbusnumberstate, slotInfos);
            }

            return extDiskList;
        }
        #endregion
    }
}
