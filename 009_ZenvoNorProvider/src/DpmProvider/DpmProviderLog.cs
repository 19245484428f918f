/*
 * Routes the provider's logging through three DebugLog instances that the static constructor
 * creates once: a general log, a collection log and a command-response log. Every trace, error,
 * parameter and object-dump helper ends in DebugLogWrite, which picks the collection log only for
 * FunctionType.COLLECT and otherwise the general log, then writes the text one line at a time.
 * Most helpers come in pairs: one takes an explicit method name and writes to the general log, the
 * other takes a FunctionType and gets the method name from CallerMemberName. CmdResponseWrite
 * alone writes the command-response log.
 */
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenvoNor.Provider.DpmProvider
{
    /// <summary>
    /// Static-only logging facade; every member is static and its state is the three DebugLog
    /// fields filled by the static constructor.
    /// </summary>
    class DpmProviderLog
    {
        #region Member

        /// <summary>
        /// Declared but not read by any member shown here.
        /// </summary>
        private const string moduleName = "DpmProvider";
        /// <summary>
        /// File name pattern for the command-response log; the "%d" placeholder is passed unchanged
        /// to DebugLog, which decides how it is filled.
        /// </summary>
        private const string cmdResLogFile = "DpmCommandResponse%d.log";
        /// <summary>
        /// File name pattern for the collection log, handed to DebugLog the same way as the
        /// command-response pattern.
        /// </summary>
        private const string collectLogFile = "DpmProviderCollect%d.log";

        /// <summary>
        /// Selects the target log in DebugLogWrite; only COLLECT changes the target, and MANAGER,
        /// SCENARIO, POWER, COMMON and OTHER all go to the general log.
        /// </summary>
        internal enum FunctionType
        {
            COLLECT,
            MANAGER,
            SCENARIO,
            POWER,
            COMMON,
            OTHER,
        }

        /// <summary>
        /// General log; the target for every overload without a FunctionType and for every
        /// FunctionType other than COLLECT.
        /// </summary>
        private static DebugLog debugLog;
        /// <summary>
        /// Command-response log, written only by CmdResponseWrite and never by DebugLogWrite.
        /// </summary>
        private static DebugLog cmdResLog;
        /// <summary>
        /// Collection log, chosen by DebugLogWrite only when the type is FunctionType.COLLECT.
        /// </summary>
        private static DebugLog collectLog;

        #endregion

        #region Constructor

        /// <summary>
        /// Runs once before first use of the class, so each helper can assume all three logs exist;
        /// all three share the process id DPM_PROVIDER and differ only in file name pattern.
        /// </summary>
        static DpmProviderLog()
        {
            // Kept local rather than a constant like the other two patterns; the value still only
            // reaches the general log's constructor.
            string lfile = "DpmProvider%d.log";
            debugLog = new DebugLog(null , ProcID.DPM_PROVIDER, lfile);
            cmdResLog = new DebugLog(null, ProcID.DPM_PROVIDER, cmdResLogFile);
            collectLog = new DebugLog(null, ProcID.DPM_PROVIDER, collectLogFile);
        }

        #endregion

        #region DebugLog

        /// <summary>
        /// ※複数行を一括出力するのは"\n"
        /// DebugLogを出力する。
        /// </summary>
        internal static void DebugLogWrite(string method, string output, DLevel level, FunctionType type = FunctionType.OTHER)
        {
            // Local that shadows the static field of the same name; the default branch reaches the
            // field through the class name for that reason.
            DebugLog debugLog;

            // Only COLLECT is tested, so adding a new FunctionType member sends its output to the
            // general log unless a case is added here.
            switch (type)
            {
                case FunctionType.COLLECT:
                    debugLog = collectLog;
                    break;
                default:
                    debugLog = DpmProviderLog.debugLog;
                    break;
            }

            
            // Any exception from splitting or from PutDebugLog is swallowed, so a logging failure
            // never reaches the caller; because the catch wraps the whole loop, lines after a
            // failed one are not written.
            try
            {
                // A null message writes nothing at all, while an empty string still writes one
                // empty entry because Split returns a single empty element.
                if (output == null)
                    return;

                // Each '\n' starts a separate log entry: "a\nb" becomes two entries "a" and "b"
                // with the same method name and level. With "\r\n" the '\r' stays at the end of
                // each piece.
                foreach (var str in output.Split('\n'))
                {
                    debugLog.PutDebugLog(method, level, true, str);
                }


            }
            catch
            {
            }
        }

        /// <summary>
        /// Marks entry into a method at TRACE level in the general log; pair it with one of the End
        /// overloads.
        /// </summary>
        internal static void Begin(string methodName)
        {
            DebugLogWrite(methodName, "=== BEGIN ===", DLevel.TRACE);
        }
        /// <summary>
        /// Same marker as the string overload, but the method name comes from CallerMemberName and
        /// the type selects the log.
        /// </summary>
        internal static void Begin(FunctionType type, [CallerMemberName]string methodName = "")
        {
            DebugLogWrite(methodName, "=== BEGIN ===", DLevel.TRACE, type);
        }

        internal static void End(string methodName)
        {
            DebugLogWrite(methodName, "=== END ===", DLevel.TRACE);
        }
        internal static void End(FunctionType type, [CallerMemberName]string methodName = "")
        {
            DebugLogWrite(methodName, "=== END ===", DLevel.TRACE, type);
        }
        /// <summary>
        /// Appends a result text to the END marker; "ok" gives "=== END - ok ===", and a null
        /// message gives "=== END -  ===" since concatenating null adds nothing.
        /// </summary>
        internal static void End(string methodName, string message)
        {
            DebugLogWrite(methodName, @"=== END - " + message + " ===", DLevel.TRACE);
        }
        internal static void End(FunctionType type, string message, [CallerMemberName]string methodName = "")
        {
            DebugLogWrite(methodName, @"=== END - " + message + " ===", DLevel.TRACE, type);
        }


        /// <summary>
        /// Error, Warning, Information and Trace differ only in the DLevel they pass; all split
        /// multi-line text the same way through DebugLogWrite.
        /// </summary>
        internal static void Error(string methodName, string message)
        {
            DebugLogWrite(methodName, message, DLevel.ERROR);
        }
        internal static void Error(FunctionType type, string message, [CallerMemberName]string methodName = "")
        {
            DebugLogWrite(methodName, message, DLevel.ERROR, type);
        }


        internal static void Warning(string methodName, string message)
        {
            DebugLogWrite(methodName, message, DLevel.WARN);
        }
        internal static void Warning(FunctionType type, string message, [CallerMemberName]string methodName = "")
        {
            DebugLogWrite(methodName, message, DLevel.WARN, type);
        }


        internal static void Information(string methodName, string message)
        {
            DebugLogWrite(methodName, message, DLevel.INFO);
        }
        internal static void Information(FunctionType type, string message, [CallerMemberName]string methodName = "")
        {
            DebugLogWrite(methodName, message, DLevel.INFO, type);
        }

        /// <summary>
        /// Lets the caller pick the level; the overloads without a level always use TRACE.
        /// </summary>
        internal static void Trace(string methodName, string message, DLevel level)
        {
            DebugLogWrite(methodName, message, level);
        }
        /// <summary>
        /// Callers that pass a level and rely on CallerMemberName must give the level before the
        /// optional method name, as DpmSnrDatas does with DLevel.DEBUG.
        /// </summary>
        internal static void Trace(FunctionType type, string message, DLevel level, [CallerMemberName]string methodName = "")
        {
            DebugLogWrite(methodName, message, level, type);
        }

        internal static void Trace(string methodName, string message)
        {
            DebugLogWrite(methodName, message, DLevel.TRACE);
        }
        internal static void Trace(FunctionType type, string message, [CallerMemberName]string methodName = "")
        {
            DebugLogWrite(methodName, message, DLevel.TRACE, type);
        }

        /// <summary>
        /// Logs a string argument as "IN ParameterName: value" at TRACE and returns it; a null
        /// input is logged as "null" by IsNull and comes back as "". An empty input is logged as
        /// "IN ParameterName: " and returned unchanged.
        /// </summary>
        internal static string ParameterCheck(string input, string MethodName, string ParameterName)
        {
            //入力項目チェック
            if (IsNull(input, MethodName, ParameterName))
            {
                return "";
            }

            //入力ログ
            PutParameterLog(input, MethodName, ParameterName);

            return input;
        }

        /// <summary>
        /// A null array is logged once as "null"; otherwise each element is logged under the same
        /// ParameterName, with null elements logged as "null", so a three-element array gives three
        /// lines.
        /// </summary>
        internal static void ParameterCheck(string[] inputs, string MethodName, string ParameterName)
        {
            //入力項目チェック
            if (IsNull(inputs, MethodName, ParameterName))
            {
                return;
            }

            //入力ログ
            foreach (string input in inputs)
            {
                ParameterCheck(input, MethodName, ParameterName);
            }
        }

        /// <summary>
        /// Guid cannot be null, so Guid.Empty takes the place of the missing value: it is logged as
        /// "Empty" and returns "", while other values use the default hyphenated ToString form for
        /// both log and result.
        /// </summary>
        internal static string ParameterCheck(System.Guid input, string MethodName, string ParameterName)
        {
            if (input == System.Guid.Empty)
            {
                PutParameterLog("Empty", MethodName, ParameterName);
                return "";
            }

            PutParameterLog(input.ToString(), MethodName, ParameterName);

            return input.ToString();
        }

        /// <summary>
        /// Same pattern as the string overload: a null address logs "null" and returns "", any
        /// other address logs and returns its ToString text.
        /// </summary>
        internal static string ParameterCheck(System.Net.IPAddress input, string MethodName, string ParameterName)
        {
            //入力項目チェック
            if (IsNull(input, MethodName, ParameterName))
            {
                return "";
            }

            //入力ログ
            PutParameterLog(input.ToString(), MethodName, ParameterName);

            return input.ToString();

        }

        /// <summary>
        /// Same logging and return as the string ParameterCheck with explicit method name.
        /// </summary>
        internal static string SubParameterCheck(string input, string MethodName, string ParameterName)
        {
            if (IsNull(input, MethodName, ParameterName))
            {
                return "";
            }

            //入力ログ
            PutParameterLog(input, MethodName, ParameterName);

            return input;
        }

        /// <summary>
        /// Shared formatter for all untyped parameter logs, including the "null" notices written by
        /// IsNull; output always goes to the general log at TRACE.
        /// </summary>
        private static void PutParameterLog(string input, string methodName, string name)
        {

            string log = "IN " + name + ": " + input;
            DebugLogWrite(methodName, log, DLevel.TRACE);
        }

        /// <summary>
        /// Typed version: a non-null value goes to the log chosen by type, but a null notice from
        /// IsNull always goes to the general log because IsNull does not receive the type.
        /// </summary>
        internal static string ParameterCheck(FunctionType type, string input, string ParameterName, [CallerMemberName]string MethodName = "")
        {
            //入力項目チェック
            if (IsNull(input, MethodName, ParameterName))
            {
                return "";
            }

            //入力ログ
            PutParameterLog(type, input, ParameterName, MethodName);

            return input;
        }

        /// <summary>
        /// Each element goes through the typed string ParameterCheck, passing MethodName on
        /// explicitly so the inner call does not record this method as the caller.
        /// </summary>
        internal static void ParameterCheck(FunctionType type, string[] inputs, string ParameterName, [CallerMemberName]string MethodName = "")
        {
            //入力項目チェック
            if (IsNull(inputs, MethodName, ParameterName))
            {
                return;
            }

            //入力ログ
            foreach (string input in inputs)
            {
                ParameterCheck(type, input, ParameterName, MethodName);
            }
        }

        /// <summary>
        /// Like the untyped Guid overload, Guid.Empty is logged as "Empty" and turned into "", but
        /// both lines go to the log chosen by type.
        /// </summary>
        internal static string ParameterCheck(FunctionType type, System.Guid input, string ParameterName, [CallerMemberName]string MethodName = "")
        {
            if (input == System.Guid.Empty)
            {
                PutParameterLog(type, "Empty", ParameterName, MethodName);
                return "";
            }

            //入力ログ
            PutParameterLog(type, input.ToString(), ParameterName, MethodName);

            return input.ToString();
        }

        /// <summary>
        /// A null address is reported in the general log by IsNull; a non-null one is written to
        /// the typed log and returned as text.
        /// </summary>
        internal static string ParameterCheck(FunctionType type, System.Net.IPAddress input, string ParameterName, [CallerMemberName]string MethodName = "")
        {
            //入力項目チェック
            if (IsNull(input, MethodName, ParameterName))
            {
                return "";
            }

            //入力ログ
            PutParameterLog(type, input.ToString(), ParameterName, MethodName);

            return input.ToString();

        }

        /// <summary>
        /// Typed counterpart of the formatter above; the CallerMemberName default is never used
        /// here because every caller passes the name.
        /// </summary>
        private static void PutParameterLog(FunctionType type, string input, string name, [CallerMemberName]string methodName = "")
        {

            string log = "IN " + name + ": " + input;
            DebugLogWrite(methodName, log, DLevel.TRACE, type);
        }

        #endregion

        #region Exception

        /// <summary>
        /// 例外発生時の内容をログ出力する。
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="ex">例外</param>
        internal static void Exception(string methodName, Exception ex)
        {
            // ex must not be null: Message is read before DebugLogWrite's catch can apply. A
            // multi-line stack trace is split into one entry per line, and only the first carries
            // the "StackTrace:" prefix.
            DebugLogWrite(methodName, "ERROR Exception:" + ex.Message, DLevel.ERROR);
            DebugLogWrite(methodName, "      StackTrace:" + ex.StackTrace, DLevel.ERROR);
        }
        /// <summary>
        /// Writes the same two-part error record as the untyped overload, but to the log chosen by
        /// type.
        /// </summary>
        internal static void Exception(FunctionType type, Exception ex, [CallerMemberName]string methodName = "")
        {
            DebugLogWrite(methodName, "ERROR Exception:" + ex.Message, DLevel.ERROR, type);
            DebugLogWrite(methodName, "      StackTrace:" + ex.StackTrace, DLevel.ERROR, type);
        }

        #endregion

        #region -- DpmProvider Parameter Check --

        /// <summary>
        /// A null manager logs one "null" line and stops; otherwise the identifier is logged, then
        /// one line with host, address, port and protocol. A missing address or URL appears as an
        /// empty field, not "null", because ConvertToString and GetProtocol return "".
        /// </summary>
        internal static void Manager(string methodName, Model.Manager manager)
        {
            if (IsNull(manager, methodName, "Manager")) { return; }

            ParameterCheck(manager.Identifier.ToString(), methodName, "Identifier");
            string ipAddress = ConvertToString(manager.IpAddress);
            string protocol = GetProtocol(manager.Url);

            Trace(methodName, string.Format("IN HostName: {0}, IpAddress: {1}, PortNo: {2}, Protocol:{3}",
                manager.HostName ?? "null", ipAddress ?? "null", manager.PortNo.ToString() ?? "null", protocol ?? "null"));
        }

        /// <summary>
        /// Typed version; the identifier and summary go to the typed log, while a null manager is
        /// still reported in the general log through IsNull.
        /// </summary>
        internal static void Manager(FunctionType type, Model.Manager manager, [CallerMemberName]string methodName = "")
        {
            if (IsNull(manager, methodName, "Manager")) { return; }

            ParameterCheck(type, manager.Identifier.ToString(), "Identifier", methodName);
            string ipAddress = ConvertToString(manager.IpAddress);
            string protocol = GetProtocol(manager.Url);

            Trace(type, string.Format("IN HostName: {0}, IpAddress: {1}, PortNo: {2}, Protocol:{3}",
                manager.HostName ?? "null", ipAddress ?? "null", manager.PortNo.ToString() ?? "null", protocol ?? "null"), methodName);
        }


        /// <summary>
        /// Logs the server address and version, then one SnrName line per scenario, then one line
        /// per target; a null list or null entry is logged as "null" and skipped so the rest still
        /// prints.
        /// </summary>
        internal static void DpmDpmSvInfo(string methodName, DpmDpmSvInfo info, string dpmIPAddress)
        {
            if (IsNull(info, methodName, "DpmDpmSvInfo")) { return; }

            Trace(methodName, string.Format("IN IPAddress: {0}, DpmVersion: {1}",
                dpmIPAddress ?? "null", info.DpmVersion ?? "null"));

            // The two lists are independent: a null SnrList does not stop the target list from
            // being logged.
            if (!IsNull(info.SnrList, methodName, "SnrList"))
            {
                foreach (var snr in info.SnrList)
                {
                    if (IsNull(snr, methodName, "DpmSnrInfo")) { continue; }
                    ParameterCheck(snr.SnrName, methodName, "SnrName");
                }
            }

            if (!IsNull(info.TgtList, methodName, "TgtList"))
            {
                foreach (var tgt in info.TgtList)
                {
                    if (IsNull(tgt, methodName, "DpmTgtInfo")) { continue; }
                    Trace(methodName, string.Format("IN ServerName: {0}, MacAddress: {1}, Uuid: {2}, IdentName: {3}",
                        tgt.ServerName ?? "null", tgt.MacAddress ?? "null", tgt.Uuid ?? "null", tgt.IdentName ?? "null"));
                }
            }
        }


        /// <summary>
        /// One line per web server; a null array logs once and returns, a null element logs "null"
        /// and the loop goes on.
        /// </summary>
        internal static void DpmWebSvInfos(string methodName, DpmWebSvInfo[] infos)
        {
            if (IsNull(infos, methodName, "DpmWebSvInfo[]")) { return; }

            foreach (var info in infos)
            {
                if (IsNull(info, methodName, "DpmWebSvInfo")) { continue; }
                Trace(methodName, string.Format("IN ServerName: {0}, IPAddress: {1}, WebSvVersion: {2}",
                    info.ServerName ?? "null", info.IPAddress ?? "null", info.ProductVersion ?? "null"));
            }
        }

        /// <summary>
        /// Typed copy of the method above with the same order of lines; only null notices go to the
        /// general log regardless of type.
        /// </summary>
        internal static void DpmDpmSvInfo(FunctionType type, DpmDpmSvInfo info, string dpmIPAddress, [CallerMemberName]string methodName = "")
        {
            if (IsNull(info, methodName, "DpmDpmSvInfo")) { return; }

            Trace(type, string.Format("IN IPAddress: {0}, DpmVersion: {1}",
                dpmIPAddress ?? "null", info.DpmVersion ?? "null"), methodName);

            if (!IsNull(info.SnrList, methodName, "SnrList"))
            {
                foreach (var snr in info.SnrList)
                {
                    if (IsNull(snr, methodName, "DpmSnrInfo")) { continue; }
                    ParameterCheck(type, snr.SnrName, "SnrName", methodName);
                }
            }

            if (!IsNull(info.TgtList, methodName, "TgtList"))
            {
                foreach (var tgt in info.TgtList)
                {
                    if (IsNull(tgt, methodName, "DpmTgtInfo")) { continue; }
                    Trace(type, string.Format("IN ServerName: {0}, MacAddress: {1}, Uuid: {2}, IdentName: {3}",
                        tgt.ServerName ?? "null", tgt.MacAddress ?? "null", tgt.Uuid ?? "null", tgt.IdentName ?? "null"), methodName);
                }
            }
        }


        internal static void DpmWebSvInfos(FunctionType type, DpmWebSvInfo[] infos, [CallerMemberName]string methodName = "")
        {
            if (IsNull(infos, methodName, "DpmWebSvInfo[]")) { return; }

            foreach (var info in infos)
            {
                if (IsNull(info, methodName, "DpmWebSvInfo")) { continue; }
                Trace(type, string.Format("IN ServerName: {0}, IPAddress: {1}, WebSvVersion: {2}",
                    info.ServerName ?? "null", info.IPAddress ?? "null", info.ProductVersion ?? "null"), methodName);
            }
        }

        /// <summary>
        /// Short form that passes false for both flags, so application and HF name lists are never
        /// logged through it.
        /// </summary>
        internal static void DpmTgtDatas(string methodName, DpmTgtData[] infos)
        {
            DpmTgtDatas(methodName, infos, false, false);
        }
        /// <summary>
        /// For each non-null target writes eight TRACE lines in a fixed order, then optionally the
        /// application and HF name lists, one line per name, through the string-array
        /// ParameterCheck.
        /// </summary>
        internal static void DpmTgtDatas(string methodName, DpmTgtData[] infos, bool isAppNameList, bool isHFNameList)
        {
            if (IsNull(infos, methodName, "DpmTgtData[]")) { return; }

            foreach (var info in infos)
            {
                if (IsNull(info, methodName, "DpmTgtData")) { continue; }
                Trace(methodName, string.Format("IN ServerName: {0}, MacAddress: {1}, IdentName: {2}",
                    info.ServerName ?? "null", info.MacAddress ?? "null", info.IdentName ?? "null"));

                // Joins the MAC addresses with ", ", so {"A","B"} logs "A, B"; a null list logs
                // "null".
                Trace(methodName, string.Format("IN MacAddrList: {0}", info.MacAddressList == null ? "null" : (string.Join(", ", info.MacAddressList))));

                Trace(methodName, string.Format("IN Uuid: {0}", info.Uuid ?? "null"));
                Trace(methodName, string.Format("IN Result: {0}, ErrCode: {1}, ErrMes: {2}", info.Result, info.ErrCode, info.ErrMes ?? "null"));
                Trace(methodName, string.Format("IN GetPowerStatus: {0}, PowerStatus: {1}, ClStatus: {2}", info.GetPowerStatus, info.PowerStatus.ToString(), info.ClStatus));
                Trace(methodName, string.Format("IN OsType: {0}, OSName: {1}, SPName: {2}", info.OsType, info.OSName ?? "null", info.SPName ?? "null"));
                Trace(methodName, string.Format("IN GrpName: {0}, ServerType: {1}, SnrName: {2}", info.GrpName ?? "null", info.ServerType, info.SnrName ?? "null"));
                Trace(methodName, string.Format("IN AutoUpdateStatus: {0}", info.AutoUpdateStatus.ToString()));

                if (isAppNameList)
                {
                    ParameterCheck(info.AppNameList, methodName, "AppNameList");
                }

                if (isHFNameList)
                {
                    ParameterCheck(info.HFNameList, methodName, "HFNameList");
                }
            }
        }

        /// <summary>
        /// Typed short form; forwards the captured caller name so the log shows the original
        /// caller, not this overload.
        /// </summary>
        internal static void DpmTgtDatas(FunctionType type, DpmTgtData[] infos, [CallerMemberName]string methodName = "")
        {
            DpmTgtDatas(type, infos, false, false, methodName);
        }
        /// <summary>
        /// Same eight lines per target as the untyped version, written to the log chosen by type.
        /// </summary>
        internal static void DpmTgtDatas(FunctionType type, DpmTgtData[] infos, bool isAppNameList, bool isHFNameList, [CallerMemberName]string methodName = "")
        {
            if (IsNull(infos, methodName, "DpmTgtData[]")) { return; }

            foreach (var info in infos)
            {
                if (IsNull(info, methodName, "DpmTgtData")) { continue; }
                Trace(type, string.Format("IN ServerName: {0}, MacAddress: {1}, IdentName: {2}",
                    info.ServerName ?? "null", info.MacAddress ?? "null", info.IdentName ?? "null"), methodName);

                Trace(type, string.Format("IN MacAddrList: {0}", info.MacAddressList == null ? "null" : (string.Join(", ", info.MacAddressList))), methodName);

                Trace(type, string.Format("IN Uuid: {0}", info.Uuid ?? "null"), methodName);

                Trace(type, string.Format("IN Result: {0}, ErrCode: {1}, ErrMes: {2}", info.Result, info.ErrCode, info.ErrMes ?? "null"), methodName);

                Trace(type, string.Format("IN GetPowerStatus: {0}, PowerStatus: {1}, ClStatus: {2}", info.GetPowerStatus, info.PowerStatus.ToString(), info.ClStatus), methodName);

                Trace(type, string.Format("IN OsType: {0}, OSName: {1}, SPName: {2}", info.OsType, info.OSName ?? "null", info.SPName ?? "null"), methodName);

                Trace(type, string.Format("IN GrpName: {0}, ServerType: {1}, SnrName: {2}", info.GrpName ?? "null", info.ServerType, info.SnrName ?? "null"), methodName);

                Trace(type, string.Format("IN AutoUpdateStatus: {0}", info.AutoUpdateStatus.ToString()), methodName);

                if (isAppNameList)
                {
                    ParameterCheck(type, info.AppNameList, "AppNameList", methodName);
                }

                if (isHFNameList)
                {
                    ParameterCheck(type, info.HFNameList, "HFNameList", methodName);
                }
            }
        }

        /// <summary>
        /// For each non-null scenario item logs the scenario name and result, then image entries,
        /// then options; a null Snr or ImgList is reported and skipped without stopping the
        /// remaining lines for that item.
        /// </summary>
        internal static void DpmSnrDatas(string methodName, DpmSnrData[] infos)
        {
            if (IsNull(infos, methodName, "DpmSnrData[]")) { return; }

            foreach (var info in infos)
            {
                if (IsNull(info, methodName, "DpmSnrData")) { continue; }

                if (!IsNull(info.Snr, methodName, "Snr"))
                {
                    ParameterCheck(info.Snr.SnrName, methodName, "SnrName");
                    Trace(methodName, string.Format("IN Result: {0}, ErrCode: {1}, ErrMsg: {2}",
                        info.Snr.Result.ToString() ?? "null", info.Snr.ErrCode.ToString() ?? "null", info.Snr.ErrMsg ?? "null"));
                }

                if (!IsNull(info.ImgList, methodName, "ImgList"))
                {
                    foreach (var img in info.ImgList)
                    {
                        if (IsNull(img, methodName, "img")) { continue; }

                        // Entries whose Img value is 8 or 9 are not logged; any other value prints
                        // its type, names and the three include flags on one line.
                        if (img.Img != 8u &&
                            img.Img != 9u)
                        {
                            // Names are joined with ", ", so {"x","y"} gives "Name: x, y" followed
                            // by the flags.
                            Trace(methodName, string.Format("IN Img Type: {0}, Name: ", img.Img.ToString() ?? "null") + string.Join(", ", img.ImgNameList)
                                + ", bIncludeCOMPNAME: " + img.bIncludeCOMPNAME.ToString() + ", bIncludeMAC: " + img.bIncludeMAC.ToString()
                                + ", bIncludeUUID: " + img.bIncludeUUID.ToString());
                        }
                    }
                }

                Trace(methodName, string.Format("IN OSType: {0}, ParaType: {1}, ParaFileName: {2}",
                    info.OSType.ToString() ?? "null", info.ParaType.ToString() ?? "null", info.ParaFileName ?? "null"));

                Trace(methodName, string.Format("IN PowerOffAfterSnr: {0}, RebootAfterUpdate: {1}, RebootBeforeSnr: {2}, UpdateNow: {3}",
                    info.PowerOffAfterSnr.ToString() ?? "null", info.RebootAfterUpdate.ToString() ?? "null",
                    info.RebootBeforeSnr.ToString() ?? "null", info.UpdateNow.ToString() ?? "null"));

                Trace(methodName, string.Format("IN NeedWaitAfterCallback: {0}",
                   info.NeedWaitAfterCallback.ToString()));
            }
        }

        /// <summary>
        /// Typed version; unlike the untyped one, its last three lines are written at DEBUG rather
        /// than TRACE.
        /// </summary>
        internal static void DpmSnrDatas(FunctionType type, DpmSnrData[] infos, [CallerMemberName]string methodName = "")
        {
            if (IsNull(infos, methodName, "DpmSnrData[]")) { return; }

            foreach (var info in infos)
            {
                if (IsNull(info, methodName, "DpmSnrData")) { continue; }

                if (!IsNull(info.Snr, methodName, "Snr"))
                {
                    ParameterCheck(type, info.Snr.SnrName, "SnrName", methodName);
                    Trace(type, string.Format("IN Result: {0}, ErrCode: {1}, ErrMsg: {2}",
                        info.Snr.Result.ToString() ?? "null", info.Snr.ErrCode.ToString() ?? "null", info.Snr.ErrMsg ?? "null"), methodName);
                }

                if (!IsNull(info.ImgList, methodName, "ImgList"))
                {
                    foreach (var img in info.ImgList)
                    {
                        if (IsNull(img, methodName, "img")) { continue; }

                        if (img.Img != 8u &&
                            img.Img != 9u)
                        {
                            Trace(type, string.Format("IN Img Type: {0}, Name: ", img.Img.ToString() ?? "null") + string.Join(", ", img.ImgNameList)
                                + ", bIncludeCOMPNAME: " + img.bIncludeCOMPNAME.ToString() + ", bIncludeMAC: " + img.bIncludeMAC.ToString()
                                + ", bIncludeUUID: " + img.bIncludeUUID.ToString(), methodName);
                        }
                    }
                }

                // The explicit DLevel selects the Trace overload with a level; the method name
                // must follow it to override CallerMemberName.
                Trace(type, string.Format("IN OSType: {0}, ParaType: {1}, ParaFileName: {2}",
                    info.OSType.ToString() ?? "null", info.ParaType.ToString() ?? "null", info.ParaFileName ?? "null"), DLevel.DEBUG, methodName);

                Trace(type, string.Format("IN PowerOffAfterSnr: {0}, RebootAfterUpdate: {1}, RebootBeforeSnr: {2}, UpdateNow: {3}",
                    info.PowerOffAfterSnr.ToString() ?? "null", info.RebootAfterUpdate.ToString() ?? "null",
                    info.RebootBeforeSnr.ToString() ?? "null", info.UpdateNow.ToString() ?? "null"), DLevel.DEBUG, methodName);

                Trace(type, string.Format("IN NeedWaitAfterCallback: {0}",
                   info.NeedWaitAfterCallback.ToString()), DLevel.DEBUG, methodName);
            }
        }

        /// <summary>
        /// One line per connection setting with name, protocol, port and timeout; null array or
        /// element handling matches the other dump methods.
        /// </summary>
        internal static void DpmWebSvCons(string methodName, DpmWebSvCon[] infos)
        {
            if (IsNull(infos, methodName, "DpmWebSvCon[]")) { return; }

            foreach (var info in infos)
            {
                if (IsNull(info, methodName, "DpmWebSvCon")) { continue; }
                Trace(methodName, string.Format("IN WebSvName: {0}, Protocol: {1}, PortNo: {2}, TimeOut: {3}",
                    info.WebSvName ?? "null", info.CommPro.ToString() ?? "null", info.PortNo.ToString() ?? "null", info.TimeOut.ToString() ?? "null"));
            }
        }

        /// <summary>
        /// For each host record logs result and CPU details, then per NIC its MAC, gateways and
        /// joined address and mask lists, then memory, OS and product details.
        /// </summary>
        internal static void DpmTgtHPUXDatas(string methodName, DpmTgtHPUXData[] infos)
        {
            if (IsNull(infos, methodName, "DpmTgtHPUXData[]")) { return; }

            // Declared once outside the loop and reset for each NIC before its address list is
            // built.
            string ips, masks;
            foreach (var info in infos)
            {
                if (IsNull(info, methodName, "DpmTgtHPUXData")) { continue; }

                Trace(methodName, string.Format("IN Result: {0}, ErrCode: {1}, ErrMsg: {2}",
                    info.Result.ToString() ?? "null", info.ErrCode.ToString() ?? "null", info.ErrMsg ?? "null"));
                Trace(methodName, string.Format("IN CpuName: {0}, CpuSpeed: {1}, CpuVersion: {2}",
                    info.CpuName ?? "null", info.CpuSpeed.ToString() ?? "null", info.CpuVersion ?? "null"));

                if (!IsNull(info.DpmNICInfoList, methodName, "DpmNICInfoList"))
                {
                    foreach (DpmNICInfo nicInfo in info.DpmNICInfoList)
                    {
                        // Null NIC entries are reported under the list's name, since IsNull only
                        // receives that label.
                        if (IsNull(nicInfo, methodName, "DpmNICInfoList")) { continue; }
                        Trace(methodName, string.Format("IN MacAddress: {0}", nicInfo.MacAddress ?? "null"));
                        Trace(methodName, string.Format("IN GateWayList: {0}", nicInfo.GateWayList == null ? "null" : (string.Join(", ", nicInfo.GateWayList))));

                        if (!IsNull(nicInfo.IpInfoList, methodName, "IpInfoList"))
                        {
                            // Starting from null lets the output read "null" when every IP entry
                            // was null; concatenating onto null adds nothing, so the first entry
                            // starts a clean string.
                            ips = null;
                            masks = null;

                            foreach (DpmIpInfo ipInfo in nicInfo.IpInfoList)
                            {
                                if (IsNull(ipInfo, methodName, "IpInfoList")) { continue; }

                                ips = ips + ipInfo.IPAddress + ", ";
                                masks = masks + ipInfo.NetMask + ", ";


                            }
                            Trace(methodName, string.Format("IN IPAddressList: {0}", ips ?? "null"));
                            Trace(methodName, string.Format("IN NetMaskList: {0}", masks ?? "null"));

                        }
                    }
                }

                Trace(methodName, string.Format("IN MemSize: {0}, OSName: {1}, OSVer: {2}", info.MemSize.ToString() ?? "null",
                    info.OSName ?? "null", info.OSVer ?? "null"));

                Trace(methodName, string.Format("IN ProductName: {0}, TgtKey: {1}", info.ProductName ?? "null", info.TgtKey ?? "null"));

            }

        }

        /// <summary>
        /// Writes one line with server name, uuid and power status, logged under the name returned
        /// by Utility.GetClassName(); the power status text comes from Utility.GetPowerStatus.
        /// </summary>
        internal static void TargetInfo(string methodName, string serverName, string uuid, uint powerStatus)
        {

            Trace(Utility.GetClassName(), string.Format("IN ServerName: {0}, Uuid: {1}, PowerStatus: {2}",
                    serverName ?? "null", uuid ?? "null", Utility.GetPowerStatus(powerStatus).ToString()));

        }

        /// <summary>
        /// 与えられたオブジェクトがNullかを確認し、Nullでなければ入力ログを出力する
        /// </summary>
        /// <param name="value">入力値</param>
        /// <param name="methodName">メソッド名</param>
        /// <param name="name">パラメータ名</param>
        /// <returns>入力値がNullならTrue</returns>
        private static bool IsNull(object value, string methodName, string name)
        {
            // Besides answering the check, a null value is logged as "IN name: null" in the
            // general log, so callers need not log it again.
            if (value == null)
            {
                PutParameterLog("null", methodName, name);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns "" rather than null for a missing address, so the caller's "?? \"null\""
        /// fallback never applies.
        /// </summary>
        private static string ConvertToString(System.Net.IPAddress input)
        {
            if (input == null) { return ""; }
            return input.ToString();
        }

        /// <summary>
        /// Returns only the URI scheme, for example "https" for an https URL, and "" when no URL is
        /// set.
        /// </summary>
        private static string GetProtocol(Uri input)
        {
            if (input == null) { return ""; }
            return input.Scheme;
        }

        #endregion

        #region CommandResponse

        /// <summary>
        /// 出力ファイルの出力指示を行う
        /// </summary>
        internal static void CmdResponseWrite(string id, string name, string output)
        {
            // A null output throws in Replace and is caught here, so nothing is written and the
            // caller sees no error.
            try
            {
                // "\r\n" is replaced first so a Windows line break becomes one space; doing the
                // single characters first would turn it into two. "a\r\nb" is written as "a b".
                output = output.Replace("\r\n", " ");
                output = output.Replace('\r', ' ');
                output = output.Replace('\n', ' ');

                // Each response becomes one INFO record "id,name,output" under the method name
                // "CommandResponse"; id and name are written as given, including any commas they
                // contain.
                cmdResLog.PutDebugLog("CommandResponse", DLevel.INFO, true, string.Format("{0},{1},{2}", id ,name ,output));
            }
            catch
            {
                // accept all Exception.
            }
        }
        #endregion
    }
}
