/*
 * Each Timer registers with the static TimerRaiser, whose background thread wakes every
 * CheckInterval milliseconds. That thread collects the timers whose UTC start time plus interval
 * has passed and calls RaiseEvent on them. RaiseEvent restarts the period for AutoReset timers or
 * unregisters one-shot timers, then starts each Elapsed handler asynchronously, so handlers run on
 * other threads and may overlap. TimerRaiser.Init must run before any Start, since it creates the
 * list that Add uses. _Enabled records registration and changes only under the TimerRaiser type
 * lock.
 */
using System;
using System.Collections;
using System.Threading;

namespace Caltetix.SystemMonitor.Performance
{
	/// <summary>
	/// タイマークラスです
	/// </summary>
	public class Timer
	{
        /// <summary>
        /// 指定時間ごとにイベントを通知するかどうかを表す値を指定するか、取得します。
        /// </summary>
		public bool AutoReset;
        /// <summary>
        /// 通知間隔を表します(TimeSpan型)
        /// </summary>
		internal TimeSpan _IntervalS;
        /// <summary>
        /// 通知の開始時刻
        /// </summary>
		internal DateTime _StartTime;
        /// <summary>
        /// 通知間隔を表します
        /// </summary>
		private double _Interval;
        /// <summary>
        /// 通知機能の有効化を表します
        /// </summary>
		internal bool _Enabled;
        /// <summary>
        /// Elapsed
        /// </summary>
		ElapsedEventHandler _Elapsed = null;

        /// <summary>
        /// Elapsedイベントは、Intervalプロパティで指定された間隔で発生します。このシステム時計は不安定である可能性があるため、発生の間隔は厳密には一定ではありません。
        /// </summary>
		public Timer()
		{
            Interval = 100;
            _Enabled = false;
        }
        /// <summary>
        /// Intervalプロパティを自身の値に設定して、Timer クラスの新しいインスタンスを初期化します。
        /// Elapsedイベントは、Intervalプロパティで指定された間隔で発生します。このシステム時計は不安定である可能性があるため、発生の間隔は厳密には一定ではありません。
        /// </summary>
        /// <param name="interval">Interval</param>
		public Timer( double interval )
		{
            Interval = interval;
            _Enabled = false;
		}
        /// <summary>
        /// リソースの解放
        /// </summary>
		public void Dispose()
		{
			Stop();
		}
        /// <summary>
        /// 通知間隔を表します
        /// </summary>
		public double Interval
		{
			get
			{
				return _Interval;
			}
			set
			{
				// The accepted range runs from CheckInterval up to DateTime.MaxValue in
				// milliseconds, so the tick count computed below fits in a long.
				if( value < TimerRaiser.CheckInterval ||
					value > DateTime.MaxValue.Ticks / (double)TimeSpan.TicksPerMillisecond )
					throw new ArgumentException( RmSvif.ErrIllegalTimerInterval );
				lock( this )
				{
					_Interval = value;
                    _IntervalS = new TimeSpan((long)(value * TimeSpan.TicksPerMillisecond));
				}
			}
		}
        /// <summary>
        /// 通知機能の有効化を表します
        /// </summary>
		public bool Enabled
		{
			get
			{
				return _Enabled;
			}
			set
			{
				// Setting Enabled to true always calls Start, which also resets the start time, so
				// it postpones an already running timer by a full interval.
				if( value )
				{
					this.Start();
				}
				else
				{
					this.Stop();
				}
			}
		}

        /// <summary>
        /// 通知機能を有効化します
        /// </summary>
		public void Start()
		{
			// The period is measured from this UTC instant, so each Start begins a fresh interval.
			_StartTime = DateTime.UtcNow;
			TimerRaiser.Add( this );
		}
        /// <summary>
        /// 通知機能を無効化します
        /// </summary>
		public void Stop()
		{
			TimerRaiser.Remove( this );
		}
		
        /// <summary>
        /// Elapsed
        /// </summary>
		public event ElapsedEventHandler Elapsed
		{
			add
			{
				// Lock-free subscribe: combine with the current list, publish it with
				// CompareExchange, and retry with the newer list if another thread changed
				// _Elapsed in between.
				ElapsedEventHandler CurrentElapsedEvent = _Elapsed;
				ElapsedEventHandler OldElapsedEvent;
				do
				{
					OldElapsedEvent = CurrentElapsedEvent;
					ElapsedEventHandler NewElapsedEvent = (ElapsedEventHandler)Delegate.Combine( OldElapsedEvent, value );
					CurrentElapsedEvent = Interlocked.CompareExchange( ref _Elapsed, NewElapsedEvent, OldElapsedEvent );
				}
				while(CurrentElapsedEvent != (object)OldElapsedEvent );
			}
			remove
			{
				ElapsedEventHandler CurrentElapsedEvent = _Elapsed;
				ElapsedEventHandler OldElapsedEvent;
				do
				{
					OldElapsedEvent = CurrentElapsedEvent;
					// Same retry loop as add but removing the handler; removing one that is absent
					// leaves the list unchanged.
					ElapsedEventHandler NewElapsedEvent = (ElapsedEventHandler)Delegate.Remove( OldElapsedEvent, value );
					CurrentElapsedEvent = Interlocked.CompareExchange( ref _Elapsed, NewElapsedEvent, OldElapsedEvent );
				}
				while(CurrentElapsedEvent != (object)OldElapsedEvent );
			}
		}
		
		/// <summary>
		/// Runs on the polling thread outside the TimerRaiser lock, which lets Remove take that
		/// lock for one-shot timers.
		/// </summary>
		internal void RaiseEvent()
		{
			ElapsedEventArgs Elapsed = new ElapsedEventArgs();
            
			Elapsed.SignalTime = DateTime.UtcNow;
			
			if( AutoReset )
			{
				_StartTime = Elapsed.SignalTime;
			}
			else
			{
				// Without AutoReset the timer fires once and must be started again.
				TimerRaiser.Remove( this );
			}

			ElapsedEventHandler handlers = _Elapsed;
			if( handlers != null )
			{
				foreach( ElapsedEventHandler handler in handlers.GetInvocationList() )
				{
					// Each handler is started asynchronously and not awaited, so a slow handler
					// does not hold up the polling thread or other timers.
					handler.BeginInvoke( this, Elapsed, null, null );
				}
			}
		}
	}

    /// <summary>
    /// ElapsedEventHandlerデリゲートに付随する情報を提供するクラスです
    /// </summary>
	public class ElapsedEventArgs
	{
        /// <summary>
        /// 経過時間を表します
        /// </summary>
		public DateTime SignalTime;
        /// <summary>
        /// ElapsedEventArgs
        /// </summary>
		public ElapsedEventArgs() {}
	}

	/// <summary>
	/// タイマークラスのチェック部分
	/// </summary>
	public class TimerRaiser
	{
		private static bool _LoopEnd = false;
        private static ArrayList _CheckList;
        /// <summary>
        /// タイマーをチェックする間隔(ミリ秒)
        /// </summary>
		public static int CheckInterval = 100;
		
        /// <summary>
        /// 初期化
        /// </summary>
		public static void Init()
		{
			_CheckList = new ArrayList();
			
			Thread checkThread = new Thread( new ThreadStart( CheckLoop ) );
			checkThread.Start();

            // LoopEndをFalseへ
            _LoopEnd = false;
		}

        /// <summary>
        /// LoopEndをtrueに設定します
        /// </summary>
		public static void End()
		{
			_LoopEnd = true;
		}

        /// <summary>
        /// 指定したタイマーを、タイマーのリストに追加します
        /// </summary>
        /// <param name="timer">追加対象</param>
        internal static void Add(Timer timer)
        {
            lock (typeof(TimerRaiser))
            {
                // _Enabled guards against duplicates, so starting a running timer keeps one list
                // entry and only its start time changes.
                if (!timer._Enabled)
                {
                    _CheckList.Add(timer);
                }
                timer._Enabled = true;
            }
        }
        /// <summary>
        /// 指定したタイマーを、タイマーのリストから削除します
        /// </summary>
        /// <param name="timer">削除対象</param>
        internal static void Remove(Timer timer)
        {
            lock (typeof(TimerRaiser))
            {
                if (timer._Enabled)
                {
                    _CheckList.Remove(timer);
                }
                timer._Enabled = false;
            }
        }

        /// <summary>
        /// 終了条件が満たされるまで、期限を迎えたタイマーのイベントを発生させます
        /// </summary>
        private static void CheckLoop()
        {
            // Due timers are gathered here under the lock and raised after it is released, because
            // RaiseEvent may call Remove, which would change _CheckList while it is being
            // enumerated.
            ArrayList RaiseList = new ArrayList();

            DateTime Now;
            //
            // 指定Time間隔の間、以下を繰り返す
            // IsEndループフラグがTrueになったら
            // 処理を中止する
            //
            while (!_LoopEnd)
            {
                // 以下、ループ処理させる
                lock (typeof(TimerRaiser))
                {
                    Now = DateTime.UtcNow;
                    foreach (Timer timer in _CheckList)
                    {
                        // A timer is due when at least one interval has passed since its start
                        // time.
                        if (Now.Ticks >= timer._StartTime.Ticks + timer._IntervalS.Ticks)
                        {
                            RaiseList.Add(timer);
                        }
                        else if (Now.Ticks < timer._StartTime.Ticks - timer._IntervalS.Ticks)
                        {
                            // Also fires when the clock moves back by more than one interval; for
                            // example, start 10:00:00, interval 1 s, clock set to 09:59:58. With
                            // AutoReset the start time then follows the new clock.
                            RaiseList.Add(timer);
                        }
                    }
                }
                foreach (Timer timer in RaiseList)
                {
                    try
                    {
                        // An exception from one timer is swallowed so the loop keeps serving the
                        // others.
                        timer.RaiseEvent();
                    }
                    catch
                    {
                    }
                }
                RaiseList.Clear();

                // IsEndが立っていたら抜ける
                if (_LoopEnd)
                {
                    return;
                }
                Thread.Sleep(CheckInterval);
            }
        }
	}
}
