/*
 * Gives data access to event history records inside one Transaction session. Most methods cast the
 * inherited TableAdapter to the event history table adapter and hand a delegate to base-class
 * wrappers such as EnumerateModel, ReadModel, GetType and ModifyModel. Time-window queries take
 * the current UTC time as the upper bound and derive the lower one with Utility.DatesBackTo.
 * Target-based lookups go through the OperationTarget DAO or target-joined adapter queries, and
 * they drop rows whose Identifier was already collected. Two methods build SQL themselves: one
 * reads an error view and maps its prefixed columns with the two private reader helpers, and the
 * other pages a condition's result with ROW_NUMBER.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Text;
using Adapter = ZenvoNor.ConfigurationManagement.Adapter;
using Condition = ZenvoNor.ConfigurationManagement.Condition.Core;
using Model = ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Dao
{
    /// <summary>
    /// Class for operating the event history.
    /// </summary>
    [UpdateDate(true)]
    public class EventHistory : Element<Model.EventHistory>
    {
        /// <summary>
        /// Binds the DAO to the given session and asks that session for the event history table
        /// adapter. Every query below casts TableAdapter back to TBL_EventHistoryTableAdapter, so
        /// the adapter stored here has to be of that type or those casts throw
        /// InvalidCastException.
        /// </summary>
        internal EventHistory( Transaction session ) : base( session )
        {
            TableAdapter = session.GetAdapter<
                Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter>();
        }

        /// <summary>
        /// Deletes the history row together with the event actions that belong to it. The actions
        /// that EventAction.Enumerate finds for this model are removed one by one inside
        /// ModifyModel, and only after that does base.Delete remove the history row itself.
        /// </summary>
        public override void Delete( Model.EventHistory model )
        {
            // A null model is rejected before any action is looked up, because the enumeration
            // below needs it.
            Utility.ThrowNullException( Utility.GetMethodName(), model, "model" );
            ModifyModel( delegate
            {
                // The EventAction DAO is taken from the same session, so its deletes run in the
                // same session as the base.Delete that follows.
                EventAction eventAction = Session.GetDao<EventAction>();
                foreach ( Model.EventAction action in eventAction.Enumerate( model ) )
                {
                    eventAction.Delete( action );
                }
            } );

            // Runs after the action loop. When the model has no actions, the loop does nothing and
            // only this delete takes place.
            base.Delete( model );
        }

        /// <summary>
        /// Enumerates the Timespan model.
        /// </summary>
        /// <param name="timeSpan">The timespan to condsider.</param>
        /// <returns>Enumerable of acceptdate.</returns>
        public IEnumerable<Model.EventHistory> EnumerateByAcceptDate( TimeSpan timeSpan )
        {
            // Both bounds are computed once here, in UTC, before the delegate is built, so the
            // window is fixed at call time. The adapter receives the current time as its first
            // argument and the earlier bound from Utility.DatesBackTo as its second, the same
            // order the explicit-bounds overload uses for maxDateTime and minDateTime.
            DateTime nowDateTime = System.DateTime.UtcNow;
            DateTime pastDateTime = Utility.DatesBackTo( nowDateTime, timeSpan );
            return EnumerateModel<Model.EventHistory>( delegate
            {
                return
                    ((Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter) TableAdapter).
                    EnumerateByAcceptDate( nowDateTime, pastDateTime );
            } );
        }

        /// <summary>
        /// Enumerates by declared timespan and count.
        /// </summary>
        /// <param name="timeSpan">The timespan to consider.</param>
        /// <param name="count">The number of count.</param>
        /// <returns>Returns the enumerable of accept date.</returns>
        public IEnumerable<Model.EventHistory> EnumerateByAcceptDate( TimeSpan? timeSpan, int count )
        {
            // A null span means no time limit, and only count restricts the rows. With a span, the
            // same window as the single-argument overload is computed and count is passed along
            // with it.
            if (!timeSpan.HasValue)
            {
                return EnumerateModel<Model.EventHistory>(delegate
                                                              {
                                                                  return
                                                                      ((Adapter.EventHistoryTableAdapters.
                                                                          TBL_EventHistoryTableAdapter)TableAdapter).
                                                                      EnumerateByAcceptDate(count);
                                                              });
            }
            DateTime nowDateTime = System.DateTime.UtcNow;
            // Reached only when timeSpan has a value, so timeSpan.Value cannot throw here.
            DateTime pastDateTime = Utility.DatesBackTo(nowDateTime, timeSpan.Value);
            return EnumerateModel<Model.EventHistory>(delegate
                                                          {
                                                              return
                                                                  ((Adapter.EventHistoryTableAdapters.
                                                                      TBL_EventHistoryTableAdapter)TableAdapter).
                                                                  EnumerateByAcceptDate(nowDateTime, pastDateTime, count);
                                                          });
        }

        /// <summary>
        /// Enumerates models by timespan.
        /// </summary>
        /// <param name="timeSpan">For time span.</param>
        /// <returns>Returns the enumerable models.</returns>
        public IEnumerable<Model.EventHistory> EnumerateByJobUpdateDate( TimeSpan timeSpan )
        {
            // Uses the same windowing as EnumerateByAcceptDate, but the adapter query filters on
            // the job update date instead of the accept date.
            DateTime nowDateTime = System.DateTime.UtcNow;
            DateTime pastDateTime = Utility.DatesBackTo( nowDateTime, timeSpan );
            return EnumerateModel<Model.EventHistory>( delegate
            {
                return
                    ((Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter) TableAdapter).
                    EnumerateByJobUpdateDate( nowDateTime, pastDateTime );
            } );
        }

        /// <summary>
        /// Enumerates by job update date.
        /// </summary>
        /// <param name="timeSpan"> The timespan. </param>
        /// <param name="count"> Number of counts.</param>
        /// <returns> </returns>
        public IEnumerable<Model.EventHistory> EnumerateByJobUpdateDate( TimeSpan? timeSpan, int count )
        {
            // Mirrors the nullable-span accept-date overload. A null span gives a count-only
            // query; otherwise a fixed window from now back by the span is used together with the
            // count.
            if (!timeSpan.HasValue)
            {
                return EnumerateModel<Model.EventHistory>(delegate
                                                              {
                                                                  return
                                                                      ((Adapter.EventHistoryTableAdapters.
                                                                          TBL_EventHistoryTableAdapter)TableAdapter).
                                                                      EnumerateByJobUpdateDate(count);
                                                              });
            }
            DateTime nowDateTime = System.DateTime.UtcNow;
            // Only a non-null span gets this far, so reading timeSpan.Value cannot throw.
            DateTime pastDateTime = Utility.DatesBackTo(nowDateTime, timeSpan.Value);
            return EnumerateModel<Model.EventHistory>(delegate
                                                          {
                                                              return
                                                                  ((Adapter.EventHistoryTableAdapters.
                                                                      TBL_EventHistoryTableAdapter)TableAdapter).
                                                                  EnumerateByJobUpdateDate(nowDateTime, pastDateTime, count);
                                                          });
        }

        /// <summary>
        /// Gets the current number of counts.
        /// </summary>
        /// <returns> Returns the total number of count. </returns>
        public int GetCount()
        {
            // Counts every row of TBL_EventHistory through Utility.GetRecordCount, which is given
            // the table name as a string. That name has to stay in step with the real table.
            // GetType is the base wrapper used here for a non-model result.
            return GetType( delegate
            {
                return Utility.GetRecordCount( Session, "TBL_EventHistory" );
            } );
        }

        /// <summary>
        /// Enumerates by event number.
        /// </summary>
        /// <param name="number"> The event number.</param>
        /// <returns> </returns>
        public IEnumerable<Model.EventHistory> EnumerateByEventNumber( string number )
        {
            // Only null is rejected. An empty string still goes to the adapter query.
            Utility.ThrowNullException( Utility.GetMethodName(), number, "number" );
            return EnumerateModel<Model.EventHistory>( delegate
            {
                return
                    ((Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter) TableAdapter).
                    EnumerateByEventNumber( number );
            } );
        }

        /// <summary>
        /// Enumerates by job number.
        /// </summary>
        /// <param name="number">The job number.</param>
        /// <returns>For job number.</returns>
        public IEnumerable<Model.EventHistory> EnumerateByJobNumber( string number )
        {
            // Like EnumerateByEventNumber, only null is rejected before the adapter query on the
            // job number runs.
            Utility.ThrowNullException( Utility.GetMethodName(), number, "number" );
            return EnumerateModel<Model.EventHistory>( delegate
            {
                return
                    ((Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter) TableAdapter).
                    EnumerateByJobNumber( number );
            } );
        }

        /// <summary>
        /// Enumerate with condition.
        /// </summary>
        /// <param name="count"> Count number to enumerate.</param>
        /// <returns> Returns the enumeratable models. </returns>
        public IEnumerable<Model.EventHistory> EnumerateBeyond( int count )
        {
            // Passes count straight to the adapter's EnumerateBeyond query; the value is not
            // checked here.
            return EnumerateModel<Model.EventHistory>( delegate
            {
                return
                    ((Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter) TableAdapter).EnumerateBeyond(
                        count );
            } );
        }

        /// <summary>
        /// Enumerates Guid list.
        /// </summary>
        /// <returns> Returns empty when no item is found. </returns>
        public IEnumerable<Guid> EnumerateIdentifier()
        {
            // Returns identifiers rather than models. It therefore uses EnumerateType<Guid> and
            // reads the table named TBL_EventHistory through Utility instead of through the
            // adapter.
            return EnumerateType<Guid>( delegate
            {
                return
                    Utility.EnumerateIdentifier( Session, "TBL_EventHistory" );
            } );
        }

        /// <summary>
        /// Enumerates by accept date.
        /// </summary>
        /// <param name="maxDateTime"> The maximum date. </param>
        /// <param name="minDateTime"> The minimum date.</param>
        /// <param name="type"> The sort type.</param>
        /// <returns></returns>
        public IEnumerable<Model.EventHistory> EnumerateByAcceptDate( 
            DateTime maxDateTime, DateTime minDateTime, SortOrder type )
        {
            // The caller supplies both bounds here. maxDateTime is passed first and minDateTime
            // second, which matches the order the window overloads use for now and the past bound.
            // The sort order goes through unchanged.
            return EnumerateModel<Model.EventHistory>( delegate
            {
                return
                    ((Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter) TableAdapter).
                    EnumerateByAcceptDate( maxDateTime, minDateTime, type );
            } );
        }

        /// <summary>
        /// Enumerates by job update date.
        /// </summary>
        /// <param name="maxDateTime">The maximum date.</param>
        /// <param name="minDateTime">The minimum date.</param>
        /// <param name="type">The sort type.</param>
        /// <returns>Enumerable of model.</returns>
        public IEnumerable<Model.EventHistory> EnumerateByJobUpdateDate(
            DateTime maxDateTime, DateTime minDateTime, SortOrder type )
        {
            // Explicit-bounds counterpart of the job update date window query, using the caller's
            // sort order.
            return EnumerateModel<Model.EventHistory>( delegate
            {
                return
                    ((Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter) TableAdapter).
                    EnumerateByJobUpdateDate( maxDateTime, minDateTime, type );
            } );
        }

        /// <summary>
        /// Enumerates every Job. There is no time restriction.
        /// </summary>
        /// <returns>Return enumirable of models.</returns>
        public IEnumerable<Model.EventHistory> EnumerateJob()
        {
            // No window or count is applied, so the result can be every row the adapter's job
            // query returns.
            return EnumerateModel<Model.EventHistory>( delegate
            {
                return
                    ((Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter) TableAdapter).EnumerateJob();
            } );
        }

        /// <summary>
        /// Reads the event history by event type and event index.
        /// </summary>
        /// <param name="eventType">The event type.</param>
        /// <param name="eventIndex">The event index.</param>
        /// <returns>The model that meets the condition.</returns>
        public Model.EventHistory Read( EventHistoryNumberType eventType, int eventIndex )
        {
            // The enum is cast to its int value for the adapter, which looks up the row by that
            // value and the event index. ReadModel returns the single matching model.
            return ReadModel<Model.EventHistory>( delegate
            {
                return
                    ((Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter) TableAdapter).
                    Read( (int) eventType, eventIndex );
            } );
        }

        /// <summary>
        /// Enumerate By TargetId for Power Distribution Tab.
        /// </summary>
        /// <param name="targetId">TargetId </param>
        /// <param name="type">ElementType.</param>
        /// <returns>Model.EventHistory enumerable</returns>
        public IEnumerable<Model.EventHistory> Enumerate( Guid targetId, ElementType type )
        {
            // The private helper does the work and is wrapped in EnumerateModel like the adapter
            // queries. The helper returns a fully built list rather than a lazily evaluated
            // sequence.
            return EnumerateModel<Model.EventHistory>( delegate
            {
                return EnumerateByEventAndJobNumber( targetId, type );
            } );
        }

        /// <summary>
        /// Collects history rows for every operation target that matches the target id and element
        /// type. For each target, the adapter returns rows sharing its event number and job number,
        /// and a row is kept only if no row with the same Identifier is already in the list. For
        /// example, if targets A and B both resolve to rows H1 and H2, A adds H1 and H2 and B adds
        /// nothing, giving [H1, H2]. Order follows the targets first, then the adapter's order
        /// within each target.
        /// </summary>
        private IEnumerable<Model.EventHistory> EnumerateByEventAndJobNumber( Guid targetId, ElementType type ) 
        {
            OperationTarget operationTargetDao = Session.GetDao<OperationTarget>();
            List<Model.EventHistory> logList = new List<Model.EventHistory>();
            foreach ( Model.OperationTarget opTarget in operationTargetDao.Enumerate( targetId, type ) )
            {
                foreach ( Model.EventHistory log in
                    ((Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter) TableAdapter).
                    EnumerateByEventAndJobNumber( opTarget.EventNumber, opTarget.JobNumber ) )
                {
                    // IsContain scans the whole list on each call, so this dedupe takes time that
                    // grows with the square of the number of collected rows.
                    if ( !IsContain( log, logList ) )
                    {
                        logList.Add( log );
                    }
                }
            }
            // When no target matches, the loops never run and an empty list comes back, never
            // null.
            return logList;
        }

        /// <summary>
        /// Enumerate By TargetName for Power Distribution Tab.
        /// </summary>
        /// <param name="targetName">TargetName</param>
        /// <param name="type">ElementType.</param> 
        /// <returns>Model.EventHistory enumerable</returns>
        public IEnumerable<Model.EventHistory> Enumerate( string targetName, ElementType type )
        {
            // The null check sits inside the delegate. It therefore runs only when EnumerateModel
            // invokes the delegate, not at the moment Enumerate is entered.
            return EnumerateModel<Model.EventHistory>( delegate
            {
                Utility.ThrowNullException( Utility.GetMethodName(), targetName, "targetName" );
                return EnumerateByEventAndJobNumberAndName( targetName, type );
            } );
        }

        /// <summary>
        /// Uses the same collection and Identifier-based dedupe as the target-id helper, except
        /// that operation targets are looked up by name and element type.
        /// </summary>
        private IEnumerable<Model.EventHistory> EnumerateByEventAndJobNumberAndName( 
            string targetName, ElementType type ) 
        {
            OperationTarget operationTargetDao = Session.GetDao<OperationTarget>();
            List<Model.EventHistory> logList = new List<Model.EventHistory>();
            foreach ( Model.OperationTarget opTarget in operationTargetDao.Enumerate( targetName, type ) )
            {
                foreach ( Model.EventHistory log in
                    ((Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter) TableAdapter).
                    EnumerateByEventAndJobNumber( opTarget.EventNumber, opTarget.JobNumber ) )
                {
                    if ( !IsContain( log, logList ) )
                    {
                        logList.Add( log );
                    }
                }
            }
            return logList;
        }
     
        /// <summary>
        /// Checks List<Model.EventHistory> contains.
        /// </summary>
        /// <param name="log">The Model.EventHistory log.</param>
        /// <param name="list">The List<Model.EventHistory list./></param>
        /// <returns>it returns ture or false.</returns>
        private bool IsContain( Model.EventHistory log, List<Model.EventHistory> list )
        {
            foreach ( Model.EventHistory eHistory in list )
            {
                if ( log.Identifier == eHistory.Identifier )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Enumerate By TargetId and Count and SortOrder for Power Distribution Tab.
        /// </summary>
        /// <param name="targetId">TargetId </param>
        /// <param name="type">ElementType.</param>
        /// <param name="baseId">Base Id</param>
        /// <param name="sortOrder">Base Id</param>
        /// <param name="count">Base count</param>
        /// <returns>Model.EventHistory enumerable</returns>
        public IEnumerable<Model.EventHistory> Enumerate( Guid targetId,
            ElementType type, Guid baseId, SortOrder sortOrder ,int count)
        {
            // Paged, sorted variant. The target, base id, sort order and count all go to one
            // adapter query, and the helper then dedupes and trims the result.
            return EnumerateModel<Model.EventHistory>( delegate
            {
                return EnumerateByEventAndJobNumber( targetId, type, baseId, sortOrder, count );
            } );
        }

        /// <summary>
        /// Unlike the unpaged helper, this one lets the adapter resolve the target itself, passing
        /// type as its int value. The returned rows are deduped by Identifier in the order
        /// received, keeping the first of each.
        /// </summary>
        private IEnumerable<Model.EventHistory> EnumerateByEventAndJobNumber( Guid targetId,
            ElementType type, Guid baseId, SortOrder sortOrder, int count) 
        {
            OperationTarget operationTargetDao = Session.GetDao<OperationTarget>();

            List<Model.EventHistory> enumerateHistoryList = new List<Model.EventHistory>();
            foreach ( Model.EventHistory eventHistory in
                ((Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter) TableAdapter).
                    EnumerateTargetIdByEventAndJobNumber( targetId, (int)type, baseId, sortOrder, count) )
            {
                if ( !IsContain( eventHistory, enumerateHistoryList ) )
                {
                    enumerateHistoryList.Add( eventHistory );
                }
            }
            // Trims the deduped list to at most count rows. For example, if the adapter returns 7
            // rows and 2 of them share an Identifier, 6 remain: count 5 gives the first 5, count
            // 10 gives all 6, and count 0 gives an empty list. When rows remain, a negative count
            // passes the second test and makes GetRange throw ArgumentOutOfRangeException.
            if ( enumerateHistoryList.Count == 0 || count == 0 )
                return new List<Model.EventHistory>();
            else if ( enumerateHistoryList.Count >= count )
                return enumerateHistoryList.GetRange( 0, count );
            else
                return enumerateHistoryList.GetRange( 0, enumerateHistoryList.Count );
        }

        /// <summary>
        /// Enumerate By TargetName and Count and SortOrder for Power Distribution Tab.
        /// </summary>
        /// <param name="targetName">TargetName </param>
        /// <param name="type">ElementType.</param>
        /// <param name="baseId">Base Id</param>
        /// <param name="sortOrder">Base Id</param>
        /// <param name="count">Base count</param>
        /// <returns>Model.EventHistory enumerable</returns>
        public IEnumerable<Model.EventHistory> Enumerate( string targetName,
            ElementType type, Guid baseId, SortOrder sortOrder, int count )
        {
            // Name-based paged variant. As in the unpaged name overload, the null check on
            // targetName runs inside the delegate.
            return EnumerateModel<Model.EventHistory>( delegate
            {
                Utility.ThrowNullException(Utility.GetMethodName(), targetName, "targetName");
                return EnumerateByEventAndJobNumberAndName(targetName, type, baseId, sortOrder, count);
            } );
        }

        /// <summary>
        /// Uses the same dedupe-and-trim steps as the paged target-id helper, with the adapter
        /// resolving targets by name instead of by id.
        /// </summary>
        private IEnumerable<Model.EventHistory> EnumerateByEventAndJobNumberAndName( string targetName, 
            ElementType type, Guid baseId, SortOrder sortOrder, int count )
        {
            OperationTarget operationTargetDao = Session.GetDao<OperationTarget>();

            List<Model.EventHistory> enumerateHistoryList = new List<Model.EventHistory>();
            foreach ( Model.EventHistory eventHistory in
                ((Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter) TableAdapter).
                    EnumerateTargetNameByEventAndJobNumber( targetName, (int)type, baseId, sortOrder, count ) )
            {
                if ( !IsContain( eventHistory, enumerateHistoryList ) )
                {
                    enumerateHistoryList.Add( eventHistory );
                }
            }
            // Follows the same trimming rule as the target-id helper. An empty list or a count of
            // 0 gives an empty list; otherwise at most the first count rows are returned.
            if ( enumerateHistoryList.Count == 0 || count == 0 )
                return new List<Model.EventHistory>();
            else if ( enumerateHistoryList.Count >= count )
                return enumerateHistoryList.GetRange( 0, count );
            else
                return enumerateHistoryList.GetRange( 0, enumerateHistoryList.Count );
        }

        /// <summary>
        /// Enumerates by timespan and count and targetInformationList.
        /// </summary>
        /// <param name="timeSpan">The Timespan.</param>
        /// <param name="count">The count.</param>
        /// <param name="targetInformationList">The targetInformationList.</param>
        /// <returns>Event History , event history topic.</returns>
        public IEnumerable<Model.EventHistory> EnumerateByAcceptDate( 
            TimeSpan? timeSpan, int count, List<string> targetInformationList)
        {
            //<<limit=, timespan=>>
            if ( !timeSpan.HasValue && (targetInformationList == null || targetInformationList.Count == 0))
            {
                // Picks one of four adapter queries based on whether a span is given and whether
                // the target information list has entries. A null list and an empty list are
                // treated alike, so an empty list never reaches the adapter as a filter.
                return EnumerateModel(delegate
                                          {
                                              return
                                                  ((Adapter.EventHistoryTableAdapters.
                                                       TBL_EventHistoryTableAdapter)TableAdapter).
                                                  EnumerateByAcceptDate(count);
                                          });
            }
            // Without a span, this branch is reached only when the list has at least one entry,
            // because the null-or-empty case returned above. Rows are limited by count and
            // filtered by the list.
            if (!timeSpan.HasValue && targetInformationList != null)
            {
                return EnumerateModel(delegate
                                          {
                                              return
                                                  ((Adapter.EventHistoryTableAdapters.
                                                      TBL_EventHistoryTableAdapter)TableAdapter).
                                                  EnumerateByAcceptDate(count, targetInformationList);
                                          });
            }

            // With a span and no list entries, the same now-to-past window as the other overloads
            // is used together with count.
            if ( timeSpan.HasValue )
            {
                if ( targetInformationList == null || targetInformationList.Count == 0 )
                {
                    //<limit=10, timespan>
                    DateTime nowDateTime = System.DateTime.UtcNow;
                    DateTime pastDateTime = Utility.DatesBackTo(nowDateTime, timeSpan.Value);
                    return EnumerateModel(delegate
                                              {
                                                  return
                                                      ((Adapter.EventHistoryTableAdapters.
                                                          TBL_EventHistoryTableAdapter)TableAdapter).
                                                      EnumerateByAcceptDate(nowDateTime, pastDateTime, count);
                                              });

                }
            }
            //<<limit=10, timespan=1d>>
            DateTime nowDateTime1 = System.DateTime.UtcNow;
            // Reached only when timeSpan has a value and the list is non-empty, because every case
            // without a span returned in one of the first two branches. timeSpan.Value therefore
            // cannot throw here.
            DateTime pastDateTime1 = Utility.DatesBackTo(nowDateTime1, timeSpan.Value);
            return EnumerateModel(delegate
                                      {
                                          return
                                              ((Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter)
                                               TableAdapter).
                                                  EnumerateByAcceptDate(nowDateTime1, pastDateTime1, count,
                                                                        targetInformationList);
                                      });
        }

        /// <summary>
        /// Gets the number of operations from past to present.
        /// </summary>
        /// <param name="days">
        /// A number that indicates the range of past days.
        /// </param>
        /// <returns>It is the number of operations.</returns>
        public int GetPastCount( int days )
        {
            // Hands the counting to Utility.GetPastCount, naming the table and the AcceptDate
            // column. days is passed through without any check.
            return GetType( delegate
            {
                return Utility.GetPastCount( Session, days, "TBL_EventHistory", "AcceptDate" );
            } );
        }

        /// <summary>
        /// Enumerates Latest event history Job names.
        /// </summary>
        /// <param name="timeSpan">The timespan.</param>
        /// <param name="count">The count.</param>
        /// <param name="targetInformationList">The targetInformationList.</param>
        /// <returns> Event History Job.</returns>
        public IEnumerable<Model.EventHistory> EnumerateLatestJob( TimeSpan? timeSpan, int count, List<string> targetInformationList )
        {
            //<<limit=, timespan=>>
            if ( !timeSpan.HasValue && (targetInformationList == null || targetInformationList.Count == 0) )
            {
                // Makes the same four-way choice as the list overload of EnumerateByAcceptDate,
                // calling the adapter's EnumerateLatestJob queries in place of the accept date
                // ones.
                return EnumerateModel(delegate
                {
                    return
                        ((Adapter.EventHistoryTableAdapters.
                             TBL_EventHistoryTableAdapter)TableAdapter).
                            EnumerateLatestJob(count);
                });
            }
            // Without a span, this branch is reached only with a non-empty list, since the
            // null-or-empty case returned just above.
            if (!timeSpan.HasValue && targetInformationList != null )
            {
                return EnumerateModel(delegate
                {
                    return
                        ((Adapter.EventHistoryTableAdapters.
                            TBL_EventHistoryTableAdapter)TableAdapter).
                            EnumerateLatestJob(count, targetInformationList);
                });
            }

            if ( timeSpan.HasValue )
            {
                if ( targetInformationList == null || targetInformationList.Count==0 )
                {
                    //<limit=10, timespan>
                    DateTime nowDateTime = System.DateTime.UtcNow;
                    DateTime pastDateTime = Utility.DatesBackTo(nowDateTime, timeSpan.Value);
                    return EnumerateModel(delegate
                    {
                        return
                            ((Adapter.EventHistoryTableAdapters.
                                TBL_EventHistoryTableAdapter)TableAdapter).
                                EnumerateLatestJob(nowDateTime, pastDateTime, count);
                    });

                }
            }
            //<<limit=10, timespan=1d>>
            DateTime nowDateTime1 = System.DateTime.UtcNow;
            // As in EnumerateByAcceptDate, this line is reached only with a span and a non-empty
            // list, so timeSpan.Value cannot throw.
            DateTime pastDateTime1 = Utility.DatesBackTo(nowDateTime1, timeSpan.Value);
            return EnumerateModel(delegate
            {
                return
                    ((Adapter.EventHistoryTableAdapters.TBL_EventHistoryTableAdapter)
                     TableAdapter).
                        EnumerateLatestJob(nowDateTime1, pastDateTime1, count, targetInformationList);
            });
        }

        /// <summary>
        /// The Obtains the transferred model of EventHistory according to condition of target identifier
        /// and operation Type.
        /// </summary>
        /// <param name="targetId"> Indicates target Id.</param>
        /// <param name="changedErrorStatus"> Indicates ChangedErrorStatus.</param>
        /// <returns> Returns models of EventHistory that meet the condition.</returns>
        public IEnumerable<Model.EventHistory> EnumerateByChangeErrorEventHistory(Guid targetId, 
            StatusType changedErrorStatus)
        {
            // Any SqlException raised while building or reading the query is rethrown as a
            // DataAccessException carrying the method name, the SQL error number and the message.
            // Other exceptions pass through unchanged.
            try
            {
                Utility.ThrowNullException(Utility.GetMethodName(), targetId, "targetId");
                
                // Omit the process at the bits that is not including in ExecuteStatus or HardwareStatus
                StatusType changedErrorStatusTmp = changedErrorStatus & (StatusType.Execute | StatusType.Hardware);

                // It validates whether there is it in changedErrorStatusTmp.
                StatusType targetExecuteOrHardwareError = 0;

                // Collects the results of every pass in one list, which is returned after the
                // loop.
                List<Model.EventHistory> eventHisotryAll = new List<Model.EventHistory>();
                // The status is first masked down to its Execute and Hardware bits, so no other
                // bit can start a pass. Each pass takes one of those flags out of the masked set,
                // Execute before Hardware, and clears it with XOR so the loop ends once both are
                // handled. With both flags set there are two passes; with only Hardware there is
                // one.
                while (changedErrorStatusTmp != 0)
                {
                    if ((changedErrorStatusTmp & StatusType.Execute) == StatusType.Execute)
                    {
                        targetExecuteOrHardwareError = StatusType.Execute;
                        changedErrorStatusTmp ^= StatusType.Execute;
                    }
                    else if((changedErrorStatusTmp & StatusType.Hardware) == StatusType.Hardware)
                    {
                        targetExecuteOrHardwareError = StatusType.Hardware;
                        changedErrorStatusTmp ^= StatusType.Hardware;
                    }
                    else
                    {
                        break;
                    }

                    // The query text is the same in every pass; only the row filtering below
                    // depends on the flag being processed, so with two passes the view is read
                    // twice. targetId is bound as a parameter. Rows come newest first by operation
                    // target update date, then by occurrence date.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("SELECT * FROM VIEW_FINDERROREVENTHISTORY ");
                    sb.AppendFormat("WHERE OT_TargetId = @targetId ");
                    sb.AppendFormat("ORDER BY OT_LastUpdateDate DESC, EH_OccurredDate DESC");

                    using ( SqlCommand command = Utility.CreateQuery( Session ) )
                    {
                        command.CommandText = sb.ToString();
                        command.Parameters.AddWithValue( "@targetId", targetId );
                        using ( SqlDataReader reader = Utility.ExecuteReader( command ) )
                        {
                            // Scans rows newest first. A row is skipped when
                            // Utility.HasTargetStatusType says its ChangedStatusType lacks this
                            // pass's flag. In an Execute pass, the first remaining row whose
                            // ExecuteStatus is not Normal ends the scan; in a Hardware pass, the
                            // first whose HardwareStatus is neither Unknown nor Normal does. Each
                            // pass thus collects the recent run of rows before the first one still
                            // failing. For example, rows R1 Normal, R2 Normal, R3 failed, R4
                            // Normal give R1 and R2.
                            while ( reader.Read() )
                            {
                                // Make model of operationTarget
                                Model.OperationTarget operationTarget = ReaderToOperationTarget( reader );

                                //It is good to continue when it is not searched for the status
                                if (!Utility.HasTargetStatusType(operationTarget.ChangedStatusType, targetExecuteOrHardwareError))
                                    continue;

                                // In any pass, targetExecuteOrHardwareError holds exactly one of
                                // the two flags, so only one of these branches applies.
                                if (Utility.HasTargetStatusType(targetExecuteOrHardwareError, StatusType.Execute))
                                {
                                    //Ignore when failure ExecuteStatus persists. (none Error)
                                    if (operationTarget.ExecuteStatus != ExecuteStatus.Normal)
                                        break;
                                }
                                else if (Utility.HasTargetStatusType(targetExecuteOrHardwareError, StatusType.Hardware))
                                {
                                    //Ignore when failure HardwareStatus persists. (Except Unknown and Normal)
                                    if (operationTarget.HardwareStatus != HardwareStatus.Unknown
                                        && operationTarget.HardwareStatus != HardwareStatus.Normal)
                                        break;
                                }

                                // Make model of eventHistory
                                Model.EventHistory eventHistory = ReaderToEventHistory( reader );
                                // Both passes add to one list, with Execute rows first and no
                                // dedupe, so a row that qualifies in both passes appears twice.
                                eventHisotryAll.Add(eventHistory);
                            }
                        }
                    }

                }

                // The list is empty when changedErrorStatus had neither the Execute nor the
                // Hardware bit, because the loop then never runs.
                return eventHisotryAll;

            }
            catch ( SqlException se )
            {
                throw new DataAccessException( Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW,
                    se, se.Number, se.Message );
            }
        }

        /// <summary>
        /// Enumerates EventHistory data by targetId.
        /// </summary>
        /// <param name="count">The count.</param>
        /// <param name="targetId">The targetId.</param>
        /// <returns> Event History.</returns>
        public IEnumerable<Model.EventHistory> EnumerateByTargetId( Guid targetId, int count)
        {
            return EnumerateModel(delegate
             {
                 return
                     ((Adapter.EventHistoryTableAdapters.
                         TBL_EventHistoryTableAdapter)TableAdapter).
                         EnumerateByTargetId(targetId, count);
             });
        }

        /// <summary>
        ///  Read an OperationTarget from the provided query reader.
        ///  </summary>
        /// <param name="reader">The reader with the data.</param>
        /// <returns> Returns the model with the data from the reader.</returns>
        private Model.OperationTarget ReaderToOperationTarget( SqlDataReader reader )
        {
            // Maps the OT_-prefixed columns of the current view row onto a new operation target.
            // Each column is found by name and copied only when it is not DBNull, so a null column
            // leaves the model's default value. GetOrdinal throws IndexOutOfRangeException if the
            // view lacks a named column.
            Model.OperationTarget model = new Model.OperationTarget();

            int ordinal = 0;


            ordinal = reader.GetOrdinal( "OT_Identifier" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.Identifier = reader.GetGuid( ordinal );
            }
            ordinal = reader.GetOrdinal( "OT_EventNumber" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.EventNumber = reader.GetString( ordinal );
            }
            ordinal = reader.GetOrdinal( "OT_JobNumber" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.JobNumber = reader.GetString( ordinal );
            }
            ordinal = reader.GetOrdinal( "OT_TargetId" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.TargetId = reader.GetGuid( ordinal );
            }
            ordinal = reader.GetOrdinal( "OT_TargetInformation" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.TargetInformation = reader.GetString( ordinal );
            }
            ordinal = reader.GetOrdinal( "OT_TargetType" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                // Enum.ToObject converts the stored int without checking that it is a defined
                // member, so unknown values pass through unchanged.
                model.TargetType = (ElementType) Enum.ToObject( typeof ( ElementType ), reader.GetInt32( ordinal ) );
            }
            ordinal = reader.GetOrdinal( "OT_ExecuteStatus" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.ExecuteStatus = (ExecuteStatus) Enum.ToObject( typeof ( ExecuteStatus ), reader.GetInt32( ordinal ) );
            }
            ordinal = reader.GetOrdinal( "OT_HardwareStatus" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.HardwareStatus = (HardwareStatus) Enum.ToObject( typeof ( HardwareStatus ), reader.GetInt32( ordinal ) );
            }
            ordinal = reader.GetOrdinal("OT_ChangedStatusType");
            if (!reader.IsDBNull(ordinal))
            {
                model.ChangedStatusType = (StatusType)Enum.ToObject(typeof(StatusType), reader.GetInt32(ordinal));
            }
            return model;
        }

        /// <summary>
        /// Read a model from the provided query reader.
        /// </summary>
        /// <param name="reader">The reader with the data.</param>
        /// <returns> The models with the data from the reader.</returns>
        private Model.EventHistory ReaderToEventHistory( SqlDataReader reader ) 
        {
            // Maps the EH_-prefixed columns of the same row onto a new event history model. It
            // uses the same name lookup and DBNull rule as ReaderToOperationTarget, so a null
            // column leaves the model's default value.
            Model.EventHistory model = new Model.EventHistory();

            int ordinal = 0;

            ordinal = reader.GetOrdinal( "EH_Identifier" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.Identifier = reader.GetGuid( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_EventNumber" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.EventNumber = reader.GetString( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_EventType" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.EventType = (EventHistoryNumberType) Enum.ToObject( typeof ( EventHistoryNumberType ),
                                                                  reader.GetInt32( ordinal ) );
            }
            ordinal = reader.GetOrdinal( "EH_EventIndex" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.EventIndex = reader.GetInt32( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_TargetId" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.TargetId = reader.GetGuid( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_TargetInformation" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.TargetInformation = reader.GetString( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_Uuid" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.Uuid = reader.GetGuid( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_ProviderId" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.ProviderId = reader.GetString( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_ProviderType" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.ProviderType = (EventHistoryProviderIdType) Enum.ToObject( typeof ( EventHistoryProviderIdType ),
                                                                         reader.GetInt32( ordinal ) );
            }
            ordinal = reader.GetOrdinal( "EH_DetailId" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.DetailId = reader.GetString( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_EventCategory" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.EventCategory = (EventCategory) Enum.ToObject( typeof ( EventCategory ), reader.GetInt32( ordinal ) );
            }
            ordinal = reader.GetOrdinal( "EH_AlertType" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.AlertType = reader.GetInt32( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_Severity" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.Severity = reader.GetInt32( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_ProviderName" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.ProviderName = reader.GetString( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_OwningName" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.OwningName = reader.GetString( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_Resulted" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.Resulted = reader.GetInt32( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_Message" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.Message = reader.GetString( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_JobNumber" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.JobNumber = reader.GetString( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_JobIndexNumber" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.JobIndexNumber = reader.GetInt32( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_JobSubIndexNumber" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.JobSubIndexNumber = reader.GetInt32( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_Situation" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.Situation = reader.GetString( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_JobStatus" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.JobStatus = (EventHistorySituation) Enum.ToObject( typeof ( EventHistorySituation ), reader.GetInt32( ordinal ) );
            }
            ordinal = reader.GetOrdinal( "EH_OccurredDate" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                // Date columns are copied as the reader returns them, with no conversion to or
                // from UTC.
                model.OccurredDate = reader.GetDateTime(ordinal);
            }
            ordinal = reader.GetOrdinal( "EH_AcceptDate" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.AcceptDate = reader.GetDateTime(ordinal);
            }
            ordinal = reader.GetOrdinal( "EH_JobUpdateDate" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.JobUpdateDate = reader.GetDateTime(ordinal);
            }
            ordinal = reader.GetOrdinal( "EH_CertificationNumber" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.CertificationNumber = reader.GetString( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_RoleKey" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.RoleKey = reader.GetString( ordinal );
            }
            ordinal = reader.GetOrdinal( "EH_Confirmed" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.Confirmed = reader.GetBoolean( ordinal );
            }
            ordinal = reader.GetOrdinal("EH_TargetIPAddress");
            if (!reader.IsDBNull(ordinal))
            {
                // The stored text is parsed with IPAddress.Parse, which throws FormatException if
                // the text is not a valid address. That exception is not a SqlException, so the
                // caller's catch block does not convert it.
                model.TargetIPAddress = IPAddress.Parse(reader.GetString(ordinal));
            }
            ordinal = reader.GetOrdinal( "EH_TargetType" );
            if ( !reader.IsDBNull( ordinal ) )
            {
                model.TargetType = (ElementType) Enum.ToObject( typeof ( ElementType ), reader.GetInt32( ordinal ) );
            }

            return model;
        }

        #region EnumerateByCondition

        /// <summary>
        /// Returns one page of history rows selected by a group condition. The SQL template is
        /// handed to condition.GetSql with a {0} slot inside the Identifier IN list, and the
        /// returned command then gets the paging parameters.
        /// </summary>
        public IEnumerable<Model.EventHistory> EnumerateByCondition( 
            Condition.Core.GroupCondition condition, int index, int count )
        {
            // A null condition is rejected before any SQL is built.
            Utility.ThrowNullException( Utility.GetMethodName(), condition, "condition" );
            
            // Inside the subquery, ROW_NUMBER numbers the matching rows from 1, newest AcceptDate
            // first and higher EventIndex first on ties. The outer query keeps the rows numbered
            // from @start to @end inclusive, in that order.
            SqlCommand command = condition.GetSql( Session, @"
                SELECT Identifier, EventNumber, EventType, EventIndex, TargetId, TargetInformation, 
                      Uuid, ProviderId, ProviderType, DetailId, EventCategory, AlertType, Severity, 
                      ProviderName, OwningName, Resulted, Message, JobNumber, JobIndexNumber, 
                      JobSubIndexNumber, Situation, JobStatus, OccurredDate, AcceptDate, 
                      JobUpdateDate, CertificationNumber, RoleKey, Confirmed, TargetIPAddress, TargetType,ThreadId, 
                      LastUpdateDate
                FROM (SELECT *, ROW_Number() OVER (ORDER BY eh.AcceptDate DESC,  eh.EventIndex DESC) AS RowNum
                      FROM TBL_EventHistory AS eh
                      WHERE eh.Identifier IN ({0})) AS eh
                WHERE (eh.RowNum BETWEEN @start AND @end) ORDER BY eh.RowNum ASC", null);
            command.Parameters.AddWithValue( "@start", index );
            // @end is index + count - 1, so index counts from 1: index 1 with count 20 gives rows
            // 1 to 20, and index 21 gives rows 21 to 40. Index 0 with count 20 spans 0 to 19 but
            // yields only 19 rows, because no row is numbered 0. Count 0 makes @end smaller than
            // @start, so no rows come back.
            command.Parameters.AddWithValue( "@end", index + count - 1 );

            // Rows are mapped by Adapter.ModelReader.EventHistory, which reads this query's
            // unprefixed columns, rather than by ReaderToEventHistory. An ExtendedParameter DAO is
            // passed to it only when ExtendedParameterFlag is set; otherwise it receives null.
            return Utility.EnumerateModel( delegate( SqlDataReader reader, ExtendedParameter epDao ) 
            {
                return ZenvoNor.ConfigurationManagement.Adapter.ModelReader.EventHistory( reader, epDao );
            }, command, ExtendedParameterFlag ? Session.GetDao<ExtendedParameter>() : null );
        }

        #endregion EnumerateByCondition
    }


}
