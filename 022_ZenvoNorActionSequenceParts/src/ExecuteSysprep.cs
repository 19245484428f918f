/*
 * Runs sysprep on a machine and then freezes the result as a snapshot. Invoke chains three child
 * parts and two waits in a fixed order: start the machine, wait for its system manager's agent,
 * deploy the given scenarios through SysDeploymentServer, poll until the machine powers off,
 * pause, then create the snapshot. The child parts are kept in fields so Cancel can forward
 * cancellation to whichever of them already exist. Three timeouts can be overridden by integer
 * values read from the registry.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Win32;

using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
  public class ExecuteSysprep : PartBase
  {
    /// <summary>
    /// The snapshot created at the end of Invoke gets this fixed name and description, so each run
    /// produces a snapshot with the same name.
    /// </summary>
    public const string FROZEN_REPLICA_NAME = ":Frozen-Replica";
    public const string FROZEN_REPLICA_DESCRIPTION = "Created for protecting the state of replica.";

    /// <summary>
    /// Keys of PartsParams that Invoke reads; the constructor registers them with their expected
    /// types.
    /// </summary>
    private const string MACHINE = "Machine";
    private const string SCENARIO = "Scenario";

    /// <summary>
    /// Keys of the parameter dictionary handed to SysDeploymentServer; they have to match the keys
    /// that part reads.
    /// </summary>
    private const string SERVERGROUP = "ServerGroup";
    private const string SERVERDEFINITION = "ServerDefinition";
    private const string OPTION = "Option";
    private const string DEPLOYLINE = "DeployLine";
    private const string DEPLOYKIND = "DeployKind";
    private const string ISOSIMAGE = "IsOSImage";
    private const string ISDATALUNEXIST = "IsDataLunExist";

    /// <summary>
    /// Keys of the parameter dictionary handed to CreateSnapshot.
    /// </summary>
    private const string VM = "vm";
    private const string SNAPSHOT = "targetSnapshot";

    /// <summary>
    /// Each child part stays null until Invoke reaches its step, which is why Cancel checks each
    /// one for null.
    /// </summary>
    private SysDeploymentServer sysDeploymentServer;
    private StartupTarget startupOperation;
    private CreateSnapshot createSnapshot;

    public ExecuteSysprep()
      : base()
    {
      this.PartsDescription = ZenvoNor.ActionSequence.Resource.ExecuteSysprep_PartsDescription;

      this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(SCENARIO, typeof(ScenarioCollection)));
    }

    public override void Lock()
    {
      Machine machine = this.PartsParams[MACHINE] as Machine;
      // A machine with an empty identifier adds no lock target, but base.Lock still runs.
      if (machine != null &&
          machine.Identifier != Guid.Empty)
      {
        this.LockTarget.AddLockTargetId(
                  machine.Identifier,
                  LockAction.WRITE, true);
        this.Logger(DLevel.TRACE,
                    "AddLockTargetResource(machine({0})",
                    machine.Name);
      }

      base.Lock();
    }

    public override void Invoke()
    {
      Machine machine = this.PartsParams[MACHINE] as Machine;
      // A ScenarioCollection with zero entries is rejected in the same way as a missing one.
      if (machine == null)
      {
        this.ThrowArgumentNullException(MACHINE);
      }

      ScenarioCollection scenario = this.PartsParams[SCENARIO] as ScenarioCollection;
      if (scenario == null ||
          scenario.Count <= 0)
      {
        this.ThrowArgumentException(SCENARIO);
      }

      // Startup
      this.StatusDescription =
           string.Format(ZenvoNor.ActionSequence.Resource.ExecuteSysprep_Startup, machine.Name);

      this.startupOperation = new StartupTarget();

      Dictionary<string, object> startupParams = new Dictionary<string, object>();
      startupParams.Add("TargetMachines", null);
      startupParams.Add("TargetMachine", machine);
      startupParams.Add("RequestOnly", false);
      startupParams.Add("IsQuick", false);
      this.startupOperation.SetPartsParameter(
                            this.JobId,
                            this.stage,
                            startupParams);

      // A startup failure is logged with both part names, the machine, the exception type and its
      // message, then rethrown unchanged.
      try
      {
        this.startupOperation.Invoke();
      }
      catch (Exception ex)
      {
        base.Logger(DLevel.ALWAYS, string.Format("{0}->{1} : {2} cannnot invoke startup.",
                          this.PartsName,
                          this.startupOperation.PartsName,
                          machine.Name));
        base.Logger(DLevel.ALWAYS, ex.GetType().Name);
        this.Logger(DLevel.ALWAYS, ex.Message);
        throw;
      }

      Manager manager = null;
      // Only the first manager of type System is kept; if the machine has none, Invoke stops with
      // a fail status.
      foreach (Manager m in DataAccess.Manager.Enumerate(machine))
      {
        if (m.Type == ManagerType.System)
        {
          manager = m;
          break;
        }
      }
      if (manager == null)
      {
        this.ThrowFailStatusException(string.Format(
                        ZenvoNor.ActionSequence.Resource.ExecuteSysprep_NoManager,
                        machine.Name));
      }

      // The default of 900 is replaced only when GetRegistryKey can read WaitForAgentTimeOutValue
      // as an integer; the value goes to WaitForAgent as is.
      int timeout = 900;
      int timerValue;
      if (GetRegistryKey("WaitForAgentTimeOutValue", out timerValue))
      {
        timeout = timerValue;
      }
      this.Operation = OperationFactory.WaitForAgent(
                                            manager,
                                            machine,
                                            timeout);

      // A null operation means no provider offers WaitForAgent for this machine, so the step is
      // logged and reported as not supported.
      if (this.Operation == null)
      {
        this.Logger(DLevel.ERROR,
                    "WaitForAgent is not support. : VM({0})",
                    machine.Name);
        this.ThrowNotSupportedException(ZenvoNor.ActionSequence.Resource.ExecuteSysprep_PartsDescription);
      }
      ((IWaitForAgent)this.Operation).WaitForMachineBoot = true;

      // WaitForMachineBoot has already been set on the operation before ProviderOperation runs it
      // with this part as its owner.
      ProviderOperation operation = new ProviderOperation(this);
      operation.InvokeOperation(this.Operation);

      // Deployment in System deployment server
      this.StatusDescription =
           ZenvoNor.ActionSequence.Resource.ExecuteSysprep_PartsDescription;

      // The deployment runs as an OS-image deployment with no data LUN; server group and server
      // definition are passed as null.
      this.sysDeploymentServer = new SysDeploymentServer();

      Dictionary<string, object> deploymentParams = new Dictionary<string, object>();
      deploymentParams.Add(MACHINE, machine);
      deploymentParams.Add(SERVERGROUP, null);
      deploymentParams.Add(SERVERDEFINITION, null);
      deploymentParams.Add(OPTION, false);
      deploymentParams.Add(SCENARIO, scenario);
      deploymentParams.Add(DEPLOYLINE, "NOTHING_CONCERNED");
      deploymentParams.Add(DEPLOYKIND, "NOTHING_CONCERNED");
      deploymentParams.Add(ISOSIMAGE, true);
      deploymentParams.Add(ISDATALUNEXIST, false);

      this.sysDeploymentServer.SetPartsParameter(
                               this.JobId,
                               this.stage,
                               deploymentParams);
      // Both handlers copy the child's status text into this part's status while the deployment
      // runs.
      this.sysDeploymentServer.StatusDescriptionEventHandler +=
             new EventHandler(this.UpdateDescription);
      this.sysDeploymentServer.StatusDescriptionWithLevelEventHandler +=
             new EventHandler(this.UpdateDescriptionWithLevel);

      this.sysDeploymentServer.Invoke();

      // shutdown
      int shutdown = 600;
      int timerValue1;
      // The shutdown limit defaults to 600 and can be overridden by ExecuteSysprepTimeOutValue.
      if (GetRegistryKey("ExecuteSysprepTimeOutValue", out timerValue1))
      {
        shutdown = timerValue1;
      }

      // The timer counts loop passes, and each pass sleeps one second after its power query. With
      // shutdown = 600 the machine is checked at timer values 0 to 600, and the part fails if it
      // is still on at 600, so the limit is roughly ten minutes plus query time.
      int timer = 0;
      while(IsPowerStatusOff(machine) == false)
      {
        this.Logger(DLevel.TRACE, "IsPowerStatusOff (time:{0})", timer.ToString());

        if (this.IsCanceled)
        {
          this.ThrowCancelException();
        }

        if (timer >= shutdown)
        {
          this.ThrowFailOperationException(string.Format(
            ZenvoNor.ActionSequence.Resource.ExecuteSysprep_Shutdown,
            machine.Name));
        }        

        Thread.Sleep(1000);
        timer++;
      }

      // After power off, the part pauses for a number of one-second steps before taking the
      // snapshot (default 30, registry key WaitAfterSysprepShutdown).
      int timeoutSnapshot = 30;
      int timerValue2;
      if (GetRegistryKey("WaitAfterSysprepShutdown", out timerValue2))
      {
        timeoutSnapshot = timerValue2;
      }

      timer = 0;
      // The wait is split into one-second steps so a cancel request is noticed within a second. A
      // value of zero or less leaves the loop on its first pass.
      while (true)
      {
        this.Logger(DLevel.TRACE, "WaitAfterSysprepShutdown (timer:{0})", timer.ToString());

        if (this.IsCanceled)
        {
          this.ThrowCancelException();
        }

        if (timer >= timeoutSnapshot)
        {
          break;
        }

        Thread.Sleep(1000);
        timer++;
      }

      // Create a snapshot.
      this.StatusDescription =
        ZenvoNor.ActionSequence.Resource.ExecuteSysprep_SnapShot;
      Snapshot snapshot = new Snapshot();
      snapshot.Name = FROZEN_REPLICA_NAME;
      snapshot.Description = FROZEN_REPLICA_DESCRIPTION;

      this.createSnapshot = new CreateSnapshot();
      Dictionary<string, object> createSnapshotParams = new Dictionary<string, object>();
      createSnapshotParams.Add(VM, machine);
      createSnapshotParams.Add(SNAPSHOT, snapshot);

      this.createSnapshot.SetPartsParameter(this.JobId,
                                            this.stage,
                                            createSnapshotParams);
      // Only the plain description event is forwarded from the snapshot part; no level handler is
      // attached to it.
      this.createSnapshot.StatusDescriptionEventHandler +=
                          this.UpdateDescription;
      this.createSnapshot.Invoke();
    }

    private void UpdateProgress(object sender, EventArgs args)
    {
      this.Progress = this.sysDeploymentServer.Progress;
    }

    /// <summary>
    /// Senders that are not PartBase are ignored, leaving the current description in place.
    /// </summary>
    private void UpdateDescription(object sender, EventArgs args)
    {
      PartBase tmp = sender as PartBase;
      if (tmp == null)
      {
        return;
      }
      this.StatusDescription = tmp.StatusDescription;
    }

    private void UpdateDescriptionWithLevel(object sender,
                                            EventArgs args)
    {
      // Events without MessageEventArgs are dropped; the others are passed on with the original
      // sender.
      MessageEventArgs mea = args as MessageEventArgs;
      if (mea == null)
      {
        return;
      }
      this.StatusDescriptionWithLevel(sender, mea);
    }

    public override void Cancel()
    {
      // The base cancel runs first, then cancellation goes to each child part that Invoke has
      // already created.
      base.Cancel();

      if ( startupOperation != null )
      {
        startupOperation.Cancel();
      }

      if (this.sysDeploymentServer != null)
      {
        this.sysDeploymentServer.Cancel();
      }

      if (this.createSnapshot != null)
      {
        this.createSnapshot.Cancel();
      }
    }

    private bool GetRegistryKey(string key, out int value)
    {
      try
      {
        // The key is opened read-only under HKLM. A missing key yields null and the dereference
        // throws; a missing value returns the default string, which Convert.ToInt32 cannot parse.
        // In both cases the catch returns false with -1, so the caller keeps its default.
        using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\CALTETIX\\PVM\\ActionSequence", false))
        {
          value = Convert.ToInt32(regKey.GetValue(key, "invalid value"));
          return true;
        }
      }
      catch (Exception)
      {
        value = -1;
        return false;
      }
    }

    private bool IsPowerStatusOff(Machine machine)
    {
      IGetPowerStatus[] operations =
        OperationFactory.GetPowerStatus(machine);

      // Having no power-status operation at all throws NotSupportedException directly, which ends
      // the shutdown polling loop.
      if (null == operations ||
          0 == operations.Length)
      {
        string message = String.Format(
                            Resource.Part_NotSupportedException,
                            Resource.VMOperationUtl_GetPowerStatus_NotSupport,
                            "-");
        throw new NotSupportedException(message);
      }

      // The first operation that completes without an exception decides the result. Operations
      // that did not complete or carry an exception are skipped, and if none qualifies the method
      // returns false, so the caller keeps polling.
      foreach (IGetPowerStatus operation in operations)
      {
        try
        {
          // get power status
          operation.Invoke();
          operation.WaitAsync();
        }
        catch (Exception ex)
        {
          // Errors from Invoke or WaitAsync are logged, with the stack trace when present, and
          // rethrown, which also aborts the shutdown loop.
          PartsLog.Logger(DLevel.ALWAYS,
                          string.Format("GetPowerStatus Error:{0}", ex.Message));
          if (ex.StackTrace != null)
          {
            PartsLog.Logger(DLevel.ALWAYS, ex.StackTrace);
          }
          throw;
        }

        if (operation.Completed == true &&
            operation.Exception == null)
        {
          if (PowerStatus.Off == operation.PowerStatus)
          {
            return (true);
          }
          else
          {
            return (false);
          }
        }
      }

      return false;
    }

  }

}
