/*
 * Data access for event actions, reached through operation targets. Lookups by target Identifier
 * or name walk the OperationTarget DAO's matches and collect the actions stored under each
 * target's event and job number. The paged overloads instead ask the adapter directly with a base
 * Identifier, sort order and count, then cut the result to count. Every lookup drops repeated
 * actions by Identifier. Deleting an action first deletes its parameters through the lazily
 * fetched EventActionParameter DAO.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// \gĂ郊\[XŘJ}h
    /// </summary>
    [UpdateDate(true)]
    public class EventAction : Element<Model.EventAction>
    {        
        /// <summary>
        /// ̈p债[^O̓VI[̃WڃCX^X
        /// </summary>
        protected EventActionParameter m_EventActionParameterDao = null;

        /// <summary>
        /// ̈p债[^O̓VI[̃WڃCX^X
        /// </summary>
        protected EventActionParameter EventActionParameterDao
        {
            get
            {
                // The cached field stays null until this getter first runs. The DAO is then
                // fetched from the session once and reused, so every call on this instance works
                // with the same parameter DAO.
                if (m_EventActionParameterDao == null) { m_EventActionParameterDao = Session.GetDao<EventActionParameter>(); }
                return m_EventActionParameterDao;
            }
        }

        /// <summary>
        /// RXgN^
        /// </summary>
        /// <param name="session">TransactionIuWFNg</param>
        internal EventAction(Transaction session) : base(session) 
        {
            TableAdapter = session.GetAdapter<Adapter.EventActionTableAdapters.TBL_EventActionTableAdapter>();
        }

        /// <summary>
        /// ̍X
        /// </summary>
        public override void Delete(ZenvoNor.Model.EventAction model)
        {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            // Parameters are deleted before base.Delete removes the action, so none is left behind
            // for a removed action. An action with no parameters simply skips the loop.
            ModifyModel(() =>
            {
                //̈pf[^Wڍ폜
                foreach (ZenvoNor.Model.EventActionParameter item in EventActionParameterDao.Enumerate(model))
                {
                    EventActionParameterDao.Delete(item);
                }
            });
            base.Delete(model);
        }

        /// <summary>
        /// oXWʂĂ郊\[XŘJ}hǂݎB
        /// </summary>
        /// <param name="model">oX</param>
        /// <returns>{}Vf[^</returns>
        public IEnumerable<ZenvoNor.Model.EventAction> Enumerate(ZenvoNor.Model.EventHistory model)
        {
            return EnumerateModel(() =>
            {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                 // Actions are listed by the event history model passed to the adapter, and unlike
                 // the target lookups they are not deduplicated here.
                 return ((Adapter.EventActionTableAdapters.TBL_EventActionTableAdapter)TableAdapter).Enumerate(model);
            });
        }

        /// <summary>
        /// w肵}Vɍsij\[XŘJ}hǂݎB
        /// </summary>
        /// <param name="targetId">eB</param>
        /// <returns>{}Vf[^</returns>
        public IEnumerable<ZenvoNor.Model.EventAction> Enumerate(Guid targetId, ElementType type)
        {
            return EnumerateModel(() =>
            {
                // Guid is a value type, so this overload has no null check, unlike the name
                // overload.
                return EnumerateByEventAndJobNumber(targetId, type);
            });
        }

        /// <summary>
        /// w肵}Vɍsij\[XŘJ}hǂݎB
        /// </summary>
        /// <param name="targetId">eB</param>
        /// <returns>{}Vf[^</returns>
        IEnumerable<ZenvoNor.Model.EventAction> EnumerateByEventAndJobNumber(Guid targetId, ElementType type)
        {
            OperationTarget ot = Session.GetDao<OperationTarget>();
            // Each operation target matched by Identifier and type supplies an event and job
            // number pair. The actions stored under that pair are merged into this one list.
            List<ZenvoNor.Model.EventAction> result = new List<ZenvoNor.Model.EventAction>();

            // Target̎w肳ꂽIDƈvf[^O1sat       
            // ΏۃXgɃZbg          
            foreach (ZenvoNor.Model.OperationTarget item in ot.Enumerate(targetId, type))
            {
                foreach (ZenvoNor.Model.EventAction obj in ((Adapter.EventActionTableAdapters.TBL_EventActionTableAdapter)TableAdapter)
                   .EnumerateByEventAndJobNumber((item).EventNumber, (item).JobNumber))
                {
                    // Different targets can share the same pair, so the same action can come back
                    // more than once. For example, two targets both with event 3 and job 1 would
                    // otherwise add each of that pair's actions twice.
                    if (!IsContain(obj, result))
                    {
                        result.Add(obj);
                    }
                }
            }
            // The list keeps order of first appearance: targets in enumeration order, then actions
            // in adapter order.
            return result;
        }
        
        /// <summary>
        /// w肵}Vɍsij\[XŘJ}hǂݎB
        /// </summary>
        /// <param name="targetName">eB</param>
        /// <returns>{}Vf[^</returns>
        public IEnumerable<ZenvoNor.Model.EventAction> Enumerate(string targetName, ElementType type)
        {
            return EnumerateModel(() =>
            {
                // A null name fails here, inside the EnumerateModel delegate, before the
                // OperationTarget DAO is queried.
                Utility.ThrowNullException(Utility.GetMethodName(), targetName, "targetName");
                return EnumerateByEventAndJobNumberAndName(targetName, type);
            });
        }

        /// <summary>
        /// w肵}Vɍsij\[XŘJ}hǂݎB
        /// </summary>
        /// <param name="targetName">eB</param>
        /// <returns>{}Vf[^</returns>
        IEnumerable<ZenvoNor.Model.EventAction> EnumerateByEventAndJobNumberAndName(string targetName, ElementType type)
        {

            OperationTarget ot = Session.GetDao<OperationTarget>();
            List<ZenvoNor.Model.EventAction> result = new List<ZenvoNor.Model.EventAction>();

            // Target̎w肳ꂽNAMEƈvf[^O1sat       
            // ΏۃXgɃZbg
            foreach (ZenvoNor.Model.OperationTarget item in ot.Enumerate(targetName, type))
            {
                // This is the same merge as the Identifier version, except that targets are
                // matched by name. Every target with that name contributes its event and job pair.
                foreach (ZenvoNor.Model.EventAction obj in ((Adapter.EventActionTableAdapters.TBL_EventActionTableAdapter)TableAdapter)
                   .EnumerateByEventAndJobNumber((item).EventNumber, (item).JobNumber))
                {
                    if (!IsContain(obj, result))
                    {
                        result.Add(obj);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// ΏۃXgɎw肳ꂽ[OƓ̂̓o^H
        /// </summary>
        ///<param name="log">Ώۃ[O</param> 
        ///<param name="list">ΏۃXg</param>
        /// <returns>{}Vf[^</returns>
        bool IsContain(ZenvoNor.Model.EventAction log, List<ZenvoNor.Model.EventAction> list)
        {
            // This is a linear scan by Identifier alone, so building a list of n actions costs
            // about n squared comparisons, and other fields are never compared.
            foreach (ZenvoNor.Model.EventAction targetOperationLog in list)
            {
                if (log.Identifier == targetOperationLog.Identifier)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// w肵}Vɍsij\[XŘJ}hǂݎB
        /// </summary>
        /// <param name="targetId">eB</param>
        /// <returns>{}Vf[^</returns>
        public IEnumerable<ZenvoNor.Model.EventAction> Enumerate
            (Guid targetId, ElementType type, Guid baseId, SortOrder sortOrder, int count)
        {
            return EnumerateModel(() =>
            {
                // This paged path does not go through the OperationTarget matches. The adapter
                // takes the target Identifier, the type as its integer value, the base Identifier,
                // the sort order and the count.
                return EnumerateByEventAndJobNumber(targetId, type, baseId, sortOrder, count);
            });
        }

        /// <summary>
        /// w肵}Vɍsij\[XŘJ}hǂݎB
        /// </summary>
        /// <param name="targetId">eB</param>
        /// <returns>{}Vf[^</returns>
        IEnumerable<ZenvoNor.Model.EventAction> EnumerateByEventAndJobNumber
            (Guid targetId, ElementType type, Guid baseId, SortOrder sortOrder, int count)
        {
            Session.GetDao<OperationTarget>();
            List<ZenvoNor.Model.EventAction> result = new List<ZenvoNor.Model.EventAction>();

            // Target̎w肳ꂽIDƈvf[^O1sat       
            foreach (ZenvoNor.Model.EventAction item in ((Adapter.EventActionTableAdapters.TBL_EventActionTableAdapter)TableAdapter)
                .EnumerateTargetIdByEventAndJobNumber(targetId, (int)type, baseId, sortOrder, count))
            {
                // Repeated Identifiers from the adapter are dropped here, so the list can end up
                // shorter than count even when the adapter returned count rows.
                if (!IsContain(item, result))
                {
                    result.Add(item);
                }
            }

            // A count of zero or an empty list gives a new empty list.
            if (result.Count == 0 || count == 0)
            {
                return new List<ZenvoNor.Model.EventAction>();
            }
            else if (result.Count >= count)
            {
                // With count 5 and 8 distinct actions, the first 5 are returned; with count 5 and
                // 3 actions, the else branch returns a copy of all 3. A negative count passes the
                // check above, and GetRange then throws ArgumentOutOfRangeException.
                return result.GetRange(0, count);
            }
            else
            {
                return result.GetRange(0, result.Count);
            }
        }

        /// <summary>
        /// w肵}Vɍsij\[XŘJ}hǂݎB
        /// </summary>
        /// <param name="targetName">eB</param>
        /// <returns>{}Vf[^</returns>
        public IEnumerable<ZenvoNor.Model.EventAction> Enumerate(string targetName, ElementType type, Guid baseId, SortOrder sortOrder, int count)
        {
            return EnumerateModel(() =>
            {
                // This is the same null guard as the unpaged name overload. The adapter then
                // matches by name with the same base Identifier, sort order and count.
                Utility.ThrowNullException(Utility.GetMethodName(), targetName, "targetName");
                return EnumerateByEventAndJobNumberAndName(targetName, type, baseId, sortOrder, count);
            });
        }

        /// <summary>
        /// w肵}Vɍsij\[XŘJ}hǂݎB
        /// </summary>
        /// <param name="targetName">eB</param>
        /// <returns>{}Vf[^</returns>
        IEnumerable<ZenvoNor.Model.EventAction> EnumerateByEventAndJobNumberAndName(string targetName, ElementType type
            , Guid baseId, SortOrder sortOrder, int count)
        {
            Session.GetDao<OperationTarget>();
            List<ZenvoNor.Model.EventAction> result = new List<ZenvoNor.Model.EventAction>();

            // Target̎w肳ꂽNAMEƈvf[^O1sat       
            foreach (ZenvoNor.Model.EventAction item in ((Adapter.EventActionTableAdapters.TBL_EventActionTableAdapter)TableAdapter)
                .EnumerateTargetNameByEventAndJobNumber(targetName, (int)type, baseId, sortOrder, count))
            {
                if (!IsContain(item, result))
                {
                    result.Add(item);
                }
            }

            // Trimming matches the Identifier version: a zero count or no rows gives an empty
            // list, otherwise at most count actions are returned in adapter order.
            if (result.Count == 0 || count == 0)
            {
                return new List<ZenvoNor.Model.EventAction>();
            }
            else if (result.Count >= count)
            {
                return result.GetRange(0, count);
            }
            else
            {
                return result.GetRange(0, result.Count);
            }
        }

        /// <summary>
        /// Finds the event action by job index and job sub index.
        /// </summary>
        /// <param name="jobIndexNumber">W쐬C}v</param>
        /// <param name="JobSubIndexNumber">WC}vuURC}v</param>
        public ZenvoNor.Model.EventAction Find(int jobIndexNumber, int JobSubIndexNumber)
        {
            return ReadModel(() =>
            {
                // Returns the single action for this job index and sub index pair, as the
                // adapter's Find yields it.
                return ((Adapter.EventActionTableAdapters.TBL_EventActionTableAdapter)TableAdapter)
                           .Find(jobIndexNumber, JobSubIndexNumber);
            });
        }
    }
}
