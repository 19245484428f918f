/*
 * Writes named policies, or action templates when -template is given, to an XML file through the
 * proxy. ParseParams takes the file name from the first argument and collects every later argument
 * that does not start with a dash as a name. Invoke turns the file name into a full path and calls
 * the matching export method with the collected names.
 */
namespace ZenvoNor.Tools.Policy
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Tools.Util;

    /// <summary>
    /// ポリシーのエクスポートを行うクラスです
    /// </summary>
    [CommandAttribute("export policy", Help = "COMMANDExportPolicy", Description = "TargetExportPolicy")]
    [CommandAttribute("exportpolicy", Alias = "export policy")]
    [CommandConstants(MinParamNumber = 2)]
    internal class ExportPolicy : CommandBase
    {
        /// <summary>
        /// 対象XMLファイル名
        /// </summary>
        private string fileName;

        /// <summary>
        /// 対象ポリシー名リスト
        /// </summary>
        private List<string> policyNameList;

        /// <summary>
        /// アクションテンプレートのエクスポートの場合は true
        /// </summary>
        private bool isActionTemplate;

        /// <summary>
        /// 引数を解析するインスタンスメソッドです。
        /// </summary>
        /// <param name="args">インスタンスメソッドに渡す値</param>
        /// <returns>解析が成功した場合はtrue、失敗した場合はfalseを返します。</returns>
        protected override bool ParseParams(string[] args)
        {
            // The first argument is always the file name, even if it starts with a dash.
            fileName = args[0];
            isActionTemplate = false;
            policyNameList = new List<string>();

            for (int i = 1; i < args.Length; i++)
            {
                // After the file name, -template may appear anywhere and is compared
                // case-insensitively. Any other argument starting with a dash is refused with
                // InvalidValueError.
                if (args[i].StartsWith("-"))
                {
                    if (args[i].Equals("-template", StringComparison.CurrentCultureIgnoreCase))
                    {
                        isActionTemplate = true;
                    }
                    else
                    {
                        ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", args[i]);
                        return false;
                    }
                }
                else
                {
                    policyNameList.Add(args[i]);
                }
            }

            // At least one policy or template name must follow the file name.
            if (policyNameList.Count <= 0)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, "PolicyName");
                return false;
            }

            return true;
        }

        /// <summary>
        /// コマンドの本体処理を行うメソッドです。
        /// </summary>
        /// <returns>コマンド実行結果の文字列</returns>
        protected override string Invoke()
        {
            // A relative file name is resolved against the current working directory.
            string path = Path.GetFullPath(fileName);
            if (isActionTemplate)
            {
                Context.Instance.Proxy.ExportActionTemplateToXml(this.policyNameList.ToArray(), path);
            }
            else
            {
                Context.Instance.Proxy.ExportPolicyToXml(this.policyNameList.ToArray(), path);
            }

            return null;
        }
    }
}
