/*
 * Exports a template into a caller-supplied output directory through a provider operation. Invoke
 * validates the inputs, then CreateOperation picks one of two routes. A full-clone template is
 * exported directly as VMDK. Any other accepted type exports the template's master replica VM
 * instead: the replica is locked first, its frozen-replica snapshot is used when needed, and the
 * format is asked of the VM. The helper steps each run their own provider operation through the
 * shared Operation property, so the export operation is assigned last and its Contents become the
 * output value.
 */
namespace ZenvoNor.ActionSequence.Parts {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading;
  using ZenvoNor.Model;
  using ZenvoNor.Provider;
  using Resource = ZenvoNor.ActionSequence.Resource;

  public class ExportTemplate : FileTransferBase {
    public const string TEMPLATE = "template";
    public const string IMAGE = "image";
    public const string OUTPUT = "output";

    /// <summary>
    /// Set by ValidateParameter and read by CreateOperation, so validation has to run first.
    /// </summary>
    private OperationType TemplateType;

    private Scenario Template
    {
      get
      {
        return PartsParams[TEMPLATE] as Scenario;
      }
    }

    private ScenarioImage Image
    {
      get
      {
        return PartsParams[IMAGE] as ScenarioImage;
      }
    }

    private DirectoryContents Output
    {
      get
      {
        return PartsParams[OUTPUT] as DirectoryContents;
      }
    }

    private string Ticket
    {
      get
      {
        return PartsParams[TICKET] as string;
      }
    }

    public ExportTemplate() {
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(TEMPLATE, typeof(Scenario)));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(IMAGE, typeof(ScenarioImage)));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(OUTPUT, typeof(DirectoryContents)));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(TICKET, typeof(string)));

      this.PartsDescription = Resource.ExportTemplate_PartsDescription;
      this.PartsParamsDescription.Add(TEMPLATE, new ParamsDescription(Resource.ExportTemplate_Param_Template, true));
      this.PartsParamsDescription.Add(IMAGE, new ParamsDescription(Resource.ExportTemplate_Param_Image));
      this.PartsParamsDescription.Add(OUTPUT, new ParamsDescription(Resource.ExportTemplate_Param_Output));
      this.PartsParamsDescription.Add(TICKET, new ParamsDescription(Resource.ExportTemplate_Param_Ticket, true));

      // The template and the image are registered for copy locks, and Invoke releases both by
      // identifier once the export returns.
      this.LockTarget.AddLockTargetKey(TEMPLATE, ASLockManager.LockAction.COPY, true);
      this.LockTarget.AddLockTargetKey(IMAGE, ASLockManager.LockAction.COPY, true);
    }

    public override void Invoke() {
      this.ValidateParameter();

      this.ExportTemplateImpl();

      this.LockTarget.UnlockResource(this.Template.Identifier);
      this.LockTarget.UnlockResource(this.Image.Identifier);
    }

    private void ValidateParameter() {
      this.CheckParameterIsNotNull(this.Template, Resource.Part_TemplateInfo);
      this.CheckParameterIsNotNull(this.Image, Resource.Part_Image);
      this.CheckParameterIsNotNull(this.Output, Resource.Part_Contents);
      this.CheckParameterIsNotNull(this.Output.BaseFullPath, Resource.Part_Contents);
      // Undefined and HwProfileClone are rejected here. Every other type reaches CreateOperation,
      // where only FullClone takes the direct route.
      this.TemplateType = VMOperationUtil.GetOperationType(this.Template);

      if (this.TemplateType == OperationType.Undefined ||
          this.TemplateType == OperationType.HwProfileClone) {
        this.ThrowArgumentException(Resource.Part_TemplateInfo);
      }
    }

    private void ExportTemplateImpl() {
      // Any failure here is logged by type name and message, turned into a status naming the
      // template, and rethrown unchanged. This includes a null operation.
      try {
        this.Operation = this.CreateOperation();
        if (this.Operation == null) {
          this.ThrowNotSupportedException(Resource.ExportTemplate_NotSupport);
        }

        var provider = new ProviderOperation(this);
        provider.InvokeOperation(this.Operation);
      }
      catch (Exception ex) {
        this.Logger(DLevel.EXCEPTION, ex.GetType().Name);
        this.Logger(DLevel.EXCEPTION, ex.Message);
        this.StatusDescription = String.Format(Resource.ExportTemplate_Fail, this.Template.Name);
        throw;
      }

      // This.Operation still holds the export operation here, because CreateOperation's helper
      // calls ran before the assignment at the top of the try block.
      this.SetReturnValue(OUTPUT, ((IExportEntity)this.Operation).Contents);
    }

    private IOperation CreateOperation() {
      VirtualMachineFormat format = null;
      // FullClone templates are exported as they are in VMDK format, with no replica, lock or
      // snapshot involved.
      if (this.TemplateType == OperationType.FullClone) {
        format = VirtualMachineFormatUtility.Get(FileExtensionType.VMDK);
        return OperationFactory.ExportTemplate(this.Template, format, this.Output);
      }

      // Other template types export the master replica VM found for this template and image, not
      // the template itself.
      var createEdgeCacheReplicaUnit = new CreateEdgeCacheReplicaUnit(this, this.Template, this.Image, null);
      var masterReplicaVM = createEdgeCacheReplicaUnit.GetMasterReplicaVM();
      this.LockReplica(masterReplicaVM, ASLockManager.LockAction.COPY);

      Snapshot frozenSnapshot = null;
      // When the template needs a frozen replica, a snapshot named exactly ":Frozen-Replica" must
      // exist on the master replica, or the export fails.
      if (VMOperationUtil.NeedFrozenReplica(this.Template)) {
        frozenSnapshot = this.GetSnapshot(masterReplicaVM, ":Frozen-Replica");
        if (frozenSnapshot == null) {
          this.ThrowFailOperationException(String.Format(Resource.SnapshotOperationFailed, masterReplicaVM.Name, ":Frozen-Replica", Resource.Get));
        }
      }

      var fileExtensionType = this.GetFileExtensionType(masterReplicaVM, new[] { FileExtensionType.VMDK, FileExtensionType.SPARSE });
      format = VirtualMachineFormatUtility.Get(fileExtensionType);

      return OperationFactory.ExportVM(masterReplicaVM, format, this.Output, frozenSnapshot);
    }

    private void LockReplica(Machine machine, ASLockManager.LockAction action) {
      bool retry = false;
      // Loops until the lock is taken. Busy or reserved resources are retried every 3 seconds, and
      // cancellation is checked before each attempt. Any other error sets a lock-failure status
      // and is rethrown.
      while (!retry) {
        if (this.IsCanceled) {
          ThrowCancelException();
        }

        try {
          this.LockTarget.LockResource(machine.Identifier, action, true);
          retry = true;
        }
        catch (LockResourceException) {
          Thread.Sleep(3000);
        }
        catch (ReserveResourceException) {
          Thread.Sleep(3000);
        }
        catch {
          StatusDescription = String.Format(Resource.Search_LockFail, machine.Name);
          throw;
        }
      }
    }

    private Snapshot GetSnapshot(Machine machine, string name) {
      this.Operation = OperationFactory.GetSnapshots(machine);
      if (this.Operation == null) {
        this.ThrowNotSupportedException(Resource.GetSnapshot);
      }

      var provider = new ProviderOperation(this);
      provider.InvokeOperation(this.Operation);

      // A null snapshot list returns null just like an absent name, so the caller's single null
      // check covers both cases.
      var snapshots = ((IGetSnapshots)this.Operation).Snapshots;
      if (snapshots == null) { return null; }

      return snapshots.FirstOrDefault(s => s.Name == name);
    }

    private FileExtensionType GetFileExtensionType(Machine machine, FileExtensionType[] types) {
      this.Operation = OperationFactory.GetVirtualMachineFormat(machine);
      if (this.Operation == null) {
        this.ThrowNotSupportedException(Resource.ExportTemplate_PartsDescription);
      }

      var provider = new ProviderOperation(this);
      provider.InvokeOperation(this.Operation);

      var formatTypes = ((IGetVirtualMachineFormat)this.Operation).Formats;
      if (formatTypes == null) {
        this.ThrowNotSupportedException(Resource.ExportTemplate_PartsDescription);
      }

      // The first format the machine reports that is also in types wins. For example, if the
      // machine reports SPARSE before VMDK, SPARSE is chosen: the machine's order decides, not the
      // array's. A result equal to UNDEFINED is rejected as unsupported.
      var type = formatTypes
        .FirstOrDefault(f => types.Any(t => t == f));
      if (type == FileExtensionType.UNDEFINED) {
        this.ThrowNotSupportedException(Resource.ExportTemplate_PartsDescription);
      }

      return type;
    }
  }
}
