/*
 * Lists the features reported as disabled, either without a machine filter or, with -machine, for
 * one machine. ParseParams rejects positional parameters and resolves the first -machine value to
 * an ID stored in parentId. Invoke passes that ID, or Guid.Empty when the option is absent, to
 * GetDisabledFeature. It then prints each returned entry's masked bit fields and machine name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tools.Machine
{
    using Utility = ZenvoNor.Tools.Util.Utility;

    /// <summary>
    /// コントロールフィーチャーを取得情報を表示するクラス
    /// </summary>
    [CommandAttribute("control-features show")]
    [CommandConstantsAttribute(
        MaxParamNumber = 2,
        Options = new string[] { "-machine" })]
    internal class ShowDisabledFeature : CommandBase
    {
        /// <summary>
        /// カルチャー情報
        /// </summary>
        CultureInfo culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// マシン名オプション
        /// </summary>
        private const string MACHINE_NAME = "-machine";

        /// <summary>
        /// キーのパラメータ名
        /// </summary>
        private const string PARAM = "Parameter";

        /// <summary>
        /// 親タスク実行時使用ID
        /// </summary>
        Guid parentId = Guid.Empty;

        /// <summary>
        /// パラメータをチェック
        /// </summary>
        /// <param name="args">パラメータ配列</param>
        /// <returns>true：成功、false：失敗</returns>
        protected override bool ParseParams(string[] args)
        {
            // パラメータチェックエラーの場合
            if (this.CommandParams.Length > 0)
            {
                // Only the -machine option is accepted; any positional parameter is an error.
                this.ParameterCheckErrorString = string.Format(this.culture, Resource.ParameterNumberError);
                return false;
            }

            if (this.OptionParamTable.ContainsKey(MACHINE_NAME))
            {
                if (this.OptionParamTable[MACHINE_NAME] == null || this.OptionParamTable[MACHINE_NAME].Length == 0)
                {
                    this.ParameterCheckErrorString = string.Format(this.culture, Resource.OptionError, MACHINE_NAME);
                    return false;
                }

                // Only the first -machine value is resolved, in the resource view; any further
                // values are ignored.
                this.parentId = Utility.SearchMachine(this.OptionParamTable[MACHINE_NAME][0], ViewType.ResourceView, false);
            }
            return true;
        }

        /// <summary>
        /// コントロールフィーチャー取得情報を表示
        /// </summary>
        /// <returns>常にnull</returns>
        protected override string Invoke()
        {
            // parentId stays Guid.Empty unless ParseParams resolved a -machine value.
            List<NotSupportedFeature> list = new List<NotSupportedFeature>(Context.Instance.Proxy.GetDisabledFeature(this.parentId));
            foreach (var item in list)
            {
                Console.WriteLine("=============================================");
                // Each field is one slice of NotSupportValue taken with its mask, so a single
                // value yields the function, component and machine-type parts.
                Console.WriteLine("FunctionName  : {0}", (item.NotSupportValue & TALTANORSupportFeatures.FunctionMask).ToString());
                Console.WriteLine("ComponentName : {0}", (item.NotSupportValue & TALTANORSupportFeatures.ComponentMask).ToString());
                // A zero machine-type slice prints a dash instead of the masked value.
                if ((item.NotSupportValue & TALTANORSupportFeatures.MachineTypeMask) == 0)
                {
                    Console.WriteLine("MachineType   : -");
                }
                else
                {
                    Console.WriteLine("MachineType   : {0}", (item.NotSupportValue & TALTANORSupportFeatures.MachineTypeMask).ToString());
                }
                Console.WriteLine("MachineName   : {0}", item.MachineName);
            }
            // Each entry opens with a separator line, and one more closes the list only when there
            // were entries, so an empty result prints nothing. The method always returns null.
            if (list.Count > 0)
            {
                Console.WriteLine("=============================================");
            }

            return null;
        }
    }
}
