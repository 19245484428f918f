/*
 * Adds a thread-safe use count and access times to the generated connector client, so that a
 * shared client can be told apart as busy or idle. UcClientFactory calls Acquire when it first
 * hands out the client and Release when it is done, and it stamps LastAccessTime each time.
 * IdleTime reads zero while any holder remains.
 */
using System;
using System.Text;

using ZenvoNor.WebConnector.Logger;
using ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Base
{
    public class UcClient : global::UniversalConnectorServerClient
    {
        private const string EndPointConfigurationName = "NetTcpBinding_IUniversalConnectorServerClient";

        /// <summary>
        /// Guards Counter, so that Acquire, Release and IdleTime see a consistent count across
        /// threads.
        /// </summary>
        private readonly object lockObject = new object();

        public UcCredential Credential { get; set; }

        public int Counter { get; private set; }

        public DateTime CreateTime { get; set; }

        public DateTime LastAccessTime { get; set; }

        public TimeSpan IdleTime
        {
            get
            {
                lock (lockObject)
                {
                    // With Counter 2 the result is zero; with Counter 0 and the last access at
                    // 10:00, asking at 10:05 gives five minutes.
                    return Counter > 0 ? TimeSpan.Zero : DateTime.Now - LastAccessTime;
                }
            }
        }

        public UcClient()
            : base(EndPointConfigurationName)
        {
        }

        public UcClient(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        public void Acquire()
        {
            lock (lockObject)
            {
                Counter++;
            }
        }

        public void Release()
        {
            lock (lockObject)
            {
                Counter--;
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("<{0}", GetType().Name);
            // Credential must be set before this is called, because its user name is read
            // directly.
            sb.AppendFormat(" User={0}", Credential.FullyQualifiedUserName);
            sb.AppendFormat(", Counter={0}", Counter);
            sb.AppendFormat(", State={0}", State);
            sb.AppendFormat(", Idle={0}", IdleTime);
            sb.AppendFormat(", Create=[{0}]", CreateTime);
            sb.AppendFormat(", LastAccess=[{0}]", LastAccessTime);
            sb.Append(">");
            return sb.ToString();
        }
    }
}
