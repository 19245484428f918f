namespace ZenvoNor.Gui.SOLConsole
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 表示用 改行幅
    /// </summary>
    public class LineData
    {
        public string Line { get; set; }

        public System.DateTime Date { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="line">本文</param>
        /// <param name="date">時刻</param>
        public LineData(string line, System.DateTime date)
        {
            Line = line;
            Date = date;
        }
    }

    /// <summary>
    /// Fixed-capacity line history that keeps the newest lines and drops the oldest once capacity
    /// is exceeded. Callers may use it from several threads.
    /// </summary>
    public class LimitedLineLog
    {
        private int MaxLine;
        private Queue<LineData> DataQueue;
        private readonly object syncObject = new object();

        /// <summary>
        /// Initializes anew instance of LimitedLineLog class
        /// </summary>
        public LimitedLineLog()
            : this(1000)
        {
        }

        /// <summary>
        /// Initializes anew instance of LimitedLineLog class
        /// </summary>
        /// <param name="MaxLine">最大データ行数</param>
        public LimitedLineLog(int MaxLine)
        {
            // A limit of zero or less keeps nothing, because each add removes the line it just
            // enqueued.
            this.MaxLine = MaxLine;
            this.DataQueue = new Queue<LineData>();
        }

        /// <summary>
        /// データを追加する
        /// </summary>
        /// <param name="line">本文</param>
        /// <param name="date">時刻</param>
        public void add(string line, System.DateTime date)
        {
            lock (this.syncObject)
            {
                this.DataQueue.Enqueue(new LineData(line, date));
                // At most one line is dropped per add, which is enough since each add enqueues
                // exactly one line; with a limit of 1000 the 1001st add removes the first line.
                if (this.DataQueue.Count > this.MaxLine)
                {
                    this.DataQueue.Dequeue();
                }
            }
        }

        /// <summary>
        /// IEnumerator(先頭から末尾に移動用)を返す
        /// </summary>
        /// <returns>IEnumerator</returns>
        public IEnumerable<LineData> GetEnumerator()
        {
            lock (this.syncObject)
            {
                // Despite its name this returns a snapshot array copied under the lock, so callers
                // can iterate it while adds continue.
                return this.DataQueue.ToArray();
            }
        }
    }
}
