/*
 * Moves nodes in the group tree (server groups) and in the resource tree (machines and physical
 * groups), and deletes machines, all through CMDB transactions. Each changing path locks on the
 * UniversalConnectorServer type, opens a transaction from Cmdb.Default, changes records through
 * DAOs taken from that session, and calls Commit once at the end, so an exception thrown first
 * means Commit is never reached. The public entry points MoveTreeNodes and DeleteMachine run their
 * work as a ModifyCommand inside TryInvokeAdministrators. Sibling-name checks for a move go
 * through IsMovableTreeNode, and EnumerateMachineGroupTop and GetMachineGroupTop resolve the
 * resource top. After the transaction, the move methods write one information log entry for the
 * event that activeEventList holds for the current thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Collections;
using System.Globalization;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using PhysicalGroupDao = ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
using PartsDao = ZenvoNor.ConfigurationManagement.Dao.Parts;
using PartsGroupDao = ZenvoNor.ConfigurationManagement.Dao.PartsGroup;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
// for PXEBoot

namespace ZenvoNor.UniversalConnector
{
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    using Machine = ZenvoNor.Model.Machine;
    using Parts = ZenvoNor.Model.Parts;
    using PartsGroup = ZenvoNor.Model.PartsGroup;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using Library = ZenvoNor.UniversalConnector;
    partial class UniversalConnectorServer
    {
        #region For GroupTree And ResourceTree Action
        /// <summary>
        /// treeê}Ì°Ú®
        /// </summary>
        /// <param name="viewType">rºÄª </param>
        /// <param name="targetIdentifier">ÚIDÌirCfeBeBÌID</param>
        /// <param name="destinationIdentifier">Ú®æiOëÌIDooül)</param>
        private void MoveTreeNodeInGroupView(ViewType viewType, Guid targetIdentifier, Guid destinationIdentifier)
        {

            // sourcePath and target are declared outside the lock so the logging and notification
            // after it can use them. sourcePath keeps the group's full path from before the move.
            string sourcePath = string.Empty;
            ServerGroup target = null;

            // The move and delete methods here all lock on the UniversalConnectorServer type, so
            // only one of their transactions runs at a time.
            lock (typeof(UniversalConnectorServer))
            {
                // CmdbBaseÌè¶¬
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // VnÌDao¶¬
                    ServerGroupDao serverGroupDao = session.GetDao<ServerGroupDao>();

                    // The group is read once to build the reservation and again inside it. The
                    // type check, name checks and update below all use the second read.
                    ServerGroup serverGorup = serverGroupDao.Read(targetIdentifier);

                    using (ReserveResource scope = new ReserveResource(serverGorup))
                    {

                        target = serverGroupDao.Read(targetIdentifier);

                        // Library groups, shared pools and resource pools are refused before any
                        // name or destination check runs.
                        if (target.Type == ServerGroupType.LibraryGroup || target.Type == ServerGroupType.SharedPool || target.Type == ServerGroupType.ResourcePool)
                        {
                            // wèÌOés`FbN
                            throw new ArgumentException("ServerGroupTarget.Type ");
                        }

                        // Úmé
                        IsMovableTreeNode(session, viewType, targetIdentifier, destinationIdentifier);

                        // SQLð¹ÉÙÇ·é
                        ResourcePoolUtility.CheckMoveGroup(session, targetIdentifier, destinationIdentifier);
                        // NofpXÌæ¾
                        sourcePath = serverGroupDao.GetFullPath(target, PathDelimiter.Slash, true);

                        // destinationIdentifierænull(ãlay¹¼p)
                        if (destinationIdentifier != Guid.Empty)
                        {
                            // parentGroupIdð»è
                            ServerGroup parent = serverGroupDao.Read(destinationIdentifier);

                            // A non-empty destination must be an existing server group. Guid.Empty
                            // skips this check.
                            if (parent == null)
                            {
                                throw new ArgumentException("ServerGroupDestination");
                            }

                        }

                        // Guid.Empty is stored as the parent unchanged, so the group becomes a
                        // top-level group. In that case IsMovableTreeNode checked the name against
                        // the top groups.
                        target.ParentGroupId = destinationIdentifier;

                        // CmdbÆ
                        serverGroupDao.Update(target, false);

                        // ÛÌè
                        session.Commit();
                    }
                } // using
            }

            if (target == null)
            {
                return;
            }

            // The event is looked up by the current managed thread ID, so the caller's thread must
            // have an entry in activeEventList. The log names the group type, the group name and
            // the move action.
            UniversalConnectorEvent theEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
            ManagementLog.InformationLog(theEvent.ID, EventHistoryLevel.Normal, ActionLog.GetMessageWithTarget(theEvent.EventHistory, ActionLog.GetGroupTypeString(target), target.Name, Resource.ActionMove));
            
            // A move onto itself, where target equals destination, is committed and logged but
            // sends no NotifyGroupMove. Other moves send the group's ID together with the path
            // taken before the update.
            if (targetIdentifier != destinationIdentifier)
            {
                NotifyGroupTreeToDPM notifyDPM = new NotifyGroupTreeToDPM(NotifyGroupTreeToDPM.ActionType.NotifyGroupMove, target.Identifier, sourcePath, theEvent, "NotifyGroupMove");
                notifyDPM.InvokeOp();
            }
        }

        /// <summary>
        /// Moves one resource-tree node. The identifier is read both as a machine and as a physical
        /// group, and exactly one of the two reads must find a record. A machine is detached from
        /// its Raid and ResourcePool groups and connected to the destination. A physical group is
        /// name-checked, detached the same way, and connected to the destination or to the resource
        /// top.
        /// </summary>
        private void MoveTreeNodeInResourceView(ViewType viewType, Guid targetIdentifier, Guid destinationIdentifier)
        {
            // Both results stay in scope past the lock, so the log after it can tell whether a
            // machine or a group moved.
            Machine targetMachine = null;
            PhysicalGroup targetPhysicalGroup = null;

            lock (typeof(UniversalConnectorServer))
            {
                // CmdbBaseÌè¶¬
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // DaoÌ¶¬
                    MachineDao machineDao = session.GetDao<MachineDao>();
                    PhysicalGroupDao physicalGroupDao = session.GetDao<PhysicalGroupDao>();

                    // Collects the groups the target currently belongs to. Only those of type Raid
                    // or ResourcePool are disconnected later; links to groups of any other type
                    // are kept.
                    PhysicalGroupCollection parentPhysicalGroupCollection = new PhysicalGroupCollection();

                    // This new object is replaced, in both branches that use it, by a read of the
                    // destination or by the resource top.
                    PhysicalGroup parentTargetPhysicalGroup = new PhysicalGroup();

                    //targetIdentifierð¼Éæµobti[^ðæ¾
                    targetMachine = machineDao.Read(targetIdentifier);
                    // Both reads use the same identifier. If both or neither return a record, the
                    // final else branch throws.
                    targetPhysicalGroup = physicalGroupDao.Read(targetIdentifier);

                    // ØggÉl^ÌÈ¢oðÌ³ÉÚ®·éêì
                    if (targetPhysicalGroup == null && targetMachine != null)
                    {
                        // A machine cannot be moved to the top. An empty destination is refused
                        // before anything is disconnected.
                        if (destinationIdentifier == Guid.Empty)
                        {
                            throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "destinationIdentifier"));
                        }

                        // Hubp@l.ÉÚ®æ.Hubp{[iÌÄü©°ðæÁÄjóÉÇÁÄ
                        foreach (PhysicalGroup pg in physicalGroupDao.Enumerate(targetMachine))
                        {
                            // [ÌÇpÚ®³É]RpÌ´íè
                            parentPhysicalGroupCollection.Add(pg);
                        }

                        // Connect and Disconnect take collections, so the single machine is
                        // wrapped in one.
                        MachineCollection machineCollection = new MachineCollection();
                        machineCollection.Add(targetMachine);

                        // [N`FbN
                        foreach (PhysicalGroup targetPG in parentPhysicalGroupCollection)
                        {
                            // Example: a machine linked to a Raid group and to a group of another
                            // type is disconnected only from the Raid group.
                            if (targetPG.Type == PhysicalGroupType.Raid ||
                                targetPG.Type == PhysicalGroupType.ResourcePool)
                            {
                                machineDao.Disconnect(targetPG, machineCollection);
                            }
                        }

                        //DestinationIdentifiersãlpÌPG{[epó¾é
                        parentTargetPhysicalGroup = physicalGroupDao.Read(destinationIdentifier);

                        // The destination checks come after the disconnects. If they throw, Commit
                        // is never called, so the disconnects are not committed.
                        if (parentTargetPhysicalGroup == null)
                        {
                            throw new ArgumentException("PhysicalGroupDestination");
                        }

                        // Machines cannot be placed directly into an ExecuteGroup.
                        if (parentTargetPhysicalGroup.Type == PhysicalGroupType.ExecuteGroup)
                        {
                            throw new ArgumentException(string.Format((Library.Resource.ArgumentExceptionMessageNotExecuteGroup)));
                        }

                        machineDao.Connect(parentTargetPhysicalGroup, machineCollection);

                    }
                    // Ø
                    else if (targetMachine == null && targetPhysicalGroup != null)
                    {
                        // Ú®mF
                        IsMovableTreeNode(session, viewType, targetIdentifier, destinationIdentifier);

                        // Collects the groups that physicalGroupDao.Enumerate returns for the
                        // target with Dependency.Lower. The Raid and ResourcePool groups among
                        // them are disconnected below.
                        foreach (PhysicalGroup pg in physicalGroupDao.Enumerate(targetPhysicalGroup, Dependency.Lower))
                        {
                            // [ÌÇpÚ®³É]RpÌ´íè
                            parentPhysicalGroupCollection.Add(pg);
                        }

                        // The single group is wrapped because Disconnect and Connect take a
                        // collection.
                        PhysicalGroupCollection targetPhysicalGroupCollection = new PhysicalGroupCollection();
                        targetPhysicalGroupCollection.Add(targetPhysicalGroup);

                        // DestinationIdentifierÌêæOÉpÉÌàÌñÈ¢êÍ^b`æ¾Öð½·
                        if (destinationIdentifier != Guid.Empty)
                        {
                            parentTargetPhysicalGroup = physicalGroupDao.Read(destinationIdentifier);

                            // A non-empty destination must be an existing physical group. With an
                            // empty destination, the resource top is used instead.
                            if (parentTargetPhysicalGroup == null)
                            {
                                throw new ArgumentException("PhysicalGroupDestination");
                            }
                        }
                        else
                        {
                            // èÂMachineGroupTopæ¾
                            parentTargetPhysicalGroup = GetMachineGroupTop(session);
                        }

                        // The chosen parent may be null when the destination is empty and the CMDB
                        // holds no resource top; in that case the group is only
                        // disconnected, which leaves it at the top.
                        Logger.DebugLogging(DLevel.INFO, (parentTargetPhysicalGroup == null ? "null" : parentTargetPhysicalGroup.Name));

                        // Only collected groups of type Raid or ResourcePool lose their link to
                        // the target group. An empty collection skips the loop.
                        if (parentPhysicalGroupCollection.Count != 0)
                        {
                            // [N`FbN
                            foreach (PhysicalGroup parentTargetPG in parentPhysicalGroupCollection)
                            {
                                if (parentTargetPG.Type == PhysicalGroupType.Raid ||
                                    parentTargetPG.Type == PhysicalGroupType.ResourcePool)
                                {
                                    physicalGroupDao.Disconnect(parentTargetPG, targetPhysicalGroupCollection);
                                }
                            }
                        }
                        if (parentTargetPhysicalGroup != null)
                        {
                            physicalGroupDao.Connect(parentTargetPhysicalGroup, targetPhysicalGroupCollection);
                        }
                    } 
                    else
                    {
                        // Reached when the identifier matched both a machine and a physical group,
                        // or neither.
                        throw new ArgumentException("targetIdentifier");
                    }
                    
                    // ÛÌè
                    session.Commit();

                } // using
            }

            {
                // A machine move is logged with the TargetMachine label; a group move uses
                // ActionLog's group-type string. If the transaction threw, no entry is written.
                UniversalConnectorEvent theEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
                if (targetMachine != null)
                {
                    ManagementLog.InformationLog(theEvent.ID, EventHistoryLevel.Normal, ActionLog.GetMessageWithTarget(theEvent.EventHistory, Resource.TargetMachine, targetMachine.Name, Resource.ActionMove));
                }
                else if (targetPhysicalGroup != null)
                {
                    ManagementLog.InformationLog(theEvent.ID, EventHistoryLevel.Normal, ActionLog.GetMessageWithTarget(theEvent.EventHistory, ActionLog.GetGroupTypeString(targetPhysicalGroup), targetPhysicalGroup.Name, Resource.ActionMove));
                }
            }
        }

        /// <summary>
        /// wèIDÌtÅÍêÌXgpOððtÅwèIDÌXgpOÖÚ®·é
        /// ResourceViewpÌtÝ½·éBGroupTree©çé±Æ¥é·é±ÆÍÜ½ÈI
        /// Ä^Cv:MachinePhysicalGroup
        /// </summary>
        public void MoveTreeNodes(ViewType viewType, Guid[] targetIdentifierList, Guid destinationIdentifier)
        {
            // this version's views, as the console and the shell send them, under the names read below
            viewType = viewType == ViewType.ResourceView ? ViewType.ServerResource : viewType == ViewType.GroupView ? ViewType.Server : viewType;
            // The lambda returns true only after the move has run. An exception thrown inside it
            // ends the command before that return.
            this.TryInvokeAdministrators(new UniversalConnectorServer.ModifyCommand(() =>
            {
                // The same null check is repeated inside MoveTreeNodesInResourceView.
                if (targetIdentifierList == null)
                {
                    throw new ArgumentException(string.Format(Thread.CurrentThread.CurrentCulture, Resource.ArgumentExceptionMessage, "targetIdentifierList"));
                }
                if (targetIdentifierList.Length < 0)
                {
                    throw new ArgumentException(string.Format(Thread.CurrentThread.CurrentCulture, Resource.ArgumentExceptionMessage, "targetIdentifierList"));
                }

                // After the mapping above, a GroupView request arrives here as Server and is
                // refused. Only ResourceView or ServerResource requests move anything.
                switch (viewType)
                {
                    case ViewType.Server:
                        // GroupViewÍ¥ú
                        throw new ArgumentException(string.Format(Thread.CurrentThread.CurrentCulture, Resource.ArgumentExceptionMessage, "viewType"));
                    case ViewType.ServerResource:
                        // Moves the whole list in one transaction.
                        MoveTreeNodesInResourceView(targetIdentifierList, destinationIdentifier);
                        break;
                    default:
                        throw new ArgumentException(string.Format(Thread.CurrentThread.CurrentCulture, Resource.ArgumentExceptionMessage, "viewType"));
                }

                return true;
            }));
        }

        /// <summary>
        /// iXgpOÚ®
        /// </summary>
        /// <param name="targetIdentifierList">Úpiª/param>
        /// <param name="destinationIdentifier">Úæiª/param>
        private void MoveTreeNodesInResourceView(Guid[] targetIdentifierList, Guid destinationIdentifier)
        {
            // Holds the names of the machines actually found; they are used for the single log
            // entry at the end.
            List<string> targetNameList = new List<string>();

            if (targetIdentifierList == null)
            {
                throw new ArgumentException(string.Format(Thread.CurrentThread.CurrentCulture, Resource.ArgumentExceptionMessage, "targetIdentifierList"));
            }
            if (targetIdentifierList.Length < 0)
            {
                throw new ArgumentException(string.Format(Thread.CurrentThread.CurrentCulture, Resource.ArgumentExceptionMessage, "targetIdentifierList"));
            }

            lock (typeof(UniversalConnectorServer))
            {
                // CmdbBaseÌè¶¬
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    // DaoÌ¶¬
                    MachineDao machineDao = session.GetDao<MachineDao>();
                    PhysicalGroupDao physicalGroupDao = session.GetDao<PhysicalGroupDao>();

                    PhysicalGroupCollection parentPhysicalGroupCollection = new PhysicalGroupCollection();
                    PhysicalGroup parentTargetPhysicalGroup = new PhysicalGroup();
                    // Gathers every machine found, so all of them are connected to the destination
                    // by one Connect call.
                    MachineCollection machineCollection = new MachineCollection();

                    // Ú®æªóÌé¢
                    if (destinationIdentifier == Guid.Empty)
                    {
                        // The destination is checked before any target is read, so an empty
                        // destination changes nothing.
                        throw new ArgumentException(string.Format(Thread.CurrentThread.CurrentCulture, Resource.ArgumentExceptionMessage, "destinationIdentifier"));
                    }

                    // targetIdentifierListÉ|ÂÁÄãÂÜÆ§[v

                    foreach (Guid targetIdentifier in targetIdentifierList)
                    {
                        //targetIdentifierð¼Éæµobti[^ðæ¾
                        Machine targetMachine = machineDao.Read(targetIdentifier);
                        // Identifiers that do not resolve to a machine, including physical group
                        // IDs, are skipped without error, so this batch path moves only machines.
                        if (targetMachine != null)
                        {
                            machineCollection.Add(targetMachine);
                            targetNameList.Add(targetMachine.Name);

                            // Hubp@l.ÉÚ®æ.Hubp{[iÌÄü©°ðæÁÄjóÉÇÁÄ
                            foreach (PhysicalGroup pg in physicalGroupDao.Enumerate(targetMachine))
                            {
                                // The collection is created once, outside the loop, and never
                                // cleared. For the second and later machines, the disconnect loop
                                // also walks groups collected for earlier ones. Example: first
                                // machine in Raid R1, second in Raid R2; for the second machine,
                                // Disconnect is called for both R1 and R2.
                                parentPhysicalGroupCollection.Add(pg);
                            }

                            MachineCollection targetMachineCollection = new MachineCollection();
                            targetMachineCollection.Add(targetMachine);

                            // [N`FbN
                            foreach (PhysicalGroup targetPhysicalGroup in parentPhysicalGroupCollection)
                            {
                                if (targetPhysicalGroup.Type == PhysicalGroupType.Raid ||
                                    targetPhysicalGroup.Type == PhysicalGroupType.ResourcePool)
                                {
                                    machineDao.Disconnect(targetPhysicalGroup, targetMachineCollection);
                                }
                            }
                        }
                    }

                    //Úæ¢¢ÌÅpPG{[epó¾é
                    PhysicalGroup phisicalGroup = physicalGroupDao.Read(destinationIdentifier);

                    // The destination is validated only after all the disconnects. If it throws,
                    // Commit is not reached and none of the disconnects are committed.
                    if (phisicalGroup == null)
                    {
                        throw new ArgumentException(string.Format(Thread.CurrentThread.CurrentCulture, Resource.ArgumentExceptionMessage, "physicalGroupDestination"));
                    }

                    // An ExecuteGroup cannot take machines directly. This is the same rule as in
                    // the single-node move.
                    if (phisicalGroup.Type == PhysicalGroupType.ExecuteGroup)
                    {
                        throw new ArgumentException(string.Format((Library.Resource.ArgumentExceptionMessageNotExecuteGroup)));
                    }

                    // If no identifier named a machine, Connect gets an empty collection and the
                    // transaction is still committed.
                    machineDao.Connect(phisicalGroup, machineCollection);

                    // ÛÌè
                    session.Commit();
                }
            }

            {
                UniversalConnectorEvent theEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
                // One log entry names all found machines, joined by ActionLog.GetTargets.
                ManagementLog.InformationLog(theEvent.ID, EventHistoryLevel.Normal, ActionLog.GetMessageWithTarget(theEvent.EventHistory, Resource.TargetMachine, ActionLog.GetTargets(targetNameList), Resource.ActionMove));
            }
        }

        /// <summary>
        /// Returns normally when the target's name is unique among its future siblings, and throws
        /// otherwise. For the Server view the siblings are server groups, either the destination's
        /// children or the top groups, and smart-group names are checked too. For the
        /// ServerResource view they are physical groups, with the resource top's children counting
        /// as the top level.
        /// </summary>
        private void IsMovableTreeNode(Transaction session, ViewType viewType, Guid targetIdentifier, Guid destinationIdentifier)
        {
            if (viewType == ViewType.Server)
            {
                ServerGroupDao serverGroupDao = session.GetDao<ServerGroupDao>();

                IEnumerable<ServerGroup> serverGroupList = null;

                // The target and the parent are read from the caller's session. The parent is used
                // only when the destination is not empty.
                ServerGroup target = serverGroupDao.Read(targetIdentifier);

                ServerGroup parent = serverGroupDao.Read(destinationIdentifier);

                if (destinationIdentifier != Guid.Empty)
                {
                    // ßÎÛnullÅÈ¯êÎavOðæ¾
                    serverGroupList = serverGroupDao.Enumerate(parent);
                }
                else
                {
                    // ìÅ¡İ SG-01ÌdÌ½¸h~
                    serverGroupList = serverGroupDao.EnumerateTop();
                }

                // A null sibling enumeration is reported as an ArgumentNullException rather than
                // treated as no siblings.
                if (serverGroupList == null)
                {
                    throw new ArgumentNullException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "serverGroupList"));
                }
                
                // The target's own record is skipped, so re-parenting a group into its current
                // parent never clashes with itself.
                foreach (ServerGroup sg in serverGroupList)
                {
                    //ÚÈOÌavOðæ¾
                    if(sg.Identifier != targetIdentifier)
                    {
                        // Names are compared after ToUpper in the current culture. Example: moving
                        // "Web" into a group that holds "WEB" throws ExecuteExceptionNotUnique.
                        if (sg.Name.ToUpper() == target.Name.ToUpper())
                        {
                            throw new ArgumentException(Resource.ExecuteExceptionNotUnique);
                        }
                    }
                }

                //AvOpØggÉ¢Ä·Åwè©»è
                if (!isNotExistSmartGroupName(destinationIdentifier, target.Identifier, target.Name))
                {
                    // A false result from isNotExistSmartGroupName for this destination, target ID
                    // and name refuses the move. The target's name is put into the message.
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ExecuteExceptionNameUsedSmartGroup, target.Name));
                }

            }
            else if (viewType == ViewType.ServerResource)
            {
                // The resource branch checks only physical-group sibling names; it has no
                // smart-group check.
                PhysicalGroupDao physcalGroupDao = session.GetDao<PhysicalGroupDao>();

                IEnumerable<PhysicalGroup> groupList = null;

                PhysicalGroup target = physcalGroupDao.Read(targetIdentifier);

                //targetIdentifierð¼Éæµobti[^ðæ¾
                PhysicalGroup parent = physcalGroupDao.Read(destinationIdentifier);

                // æê{[ÌÇpv¡
                if (destinationIdentifier != Guid.Empty)
                {
                    // DestinationIdentifierªðw·ÆdÌ½¸ª¶´½èÅ«¸Éé
                    groupList = physcalGroupDao.Enumerate(parent, Dependency.None);
                }
                else
                {
                    // The resource top's children count as the top level.
                    groupList = EnumerateMachineGroupTop(session);
                }

                // Same guard as the server branch, including the "serverGroupList" name in its
                // message.
                if (groupList == null)
                {
                    throw new ArgumentNullException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "serverGroupList"));
                }

                // Same rule as for server groups: any other sibling whose upper-cased name equals
                // the target's refuses the move.
                foreach (PhysicalGroup pg in groupList)
                {
                    //ÚÈOÌavOðæ¾
                    if(pg.Identifier != targetIdentifier)
                    {
                        if (pg.Name.ToUpper() == target.Name.ToUpper())
                        {
                            throw new ArgumentException(Resource.ExecuteExceptionNotUnique);
                        }
                    }
                }
            }
            else
            {
                // Any view other than Server or ServerResource is refused.
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "viewType"));
            }
        }

        #region ResourceView EnumerateMachineGroupTop
        /// <summary>
        /// Example: top groups [MachineGroupTop, DC1], where MachineGroupTop has children [A, B],
        /// give [A, B, DC1].
        /// </summary>
        private IEnumerable<PhysicalGroup> EnumerateMachineGroupTop(Transaction session)
        {
            PhysicalGroupDao dao = session.GetDao<PhysicalGroupDao>();

            #region ReadMode·êÌÌPhysicalGroupð¼Ìæ¾Î»
            // The top groups are copied into a List so that Find, Remove and InsertRange can be
            // used.
            List<PhysicalGroup> groupList = new List<PhysicalGroup>(dao.EnumerateTop());

            // The resource top (MachineGroupTop) stands for its child groups; the other top groups
            // (the providers' datacenters) stand beside them.
            PhysicalGroup top = groupList.Find(g => g.NodeType == NodeType.MachineGroupTop);
            // If no top group has NodeType MachineGroupTop, the top groups are returned unchanged.
            if (top != null)
            {
                groupList.Remove(top);
                // The top's direct children go to the front, ahead of the remaining top groups.
                groupList.InsertRange(0, dao.Enumerate(top, Dependency.None));
            }
            #endregion

            return groupList;
        }

        /// <summary>
        /// Returns the resource top (MachineGroupTop) or null; null means groups moved to the top
        /// hang directly under the tree root.
        /// </summary>
        private PhysicalGroup GetMachineGroupTop(Transaction session)
        {
            PhysicalGroupDao dao = session.GetDao<PhysicalGroupDao>();

            #region ReadMode·êÌÌPhysicalGroupð¼Ìæ¾Î»
            List<PhysicalGroup> groupList = new List<PhysicalGroup>(dao.EnumerateTop());

            // Find returns the first top group with NodeType MachineGroupTop, or null if there is
            // none.
            PhysicalGroup pg = groupList.Find(g => g.NodeType == NodeType.MachineGroupTop);
            #endregion

            return pg;
        }
        #endregion
        #endregion

        #region For MachineTag Action
        /// <summary>
        /// X§íÉ}Ì polder[Ìîñðíµ½ê[Ìîñðíµ½ê[Îè<!--jZ-->
        /// </summary>
        /// <param name="machineIdentifierList"></param>
        public void DeleteMachine(Guid[] machineIdentifierList)
        {
            // Every machine in the list is checked and deleted in one transaction with a single
            // Commit. One refused machine leaves none of the call's changes committed.
            this.TryInvokeAdministrators(new UniversalConnectorServer.ModifyCommand(() =>
            {
                if (machineIdentifierList == null)
                {
                    // A null list throws ArgumentNullException. Other argument errors in this file
                    // use ArgumentException.
                    throw new ArgumentNullException("machineIdentifierList");
                }

                if (machineIdentifierList.Length < 0)
                {
                    throw new ArgumentException(string.Format(Thread.CurrentThread.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifierList"));
                }

                lock (typeof(UniversalConnectorServer))
                {
                    // CmdbBaseÌè¶¬
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        // DaoÌ¶¬
                        MachineDao machineDao = session.GetDao<MachineDao>();
                        PartsDao partsDao = session.GetDao<PartsDao>();
                        PartsGroupDao partsGroupDao = session.GetDao<PartsGroupDao>();
                        ServerGroupDao serverGroupDao = session.GetDao<ServerGroupDao>();
                        ServerDefinitionDao serverDefinitionDao = session.GetDao<ServerDefinitionDao>();
                        // The reads and enumerations below use the first DAO instances, and the
                        // deletes go through these second instances taken from the same session.
                        MachineDao machineDao2 = session.GetDao<MachineDao>();
                        PartsDao partsDao2 = session.GetDao<PartsDao>();
                        PartsGroupDao partsGroupDao2 = session.GetDao<PartsGroupDao>();

                        //·Instance©çí·é
                        foreach (Guid machineId in machineIdentifierList)
                        {
                            // Empty identifiers are skipped, and identifiers with no machine
                            // record are skipped by the null check below.
                            if (machineId == Guid.Empty)
                            {
                                continue;
                            }

                            Machine machine = machineDao.Read(machineId);

                            if (machine != null)
                            {

                                // A machine that is Managed and not in Maintenance aborts the
                                // whole call with ExecuteExceptionCannotDelete. A machine in
                                // Maintenance, or one that is not Managed, goes on to deletion.
                                if (machine.MaintenanceStatus != MaintenanceStatus.Maintenance && machine.ManagedStatus == ManagedStatus.Managed)
                                {
                                    throw new ArgumentException(string.Format(Resource.ExecuteExceptionCannotDelete, machine.Name));
                                }

                                // The machine stays reserved while it is taken out of its groups
                                // and its records are deleted.
                                using (ReserveResource scope = new ReserveResource(machine))
                                {

                                    // Î°Ì²[NtOðFé
                                    if (machine.RunningStatus == RunningStatus.Stopping)
                                    {
                                        // A Stopping machine is first returned to the pool of the
                                        // server group it is running in, if GetRunning finds one.
                                        ServerGroup running = serverGroupDao.GetRunning(machine);

                                        if (running != null)
                                        {
                                            machineDao.ToPool(machine, running);
                                        }
                                    }

                                    // flPool©çÖï
                                    foreach (ServerGroup serverGroup in serverGroupDao.EnumeratePool(machine))
                                    {
                                        // The machine is then moved from each pool that
                                        // EnumeratePool returns for it to the shared pool.
                                        machineDao.ToSharedPool(machine, serverGroup);
                                    }

                                    // Parts
                                    foreach (Parts parts in partsDao.Enumerate(machine))
                                    {
                                        // Parts are deleted first, then parts groups, and the
                                        // machine record last.
                                        partsDao2.Delete(parts);
                                    }
                                    // Parts_Group
                                    foreach (PartsGroup partsGroup in partsGroupDao.Enumerate(machine))
                                    {
                                        partsGroupDao2.Delete(partsGroup);
                                    }
                                    // Machine
                                    machineDao2.Delete(machine);

                                }
                            }
                        } // foreach

                        // CmdbÌXV
                        session.Commit();
                    } // using
                }
                // Returns true only when every listed machine has been processed and the
                // transaction committed.
                return true;
            }));
        }
        #endregion




    }
}
