/*
 * Collects, for each target identifier, the event history entries that the DAO reports for a
 * status change of the requested type. ValidateParameter copies the identifiers and the status
 * from ParameterList into fields and rejects an empty list or StatusType.None. InvokeImpl uses
 * those fields, so it relies on validation running first. When the requested status includes the
 * ErrorEnd flag, each entry's message is replaced with an exception message found among its event
 * actions.
 */
using System;
using System.Collections.Generic;
using Model = ZenvoNor.Model;
using CM = ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using System.Linq;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// ジョブ失敗イベントを取得するクラス。
    /// </summary> 
    internal class EnumerateStatusErrorEventByTargetId : OperationContract<Dictionary<Guid, List<Model.EventHistory>>> {
        private const string KEY_TARGET_ID = "targetId";
        private const string KEY_STATUS = "status";

        /// <summary>
        /// Filled only by ValidateParameter from ParameterList.
        /// </summary>
        private Guid[] TargetIds;
        private StatusType StatusType;

        protected override UserAccountType Authority { get { return UserAccountType.ViewUser; } }

        internal EnumerateStatusErrorEventByTargetId(Guid[] targetIds, StatusType statusType) {
            ParameterList[KEY_TARGET_ID] = targetIds;
            ParameterList[KEY_STATUS] = statusType;
        }

        protected override void ValidateParameter() {
            TargetIds = ParameterList[KEY_TARGET_ID] as Guid[];
            if (TargetIds == null || TargetIds.Length == 0) {
                throw new ArgumentException(
                    string.Format(
                        Culture,
                        Resource.ArgumentExceptionMessageServerNotFound
                        )
                    );
            }

            StatusType = (StatusType)ParameterList[KEY_STATUS];
            // None is refused with the no-more-data message rather than a parameter-specific one.
            if (StatusType == StatusType.None) {
                throw new ArgumentException(
                    string.Format(
                        Culture,
                        Resource.ArgumentExceptionMessageNoMoreData
                        )
                    );
            }
        }

        protected override Dictionary<Guid, List<Model.EventHistory>> InvokeImpl() {
            Dictionary<Guid, List<Model.EventHistory>> result = new Dictionary<Guid, List<Model.EventHistory>>();
            using (CM.Transaction session = CM.Cmdb.Default.GetTransaction()) {
                Dao.EventHistory eventHistoryDao = session.GetDao<Dao.EventHistory>();

                string excptnMsg;

                foreach (Guid TargetId in TargetIds) {
                    // A duplicated identifier is queried once and its later occurrences are
                    // skipped, so the dictionary has one key per distinct identifier.
                    if (result.ContainsKey(TargetId)) {
                        continue;
                    }

                    result[TargetId] = new List<Model.EventHistory>(eventHistoryDao.EnumerateByChangeErrorEventHistory(TargetId, StatusType));

                    // The test needs every bit of ErrorEnd to be set, so a combined status that
                    // includes ErrorEnd also triggers the message rewrite.
                    if ((StatusType & StatusType.ErrorEnd) == StatusType.ErrorEnd) {
                        foreach (Model.EventHistory eh in result[TargetId]) {
                            excptnMsg = getJobExceptionMessage(session, eh);
                            // An entry keeps its original message when no action carries an
                            // exception message or the lookup failed.
                            if (!string.IsNullOrEmpty(excptnMsg)) {
                                eh.Message = excptnMsg;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Walks the entry's actions from the highest JobSubIndexNumber down. It returns "Summary :
        /// ExceptionMessage" for the first action with a non-empty exception message, or null if
        /// none has one.
        /// </summary>
        private string getJobExceptionMessage(CM.Transaction session, Model.EventHistory eh) {
            Dao.EventAction eventActionDao = session.GetDao<Dao.EventAction>();

            string retVal = null;
            try {
                foreach (Model.EventAction eventAction in eventActionDao.Enumerate(eh).OrderByDescending(ac => ac.JobSubIndexNumber)) {
                    if (!string.IsNullOrEmpty(eventAction.ExceptionMessage)) {
                        retVal = string.Format("{0} : {1}", eventAction.Summary, eventAction.ExceptionMessage);
                        break;
                    }
                }
            } catch (Exception ex) {
                // A failure while reading actions is logged and swallowed, and null is returned so
                // the caller leaves the message unchanged.
                Logger.ExceptionLogging(ex);
            }
            return retVal;
        }
    }
}
