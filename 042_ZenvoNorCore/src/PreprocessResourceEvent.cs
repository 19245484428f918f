/*
 * Turns one clustered resource event into extra copies, one per matching server group. A caller
 * builds the object with the source event, calls GenerateExtraEvent, and then reads EventList. A
 * group matches when its physical group is a VM group whose name equals the event's cluster name
 * and which is managed by the event target's manager. Each copy keeps the source data but points
 * its Target at the matched server group.
 */
using System;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;

using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Preprocess of resource event.
    /// </summary>
    class PreprocessResourceEvent
    {
        /// <summary>
        /// Collection of preprocess event.
        /// </summary>
        private List<ResourceEvent> eventList = new List<ResourceEvent>();

        /// <summary>
        /// Source event.
        /// </summary>
        private ResourceEvent sourceEvent;

        /// <summary>
        /// Empty when the source has no cluster name or no target manager, or when no group
        /// matches. If an exception breaks off the copy loop, it holds only the copies made before
        /// that point.
        /// </summary>
        public List<ResourceEvent> EventList
        {
            get { return eventList; }
        }

        /// <summary>
        /// Target class of resource event.
        /// </summary>
        public class Target : ITargetIdentifier
        {
            /// <summary>
            /// Server group ID.
            /// </summary>
            private Guid guid = Guid.Empty;

            /// <summary>
            /// Server group name.
            /// </summary>
            private string serverGroupName = string.Empty;

            public string LogMessage
            {
                get {
                    // The name is looked up once and then kept. A failed read is logged and leaves
                    // the name empty, so the next access tries the lookup again.
                    if (string.IsNullOrEmpty(serverGroupName))
                    {
                        try
                        {
                            serverGroupName = DataAccess.ServerGroup.Read(this.guid).Name;
                        }
                        catch (Exception x)
                        {
                            ResourceEventListener.LoggerOfException(DLevel.ERROR, x);
                        }
                    }
                    return serverGroupName;
                }
            }

            public Guid Uuid
            {
                // A group target is identified only by its Guid, so Uuid is always empty.
                get { return Guid.Empty; }
            }

            public Guid Guid
            {
                get { return this.guid; }
                set {
                    // Assignment works only while the id is still empty. After the constructor
                    // sets a non-empty id, every later assignment is ignored.
                    if (this.guid == Guid.Empty)
                    {
                        this.guid = value;
                    }
                }
            }

            public Target(Guid serverGroupId)
            {
                guid = serverGroupId;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="source">Resource event.</param>
        public PreprocessResourceEvent(ResourceEvent source)
        {
            this.sourceEvent = source;
        }

        /// <summary>
        /// Generate extra resource event.
        /// </summary>
        public void GenerateExtraEvent()
        {
            string clusterName = sourceEvent.Detail.ClusterName;
            if (string.IsNullOrEmpty(clusterName))
            {
                // Normal event.
                return;
            }

            ResourceEventListener.Logger(DLevel.INFORMATION, string.Format("This event : (Cluster) : {0}", clusterName));

            // Server group collection.
            List<Guid> groupIdList = new List<Guid>();

            // The event's target Guid is the manager that every DC setting is checked against. If
            // it is empty, nothing can match, so no copies are made.
            Guid managerId = sourceEvent.Target.Guid;
            if (managerId == Guid.Empty)
            {
                return;
            }


            try
            {
                // For each cluster group, its cluster-template children are checked before the
                // group itself. A parent and its children can therefore all match, and each match
                // adds its own copy.
                foreach (Model.ServerGroup group in ZenvoNor.DataAccess.ServerGroup.Enumerate(ServerGroupType.CLUSTER))
                {
                    // Check all child.
                    foreach (Model.ServerGroup child in ZenvoNor.DataAccess.ServerGroup.Enumerate(group))
                    {
                        if (child.Type != ServerGroupType.CLUSTERTEMPLATE)
                            continue;

                        // A child with no physical group cannot be checked against a DC setting.
                        if (child.ResourceGroupId == Guid.Empty)
                            continue;

                        if (!IsMatchDCSetting(child.ResourceGroupId, managerId, clusterName))
                            continue;

                        ResourceEventListener.Logger(DLevel.INFORMATION, string.Format("Match DC. Group : {0}", child.Name));
                        groupIdList.Add(child.Identifier);
                    }

                    // This check comes after the children loop, so a parent without a physical
                    // group still contributes its matching templates.
                    if (group.ResourceGroupId == Guid.Empty)
                        continue;

                    if (!IsMatchDCSetting(group.ResourceGroupId, managerId, clusterName))
                        continue;

                    ResourceEventListener.Logger(DLevel.INFORMATION, string.Format("Match DC. Group : {0}", group.Name));
                    groupIdList.Add(group.Identifier);
                }

                // Store 
                foreach (Guid groupId in groupIdList)
                {
                    ResourceEventListener.Logger(DLevel.INFORMATION, string.Format("Copy ResourceEvent. Target = {0}", groupId.ToString()));
                    // Add 
                    eventList.Add(CopyResourceEvent(groupId));
                }
            }
            catch (Exception x)
            {
                // One exception stops the whole search. Copies already added to eventList are
                // kept.
                ResourceEventListener.LoggerOfException(DLevel.ERROR, x);
            }
        }

        /// <summary>
        /// Check physical group setting in managed DC.
        /// </summary>
        /// <param name="physicalGroupId">Physical group ID</param>
        /// <param name="managerId">Manager ID</param>
        /// <returns>True if the setting matches</returns>
        private bool IsMatchDCSetting(Guid physicalGroupId, Guid managerId, string name)
        {
            // An empty cluster name never matches, even if a group name is empty.
            if (string.IsNullOrEmpty(name))
                return false;

            Model.PhysicalGroup group = DataAccess.PhysicalGroup.Read(physicalGroupId);
            if (null == group)
                return false;

            // To VM only.
            if (group.Type != PhysicalGroupType.VM)
                return false;

            try
            {
                foreach (Model.Manager mgr in ZenvoNor.DataAccess.Manager.Enumerate(group))
                {
                    ResourceEventListener.Logger(DLevel.INFORMATION, string.Format("Find DC Setting : {0} / {1}", mgr.HostName, group.Name));

                    // The manager must be the event's manager, and the group name must equal the
                    // cluster name ignoring case. For example, "ClusterA" matches "clustera".
                    if (mgr.Identifier == managerId && string.Compare(group.Name, name, true) == 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception x)
            {
                // A failed manager enumeration is logged and treated as no match.
                ResourceEventListener.LoggerOfException(DLevel.ERROR, x);
            }

            return false;
        }

        /// <summary>
        /// Copy resource event.
        /// </summary>
        /// <param name="targetGroupId">Target server group ID.</param>
        /// <returns>Copy resource event</returns>
        private ResourceEvent CopyResourceEvent(Guid targetGroupId)
        {
            // Only the members assigned below come from the source event. Every other member keeps
            // the value a new ResourceEvent starts with.
            ResourceEvent copyEvent = new ResourceEvent();

            // Copy Resource event class members.
            copyEvent.ProviderId = sourceEvent.ProviderId;
            copyEvent.Category = sourceEvent.Category;
            copyEvent.IsVM = sourceEvent.IsVM;        
            copyEvent.Sender = sourceEvent.Sender;
            copyEvent.Detail = sourceEvent.Detail;

            // Change target.
            copyEvent.Target = new Target(targetGroupId);

            // The copy's Target is a new Target for the matched group, so its LogMessage resolves
            // that group's name when it is first read.
            return copyEvent;
        }
    }
}
