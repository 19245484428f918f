/*
 * Keeps one logged-on client per fully qualified user name for connections to "Config" and hands
 * it out through GetClient. A pooled client is replaced when the password differs, the channel is
 * faulted, closing or closed, or a ping fails. A timer, started and stopped with Start and Stop,
 * walks the pool every ten minutes. It logs off clients idle past the maximum and pings those idle
 * past the health-check interval. Every read or change of the client dictionary happens under one
 * lock, which GetClient, the timer handler and Disconnect all take.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Timers;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logger;
using ZenvoNor.WebConnector.Models;

namespace ZenvoNor.WebConnector.Base
{
    public static class UcClientPool
    {
        private static readonly ILogger logger = LogManager.Default.Get();
        /// <summary>
        /// Guards ClientCache. A C# lock is re-entrant, so Disconnect can take it again while
        /// GetClient or the timer handler already holds it.
        /// </summary>
        private static readonly object lockObject = new Object();
        /// <summary>
        /// Keyed by FullyQualifiedUserName, so at most one client exists per user; Disconnect
        /// removes the entry and GetClient writes the current client back.
        /// </summary>
        private static Dictionary<String, UcClient> ClientCache = new Dictionary<String, UcClient>();
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the handler
        /// locks before touching the cache.
        /// </summary>
        private static readonly Timer MonitoringTimer = new Timer();
        private static readonly TimeSpan MonitoringInterval = TimeSpan.FromMinutes(10);
        /// <summary>
        /// The monitor pings clients idle longer than this. With 10 minutes here and MaxIdleTime at
        /// 30, an idle time of 15 minutes means a ping and 35 minutes means a logoff.
        /// </summary>
        private static TimeSpan HealthCheckInterval = TimeSpan.FromMinutes(10);
        /// <summary>
        /// 接続をプールしておく上限時間を表します。
        /// </summary>
        private static TimeSpan MaxIdleTime = TimeSpan.FromMinutes(30);

        /// <summary>
        /// 指定された資格情報に対応する「Config」への接続をプールから取得します。
        /// プールに有効な接続がない場合は、新たに接続してログオンします。
        /// </summary>
        /// <param name="credential">「Config」に接続するための情報。</param>
        /// <returns>「Config」への接続情報。</returns>
        public static UcClient GetClient(UcCredential credential)
        {
            // A missing credential is reported as access denied rather than as an argument error.
            if (credential == null)
            {
                logger.Warn("Credential was null.");
                throw new HttpAccessDeniedException();
            }

            lock (lockObject)
            {
                var foundClient = ClientCache.SafeGetValue(credential.FullyQualifiedUserName);
                if (foundClient == null)
                {
                    // アプリケーション初期化処理あるいは初回アクセス時に ClientCache にクライアントが存在しない
                    foundClient = ConnectAndLogOn(credential);
                }
                else if (!Object.Equals(foundClient.Credential.Password, credential.Password))
                {
                    // プール済みのクライアントと資格情報が一致しない場合は新たにログオンし、成功した場合のみ置き換える
                    var newClient = ConnectAndLogOn(credential);
                    // Runs only after the new logon succeeded; if ConnectAndLogOn throws, the old
                    // client stays in the pool untouched.
                    LogOffAndDisconnect(foundClient);
                    foundClient = newClient;
                }
                else if (foundClient.State == CommunicationState.Faulted
                    || foundClient.State == CommunicationState.Closed
                    || foundClient.State == CommunicationState.Closing)
                {
                    // クライアントが切断中または切断済み
                    logger.Warn("Invalid UC client status: {0}", foundClient.State);
                    Disconnect(foundClient);
                    foundClient = ConnectAndLogOn(credential);
                }
                else if (!PingOrDisconnect(foundClient))
                {
                    // クライアントが切断済み
                    foundClient = ConnectAndLogOn(credential);
                }

                // Written back on every path, because Disconnect and LogOffAndDisconnect remove
                // the user's entry. A client that passed the ping check is simply stored again; a
                // healthy pooled client is still pinged on each call before it is returned.
                ClientCache[credential.FullyQualifiedUserName] = foundClient;
                return foundClient;
            }
        }

        /// <summary>
        /// 指定された資格情報を利用して「Config」へ接続します。
        /// </summary>
        /// <param name="credential">「Config」に接続するための情報。</param>
        /// <returns>「Config」への接続情報。</returns>
        private static UcClient ConnectAndLogOn(UcCredential credential)
        {
            logger.Info("Connect UC client: {0}", credential.FullyQualifiedUserName);
            // Mono measure: Mono's NetTcpBinding opens the client's channel factory inside a TransactionScope
            // it never disposes, which would stay the ambient transaction of this (pooled) thread, in which
            // later CMDB connections on it would try to enlist: the thread's ambient transaction is put back.
            var ambient = System.Transactions.Transaction.Current;
            UcClient newClient;
            // Only client construction sits inside the try, so the ambient transaction is restored
            // before LogOn runs, and also when CreateClient throws.
            try
            {
                newClient = CreateClient(credential);
            }
            finally
            {
                System.Transactions.Transaction.Current = ambient;
            }
            // A failed logon leaves nothing in the pool, since the caller only caches the returned
            // client.
            LogOn(newClient, credential);
            return newClient;
        }

        /// <summary>
        /// 指定された資格情報を利用して「Config」へログオンします。
        /// </summary>
        /// <param name="client">「Config」に接続する情報。</param>
        /// <param name="credential">「Config」へのログオンに使用する資格情報。</param>
        private static void LogOn(UcClient client, UcCredential credential)
        {
            logger.Info("LogOn to UC: {0}", credential.FullyQualifiedUserName);
            try
            {
                client.LogOn(credential.UserName, credential.Password, credential.ClientInformationString);
            }
            catch (FaultException<ArgumentException> e)
            {
                // Only a FaultException<ArgumentException> is mapped to access denied; any other
                // failure from LogOn reaches the caller unchanged.
                logger.Exception(e, "Failed to LogOn to UC: {0}", credential.FullyQualifiedUserName);
                throw new HttpAccessDeniedException();
            }
        }

        /// <summary>
        /// 指定されたクライアントを利用して「Config」のログオンを解除します。
        /// </summary>
        /// <param name="client">「Config」に接続する情報。</param>
        private static void LogOff(UcClient client)
        {
            logger.Info("LogOff from UC: {0}", client.Credential.FullyQualifiedUserName);
            if (client == null) { return; }

            client.LogOff();
        }

        /// <summary>
        /// 指定されたクライアントを利用して「Config」への接続を解除します。
        /// </summary>
        /// <param name="client">「Config」に接続する情報。</param>
        private static void Disconnect(UcClient client)
        {
            logger.Info("Disconnect UC client: {0}", client);
            if (client == null) { return; }

            try
            {
                // Close on a faulted WCF channel would throw, so a faulted client is aborted
                // straight away.
                if (client.State != CommunicationState.Faulted)
                {
                    client.Close();
                }
                else
                {
                    client.Abort();
                }
            }
            catch (Exception e)
            {
                // Close can also fail, for example on a timeout; Abort then tears the channel down
                // without further exchange.
                logger.Exception(e, "Failed to close UC client: {0}", client);
                client.Abort();
            }
            finally
            {
                // The entry is removed even when closing failed, so the pool drops the entry
                // however closing went.
                lock (lockObject)
                {
                    ClientCache.Remove(client.Credential.FullyQualifiedUserName);
                }
            }
        }

        /// <summary>
        /// 指定された資格情報を利用して接続・ログオンしていないクライアントを新規作成します。
        /// </summary>
        /// <param name="credential">「Config」接続に使用する資格情報。</param>
        /// <returns>新規作成したクライアント。</returns>
        private static UcClient CreateClient(UcCredential credential)
        {
            logger.Trace("Create UC client: {0}", credential.FullyQualifiedUserName);
            // CreateTime records the construction time; the client is not yet logged on when it is
            // returned.
            var client = new UcClient() { Credential = credential, CreateTime = DateTime.Now };
            // These channel events only write trace logs, except Faulted, which logs at error
            // level.
            client.InnerChannel.Opening += OnInnerChannelOpening;
            client.InnerChannel.Opened += OnInnerChannelOpened;
            client.InnerChannel.Closing += OnInnerChannelClosing;
            client.InnerChannel.Closed += OnInnerChannelClosed;
            client.InnerChannel.Faulted += OnInnerChannelFaulted;
            return client;
        }

        private static void OnInnerChannelOpening(Object sender, EventArgs e)
        {
            logger.Trace("UC client opening.");
        }

        private static void OnInnerChannelOpened(Object sender, EventArgs e)
        {
            logger.Trace("UC client opened.");
        }

        private static void OnInnerChannelClosing(Object sender, EventArgs e)
        {
            logger.Trace("UC client closing.");
        }

        private static void OnInnerChannelClosed(Object sender, EventArgs e)
        {
            logger.Trace("UC client closed.");
        }

        private static void OnInnerChannelFaulted(Object sender, EventArgs e)
        {
            logger.Error("UC client faulted.");
        }

        /// <summary>
        /// 「Config」接続の監視を開始します。
        /// </summary>
        internal static void Start()
        {
            logger.Trace("UC client monitor started: Interval={0}", MonitoringInterval);
            // Timer.Interval is in milliseconds, so ten minutes becomes 600000.
            MonitoringTimer.Interval = MonitoringInterval.TotalMilliseconds;
            // Each Start call adds one more Elapsed subscription, and Stop removes one only while
            // the timer is enabled.
            MonitoringTimer.Elapsed += OnElapsedHandler;
            MonitoringTimer.Enabled = true;
        }

        /// <summary>
        /// 「Config」接続の監視を停止します。
        /// </summary>
        internal static void Stop()
        {
            // Returns early when monitoring is already off, leaving the subscription as it is.
            if (!MonitoringTimer.Enabled) { return; }
            logger.Trace("UC client monitor stopped.");
            MonitoringTimer.Enabled = false;
            MonitoringTimer.Elapsed -= OnElapsedHandler;
        }

        /// <summary>
        /// 「Config」接続の監視処理をします。
        /// </summary>
        /// <param name="sender">イベントの送信元。</param>
        /// <param name="e">イベントの情報。</param>
        private static void OnElapsedHandler(object sender, ElapsedEventArgs e)
        {
            lock (lockObject)
            {
                // ToList copies the keys first, because LogOffAndDisconnect and PingOrDisconnect
                // remove entries through Disconnect, which would break enumeration of the live key
                // collection.
                foreach (var key in ClientCache.Keys.ToList())
                {
                    var client = ClientCache[key];
                    logger.Debug("{0} has 1 UC client in pool.", key);
                    // The idle limit is tested before the health-check limit because any time over
                    // 30 minutes also exceeds 10. A client idle 35 minutes is logged off, one idle
                    // 15 minutes is pinged, and one idle 5 minutes is left alone.
                    logger.Trace("UC client status: {0}", client);
                    // 上限稼働時間を超過している場合は停止
                    if (client.IdleTime > MaxIdleTime) { LogOffAndDisconnect(client); }
                    // ヘルスチェックの稼働時間を超過している場合は通信を確認
                    else if (client.IdleTime > HealthCheckInterval) { PingOrDisconnect(client); }
                }
            }
        }

        /// <summary>
        /// 指定されたクライアントを利用してサーバからログオンを解除し、接続解除します。
        /// </summary>
        /// <param name="client">「Config」に接続する情報。</param>
        private static void LogOffAndDisconnect(UcClient client)
        {
            logger.Trace("LogOff and disconnect unused UC client: {0}", client);
            try
            {
                // A failed logoff is only logged; the finally block still disconnects, so the
                // client leaves the pool.
                LogOff(client);
            }
            catch (Exception e)
            {
                logger.Exception(e, "Failed to LogOff from UC.");
            }
            finally
            {
                Disconnect(client);
            }
        }

        /// <summary>
        /// 指定されたクライアントを利用して通信確認を行います。
        /// </summary>
        /// <param name="client">「Config」に接続する情報。</param>
        /// <returns>通信確認に成功した場合は<c>true</c>、失敗して接続を解除した場合は<c>false</c>。</returns>
        private static Boolean PingOrDisconnect(UcClient client)
        {
            logger.Debug("Health check UC client: {0}", client);
            try
            {
                // Any exception from Ping, not only communication errors, counts as a dead
                // connection.
                client.Ping();
                return true;
            }
            catch (Exception e)
            {
                logger.Exception(e, "Failed to UC client health check: {0}", client);
                // Disconnect also removes the cache entry, so a false result means the caller must
                // connect anew, as GetClient does.
                Disconnect(client);
                return false;
            }
        }
    }
}
