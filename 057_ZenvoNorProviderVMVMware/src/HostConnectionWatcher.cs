/*
 * Polls a host's connection state while waiting on a reconnect. Each Check refreshes the state,
 * traces it, and compares it with the waitConnecting flag given at construction.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// ESXの再接続待ち用監視オブジェクト。<br/>
    /// vCenterが対象のESXに対して再接続の動作中に、すでに再接続済みと判断してしまうケースへの対策。
    /// すでに再接続済みであっても、再接続動作の開始前に通信が途絶した場合は、再接続済みとは判断しない。
    /// </summary>
    class HostConnectionWatcher : IWatcherHelper
    {
        private HostSystem esx;
        private bool waitCondition;
        private string threadId = "No Thread ID";
        
        internal HostConnectionWatcher( HostSystem esx, bool waitConnecting ) {
            this.esx = esx;
            this.waitCondition = waitConnecting;
            this.threadId = "parent thread = " + System.Threading.Thread.CurrentThread.ManagedThreadId;
            VMwareLogger.Trace1.Log( "parent thread = " + threadId );
        }

        #region IWatcherHelper メンバ

        public bool Check( VMwareOperation op )
        {
            VMwareLogger.Trace1.Log(threadId);

            VimApi.HostSystemConnectionState state = this.esx.RefreshConnectionState();
            bool isConnected = state == VimApi.HostSystemConnectionState.connected;

            string msg = "Connection to " + this.esx.Name + " = " + state.ToString();
            VMwareLogger.Trace5.Log( msg );

            // Returns true when the state disagrees with the flag: with waitConnecting true it is
            // true once the host is not connected, and with false once the host is connected.
            return !( this.waitCondition == isConnected );
        }

        #endregion
    }
}
