/*
 * Builds a new Hyper-V virtual machine on the target scope as a copy of a source machine,
 * optionally taking its settings from a snapshot WMI object. WorkerImpl runs the sequence in
 * order: it reuses a same-named VM if one is allowed, reads the source VM, creates the target with
 * matching NIC counts and generation, then copies boot order, CPU, memory, disks, NIC connections
 * and features, NUMA, automatic actions, integration services, boot source order and secure boot,
 * and finally registers it with the cluster and database. The NIC connection helpers fill
 * bootSourceOrderMapping, which SetBootSourceOrder later reads, so they must run before it.
 * Subclasses hook in through PreCheck, PostCreateVMDeal, snapshotObject, CanDoOperation and
 * RegisterDuplicateNameVm. The file also declares an initialization exception type and an abstract
 * helper that captures a VM's identity for a sub-watcher.
 */
using System;
using System.Collections.Generic;
using System.Management;
using ZenvoNor.Provider;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
  /// <summary>
  /// Abstract base for copy-style creations; the target VM ends up in the inherited tvm field, the
  /// source in svm.
  /// </summary>
  internal abstract class CopyVMBase : CreateVMBase
  {
    #region Constants

    /// <summary>
    /// Configuration key passed to HyperVOperation.GetTimeout; defaultTimeout is used when that
    /// lookup falls back.
    /// </summary>
    private static readonly string KEY_TIMEOUT = "CopyVMBaseTimeout";
    private static readonly int defaultTimeout = 3600;

    protected const string REPLICA_SNAPSHOT_NAME = ":Frozen-Replica";
    protected const string REPLICA_SNAPSHOT_DESCRIPTION = "Created for protecting the state of replica.";
    /// <summary>
    /// Declared but not read anywhere in this class.
    /// </summary>
    private const string PROPERTY_VIRTUALSYSTEM_IDENTIFIERS   = "VirtualSystemIdentifiers";

    #endregion


    #region Variables

    /// <summary>
    /// Set once RegisterDuplicateNameVm runs; from then on CancelProcessImpl and ErrorProcessImpl
    /// return without calling the base handlers.
    /// </summary>
    private bool CalledRegisterDuplicateNameVm = false;
    private ZenvoNor.Model.Machine masterVM;
    private ZenvoNor.Model.Snapshot snapshot;
    private ZenvoNor.Model.Machine vmServerMachine;
    private HyperVVM svm;
    /// <summary>
    /// Optional snapshot settings object; when a subclass sets it before WorkerImpl, the source
    /// VM's settings and resources are overwritten from it and the object is disposed at the end of
    /// that step.
    /// </summary>
    protected ManagementObject snapshotObject;

    #endregion


    #region Properties

    public Machine MasterVM
    {
      get { return this.masterVM; }
    }

    /// <summary>
    /// Returns the same machine as MasterVM.
    /// </summary>
    public Machine SourceVM
    {
      get { return this.masterVM; }
    }

    public Snapshot Snapshot
    {
      get { return this.snapshot; }
    }

    public Machine VMServerMachine
    {
      get { return this.vmServerMachine; }
    }

    /// <summary>
    /// Write-only switch; setting it to false makes WorkerImpl throw before it does any work.
    /// </summary>
    protected bool CanDoOperation
    {
      set { this.canDoOperation = value; }
    }
    bool canDoOperation = true;

    #endregion

    /// <summary>
    /// The timeout from GetTimeout is multiplied by 1000 before reaching the base constructor, so
    /// the default 3600 is passed as 3,600,000.
    /// </summary>
    public CopyVMBase(Manager manager, Machine vm, Machine masterVM, Snapshot snapshot,
                      Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
      : base(manager, vmServerManager, HyperVOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000, vm, datastore)
    {
      this.masterVM = masterVM;
      this.snapshot = snapshot;
      this.vmServerMachine = vmServerMachine;
      // Starts an empty list for the base class to record VHDs created during the operation.
      this.CreatedVHDList = new System.Collections.Generic.List<string>();
    }

    #region Overriable

    /// <summary>
    /// Hook called right after the source VM is read and before snapshot settings are applied; the
    /// default does nothing.
    /// </summary>
    internal virtual void PreCheck(HyperVVM vm)
    {
      
    }
    

    /// <summary>
    /// Hook called after all settings are copied and before cluster registration; the default does
    /// nothing.
    /// </summary>
    internal virtual void PostCreateVMDeal()
    {
      
    }

    #endregion

    /// <summary>
    /// True when either the REPLICA or REPLICA_SUB flag is present in MachineSubType; each check
    /// masks the flag, so other set bits do not matter.
    /// </summary>
    protected bool IsReplicaVirtualMachine(Machine machine)
    {
      if ((machine.MachineSubType & MachineSubType.REPLICA) == MachineSubType.REPLICA)
      {
        return true;
      }
      else if ((machine.MachineSubType & MachineSubType.REPLICA_SUB) == MachineSubType.REPLICA_SUB)
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Takes an existing VM with this.VM.Name on DestScope as the target and verifies its
    /// placement, throwing OperationException when the VM is missing, sits on another server, or
    /// its system disk is on another datastore.
    /// </summary>
    protected void RegisterDuplicateNameVm(HyperVScope DestScope, bool CheckServer, bool CheckDataStore)
    {
      this.CalledRegisterDuplicateNameVm = true;
      // Without a cluster the VM can only live on the scope's own host, so the server check is
      // forced on whatever the caller passed.
      if (DestScope.Cluster == null)
      {
        CheckServer = true;
      }
      this.tvm = DestScope.GetVMByElementName(this.VM.Name);
      if (this.tvm == null)
      {
        throw new OperationException(String.Format(Resources.MSG_FOUNDVM_NOT_ON_VMS, this.VM.Name, DestScope.Hostname));
      }
      if (this.vmServerMachine == null)
      {
        // Fills the server machine from the host manager when the constructor received null; if
        // that also yields null, the server check below is skipped.
        this.vmServerMachine = DaoUtility.GetMachineByHostManager(this.VMServerManager);
      }
      if (CheckServer && this.vmServerMachine != null && !String.Equals(this.vmServerMachine.Name, DestScope.Hostname))
      {
          throw new OperationException(String.Format(Resources.MSG_FOUNDVM_NOT_ON_VMS, this.VM.Name, this.vmServerMachine.Name));
      }
      if (CheckDataStore)
      {
        if (this.Datastore != null)
        {
          bool fine = false;
          // Only the first disk of type SystemDisk is examined; for example a system disk on
          // datastore "DS1" passes when Datastore.Name is "ds1", since the comparison ignores
          // case.
          if (tvm.VMDiskList != null)
          {
            foreach (VMDisk disk in tvm.VMDiskList)
            {
              if (disk.info.Type == DiskType.SystemDisk)
              {
                if (String.Equals(disk.info.DataStore, this.Datastore.Name, StringComparison.OrdinalIgnoreCase))
                {
                  fine = true;
                }
                break;
              }
            }
          }
          // A null disk list or no system disk leaves fine false, which is treated as a datastore
          // mismatch.
          if (fine == false)
          {
            throw new OperationException(String.Format(Resources.MSG_FOUNDVM_NOT_ON_DATASTORE, this.VM.Name, this.Datastore.Name));
          }
        }
      }
      // Can only be reached with differing names when the server check was off (clustered scope);
      // the manager is then switched to the host that actually holds the VM, if one is found.
      if (this.vmServerMachine != null && !String.Equals(DestScope.Hostname, this.vmServerMachine.Name))
      {
        Manager manager;
        manager = DaoUtility.GetHostManagerByScope(DestScope);
        if (manager != null)
        {
          this.vmServerManager = manager;
        }
      }
    }

    /// <summary>
    /// Returns true when the target name is already taken and the existing VM should be reused;
    /// WorkerImpl then stops right away.
    /// </summary>
    internal override bool CheckDuplicateVmName(HyperVScope TargetScope, String NewName)
    {
      try
      {
        return base.CheckDuplicateVmName(TargetScope, NewName);
      }
      catch (DuplicateNameException ex)
      {
        // For the CreateReplicaVM subclass a duplicate name stays an error and the exception is
        // thrown again.
        if (this.ClassName.Equals(typeof(CreateReplicaVM).Name, StringComparison.OrdinalIgnoreCase) == true)
        {
          throw ex;
        }
        HyperVOperation.Debug.Log("The specified virtual machine name({0}) is already in the Scope", NewName);
        return true;
      }
    }

    /// <summary>
    /// Runs the whole copy; progress moves through 5, 15, 30, 60, 70 and 80 percent as the steps
    /// complete.
    /// </summary>
    protected override void WorkerImpl()
    {
      //Edge cache
      if (this.canDoOperation == false)
      {
        throw new OperationException(string.Format(Resources.MSG_ERROR_CREATE_EDGE_CACHE_NOT_REPLICAVM, this.SourceVM.Name));
      }

      uint rtnValue;
      // Taken before anything else; if it is empty, the target scope's default VHD path is used
      // once the lock is held.
      string rootPath = this.SpecificRootPath();

      if (CheckDuplicateVmName(TargetScope, this.VM.Name))
      {
        HyperVOperation.Debug.Log("Reuse VM");
        return;
      }

      // Flags selecting which parts of the source VM SearchVM loads: settings, global settings,
      // CPU, memory and power state.
      RequiredVMInfo requiredinfo =
        RequiredVMInfo.Setting |
        RequiredVMInfo.GlobalSetting |
        RequiredVMInfo.CPU |
        RequiredVMInfo.Memory |
        RequiredVMInfo.PowerStatus;
      
      svm = SearchVM(masterVM, requiredinfo);

      PreCheck(svm);

      using (var sobj = this.snapshotObject)
      {
        if (sobj != null)
        {
          // Replaces the loaded settings with those of the snapshot, then applies each of its
          // resources with the same flags, so the copy follows the snapshot instead of the live
          // VM.
          this.svm.SetSettingData(this.snapshotObject);
          using (var rs = svm.Scope.GetResources(this.snapshotObject.Path))
          {
            foreach (ManagementObject r in rs) using (r)
              {
                svm.SetResource(r, requiredinfo, null);
              }
          }
        }
      }

      this.ProgressPercentage = 5;

      // PreLock runs outside the lock and PostLock inside it, so creations that lock the same
      // TargetScope object run one at a time.
      PreLock();

      lock (this.TargetScope)
      {
        PostLock();

        // Datastoreが指定されていない場合はデフォルトを取得する
        if (String.IsNullOrEmpty(rootPath) == true)
        {
          rootPath = this.TargetScope.DefaultVirtualHardDiskPath;
          HyperVOperation.Debug.Log("Get default root path : {0}", rootPath);
        }

        // 仮想マシンオブジェクトのパス
        List<string> setObj = new List<string>();
        List<string> addList = new List<string>();
        List<string> settingList = new List<string>();
        List<VirtualHardDiskSetting> vhs = new List<VirtualHardDiskSetting>();

        //E-NIC情報設定
        List<ManagementObject> sourceEmulatedNICList = svm.GetEmulatedEthernet();
        // The new VM is created with as many emulated and synthetic NICs as the source has; their
        // connections are set later by position.
        setObj = MakeEmulateNICResourceList(this.TargetScope, sourceEmulatedNICList.Count);

        //S-NIC情報設定
        List<ManagementObject> sourceSyntheticNICList = svm.GetSyntheticEthernet();
        setObj.AddRange(MakeSyntheticNICResourceList(this.TargetScope, sourceSyntheticNICList.Count));

        // 全ての情報を設定し終わったらVMを作成する
        ManagementObject createdVM;
        // The generation comes from the source, so a Generation 2 source yields a Generation 2
        // copy.
        rtnValue = this.TargetScope.CreateVM(this.VM.Name, rootPath, setObj.ToArray(), svm.IsGeneration2, out createdVM, out this.job);

        this.WaitForJobCompleted(rtnValue);

        // The created WMI object is wrapped as the target VM and disposed; all later steps work
        // through tvm.
        this.tvm = this.TargetScope.RegisterVM(createdVM);
        createdVM.Dispose();

        this.CheckDuplicateUUID(this.tvm.Uuid);

        this.ProgressPercentage = 15;

        // Duplicate MAC checking runs only when MAC address range handling is disabled.
        if (DaoUtility.isEnableMACAddressRange() == false)
        {
          CheckDuplicateMAC(this.tvm);
        }

        // Copies the source boot order to the target before any other setting changes.
        rtnValue = this.tvm.SetBootOrder(this.svm.BootOrder, out job);
        this.WaitForJobCompleted(rtnValue);

        this.ProgressPercentage = 30;
        // プロセッサ情報取得
        using (var by = this.tvm.GetProcessorSetting(svm.ProcessorVirtualQuantity, svm.ProcessorWeight, svm.ProcessorLimit, svm.ProcessorReservation, svm))
          if (by != null) settingList.Add(by.GetText(TextFormat.CimDtd20));

        // メモリ情報取得
        this.ProgressPercentage = 30;

        // Processor and memory settings are collected as text and sent in one ModifyResources
        // call; when both come back null, the call is skipped.
        using (var by = this.tvm.GetMemorySetting(svm.MemoryVirtualQuantity, svm.MemoryLimit, svm.MemoryWeight, svm.MemoryReservation, svm))
          if (by != null) settingList.Add(by.GetText(TextFormat.CimDtd20));

        if (settingList.Count > 0)
        {
          rtnValue = tvm.ModifyResources(settingList.ToArray(), out job);
          WaitForJobCompleted(rtnValue);
        }
        this.ProgressPercentage = 60;

        // VHD関連の情報の修正

        // Controller 処理
        using (var mos = this.svm.GetSpecifiedResourcesByType(
                       this.svm.Scope.IsLaterWS2012R2 ? "Microsoft:Hyper-V:Emulated IDE Controller" : "Microsoft Emulated IDE Controller"))
          addList = MakeAddIDEResourceList(mos, svm, x => x, vhs);
        this.ProgressPercentage = 70;


        // バス設定SCSIの場合

        using (var mo = this.svm.GetSpecifiedResourcesByType(
                this.svm.Scope.IsLaterWS2012R2 ? "Microsoft:Hyper-V:Synthetic SCSI Controller" : "Microsoft Synthetic SCSI Controller"))
          addList.AddRange(MakeAddSCSIResourceList(mo, svm, x => x, vhs));
        if (addList.Count > 0)
        {
          rtnValue = this.tvm.AddResources(addList.ToArray(), out job);
          this.WaitForJobCompleted(rtnValue);
        }
        if (vhs.Count > 0)
        {
          // VHD settings are applied only after AddResources, since the drives they attach to must
          // exist first.
          rtnValue = this.tvm.ModifyResources(this.tvm.GetVirtualHardDiskSettingData(vhs), out job);
          this.WaitForJobCompleted(rtnValue);
        }

        #region Define NIC Connections
        // Reads the target's NICs again after all resources were added, to pair them by position
        // with the source lists.
        List<ManagementObject> currentEmulatedNICList =
          tvm.GetEmulatedEthernet();

        List<ManagementObject> currentSyntheticNICList =
          tvm.GetSyntheticEthernet();

        SetEmulateNICConnection(sourceEmulatedNICList, currentEmulatedNICList);
        SetSyntheticNICConnection(sourceSyntheticNICList, currentSyntheticNICList);
        #endregion

        // The cluster-monitored flag is copied only when both source and target hosts are WS2012
        // R2 or later.
        if (this.svm.Scope.IsLaterWS2012R2 == true && this.TargetScope.IsLaterWS2012R2 == true)
        {
          SetClusterMonitorState(sourceEmulatedNICList, currentEmulatedNICList);
          SetClusterMonitorState(sourceSyntheticNICList, currentSyntheticNICList);
        }

        // NIC port feature settings (security, bandwidth, offload) are read through the snapshot
        // and copied only when both hosts are WS2012 or later.
        if (this.svm.Scope.IsLaterWS2012 == true && this.TargetScope.IsLaterWS2012 == true)
        {
          List<ManagementObject> srcEmuNIC;
          List<ManagementObject> srcSynNIC;
          Dictionary<string, VirtualNICFeatureSetting> sourceEmulatedNICSettingList = this.svm.GetEmulatedNICSettings(this.snapshot, out srcEmuNIC);
          Dictionary<string, VirtualNICFeatureSetting> sourceSyntheticNICSettingList = this.svm.GetSyntheticNICSettings(this.snapshot, out srcSynNIC);
          List<ManagementObject> destEmulatedNICList = tvm.GetEmulatedNICInV2();
          List<ManagementObject> destSyntheticNICList = tvm.GetSyntheticNICInV2();
          SetNICSettings(srcEmuNIC,sourceEmulatedNICSettingList,destEmulatedNICList);
          SetNICSettings(srcSynNIC,sourceSyntheticNICSettingList, destSyntheticNICList);
        }

        //NUMA的プロセッサ
        if (this.svm.Scope.IsLaterWS2012 == true && this.TargetScope.IsLaterWS2012 == true)
        {
          SetProcessorNUMA(this.svm.MaxProcessorsPerNumaNode, this.svm.MaxMemoryBlocksPerNumaNode, this.svm.MaxNumaNodesPerSocket);
        }
        //AutoMatic Action
        this.SetAutomaticAction(this.svm.StartupAction, this.svm.HyperVShutdownAction, this.svm.StartupActionDelay);
        this.SetIntergrationService(this.svm.IntergrationServiceStatus);

        //boot source order
        this.SetBootSourceOrder();

        //セキュアブートステータスの反映
        this.SetSecureBoot(this.svm);

        this.ProgressPercentage = 80;

        PostCreateVMDeal();

        // Clustered is set and the cache updated only when the cluster reports a successful
        // registration.
        if (this.TargetScope.Cluster != null && this.TargetScope.Cluster.RegisterVM(this.tvm, false))
        {
          this.Clustered = true;
          this.TargetScope.Cluster.AddVMCacheEntry(this.tvm);
        }

        // Database collection is the final step and runs while the scope lock is still held.
        CreateVMDBCollect();
      }
    }

    /// <summary>
    /// Pairs source and target NICs by index and copies ClusterMonitored; a failed modify is logged
    /// and the next pair is tried. Stops once the target list runs out, so with 3 source and 2
    /// target NICs only 2 pairs are handled.
    /// </summary>
    private void SetClusterMonitorState(List<ManagementObject> sourceNICList, List<ManagementObject> destNICList)
    {
      int sensing = 0;
      foreach (ManagementObject enet in sourceNICList)
      {
        ManagementObject enetr = destNICList[sensing];
        enetr["ClusterMonitored"] = HyperVWMIBase.GetValue<Boolean>(enet, "ClusterMonitored");
        try
        {
          uint rtnValue_ = tvm.ModifyResourceSettings(new string[] { enetr.GetText(TextFormat.CimDtd20) }, out job);
          WaitForJobCompleted(rtnValue_);
        }
        catch
        {
          HyperVOperation.Debug.Log("Failed to inherit the 'Protected network' setting of source NIC. Source NIC : {0} Destination NIC : {1}",
            HyperVWMIBase.GetString(enet, "InstanceID"),
            HyperVWMIBase.GetString(enetr, "InstanceID"));
        }
        sensing++;
        if (sensing >= destNICList.Count)
        {
          break;
        }
      }
    }

    /// <summary>
    /// Copies port features per NIC pair, matching source NICs to their settings by InstanceID. A
    /// source NIC without an entry is skipped, and any failure is logged before moving to the next
    /// pair.
    /// </summary>
    private void SetNICSettings(List<ManagementObject> sourceNICList,Dictionary<string,VirtualNICFeatureSetting> sourceNICSettings,List<ManagementObject> destNICList)
    {
      int sensing = 0;
      List<string> addFeature; 
      List<string> modifyFeature;
      uint rtnValue;
      foreach (ManagementObject enet in sourceNICList)
      {
        addFeature = new List<string>();
        modifyFeature = new List<string>();
        ManagementObject enetr = destNICList[sensing];
        string nicid = HyperVWMIBase.GetString(enet, "InstanceID");
        if (sourceNICSettings.ContainsKey(nicid))
        {
          VirtualNICFeatureSetting nicSetting = sourceNICSettings[nicid];
          ManagementPath addNicAllocationSettings;
          Dictionary<PortFeatureType, ManagementObject> rNicFeatureSettings = this.tvm.GetFeatureSettingByNIC(enetr, out addNicAllocationSettings);
          // No feature settings found: if the target NIC also has no port allocation, one is
          // created with a new GUID, then the features are read again.
          if (rNicFeatureSettings == null)
          {
            if (addNicAllocationSettings == null)
            {
              //NICとポートの接続がない場合、接続を行う
              try
              {
                using (var mo = HyperVWMIV2.GetComputerSystem(tvm.Scope,this.tvm.Name, this.tvm.ElementName))
                {
                  rtnValue = this.tvm.AddEthernetPortAllocationSettingData(mo.Path,System.Guid.NewGuid().ToString(),enetr.Path,null, out addNicAllocationSettings, out job);
                  WaitForJobCompleted(rtnValue);
                }
              }
              catch
              {
                HyperVOperation.Debug.Log("Failed to inherit the network settings of source NIC. Source NIC : {0} Destination NIC : {1}",
                                            nicid,
                                            HyperVWMIBase.GetString(enetr, "InstanceID"));
                // On a failed connection the index still advances, so the next source NIC stays
                // paired with the next target NIC.
                sensing++;
                if (sensing >= destNICList.Count)
                {
                  break;
                }
                continue;
              }
            }
            rNicFeatureSettings = this.tvm.GetFeatureSettingByNIC(enetr, out addNicAllocationSettings);
          }

          // For each feature type, an existing target setting is edited and queued for
          // modification; when it is absent, a default template is filled and queued for adding
          // instead.
          if (rNicFeatureSettings.ContainsKey(PortFeatureType.Security))
          {
            if (nicSetting.Security != null)
            {
              ManagementObject tempSecurity = rNicFeatureSettings[PortFeatureType.Security];
              using (tempSecurity)
              {
                tempSecurity["AllowMacSpoofing"] = nicSetting.Security.AllowMacSpoofing;
                tempSecurity["EnableDhcpGuard"] = nicSetting.Security.EnableDhcpGuard;
                tempSecurity["EnableRouterGuard"] = nicSetting.Security.EnableRouterGuard;
                tempSecurity["MonitorMode"] = nicSetting.Security.MonitorMode;
                tempSecurity["AllowTeaming"] = nicSetting.Security.AllowTeaming;
                modifyFeature.Add(tempSecurity.GetText(TextFormat.CimDtd20));
              }
            }
          }
          else
          {
            if (nicSetting.Security != null)
            {
              string reservedID = HyperVWMIBase.GetPortFeatureId(PortFeatureType.Security);
              ManagementObject tempSecurity = tvm.GetDefaultFeatureSetting(reservedID);
              using (tempSecurity)
              {
                tempSecurity["AllowMacSpoofing"] = nicSetting.Security.AllowMacSpoofing;
                tempSecurity["EnableDhcpGuard"] = nicSetting.Security.EnableDhcpGuard;
                tempSecurity["EnableRouterGuard"] = nicSetting.Security.EnableRouterGuard;
                tempSecurity["MonitorMode"] = nicSetting.Security.MonitorMode;
                tempSecurity["AllowTeaming"] = nicSetting.Security.AllowTeaming;
                addFeature.Add(tempSecurity.GetText(TextFormat.CimDtd20));
              }
            }
          }

          if (rNicFeatureSettings.ContainsKey(PortFeatureType.Bandwidth))
          {
            if (nicSetting.Bandwidth != null)
            {
              ManagementObject tempBandwidth = rNicFeatureSettings[PortFeatureType.Bandwidth];
              using (tempBandwidth)
              {
                tempBandwidth["Reservation"] = nicSetting.Bandwidth.Reservation;
                tempBandwidth["Limit"] = nicSetting.Bandwidth.Limit;
                tempBandwidth["BurstSize"] = nicSetting.Bandwidth.BurstSize;
                tempBandwidth["BurstLimit"] = nicSetting.Bandwidth.BurstLimit;
                modifyFeature.Add(tempBandwidth.GetText(TextFormat.CimDtd20));
              }
            }
          }
          else
          {
            if (nicSetting.Bandwidth != null)
            {
              string reservedID = HyperVWMIBase.GetPortFeatureId(PortFeatureType.Bandwidth);
              ManagementObject tempBandwidth = tvm.GetDefaultFeatureSetting(reservedID);
              using (tempBandwidth)
              {
                tempBandwidth["Reservation"] = nicSetting.Bandwidth.Reservation;
                tempBandwidth["Limit"] = nicSetting.Bandwidth.Limit;
                tempBandwidth["BurstSize"] = nicSetting.Bandwidth.BurstSize;
                tempBandwidth["BurstLimit"] = nicSetting.Bandwidth.BurstLimit;
                addFeature.Add(tempBandwidth.GetText(TextFormat.CimDtd20));
              }
            }
          }

          if (rNicFeatureSettings.ContainsKey(PortFeatureType.Offload))
          {
            if (nicSetting.Offload != null)
            {
              ManagementObject tempOffload = rNicFeatureSettings[PortFeatureType.Offload];
              using (tempOffload)
              {
                tempOffload["VMQOffloadWeight"] = nicSetting.Offload.VMQOffloadWeight;
                tempOffload["IPSecOffloadLimit"] = nicSetting.Offload.IPSecOffloadLimit;
                tempOffload["IOVOffloadWeight"] = nicSetting.Offload.IOVOffloadWeight;
                modifyFeature.Add(tempOffload.GetText(TextFormat.CimDtd20));
              }
            }
          }
          else
          {
            if (nicSetting.Offload != null)
            {
              string reservedID = HyperVWMIBase.GetPortFeatureId(PortFeatureType.Offload);
              ManagementObject tempOffload = tvm.GetDefaultFeatureSetting(reservedID);
              using (tempOffload)
              {
                tempOffload["VMQOffloadWeight"] = nicSetting.Offload.VMQOffloadWeight;
                tempOffload["IPSecOffloadLimit"] = nicSetting.Offload.IPSecOffloadLimit;
                tempOffload["IOVOffloadWeight"] = nicSetting.Offload.IOVOffloadWeight;
                addFeature.Add(tempOffload.GetText(TextFormat.CimDtd20));
              }
            }
          }
          try
          {
            if (addFeature.Count > 0)
            {
              // Added features are attached to the NIC's port allocation settings; modified ones
              // are sent separately.
              rtnValue = this.tvm.AddFeatureSettings(addNicAllocationSettings, addFeature.ToArray(), out job);
              WaitForJobCompleted(rtnValue);
            }

            if (modifyFeature.Count > 0)
            {
              rtnValue = this.tvm.ModifyFeatureSettings(modifyFeature.ToArray(), out job);
              WaitForJobCompleted(rtnValue);
            }
          }
          catch
          {
            HyperVOperation.Debug.Log("Failed to inherit the network settings of source NIC. Source NIC : {0} Destination NIC : {1}",
                                           nicid,
                                           HyperVWMIBase.GetString(enetr, "InstanceID"));
            // The index has to advance here too, because continue skips the increment at the
            // loop's end.
            sensing++;
            if (sensing >= destNICList.Count)
            {
              break;
            }
            continue;
          }
        }
        sensing++;
        if (sensing >= destNICList.Count)
        {
          break;
        }
      }
    }

    /// <summary>
    /// Pairs emulated NICs by index, records the source-to-target path for SetBootSourceOrder, and
    /// connects the target NIC to the same named switch on VMServerManager when a name is found.
    /// </summary>
    private void SetEmulateNICConnection(List<ManagementObject> sourceNICList, List<ManagementObject> destNICList)
    {
      int sensing = 0;
      string scon;
      foreach (ManagementObject enet in sourceNICList)
      {
        bootSourceOrderMapping.Add(enet.Path.Path, destNICList[sensing].Path.Path);
        scon = null;
        // WS2012 R2 and later sources resolve the switch name from the NIC object; older ones from
        // its Connection array.
        if (svm.Scope.IsLaterWS2012R2)
        {
          scon = svm.Scope.GetNetworkNameV2(enet, null);
        }
        else
        {
          scon = svm.Scope.GetNetworkName((string[])enet["Connection"], null);
        }
        if (string.IsNullOrEmpty(scon) != true)
        {
          ConnectNIC2VS(tvm,VMServerManager,scon, destNICList[sensing].Path);
        }
        sensing++;
        if (sensing >= destNICList.Count)
        {
          break;
        }
      }
    }
    /// <summary>
    /// Same pairing, mapping and switch connection as SetEmulateNICConnection, applied to synthetic
    /// NICs.
    /// </summary>
    private void SetSyntheticNICConnection(List<ManagementObject> sourceNICList, List<ManagementObject> destNICList)
    {
      int sensing = 0;
      string scon;
      foreach (ManagementObject enet in sourceNICList)
      {
        bootSourceOrderMapping.Add(enet.Path.Path, destNICList[sensing].Path.Path);
        scon = null;
        if (svm.Scope.IsLaterWS2012R2)
        {
          scon = svm.Scope.GetNetworkNameV2(enet, null);
        }
        else
        {
          scon = svm.Scope.GetNetworkName((string[])enet["Connection"], null);
        }
        if (string.IsNullOrEmpty(scon) != true)
        {
          ConnectNIC2VS(tvm, VMServerManager, scon, destNICList[sensing].Path);
        }
        sensing++;
        if (sensing >= destNICList.Count)
        {
          break;
        }
      }
    }
    /// <summary>
    /// Rebuilds the source's boot source order on the target, only for Generation 2 sources on
    /// WS2012 R2 or later.
    /// </summary>
    private void SetBootSourceOrder()
    {
      if (svm != null)
      {
        if (svm.Scope.IsLaterWS2012R2)
        {
          if (svm.IsGeneration2)
          {
            ManagementObject devicebase;
            string dvdresourcelist;
            ManagementObject dvdresource;
            foreach (KeyValuePair<ManagementObject, string> dvdDevice in dvdDriveMapping)
            {
              // Each DVD mapping value is a target InstanceID; the drive under that parent at the
              // source drive's AddressOnParent is taken as its target counterpart.
              devicebase = tvm.Scope.GetSelectedInstance("Msvm_ResourceAllocationSettingData", HyperVWMIBase.Condition("InstanceID", dvdDevice.Value));
              using (devicebase)
              {
                if (devicebase != null)
                {
                  dvdresourcelist = HyperVWMIBase.Condition("Parent", devicebase.Path.Path, "AddressOnParent", Convert.ToUInt32(dvdDevice.Key["AddressOnParent"]));
                  dvdresource = tvm.Scope.GetSelectedInstance("Msvm_ResourceAllocationSettingData", dvdresourcelist);
                  using (dvdresource)
                  {
                    if (dvdresource != null)
                    {
                      bootSourceOrderMapping.Add(dvdDevice.Key.Path.Path, dvdresource.Path.Path);
                    }
                  }
                }
              }
            }
            List<string> bootOrderMapping = new List<string>();
            using (var query = HyperVWMI.GetSettingDataBase(tvm.Scope, tvm.CSPath))
            {
              BootSourceOrder destBootSourceOrder;
              destBootSourceOrder = tvm.SetBootSourceMapping(query);
              // Walks the source boot entries in order and maps each device path to the target
              // entry with the same device path, ignoring case.
              foreach (KeyValuePair<string, string> pair in svm.BootSourceOrder.BootSourceMapping)
              {
                KeyValuePair<string, string> destSource;
                string destDevicePath;
                if (bootSourceOrderMapping.TryGetValue(pair.Value, out destDevicePath))
                {
                  destSource = destBootSourceOrder.BootSourceMapping.Find(item => item.Value.Equals(destDevicePath, StringComparison.OrdinalIgnoreCase));
                  bootOrderMapping.Add(destSource.Key);
                }
              }
              // If any target entry is left unmatched, for example 2 mapped out of 3, an error is
              // reported and the order is left unchanged.
              if (bootOrderMapping.Count != destBootSourceOrder.BootSourceMapping.Count)
              {
                NotifyMessage(EventHistoryLevel.Error, Resources.MSG_VM_BOOT_SOURCE_ORDER_UNEQUAL, tvm.ElementName);
                return;
              }

              // A failure in writing the order is logged and reported but does not fail the copy.
              try
              {
                query["BootSourceOrder"] = bootOrderMapping.ToArray();
                var rtnValue_ = HyperVWMIV2.ModifySystemSettings(tvm.Scope, query, out job);
                WaitForJobCompleted(rtnValue_);
              }
              catch (Exception ex)
              {
                HyperVOperation.Warning.Log("Failed to set the boot source order of the VM({0}). Error message:{1}", tvm.ElementName, ex.Message);
                NotifyMessage(EventHistoryLevel.Error, Resources.MSG_VM_FAILED_SET_BOOT_ORDER, tvm.ElementName);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Once RegisterDuplicateNameVm has adopted an existing VM, the base cancel handling is
    /// skipped.
    /// </summary>
    protected override void CancelProcessImpl()
    {
      if (this.CalledRegisterDuplicateNameVm)
      {
        return;
      }
      base.CancelProcessImpl();
    }

    /// <summary>
    /// Likewise skips the base error handling for an adopted VM.
    /// </summary>
    protected override void ErrorProcessImpl(Exception e)
    {
      if (this.CalledRegisterDuplicateNameVm)
      {
        return;
      }
      base.ErrorProcessImpl(e);
    }
  }
  /// <summary>
  /// Operation exception carrying only a message.
  /// </summary>
  public class VMServerInitializingException : OperationException
  {
    public VMServerInitializingException(string msg)
      : base(msg)
    {
    }
  }
  /// <summary>
  /// Captures a VM's name, UUID and element name at construction for a sub-watcher; subclasses
  /// supply the query class, the result sink and the Check test.
  /// </summary>
  public abstract class SubWatcherHelper
  {
    string name;
    Guid uuid;
    HyperVSubWatcher subWatcher;
    string elementname;
    public abstract QueryClassIndex QueryClass { get; }
    public abstract object Result { set; }
    /// <summary>
    /// Returns the VM's Name captured when the helper was built.
    /// </summary>
    public string QueryValue { get { return this.name; } }
    public Guid Uuid { get { return this.uuid; } }
    public HyperVSubWatcher SubWatcher { get { return this.subWatcher; } set { this.subWatcher = value; } }
    public string ElementName { get { return this.elementname; } }
    public abstract bool Check();
    internal SubWatcherHelper(HyperVVM vm)
    {
      this.name = vm.Name.ToString();
      this.uuid = vm.Uuid;
      this.elementname = vm.ElementName;
      Logger.Trace.Log("New Helper: {0}({1})",this.elementname,this.name);
    }
  }
}
