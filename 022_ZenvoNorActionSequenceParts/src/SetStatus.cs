/*
 * Sets one status field on one machine or on a list of machines and saves it to the configuration
 * database. The Mode parameter picks the field, and the Status string is parsed into that field's
 * enum. When a single Machine is given, Invoke also locks and reads its paired machine into
 * relationMachine: the physical one for a logical machine, or the logical one for a physical
 * machine. The shared save then copies the new value to that pair. Hardware status goes through
 * SetHWStatus, which saves, runs a license check and writes the old values back if the check fails
 * with anything other than a LicenseException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor;

namespace ZenvoNor.ActionSequence.Parts
{
  /// <summary>
  /// Set Machine Status.
  /// </summary>
  public class SetStatus : PartBase
  {

    /// <summary>
    /// Constant for param Machine.
    /// </summary>
    private const string MACHINE = "Machine";

    /// <summary>
    /// Constant for param Machines.
    /// </summary>
    private const string MACHINES = "Machines";

    /// <summary>
    /// Constant for param Mode.
    /// </summary>
    private const string MODE = "Mode";

    /// <summary>
    /// Constant for param Status.
    /// </summary>
    private const string STATUS = "Status";

    /// <summary>
    /// Constant for param "RunningStatus".
    /// </summary>
    private const string RUNNINGSTATUS = "RunningStatus";

    /// <summary>
    /// Constant for param "DedicatedStatus".
    /// </summary>
    private const string DEDICATEDSTATUS = "DedicatedStatus";

    /// <summary>
    /// Constant for param "PowerStatus".
    /// </summary>
    private const string POWERSTATUS = "PowerStatus";

    /// <summary>
    /// Constant for param "HardwareStatus".
    /// </summary>
    private const string HARDWARESTATUS = "HardwareStatus";

    /// <summary>
    /// Constant for param "ManagedStatus".
    /// </summary>
    private const string MANAGEDSTATUS = "ManagedStatus";

    /// <summary>
    /// Constant for param "ExecuteStatus".
    /// </summary>
    private const string EXECUTESTATUS = "ExecuteStatus";

    /// <summary>
    /// Constant for param "EventPolicyStatus".
    /// </summary>
    private const string EVENTPOLICYSTATUS = "EventPolicyStatus";

    /// <summary>
    /// relation Machine
    /// </summary>
    private Machine relationMachine = null;

    /// <summary>
    /// isRelatedMachineLogical
    /// </summary>
    private bool isRelatedMachineLogical = false;

    /// <summary>
    /// Initializes a new instance of the SetStatus class.
    /// </summary>
    public SetStatus()
    {
      // Both machine keys are registered, but Invoke accepts only one of them per call.
      base.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINES, typeof(Machine[])));
      base.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
      base.ParamKeyList.Add(new KeyValuePair<string, Type>(MODE, typeof(string)));
      base.ParamKeyList.Add(new KeyValuePair<string, Type>(STATUS, typeof(string)));

      base.PartsDescription = Resource.SetStatus_PartsDescription;
    }

    /// <summary>
    /// Lock Resource.
    /// </summary>
    public override void Lock()
    {
      // Only the single-Machine form adds a lock target here, with the Choke action; the paired
      // machine is locked later inside Invoke, because it is not known until it is read.
      Machine machine = this.PartsParams[MACHINE] as Machine;
      if (machine != null)
      {
    	  // For Delete process wait.
        base.LockTarget.AddLockTargetId(machine.Identifier, ASLockManager.LockAction.Choke, true);
      }

      base.Lock();
    }

    /// <summary>
    /// Change Machine Status.
    /// </summary>
    public override void Invoke()
    {
      base.Logger(DLevel.Information, "SetStatus called");
      Machine[] members = this.PartsParams[MACHINES] as Machine[];
      Machine parent = this.PartsParams[MACHINE] as Machine;

      // Setting both keys or neither is handled by logging and returning, not by throwing, so the
      // step ends without changing any status.
      if ((members == null && parent == null) || (members != null && parent != null))
      {
        base.Logger(DLevel.ERROR, "machine is not set");
        return;
      }

      // Every resource locked through this agent in the try block is released in the finally,
      // including when a later step throws or returns early.
      LockAgent lockAgent = new LockAgent(PartsName);
      try
      {
        lockAgent.SetLockInfomation(base.JobId, base.Stage);
        if (parent != null)
        {
          // The flag is true only when the pair read below is the logical side of a physical
          // parent; SetHWStatus uses it to choose which machine the license check runs on.
          isRelatedMachineLogical = false;
          lockAgent.LockResource(parent.Identifier, ASLockManager.LockAction.Choke, true);

          // A logical parent must have a physical counterpart; failing to read one stops
          // the step before any status is changed.
          if ((parent.MachineSubType & MachineSubType.Logical) == MachineSubType.Logical)
          {
            // LS
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
              Dao.Machine dao = trans.GetDao<Dao.Machine>();
              // The pair is kept in relationMachine so that the status save, SetHWStatus and
              // WriteOperationTargetLog update and log it together with the parent.
              this.relationMachine = dao.ReadPhysical(parent);
            }
            if (this.relationMachine == null)
            {
              base.ThrowFailStatusException(Resource.Search_FaildToGetPSFromLS);
            }

            PartsUtility.LockResourceWithRetry(lockAgent, relationMachine.Identifier, ASLockManager.LockAction.Choke, true);
          }
          else
          {
            // PS
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
              Dao.Machine dao = trans.GetDao<Dao.Machine>();
              // A physical machine without a logical counterpart is allowed; relationMachine is
              // then set to null and only the parent is changed.
              this.relationMachine = dao.ReadLogical(parent);
            }

            if(this.relationMachine != null)
            {
              PartsUtility.LockResourceWithRetry(lockAgent, relationMachine.Identifier, ASLockManager.LockAction.Choke, true);
              this.isRelatedMachineLogical = true;
            }
          }
        }

        // The single-Machine form becomes a one-element list so the loop below serves both forms;
        // when Machines is given, no pair is read in this call.
        if (members == null)
        {
          members = new Machine[1];
          members[0] = parent;
        }

        // Mode and Status are checked only after locking; these throws still pass through the
        // finally, so the locks are released.
        string mode = this.PartsParams[MODE] as string;
        if (string.IsNullOrEmpty(mode))
        {
          base.Logger(DLevel.ERROR, "status mode is not set");
          base.ThrowArgumentNullException(MODE);
        }

        string status = this.PartsParams[STATUS] as string;
        if (string.IsNullOrEmpty(status))
        {
          base.Logger(DLevel.ERROR, "status is not set");
          base.ThrowArgumentNullException(STATUS);
        }

        // index follows the position in members, so each re-read machine replaces its stale entry
        // in the same array object passed as the Machines parameter; a machine that is not found
        // keeps its old entry.
        int index = 0;
        foreach( Machine work in members )
        {
          // Machine
          Machine machine = ZenvoNor.DataAccess.Machine.Read( work.Identifier );
          if ( machine == null )
          {
            base.Logger( DLevel.Information, Resource.DataRead_InformationNotFound, "Machine/Machines" );
            index++;
            continue;
          }

          if ( parent != null )
          {
            // In the single-Machine form, the re-read machine is handed back as the Machine return
            // value.
            base.SetReturnValue( MACHINE, machine );
          }
          else
          {
            members[index++] = machine;
          }

          // status
          base.Logger( DLevel.Information, string.Format( "machine id = {0},  status mode = {1},  status = {2}", machine.ElementId.ToString(), mode, status ) );
          // Enum.Parse throws when Status is not a name or number of the chosen enum; for example,
          // Mode RunningStatus with a value that is not a RunningStatus member fails before that
          // machine is saved.
          if ( mode == RUNNINGSTATUS )
          {
            machine.RunningStatus = (RunningStatus)Enum.Parse( typeof( RunningStatus ), status );
          }
          else if ( mode == DEDICATEDSTATUS )
          {
            machine.DedicatedStatus = (DedicatedStatus)Enum.Parse( typeof( DedicatedStatus ), status );
          }
          else if ( mode == POWERSTATUS )
          {
            machine.PowerStatus = (PowerStatus)Enum.Parse( typeof( PowerStatus ), status );
          }
          else if ( mode == HARDWARESTATUS )
          {
            HardwareStatus hardwareStatus = (HardwareStatus)Enum.Parse( typeof( HardwareStatus ), status );
            // SetHWStatus saves the machine and its pair, checks the license and writes the log
            // itself; Invoke returns right after it, so the shared save below does not run for
            // this mode.
            SetHWStatus( machine, hardwareStatus );
            return;
          }
          else if ( mode == MANAGEDSTATUS )
          {
            machine.ManagedStatus = (ManagedStatus)Enum.Parse( typeof( ManagedStatus ), status );
          }
          else if ( mode == EXECUTESTATUS )
          {
            machine.ExecuteStatus = (ExecuteStatus)Enum.Parse( typeof( ExecuteStatus ), status );
            // The execute status itself is saved by the shared save below; this block only mirrors
            // it into the server definition, if one exists, in its own committed transaction.
            ServerDefinition serverDefinition = ZenvoNor.DataAccess.ServerDefinition.Read( machine );

            using ( Transaction trans = Cmdb.Default.GetTransaction() )
            {
              if ( serverDefinition != null )
              {
                Dao.ServerDefinition dao = trans.GetDao<Dao.ServerDefinition>();
                // トランジション状態から実行中に変更する際、ServerDefinitionとしてステータスを持ってる方が
                // 登録状態でも実行中になっていることが有るため、
                // 詳細要求実行中になっている場合は、ServerDefinitionのステータスを更新
                if ( status == "InProcess" )
                {
                  serverDefinition.RequestStatus = RequestStatus.InProcess;
                  // RequestType is copied from the IJob stored under the key Job in the call
                  // context; without such a job it keeps its old value.
                  IJob job = CallContext.GetData( "Job" ) as IJob;
                  if ( job != null )
                  {
                    serverDefinition.RequestType = job.RequestStatus;
                  }
                }
                else if ( status == "Wait" )
                {
                  serverDefinition.RequestStatus = RequestStatus.SystemRequest;
                }
                else if ( status == "Abort" )
                {
                  serverDefinition.RequestStatus = RequestStatus.Fault;
                }
                // Any other Status value leaves RequestStatus and RequestType as they were, but
                // the definition is still written and committed.
                dao.Update( serverDefinition );
                trans.Commit();
                base.Logger( DLevel.Debug, string.Format( "Target Host = {0},  RequestStatus = {1},  RequestType = {2}", serverDefinition.HostName, serverDefinition.RequestStatus.ToString(), serverDefinition.RequestType.ToString() ) );
              }
            }
          }
          else if ( mode == EVENTPOLICYSTATUS )
          {
            // For a machine that IsRunning reports as not running, Invoke returns at once and
            // nothing is saved for it.
            if ( !ZenvoNor.DataAccess.Machine.IsRunning( machine ) )
            {
              return;
            }
            machine.EventPolicyStatus = (EventPolicyStatus)Enum.Parse( typeof( EventPolicyStatus ), status );
          }
          else
          {
            base.Logger( DLevel.ERROR, string.Format( "status mode is not supported. status = {0}", status ) );
            // An unknown Mode throws on the first machine that is found, before that machine is
            // saved.
            base.ThrowArgumentException( MODE );
          }

          // Does not check version.
          using ( Transaction trans = Cmdb.Default.GetTransaction() )
          {
            // The machine and its pair are written in the same transaction and committed once.
            Dao.Machine dao = trans.GetDao<Dao.Machine>();
            dao.Update( machine );
            if (this.relationMachine != null)
            {
              base.Logger(DLevel.Debug, "SetStatus for relationMachine = " + relationMachine.Name);
              // Only the running, dedicated, power, hardware and managed fields are copied to the
              // pair; for ExecuteStatus and EventPolicyStatus the pair is still written, but with
              // the values it had when read before the loop.
              if (mode == RUNNINGSTATUS)
              {
                relationMachine.RunningStatus = machine.RunningStatus;
              }
              else if (mode == DEDICATEDSTATUS)
              {
                relationMachine.DedicatedStatus = machine.DedicatedStatus;
              }
              else if (mode == POWERSTATUS)
              {
                relationMachine.PowerStatus = machine.PowerStatus;
              }
              else if (mode == HARDWARESTATUS)
              {
                relationMachine.HardwareStatus = machine.HardwareStatus;
              }
              else if (mode == MANAGEDSTATUS)
              {
                relationMachine.ManagedStatus = machine.ManagedStatus;
              }
              dao.Update(relationMachine);
            }

            trans.Commit();

            // For ExecuteStatus, the operation-target log is raised only after the commit, so a
            // failed save produces no log event.
            if ( mode == EXECUTESTATUS )
            {
              this.WriteOperationTargetLog( machine, StatusType.Change );
            }
            else if ( mode == HARDWARESTATUS )
            {
              this.WriteOperationTargetLog( machine, StatusType.Update );
            }
          }
        }
      }
      finally
      {
        lockAgent.UnlockResource();
        base.Logger(DLevel.Debug, "unlock resource locked at invoke.");
      }
    }

    /// <summary>
    /// SetHWStatus
    /// </summary>
    /// <param name="targetMachine">targetMachine</param>
    /// <param name="hwStatus">ホストステータス</param>
    private void SetHWStatus( Machine targetMachine, HardwareStatus hwStatus )
    {
      // The prior values of the machine and, further down, of its pair are kept so that the catch
      // block can restore them if the license check fails unexpectedly.
      HardwareStatus beforeHardwareStatus = targetMachine.HardwareStatus;
      HardwareStatus relationBeforeHardwareStatus = 0;
      targetMachine.HardwareStatus = 0;
      using ( Transaction trans = Cmdb.Default.GetTransaction() )
      {
        Dao.Machine dao = trans.GetDao<Dao.Machine>();
        targetMachine.HardwareStatus = hwStatus;
        dao.Update( targetMachine );
        if (this.relationMachine != null)
        {
          relationBeforeHardwareStatus = this.relationMachine.HardwareStatus;
          this.relationMachine.HardwareStatus = hwStatus;
          dao.Update(this.relationMachine);
        }
        trans.Commit();
      }
      // UpdateManagedVmVMServerStatus is called after each save of hardware status, here and again
      // after the rollback, with the machine and its pair.
      base.UpdateManagedVmVMServerStatus(targetMachine, this.relationMachine);
      // Power-off skips the license check and only writes the log.
      if ( hwStatus == HardwareStatus.PowerOff )
      {
        this.WriteOperationTargetLog( targetMachine, StatusType.Update );
        return;
      }

      // hwStatusがPowerOffじゃないときライセンスチェックを実施。
      try
      {
        // The check runs on the logical side whenever one is involved: on the target when the
        // target is logical, or on relationMachine when a physical target has a logical pair; a
        // physical target without a pair, or any list member, is checked directly.
        if (!isRelatedMachineLogical)
        {
          LicenseUtility.Confirm(this, targetMachine); 
        }
        else
        {
          LicenseUtility.Confirm(this, this.relationMachine);
        }
      }
      catch ( LicenseException ex )
      {
        // A LicenseException only reports its message through the level-status event; the new
        // hardware status stays saved and the method goes on to write the log.
        base.StatusDescriptionWithLevel(this, new MessageEventArgs( ex.Message, ( EventHistoryLevel )(-1), Progress ) );
      }
      catch ( Exception ex )
      {
        base.Logger( DLevel.ERROR, ex.GetType().Name );
        base.Logger( DLevel.ERROR, ex.Message );
        // Rollback
        targetMachine.HardwareStatus = beforeHardwareStatus;
        using ( Transaction trans = Cmdb.Default.GetTransaction() )
        {
          Dao.Machine dao = trans.GetDao<Dao.Machine>();
          dao.Update( targetMachine );
          if (this.relationMachine != null)
          {
            this.relationMachine.HardwareStatus = relationBeforeHardwareStatus;
            dao.Update(this.relationMachine);
          }
          trans.Commit();
        }
        base.UpdateManagedVmVMServerStatus(targetMachine, this.relationMachine);
        throw;
      }

      this.WriteOperationTargetLog( targetMachine, StatusType.Update );
    }

    /// <summary>
    /// 変更対象マシンのログを書く
    /// </summary>
    /// <param name="targetMachine">変更対象となるマシン</param>
    /// <param name="status">ステータス</param>
    private void WriteOperationTargetLog( Machine targetMachine, StatusType status )
    {
      // One log-target event is raised for the target, and a second one for relationMachine when
      // it is set, both with the same status type.
      MachineLogTargetEventArgs arg = new MachineLogTargetEventArgs( targetMachine, status );
      this.CreateDescriptionLogTarget( this, arg );

      if (this.relationMachine != null)
      {
        MachineLogTargetEventArgs arg2 = new MachineLogTargetEventArgs(this.relationMachine, status);
        this.CreateDescriptionLogTarget(this, arg2);
      }
    }
  }
}
