/*
 * Prints the profile of one disk volume, or of all volumes, on a named disk array for the "show
 * diskvolume" command. ParseParams validates the array name and options, storing an optional
 * volume number or name, a serial number, the display mode, and, for -iops, an option dictionary
 * with extra header columns. Invoke resolves the array, turns a volume number or name into an
 * identifier, and fetches the profiles through the context proxy, using the Ex call when -iops is
 * set. Each profile is then printed as DiskVolume-n in CSV or vertical form through ShowUtility.
 */
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ZenvoNor.Tools.Storage
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// ディスクボリュームの情報を表示する
    /// </summary>
    [Command("showdiskvolume", Alias = "show diskvolume")]
    [Command("show diskvolume", Help = "COMMANDShowDiskVolumeProfile", Description = "TargetShowDiskVolumeProfile")]
    [CommandConstants(MinParamNumber = 1, Options = new string[] { "-num", "-name", "-serialno", "-vertical", "-iops" })]
    class ShowDiskVolume : CommandBase
    {



        #region フィールド


        /// <summary>
        /// 情報を表示するディスクアレイ名
        /// </summary>
        private string diskArrayName = "";


        /// <summary>
        /// Localize用のCultureInfo
        /// </summary>
        private CultureInfo culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// diskArrayName を一意に指定するパラメータ
        /// </summary>
        private string serialNum = "";

        /// <summary>
        /// コマンドパラメータ -num
        /// </summary>
        private int diskvolumeNum = -1;

        /// <summary>
        /// 表示モード
        /// </summary>
        string showMode = ShowUtility.showMode_CSV;

        /// <summary>
        /// コマンドパラメータ -name
        /// </summary>
        private string diskvolumeName;

        /// <summary>
        /// -iopsのヘッダリスト
        /// </summary>
        private List<string> iopsHeaderList = new List<string>();

        /// <summary>
        /// オプションフラグ
        /// </summary>
        private Dictionary<string, object> option;

        #endregion



        #region オーバーライドメソッド


        /// <summary>
        /// コマンドのパラメータを判定
        /// </summary>
        /// <param name="args">パラメータ</param>
        /// <returns>判定結果</returns>
        protected override bool ParseParams(string[] args)
        {
            // 引数の値
            if (CommandParams.Length != 1)
            {
                // パラメータの指定数が異常
                // パラメータ数が正しくありません。
                ParameterCheckErrorString = string.Format(culture,
                        Resource.ParameterNumberError);
                // Exactly one positional argument, the disk array name, is required.
                return false;
            }

            #region パラメータのバリデーション

            // CommandParams
            // diaskarray name
            diskArrayName = CommandParams[0];
            // An empty array name is rejected here, before it can reach the lookup.
            if (string.IsNullOrEmpty(diskArrayName))
            {
                ParameterCheckErrorString = string.Format(
                    culture, 
                    Resource.NotOmissible,
                    CommandCommon.DiskArrayName);
                return false;
            }

            // -num [DiskVolume Number]
            if (OptionParamTable.ContainsKey(CommandCommon.numParam))
            {
                // -num and -name both select a volume, so only one of them may be given.
                if (OptionParamTable.ContainsKey(CommandCommon.nameParam))
                {
                    //ディスクボリューム番号とディスクボリューム名はどちらか一方を指定してください
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.NotSpecifyWith,
                        CommandCommon.numParam,
                        CommandCommon.nameParam);
                    return false;
                }

                // オプションパラメータの値が指定されていない場合
                if (OptionParamTable[CommandCommon.numParam].Length == 0 || string.IsNullOrEmpty(OptionParamTable[CommandCommon.numParam][0]))
                {
                    // オプションパラメータの値を正しく入力してください。
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.OptionError,
                        CommandCommon.numParam);
                    return false;
                }

                // オプションパラメータが複数指定された場合
                if (OptionParamTable[CommandCommon.numParam].Length >= 2)
                {
                    ParameterCheckErrorString = string.Format(culture,
                        Resource.InvalidValueError,
                        CommandCommon.numParam,
                        OptionParamTable[CommandCommon.numParam][1]);
                    return false;
                }

                // ディスクボリューム番号が数値以外
                if (!int.TryParse(OptionParamTable[CommandCommon.numParam][0], out diskvolumeNum))
                {
                    // On failure TryParse writes 0 into diskvolumeNum, but the method returns
                    // false at once, so that value is never used.
                    ParameterCheckErrorString = string.Format(culture,
                        Resource.InvalidValueError,
                        CommandCommon.numParam,
                        OptionParamTable[CommandCommon.numParam][0]);
                    return false;
                }
                else if (diskvolumeNum < 0)
                {
                    // Negative numbers are rejected, which keeps -1 free to mean that no volume
                    // number was given.
                    ParameterCheckErrorString = string.Format(culture,
                        Resource.InvalidValueError,
                        CommandCommon.numParam,
                        diskvolumeNum);
                    return false;
                }
            }
            // -name must carry exactly one non-empty value.
            if (OptionParamTable.ContainsKey(CommandCommon.nameParam))
            {
                // オプションパラメータの値が指定されていない場合
                if (OptionParamTable[CommandCommon.nameParam].Length == 0 || string.IsNullOrEmpty(OptionParamTable[CommandCommon.nameParam][0]))
                {
                    // オプションパラメータの値を正しく入力してください。
                    ParameterCheckErrorString = string.Format(
                        culture,
                        Resource.OptionError,
                        CommandCommon.nameParam);
                    return false;
                }

                // オプションパラメータが複数指定された場合
                if (OptionParamTable[CommandCommon.nameParam].Length >= 2)
                {
                    ParameterCheckErrorString = string.Format(culture,
                        Resource.InvalidValueError,
                        CommandCommon.nameParam,
                        OptionParamTable[CommandCommon.nameParam][1]);
                    return false;
                }

                diskvolumeName = OptionParamTable[CommandCommon.nameParam][0];
            }

            // -vertical
            if (OptionParamTable.ContainsKey(CommandCommon.verticalParam))
            {
                // -vertical must be given without a value, and a value is reported as a wrong
                // parameter count. Without -vertical the mode stays CSV.
                if (OptionParamTable[CommandCommon.verticalParam].Length >= 1)
                {
                    // 引数の数
                    //  プログラムの引数の数が正しくありません。
                    ParameterCheckErrorString = string.Format(culture,
                       Resource.ParameterNumberError);
                    return false;
                }

                this.showMode = ShowUtility.showMode_Vertical;
            }

            // -serialno
            if (OptionParamTable.ContainsKey(CommandCommon.serialNoParam))
            {

                // オプションパラメータの値が指定されていない場合
                if ((OptionParamTable[CommandCommon.serialNoParam].Length == 0)
                    || string.IsNullOrEmpty(OptionParamTable[CommandCommon.serialNoParam][0]))
                {
                    // オプションパラメータの値を正しく入力してください。
                    ParameterCheckErrorString = string.Format(culture,
                        Resource.OptionError,
                        CommandCommon.serialNoParam);
                    return false;
                }

                // オプションパラメータが複数指定された場合
                if (OptionParamTable[CommandCommon.serialNoParam].Length >= 2)
                {
                    ParameterCheckErrorString = string.Format(culture,
                        Resource.InvalidValueError,
                        CommandCommon.serialNoParam,
                        OptionParamTable[CommandCommon.serialNoParam][1]);
                    return false;
                }

                // The serial number is passed to the array lookup together with the name.
                this.serialNum = OptionParamTable[CommandCommon.serialNoParam][0];
            }

            if (OptionParamTable.ContainsKey(CommandCommon.iopsParam))
            {
                // -iops takes no value, and any value is named in the error.
                if (OptionParamTable[CommandCommon.iopsParam].Length > 0)
                {
                    ParameterCheckErrorString = string.Format(culture,
                        Resource.InvalidValueError,
                        CommandCommon.iopsParam,
                        OptionParamTable[CommandCommon.iopsParam][0]);
                    return false;
                }

                // A non-null option, here holding only the key "IOPS", makes Invoke call
                // GetDiskVolumeProfileEx and is also passed to GetDiskVolumeProfileInfo.
                this.option = new Dictionary<string, object>();
                this.option.Add("IOPS", null);

                // These three IOPS columns are appended to every header in both display modes.
                iopsHeaderList.AddRange(new string[] { ShowUtility.csvType_VolumeIOPSLimit, ShowUtility.csvType_VolumeIOPSReservation, ShowUtility.csvType_VolumeIOPSLimitControlReport });
            }

            #endregion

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

            //画面での表示
            UniversalConnectorServerClient _proxy = Context.Instance.Proxy;

            int hitCnt = 0;
            // hitCnt receives the number of arrays that match the name and serial number.
            var diskArray = StorageUtility.GetDiskArrayByName(diskArrayName, serialNum, ref hitCnt);

            if (diskArray == null)
            {
                throw new ArgumentException(String.Format(culture, Resource.NotFound, CommandCommon.DiskArrayName, diskArrayName));
            }

            // A name matching more than one array is reported as a duplicate hit.
            if (hitCnt > 1)
            {
                // 重複ヒット
                throw new ArgumentException(string.Format(culture, Resource.DuplicateHit2, CommandCommon.DiskArrayName, diskArrayName));
            }

            ManagerType type = Utility.GetStorageTypeByDiskArry(diskArray);

            StringComparison comparison = StringComparison.CurrentCultureIgnoreCase;

            // For NetApp and SMI-S arrays, -num is discarded and -name is compared
            // case-sensitively; other types compare names ignoring case under the current culture.
            // If only -num was given for such an array, no volume lookup runs and volumeid stays
            // Guid.Empty, the same value used when no volume is specified.
            if (type == ManagerType.NetAppStorage || type == ManagerType.SmisService)
            {
                // NetApp,SMISストレージの場合、-numは無効
                // -nameは大文字と小文字を区別します
                comparison = StringComparison.CurrentCulture;

                diskvolumeNum = -1;
            }

            Guid volumeid = Guid.Empty;

            //番号または名前が指定されている場合には、識別子を取得
            if (diskvolumeNum != -1 || !string.IsNullOrEmpty(diskvolumeName))
            {
                // Every volume of the array is scanned without stopping early, so the identifier
                // of the last volume that matches the number or name is kept. For example, -num 3
                // matches only the volume whose Number is 3.
                foreach (DiskVolume volume in StorageUtility.EnumerateDiskVolumeByDiskArrayId(diskArray.Identifier))
                {
                    if (diskvolumeNum != -1 && diskvolumeNum != volume.Number)
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(diskvolumeName) && !diskvolumeName.Equals(volume.Name, comparison))
                    {
                        continue;
                    }
                    volumeid = volume.Identifier;
                }

                // If no volume matched, the error names the requested volume name, or the number
                // when no name was given.
                if (volumeid == Guid.Empty)
                {
                    // ディスクボリュームが見つからない場合
                    throw new ArgumentException(
                        String.Format(
                            culture,
                            Resource.NotFound,
                            CommandCommon.DiskVolume,
                            string.IsNullOrEmpty(diskvolumeName) ? diskvolumeNum.ToString() : diskvolumeName));

                }
            }

            // オプションフラグの有無で取得メソッドを分岐
            List<StorageProfile> listprofile = new List<StorageProfile>(option == null
                       ? _proxy.GetDiskVolumeProfile(diskArray.Identifier, volumeid)
                       : _proxy.GetDiskVolumeProfileEx(diskArray.Identifier, volumeid, option));

            // An empty profile list is reported as no data.
            if (listprofile.Count <= 0)
            {
                throw new ArgumentException(String.Format(culture, Resource.NoMoreData));
            }

            int no = 1;
            string name = "DiskVolume";

            List<string> header = null;
            // In CSV mode, the header is built once from the DiskVolume, ThinDisk, Tag and
            // ExtendedUniqueId groups plus any IOPS columns. It is printed before the rows and
            // reused for every row.
            if (showMode == ShowUtility.showMode_CSV)
            {
                var headerList = new List<string> { ShowUtility.csvMode_DiskVolume };
                if (showMode == ShowUtility.showMode_CSV)
                {
                    headerList.Add(ShowUtility.csvMode_ThinDisk);
                    headerList.Add(ShowUtility.csvMode_Tag);
                    headerList.Add(ShowUtility.csvMode_ExtendedUniqueId);
                }

                header = ShowUtility.GetFormatHeader(null, ElementType.DiskVolume, headerList);

                header.AddRange(iopsHeaderList);

                // 　ヘッダの表示
                ShowUtility.ShowFormatHeader(header);
            }

            // The format is derived from the number of profiles and is applied to the running
            // number in names such as DiskVolume-n.
            var lengthFormat = ShowUtility.GetShowLengthFormat(listprofile.Count);
            foreach (StorageProfile profile in listprofile)
            {
                string showName = name + "-" + string.Format(lengthFormat, no);
                // コマンドの結果表示
                var dictionary = ShowUtility.GetDiskVolumeProfileInfo(profile, option);
                // In vertical mode, the header is rebuilt for each profile and includes the
                // thin-disk group only for thin volumes, so non-thin blocks omit those fields. In
                // CSV mode, the column is present on every row.
                if (showMode != ShowUtility.showMode_CSV)
                {
                    var showHeader = new List<string> { ShowUtility.csvMode_DiskVolume };
                    if (ShowUtility.IsThinDiskVolume(profile))
                    {
                        showHeader.Add(ShowUtility.csvMode_ThinDisk);
                    }

                    showHeader.Add(ShowUtility.csvMode_Tag);
                    showHeader.Add(ShowUtility.csvMode_ExtendedUniqueId);

                    header = ShowUtility.GetFormatHeader(null, ElementType.DiskVolume, showHeader);

                    header.AddRange(iopsHeaderList);
                }

                // The same call prints a CSV row or a vertical block, according to showMode.
                ShowUtility.ShowData(showMode, dictionary, header, showName);


                    // The running number advances once for each profile printed.
                    no++;
   
            }

            return null;
        }

        #endregion
    }
}
