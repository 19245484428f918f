/*
 * Runs batch files as hidden child processes and blocks until each child exits. ExecuteBatchFile
 * and ExecuteSQLScript first build one argument string, then pass it to CreateProcessStartInfo and
 * StartProcess. Any exception is rethrown as DbConverterException with the original kept as the
 * inner exception. Only the end of the child process is awaited, and its exit code is not examined
 * here. GetBatchArgument wraps a value in quotes, and CreateParameter turns an argument array into
 * a Parameter.
 */
using System.Diagnostics;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.CmdbConverter.Properties;

namespace ZenvoNor.CmdbConverter {

    /// <summary>
    /// バッチファイルやスクリプトなどの外部プロセスの実行を
    /// 行うユーティリティクラスです。
    /// </summary>
    internal class Utility {

        /// <summary>
        /// バッチファイルを実行します。
        /// </summary>
        /// <param name="fileName">バッチファイル名</param>
        /// <param name="Arguments">引数群</param>
        internal static void ExecuteBatchFile(string fileName, params string[] Arguments) {

            try {

                LogWriter.Start(Converter.GetMethodName(), "ExecuteFile.Execute Start", LogLevel.InnerOperate);

                // The arguments are joined with single spaces and no quoting, so ("a", "b c")
                // becomes a b c, which the child sees as three arguments.
                StartProcess(CreateProcessStartInfo(fileName, string.Join(" ", Arguments)));


                LogWriter.End(Converter.GetMethodName(), LogLevel.InnerOperate);

            } catch (System.Exception ex) {
                throw new DbConverterException(Converter.GetMethodName(), ex.Message, ex);
            }
        }

        /// <summary>
        /// プロセス情報を生成します。
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="Arguments">引数群</param>
        /// <returns>ProcessStartInfoオブジェクト</returns>
        private static ProcessStartInfo CreateProcessStartInfo(string fileName, string Arguments) {

            LogWriter.Start(Converter.GetMethodName());
            // プロセスの初期化
            ProcessStartInfo psi = new ProcessStartInfo(fileName, Arguments);

            // ウィンドウを開かない
            psi.WindowStyle = ProcessWindowStyle.Hidden;
            // CreateNoWindow takes effect only when UseShellExecute is false. With that setting,
            // fileName is started directly rather than through a shell file association.
            psi.CreateNoWindow = true;
            psi.UseShellExecute = false;
            LogWriter.End(Converter.GetMethodName(), global::ZenvoNor.CmdbConverter.LogLevel.InnerOperate);
            return psi;
        }


        /// <summary>
        /// プロセスを起動します。
        /// </summary>
        /// <param name="psi">プロセス情報</param>
        private static void StartProcess(ProcessStartInfo psi) {

            LogWriter.Start(Converter.GetMethodName());

            Process p = Process.Start(psi);
            // WaitForExit has no timeout, so a child process that never ends blocks this call
            // indefinitely.
            p.WaitForExit();

            LogWriter.End(Converter.GetMethodName(), global::ZenvoNor.CmdbConverter.LogLevel.InnerOperate);
        }

        /// <summary>
        /// 変換スクリプトを実行します。
        /// </summary>
        /// <param name="batchName">バッチファイル名</param>
        /// <param name="sqlName">変換スクリプト名</param>
        /// <param name="args">パラメータ</param>
        internal static void ExecuteSQLScript(string batchName, string sqlName, params string[] args) {
            try {
                LogWriter.Start(Converter.GetMethodName(), "ExecuteSQLScript Start", LogLevel.InnerOperate);
                LogWriter.Information(Converter.GetMethodName(), string.Format("BatchName=[{0}], ScriptName=[{1}]", batchName, sqlName));
				string formatArg = "{0} {1} {2} {3}";
				// args needs at least two elements, or the resulting IndexOutOfRangeException is
				// wrapped below. For example, script x.sql, args A and B, and database D give
				// x.sql A B D.
				string batchArg = string.Format(formatArg, sqlName, args[0], args[1], Cmdb.Default.Database);
				// Only an array of exactly six elements appends args[4] and the decoded args[5] as
				// two quoted values. args[2] and args[3] are never passed.
				if (args.Length == 6) {
					batchArg = string.Format("{0} {1} {2}", batchArg, GetBatchArgument(args[4]), GetBatchArgument(Encoding.Decode(args[5])));
				}
                StartProcess(CreateProcessStartInfo(batchName, batchArg));
                LogWriter.End(Converter.GetMethodName(), LogLevel.InnerOperate);
            } catch (System.Exception ex) {
                throw new DbConverterException(Converter.GetMethodName(), ex.Message, ex);
            }
        }

        /// <summary>
        /// BATに渡す引数を作成します。
        /// </summary>
        /// <param name="arg">引数文字列</param>
        /// <returns>有効なBAT引数文字列</returns>
        internal static string GetBatchArgument(string arg) {
            // ユーザ名、パスワードに空白が含まれていた場合、スペース区切りにしない。
            if (arg.Contains("\"")) {
                // A value that contains a quote anywhere is returned unchanged. A null arg throws
                // NullReferenceException at the Contains call.
                return arg;
            }
            // For example, ab c becomes "ab c", which the batch file receives as one argument.
            return string.Format("\"{0}\"", arg);
        }
        /// <summary>
        /// パラメータを作成します。
        /// </summary>
        /// <param name="args">パス</param>
        /// <returns>パラメータ</returns>
        internal static Parameter CreateParameter(string[] args) {
			// A six-element array fills the last two Parameter values from args[4] and args[5].
			// Any other length, which needs at least four elements, passes empty strings for them.
			if(args.Length == 6) {
	            return new Parameter(args[0], args[1], "pvminf", args[2], args[3], args[4], args[5]);
			}else{
	            return new Parameter(args[0], args[1], "pvminf", args[2], args[3], string.Empty, string.Empty);
			}
        }
    }
}
