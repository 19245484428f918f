/*
 * Searches machines by one keyword and prints each hit as a numbered row. ParseParams stores the
 * keyword and turns the -all and -vertical switches into the flag passed to the server search and
 * the output mode. Invoke runs the search, fails when nothing matches, and hands the list to
 * ShowMachineDetail, which sets each machine's group path before printing it.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Machine
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// 対象のマシンを検索します
    /// </summary>
    [CommandAttribute("search machine", Alias = "machine search")]
    [CommandAttribute(
        "machine search",
        Help = "COMMANDSearchMachine",
        Description = "TargetSearchMachine")]
    [CommandAttribute("searchmachine", Alias = "machine search")]
    [CommandConstantsAttribute(
        MinParamNumber = 1,
        Options = new string[] { "-all", "-vertical" })]
    internal class SearchMachine : CommandBase
    {
        private string strKeyword = string.Empty;
        private bool bIsRunningMachine = true;
        private string strShowMode = ShowUtility.showMode_CSV;
        private string[] format;

        protected override bool ParseParams(string[] args)
        {
            // Exactly one keyword is accepted. -all and -vertical are switches, and each fails if
            // it is given any value.
            Logger.StartMessage();

            // コマンドのチェック
            if (this.CommandParams.Length != 1)
            {
                this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(
                    Resource.ParameterNumberError);
                return false;
            }

            // キーワードの取得
            this.strKeyword = this.CommandParams[0];

            // オプションのチェック
            if (this.OptionParamTable.ContainsKey("-all"))
            {
                if (this.OptionParamTable["-all"].Length != 0)
                {
                    this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(
                        Resource.ParameterNumberError);
                    return false;
                }

                // With -all, Invoke passes false as the second argument of Search; without it,
                // true is passed.
                this.bIsRunningMachine = false;
            }

            if (this.OptionParamTable.ContainsKey("-vertical"))
            {
                if (this.OptionParamTable["-vertical"].Length != 0)
                {
                    this.ParameterCheckErrorString = Util.Utility.EditErrorMessage(
                        Resource.ParameterNumberError);
                    return false;
                }

                // Vertical mode replaces the default CSV output, and ShowMachineDetail prints no
                // header row in that mode.
                this.strShowMode = ShowUtility.showMode_Vertical;
            }

            Logger.CompleteMessage();
            return true;
        }

        /// <summary>
        /// マシンを検索するメソッドです
        /// </summary>
        /// <returns>
        /// 実行したタスクのIDを返します
        /// </returns>
        protected override string Invoke()
        {
            Logger.StartMessage();
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // 状態を取得します。
            MachineDetailCollection machineDetailCollection =
                proxy.Search(this.strKeyword, this.bIsRunningMachine);

            // A null or empty result is reported as an error naming the keyword, so the display
            // step always receives at least one machine.
            if (machineDetailCollection == null || machineDetailCollection.Count == 0)
            {
                throw new System.ArgumentException(Utility.EditErrorMessage(
                    Resource.NotFound,
                    "Keyword",
                    this.strKeyword));
            }

            List<MachineDetail> machineDetailList = machineDetailCollection.ToList();

            // 画面表示
            this.ShowMachineDetail(machineDetailList);
            Logger.CompleteMessage();
            // Output goes only to the console, and the method always returns null, so no task ID
            // is passed back.
            return null;
        }

        /// <summary>
        /// マシン詳細を表示します。
        /// </summary>
        /// <param name="machineDetailList">マシン詳細</param>
        private void ShowMachineDetail(List<MachineDetail> machineDetailList)
        {
            // フォーマット編集
            List<string> headerList = ShowUtility.GetFormatHeader(this.format, ElementType.Machine, null);
            string strID = "Machine";

            // The header line is written once, and only in CSV mode.
            if (this.strShowMode == ShowUtility.showMode_CSV)
            {
                // ヘッダ出力
                ShowUtility.ShowFormatHeader(headerList);
            }

            int counter = 1;
            // The counter format is derived from the total number of hits and applied to every row
            // label.
            string showLengthFormat = ShowUtility.GetShowLengthFormat(machineDetailList.Count);
            // Groups are fetched once before the loop, and each machine's ServerGroupId is
            // resolved against this same collection.
            ServerGroupCollection serverGroupCollection = Context.Instance.Proxy.EnumerateGroup();

            // 編集
            foreach (MachineDetail machineDetail in machineDetailList)
            {
                // Each row label is "Machine-" followed by the 1-based counter formatted with
                // showLengthFormat; the third hit, for example, uses counter 3.
                string OutString = strID + "-" + string.Format(showLengthFormat, counter);
                Dictionary<string, string> modelInfo = ShowUtility.GetModelInfo(machineDetail, null, false);
                // The OperatingGroup column is set to the group path built from the machine's
                // ServerGroupId.
                modelInfo["OperatingGroup"] = Util.Utility.GetGroupPath(machineDetail.ServerGroupId, serverGroupCollection);

                // 個々のデータを出力
                ShowUtility.ShowData(this.strShowMode, modelInfo, headerList, OutString);
                counter++;
            }

            Console.WriteLine();
        }
    }
}
