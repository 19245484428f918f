/*
 * Finds and validates candidate servers and server groups for action-sequence steps, reading the
 * configuration database through one lazily opened Transaction and its DAOs. GetServerList is the
 * main path: EnumGrpForElm resolves a category, work group or model group into model-group
 * elements, then EnumPServerForElm or EnumLServerForElm expands them into pooled physical or
 * running logical server elements, sorted per group and optionally reversed. Other methods check a
 * candidate's state, group membership, deployment manager, templates and storage fit, and either
 * return int codes or throw status exceptions. TryLock and GetLockedList reserve resources through
 * the PartBase lock target, so they need an instance built with a PartBase; Dispose releases the
 * shared transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.Provider;
using static ZenvoNor.ActionSequence.ASLockManager;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Machine = ZenvoNor.Model.Machine;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using Scenario = ZenvoNor.Model.Scenario;
using ScenarioImage = ZenvoNor.Model.ScenarioImage;
using Manager = ZenvoNor.Model.Manager;
using GTGS_DEF = ZenvoNor.ActionSequence.Parts.GetTargetGroupAndServerDef;


namespace ZenvoNor.ActionSequence.Parts
{
    using DiskController = ZenvoNor.Model.DiskController;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
	/// <summary>
	/// Holds per-job search state and a shared transaction. Most results are int codes cast from
	/// Error or GTGS_DEF.SRVREF_RC, and most methods catch DataAccessException to turn database
	/// read errors into FAILURE-style results. Not every constructor opens the transaction, so each
	/// method that needs a DAO opens the session and that DAO on first use. Queries therefore work
	/// on an instance from any constructor.
	/// </summary>
	class GetTargetGroupAndServerUtl : IDisposable
	{
		//-- Local variable --
		private string jobId;
		/// <summary>
		/// Stage number logged by CheckServerCondition and passed to the VMS registration check. It
		/// stays 1 unless a constructor supplies one.
		/// </summary>
		private int stage = 1;
		/// <summary>
		/// Affects only the ExecuteStatus.Abort case of the TYPE_ON and TYPE_OFF checks. True
		/// downgrades an aborted machine to WARN_SERVER_ABNORMAL_END; false throws AbortException.
		/// </summary>
		private bool DirtySearch = true;

		//-- Local Dao --
		PartBase partBase;
		/// <summary>
		/// Shared transaction behind all DAOs below, created by some constructors or lazily on
		/// first use, and disposed in Dispose. ReadScenarioImage opens its own separate transaction
		/// instead.
		/// </summary>
		Transaction session;
		/// <summary>
		/// Machine, server-definition and group DAOs. Each stays null until a constructor or the
		/// first method that needs it obtains it from session.
		/// </summary>
		Dao.Machine machineDao;
		Dao.ServerDefinition hostDao;
		Dao.ServerGroup groupDao;

		/// <summary>
		/// Leaves jobId, partBase, session and the DAOs unset. Query methods open the session
		/// lazily, but the locking methods dereference partBase and so need one of the PartBase
		/// constructors.
		/// </summary>
		public GetTargetGroupAndServerUtl()
		{
		}

		/// <summary>
		/// Opens the transaction and DAOs eagerly. Any failure is swallowed and leaves the rest of
		/// the fields null, so the lazy paths try again on first use.
		/// </summary>
		public GetTargetGroupAndServerUtl(string jobId)
		{
			this.jobId = jobId;
			try
			{
				session = Cmdb.Default.GetTransaction();
				machineDao = session.GetDao<Dao.Machine>();
				hostDao = session.GetDao<Dao.ServerDefinition>();
				groupDao = session.GetDao<Dao.ServerGroup>();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Takes job id and stage from the part, so log lines and the VMS registration check match
		/// the running step. Keeping partBase enables TryLock, Unlock and GetLockedList.
		/// </summary>
		public GetTargetGroupAndServerUtl(PartBase partBase)
		{
			this.partBase = partBase;
			this.jobId = partBase.JobId;
			this.stage = partBase.Stage;

			try
			{
				session = Cmdb.Default.GetTransaction();
				machineDao = session.GetDao<Dao.Machine>();
				hostDao = session.GetDao<Dao.ServerDefinition>();
				groupDao = session.GetDao<Dao.ServerGroup>();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Sets only the Abort handling mode. No session is opened here, so the first query creates
		/// it.
		/// </summary>
		public GetTargetGroupAndServerUtl(string jobId, bool bEnableDirtyAtSearch)
		{
			this.jobId = jobId;
			DirtySearch = bEnableDirtyAtSearch;
		}

		/// <summary>
		/// Overrides the stage without a partBase; the session is opened lazily.
		/// </summary>
		public GetTargetGroupAndServerUtl(string jobId, int stage)
		{
			this.jobId = jobId;
			this.stage = stage;
		}

		/// <summary>
		/// Same as the PartBase constructor, but also chooses the Abort handling that
		/// CheckServerCondition uses.
		/// </summary>
		public GetTargetGroupAndServerUtl(PartBase partBase, bool bEnableDirtyAtSearch)
		{
			this.partBase = partBase;
			this.jobId = partBase.JobId;
			this.stage = partBase.Stage;
			DirtySearch = bEnableDirtyAtSearch;

			try
			{
				session = Cmdb.Default.GetTransaction();
				machineDao = session.GetDao<Dao.Machine>();
				hostDao = session.GetDao<Dao.ServerDefinition>();
				groupDao = session.GetDao<Dao.ServerGroup>();
			}
			catch
			{
			}
		}


		/// <summary>
		/// Disposes the shared transaction if one was opened. Locks taken through partBase are not
		/// released here; callers release them with Unlock.
		/// </summary>
		public void Dispose()
		{
			if (session != null)
			{
				session.Dispose();
			}
		}

		/// <summary>
		/// Fills serverList with candidate elements for eListKind and returns Error.NONE, or clears
		/// serverList and returns a failure code. On error the whole list is cleared, including
		/// anything it held before. For group-based kinds, serverGroup is first resolved into
		/// sorted model-group elements. MODEL_GRP and VM_MODEL_GRP return those elements, while the
		/// server kinds expand them into machines. A LOW priority step reverses the sorted order
		/// before the elements are appended.
		/// </summary>
		public int GetServerList(ServerGroup serverGroup, GetTargetGroupAndServerDef.SRVREF_PRI_STEP ePriorityStep, GetTargetGroupAndServerDef.SRVREF_LIST_KIND eListKind,  List<GetTargetGroupAndServerListElm> serverList)
		{
			int iRet = (int)Error.NONE;
			try
			{
				switch (eListKind)
				{
					case GetTargetGroupAndServerDef.SRVREF_LIST_KIND.GRP_P_SRV: 	// Physical Server
					case GetTargetGroupAndServerDef.SRVREF_LIST_KIND.GRP_L_SRV: 	// Logical Server
					case GetTargetGroupAndServerDef.SRVREF_LIST_KIND.MODEL_GRP: 	// Model Group
					case GetTargetGroupAndServerDef.SRVREF_LIST_KIND.VM_GRP_L_SRV:	// VM Logical Server
					case GetTargetGroupAndServerDef.SRVREF_LIST_KIND.VM_MODEL_GRP:	// VM Model Group
					case GetTargetGroupAndServerDef.SRVREF_LIST_KIND.ALL_GRP_L_SRV:	// All Logical Server
						// Every group-based kind needs a group; NONGRP_P_SRV is the only kind that
						// may pass null.
						if (null == serverGroup)
						{
							serverList.Clear();
							PartsLog.Logger(DLevel.ERROR, "servergroup is null.");
							return (int)Error.FAILURE;
						}
						break;
				}
				// Shared-pool machines belong to no group, so this kind skips group resolution
				// entirely.
				if (GetTargetGroupAndServerDef.SRVREF_LIST_KIND.NONGRP_P_SRV == eListKind)
				{
					List<GetTargetGroupAndServerListElm> nonGrpSrvList = new List<GetTargetGroupAndServerListElm>();

					if ((int)Error.NONE != (iRet = this.EnumNonGrpServerForElm(nonGrpSrvList)))
					{
						serverList.Clear();
						PartsLog.Logger(DLevel.INFO, "EnumNonGrpServerForElm() is Error.");
						return iRet;
					}
					// The shared-pool list comes back already sorted, so LOW only reverses it.
					if (GetTargetGroupAndServerDef.SRVREF_PRI_STEP.LOW == ePriorityStep)
					{
						nonGrpSrvList.Reverse();
					}
					serverList.AddRange(nonGrpSrvList);

					return (int)Error.NONE;
				}

				List<GetTargetGroupAndServerListElm> srvList = new List<GetTargetGroupAndServerListElm>();
				// Any group-resolution error is reported as FAILURE, not as its specific code such
				// as ERR_NO_MODEL or ERR_NO_WORK.
				if ((int)Error.NONE != (iRet = this.EnumGrpForElm(serverGroup, srvList)))
				{
					PartsLog.Logger(DLevel.INFO, "EnumGrpForElm() is Error.");
					serverList.Clear();
					return (int)Error.FAILURE;
				}

				// EnumGrpForElm can succeed with an empty list, for example a work group in which
				// every model group failed GetGroupInfoForElm. That case is reported here as
				// ERR_NO_LIST.
				if (0 >= srvList.Count)
				{
					serverList.Clear();
					PartsLog.Logger(DLevel.ERROR, "ModelGroupList doesn't exist.");
					return (int)GTGS_DEF.SRVREF_RC.ERR_NO_LIST;
				}

				// ServerGroup is ModelGroup.
				if (GetTargetGroupAndServerDef.SRVREF_LIST_KIND.MODEL_GRP == eListKind)
				{
					// Model-group elements are already sorted by EnumGrpForElm, so only the
					// direction changes here.
					if (GetTargetGroupAndServerDef.SRVREF_PRI_STEP.LOW == ePriorityStep)
					{
						srvList.Reverse();
					}
					serverList.AddRange(srvList);
				}

				else if (GetTargetGroupAndServerDef.SRVREF_LIST_KIND.GRP_P_SRV == eListKind)
				{
					List<GetTargetGroupAndServerListElm> pServerList = new List<GetTargetGroupAndServerListElm>();
					// Physical expansion lists the pooled machines of each model group that are
					// not dummy or VMS machines and do not back a logical server.
					if ((int)Error.NONE != (iRet = this.EnumPServerForElm(srvList, pServerList)))
					{
						PartsLog.Logger(DLevel.INFO, "EnumPServerForElm() is Error.");
						serverList.Clear();
						return iRet;
					}
					if (GetTargetGroupAndServerDef.SRVREF_PRI_STEP.LOW == ePriorityStep)
					{
						pServerList.Reverse();
					}
					serverList.AddRange(pServerList);
				}

				else if (GetTargetGroupAndServerDef.SRVREF_LIST_KIND.GRP_L_SRV == eListKind)
				{
					List<GetTargetGroupAndServerListElm> lServerList = new List<GetTargetGroupAndServerListElm>();
					// REAL selects the per-element branch in EnumLServerForElm, which picks the
					// fill method from each element's own eServerResource.
					if ((int)Error.NONE != (iRet = this.EnumLServerForElm(GetTargetGroupAndServerDef.SRVREF_SRV_RSC.REAL, srvList, lServerList)))
					{
						PartsLog.Logger(DLevel.INFO, "EnumLServerForElm() doesn't exist");
						serverList.Clear();
						return iRet;
					}
					if (GetTargetGroupAndServerDef.SRVREF_PRI_STEP.LOW == ePriorityStep)
					{
						lServerList.Reverse();
					}
					serverList.AddRange(lServerList);
				}

				// VM ServerGroup is VMModelGroup.
				else if (GetTargetGroupAndServerDef.SRVREF_LIST_KIND.VM_MODEL_GRP == eListKind)
				{
					if (GetTargetGroupAndServerDef.SRVREF_PRI_STEP.LOW == ePriorityStep)
					{
						srvList.Reverse();
					}
					serverList.AddRange(srvList);
				}

				// VM ServerGroup is VMModelGroup.
				else if (GetTargetGroupAndServerDef.SRVREF_LIST_KIND.VM_GRP_L_SRV == eListKind)
				{
					// Only model groups whose resource type is VM are expanded. REAL and VMS
					// groups in the same range are left out.
					List<GetTargetGroupAndServerListElm> lServerList = new List<GetTargetGroupAndServerListElm>();
					// [START bug527 No.39] VMModelGroupCompatible fixed
					List<GetTargetGroupAndServerListElm> srvVMList = srvList.FindAll(model => model.eServerResource == GetTargetGroupAndServerDef.SRVREF_SRV_RSC.VM);
					// If no element is VM, srvVMList is empty and EnumLServerForElm returns
					// FAILURE, which is passed back unchanged.
					if ((int)Error.NONE != (iRet = this.EnumLServerForElm(GetTargetGroupAndServerDef.SRVREF_SRV_RSC.VM, srvVMList, lServerList)))
					{
						PartsLog.Logger(DLevel.INFO, "EnumLServerForElm() is Error.");
						serverList.Clear();
						return iRet;
					}
					// [END bug527 No.39]
					if (GetTargetGroupAndServerDef.SRVREF_PRI_STEP.LOW == ePriorityStep)
					{
						//search low
						lServerList.Reverse();
					}
					serverList.AddRange(lServerList);
				}

				// [START OPT(No.03)] VM ALLServers Search

				// ServerGroup is ModelGroup.
				else if (GetTargetGroupAndServerDef.SRVREF_LIST_KIND.ALL_GRP_L_SRV == eListKind)
				{
					List<GetTargetGroupAndServerListElm> lServerList = new List<GetTargetGroupAndServerListElm>();
					// UNKNOWN fills every running machine through GetSrvInfoForElm whatever the
					// group's resource type. All logical servers in range are therefore returned
					// with a computed status.
					if ((int)Error.NONE != (iRet = this.EnumLServerForElm(GetTargetGroupAndServerDef.SRVREF_SRV_RSC.UNKNOWN, srvList, lServerList)))
					{
						PartsLog.Logger(DLevel.INFO, "EnumLServerForElm() is Error.");
						serverList.Clear();
						return iRet;
					}
					if (GetTargetGroupAndServerDef.SRVREF_PRI_STEP.LOW == ePriorityStep)
					{
						//search low
						lServerList.Reverse();
					}
					serverList.AddRange(lServerList);
				}

				// A kind matched by none of the branches above leaves serverList unchanged and
				// still returns NONE.
				return (int)Error.NONE;  //normal end
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				serverList.Clear();
				// Only DataAccessException is caught here; other exceptions reach the caller.
				return (int)Error.FAILURE;
			}
		}

		/// <summary>
		/// Appends to pSrvList one element per usable pooled machine of each model-group element.
		/// Group fields are copied from that element, and server fields are filled by
		/// GetSrvInfoForElm as a physical server, with LogicalServer null. Machines are sorted
		/// within each group and groups keep input order: for groups G1 then G2, the result is G1's
		/// sorted machines followed by G2's. Returns ERR_NO_LIST when pSrvList is still empty at
		/// the end.
		/// </summary>
		public int EnumPServerForElm(List<GetTargetGroupAndServerListElm> modelGrpList, List<GetTargetGroupAndServerListElm> pSrvList)
		{
			try
			{
				// An empty input gives FAILURE rather than ERR_NO_LIST, and GetServerList passes
				// that code back as it is.
				if (0 >= modelGrpList.Count)
				{
					PartsLog.Logger(DLevel.ERROR, "count of modelGrpList is less than 0");
					return (int)Error.FAILURE;
				}

				if (null == machineDao)
				{
					if (null == session)
					{
						session = Cmdb.Default.GetTransaction();
					}
					machineDao = session.GetDao<Dao.Machine>();
				}

				foreach (GetTargetGroupAndServerListElm model in modelGrpList)
				{
					List<GetTargetGroupAndServerListElm> tmpList = new List<GetTargetGroupAndServerListElm>();
					foreach (Machine findMachine in machineDao.EnumeratePool(model.ModelGroup))  //List of Machine in ModelGroup Read
					{
						// MachineSubType is a flag set, and each test requires all bits of its
						// flag. A machine that carries DummyMachine or Vms alongside other bits is
						// still skipped.
						if ((MachineSubType.DummyMachine & findMachine.MachineSubType) == MachineSubType.DummyMachine
							|| (findMachine.MachineSubType & MachineSubType.Vms) == MachineSubType.Vms)
						{
							// skip dummy machine or vms.
							continue;
						}
						// [START bug#700 No.13]
						IJob job = System.Runtime.Remoting.Messaging.CallContext.GetData("Job") as IJob;
						// The job is read from the remoting logical call context under the key
						// Job. For a power-state change job the logical-server filter is skipped,
						// so pooled machines that already back a logical server are kept. For any
						// other job, or with no job, those machines are dropped.
						if (null != job && RequestType.JobExecChangePowerState == job.RequestStatus)
						{
						}
						else
						{
							Machine lServer = null;
							// A non-null result means this physical machine is assigned to a
							// logical server and is not a free pool member.
							lServer = machineDao.ReadLogical(findMachine);
							if (null != lServer)
							{
								// skip physical machine, if it was being a part of logical server
								continue;
							}
						}
						// [END bug#700 No.13]

						GetTargetGroupAndServerListElm pElm = new GetTargetGroupAndServerListElm();
						pElm.Category = model.Category;
						pElm.WorkGroup = model.WorkGroup;
						pElm.iWorkGroupPriority = model.iWorkGroupPriority;
						pElm.ModelGroup = model.ModelGroup;
						pElm.iModelGroupPriority = model.iModelGroupPriority;
						pElm.iServerReferenceMode = model.iServerReferenceMode;
						pElm.eServerResource = model.eServerResource;

						// Elements whose server info could not be filled are dropped without a log
						// line here.
						int iRet = GetSrvInfoForElm(false, findMachine, model.ModelGroup, ref pElm);
						if ((int)Error.NONE == iRet)
						{
							tmpList.Add(pElm);
						}
					}

					if (0 < tmpList.Count)
					{
						// Sorting per group rather than over the whole list keeps the group order
						// produced by EnumGrpForElm.
						tmpList.Sort(new ElmServerCompare());
						pSrvList.AddRange(tmpList);
					}
				}

				if (0 >= pSrvList.Count)
				{
					PartsLog.Logger(DLevel.ERROR, "count of pSrvList is less than 0.");
					return (int)GTGS_DEF.SRVREF_RC.ERR_NO_LIST;
				}
				return (int)Error.NONE;
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
		}

		/// <summary>
		/// Works like EnumPServerForElm, but expands each model group into its running machines,
		/// treated as logical servers. bIsVM picks the fill method. UNKNOWN always uses
		/// GetSrvInfoForElm, and VM always uses GetSrvInfoForElmForVM. Any other value decides per
		/// element: GetSrvInfoForElm for groups whose resource is UNKNOWN or VMS,
		/// GetSrvInfoForElmForVM otherwise. With REAL passed, a REAL group's machines take the VM
		/// fill, so their status is UNKNOWN and their origin comes from PreviousPoolStatus.
		/// </summary>
		public int EnumLServerForElm(GetTargetGroupAndServerDef.SRVREF_SRV_RSC bIsVM, List<GetTargetGroupAndServerListElm> modelGrpList, List<GetTargetGroupAndServerListElm> lSrvList)
		{
			try
			{
				if (0 >= modelGrpList.Count)
				{
					PartsLog.Logger(DLevel.ERROR, "ModelGrpList's count is less than 0.");
					return (int)Error.FAILURE;
				}

				if (null == machineDao)
				{
					if (null == session)
					{
						session = Cmdb.Default.GetTransaction();
					}
					machineDao = session.GetDao<Dao.Machine>();
				}
				foreach (GetTargetGroupAndServerListElm model in modelGrpList)
				{
					List<GetTargetGroupAndServerListElm> tmpList = new List<GetTargetGroupAndServerListElm>();
					foreach (Machine runner in machineDao.EnumerateRunning(model.ModelGroup))  //List of running Machine in ModelGroup Read
					{
						// Only dummy machines are skipped here. Unlike the pool path, Vms-subtype
						// machines stay in the list.
						if ((MachineSubType.DummyMachine & runner.MachineSubType) == MachineSubType.DummyMachine)
						{
							continue;
						}
						GetTargetGroupAndServerListElm lElm = new GetTargetGroupAndServerListElm();
						lElm.Category = model.Category;
						lElm.WorkGroup = model.WorkGroup;
						lElm.iWorkGroupPriority = model.iWorkGroupPriority;
						lElm.ModelGroup = model.ModelGroup;
						lElm.iModelGroupPriority = model.iModelGroupPriority;
						lElm.iServerReferenceMode = model.iServerReferenceMode;
						lElm.eServerResource = model.eServerResource;

						if(bIsVM == GetTargetGroupAndServerDef.SRVREF_SRV_RSC.UNKNOWN)
						{
							// GetSrvInfoForElm derives eServerStatus from pool-group membership
							// and sets iServerFrom to RunningPool.
							if (Error.NONE == (Error)this.GetSrvInfoForElm(true, runner, model.ModelGroup, ref lElm))
							{
								tmpList.Add(lElm);
							}
						}
						else if( GetTargetGroupAndServerDef.SRVREF_SRV_RSC.VM == bIsVM)
						{
							// GetSrvInfoForElmForVM skips the status lookup, so eServerStatus
							// stays UNKNOWN, and it copies the machine's PreviousPoolStatus.
							if (Error.NONE == (Error)this.GetSrvInfoForElmForVM(true, runner, ref lElm))
							{
								tmpList.Add(lElm);
							}
						}
						else if((GetTargetGroupAndServerDef.SRVREF_SRV_RSC.UNKNOWN == model.eServerResource)
							|| (GetTargetGroupAndServerDef.SRVREF_SRV_RSC.VMS == model.eServerResource))
						{
							if (Error.NONE == (Error)this.GetSrvInfoForElm(true, runner, model.ModelGroup, ref lElm))
							{

								tmpList.Add(lElm);
							}
						}
						else
						{
							if (Error.NONE == (Error)this.GetSrvInfoForElmForVM(true, runner, ref lElm))
							{
								tmpList.Add(lElm);
							}
						}
					}
					if (0 < tmpList.Count)
					{
						// Same per-group sort as the physical path, so group order from the input
						// is kept.
						tmpList.Sort(new ElmServerCompare());
						lSrvList.AddRange(tmpList);
					}
				}

				// ERR_NO_LIST also covers groups that exist but have no running machine.
				if (0 >= lSrvList.Count)
				{
					PartsLog.Logger(DLevel.ERROR, "count of lSrvList's is less than 0");
					return (int)GTGS_DEF.SRVREF_RC.ERR_NO_LIST;
				}

				return (int)Error.NONE;
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
		}

		/// <summary>
		/// Lists free machines of the shared pool. These belong to no model group, so group fields
		/// stay unset and GetSrvInfoForElm gets a null group. Dummy and Vms machines and machines
		/// backing a logical server are skipped, with no power-change exception as in
		/// EnumPServerForElm. The whole list is sorted once with ElmServerCompare; an empty result
		/// gives ERR_NO_LIST.
		/// </summary>
		public int EnumNonGrpServerForElm(List<GetTargetGroupAndServerListElm> nonGrpSrvList)
		{
			try
			{
				if (null == machineDao)
				{
					if (null == session)
					{
						session = Cmdb.Default.GetTransaction();
					}
					machineDao = session.GetDao<Dao.Machine>();
				}

				int iRet;

				foreach (Machine findMachine in machineDao.EnumerateSharedPool())  //List of Machine in ModelGroup Read
				{
					if ((MachineSubType.DummyMachine & findMachine.MachineSubType) == MachineSubType.DummyMachine
						|| (findMachine.MachineSubType & MachineSubType.Vms) == MachineSubType.Vms)
					{
						// skip dummy machine or vms.
						continue;
					}
					Machine lServer = null;
					lServer = machineDao.ReadLogical(findMachine);
					if (null != lServer)
					{
						// skip physical machine, if it was being a part of logical server
						continue;
					}

					GetTargetGroupAndServerListElm pElm = new GetTargetGroupAndServerListElm();
					pElm.PhysicalServer = findMachine;
					iRet = GetSrvInfoForElm(false, findMachine, null, ref pElm);
					if ((int)Error.NONE == iRet)
					{
						nonGrpSrvList.Add(pElm);
					}
				}

				if (0 >= nonGrpSrvList.Count)
				{
					PartsLog.Logger(DLevel.ERROR, "count of nonGrpSrvList is less than 0");
					return (int)GTGS_DEF.SRVREF_RC.ERR_NO_LIST;
				}

				nonGrpSrvList.Sort(new ElmServerCompare());

				return (int)Error.NONE;
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
		}

		/// <summary>
		/// Fills server fields without a database read. The same machine becomes PhysicalServer
		/// and, for a logical server, LogicalServer too. Status is left UNKNOWN and iServerFrom
		/// copies machine.PreviousPoolStatus, unlike GetSrvInfoForElm. A null machine or elm
		/// returns FAILURE and leaves elm unchanged.
		/// </summary>
		public int GetSrvInfoForElmForVM(bool bIsLogicalServer, Machine machine, ref GetTargetGroupAndServerListElm elm)
		{
			if (null == machine)
			{
				PartsLog.Logger(DLevel.ERROR, "machine is null.");
				return (int)Error.FAILURE;
			}
			if (null == elm)
			{
				PartsLog.Logger(DLevel.ERROR, "elm is null.");
				return (int)Error.FAILURE;
			}

			if (bIsLogicalServer)
			{
				elm.LogicalServer = machine;
			}
			else
			{
				elm.LogicalServer = null;
			}
			elm.PhysicalServer = machine;
			elm.iServerPriority = machine.Priority;
			elm.iServerFrom = machine.PreviousPoolStatus;
			elm.eServerStatus = GTGS_DEF.SRVREF_SRV_STS.UNKNOWN;

			return (int)Error.NONE;
		}

		/// <summary>
		/// Fills the server fields for one machine. Status comes from GetServerStatus, which reads
		/// pool-group counts; priority comes from the machine; iServerFrom is set to RunningPool.
		/// LogicalServer is set only for a logical server, while PhysicalServer always gets the
		/// machine. serverGroup only feeds a trace log, so null is accepted.
		/// </summary>
		public int GetSrvInfoForElm(bool bIsLogicalServer, Machine machine, ServerGroup serverGroup, ref GetTargetGroupAndServerListElm elm)
		{
			try
			{
				if (null == machine)
				{
					PartsLog.Logger(DLevel.ERROR, "machine is null.");
					return (int)Error.FAILURE;
				}
				else
				{
					if (null == elm)
					{
						PartsLog.Logger(DLevel.ERROR, "elm is null.");
						return (int)Error.FAILURE;
					}

					// A read error inside GetServerStatus yields UNKNOWN here rather than aborting
					// the fill.
					elm.eServerStatus = this.GetServerStatus(machine);
					if (bIsLogicalServer)
					{
						elm.LogicalServer = machine;
					}
					else
					{
						elm.LogicalServer = null;
					}
					elm.PhysicalServer = machine;
					elm.iServerPriority = machine.Priority;
					elm.iServerFrom = PreviousPoolStatus.RunningPool;  // Bug #183 No.18
				}
				if (null != serverGroup)
				{
					PartsLog.Logger(DLevel.TRACE, string.Format("serverGroup information  Name :{0}  type :{1}", serverGroup.Name, serverGroup.Type));
				}
				return (int)Error.NONE;
			}
			catch (DataAccessException ex)
			{
				PartsLog.Logger(DLevel.ERROR, ex.Message);
				return (int)Error.FAILURE;
			}
		}

		/// <summary>
		/// Fills the group fields of elm for serverGroup and writes the resolved range to eRange
		/// only on success. Category and work group come from GetGroupID. When a model group was
		/// found, the model-group fields, search mode and resource type are set as well. The
		/// resource type depends on serverGroup.Type: Model gives REAL, RevVMModel gives VM,
		/// RevVMmsModel gives VMS. Any other type returns FAILURE with elm partly filled.
		/// </summary>
		public int GetGroupInfoForElm(ServerGroup serverGroup, ref GTGS_DEF.SRVREF_RANGE eRange, ref GetTargetGroupAndServerListElm elm)
		{
			ServerGroup category = null;
			ServerGroup workGrp = null;
			ServerGroup modelGrp = null;

			GTGS_DEF.SRVREF_RANGE eGrpRange = GTGS_DEF.SRVREF_RANGE.UNKNOWN;

			try
			{
				if (null == serverGroup)
				{
					PartsLog.Logger(DLevel.ERROR, "servergroup is null.");
					return (int)Error.FAILURE;
				}

				if (null == elm)
				{
					PartsLog.Logger(DLevel.ERROR, "elm is null.");
					return (int)Error.FAILURE;
				}

				eGrpRange = this.GetGroupID(serverGroup, out category, out workGrp, out modelGrp);
				// UNKNOWN comes from a null group or from a database read error inside GetGroupID.
				if (GTGS_DEF.SRVREF_RANGE.UNKNOWN == eGrpRange)
				{
					PartsLog.Logger(DLevel.ERROR, "severgroup is GTGS_DEF.SRVREF_RANGE.UNKNOWN. :{0}", serverGroup);
					return (int)Error.FAILURE;
				}
				// Fields are overwritten only when a value was found. Values already in elm
				// survive for ranges that leave them null, such as ModelGroup for a WORKGROUP
				// target.
				if (null != category)
				{
					elm.Category = category;
				}
				if (null != workGrp)
				{
					elm.WorkGroup = workGrp;
					elm.iWorkGroupPriority = workGrp.Priority;
				}

				// for BugNo.130
				if ((null != workGrp) && (null != modelGrp) && (modelGrp.Identifier!= workGrp.Identifier))
				{
					// Records the work group found by GetGroupID as the model group's parent when
					// the two are different groups.
					ServerGroup pGrp = workGrp; // It's the parentgroup of modelgroup
					if (null == pGrp)
				    {
						PartsLog.Logger(DLevel.ERROR, "parentgroup is null.");
						return (int)Error.FAILURE;
				    }

					// [START bug#612 No.11] WorkGroup is set always
					elm.WorkGroup = pGrp;
					elm.iWorkGroupPriority = pGrp.Priority;
					// [END bug#612 No.11]
				}

				if (null != modelGrp)
				{
					ServerGroup grp = modelGrp; // It's the modelgroup
					if (null == grp)
					{
						PartsLog.Logger(DLevel.ERROR, "workgroup is null.");
						return (int)Error.FAILURE;
					}

					// for BugNo.130
					if ((null != workGrp) && (workGrp.Identifier == modelGrp.Identifier))
					{
						// When the model group and work group are the same record, the work-group
						// fields take the model group's object and priority.
						elm.WorkGroup = grp;
						elm.iWorkGroupPriority = grp.Priority;
					}

					elm.ModelGroup = grp;
					elm.iModelGroupPriority = grp.Priority;
					// The search mode is stored as the integer value of PoolServerSearchMode.
					elm.iServerReferenceMode = (int)(grp.PoolServerSearchMode);
					PartsLog.Logger(DLevel.DEBUG, "GetGroupInfoElm servergroup's name is {0} type is {1}.", serverGroup.Name, serverGroup.Type.ToString());

					// [START OPT(No.02)] Modelgroup type (VM/REAL)check
					if (serverGroup.Type == ServerGroupType.Model)
					{
						elm.eServerResource = GTGS_DEF.SRVREF_SRV_RSC.REAL;
					}
					else if (serverGroup.Type == ServerGroupType.RevVMModel)
					{
						elm.eServerResource = GTGS_DEF.SRVREF_SRV_RSC.VM;
					}
					else if (serverGroup.Type == ServerGroupType.RevVMmsModel)
					{
						elm.eServerResource = GTGS_DEF.SRVREF_SRV_RSC.VMS;
					}
					else
					{
						PartsLog.Logger(DLevel.ERROR, "servergroup'type is Unknown.");
						return (int)Error.FAILURE;
					}
					// [END OPT(No.02)]
				}
				eRange = eGrpRange;
				return (int)Error.NONE;
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
		}


		/// <summary>
		/// Checks that machine may be used against serverGroup. A logical server must be one of the
		/// group's running machines, matched by Identifier. That gives NONE if found,
		/// NOT_EXISTS_ALL if not, and FAILURE if the group has no running machine. For a physical
		/// server the group is not consulted: NONE when the machine is not running anywhere,
		/// FAILURE when it already runs.
		/// </summary>
		public int CheckExistsSrvInGrp(bool bIsLogicalServer, Machine machine, ServerGroup serverGroup)
		{
			try
			{
				if (null == machine)
				{
					PartsLog.Logger(DLevel.ERROR, "machine is null.");
					return (int)Error.FAILURE;
				}
				if (null == serverGroup)
				{
					PartsLog.Logger(DLevel.ERROR, "servergroup is null.");
					return (int)Error.FAILURE;
				}

				MachineCollection checkList = null;
				if (bIsLogicalServer)
				{
					//for ADDSERVER
					checkList = DataAccess.Machine.EnumerateRunning(serverGroup);
				}
				else
				{
					//for ADDNODE
					if (DataAccess.Machine.IsRunning(machine))//validate scan after this error said machine exists
					{
						// A physical machine that already runs cannot be added again.
						return (int)Error.FAILURE;
					}
					else
					{
						return (int)Error.NONE;
					}
				}

				if (checkList.Count <= 0)
				{
					PartsLog.Logger(DLevel.WARN, "No list in ServerGroup : {0}", serverGroup.Name);
					return (int)Error.FAILURE;
				}

				foreach (Machine chkmachine in checkList)
				{
					if (chkmachine.Identifier == machine.Identifier)
					{
						return (int)Error.NONE;
					}
				}
				PartsLog.Logger(DLevel.WARN, "No item in ServerGroup : {0}", machine.Name);

				return (int)Error.NOT_EXISTS_ALL;
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
		}

		/// <summary>
		/// Same check as CheckExistsSrvInGrp; VM groups take no separate path.
		/// </summary>
		public int CheckExistsSrvInGrpForVM(bool bIsLogicalServer, Machine machine, ServerGroup checkServerGroup)
		{
			return this.CheckExistsSrvInGrp(bIsLogicalServer, machine, checkServerGroup);
		}

		/// <summary>
		/// Looks at the unused server definitions of serverGroup. In UNKNOWN mode it returns their
		/// count and puts the first one in usefulServerDef, so three unused definitions return 3.
		/// In MATCHED mode it returns EXISTS with the first definition that shares
		/// serverDefinition's Identifier, HostName or any IP address, tested in that order for each
		/// definition. Otherwise it returns FAILURE. Any other mode also ends in FAILURE.
		/// </summary>
		public int CheckGroupNetworkSetting(GetTargetGroupAndServerDef.SRVREF_NET_CHKMODE eMode, ServerGroup serverGroup, ServerDefinition serverDefinition, out ServerDefinition usefulServerDef)
		{
			usefulServerDef = null;

			try
			{
				if (null == serverGroup)
				{
					PartsLog.Logger(DLevel.ERROR, "servergroup is null.");
					return (int)Error.FAILURE;
				}

				if (GetTargetGroupAndServerDef.SRVREF_NET_CHKMODE.MATCHED == eMode)
				{
					if (null == serverDefinition)
					{
						PartsLog.Logger(DLevel.ERROR, "serverdefinition is null.");
						return (int)Error.FAILURE;
					}
				}

				if (null == hostDao)
				{
					if (null == session)
					{
						session = Cmdb.Default.GetTransaction();
					}
					hostDao = session.GetDao<Dao.ServerDefinition>();
				}

				List<ServerDefinition> definitionCollection = new List<ServerDefinition>(hostDao.EnumerateUnused(serverGroup));
				// With no unused definition, every mode returns NONE and leaves usefulServerDef
				// null.
				if (0 >= definitionCollection.Count)
				{
					PartsLog.Logger(DLevel.ERROR, "list of definitioncollection is less than 0.");
					return (int)Error.NONE;
				}

				foreach (ServerDefinition item in definitionCollection)
				{
					if (GetTargetGroupAndServerDef.SRVREF_NET_CHKMODE.UNKNOWN == eMode)
					{
						usefulServerDef = item;
						// The count is returned where other methods return an Error code, so in
						// UNKNOWN mode the caller reads the result as a number of definitions.
						return definitionCollection.Count;
					}
					else if (GetTargetGroupAndServerDef.SRVREF_NET_CHKMODE.MATCHED == eMode)
					{
						// is same identifier
						if (item.Identifier == serverDefinition.Identifier)
						{
							usefulServerDef = item;
							return (int)Error.EXISTS;
						}

						// is same hostname
						if (item.HostName == serverDefinition.HostName)
						{
							usefulServerDef = item;
							return (int)Error.EXISTS;
						}

						// check ipAddress
						IpAddressDefinitionCollection ipAddressCollection1 = IPAddressDefinition.Enumerate(item);
						// Addresses of both definitions are compared pairwise with object.Equals,
						// so a single shared address is enough for a match.
						IpAddressDefinitionCollection ipAddressCollection2 = IPAddressDefinition.Enumerate(serverDefinition);
						foreach (IpAddressDefinition ip1 in ipAddressCollection1)
						{
							foreach (IpAddressDefinition ip2 in ipAddressCollection2)
							{
								if (object.Equals(ip1.IpAddress, ip2.IpAddress))
								{
									usefulServerDef = item;
									return (int)Error.EXISTS;
								}
							}
						}
					}
				}

				return (int)Error.FAILURE;

			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
		}

		/// <summary>
		/// Runs job-level checks before the per-machine condition check. Unless the current job is
		/// a power-state change, a RevVMmsModel group must accept the machine through
		/// CanMachineRegisterToVMServerGroup, else the result is ERR_CANT_REGIST. Next, a shutdown
		/// operation must be obtainable for the machine, else ERR_OPERATION. Only after both does
		/// it delegate to the two-argument overload, whose status exceptions reach the caller.
		/// </summary>
		public int CheckServerCondition(Machine machine, ServerGroup servergroup, ServerDefinition serverdefinition, GetTargetGroupAndServerDef.SRVREF_COND_CHK eCheckType)
		{
			try
			{
				PartsLog.Logger(DLevel.DEBUG, "CheckServerCondition JobId {0} StageNumber {1}", jobId, stage);

				IJob job = System.Runtime.Remoting.Messaging.CallContext.GetData("Job") as IJob;
				// [START bug#700 No.13]
				if (null == job || RequestType.JobExecChangePowerState != job.RequestStatus)
				// [END bug#700 No.13]
				{
					// servergroup must be non-null whenever the job is not a power-state change,
					// because its Type is read here.
					if (ServerGroupType.RevVMmsModel == servergroup.Type)
					{
						// CheckIsAdd
						CanMachineRegisterToVMServerGroup canMachineRegister = new CanMachineRegisterToVMServerGroup(machine, servergroup,
							serverdefinition, this.jobId, this.stage);
						if (!canMachineRegister.IsAdd())
						{
							return (int)Error.ERR_CANT_REGIST;
						}
					}
				}

				//There are an action that a server is sutdown and it registers it ,when it replaces it.
				//As a result , the verification of server condition by LCF cannot succeed.
				//This is workaound .

				// [START SDPG#2361]
				IOperation[] opss = OperationFactory.Shutdown(machine);
				// A null or empty operation list means the machine cannot be shut down, and the
				// candidate is refused.
				if (opss == null || opss.Length == 0)
				{
					return (int) Error.ERR_OPERATION;
				}
				// [END SDPG#2361]
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.ERR_OPERATION;
			}
			return this.CheckServerCondition(machine, eCheckType);
		}

		/// <summary>
		/// Checks the machine's state for eCheckType and throws a specific exception for each
		/// blocking state instead of returning a code. Only DataAccessException is turned into
		/// FAILURE. Checks run in a fixed order, so a machine that is both in process and faulted
		/// raises InProcessException. On success it returns NONE, or a warning code for TYPE_ON and
		/// TYPE_OFF. An unknown check type returns FAILURE.
		/// </summary>
		public int CheckServerCondition(Machine machine, GetTargetGroupAndServerDef.SRVREF_COND_CHK eCheckType)
		{
			int iRet = (int)Error.ERR_OPERATION;

			try
			{
				//NOTE:TYPE_CがTYPE_Aとして呼ばれるバグFIXをしてないので（ServerRef2BTS7200の問題）
				//本修正により、もし、エラーが発生する場合は直接プロバイダを呼ぶように修正することを注意しておく。
				if (null == machine)
				{
					PartsLog.Logger(DLevel.ERROR, "machine is null");
					return (int)Error.FAILURE;
				}

				// 稼働状態チェック
				switch (eCheckType)
				{
					// TYPE_A refuses machines that are in process, faulted, in maintenance or
					// dedicated.
					case GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_A:
						if (ExecuteStatus.Inprocess == machine.ExecuteStatus)
						{
							throw new InProcessException(string.Format(Resource.Search_Inprocess, machine.Name));
						}
						if (HardwareStatus.Faulted == machine.HardwareStatus)
						{
							throw new FaultedException(string.Format(Resource.Search_Faulted, machine.Name));
						}
						if (MaintenanceStatus.On == machine.MaintenanceStatus)
						{
							throw new MaintenanceException(string.Format(Resource.Search_Maintenance, machine.Name));
						}
						if (DedicatedStatus.On == machine.DedicatedStatus)
						{
							throw new DedicatedException(string.Format(Resource.Search_Inprocess, machine.Name));
						}
						iRet = (int)Error.NONE;
						break;

					// TYPE_B is TYPE_A without the faulted check, so a faulted machine passes.
					case GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_B:
						if (ExecuteStatus.Inprocess == machine.ExecuteStatus)
						{
							throw new InProcessException(string.Format(Resource.Search_Inprocess, machine.Name));
						}
						if (MaintenanceStatus.On == machine.MaintenanceStatus)
						{
							throw new MaintenanceException(string.Format(Resource.Search_Maintenance, machine.Name));
						}
						if (DedicatedStatus.On == machine.DedicatedStatus)
						{
							throw new DedicatedException(string.Format(Resource.Search_Inprocess, machine.Name));
						}
						iRet = (int)Error.NONE;
						break;

					// TYPE_C drops the dedicated check but requires ManagedStatus.On. Any other
					// managed state throws ManagedException.
					case GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_C:
						if (ExecuteStatus.Inprocess == machine.ExecuteStatus)
						{
							throw new InProcessException(string.Format(Resource.Search_Inprocess, machine.Name));
						}
						if (HardwareStatus.Faulted == machine.HardwareStatus)
						{
							throw new FaultedException(string.Format(Resource.Search_Faulted, machine.Name));
						}
						if (MaintenanceStatus.On == machine.MaintenanceStatus)
						{
							throw new MaintenanceException(string.Format(Resource.Search_Maintenance, machine.Name));
						}
						if (ManagedStatus.On != machine.ManagedStatus)
						{
							throw new ManagedException(string.Format(Resource.Search_Managed, machine.Name));
						}
						iRet = (int)Error.NONE;
						break;

					// TYPE_D refuses only in-process and dedicated machines.
					case GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_D:
						if (ExecuteStatus.Inprocess == machine.ExecuteStatus)
						{
							throw new InProcessException(string.Format(Resource.Search_Inprocess, machine.Name));
						}
						if (DedicatedStatus.On == machine.DedicatedStatus)
						{
							throw new DedicatedException(string.Format(Resource.Search_Inprocess, machine.Name));
						}
						iRet = (int)Error.NONE;
						break;

					// TYPE_ON expects a machine that is about to be powered on, so PowerStatus.On
					// throws PowerOnException.
					case GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_ON:
						if (ExecuteStatus.Inprocess == machine.ExecuteStatus)
						{
							throw new InProcessException(string.Format(Resource.Search_Inprocess, machine.Name));
						}
						if (HardwareStatus.Faulted == machine.HardwareStatus)
						{
							throw new FaultedException(string.Format(Resource.Search_Faulted, machine.Name));
						}
						if (MaintenanceStatus.On == machine.MaintenanceStatus)
						{
							throw new MaintenanceException(string.Format(Resource.Search_Maintenance, machine.Name));
						}
						if (PowerStatus.On == machine.PowerStatus)
						{
							throw new PowerOnException(string.Format(Resource.Search_PowerOn, machine.Name));
						}
						if (DedicatedStatus.On == machine.DedicatedStatus)
						{
							throw new DedicatedException(string.Format(Resource.Search_Inprocess, machine.Name));
						}
						iRet = (int)Error.NONE;
						// Only an explicit Off gives the power-off warning; any other state that
						// is not On returns NONE.
						if (machine.PowerStatus == PowerStatus.Off)
						{
							iRet = (int)Error.WARN_SERVER_POWER_OFF;
						}
						// An aborted last run overrides the power warning. With DirtySearch true
						// the result becomes WARN_SERVER_ABNORMAL_END even when the machine is
						// off.
						if (ExecuteStatus.Abort == machine.ExecuteStatus)
						{
							if (false == this.DirtySearch)
							{
								//Checkserver will get "Machine's ExecuteStatus is Abort"
								throw new AbortException(string.Format(Resource.Search_Abort, machine.Name));
							}
							else
							{
								iRet = (int)Error.WARN_SERVER_ABNORMAL_END;
							}
						}
						break;

					// TYPE_OFF expects a machine that is about to be shut down, so any power state
					// other than On throws PowerOffException.
					case GetTargetGroupAndServerDef.SRVREF_COND_CHK.TYPE_OFF:
						if (ExecuteStatus.Inprocess == machine.ExecuteStatus)
						{
							throw new InProcessException(string.Format(Resource.Search_Inprocess, machine.Name));
						}
						if (HardwareStatus.Faulted == machine.HardwareStatus)
						{
							throw new FaultedException(string.Format(Resource.Search_Faulted, machine.Name));
						}
						if (MaintenanceStatus.On == machine.MaintenanceStatus)
						{
							throw new MaintenanceException(string.Format(Resource.Search_Maintenance, machine.Name));
						}
						if (PowerStatus.On != machine.PowerStatus)
						{
							throw new PowerOffException(string.Format(Resource.Search_PowerOff, machine.Name));
						}
						if (DedicatedStatus.On == machine.DedicatedStatus)
						{
							throw new DedicatedException(string.Format(Resource.Search_Inprocess, machine.Name));
						}
						iRet = (int)Error.NONE;
						// Same Abort handling as TYPE_ON; without an abort the result is NONE.
						if (ExecuteStatus.Abort == machine.ExecuteStatus)
						{
							if (false == this.DirtySearch)
							{
								//Checkserver will get "Machine's ExecuteStatus is Abort"
								throw new AbortException(string.Format(Resource.Search_Abort, machine.Name));
							}
							else
							{
								iRet = (int)Error.WARN_SERVER_ABNORMAL_END;
							}
						}
						break;

					default:
						return (int)Error.FAILURE;
				}

			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
			return iRet;
		}

        /// <summary>
        /// Classifies machine by whether it is running and by how many pool groups hold it, using
        /// groupDao.GetPoolGroupCount. A machine that is not running gives NON_GRP for 0 pools,
        /// MY_GRP_POOL for 1 and DUP_GRP_POOL for 2 or more. A running machine gives MY_GRP_WORK
        /// for 0 and DUP_GRP_WORK for 1 or more, so a running machine also held by one pool is
        /// DUP_GRP_WORK. A negative count, a null machine or a read error gives UNKNOWN.
        /// </summary>
        public GetTargetGroupAndServerDef.SRVREF_SRV_STS GetServerStatus(Machine machine)
		{
            bool bIsWorkMachineConfig = false;
			try
			{
				if (null == machine)
				{
					PartsLog.Logger(DLevel.ERROR, "machine is null.");
                    return GetTargetGroupAndServerDef.SRVREF_SRV_STS.UNKNOWN ;
				}

				if (machine.RunningStatus == RunningStatus.Running)
				{
					bIsWorkMachineConfig = true;
				}

				if (null == this.groupDao)
				{
					if (null == session)
					{
						session = Cmdb.Default.GetTransaction();
					}
					this.groupDao = session.GetDao<Dao.ServerGroup>();
				}

				int iRet = this.groupDao.GetPoolGroupCount(machine);
				if (!bIsWorkMachineConfig && 0 == iRet)
				{
                    return GetTargetGroupAndServerDef.SRVREF_SRV_STS.NON_GRP;
				}
                if (!bIsWorkMachineConfig && 1 == iRet)
                {
                    return GetTargetGroupAndServerDef.SRVREF_SRV_STS.MY_GRP_POOL;
                }
                if (!bIsWorkMachineConfig && 2 <= iRet)
				{
                    return GetTargetGroupAndServerDef.SRVREF_SRV_STS.DUP_GRP_POOL;
				}
				if (bIsWorkMachineConfig && 0 == iRet)
				{
                    return GetTargetGroupAndServerDef.SRVREF_SRV_STS.MY_GRP_WORK;
				}
				if (bIsWorkMachineConfig && 1 <= iRet)
				{
                    return GetTargetGroupAndServerDef.SRVREF_SRV_STS.DUP_GRP_WORK;
				}

                return GetTargetGroupAndServerDef.SRVREF_SRV_STS.UNKNOWN ;
			}
			catch (DataAccessException)
			{
                //Read error for DataBase
                return GetTargetGroupAndServerDef.SRVREF_SRV_STS.UNKNOWN ;
            }
		}

        /// <summary>
        /// Runs the full check without a server definition, so CheckTemplateIDInGroup searches the
        /// group's unused definitions first.
        /// </summary>
        public int CheckMatchedNonGrpServer(Machine machine, ServerGroup modelGroup, ServerGroup workGroup, Machine logicalServer)
        {
            return this.CheckMatchedNonGrpServer(machine, modelGroup, workGroup, logicalServer, null);
        }

        /// <summary>
        /// Decides whether machine fits modelGroup. It finds whether a deployment scenario exists
        /// (model group, then machine, then the logical server's network definition) and whether
        /// the group is a RevVMModel VM group, which must have a template. A physical group with a
        /// scenario checks the deployment manager, plus the product name when logicalServer is
        /// given. Without a scenario it checks only the product name, or nothing. A VM group checks
        /// the manager only when a scenario exists.
        /// </summary>
        public int CheckMatchedNonGrpServer(Machine machine, ServerGroup modelGroup, ServerGroup workGroup, Machine logicalServer, ServerDefinition definition)
        {
            int iRet = (int)Error.FAILURE;
            bool bWithLogicalServer = false;
            bool bIsVMGrp = false;
            bool bWithDPMScenario = false;
            bool bWithTemplate = false;

            try
            {
                if (null == machine)
                {
                    PartsLog.Logger(DLevel.ERROR, "machine is null.");
                    return (int)Error.FAILURE;
                }
                if (null == modelGroup)
                {
                    PartsLog.Logger(DLevel.ERROR, "modelgroup is null.");
                    return (int)Error.FAILURE;
                }
                if (null == workGroup)
                {
                    PartsLog.Logger(DLevel.ERROR, "workgroup is null.");
                    return (int)Error.FAILURE;
                }

                // check parameter for logicalServer
                if (null != logicalServer)
                {
                    bWithLogicalServer = true;
                }

                // check parameter for modelGrp
                ServerGroup servergroup = modelGroup;
                if (null == servergroup)
                {
                    PartsLog.Logger(DLevel.ERROR, "servergroup is null.");
                    return (int)Error.FAILURE;
                }
				bWithDPMScenario = false;
				// The search stops at the first place a scenario is found. The network-definition
				// lookup runs only when a logical server was given.
				Scenario dpm = DeploymentUtl.CheckExistsDPMScenarioInGroup(modelGroup);
				if (null != dpm)
				{
					bWithDPMScenario = true;
				}
				else
				{
					dpm = DeploymentUtl.CheckExistsDPMScenarioInMachine(machine);
					if (null != dpm)
					{
						bWithDPMScenario = true;
					}
					else
					{
						if (bWithLogicalServer)
						{
							dpm = DeploymentUtl.CheckExistsDPMScenarioInNetDef(logicalServer);
							if (null != dpm)
							{
								bWithDPMScenario = true;
							}
						}
					}
				}

                if (modelGroup.Type == ServerGroupType.RevVMModel)
                {
                    bIsVMGrp = true;
                }

                Scenario template = null;
                // This lookup runs for every group type, but only a VM group acts on a missing
                // template. definition may be null, in which case the group's unused definitions
                // are searched.
                template = this.CheckTemplateIDInGroup(modelGroup, definition);

                if (bIsVMGrp && null == template)
                {
                    PartsLog.Logger(DLevel.INFO, "Any template was not found.");
                    return (int)Error.FAILURE;
                }

                int CheckResult_1 = (int)Error.FAILURE;
                int CheckResult_2 = (int)Error.FAILURE;

                PartsLog.Logger(DLevel.DEBUG, "bWithDPMScenario = {0}.", bWithDPMScenario.ToString());
                PartsLog.Logger(DLevel.DEBUG, "bWithTemplate = {0}.", bWithTemplate.ToString());
                PartsLog.Logger(DLevel.DEBUG, "bIsVMGrp = {0}.", bIsVMGrp.ToString());
                PartsLog.Logger(DLevel.DEBUG, "bWithLogicalServer = {0}.", bWithLogicalServer.ToString());

                // VM ServerGroup or PhysicalServer Model Group is not allow deployment scenarios.

                if (true == (!bIsVMGrp && bWithDPMScenario && bWithLogicalServer))
                {
                    //Rev-ex modelgroup(realsrv) bugNo.18
                    CheckResult_1 = CheckMatchedDPMNetwork(machine, modelGroup);
                    // Both checks must return NONE. CheckMatchedDPMNetwork returns WARN for a
                    // different manager, which also counts as no match here.
                    CheckResult_2 = CheckMatchedProductName(machine, logicalServer);
                    PartsLog.Logger(DLevel.DEBUG, "A CheckResult_1 = {0} , CheckResult_2 = {1}.", CheckResult_1, CheckResult_2);
                    if (CheckResult_1 == (int)Error.NONE && CheckResult_2 == (int)Error.NONE)
                    {
                        //valid server
                        iRet = (int)Error.NONE;
                    }
                }
                else if (true == (!bIsVMGrp && bWithDPMScenario && !bWithLogicalServer))
                {
                    //Rev-ex modelgroup(realsrv) bugNo.18
                    CheckResult_1 = CheckMatchedDPMNetwork(machine, modelGroup);
                    PartsLog.Logger(DLevel.DEBUG, "B CheckResult_1 = {0} , CheckResult_2 = {1}.", CheckResult_1, CheckResult_2);
                    if (CheckResult_1 == (int)Error.NONE)
                    {
                        //valid server
                        iRet = (int)Error.NONE;
                    }
                }
                // Even if system management is not carried out, mast never be executed?
                else if (true == (!bIsVMGrp && !bWithDPMScenario && bWithLogicalServer))
                {
                    //Rev-ex modelgroup(realsrv) bugNo.18
                    CheckResult_1 = CheckMatchedProductName(machine, logicalServer);
                    PartsLog.Logger(DLevel.DEBUG, "C CheckResult_1 = {0} , CheckResult_2 = {1}.", CheckResult_1, CheckResult_2);
                    if (CheckResult_1 == (int)Error.NONE)
                    {
                        //valid server
                        iRet = (int)Error.NONE;
                    }
                }
                else if (true == (!bIsVMGrp && !bWithDPMScenario && !bWithLogicalServer))
                {
                    //Add no check part
                    PartsLog.Logger(DLevel.DEBUG, "D CheckResult_1 = {0} , CheckResult_2 = {1}.", CheckResult_1, CheckResult_2);
                    // With no scenario and no logical server there is nothing to compare, so the
                    // machine is accepted.
                    iRet = (int)Error.NONE;
                }
                else if (true == (bIsVMGrp && bWithDPMScenario))
                {
                    // template check is already checked by CheckTemplateIDInGroup()
                    CheckResult_1 = CheckMatchedDPMNetwork(machine, modelGroup);
                    PartsLog.Logger(DLevel.DEBUG, "E CheckResult_1 = {0}.", CheckResult_1);
                    if (CheckResult_1 == (int)Error.NONE)
                    {
                        //valid server
                        iRet = (int)Error.NONE;
                    }
                }
                else if (true == (bIsVMGrp && !bWithDPMScenario))
                {
                    // template check is already checked by CheckTemplateIDInGroup()
                    PartsLog.Logger(DLevel.DEBUG, "F CheckResult_1 = OK.");
                    iRet = (int)Error.NONE;
                }
                else
                {
                    iRet = (int)Error.FAILURE;
                }

                return iRet;
            }
            catch (DataAccessException)
            {
                //Read error for DataBase
                return (int)Error.FAILURE;
            }
        }

        /// <summary>
        /// Returns the group's first running machine in enumeration order. If there is none, it
        /// returns FAILURE and leaves machine null.
        /// </summary>
        public int GetLogicalServerIDInGroup(ServerGroup serverGroup, out Machine machine)
		{
			machine = null;
			try
			{
				if (null == serverGroup)
				{
					PartsLog.Logger(DLevel.ERROR, "servergroup is null.");
					return (int)Error.FAILURE;
				}

				List<Machine> machineList = new List<Machine>();
				if (null == machineDao)
				{
					if (null == session)
					{
						session = Cmdb.Default.GetTransaction();
					}
					machineDao = session.GetDao<Dao.Machine>();
				}
				machineList.AddRange(machineDao.EnumerateRunning(serverGroup));

				if (machineList.Count > 0)
				{
					machine = machineList[0];
					return (int)Error.NONE;
				}

				return (int)Error.FAILURE;
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
		}


		/// <summary>
		/// Resolves the group a machine is running in; FAILURE when it runs in none.
		/// </summary>
		public int GetModelGrpIDFromLogicalSrvID(Machine machine, out ServerGroup serverGroup)
		{
			serverGroup = null;
			try
			{
				if (null == machine)
				{
					PartsLog.Logger(DLevel.ERROR, "machine is null.");
					return (int)Error.FAILURE;
				}

				ServerGroup runningGroup = DataAccess.ServerGroup.GetRunning(machine);
				if (null == runningGroup)
				{
					PartsLog.Logger(DLevel.ERROR, "runninggroup is null.");
					return (int)Error.FAILURE;
				}

				serverGroup = runningGroup;
				return (int)Error.NONE;
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
		}

        /// <summary>
        /// A machine that runs in no group gives a null group, which the overload maps to UNKNOWN.
        /// </summary>
        public GTGS_DEF.SRVREF_RANGE GetGroupID(Machine machine, out ServerGroup category, out ServerGroup workGrp, out ServerGroup modelGrp)
		{
			ServerGroup grp = DataAccess.ServerGroup.GetRunning(machine);

			return this.GetGroupID(grp, out category, out workGrp, out modelGrp);
		}

        /// <summary>
        /// Classifies serverGroup and walks GetParent up to the first Work-typed ancestor or the
        /// root. A Work group returns WORKGROUP with only workGrp set. Otherwise, if a Work
        /// ancestor exists, workGrp is that ancestor and modelGrp is serverGroup itself. A Category
        /// then returns CATEGORY, any other type MODELGROUP. Model M under work W gives MODELGROUP,
        /// workGrp W, modelGrp M. With no Work ancestor, workGrp and modelGrp stay null.
        /// </summary>
        public GTGS_DEF.SRVREF_RANGE GetGroupID(ServerGroup serverGroup, out ServerGroup category, out ServerGroup workGrp, out ServerGroup modelGrp)
		{
			category = null;
			workGrp = null;
			modelGrp = null;
			try
			{
				if (null == serverGroup)
				{
                    return GTGS_DEF.SRVREF_RANGE.UNKNOWN;
				}

				if (ServerGroupType.Work == serverGroup.Type)
				{
					workGrp = serverGroup;
                    return GTGS_DEF.SRVREF_RANGE.WORKGROUP;
				}

				ServerGroup serverGroup1 = serverGroup;
				ServerGroup serverGroup2 = null;
				while (true)
				{
					// The walk stops at the first Work ancestor, so groups between serverGroup and
					// that ancestor are not reported.
					serverGroup2 = DataAccess.ServerGroup.GetParent(serverGroup1);
					if (null == serverGroup2)
					{
						break;
					}

					if (ServerGroupType.Work == serverGroup2.Type)
					{
						workGrp = serverGroup2;
						modelGrp = serverGroup;
						break;
					}

					serverGroup1 = serverGroup2;
				}

				if (ServerGroupType.Category == serverGroup.Type)
				{
					category = serverGroup;
                    return GTGS_DEF.SRVREF_RANGE.CATEGORY;
				}

                return GTGS_DEF.SRVREF_RANGE.MODELGROUP;
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return GTGS_DEF.SRVREF_RANGE.UNKNOWN;
			}
		}

		/// <summary>
		/// Template lookup on the group chain that drops the scenario images.
		/// </summary>
		private int GetTemplateIDInGroupOnly(ServerGroup modelGroup, out ScenarioCollection template)
		{
			List<ScenarioImage> imageList;

			return this.GetTemplateIDInGroupOnlyWithScenarioImage(modelGroup, out template, out imageList);
		}

		/// <summary>
		/// Collects template scenarios attached to modelGroup at the Group point and, only if there
		/// are none, those of its parent group. imageList runs parallel to the returned templates,
		/// each image read against the group where the template was found. An entry is null when
		/// neither the relation nor the scenario names an image. Returns ERR_NO_SCENARIO when
		/// neither group has a template or there is no parent, and FAILURE for a null group.
		/// </summary>
		private int GetTemplateIDInGroupOnlyWithScenarioImage(ServerGroup modelGroup, out ScenarioCollection template, out List<ScenarioImage> imageList)
		{
			template = null;
			imageList = new List<ScenarioImage>();
			try
			{
				if (null == modelGroup)
				{
					PartsLog.Logger(DLevel.ERROR, "servergroup is null.");
					return (int)Error.FAILURE;
				}

				ScenarioCollection oriSce = new ScenarioCollection();
				ScenarioCollection dstScenario = new ScenarioCollection();

				// get scenario list from modelgroup
				oriSce = DataAccess.Scenario.Enumerate(modelGroup, ScenarioPoint.Group);
				EnumerateFilterForTemplate(oriSce, ref dstScenario);

				if (0 >= dstScenario.Count)
				{
					PartsLog.Logger(DLevel.INFO, "list of template is nothing.[ModelGroup]");

					ServerGroup workGrp = DataAccess.ServerGroup.GetParent(modelGroup);
					if (null == workGrp)
					{
						PartsLog.Logger(DLevel.ERROR, "WorkGroup is nothing for [GetTemplate]");
						return (int)GTGS_DEF.SRVREF_RC.ERR_NO_SCENARIO;
					}

					// The parent is searched only when the model group has no template, so
					// templates from both groups are never merged.
					EnumerateFilterForTemplate(DataAccess.Scenario.Enumerate(workGrp, ScenarioPoint.Group), ref dstScenario);

					// no template in workgroup
					if (0 >= dstScenario.Count)
					{
						PartsLog.Logger(DLevel.ERROR, "list of template is nothing.[WorkGroup]");
						return (int)GTGS_DEF.SRVREF_RC.ERR_NO_SCENARIO;
					}
					for (int i = 0; i < dstScenario.Count; i++)
					{
						// A FailStatusException from ReadScenarioImage is not a
						// DataAccessException and leaves this method.
						imageList.Add(ReadScenarioImage(dstScenario[i], workGrp.ElementId, ScenarioPoint.Group));
					}
				}
				else
				{
					for (int i = 0; i < dstScenario.Count; i++)
					{
						imageList.Add(ReadScenarioImage(dstScenario[i], modelGroup.ElementId, ScenarioPoint.Group));
					}
				}

				template = dstScenario;

				return (int)Error.NONE;
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
		}

		/// <summary>
		/// Template lookup that prefers the server definition and drops the images.
		/// </summary>
		public int GetTemplateIDInGroup(ServerGroup modelGroup, ServerDefinition serverDef, out ScenarioCollection template)
		{
			List<ScenarioImage> imageList;

			return this.GetTemplateIDInGroupWithScenarioImage(modelGroup, serverDef, out template, out imageList);
		}

		/// <summary>
		/// Tries the templates bound to serverDef first, and uses the model group and its parent
		/// only when that fails, including when serverDef is null. The out values come from the
		/// last attempt that ran, so on total failure they reflect the group attempt.
		/// </summary>
		public int GetTemplateIDInGroupWithScenarioImage(ServerGroup modelGroup, ServerDefinition serverDef, out ScenarioCollection template, out List<ScenarioImage> ImageList)
		{
			template = null;
			int iRet = (int)Error.NONE;
			ImageList = null;

			try
			{
				iRet = this.GetTemplateIDAtServerDefWithScenarioImage(serverDef, out template, out ImageList);
				if ((int)Error.NONE == iRet)
				{
					return iRet;
				}

				iRet = this.GetTemplateIDInGroupOnlyWithScenarioImage(modelGroup, out template, out ImageList);

				return iRet;

			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
		}

		/// <summary>
		/// Returns the scenario image tied to scenario at targetId and point, using a separate
		/// short transaction. The relation's own image id wins; when it is empty the scenario's
		/// default image id is used. When both are empty the result is null. A missing relation or
		/// a missing image record throws FailStatusException.
		/// </summary>
		internal ScenarioImage ReadScenarioImage(Scenario scenario, Guid targetId, ScenarioPoint point)
		{
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				ScenarioRelation relation = session.GetDao<Dao.ScenarioRelation>().Read(
					scenario.ElementId, targetId, point);
				if (null == relation)
				{
					throw new ActionSequence.FailStatusException(
						string.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, scenario.Name));
				}

				Guid id = relation.ScenarioImageId;
				if (relation.ScenarioImageId == Guid.Empty)
				{
					if (scenario.ScenarioImageId == Guid.Empty)
					{
						return null;
					}
					id = scenario.ScenarioImageId;

				}

				ScenarioImage image = session.GetDao<Dao.ScenarioImage>().Read(id);
				if (null == image)
				{
					throw new ActionSequence.FailStatusException(
						string.Format(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, "ScenarioImage"));
				}
				return image;
			}
		}

		#region --- CheckTemplateIDInGroupImpl ---

		/// <summary>
		/// Template lookup on one server definition that drops the images.
		/// </summary>
		private int GetTemplateIDAtServerDef(ServerDefinition serverDef, out ScenarioCollection template)
		{
			List<ScenarioImage> imageList;

			return this.GetTemplateIDAtServerDefWithScenarioImage(serverDef, out template, out imageList);
		}

		/// <summary>
		/// Gathers template scenarios bound to serverDef at the Os, Hardware and Property points,
		/// in that order, reading one image per template at the point it came from.
		/// CheckTemplateIDInGroup takes the first entry, so an OS template wins over hardware and
		/// property templates. No template at all gives ERR_NO_SCENARIO; a null serverDef gives
		/// FAILURE.
		/// </summary>
		private int GetTemplateIDAtServerDefWithScenarioImage(ServerDefinition serverDef, out ScenarioCollection template, out List<ScenarioImage> imageList)
		{
			template = null;
			imageList = new List<ScenarioImage>();
			try
			{
				if (null == serverDef)
				{
					PartsLog.Logger(DLevel.ERROR, "serverDef is null.");
					return (int)Error.FAILURE;
				}

				ScenarioCollection OSCollection = new ScenarioCollection();
				ScenarioCollection HWCollection = new ScenarioCollection();
				ScenarioCollection PropertyCollection = new ScenarioCollection();
				ScenarioCollection tempCollection = new ScenarioCollection();

				// enum set of OS template
				EnumerateFilterForTemplate(DataAccess.Scenario.Enumerate(serverDef, ScenarioPoint.Os), ref OSCollection);
				foreach (Scenario scenario in OSCollection)
				{
					tempCollection.Add(scenario);
					imageList.Add(ReadScenarioImage(scenario, serverDef.ElementId, ScenarioPoint.Os));
				}

				// enum set of HW template
				EnumerateFilterForTemplate(DataAccess.Scenario.Enumerate(serverDef, ScenarioPoint.Hardware), ref HWCollection);
				foreach (Scenario scenario in HWCollection)
				{
					tempCollection.Add(scenario);
					imageList.Add(ReadScenarioImage(scenario, serverDef.ElementId, ScenarioPoint.Hardware));
				}

				// enum set of Property template
				EnumerateFilterForTemplate(DataAccess.Scenario.Enumerate(serverDef, ScenarioPoint.Property), ref PropertyCollection);
				foreach (Scenario scenario in PropertyCollection)
				{
					tempCollection.Add(scenario);
					imageList.Add(ReadScenarioImage(scenario, serverDef.ElementId, ScenarioPoint.Property));
				}

				// no template in server profile
				if (0 >= tempCollection.Count)
				{
					PartsLog.Logger(DLevel.ERROR, "list of template is nothing.[ServerDefinition]");
					return (int)GTGS_DEF.SRVREF_RC.ERR_NO_SCENARIO;
				}

				template = tempCollection;
				return (int)Error.NONE;
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
		}

		/// <summary>
		/// Appends to templateList every scenario whose Type has the Template flag set, and logs
		/// each type at INFO level. templateList is not cleared, so repeated calls accumulate.
		/// </summary>
		public void EnumerateFilterForTemplate(ScenarioCollection scenarioList, ref ScenarioCollection templateList)
		{
			foreach (Scenario chkscenario in scenarioList)
			{
				PartsLog.Logger(DLevel.INFO, "ScenarioType{0}", chkscenario.Type.ToString());
				if ((ScenarioType.Template & chkscenario.Type) == ScenarioType.Template)
				{
					templateList.Add(chkscenario);
				}
			}
		}

		/// <summary>
		/// Returns the first template usable for serverGroup, or null. Without a definition, each
		/// unused server definition of the group is tried in order, and the first one that has a
		/// template wins. Next the given definition is tried; with a null definition this attempt
		/// fails at once. Last, the model group and then its parent group are searched.
		/// </summary>
		public Scenario CheckTemplateIDInGroup(ServerGroup serverGroup, ServerDefinition definition)  // SPProxy sampleID bugNo.57
		{
			ScenarioCollection template;

			// definitionがある場合名前検索だけおこなって、サーバプロファイル、テンプレートともに取れない場合は取れる人を取得
			if (null == definition)
			{
				// serachservergroup の未使用サーバから取得。取得できた場合は終了。
				ServerDefinitionCollection defs = DataAccess.ServerDefinition.EnumerateUnused(serverGroup);
				foreach (ServerDefinition def in defs)
				{
					if (0 == this.GetTemplateIDAtServerDef(def, out template))
					{
						if (null != template && 0 < template.Count)
						{
							return template[0];
						}
					}
				}
			}
			if (0 == this.GetTemplateIDAtServerDef(definition, out template))
			{
				if (null != template && 0 < template.Count)
				{
					return template[0];
				}
			}

			// サーバプロファイルからの取得に失敗したので、モデルグループ、ワークグループから取得
			if (0 == this.GetTemplateIDInGroupOnly(serverGroup, out template))
			{
				if (null != template && 0 < template.Count)
				{
					return template[0];
				}
			}
			return null;
		}

		#endregion

		/// <summary>
		/// Returns the type of a group with no children. For a group with children it returns the
		/// type they share, computed recursively over its child groups. If two child results differ
		/// the result is Unknown: Model and RevVMModel children give Unknown, while two Model
		/// children give Model. Null children are skipped, and a read error gives Unknown.
		/// </summary>
		public ServerGroupType GetModelGroupType(ServerGroup serverGroup)
		{
			try
			{
				if (null == serverGroup)
				{
					return ServerGroupType.Unknown;
				}

                ServerGroupType checkType = serverGroup.Type;

                ServerGroupCollection parentCollection = DataAccess.ServerGroup.Enumerate(serverGroup);
                ServerGroupType rType = ServerGroupType.Unknown;
                int idx = 0;

				foreach (ServerGroup grp in parentCollection)
				{
					if (null != grp)
					{
						checkType = this.GetModelGroupType(grp);
						if (idx > 0)
						{
							//group type is Unknown or Mixed(real&vm)
							if (checkType != rType)
							{
								return ServerGroupType.Unknown;
							}
						}
						idx++;
						rType = checkType;
					}
				}

				//Modelgroup type is Real or VM. but, empty modelgroup(no child) is not exists.
				return checkType;
			}
			catch (DataAccessException)
			{
				return ServerGroupType.Unknown;
			}
		}

		//Rev-ex modelgroup(realsrv) bugN0.18
		private int CheckMatchedDPMNetwork(Machine checkMachine, ServerGroup serverGroup)
		{
			// Compares the deployment manager of the scenario used for checkMachine with the
			// manager that would deploy the machine. Returns NONE when they match or when no
			// comparison applies (no scenario, or a local-script scenario), and WARN when both
			// exist but differ. Returns FAILURE when a manager is missing, an input is null, or
			// the group is a Category, Work or Unknown group.
			bool bIsRunning = true;
			try
			{
				if (null == checkMachine)
				{
					PartsLog.Logger(DLevel.ERROR, "checkmachine is null.");
					return (int)Error.FAILURE;
				}
				if (null == serverGroup)
				{
					PartsLog.Logger(DLevel.ERROR, "servergroup is null.");
					return (int)Error.FAILURE;
				}
				// only model group and server type.
				if ((serverGroup.Type == ServerGroupType.Category) ||
					(serverGroup.Type == ServerGroupType.Work) ||
					(serverGroup.Type == ServerGroupType.Unknown))
				{
					return (int)Error.FAILURE;
				}

				// The running state decides whether the machine's network definition is searched
				// after the group and the machine.
				bIsRunning = DataAccess.Machine.IsRunning(checkMachine);

				//get scenario in ModeGroup. if the scenario was not found, search from whether it's server profiles.
				Scenario scenario = DeploymentUtl.CheckExistsDPMScenarioInGroup(serverGroup);
				if (null == scenario)
				{
					scenario = DeploymentUtl.CheckExistsDPMScenarioInMachine(checkMachine);
					if (null == scenario)
					{
						if (!bIsRunning)//if it's after WID.
						{
							PartsLog.Logger(DLevel.DEBUG, "CheckMatchedDPMNetwork !bWithLogicalServer.");
							// A stopped machine with no scenario in its group or on itself has
							// nothing to compare, so it passes.
							return (int)Error.NONE;
						}
						else   //BugNo.131
						{
							scenario = DeploymentUtl.CheckExistsDPMScenarioInNetDef(checkMachine);
							if (null == scenario)
							{
								PartsLog.Logger(DLevel.DEBUG, "CheckMatchedDPMNetwork scenario == null.");
								return (int)Error.NONE;
							}
						}
					}
				}
				// Local-script scenarios skip the manager comparison and pass.
				if ((scenario.Type & ScenarioType.LocalScript) == ScenarioType.LocalScript)
				{
					PartsLog.Logger(DLevel.DEBUG, "CheckMatchedDPMNetwork scenario.Type == ScenarioType.LocalScript.");
					return (int)Error.NONE;
				}

				//get ScenarioManager
				Manager scenarioManager = null;

				ManagerCollection managerCollection = DataAccess.Manager.Enumerate(scenario);
				// The reference is the first Management or Deployment manager linked to the
				// scenario, in enumeration order.
				foreach (Manager mgr in managerCollection)
				{
					if (ManagerType.Management == mgr.Type || ManagerType.Deployment == mgr.Type)
					{
						scenarioManager = mgr;
						break;
					}
				}
				if (null == scenarioManager)
				{
					PartsLog.Logger(DLevel.ERROR, "scenarioManager is null.");
					return (int)Error.FAILURE;
				}

				//found server deployment manager for search criteria.
				{
					Manager checkManager = null;

					// For a RevVMModel group with a registered deployment address, the
					// machine-side manager is the Deployment manager at that IP. Other groups use
					// the managers linked to the machine itself.
					System.Net.IPAddress dpmIpAddress = PartBase.GetRegisterDPMSetting(serverGroup);
					if (serverGroup.Type == ServerGroupType.RevVMModel && (dpmIpAddress != null))
					{
						managerCollection = DataAccess.Manager.Enumerate(ManagerType.Deployment);
						foreach (Manager mgr in managerCollection)
						{
							PartsLog.Logger(DLevel.DEBUG, string.Format("Deployment manager is IPAddress :{0}", mgr.IpAddress));
							// IPAddress.Equals compares address values, so a separately created
							// object holding the same address still matches.
							if (mgr.IpAddress.Equals(dpmIpAddress))
							{
								checkManager = mgr;
								break;
							}
						}
					}
					//[START bugNo608 No.20] DPM for VMs changed
					else
					{
						managerCollection = DataAccess.Manager.Enumerate(checkMachine);
						foreach (Manager mgr in managerCollection)
						{
							if (ManagerType.Management == mgr.Type)
							{
								checkManager = mgr;
							}
							if (ManagerType.Deployment == mgr.Type)
							{
								checkManager = mgr;
							}
							if (checkManager != null)
							{
								// priority of Dpm is higher
								break;
							}
						}
					}
					//[END bugNo608 No.20] DPM for VMs changed

					if (null == checkManager)
					{
                        PartsLog.Logger(DLevel.WARN, "Not found Deployment Manager. As search result, the machine({0}) is not appicable.", checkMachine.Name);
						return (int)Error.FAILURE;
					}
					//[START bugNo608 No.20] DPM for VMs changed
					else if (checkManager.Identifier == scenarioManager.Identifier)
					{
						return (int)Error.NONE;
					}
					else
					{
						return (int)Error.WARN;
					}
					//[END bugNo608 No.20]
				}
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
		}


		/// <summary>
		/// Resolves serverGroup into model-group elements appended to groupList. A model group
		/// gives one element. A work group gives one per child group, sorted with
		/// ElmModelGrpCompare. A category gives the model groups under its work groups, each work
		/// group's models sorted and appended in ElmWorkGrpCompare order. Children whose
		/// GetGroupInfoForElm fails are skipped. Null or unresolvable groups give FAILURE, an empty
		/// work group or category result gives ERR_NO_MODEL, and a category without usable children
		/// gives ERR_NO_WORK.
		/// </summary>
		private int EnumGrpForElm(ServerGroup serverGroup, List<GetTargetGroupAndServerListElm> groupList)
		{
			int iRet = (int)Error.NONE;
			ServerGroup category = null;
			ServerGroup workGrp = null;
			ServerGroup modelGrp = null;
			GTGS_DEF.SRVREF_RANGE eGroupRange = GTGS_DEF.SRVREF_RANGE.UNKNOWN;
            GTGS_DEF.SRVREF_RANGE eRedundancyRange = GTGS_DEF.SRVREF_RANGE.UNKNOWN;

			try
			{
				if (null == serverGroup)
				{
					PartsLog.Logger(DLevel.ERROR, "servergroup is null.");
					return (int)Error.FAILURE;
				}
				eGroupRange = this.GetGroupID(serverGroup, out category, out workGrp, out modelGrp);
				if (GTGS_DEF.SRVREF_RANGE.UNKNOWN == eGroupRange)
				{
					PartsLog.Logger(DLevel.ERROR, "Targertgroup is UNKNOWN.");
					return (int)Error.FAILURE;
				}

				//Target is ModelGroup
				if (GTGS_DEF.SRVREF_RANGE.MODELGROUP == eGroupRange)
				{
					GetTargetGroupAndServerListElm modelGrp1  = new GetTargetGroupAndServerListElm();
					iRet = this.GetGroupInfoForElm(serverGroup, ref eRedundancyRange, ref modelGrp1);
					if (Error.NONE == (Error)iRet)
					{
						groupList.Add(modelGrp1);
					}
					else if (Error.NONE != (Error)iRet || 0 >= groupList.Count)
					{
						return (int)Error.FAILURE;
					}
					return (int)Error.NONE;
				}

				//Target is Workgroup, but not exists ModelGroup
				else if (GTGS_DEF.SRVREF_RANGE.WORKGROUP == eGroupRange)
				{
					// A work group with no child gives ERR_NO_MODEL. One whose children all fail
					// returns NONE with nothing added.
					ServerGroupCollection modelGroups = DataAccess.ServerGroup.Enumerate(serverGroup);

					if (0 >= modelGroups.Count)
					{
						PartsLog.Logger(DLevel.ERROR, "count of list is less than 0 under WORKGROUP.");
						return (int)GTGS_DEF.SRVREF_RC.ERR_NO_MODEL;
					}
					foreach (ServerGroup modelGrp1 in modelGroups)
					{
						GetTargetGroupAndServerListElm elm = new GetTargetGroupAndServerListElm();
						iRet = this.GetGroupInfoForElm(modelGrp1, ref eRedundancyRange, ref elm);
						if (Error.NONE == (Error)iRet)
						{
							groupList.Add(elm);
						}
					}

					groupList.Sort(new ElmModelGrpCompare());
					return (int)Error.NONE;
				}

				//Target is Category, but not exists WorkGroup
				else if (GTGS_DEF.SRVREF_RANGE.CATEGORY == eGroupRange)
				{
					List<GetTargetGroupAndServerListElm> workGrpList = new List<GetTargetGroupAndServerListElm>();
					// GetWorkGroupForCategory flattens nested categories, so workGrpList can hold
					// groups from any depth below serverGroup.
					workGrpList = this.GetWorkGroupForCategory(serverGroup);
					if (0 >= workGrpList.Count)
					{
						PartsLog.Logger(DLevel.ERROR, "count of groupList is less than 0 in CATEGORY.");
						return (int)GTGS_DEF.SRVREF_RC.ERR_NO_WORK;
					}
					workGrpList.Sort(new ElmWorkGrpCompare());
					foreach(GetTargetGroupAndServerListElm workElm in workGrpList)
					{
						ServerGroup work = null;
						ServerGroup tmpCategory = null;
						ServerGroup model = null;
						GTGS_DEF.SRVREF_RANGE eGrpRange = GTGS_DEF.SRVREF_RANGE.UNKNOWN;
						// Each element is classified again through its WorkGroup. A null WorkGroup
						// gives UNKNOWN, and that element adds nothing.
						eGrpRange = this.GetGroupID(workElm.WorkGroup, out tmpCategory, out work, out model);

						// For a MODELGROUP result the resolved model group is added. A null model
						// makes GetGroupInfoForElm fail, and nothing is added.
						if (GTGS_DEF.SRVREF_RANGE.MODELGROUP == eGrpRange)
						{
							GetTargetGroupAndServerListElm elm = new GetTargetGroupAndServerListElm();
							iRet = this.GetGroupInfoForElm(model, ref eRedundancyRange, ref elm);
							if (Error.NONE == (Error)iRet)
							{
								groupList.Add(elm);
							}
						}
						else if (GTGS_DEF.SRVREF_RANGE.WORKGROUP == eGrpRange)
						{
						    List<GetTargetGroupAndServerListElm> modelGrpList = new List<GetTargetGroupAndServerListElm>();
							ServerGroupCollection modelGroups = DataAccess.ServerGroup.Enumerate(workElm.WorkGroup);
							// A work group without children adds nothing here instead of failing
							// the whole category.
							if (0 < modelGroups.Count)
							{
								foreach (ServerGroup modelGrp1 in modelGroups)
								{
									GetTargetGroupAndServerListElm elm = new GetTargetGroupAndServerListElm();
									iRet = this.GetGroupInfoForElm(modelGrp1, ref eRedundancyRange, ref elm);
									if (Error.NONE == (Error)iRet)
									{
										modelGrpList.Add(elm);
									}
								}
								modelGrpList.Sort(new ElmModelGrpCompare());
								groupList.AddRange(modelGrpList);
							}
						}
					}
					if (0 >= groupList.Count)
					{
						PartsLog.Logger(DLevel.ERROR, "count of groupList is less than 0 under WORKGROUP in CATEGORY.");
						return (int)GTGS_DEF.SRVREF_RC.ERR_NO_MODEL;               //The path below when there was no work group
					}
				}
				return (int)Error.NONE;
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
		}

		/// <summary>
		/// Walks the children of category and returns an element for every non-category child whose
		/// group info resolves. Child categories are handled recursively, and their results are
		/// inserted in place. A non-category argument, or a category without children, gives an
		/// empty list. category itself must not be null, because its Type is read first.
		/// </summary>
		private List<GetTargetGroupAndServerListElm> GetWorkGroupForCategory(ServerGroup category)
		{
			List<GetTargetGroupAndServerListElm> elmList = new List<GetTargetGroupAndServerListElm>();
			GTGS_DEF.SRVREF_RANGE eRange = GTGS_DEF.SRVREF_RANGE.UNKNOWN;

			if (ServerGroupType.Category != category.Type)
			{
				return elmList;
			}

			ServerGroupCollection list = DataAccess.ServerGroup.Enumerate(category);
			if (0 >= list.Count)
			{
				PartsLog.Logger(DLevel.ERROR, "GetWorkGroupForCategory count of list is less than 0.");
				return elmList;
			}
			else
			{
				foreach (ServerGroup tmp in list)
				{
					if (ServerGroupType.Category == tmp.Type)
					{
						List<GetTargetGroupAndServerListElm> chlidList = this.GetWorkGroupForCategory(tmp);
						if (0 < chlidList.Count)
						{
							elmList.AddRange(chlidList);
						}
					}
					else
					{
						GetTargetGroupAndServerListElm modelGrp = new GetTargetGroupAndServerListElm();
						int iRet = this.GetGroupInfoForElm(tmp, ref eRange, ref modelGrp);
						if ((int)Error.NONE == iRet)
						{
							elmList.Add(modelGrp);
						}
					}
				}
			}
			return elmList;

		}

		/// <summary>
		/// Returns NONE when the ProductName values are equal by ==, 1 when they differ, and
		/// FAILURE for a null argument.
		/// </summary>
		private int CheckMatchedProductName(Machine checkServer, Machine logicalServer)
		{
			if (null == checkServer)
			{
				PartsLog.Logger(DLevel.ERROR, "checkserver is null.");
				return (int)Error.FAILURE;
			}
			if (null == logicalServer)
			{
				PartsLog.Logger(DLevel.ERROR, "logicalserver is null.");
				return (int)Error.FAILURE;
			}
			if (logicalServer.ProductName == checkServer.ProductName)
			{
				return (int)Error.NONE;
			}
			return 1;

		}

		/// <summary>
		/// Returns NONE when both machines have the same first VMS manager and the same first data
		/// center, and 1 when either differs. Either machine lacking a VMS manager or a data center
		/// gives FAILURE. Only the first entry of each list is compared, so list order decides the
		/// result.
		/// </summary>
		private int CheckMatchedVMBase(Machine checkVM, Machine virtualMachine)
		{
			try
			{
				if (null == checkVM)
				{
					PartsLog.Logger(DLevel.ERROR, "checkVM is null.");
					return (int)Error.FAILURE;
				}
				if (null == virtualMachine)
				{
					PartsLog.Logger(DLevel.ERROR, "virtualMachine is null.");
					return (int)Error.FAILURE;
				}

				ManagerCollection vcList1 = DataAccess.Manager.Enumerate(checkVM, ManagerType.Vms);
				if (0 >= vcList1.Count)
				{
					PartsLog.Logger(DLevel.ERROR, "count of vcList is less than 0.");
					return (int)Error.FAILURE;
				}
				PhysicalGroupCollection dataCenterList1 = DataAccess.PhysicalGroup.Enumerate(checkVM, PhysicalGroupType.DataCenter);
				if (0 >= dataCenterList1.Count)
				{
					PartsLog.Logger(DLevel.ERROR, "count of dataCenterList count is less than 0.");
					return (int)Error.FAILURE;
				}

				if (null == virtualMachine)
				{
					PartsLog.Logger(DLevel.ERROR, "virtualMachine is null");
					return (int)Error.FAILURE;
				}

				ManagerCollection vcList2 = DataAccess.Manager.Enumerate(virtualMachine, ManagerType.Vms);
				if (0 >= vcList2.Count)
				{
					PartsLog.Logger(DLevel.ERROR, "count of vcList2 is less than 0.");
					return (int)Error.FAILURE;
				}
				PhysicalGroupCollection dataCenterList2 = DataAccess.PhysicalGroup.Enumerate(virtualMachine, PhysicalGroupType.DataCenter);
				if (0 >= dataCenterList2.Count)
				{
					PartsLog.Logger(DLevel.ERROR, "count of dataCenterList2 is less than 0");
					return (int)Error.FAILURE;
				}

				if ((vcList1[0].Identifier == vcList2[0].Identifier)
					&& (dataCenterList1[0].Identifier == dataCenterList2[0].Identifier))
				{
					return (int)Error.NONE;
				}

				return 1;
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
		}

		/// <summary>
		/// Returns NONE when the VM and the template share any manager by Identifier, and 1 when
		/// they share none. Either side without managers, or a null argument, gives FAILURE. All
		/// pairs are compared, so 2 machine managers and 3 template managers give up to 6
		/// comparisons.
		/// </summary>
		private int CheckMatchedVMTemplate(Machine checkVM, Scenario template)
		{
			try
			{
				if(null == template)
				{
					PartsLog.Logger(DLevel.ERROR, "Any template was not found.");
					return (int)Error.FAILURE;
				}
				if (null == checkVM)
				{
					PartsLog.Logger(DLevel.ERROR, "checkVM is null.");
					return (int)Error.FAILURE;
				}

				ManagerCollection vcList1 = DataAccess.Manager.Enumerate(checkVM);
				if (0 >= vcList1.Count)
				{
					PartsLog.Logger(DLevel.ERROR, "count of vcList1 is less than 0.");
					return (int)Error.FAILURE;
				}

				ManagerCollection vcList2 = DataAccess.Manager.Enumerate(template);
				if (0 >= vcList2.Count)
				{
					PartsLog.Logger(DLevel.ERROR, "count of vcList2 is less than 0.");
					return (int)Error.FAILURE;
				}

				foreach(Manager vc2 in vcList2)
				{
					PartsLog.Logger(DLevel.TRACE, "The template is managed by {0}.", vc2.Type.ToString());
					foreach(Manager vc1 in vcList1)
					{
						PartsLog.Logger(DLevel.TRACE, "The machine is managed by {0}.", vc1.Type.ToString());
						if(vc1.Identifier == vc2.Identifier)
						{
							return (int)Error.NONE;
						}
					}
				}

				return 1;
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return (int)Error.FAILURE;
			}
		}

		/// <summary>
		/// Returns NONE after any successful lookup, whatever Find returned, so callers test
		/// manager itself. A read error gives FAILURE with manager null.
		/// </summary>
		public int GetVmsManager(Machine vms, out Manager manager)
		{
			manager = null;
			try
			{
				manager = DataAccess.Manager.Find(vms);
			}
			catch (DataAccessException)
			{
				return (int)Error.FAILURE;
			}

			return (int)Error.NONE;
		}

		/// <summary>
		/// Returns the first unused server definition of servergroup, or null for a null group or a
		/// read error.
		/// </summary>
		public ServerDefinition GetServerDefinition(ServerGroup servergroup)
		{
			ServerDefinition serverdefinition = null;
			try
			{
				if (null == servergroup)
				{
					PartsLog.Logger(DLevel.ERROR, "servergroup is null.");
					return null;
				}

				ServerDefinitionCollection definitions =  DataAccess.ServerDefinition.EnumerateUnused(servergroup);
				serverdefinition = definitions[0];
				return serverdefinition;
			}
			catch (DataAccessException)
			{
				//Read error for DataBase
				return null;
			}
		}

		/// <summary>
		/// Locks the first unused server definition of targetGroup that TryLock can reserve with
		/// StandaloneServerIsolation, and returns EXISTS. If none can be locked the result is NONE.
		/// The out value then holds the last definition tried, or null when none was tried, so
		/// callers decide by the return code.
		/// </summary>
		public int GetServerDefinitionAndLock(ServerGroup targetGroup, out ServerDefinition serverdefinition)
		{
			int iRet = (int)Error.NONE;
			serverdefinition = null;

			if (null == hostDao)
			{
				if (null == session)
				{
					session = Cmdb.Default.GetTransaction();
				}
				hostDao = session.GetDao<Dao.ServerDefinition>();
			}
			foreach (ServerDefinition item in hostDao.EnumerateUnused(targetGroup))
			{
				if (null != item)
				{
					if (TryLock(item, ASLockManager.LockAction.StandaloneServerIsolation, out serverdefinition))
					{
						iRet = (int)Error.EXISTS;
						break;
					}
				}
			}
			return iRet;
		}

		/// <summary>
		/// Reserves machine through partBase.LockTarget. It retries every 2 seconds on
		/// ReserveResourceException and checks cancellation before each try, so it can wait without
		/// limit. Once locked, the machine is read again by ElementId. Returns false when machine
		/// is null, no longer exists (the lock is then released) or another error occurs (the
		/// reservation owner is logged). CancelException reaches the caller. On false, outMachine
		/// keeps the input machine.
		/// </summary>
		public bool TryLock(Machine machine, ASLockManager.LockAction lockAction, out Machine outMachine)
		{
			outMachine = machine;
			bool bRet = false;
			if (null == machine)
			{
				return bRet;
			}
			Guid guid = machine.ElementId;
			string name = machine.Name;
			try
			{
				while(true)
				{
					if (partBase.IsCanceled)
					{
						throw new CancelException(Resource.Execution_Canceled);
					}
					try
					{
						partBase.LockTarget.LockResource(guid, lockAction, true);
						break;
					}
					catch (ReserveResourceException)
					{
						PartsLog.Logger(this.jobId, DLevel.INFO, "It will be retried after 2 seconds.");
						System.Threading.Thread.Sleep(2000);
					}
				}

				if (null == machineDao)
				{
					if (null == session)
					{
						session = Cmdb.Default.GetTransaction();
					}
					machineDao = session.GetDao<Dao.Machine>();
				}
				// Reading after the lock gives the record as it stands under the reservation, not
				// the caller's possibly older copy.
				machine = machineDao.Read(guid);
				if (null == machine)
				{
					partBase.LockTarget.UnlockResource(guid);
					PartsLog.Logger(this.jobId, DLevel.INFO, Resource.DataRead_InformationNotFound, name);
					return bRet;
				}
				outMachine = machine;
				bRet = true;

			}
			catch (CancelException)
			{
				throw;
			}
			catch (System.Exception)
			{
				// Other failures only log the reservation's current owner, if any, and the method
				// then returns false.
				using (Reservation reservation = new Reservation(MappedFileMode.Editable))
				{
					Model.Reservation data = reservation.Read(guid);
					if (null != data)
					{
						if (null != data.Owner)
						{
							PartsLog.Logger(this.jobId, DLevel.INFO, "target resource owned by {0}", data.Owner);
						}
					}
				}
			}
			finally
			{
				if (null != machine)
				{
					name = machine.Name;
				}
			}
			return bRet;
		}

		/// <summary>
		/// Same lock, retry and re-read sequence as the Machine overload, here for server groups
		/// through groupDao.
		/// </summary>
		public bool TryLock(ServerGroup group, ASLockManager.LockAction lockAction, out ServerGroup outGroup)
		{
			outGroup = group;
			bool bRet = false;
			if (null == group)
			{
				return bRet;
			}
			Guid guid = group.ElementId;
			string name = group.Name;
			try
			{
				while (true)
				{
					if (partBase.IsCanceled)
					{
						throw new CancelException(Resource.Execution_Canceled);
					}
					try
					{
						partBase.LockTarget.LockResource(guid, lockAction, true);
						break;
					}
					catch (ReserveResourceException)
					{
						PartsLog.Logger(this.jobId, DLevel.INFO, "It will be retried after 2 seconds.");
						System.Threading.Thread.Sleep(2000);
					}
				}

				if (null == groupDao)
				{
					if (null == session)
					{
						session = Cmdb.Default.GetTransaction();
					}
					groupDao = session.GetDao<Dao.ServerGroup>();
				}
				group = groupDao.Read(guid);
				if (null == group)
				{
					partBase.LockTarget.UnlockResource(guid);
					PartsLog.Logger(this.jobId, DLevel.INFO, Resource.DataRead_InformationNotFound, name);
					return bRet;
				}
				outGroup = group;
				bRet = true;
				return true;

			}
			catch (CancelException)
			{
				throw;
			}
			catch (System.Exception)
			{
				using (Reservation reservation = new Reservation(MappedFileMode.Editable))
				{
					Model.Reservation data = reservation.Read(guid);
					if (null != data)
					{
						if (null != data.Owner)
						{
							PartsLog.Logger(this.jobId, DLevel.INFO, "target resource owned by {0}", data.Owner);
						}
					}
				}
			}
			finally
			{
				if (null != group)
				{
					name = group.Name;
				}
			}
			return bRet;
		}

		/// <summary>
		/// Same sequence for server definitions through hostDao; HostName serves as the name in the
		/// not-found log.
		/// </summary>
		public bool TryLock(ServerDefinition definition, ASLockManager.LockAction lockAction, out ServerDefinition outDefinition)
		{
			outDefinition = definition;
			bool bRet = false;

			if (null == definition)
			{
				return bRet;
			}
			Guid guid = definition.ElementId;
			string name = definition.HostName;
			try
			{
				while (true)
				{
					if (partBase.IsCanceled)
					{
						throw new CancelException(Resource.Execution_Canceled);
					}
					try
					{
						partBase.LockTarget.LockResource(guid, lockAction, true);
						break;
					}
					catch (ReserveResourceException)
					{
						PartsLog.Logger(this.jobId, DLevel.INFO, "It will be retried after 2 seconds.");
						System.Threading.Thread.Sleep(2000);
					}
				}

				if (null == hostDao)
				{
					if (null == session)
					{
						session = Cmdb.Default.GetTransaction();
					}
					hostDao = session.GetDao<Dao.ServerDefinition>();
				}
				definition = hostDao.Read(guid);
				if(null == definition)
				{
					partBase.LockTarget.UnlockResource(guid);
					PartsLog.Logger(this.jobId, DLevel.INFO, Resource.DataRead_InformationNotFound, name);
					return bRet;
				}
				outDefinition = definition;
				bRet = true;
				return true;

			}
			catch (CancelException)
			{
				throw;
			}
			catch (System.Exception)
			{
				using (Reservation reservation = new Reservation(MappedFileMode.Editable))
				{
					Model.Reservation data = reservation.Read(guid);
					if (null != data)
					{
						if (null != data.Owner)
						{
							PartsLog.Logger(this.jobId, DLevel.INFO, "target resource owned by {0}", data.Owner);
						}
					}
				}
			}
			finally
			{
				if (null != definition)
				{
					name = definition.HostName;
				}
			}
			return bRet;
		}

		/// <summary>
		/// Releases every lock id in list through partBase.LockTarget and empties the list, so the
		/// same list can be reused for the next element.
		/// </summary>
		public void Unlock(List<Guid> list)
		{
			PartsLog.Logger(this.jobId, DLevel.WARN, "tryLockList Count = " + list.Count.ToString());
			foreach(Guid guid in list)
			{
				this.partBase.LockTarget.UnlockResource(guid);
				PartsLog.Logger(this.jobId, DLevel.WARN, "Unlocked ({0}).", guid.ToString());
			}
			list.Clear();
		}

		/// <summary>
		/// Lazily yields each element of list after locking its non-null resources, in order:
		/// physical server, logical server, work group, model group, category. Each locked resource
		/// is replaced by the re-read record. Before each element, the locks left in lockedlist are
		/// released, so only the element just yielded stays locked while the caller uses it. If any
		/// lock fails the element is skipped, and its partial locks are released at the next
		/// element. Locks still listed when enumeration ends are left for the caller's Unlock.
		/// </summary>
		public IEnumerable<GetTargetGroupAndServerListElm> GetLockedList(List<GetTargetGroupAndServerListElm> list, List<Guid> lockedlist)
		{
			PartsLog.Logger(this.jobId, DLevel.INFO, "Loop start. Lockedlist count is {0}", lockedlist.Count.ToString());
			foreach(GetTargetGroupAndServerListElm elm in list)
			{
				this.Unlock(lockedlist);

				//Physical Server
				if (null != elm.PhysicalServer)
				{
					PartsLog.Logger(this.jobId, DLevel.WARN, " PhysicalServer exists.");
					Machine p = null;
					// Every resource kind in this loop uses the PhysicalServerIsolation lock
					// action.
					if (this.TryLock(elm.PhysicalServer, ASLockManager.LockAction.PhysicalServerIsolation, out p))
					{
						elm.PhysicalServer = p;
						lockedlist.Add(elm.PhysicalServer.ElementId);
					}
					else
					{
						continue;
					}
				}
				//Logical Server
				if (null != elm.LogicalServer)
				{
					PartsLog.Logger(this.jobId, DLevel.WARN, " LogicalServer exists.");
					Machine l = null;
					if (this.TryLock(elm.LogicalServer, ASLockManager.LockAction.PhysicalServerIsolation, out l))
					{
						elm.LogicalServer = l;
						lockedlist.Add(elm.LogicalServer.ElementId);
					}
					else
					{
						continue;
					}
				}
				//Work Group
				if (null != elm.WorkGroup)
				{
					PartsLog.Logger(this.jobId, DLevel.WARN, " WorkGroup exists.");
					ServerGroup w = null;
					if (this.TryLock(elm.WorkGroup, ASLockManager.LockAction.PhysicalServerIsolation, out w))
					{
						elm.WorkGroup = w;
						lockedlist.Add(elm.WorkGroup.ElementId);
					}
					else
					{
						continue;
					}
				}
				//Model Group
				if (null != elm.ModelGroup)
				{
					PartsLog.Logger(this.jobId, DLevel.WARN, " ModelGroup exists.");
					ServerGroup m = null;
					if (this.TryLock(elm.ModelGroup, ASLockManager.LockAction.PhysicalServerIsolation, out m))
					{
						elm.ModelGroup = m;
						lockedlist.Add(elm.ModelGroup.ElementId);
					}
					else
					{
						continue;
					}
				}
				//Category
				if (null != elm.Category)
				{
					PartsLog.Logger(this.jobId, DLevel.WARN, " Category exists.");
					ServerGroup c = null;
					if (this.TryLock(elm.Category, ASLockManager.LockAction.PhysicalServerIsolation, out c))
					{
						elm.Category = c;
						lockedlist.Add(elm.Category.ElementId);
					}
					else
					{
						continue;
					}
				}

				yield return elm;
			}
		}

		/// <summary>
		/// Validates one explicitly named machine against serverGroup and fills the match elements,
		/// throwing on any failure. With searchType Add the machine is a physical server to be
		/// added: it must not already run, and the group fields go into matchedGrp. Any other value
		/// treats it as a running logical server of the group, and the group fields go into
		/// matchedSrv beside its server fields. Either way serverGroup must resolve to MODELGROUP.
		/// </summary>
		public int SpecifiedMachine(string searchType, Machine machine, ServerGroup serverGroup, ref GetTargetGroupAndServerListElm matchedSrv
											, ref GetTargetGroupAndServerListElm matchedGrp)
		{
			int iRet;
			bool bIsLogicalServer = true;
			// Exact, case-sensitive comparison; only Add selects the physical path.
			if (searchType == "Add")
			{
				bIsLogicalServer = false;
			}

			iRet = this.CheckExistsSrvInGrp(bIsLogicalServer, machine, serverGroup);
			if ((int)Error.NONE != iRet)
			{
				PartsLog.Logger(DLevel.ERROR, "CheckExistsSrvInGrp() is Error.");
				if (bIsLogicalServer)
				{
					throw new FailStatusException(string.Format(Resource.Search_NotExist, machine.Name));
				}
				throw new FailOperationException(Resource.IsRunningMachine_Running);
			}

			// Server fields are filled before the group check, so matchedSrv is already changed
			// when a later step throws.
			iRet = this.GetSrvInfoForElm(bIsLogicalServer, machine, serverGroup, ref matchedSrv);
			if ((int)Error.NONE != iRet)
			{
				PartsLog.Logger(DLevel.ERROR, "GetSrvInfoForElm() is Error.");
				throw new FailStatusException(string.Format(Resource.Search_FailedToGetMachineInfo, machine.Name));
			}

			GTGS_DEF.SRVREF_RANGE eGrpRange = GTGS_DEF.SRVREF_RANGE.UNKNOWN;
			if (searchType == "Add")
			{
				iRet = this.GetGroupInfoForElm(serverGroup, ref eGrpRange, ref matchedGrp);
				if ((int)Error.NONE != iRet)
				{
					PartsLog.Logger(DLevel.ERROR, "GetGroupInfoForElm() is Error.");
					throw new FailStatusException(string.Format(Resource.Search_FailedToGetModelInfo, serverGroup.Name));
				}
			}
			else
			{
				iRet = this.GetGroupInfoForElm(serverGroup, ref eGrpRange, ref matchedSrv);
				if ((int)Error.NONE != iRet)
				{
					PartsLog.Logger(DLevel.ERROR, "GetGroupInfoForElm() is Error.");
					throw new FailStatusException(string.Format(Resource.Search_FailedToGetModelInfo, serverGroup.Name));
				}
			}

			// Work groups and categories are rejected here, after their info has been filled.
			if (GTGS_DEF.SRVREF_RANGE.MODELGROUP != eGrpRange)
			{
				PartsLog.Logger(DLevel.ERROR, "Servergroup is not modelgroup. :{0}", eGrpRange.ToString());
				throw new FailStatusException(string.Format(Resource.Search_NotModelGroup, serverGroup.Name));
			}
			return (int)Error.NONE;
		}

		/// <summary>
		/// Checks serverGroup and every ancestor against running-machine limits, caching each
		/// group's result in checkGroupList by Identifier. With checkFlag true, MaxRunningCount 0
		/// means no limit; otherwise the current count must be below the maximum. With checkFlag
		/// false, MinRunningCount 0 means no limit; otherwise the count must exceed the minimum.
		/// Max 3 with 3 running fails; min 2 passes with 3 running and fails with 2. A cached false
		/// or a parent lookup error returns false.
		/// </summary>
		public bool CheckMachineCount(Dictionary<Guid, bool> checkGroupList, ServerGroup serverGroup, bool checkFlag)
		{
			// Cached entries do not record checkFlag, so a dictionary filled for one direction
			// also answers later calls for the other.
			if (!checkGroupList.ContainsKey(serverGroup.Identifier))
			{
				int minRunningCount = serverGroup.MinRunningCount;
				int maxRunningCount = serverGroup.MaxRunningCount;
				int crrRunningCount = 0;
				
				if (null == machineDao)
				{
					if (null == session)
					{
						session = Cmdb.Default.GetTransaction();
					}
					machineDao = session.GetDao<Dao.Machine>();
				}
				crrRunningCount = machineDao.GetRunningMachineCount(serverGroup);

				if (checkFlag)
				{
					if (maxRunningCount == 0)
					{
						checkGroupList[serverGroup.Identifier] = true;
					}
					else if (maxRunningCount <= crrRunningCount)
					{
						checkGroupList[serverGroup.Identifier] = false;
						return false;
					}
					else
					{
						checkGroupList[serverGroup.Identifier] = true;
					}

				}
				else
				{
					if (minRunningCount == 0)
					{
						checkGroupList[serverGroup.Identifier] = true;
					}
					else if (minRunningCount >= crrRunningCount)
					{

						checkGroupList[serverGroup.Identifier] = false;
						return false;
					}
					else
					{
						checkGroupList[serverGroup.Identifier] = true;
					}
				}
			}
			else
			{
				if (!checkGroupList[serverGroup.Identifier])
				{
					return false;
				}
			}

			ServerGroup parentGroup = null;
			try
			{
				// Any exception from GetParent, not only DataAccessException, ends the check with
				// false, while the current group's result stays cached as true.
				parentGroup = DataAccess.ServerGroup.GetParent(serverGroup);
			}
			catch
			{
				PartsLog.Logger(DLevel.ERROR, "Happend Exception");
				return false;
			}
			if (null != parentGroup)
			{
				if (false == this.CheckMachineCount(checkGroupList, parentGroup, checkFlag))
				{
					return false;
				}
			}

			return true;
		}

		#region -- IsEnoughStorageSetting --

		/// <summary>
		/// Determines whether the specified machine has enough disks, nic and HBAs to new serverDefinition.
		/// (e.g. -i option in CreateInstance).
		/// </summary>
		/// <param name="machine">The machine to referenced.</param>
		/// <param name="serverDefinition">The new server definition name.</param>
		/// <returns>
		/// 	<c>true</c> if the specified machine has enough disks, nic and HBAs; otherwise, <c>false</c>.
		/// </returns>
		public bool IsEnoughStorageSetting(Machine machine, ServerDefinition serverDefinition)
		{
			// the machine is virtual machine and is supported always
			if ((MachineType.Vms == (MachineType.Vms & machine.Type)) ||
				(MachineType.VmsLogicalServer == (MachineType.VmsLogicalServer & machine.Type)))
			{
				return true;
			}

			// The session is opened directly here. The profile, volume, parts and controller DAOs
			// are fetched from it on each call rather than kept in fields.
			if (null == session)
			{
				session = Cmdb.Default.GetTransaction();
			}
			// Virtual Machine may not have the same CPU
			Dao.ComputerSystemProfile csDao = this.session.GetDao<Dao.ComputerSystemProfile>();
			// One profile entry without NamedFlag is enough to accept the machine, before any disk
			// check.
			foreach (ComputerSystemProfile entry in csDao.Enumerate(serverDefinition))
			{
				if (!entry.NamedFlag)
				{
					return true;
				}
			}

			// get diskvolume list of the newly created server
			if (null == serverDefinition)
			{
				return true;
			}
			List<DiskVolumeDetail> diskVolumeList = new List<DiskVolumeDetail>();
			Dao.DiskVolumeDetail volumeDao = this.session.GetDao<Dao.DiskVolumeDetail>();
			// A definition with no volumes needs no HBA or NIC, so the machine is accepted.
			diskVolumeList.AddRange(volumeDao.EnumerateAllIgnoreModel(serverDefinition));
			if (diskVolumeList.Count <= 0)
			{
				return true;
			}
			// Volumes split into iSCSI volumes, which need a NIC, and every other type, which
			// needs an HBA. Two non-iSCSI volumes plus one iSCSI volume require at least one
			// qualifying HBA and at least one NIC.
			int volumeCount = 0;
			int iscsiVolumeCount = 0;
			foreach (DiskVolume entry in diskVolumeList)
			{
				if (DiskVolumeType.Iscsi == entry.Type)
				{
					++iscsiVolumeCount;
				}
				else
				{
					++volumeCount;
				}
			}

			// get parts list of the specified machine
			Dao.Parts partsDao = this.session.GetDao<Dao.Parts>();
			Dao.DiskController controllerDao = this.session.GetDao<Dao.DiskController>();

			PartsCollection hbaList = new PartsCollection();
			// An HBA counts only if it has an address and at least one of its disk controllers has
			// a non-empty DiskArrayId. HBAs without an address are skipped without a log line.
			foreach (Model.Parts parts in partsDao.Enumerate(machine, PartsType.Hba))
			{
				if (!string.IsNullOrEmpty(parts.Address))
				{
					bool hasRelation = false;
					foreach (DiskController controller in controllerDao.Enumerate(parts))
					{
						if (Guid.Empty != controller.DiskArrayId)
						{
							hasRelation = true;
							hbaList.Add(parts);
							break;
						}
					}
					if (!hasRelation)
					{
						PartsLog.Logger(DLevel.TRACE, "The hba does not relation to diskarray. (machine:{0}/wwpn:{1})",
							machine.Name, parts.Address);
					}
				}
			}
			// The HBA test applies only when some non-iSCSI volume exists, and the NIC test below
			// only when some iSCSI volume exists.
			if (0 != volumeCount && hbaList.Count <= 0)
			{
				PartsLog.Logger(DLevel.INFO, "HBA about the specified machine does not exist. ({0}/{1})", machine.Name, serverDefinition.HostName);
				return false;
			}

			// Any NIC of the machine counts; its address and connections are not examined.
			List<Model.Parts> nicList = new List<Model.Parts>(partsDao.Enumerate(machine, PartsType.Nic));
			if (0 != iscsiVolumeCount && nicList.Count <= 0)
			{
				PartsLog.Logger(DLevel.INFO, "NIC about the specified machine does not exist. ({0}/{1})", machine.Name, serverDefinition.HostName);
				return false;
			}

			return true;
		}
		#endregion //-- IsEnoughStorageSetting --
	}
}
