/*
 * Returns the event history records for one target, read inside a single configuration database
 * transaction. The number of records is capped by the general parameter EventHistoryDisplayCount,
 * and the cap falls back to 1000 when that parameter is absent or not an integer.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Enumerate event history of Target.
    /// </summary>
    internal class EnumerateEventHistoryOfTarget : OperationContract<EventHistory[]>
    {
        private const string KEY_DEVICE_ID = "targetId";
        private const string GENERAL_PARAMETER_KEY = "EventHistoryDisplayCount";

        /// <summary>
        /// The type is kept outside ParameterList and is only written to the debug log; the query
        /// uses just the target id.
        /// </summary>
        private ElementType TargetType;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.MachineOperator; }
        }

        public EnumerateEventHistoryOfTarget(Guid targetId, ElementType type)
        {
            ParameterList[KEY_DEVICE_ID] = targetId;
            TargetType = type;
        }

        protected override EventHistory[] InvokeImpl()
        {
            Guid targetId = (Guid)ParameterList[KEY_DEVICE_ID];
            Logger.DebugLogging(DLevel.DEBUG, String.Format(" Target ID={0} Type={1}", targetId, TargetType));

            using (var transaction = Cmdb.Default.GetTransaction())
            {
                var dao = transaction.GetDao<ConfigurationManagement.Dao.EventHistory>();
                // The id and the count from GetDisplayCount go to the DAO's EnumerateByTargetId,
                // and its records are copied into an array before the transaction is disposed.
                return new List<EventHistory>(dao.EnumerateByTargetId(targetId, this.GetDisplayCount(transaction))).ToArray();
            }
        }

        private int GetDisplayCount(Transaction session)
        {
            int ret = 1000;
            GeneralParameter param = Utility.GetGeneralParameter(session, GENERAL_PARAMETER_KEY);
            if (param != null)
            {
                // A value such as "abc" fails to parse, and TryParse then leaves ret at 0, so 1000
                // is set again; "50" yields 50.
                if (!Int32.TryParse(param.Value, out ret))
                {
                    ret = 1000;
                }
            }

            Logger.DebugLogging(DLevel.DEBUG, String.Format(" Display Count={0}", ret));
            return ret;
        }
    }
}
