/*
 * Implements the command-line verbs that delete, export, import, create and list smart groups
 * through the shared connector proxy. Each command class checks its positional parameters and
 * options in ParseParams and stores the results in fields, and its Invoke passes those fields to
 * one proxy call. Every group path must contain exactly one colon, and its forward slashes are
 * turned into backslashes before use. Creation moves service start and end dates to whole-day
 * bounds in UTC, and listing reverses that conversion so such bounds print as plain dates. Listing
 * renders nested conditions recursively into one indented text block per group.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenvoNor.Tools.Util;
using ZenvoNor.UniversalConnector;
using ZenvoNor.Model;
using ZenvoNor.Tools;
using System.IO;
using System.Globalization;

namespace ZenvoNor.Tools.SmartGroup
{
    /// <summary>
    /// Deletes the smart group at a path; -lump is a flag that is forwarded to the proxy along with
    /// the path.
    /// </summary>
    [CommandAttribute("delete smartgroup", Help = "COMMANDDeleteSmartGroup", Description = "TargetDeleteSmartGroup")]
    [CommandAttribute("del smartgroup", Alias = "delete smartgroup")]
    [CommandAttribute("delsmartgroup", Alias = "delete smartgroup")]
    [CommandAttribute("deletesmartgroup", Alias = "delete smartgroup")]
    [CommandAttribute("remove smartgroup", Alias = "delete smartgroup")]
    [CommandAttribute("removesmartgroup", Alias = "delete smartgroup")]
    [CommandConstants(MinParamNumber = 1, Options = new string[] { "-lump" })]
    class DeleteSmartGroup : CommandBase
    {
        private const string GROUPPATH = "GroupPath";
        private const string LUMP = "-lump";
        private const string PARAM = "Parameter";

        string groupPath;
        bool isLump;

        CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        protected override bool ParseParams(string[] args)
        {
            // Guards against an empty positional list and reports the group path as missing.
            if (CommandParams.Length <= 0)
            {
                ParameterCheckErrorString = string.Format(culture, ZenvoNor.Tools.Resource.NotOmissible, GROUPPATH);
                return false;
            }

            // Splitting on ':' gives exactly two parts only when the path holds a single colon:
            // "a:b" passes, while "ab" or "a:b:c" fail with a format error.
            string[] temp = CommandParams[0].Split(':');
            if (temp.Length != 2)
            {
                ParameterCheckErrorString = string.Format(culture, ZenvoNor.Tools.Resource.FormatError, GROUPPATH, CommandParams[0]);
                return false;
            }
            // -lump takes no value, so giving it any argument is rejected instead of being
            // ignored.
            if (OptionParamTable.ContainsKey(LUMP) && OptionParamTable[LUMP].Length != 0)
            {
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, ZenvoNor.Tools.Resource.IllegalValueError, PARAM, LUMP);
                return false;
            }

            // Stored with backslash separators, so a/b becomes a\b before it reaches the proxy.
            groupPath = CommandParams[0].Replace('/', '\\');
            // Presence alone sets the flag, since the check above already ensured that the option
            // carries no value.
            isLump = OptionParamTable.ContainsKey(LUMP);

            return true;
        }
        protected override string Invoke()
        {
            //ツリーおよびスマートグループを削除する。
            Context.Instance.Proxy.DeleteSmartGroupEx(groupPath, isLump);
            return null;
        }
    }
    /// <summary>
    /// Exports the smart group at a group path to a file; both positional parameters are required,
    /// with the file name first.
    /// </summary>
    [CommandAttribute("export smartgroup", Help = "COMMANDExportSmartGroup", Description = "TargetExportSmartGroup")]
    [CommandAttribute("exportsmartgroup", Alias = "export smartgroup")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 2)]
    class ExportSmartGroup : CommandBase
    {
        private const string FILENAME = "FileName";
        private const string GROUPPATH = "GroupPath";

        string fileName;
        string groupPath;

        CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;

        protected override bool ParseParams(string[] args)
        {
            // Only the second parameter, the group path, gets the single-colon check.
            string[] temp = CommandParams[1].Split(':');
            if (temp.Length != 2)
            {
                ParameterCheckErrorString = string.Format(culture, ZenvoNor.Tools.Resource.FormatError, GROUPPATH, CommandParams[1]);
                return false;
            }

             // A relative file name is resolved against the process's current directory, so the
             // proxy receives an absolute path.
             fileName = Path.GetFullPath(CommandParams[0]);
             groupPath = CommandParams[1].Replace('/', '\\');

            return true;
        }

        protected override string Invoke()
        {
            Context.Instance.Proxy.ExportSmartGroup(fileName, groupPath);
            return null;
        }
    }
    /// <summary>
    /// Imports smart group definitions from a file into a group path, with the same parameter order
    /// and checks as the export command.
    /// </summary>
    [CommandAttribute("import smartgroup", Help = "COMMANDImportSmartGroup", Description = "TargetImportSmartGroup")]
    [CommandAttribute("importsmartgroup", Alias = "import smartgroup")]
    [CommandConstants(MinParamNumber = 2, MaxParamNumber = 2)]
    class ImportSmartGroup : CommandBase
    {

        private const string FILENAME = "FileName";
        private const string GROUPPATH = "GroupPath";

        string fileName;
        string groupPath;

        CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;

        protected override bool ParseParams(string[] args)
        {
            string[] temp = CommandParams[1].Split(':');
            if (temp.Length != 2)
            {
                ParameterCheckErrorString = string.Format(culture, ZenvoNor.Tools.Resource.FormatError, GROUPPATH, CommandParams[1]);
                return false;
            }

            // Resolved to an absolute path in the same way as for export.
            fileName = Path.GetFullPath(CommandParams[0]);
            groupPath = CommandParams[1].Replace('/', '\\');

            return true;
        }

        protected override string Invoke()
        {
            //指定されたcsvファイルからsmartgroup定義をインポートする。
            Context.Instance.Proxy.ImportSmartGroup(fileName, groupPath);
            return null;
        }
    }
    /// <summary>
    /// Creates a smart group with one condition built from -target, -formula, the optional -value
    /// values and an optional -join type.
    /// </summary>
    [CommandAttribute("create smartgroup", Help = "COMMANDCreateSmartGroup", Description = "TargetCreateSmartGroup")]
    [CommandAttribute("createsmartgroup", Alias = "create smartgroup")]
    [CommandAttribute("add smartgroup", Alias = "create smartgroup")]
    [CommandAttribute("addsmartgroup", Alias = "create smartgroup")]
    [CommandConstants(MinParamNumber = 5, Options = new string[] { "-target", "-formula", "-value", "-join" })]
    class CreateSmartGroup : CommandBase
    {
        private const string TARGET = "-target";
        private const string FORMULA = "-formula";
        private const string VALUE = "-value";
        private const string JOIN = "-join";
        private const string SMARTGROUPPATH = "SmartGroupPath";
        private const string PARAM = "Parameter";

        string smartGroupPath;
        string target;
        string formula;
        string[] value;
        string join;

        CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        protected override bool ParseParams(string[] args)
        {
            if (CommandParams.Length <= 0)
            {
                ParameterCheckErrorString = string.Format(culture, ZenvoNor.Tools.Resource.NotOmissible, SMARTGROUPPATH);
                return false;
            }

            string[] temp = CommandParams[0].Split(':');
            if (temp.Length != 2)
            {
                ParameterCheckErrorString = string.Format(culture, ZenvoNor.Tools.Resource.FormatError, SMARTGROUPPATH, CommandParams[0]);
                return false;
            }
            // -target and -formula are both mandatory and must carry at least one value; a missing
            // option and an option with no value give different errors.
            if (!OptionParamTable.ContainsKey(TARGET))
            {
                ParameterCheckErrorString = string.Format(culture, ZenvoNor.Tools.Resource.OptionError, TARGET);
                return false;
            }
            if (OptionParamTable[TARGET].Length <= 0)
            {
                ParameterCheckErrorString = string.Format(culture, ZenvoNor.Tools.Resource.IllegalValueError, PARAM, TARGET);
                return false;
            }
            if (!OptionParamTable.ContainsKey(FORMULA))
            {
                ParameterCheckErrorString = string.Format(culture, ZenvoNor.Tools.Resource.OptionError, FORMULA);
                return false;
            }
            if (OptionParamTable[FORMULA].Length <= 0)
            {
                ParameterCheckErrorString = string.Format(culture, ZenvoNor.Tools.Resource.IllegalValueError, PARAM, FORMULA);
                return false;
            }
            // -join is optional, but when it is given it needs a value.
            if (OptionParamTable.ContainsKey(JOIN) && OptionParamTable[JOIN].Length <= 0)
            {
                ParameterCheckErrorString = string.Format(culture, ZenvoNor.Tools.Resource.IllegalValueError, PARAM, JOIN);
                return false;
            }

            // Only the first value of -target and -formula is used below; any extra values are
            // dropped.
            smartGroupPath = CommandParams[0].Replace('/', '\\');
            target = OptionParamTable[TARGET][0];
            formula = OptionParamTable[FORMULA][0];
            // -value keeps all its values and defaults to an empty array, which also skips the
            // date adjustment below.
            value = OptionParamTable.ContainsKey(VALUE) ? OptionParamTable[VALUE] : new string[0];
            // An absent -join is sent to the proxy as an empty string.
            join = OptionParamTable.ContainsKey(JOIN) ? OptionParamTable[JOIN][0] : "";

            //提供開始日は0:00:00、提供終了日は23:59:59まで補正
            DateTime tempDateTime = DateTime.MinValue;
            // The target is matched case-insensitively against the enum names, and a value is
            // adjusted only when the first one parses as a date in the current culture; other
            // values pass through unchanged.
            if (target.ToLower() == ConditionTargetType.ServiceStartDate.ToString().ToLower() && value.Length > 0 && DateTime.TryParse(value[0], out tempDateTime))
            {
                // Subtracting each time component moves the value to local midnight, e.g.
                // 14:25:10.500 becomes 00:00:00.000 on the same day.
                tempDateTime = tempDateTime.AddHours(-1 * tempDateTime.Hour);
                tempDateTime = tempDateTime.AddMinutes(-1 * tempDateTime.Minute);
                tempDateTime = tempDateTime.AddSeconds(-1 * tempDateTime.Second);
                tempDateTime = tempDateTime.AddMilliseconds(-1 * tempDateTime.Millisecond);
                // The local bound is converted to UTC and written back as text in the current
                // culture's default format, replacing the user's original string in the value
                // array.
                value[0] = tempDateTime.ToUniversalTime().ToString();
            }
            else if (target.ToLower() == ConditionTargetType.ServiceEndDate.ToString().ToLower() && value.Length > 0 && DateTime.TryParse(value[0], out tempDateTime))
            {
                // Adding the distance to each maximum moves the value to the end of its local day,
                // e.g. 10:15:30.250 becomes 23:59:59.997.
                tempDateTime = tempDateTime.AddHours(23 - tempDateTime.Hour);
                tempDateTime = tempDateTime.AddMinutes(59 - tempDateTime.Minute);
                tempDateTime = tempDateTime.AddSeconds(59 - tempDateTime.Second);

                //ミリ秒は997まで
                tempDateTime = tempDateTime.AddMilliseconds(997 - tempDateTime.Millisecond);
                // Converted to UTC and written back in the same way as the start date.
                value[0] = tempDateTime.ToUniversalTime().ToString();
            }

            return true;
        }

        protected override string Invoke()
        {
            //スマートグループとそのメンバーを作成する。
            Context.Instance.Proxy.CreateSmartGroupEx(smartGroupPath, join, target, formula, value);
            return null;
        }
    }
    /// <summary>
    /// Lists the smart groups under a group path, one numbered entry per group; -detail adds the
    /// condition tree as an extra column.
    /// </summary>
    [CommandAttribute("show smartgroup", Help = "COMMANDShowSmartGroup", Description = "TargetShowSmartGroup")]
    [CommandAttribute("showsmartgroup", Alias = "show smartgroup")]
    [CommandAttribute("ls smartgroup", Alias = "show smartgroup")]
    [CommandAttribute("lssmartgroup", Alias = "show smartgroup")]
    [CommandConstants(MinParamNumber = 1, Options = new string[] { "-detail" })]
    class ShowSmartGroup : CommandBase
    {
        private const string GROUPPATH = "GroupPath";
        private const string DETAIL = "-detail";
        private const string PARAM = "Parameter";

        string groupPath;
        bool isDetail;

        // Passed unchanged as the display mode to ShowUtility.ShowData for every entry.
        string mode = "";
        CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;

        protected override bool ParseParams(string[] args)
        {
            if (CommandParams.Length <= 0)
            {
                ParameterCheckErrorString = string.Format(culture, ZenvoNor.Tools.Resource.NotOmissible, GROUPPATH);
                return false;
            }

            string[] temp = CommandParams[0].Split(':');
            if (temp.Length != 2)
            {
                ParameterCheckErrorString = string.Format(culture, ZenvoNor.Tools.Resource.FormatError, GROUPPATH, CommandParams[0]);
                return false;
            }

            // -detail, like -lump in the delete command, is a flag that must not carry a value.
            if (OptionParamTable.ContainsKey(DETAIL) && OptionParamTable[DETAIL].Length != 0)
            {
                ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, ZenvoNor.Tools.Resource.IllegalValueError, PARAM, DETAIL);
                return false;
            }

            groupPath = CommandParams[0].Replace('/', '\\');
            isDetail = OptionParamTable.ContainsKey(DETAIL);

            return true;
        }
        protected override string Invoke()
        {
            // The detail column list is the normal list plus Condition, so both layouts share
            // their first three keys.
            List<string> showListProperty = new List<string>(new string[] { "SmartGroupName", GROUPPATH, "SupportedOperations" });
            List<string> detailListProperty = new List<string>(new string[] { "SmartGroupName", GROUPPATH, "SupportedOperations", "Condition" });
            string supportOperation = "";
            // A 1-based counter passed as the entry label and advanced after each group is shown.
            int num = 1;

            SmartGroupDetail[] smartGroupList = Context.Instance.Proxy.EnumerateSmartGroup(groupPath);

            // Smart群一覧を出力
            foreach (SmartGroupDetail item in smartGroupList)
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                //SmartGroup名
                dictionary["SmartGroupName"] = item.Group.Name;
                //親項目
                dictionary[GROUPPATH] = item.ParentPath;
                //操作対象有効
                supportOperation = "None";
                // Reports Modify only when the capability flags include ModifySupported; a zero
                // value or any other combination gives None.
                if (item.Group.NodeCapability != 0
                    && ((item.Group.NodeCapability & NodeCapability.ModifySupported) == NodeCapability.ModifySupported))
                {
                    supportOperation = "Modify";
                }
                dictionary["SupportedOperations"] = supportOperation;

                if (isDetail)
                {
                    StringBuilder conditionData = new StringBuilder();
                    // A group without a condition gets an empty Condition column instead of a null
                    // value.
                    if (item.Condition != null)
                    {
                        conditionData = showSmartGroupCondition(item.Condition, 0, conditionData);
                    }
                    dictionary["Condition"] = conditionData.ToString();

                    ShowUtility.ShowData(mode, dictionary, detailListProperty, num.ToString());

                }
                else
                {
                    ShowUtility.ShowData(mode, dictionary, showListProperty, num.ToString());
                }
                num++;
            }

            // A blank line follows the list, even when the proxy returns no groups.
            System.Console.WriteLine();
            return null;
        }

        /// <summary>
        /// Smartグループの条件ツリーデータを出力
        /// </summary>
        /// <param name="condition"></param>
        private StringBuilder showSmartGroupCondition(SmartGroupCondition condition, int nestIndex, StringBuilder outData)
        {
            // Appends one line for this node and then recurses into its children depth first, so
            // each parent is listed before its sub-conditions; the StringBuilder passed in is the
            // one returned.
            string rowData = "";

            if (condition != null)
            {
                string indet = "";

                // The top node has no indent; nested nodes get a fixed base indent plus four
                // spaces per level, so level 2 is the base plus eight spaces.
                if (nestIndex >= 1)
                {
                    indet = "                         ";
                    for (int i = 0; i < nestIndex; i++)
                    {
                        indet += "    ";
                    }
                }

                //JoinTypeがAND/OR(条件を含む)場合
                if (condition.JoinType != ConditionJoinType.None)
                {
                    // Join nodes print only their join type in double brackets, and their
                    // conditions follow on deeper lines.
                    rowData = string.Format("{0}[[{1}]]", indet, condition.JoinType.ToString());
                }
                else
                {
                    string targetType = condition.TargetType.ToString();

                    string formulaType = condition.FormulaType.ToString();
                    string value = condition.FormulaValue.ToString();

                    // Some enum values get explicit display names for the target and formula
                    // columns.
                    if (condition.TargetType == ConditionTargetType.SensorCurrentStatus)
                    {
                        targetType = "SensorCurrentStatus";
                    }
                    if (condition.FormulaType == ConditionFormulaType.BeginWith)
                    {
                        formulaType = "BeginsWith";
                    }

                    //センサーステータスがWarningの場合
                    if (condition.TargetType == ConditionTargetType.SensorCurrentStatus
                        && value == SensorStatus.Warning.ToString())
                    {
                        // A stored Warning status is shown as WarningOrCritical.
                        value = "WarningOrCritical";
                    }
                    //提供開始日がtime=00:00:00
                    //または、提供終了日がtime=23:59:59の場合
                    //日付のみ表示を行なう
                    else if (condition.TargetType == ConditionTargetType.ServiceStartDate
                            || condition.TargetType == ConditionTargetType.ServiceEndDate)
                    {
                        // The stored value is parsed as a date in the current culture.
                        DateTime tempdt = Convert.ToDateTime(condition.FormulaValue.ToString());

                        // The parsed clock time is taken as UTC and then converted to local time,
                        // which reverses the UTC conversion that CreateSmartGroup applies before
                        // it sends dates.
                        DateTime d1 = new DateTime(tempdt.Year, tempdt.Month, tempdt.Day,
                                           tempdt.Hour, tempdt.Minute, tempdt.Second, tempdt.Millisecond, DateTimeKind.Utc);
                        d1 = d1.ToLocalTime();

                        // Set when the local time sits on the whole-day bound that
                        // CreateSmartGroup produces; milliseconds are not compared, so
                        // 23:59:59.997 counts as the end of the day.
                        bool equalFlag = false;

                        //提供開始日がtime=00:00:00
                        if (condition.TargetType == ConditionTargetType.ServiceStartDate
                            && d1.Hour == 0 && d1.Minute == 0 && d1.Second == 0)
                        {
                            equalFlag = true;
                        }
                        //または、提供終了日がtime=23:59:59
                        else if (condition.TargetType == ConditionTargetType.ServiceEndDate
                            && d1.Hour == 23 && d1.Minute == 59 && d1.Second == 59)
                        {
                            equalFlag = true;
                        }
                     
                        // A value on such a bound prints as a short date only, and any other time
                        // prints as the full local date and time.
                        if (equalFlag)
                        {
                            value = d1.ToShortDateString();
                        }
                        else
                        {
                            value = d1.ToString();
                        }
                    }

                    // Columns are left-aligned: the indent plus the target is padded to 70
                    // characters and the formula to 20, then the value follows; longer text is not
                    // cut and pushes the later columns to the right.
                    rowData = string.Format("{0, -70}{1, -20}{2}", indet + targetType, formulaType, value);
                }

                //取得したｼﾞｮｲﾝﾀｲﾌﾟ＋ﾀｰｹﾞｯﾄﾀｲﾌﾟ＋FomulaType＋FomulaValueを出力
                outData.AppendLine(rowData);

                //JoinType(OR/AND)に紐づく条件を出力
                if (condition.ConditionList != null && condition.ConditionList.Count > 0)
                {
                    // Each child is rendered one level deeper into the same builder, so the
                    // recursive call's return value is not needed.
                    for (int i = 0; i < condition.ConditionList.Count; i++)
                    {
                        //これを繰り返す
                        showSmartGroupCondition(condition.ConditionList[i], nestIndex + 1, outData);
                    }
                }
            }
            return outData;
        }
    }
}
