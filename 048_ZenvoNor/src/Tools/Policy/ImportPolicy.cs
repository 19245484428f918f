/*
 * Loads policies or, when -template is given, action templates from an XML file through the proxy.
 * ParseParams reads the file name and an optional flag, and Invoke turns the file name into a full
 * path before calling the matching import method.
 */
namespace ZenvoNor.Tools.Policy
{
    using System;
    using System.Globalization;
    using System.IO;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Tools.Util;

    /// <summary>
    /// ポリシーのインポートを行うクラスです
    /// </summary>
    [CommandAttribute("import policy", Help = "COMMANDImportPolicy", Description = "TargetImportPolicy")]
    [CommandAttribute("importpolicy", Alias = "import policy")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 2)]
    internal class ImportPolicy : CommandBase
    {
        /// <summary>
        /// 対象XMLファイル名
        /// </summary>
        private string fileName;

        /// <summary>
        /// アクションテンプレートのインポートの場合は true
        /// </summary>
        private bool isActionTemplate;

        /// <summary>
        /// 引数を解析するインスタンスメソッドです。
        /// </summary>
        /// <param name="args">インスタンスメソッドに渡す値</param>
        /// <returns>解析が成功した場合はtrue、失敗した場合はfalseを返します。</returns>
        protected override bool ParseParams(string[] args)
        {
            isActionTemplate = false;
            // The first argument is always the file name.
            fileName = args[0];
            if (args.Length > 1)
            {
                // The only allowed second argument is -template, compared case-insensitively.
                // Anything else is refused with InvalidValueError.
                if (args[1].Equals("-template", StringComparison.CurrentCultureIgnoreCase))
                {
                    isActionTemplate = true;
                }
                else
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", args[1]);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// コマンドの本体処理を行うメソッドです。
        /// </summary>
        /// <returns>コマンド実行結果の文字列</returns>
        protected override string Invoke()
        {
            // A relative file name is resolved against the current working directory before
            // import.
            string path = Path.GetFullPath(fileName);
            if (isActionTemplate)
            {
                Context.Instance.Proxy.ImportActionTemplateFromXml(path);
            }
            else
            {
                Context.Instance.Proxy.ImportPolicyFromXml(path);
            }

            return null;
        }
    }
}
