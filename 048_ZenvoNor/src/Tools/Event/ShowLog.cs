/*
 * Implements the "show log" command, which reads event history or job history from the connector
 * server and prints it to the console as a table, as vertical blocks, or as CSV or JSON.
 * ParseParams runs first: it resets every option field, walks the arguments, stores each option's
 * value and enforces which options may be combined. Invoke then reads those fields, builds an
 * optional server-side filter dictionary and picks one of four server queries: all events, events
 * by event number, events by job-number range, or the general date/days query. A separate job
 * query runs instead when -job is given. The display helpers write output and set foundLog; after
 * output, Invoke throws the NoMoreData message when no row was printed.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.Tools.Event;
using System.Globalization;
using ZenvoNor.UniversalConnector;
using System.ServiceModel;

namespace ZenvoNor.Tools.Event
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// Three alias spellings carry Alias "show log", tying them to the main "show log" entry; the
    /// Options list here matches the options ParseParams and CheckOptionParameter recognise.
    /// </summary>
    [CommandAttribute("showlog", Alias = "show log")]
    [CommandAttribute("lslog", Alias = "show log")]
    [CommandAttribute("ls log", Alias = "show log")]
    [CommandAttribute("show log", Help = "COMMANDShowLog", Description = "TargetShowLog")]
    [CommandConstantsAttribute(MaxParamNumber = 20, Options = new string[] { "-all", "-days", "-level", "-date", "-category", "-jobid", "-ip", "-username", "-event", "-eventnum", "-format", "-vertical", "-job" })]
    class ShowLog : CommandBase
    {
        //オプションパラメータに指定したイベント発生レベル
        private EventHistoryLevel level;
        //オプションパラメータに指定したイベント発生日時
        private DateTime dateTime;
        //オプションパラメータに指定したイベント発生任意日数
        private int days;
        //オプションパラメータに指定したイベント番号
        private string eventNumber;
        //オプションパラメータに指定したジョブ番号
        private string jobID;
        //オプションパラメータに指定したユーザ認証情報ネットワークアドレス
        private string loginIp;
        //オプションパラメータに指定したユーザ認証情報ユーザ名
        private string userName;
        //オプションパラメータに指定した出力フォーマット
        private string format;
        //すべてのイベント履歴
        private bool logALL;
        //ジョブ情報
        private bool eventHistory;
        //オプションパラメータdaysの有無
        private bool dayFlg;
        //オプションパラメータlevelの有無
        private bool levelFlg;
        //オプションパラメータdateの有無
        private bool dateFlg;
        //システム履歴
        private bool systemFlag;
        //ユーザ履歴
        private bool userFlag;
        //ポリシ履歴
        private bool policyFlag;
        //オプションパラメータcategoryの有無
        private bool categoryFlag;
        //出力形式
        private bool lineFlag;
        //出力フォーマット
        private bool formatFlag;
        //ログ検索できる場合はtrue
        private bool foundLog;
        //オプションパラメータeventの有無
        private bool eventFlg;
        //オプションパラメータjobidの有無
        private bool jobidFlg;
        //オプションパラメータIPの有無
        private bool loginIpFlg;
        //オプションパラメータusernameの有無
        private bool userNameFlg;
        //検索条件
        private Dictionary<string, string> searchKey;

        #region CommandBase's members

        /// <summary>
        /// 最小パラメータ数
        /// </summary>
        private int MinParameterNumber
        {
            get { return 0; }
        }

        /// <summary>
        /// 最大パラメータ数
        /// </summary>
        private int MaxParameterNumber
        {
            get { return 0; }
        }

        #endregion      // CommandBase's members
        /// <summary>
        /// パラメータチェック
        /// </summary>
        /// <param name="args">パラメータ</param>
        /// <returns>パラメータ正常の場合はtrue、異常の場合はfalse</returns>
        protected override bool ParseParams(string[] args)
        {
            //オプションに指定しない項目のの初期化
            days = -3;
            // Every option field is reset on each parse, so values from an earlier run of this
            // command object never carry over into the next one.
            eventNumber = "";
            jobID = "";
            loginIp = "";
            userName = "";
            format = "";
            level = EventHistoryLevel.Normal;
            // DateTime.MaxValue marks "no -date given"; Invoke tests for exactly this value before
            // querying, and it is passed on to the server unchanged when no date was set.
            dateTime = DateTime.MaxValue;
            //オプションに指定しない項目の設定
            logALL = false;
            eventHistory = false;
            //フラグセット
            dayFlg = false;
            levelFlg = false;
            dateFlg = false;
            // All three categories start enabled; only -category clears them and then re-enables
            // just the ones listed.
            policyFlag = true;
            userFlag = true;
            systemFlag = true;
            categoryFlag = false;
            // True selects the one-line table layout; -vertical sets it false, and DisplayLog,
            // DisplayJob and DisplayAction all branch on it.
            lineFlag = true;
            formatFlag = false;
            foundLog = false;
            eventFlg = false;
            jobidFlg = false;
            loginIpFlg = false;
            userNameFlg = false;

            // The loop index is advanced inside the switch to consume option values, so each pass
            // starts on an option name rather than a value.
            for (int i = 0; i < args.Length; i++)
            {
                // Checks that the option is known and has the right number of values in
                // OptionParamTable before its value is read.
                if (!CheckOptionParameter(args[i]))
                {
                    return false ;
                }

                // -all, -job and -vertical take no value, so they are handled before the check
                // that a value argument follows.
                if (args[i].Equals("-all", StringComparison.CurrentCultureIgnoreCase))
                {
                    logALL = true;
                    continue;
                }

                if (args[i].Equals("-job", StringComparison.CurrentCultureIgnoreCase))
                {
                    Utility.CheckFlg(ref eventHistory, args[i]);
                    continue;
                }

                if (args[i].Equals("-vertical", StringComparison.CurrentCultureIgnoreCase))
                {
                    lineFlag = false;
                    continue;
                }

                // Every remaining option needs one more argument; an option that is the last
                // argument fails here with OptionError.
                if ((i + 1) >= args.Length)
                {
                    ParameterCheckErrorString = Utility.EditErrorMessage(Resource.OptionError, args[i]);
                    return false;
                }

                switch (args[i].ToLower(CultureInfo.CurrentCulture))
                {
                    case "-days":
                        Utility.CheckFlg(ref dayFlg, args[i]);
                        // The pre-increment consumes the value argument, so on failure args[i - 1]
                        // is the option name and args[i] the bad value in the message.
                        if (!Int32.TryParse(args[++i],  out days))
                        {
                            ParameterCheckErrorString = Utility.EditErrorMessage(Resource.FormatError, args[i - 1], args[i]);
                            return false ;
                        }
                        // A value of 0 is passed on as -1; for example "-days 0" leaves days at
                        // -1, while "-days 5" stays 5.
                        if (days == 0)
                        {
                            days = -1;
                        }
                        break;
                    case "-event":
                    case "-eventnum":
                        Utility.CheckFlg(ref eventFlg, args[i]);
                        // A second -event or -eventnum is rejected once a number is already
                        // stored, e.g. "-event 5 -eventnum 7" fails on "-eventnum".
                        if (!string.IsNullOrEmpty(eventNumber))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.AlreadyDefined, "Parameter", args[i]);
                            return false;
                        }
                        eventNumber = args[++i];
                        break;
                    case "-jobid":
                        Utility.CheckFlg(ref jobidFlg, args[i]);
                        jobID = args[++i];
                        if (string.IsNullOrEmpty(jobID))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-jobid", "JobID");
                            return false;
                        }
                        break;
                    case "-level":
                        Utility.CheckFlg(ref levelFlg, args[i]);
                        // Level names are compared in lower case, so "Error" and "ERROR" both
                        // select Error; any other word fails with InvalidValueError.
                        switch (args[++i].ToLower())
                        {
                            case "fatal":
                                level = EventHistoryLevel.Fatal;
                                break;
                            case "error":
                                level = EventHistoryLevel.Error;
                                break;
                            case "warning":
                                level = EventHistoryLevel.Warning;
                                break;
                            case "normal":
                                level = EventHistoryLevel.Normal;
                                break;
                            case "detail":
                                level = EventHistoryLevel.Detail;
                                break;
                            case "trace":
                                level = EventHistoryLevel.Trace;
                                break;
                            default:
                                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-level", args[i]);
                                return false;
                        }
                        break;
                    case "-date":
                        Utility.CheckFlg(ref dateFlg, args[i]);

                        // A date may be given as two arguments, a date token followed by a time
                        // token; when the next argument exists, is non-empty and does not start
                        // with "-", the two are joined with a space into args[index].
                        if (!string.IsNullOrEmpty(args[++i]))
                        {
                            int index = i + 1;
                            if ((args.Length > index) && (!string.IsNullOrEmpty(args[index])) && (!args[index].StartsWith("-")))
                            {
                                args[index] = args[i] + " " + args[index];
                                // The index then points at the joined argument, so the TryParse
                                // below sees the full "date time" text and the loop skips both
                                // tokens.
                                ++i;
                            }
                        }

                        // Parsing follows the current culture's date formats; text it cannot read
                        // fails with FormatError naming "-date".
                        if (!DateTime.TryParse(args[i], out dateTime))
                        {
                            ParameterCheckErrorString = Utility.EditErrorMessage(Resource.FormatError, "-date", args[i]);
                            return false;
                        }
                        // The parsed value has unspecified kind, which ToUniversalTime treats as
                        // local time, so the stored filter is in UTC.
                        dateTime = dateTime.ToUniversalTime();
                        break;
                    case "-category":
                        categoryFlag = true;
                        systemFlag = false;
                        policyFlag = false;
                        userFlag = false;
                        // The category words are read from OptionParamTable rather than from args;
                        // each accepted word advances i once so the main loop steps over it, e.g.
                        // "-category system user" moves i past two values.
                        string[] array = OptionParamTable["-category"];
                        for (int j = 0; j < array.Length; j++)
                        {
                            string category = array[j];
                            switch (category.ToLower())
                            {
                                case "system":
                                    systemFlag = true;
                                    i++;
                                    break;
                                case "policy":
                                    policyFlag = true;
                                    i++;
                                    break;
                                case "user":
                                    userFlag = true;
                                    i++;
                                    break;
                                // Any word other than system, policy or user rejects the whole
                                // command.
                                default:
                                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "-category", category);
                                    return false;
                            }
                        }
                        break;
                    case "-ip":
                        Utility.CheckFlg(ref loginIpFlg, args[i]);
                        loginIp = args[++i];
                        if (string.IsNullOrEmpty(loginIp))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-ip", IP_Address);
                            return false;
                        }
                        break;
                    case "-username":
                        Utility.CheckFlg(ref userNameFlg, args[i]);
                        userName = args[++i];
                        if (string.IsNullOrEmpty(userName))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-username", "UserName");
                            return false;
                        }
                        break;
                    case "-format":
                        Utility.CheckFlg(ref formatFlag, args[i]);
                        format = args[++i];
                        if (string.IsNullOrEmpty(format))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-format", "format");
                            return false;
                        }
                        // Only csv or json are accepted, compared case-insensitively; "CSV"
                        // passes, "xml" fails with IllegalValueError.
                        if (!format.ToLower().Equals("csv") && !format.ToLower().Equals("json"))
                        {
                            ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-format", format);
                            return false;
                        }
                        break;
                    // An option that passed CheckOptionParameter but has no case here is reported
                    // as an unknown parameter.
                    default:
                        ParameterCheckErrorString = Utility.EditErrorMessage(Resource.ValueUnKnown, "Parameter", args[i]);
                        return false;
                }
            }

            // -all queries the whole history, so it may not be combined with any filter option
            // other than -level, -category, -job, -vertical or -format.
            if (logALL && (dateFlg || dayFlg || eventFlg || jobidFlg || loginIpFlg || userNameFlg))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-all", "-date,-days,-event,-jobid,-ip,-username");
                return false;
            }

            // An event-number query and a job-id query use different server calls in Invoke, so
            // only one of them may be given.
            if (eventFlg && jobidFlg)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-event", "-jobid");
                return false;
            }

            // -ip is accepted only with -category and only when user is among the listed
            // categories, e.g. "-ip X -category user" passes and "-ip X -category system" fails.
            if ((loginIpFlg && categoryFlag && !userFlag) || (loginIpFlg && !categoryFlag))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-ip", "-category user");
                return false;
            }

            // The same rule as -ip: -username needs -category with user included.
            if ((userNameFlg && categoryFlag && !userFlag) || (userNameFlg && !categoryFlag))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible2, "-username", "-category user");
                return false;
            }

            // Formatted output replaces the layout choice, so -format with -vertical is refused.
            if (!lineFlag && formatFlag)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotSpecifyWith, "-format", "-vertical");
                return false;
            }

            // Logs the date filter both as local time and as the stored UTC value; with no -date
            // given this is DateTime.MaxValue.
            Logger.DebugLogging("* DateTime local : " + dateTime.ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss"));
            Logger.DebugLogging("* DateTime UTC   : " + dateTime.ToString("MM/dd/yyyy HH:mm:ss"));

            return true;
        }

        /// <summary>
        /// イベント情報表示
        /// </summary>
        /// <returns>戻り値はnullを返す</returns>
        protected override string Invoke()
        {
            // Without -date the only days value rejected here is a positive one; zero and negative
            // values from -days, and the default, pass on.
            if (dateTime == DateTime.MaxValue && days > 0)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NoMoreData));
            }

            // The shared server proxy from Context.Instance is used for every query below.
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            searchKey = new Dictionary<string, string>();

            #region 検索条件設定
            // A filter dictionary is built only for -category or -jobid; otherwise searchKey is
            // null and the server receives null.
            if (categoryFlag || jobidFlg)
            {
                if (!systemFlag)
                {
                    searchKey.Add("SystemEvent", "off");
                }

                if (!policyFlag)
                {
                    searchKey.Add("PolicyEvent", "off");
                }

                if (!userFlag)
                {
                    searchKey.Add("UserEvent", "off");
                }

                // A job id is sent as the "SearchKey" filter; it is used only when the general
                // query runs, which happens when the id has no "-".
                if (jobidFlg)
                {
                    searchKey.Add("SearchKey", jobID);
                }

                // The IP and user-name filters are added only inside this block; ParseParams
                // already rejects them unless -category is set, so they are never dropped here.
                if (loginIpFlg)
                {
                    searchKey.Add("TargetIPAddress", loginIp);
                }

                if (userNameFlg)
                {
                    searchKey.Add("TargetInformation", userName);
                }
            }
            else
            {
                searchKey = null;
            }
            #endregion

            // -all bypasses every other query path, including -job, and its errors are handled
            // inside DisplayLogAll.
            if (logALL) /* オプション "-all" 指定時の処理 */
            {
                DisplayLogAll();

                if (!this.foundLog)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NoMoreData));
                }
                return null;
            }

            try
            {
                // Without -job the event history is shown; with -job control falls through to the
                // job listing further down.
                if (false == eventHistory)
                {
                    ManagementLogHistoryCollection logHistories = new ManagementLogHistoryCollection();
                    if (eventFlg)
                    {
                        // An event-number query uses only the level and the number; date, days and
                        // searchKey are not sent.
                        logHistories.AddRange(proxy.EnumerateLogHistoryByEventNumber(level, eventNumber));
                    }
                    else if (jobidFlg && jobID.Contains("-"))
                    {
                        // A job id containing "-" is a range: "12-20" splits into start 12 and end
                        // 20 and is sent as one start/end pair.
                        int JobNumberSt = 0;
                        int JobNumberEnd = 0;
                        string[] jobArry = jobID.Split('-');

                        // Exactly two parts are required, so "12-20-3" fails with FormatError,
                        // while "a-20" or "12-" fail on the integer parse with IllegalValueError.
                        if (jobArry == null || jobArry.Length != 2)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "-jobid", jobID));
                        }
                        if (!int.TryParse(jobArry[0], out JobNumberSt))
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-jobid", jobID));
                        }
                        if (!int.TryParse(jobArry[1], out JobNumberEnd))
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "-jobid", jobID));
                        }
                        KeyValuePair<int, int>[] keyValue = new KeyValuePair<int, int>[] { new KeyValuePair<int, int>(JobNumberSt, JobNumberEnd) };

                        logHistories.AddRange(proxy.EnumerateLogHistoryByJobNumber(level, keyValue));
                    }
                    else
                    {
                        // The general query replaces the empty collection created above with the
                        // one returned, filtered by date, days, level and searchKey.
                        logHistories = proxy.EnumerateLogHistory(Guid.Empty, dateTime, days, level, searchKey);
                    }
                    if (logHistories.Count > 0)
                    {
                        // The table header is printed only for table layout without -format; a CSV
                        // header is printed for csv, and JSON output gets no header.
                        if (lineFlag && !formatFlag)
                        {
                            DisplayLogHeader();
                        }
                        if (format.ToLower().Equals("csv"))
                        {
                            DisplayLogHeaderCsv();
                        }
                        DisplayLog(logHistories);
                    }

                    // foundLog is set only by the display helpers, so an empty result from any
                    // query ends with the NoMoreData error.
                    if (!this.foundLog)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NoMoreData));
                    }
                    return null;
                }

                // The job listing uses dateTime and days but not the level or searchKey filters,
                // and -format does not change its output.
                if (this.lineFlag)
                {
                    DisplayJobHeader();
                }
                // Each job row is followed at once by the rows of its own actions, so actions
                // appear grouped under their job.
                foreach (JobDetail job in proxy.EnumerateJobDetail(Guid.Empty, dateTime, days, null))
                {
                    DisplayJob(job);
                    foreach (EventAction action in job.EventActionList)
                    {
                        DisplayAction(action);
                    }
                }
            }
            catch (FaultException<ArgumentException> e)
            {
                // A server-side ArgumentException fault is only logged; control then reaches the
                // foundLog check, so the user sees NoMoreData rather than the fault text.
                Logger.DebugLogging(string.Format("* Invoke : {0}", e.Message));
            }

            // Reached after the job listing or after a caught fault; other exception types are not
            // caught here and propagate out of Invoke.
            if (!this.foundLog)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NoMoreData));
            }

            return null;
        }

        /// <summary>
        /// オプションパラメータチェック
        /// </summary>
        /// <param name="target">対象オプション</param>
        /// <returns>チェック結果(true:正常,false:異常)</returns>
        private bool CheckOptionParameter(string target)
        {

            // Option names are matched case-sensitively here, so only the exact lowercase
            // spellings pass this check.
            switch (target)
            {
                case "-days":
                case "-level":
                case "-jobid":
                case "-event":
                case "-eventnum":
                case "-ip":
                case "-username":
                case "-format":
                    // These options need exactly one value in OptionParamTable; zero or two values
                    // give IllegalFormatError.
                    if (1 != OptionParamTable[target].Length)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalFormatError);
                        return false;
                    }
                    break;
                // Switch options must have no values at all.
                case "-all":
                case "-vertical":
                case "-job":
                    if (0 != OptionParamTable[target].Length)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalFormatError);
                        return false;
                    }
                    break;
                case "-date":
                    // -date accepts one or two values, matching the date and optional time tokens
                    // joined in ParseParams.
                    if (OptionParamTable[target].Length <= 0 || 3 <= OptionParamTable[target].Length)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalFormatError);
                        return false;
                    }

                    break;
                case "-category":
                    // -category accepts one to three values, one for each of system, policy and
                    // user.
                    if (OptionParamTable[target].Length <= 0 || 4 <= OptionParamTable[target].Length)
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalFormatError);
                        return false;
                    }
                    break;
                // Any argument that is not a known option, including a stray value, fails here.
                default:
                    ParameterCheckErrorString = Utility.EditErrorMessage(Resource.OptionNoExistError, target);
                    return false;
            }

            return true;
        }

        /// <summary>
        /// 全イベント履歴表示
        /// </summary>
        private void DisplayLogAll()
        {
            // Called only for -all; it queries by level and the searchKey built in Invoke, with no
            // date or days.
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            try
            {
                List<ManagementLogHistory> logHistories = new List<ManagementLogHistory>() ;
                logHistories.AddRange(proxy.EnumerateLogHistoryAll(level, searchKey));
                // Header and row output follow the same rules as the non-job path in Invoke, so
                // both produce the same layout.
                if (logHistories.Count > 0)
                {
                    if (this.lineFlag && !formatFlag)
                    {
                        DisplayLogHeader();
                    }
                    if (format.ToLower().Equals("csv"))
                    {
                        DisplayLogHeaderCsv();
                    }
                    DisplayLog(logHistories);
                }
            }
            catch (FaultException<ArgumentException> e)
            {
                // The fault is logged and swallowed; Invoke then reports NoMoreData because
                // foundLog stays false.
                Logger.DebugLogging("* DisplayLogAll End : " + e.Detail.Message);
            }
        }

        /// <summary>
        /// ログ表示処理
        /// </summary>
        /// <param name="logs">イベント履歴</param>
        /// <returns>DateTime</returns>
        private DateTime DisplayLog(IEnumerable<ManagementLogHistory> logs)
        {
            // Holds the date of the last entry printed; it stays DateTime.MinValue when the
            // sequence is empty.
            DateTime entryDate = DateTime.MinValue;
            // The header list gives both the column names and their order; indexes 0 to 6 fill the
            // seven columns below.
            List<string> showLogHeader = new List<string>(ShowUtility.showLogHeader);
            // One dictionary and one JSON object are reused for every row; each row overwrites all
            // seven fields before it is written, so no value leaks from the previous row.
            Dictionary<string, string> logHeaderCsv = new Dictionary<string, string>() ;
            ShowJsonLog logHeaderJson = new ShowJsonLog();
            foreach (ManagementLogHistory log in logs)
            {
                string targetIP = "";
                entryDate = log.EntryDate;
                if (formatFlag)
                {
                    // The IP address is converted to text only for formatted output; a null
                    // address leaves an empty string.
                    if (null != log.TargetIPAddress)
                    {
                        targetIP = log.TargetIPAddress.ToString();
                    }
                    if (format.ToLower().Equals("csv"))
                    {
                        logHeaderCsv[showLogHeader[0]] = log.EntryDate.ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss");
                        // LogLevel is parsed as an integer and mapped to its EventHistoryLevel
                        // name; non-numeric text throws FormatException, and a number with no
                        // matching member gives a null name.
                        logHeaderCsv[showLogHeader[1]] = Enum.GetName(typeof(EventHistoryLevel), int.Parse(log.LogLevel));
                        logHeaderCsv[showLogHeader[2]] = string.IsNullOrEmpty(log.JobNumber) ? " " : log.JobNumber;
                        logHeaderCsv[showLogHeader[3]] = log.EventIndividualNumber;
                        // The login IP and user name are filled only for UniversalConnectorEvent
                        // entries; every other event type gets empty columns.
                        logHeaderCsv[showLogHeader[4]] = log.EventType.Equals(EventHistoryNumberType.UniversalConnectorEvent) ? targetIP : "";
                        logHeaderCsv[showLogHeader[5]] = log.EventType.Equals(EventHistoryNumberType.UniversalConnectorEvent) ? log.TargetInformation : "";
                        logHeaderCsv[showLogHeader[6]] = log.Message;
                        ShowUtility.ShowCSVFormatData(logHeaderCsv, showLogHeader);
                        this.foundLog = true;
                    }
                    else if (format.ToLower().Equals("json"))
                    {
                        logHeaderJson.DateTime = log.EntryDate.ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss");
                        logHeaderJson.Level = Enum.GetName(typeof(EventHistoryLevel), int.Parse(log.LogLevel));
                        logHeaderJson.JobId = string.IsNullOrEmpty(log.JobNumber) ? " " : log.JobNumber;
                        logHeaderJson.Event = log.EventIndividualNumber;
                        logHeaderJson.LoginIPAddress = log.EventType.Equals(EventHistoryNumberType.UniversalConnectorEvent) ? targetIP : "";
                        logHeaderJson.UserName = log.EventType.Equals(EventHistoryNumberType.UniversalConnectorEvent) ? log.TargetInformation : "";
                        logHeaderJson.Message = log.Message;
                        ShowUtility.ShowJSONFormatData(logHeaderJson);
                        this.foundLog = true;
                    }
                }
                else if (lineFlag)
                {
                    Console.WriteLine("{0, -19} {1, -8} {2, -8} {3, -8} {4, -15} {5} {6}",
                        log.EntryDate.ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss"),
                        Enum.GetName(typeof(EventHistoryLevel), int.Parse(log.LogLevel)),
                        string.IsNullOrEmpty(log.JobNumber) ? " " : log.JobNumber,
                        log.EventIndividualNumber,
                        log.EventType.Equals(EventHistoryNumberType.UniversalConnectorEvent) ? log.TargetIPAddress : null,
                        log.EventType.Equals(EventHistoryNumberType.UniversalConnectorEvent) ? log.TargetInformation : "",
                        log.Message
                        );
                    this.foundLog = true;
                }
                else
                {
                    Console.WriteLine("DateTime       : " + log.EntryDate.ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss"));
                    Console.WriteLine("Level          : " + Enum.GetName(typeof(EventHistoryLevel), int.Parse(log.LogLevel)));
                    Console.WriteLine("JobId          : " + (string.IsNullOrEmpty(log.JobNumber) ? " " : log.JobNumber));
                    Console.WriteLine("Event          : " + log.EventIndividualNumber);
                    Console.WriteLine("LoginIPAddress : " + (log.EventType.Equals(EventHistoryNumberType.UniversalConnectorEvent) ? log.TargetIPAddress : null));
                    Console.WriteLine("UserName       : " + (log.EventType.Equals(EventHistoryNumberType.UniversalConnectorEvent) ? log.TargetInformation : ""));
                    Console.WriteLine("Message        : " + log.Message);
                    Console.WriteLine();
                    this.foundLog = true;
                }
            }
            // The returned date is that of the last entry printed, whatever output mode was used.
            return entryDate;
        }
        /// <summary>
        /// ヘッダ情報表示
        /// </summary>
        private static void DisplayLogHeader()
        {
            // The leading "#" marks the header line; column widths follow the row format in
            // DisplayLog.
            Console.WriteLine("#{0, -19} {1, -8} {2, -8} {3, -8} {4, -15} {5, -8} {6}",
                "Date Time",
                "Level",
                "JobId",
                "Event",
                "LoginIPAddress",
                "UserName",
                "Message"
                );
        }

        // Prints the CSV header row from the same column list DisplayLog uses for CSV rows,
        // keeping header and data columns in the same order.
        private void DisplayLogHeaderCsv()
        {
            List<string> showLogHeader = new List<string>(ShowUtility.showLogHeader);
            ShowUtility.ShowFormatHeader(showLogHeader);
        }

        /// <summary>
        /// ヘッダ情報表示
        /// </summary>
        private static void DisplayJobHeader()
        {
            // Column widths match the row formats in DisplayJob and DisplayAction, which share
            // this header.
            Console.WriteLine("#{0, -8} {1, -19} {2, -19} {3, -20} {4, -8} {5, -15} {6}",
                "JobId",
                "Start Date Time",
                "End Date Time",
                "Status",
                "Event",
                "Resource",
                "Message");
        }

        /// <summary>
        /// ログ表示処理
        /// </summary>
        /// <param name="job">ジョブ情報</param>
        private void DisplayJob(JobDetail job)
        {
            // Job rows use the same layout flag as the log rows and set foundLog, so a job listing
            // with only jobs counts as found.
            if (lineFlag)
            {
                // Unlike the action rows, the Event column here has no fixed width.
                Console.WriteLine("{0, -8} {1, -19} {2, -19} {3, -20} {4} {5, -15} {6}",
                    job.JobNumber,
                    job.AcceptDate.ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss"),
                    job.JobUpdateDate.ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss"),
                    job.Situation,
                    job.EventNumber,
                    job.TargetInformation,
                    job.Message
                    );
                foundLog = true;
            }
            else
            {
                Console.WriteLine("JobId           : " + job.JobNumber);
                Console.WriteLine("Start Date Time : " + job.AcceptDate.ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss"));
                Console.WriteLine("End Date Time   : " + job.JobUpdateDate.ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss"));
                Console.WriteLine("Status          : " + job.Situation);
                Console.WriteLine("Event           : " + job.EventNumber);
                Console.WriteLine("Resource        : " + job.TargetInformation);
                Console.WriteLine("Message         : " + job.Message);
                Console.WriteLine();
                foundLog = true;
            }
        }

        /// <summary>
        /// ログ表示処理
        /// </summary>
        /// <param name="action">ジョブログ</param>
        private void DisplayAction(EventAction action)
        {
            string message = "";
            // The message column depends on the status: InProcess and Cancel show Information,
            // AbnormalTermination shows Summary with any exception text appended, and all other
            // statuses show Summary.
            switch (action.ActionStatus)
            {
                case EventActionStatus.InProcess:
                case EventActionStatus.Cancel:
                    message = action.Information;
                    break;
                case EventActionStatus.AbnormalTermination:
                    if (string.IsNullOrEmpty(action.ExceptionMessage))
                    {
                        message = action.Summary;
                    }
                    else
                    {
                        // For example, Summary "S" with ExceptionMessage "E" gives "S(E)"; an
                        // empty exception message leaves just "S".
                        message = action.Summary + "(" + action.ExceptionMessage + ")";
                    }
                    break;
                default:
                    message = action.Summary;
                    break;
            }

            // Action rows leave the Resource column blank so their other columns line up with the
            // job row above them.
            if (lineFlag)
            {
                Console.WriteLine("{0, -8} {1, -19} {2, -19} {3, -20} {4, -8} {5, -15} {6}",
                    action.JobNumber,
                    action.StartDate.ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss"),
                    action.EndDate.ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss"),
                    action.ActionStatus.ToString(),
                    string.IsNullOrEmpty(action.EventNumber) ? " " : action.EventNumber,
                    " ",
                    message
                    );
                foundLog = true;
            }
            else
            {
                Console.WriteLine("JobId           : " + (string.IsNullOrEmpty(action.JobNumber) ? " " : action.JobNumber));
                Console.WriteLine("Start Date Time : " + action.StartDate.ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss"));
                Console.WriteLine("End Date Time   : " + action.EndDate.ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss"));
                Console.WriteLine("Status          : " + action.ActionStatus.ToString());
                Console.WriteLine("Event           : " + (string.IsNullOrEmpty(action.EventNumber) ? " " : action.EventNumber));
                // Actions have no resource value, so the label is printed with an empty value to
                // keep the vertical block the same shape as a job block.
                Console.WriteLine("Resource        :  ");
                Console.WriteLine("Message         : " + message);
                Console.WriteLine();
                foundLog = true;
            }
        }

    }
}
