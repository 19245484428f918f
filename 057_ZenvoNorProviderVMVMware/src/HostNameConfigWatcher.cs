/*
 * Polls a virtual machine's reported host name until it matches an expected name. Both names are
 * cut to HOSTNAME_MAX characters. Each Check adds one to progress, refreshes the name, and
 * compares the two without regard to case.
 */
using System.Text.RegularExpressions;

using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// カスタマイゼーションによる名前変更の終了監視オブジェクト。
    /// このオブジェクトを介さないと、カスタマイゼーションによる固定IPの設定がIPv4のみ反映される。
    /// </summary>
    class HostNameConfigWatcher : IWatcherHelper
    {
        private const int HOSTNAME_MAX = 15;
        
        private VirtualMachine target;
        private string threadId = "No Thread ID";
        private string expectedHostName = "";

        internal HostNameConfigWatcher( VirtualMachine vm, string hostname )
        {
            this.target = vm;
            // A name longer than 15 characters keeps only its first 15, so a 17-character name
            // loses its last two; null and empty names pass through unchanged.
            this.expectedHostName = (string.IsNullOrEmpty(hostname)
                || hostname.Length <= HOSTNAME_MAX )
                ? hostname : hostname.Substring( 0, HOSTNAME_MAX );
            this.threadId = "parent thread = " + System.Threading.Thread.CurrentThread.ManagedThreadId;
            VMwareLogger.Trace1.Log( "parent thread = " + threadId );
        }

        #region IWatcherHelper メンバ

        public bool Check( VMwareOperation op )
        {
            VMwareLogger.Trace5.Log(threadId);
            op.IncrementProgress( 1 );

            target.RefreshHostName();            
            string msg = "Expected = " + this.expectedHostName + ", Now = " + this.target.HostName;
            VMwareLogger.Trace5.Log( msg );

            string actualHostName = "";
            if ( !string.IsNullOrEmpty( target.HostName ) )
            {
                // The name is truncated before the first dot is looked for, and then only the
                // leading run of non-dot characters is kept, so "web01.x" becomes "web01". A null
                // or empty HostName leaves actualHostName as "".
                string hostName = target.HostName.Length <= HOSTNAME_MAX
                    ? target.HostName : target.HostName.Substring( 0, HOSTNAME_MAX );
                Match match = Regex.Match( hostName, @"[^\.]+" );
                actualHostName = match.Success ? match.Value : "";
            }

            if ( string.Compare( this.expectedHostName, actualHostName, true ) != 0 )
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
