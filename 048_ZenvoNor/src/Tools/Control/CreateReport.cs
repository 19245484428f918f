/*
 * Collects a target group path and report options, then asks the server proxy to build a report
 * for that group and prints the lines it sends back. ParseParams must run first, because Invoke
 * reads the fields it fills. Invoke resolves the path to a tree node, passes the node's Guid and
 * the option values to the proxy, and writes each returned line to the console. Any option left
 * out keeps its field default: null for the file names, DateTime.MinValue for the start and
 * TimeSpan.Zero for the period and interval.
 */
using System;
using System.Globalization;

using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Control {
    using Utility = ZenvoNor.Tools.Util.Utility;
	/// <summary>
	/// マシンイベント情報集計API呼び出しコマンド
	/// </summary>
	[Command("create report", Help = "COMMANDCreateReport", Description = "TargetCreateReport")]
	[CommandConstants(MinParamNumber = 1, Options = new string[] {  "-definition", "-output", "-start", "-period", "-interval" })]
	internal class CreateReport : CommandBase {
		/// <summary>対象グループパス</summary>
		private string targetPath;
		/// <summary>定義ファイル</summary>
		private string definitionFile;
		/// <summary>出力ファイル</summary>
		private string outputFile;
		/// <summary>開始日時</summary>
		private DateTime startTime;
		/// <summary>期間</summary>
		private TimeSpan period;
		/// <summary>間隔</summary>
		private TimeSpan interval;

		/// <summary>
		/// パラメータチェック
		/// </summary>
		/// <param name="args">パラメータ全体</param>
		/// <returns>True : 正常、False : エラー</returns>
		protected override bool ParseParams(string[] args) {
			// The first positional argument is read without a length check, so at least one
			// positional argument must be present.
			this.targetPath = args[0];
			foreach (string key in this.OptionParamTable.Keys) {
				switch (key) {
					case "-definition":
						this.definitionFile = this.OptionParamTable[key][0];
						if (string.IsNullOrEmpty(this.definitionFile)) {
							this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, key);
							return false;
						}
						break;

					case "-output":
						this.outputFile = this.OptionParamTable[key][0];
						if (string.IsNullOrEmpty(this.outputFile)) {
							this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.OptionError, key);
							return false;
						}
						break;

					case "-start":
						// DateTime.Parse uses the current culture and throws on text it cannot
						// read; nothing here catches that. A value without an explicit kind is
						// treated as local time and shifted by the machine's offset when converted
						// to UTC.
						this.startTime = DateTime.Parse(this.OptionParamTable[key][0]).ToUniversalTime();
						break;

					case "-period":
						// TimeSpan.Parse accepts text such as "1.00:00:00" for one day or
						// "00:15:00" for fifteen minutes, and throws on anything else.
						this.period = TimeSpan.Parse(this.OptionParamTable[key][0]);
						break;

					case "-interval":
						this.interval = TimeSpan.Parse(this.OptionParamTable[key][0]);
						break;

					// Any option key outside the five handled above fails the whole parse.
					default:
						this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.InvalidValueError, "Parameter", key);
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// コマンドを実行する。
		/// </summary>
		/// <returns></returns>
		protected override string Invoke() {
			Logger.StartMessage();
			// 対象グループの取得
			int hitCnt;
			// If no tree node matches the path in the group view, the command stops with a
			// not-found exception instead of calling the server.
			TreeNodeItem targetNode = Utility.GetTargetTreeNodeItem(ViewType.GroupView, this.targetPath, out hitCnt, true);
			if (targetNode == null) {
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, "TargetPath", this.targetPath));
			}

			// サーバーに要求
			string[] outputLines = null;
			outputLines = Context.Instance.Proxy.CreateReport(targetNode.Guid, this.definitionFile, this.outputFile,
				this.startTime, this.period, this.interval);
			// A null reply from the proxy prints nothing and is not treated as an error.
			if (outputLines != null) {
				foreach (string line in outputLines) {
					Console.WriteLine(line);
				}
			}

			Logger.CompleteMessage();

			return null;
		}
	}
}
