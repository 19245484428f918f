/*
 * Measures the elapsed time of a transfer. Start records a UTC start time, and a timer recomputes
 * the elapsed span every second, writing it as hh:mm:ss to a notifying property.
 */
using ZenvoNor.Gui.ConsoleBase.Tools;
using System;
using System.Threading;

namespace ZenvoNor.Gui.FileTransferClient
{
    class TimeInfo : ITimeInfo
    {
        public DateTime StartedTime { get; private set; }

        private static readonly int TIMERPERIOD = 1000;
        private Timer elapsedTimer;

        public TimeSpan ElapsedTime
        {
            get { return elapsedTime; }
            private set
            {
                // The format leaves out days, so a span of 25 hours shows as 01:00:00.
                DisplayElapsedTimeProperty.Value = value.ToString(@"hh\:mm\:ss");
                elapsedTime = value;
            }
        }
        private TimeSpan elapsedTime = new TimeSpan(0L);

        public NotifyProperty<string> DisplayElapsedTimeProperty { get; private set; }

        public TimeInfo()
        {
            NotifyProperty.SetNewInstance(this);

            ElapsedTime = new TimeSpan(0L);
        }

        public void Start()
        {
            StartedTime = DateTime.UtcNow;
            // The timer fires at once and then every TIMERPERIOD milliseconds on a thread-pool
            // thread, so the display property is written off the UI thread.
            elapsedTimer = new Timer(o => { Update(); }, null, 0, TIMERPERIOD);
        }

        public void Stop()
        {
            if (elapsedTimer != null) { elapsedTimer.Dispose(); }
        }

        public void Update()
        {
            ElapsedTime = DateTime.UtcNow - StartedTime;
        }
    }
}
