/*
 * Lists the paths that link disk arrays, their disk controllers and machines, for the "show
 * diskarraypath" command and its aliases. ParseParams runs first and turns the positional target
 * and the options into fields: isArray, compatibility, the array, machine and serial keys, the
 * -all and -unused flags, and mode. Invoke then reads those fields to choose a lookup, fetch paths
 * through the context proxy, filter them, and print either CSV rows or vertical blocks. A
 * positional array name selects a compatibility form that prints only controller names. showData
 * prints the vertical blocks and keeps tmpId between calls, so consecutive paths of one owner
 * share a single heading.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Storage
{
    using DiskArray = ZenvoNor.Model.DiskArray;
    using DiskController = ZenvoNor.Model.DiskController;
    using Machine = ZenvoNor.Model.Machine;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// 記憶装置上のコントローラに付随した利用パス情報を表示する
    /// </summary>
    [Command("showdiskarraypath", Alias = ("show diskarraypath"))]
    [Command("lsdiskarraypath", Alias = ("show diskarraypath"))]   
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 5, Options = new string[] { "-serialno", "-machine", "-array","-all","-unused","-setting","-vertical" })]    
    [Command("ls diskarraypath", Alias = ("show diskarraypath"))]    
    [Command("show diskarraypath", Description = "TargetShowDiskController", Help = "COMMANDShowDiskController")]
    class ShowDiskController : CommandBase
    {
        #region 成員変数

        /// <summary>
        /// オプションパラメータ(単体)
        /// </summary>
        string[] baseOptParams = new string[] {
                "-serialno",
                "-setting"};

        /// <summary>
        /// オプションパラメータ(マシン指定)
        /// </summary>
        string[] machineOptParams = new string[] {
                "-machine",
                "-all",
                "-unused",
                "-vertical"};

        /// <summary>
        /// オプションパラメータ(diskarray指定)
        /// </summary>
        string[] arrayOptParams = new string[] {
                "-array",
                "-serialno",
                "-vertical"
              };

        /// <summary>
        /// diskArrayParams で設定すると、互換モードに変更する 
        /// </summary>
        bool compatibility = false;

        /// <summary>
        /// 記憶装置名
        /// </summary>
        const string ARRAYNAME = "DiskArrayName";

        /// <summary>
        /// マシン名
        /// </summary>
        const string MACHINENAME = "MachineName";

        /// <summary>
        /// オプションに指定するシリアル番号
        /// </summary>
        const string SERIALNUM = "-serialno";

        /// <summary>
        /// オプションに指定するマシンを示します
        /// </summary>
        const string MACHINE = "-machine";

        /// <summary>
        /// オプションに指定する記憶装置を示します
        /// </summary>
        const string ARRAY = "-array";

        /// <summary>
        /// オプションに指定する未使用を含むオプションを示します
        /// </summary>
        const string ALL = "-all";

        /// <summary>
        /// オプションに指定する未使用のオプションを示します
        /// </summary>
        const string UNUSED = "-unused";

        /// <summary>
        /// 表示モード
        /// </summary>
        const string VERTICAL = "-vertical";

        /// <summary>
        /// CSV表示を指定するオプション
        /// </summary>
        const string SETTING = "-setting";

        /// <summary>
        /// エラー時に使用
        /// </summary>
        const string PARAM = "Parameter";

        /// <summary>
        /// 表示モードの保持用
        /// </summary>
        string mode = ShowUtility.showMode_Vertical;

        /// <summary>
        /// diskArrayParams の ArrayNameを格納
        /// </summary>
        string diskArrayParemKey;

        /// <summary>
        /// マシン名を格納
        /// </summary>
        string machineParemKey;

        /// <summary>
        /// diskArrayParams の シリアルNoを格納
        /// </summary>
        string serialNumberParamKey;

        /// <summary>
        /// CultureInfo
        /// </summary>
        private CultureInfo culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// diskArrayパスか
        /// </summary>
        private bool isArray;

        /// <summary>
        /// 未使用を含むフラグ
        /// </summary>
        private bool isAll ;

        /// <summary>
        /// 未使用のみフラグ
        /// </summary>
        private bool isUnused ;

        /// <summary>
        /// 表示一時保持用
        /// </summary>
        private Guid tmpId = Guid.Empty;
        #endregion

        #region プライベートメソッド

        /// <summary>
        /// オプションに指定されたパラメータかどうか
        /// </summary>
        /// <param name="options">パラメータ</param>
        /// <param name="error">エラーパラメータの格納用</param>
        /// <returns>指定かどうか</returns>
        private bool checkParams(List<string> options, out string error)
        {
            // Every option key given on the command line must appear in the allowed list, and the
            // first key that does not is returned through error. For example, with the allowed
            // list {"-serialno","-setting"} and the options -setting and -all given, error becomes
            // "-all" and the result is false. With no options given, the loop does nothing and the
            // check passes.
            foreach (string str in OptionParamTable.Keys)
            {
                if (!options.Contains(str))
                {
                    error = str;
                    return false;
                }
            }

            // error is empty only on success, and callers put it into the NotSpecify message only
            // when false comes back.
            error = "";
            return true;
        }

        #endregion

        #region オーバーライドメソッド

        /// <summary>
        /// コマンドのパラメータを判定
        /// </summary>
        /// <param name="args">パラメータ</param>
        /// <returns>判定結果</returns>
        protected override bool ParseParams(string[] args)
        {
            // A positional target, -machine or -array must be present. This check and the four
            // after it ensure that exactly one of the three selection forms is used before any
            // field is set.
            if (CommandParams.Length == 0
                && !OptionParamTable.ContainsKey(MACHINE)
                && !OptionParamTable.ContainsKey(ARRAY))
            {
                // "target" がない場合
                ParameterCheckErrorString = string.Format(
                    culture,
                    Resource.NotOmissible,
                    "Target");
                return false;
            }

            // CommandParams holds the positional arguments, and only a single array name is
            // accepted.
            if (CommandParams.Length > 1)
            {
                // リソース名が複数ある場合
                ParameterCheckErrorString = Resource.ParameterNumberError;
                return false;
            }

            // A positional array name cannot be combined with -machine, and the next two checks
            // exclude the other pairings in the same way.
            if (CommandParams.Length != 0
                && OptionParamTable.ContainsKey(MACHINE))
            {
                // 記憶装置名と、-machineはどちらか一方を指定してください                
                ParameterCheckErrorString = string.Format(
                    culture,
                    Resource.NotSpecifyWith,
                    ARRAYNAME,
                    MACHINE);

                return false;
            }
            if (CommandParams.Length != 0
                && OptionParamTable.ContainsKey(ARRAY))
            {
                // 記憶装置名と、-arrayはどちらか一方を指定してください
                ParameterCheckErrorString = string.Format(
                    culture,
                    Resource.NotSpecifyWith,
                    ARRAYNAME,
                    ARRAY);

                return false;
            }

            if (OptionParamTable.ContainsKey(MACHINE)
                && OptionParamTable.ContainsKey(ARRAY))
            {
                // -machineと、-arrayはどちらか一方を指定してください
                ParameterCheckErrorString = string.Format(
                    culture,
                    Resource.NotSpecifyWith,
                    MACHINE,
                    ARRAY);

                return false;
            }

            // args処理
            if (CommandParams.Length > 0)
            {
                // An empty positional name is rejected before it can reach the lookup in Invoke.
                if (string.IsNullOrEmpty(CommandParams[0]))
                {
                    // リソース名がnullか空文字の場合
                    ParameterCheckErrorString = string.Format(culture,
                            Resource.IllegalValueError,
                            PARAM,
                            ARRAYNAME);
                    return false;
                }

                // 他にオプションが指定されていないか
                string error = "";
                // The positional form allows only -serialno and -setting, so -vertical, -all and
                // -unused are rejected here.
                if (!checkParams(new List<string>(baseOptParams), out error))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.NotSpecify, error);
                    return false;
                }

                // compatibility marks the positional form. Invoke prints only controller names for
                // it, and the check near the end leaves the default display mode at vertical.
                compatibility = true;
                isArray = true;
                diskArrayParemKey = CommandParams[0];
            }

            if (OptionParamTable.ContainsKey(MACHINE))
            {
                string error = "";

                // 他にオプションが指定されていないか
                if (!checkParams(new List<string>(machineOptParams), out error))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.NotSpecify, error);
                    return false;
                }

                // A named machine cannot be combined with -all or -unused. Those filters are
                // accepted only when -machine is given without a value.
                if (OptionParamTable[MACHINE].Length != 0 && OptionParamTable.ContainsKey(ALL))
                {
                    ParameterCheckErrorString = string.Format(culture,
                        Resource.NotSpecifyWith,
                        MACHINENAME,
                        ALL);
                    return false;
                }

                if (OptionParamTable[MACHINE].Length != 0 && OptionParamTable.ContainsKey(UNUSED))
                {
                    ParameterCheckErrorString = string.Format(culture,
                        Resource.NotSpecifyWith,
                        MACHINENAME,
                        UNUSED);
                    return false;
                }

                // -all and -unused change the handling of paths that have no machine in opposite
                // ways, so only one of them may be given.
                if (OptionParamTable.ContainsKey(ALL) && OptionParamTable.ContainsKey(UNUSED) )
                {
                    ParameterCheckErrorString = string.Format(culture,
                        Resource.NotSpecifyWith,
                        ALL,
                        UNUSED);
                    return false;
                }


                // Only one machine name is allowed, and the second value is named in the error.
                if (OptionParamTable[MACHINE].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.InvalidValueError,
                        MACHINE,
                        OptionParamTable[MACHINE][1]); //-machine 以下

                    return false;
                }

                // If -machine is given without a value, machineParemKey stays null and Invoke
                // passes a null Machine to GetMachinePath.
                if (OptionParamTable[MACHINE].Length != 0)
                {
                    machineParemKey = OptionParamTable[MACHINE][0];
                }
            }

            // The -array form allows only -serialno and -vertical besides itself.
            if (OptionParamTable.ContainsKey(ARRAY))
            {
                string error = "";

                // 他にオプションが指定されていないか
                if (!checkParams(new List<string>(arrayOptParams), out error))
                {
                    ParameterCheckErrorString = string.Format(culture, Resource.NotSpecify, error);
                    return false;
                }

                if (OptionParamTable[ARRAY].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.InvalidValueError,
                        ARRAY,
                        OptionParamTable[ARRAY][1]); //-array 以下

                    return false;
                }

                // If -array is given without a value, diskArrayParemKey stays null and Invoke
                // skips the name lookup, passing a null DiskArray to GetArrayPath.
                if (OptionParamTable[ARRAY].Length != 0)
                {
                    diskArrayParemKey = OptionParamTable[ARRAY][0];
                }

                // isArray is set even when no name is given, so the output uses the array-first
                // columns and grouping.
                isArray = true;
            }            

            // -serialnoのバリデーション
            if (OptionParamTable.ContainsKey(SERIALNUM))
            {
                // オプションパラメータの値が指定されていない,もしくは、値がnullか空文字の場合
                if (OptionParamTable[SERIALNUM].Length == 0
                    || string.IsNullOrEmpty(OptionParamTable[SERIALNUM][0]))
                {
                    // オプションパラメータの値を正しく入力してください。
                    ParameterCheckErrorString = string.Format(culture,
                        Resource.OptionError,
                        SERIALNUM);
                    return false;
                }

                // オプションパラメータが複数指定された場合
                if (OptionParamTable[SERIALNUM].Length > 1)
                {
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.InvalidValueError,
                        SERIALNUM,
                        OptionParamTable[SERIALNUM][1]); //-serialno 以下

                    return false;
                }

                // -serialno must carry exactly one non-empty value, and Invoke passes it to the
                // array lookup together with the name.
                serialNumberParamKey = OptionParamTable[SERIALNUM][0];
            }
            // -setting takes no value and forces CSV output. checkParams permits it only in the
            // positional form.
            if (OptionParamTable.ContainsKey(SETTING))
            {

                // 値が有ったらエラー
                if (OptionParamTable[SETTING].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(culture,
                            Resource.IllegalValueError,
                            PARAM,
                            SETTING);
                    return false;
                }

                // 表示は固定
                mode = ShowUtility.showMode_CSV;
            }

            // -all and -unused take no value and become flags. checkParams permits them only in
            // the -machine form.
            if (OptionParamTable.ContainsKey(ALL))
            {

                // 値が有ったらエラー
                if (OptionParamTable[ALL].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(culture,
                            Resource.IllegalValueError,
                            PARAM,
                            ALL);
                    return false;
                }                

                isAll = true;
            }

            if (OptionParamTable.ContainsKey(UNUSED))
            {

                // 値が有ったらエラー
                if (OptionParamTable[UNUSED].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(culture,
                            Resource.IllegalValueError,
                            PARAM,
                            UNUSED);
                    return false;
                }

                isUnused = true;
            }

            // -verticalの有無の判定           
            if (OptionParamTable.ContainsKey(VERTICAL))
            {
                // -vertical takes no value, and when it is present mode keeps its vertical
                // default.
                if (OptionParamTable[VERTICAL].Length > 0)
                {
                    // バリューが有ったら異常値
                    ParameterCheckErrorString = string.Format(culture,
                            Resource.IllegalValueError,
                            PARAM,
                            VERTICAL);

                    return false;
                }
            }
            else if (!compatibility)
            {
                // Without -vertical, the -machine and -array forms switch to CSV, while the
                // positional form stays vertical unless -setting chose CSV. For example, "show
                // diskarraypath -array A" prints CSV rows, adding -vertical prints blocks, and
                // "show diskarraypath A" prints controller names one per line.
                mode = ShowUtility.showMode_CSV;
            }
            return true;
        }

        /// <summary>
        /// コマンドを実行する
        /// </summary>
        /// <returns>
        /// コマンドの実行結果
        /// </returns>
        protected override string Invoke()
        {
            // 取得
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // listpaths is filled by exactly one of the two branches below.
            List<DiskArrayPath> listpaths = null;

            // DiskArray指定の取得
            if (isArray)
            {
                DiskArray disk = null;

                // Without an array name, disk stays null and goes straight to GetArrayPath.
                if (!string.IsNullOrEmpty(diskArrayParemKey))
                {
                    int hitCnt = 0;

                    // シリアル指定がある場合には、シリアル指定
                    disk = StorageUtility.GetDiskArrayByName(diskArrayParemKey, serialNumberParamKey, ref hitCnt);
                    // hitCnt is set by the lookup. A null result is reported as not found, and
                    // more than one match is reported as a duplicate hit.
                    if (disk == null)
                    {
                        // 名前の記憶装置が見つからない場合
                        throw new ArgumentException(String.Format(
                            culture,
                            Resource.NotFound,
                            ARRAYNAME,
                            diskArrayParemKey));
                    }

                    if (hitCnt > 1)
                    {
                        // 重複ヒット
                        throw new ArgumentException(String.Format(
                            culture,
                            Resource.DuplicateHit2,
                            ARRAYNAME,
                            diskArrayParemKey));
                    }

                    // Only arrays whose ManagedStatus is Managed are accepted.
                    if (disk.ManagedStatus != ManagedStatus.Managed)
                    {
                        // 未登録         
                        throw new ArgumentException(String.Format(
                            culture,
                            Resource.NotRegistered));
                    }
                    // In the compatibility form, only the array's controller names are printed.
                    // With -setting they are printed under one DiskControllerName CSV header with
                    // each name quoted; otherwise they are printed bare. The method returns before
                    // any path is fetched.
                    if (compatibility)
                    {
                        if (mode == ShowUtility.showMode_CSV)
                        {
                            // csv時ヘッダ
                            ShowUtility.ShowFormatHeader(new List<string>(new string[] { "DiskControllerName" }));
                        }

                        // 表示
                        foreach (DiskController control in proxy.EnumerateDiskControllerByDiskArrayId(disk.Identifier))
                        {
                            if (mode == ShowUtility.showMode_CSV)
                            {
                                Console.WriteLine("\"{0}\"", control.Name);
                            }
                            else
                            {
                                Console.WriteLine(control.Name);
                            }
                        }
                        return null;
                    }
                }

                // This line is reached in the -array form, where disk may be null.
                listpaths = new List<DiskArrayPath>(proxy.GetArrayPath(disk));
            }
            else
            {                

                Machine disk = null;

                if (!string.IsNullOrEmpty(machineParemKey))
                {
                    // The local named disk holds a Machine found in the resource view.
                    disk = Utility.SearchMachineModel(machineParemKey, ViewType.ResourceView, false);
                    if (disk == null)
                    {
                        // 名前のマシンが見つからない場合
                        throw new ArgumentException(String.Format(
                            culture,
                            Resource.NotFound,
                            MACHINENAME,
                            machineParemKey));
                    }

                    if (disk.ManagedStatus != ManagedStatus.Managed)
                    {
                        // 未登録         
                        throw new ArgumentException(String.Format(
                            culture,
                            Resource.NotRegistered));
                    }

                    // Type is tested as a bit flag, so any machine with the VirtualMachine bit set
                    // is rejected, and its name and type string appear in the message.
                    if ((disk.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
                    {
                        throw new ArgumentException(
                            String.Format(
                                culture,
                                Resource.TypeError,
                                disk.Name,
                                ShowUtility.GetMachineTypeString(disk)));
                    }
                }

                // disk is null here when -machine was given without a value.
                listpaths = new List<DiskArrayPath>(proxy.GetMachinePath(disk));

            }

            List<string> headers = new List<string>();

            // The column order follows the selection form: array first for the array forms,
            // machine first otherwise. The same list is printed as the CSV header and passed with
            // every row.
            if (isArray)
            {
                headers.AddRange(new string[] { ARRAYNAME, "ControllerName", "Location", "Address", MACHINENAME });
            }
            else
            {
                headers.AddRange(new string[] { MACHINENAME, "Location", "Address", "ControllerName", ARRAYNAME });
            }

            List<DiskArrayPath> sorted = new List<DiskArrayPath>();
            List<DiskArrayPath> machineNull = new List<DiskArrayPath>();
            // In the machine form, paths with no machine name are held back in machineNull, and
            // -unused drops the paths that do have one. In the array form, every path is kept in
            // the order received.
            foreach (DiskArrayPath array in listpaths)
            {
                if ( ! isArray )
                {
                    if (string.IsNullOrEmpty(array.MachineName))
                    {
                        machineNull.Add(array);
                        continue;
                    }
                    else if (isUnused)
                    {
                        continue;
                    }
                }
                sorted.Add(array);
            }
            // Held-back paths are appended after the assigned ones. For example, with paths P1 on
            // m1, P2 on no machine and P3 on m2: the default output is P1, P3; -all gives P1, P3,
            // P2; and -unused gives P2.
            if (isUnused || isAll)
            {
                sorted.AddRange(machineNull);
            }

            if (mode == ShowUtility.showMode_CSV)
            {
                ShowUtility.ShowFormatHeader(headers);
                foreach (DiskArrayPath array in sorted)
                {
                    // The dictionary is keyed by the header labels, and both column sets use the
                    // same five keys, so it serves either header order.
                    Dictionary<string, string> cDictionary = new Dictionary<string, string>()
                    {
                        {
                            ARRAYNAME, array.DiskArrayName
                        },
                        {
                            "ControllerName", array.ControllerName
                        },
                        {
                            "Location", array.Location
                        },
                        {
                            "Address", array.Address
                        },
                        {
                            MACHINENAME, array.MachineName
                        },
                    };

                    ShowUtility.ShowCSVFormatData(cDictionary, headers);
                }
            }
            else
            {
                // Section numbers start at 1 and are passed by ref, so only headings that receive
                // a number advance the count across showData calls.
                int section = 1;
                foreach (DiskArrayPath path in sorted)
                {
                    showData(path, ref  section);
                }
            }
            return null;
        }

        /// <summary>
        /// パスの表示
        /// </summary>
        /// <param name="path">パス</param>
        /// <param name="section">セクション番号</param>
        private void showData(DiskArrayPath path, ref int section)
        {
            // The local diskArrayParamKey is the label and the local diskArrayParemKey, which
            // shadows the field, is the owner name shown beside it. Both come from the array or
            // the machine, according to isArray.
            string diskArrayParamKey = isArray ? ARRAYNAME : MACHINENAME;
            string diskArrayParemKey = isArray ? path.DiskArrayName : path.MachineName;        
            Guid identifier = isArray ? path.DiskArrayId : path.MachineId;

            // A heading is printed when the owner's identifier differs from the previous path's or
            // is empty. Because tmpId is a field, grouping depends on paths of one owner being
            // adjacent. For example, the ids M1, M1, M2 give heading [1] with two detail blocks,
            // then [2] with one.
            if (tmpId != identifier || identifier == Guid.Empty)
            {
                // An owner without a name gets "[-]" and does not use up a section number.
                Console.WriteLine("[{0}]", string.IsNullOrEmpty(diskArrayParemKey) ? "-" : (section++).ToString());
                // {0,1} prints a one-space indent, and {1,-18} left-aligns the label in 18 columns
                // so the colons line up.
                Console.WriteLine(string.Format("{0,1}{1,-18} : {2}", " ", diskArrayParamKey, diskArrayParemKey));
                tmpId = identifier;
            }

            if (isArray)
            {
                // {0,5} indents detail lines by five columns, and {1,-14} left-aligns their labels
                // in 14 columns.
                Console.WriteLine(string.Format("{0,5}{1,-14} : {2}", " ", "ControllerName", path.ControllerName));
                Console.WriteLine(string.Format("{0,5}{1,-14} : {2}", " ", "Location", path.Location));
                Console.WriteLine(string.Format("{0,5}{1,-14} : {2}", " ", "Address", path.Address));
                Console.WriteLine(string.Format("{0,5}{1,-14} : {2}", " ", MACHINENAME, path.MachineName));
            }
            else
            {
                // In the machine form, details are printed only when the path has an address or a
                // controller name; otherwise only the heading and a blank line appear.
                if (!string.IsNullOrEmpty(path.Address) || !string.IsNullOrEmpty(path.ControllerName))
                {
                    Console.WriteLine(string.Format("{0,5}{1,-14} : {2}", " ", "Location", path.Location));
                    Console.WriteLine(string.Format("{0,5}{1,-14} : {2}", " ", "Address", path.Address));
                    Console.WriteLine(string.Format("{0,5}{1,-14} : {2}", " ", "ControllerName", path.ControllerName));                                        
                    Console.WriteLine(string.Format("{0,5}{1,-14} : {2}", " ", ARRAYNAME, path.DiskArrayName));
                }
            }
            // A blank line ends each path's output.
            Console.WriteLine();
        }
        #endregion
    }
}
