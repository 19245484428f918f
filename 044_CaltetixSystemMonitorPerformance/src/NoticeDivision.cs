/*
 * Models a notification category as a number plus a NoticeType, and converts it to display text
 * and to and from a 32-bit performance monitoring ID. In that ID the top byte picks the family:
 * 0x10000000 for server, 0x11000000 for server group and 0x20000000 for threshold events. The low
 * byte carries the number, and for threshold events the middle bytes carry the built-in
 * performance index ID. ConvertToNoticeDivision decodes an ID, ConvertToPVMID encodes one, and
 * ConvertToEventCategoryMsg rebuilds the threshold ID to choose an event category text from
 * RmSvif.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// 通報の区分を表す構造体です
    /// </summary>
    [Serializable]
    public class NoticeDivision
    {
        /// <summary>
        /// 通報番号
        /// </summary>
        public Int32 Num;
        /// <summary>
        /// 通報の種別
        /// </summary>
        public NoticeType NoticeType;
        /// <summary>
        /// Title is built from ToString on every read, so it always reflects the current Num and
        /// NoticeType.
        /// </summary>
        public String Title
        {
            get { return this.ToString(); }
        }

        /// <summary>
        /// 指定パラメータによりインスタンスを初期化します
        /// </summary>
        /// <param name="num">通報番号</param>
        /// <param name="type">通報の種別</param>
        public NoticeDivision(Int32 num, NoticeType type)
        {
            Num = num;
            NoticeType = type;
        }

        /// <summary>
        /// 通報の区分を表す文字列を取得します
        /// </summary>
        /// <returns>通報の区分を表す文字列</returns>
        public override String ToString()
        {
            // Only Server and ServerGroup append Num to their text; for example, Server with Num 3
            // gives the server notification text followed by "3".
            switch (NoticeType)
            {
                case NoticeType.Server:
                    return RmSvif.CustomizedServerNotification + Num.ToString();

                case NoticeType.ServerGroup:
                    return RmSvif.CustomizedServerGroupNotification + Num.ToString();

                case NoticeType.VMHostHigh:
                    return RmSvif.CustomizedHighLoadNotification;

                case NoticeType.VMHostLow:
                    return RmSvif.CustomizedLowLoadNotification;

                case NoticeType.LowerWarningRecovery:
                    return RmSvif.LowerWarningRecoveryNotification;

                case NoticeType.LowerWarningExceeded:
                    return RmSvif.LowerWarningExceededNotification;

                case NoticeType.LowerErrorRecovery:
                    return RmSvif.LowerErrorRecoveryNotification;

                case NoticeType.LowerErrorExceeded:
                    return RmSvif.LowerErrorExceededNotification;

                case NoticeType.UpperWarningRecovery:
                    return RmSvif.UpperWarningRecoveryNotification;

                case NoticeType.UpperWarningExceeded:
                    return RmSvif.UpperWarningExceededNotification;

                case NoticeType.UpperErrorRecovery:
                    return RmSvif.UpperErrorRecoveryNotification;

                case NoticeType.UpperErrorExceeded:
                    return RmSvif.UpperErrorExceededNotification;

                default:
                    // Other, and any value without its own case, maps to the DoNothing text.
                    return RmSvif.DoNothing;
            }
        }

        /// <summary>
        /// 引数で指定された性能情報監視IDを通報の区分に変換します
        /// </summary>
        /// <param name="id">変換対象の性能情報監視ID</param>
        /// <returns>変換された通報の区分</returns>
        public static NoticeDivision ConvertToNoticeDivision(UInt32 id)
        {
            // An ID of zero maps straight to Other with Num 0, which ConvertToPVMID turns back
            // into 0.
            if (id == 0)
            {
                return new NoticeDivision(0, NoticeType.Other);
            }

            NoticeType type;
            // The low byte becomes Num and the middle two bytes are dropped, so re-encoding a
            // decoded threshold ID needs the performance information to restore them.
            UInt32 offset = (0x000000ff & id);
            // The top byte selects the family; for example, 0x11000007 gives family 0x11000000 and
            // offset 7.
            UInt32 wkType = (0xff000000 & id);
            UInt32 nodeType = wkType;
            switch (nodeType)
            {
                case (0x10000000):
                    type = NoticeType.Server;
                    break;
                case (0x11000000):
                    type = NoticeType.ServerGroup;
                    //VMHost　でエラー通報した場合はその旨の文字列が表示
                    if (offset == 6)
                    {
                        // So 0x11000006 decodes to VMHostHigh with Num 6, and ConvertToPVMID adds
                        // 0x11000000 back to give the same ID.
                        type = NoticeType.VMHostHigh;
                    }
                    else if (offset == 7)
                    {
                        type = NoticeType.VMHostLow;
                    }
                    break;
                case (0x20000000):
                    // For threshold IDs the low byte alone picks the event. Offsets 0 to 3 are
                    // lower-limit and 4 to 7 upper-limit, alternating recovery and exceeded,
                    // warning before error. For example, 0x20000107 has offset 7 and becomes
                    // UpperErrorExceeded.
                    switch (offset)
                    {
                        case (0):
                            type = NoticeType.LowerWarningRecovery;
                            break;
                        case (1):
                            type = NoticeType.LowerWarningExceeded;
                            break;
                        case (2):
                            type = NoticeType.LowerErrorRecovery;
                            break;
                        case (3):
                            type = NoticeType.LowerErrorExceeded;
                            break;
                        case (4):
                            type = NoticeType.UpperWarningRecovery;
                            break;
                        case (5):
                            type = NoticeType.UpperWarningExceeded;
                            break;
                        case (6):
                            type = NoticeType.UpperErrorRecovery;
                            break;
                        case (7):
                            type = NoticeType.UpperErrorExceeded;
                            break;
                        default:
                            // Offsets above 7 fall back to Other, though Num still keeps the
                            // offset.
                            type = NoticeType.Other;
                            break;
                    }
                    break;
                default:
                    type = NoticeType.Other;
                    break;
            }
            // Num is always the low byte, from 0 to 255, even when the type is Other.
            return new NoticeDivision((Int32)offset, type);
        }

        /// <summary>
        /// 指定された通報の区分を性能情報監視IDに変換します
        /// </summary>
        /// <param name="div">変換対象の通報の区分</param>
        /// <param name="pfminfo">変換対象性能情報</param>
        /// <returns>性能情報監視ID</returns>
        public static UInt32 ConvertToPVMID(NoticeDivision div, PerformanceInformation pfminfo)
        {
            // Starts from Num as an unsigned value; each family case then adds its top-byte
            // prefix.
            UInt32 id = ((UInt32)div.Num);
            switch ((int)div.NoticeType)
            {
                case (int)NoticeType.Server:
                    id = id + 0x10000000;
                    break;
                case (int)NoticeType.ServerGroup:
                    id = id + 0x11000000;
                    break;
                case (int)NoticeType.VMHostHigh:
                    // The VM host types share the server group prefix, so they decode back to the
                    // same type only when Num is 6 or 7.
                    id = id + 0x11000000;
                    break;
                case (int)NoticeType.VMHostLow:
                    id = id + 0x11000000;
                    break;
                case (int)NoticeType.Other:
                    // Other always encodes as 0, whatever Num holds.
                    id = 0;
                    break;
                case (int)NoticeType.LowerWarningRecovery:
                case (int)NoticeType.LowerWarningExceeded:
                case (int)NoticeType.LowerErrorRecovery:
                case (int)NoticeType.LowerErrorExceeded:
                case (int)NoticeType.UpperWarningRecovery:
                case (int)NoticeType.UpperWarningExceeded:
                case (int)NoticeType.UpperErrorRecovery:
                case (int)NoticeType.UpperErrorExceeded:
                    // Threshold IDs need built-in performance information; a null or custom
                    // setting returns 0 at once, the same value Other produces.
                    if (pfminfo != null && pfminfo.Type == PerformanceInformationSettingType.Builtin)
                    {
                        // Only the first entity is read, and it is cast to
                        // BuiltinPerformanceInformation, so a built-in setting must hold at least
                        // one entity of that type.
                        int perfindexid = ((BuiltinPerformanceInformation)pfminfo.Entities[0]).PerformanceIndexID;
                        // Appending "00" to the hex form shifts the index ID left by eight bits;
                        // for example, index 0x3D with Num 3 gives 0x20000000 + 0x3D00 + 3 =
                        // 0x20003D03.
                        id = id + 0x20000000 + Convert.ToUInt32(Convert.ToString(perfindexid, 16) + "00", 16);
                    }
                    else
                    {
                        return 0;
                    }
                    break;
            }
            return id;
        }
        /// <summary>
        /// 通報の区分をイベント区分の文字列に変換します
        /// </summary>
        /// <param name="div">変換対象の通報の区分</param>
        /// <param name="pfminfo">変換対象性能情報</param>
        /// <returns>イベント区分を表す文字列</returns>
        public static String ConvertToEventCategoryMsg(NoticeDivision div, PerformanceInformation pfminfo)
        {
            // Starts empty, which also stays the result for Other.
            String msg = "";
            switch ((int)(div.NoticeType))
            {
                case (int)NoticeType.Server:
                    msg = RmSvif.CustomizedServerNotification;
                    break;
                case (int)NoticeType.ServerGroup:
                    msg = RmSvif.CustomizedServerGroupNotification;
                    break;
                case (int)NoticeType.VMHostHigh:
                case (int)NoticeType.VMHostLow:
                    // Both VM host types share one category text, whereas ToString tells high and
                    // low load apart.
                    msg = RmSvif.CustomizedVMServerNotification;
                    break;
                case (int)NoticeType.Other:
                    msg = "";
                    break;
                case (int)NoticeType.LowerWarningRecovery:
                case (int)NoticeType.LowerWarningExceeded:
                case (int)NoticeType.LowerErrorRecovery:
                case (int)NoticeType.LowerErrorExceeded:
                case (int)NoticeType.UpperWarningRecovery:
                case (int)NoticeType.UpperWarningExceeded:
                case (int)NoticeType.UpperErrorRecovery:
                case (int)NoticeType.UpperErrorExceeded:
                    if (pfminfo != null && pfminfo.Type == PerformanceInformationSettingType.Builtin)
                    {
                        int perfindexid = ((BuiltinPerformanceInformation)pfminfo.Entities[0]).PerformanceIndexID;
                        UInt32 eventid = ((UInt32)div.Num);
                        // Builds the same ID that ConvertToPVMID would, so the cases below can
                        // match exact pairs of index and event.
                        eventid = eventid + 0x20000000 +
                                 Convert.ToUInt32(Convert.ToString(perfindexid, 16) + "00", 16);
                        // Only the listed pairs get a specific text. For example, index 0x01 with
                        // Num 7 gives 0x20000107 and the CPU load failure text, while an unlisted
                        // index gives Unknown.
                        switch (eventid)
                        {
                            case 0x20000107: // 上限エラー発生
                            case 0x20000407:
                            case 0x20000B07:
                            case 0x20000C07:
                                msg = RmSvif.CpuLoadFail;
                                break;

                            case 0x20000106: // 上限エラー回復
                            case 0x20000406:
                            case 0x20000B06:
                            case 0x20000C06:
                                msg = RmSvif.RecoveryFromCpuLoadFail;
                                break;

                            // Indexes 0x3D and 0x3E report lower-limit errors (Num 3 raised, 2
                            // recovered), and 0x47 and 0x48 report upper-limit errors (Num 7 and
                            // 6). All four share the memory shortage texts.
                            case 0x20003D03: // 下限エラー発生
                            case 0x20003E03:
                            case 0x20004707: // 上限エラー発生
                            case 0x20004807:
                                msg = RmSvif.ShortageMemory;
                                break;

                            case 0x20003D02: // 下限エラー回復
                            case 0x20003E02:
                            case 0x20004706: // 上限エラー回復
                            case 0x20004806:
                                msg = RmSvif.RecoveryShortageMemory;
                                break;

                            default:
                                msg = RmSvif.Unknown;
                                break;
                        }
                    }
                    else
                    {
                        msg = "";
                    }
                    break;
            }
            return msg;
        }

        /// <summary>
        ///  指定インスタンスのコピーを作成します
        /// </summary>
        /// <returns>コピーされたインスタンス</returns>
        public NoticeDivision Copy()
        {
            // Num and NoticeType are value types, so the copy shares no state with the original.
            return new NoticeDivision(Num, NoticeType);
        }
    }
}
