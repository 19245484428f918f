/*
 * Pings one address on each poll and counts one progress step per poll.
 */
using System;
using Log = ZenvoNor.Provider.VM.VMware.VMwareLogger;
using System.Net.NetworkInformation;

namespace ZenvoNor.Provider.VM.VMware
{
    class PingWatcher : IWatcherHelper
    {
        private string ipAddr;
        private bool waitCondition;
        private Ping pinger;

        internal PingWatcher(string ipAddress, bool waitConnecting)
        {
            this.ipAddr = ipAddress;
            this.waitCondition = waitConnecting;

            this.pinger = new Ping();
        }

        public bool Check(VMwareOperation op)
        {
            op.IncrementProgress(1);

            PingReply result = this.pinger.Send(ipAddr);
            bool connected = result.Status == IPStatus.Success;
            String message = "Ping to " + ipAddr + " = " + result.Status.ToString();
            Log.Trace5.Log(message);

            // Returns false while reachability equals waitConnecting and true once it differs. For
            // example, with waitConnecting true, a Success reply gives false and a timeout gives
            // true.
            if (this.waitCondition == connected)
            {
                return false;
            }
            return true;
        }
    }
}
