/*
 * Wraps a readable stream so that reads pass through unchanged while the transfer is logged. Start
 * is logged on the first non-empty read and Trace progress at most once per ProgressInterval. On a
 * zero-byte read it logs End or an over-length warning, judged against an optional expected
 * ContentLength. Each progress line shows bytes, percent, MiB/s, elapsed time and ETA, all worked
 * out from the base stream's Position and a stopwatch started in the constructor. The request and
 * response subclasses differ only in their Verb text and their Config interval; their one-argument
 * constructors take the expected size from the base stream's Length. Seeking, writing and Length
 * are refused.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using ZenvoNor.WebConnector.Logger;

namespace ZenvoNor.WebConnector.Http
{
    /// <summary>
    /// <para>HTTPの送受信するデータストリーム向けの、ログ出力機能付きのHTTPストリーム基本クラスです。</para>
    /// <para>HTTPリクエストの受信には HttpRequestStream を、HTTPレスポンスの送信には HttpResponseStream をそれぞれ使用します。</para>
    /// </summary>
    /// <remarks>
    /// <para>HTTPストリームから読み取ったバイト数を、ログ(TRACEログ INFOログ)で出力します。TRACEログでは進捗をINFOログでは開始/終了を出力します。</para>
    /// <para>継承クラスでは下記のデータを定義する必要があります。</para>
    /// <para>　HTTPストリームの動作を表す文字列 (Verb)</para>
    /// <para>　送信進捗ログを出力する間隔 (ProgressInterval)</para>
    /// </remarks>
    public abstract class HttpStreamBase : Stream
    {
        /// <summary>
        /// HTTPストリームの動作を表す文字列
        /// </summary>
        protected abstract string Verb { get; }

        /// <summary>
        /// 送受信進捗ログを出力する間隔
        /// </summary>
        /// <remarks>
        /// TimeSpan.Zeroを返した場合は進捗ログが出力されません。
        /// </remarks>
        protected abstract TimeSpan ProgressInterval { get; }


        /// <summary>
        /// ログ出力に使用するロガー
        /// </summary>
        private ILogger Logger { get; set; }

        /// <summary>
        /// 入出力データを関連付けているオリジナルのストリーム
        /// </summary>
        private Stream BaseStream { get; set; }

        /// <summary>
        /// 入出力データのコンテンツサイズ
        /// </summary>
        /// <remarks>
        /// HttpResponseStreamの場合、リクエストヘッダから取得した Content-Length から設定します。
        /// コンテンツサイズが不明な場合には、nullを設定します。
        /// </remarks>
        private long? ContentLength { get; set; }

        /// <summary>
        /// 経過時間を計測するためのストップウォッチ
        /// </summary>
        private Stopwatch Stopwatch { get; set; }

        /// <summary>
        /// 最後に進捗ログを出力した場合の経過時間のタイムスパン
        /// </summary>
        /// <remarks>
        /// 進捗ログを出力した場合、Elapsedを保存します。
        /// </remarks>
        private TimeSpan LastOutputLogElapsed { get; set; }


        /// <summary>
        /// <para>HTTPストリームを初期化します。</para>
        /// <para>この時点からストップウォッチが動作を開始します。</para>
        /// </summary>
        /// <param name="baseStream">入出力データを関連付けているオリジナルのストリーム</param>
        public HttpStreamBase(ILogger logger, Stream baseStream)
            : this(logger, baseStream, baseStream.Length) { }

        /// <summary>
        /// <para>HTTPストリームを初期化します。</para>
        /// <para>この時点からストップウォッチが動作を開始します。</para>
        /// </summary>
        /// <param name="baseStream">入出力データを関連付けているオリジナルのストリーム</param>
        /// <param name="contentLength">入出力データのコンテンツサイズ</param>
        public HttpStreamBase(ILogger logger, Stream baseStream, long? contentLength)
        {
            // ContentLength may be null for an unknown size; the progress text then shows only the
            // byte count, with no percent or ETA.
            this.Logger = logger;
            this.BaseStream = baseStream;
            this.ContentLength = contentLength;
            // The clock starts at construction, not at the first Read, so time before the first
            // read counts toward Elapsed and the computed rate.
            this.Stopwatch = Stopwatch.StartNew();
        }

        /// <summary>
        /// オリジナルのストリームから読み取ったバイト数をログに出力します。
        /// </summary>
        /// <param name="n">オリジナルのストリームから読み取ったバイト数</param>
        internal void OutputReadLog(int n)
        {
            // FormatProgressMessage() の中では動的に文字列を作ります。
            var progressMessage = this.FormatProgressMessage();

            // Position is the base stream's position after this read. A zero-byte read means end
            // of data: past ContentLength it warns, and exactly at it logs End. With a null
            // ContentLength the lifted comparisons are false, so streams of unknown length end
            // silently.
            if (n == 0 && this.Position > this.ContentLength && this.ContentLength != null)
            {
                this.Logger.Warn("{0} over Content-Length. {1}", this.Verb, progressMessage);
                return;
            }
            // Each further zero-byte read at the same position logs End again.
            if (n == 0 && this.Position == this.ContentLength && this.ContentLength != null)
            {
                this.Logger.Info("End {0}. {1}", this.Verb, progressMessage);
                return;
            }
            if (n == 0) { return; }             // 0バイト出力時にはもうログ出力しない (INFOログでは出力済のはず)

            // Position minus n is zero only for a read that started at offset 0. For example, a
            // first read of 4,096 bytes leaves Position at 4,096, and 4,096 - 4,096 = 0, so it
            // logs Start and returns before any Trace.
            if (this.Position - n == 0)
            {
                this.Logger.Info("Start {0}. {1}", this.Verb, progressMessage);
                return;
            }

            if (this.ProgressInterval <= TimeSpan.Zero) { return; }     //  進捗ログを出力しない設定が選択された場合は終了
            // Trace fires once more than ProgressInterval has passed since the last Trace.
            // LastOutputLogElapsed starts at zero, so with a 5 s interval and reads at 3 s and 6
            // s, only the 6 s read traces; the next trace then needs a read after 11 s.
            if (this.ProgressInterval < this.Stopwatch.Elapsed - this.LastOutputLogElapsed)
            {
                this.Logger.Trace("{0}. {1}", this.Verb, progressMessage);
                this.LastOutputLogElapsed = this.Stopwatch.Elapsed;
            }
        }

        /// <summary>
        /// 進捗状況情報を表示する文字列を作成する。
        /// </summary>
        /// <returns>作成した文字列</returns>
        internal string FormatProgressMessage()
        {
            var sb = new StringBuilder();
            //  読込バイト数/合計バイト数 (進捗度)
            if (this.ContentLength == null)
            {
                // #,0 groups thousands by the current culture, e.g. 1234567 becomes 1,234,567
                // under an English culture.
                sb.AppendFormat("{0:#,0} bytes", this.Position);
            }
            else
            {
                // For example, ContentLength 10,485,760, Position 5,242,880 and 2 s elapsed give
                // "5,242,880/10,485,760 bytes (50.0%), 2.5 MiB/s, Elapsed 00:00:02, ETA 00:00:02".
                sb.AppendFormat("{0:#,0}/{1:#,0} bytes ({2:F1}%)",
                    this.Position, this.ContentLength, this.CalcProgressPercent());
            }

            //  送受信速度
            var elapsed = this.Stopwatch.Elapsed;
            sb.AppendFormat(", {0:#,0.0} MiB/s", this.CalcMebiBytesPerSecond(elapsed));

            //  経過時間
            sb.AppendFormat(", Elapsed {0}", elapsed.ToString("hh\\:mm\\:ss"));

            //  合計データサイズが判明している場合は到着予定時刻の情報を表示する。
            var eta = this.CalcEstimatedTimeOfArrival(elapsed);
            // The ETA is zero, and so left out, when the length is unknown or already reached. The
            // hh format shows only the hours component, so whole days do not appear in Elapsed or
            // ETA.
            if (eta > TimeSpan.Zero)
            {
                sb.AppendFormat(", ETA {0}", eta.ToString("hh\\:mm\\:ss"));
            }

            //  情報の書き出し
            return sb.ToString();
        }

        /// <summary>
        /// 進捗度を計算する。
        /// </summary>
        /// <returns>計算結果</returns>
        internal double CalcProgressPercent()
        {
            if (this.ContentLength == null) { return 0.0; }

            // Goes above 100 when more bytes arrive than ContentLength announced.
            return Position / (double)this.ContentLength.Value * 100;
        }

        /// <summary>
        /// 到着予定時刻を計算する。
        /// </summary>
        /// <param name="elapsed">経過時間</param>
        /// <returns>計算結果</returns>
        internal TimeSpan CalcEstimatedTimeOfArrival(TimeSpan elapsed)
        {
            // データ転送量が不明だったら ETAはゼロ秒
            if (this.ContentLength == null) { return TimeSpan.Zero; }

            // 受信バイト数が送信バイト数を超えたら、当然ETAはゼロ秒
            long remainingBytes = this.ContentLength.Value - this.Position;
            if (remainingBytes <= 0) { return TimeSpan.Zero; }

            // Assumes the average rate so far continues: 5,242,880 bytes in 2 s is 2,621,440 B/s,
            // so 5,242,880 remaining bytes take 2 s.
            double bytesPerSeconds = this.Position / elapsed.TotalSeconds;
            return TimeSpan.FromSeconds(remainingBytes / bytesPerSeconds);
        }

        /// <summary>
        /// 送受信速度を計算する。
        /// </summary>
        /// <param name="elapsed">経過時間</param>
        /// <returns>計算結果</returns>
        internal double CalcMebiBytesPerSecond(TimeSpan elapsed)
        {
            // 浮動小数にして単位変換
            return this.ToMebiBytes(this.Position) / elapsed.TotalSeconds;
        }

        /// <summary>
        /// 指定したバイト数をMiB単位に変換する。
        /// </summary>
        /// <param name="bytes">バイト数</param>
        /// <returns>変換後の数値</returns>
        internal double ToMebiBytes(long bytes)
        {
            // Binary units: 1,048,576 bytes is 1.0 MiB and 5,242,880 is 5.0.
            return bytes / 1024.0 / 1024.0;
        }


        /// <summary>
        /// <para>指定されたバイト数をオリジナルのストリームから読み取り 読み取ったデータの量と同じバイト数だけをバッファに書き込みます。</para>
        /// <para>ログ出力機構も これに連動して稼働し続けます。 </para>
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            // The byte count is returned unchanged; logging only observes the data.
            int n = BaseStream.Read(buffer, offset, count);
            // Logging errors, including any from the base stream's Position getter, are caught and
            // logged so they never interrupt the transfer.
            try
            {
                this.OutputReadLog(n);
            }
            catch (Exception e)
            {
                this.Logger.Exception(e, "Ignored");
            }
            return n;
        }

        /// <summary>
        /// オリジナルのストリームを閉じます。
        /// </summary>
        public override void Close()
        {
            // Both request and response streams log this same text.
            this.Logger.Info("Close response stream.");
            try
            {
                // Close and Dispose both forward to the base stream and log its failures instead
                // of throwing, so the wrapper's own cleanup still runs.
                this.BaseStream.Close();
            }
            catch (Exception e)
            {
                this.Logger.Exception(e, "Failed to close base stream: {0}", this.BaseStream);
            }
            // Stream.Close in turn calls Dispose(true), so closing also runs the Dispose override
            // below and its log line.
            base.Close();
        }

        /// <summary>
        /// 指定したパラメータでHTTPストリームを破棄します。
        /// </summary>
        /// <param name="disposing">すべてのマネージリソースを破棄するならtrue</param>
        protected override void Dispose(bool disposing)
        {
            this.Logger.Info("Dispose response stream. disposing={0}", disposing);
            try
            {
                this.BaseStream.Dispose();
            }
            catch (Exception e)
            {
                this.Logger.Exception(e, "Failed to dispose base stream: {0}", this.BaseStream);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 元のストリームの現在位置を取得、または設定します。
        /// </summary>
        public override long Position
        {
            get
            {
                // The base stream must support reading Position, because all progress figures
                // depend on it.
                return this.BaseStream.Position;
            }
            set
            {
                // Unsupported members here throw System.Exception, so callers should check CanSeek
                // and CanWrite instead of catching NotSupportedException.
                throw new Exception("This stream does not support setting the Position property.");
            }
        }

        /// <summary>
        /// 元のストリームで読み取りを行うかどうかを示す値を取得します。
        /// </summary>
        public override bool CanRead
        {
            // Reading depends on the base stream; seeking and writing are always reported
            // unsupported.
            get { return this.BaseStream.CanRead; }
        }

        /// <summary>
        /// 現在のストリームで、検索がサポートされているかどうかを示す値を取得します。
        /// </summary>
        public override bool CanSeek
        {
            get { return false; }
        }

        /// <summary>
        /// 現在のストリームで書き込みを行うかどうかを示す値を取得します。
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        /// <summary>
        /// 現在のストリームによってバッファに書き込まれたデータをすべて既定のデバイスにフラッシュします。
        /// </summary>
        /// <exception cref="Exception">
        /// この機能はサポートされていない。
        /// </exception>
        public override void Flush()
        {
            throw new Exception("This stream does not support writing.");
        }

        /// <summary>
        /// ストリームの長さをバイト単位で取得します。
        /// </summary>
        public override long Length
        {
            // Length throws even when ContentLength is known; the expected size is kept only in
            // ContentLength.
            get { throw new Exception("This stream does not support the Length property."); }
        }

        /// <summary>
        /// 現在のストリーム内の位置を設定します。
        /// </summary>
        /// <exception cref="Exception">
        /// この機能はサポートされていない。
        /// </exception>
        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new Exception("This stream does not support seeking.");
        }

        /// <summary>
        /// 現在のストリームの長さを設定します。
        /// </summary>
        /// <exception cref="Exception">
        /// この機能はサポートされていない。
        /// </exception>
        public override void SetLength(long value)
        {
            throw new Exception("This stream does not support setting the Length.");
        }

        /// <summary>
        /// 指定したバイト数のバイト配列を使用して、現在のストリームにブロックを書き込みます。
        /// </summary>
        /// <exception cref="Exception">
        /// この機能はサポートされていない。
        /// </exception>
        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new Exception("This stream does not support writing.");
        }
    }

    /// <summary>
    /// HTTPリクエストストリーム
    /// </summary>
    /// <remarks>
    /// HTTPストリームから読み取る際のログを出力するストリーム。
    /// </remarks>
    public class HttpRequestStream : HttpStreamBase
    {
        /// <summary>
        /// HTTPストリームの動作を表す文字列を取得する。
        /// </summary>
        protected override string Verb
        {
            // This text is the first word group of every Start, End, Warn and Trace line for
            // uploads.
            get { return "Receiving request"; }
        }

        /// <summary>
        /// 送受信進捗ログを出力する間隔を取得する。
        /// </summary>
        /// <remarks>
        /// TimeSpan.Zeroを指定した場合は進捗ログが出力されません。
        /// </remarks>
        protected override TimeSpan ProgressInterval
        {
            // The configured interval is read on every progress check; a zero or negative value
            // turns off Trace lines but not Start and End.
            get { return ZenvoNor.WebConnector.Base.Config.Default.UploadProgressInterval; }
        }

        /// <summary>
        /// アップロードストリームを初期化します。
        /// </summary>
        /// <param name="baseStream">入出力データを関連付けているオリジナルのストリーム</param>
        public HttpRequestStream(ILogger logger, Stream baseStream)
            : base(logger, baseStream, baseStream.Length) { }

        /// <summary>
        /// アップロードストリームを初期化します。
        /// </summary>
        /// <param name="baseStream">入出力データを関連付けているオリジナルのストリーム</param>
        /// <param name="contentLength">入出力データのコンテンツサイズ</param>
        public HttpRequestStream(ILogger logger, Stream baseStream, long? contentLength)
            : base(logger, baseStream, contentLength) { }
    }

    /// <summary>
    /// HTTPレスポンスストリーム
    /// </summary>
    /// <remarks>
    /// HTTPストリームから読み取る際のログを出力するストリーム。
    /// </remarks>
    public class HttpResponseStream : HttpStreamBase
    {
        /// <summary>
        /// HTTPストリームの動作を表す文字列を取得する。
        /// </summary>
        protected override string Verb
        {
            // This text is the first word group of every Start, End, Warn and Trace line for
            // downloads.
            get { return "Sending response"; }
        }

        /// <summary>
        /// 送受信進捗ログを出力する間隔を取得する。
        /// </summary>
        /// <remarks>
        /// TimeSpan.Zeroを指定した場合は進捗ログが出力されません。
        /// </remarks>
        protected override TimeSpan ProgressInterval
        {
            // The configured interval is read on every progress check; a zero or negative value
            // turns off Trace lines but not Start and End.
            get { return ZenvoNor.WebConnector.Base.Config.Default.DownloadProgressInterval; }
        }

        /// <summary>
        /// ダウンロードストリームを初期化します。
        /// </summary>
        /// <param name="baseStream">入出力データを関連付けているオリジナルのストリーム</param>
        public HttpResponseStream(ILogger logger, Stream baseStream)
            : base(logger, baseStream, baseStream.Length) { }

        /// <summary>
        /// ダウンロードストリームを初期化します。
        /// </summary>
        /// <param name="baseStream">入出力データを関連付けているオリジナルのストリーム</param>
        /// <param name="contentLength">入出力データのコンテンツサイズ</param>
        public HttpResponseStream(ILogger logger, Stream baseStream, long? contentLength)
            : base(logger, baseStream, contentLength) { }
    }
}
