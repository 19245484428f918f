/*
 * Registers license keys with the server behind Context.Instance.Proxy, either one key given as
 * the single command parameter or a batch read from a text file named by the -filepath option.
 * ParseParams runs first and fills exactly one of licenseKey or licenseKeys. GetFileLines supplies
 * the batch and, on any failure, sets ParameterCheckErrorString and returns null. Invoke then
 * sends whichever field is set, preferring the single key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace ZenvoNor.Tools.Control {
    /// <summary>
    /// ライセンス登録コマンドクラスです。
    /// コマンドは以下の２つをサポートしています。<br />
    /// ・　add license <br />
    /// ・　addlicense <br />
    /// </summary>
    [Command("add license", Help = "COMMANDAddLicense", Description = "TargetAddLicense")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 2, Options = new [] { "-filepath" })]
    [Command("addlicense", Alias = "add license")]
    // ReSharper disable once InconsistentNaming
    internal class AddLicense : CommandBase {
        #region 定数・変数
        /// <summary>
        /// ライセンスキー格納用ファイルオプション名。
        /// </summary>
        private const string FilePath = "-filepath";

        /// <summary>
        /// テキストファイルのエンコード。
        /// </summary>
        private const string Encoding = "shift_jis";

        /// <summary>
        /// ファイル最大サイズ[KB]。
        /// </summary>
        private const int MaxFileSize = 512;

        /// <summary>
        /// 利用可能なファイル拡張子。
        /// </summary>
        private List<string> AvailableExtensions = new List<string> {".txt"};

        /// <summary>
        /// ライセンスキー。
        /// </summary>
        private string licenseKey;

        /// <summary>
        /// ライセンスキー郡。
        /// </summary>
        private string[] licenseKeys;
        #endregion

        /// <summary>
        /// パラメータチェック。
        /// </summary>
        /// <param name="args">コマンドのパラメーター。</param>
        /// <returns>チェック結果。</returns>
        protected override bool ParseParams(string[] args) {

            // 開始ログ出力
            Logger.StartMessage();

            // オプションパラメータがある場合
            if (OptionParamTable.ContainsKey(FilePath)) {
                // ライセンスキー文字リストを取得
                licenseKeys = GetFileLines();

                // ファイル存在チェック
                if (licenseKeys == null) {
                    // エラー
                    return false;
                }
            } else {
                // パラメータ数が不正な場合
                if (CommandParams.Length > 1) {
                    // エラーメッセージ
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                    return false;
                }

                // ライセンスキー
                this.licenseKey = this.CommandParams[0];
                // Empty and whitespace-only keys are rejected here, but a valid key is stored
                // exactly as typed, including any surrounding spaces.
                if (string.IsNullOrWhiteSpace(this.licenseKey)) {

                    // エラーメッセージ
                    ParameterCheckErrorString = string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.FormatError,
                        "Parameter", 
                        "LicenseKey");
                    return false;
                }
            }

            // 終了ログ出力
            Logger.CompleteMessage();

            // Only a successful parse reaches the completion log; each early return false skips
            // it.
            return true;
        }

        /// <summary>
        /// ライセンスキー格納用ファイルを取得検証する。
        /// </summary>
        /// <returns>ライセンスキー文字リスト。</returns>
        private string[] GetFileLines() {
            // The -filepath option was given with no value after it.
            if (this.OptionParamTable[FilePath].Length == 0)
            {
                //エラーメッセージ
                this.ParameterCheckErrorString =
                    string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.FormatError,
                        "Parameter",
                        FilePath);   
                return null;
            }
            // Only the first value of the option is used; any further values are ignored.
            string filePath = this.OptionParamTable[FilePath][0];
            var fileInfo = new FileInfo(filePath);
            // ファイル存在確認
            if (!fileInfo.Exists) { 
                // エラーメッセージ
                ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.NotFound,
                    FilePath,
                    filePath);
                return null;
            }
            // ファイル拡張子確認
            if (!this.AvailableExtensions.Contains(fileInfo.Extension.ToLower())) {
                // エラーメッセージ
                ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.ExtensionError, 
                    string.Join(",", this.AvailableExtensions));
                // FileInfo.Extension includes the dot and is lowercased before the lookup, so
                // "KEYS.TXT" is accepted as ".txt".
                return null;
             }
            // ゼロファイルのときエラー
            if (fileInfo.Length == 0) {
                // An empty file is rejected before it is opened, with the same message as a file
                // whose lines are all blank.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NoLicenseKeyError);
                return null;
             }
            // ファイルサイズ確認
            if (fileInfo.Length > 1024L * MaxFileSize) {
                // エラーメッセージ
                ParameterCheckErrorString = string.Format(
                    CultureInfo.CurrentCulture,
                    Resource.FileSizeError,
                    MaxFileSize, Resource.SizeUnitKB);
                // The limit is 1024L * 512 = 524288 bytes, computed as a long to match
                // FileInfo.Length; a file of exactly 524288 bytes passes and 524289 fails.
                return null;
             }
            // キーをリストに格納
            List<string> lines = new List<string>();
            // The class constant named Encoding hides the System.Text.Encoding type inside this
            // class, so the type must be written with its full name here.
            using (var sr = new StreamReader(filePath, System.Text.Encoding.GetEncoding(Encoding))) {
                string line;
                while ((line = sr.ReadLine()) != null) {
                    // Blank and whitespace-only lines are dropped, and kept lines are not trimmed,
                    // so each key keeps its original spacing.
                    if (!string.IsNullOrWhiteSpace(line))
                        lines.Add(line);
                }
                sr.Close();
            }
            // すべての行で空行だった場合。
            if (lines.Count == 0) {
                // The file had content, but every line was blank or whitespace.
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NoLicenseKeyError);
                return null;
            }
            // Keys are returned in file order.
            return lines.ToArray();
        }
        
        /// <summary>
        /// 処理の実行。
        /// </summary>
        /// <returns>文字列表現のリスト。</returns>
        protected override string Invoke()
        {
            // 開始ログ出力
            Logger.StartMessage();

            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            if (!string.IsNullOrEmpty(this.licenseKey))
            {
                // The single key takes precedence, and licenseKeys is used only when no single key
                // was parsed. If neither is set, nothing is sent.
                proxy.AddLicense(this.licenseKey);
            }
            else if (this.licenseKeys != null)
            {
                proxy.AddLicenseKeys(this.licenseKeys);
            }

            // 終了ログ出力
            Logger.CompleteMessage();

            // The command produces no output text.
            return null;
        }
    }
}
