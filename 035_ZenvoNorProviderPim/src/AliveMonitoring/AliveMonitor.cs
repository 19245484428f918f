/*
 * Runs a repeated liveness check over a set of machines, using ping and TCP port connection, then
 * stores any state changes and returns a result for each machine. The single AliveMonitor instance
 * owns a Ping component. Its success callback hands each answering target to a
 * PortConnectThreadManager, so when both methods are on, port checks follow from ping replies.
 * CheckAlive looks up each machine's monitoring address and definition in the configuration
 * database, starts the port manager, runs the ping pass or queues port checks directly, and waits
 * with Join. It then compares results with the stored states. Targets whose port check did not
 * complete are held back and marked high priority on the next call. AliveMonitorLog wraps debug,
 * usual and operation logging and swallows failures in the first three.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using ZenvoNor.Model;
using Machine = ZenvoNor.Model.Machine;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using HardwarePartsStatus = ZenvoNor.DataAccess.HardwarePartsStatus;
using ZenvoNor.DataAccess;
using ZenvoNor.ConfigurationManagement;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
using IpAddressDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.IpAddressDefinition;
using AliveMonitoringDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.AliveMonitoringDefinition;

namespace ZenvoNor.Provider.Pim.AliveMonitoring
{
    /// <summary>
    /// Singleton reached through Instance. Load starts the ping receive thread and the port
    /// manager, and Unload stops both.
    /// </summary>
    public class AliveMonitor
    {
        /// <summary>
        /// Sends pings and receives replies on its own thread, started in Load. It reports each
        /// answering target through PingSuccessNotify.
        /// </summary>
        private Ping pingMonitor;
        private PortConnectThreadManager portConnectMonitor;

        /// <summary>
        /// Keyed by machine identifier. It is refilled at the end of every CheckAlive with targets
        /// whose port check did not complete. The next makeMonitorTargetInformation reads it to set
        /// HighPriority. Add throws on a repeated key, so the machines passed to one call must be
        /// distinct.
        /// </summary>
        private Dictionary<Guid, MonitorTarget> cannotPortConnectTargetDic;

        /// <summary>
        /// Built eagerly during type initialization. The constructor is private, so this is the
        /// only instance.
        /// </summary>
        private static AliveMonitor m_instance = new AliveMonitor();
        public static AliveMonitor Instance
        {
            get
            {
                return m_instance;
            }
        }

        private AliveMonitor()
        {

            this.pingMonitor = new Ping();
            this.portConnectMonitor = new PortConnectThreadManager();
            // Links the two monitors: every target that answers a ping is passed to
            // PortConnectRequest, which may queue a port check for it.
            this.pingMonitor.PingSuccessNotify = PortConnectRequest;

            this.cannotPortConnectTargetDic = new Dictionary<Guid, MonitorTarget>();
        }

        /// <summary>
        /// アライブモニタを開始する
        /// </summary>
        /// <returns>常にTrue</returns>
        internal bool Load()
        {
            AliveMonitorLog.DebugLog(PimUtility.GetMethodName(), DLevel.INFO, string.Format("{0} Load...", this.GetType().Name));
            pingMonitor.StartRecvThread();
            portConnectMonitor.Load();
            return true;
        }

        internal bool Unload()
        {
            AliveMonitorLog.DebugLog(PimUtility.GetMethodName(), DLevel.INFO, string.Format("{0} UnLoad...", this.GetType().Name));

            this.pingMonitor.StopRecvThread();
            this.portConnectMonitor.UnLoad();

            return true;
        }

        /// <summary>
        /// Queues a port check only when port monitoring is on globally and for the target. Targets
        /// that are not a MonitorTarget are ignored.
        /// </summary>
        internal void PortConnectRequest(IPingTarget target)
        {
            MonitorTarget monitoringTarget = target as MonitorTarget;
            if (AliveMonitorScheduler.RegularAliveMonitorConfig.EnablePortMonitor
                && monitoringTarget != null
                && monitoringTarget.EnablePortMonitor)
            {
                portConnectMonitor.MonitorRequest(monitoringTarget);
            }
        }

        /// <summary>
        /// Returns results keyed by machine identifier. Machines get no entry if they were skipped,
        /// held back for a retry, or had both results Unknown. If both ping and port monitoring are
        /// off, the method returns an empty dictionary without touching the database.
        /// </summary>
        internal Dictionary<Guid, AliveMonitoringResult> CheckAlive(IEnumerable<Machine> macs)
        {
            Dictionary<Guid, AliveMonitoringResult> result = new Dictionary<Guid, AliveMonitoringResult>();
            if (!AliveMonitorScheduler.RegularAliveMonitorConfig.EnablePingMonitor
                && !AliveMonitorScheduler.RegularAliveMonitorConfig.EnablePortMonitor)
            {
                return result;
            }

            // Throws ArgumentException when macs is null. The lookup also reads the held-back set
            // from the previous call, before it is cleared further down.
            MonitorTarget[] monitoringTargets = this.makeMonitorTargetInformation(macs);

            AliveMonitorLog.DebugLog("AliveMonitor.CheckAlive()", DLevel.DEBUG,
                                        string.Format("MonitoringTarget = {0}.", monitoringTargets.Length));

            // Portモニタリング開始
            if (AliveMonitorScheduler.RegularAliveMonitorConfig.EnablePortMonitor)
            {
                AliveMonitorLog.DebugLog("AliveMonitor.CheckAlive()", DLevel.DEBUG,
                    "portManager.Start()");
                // The port manager is started before any request reaches it, whether through the
                // ping callback or through the loop below.
                portConnectMonitor.Start();
            }

            if (AliveMonitorScheduler.RegularAliveMonitorConfig.EnablePingMonitor)
            {
                AliveMonitorLog.DebugLog("AliveMonitor.CheckAlive()", DLevel.DEBUG,
                    "pingManager.CheckAlive()");
                // With ping on, port requests come only through the success callback, so a target
                // that does not answer is never port-checked in this pass.
                pingMonitor.CheckAlive(monitoringTargets);
            }
            else if (AliveMonitorScheduler.RegularAliveMonitorConfig.EnablePortMonitor)
            {
                // With ping off, every port-enabled target is queued directly, because no ping
                // callback will ever fire.
                foreach (MonitorTarget target in monitoringTargets)
                {
                    if (target.EnablePortMonitor)
                    {
                        portConnectMonitor.MonitorRequest(target);
                    }
                }
            }

            // Portモニタリング待合せ（Portが死んでなければポート通信待機中なので音沙汰なし）
            if (AliveMonitorScheduler.RegularAliveMonitorConfig.EnablePortMonitor)
            {
                AliveMonitorLog.DebugLog("AliveMonitor.CheckAlive()", DLevel.DEBUG,
                    "portManager.Join()");
                // Blocks until the port work is finished, so the PortResult values read below are
                // final.
                portConnectMonitor.Join();
            }

            // A stored state is written only when the new result is Alive or Unalive and differs
            // from the stored one. For example, stored Unknown and ping Alive causes a write,
            // while stored Alive and ping Alive does not. An Unknown result leaves the stored
            // state unchanged.
            foreach (MonitorTarget monitoringTarget in monitoringTargets)
            {
                //前回の状態を取得
                HardwarePartsStatus prevPingState
                    = HardwarePartsStatusSetting.ReadHardwarePartsStatus(monitoringTarget.Machine.Identifier, HardwarePartsStatusName.PingAlive);
                HardwarePartsStatus prevPortState
                    = HardwarePartsStatusSetting.ReadHardwarePartsStatus(monitoringTarget.Machine.Identifier, HardwarePartsStatusName.PortConnectivity);

                // A missing record counts as Unknown, so the first definite result for a machine
                // is always stored.
                HardwarePartsState prevPing
                    = (prevPingState == null ? HardwarePartsState.Unknown : prevPingState.PartsState);
                HardwarePartsState prevPort
                    = (prevPortState == null ? HardwarePartsState.Unknown : prevPortState.PartsState);

                if ((monitoringTarget.PingResult == HardwarePartsState.Alive) || (monitoringTarget.PingResult == HardwarePartsState.Unalive))
                {// POLLING_Alive_Alive, POLLING_Alive_Unalive
                    if (prevPing != monitoringTarget.PingResult)
                    {
                        HardwarePartsStatusSetting.UpdateHardwarePartsStatus
                            (monitoringTarget.Machine.Identifier, HardwarePartsStatusName.PingAlive, monitoringTarget.PingResult);
                        AliveMonitorLog.DebugLog(PimUtility.GetMethodName(), DLevel.DEBUG,
                            string.Format("{0}:PingState changed. From {1} to {2}.", monitoringTarget.Machine.Name, prevPing, monitoringTarget.PingResult));
                    }
                }
                if ((monitoringTarget.PortResult == HardwarePartsState.Alive) || (monitoringTarget.PortResult == HardwarePartsState.Unalive))
                {// POLLING_Alive_Alive, POLLING_Unalive_Unalive
                    if (prevPort != monitoringTarget.PortResult)
                    {
                        HardwarePartsStatusSetting.UpdateHardwarePartsStatus
                            (monitoringTarget.Machine.Identifier, HardwarePartsStatusName.PortConnectivity, monitoringTarget.PortResult);
                        AliveMonitorLog.DebugLog(PimUtility.GetMethodName(), DLevel.DEBUG,
                            string.Format("{0}:PortConnectivity changed. From {1} to {2}.", monitoringTarget.Machine.Name, prevPort, monitoringTarget.PortResult));
                    }
                }
            }

            // Portモニタできなかった一覧をクリアしておく
            cannotPortConnectTargetDic.Clear();

            // 最終的に、各対象の結果としてPortモニタできなかったもの以外を登録する
            // （Portモニタできないものは次に別途、改めてPing+Port監視を行うため、ここでは登録しない）
            foreach (MonitorTarget target in monitoringTargets)
            {
                // Holds a target back when port monitoring applies, its check did not complete and
                // ping did not report it dead. For example, ping Alive with the port check
                // unfinished gives no entry in result and a high-priority retry next call. A
                // target with ping Unalive never got a port request through the callback, so it
                // goes to the else branch.
                if (AliveMonitorScheduler.RegularAliveMonitorConfig.EnablePortMonitor
                    && target.EnablePortMonitor
                    && !target.PortMonitorCompleted
                    && target.PingResult != HardwarePartsState.Unalive)
                {
                    cannotPortConnectTargetDic.Add(target.Machine.Identifier, target);
                }
                else
                {
                    AliveMonitoringResult pollAliveResult = new AliveMonitoringResult();
                    // Ping Unalive takes precedence over port Unalive. Either result being Alive
                    // makes the machine alive. If both are Unknown, no entry is added.
                    if (target.PingResult == HardwarePartsState.Unalive)
                    {// POLLING_Unalive
                        pollAliveResult.Status = AliveMonitoringStatus.FinishedDead;
                        pollAliveResult.DeadCause = AliveMonitoringCause.PingMonitorDead;
                        // The ping failure message holds the address only, while the port failure
                        // message below holds both address and port.
                        pollAliveResult.SupplementalMessage = string.Format("({0})", target.MonitoringIPAddress);
                        result[target.Machine.Identifier] = pollAliveResult;
                    }
                    else if (target.PortResult == HardwarePartsState.Unalive)
                    {// POLLING_Unalive
                        pollAliveResult.Status = AliveMonitoringStatus.FinishedDead;
                        pollAliveResult.DeadCause = AliveMonitoringCause.PortMonitorDead;
                        pollAliveResult.SupplementalMessage = string.Format("({0}:{1})", target.MonitoringIPAddress, target.MonitoringPort);
                        result[target.Machine.Identifier] = pollAliveResult;
                    }
                    else if ((target.PingResult == HardwarePartsState.Alive) || (target.PortResult == HardwarePartsState.Alive))
                    {// POLLING_Alive or POLLING_Alive or POLLING_Alive_Unknown or POLLING_Unknown_Alive
                        pollAliveResult.Status = AliveMonitoringStatus.FinishedAlive;
                        result[target.Machine.Identifier] = pollAliveResult;
                    }
                }
            }

            return result;
        }

        #region 内部メソッド
        /// <summary>
        /// Turns machines into MonitorTarget objects, dropping any machine that lacks a server
        /// definition, a monitoring IP, an alive-monitoring definition, or an enabled method that
        /// matches that definition.
        /// </summary>
        private MonitorTarget[] makeMonitorTargetInformation(IEnumerable<Machine> macs)
        {
            if(macs == null)
            {
                AliveMonitorLog.DebugLog("makeMonTargetInfo", DLevel.DEBUG, "macs is null");
                throw new ArgumentException();
            }

            List<MonitorTarget> targets = new List<MonitorTarget>();
            // All lookups for the batch share one transaction, which is disposed when the loop
            // ends.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ServerDefinitionDao serverDefDao
                        = transaction.GetDao<ServerDefinitionDao>();
                IpAddressDefinitionDao ipaddrDefDao
                        = transaction.GetDao<IpAddressDefinitionDao>();
                AliveMonitoringDefinitionDao pollDefDao
                        = transaction.GetDao<AliveMonitoringDefinitionDao>();
                foreach (Machine mac in macs)
                {
                    // Machines without a server definition are skipped without a log entry.
                    ServerDefinition sDef = serverDefDao.Read(mac);
                    if (sDef != null)
                    {
                        IpAddressDefinition ipaddrDef = ipaddrDefDao.GetMonitoring(sDef);
                        IPAddress ipAddr = null;
                        if (ipaddrDef != null)
                        {
                            ipAddr = ipaddrDef.IpAddress;
                        }

                        // A missing IP definition and a definition with a null address are handled
                        // the same way: a warning is logged and the machine is skipped.
                        if (ipAddr == null)
                        {
                            AliveMonitorLog.DebugLog("makeMonitorTargetInformation", DLevel.WARN,
                                string.Format("{0}({1}) skip:cannot find monitoringIPAddress.", mac.Name,sDef.HostName));
                            continue;
                        }

                        // The definition is looked up by the server's own identifier, then its
                        // running group, then its owner group. The first one found is used.
                        AliveMonitoringDefinition def
                            = pollDefDao.ReadByTargetId(sDef.Identifier);
                        if (def == null)
                        {
                            def = pollDefDao.ReadByTargetId(sDef.RunningGroupId);
                        }
                        if (def == null)
                        {
                            def = pollDefDao.ReadByTargetId(sDef.OwnerGroupId);
                        }
                        if (def != null)
                        {
                            // The target is kept only if an enabled global method is also flagged
                            // in the definition. For example, a definition flagged for Ping only,
                            // with global ping off, excludes the machine even when port monitoring
                            // is on.
                            if ((AliveMonitorScheduler.RegularAliveMonitorConfig.EnablePingMonitor
                                  && (def.MonitoringTargetType & AliveMonitoringTargetType.Ping) == AliveMonitoringTargetType.Ping)
                               || (AliveMonitorScheduler.RegularAliveMonitorConfig.EnablePortMonitor
                                  && (def.MonitoringTargetType & AliveMonitoringTargetType.Port) == AliveMonitoringTargetType.Port))
                            {
                                MonitorTarget target = new MonitorTarget(sDef, mac, def, ipAddr);
                                // ポートモニタ失敗した直近の情報であれば、優先順位を高くする
                                if (cannotPortConnectTargetDic.ContainsKey(target.Machine.Identifier))
                                {
                                    target.HighPriority = true;
                                }
                                targets.Add(target);
                            }
                        }

                    }
                }
            }
            return targets.ToArray();
        }
        #endregion
    }

    /// <summary>
    /// Static logging facade for the alive-monitor service.
    /// </summary>
    internal static class AliveMonitorLog
    {
        private const string LOGFILENAME = "AliveMonitor%d.log";

        /// <summary>
        /// If a logger fails to construct, its field stays null and the matching log method does
        /// nothing. Static field initializers run before this body, so the null initializers below
        /// do not overwrite the created loggers.
        /// </summary>
        static AliveMonitorLog()
        {
            try
            {
                debugLog = new DebugLog(null, ProcID.AliveMonitorService, LOGFILENAME, null);
            }
            catch
            {
            }
            try
            {
                usualLog = new UsualLog(ProcID.AliveMonitorService);
            }
            catch
            {
            }
        }

        private static DebugLog debugLog = null;
        internal static void DebugLog(string methodName, DLevel level, string msg)
        {
            if (debugLog != null)
            {
                // Locking on the logger instance serializes writes from the ping, port and
                // scheduler threads.
                lock (debugLog)
                {
                    try
                    {
                        // Braces are doubled, the escape form used by composite format strings, so
                        // braces inside msg are not read as placeholders. Any failure while
                        // writing is swallowed.
                        debugLog.PutDebugLog(methodName, level, true, msg.Replace("{", "{{").Replace("}", "}}"));
                    }
                    catch
                    {
                    }
                }
            }
        }
        internal static void ExceptionLog(string methodName, DLevel level, Exception ex)
        {
            if (debugLog != null)
            {
                lock (debugLog)
                {
                    try
                    {
                        // Each line of the exception text becomes its own debug entry under the
                        // same method name.
                        string[] lines = ex.ToString().Split(new char[] { '\n' });
                        for (int i = 0; i < lines.Length; i++)
                        {
                            debugLog.PutDebugLog(methodName, level, true, lines[i].Replace("{", "{{").Replace("}", "}}"));
                        }

                    }
                    catch
                    {
                    }
                }
            }
        }

        private static UsualLog usualLog = null;
        internal static void UsualLog(ULevel level, string msg)
        {
            if (usualLog != null)
            {
                lock (usualLog)
                {
                    try
                    {
                        // Uses the same brace escaping and failure swallowing as DebugLog.
                        usualLog.PutUsualLog(level, msg.Replace("{", "{{").Replace("}", "}}"));
                    }
                    catch
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Records an operation event under the alive-monitor provider. It first creates the event
        /// at Result level, then finishes it with the given level and message. Unlike the other log
        /// methods, it has no try block, so failures propagate to the caller.
        /// </summary>
        internal static void OperationLog(object eventBase, EventHistoryLevel level, string message)
        {
            EventHistory eventHistory = new EventHistory();
            // The event number comes from ManagementLog and is used again to finish the same event
            // below.
            eventHistory.EventNumber = ManagementLog.AssignEventNumber(EventHistoryNumberType.Operation);
            eventHistory.EventType = EventHistoryNumberType.Operation;
            eventHistory.Uuid = Guid.Empty;
            eventHistory.ProviderId = EventHistoryProviderIdType.AliveMonitorProvider.ToString();
            eventHistory.ProviderName = EventHistoryProviderIdType.AliveMonitorProvider.ToString();
            eventHistory.DetailId = "0";
            eventHistory.EventCategory = EventCategory.Unknown;
            eventHistory.AlertType = 1;
            eventHistory.OwningName = EventHistoryProviderIdType.AliveMonitorProvider.ToString();
            // Both timestamps are taken in UTC by two separate calls, so they can differ slightly.
            eventHistory.OccurredDate = DateTime.UtcNow;
            eventHistory.AcceptDate = DateTime.UtcNow;
            eventHistory.TargetInformation = EventHistoryProviderIdType.AliveMonitorProvider.ToString();
            eventHistory.Resulted = 1;
            eventHistory.Severity = 1;
            eventHistory.Message = "[" + EventHistoryProviderIdType.AliveMonitorProvider.ToString() + "]";
            // If eventBase is not an EventBase, the cast passes null.
            ManagementLog.Create(eventHistory, eventBase as ZenvoNor.Core.EventBase, EventHistoryLevel.Result);
            ManagementLog.UpdateEventHistoryFin(eventHistory.EventNumber, level, message);
        }
    }
}
