/*
 * Reads operation-target rows through the transaction's table adapter and can remove them in bulk.
 * Rows are selected by event and job number or, for callers inside the assembly, by a target's
 * identifier or name together with an element type. Each query is handed as a delegate to the
 * inherited EnumerateModel or GetType helper, which runs it. The adapter is fetched once in the
 * constructor and cast back to its concrete type for each specific query.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    public class OperationTarget : Element<Model.OperationTarget>
    {

        internal OperationTarget(Transaction session)
            : base(session)
        {
            // The adapter comes from the session, so every query below runs against that same
            // transaction.
            TableAdapter = session.GetAdapter<ZenvoNor.ConfigurationManagement.Adapter.OperationTargetTableAdapters.TBL_OperationTargetTableAdapter>();
        }

        public IEnumerable<ZenvoNor.Model.OperationTarget> Enumerate(string eventNumber, string jobNumber)
        {
            return EnumerateModel<Model.OperationTarget>(
                    () =>
                    {
                        // Only eventNumber is checked for null; jobNumber is handed to the adapter
                        // as given, null included.
                        Utility.ThrowNullException(Utility.GetMethodName(), eventNumber, "eventNumber");
                        return ((Adapter.OperationTargetTableAdapters.TBL_OperationTargetTableAdapter)TableAdapter).EnumerateByEventAndJobNumber(eventNumber, jobNumber);
                    });
        }


        internal IEnumerable<ZenvoNor.Model.OperationTarget> Enumerate(Guid targetId, ElementType type)
        {
            return EnumerateModel<Model.OperationTarget>(
                () =>
                {
                    return ((Adapter.OperationTargetTableAdapters.TBL_OperationTargetTableAdapter)TableAdapter).EnumerateByIdAndType(targetId, type);

                });
        }

        internal IEnumerable<ZenvoNor.Model.OperationTarget> Enumerate(string targetName, ElementType type)
        {
            return EnumerateModel<Model.OperationTarget>(
                () =>
                {
                    Utility.ThrowNullException(Utility.GetMethodName(), targetName, "targetName");
                    return ((Adapter.OperationTargetTableAdapters.TBL_OperationTargetTableAdapter)TableAdapter).EnumerateByNameAndType(targetName, type);
                });
        }

        /// <summary>
        /// すべてを削除する
        /// </summary>
        public int BatchDelete()
        {
            return GetType<int>(
                    () =>
                    {
                        // The result is the row count the adapter's DeleteCount reports, passed
                        // back through GetType.
                        return ((Adapter.OperationTargetTableAdapters.TBL_OperationTargetTableAdapter)TableAdapter).DeleteCount();
                    });
        }
    }
}
