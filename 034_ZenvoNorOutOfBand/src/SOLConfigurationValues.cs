using System;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// Timing of a serial-over-LAN session (<see cref="SolHandler"/>): keep-alive and send-retry
    /// intervals in milliseconds, the retry count after which the BMC counts as not responding, and
    /// the span after which an idle session is closed (zero or less: never).
    /// </summary>
    public class SOLConfigurationValues
    {
        public int KeepAliveInterval { get; private set; }
        public int SendRetryInterval { get; private set; }
        public int SendRetryMaxCount { get; private set; }
        public TimeSpan AutoDisconnectTimespan { get; private set; }

        public SOLConfigurationValues(int keepAliveInterval, int sendRetryInterval, int sendRetryMaxCount, TimeSpan autoDisconnectTimespan)
        {
            this.KeepAliveInterval = keepAliveInterval;
            this.SendRetryInterval = sendRetryInterval;
            this.SendRetryMaxCount = sendRetryMaxCount;
            this.AutoDisconnectTimespan = autoDisconnectTimespan;
        }
    }
}
