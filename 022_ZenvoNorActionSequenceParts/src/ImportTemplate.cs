/*
 * Imports a VM template and its image from a set of files through the VM provider, and records
 * them in the configuration database. Invoke validates the parameters, may clear the requested
 * universal ids, and then runs InvokeImpl. InvokeImpl takes one of two paths chosen by the
 * template's operation type. A full clone imports a master VM, converts it to the template and
 * builds a default image; the other path imports a replica VM for a new or existing template and
 * registers a new image for it. Universal ids being imported are reserved in two static
 * dictionaries, and the release actions for those reservations are run in Invoke's finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;
using MG = ZenvoNor.DataAccess.Manager;
using MH = ZenvoNor.DataAccess.Machine;
using VMUtil = ZenvoNor.Provider.VM.CmdbUtility;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Parameters are read from PartsParams by the keys below. ValidateParameter must run before
    /// the other members, so the required values are known to be non-null and TemplateType is set.
    /// </summary>
    public class ImportTemplate : CreateVirtualMachineBase
    {
        /// <summary>
        ///     パラメータ キー: template
        /// </summary>
        public const string TEMPLATE = "template";

        /// <summary>
        ///     パラメータ キー: image
        /// </summary>
        public const string IMAGE = "image";

        /// <summary>
        ///     パラメータ キー: mastervm
        /// </summary>
        public const string MASTERVM = "mastervm";

        /// <summary>
        ///     パラメータ キー: replicavm
        /// </summary>
        public const string REPLICAVM = "replicavm";

        /// <summary>
        ///     パラメータ キー: vmServerManager
        /// </summary>
        public const string VMSERVERMANAGER = "vmServerManager";

        /// <summary>
        ///     パラメータ キー: datastore
        /// </summary>
        public const string DATASTORE = "datastore";

        /// <summary>
        ///     パラメータ キー: machineProfile
        /// </summary>
        public const string MACHINEPROFILE = "machineProfile";

        /// <summary>
        ///     パラメータ キー: customProfile
        /// </summary>
        public const string CUSTOMPROFILE = "customProfile";

        /// <summary>
        ///     パラメータ キー: files
        /// </summary>
        public const string FILES = "files";

        /// <summary>
        ///     パラメータ キー: force
        /// </summary>
        public const string FORCE = "force";

        /// <summary>
        /// Maps a template universal id that is being imported to the JobId holding it. It is
        /// static, so all ImportTemplate instances in the process share it, and it is guarded by
        /// locking the dictionary itself.
        /// </summary>
        private static Dictionary<Guid, string> ProcessingTemplate = new Dictionary<Guid, string>();
        /// <summary>
        /// The same kind of reservation table for image universal ids, filled by
        /// CheckProcesssingImage.
        /// </summary>
        private static Dictionary<Guid, string> ProcessingImage = new Dictionary<Guid, string>();

        /// <summary>
        /// Set by ValidateParameter from the Template parameter; InvokeImpl branches on whether it
        /// is FullClone.
        /// </summary>
        private OperationType TemplateType;

        /// <summary>
        /// These accessors use as, so a value of another type reads as null. The required keys are
        /// caught by ValidateParameter's null checks, but MasterVm and CustomProfile are not
        /// checked and may be null.
        /// </summary>
        private Scenario Template {
            get { return PartsParams[TEMPLATE] as Scenario; }
        }

        private ScenarioImage Image {
            get { return PartsParams[IMAGE] as ScenarioImage; }
        }

        private Machine MasterVm {
            get { return PartsParams[MASTERVM] as Machine; }
        }

        private Machine ReplicaVm {
            get { return PartsParams[REPLICAVM] as Machine; }
        }

        private Manager VmServerManager {
            get { return PartsParams[VMSERVERMANAGER] as Manager; }
        }

        private DiskPartition Datastore {
            get { return PartsParams[DATASTORE] as DiskPartition; }
        }

        private MachineProfile MachineProfile {
            get { return PartsParams[MACHINEPROFILE] as MachineProfile; }
        }

        private CustomProfile CustomProfile {
            get { return PartsParams[CUSTOMPROFILE] as CustomProfile; }
        }

        private DirectoryContents Files {
            get { return PartsParams[FILES] as DirectoryContents; }
        }

        /// <summary>
        /// Unlike the other accessors this one unboxes, so a null or non-bool value under FORCE
        /// throws instead of reading as false.
        /// </summary>
        private bool Force {
            get { return (bool) PartsParams[FORCE]; }
        }

        /// <summary>
        /// Registers each parameter key with its expected type and a localized description. Only
        /// TEMPLATE's description is built with the extra true argument.
        /// </summary>
        public ImportTemplate()
        {
            ParamKeyList.Add(new KeyValuePair<String, Type>(TEMPLATE, typeof (Scenario)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(IMAGE, typeof (ScenarioImage)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(MASTERVM, typeof (Machine)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(REPLICAVM, typeof (Machine)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(VMSERVERMANAGER, typeof (Manager)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(DATASTORE, typeof (DiskPartition)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(MACHINEPROFILE, typeof (MachineProfile)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(CUSTOMPROFILE, typeof (CustomProfile)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(FILES, typeof (DirectoryContents)));
            ParamKeyList.Add(new KeyValuePair<String, Type>(FORCE, typeof (bool)));
            PartsDescription = Resource.ImportTemplate_PartsDescription;
            PartsParamsDescription.Add(TEMPLATE,
                                       new ParamsDescription(Resource.ImportTemplate_Param_Template, true));
            PartsParamsDescription.Add(IMAGE, new ParamsDescription(Resource.ImportTemplate_Param_Image));
            PartsParamsDescription.Add(MASTERVM, new ParamsDescription(Resource.ImportTemplate_Param_MasterVm));
            PartsParamsDescription.Add(REPLICAVM, new ParamsDescription(Resource.ImportTemplate_Param_ReplicaVm));
            PartsParamsDescription.Add(VMSERVERMANAGER, new ParamsDescription(Resource.ImportTemplate_Param_Vms));
            PartsParamsDescription.Add(DATASTORE, new ParamsDescription(Resource.ImportTemplate_Param_Ds));
            PartsParamsDescription.Add(MACHINEPROFILE, new ParamsDescription(Resource.ImportTemplate_Param_MachineProfile));
            PartsParamsDescription.Add(CUSTOMPROFILE, new ParamsDescription(Resource.ImportTemplate_Param_CustomProfile));
            PartsParamsDescription.Add(FILES, new ParamsDescription(Resource.ImportTemplate_Param_Files));
            PartsParamsDescription.Add(FORCE, new ParamsDescription(Resource.ImportTemplate_Param_Force));
        }

        /// <summary>
        /// Runs the import and then releases the id reservations whether the import succeeds or
        /// throws.
        /// </summary>
        public override void Invoke()
        {
            // Validation comes first because ClearUniversalId dereferences Template and Image.
            ValidateParameter();
            ClearUniversalId();

            // Out parameters write straight into these locals. A reservation taken before
            // InvokeImpl throws is therefore still released in the finally block.
            Action templateDispose = null;
            Action imageDispose = null;
            try
            {
                InvokeImpl(out templateDispose, out imageDispose);
            }
            finally
            {
                if (templateDispose != null) templateDispose();
                if (imageDispose != null) imageDispose();
            }
        }
        
        /// <summary>
        /// The template and image are handed back through SetReturnValue, not a return value. Each
        /// out action releases one id reservation and is null when no reservation was taken.
        /// </summary>
        internal void InvokeImpl(out Action templateDispose, out Action imageDispose)
        {
            // Looks up both objects by the requested universal ids; the image lookup is scoped to
            // the template that was found.
            var template = VMOperationUtil.FindScenarioByUniversalId(Template.UniversalIdentifier);
            var image = VMOperationUtil.FindScenarioImageByUniversalId(template, Image.UniversalIdentifier);
            // For a full clone an existing template means the id is taken; otherwise both must
            // already exist. A full clone reports the template id,
            // otherwise the image id together with its template name.
            if (template != null && (image != null || TemplateType == OperationType.FullClone))
            {
                string message = TemplateType == OperationType.FullClone
                                     ? String.Format(Resource.TemplateIdIsAlreadyExist,
                                                     Template.UniversalIdentifier, template.Name)
                                     : String.Format(Resource.ImageIdIsAlreadyExist,
                                                     Image.UniversalIdentifier, image.Name, template.Name);
                ThrowFailOperationException(message);
            }
            else if (TemplateType == OperationType.FullClone)
            {
                // Full clone: reserve the template id, import the master VM and turn it into the
                // template, then build the default image from that master VM. No image id is
                // reserved on this path.
                templateDispose = CheckProcesssingTemplate();
                imageDispose = null;
                Machine masterVm = null;
                MachineProfile machineProfile = null;
                template = ImportFullCloneTemplate(out masterVm, out machineProfile);
                image = CreateDefaultImage(template, masterVm);

                // CreateMasterReplicaUnit has already created the image. This transaction only
                // overwrites its creation time, description and master machine name and password
                // with the values from the IMAGE parameter.
                using (var session = Cmdb.Default.GetTransaction())
                {
                    UpdateDefaultImage(session, image);
                    session.Commit();
                }

                // Custom properties come from the MACHINEPROFILE parameter, while the profile
                // registered is the one read back from the imported master VM.
                IList<CustomProperty> properties = (MachineProfile.CustomSettingProfile != null)
                                                       ? MachineProfile.CustomSettingProfile.Properties
                                                       : null;
                VMOperationUtil.RegisterMachineProfile(machineProfile, template, properties);

                SetReturnValue(TEMPLATE, template);
                SetReturnValue(IMAGE, image);
                return;
            }

            // Remaining path: either an existing template gets a new image, or a new template is
            // built around the imported replica.
            if (template != null)
            {
                // An existing template is only locked. Its id is not reserved, so templateDispose
                // stays null.
                LockTemplate(template, LockAction.UnLock, false);
                templateDispose = null;
            }
            else
            {
                // Rejects a new template whose ManagedName matches any VM-type scenario already
                // under this manager, ignoring case. For example, "WebTmpl" fails against an
                // existing "webtmpl".
                var existVmTemplates = VMOperationUtil.GetScenarioByTopManager(VmServerManager)
                    .Where((t) => (t.Type & ScenarioType.Vm) == ScenarioType.Vm);

                if (existVmTemplates.Any((t) => string.Compare(t.ManagedName, Template.ManagedName, true) == 0))
                    ThrowFailOperationException(String.Format(Resource.TemplateIsAlreadyExist,
                                                               Template.ManagedName));

                // An optional master VM must pass CheckMasterVm before it is locked. The lock has
                // no rollback delete because this part did not create that VM.
                if (MasterVm != null)
                {
                    CheckMasterVm();
                    LockMachine(MasterVm, LockAction.UnLock, false);
                }

                templateDispose = CheckProcesssingTemplate();
            }
            // On this path the image id is reserved whether the template is new or existing.
            imageDispose = CheckProcesssingImage();
            bool isNewlyCreatedTemplate = false;
            var nameBuilder = new ReplicaNameBuilder();
            // The replica is imported before any new template record exists. ImportReplica also
            // renames the IMAGE parameter object, which CreateImage later persists.
            var replica = ImportReplica(template, nameBuilder);
            try
            {
                // The new template is the TEMPLATE parameter object itself. The flag is set only
                // after the lock succeeds: if locking fails, LockTemplate has already deleted the
                // template, so the catch below deletes only the replica.
                if (template == null)
                {
                    template = CreateVmScenario(Template);
                    LockTemplate(template, LockAction.UnLock, true);
                    isNewlyCreatedTemplate = true;
                }

                // All database changes share one transaction. UpdateImageInfo copies
                // template.Identifier into the image, and the scenario update needs the image
                // Identifier that CreateImage produces, so this order matters.
                using (var session = Cmdb.Default.GetTransaction())
                {
                    UpdateMasterReplicaVmFlag(session, replica);

                    // Master VM flags are set only for a template created in this run.
                    if (isNewlyCreatedTemplate == true)
                    {
                        UpdateMasterVmFlag(session);
                    }

                    UpdateImageInfo(template, replica);

                    image = CreateImage(session, Image, replica);

                    if (isNewlyCreatedTemplate == true)
                    {
                        // Points the newly created template at this image before the template is
                        // saved.
                        template.ScenarioImageId = image.Identifier;
                        UpdateScenario(session, template);
                    }

                    session.Commit();
                }
                IList<CustomProperty> properties = (MachineProfile.CustomSettingProfile != null)
                                                       ? MachineProfile.CustomSettingProfile.Properties
                                                       : null;
                VMOperationUtil.RegisterMachineProfile(replica, template, properties);
            }
            catch
            {
                // Any failure in the try, including profile registration after the commit, deletes
                // the replica, and the template too if it was created here, then rethrows.
                if (isNewlyCreatedTemplate == true)
                    CallDeleteTemplate(template);
                CallDeleteVirtualMachine(replica);
                throw;
            }

            SetReturnValue(TEMPLATE, template);
            SetReturnValue(IMAGE, image);
        }

        #region ImportTemplate common

        /// <summary>
        /// Checks the required parameters, including the file set's base path and relative path
        /// list, before anything dereferences them.
        /// </summary>
        private void ValidateParameter()
        {
            CheckParameterIsNotNull(Template, Resource.Part_TemplateInfo);
            CheckParameterIsNotNull(Image, Resource.Part_Image);
            CheckParameterIsNotNull(VmServerManager, Resource.Part_ManagerInfo);
            CheckParameterIsNotNull(Datastore, Resource.Part_DatastoreInfo);
            CheckParameterIsNotNull(MachineProfile, Resource.Part_MachineProfileInfo);
            CheckParameterIsNotNull(Files, Resource.Part_FileInfo);
            CheckParameterIsNotNull(Files.BaseFullPath, Resource.Part_FileInfo);
            CheckParameterIsNotNull(Files.RelativeFilePathList, Resource.Part_FileInfo);

            // Overwrites each storage profile's Location with the datastore name, so every import
            // below gets a profile that names the chosen datastore.
            foreach (StorageProfile profile in MachineProfile.StorageProfiles)
            {
                profile.Location = Datastore.Name;
            }

            // InvokeImpl reads TemplateType to choose its path, so it must be set here.
            TemplateType = VMOperationUtil.GetOperationType(Template);
        }

        /// <summary>
        /// With FORCE true, both requested ids are cleared to Guid.Empty. The reservation checks
        /// then take nothing, because they return early on an empty id.
        /// </summary>
        private void ClearUniversalId()
        {
            if (Force == true)
            {
                Template.UniversalIdentifier = Guid.Empty;
                Image.UniversalIdentifier = Guid.Empty;
            }
        }

        /// <summary>
        /// Reserves the template's universal id for this job, or fails with the holding job's id.
        /// For example, while job A holds id X, job B reaching here with X fails with a message
        /// naming A. Returns the release action, or null when the id is empty.
        /// </summary>
        private Action CheckProcesssingTemplate()
        {
            if (Template.UniversalIdentifier == Guid.Empty) return null;

            lock (ProcessingTemplate)
            {
                string otherid;
                if (ProcessingTemplate.TryGetValue(Template.UniversalIdentifier, out otherid))
                {
                    ThrowFailOperationException(String.Format(Resource.TemplateIsAlreadyProcessing,
                                                              Template.UniversalIdentifier, otherid));
                }
                ProcessingTemplate[Template.UniversalIdentifier] = JobId;
                Logger(DLevel.INFO, "Template ({0}) is locked.", Template.UniversalIdentifier);
                // When it runs, the release action locks the same dictionary and reads the id
                // again through the Template accessor.
                return () =>
                           {
                               lock (ProcessingTemplate)
                               {
                                   ProcessingTemplate.Remove(Template.UniversalIdentifier);
                                   Logger(DLevel.INFO, "Template ({0}) is unlocked.", Template.UniversalIdentifier);
                               }
                           };
            }
        }

        /// <summary>
        /// Uses the same reservation scheme as CheckProcesssingTemplate, applied to the image id
        /// and ProcessingImage.
        /// </summary>
        private Action CheckProcesssingImage()
        {
            if (Image.UniversalIdentifier == Guid.Empty) return null;

            lock (ProcessingImage)
            {
                string otherid;
                if (ProcessingImage.TryGetValue(Image.UniversalIdentifier, out otherid))
                {
                    ThrowFailOperationException(String.Format(Resource.ImageIsAlreadyProcessing,
                                                              Image.UniversalIdentifier, otherid));
                }
                ProcessingImage[Image.UniversalIdentifier] = JobId;
                Logger(DLevel.INFO, "Image ({0}) is locked.", Image.UniversalIdentifier);
                return () =>
                           {
                               lock (ProcessingImage)
                               {
                                   ProcessingImage.Remove(Image.UniversalIdentifier);
                                   Logger(DLevel.INFO, "Image ({0}) is unlocked.", Image.UniversalIdentifier);
                               }
                           };
            }
        }

        #endregion

        #region ImportFullCloneTemplate

        /// <summary>
        /// Imports the files as a VM named after the template's ManagedName, locks it, and converts
        /// it to the template. If conversion throws, the imported VM is deleted before rethrowing;
        /// if the template lock fails, LockTemplate deletes the template.
        /// </summary>
        private Scenario ImportFullCloneTemplate(out Machine masterVm, out MachineProfile machineProfile)
        {
            var tmpVm = new Machine() { Name = Template.ManagedName };
            masterVm = CallImportVMOperation(tmpVm, VmServerManager, Datastore, MachineProfile, Files);
            LockMachine(masterVm, LockAction.Lock, true);
            // The returned profile is read back from the imported VM rather than taken from the
            // MACHINEPROFILE parameter.
            machineProfile = VMOperationUtil.GetMachineProfile(masterVm);
            Scenario template = null;
            try
            {
                template = CallConvertToTemplate(masterVm, Template, CustomProfile);
            }
            catch
            {
                CallDeleteVirtualMachine(masterVm);
                throw;
            }
            LockTemplate(template, LockAction.UnLock, true);
            return template;
        }

        /// <summary>
        /// Runs a CreateMasterReplicaUnit for the new template and master VM, passing the requested
        /// image id, and returns the image it produced.
        /// </summary>
        private ScenarioImage CreateDefaultImage(Scenario template, Machine masterVm)
        {
            var operation = new CreateMasterReplicaUnit(this, masterVm, null, VmServerManager, Datastore,
                                                        template, null, true, true, Image.UniversalIdentifier);
            operation.Invoke();
            return operation.ReplicaImage;
        }

        /// <summary>
        /// Works inside the caller's transaction; the changes are saved only when the caller
        /// commits.
        /// </summary>
        private ScenarioImage UpdateDefaultImage(Transaction session, ScenarioImage image)
        {
            var imageDao = session.GetDao<Dao.ScenarioImage>();

            image.CreateTime = Image.CreateTime;
            image.Description = Image.Description;
            image.MasterMachineName = Image.MasterMachineName;
            image.MasterMachinePassword = Image.MasterMachinePassword;

            imageDao.Update(image);
            return image;
        }

        /// <summary>
        ///     Add a machine which gets a lock permission.
        /// </summary>
        private void LockMachine(Machine machine, LockAction kind, bool rollbackDelete)
        {
            // Adds the machine to LockTarget with the given kind and acquires the lock. When
            // rollbackDelete is true, any failure deletes the machine before rethrowing; callers
            // pass true only for VMs this part has just imported.
            try
            {
                LockTarget.AddLockTargetId(machine.Identifier, kind, true);
                Lock();
            }
            catch (Exception)
            {
                if (rollbackDelete == true)
                {
                    CallDeleteVirtualMachine(machine);
                }
                throw;
            }
        }

        /// <summary>
        ///     Add a scenario which gets a lock permission.
        /// </summary>
        private void LockTemplate(Scenario template, LockAction kind, bool rollbackDelete)
        {
            // Same as LockMachine, but the rollback deletes the template. Callers pass true only
            // for templates created in this run.
            try
            {
                LockTarget.AddLockTargetId(template.Identifier, kind, true);
                Lock();
            }
            catch (Exception)
            {
                if (rollbackDelete == true)
                {
                    CallDeleteTemplate(template);
                }
                throw;
            }
        }

        /// <summary>
        /// Each Call helper follows one pattern. It asks OperationFactory for the provider
        /// operation, fails as not supported when that returns null, runs the operation through
        /// ProviderOperation, then reads the result by casting Operation to the matching interface.
        /// Each call overwrites the inherited Operation, so Operation holds the last one run.
        /// </summary>
        private Machine CallImportVMOperation(Machine vm, Manager vmServerManager, DiskPartition datastore,
                                              MachineProfile machineProfile, DirectoryContents contents)
        {
            Operation =
                OperationFactory.ImportVM(vm, contents, machineProfile,
                                          null, vmServerManager, datastore);

            if (Operation == null)
                ThrowNotSupportedException(Resource.ImportVirtualMachine_NotSupport);

            var op = new ProviderOperation(this);
            op.InvokeOperation(Operation);
            return ((IImportVM) Operation).VM;
        }

        private Scenario CallConvertToTemplate(Machine vm, Scenario template, CustomProfile customProfile)
        {
            Operation = OperationFactory.ConvertToTemplate(vm, template, customProfile);

            if (Operation == null)
                ThrowNotSupportedException(Resource.ConvertToTemplate_NotSupport);

            var op = new ProviderOperation(this);
            op.InvokeOperation(Operation);
            return ((IConvertToTemplate) Operation).Template;
        }

        private Machine CallDeleteVirtualMachine(Machine vm)
        {
            Operation = OperationFactory.DeleteVM(vm, true);

            if (Operation == null)
                ThrowNotSupportedException(Resource.DeleteVirtualMachine_NotSupport);

            var op = new ProviderOperation(this);
            op.InvokeOperation(Operation);
            return ((IDeleteVM) Operation).VM;
        }

        private Scenario CallDeleteTemplate(Scenario template)
        {
            Operation = OperationFactory.DeleteTemplate(template);

            if (Operation == null)
                ThrowNotSupportedException(Resource.DeleteTemplate_NotSupport);

            var op = new ProviderOperation(this);
            op.InvokeOperation(Operation);
            return ((IDeleteTemplate) Operation).Template;
        }

        /// <summary>
        /// Takes a snapshot of the replica with a fixed name and description. It is called only
        /// when NeedFrozenReplica is true for the template.
        /// </summary>
        private Snapshot CallCreateSnapshot(Machine vm)
        {
            var snapshot = new Snapshot()
                               {
                                   Description = "Created for protecting the state of replica.",
                                   Name = ":Frozen-Replica"
                               };
            
            Operation = OperationFactory.CreateSnapshot(vm, snapshot);
            if (Operation == null)
                ThrowNotSupportedException(Resource.CreateSnapshot_PartsDescription);

            var op = new ProviderOperation(this);
            op.InvokeOperation(Operation);

            return ((ICreateSnapshot) Operation).Snapshot;
        }

        /// <summary>
        /// Rejects a master VM flagged DeletePending. It then requires that the master VM and the
        /// machine hosting VmServerManager resolve to the same first virtual manager; a missing
        /// manager on either side also fails.
        /// </summary>
        private void CheckMasterVm()
        {
            if (MasterVm == null)
                return;

            if ((MasterVm.ManagedSubStatus & ManagedSubStatus.DeletePending) > 0)
            {
                ThrowFailOperationException(String.Format(Resource.DeletePendingVirtualMachine, MasterVm.Name));
            }

            // tempManager is the machine record found by the manager's InstalledMachineId.
            var tempManager = MH.Read(VmServerManager.InstalledMachineId);
            var scenarioManager = VMOperationUtil.GetVirtualManager(MasterVm).FirstOrDefault();
            var tempVmManager = VMOperationUtil.GetVirtualManager(tempManager).FirstOrDefault();

            if (scenarioManager == null || tempVmManager == null || scenarioManager.Identifier != tempVmManager.Identifier)
            {
                ThrowFailOperationException(string.Format(Resource.MissMatchManager, MasterVm.Name, tempManager.Name));
            }
        }

        #endregion

        #region ImportTemplate

        /// <summary>
        /// Builds the image and replica names, imports the replica from the files, locks it with
        /// rollback delete and may snapshot it. The naming writes Name, GenerationNumber and
        /// MasterMachineName onto the IMAGE parameter, which is later persisted.
        /// </summary>
        private Machine ImportReplica(Scenario template, ReplicaNameBuilder nameBuilder)
        {
            #region Name Building

            string imageBaseName = null;
            // If no base name can be parsed from the image, the image's current name is used as
            // the base.
            if (nameBuilder.TryParseBaseName(Image, out imageBaseName) == false)
            {
                imageBaseName = Image.Name;
            }
            Logger(DLevel.INFO, "Image Base Name:{0}", imageBaseName);
            string masterVmName = Image.MasterMachineName;
            int number = 1;
            int generationNumber = 1;
            // Naming depends on whether the template already exists. The out values replace the
            // initial master VM name and counters.
            Image.Name = (template != null)
                             ? nameBuilder.CreateImageNameForExistTemplate(
                                 template, imageBaseName, out masterVmName, out number, out generationNumber)
                             : nameBuilder.CreateImageNameForNewTemplateWithoutMasterVm(
                                 Image, imageBaseName, out masterVmName, out number, out generationNumber);

            Image.GenerationNumber = generationNumber;
            Image.MasterMachineName = masterVmName;

            // The replica VM name is derived from the new image name.
            var replica = new Machine { Name = nameBuilder.CreateMasterReplicaVmName(Image.Name) };
            #endregion

            replica = CallImportVMOperation(replica, VmServerManager, Datastore, MachineProfile, Files);
            LockMachine(replica, LockAction.UnLock, true);

            // A snapshot is taken only when the template parameter calls for a frozen replica.
            if (VMOperationUtil.NeedFrozenReplica(Template))
                CallCreateSnapshot(replica);
            return replica;
        }

        /// <summary>
        /// replica設定
        /// </summary>
        private void UpdateMasterReplicaVmFlag(Transaction session, Machine replicaVm)
        {
            // Marks the replica Active and ORs in the ReplicaVm bit, so any sub-type bits already
            // set are kept.
            var machineDao = session.GetDao<Dao.Machine>();

            replicaVm.ManagedStatus = ManagedStatus.Active;
            replicaVm.MachineSubType |= MachineSubType.ReplicaVm;

            machineDao.Update(replicaVm);
        }

        /// <summary>
        /// masterVM と テンプレートが存在しない場合の登録＜既存テンプレートの場合はしません＞
        /// </summary>
        private Scenario CreateVmScenario(Scenario template)
        {
            // Uses the master VM when one was supplied, otherwise a blank Machine. It returns the
            // same Scenario object that was passed in.
            var vm = (MasterVm != null) ? MasterVm : new Machine();
            VMUtil.CreateTemplate(template, CustomProfile, vm, VmServerManager, null);
            return template;
        }

        /// <summary>
        /// MasterVM設定（MasterVM)がある場合のみ
        /// 完全新規のテンプレートの場合のみ通ります。
        /// </summary>
        private void UpdateMasterVmFlag(Transaction session)
        {
            // Does nothing without a master VM; otherwise it marks the VM Active and ORs in the
            // MasterVm bit.
            if (MasterVm != null)
            {
                var machineDao = session.GetDao<Dao.Machine>();

                MasterVm.ManagedStatus = ManagedStatus.Active;
                MasterVm.MachineSubType |= MachineSubType.MasterVm;

                machineDao.Update(MasterVm);
            }
        }

        /// <summary>
        /// イメージ情報を更新
        /// </summary>
        private void UpdateImageInfo(Scenario template, Machine replica)
        {
            // Copies the host from the manager, and the location and path from the imported
            // replica, into the IMAGE parameter, then ties it to the template. This must run after
            // the template has its Identifier.
            Image.HostName = VmServerManager.HostName;
            Image.Location = replica.Location;
            Image.Path = replica.Path;
            Image.ScenarioId = template.Identifier;

        }

        /// <summary>
        /// イメージの登録
        /// </summary>
        private ScenarioImage CreateImage(Transaction session, ScenarioImage image, Machine replica)
        {
            // Creates the image record and then links the replica machine to it, both in the
            // caller's transaction.
            var imageDao = session.GetDao<Dao.ScenarioImage>();
            imageDao.Create(image);

            var machineDao = session.GetDao<Dao.Machine>();
            machineDao.Connect(image, replica);

            return image;
        }

        /// <summary>
        /// MasterVM、テンプレートも新規の場合
        /// テンプレートの更新
        /// </summary>
        private void UpdateScenario(Transaction session, Scenario tempate)
        {
            // Saves the template; InvokeImpl uses this to store the new ScenarioImageId.
            var scenarioDao = session.GetDao<Dao.Scenario>();
            scenarioDao.Update(tempate);
        }

        #endregion
    }
}
