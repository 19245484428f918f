/*
 * Implements the connector server's data-center, collection and job-cancel operations, plus static
 * helpers that resolve server groups and machines. Each operation reads the
 * UniversalConnectorEvent registered for the current managed thread and makes it the only
 * listener. It then writes a detail entry to the management log using that event's history
 * message, starts a Job through ActionOrder or a hand-built Job, and returns the job id. Public
 * entry points run their bodies inside TryInvokeOperators, whose return value is cast back to
 * string. The helpers resolve a group from its full path, then find a group or machine by
 * server-definition host name or pool machine name, walking nested subgroups recursively.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Globalization;
using System.ServiceModel;
using System.Security.Principal;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.Core;

using Machine = ZenvoNor.Model.Machine;
using Manager = ZenvoNor.Model.Manager;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.UniversalConnector
{
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        /// <summary>
        /// Deletes a data center only after confirming that no machine it contains is running, and
        /// that no machine under each machine's manager is running. It then logs the request, runs
        /// the delete job, and rethrows any failure the job recorded. The return value is the new
        /// job's id.
        /// </summary>
        private string DeleteDataCenter( PhysicalGroup dataCenter )
        {
            if( dataCenter == null )
            {
                throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "dataCenter" ) );
            }

            // Depends on an event having been stored in activeEventList for this managed thread id
            // before the call. The same event is the job's only listener and supplies the log
            // entry's id and message.
            UniversalConnectorEvent e = activeEventList[Thread.CurrentThread.ManagedThreadId];
            EventBase[] listeners = new EventBase[] { e };
            ZenvoNor.ConfigurationManagement.Transaction transaction = Cmdb.Default.GetTransaction();
            // The transaction covers only the running-state checks. It is disposed before any
            // logging or job work starts, so the delete job does not run inside it.
            using( transaction )
            {
                ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                ZenvoNor.ConfigurationManagement.Dao.Manager managerDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();

                // The first running machine found aborts the whole call with its name in the
                // message, before anything is logged or any job is created.
                foreach( Machine machine in machineDao.Enumerate( dataCenter ) )
                {
                    if( machineDao.IsRunning( machine ) )
                    {
                        throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.ExecuteExceptionIsRunning, machine.Name ) );
                    }

                    // Each machine's manager is looked up and every machine under that manager is
                    // also checked. A running machine managed from this data center blocks the
                    // delete even if it is not enumerated directly under the data center.
                    Manager manager = managerDao.Find( machine );
                    foreach( Machine subMachine in machineDao.Enumerate( manager ) )
                    {
                        if( machineDao.IsRunning( subMachine ) )
                        {
                            throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.ExecuteExceptionIsRunning, subMachine.Name ) );
                        }
                    }
                }
            }

            Logger.DebugLogging( DLevel.MAIN_INFO, string.Format( CultureInfo.CurrentCulture,
                "ActionOrder.DeleteDataCenter: Datacenter is {0}",
                dataCenter.Name ) );

            // ログ出力
            ManagementLog.InformationLog( e.ID,
                                          EventHistoryLevel.Detail,
                                          string.Format( CultureInfo.CurrentCulture,
                                                       "{0} ({1})",
                                                       e.EventHistory != null ? e.EventHistory.Message : "",
                                                       dataCenter.Name ) );
            // This call and SetDataCenter pass true as the third argument, where the collect
            // operations pass false. Of the methods here, only these two inspect the job's action
            // frames after the job is created.
            Job job = ActionOrder.DeleteDataCenter( Guid.Empty, listeners, true, dataCenter );
            Logger.DebugLogging( DLevel.MAIN_INFO, "JobId : " + job.JobId );

            // Only the first action frame is examined. If it recorded an exception, that exception
            // is rethrown to the caller instead of the job id being returned. An empty frame list
            // or a null exception lets the job id through.
            if( job.GetActionFrame().Length > 0 )
            {
                Exception ex = job.GetActionFrame()[0].HappenedException;
                if( ex != null )
                {
                    throw ex;
                }
            }

            return job.JobId;
        }

        /// <summary>
        /// Validates and then saves a data center through a job, rethrowing any failure recorded in
        /// the job's first action frame. Unlike DeleteDataCenter, it runs no running-machine check
        /// first.
        /// </summary>
        private string SetDataCenter( PhysicalGroup dataCenter )
        {
            if( dataCenter == null )
            {
                throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "dataCenter" ) );
            }

            // A null Name skips this check. Otherwise the name is rejected if it is longer than 80
            // characters, so an 81-character name fails whatever its characters, or if
            // Utility.IsFreeString reports a match for a pattern that matches any character other
            // than space, ASCII letters, digits, hyphen, underscore and parentheses.
            if (dataCenter != null && dataCenter.Name != null &&
                (dataCenter.Name.Length > 80 ||
                 Utility.IsFreeString(dataCenter.Name, "[^ 0-9a-zA-Z\\-_()]")))
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, dataCenter.Name)
                );
            }

            UniversalConnectorEvent e = activeEventList[Thread.CurrentThread.ManagedThreadId];
            EventBase[] listeners = new EventBase[] { e };


            Logger.DebugLogging( DLevel.MAIN_INFO, string.Format( CultureInfo.CurrentCulture,
                "ActionOrder.SetDataCenter: Datacenter is {0}",
                dataCenter.Name ) );

            // ログ出力
            ManagementLog.InformationLog( e.ID,
                                          EventHistoryLevel.Detail,
                                          string.Format( CultureInfo.CurrentCulture,
                                                       "{0} ({1})",
                                                       e.EventHistory != null ? e.EventHistory.Message : "",
                                                       dataCenter.Name ) );
            // Only the first action frame is inspected afterwards, the same way as in
            // DeleteDataCenter.
            Job job = ActionOrder.SetDataCenter(Guid.Empty, listeners, true, dataCenter);
            Logger.DebugLogging(DLevel.MAIN_INFO, "JobId : " + job.JobId);

            if (job.GetActionFrame().Length > 0)
            {
                Exception ex = job.GetActionFrame()[0].HappenedException;
                if( ex != null )
                {
                    throw ex;
                }
            }

            return job.JobId;
        }

        /// <summary>
        /// Starts a job that collects everything. The job id is returned without checking the job's
        /// action frames, so a failure inside the job is not rethrown here.
        /// </summary>
        [APIAttribute(Outline = "CollectAll")]
        public string CollectAll()
        {
            return (string)TryInvokeOperators( delegate()
            {
                UniversalConnectorEvent e = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] listeners = new EventBase[] { e };
                Logger.DebugLogging( DLevel.MAIN_INFO, "ActionOrder.CollectAll" );
                ManagementLog.InformationLog( e.ID,
                                              EventHistoryLevel.Detail,
                                              string.Format( CultureInfo.CurrentCulture,
                                                             "{0}",
                                                              e.EventHistory != null ? e.EventHistory.Message : "" ) );
                // Passes false as the third argument, as the other single-job collect operations
                // do.
                Job job = ActionOrder.CollectAll( Guid.Empty, listeners, false );
                Logger.DebugLogging( DLevel.MAIN_INFO, "JobId : " + job.JobId );

                return job.JobId;
            } );
        }

        /// <summary>
        /// Delegates to ManagerUtility. CollectManager treats a null or empty result as "no display
        /// name" and falls back to the product name alone.
        /// </summary>
        private string GetManagerNameInternal( Manager manager )
        {
            return ManagerUtility.GetManagerNameInternal( manager );
        }

        /// <summary>
        /// Builds one collect order per manager id, keeping the input order, and runs all of them
        /// as a single job. Every id is resolved before the job is created, so one bad id aborts
        /// the whole request.
        /// </summary>
        [APIAttribute( Outline = "CollectManager" )]
        public string CollectManager( Guid[] managerIdentifierList )
        {
            return ( string )TryInvokeOperators( delegate()
            {
                if( managerIdentifierList == null )
                {
                    throw new ArgumentNullException( "managerIdentifier" );
                 }
                // A non-null array with no elements is also rejected, so the call always creates a
                // job with at least one order.
                if( managerIdentifierList.Length <= 0 )
                {
                    throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "managerIdentifier" ) );
                }

                UniversalConnectorEvent e = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] listeners = new EventBase[] { e };

                List<ActionOrder> actionOrderList = new List<ActionOrder>();

                // Each order receives a zero-based index in input order. For three ids, the orders
                // get indexes 0, 1 and 2.
                int managerIndex = 0;
                foreach( Guid managerIdentifier in managerIdentifierList )
                {
                    Logger.DebugLogging( DLevel.MAIN_INFO, "Manager Identifier          : " + managerIdentifier );

                    // An id that does not resolve to a manager throws before the job exists.
                    // Orders already built for earlier ids are discarded.
                    Manager targetManager = DataAccess.Manager.Read( managerIdentifier );
                    if( targetManager == null )
                    {
                        throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Manager" ) );
                    }

                    // For product name P and display name N, the description suffix is " (P / N)".
                    // If the display name is null or empty, it is just " (P)".
                    string managerName = GetManagerNameInternal( targetManager );
                    if( string.IsNullOrEmpty( managerName ) )
                    {
                        managerName = targetManager.ProductName;
                    }
                    else
                    {
                        managerName = targetManager.ProductName + " / " + managerName;
                    }

                    Logger.DebugLogging( DLevel.MAIN_INFO, string.Format( CultureInfo.CurrentCulture,
                        "ActionOrder.CollectManagerOrder: Manager is {0}",
                        managerName ) );

                    // The suffix is appended to the Description that CollectManagerOrder already
                    // set, not assigned in its place.
                    ActionOrder action = ActionOrder.CollectManagerOrder( Guid.Empty, managerIndex, targetManager );
                    action.Description += string.Format( CultureInfo.CurrentCulture, " ({0})", managerName );

                    actionOrderList.Add( action );
                    managerIndex++;
                }
                // A single management log entry covers the whole batch and is written only after
                // every id has resolved.
                ManagementLog.InformationLog( e.ID,
                                              EventHistoryLevel.Detail,
                                              string.Format( CultureInfo.CurrentCulture,
                                                             "{0}",
                                                              e.EventHistory != null ? e.EventHistory.Message : "" ) );

                // The job is constructed directly from the collected orders and started with
                // DoJob(false). Its id is read after the start call.
                Job job = new Job( listeners, actionOrderList.ToArray() );
                job.DoJob( false );
                Logger.DebugLogging( DLevel.MAIN_INFO, "JobId : " + job.JobId );

                return job.JobId;
            } );
        }
        /// <summary>
        /// Collects the given tree nodes by delegating to CollectGroup with the default target map
        /// and normal priority. No validation happens here.
        /// </summary>
        [APIAttribute(Outline = "CollectResource")]
        public string CollectResource(TreeNodeItem[] treeNodeitemList)
        {
            return this.CollectGroup(treeNodeitemList, CollectTargetMap.Default, CollectPriority.Normal);
        }
        /// <summary>
        /// Starts a load balancer collection job and returns its id without inspecting the job's
        /// action frames.
        /// </summary>
        [APIAttribute(Outline = "CollectLoadBalancer")]
        public string CollectLoadBalancer()
        {
            return (string)TryInvokeOperators( delegate()
            {
                UniversalConnectorEvent e = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] listeners = new EventBase[] { e };
                Logger.DebugLogging( DLevel.MAIN_INFO, "ActionOrder.CollectLoadBalancer" );
                ManagementLog.InformationLog( e.ID,
                                              EventHistoryLevel.Detail,
                                              string.Format( CultureInfo.CurrentCulture,
                                                             "{0}",
                                                              e.EventHistory != null ? e.EventHistory.Message : "" ) );
                Job job = ActionOrder.CollectLoadBalancer( Guid.Empty, listeners, false );
                Logger.DebugLogging( DLevel.MAIN_INFO, "JobId : " + job.JobId );

                return job.JobId;
            } );
        }

        /// <summary>
        /// Starts a storage collection job. It follows the same listener, log and job-id pattern as
        /// CollectLoadBalancer.
        /// </summary>
        [APIAttribute( Outline = "CollectStorage" )]
        public string CollectStorage()
        {
            return ( string )TryInvokeOperators( delegate()
            {
                UniversalConnectorEvent e = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] listeners = new EventBase[] { e };
                Logger.DebugLogging( DLevel.MAIN_INFO, "ActionOrder.CollectStorage" );
                DataAccess.ManagementLog.InformationLog( e.ID,
                                              EventHistoryLevel.Detail,
                                              string.Format( CultureInfo.CurrentCulture,
                                                             "{0}",
                                                              e.EventHistory != null ? e.EventHistory.Message : "" ) );
                Job job = ActionOrder.CollectStorage( Guid.Empty, listeners, false );
                Logger.DebugLogging( DLevel.MAIN_INFO, "JobId : " + job.JobId );

                return job.JobId;
            } );
        }

        /// <summary>
        /// Starts a switch collection job. It follows the same listener, log and job-id pattern as
        /// the other single-job collect operations.
        /// </summary>
        [APIAttribute(Outline="CollectSwitch")]
        public string CollectSwitch()
        {
            return (string)TryInvokeOperators( delegate()
            {
                UniversalConnectorEvent e = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] listeners = new EventBase[] { e };
                Logger.DebugLogging( DLevel.MAIN_INFO, "ActionOrder.CollectSwitch" );
                DataAccess.ManagementLog.InformationLog( e.ID,
                                              EventHistoryLevel.Detail,
                                              string.Format( CultureInfo.CurrentCulture,
                                                             "{0}",
                                                              e.EventHistory != null ? e.EventHistory.Message : "" ) );
                Job job = ActionOrder.CollectSwitch( Guid.Empty, listeners, false );
                Logger.DebugLogging( DLevel.MAIN_INFO, "JobId : " + job.JobId );

                return job.JobId;
            } );
        }
        
        /// <summary>
        /// Starts a scenario collection job for the given scenario type.
        /// </summary>
        [APIAttribute(Outline="CollectSoftware")]
        public string CollectSoftware(ZenvoNor.ScenarioType type)
        {
            return (string)TryInvokeOperators( delegate()
            {
                // ScenarioType.None is the only value rejected. Any other value goes straight to
                // ActionOrder.CollectScenario.
                if( type == ZenvoNor.ScenarioType.None )
                {
                    throw new ArgumentNullException( "ScenarioType" );
                }
                Logger.DebugLogging( DLevel.MAIN_INFO, "ScenarioType : " + type.ToString());

                UniversalConnectorEvent e = activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] listeners = new EventBase[] { e };
                Logger.DebugLogging( DLevel.MAIN_INFO, "ActionOrder.CollectSoftware" );
                DataAccess.ManagementLog.InformationLog( e.ID,
                                              EventHistoryLevel.Detail,
                                              string.Format( CultureInfo.CurrentCulture,
                                                             "{0}",
                                                              e.EventHistory != null ? e.EventHistory.Message : "" ) );
                Job job = ActionOrder.CollectScenario( Guid.Empty, listeners, false, type );
                Logger.DebugLogging( DLevel.MAIN_INFO, "JobId : " + job.JobId );

                return job.JobId;
            } );
        }

        /// <summary>
        /// Cancels every running job whose id matches. It searches the job list of each registered
        /// job listener.
        /// </summary>
        [RoleEffectiveAttribute]
        public void CancelJob( string jobId )
        {
            TryInvokeOperators( delegate()
            {
                // An empty id is rejected before the authority check. The authority check then
                // runs before any lookup, so an unauthorized caller never reaches the listeners.
                if( string.IsNullOrEmpty( jobId ) )
                {
                    throw new ArgumentException( string.Format( CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "jobId" ) ); ;
                }
                //Missing authority exception check
                RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3), new List<Guid>() { RoleUtility.TARGET_SYSTEM_ID },
                    ElementType.Unknown, UserAccountType.Modify, true);
                
                Logger.DebugLogging( DLevel.TRACE, "input jobId:" + jobId);

                Logger.DebugLogging( DLevel.TRACE, "CancelJob");
                UniversalConnectorEvent e = activeEventList[Thread.CurrentThread.ManagedThreadId];
                // Used only in the cancel log entry. A missing log-on user or a user without a
                // name is recorded as "unknown".
                string user = "";
                UserAccount userAccount = UserManagement.GetLogOnUser();
                if (userAccount == null || userAccount.Name == null)
                {
                    user = "unknown";
                }
                else
                {
                    user = userAccount.Name;
                }
                // Listeners registered under the IJobListener type are fetched. Any entry that
                // does not actually implement IJobListener is skipped by the cast below.
                IEventListener[] eventListenerList = ListenerRegistry.GetInstance( typeof( IJobListener ) ).Listeners();

                foreach( IEventListener eventListener in eventListenerList )
                {
                    Logger.DebugLogging( DLevel.TRACE, "listener:" + eventListener.ToString ());

                    IJobListener jobListener = eventListener as IJobListener;
                    if( jobListener != null )
                    {
                        Job[] jobList = jobListener.GetJobList();
                        foreach( Job job in jobList )
                        {
                            Logger.DebugLogging( DLevel.TRACE, "CancelJob:" + job.JobId);
                            // Ids are compared with ordinal string equality, so the match is
                            // case-sensitive.
                            if( jobId != job.JobId )
                            {
                                continue;
                            }

                            Logger.DebugLogging( DLevel.MAIN_WARNING, "CancelJob: JobID is " + job.JobId );
                            DataAccess.ManagementLog.InformationLog( e.ID,
                                                                    EventHistoryLevel.Detail,
                                                                    string.Format( CultureInfo.CurrentCulture, Resource.CancelJob ,
                                                                    user, job.JobId ) );
                            // The loops do not stop after a match. If several listeners, or one
                            // listener's list, hold a job with this id, each of those jobs gets
                            // its own log entry and cancel call.
                            jobListener.CancelJob( job );
                        }
                    }
                }

                // The value only gives the delegate something to return. CancelJob itself returns
                // nothing.
                return true;
            } );
        }

        /// <summary>
        /// Gathers the running machines of a group and of all its nested subgroups, depth-first. If
        /// G has subgroup A (machine m1), A has A1 (m2) and G has B (m3), the result is G's own
        /// machines, then m1, m2, m3. Duplicates are not filtered.
        /// </summary>
        private static MachineCollection GetRunningMachineList( ServerGroup group )
        {
            MachineCollection machineList = new MachineCollection();

            foreach( Machine machine in DataAccess.Machine.EnumerateRunning( group ) )
            {
                machineList.Add( machine );
            }

            GetSubgroupRunningMachine( group, machineList );

            return machineList;
        }

        /// <summary>
        /// Recurses through every level of subgroups and appends to the caller's collection, adding
        /// each subgroup's own running machines before descending into that subgroup's children.
        /// </summary>
        private static void GetSubgroupRunningMachine( ServerGroup group, MachineCollection machineList )
        {
            foreach( ServerGroup subgroup in DataAccess.ServerGroup.Enumerate( group ) )
            {
                foreach( Machine machine in DataAccess.Machine.EnumerateRunning( subgroup ) )
                {
                    machineList.Add( machine );
                }
                GetSubgroupRunningMachine( subgroup, machineList );
            }
        }

        /// <summary>
        /// Pool-machine counterpart of GetRunningMachineList. It has the same depth-first order and
        /// also keeps duplicates.
        /// </summary>
        private static MachineCollection GetPoolMachineList( ServerGroup group )
        {
            MachineCollection machineList = new MachineCollection();

            foreach( Machine machine in DataAccess.Machine.EnumeratePool( group ) )
            {
                machineList.Add( machine );
            }

            GetSubgroupPoolMachine( group, machineList );

            return machineList;
        }

        /// <summary>
        /// Recursive step for GetPoolMachineList. It adds each subgroup's pool machines, then those
        /// of that subgroup's descendants.
        /// </summary>
        private static void GetSubgroupPoolMachine( ServerGroup group, MachineCollection machineList )
        {
            foreach( ServerGroup subgroup in DataAccess.ServerGroup.Enumerate( group ) )
            {
                foreach( Machine machine in DataAccess.Machine.EnumeratePool( subgroup ) )
                {
                    machineList.Add( machine );
                }
                GetSubgroupPoolMachine( subgroup, machineList );
            }
        }

        /// <summary>
        /// Finds the running group of the first server definition whose host name matches, ignoring
        /// case. Returns null for an empty host name, for no matching definition, or when the
        /// matching definition has no running group.
        /// </summary>
        private static ServerGroup GetTargetGroup(ServerGroup group , string hostName)
        {
            ServerGroup targetGroup = null;

            if (string.IsNullOrEmpty(hostName))
            {
                return targetGroup;
            }

            // Only Common groups hold the definitions searched here. Any other group type is
            // replaced by its direct parent, one level up only, before enumerating.
            if (group.Type != ServerGroupType.Common)
            {
                group = DataAccess.ServerGroup.GetParent(group);
            }
            
            foreach( ZenvoNor.Model.ServerDefinition definition in DataAccess.ServerDefinition.Enumerate( group ) )
            {
                Logger.ServerDefinitionLogging( definition );

                // Comparison upper-cases both sides with the current culture. A host name of
                // "web01" therefore matches a definition of "WEB01". Definitions with an empty
                // host name never match.
                if( !string.IsNullOrEmpty( definition.HostName ) && definition.HostName.ToUpper() == hostName.ToUpper() )
                {
                    // The search stops at the first matching definition even if GetRunning returns
                    // null. A later definition with the same host name is never considered.
                    targetGroup = DataAccess.ServerGroup.GetRunning( definition );
                    if( targetGroup == null )
                    {
                        break;
                    }
                    Logger.DebugLogging( DLevel.MAIN_INFO, "Group :" + targetGroup.Name );
                    break;
                }
            }

            return targetGroup;
        }

        /// <summary>
        /// Returns the given group itself if one of its own pool machines has the given name,
        /// ignoring case. Returns null otherwise or for an empty name. Subgroups are not searched
        /// here.
        /// </summary>
        private static ServerGroup GetTargetGroupPool( ServerGroup group, string machineName )
        {
            ServerGroup targetGroup = null;

            if( string.IsNullOrEmpty( machineName ) )
            {
                return targetGroup;
            }

            foreach( ZenvoNor.Model.Machine machine in DataAccess.Machine.EnumeratePool( group ) )
            {        
                if( !string.IsNullOrEmpty( machine.Name ) && machine.Name.ToUpper() == machineName.ToUpper() )
                {
                    Logger.MachineLogging( machine );

                    targetGroup = group;
                    if( targetGroup == null )
                    {
                        break;
                    }
                    Logger.DebugLogging( DLevel.MAIN_INFO, "Group :" + targetGroup.Name );
                    break;
                }
            }

            return targetGroup;
        }

        /// <summary>
        /// Resolves a full group path and, when a host name is supplied, narrows it to the group
        /// running that host. groupParamName and hostParamName only set ParamName on the exceptions
        /// thrown, so callers can report their own argument names.
        /// </summary>
        private static ServerGroup CheckGroupByPath( string groupPath, string hostName, string groupParamName, string hostParamName )
        {
            Logger.DebugLogging( DLevel.MAIN_INFO, "groupPath :" + groupPath );
            Logger.DebugLogging( DLevel.MAIN_INFO, "hostName :" + hostName );

            ServerGroup targetGroup = null;

            ServerGroup parentGroup = null;

            // An ArgumentException from the path lookup is replaced by a group-not-found error
            // named after groupParamName. Other exception types pass through.
            try
            {
                parentGroup = DataAccess.ServerGroup.GetGroupFromFullPath(groupPath);
            }
            catch (ArgumentException)
            {
                throw new ArgumentException( Resource.ArgumentExceptionMessageGroupNotFound, groupParamName );
            }
            
            // With no host name, the resolved group is returned whatever its type, Package and
            // Common included.
            if( string.IsNullOrEmpty( hostName ) )
            {
                return parentGroup;
            }

            // A Package group is rejected. A Common group is searched through its server
            // definitions for the host. Any other type is returned as is, with the host name not
            // checked against it.
            if( parentGroup.Type == ServerGroupType.Package )
            {
                throw new ArgumentException( Resource.ArgumentExceptionMessageNotExecuteGroup, groupParamName );
            }
            else
            if( parentGroup.Type == ServerGroupType.Common )
            {
                targetGroup = GetTargetGroup( parentGroup, hostName );
                if( targetGroup == null )
                {
                    throw new ArgumentException( Resource.ArgumentExceptionMessageHostNotFound, hostParamName );
                }
            }
            else
            {
                targetGroup = parentGroup;
            }
            
            Logger.DebugLogging( DLevel.MAIN_INFO, "targetGroup :" + targetGroup.Name );

            return targetGroup;
        }

        /// <summary>
        /// Pool-machine counterpart of CheckGroupByPath with fixed parameter names. For a Common
        /// group, it searches all descendant subgroups' pools and picks the match with the lowest
        /// priority value.
        /// </summary>
        private static ServerGroup CheckGroupPoolByPath( string groupPath, string machineName )
        {
            Logger.DebugLogging( DLevel.MAIN_INFO, "groupPath :" + groupPath );
            Logger.DebugLogging( DLevel.MAIN_INFO, "machineName :" + machineName );

            ServerGroup targetGroup = null;

            ServerGroup parentGroup = null;

            try
            {
                parentGroup = DataAccess.ServerGroup.GetGroupFromFullPath(groupPath);
            }
            catch (ArgumentException)
            {
                throw new ArgumentException( Resource.ArgumentExceptionMessageGroupNotFound, "GroupName" );
            }

            if( string.IsNullOrEmpty( machineName ) )
            {
                return parentGroup;
            }

            if( parentGroup.Type == ServerGroupType.Package )
            {
                throw new ArgumentException( Resource.ArgumentExceptionMessageNotExecuteGroup, "GroupName" );
            }
            else
            if( parentGroup.Type == ServerGroupType.Common )
            {
                // Only descendants are searched, because SearchSubgroupPool never looks at the
                // pool of the Common group itself.
                targetGroup = SearchSubgroupPool( parentGroup, machineName );
                if( targetGroup == null )
                {
                    throw new ArgumentException( Resource.ArgumentExceptionMessageServerNotFound, "MachineName" );
                }
            }
            else
            {
                targetGroup = parentGroup;
            }

            Logger.DebugLogging( DLevel.MAIN_INFO, "targetGroup :" + targetGroup.Name );

            return targetGroup;
        }

        /// <summary>
        /// Depth-first search that returns the first subgroup match for the host name, trying each
        /// subgroup before that subgroup's own descendants. Because GetTargetGroup climbs to the
        /// parent when a subgroup is not Common, such a subgroup is matched through its parent's
        /// definitions.
        /// </summary>
        private static ServerGroup SearchSubgroup( ServerGroup group, string hostName )
        {
            Logger.DebugLogging( DLevel.MAIN_INFO, "group : " + group.Name );
            Logger.DebugLogging( DLevel.MAIN_INFO, "hostName : " + hostName );
            ServerGroup targetGroup = null;
            foreach( ServerGroup subgroup in DataAccess.ServerGroup.Enumerate( group ) )
            {
                Logger.DebugLogging( DLevel.MAIN_INFO, "subGroup : " + subgroup.Name );
                // The first match ends the search. Later subgroups are not compared by priority,
                // unlike SearchSubgroupPool.
                targetGroup = GetTargetGroup( subgroup, hostName );
                if( targetGroup != null )
                {
                    break;
                }

                targetGroup = SearchSubgroup( subgroup, hostName );
                if( targetGroup != null )
                {
                    break;
                }
            }

            return targetGroup;
        }

        /// <summary>
        /// Picks the group with the lower Priority value and ignores null arguments. Priorities 3
        /// and 5 give the group with 3. When the priorities are equal, group2 wins. Two nulls give
        /// null.
        /// </summary>
        private static ServerGroup CheckPriority( ServerGroup group1, ServerGroup group2 )
        {
            if( group1 == null )
            {
                return group2;
            }
            else 
            if( group2 == null )
            {
                return group1;
            }
            else 
            if( group1.Priority < group2.Priority )
            {
                return group1;
            }
            else
            {
                return group2;
            }
        }

        /// <summary>
        /// Returns the subgroup, at any depth, whose pool holds the named machine and whose
        /// Priority value is lowest. If subgroups with priorities 4 and 2 both hold the machine,
        /// the one with 2 is returned. Null means no descendant's pool holds it.
        /// </summary>
        private static ServerGroup SearchSubgroupPool( ServerGroup group, string machineName )
        {
            Logger.DebugLogging( DLevel.MAIN_INFO, "group : " + group.Name );
            Logger.DebugLogging( DLevel.MAIN_INFO, "machineName : " + machineName );
            ServerGroup targetGroup = null;
            ServerGroup bestMatchGroup = null;
            foreach( ServerGroup subgroup in DataAccess.ServerGroup.Enumerate( group ) )
            {
                Logger.DebugLogging( DLevel.MAIN_INFO, "subGroup : " + subgroup.Name );
                // If a subgroup's own pool matches, that subgroup becomes the candidate and its
                // descendants are not searched. Only non-matching subgroups are recursed into.
                targetGroup = GetTargetGroupPool( subgroup, machineName );
                if( targetGroup == null )
                {
                    targetGroup = SearchSubgroupPool( subgroup, machineName );
                    if( targetGroup != null )
                    {
                        // The new candidate is passed first and the current best second. On equal
                        // priority CheckPriority favours its second argument, so the earlier-found
                        // group is kept.
                        bestMatchGroup = CheckPriority( targetGroup, bestMatchGroup );
                    }
                }
                else
                {
                    bestMatchGroup = CheckPriority( targetGroup, bestMatchGroup );
                }
            }

            return bestMatchGroup;
        }

        /// <summary>
        /// Resolves a full group path and accepts it only if it is neither a Package nor a Common
        /// group. Both rejected types raise the same not-executable error.
        /// </summary>
        private static ServerGroup CheckGroupByPath( string serverGroupPath )
        {
            ServerGroup parentGroup;
            try
            {
                parentGroup = DataAccess.ServerGroup.GetGroupFromFullPath(serverGroupPath);
            }
            catch (ArgumentException)
            {
                throw new ArgumentException( Resource.ArgumentExceptionMessageGroupNotFound, "GroupName" );
            }

            if( parentGroup.Type == ServerGroupType.Package )
            {
                throw new ArgumentException( Resource.ArgumentExceptionMessageNotExecuteGroup, "GroupName" );
            }
            else
            if( parentGroup.Type == ServerGroupType.Common )
            {
                throw new ArgumentException( Resource.ArgumentExceptionMessageNotExecuteGroup, "GroupName" );
            }

            return parentGroup;
        }

        /// <summary>
        /// Finds a running machine in the group at the given path by the host name in its server
        /// definition, ignoring case. The first match wins. machineName must be non-null, because
        /// it is upper-cased for every definition with a non-empty host name.
        /// </summary>
        private static Machine CheckMachineByPath( string serverGroupPath, string machineName )
        {
            ServerGroup serverGroup = CheckGroupByPath( serverGroupPath );
             
            Machine targetMachine = null;

            foreach( Machine machine in DataAccess.Machine.EnumerateRunning( serverGroup ) )
            {
                Logger.DebugLogging( DLevel.MAIN_INFO, "targetMachine :" + machine.Name );

                ServerDefinition definition = DataAccess.ServerDefinition.Read( machine );
                if( definition != null )
                {
                    Logger.DebugLogging( DLevel.MAIN_INFO, "serverDefinition :" + definition.HostName );
                    // Machines without a server definition, or whose definition has an empty host
                    // name, are skipped rather than treated as errors.
                    if( !string.IsNullOrEmpty( definition.HostName ) && definition.HostName.ToUpper() == machineName.ToUpper() )
                    {
                        targetMachine = machine;
                        break;
                    }
                }
            }

            if( targetMachine == null )
            {
                throw new ArgumentException( Resource.ArgumentExceptionMessageHostNotFound, "HostName" ); ;
            }

            return targetMachine;
        }

        /// <summary>
        /// Same host-name search as the path overload, but over a group the caller already holds.
        /// No path resolution or group-type check is done.
        /// </summary>
        private static Machine CheckMachineByPath( ServerGroup serverGroup, string machineName )
        {
            Machine targetMachine = null;

            foreach( Machine machine in DataAccess.Machine.EnumerateRunning( serverGroup ) )
            {
                Logger.DebugLogging( DLevel.MAIN_INFO, "targetMachine :" + machine.Name );

                ServerDefinition definition = DataAccess.ServerDefinition.Read( machine );
                if( definition != null )
                {
                    Logger.DebugLogging( DLevel.MAIN_INFO, "serverDefinition :" + definition.HostName );
                    if( !string.IsNullOrEmpty( definition.HostName ) && definition.HostName.ToUpper() == machineName.ToUpper() )
                    {
                        targetMachine = machine;
                        break;
                    }
                }
            }

            if( targetMachine == null )
            {
                throw new ArgumentException( Resource.ArgumentExceptionMessageHostNotFound, "HostName" ); ;
            }

            return targetMachine;
        }

        /// <summary>
        /// Finds a pool machine by its machine name rather than a definition host name, looking the
        /// pool up directly from the path string. A null pool and a missing name raise the same
        /// server-not-found error.
        /// </summary>
        private static Machine CheckPoolMachineByPath( string serverGroupPath, string machineName )
        {
            Machine targetMachine = null;
            MachineCollection machines = DataAccess.Machine.EnumeratePool( serverGroupPath );
            if( machines == null )
            {
                throw new ArgumentException( Resource.ArgumentExceptionMessageServerNotFound, "MachineName" ); ;
            }

            foreach( Machine machine in machines)
            {
                // Comparison upper-cases both names with the current culture. The first matching
                // machine ends the search.
                if( !string.IsNullOrEmpty( machine.Name ) && machine.Name.ToUpper() == machineName.ToUpper() )
                {
                    targetMachine = machine;
                    break;
                }
            }

            if( targetMachine == null )
            {
                throw new ArgumentException( Resource.ArgumentExceptionMessageServerNotFound, "MachineName" ); ;
            }

            return targetMachine;
        }
    }
}
