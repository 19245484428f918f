/*
 * Marks event history entries, each named by its Guid, as confirmed or unconfirmed.
 * ValidateParameter rejects any Guid.Empty key before work starts. InvokeImpl reads and updates
 * every entry in one transaction and commits once at the end. It then writes one information log
 * whose action word summarizes the whole batch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ServiceModel;
using CM = ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// 指定したイベント番号のイベント情報の確認済みフラグを確認済みに更新するクラス。
    /// </summary>
    /// <remarks>更新する文字列はなし。</remarks>
    internal class UpdateEventConfirmed : OperationContract<object> {
        /// <summary>
        /// イベントが見つからなかった場合、引数エラー返却
        /// </summary>
        private const string EventNotFound = "ArgumentExceptionMessageEventNotFound";

        /// <summary>
        /// 確認済みフラグを意味する。
        /// </summary>
        private const string confirmedParamKey = "confirmed";

            protected override UserAccountType Authority { get { return UserAccountType.ViewUser; } }

        protected sealed override bool UseEvent { get { return true; } }

        /// <summary>
        /// 指定したイベント番号のイベント情報の確認済みフラグを確認済みに更新するクラス。
        /// </summary>
        /// <param name="confirmed">イベント番号,確認済みフラグ</param>
        internal UpdateEventConfirmed(KeyValuePair<Guid, Boolean>[] confirmed) {
            ParameterList[confirmedParamKey] = confirmed;
        }

        protected override object InvokeImpl() {
            // The array stored by the constructor is read back with a direct cast.
            KeyValuePair<Guid, Boolean>[] confirmed = (KeyValuePair<Guid, Boolean>[])ParameterList[confirmedParamKey];

            List<string> targets = new List<string>();
            string action = string.Empty;

            using (CM.Transaction session = CM.Cmdb.Default.GetTransaction()) {
                Dao.EventHistory dao = session.GetDao<Dao.EventHistory>();
        
                foreach (KeyValuePair<Guid, Boolean> pair in confirmed) {
                    Model.EventHistory eh = dao.Read(pair.Key);
                    // A missing entry throws at once, so the Commit below is not reached for this
                    // batch.
                    if (eh == null) {
                        Logger.DebugLogging(DLevel.Warning, "Identifier : " + pair.Key);
                        throw new ArgumentException(GetLocalizedMessage(EventNotFound));
                    }
                    eh.Confirmed = pair.Value;
                    dao.Update(eh);
                    // The action word tracks the batch. The first pair sets Read or Unread, and
                    // any later pair with the opposite value switches it to Update, which then
                    // stays. For example true, true gives Read, while true, false gives Update.
                    if (string.IsNullOrEmpty(action)) {
                        action = pair.Value ? Resource.ActionRead : Resource.ActionUnread;
                    } else {
                        if ((pair.Value == true && action == Resource.ActionUnread) ||
                            (pair.Value == false && action == Resource.ActionRead)) {
                            action = Resource.ActionUpdate;
                        }
                    }
                    targets.Add(eh.EventNumber);
                }
                // With an empty array the loop does nothing, the commit still runs and action
                // stays empty.
                session.Commit();
            }

            // No log is written when the array was empty.
            if (!string.IsNullOrEmpty(action)) {
                InformationLog(
                    EventHistoryLevel.ServiceLevel1,
                    ActionLog.GetMessageWithTarget(
                        EventData.EventHistory,
                        Resource.TargetEventConfirm,
                        ActionLog.GetTargets(targets),
                        action
                        )
                   );
            }
            return null;
        }

        /// <summary>
        /// 引数チェック。
        /// </summary>
        protected override void ValidateParameter() {
            base.ValidateParameter();

            // Every key is checked; a single Guid.Empty rejects the whole call, with confirmed as
            // the parameter name.
            foreach (KeyValuePair<Guid, Boolean> pair in (KeyValuePair<Guid, Boolean>[])ParameterList[confirmedParamKey]) {
                if (pair.Key == Guid.Empty) {
                    throw new ArgumentException(
                        string.Format(
                            GetLocalizedMessage(ArgumentExceptionResourceKey),
                            confirmedParamKey
                        ));
                }
            }
        }
    }
}
