/*
 * Sets whether notification is disabled for hardware-fault events by writing general parameters.
 * An event is named either by provider ID and event ID, or by event number; an event number is
 * first resolved to a provider ID and detail ID from the event history. Each resolved pair becomes
 * a key starting with EventMonitor_, whose value is the name of the DisableEventType. The
 * parameter is created when absent and updated when present, all in one committed transaction.
 * After the commit a static flag is raised and an information log naming the targets is written.
 */
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;
using System;
using System.ServiceModel;
using System.Globalization;


namespace ZenvoNor.UniversalConnector {

    internal class UpdateDisableEvent : OperationContract<object> {
        /// <summary>
        /// Only one of the two keys is set, depending on which constructor was used; InvokeImpl
        /// checks the event-number key first.
        /// </summary>
        private const string PROVIDEREVENTLIST_PARAM_KEY = "providerEventList";
        private const string EVENTNUMBERLIST_PARAM_KEY = "eventNumberList";

        /// <summary>
        /// イベントの通知の禁止有無
        /// </summary>
        private DisableEventType type;

            protected override UserAccountType Authority { get { return UserAccountType.SystemOperator; } }

        protected sealed override bool UseEvent { get { return true; } }

        /// <summary>
        /// イベントの禁止有無を更新します (ハードウェア障害の「プロバイダID」と「イベントID」で指定)
        /// </summary>
        /// <param name="providerEventList">プロバイダIDとイベントIDが格納されたEventInfoのリスト</param>
        /// <param name="type">イベントの通知の禁止有無</param>
        internal UpdateDisableEvent(List<EventInfo> providerEventList, DisableEventType type) {
            ParameterList[PROVIDEREVENTLIST_PARAM_KEY] = providerEventList;
            this.type = type;
        }

        /// <summary>
        /// イベントの禁止有無を更新します (イベントの「イベント番号」で指定)
        /// </summary>
        /// <param name="eventNumberList">イベント番号のリスト</param>
        /// <param name="type">イベントの通知の禁止有無</param>
        internal UpdateDisableEvent(List<string> eventNumberList, DisableEventType type) {
            ParameterList[EVENTNUMBERLIST_PARAM_KEY] = eventNumberList;
            this.type = type;
        }

        protected override void ValidateParameter() {
            base.ValidateParameter();
        }

        protected override object InvokeImpl() {
            List<EventInfo> providerEventList = new List<EventInfo>();
            List<string> targets = new List<string>();
            // Event-number path: numbers are resolved inside their own read transaction, separate
            // from the write transaction below.
            if (ParameterList.ContainsKey(EVENTNUMBERLIST_PARAM_KEY)) {
                using (Transaction eventSession = Cmdb.Default.GetTransaction()) {
                    Dao.EventHistory daoEventHistory = eventSession.GetDao<Dao.EventHistory>();
                    foreach (string eventNumber in (List<string>)ParameterList[EVENTNUMBERLIST_PARAM_KEY]) {
                        // Only numbers starting with RE, compared case-insensitively, are
                        // accepted. Others are logged and skipped rather than failing the whole
                        // call.
                        if (!eventNumber.StartsWith("RE", true, CultureInfo.CurrentCulture)) {
                            Logger.DebugLogging(DLevel.Informational, string.Format("The event number of anything but \"RE\" can't be specified. ({0})", eventNumber));
                            continue;
                        }
                        EventInfo eventInfo = new EventInfo();
                        // Only the first matching history entry supplies the IDs; later matches
                        // are ignored.
                        foreach (Model.EventHistory eh in daoEventHistory.EnumerateByEventNumber(eventNumber)) {
                            eventInfo.ProviderId = eh.ProviderId;
                            eventInfo.EventId = eh.DetailId;
                            break;
                        }
                        // A number with no history, or whose entry lacks a provider or detail ID,
                        // is skipped with a warning.
                        if (string.IsNullOrEmpty(eventInfo.ProviderId) || string.IsNullOrEmpty(eventInfo.EventId)) {
                            Logger.DebugLogging(DLevel.Warning, string.Format(CultureInfo.CurrentCulture, "The eventId relevant to [{0}] wasn't found.", eventNumber));
                            continue;
                        }
                        providerEventList.Add(eventInfo);
                        targets.Add(eventNumber);
                    }
                }
            } else if (ParameterList.ContainsKey(PROVIDEREVENTLIST_PARAM_KEY)) {
                // Provider path: the caller's list is used as given, and its event IDs become the
                // log targets.
                providerEventList = (List<EventInfo>)ParameterList[PROVIDEREVENTLIST_PARAM_KEY];

                foreach (EventInfo eventInfo in providerEventList) {
                    targets.Add(eventInfo.EventId);
                }
            }
            // Throws when nothing usable remains, for example when every event number was skipped
            // above.
            if (providerEventList.Count == 0) {
                throw new ArgumentException("EventID can't be specified.");
            }

            Transaction session = Cmdb.Default.GetTransaction();
            try {
                Dao.GeneralParameter daoGeneralParameter = session.GetDao<Dao.GeneralParameter>();

                foreach (EventInfo eventInfo in providerEventList) {
                    // For provider P1 and event 42 the key is EventMonitor_P1:42; with an empty
                    // event ID it is just EventMonitor_P1.
                    string parameterKey = "EventMonitor_" + eventInfo.ProviderId;
                    if (!string.IsNullOrEmpty(eventInfo.EventId)) {
                        parameterKey = parameterKey + ":" + eventInfo.EventId;
                    }
                    // The stored value is the enum member's name as produced by ToString.
                    string parameterValue = type.ToString();
                    Model.GeneralParameter generalParameter = new Model.GeneralParameter();
                    bool existFlag = false;
                    // An existing parameter is found by a linear scan of every general parameter,
                    // using an exact, case-sensitive key comparison.
                    foreach (Model.GeneralParameter gp in daoGeneralParameter.Enumerate()) {
                        if (gp.ParameterKey == parameterKey) {
                            generalParameter = gp;
                            existFlag = true;
                            break;
                        }
                    }
                    if (!existFlag) {
                        generalParameter.ParameterKey = parameterKey;
                        generalParameter.Value = parameterValue;
                        daoGeneralParameter.Create(generalParameter);

                        Logger.DebugLogging(DLevel.Informational, string.Format("Create GeneralParameter Key[{0}] Value[{1}]", generalParameter.ParameterKey, generalParameter.Value));

                    } else {
                        string beforeValue = generalParameter.Value;
                        generalParameter.Value = parameterValue;
                        daoGeneralParameter.Update(generalParameter);

                        Logger.DebugLogging(DLevel.Informational, string.Format("Update GeneralParameter Key[{0}] Value[ {1} ==> {2} ] ", generalParameter.ParameterKey, beforeValue, generalParameter.Value));
                    }

                }

                // One commit covers the whole list.
                session.Commit();

                // This static flag is set only when every write and the commit completed without
                // throwing.
                GeneralParameterKey.IsUpdateDisableEventMonitor = true;
            } finally {
                // The session is disposed in finally whether or not the writes succeed.
                if (session != null) {
                    session.Dispose();
                }
            }

            // The information log is written only after the settings were stored. It lists the
            // event numbers or event IDs collected in targets.
            InformationLog(
                EventHistoryLevel.ServiceLevel1,
                ActionLog.GetMessageWithTarget(
                    EventData.EventHistory,
                    Resource.TargetEventStatus,
                    ActionLog.GetTargets(targets),
                    Resource.ActionChange
                    )
                );
            return null;
        }
    }
}
