/*
 * Selects, for a change operation, a destination physical server in the destination server group
 * that is related to a source server, and writes the match into the shared parameter table. Invoke
 * locks and validates the source and destination groups, an optional destination server definition
 * and an optional machine. It then builds a destination candidate list and a source list, which is
 * either the single specified machine or the servers of the source group. Destination elements are
 * paired with source elements that resolve to the same physical server, and each pair is checked
 * for network setting, server condition and storage. The first pair whose logical server matches a
 * source element is written to PartsParams by SetTableForChange; if none matches, the destination
 * locks are released and a failure status is raised.
 */
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;

/// <summary>
/// 変更の際,対象のMachine及び,DestnationServerGroupから移設先グループを取得し
/// SourceServerGroup,DestinationServerGroup,Machine,
/// ServerDefinition,WorkGroup,ModelGroup,PSMachineをTableに格納するParts
/// </summary>
namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Part used by a change sequence: the constructor declares the parameter keys and group lock
    /// keys, Lock adds the machine itself as a lock target, and Invoke performs the search and
    /// fills the output keys.
    /// </summary>
    public class GetTargetGroupAndServer_ChangeReal : PartBase
    {
        /// <summary>
        /// key is Search type.
        /// </summary>
        private const string SRVSEARCHTYPE = "SrvSearchType";

        /// <summary>
        /// key is Machine.
        /// </summary>
        private const string MACHINE = "Machine";

        /// <summary>
        /// key is Source server group.
        /// </summary>
        private const string SOURCESERVERGROUP = "SourceServerGroup";

        /// <summary>
        /// key is Destnation server group.
        /// </summary>
        private const string DESTNATIONSERVERGROUP = "DestnationServerGroup";

        /// <summary>
        /// key is Destination server definition. 
        /// </summary>
        private const string DESTINATIONSERVERDEFINITION = "DestinaitonServerDefinition";

        /// <summary>
        /// key is WorkGroup.
        /// </summary>
        private const string WORKGROUP = "WorkGroup";

        /// <summary>
        /// key is modelgroup.
        /// </summary>
        private const string MODELGROUP = "ModelGroup";

        /// <summary>
        /// key is physical server.
        /// </summary>
        private const string PSERVER = "PServer";

        /// <summary>
        /// key is Source workgroup.
        /// </summary>
        private const string SRCWORKGROUP = "SrcWorkGroup";

        /// <summary>
        /// sub status bit of delete pending machine.
        /// </summary>
        private const int MACHINESUBSTATUS_DELETEPENDING = 8;

        /// <summary>
        /// result code of success.
        /// </summary>
        private const int RESULT_SUCCESS = 0;

        /// <summary>
        /// result code of error.
        /// </summary>
        private const int RESULT_ERROR = 1;

        /// <summary>
        /// Constructor.
        /// </summary>
        public GetTargetGroupAndServer_ChangeReal()
        {
            // Regist parts description.
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.GetTargetGroupAndServer_ChangeReal_PartsDescription;

            // Regist parts information.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SRVSEARCHTYPE, typeof(string)));
            // Machine is optional input that narrows the source to one server, and it is also
            // output: SetTableForChange overwrites it with the matched source logical server.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
            // The source and destination groups are required inputs; Invoke replaces each one with
            // the instance returned by its lock.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SOURCESERVERGROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(DESTNATIONSERVERGROUP, typeof(ServerGroup)));
            // Optional input; when it is given it must exist in the destination general group and
            // be unused, and after a match it is overwritten with the definition that was actually
            // used.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(DESTINATIONSERVERDEFINITION, typeof(ServerDefinition)));
            // PServer, WorkGroup, ModelGroup and SrcWorkGroup are outputs only, written by
            // SetTableForChange after a successful match.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(PSERVER, typeof(Machine)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(WORKGROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(MODELGROUP, typeof(ServerGroup)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(SRCWORKGROUP, typeof(ServerGroup)));

            // Both group keys are lock targets for change use, so the base lock covers the groups
            // that are named in the parameters.
            this.LockTarget.AddLockTargetKey(SOURCESERVERGROUP, ASLockManager.LockAction.UseChange, false);
            this.LockTarget.AddLockTargetKey(DESTNATIONSERVERGROUP, ASLockManager.LockAction.UseChange, false);
        }

        /// <summary>
        /// Execute lock.
        /// </summary>
        public override void Lock()
        {
            // The as cast yields null when the stored value is not a Machine, and in that case
            // only the group keys registered in the constructor are locked.
            Machine machine = this.PartsParams[MACHINE] as Machine;
            if (machine != null)
            {
                // The machine is added by identifier at lock time, because its value is only known
                // once the parameters have been filled.
                this.LockTarget.AddLockTargetId(machine.Identifier, ASLockManager.LockAction.UseChange, false);
            }

            // The base call runs after the machine identifier has been added, so that the machine
            // is included in the lock request.
            base.Lock();
        }

        /// <summary>
        /// Execution process of Parts.
        /// </summary>
        public override void Invoke()
        {
            // System.NotSupportedException, thrown for VM model groups, is turned into the part's
            // not-supported report; every other exception propagates unchanged.
            try
            {
                // get Object of this Parts Utility.
                using (GetTargetGroupAndServerUtl psv_getms_util = new GetTargetGroupAndServerUtl(this))
                {
                    // initialize
                    bool psv_getms_bReqSrvSearch = false;
                    // Receives the definition returned through out by the network-setting check on
                    // each paired work group.
                    ServerDefinition psv_getms_SrvunusedDef = null;
                    // Holds the destination server definition: either the supplied parameter after
                    // validation, or one obtained and locked per candidate work group when none
                    // was supplied; it is written back on success.
                    ServerDefinition psv_getms_SrvDef = null;

                    // Trace marks the start of the change search so that the phase logs which
                    // follow can be correlated.
                    PartsLog.Logger(DLevel.TRACE, "Start InvokeForChange.");

                    // status update "Search phase 1"
                    this.StatusDescription = ZenvoNor.ActionSequence.Resource.Search_ChangePhase1;

                    // check of ServerGroup(1st step)
                    ServerGroupType psv_getms_ModelType;
                    // get "SourceServerGroup" from Parts parameter.
                    ServerGroup psv_getms_pSrcSrvGrp = this.PartsParams[SOURCESERVERGROUP] as ServerGroup;
                    // Receives the instance produced by TryLock; it stays null when the lock does
                    // not supply a replacement.
                    ServerGroup psv_getms_LockedGroup = null;
                    // The source group is mandatory, because its name is used in the lock message
                    // and its model type is inspected next.
                    if (psv_getms_pSrcSrvGrp == null)
                    {
                        PartsLog.Logger(DLevel.ERROR, "Sourceservergroup is Null");
                        // continuation impossibility if a parameter is null.
                        this.ThrowArgumentNullException(SOURCESERVERGROUP);
                    }
                    // A failed lock aborts with a message naming the group; on success the locked
                    // instance, when one is returned, replaces the parameter so that later steps
                    // and later parts see it.
                    if (!psv_getms_util.TryLock(psv_getms_pSrcSrvGrp, ASLockManager.LockAction.UseChange, out psv_getms_LockedGroup))
                    {
                        this.ThrowFailStatusException(string.Format(ZenvoNor.ActionSequence.Resource.Search_LockFail, psv_getms_pSrcSrvGrp.Name));
                    }
                    if (psv_getms_LockedGroup != null)
                    {
                        psv_getms_pSrcSrvGrp = psv_getms_LockedGroup;
                    }
                    // update server group information.
                    this.PartsParams[SOURCESERVERGROUP] = psv_getms_pSrcSrvGrp;

                    // get the model group type.
                    psv_getms_ModelType = psv_getms_util.GetModelGroupType(psv_getms_pSrcSrvGrp);

                    // execution determination of discovery processing to server group classification specified.
                    if (ServerGroupType.VM == psv_getms_ModelType)
                    {
                        // specified VM group is an error.
                        PartsLog.Logger(DLevel.ERROR, "SourceMachinegroup is VM. :SourceType {0} ModelType {1}", psv_getms_pSrcSrvGrp.Type.ToString(), psv_getms_ModelType.ToString());
                        // A VM model type on the source side is rejected before any destination
                        // work is done; the catch at the end converts this exception into the
                        // part's not-supported report.
                        throw new System.NotSupportedException(ZenvoNor.ActionSequence.Resource.GetTargetGroupAndServer_Change_Type_NotSupport);
                    }

                    // check of ServerGroup(1st step)
                    // get "DestnationServerGroup" from Parts parameter.
                    ServerGroup psv_getms_pDstSrvGrp = this.PartsParams[DESTNATIONSERVERGROUP] as ServerGroup;
                    // Same lock-and-replace handling as for the source group, now applied to the
                    // destination group.
                    ServerGroup psv_getms_LockedGroup_dst = null;
                    if (psv_getms_pDstSrvGrp == null)
                    {
                        PartsLog.Logger(DLevel.ERROR, "DestnationServerGroup is Null");
                        // continuation impossibility if a parameter is null.
                        this.ThrowArgumentNullException(DESTNATIONSERVERGROUP);
                    }
                    // The destination group is locked for change use; if the lock fails, the
                    // search stops with the group name in the message.
                    if (!psv_getms_util.TryLock(psv_getms_pDstSrvGrp, ASLockManager.LockAction.UseChange, out psv_getms_LockedGroup_dst))
                    {
                        this.ThrowFailStatusException(string.Format(ZenvoNor.ActionSequence.Resource.Search_LockFail, psv_getms_pDstSrvGrp.Name));
                    }
                    if (psv_getms_LockedGroup_dst != null)
                    {
                        psv_getms_pDstSrvGrp = psv_getms_LockedGroup_dst;
                    }
                    // update server group information.
                    this.PartsParams[DESTNATIONSERVERGROUP] = psv_getms_pDstSrvGrp;

                    // get the model group type.
                    psv_getms_ModelType = psv_getms_util.GetModelGroupType(psv_getms_pDstSrvGrp);

                    // execution determination of discovery processing to server group classification specified.
                    if (ServerGroupType.VM == psv_getms_ModelType)
                    {
                        // specified VM group is an error.
                        PartsLog.Logger(DLevel.ERROR, "DestnationMachinegroup is VM. :DestnationType {0} ModelType {1}", psv_getms_pDstSrvGrp.Type.ToString(), psv_getms_ModelType.ToString());
                        // The destination side rejects VM model groups in the same way as the
                        // source side, so both groups must have a non-VM model type.
                        throw new System.NotSupportedException(ZenvoNor.ActionSequence.Resource.GetTargetGroupAndServer_Change_Type_NotSupport);
                    }

                    // Optional input; when it is absent, psv_getms_findServerDef stays false and a
                    // definition is taken later from each candidate's work group.
                    psv_getms_SrvDef = this.PartsParams[DESTINATIONSERVERDEFINITION] as ServerDefinition;
                    bool psv_getms_findServerDef = false;
                    if (psv_getms_SrvDef != null)
                    {
                        // Validation steps for a supplied definition: the group must not be Root,
                        // the definition must be listed under the general group, it must be
                        // lockable, and it must not already be used.
                        PartsLog.Logger(DLevel.INFORM, "Check DestinationServerDefintion {0}", psv_getms_SrvDef.HostName);


                        // A Root destination group has no usable definition list, so a supplied
                        // definition is refused for it.
                        if (psv_getms_pDstSrvGrp.Type == ServerGroupType.Root)
                        {
                            this.ThrowNotSupportedException(string.Format(ZenvoNor.ActionSequence.Resource.GroupNotSupported, psv_getms_pDstSrvGrp.Type.ToString()));
                        }

                        // The parent is needed only for non-General groups, because definitions
                        // are enumerated from the general group.
                        ServerGroup psv_getms_ParentGroup = null;
                        ServerDefinitionCollection psv_getms_SrvDefColl = null;

                        // Get ServerDefinition from DetesinationServerGroup
                        if (psv_getms_pDstSrvGrp.Type == ServerGroupType.General)
                        {
                            // A General destination group owns its definitions directly, so they
                            // are enumerated from that group itself.
                            psv_getms_SrvDefColl = ZenvoNor.DataAccess.ServerDefinition.Enumerate(psv_getms_pDstSrvGrp);
                        }
                        else
                        {
                            // For model or other non-General groups, definitions are read from the
                            // parent group; a missing parent aborts the search with the group
                            // name.
                            psv_getms_ParentGroup = ZenvoNor.DataAccess.ServerGroup.GetParent(psv_getms_pDstSrvGrp);
                            if (psv_getms_ParentGroup == null)
                            {
                                this.ThrowFailStatusException(string.Format(ZenvoNor.ActionSequence.Resource.FailedToGetGeneralGrioupFromModel, psv_getms_pDstSrvGrp.Name));
                            }

                            psv_getms_SrvDefColl = ZenvoNor.DataAccess.ServerDefinition.Enumerate(psv_getms_ParentGroup);
                        }

                        // A null or empty definition list fails with the "no unused definition"
                        // status before any host name is compared.
                        if (psv_getms_SrvDefColl == null || psv_getms_SrvDefColl.Count <= 0)
                        {
                            this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_NotExistUnsedSrvdef);
                        }
                        // Linear search; the loop stops at the first definition whose host name
                        // matches.
                        foreach (ServerDefinition psv_getms_serverDef in psv_getms_SrvDefColl)
                        {
                            // The match is by host name only, using ordinal string equality, so a
                            // difference in letter case counts as not found.
                            if (psv_getms_serverDef.HostName == psv_getms_SrvDef.HostName)
                            {
                                psv_getms_findServerDef = true;
                                break;
                            }
                        }
                        if (!psv_getms_findServerDef)
                        {
                            // The supplied definition is not under the destination's general
                            // group, so it cannot be used for this change.
                            this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.GetUnusedServerDefinition_NotExistSpecifiedUnusedServerDefinition);
                        }

                        ServerDefinition lockedDef = null;
                        // The definition is locked with search use rather than change use, and the
                        // locked instance, when one is returned, replaces the parameter value.
                        if (!psv_getms_util.TryLock(psv_getms_SrvDef, ASLockManager.LockAction.UseSearch, out lockedDef))
                        {
                            this.ThrowFailStatusException(string.Format(ZenvoNor.ActionSequence.Resource.Search_LockFail, psv_getms_SrvDef.HostName));
                        }
                        if (lockedDef != null)
                        {
                            psv_getms_SrvDef = lockedDef;
                        }

                        // UsedFlag is read on the locked instance, so a definition that is already
                        // in use is rejected after locking rather than before.
                        if (psv_getms_SrvDef.UsedFlag)
                        {
                            this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_NotMatchSrvDef);
                        }

                        // Logged only after every check on the supplied definition has passed.
                        PartsLog.Logger(DLevel.INFORM, "Checked DestinationServerDefintion {0}", psv_getms_SrvDef.HostName);
                    }

                    // ----------------------------------------------------------------------------------
                    // 1st. destination server list ---- source information under lock reset
                    // ----------------------------------------------------------------------------------
                    List<Guid> psv_getms_DstSrvLockList = new List<Guid>();

                    // get "Machine" from Parts parameter.
                    Machine psv_getms_Machine = this.PartsParams[MACHINE] as Machine;
                    // A specified machine switches the source side to that single machine and
                    // enables the stricter condition check further down.
                    if (psv_getms_Machine != null)
                    {
                        Machine lockedMachine = null;
                        // The machine is locked for change use and replaced by the locked instance
                        // when one is returned.
                        if (!psv_getms_util.TryLock(psv_getms_Machine, ASLockManager.LockAction.UseChange, out lockedMachine))
                        {
                            this.ThrowFailStatusException(string.Format(ZenvoNor.ActionSequence.Resource.Search_LockFail, psv_getms_Machine.Name));
                        }
                        if (lockedMachine != null)
                        {
                            psv_getms_Machine = lockedMachine;
                        }

                        // Bit test on the sub status: for example a value of 9 gives 9 & 8 = 8,
                        // which is non-zero, so the machine is delete pending and rejected; a
                        // value of 7 gives 7 & 8 = 0 and passes.
                        if (0 != ((int)psv_getms_Machine.ManagedSubStatus & MACHINESUBSTATUS_DELETEPENDING))
                        {
                            this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_DeletePending);
                        }

                        // Because the specification of a Machine is the retrieval which assumes moving of a group,
                        // the retrieval of source VM is not required.
                        psv_getms_bReqSrvSearch = true;
                    }

                    // regist the required flag of destination server definition creation.
                    bool psv_getms_bSrvDefRequired = false;
                    // Shared return code for the utility calls; most callers treat RESULT_SUCCESS
                    // (0) as success, but the network-setting and definition lookups treat a
                    // positive value as success.
                    int rc = RESULT_SUCCESS;

                    // ----------------------------------------------------------------------------------
                    // 2nd. destination server list
                    // ----------------------------------------------------------------------------------
                    List<GetTargetGroupAndServerListElm> psv_getms_DstSrvList = new List<GetTargetGroupAndServerListElm>();
                    {
                        // ----------------------------------------------------------------------------------
                        // 3rd. source server list
                        // ----------------------------------------------------------------------------------
                        List<GetTargetGroupAndServerListElm> psv_getms_SrcSrvList = new List<GetTargetGroupAndServerListElm>();

                        // pair list of destination server.
                        List<GetTargetGroupAndServerListElm> psv_getms_PairSrvList = new List<GetTargetGroupAndServerListElm>();
                        {
                            // ----------------------------------------------------------------------------------
                            // 4rd. single element for each server group
                            // ----------------------------------------------------------------------------------
                            GetTargetGroupAndServerListElm psv_getms_DstSrvElm = new GetTargetGroupAndServerListElm();
                            {
                                // Starts empty and is replaced by the matched source element when
                                // a match is found; SetTableForChange reads it only after a match.
                                GetTargetGroupAndServerListElm psv_getms_SrcSrvElm = new GetTargetGroupAndServerListElm();

                                // ------------------------------------------
                                // 5th. required Server state. (1st step)
                                // ------------------------------------------
                                psv_getms_DstSrvList.Clear();
                                // Destination candidates are collected from the destination group
                                // with the HIGH priority step and the GRP_P_SRV pattern; any
                                // non-success code ends the search.
                                rc = psv_getms_util.GetServerList(psv_getms_pDstSrvGrp,  // server group
                                                         GetTargetGroupAndServerDef.SRVREF_PRI_STEP.HIGH,  // priority
                                                         GetTargetGroupAndServerDef.SRVREF_LIST_KIND.GRP_P_SRV,  // search pattern
                                                         psv_getms_DstSrvList);  // server list
                                if (rc != RESULT_SUCCESS)
                                {
                                    // The warning tells the destination list query apart from the
                                    // source queries, because all three raise the same
                                    // Search_Error status.
                                    PartsLog.Logger(DLevel.WARNING, "DestnationServerGroupList.    GetServerList() is Error.");
                                    this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                                }
                                // initialize list.
                                psv_getms_SrcSrvList.Clear();

                                // The search type is passed through only to SpecifiedMachine; the
                                // as cast gives null when the value is not a string.
                                string psv_getms_pType = this.PartsParams[SRVSEARCHTYPE] as string;

                                // With a specified machine the source list holds exactly one
                                // element built from it; otherwise it holds the source group's
                                // servers.
                                if (psv_getms_bReqSrvSearch)
                                {
                                    // Filled by SpecifiedMachine through both ref arguments, from
                                    // the machine and the source group.
                                    GetTargetGroupAndServerListElm psv_getms_SpecifiedElm = new GetTargetGroupAndServerListElm();

                                    // hold specified server.(1st step)
                                    rc = psv_getms_util.SpecifiedMachine(psv_getms_pType,  // category for machine
                                                                         psv_getms_Machine,  // machine
                                                                         psv_getms_pSrcSrvGrp,  // source server group
                                                                         ref psv_getms_SpecifiedElm,  // element of GetTargetGroupAndServerListElm
                                                                         ref psv_getms_SpecifiedElm);  // element of GetTargetGroupAndServerListElm
                                    // A failure to build the element for the specified machine
                                    // ends the search with Search_Error.
                                    if (rc != RESULT_SUCCESS)
                                    {
                                        PartsLog.Logger(DLevel.WARNING, "SpecifiedMachine() is Error.");
                                        this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                                    }

                                    // regist.
                                    psv_getms_SrcSrvList.Add(psv_getms_SpecifiedElm);
                                }
                                else
                                {
                                    // ------------------------------------------
                                    // 8th,10th. required Server state. (2nd step)
                                    // ------------------------------------------
                                    rc = psv_getms_util.GetServerList(psv_getms_pSrcSrvGrp,  // server group
                                                                 GetTargetGroupAndServerDef.SRVREF_PRI_STEP.LOW,  // priority
                                                                 GetTargetGroupAndServerDef.SRVREF_LIST_KIND.GRP_L_SRV,  // search pattern
                                                                 psv_getms_SrcSrvList);  // server list
                                    // Source servers are listed with the LOW priority step and the
                                    // GRP_L_SRV pattern, which differ from those of the
                                    // destination query.
                                    if (rc != RESULT_SUCCESS)
                                    {
                                        PartsLog.Logger(DLevel.WARNING, "GetServerList() is Error.");
                                        this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                                    }
                                }

                                // ------------------------------------------
                                // 12th. list of pair obtainment.
                                // ------------------------------------------

                                // initialize list.
                                psv_getms_PairSrvList.Clear();

                                // ------------------------------------------
                                // 13rd. destination server list loop
                                // ------------------------------------------
                                // get the lock from destination server list. 
                                foreach (GetTargetGroupAndServerListElm psv_getms_DstElm in psv_getms_util.GetLockedList(psv_getms_DstSrvList, psv_getms_DstSrvLockList))
                                {
                                    // GetLockedList yields destination elements and records their
                                    // lock identifiers in psv_getms_DstSrvLockList, which is
                                    // released on the failure path.
                                    PartsLog.Logger(DLevel.DEBUG, "List1st DstElm = {0}", psv_getms_DstElm.ModelGroup.Name);
                                    PartsLog.Logger(DLevel.DEBUG, "List1st DstElm Machine Type = {0}", psv_getms_DstElm.eServerResource.ToString());
                                    PartsLog.Logger(DLevel.DEBUG, "List1st DstElm ModelGroup Type = {0}", psv_getms_DstElm.ModelGroup.Type.ToString());


                                    // Only destination elements whose status is DUP_GRP_WORK and
                                    // whose resource is not VM are paired; all others are skipped
                                    // but stay locked.
                                    if (GetTargetGroupAndServerDef.SRVREF_SRV_STS.DUP_GRP_WORK == psv_getms_DstElm.eServerStatus
                                        && GetTargetGroupAndServerDef.SRVREF_SRV_RSC.VM != psv_getms_DstElm.eServerResource)
                                    {
                                        // get the source server list.
                                        List<Guid> psv_getms_SrcList1Lock = new List<Guid>();
                                        // Source locks taken while pairing this destination
                                        // element are recorded in their own list, so they can be
                                        // released apart from the destination locks.
                                        foreach (GetTargetGroupAndServerListElm psv_getms_SrcElm in psv_getms_util.GetLockedList(psv_getms_SrcSrvList, psv_getms_SrcList1Lock))
                                        {
                                            // The pairing rule depends on the source element: a
                                            // logical server resolves to its physical machine, and
                                            // any other server compares physical identifiers
                                            // directly.
                                            PartsLog.Logger(DLevel.DEBUG, "List2nd SrcElm = {0}", psv_getms_SrcElm.ModelGroup.Name);

                                            // call from the destination server list.
                                            if ((MachineSubType.LogicalServer & psv_getms_SrcElm.PhysicalServer.MachineSubType) == MachineSubType.LogicalServer)
                                            {
                                                // For a logical server, the physical machine is read
                                                // from the configuration database inside a short
                                                // transaction that is disposed as soon as it has
                                                // been read.
                                                ZenvoNor.Model.Machine relationMachine;
                                                using (ZenvoNor.ConfigurationManagement.Transaction t = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                                                {
                                                    ZenvoNor.ConfigurationManagement.Dao.Machine psv_getms_machineDao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                                                    relationMachine = psv_getms_machineDao.ReadPhysical(psv_getms_SrcElm.PhysicalServer);
                                                }

                                                // A logical server with no readable physical machine
                                                // stops the whole search instead of only skipping
                                                // this source element.
                                                if (relationMachine == null)
                                                {
                                                    this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_FaildToGetPSFromLS);
                                                }

                                                PartsLog.Logger(DLevel.DEBUG, "DstElm.PhysicalServer = {0}", psv_getms_DstElm.PhysicalServer.Name);
                                                PartsLog.Logger(DLevel.DEBUG, " relationMachine = {0}", relationMachine.Name);


                                                // Pair condition: the destination's physical server
                                                // is the source's underlying physical machine. For
                                                // example, a source logical server hosted on machine
                                                // P pairs with a destination element whose
                                                // PhysicalServer identifier is P.
                                                if (psv_getms_DstElm.PhysicalServer.Identifier == relationMachine.Identifier)
                                                {
                                                    // relationship conditions are satisfied.
                                                    GetTargetGroupAndServerListElm elem = new GetTargetGroupAndServerListElm();
                                                    // The pair is the destination element with
                                                    // LogicalServer set to the machine read for the
                                                    // source; the second pass compares against this same
                                                    // read machine.
                                                    elem = psv_getms_DstElm;
                                                    elem.LogicalServer = relationMachine;
                                                    psv_getms_PairSrvList.Add(elem);
                                                    // Only the first matching source is used, so each
                                                    // destination element adds at most one pair.
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                // A source that is not a logical server pairs when
                                                // both elements name the same physical server.
                                                if (psv_getms_DstElm.PhysicalServer.Identifier == psv_getms_SrcElm.PhysicalServer.Identifier)
                                                {
                                                    // relationship conditions are satisfied.
                                                    GetTargetGroupAndServerListElm elem = new GetTargetGroupAndServerListElm();
                                                    elem = psv_getms_DstElm;
                                                    // Here the pair carries the source's own
                                                    // LogicalServer, which the second pass compares by
                                                    // identifier.
                                                    elem.LogicalServer = psv_getms_SrcElm.LogicalServer;
                                                    psv_getms_PairSrvList.Add(elem);
                                                    // As in the logical-server branch, the first
                                                    // matching source ends the scan for this destination
                                                    // element.
                                                    break;
                                                }
                                            }
                                        }
                                        // The check is on the whole pair list, so this element's
                                        // source locks are released only while no destination
                                        // element has produced a pair yet.
                                        if (psv_getms_PairSrvList.Count == 0)
                                        {
                                            psv_getms_util.Unlock(psv_getms_SrcList1Lock);
                                        }
                                        // continue retrieval because the source VM conforming to a source machine was not able to be acquired.
                                    }
                                }

                                {
                                    // ------------------------------------------
                                    // 14th. verification of relationship conditions
                                    // ------------------------------------------
                                    GetTargetGroupAndServerDef.SRVREF_COND_CHK psv_getms_CHK = psv_getms_bReqSrvSearch ? GetTargetGroupAndServerDef.SRVREF_COND_CHK.MNT_WHCH_NWGRP : GetTargetGroupAndServerDef.SRVREF_COND_CHK.NON;

                                    // check the pair list.
                                    foreach (GetTargetGroupAndServerListElm psv_getms_DstSrvElm2 in psv_getms_PairSrvList)
                                    {
                                        if (GetTargetGroupAndServerDef.SRVREF_SRV_STS.DUP_GRP_WORK == psv_getms_DstSrvElm2.eServerStatus)
                                        {
                                            PartsLog.Logger(DLevel.DEBUG, "DstSrvElm.WorkGroup = {0} ", psv_getms_DstSrvElm2.WorkGroup.Name);
                                            // USEFUL mode checks the pair's work group network
                                            // setting; a positive return lets the pair proceed,
                                            // and zero or below skips it.
                                            rc = psv_getms_util.CheckGroupNetworkSetting(GetTargetGroupAndServerDef.SRVREF_NET_CHKMODE.USEFUL,
                                                                                        psv_getms_DstSrvElm2.WorkGroup,
                                                                                        null,
                                                                                        out psv_getms_SrvunusedDef);
                                            if (rc > RESULT_SUCCESS)
                                            {
                                                // Without a supplied definition, one is obtained and
                                                // locked from this pair's work group; if none is
                                                // available, the pair is skipped and the next one is
                                                // tried.
                                                if (!psv_getms_findServerDef)
                                                {
                                                    rc = psv_getms_util.GetServerDefinitionAndLock(psv_getms_DstSrvElm2.WorkGroup, out psv_getms_SrvDef);
                                                    if (rc <= RESULT_SUCCESS) continue;
                                                }

                                                try
                                                {
                                                    rc = RESULT_ERROR;
                                                    // A specified machine uses the MNT_WHCH_NWGRP check
                                                    // mode and a group search uses NON; the physical
                                                    // server, model group and chosen definition are
                                                    // checked together.
                                                    rc = psv_getms_util.CheckServerCondition(psv_getms_DstSrvElm2.PhysicalServer,
                                                                                psv_getms_DstSrvElm2.ModelGroup,
                                                                                psv_getms_SrvDef,
                                                                                psv_getms_CHK);
                                                }
                                                catch (FailOperationException)
                                                {
                                                    // A FailOperationException from the condition check
                                                    // rejects only this pair, and the loop moves on to
                                                    // the next one.
                                                    continue;
                                                }


                                                // Storage sufficiency is evaluated only after the
                                                // condition check has returned success, and both
                                                // must hold before the sources are matched.
                                                if (rc == RESULT_SUCCESS
                                                    && psv_getms_util.IsEnoughStorageSetting(psv_getms_DstSrvElm2.PhysicalServer, psv_getms_SrvDef))
                                                {
                                                    // A fresh lock list for this pair's source scan,
                                                    // released if no source matches.
                                                    List<Guid> psv_getms_SrcListLock = new List<Guid>();
                                                    // check the matching of source Elm.
                                                    foreach (GetTargetGroupAndServerListElm psv_getms_SrcSrvElm2 in psv_getms_util.GetLockedList(psv_getms_SrcSrvList, psv_getms_SrcListLock))
                                                    {
                                                        // Debug trace of the logical servers that are about
                                                        // to be compared for this pair.
                                                        PartsLog.Logger(DLevel.DEBUG, "DstSrvElm.LogicalServer = {0} SrcSrvElm.LogicalServer = {1}", psv_getms_DstSrvElm2.LogicalServer.Name, psv_getms_SrcSrvElm2.LogicalServer.Name);

                                                        PartsLog.Logger(DLevel.DEBUG, "SrcSrvElm.WorkGroup = {0} ", psv_getms_SrcSrvElm2.WorkGroup.Name);

                                                        // call from the source server list.
                                                        if ((MachineSubType.LogicalServer & psv_getms_SrcSrvElm2.PhysicalServer.MachineSubType) == MachineSubType.LogicalServer)
                                                        {
                                                            // Second pass for a logical-server source: its
                                                            // physical machine is read again and compared with
                                                            // the LogicalServer stored in the pair.
                                                            ZenvoNor.Model.Machine relationMachine;
                                                            using (ZenvoNor.ConfigurationManagement.Transaction t = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                                                            {
                                                                ZenvoNor.ConfigurationManagement.Dao.Machine psv_getms_machineDao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                                                                // The read happens inside its own transaction, which
                                                                // is disposed before the comparison below.
                                                                relationMachine = psv_getms_machineDao.ReadPhysical(psv_getms_SrcSrvElm2.PhysicalServer);
                                                            }
                                                            // As in the first pass, an unreadable physical
                                                            // machine aborts the search.
                                                            if (relationMachine == null)
                                                            {
                                                                this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_FaildToGetPSFromLS);
                                                            }
                                                            PartsLog.Logger(DLevel.DEBUG, "relationMachine = {0} ", relationMachine.Name);


                                                            // Matches because in the first pass the pair's
                                                            // LogicalServer was set to this same read machine,
                                                            // so identical identifiers mean the pair came from
                                                            // this source.
                                                            if (psv_getms_DstSrvElm2.LogicalServer.Identifier == relationMachine.Identifier)
                                                            {
                                                                // if all the conditions matched, it's OK.
                                                                psv_getms_DstSrvElm = psv_getms_DstSrvElm2;
                                                                // The matched source and destination become the
                                                                // result elements, and the flag ends both the source
                                                                // loop and the pair loop.
                                                                psv_getms_SrcSrvElm = psv_getms_SrcSrvElm2;
                                                                psv_getms_bSrvDefRequired = true;
                                                                break;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // For a non-logical source, the pair matches when
                                                            // its LogicalServer identifier equals the source's
                                                            // LogicalServer identifier.
                                                            if (psv_getms_DstSrvElm2.LogicalServer.Identifier == psv_getms_SrcSrvElm2.LogicalServer.Identifier)
                                                            {
                                                                // if all the conditions matched, it's OK.
                                                                psv_getms_DstSrvElm = psv_getms_DstSrvElm2;
                                                                // The match records both elements and sets the flag
                                                                // in the same way as the logical-server branch.
                                                                psv_getms_SrcSrvElm = psv_getms_SrcSrvElm2;
                                                                psv_getms_bSrvDefRequired = true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    // The first fully matching pair ends the search; its
                                                    // source locks are kept, while those of failed pairs
                                                    // are released below.
                                                    if (psv_getms_bSrvDefRequired)
                                                    {
                                                        // discontinuation of a search if conditions are satisfied.
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        // No source matched this pair, so its source locks
                                                        // are released before the next pair is tried.
                                                        psv_getms_util.Unlock(psv_getms_SrcListLock);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // On success the destination and source locks are not released
                                    // here; they remain held when the part returns.
                                    if (psv_getms_bSrvDefRequired)
                                    {
                                        // The definition is stored first, so that the chosen or
                                        // re-locked definition replaces the input before the
                                        // result table is written.
                                        PartsLog.Logger(DLevel.DEBUG, "For Change bMatched true");
                                        // update ServerDefinition.
                                        // Server definition may be re-assigned node information.
                                        this.PartsParams[DESTINATIONSERVERDEFINITION] = psv_getms_SrvDef;

                                        // store the information of the matched resource in a table.
                                        rc = SetTableForChange(this.PartsParams,
                                                                  psv_getms_SrcSrvElm,
                                                                  psv_getms_DstSrvElm);
                                        // Any non-success code from writing the table is reported
                                        // as Search_Error.
                                        if (rc != RESULT_SUCCESS)
                                        {
                                            PartsLog.Logger(DLevel.WARNING, "SetTableForChange() is Error.");
                                            this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                                        }


                                        // normal end
                                        return;
                                    }
                                    else
                                    {
                                        // Without a match, every destination lock taken by
                                        // GetLockedList is released before the failure status is
                                        // raised.
                                        psv_getms_util.Unlock(psv_getms_DstSrvLockList);
                                        // abnormal termination
                                        this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.Search_Error);
                                    }

                                }    // 14th. verification of relationship conditions
                            }
                        }    // 4rd. single element for each server group
                    }    // 2rd. destination server list
                }    // get Object of this Parts Utility.
            }
            catch (System.NotSupportedException ex)
            {
                // Rethrows through the part's own not-supported reporting, carrying the original
                // message.
                this.ThrowNotSupportedException(ex.Message);
            }
            catch (System.Exception)
            {
                // The bare throw keeps the original stack trace for every other exception.
                throw;
            }
        }

        /// <summary>
        /// set the information of the matched resource in a table.
        /// </summary>
        /// <param name="Data">Target shared scope of parts.</param>
        /// <param name="MatchedSrcElm">conforming to the conditions of source</param>
        /// <param name="MatchedDstElm">conforming to the conditions of destination</param>
        /// <returns>success:0</returns>
        private static int SetTableForChange(
        Dictionary<string, Object> Data,
        GetTargetGroupAndServerListElm MatchedSrcElm,
        GetTargetGroupAndServerListElm MatchedDstElm)
        {
            // WORKGROUP
            Data[WORKGROUP] = MatchedDstElm.WorkGroup;

            // MODELGROUP
            Data[MODELGROUP] = MatchedDstElm.ModelGroup;

            // PSERVER
            Data[PSERVER] = MatchedDstElm.PhysicalServer;

            // MACHINE
            Data[MACHINE] = MatchedSrcElm.LogicalServer;

            // SrcWorkGroup
            Data[SRCWORKGROUP] = MatchedSrcElm.WorkGroup;

            // The shown code returns success on its only path; note that MACHINE is overwritten
            // with the source's LogicalServer and PSERVER with the destination's PhysicalServer.
            return RESULT_SUCCESS;
        }
    }

}
