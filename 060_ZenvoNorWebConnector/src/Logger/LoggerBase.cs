/*
 * Shared logging pipeline for the connector's loggers. The level methods check Enabled against the
 * subclass's DebugLogLevel, take one lock shared by all instances, format the message, find the
 * calling class and method from the stack and hand them to the subclass's PutLogImpl. The caller
 * lookup walks stack frames upward and skips every method or class marked with LoggerAttribute;
 * this class carries the attribute, and it is inherited, so subclass frames are skipped too.
 * Exception writes a multi-line record of up to three nested exceptions, and the Dump methods add
 * an indented object dump. PutLog and DumpImpl swallow failures, apart from ThreadAbortException.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Diagnostics;
using ZenvoNor.WebConnector.Base;

namespace ZenvoNor.WebConnector.Logger
{
    /// <summary>
    /// ログ出力機能基本クラス
    /// </summary>
    [LoggerAttribute]
    internal abstract class LoggerBase : ILogger
    {
        /// <summary>
        /// Because this lock is static, every LoggerBase instance, WebLogger and PvmLogger alike,
        /// serializes on it, so multi-line records from different threads do not interleave.
        /// </summary>
        private static readonly object syncRoot = new object();

        /// <summary>
        /// 2行目以降にヘッダ用の Tab をつけて出力するために使う正規表現
        /// </summary>
        private static readonly Regex LineHeaderRegex = new Regex(@"^", RegexOptions.Multiline);

        /// <summary>
        /// DS_DEBUGLOG_LEVEL の生設定を返します。
        /// </summary>
        /// <remarks>
        /// この値は、ロガー毎に実装が変わる想定で作成しています。
        /// </remarks>
        public abstract DLevel DebugLogLevel { get; }

        /// <summary>
        /// PutLogImpl はログ出力処理の本体で、継承先で実装する必要があります。
        /// </summary>
        /// <param name="className">クラス名</param>
        /// <param name="methodName">メソッド名</param>
        /// <param name="level">出力するログのレベル</param>
        /// <param name="message">出力する文章</param>
        internal abstract void PutLogImpl(string className, string methodName, DLevel level, string message);

        /// <summary>
        /// 指定したレベルのログが出力可能かを取得します。
        /// </summary>
        /// <param name="level">ログレベル</param>
        /// <returns>出力可能レベルであればtrue</returns>
        public bool Enabled(DLevel level)
        {
            // A level passes when it is not greater than the configured one; DebugLogLevel is
            // queried on each call.
            return level <= DebugLogLevel;
        }

        /// <summary>
        /// DS_DEBUG_LEVEL より高いレベルのログを出力します。
        /// </summary>
        /// <param name="format">出力する文章</param>
        /// <param name="args">文章内の置換文字列に置換される引数</param>
        public void Error(string format, params object[] args)
        {
            // frameDepth 1 counts this method's frame; the exact count matters little, since
            // GetMethod also skips every LoggerAttribute frame.
            this.SyncPutLog(DLevel.ERROR, 1, format, args);
        }

        /// <summary>
        /// DS_DEBUG_LEVEL より高いレベルのログを出力します。
        /// </summary>
        /// <param name="format">出力する文章</param>
        /// <param name="args">文章内の置換文字列に置換される引数</param>
        public void Warn(string format, params object[] args)
        {
            this.SyncPutLog(DLevel.WARN, 1, format, args);
        }

        /// <summary>
        /// DS_DEBUG_LEVEL より高いレベルのログを出力します。
        /// </summary>
        /// <param name="format">出力する文章</param>
        /// <param name="args">文章内の置換文字列に置換される引数</param>
        public void Info(string format, params object[] args)
        {
            this.SyncPutLog(DLevel.INFO, 1, format, args);
        }

        /// <summary>
        /// DS_DEBUG_LEVEL より高いレベルのログを出力します。
        /// </summary>
        /// <param name="format">出力する文章</param>
        /// <param name="args">文章内の置換文字列に置換される引数</param>
        public void Trace(string format, params object[] args)
        {
            this.SyncPutLog(DLevel.TRACE, 1, format, args);
        }

        /// <summary>
        /// DS_DEBUG_LEVEL より高いレベルのログを出力します。
        /// </summary>
        /// <param name="format">出力する文章</param>
        /// <param name="args">文章内の置換文字列に置換される引数</param>
        public void Debug(string format, params object[] args)
        {
            this.SyncPutLog(DLevel.DEBUG, 1, format, args);
        }

        /// <summary>
        /// DS_DEBUGLOG_LEVEL より高いレベルのログを出力します。
        /// </summary>
        /// <param name="e">出力する例外</param>
        /// <param name="format">ログに出力するフォーマット文字列</param>
        /// <param name="args">フォーマット文字列に埋め込む引数</param>
        public void Exception(Exception e, string format, params object[] args)
        {
            var level = DLevel.ERROR;
            // The level is checked before locking, so disabled ERROR output never takes the lock.
            if (!this.Enabled(level)) { return; }
            var frameDepth = 1;
            // The lock is held for the whole record so its lines stay together; PutLog is called
            // directly because the lock is already held.
            lock (syncRoot)
            {
                this.PutLog(level, frameDepth, format, args);
                // A null exception still gets its header line.
                if (e == null) { return; }
                // At most three exceptions are written, indented 0, 2 and 4 spaces. For A wrapping
                // B wrapping C wrapping D, A, B and C are written and D is replaced by the snip
                // line.
                for (var i = 0; i < 3; i++)
                {
                    var indent = new string(' ', i * 2);
                    this.PutLog(level, frameDepth, indent + "Type       : {0}", e.GetType().Name);
                    this.PutLog(level, frameDepth, indent + "Source     : {0}", e.Source);
                    this.PutLog(level, frameDepth, indent + "Message    : {0}", e.Message);

                    if (e.StackTrace != null)
                    {
                        this.PutLog(level, frameDepth, indent + "StackTrace :");
                        // Splitting on '\n' and trimming removes each stack line's '\r' and
                        // leading spaces.
                        foreach (var s in e.StackTrace.Split('\n'))
                            this.PutLog(level, frameDepth, indent + "  {0}", s.Trim());
                    }

                    // The record ends as soon as the chain of inner exceptions runs out.
                    if (e.InnerException == null) { return; }

                    this.PutLog(level, frameDepth, indent + "InnerException :");

                    if (i + 1 >= 3)
                    {
                        this.PutLog(level, frameDepth, indent + "  <Snip InnerException details>");
                        break;
                    }

                    e = e.InnerException;
                }
            }
        }

        /// <summary>
        /// オブジェクトの中身の情報をデバッグレベルのログに出力する。（デバッグ用）
        /// </summary>
        /// <param name="obj">オブジェクトの情報</param>
        /// <param name="format">フォーマット文字列</param>
        public void DebugDump(object obj, string format, params object[] args)
        {
            // Needs both Config.Default.EnableDebugDump and the DEBUG level enabled.
            if (!Config.Default.EnableDebugDump) { return; }
            this.DumpImpl(obj, DLevel.DEBUG, 1, format, args);
        }

        /// <summary>
        /// オブジェクトの中身の情報をダンプ使用時のログとして出力する。
        /// </summary>
        /// <param name="obj">オブジェクトの情報</param>
        /// <param name="format">フォーマット文字列</param>
        public void Dump(object obj, string format, params object[] args)
        {
            this.DumpImpl(obj, DLevel.TRACE, 1, format, args);
        }

        /// <summary>
        /// オブジェクトの中身の情報を指定したログレベルのログに出力する。
        /// </summary>
        /// <param name="obj">オブジェクトの情報</param>
        /// <param name="format">フォーマット文字列</param>
        /// <param name="args">フォーマット文字列に埋め込む引数</param>
        public void Dump(object obj, DLevel level, string format, params object[] args)
        {
            this.DumpImpl(obj, level, 1, format, args);
        }
        /// <summary>
        /// オブジェクトの中身の情報を指定したログレベルのログに出力する。
        /// </summary>
        /// <param name="obj">オブジェクトの情報</param>
        /// <param name="level">ログレベル</param>
        /// <param name="frameDepth">呼び出し元を参照するために遡るフレーム数</param>
        /// <param name="format">フォーマット文字列</param>
        /// <param name="args">フォーマット文字列に埋め込む引数</param>
        private void DumpImpl(object obj, DLevel level, int frameDepth, string format, params object[] args)
        {
            // Checked first, so a disabled level skips building the dump.
            if (!this.Enabled(level)) { return; }

            // Trailing CR/LF are trimmed before the Multiline ^ regex puts a tab at each line
            // start; otherwise the empty position after the last newline would become a lone tab
            // line. For example, "a\r\nb" becomes "\ta\r\n\tb", logged under the message line.
            lock (syncRoot)
            {
                // Any failure in formatting, dumping or output is dropped without a log line.
                try
                {
                    // フォーマット文字列と引数をつなげる
                    string message = (args.Length == 0) ? format : string.Format(format, args);

                    // オブジェクトをダンプする
                    var dump = ObjectDumper.DumpToString(obj);
                    // 余分な \r\n を削る。
                    dump = dump.TrimEnd(new char[] { '\r', '\n' });

                    // ログに出力する
                    this.PutLog(level, frameDepth + 1, "{0}\n{1}", message, LineHeaderRegex.Replace(dump, "\t"));
                }
                catch (Exception)
                {
                    // ダンプやログ出力に失敗した場合は何もしない。
                }
            }
        }

        /// <summary>
        /// Log 本体（ロック付き）
        /// </summary>
        private void SyncPutLog(DLevel level, int frameDepth, string format, params object[] args)
        {
            // Checked before locking, so disabled levels never wait on the lock.
            if (!this.Enabled(level)) { return; }
            lock (syncRoot)
            {
                // The +1 counts this method's own frame.
                this.PutLog(level, frameDepth + 1, format, args);
            }
        }

        /// <summary>
        /// Log 本体
        /// </summary>
        private void PutLog(DLevel level, int frameDepth, string format, params object[] args)
        {
            if (!this.Enabled(level)) { return; }

            try
            {
                // ログ出力情報取得
                MethodBase method = this.GetMethod(frameDepth + 1);
                // A null method, which the stack walk gives on failure, yields empty class and
                // method names instead of dropping the entry.
                string className = (method == null) ? string.Empty : method.DeclaringType.Name;
                // A message without args skips string.Format, so literal braces such as "{x}" pass
                // through as written; a bad format with args throws into the catch below.
                string methodName = (method == null) ? string.Empty : method.Name;

                // 出力する文字列の作成
                string message = (args.Length == 0) ? format : string.Format(format, args);

                this.PutLogImpl(className, methodName, level, message);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // A thread abort is rethrown; every other failure is dropped so logging cannot
                // break the caller.
                throw;
            }
            catch
            {
                // ログ出力に失敗したので、何もしないことにする。
            }
        }

        /// <summary>
        /// スタックフレームから有効なログ出力情報を取得する。
        /// </summary>
        /// <param name="frameDepth">呼出し対象のスタックフレームの元を取得遡る数をフレーム数で指定する</param>
        /// <returns>取得した情報</returns>
        internal MethodBase GetMethod(int frameDepth)
        {
            try
            {
                // The +1 counts GetMethod's own frame.
                var depth = frameDepth + 1;
                StackFrame frame;
                MethodBase method;
                // Walks up to the first frame whose method and declaring class both lack
                // LoggerAttribute; since the attribute on LoggerBase is inherited, frames in every
                // logger class are passed over.
                while (true)
                {
                    // ログ出力情報の取得処理
                    frame = new StackFrame(depth);
                    method = frame.GetMethod();

                    // スタックフレーム上での有効な呼び出し元の確定
                    if (!this.IsLoggerMethod(method)) { break; }
                    depth++;
                }
                return method;
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch
            {
                // ログ出力に失敗したので、何もしないことにする
            }
            // Reached when the walk throws, e.g. past the top of the stack, where the frame's
            // method is null and LoggerAttribute.Find fails on it; callers then log with empty
            // names.
            return null;
        }

        /// <summary>
        /// 指定されたメソッドからクラス名・メソッド名を取得するだけの情報かどうか
        /// </summary>
        /// <param name="m">チェック対象のメソッド</param>
        /// <returns>チェック結果</returns>
        private bool IsLoggerMethod(MethodBase m)
        {
            //  以下のどちらかの場合は、呼出し元情報を取得するためだけのメソッドとして処理する。
            //  1. 引数としてログ出力用情報取得だけのためのマークとして指定したメソッド属性付き
            //  2. 引数としてログ出力用情報取得だけのためのマークとして指定したクラス属性付き
            return LoggerAttribute.Find(m) != null || LoggerAttribute.Find(m.DeclaringType) != null;
        }
    }
}
