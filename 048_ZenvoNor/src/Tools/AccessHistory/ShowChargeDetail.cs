/*
 * Implements the "changehistory show" command, which prints machine access history entries fetched
 * through Context.Instance.Proxy. ParseParams turns the arguments into selection state held in
 * fields: how machines are chosen, a revision range or latest-only, a history path, ghost
 * (deleted-machine) mode, the output format and the profile scope. Invoke then picks one proxy
 * query from that state and gets back a dictionary of history-detail arrays keyed by Guid. Every
 * output path runs each array through getHistoryDetailbyRevFilter before writing vertical text,
 * one XML array, or CSV rows. For CSV the header must be built from the filtered data first,
 * because the check*Used scans fill the maximum-count and used-member fields that the csv*TypeList
 * properties read.
 */
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace ZenvoNor.Tools.AccessHistory
{
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// All parsed options live in instance fields, so ParseParams has to run before Invoke. The
    /// profile-column fields further down are filled during Invoke by the check methods and read
    /// back by the csv*TypeList properties, so their order of use matters.
    /// </summary>
    [Command("changehistory show",
        Help = "COMMANDshowChargeDetail",  Description = "TargetShowChargeDetail")]
    internal class ShowChargeDetail : CommandBase
    {
        #region private variables

        /// <summary>
        /// DeviceProfileの最大長
        /// </summary>
        private const int deviceProfileLength = 10;
        /// <summary>
        /// NetworkProfileの最大長
        /// </summary>
        private readonly int networkProfilesLength = ZenvoNor.Tools.Util.Utility.MaxNICNumber;
        /// <summary>
        /// StorageProfileの最大長
        /// </summary>
        private const int storageProfileLength = 5;
        /// <summary>
        /// Revisionの最初だけを出力(undo)
        /// </summary>
        private bool gather = false;
        /// <summary>
        /// Profileを必要とする(undo)
        /// </summary>
        private bool needProfile = false;
        /// <summary>
        /// charge情報の表示条件
        /// true: charged history only, false:all history
        /// </summary>
        private bool notCharged = true;
        /// <summary>
        /// 課金情報の表示方法
        /// true:項目を、縦並びで表示  with -vertical option
        /// false:項目を横並びで表示(CSV) without -vertical option
        /// </summary>
        private bool vertical = false;
        /// <summary>
        /// 課金情報の表示方法
        /// true:全ての項目を表示
        /// </summary>
        private bool full = true;
        /// <summary>
        /// true: XML手法で出力
        /// false: csv または vertical方式で出力
        /// </summary>
        private bool xmlout = false;
        /// <summary>
        /// 検索条件のgroupPathデータ
        /// </summary>
        private string pathName = null;
        /// <summary>
        /// 検索条件のgroupPathデータ(of history)
        /// </summary>
        private string pathNameOfHistory = null;
        /// <summary>
        /// true 削除された課金情報を検索するモード
        /// </summary>
        private bool ghostMachine = false;
        /// <summary>
        /// 検索条件のUUIDデータ
        /// </summary>
        private Guid uuid;
        /// <summary>
        /// 検索条件のMachineNameデータ
        /// </summary>
        private string machineName;
        /// <summary>
        /// -rev または -latest のオプション指定されているか
        /// </summary>
        private int startRev = -1;
        /// <summary>
        /// Inclusive upper bound of the revision range. It is set together with startRev from a
        /// -rev value and is only read while startRev is 0 or more. ParseParams does not reset it,
        /// so it only has meaning after a -rev value has been parsed.
        /// </summary>
        private int endRev;
        /// <summary>
        /// Set by -latest; getHistoryDetailbyRevFilter then keeps only the last element of each
        /// array and ignores startRev/endRev. ParseParams rejects -rev after -latest, and -latest
        /// after a parsed -rev value, so the two never both apply.
        /// </summary>
        private bool lastRev = false;
        /// <summary>
        /// 追加パラメータのタイプ
        /// </summary>
        private enum addParamType
        {
            /// <summary>
            /// none means no bare argument is expected next, and ParseParams reports one as an
            /// invalid parameter. Each value case resets to none after consuming its argument.
            /// machineProfile is the exception: it stays active, so several scope words can follow
            /// one -profile.
            /// </summary>
            none,
            /// <summary>
            /// Each member from here names the option whose value the next bare argument supplies.
            /// groupPath is also the starting state, so a leading argument without any option
            /// keyword is read as a group path.
            /// </summary>
            machineId,
            chargeId,
            machineIdFile,
            groupPath,
            groupPathOfHistory,
            uuid,
            machineName,
            /// <summary>
            /// rev expects either one non-negative number or a two-part "start-end" range; the rev
            /// case parses both forms.
            /// </summary>
            rev,
            machineProfile,
        };
        /// <summary>
        /// 実行オプションのタイプ
        /// </summary>
        private enum optParamType
        {
            /// <summary>
            /// Only one machine-selection mode may be chosen per run. ParseParams rejects a second
            /// selecting option, except that -uuid and -name share uuidOrMachineName and may be
            /// combined. A value of none makes Invoke enumerate all history.
            /// </summary>
            none,
            machineId,
            chargeId,
            machineIdFile,
            groupPath,
            /// <summary>
            /// Set by -uuid or -name. Invoke then either searches live machines by these values or,
            /// with -ghost, fetches deleted-machine history and applies the name and UUID later in
            /// the filter.
            /// </summary>
            uuidOrMachineName,
        }
        /// <summary>
        /// 実行オプションのタイプ
        /// </summary>
        private optParamType optParam = optParamType.none;
        /// <summary>
        /// 検索条件のMachineIdリスト
        /// </summary>
        private List<Guid> machineIds;
        /// <summary>
        /// 検索条件のChargeIdリスト
        /// </summary>
        private List<Guid> chargeIds;
        /// <summary>
        /// MachineId をファイルから読み込むときのパス名
        /// </summary>
        private string machineIdsFile = null;
        /// <summary>
        /// 表示対象とするMachineProfileの範囲
        /// </summary>
        [Flags]
        private enum MachineProfileScope
        {
            /// <summary>
            /// なし
            /// </summary>
            None = 0,
            /// <summary>
            /// Cpu 情報
            /// </summary>
            Cpu = 0x01,
            /// <summary>
            /// Memory 情報
            /// </summary>
            Memory = 0x02,
            /// <summary>
            /// Storage 情報
            /// </summary>
            Storage = 0x04,
            /// <summary>
            /// Network 情報
            /// </summary>
            Network = 0x08,
            /// <summary>
            /// 標準 Cpu + Memory
            /// </summary>
            Standard = Cpu | Memory,
            /// <summary>
            /// 全部
            /// </summary>
            All = Network | Standard | Storage
        };
        /// <summary>
        /// Built by OR-ing the words after -profile. A scope of None (-profile with no word, or no
        /// -profile) still shows CPU and memory but enables neither network nor storage. Example:
        /// "-profile network storage" gives Network|Storage, which hides the CPU and memory output.
        /// </summary>
        private MachineProfileScope machineProfileScope = MachineProfileScope.None;
        #endregion

        #region パラメータの解析

        /// <summary>
        /// Walks args once, left to right, with nextParamType remembering what the following bare
        /// argument means. An option keyword only sets that expectation and checks for conflicts;
        /// its value arrives later in the final else branch. Returns false with
        /// ParameterCheckErrorString set on the first conflict or unexpected value, while GUID text
        /// that does not parse throws from the Guid constructor. Example: "/Web -latest -vertical"
        /// stores the group path, sets lastRev and selects vertical output.
        /// </summary>
        protected override bool ParseParams(string[] args)
        {
            // The option fields are reset first so every parse starts from defaults. machineIds,
            // chargeIds, machineIdsFile and endRev are not in this list and keep any earlier
            // values.
            gather = false;
            needProfile = false;
            notCharged = true;
            vertical = false;
            full = true;
            xmlout = false;
            pathName = null;
            pathNameOfHistory = null;
            uuid = Guid.Empty;
            machineName = null;
            ghostMachine = false;
            // The -latest conflict check and the revision test in getHistoryDetailbyRevFilter both
            // treat a negative startRev as "no range given".
            startRev = -1; // 初期値としてマイナス
            lastRev = false;
            optParam = optParamType.none;
            machineProfileScope = MachineProfileScope.None;

            // Starting as groupPath lets the first argument be a bare group path without the -path
            // keyword. After any value has been consumed, a further bare argument falls to the
            // default case and fails.
            addParamType nextParamType = addParamType.groupPath;
            foreach (string arg in args)
            {
                // Keywords are compared case-insensitively under the current culture, so "-REV"
                // and "-Rev" are accepted the same way as "-rev".
                if (arg.Equals("-rev", StringComparison.CurrentCultureIgnoreCase))
                {
                    nextParamType = addParamType.rev;
                    // The two revision selectors exclude each other, so -rev is refused once
                    // -latest has been seen.
                    if (lastRev)
                    {
                        ParameterCheckErrorString = string.Format(
                                                        CultureInfo.CurrentCulture,
                                                        Resource.InvalidValueError,
                                                        "Parameter",
                                                        arg);

                        return false;
                    }
                }
                else if (arg.Equals("-latest", StringComparison.CurrentCultureIgnoreCase))
                {
                    nextParamType = addParamType.none;
                    // This check only sees a revision that was already parsed from a -rev value.
                    // "-rev" followed directly by "-latest", with no value in between, passes
                    // because startRev is still -1.
                    if (startRev >= 0)
                    {
                        ParameterCheckErrorString = string.Format(
                                                        CultureInfo.CurrentCulture,
                                                        Resource.InvalidValueError,
                                                        "Parameter",
                                                        arg);

                        return false;
                    }
                    lastRev = true;
                }
                else if (arg.Equals("-profile", StringComparison.CurrentCultureIgnoreCase))
                {
                    // needProfile asks the proxy to include profiles and adds profile lines or
                    // columns. The scope words that follow are handled by the machineProfile case.
                    nextParamType = addParamType.machineProfile;
                    needProfile = true;
                }
                else if (arg.Equals("-all", StringComparison.CurrentCultureIgnoreCase))
                {
                    nextParamType = addParamType.none;
                    // notCharged goes to every proxy query as its second argument; -all switches
                    // it from charged history only to all history.
                    notCharged = false;
                }
                else if (arg.Equals("-vertical", StringComparison.CurrentCultureIgnoreCase))
                {
                    nextParamType = addParamType.none;
                    vertical = true;
                }
                else if (arg.Equals("-full", StringComparison.CurrentCultureIgnoreCase))
                {
                    nextParamType = addParamType.none;
                    // full is also true by default after the reset above. It becomes the starting
                    // value of every used-member flag in the check*Used methods.
                    full = true;
                }
                else if (arg.Equals("-xml", StringComparison.CurrentCultureIgnoreCase))
                {
                    nextParamType = addParamType.none;
                    // xmlout is only read when -vertical is absent, because Invoke gives vertical
                    // output precedence.
                    xmlout = true;
                }
                else if (arg.Equals("-machineId", StringComparison.CurrentCultureIgnoreCase))
                {
                    nextParamType = addParamType.machineId;
                    // Any earlier selection mode makes -machineId a conflict, including a group
                    // path already parsed from a bare or -path value.
                    if (optParam != optParamType.none) {
                        ParameterCheckErrorString = string.Format(
                                                        CultureInfo.CurrentCulture,
                                                        Resource.InvalidValueError,
                                                        "Parameter",
                                                        arg);

                        return false;
                    }
                    optParam = optParamType.machineId;
                }
                else if (arg.Equals("-chargeId", StringComparison.CurrentCultureIgnoreCase))
                {
                    nextParamType = addParamType.chargeId;
                    // Same conflict rule as -machineId. The chargeId mode that is recorded here is
                    // rejected later by Invoke.
                    if (optParam != optParamType.none) {
                        ParameterCheckErrorString = string.Format(
                                                        CultureInfo.CurrentCulture,
                                                        Resource.InvalidValueError,
                                                        "Parameter",
                                                        arg);

                        return false;
                    }
                    optParam = optParamType.chargeId;
                }
                else if (arg.Equals("-uuid", StringComparison.CurrentCultureIgnoreCase))
                {
                    nextParamType = addParamType.uuid;
                    // -uuid may come after -name, and -name after -uuid, because both select
                    // uuidOrMachineName; any other earlier mode is a conflict.
                    if (optParam != optParamType.none && optParam != optParamType.uuidOrMachineName) {
                        ParameterCheckErrorString = string.Format(
                                                        CultureInfo.CurrentCulture,
                                                        Resource.InvalidValueError,
                                                        "Parameter",
                                                        arg);

                        return false;
                    }
                    optParam = optParamType.uuidOrMachineName;
                }
                else if (arg.Equals("-name", StringComparison.CurrentCultureIgnoreCase))
                {
                    nextParamType = addParamType.machineName;
                    if (optParam != optParamType.none && optParam != optParamType.uuidOrMachineName) {
                        ParameterCheckErrorString = string.Format(
                                                        CultureInfo.CurrentCulture,
                                                        Resource.InvalidValueError,
                                                        "Parameter",
                                                        arg);

                        return false;
                    }
                    optParam = optParamType.uuidOrMachineName;
                }
                else if (arg.Equals("-historypath", StringComparison.CurrentCultureIgnoreCase))
                {
                    nextParamType = addParamType.groupPathOfHistory;
                    // -historypath filters on the path stored in each history entry. It is refused
                    // only when -uuid or -name came earlier; placed before them, it is accepted.
                    if (optParam == optParamType.uuidOrMachineName) {
                        ParameterCheckErrorString = string.Format(
                                                        CultureInfo.CurrentCulture,
                                                        Resource.InvalidValueError,
                                                        "Parameter",
                                                        arg);

                        return false;
                    }
                }
                else if (arg.Equals("-path", StringComparison.CurrentCultureIgnoreCase))
                {
                    nextParamType = addParamType.groupPath;
                    // -path does not set optParam itself; the groupPath value case does. A later
                    // selecting option is therefore refused by its own conflict check.
                    if (optParam != optParamType.none) {
                        ParameterCheckErrorString = string.Format(
                                                        CultureInfo.CurrentCulture,
                                                        Resource.InvalidValueError,
                                                        "Parameter",
                                                        arg);

                        return false;
                    }
                }
                else if (arg.Equals("-ghost", StringComparison.CurrentCultureIgnoreCase))
                {
                    nextParamType = addParamType.none;
                    // -ghost changes Invoke in two ways. With uuid/name it switches to
                    // deleted-machine history. With a group path it falls back to the default
                    // enumeration, and the path is then tested on each machine's final entry.
                    ghostMachine = true;
                }
                else if (arg.Equals("-machineIdFile", StringComparison.CurrentCultureIgnoreCase))
                {
                    nextParamType = addParamType.machineIdFile;
                    if (optParam != optParamType.none) {
                        ParameterCheckErrorString = string.Format(
                                                        CultureInfo.CurrentCulture,
                                                        Resource.InvalidValueError,
                                                        "Parameter",
                                                        arg);

                        return false;
                    }
                    // Selects file mode. The file is read as soon as its path argument is parsed,
                    // not later in Invoke.
                    optParam = optParamType.machineIdFile;
                }
                else {
                    // Reached for every argument that is not a keyword; the pending nextParamType
                    // decides where the value goes.
                    switch (nextParamType) {

                        // The value is a comma-separated list of GUIDs, appended to any earlier
                        // list. Guid.Empty and duplicates are skipped. Example: "A,B,A", with A
                        // and B valid GUIDs, adds A and then B.
                        case addParamType.chargeId:
                            nextParamType = addParamType.none;
                            if (chargeIds == null) {
                                chargeIds = new List<Guid>();
                            }
                            string[] elms = arg.Split(',');
                            foreach (string elm in elms) {
                                Guid targetId = new Guid(elm);
                                if (targetId != Guid.Empty && !chargeIds.Contains(targetId)) {
                                    chargeIds.Add(targetId);
                                }
                            }
                            break;
                        // Same comma-separated parsing as chargeId. This list is what Invoke sends
                        // to EnumerateMachineAccessHistoryDetailByMachineIds.
                        case addParamType.machineId:
                            nextParamType = addParamType.none;
                            if (machineIds == null) {
                                machineIds = new List<Guid>();
                            }
                            string[] elms2 = arg.Split(',');
                            foreach (string elm in elms2) {
                                Guid targetId = new Guid(elm);
                                if (targetId != Guid.Empty && !machineIds.Contains(targetId)) {
                                    machineIds.Add(targetId);
                                }
                            }
                            break;
                        // Unlike -machineId, this replaces machineIds with the file contents
                        // instead of appending to it. readIdFile throws when the file is missing
                        // or a line is not a GUID.
                        case addParamType.machineIdFile:
                            nextParamType = addParamType.none;
                            machineIdsFile = arg;
                            machineIds = readIdFile(machineIdsFile);
                            break;
                        case addParamType.uuid:
                            nextParamType = addParamType.none;
                            // A single GUID. If -name is also given, getMachinesByNameOther keeps
                            // only machines that match both.
                            uuid = new Guid(arg);
                            break;
                        case addParamType.machineName:
                            nextParamType = addParamType.none;
                            machineName = arg;
                            break;
                        // Slashes become backslashes, and a path not starting with a backslash
                        // gets the verbatim @"\\" prefix inserted. getHistoryDetailbyRevFilter
                        // normalizes stored group paths the same way, so its StartsWith
                        // comparisons line up.
                        case addParamType.groupPath:
                            nextParamType = addParamType.none;
                            pathName = arg.Replace('/', '\\');
                            if (pathName.Length > 0 && pathName[0] != '\\') {
                                pathName = pathName.Insert(0, @"\\");
                            }
                            // optParam is set here rather than at -path, so a bare leading path
                            // also counts as a selection mode.
                            optParam = optParamType.groupPath;
                            break;
                        // Accepts "n" or "n-m". Example: "3-7" sets startRev 3 and endRev 7, and
                        // "5" sets both to 5. The filter treats the range as inclusive.
                        case addParamType.rev:
                            nextParamType = addParamType.none;
                            if (arg.Contains("-")) {
                                // 指定フォーマット
                                // num-num
                                string[] strs = arg.Split('-');
                                // Only an exact two-part split whose first part is numeric sets
                                // the range. "1-2-3" splits into three parts, so short-circuiting
                                // leaves startRev untouched.
                                if (strs != null && strs.Length == 2 && int.TryParse(strs[0], out startRev)) {
                                    int.TryParse(strs[1], out endRev);
                                }
                            }
                            else {
                                // endRev is copied only for a non-negative number, so a single
                                // value becomes a one-revision range.
                                if (int.TryParse(arg, out startRev) && startRev >= 0) {
                                    endRev = startRev;
                                }
                            }
                            break;
                        // Normalized like the group path but only stored. It filters entries one
                        // by one in getHistoryDetailbyRevFilter and does not change how machines
                        // are selected.
                        case addParamType.groupPathOfHistory:
                            nextParamType = addParamType.none;
                            pathNameOfHistory = arg.Replace('/', '\\');
                            if (pathNameOfHistory.Length > 0 && pathNameOfHistory[0] != '\\') {
                                pathNameOfHistory = pathNameOfHistory.Insert(0, @"\\");
                            }
                            break;
                        // nextParamType is not reset here, so every following bare word is read as
                        // another scope until a keyword appears. ToLower uses the current culture.
                        // An unknown word fails, with the enum value name used as the parameter
                        // label in the message.
                        case addParamType.machineProfile:
                            switch (arg.ToLower()) {
                                case "network":
                                    machineProfileScope |= MachineProfileScope.Network;
                                    break;
                                case "storage":
                                    machineProfileScope |= MachineProfileScope.Storage;
                                    break;
                                case "standard":
                                    machineProfileScope |= MachineProfileScope.Standard;
                                    break;
                                case "all":
                                    machineProfileScope |= MachineProfileScope.All;
                                    break;
                                default:
                                    ParameterCheckErrorString = string.Format(
                                                                    CultureInfo.CurrentCulture,
                                                                    Resource.InvalidValueError,
                                                                    nextParamType,
                                                                    arg);
                                    return false;
                            }
                            break;

                        // Rejects a bare argument when no value is expected, such as a second path
                        // after the first one or a word after -vertical.
                        default:
                            ParameterCheckErrorString = string.Format(
                                                            CultureInfo.CurrentCulture,
                                                            Resource.InvalidValueError,
                                                            "Parameter",
                                                            arg);

                            return false;
                    }
                }
            }
            return true;
        }

        #endregion
        #region machineIdのファイル読み込み
        /// <summary>
        /// Reads one GUID per line and keeps the first occurrence of each, preserving the file
        /// order. A missing file raises ArgumentException with the NotFound text. A blank or
        /// malformed line throws from the Guid constructor and aborts the parse.
        /// </summary>
        private List<Guid> readIdFile(string filename)
        {
            List<Guid> refIdList = new List<Guid>();

            FileInfo fileInfoIn = new FileInfo(filename);

            if (!fileInfoIn.Exists) {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "FileName", filename));
            }
            // The using block closes the reader even when a line fails to parse part-way through
            // the file.
            using (StreamReader inFile = fileInfoIn.OpenText()) {
                while (!inFile.EndOfStream) {
                    Guid item = new Guid(inFile.ReadLine());
                    // A duplicate line is dropped; the position of its first appearance is kept.
                    if (!refIdList.Contains(item)) {
                        refIdList.Add(item);
                    }
                }
            }

            return refIdList;
        }
        #endregion
        #region 表示処理
        /// <summary>
        /// 表示処理
        /// </summary>
        /// <returns></returns>
        protected override string Invoke()
        {
            // Ghost mode with a group path skips the running-machine group lookup below: all
            // history is enumerated instead, and the path is applied in
            // getHistoryDetailbyRevFilter to each machine's final entry.
            if (optParam == optParamType.groupPath && ghostMachine) {
                optParam = optParamType.none;
            }
            try {
                // Each value is an array of history details under one Guid key. Every branch below
                // assigns this except chargeId, which throws.
                Dictionary<Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> list = null;
                switch (optParam) {
                    // -chargeId passes parsing but is rejected here with OptionNoExistError, so
                    // chargeIds does not reach any query.
                    case optParamType.chargeId:
                        throw new ArgumentException(
                            string.Format(CultureInfo.CurrentCulture, Resource.OptionNoExistError, "-chargeid"));
                    case optParamType.machineId:
                    // Explicit IDs and the ID file both end up in machineIds. gather, notCharged
                    // and needProfile go unchanged to every query in this switch.
                    case optParamType.machineIdFile:
                        // MachineId指定の場合は検索して取得
                        list
                            = Context.Instance.Proxy.EnumerateMachineAccessHistoryDetailByMachineIds(
                                gather,
                                notCharged,
                                needProfile,
                                machineIds.ToArray());
                        break;
                    case optParamType.uuidOrMachineName:
                        // ゴースト検索条件の場合
                        if (ghostMachine) {
                            // No name or UUID is sent to this query; all deleted-machine history
                            // comes back. uuid and machineName narrow it afterwards in
                            // getHistoryDetailbyRevFilter, where the name must match exactly, case
                            // included.
                            list
                                = Context.Instance.Proxy.EnumerateDeletedMachineAccessHistory(
                                    gather,
                                    notCharged,
                                    needProfile);
                        }
                        // 通常検索条件の場合
                        else {
                            // Live machines are resolved through the search service. An empty
                            // result raises ArgumentException with NotFound3 before any history
                            // query runs.
                            machineIds = getMachinesByNameOther(this.uuid, this.machineName);
                            if (machineIds.Count < 1) {
                                throw new ArgumentException(
                                    string.Format(
                                        CultureInfo.CurrentCulture,
                                        Resource.NotFound3,
                                        "Machine"
                                    )
                                );
                            }
                            list
                                = Context.Instance.Proxy.EnumerateMachineAccessHistoryDetailByMachineIds(
                                    gather,
                                    notCharged,
                                    needProfile,
                                    machineIds.ToArray());
                        }
                        break;
                    case optParamType.groupPath:
                        // Collects running machines under the group and all of its subgroups. A
                        // path that resolves to nothing, to an untyped node, or only part of the
                        // way returns an empty list and raises NotFound6 here.
                        machineIds = getMachineIdsByGroupPath(pathName);
                        if ((machineIds == null || machineIds.Count < 1)) {
                            throw new ArgumentException(
                                string.Format(
                                    CultureInfo.CurrentCulture,
                                    Resource.NotFound6,
                                    "GroupName",
                                    pathName
                                )
                            );
                        }
                        list
                            = Context.Instance.Proxy.EnumerateMachineAccessHistoryDetailByMachineIds(
                                gather,
                                notCharged,
                                needProfile,
                                machineIds.ToArray());
                        break;
                    // No selection option was given, so all history is fetched. In ghost mode the
                    // filter later keeps only machines whose final entry has a DeleteMachine
                    // value.
                    default:
                        list
                            = Context.Instance.Proxy.EnumerateMachineAccessHistory(
                                gather,
                                notCharged,
                                needProfile);
                        break;
                }

                // Vertical output applies the revision and path filters inside
                // createSummaryOfHistoryDetail, and -xml has no effect on this path.
                if (vertical) {
                    string[] strs = createSummaryOfHistoryDetail(list);

                    foreach (string str in strs) {
                        System.Console.WriteLine(str);
                    }
                }
                else {
                    // xml output
                    if (xmlout) {
                        // The XML is one flat array of every surviving entry from all keys, so the
                        // grouping by key is not kept in the output.
                        List<MachineAccessHistoryDetail> refHistoryList = new List<MachineAccessHistoryDetail>();
                        DataContractSerializer serializer = new DataContractSerializer(typeof(MachineAccessHistoryDetail[]));

                        foreach (MachineAccessHistoryDetail[] localHistoryDetailList in list.Values) {
                            refHistoryList.AddRange(getHistoryDetailbyRevFilter(localHistoryDetailList));
                        }

                        // Serializes straight onto the raw standard-output stream rather than
                        // Console.Out. The using block disposes that stream when serialization
                        // ends.
                        using (Stream stdout = Console.OpenStandardOutput()) {
                            serializer.WriteObject(stdout, refHistoryList.ToArray());
                        }

                        // Returning here skips the CSV path below; the XML is already written.
                        return null;
                    }

                    // 指定されたRevisionに該当するもののみの抽出
                    Dictionary<Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> listByRev = new Dictionary<Guid, MachineAccessHistoryDetail[]>();
                    // Inside this loop and the next one, the loop variable uuid shadows the uuid
                    // field and holds the dictionary key. Filtering before the header is built
                    // means profile columns are sized from filtered entries only.
                    foreach (Guid uuid in list.Keys) {
                        List<ZenvoNor.Model.MachineAccessHistoryDetail> l例 = new List<MachineAccessHistoryDetail>();
                        foreach (ZenvoNor.Model.MachineAccessHistoryDetail elm in
                                                getHistoryDetailbyRevFilter(list[uuid])) {
                            l例.Add(elm);
                        }
                        // A key whose entries were all filtered out still gets an empty array, so
                        // it produces no rows.
                        listByRev.Add(uuid, l例.ToArray());
                    }

                    // Columns run as history fields, then profile columns, then time fields. The
                    // same headerList is passed with every row to ShowCSVFormatData.
                    List<string> headerList = new List<string>();
                    headerList.AddRange(csvChargeDetailTypeList);
                    if (needProfile) {
                        // This call must come before the row loop. It runs
                        // checkNetworkProfilesUsed and checkStorageProfilesUsed, which set the
                        // fields that csvNetworkProfilesTypeList and csvStorageProfilesTypeList
                        // read.
                        headerList.AddRange(csvMachineProfileTypeList(listByRev));
                    }
                    headerList.AddRange(csvChargeTimeTypeList);
                    ShowUtility.ShowFormatHeader(headerList);
                    foreach (Guid uuid in listByRev.Keys) {
                        foreach (ZenvoNor.Model.MachineAccessHistoryDetail elm in listByRev[uuid]) {
                            // getHistoryDetailInfo returns name/value pairs whose names follow the
                            // same patterns as the header strings, for example "NetworkProfile[0]
                            // Name".
                            ShowUtility.ShowCSVFormatData(getHistoryDetailInfo(elm), headerList);
                        }
                    }
                }
            }
            catch (Exception e) {
                // Any failure, including the ArgumentExceptions raised above for bad selections,
                // is logged and then rethrown; the bare throw keeps the original stack trace.
                Logger.ExceptionLogging(e);

                throw;
            }

            // All output has already gone to the console, so there is no text to return.
            return null;
        }
        /// <summary>
        /// Groupパスを元に指定対象のMachineリストを取得する (仮想マシンは含まれない)
        /// </summary>
        /// <param name="path">グループパス名</param>
        /// <returns>Machineのidリスト</returns>
        public static List<Guid> getMachineIdsByGroupPath(string path)
        {
            List<Guid> idList = new List<Guid>();

            int pathIndex = 0;
            // Looks the path up in the group-view tree. The node that comes back and the pathIndex
            // set through the out parameter together decide whether the match can be used.
            TreeNodeItem モ木 = ZenvoNor.Tools.Util.Utility.GetTargetTreeNodeItem(ViewType.GroupView, path, out pathIndex);
            if (モ木 == null) {
                //見つからない場合処理なし
                return idList;
            }
            //種別なしの場合は以下処理を行わない
            if (モ木.GroupType == ServerGroupType.None) {
                return idList;
            }
            if (pathIndex > 1) {
                //グループ名の途中まで処理をしてしまった場合は、処理なし
                return idList;
            }

            //グループが見つかったら、それにぶら下がるマシンを探す。
            List<Machine> machines = getRunningMachines(モ木.Guid, モ木.GroupType);
            // A group without running machines yields an empty list, which Invoke reports as
            // NotFound6.
            if (machines == null || machines.Count < 1) {
                return idList;
            }
            // Only each machine's Identifier is kept; these IDs go to
            // EnumerateMachineAccessHistoryDetailByMachineIds.
            foreach (Machine machine in machines) {
                idList.Add(machine.Identifier);
            }

            return idList;
        }
        /// <summary>
        /// The machines running in a group and in the groups under it (a category's run in its groups, a
        /// group's in its models), each once.
        /// </summary>
        private static List<Machine> getRunningMachines(Guid groupId, ServerGroupType groupType)
        {
            List<Machine> machines = new List<Machine>();
            // A category node contributes no machines of its own, only those of its subgroups. A
            // null result from either proxy call is replaced by an empty collection, so a leaf
            // group without machines adds nothing.
            if (groupType != ServerGroupType.Category) {
                machines.AddRange(Context.Instance.Proxy.EnumerateRunningMachineByServerGroupId(groupId) ?? new MachineCollection());
            }
            foreach (ZenvoNor.Model.ServerGroup group in Context.Instance.Proxy.EnumerateSubgroup(groupId) ?? new ServerGroupCollection()) {
                // Recurses into each subgroup with that subgroup's own type, so the depth follows
                // the group tree.
                machines.AddRange(getRunningMachines(group.Identifier, group.Type));
            }
            // A machine reached through more than one group appears once; GroupBy keeps its first
            // occurrence in enumeration order.
            return machines.GroupBy(m => m.Identifier).Select(g => g.First()).ToList();
        }
        /// <summary>
        /// 検索文字列としてUUID、、名称についてやってみる、(他は全て無視している)
        /// </summary>
        /// <param name="uuid">UUID指定</param>
        /// <param name="machineName">名称指定</param>
        /// <returns>machine情報のidリスト</returns>
        public static List<Guid> getMachinesByNameOther(Guid uuid, string machineName)
        {
            // The search text is the UUID, the name, or both joined by one space. Example: a UUID
            // plus the name "web01" gives "<uuid> web01", while the name alone gives "web01". The
            // text stays null when neither is given.
            string searchword = null;
            if (uuid != Guid.Empty) {
                searchword += uuid.ToString();
            }
            if(!string.IsNullOrEmpty(machineName)) {
                if (!string.IsNullOrEmpty(searchword)) {
                    searchword += " ";
                }
                searchword += machineName;
            }
            // Each hit is checked again below. A given UUID must equal the machine's Uuid, and a
            // given name must equal its Name ignoring case, so hits that are not exact matches are
            // dropped.
            IList<MachineDetail> mds = Context.Instance.Proxy.Search(searchword, false);
            List<Guid> idList = new List<Guid>();

            // Null details, details without a Machine, and machines whose Identifier is Guid.Empty
            // are skipped.
            foreach (MachineDetail md in mds) {
                if (md != null && md.Machine != null) {
                    //UUIDで絞込み
                    if (!(uuid != Guid.Empty && !(uuid == md.Machine.Uuid))) {
                        //MachineNameで絞込み
                        if (!(!string.IsNullOrEmpty(machineName) && !(machineName.ToLower().Equals(md.Machine.Name.ToLower())))) {
                            //該当したら
                            if (md.Machine.Identifier != Guid.Empty) {
                                // Example: searching "Web01" keeps a hit named "web01", because
                                // both sides are lowercased, but drops "web01-b".
                                idList.Add(md.Machine.Identifier);
                            }
                        }
                    }
                }
            }
            return idList;
        }

        #endregion
        #region 作業用Method(表示処理用)
        /// <summary>
        /// 指定されたRevisonの範囲で抽出したリストを作る
        /// </summary>
        /// <param name="elms">課金情報配列</param>
        /// <returns>課金情報配列</returns>
        private MachineAccessHistoryDetail[] getHistoryDetailbyRevFilter(MachineAccessHistoryDetail[] elms)
        {
            List<MachineAccessHistoryDetail> 例 = new List<MachineAccessHistoryDetail>();
            // lastCount counts down as the loop advances and reaches 0 only on the final element,
            // which is how the last entry is recognized without an index. Example: with 3 elements
            // it reads 2, 1, then 0. Which entry is last depends on the order of the array as
            // received.
            int lastCount = elms.Length;
            foreach (ZenvoNor.Model.MachineAccessHistoryDetail elm in elms) {
                lastCount--;
                // history の 済みのパス情報の先頭に\があるか調べる。
                string equalGroupPath = elm.MachineAccessHistory.GroupPath;
                // Stored group paths get the same slash conversion and prefix as pathName and
                // pathNameOfHistory, so StartsWith compares like with like. A null or empty stored
                // path stays as it is and fails every path test below.
                if (!string.IsNullOrEmpty(equalGroupPath)) {
                    equalGroupPath = equalGroupPath.Replace('/', '\\');
                    if (equalGroupPath[0] != '\\') {
                        equalGroupPath = equalGroupPath.Insert(0, @"\\");
                    }
                }

                // 削除マシン以外は条件にいれない
                if (ghostMachine) {
                    // The ghost checks on the final entry decide for the whole machine. Earlier
                    // entries may already be in the list, so a failing check clears it and ends
                    // the loop, which drops every revision of that machine.
                    if (lastCount < 1) {
                        // A final entry with no DeleteMachine value marks a machine that is not
                        // deleted.
                        if (elm.MachineAccessHistory.DeleteMachine == null) {
                            例.Clear();
                            break;
                        }

                        // The stored path must start with pathName, and the match must end at a
                        // segment boundary. Example: pathName \Web keeps \Web and \Web\Node1 but
                        // drops \WebFarm, whose character right after the prefix is F.
                        if (!string.IsNullOrEmpty(pathName)) {
                            if (string.IsNullOrEmpty(equalGroupPath) || !equalGroupPath.StartsWith(pathName)) {
                                //対象外  出力しない
                                例.Clear();
                                break;
                            }
                            else if (equalGroupPath.Length > pathName.Length) {
                                if (equalGroupPath[pathName.Length] != '\\') {
                                    //対象外  出力しない
                                    例.Clear();
                                    break;
                                }
                            }
                        }
                    }
                    // ゴーストの場合パス以外の検索条件が入っている場合は抽出しない
                    if (!string.IsNullOrEmpty(machineName) && !(machineName == elm.MachineAccessHistory.MachineName)) {
                        // 対象外
                        continue;
                    }
                    // Together with the name check just above, this skips non-matching entries one
                    // at a time rather than clearing the whole machine. The name comparison here
                    // is exact and case-sensitive, unlike the lowercased one in
                    // getMachinesByNameOther.
                    if (uuid != Guid.Empty && !(uuid == elm.MachineAccessHistory.MachineUuid)) {
                        // 対象外
                        continue;
                    }
                }

                // History のRevisionが指定された条件範囲かどうか決定する
                if (lastRev) {
                    // 最後のオプション指定のみ抽出
                    if (lastCount > 0) {
                        // 対象外
                        continue;
                    }
                }
                else {
                    // With -latest only the element where lastCount is 0 survives the check above.
                    // Otherwise a -rev range keeps revisions from startRev to endRev inclusive;
                    // example: "-rev 2-4" keeps 2, 3 and 4 and skips 1 and 5. With startRev at -1,
                    // no revision test applies.
                    if (startRev >= 0) {
                        if (startRev > elm.MachineAccessHistory.Revision ||
                        endRev < elm.MachineAccessHistory.Revision) {
                            // 対象外
                            continue;
                        }
                    }
                }
                // History のGroupPathが指定された条件範囲かどうか決定する
                if (!string.IsNullOrEmpty(pathNameOfHistory)) {
                    // Same prefix-and-boundary rule as pathName, but applied per entry, so a
                    // machine can keep only those revisions recorded under the given path.
                    if (string.IsNullOrEmpty(equalGroupPath) ||
                            !equalGroupPath.StartsWith(pathNameOfHistory)) {
                        //対象外  出力しない
                        continue;
                    }
                    else if (equalGroupPath.Length > pathNameOfHistory.Length) {
                        // Example: -historypath \Web with a stored path of \Web2 passes StartsWith
                        // but is skipped here, because index 4 holds 2 rather than a backslash.
                        if (equalGroupPath[pathNameOfHistory.Length] != '\\') {
                            //対象外  出力しない
                            continue;
                        }
                    }
                }

                // Reached only when every active filter has passed.
                例.Add(elm);
            }
            return 例.ToArray();
        }
        #endregion

        #region 縦表記の対象データの作成
        /// <summary>
        /// Historyの明細に関する縦表記のデータを作成する。
        /// </summary>
        /// <param name="list">バインドしたMachineUuidによるDictionary(UUIDは別名参照しているので、同じMachineの全情報)</param>
        /// <returns>Historyに関する縦表記の文字列配列</returns>
        private string[] createSummaryOfHistoryDetail(
            Dictionary<Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> list)
        {
            List<string> 例 = new List<string>();
            // An empty dictionary gives an empty array, without the closing blank line added at
            // the end.
            if (list.Count == 0) {
                return 例.ToArray();
            }
            string editString = "";

            foreach (Guid uuid in list.Keys) {
                // header lets the per-key separator and count print once, and only when at least
                // one entry survives the filter.
                bool header = false;
                foreach (ZenvoNor.Model.MachineAccessHistoryDetail elm in
                                getHistoryDetailbyRevFilter(list[uuid])) {
                    string[] summary = getSummaryOfHistoryDetail(elm);
                    if (summary.Length < 1) {
                        continue;
                    }
                    if (!header) {
                        header = true;
                        editString = "";
                        例.Add(editString);
                        editString = "-------------------------------------------";
                        例.Add(editString);
                        // The count is list[uuid].Length, taken before filtering, so it can exceed
                        // the entries printed under it. Example: five revisions with -latest print
                        // "history count is 5" above a single entry.
                        editString = string.Format("  history count is {0}", list[uuid].Length.ToString());
                        例.Add(editString);
                    }
                    例.AddRange(summary);
                }
            }
            // One blank line closes the output whenever at least one key was present.
            例.Add("");
            return 例.ToArray();
        }
        /// <summary>
        /// Historyの明細の中の縦表記名の配列を取得する。
        /// </summary>
        /// <param name="elm">History明細データ</param>
        /// <returns>Historyの明細の内容を示した縦表記データ文字列配列(vertical)</returns>
        private string[] getSummaryOfHistoryDetail(ZenvoNor.Model.MachineAccessHistoryDetail elm)
        {
            string editString;
            // Lines are appended in a fixed order, and each entry starts with an empty line, so
            // the returned array is never empty.
            List<string> 縦 = new List<string>();

            // 空行
            editString = "";
            縦.Add(editString);
            // UUID
            editString = string.Format(
                            "   UUID = {0}",
                            elm.MachineAccessHistory.MachineUuid.ToString());
            縦.Add(editString);
            // HistoryのRevision番号
            editString = string.Format(
                            "   History Revision = {0}",
                            ShowUtility.GetCommonTypeString(elm.MachineAccessHistory.Revision));
            縦.Add(editString);
            // RevisionStart
            editString = string.Format(
                            "     RevisionStart = {0}",
                            ShowUtility.GetLocalTime(elm.MachineAccessHistory.RevisionStart));
            縦.Add(editString);
            // RevisionEnd
            editString = string.Format(
                            "     RevisionEnd = {0}",
                            ShowUtility.GetLocalTime(elm.MachineAccessHistory.RevisionEnd));
            縦.Add(editString);
            // GroupPath
            editString = string.Format(
                            "     Group Path   = {0}",
                            ShowUtility.GetCommonTypeString(elm.MachineAccessHistory.GroupPath));
            縦.Add(editString);
            // MachineName
            editString = string.Format(
                            "     Machine Name = {0}",
                            ShowUtility.GetCommonTypeString(elm.MachineAccessHistory.MachineName));
            縦.Add(editString);
            // ResourcePoolName
            editString = string.Format(
                            "     ResourcePoolName = {0}",
                            ShowUtility.GetCommonTypeString(elm.MachineAccessHistory.ResourcePoolName));
            縦.Add(editString);
            // MachineProfile情報
            if (elm.MachineProfile == null) {
                // A missing profile prints "MachineProfile = None" only when -profile was given;
                // otherwise no profile line appears for that entry.
                if (needProfile) {
                    // null
                    editString = "     MachineProfile = None";
                    縦.Add(editString);
                }
            }
            else {
                // マシンプロファイル名称
                editString = string.Format(
                    "     MachineProfile Name = {0}",
                    ShowUtility.GetCommonTypeString(elm.MachineProfile.ProfileName));
                // The profile name and the ComputerSystemProfile fields print whatever the scope
                // is. Only the CPU, memory, network and storage blocks depend on
                // machineProfileScope.
                縦.Add(editString);
                // ComputerSystemProfile 情報
                if (elm.MachineProfile.ComputerSystemProfile != null) {
                    // ComputerSystemProfile Name
                    editString = string.Format(
                        "      ComputerSystemProfile Name = {0}",
                        ShowUtility.GetCommonTypeString(elm.MachineProfile.ComputerSystemProfile.Name));
                    縦.Add(editString);
                    // ComputerSystemProfile Cost
                    editString = string.Format(
                        "      ComputerSystemProfile Cost = {0}",
                        ShowUtility.GetCommonTypeString(elm.MachineProfile.ComputerSystemProfile.Cost));
                    縦.Add(editString);
                    // ComputerSystemProfile ModelName
                    editString = string.Format(
                        "      ComputerSystemProfile ModelName = {0}",
                        ShowUtility.GetCommonTypeString(elm.MachineProfile.ComputerSystemProfile.ModelName));
                    縦.Add(editString);
                    // ComputerSystemProfile OperatingSystem
                    editString = string.Format(
                        "      ComputerSystemProfile OperatingSystem = {0}",
                        ShowUtility.GetCommonTypeString(elm.MachineProfile.ComputerSystemProfile.OperatingSystem));
                    縦.Add(editString);
                    // ComputerSystemProfile OsType
                    editString = string.Format(
                        "      ComputerSystemProfile OsType = {0}",
                        ShowUtility.GetCommonTypeString(elm.MachineProfile.ComputerSystemProfile.OsType));
                    縦.Add(editString);
                    // ComputerSystemProfile ProfileName
                    editString = string.Format(
                        "      ComputerSystemProfile ProfileName = {0}",
                        ShowUtility.GetCommonTypeString(elm.MachineProfile.ComputerSystemProfile.ProfileName));
                    縦.Add(editString);
                    // ComputerSystemProfile TenantId
                    editString = string.Format(
                        "      ComputerSystemProfile TenantId = {0}",
                        ShowUtility.GetCommonTypeString(elm.MachineProfile.ComputerSystemProfile.TenantId));
                    縦.Add(editString);
                }
                // CPUプロファイル情報
                if (elm.MachineProfile.CpuProfile != null) {
                    // CPU lines appear when the scope has the Cpu bit or is None. Example:
                    // "-profile standard" or "-profile all" shows them, and "-profile network"
                    // alone hides them.
                    if ((machineProfileScope & MachineProfileScope.Cpu) == MachineProfileScope.Cpu || machineProfileScope == MachineProfileScope.None) {
                        // VirtualQuantity
                        editString = string.Format(
                            "      CpuProfile VirtualQuantity = {0}",
                            ShowUtility.GetCommonTypeString(elm.MachineProfile.CpuProfile.VirtualQuantity));
                        縦.Add(editString);
                        // Weight
                        editString = string.Format(
                            "      CpuProfile Weight = {0}",
                            ShowUtility.GetCommonTypeString(elm.MachineProfile.CpuProfile.Weight));
                        縦.Add(editString);
                        // Reservation
                        editString = string.Format(
                            "      CpuProfile Reservation = {0}",
                            ShowUtility.GetCommonTypeString(elm.MachineProfile.CpuProfile.Reservation));
                        縦.Add(editString);
                        // Limit
                        editString = string.Format(
                            "      CpuProfile Limit = {0}",
                            ShowUtility.GetCommonTypeString(elm.MachineProfile.CpuProfile.Limit));
                        縦.Add(editString);
                    }
                }
                // Memoryプロファイル情報
                if (elm.MachineProfile.MemoryProfile != null) {
                    // Same rule as CPU, using the Memory bit.
                    if ((machineProfileScope & MachineProfileScope.Memory) == MachineProfileScope.Memory || machineProfileScope == MachineProfileScope.None) {
                        // VirtualQuantity
                        editString = string.Format(
                            "      MemoryProfile VirtualQuantity = {0}",
                            ShowUtility.GetCommonTypeString(elm.MachineProfile.MemoryProfile.VirtualQuantity));
                        縦.Add(editString);
                        // Weight
                        editString = string.Format(
                            "      MemoryProfile Weight = {0}",
                            ShowUtility.GetCommonTypeString(elm.MachineProfile.MemoryProfile.Weight));
                        縦.Add(editString);
                        // Reservation
                        editString = string.Format(
                            "      MemoryProfile Reservation = {0}",
                            ShowUtility.GetCommonTypeString(elm.MachineProfile.MemoryProfile.Reservation));
                        縦.Add(editString);
                        // Limit
                        editString = string.Format(
                            "      MemoryProfile Limit = {0}",
                            ShowUtility.GetCommonTypeString(elm.MachineProfile.MemoryProfile.Limit));
                        縦.Add(editString);
                    }
                }
                // ネットワークプロファイル情報
                if (elm.MachineProfile.NetworkProfiles != null && (machineProfileScope & MachineProfileScope.Network) == MachineProfileScope.Network) {
                    editString = string.Format(
                                    "      NetworkProfiles count = {0}",
                                    elm.MachineProfile.NetworkProfiles.Count.ToString());
                    縦.Add(editString);
                    // Zero-based index printed in each NetworkProfile[n] label.
                    int ヒドー = 0;

                    foreach (ZenvoNor.Model.NetworkProfile item in elm.MachineProfile.NetworkProfiles) {
                        // Network物理ポート名
                        editString = string.Format(
                            "        NetworkProfile[" + ヒドー + "] Name = {0}",
                            ShowUtility.GetCommonTypeString(item.Name));
                        縦.Add(editString);
                        // Network物理ポートステータス
                        editString = string.Format(
                            "        NetworkProfile[" + ヒドー + "] ActiveState = {0}",
                            ShowUtility.GetCommonTypeString(item.ActiveState));
                        縦.Add(editString);
                        // アドレスタイプ:MACアドレスタイプ（default）
                        editString = string.Format(
                            "        NetworkProfile[" + ヒドー + "] Address = {0}",
                            ShowUtility.GetCommonTypeString(item.Address));
                        縦.Add(editString);
                        //ConnectedDevice
                        editString = string.Format(
                            "        NetworkProfile[" + ヒドー + "] ConnectedDevice = {0}",
                            ShowUtility.GetCommonTypeString(item.ConnectedDevice));
                        縦.Add(editString);
                        // インデックスID
                        editString = string.Format(
                            "        NetworkProfile[" + ヒドー + "] IndexId = {0}",
                            ShowUtility.GetCommonTypeString(item.IndexId));
                        縦.Add(editString);
                        // netプロファイル仮想マシン
                        //  VLANモード:VLAN ID指定
                        editString = string.Format(
                            "        NetworkProfile[" + ヒドー + "] VlanId = {0}",
                            ShowUtility.GetCommonTypeString(item.VlanId));
                        縦.Add(editString);
                        //  VLAN ID
                        editString = string.Format(
                            "        NetworkProfile[" + ヒドー + "] ExtendVlanId = {0}",
                            ShowUtility.GetCommonTypeString(item.ExtendVlanId));
                        縦.Add(editString);
                        // ネットワークプロファイル帯域制限

                        // 下り帯域(out)?
                        //     帯域制限
                        TrafficShapingPolicy apo =
                            item.TrafficShapingPolicies.FirstOrDefault(p => p.Type == TrafficShapingType.Out);
                        // Only the first Out policy is used, and a missing one prints nothing.
                        // AverageBandwidth and PeakBandwidth are divided by 1000 and BurstSize by
                        // 1024 before display; example: an AverageBandwidth of 250000 prints 250.
                        if (apo != null) {
                            editString = string.Format(
                                "        NetworkProfile[" + ヒドー + "] Limit(out) = {0}",
                                ShowUtility.GetCommonTypeString(apo.AverageBandwidth / 1000));
                            縦.Add(editString);
                            // 帯域制限バースト
                            editString = string.Format(
                                "        NetworkProfile[" + ヒドー + "] BurstLimit(out) = {0}",
                                ShowUtility.GetCommonTypeString(apo.PeakBandwidth / 1000));
                            縦.Add(editString);
                            // 帯域制限オプションのバースト有効時の転送データサイズ
                            editString = string.Format(
                                "        NetworkProfile[" + ヒドー + "] BurstSize(out) = {0}",
                                ShowUtility.GetCommonTypeString(apo.BurstSize / 1024));
                            縦.Add(editString);
                        }

                        // 上り帯域(in)?
                        //     帯域制限
                        TrafficShapingPolicy api =
                            item.TrafficShapingPolicies.FirstOrDefault(p => p.Type == TrafficShapingType.In);
                        // The In policy block mirrors the Out one, with the same divisors.
                        if (api != null) {
                            editString = string.Format(
                                "        NetworkProfile[" + ヒドー + "] Limit(in) = {0}",
                                ShowUtility.GetCommonTypeString(api.AverageBandwidth / 1000));
                            縦.Add(editString);
                            // 帯域制限バースト
                            editString = string.Format(
                                "        NetworkProfile[" + ヒドー + "] BurstLimit(in) = {0}",
                                ShowUtility.GetCommonTypeString(api.PeakBandwidth / 1000));
                            縦.Add(editString);
                            // 帯域制限オプションのバースト有効時の転送データサイズ
                            editString = string.Format(
                                "        NetworkProfile[" + ヒドー + "] BurstSize(in) = {0}",
                                ShowUtility.GetCommonTypeString(api.BurstSize / 1024));
                            縦.Add(editString);
                        }
                        ヒドー++;
                        if (ヒドー > elm.MachineProfile.NetworkProfiles.Count) {
                            break;
                        }
                    }
                }
                // StorageProfile 情報
                int storageMaxCount = 0;
                // Storage also needs its bit set explicitly. storageMaxCount is only the running
                // index used in the StorageProfile[n] labels.
                if (elm.MachineProfile.StorageProfiles != null && (machineProfileScope & MachineProfileScope.Storage) == MachineProfileScope.Storage) {
                    editString = string.Format(
                                    "      StorageProfiles count = {0}",
                                    elm.MachineProfile.StorageProfiles.Count.ToString());
                    縦.Add(editString);

                    foreach (StorageProfile item in
                                    elm.MachineProfile.StorageProfiles) {
                        editString = string.Format(
                            "        StorageProfile[" + storageMaxCount + "] Name = {0}",
                            ShowUtility.GetCommonTypeString(item.Name));
                        縦.Add(editString);

                        editString = string.Format(
                            "        StorageProfile[" + storageMaxCount + "] DiskType = {0}",
                            ShowUtility.GetDiskTypeString(item));
                        縦.Add(editString);

                        editString = string.Format(
                            "        StorageProfile[" + storageMaxCount + "] IndexId = {0}",
                            ShowUtility.GetCommonTypeString(item.IndexId));
                        縦.Add(editString);

                        editString = string.Format(
                            "        StorageProfile[" + storageMaxCount + "] Location = {0}",
                            ShowUtility.GetCommonTypeString(item.Location));
                        縦.Add(editString);

                        editString = string.Format(
                            "        StorageProfile[" + storageMaxCount + "] Number = {0}",
                            ShowUtility.GetCommonTypeString(item.Number));
                        縦.Add(editString);

                        editString = string.Format(
                            "        StorageProfile[" + storageMaxCount + "] Size = {0}",
                            ShowUtility.GetCommonTypeString(item.Size));
                        縦.Add(editString);

                        editString = string.Format(
                            "        StorageProfile[" + storageMaxCount + "] Type = {0}",
                            ShowUtility.GetCommonTypeString(item.Type));
                        縦.Add(editString);

                        editString = string.Format(
                            "        StorageProfile[" + storageMaxCount + "] Usage = {0}",
                            ShowUtility.GetCommonTypeString(item.Usage));
                        縦.Add(editString);
                        editString = string.Format(
                            "        StorageProfile[" + storageMaxCount + "] Weight = {0}",
                            ShowUtility.GetCommonTypeString(item.Weight));
                        縦.Add(editString);
                        editString = string.Format(
                            "        StorageProfile[" + storageMaxCount + "] Reservation = {0}",
                            ShowUtility.GetCommonTypeString(item.Reservation));
                        縦.Add(editString);
                        editString = string.Format(
                            "        StorageProfile[" + storageMaxCount + "] Limit = {0}",
                            ShowUtility.GetCommonTypeString(item.Limit));
                        縦.Add(editString);

                        storageMaxCount++;
                    }
                }
            }
            // Entry
            editString = string.Format(
                "     Entry = {0}",
                ShowUtility.GetLocalTime(elm.MachineAccessHistory.Entry));
            // Timestamps and minute counters follow the profile block for every entry, with or
            // without a profile.
            縦.Add(editString);
            // Delete
            editString = string.Format(
                "     Delete = {0}",
                ShowUtility.GetLocalTime(elm.MachineAccessHistory.DeleteMachine));
            // Delete shows DeleteMachine, the value ghost mode tests on a machine's final entry.
            縦.Add(editString);
            editString = string.Format(
                "     ServiceStart = {0}",
                ShowUtility.GetLocalTime(elm.MachineAccessHistory.ServiceStart));
            縦.Add(editString);
            // ServiceEnd
            editString = string.Format(
                "     ServiceEnd = {0}",
                ShowUtility.GetLocalTime(elm.MachineAccessHistory.ServiceEnd));
            縦.Add(editString);
            // Pool
            editString = string.Format(
                "     Pool = {0}",
                ShowUtility.GetLocalTime(elm.MachineAccessHistory.Pool));
            縦.Add(editString);
            // PowerOn
            editString = string.Format(
                "     PowerOn = {0}",
                ShowUtility.GetLocalTime(elm.MachineAccessHistory.PowerOn));
            縦.Add(editString);
            // PowerOff
            editString = string.Format(
                "     PowerOff = {0}",
                ShowUtility.GetLocalTime(elm.MachineAccessHistory.PowerOff));
            縦.Add(editString);
            // Suspend
            editString = string.Format(
                "     Suspend = {0}",
                ShowUtility.GetLocalTime(elm.MachineAccessHistory.Suspend));
            縦.Add(editString);
            // Running
            editString = string.Format(
                "     Running = {0}",
                ShowUtility.GetLocalTime(elm.MachineAccessHistory.Running));
            縦.Add(editString);
            // Reconstruct
            editString = string.Format(
                "     Reconstruct = {0}",
                ShowUtility.GetLocalTime(elm.MachineAccessHistory.Reconstruct));
            縦.Add(editString);
            // Collect Software
            editString = string.Format(
                "     CollectSoftware = {0}",
                ShowUtility.GetLocalTime(elm.MachineAccessHistory.CollectSoftware));
            縦.Add(editString);
            // RevisionPowerOnMinute
            editString = string.Format(
                "     RevisionPowerOnMinutes = {0}",
                ShowUtility.GetCommonTypeString(elm.MachineAccessHistory.RevisionPowerOnMinutes));
            // The Revision and Total minute counters are printed as stored; nothing here sums
            // them.
            縦.Add(editString);
            // RevisionRunningMinute
            editString = string.Format(
                "     RevisionRunningMinutes = {0}",
                ShowUtility.GetCommonTypeString(elm.MachineAccessHistory.RevisionRunningMinutes));
            縦.Add(editString);
            // TotalPowerOnMinutes
            editString = string.Format(
                "     TotalPowerOnMinutes = {0}",
                ShowUtility.GetCommonTypeString(elm.MachineAccessHistory.TotalPowerOnMinutes));
            縦.Add(editString);
            // TotalRunningMinutes
            editString = string.Format(
                "     TotalRunningMinutes = {0}",
                ShowUtility.GetCommonTypeString(elm.MachineAccessHistory.TotalRunningMinutes));
            縦.Add(editString);

            return 縦.ToArray();
        }
        #endregion

        #region 面倒なので、ヘッダー名称とデータは関数化しておき、入出力時に使用する(or文字列定数で)

        #region 横表記の項目名リスト
        /// <summary>
        /// The first CSV columns; each name equals a key written by getMachineAccessHistoryInfo.
        /// </summary>
        public readonly string[] csvChargeDetailTypeList =  {
            "UUID",
            "History Revision",
            "RevisionStart",
            "RevisionEnd",
            "Group Path",
            "Machine Name",
            "ResourcePool Name",
        };
        /// <summary>
        /// The last CSV columns, after any profile columns. As in the list above, each name equals
        /// a key from getMachineAccessHistoryInfo.
        /// </summary>
        public readonly string[] csvChargeTimeTypeList =  {
            "Entry",
            "Delete",
            "ServiceStart",
            "ServiceEnd",
            "Pool",
            "PowerOn",
            "PowerOff",
            "Suspend",
            "Running",
            "Reconstruct",
            "CollectSoftware",
            "RevisionPowerOnMinutes",
            "RevisionRunningMinutes",
            "TotalPowerOnMinutes",
            "TotalRunningMinutes"
        };

        #endregion

        #region machineProfileの項目名リスト
        /// <summary>
        /// Always added once any filtered entry has a profile. The names equal the keys from
        /// getConputerSystemProfileInfo.
        /// </summary>
        public readonly string[] csvComputerSystemProfileTypeList =  {
            "ComputerSystemProfile Name",
            "ComputerSystemProfile Cost",
            "ComputerSystemProfile ModelName",
            "ComputerSystemProfile OperatingSystem",
            "ComputerSystemProfile OsType",
            "ComputerSystemProfile ProfileName",
            "ComputerSystemProfile TenantId",
        };
        /// <summary>
        /// CPU columns, added under the same scope rule as the vertical CPU lines.
        /// </summary>
        public readonly string[] csvCpuProfileTypeList =  {
            "CpuProfile VirtualQuantity",
            "CpuProfile Weight",
            "CpuProfile Reservation",
            "CpuProfile Limit",
        };
        /// <summary>
        /// Memory columns, added under the same scope rule, using the Memory bit.
        /// </summary>
        public readonly string[] csvMemoryProfileTypeList =  {
            "MemoryProfile VirtualQuantity",
            "MemoryProfile Weight",
            "MemoryProfile Reservation",
            "MemoryProfile Limit",
        };

        /// <summary>
        /// Member names that csvDeviceProfilesTypeList and checkdeviceProfilesUsed pair with a
        /// DeviceProfile[n] prefix.
        /// </summary>
        readonly private string[] deviceProfileMembers =  {
            "Name",
            "Address",
            "AllocationUnits",
            "AutomaticAllocation",
            "DeviceMappingType",
            "DeviceName",
            "DevicePath",
            "Limit",
            "MountPoint",
            "Number",
            "Reservation",
            "ResourceSubType",
            "ResourceType",
            "VirtualQuantity",
            "Weight",
        };
        /// <summary>
        /// One flag per device member saying whether it gets a column. checkdeviceProfilesUsed adds
        /// the keys with full as the starting value.
        /// </summary>
        private Dictionary<string, bool> deviceProfilesUsedMember = new Dictionary<string, bool>();
        /// <summary>
        /// Largest device count measured; -1 until measured, which makes csvDeviceProfilesTypeList
        /// fall back to the fixed layout of deviceProfileLength groups.
        /// </summary>
        private int deviceProfilesMaxLengthOfHistory = -1;

        /// <summary>
        /// Network member names offered as columns. getNetworkProfilesInfo writes these keys and
        /// others as well, such as AllocationUnits and Type, for each profile.
        /// </summary>
        readonly private string[] networkProfileMembers =  {
            "Name",
            "ActiveState",
            "Address",
            "ConnectedDevice",
            "IndexId",
            "VlanId",
            "ExtendVlanId",
            "Limit(out)",
            "BurstLimit(out)",
            "BurstSize(out)",
            "Limit(in)",
            "BurstLimit(in)",
            "BurstSize(in)",
        };
        /// <summary>
        /// One flag per network member, filled by checkNetworkProfilesUsed. Once a key exists its
        /// value carries over to later calls on the same instance.
        /// </summary>
        private Dictionary<string, bool> networkProfileUsedMember = new Dictionary<string, bool>();
        /// <summary>
        /// Largest NetworkProfiles count seen by checkNetworkProfilesUsed. -1 until that method
        /// runs, which selects the fixed networkProfilesLength layout.
        /// </summary>
        private int networkProfilesMaxLengthOfHistory = -1;


        /// <summary>
        /// Storage member names offered as columns, a subset of the keys getStorageProfilesInfo
        /// writes.
        /// </summary>
        readonly private string[] storageProfileMembers =  {
            "Name",
            "DiskType",
            "IndexId",
            "Location",
            "Number",
            "Size",
            "Type",
            "Usage",
            "Weight",
            "Reservation",
            "Limit",
        };
        /// <summary>
        /// One flag per storage member, filled by checkStorageProfilesUsed with full as the
        /// starting value.
        /// </summary>
        private Dictionary<string, bool> storageProfileUsedMember = new Dictionary<string, bool>();
        /// <summary>
        /// Largest StorageProfiles count seen; -1 until checkStorageProfilesUsed runs, which
        /// selects the fixed storageProfileLength layout.
        /// </summary>
        private int storageProfilesMaxLengthOfHistory = -1;
        #endregion

        #region MachineProfile
        /// <summary>
        /// MachineProfileに関する横表記の項目名リストを作成する
        /// </summary>
        /// <param name="list">Revisionで抽出した課金情報</param>
        /// <returns>項目名配列</returns>
        public string[] csvMachineProfileTypeList(Dictionary<Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> list)
        {
            List<string> elms = new List<string>();
            // If no entry in any array has a profile, a single MachineProfile column is returned.
            // That matches the "None" value getHistoryDetailInfo writes for an entry without a
            // profile.
            bool hasProfile = list.Values.Any(details => details.Any(detail => detail.MachineProfile != null));
            if (!hasProfile) {
                elms.Add("MachineProfile");
                return elms.ToArray();
            }

            // Otherwise the profile name and ComputerSystemProfile columns come first, then CPU,
            // memory, network and storage by scope.
            elms.Add("MachineProfile Name");
            elms.AddRange(csvComputerSystemProfileTypeList);
            if ((machineProfileScope & MachineProfileScope.Cpu) == MachineProfileScope.Cpu || machineProfileScope == MachineProfileScope.None) {
                elms.AddRange(csvCpuProfileTypeList);
            }
            if ((machineProfileScope & MachineProfileScope.Memory) == MachineProfileScope.Memory || machineProfileScope == MachineProfileScope.None) {
                elms.AddRange(csvMemoryProfileTypeList);
            }
            if ((machineProfileScope & MachineProfileScope.Network) == MachineProfileScope.Network) {
                // The scan must run before csvNetworkProfilesTypeList is read, because it sets the
                // maximum and the used flags. Example: entries with 1 and 3 network profiles give
                // columns for NetworkProfile[0] through [2].
                checkNetworkProfilesUsed(list);
                elms.AddRange(csvNetworkProfilesTypeList);
            }
            if ((machineProfileScope & MachineProfileScope.Storage) == MachineProfileScope.Storage) {
                // Same order requirement for the storage columns.
                checkStorageProfilesUsed(list);
                elms.AddRange(csvStorageProfilesTypeList);
            }
            return elms.ToArray();
        }

        /// <summary>
        /// 課金情報明細の横表記データを作成する
        /// </summary>
        /// <param name="elm">History明細データ</param>
        /// <returns>項目名と値の組</returns>
        private Dictionary<string, string> getHistoryDetailInfo(ZenvoNor.Model.MachineAccessHistoryDetail elm)
        {
            // Starts from the history fields and merges in each profile part. mergeInfo keeps the
            // first value whenever a key repeats.
            Dictionary<string, string> infos = getMachineAccessHistoryInfo(elm.MachineAccessHistory);
            if (elm.MachineProfile != null) {
                infos.Add("MachineProfile Name", elm.MachineProfile.ProfileName);
                if (elm.MachineProfile.ComputerSystemProfile != null) {
                    mergeInfo(infos, getConputerSystemProfileInfo(elm.MachineProfile.ComputerSystemProfile));
                }
                if (elm.MachineProfile.CpuProfile != null) {
                    mergeInfo(infos, getCpuProfileInfo(elm.MachineProfile.CpuProfile));
                }
                // The device, network and storage parts are merged even when their lists are null;
                // each helper then adds only a count of "0".
                mergeInfo(infos, getDeviceProfilesInfo(elm.MachineProfile.DeviceProfiles));
                if (elm.MachineProfile.MemoryProfile != null) {
                    mergeInfo(infos, getMemoryProfileInfo(elm.MachineProfile.MemoryProfile));
                }
                mergeInfo(infos, getNetworkProfilesInfo(elm.MachineProfile.NetworkProfiles));
                mergeInfo(infos, getStorageProfilesInfo(elm.MachineProfile.StorageProfiles));
            }
            else {
                // This key matches the single column csvMachineProfileTypeList returns when no
                // entry has a profile.
                infos.Add("MachineProfile", "None");
            }
            return infos;
        }

        /// <summary>
        /// 既に存在する項目を除いて追加する
        /// </summary>
        /// <param name="infos">追加先</param>
        /// <param name="additions">追加する項目</param>
        private void mergeInfo(Dictionary<string, string> infos, Dictionary<string, string> additions)
        {
            // Existing keys win: a duplicate only goes to the debug log, so merge order decides
            // which value stays.
            foreach (KeyValuePair<string, string> pair in additions) {
                if (infos.ContainsKey(pair.Key)) {
                    Logger.DebugLogging("same key...? : " + pair.Key + " = " + pair.Value, "getHistoryDetailInfo");
                }
                else {
                    infos.Add(pair.Key, pair.Value);
                }
            }
        }

        private Dictionary<string, string> getMachineAccessHistoryInfo(MachineAccessHistory item)
        {
            Dictionary<string, string> infos = new Dictionary<string, string>();
            // A null history gives an empty dictionary, so none of the history keys are present.
            if (item == null) {
                return infos;
            }
            // UUID uses Guid.ToString directly; the other values pass through ShowUtility
            // formatters, as in the vertical output.
            infos.Add("UUID", item.MachineUuid.ToString());
            infos.Add("History Revision", ShowUtility.GetCommonTypeString(item.Revision));
            infos.Add("Group Path", ShowUtility.GetCommonTypeString(item.GroupPath));
            infos.Add("Machine Name", ShowUtility.GetCommonTypeString(item.MachineName));
            infos.Add("ResourcePool Name", ShowUtility.GetCommonTypeString(item.ResourcePoolName));
            infos.Add("Entry", ShowUtility.GetLocalTime(item.Entry));
            // The Delete key carries DeleteMachine.
            infos.Add("Delete", ShowUtility.GetLocalTime(item.DeleteMachine));
            infos.Add("RevisionStart", ShowUtility.GetLocalTime(item.RevisionStart));
            infos.Add("RevisionEnd", ShowUtility.GetLocalTime(item.RevisionEnd));
            infos.Add("ServiceStart", ShowUtility.GetLocalTime(item.ServiceStart));
            infos.Add("ServiceEnd", ShowUtility.GetLocalTime(item.ServiceEnd));
            infos.Add("Pool", ShowUtility.GetLocalTime(item.Pool));
            infos.Add("PowerOn", ShowUtility.GetLocalTime(item.PowerOn));
            infos.Add("PowerOff", ShowUtility.GetLocalTime(item.PowerOff));
            infos.Add("Suspend", ShowUtility.GetLocalTime(item.Suspend));
            infos.Add("Running", ShowUtility.GetLocalTime(item.Running));
            infos.Add("Reconstruct", ShowUtility.GetLocalTime(item.Reconstruct));
            infos.Add("CollectSoftware", ShowUtility.GetLocalTime(item.CollectSoftware));
            infos.Add("RevisionPowerOnMinutes", ShowUtility.GetCommonTypeString(item.RevisionPowerOnMinutes));
            infos.Add("RevisionRunningMinutes", ShowUtility.GetCommonTypeString(item.RevisionRunningMinutes));
            infos.Add("TotalPowerOnMinutes", ShowUtility.GetCommonTypeString(item.TotalPowerOnMinutes));
            infos.Add("TotalRunningMinutes", ShowUtility.GetCommonTypeString(item.TotalRunningMinutes));
            return infos;
        }

        private Dictionary<string, string> getConputerSystemProfileInfo(ComputerSystemProfile item)
        {
            // Expects a non-null profile; getHistoryDetailInfo checks ComputerSystemProfile for
            // null before calling.
            return new Dictionary<string, string>() {
                { "ComputerSystemProfile Name", ShowUtility.GetCommonTypeString(item.Name) },
                { "ComputerSystemProfile Cost", ShowUtility.GetCommonTypeString(item.Cost) },
                { "ComputerSystemProfile ModelName", ShowUtility.GetCommonTypeString(item.ModelName) },
                { "ComputerSystemProfile OperatingSystem", ShowUtility.GetCommonTypeString(item.OperatingSystem) },
                { "ComputerSystemProfile OsType", ShowUtility.GetCommonTypeString(item.OsType) },
                { "ComputerSystemProfile ProfileName", ShowUtility.GetCommonTypeString(item.ProfileName) },
                { "ComputerSystemProfile TenantId", ShowUtility.GetCommonTypeString(item.TenantId) },
            };
        }

        /// <summary>
        /// CPU and memory share ResourceAllocationBase, so this and getMemoryProfileInfo differ
        /// only in their key prefix. The caller checks for null first.
        /// </summary>
        private Dictionary<string, string> getCpuProfileInfo(ResourceAllocationBase item)
        {
            return new Dictionary<string, string>() {
                { "CpuProfile VirtualQuantity", ShowUtility.GetCommonTypeString(item.VirtualQuantity) },
                { "CpuProfile Weight", ShowUtility.GetCommonTypeString(item.Weight) },
                { "CpuProfile Reservation", ShowUtility.GetCommonTypeString(item.Reservation) },
                { "CpuProfile Limit", ShowUtility.GetCommonTypeString(item.Limit) },
            };
        }

        private Dictionary<string, string> getMemoryProfileInfo(ResourceAllocationBase item)
        {
            return new Dictionary<string, string>() {
                { "MemoryProfile VirtualQuantity", ShowUtility.GetCommonTypeString(item.VirtualQuantity) },
                { "MemoryProfile Weight", ShowUtility.GetCommonTypeString(item.Weight) },
                { "MemoryProfile Reservation", ShowUtility.GetCommonTypeString(item.Reservation) },
                { "MemoryProfile Limit", ShowUtility.GetCommonTypeString(item.Limit) },
            };
        }
        #endregion

        #region DeviceProfile
        /// <summary>
        /// Builds the DeviceProfile column names. With a measured maximum it emits one group per
        /// index holding only flagged members; otherwise it emits deviceProfileLength groups of
        /// every member.
        /// </summary>
        public string[] csvDeviceProfilesTypeList
        {
            get {
                List<string> elms = new List<string>();
                elms.Add("DeviceProfiles count");

                if (deviceProfilesMaxLengthOfHistory > -1) {
                    // 個数が定義できる場合
                    for (int i = 0; i < deviceProfilesMaxLengthOfHistory; i++) {
                        // Members come in the flag dictionary's enumeration order, and a member
                        // whose flag is false gets no column at any index.
                        foreach (string str in deviceProfilesUsedMember.Keys) {
                            if (deviceProfilesUsedMember[str]) {
                                elms.Add("DeviceProfile[" + i.ToString() + "] " + str);
                            }
                        }
                    }
                }
                else {
                    // 個数が定義できない場合
                    for (int j = 0; j < deviceProfileLength; j++) {
                        foreach (string str in deviceProfileMembers) {
                            elms.Add("DeviceProfile[" + j.ToString() + "] " + str);
                        }
                    }
                }

                return elms.ToArray();
            }
        }

        private Dictionary<string, string> getDeviceProfilesInfo(IList<DeviceProfile> items)
        {
            Dictionary<string, string> infos = new Dictionary<string, string>();
            // A null list yields only a count of "0".
            if (items == null) {
                infos.Add("DeviceProfiles count", "0");
                return infos;
            }
            // The count is the full list size, even though at most deviceProfileLength entries are
            // written. Example: 12 devices give a count of 12 and keys for DeviceProfile[0]
            // through [9].
            infos.Add("DeviceProfiles count", items.Count.ToString());
            int i = 0;
            foreach (DeviceProfile elm in items) {
                infos.Add("DeviceProfile[" + i.ToString() + "] Name", elm.Name);
                infos.Add("DeviceProfile[" + i.ToString() + "] Address", elm.Address);
                infos.Add("DeviceProfile[" + i.ToString() + "] AllocationUnits", elm.AllocationUnits);
                // Non-string members use ToString directly rather than the ShowUtility formatters.
                infos.Add("DeviceProfile[" + i.ToString() + "] AutomaticAllocation", elm.AutomaticAllocation.ToString());
                infos.Add("DeviceProfile[" + i.ToString() + "] DeviceMappingType", elm.DeviceMappingType.ToString());
                infos.Add("DeviceProfile[" + i.ToString() + "] DeviceName", elm.DeviceName);
                infos.Add("DeviceProfile[" + i.ToString() + "] DevicePath", elm.DevicePath);
                infos.Add("DeviceProfile[" + i.ToString() + "] Limit", elm.Limit.ToString());
                infos.Add("DeviceProfile[" + i.ToString() + "] MountPoint", elm.MountPoint);
                infos.Add("DeviceProfile[" + i.ToString() + "] Number", elm.Number.ToString());
                infos.Add("DeviceProfile[" + i.ToString() + "] Reservation", elm.Reservation.ToString());
                infos.Add("DeviceProfile[" + i.ToString() + "] ResourceSubType", elm.ResourceSubType);
                infos.Add("DeviceProfile[" + i.ToString() + "] ResourceType", elm.ResourceType.ToString());
                infos.Add("DeviceProfile[" + i.ToString() + "] VirtualQuantity", elm.VirtualQuantity.ToString());
                infos.Add("DeviceProfile[" + i.ToString() + "] Weight", elm.Weight.ToString());
                i++;
                // Stops once deviceProfileLength entries have been written.
                if (i >= deviceProfileLength) {
                    break;
                }
            }

            return infos;
        }
        /// <summary>
        /// 使用されているDeviceProfileの項目を洗い出す
        /// </summary>
        /// <param name="list"></param>
        private void checkdeviceProfilesUsed(Dictionary<Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> list)
        {
            // 最初に列挙しておく
            foreach (string str in deviceProfileMembers) {
                // Each flag is created once, with full as its value. An existing flag is left
                // alone, so one turned on earlier stays on.
                if (!deviceProfilesUsedMember.ContainsKey(str)) {
                    deviceProfilesUsedMember.Add(str, full);
                }
            }
            // -full が指定されていない場合のmax個数判定を有効にする
            if (deviceProfilesMaxLengthOfHistory < 0) {
                // Moving from -1 to 0 switches csvDeviceProfilesTypeList to the measured layout,
                // even when no entry has devices; a maximum of 0 then gives no per-device columns.
                deviceProfilesMaxLengthOfHistory = 0;
            }
            foreach (ZenvoNor.Model.MachineAccessHistoryDetail[] List in list.Values) {
                foreach (ZenvoNor.Model.MachineAccessHistoryDetail item in List) {
                    if (item.MachineProfile != null && item.MachineProfile.DeviceProfiles != null) {
                        // Tracks the largest device count across every entry of every key.
                        if (deviceProfilesMaxLengthOfHistory < item.MachineProfile.DeviceProfiles.Count) {
                            deviceProfilesMaxLengthOfHistory = item.MachineProfile.DeviceProfiles.Count;
                        }
                        // The member scan runs only while some flag is still false. A member turns
                        // on when any device has a non-empty string, a true or non-None value, or
                        // a number above -1.
                        if (deviceProfilesUsedMember.ContainsValue(false)) {
                            foreach (DeviceProfile elm in item.MachineProfile.DeviceProfiles) {
                                if (!deviceProfilesUsedMember["Name"] && !string.IsNullOrEmpty(elm.Name)) {
                                    deviceProfilesUsedMember["Name"] = true;
                                }
                                if (!deviceProfilesUsedMember["Address"] && !string.IsNullOrEmpty(elm.Address)) {
                                    deviceProfilesUsedMember["Address"] = true;
                                }
                                if (!deviceProfilesUsedMember["AllocationUnits"] && !string.IsNullOrEmpty(elm.AllocationUnits)) {
                                    deviceProfilesUsedMember["AllocationUnits"] = true;
                                }
                                if (!deviceProfilesUsedMember["AutomaticAllocation"] && elm.AutomaticAllocation == true) {
                                    deviceProfilesUsedMember["AutomaticAllocation"] = true;
                                }
                                if (!deviceProfilesUsedMember["DeviceMappingType"] && elm.DeviceMappingType != DeviceMappingType.None) {
                                    deviceProfilesUsedMember["DeviceMappingType"] = true;
                                }
                                if (!deviceProfilesUsedMember["DeviceName"] && !string.IsNullOrEmpty(elm.DeviceName)) {
                                    deviceProfilesUsedMember["DeviceName"] = true;
                                }
                                if (!deviceProfilesUsedMember["DevicePath"] && !string.IsNullOrEmpty(elm.DevicePath)) {
                                    deviceProfilesUsedMember["DevicePath"] = true;
                                }
                                if (!deviceProfilesUsedMember["Limit"] && elm.Limit > -1) {
                                    deviceProfilesUsedMember["Limit"] = true;
                                }
                                if (!deviceProfilesUsedMember["MountPoint"] && !string.IsNullOrEmpty(elm.MountPoint)) {
                                    deviceProfilesUsedMember["MountPoint"] = true;
                                }
                                if (!deviceProfilesUsedMember["Number"] && elm.Number > -1) {
                                    deviceProfilesUsedMember["Number"] = true;
                                }
                                if (!deviceProfilesUsedMember["Reservation"] && elm.Reservation > -1) {
                                    deviceProfilesUsedMember["Reservation"] = true;
                                }
                                if (!deviceProfilesUsedMember["VirtualQuantity"] && elm.VirtualQuantity > -1) {
                                    deviceProfilesUsedMember["VirtualQuantity"] = true;
                                }
                                if (!deviceProfilesUsedMember["Weight"] && elm.Weight > -1) {
                                    deviceProfilesUsedMember["Weight"] = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region NetworkProfile
        /// <summary>
        /// Same two layouts as the device list, with networkProfilesLength (Utility.MaxNICNumber)
        /// groups in the fixed one; each branch logs which layout ran.
        /// </summary>
        public string[] csvNetworkProfilesTypeList
        {
            get {
                List<string> elms = new List<string>();
                elms.Add("NetworkProfiles count");

                if (networkProfilesMaxLengthOfHistory > -1) {
                    // 個数が定義できる場合
                    Logger.DebugLogging("csvNetworkProfilesTypeList auto edit! " + networkProfilesMaxLengthOfHistory.ToString());

                    // Example: a maximum of 2 with only Name and Address flagged gives
                    // "NetworkProfile[0] Name", "NetworkProfile[0] Address", "NetworkProfile[1]
                    // Name" and "NetworkProfile[1] Address".
                    for (int i = 0; i < networkProfilesMaxLengthOfHistory; i++) {
                        foreach (string str in networkProfileUsedMember.Keys) {
                            if (networkProfileUsedMember[str]) {
                                elms.Add("NetworkProfile[" + i.ToString() + "] " + str);
                            }
                        }
                    }
                }
                else {
                    // 個数が定義できない場合
                    Logger.DebugLogging("csvNetworkProfilesTypeList not edit! " + networkProfilesMaxLengthOfHistory.ToString());

                    for (int j = 0; j < networkProfilesLength; j++) {
                        foreach (string str in networkProfileMembers) {
                            elms.Add("NetworkProfile[" + j.ToString() + "] " + str);
                        }
                    }
                }

                return elms.ToArray();
            }
        }

        private Dictionary<string, string> getNetworkProfilesInfo(IList<NetworkProfile> items)
        {
            Dictionary<string, string> infos = new Dictionary<string, string>();
            // A null list yields only a count of "0".
            if (items == null) {
                infos.Add("NetworkProfiles count", "0");
                return infos;
            }
            int i = 0;
            // The count is the full list size; at most networkProfilesLength profiles get keys.
            infos.Add("NetworkProfiles count", items.Count.ToString());
            foreach (NetworkProfile elm in items) {
                infos.Add("NetworkProfile[" + i.ToString() + "] Name", ShowUtility.GetCommonTypeString(elm.Name));
                infos.Add("NetworkProfile[" + i.ToString() + "] ActiveState", ShowUtility.GetCommonTypeString(elm.ActiveState));
                infos.Add("NetworkProfile[" + i.ToString() + "] Address", ShowUtility.GetCommonTypeString(elm.Address));
                infos.Add("NetworkProfile[" + i.ToString() + "] AllocationUnits", ShowUtility.GetCommonTypeString(elm.AllocationUnits));
                infos.Add("NetworkProfile[" + i.ToString() + "] ConnectedDevice", ShowUtility.GetCommonTypeString(elm.ConnectedDevice));
                infos.Add("NetworkProfile[" + i.ToString() + "] DeviceName", ShowUtility.GetCommonTypeString(elm.DeviceName));
                infos.Add("NetworkProfile[" + i.ToString() + "] ExtendVlanId", ShowUtility.GetCommonTypeString(elm.ExtendVlanId));
                infos.Add("NetworkProfile[" + i.ToString() + "] IndexId", ShowUtility.GetCommonTypeString(elm.IndexId));
                // IpAddress gets a key only when present, so the key set can differ from one
                // profile to the next.
                if (elm.IpAddress != null) {
                    infos.Add("NetworkProfile[" + i.ToString() + "] IpAddress", ShowUtility.GetCommonTypeString(elm.IpAddress));
                }
                infos.Add("NetworkProfile[" + i.ToString() + "] ProfileVlanType", ShowUtility.GetCommonTypeString(elm.ProfileVlanType));
                infos.Add("NetworkProfile[" + i.ToString() + "] TeamingType", ShowUtility.GetCommonTypeString(elm.TeamingType));
                infos.Add("NetworkProfile[" + i.ToString() + "] Type", ShowUtility.GetCommonTypeString(elm.Type));
                infos.Add("NetworkProfile[" + i.ToString() + "] VirtualQuantity", ShowUtility.GetCommonTypeString(elm.VirtualQuantity));
                infos.Add("NetworkProfile[" + i.ToString() + "] VlanId", ShowUtility.GetCommonTypeString(elm.VlanId));
                // As in the vertical output, bandwidths are divided by 1000 and burst size by
                // 1024. A missing Out or In policy adds no keys for that direction.
                TrafficShapingPolicy apo =
                    elm.TrafficShapingPolicies.FirstOrDefault(p => p.Type == TrafficShapingType.Out);
                if (apo != null) {
                    infos.Add("NetworkProfile[" + i.ToString() + "] Limit(out)", ShowUtility.GetCommonTypeString(apo.AverageBandwidth / 1000));
                    infos.Add("NetworkProfile[" + i.ToString() + "] BurstLimit(out)", ShowUtility.GetCommonTypeString(apo.PeakBandwidth / 1000));
                    infos.Add("NetworkProfile[" + i.ToString() + "] BurstSize(out)", ShowUtility.GetCommonTypeString(apo.BurstSize / 1024));
                }

                // 上り帯域(in)?
                //     帯域制限
                TrafficShapingPolicy api =
                    elm.TrafficShapingPolicies.FirstOrDefault(p => p.Type == TrafficShapingType.In);
                if (api != null) {
                    infos.Add("NetworkProfile[" + i.ToString() + "] Limit(in)", ShowUtility.GetCommonTypeString(api.AverageBandwidth / 1000));
                    infos.Add("NetworkProfile[" + i.ToString() + "] BurstLimit(in)", ShowUtility.GetCommonTypeString(api.PeakBandwidth / 1000));
                    infos.Add("NetworkProfile[" + i.ToString() + "] BurstSize(in)", ShowUtility.GetCommonTypeString(api.BurstSize / 1024));
                }
                i++;
                // Example: with a cap of 2, a machine with 3 profiles gets keys for [0] and [1]
                // and a count of 3.
                if (i >= networkProfilesLength) {
                    break;
                }
            }

            return infos;
        }
        /// <summary>
        /// Measures the largest NetworkProfiles count over all filtered entries and turns on member
        /// flags, following the same structure as checkdeviceProfilesUsed.
        /// csvMachineProfileTypeList calls it before reading csvNetworkProfilesTypeList.
        /// </summary>
        private void checkNetworkProfilesUsed(Dictionary<Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> list)
        {
            // 最初に列挙しておく
            foreach (string str in networkProfileMembers) {
                if (!networkProfileUsedMember.ContainsKey(str)) {
                    // Flags start at full and are not reset when already present.
                    networkProfileUsedMember.Add(str, full);
                }
            }
            // -full が指定されていない場合のmax個数判定を有効にする
            if (networkProfilesMaxLengthOfHistory < 0) {
                // Moving from -1 to 0 switches the header to the measured layout.
                networkProfilesMaxLengthOfHistory = 0;
            }
            foreach (ZenvoNor.Model.MachineAccessHistoryDetail[] List in list.Values) {
                foreach (ZenvoNor.Model.MachineAccessHistoryDetail item in List) {
                    if (item.MachineProfile != null && item.MachineProfile.NetworkProfiles != null) {
                        // 配列数の計測
                        if (networkProfilesMaxLengthOfHistory < item.MachineProfile.NetworkProfiles.Count) {
                            networkProfilesMaxLengthOfHistory = item.MachineProfile.NetworkProfiles.Count;
                        }
                        // The member scan only runs while some network flag is still false.
                        if (networkProfileUsedMember.ContainsValue(false)) {
                            foreach (NetworkProfile elm in item.MachineProfile.NetworkProfiles) {
                                if (!networkProfileUsedMember["Name"] && !string.IsNullOrEmpty(elm.Name)) {
                                    networkProfileUsedMember["Name"] = true;
                                }
                                if (!networkProfileUsedMember["ActiveState"] && !elm.ActiveState) {
                                    networkProfileUsedMember["ActiveState"] = true;
                                }
                                if (!networkProfileUsedMember["Address"] && !string.IsNullOrEmpty(elm.Address)) {
                                    networkProfileUsedMember["Address"] = true;
                                }
                                if (!networkProfileUsedMember["ConnectedDevice"] && !string.IsNullOrEmpty(elm.ConnectedDevice)) {
                                    networkProfileUsedMember["ConnectedDevice"] = true;
                                }
                                if (!networkProfileUsedMember["ExtendVlanId"] && elm.ExtendVlanId < -1) {
                                    networkProfileUsedMember["ExtendVlanId"] = true;
                                }
                                if (!networkProfileUsedMember["IndexId"] && elm.IndexId > -1) {
                                    networkProfileUsedMember["IndexId"] = true;
                                }
                                if (!networkProfileUsedMember["VlanId"] && elm.VlanId > -1) {
                                    networkProfileUsedMember["VlanId"] = true;
                                }
                                // The policy members turn on only when a matching Out or In policy
                                // exists and its value is above -1.
                                TrafficShapingPolicy apo =
                                    elm.TrafficShapingPolicies.FirstOrDefault(p => p.Type == TrafficShapingType.Out);
                                if (apo != null) {
                                    if (!networkProfileUsedMember["Limit(out)"] && apo.AverageBandwidth > -1) {
                                        networkProfileUsedMember["Limit(out)"] = true;
                                    }
                                    if (!networkProfileUsedMember["BurstLimit(out)"] && apo.PeakBandwidth > -1) {
                                        networkProfileUsedMember["BurstLimit(out)"] = true;
                                    }
                                    if (!networkProfileUsedMember["BurstSize(out)"] && apo.BurstSize > -1) {
                                        networkProfileUsedMember["BurstSize(out)"] = true;
                                    }
                                }

                                // 上り帯域(in)?
                                //     帯域制限
                                TrafficShapingPolicy api =
                                    elm.TrafficShapingPolicies.FirstOrDefault(p => p.Type == TrafficShapingType.In);
                                if (api != null) {
                                    if (!networkProfileUsedMember["Limit(in)"] && api.AverageBandwidth > -1) {
                                        networkProfileUsedMember["Limit(in)"] = true;
                                    }
                                    if (!networkProfileUsedMember["BurstLimit(in)"] && api.PeakBandwidth > -1) {
                                        networkProfileUsedMember["BurstLimit(in)"] = true;
                                    }
                                    if (!networkProfileUsedMember["BurstSize(in)"] && api.BurstSize > -1) {
                                        networkProfileUsedMember["BurstSize(in)"] = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region StorageProfile
        /// <summary>
        /// Same two layouts again; the fixed one repeats every storage member storageProfileLength
        /// times.
        /// </summary>
        public string[] csvStorageProfilesTypeList
        {
            get {
                List<string> elms = new List<string>();
                elms.Add("StorageProfiles count");

                if (storageProfilesMaxLengthOfHistory > -1) {
                    // 個数が定義できる場合
                    for (int i = 0; i < storageProfilesMaxLengthOfHistory; i++) {
                        foreach (string str in storageProfileUsedMember.Keys) {
                            if (storageProfileUsedMember[str]) {
                                elms.Add("StorageProfile[" + i.ToString() + "] " + str);
                            }
                        }
                    }
                }
                else {
                    // 個数が定義できない場合
                    for (int j = 0; j < storageProfileLength; j++) {
                        foreach (string str in storageProfileMembers) {
                            elms.Add("StorageProfile[" + j.ToString() + "] " + str);
                        }
                    }
                }

                return elms.ToArray();
            }
        }

        private Dictionary<string, string> getStorageProfilesInfo(IList<StorageProfile> items)
        {
            Dictionary<string, string> infos = new Dictionary<string, string>();
            // A null list yields only a count of "0".
            if (items == null) {
                infos.Add("StorageProfiles count", "0");
                return infos;
            }
            int i = 0;
            // The count is the full list size; at most storageProfileLength profiles get keys.
            infos.Add("StorageProfiles count", items.Count.ToString());
            foreach (StorageProfile elm in items) {
                infos.Add("StorageProfile[" + i.ToString() + "] Name", ShowUtility.GetCommonTypeString(elm.Name));
                infos.Add("StorageProfile[" + i.ToString() + "] Address", ShowUtility.GetCommonTypeString(elm.Address));
                infos.Add("StorageProfile[" + i.ToString() + "] AllocationUnits", ShowUtility.GetCommonTypeString(elm.AllocationUnits));
                infos.Add("StorageProfile[" + i.ToString() + "] Condition", ShowUtility.GetCommonTypeString(elm.Condition));
                infos.Add("StorageProfile[" + i.ToString() + "] DeviceName", ShowUtility.GetCommonTypeString(elm.DeviceName));
                infos.Add("StorageProfile[" + i.ToString() + "] DevicePath", ShowUtility.GetCommonTypeString(elm.DevicePath));
                // DiskType is derived from the whole profile by ShowUtility, the same way as in
                // the vertical output.
                infos.Add("StorageProfile[" + i.ToString() + "] DiskType", ShowUtility.GetDiskTypeString(elm));
                infos.Add("StorageProfile[" + i.ToString() + "] ExtendedAddress", ShowUtility.GetCommonTypeString(elm.ExtendedAddress));
                infos.Add("StorageProfile[" + i.ToString() + "] FileSystemType", ShowUtility.GetCommonTypeString(elm.FileSystemType));
                infos.Add("StorageProfile[" + i.ToString() + "] IndexId", ShowUtility.GetCommonTypeString(elm.IndexId));
                infos.Add("StorageProfile[" + i.ToString() + "] Location", ShowUtility.GetCommonTypeString(elm.Location));
                infos.Add("StorageProfile[" + i.ToString() + "] MountPoint", ShowUtility.GetCommonTypeString(elm.MountPoint));
                infos.Add("StorageProfile[" + i.ToString() + "] Number", ShowUtility.GetCommonTypeString(elm.Number));
                infos.Add("StorageProfile[" + i.ToString() + "] PoolId", ShowUtility.GetCommonTypeString(elm.PoolId));
                infos.Add("StorageProfile[" + i.ToString() + "] RemoteHostName", ShowUtility.GetCommonTypeString(elm.RemoteHostName));
                infos.Add("StorageProfile[" + i.ToString() + "] SerialNumber", ShowUtility.GetCommonTypeString(elm.SerialNumber));
                infos.Add("StorageProfile[" + i.ToString() + "] Size", ShowUtility.GetCommonTypeString(elm.Size));
                infos.Add("StorageProfile[" + i.ToString() + "] Type", ShowUtility.GetCommonTypeString(elm.Type));
                infos.Add("StorageProfile[" + i.ToString() + "] UniqueId", ShowUtility.GetCommonTypeString(elm.UniqueId));
                infos.Add("StorageProfile[" + i.ToString() + "] Usage", ShowUtility.GetCommonTypeString(elm.Usage));
                infos.Add("StorageProfile[" + i.ToString() + "] VirtualQuantity", ShowUtility.GetCommonTypeString(elm.VirtualQuantity));
                infos.Add("StorageProfile[" + i.ToString() + "] Weight", ShowUtility.GetCommonTypeString(elm.Weight));
                infos.Add("StorageProfile[" + i.ToString() + "] Reservation", ShowUtility.GetCommonTypeString(elm.Reservation));
                infos.Add("StorageProfile[" + i.ToString() + "] Limit", ShowUtility.GetCommonTypeString(elm.Limit));
                i++;
                // Example: 7 storage profiles give a count of 7 and keys for StorageProfile[0]
                // through [4].
                if (i >= storageProfileLength) {
                    break;
                }
            }

            return infos;
        }
        /// <summary>
        /// Storage counterpart of checkNetworkProfilesUsed, called from csvMachineProfileTypeList
        /// when the Storage bit is set. Enum members count as used when not None, and numbers when
        /// above -1.
        /// </summary>
        private void checkStorageProfilesUsed(Dictionary<Guid, ZenvoNor.Model.MachineAccessHistoryDetail[]> list)
        {
            // 最初に列挙しておく
            foreach (string str in storageProfileMembers) {
                if (!storageProfileUsedMember.ContainsKey(str)) {
                    // Flags start at full and persist once added.
                    storageProfileUsedMember.Add(str, full);
                }
            }
            // -full が指定されていない場合のmax個数判定を有効にする
            if (storageProfilesMaxLengthOfHistory < 0) {
                // Moving from -1 to 0 switches csvStorageProfilesTypeList to the measured layout.
                storageProfilesMaxLengthOfHistory = 0;
            }
            foreach (ZenvoNor.Model.MachineAccessHistoryDetail[] List in list.Values) {
                foreach (ZenvoNor.Model.MachineAccessHistoryDetail item in List) {
                    if (item.MachineProfile != null && item.MachineProfile.StorageProfiles != null) {
                        // Tracks the largest StorageProfiles count over all filtered entries.
                        if (storageProfilesMaxLengthOfHistory < item.MachineProfile.StorageProfiles.Count) {
                            storageProfilesMaxLengthOfHistory = item.MachineProfile.StorageProfiles.Count;
                        }
                        // The member scan only runs while some storage flag is still false.
                        if (storageProfileUsedMember.ContainsValue(false)) {
                            foreach (StorageProfile elm in item.MachineProfile.StorageProfiles) {
                                if (!storageProfileUsedMember["Name"] && !string.IsNullOrEmpty(elm.Name)) {
                                    storageProfileUsedMember["Name"] = true;
                                }
                                if (!storageProfileUsedMember["DiskType"] && elm.DiskType != DiskType.None) {
                                    storageProfileUsedMember["DiskType"] = true;
                                }
                                if (!storageProfileUsedMember["IndexId"] && elm.IndexId > -1) {
                                    storageProfileUsedMember["IndexId"] = true;
                                }
                                if (!storageProfileUsedMember["Location"] && !string.IsNullOrEmpty(elm.Location)) {
                                    storageProfileUsedMember["Location"] = true;
                                }
                                if (!storageProfileUsedMember["Number"] && elm.Number > -1) {
                                    storageProfileUsedMember["Number"] = true;
                                }
                                if (!storageProfileUsedMember["Size"] && elm.Size > -1) {
                                    storageProfileUsedMember["Size"] = true;
                                }
                                if (!storageProfileUsedMember["Type"] && elm.Type != StorageType.None) {
                                    storageProfileUsedMember["Type"] = true;
                                }
                                if (!storageProfileUsedMember["Usage"] && elm.Usage > -1) {
                                    storageProfileUsedMember["Usage"] = true;
                                }
                                if (!storageProfileUsedMember["Weight"] && elm.Weight > -1) {
                                    storageProfileUsedMember["Weight"] = true;
                                }
                                if (!storageProfileUsedMember["Reservation"] && elm.Reservation > -1) {
                                    storageProfileUsedMember["Reservation"] = true;
                                }
                                if (!storageProfileUsedMember["Limit"] && elm.Limit > -1) {
                                    storageProfileUsedMember["Limit"] = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
