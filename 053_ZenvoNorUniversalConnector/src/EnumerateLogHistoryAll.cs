/*
 * Returns management log history entries, newest first, filtered by options in an optional string
 * dictionary. InvokeImpl first turns the dictionary into three event-category switches and two
 * trimmed match values. It then reads every entry of the given level in one transaction and drops
 * each entry that fails a filter: category prefix, the logged-on user and child-user list, target
 * information or target IP address. An empty result is reported as an ArgumentException rather
 * than as an empty list.
 */
using System;
using System.Collections.Generic;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;
using CM = ZenvoNor.ConfigurationManagement;
using System.Net;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// 全てのイベント履歴を取得するクラス。
    /// </summary>
    internal class EnumerateLogHistoryAll : OperationContract<IEnumerable<Model.ManagementLogHistory>> {
        /// <summary>
        /// Both fields are set only by the constructor. search may be null, in which case no
        /// category, information or address filter applies, though the user-name filter still does.
        /// </summary>
        EventHistoryLevel logLevel;
        Dictionary<string, string> search;

        protected override UserAccountType Authority { get { return UserAccountType.ViewUser; } }

        public EnumerateLogHistoryAll(EventHistoryLevel level, Dictionary<string, string> searchKey) {
            this.logLevel = level;
            this.search = searchKey;
        }

        protected override IEnumerable<Model.ManagementLogHistory> InvokeImpl() {
            List<Model.ManagementLogHistory> ret_valList = new List<Model.ManagementLogHistory>();

            DLevel writeLv = DLevel.Debug;
            Logger.DebugLogging(writeLv, "level : " + logLevel.ToString());

            // デフォルトは、全て取得
            bool userEvent = true;
            bool policyEvent = true;
            bool systemEvent = true;

            string targetInformation = null;
            string targetIPAddress = null;
            if ((search != null) && search.ContainsKey("UserEvent")) {
                if (search["UserEvent"].ToUpper() != "ON") {
                    userEvent = false;
                }
                Logger.DebugLogging(writeLv, "search: userEvent is " + userEvent.ToString());
            }
            if ((search != null) && search.ContainsKey("PolicyEvent")) {
                if (search["PolicyEvent"].ToUpper() != "ON") {
                    policyEvent = false;
                }
                Logger.DebugLogging(writeLv, "search: policyEvent is " + policyEvent.ToString());
            }
            if ((search != null) && search.ContainsKey("SystemEvent")) {
                if (search["SystemEvent"].ToUpper() != "ON") {
                    systemEvent = false;
                }
                Logger.DebugLogging(writeLv, "search: systemEvent is " + systemEvent.ToString());
            }
            // Because of trimming, " host1 " matches an entry whose TargetInformation is host1. A
            // whitespace-only value trims to empty and then filters nothing.
            if ((search != null) && search.ContainsKey("TargetInformation")) {
                targetInformation = search["TargetInformation"];
                if (targetInformation != null) {
                    targetInformation = targetInformation.Trim();
                }
                Logger.DebugLogging(writeLv, "search: TargetInformation is " + targetInformation);
            }
            if ((search != null) && search.ContainsKey("TargetIPAddress")) {
                targetIPAddress = search["TargetIPAddress"];
                if (targetIPAddress != null) {
                    targetIPAddress = targetIPAddress.Trim();
                }
                Logger.DebugLogging(writeLv, "search: TargetIPAddress is " + targetIPAddress);
            }
                
            using (CM.Transaction session = CM.Cmdb.Default.GetTransaction()) {
                Dao.ManagementLogHistory dao = session.GetDao<Dao.ManagementLogHistory>();

                List<string> logOnUserAndChildUserName = UserManagement.GetLogOnUserAndChildUserNameList(session);
                // No time window is derived from search. The extreme DateTime values are passed to
                // the DAO, and all narrowing happens in the loop below.
                foreach (Model.ManagementLogHistory model in dao.Enumerate(logLevel, DateTime.MaxValue, DateTime.MinValue, SortOrder.Descending)) {
                    if (null != search) {
                        // Category filtering needs both a non-null search and a non-empty
                        // EventIndividualNumber; entries without a number pass this step. The
                        // prefix decides the category: UC for user events, RE for policy events,
                        // SY for system events.
                        if (!string.IsNullOrEmpty(model.EventIndividualNumber)) {
                            // フィルタ処理
                            if (((userEvent == false) && model.EventIndividualNumber.StartsWith("UC")) ||
                                ((policyEvent == false) && model.EventIndividualNumber.StartsWith("RE")) ||
                                ((systemEvent == false) && model.EventIndividualNumber.StartsWith("SY"))
                                ) {
                                continue;    // フィルタにより取得しない場合
                            }
                        }
                    }

                    // TargetInformationとTargetIPAddressで絞り込み検索しする場合
                    if (logOnUserAndChildUserName != null && logOnUserAndChildUserName.Contains(model.TargetInformation) == false) {
                        continue;
                    }
                    if (string.IsNullOrEmpty(targetInformation) == false) {
                        // The match is whole-string and case-insensitive under the current
                        // culture, not a substring search.
                        if (string.Equals(targetInformation, model.TargetInformation, StringComparison.CurrentCultureIgnoreCase) == false) {
                            continue;
                        }
                    }

                    if (!string.IsNullOrEmpty(targetIPAddress)) {
                        // An entry without an address is dropped whenever an address filter is
                        // active.
                        if (model.TargetIPAddress == null) {
                            continue;
                        }

                        IPAddress targetAddress = null;
                        // The filter text is parsed again for each entry. If it is not a valid IP
                        // address, every entry is dropped, and the call ends in the no-data
                        // exception below.
                        if (IPAddress.TryParse(targetIPAddress, out targetAddress) == false) {
                            continue;
                        }
                        if (targetAddress.Equals(model.TargetIPAddress) == false) {
                            continue;
                        }
                    }

                    ret_valList.Add(model);
                }
            }
            // When nothing survives the filters, callers receive ArgumentException with the
            // no-more-data message instead of an empty sequence.
            if (ret_valList.Count == 0) {
                throw new ArgumentException(
                    string.Format(
                        Culture,
                        Resource.ArgumentExceptionMessageNoMoreData
                        )
                    );
            }

            return ret_valList;
        }
    }
}
