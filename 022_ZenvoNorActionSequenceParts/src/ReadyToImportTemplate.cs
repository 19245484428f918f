/*
 * Turns an exported template package back into model objects ready for import. Invoke checks that
 * the temporary directory lists the manifest, reads the manifest and deserializes the cmdb dump it
 * names. It then combines the caller's template, image and machine profile with the exported ones,
 * builds new custom profile and replica VM objects, and returns all six plus the VM image list.
 * Merges keep names the caller chose and reset identifiers, paths and tenant data to empty values,
 * while content such as cost, policy, size and universal identifiers comes from the export. Each
 * non-null file path taken from the manifest is checked with IsInsideBaseFolder before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Manifest;
using ZenvoNor.Model;
using static ZenvoNor.ActionSequence.ASLockManager;
namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// This action performs the following.
    /// -  import templates and a VM image using a template management file.
    /// - return the merged template, scenario image, VM image files, machine profile, custom profile and replica vm.
    /// 
    /// </summary>
    public class ReadyToImportTemplate : PartBase
    {
        /// <summary>
        /// below parametrs are Dictionary's key.
        /// </summary>
        public const string TEMPLATE = "template";
        public const string IMAGE = "image";
        public const string TEMPFILES = "tempFiles";
        public const string VMIMAGES = "vmimages";
        public const string MACHINEPROFILE = "machineProfile";
        public const string CUSTOMPROFILE = "customProfile";
        public const string REPLICAVM = "replicaVm";

        /// <summary>
        /// Template manifest file name
        /// </summary>
        public const string OUTPUT_MANIFEST_FILENAME = "contents.manifest";

        /// <summary>
        /// Template infomation
        /// </summary>
        private Scenario Template
        {
            get
            {
                return this.PartsParams[TEMPLATE] as Scenario;
            }
        }

        /// <summary>
        /// Template image
        /// </summary>
        private ScenarioImage Image
        {
            get
            {
                return this.PartsParams[IMAGE] as ScenarioImage;
            }
        }

        /// <summary>
        /// Virtual template files
        /// </summary>
        private DirectoryContents TempFiles
        {
            get
            {
                return this.PartsParams[TEMPFILES] as DirectoryContents;
            }
        }

        /// <summary>
        /// Virtual Machine Images
        /// </summary>
        private DirectoryContents VmImages
        {
            get
            {
                return this.PartsParams[VMIMAGES] as DirectoryContents;
            }
        }

        /// <summary>
        /// Virtual Machine Profiles
        /// </summary>
        private MachineProfile MachineProfile
        {
            get
            {
                return this.PartsParams[MACHINEPROFILE] as MachineProfile;
            }
        }

        /// <summary>
        /// Customized Profiles
        /// </summary>
        private CustomProfile CustomProfile
        {
            get
            {
                return this.PartsParams[CUSTOMPROFILE] as CustomProfile;
            }
        }

        /// <summary>
        /// Replica virtual machine
        /// </summary>
        private Machine ReplicaVm
        {
            get
            {
                return this.PartsParams[REPLICAVM] as Machine;
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public ReadyToImportTemplate()
        {
            // Unlike the export part, no lock targets are registered, and the descriptions use the
            // one-argument ParamsDescription constructor.
            ParamKeyList.Add(new KeyValuePair<string, Type>(TEMPLATE, typeof(Scenario)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(IMAGE, typeof(ScenarioImage)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(TEMPFILES, typeof(DirectoryContents)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(VMIMAGES, typeof(DirectoryContents)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINEPROFILE, typeof(MachineProfile)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(CUSTOMPROFILE, typeof(CustomProfile)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(REPLICAVM, typeof(Machine)));

            PartsDescription = Resource.ReadyToImportTemplate_PartsDescription;
            PartsParamsDescription.Add(TEMPLATE, new ParamsDescription(Resource.ReadyToImportTemplate_Param_Template));
            PartsParamsDescription.Add(IMAGE, new ParamsDescription(Resource.ReadyToImportTemplate_Param_Image));
            PartsParamsDescription.Add(TEMPFILES, new ParamsDescription(Resource.ReadyToImportTemplate_Param_TempFiles));
            PartsParamsDescription.Add(VMIMAGES, new ParamsDescription(Resource.ReadyToImportTemplate_Param_VmImages));
            PartsParamsDescription.Add(MACHINEPROFILE, new ParamsDescription(Resource.ReadyToImportTemplate_Param_MachineProfile));
            PartsParamsDescription.Add(CUSTOMPROFILE, new ParamsDescription(Resource.ReadyToImportTemplate_Param_CustomProfile));
            PartsParamsDescription.Add(REPLICAVM, new ParamsDescription(Resource.ReadyToImportTemplate_Param_ReplicaVm));
        }

        /// <summary>
        /// Main method
        /// </summary>
        public override void Invoke()
        {
            this.ValidateParameter();

            // Validation has already required that the manifest name appears in TempFiles, so this
            // reads a listed file by its fixed name.
            var manifest = this.ReadMenifest(this.TempFiles);

            Scenario template = null;
            ScenarioImage image = null;
            MachineProfile machineProfile = null;
            CustomProfile customProfile = null;
            Machine replicaVm = null;

            // RestoreCmdb rejects a dump lacking a template, image or machine profile, whereas
            // customProfile and replicaVm may come back null.
            this.RestoreCmdb(manifest, out template, out image, out machineProfile, out customProfile, out replicaVm);

            // create cmdb info.
            var mergedTemplate = this.MergeTemplate(this.Template, template);
            // MergeTemplate and MergeImage write into the caller's Template and Image objects and
            // return those same objects; MergeMachineProfile instead builds a new profile.
            var mergedImage = this.MergeImage(this.Image, image);
            // Image paths come from the manifest, not from the TempFiles list, so the manifest and
            // cmdb.xml files in that directory are not returned as VM images.
            var vmImages = this.ExtractVmImages(this.TempFiles, manifest);
            var mergedMachineProfile = this.MergeMachineProfile(this.MachineProfile, machineProfile);
            var newCustomProfile = this.CreateCustomProfile(customProfile);
            var newReplicaVm = this.CreateReplicaVm(replicaVm);

            // return values.
            this.SetReturnValue(TEMPLATE, mergedTemplate);
            this.SetReturnValue(IMAGE, mergedImage);
            this.SetReturnValue(VMIMAGES, vmImages);
            this.SetReturnValue(MACHINEPROFILE, mergedMachineProfile);
            this.SetReturnValue(CUSTOMPROFILE, newCustomProfile);
            this.SetReturnValue(REPLICAVM, newReplicaVm);
        }

        /// <summary>
        /// arguments validation
        /// </summary>
        private void ValidateParameter()
        {
            if (this.Template == null)
                this.ThrowArgumentException(Resource.ReadyToImportTemplate_Param_Template);

            if (this.Image == null)
                this.ThrowArgumentException(Resource.ReadyToImportTemplate_Param_Image);

            // TempFiles must list the manifest under its exact, case-sensitive name with no folder
            // prefix. An empty list makes All return true and is rejected, as is a list holding
            // only "sub/contents.manifest".
            if (this.TempFiles == null
                || string.IsNullOrWhiteSpace(this.TempFiles.BaseFullPath)
                || this.TempFiles.RelativeFilePathList == null
                || this.TempFiles.RelativeFilePathList.All(n => n != OUTPUT_MANIFEST_FILENAME))
                this.ThrowArgumentException(Resource.ReadyToImportTemplate_Param_TempFiles);
        }

        /// <summary>
        /// Template management file import.
        /// </summary>
        /// <returns></returns>
        private TemplateManifest ReadMenifest(DirectoryContents files)
        {
            var manifestReader = new TemplateManifestReader();
            var path = OUTPUT_MANIFEST_FILENAME;
            var manifest = manifestReader.Read(Path.Combine(files.BaseFullPath, path));

            return manifest;
        }

        /// <summary>
        /// Restore the cmdb information.
        /// </summary>
        /// <param name="manifest"></param>
        /// <param name="template"></param>
        /// <param name="image"></param>
        /// <param name="machineProfile"></param>
        private void RestoreCmdb(TemplateManifest manifest,
            out Scenario template,
            out ScenarioImage image,
            out MachineProfile machineProfile,
            out CustomProfile customProfile,
            out Machine replicaVm)
        {
            // Only the first DbDump entry is used, and a missing or blank entry is rejected.
            var dbFile = manifest.DbDumps.DbDump.FirstOrDefault();
            if (string.IsNullOrWhiteSpace(dbFile))
                this.ThrowArgumentException(Resource.ReadyToImportTemplate_Param_TempFiles);

            // The dump name comes from the package, so it must resolve inside
            // TempFiles.BaseFullPath; for example, "..\other\cmdb.xml" is rejected.
            if (!this.IsInsideBaseFolder(this.TempFiles.BaseFullPath, dbFile))
                this.ThrowArgumentException(Resource.ReadyToImportTemplate_Param_TempFiles);

            string dbData = null;

            using (var sr = new StreamReader(Path.Combine(this.TempFiles.BaseFullPath, dbFile)))
            {
                dbData = sr.ReadToEnd();
            }

            List<IModelSerializable> models = null;

            var serializer = new XmlSerialization();
            // A failed deserialization rethrows the serializer's exception.
            if (!serializer.TryDeserialize(dbData, out models))
                throw serializer.Exception;

            // Each model is picked as the first of its type, matching the list the export wrote:
            // template, image, machine profile, custom profile and replica VM.
            template = models.OfType<Scenario>().FirstOrDefault();
            if (template == null)
                this.ThrowArgumentException(Resource.ReadyToImportTemplate_Param_TempFiles);

            image = models.OfType<ScenarioImage>().FirstOrDefault();
            if (image == null)
                this.ThrowArgumentException(Resource.ReadyToImportTemplate_Param_TempFiles);

            machineProfile = models.OfType<MachineProfile>().FirstOrDefault();
            if (machineProfile == null)
                this.ThrowArgumentException(Resource.ReadyToImportTemplate_Param_TempFiles);

            // These two are optional. FirstOrDefault leaves them null when absent, and
            // CreateCustomProfile and CreateReplicaVm then return null.
            customProfile = models.OfType<CustomProfile>().FirstOrDefault();
            replicaVm = models.OfType<Machine>().FirstOrDefault();
        }

        /// <summary>
        /// Merge a template.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="addition"></param>
        /// <returns></returns>
        private Scenario MergeTemplate(Scenario model, Scenario addition)
        {
            // Updates and returns the caller's template. Descriptive, status and policy fields
            // come from the export, while identifiers, location, path, machine, image link and
            // tenant are reset to Guid.Empty or null.
            model.Cost = addition.Cost;
            model.Description = addition.Description;
            model.DuplicateId = Guid.Empty;
            model.ElementId = Guid.Empty;
            // Exported extended parameters are written over the caller's: a key present in both
            // takes the exported value, and keys only the caller has are kept.
            foreach (var item in addition.ExtendedParameters)
            {
                model.ExtendedParameters[item.Key] = item.Value;
            }
            model.Identifier = Guid.Empty;
            model.Location = null;
            model.MachineId = Guid.Empty;
            // ManagedName, and Name below, keep the caller's value unless it is null or
            // whitespace, e.g. Name "" with exported "Web" gives "Web".
            if (string.IsNullOrWhiteSpace(model.ManagedName))
                model.ManagedName = addition.ManagedName;
            model.ManagedStatus = addition.ManagedStatus;
            model.ManagedSubStatus = addition.ManagedSubStatus;
            if (string.IsNullOrWhiteSpace(model.Name))
                model.Name = addition.Name;
            model.Path = null;
            model.ResourcePoolType = addition.ResourcePoolType;
            model.ScenarioImageId = Guid.Empty;
            model.ScenarioPolicy = addition.ScenarioPolicy;
            model.TargetScope = addition.TargetScope;
            model.TenantId = null;
            model.Type = addition.Type;
            // Taken from the export; this is the value the export side wrote as the manifest Id.
            model.UniversalIdentifier = addition.UniversalIdentifier;
            model.Uuid = Guid.Empty;

            return model;
        }

        /// <summary>
        /// Merge a scenario image.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="addition"></param>
        /// <returns></returns>
        private ScenarioImage MergeImage(ScenarioImage model, ScenarioImage addition)
        {
            // Follows the same pattern as MergeTemplate for the image. The caller's object is
            // updated in place, GenerationNumber restarts at 0, and host, location, path and the
            // scenario link are cleared.
            model.CreateTime = addition.CreateTime;
            model.Description = addition.Description;
            model.ElementId = Guid.Empty;
            foreach (var item in addition.ExtendedParameters)
            {
                model.ExtendedParameters[item.Key] = item.Value;
            }
            model.FixedReplicaFlag = addition.FixedReplicaFlag;
            model.FormatType = addition.FormatType;
            model.GenerationNumber = 0;
            model.HostName = null;
            model.Identifier = Guid.Empty;
            model.Location = null;
            model.MasterMachineName = addition.MasterMachineName;
            model.MasterMachinePassword = addition.MasterMachinePassword;
            if (string.IsNullOrWhiteSpace(model.Name))
                model.Name = addition.Name;
            model.Path = null;
            model.ScenarioId = Guid.Empty;
            model.Size = addition.Size;
            model.SnapshotName = addition.SnapshotName;
            // Taken from the export; this is the value the export side wrote as the manifest
            // ImageId.
            model.UniversalIdentifier = addition.UniversalIdentifier;
            model.Usage = addition.Usage;
            model.VmMode = addition.VmMode;

            return model;
        }

        /// <summary>
        /// Extracts the vm image files from the directory contents using a manifest file.
        /// </summary>
        /// <param name="manifest"></param>
        /// <param name="files"></param>
        /// <returns></returns>
        private DirectoryContents ExtractVmImages(DirectoryContents files, TemplateManifest manifest)
        {
            // A null image list skips the check and is returned as null, and null entries within
            // the list are not checked.
            if (manifest.Images.Image != null)
            {
                foreach (var imagePath in manifest.Images.Image)
                {
                    if (imagePath != null && !this.IsInsideBaseFolder(files.BaseFullPath, imagePath))
                        this.ThrowArgumentException(Resource.ReadyToImportTemplate_Param_TempFiles);
                }
            }

            // Paths keep the manifest order, which the export wrote in the order of its VM image
            // list.
            var vmImages = new DirectoryContents()
            {
                BaseFullPath = files.BaseFullPath,
                RelativeFilePathList = manifest.Images.Image, // as imported order.
            };

            return vmImages;
        }

        /// <summary>
        /// Merge a machine profile.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="addition"></param>
        /// <returns></returns>
        private MachineProfile MergeMachineProfile(MachineProfile model, MachineProfile addition)
        {
            // A new profile filled by Copy from the exported one; the cleanup below works on this
            // new object.
            var mergedModel = new MachineProfile();
            mergedModel.Copy(addition);

            //NetworkProfiles only
            if (model != null && model.NetworkProfiles.Count != 0)
            {
                mergedModel.NetworkProfiles.Clear();
                foreach (var modelItem in model.NetworkProfiles)
                {
                    {
                        mergedModel.NetworkProfiles.Add(modelItem);
                    }
                }
            }

            this.CleanUpCharacteristicProperty(mergedModel);
            return mergedModel;
        }

        /// <summary>
        /// Create the custom profile.
        /// </summary>
        /// <param name="addition"></param>
        /// <returns></returns>
        private CustomProfile CreateCustomProfile(CustomProfile addition)
        {
            // A dump without a custom profile yields null rather than an empty profile.
            if (addition == null)
                return null;

            var mergedModel = new CustomProfile();
            mergedModel.Copy(addition, false);

            this.CleanUpCharacteristicProperty(mergedModel);
            return mergedModel;
        }

        /// <summary>
        /// Create the replica vm.
        /// </summary>
        /// <param name="addition"></param>
        /// <returns></returns>
        private Machine CreateReplicaVm(Machine addition)
        {
            // Only the name of the exported replica VM is carried over into the new Machine.
            if (addition == null)
                return null;

            var mergedModel = new Machine() { Name = addition.Name };

            return mergedModel;
        }

        /// <summary>
        /// Whether a relative path resolves to a location inside the base folder.
        /// </summary>
        /// <param name="baseFullPath"></param>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        private bool IsInsideBaseFolder(string baseFullPath, string relativePath)
        {
            // Both sides are normalized with GetFullPath and trailing separators are trimmed
            // before a case-insensitive prefix test. With base C:\tmp\in, "a\disk.vhd" gives
            // C:\tmp\in\a\disk.vhd and is inside, while "..\x.vhd" gives C:\tmp\x.vhd and is
            // outside. The appended separator keeps C:\tmp\inner\x from passing as inside
            // C:\tmp\in. A rooted relativePath replaces the base in Path.Combine and is tested as
            // it stands.
            var baseDir = Path.GetFullPath(baseFullPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var fullPath = Path.GetFullPath(Path.Combine(baseFullPath, relativePath)).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return string.Equals(fullPath, baseDir, StringComparison.OrdinalIgnoreCase)
                || fullPath.StartsWith(baseDir + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        #region CleanUp

        /// <summary>
        /// Clean up the machine profile.
        /// </summary>
        /// <param name="profile"></param>
        private void CleanUpCharacteristicProperty(MachineProfile profile)
        {
            // This is the entry point of the cleanup overloads. Each overload is chosen by the
            // static type of its argument, so sub-objects of other types go to their own overload,
            // and a null argument is ignored.
            if (profile == null)
                return;

            this.CleanUpCharacteristicProperty(profile.ComputerSystemProfile);
            this.CleanUpCharacteristicProperty(profile.CpuProfile);
            this.CleanUpCharacteristicProperty(profile.CustomSettingProfile);
            // Device profiles are removed entirely rather than cleaned.
            profile.DeviceProfiles.Clear();
            this.CleanUpCharacteristicProperty(profile.MemoryProfile);
            foreach (var item in profile.NetworkProfiles)
            {
                this.CleanUpCharacteristicProperty(item);
            }
            foreach (var item in profile.StorageProfiles)
            {
                this.CleanUpCharacteristicProperty(item);
            }
        }

        /// <summary>
        /// Clean up the computer system profile.
        /// </summary>
        /// <param name="profile"></param>
        private void CleanUpCharacteristicProperty(ComputerSystemProfile profile)
        {
            if (profile == null)
                return;

            profile.ElementId = Guid.Empty;
            profile.Identifier = Guid.Empty;
            profile.Name = null;
        }

        /// <summary>
        /// Clean up the resource allocation base.
        /// </summary>
        /// <param name="profile"></param>
        private void CleanUpCharacteristicProperty(ResourceAllocationBase profile)
        {
            if (profile == null)
                return;

            // The address and every link identifier of the allocation are cleared.
            profile.Address = null;
            profile.ElementId = Guid.Empty;
            profile.Identifier = Guid.Empty;
            profile.ParentId = Guid.Empty;
            profile.TargetGuid = Guid.Empty;
        }

        /// <summary>
        /// Clean up the custom setting profile.
        /// </summary>
        /// <param name="profile"></param>
        private void CleanUpCharacteristicProperty(CustomSettingProfile profile)
        {
            if (profile == null)
                return;

            // The cast selects the ResourceAllocationBase overload for the shared fields instead
            // of calling this overload again.
            this.CleanUpCharacteristicProperty(profile as ResourceAllocationBase);

            foreach (var item in profile.Properties)
            {
                this.CleanUpCharacteristicProperty(item);
            }
        }

        /// <summary>
        /// Clean up the custom property.
        /// </summary>
        /// <param name="property"></param>
        private void CleanUpCharacteristicProperty(CustomProperty property)
        {
            if (property == null)
                return;

            // Custom properties keep their values; only their own and target identifiers are
            // reset.
            property.Identifier = Guid.Empty;
            property.TargetId = Guid.Empty;
        }

        /// <summary>
        /// Clean up the network profile.
        /// </summary>
        /// <param name="profile"></param>
        private void CleanUpCharacteristicProperty(NetworkProfile profile)
        {
            if (profile == null)
                return;

            // Each network profile is marked active and loses its IP address and netmask as well
            // as its identifiers.
            profile.ActiveState = true;
            profile.ElementId = Guid.Empty;
            profile.Identifier = Guid.Empty;
            profile.IpAddress = null;
            profile.Netmask = null;
            profile.ParentId = Guid.Empty;

            // The nested allocation is cleaned, and the id linking the profile to it is reset.
            this.CleanUpCharacteristicProperty(profile.ResourceAllocationBase);
            profile.ResourceAllocationBaseId = Guid.Empty;
        }

        /// <summary>
        /// Clean up the storage profile.
        /// </summary>
        /// <param name="profile"></param>
        private void CleanUpCharacteristicProperty(StorageProfile profile)
        {
            if (profile == null)
                return;

            // Storage profiles lose their controller, partition, pool, location, address and
            // unique-id links; fields not set here are kept.
            profile.ControllerId = Guid.Empty;
            profile.DiskPartitionId = Guid.Empty;
            profile.ElementId = Guid.Empty;
            profile.ExtendedAddress = null;
            profile.Location = null;
            profile.Identifier = Guid.Empty;
            profile.ParentId = Guid.Empty;
            profile.PoolId = null;

            this.CleanUpCharacteristicProperty(profile.ResourceAllocationBase);
            profile.UniqueId = null;
            profile.VMDiskPartitionId = Guid.Empty;
        }

        /// <summary>
        /// Clean up the custom profile.
        /// </summary>
        /// <param name="profile"></param>
        private void CleanUpCharacteristicProperty(CustomProfile profile)
        {
            if (profile == null)
                return;

            // Custom properties are kept with their identifiers reset. Account profiles,
            // first-logon commands, network definitions and OS service profiles are removed
            // entirely.
            foreach (var item in profile.CustomProperties)
            {
                this.CleanUpCharacteristicProperty(item);
            }
            profile.AccountProfiles.Clear();
            profile.FirstLogonCommands.Clear();
            profile.NetworkCustomDefinitions.Clear();
            this.CleanUpCharacteristicProperty(profile.OrganizedDefinition);
            this.CleanUpCharacteristicProperty(profile.OsCustomDefinition);
            this.CleanUpCharacteristicProperty(profile.OsCustomSetting);
            profile.OsServiceProfiles.Clear();
        }

        /// <summary>
        /// Clean up the organized definition.
        /// </summary>
        /// <param name="definition"></param>
        private void CleanUpCharacteristicProperty(OrganizedDefinition definition)
        {
            if (definition == null)
                return;

            definition.ElementId = Guid.Empty;
            definition.Identifier = Guid.Empty;
            definition.ParentId = Guid.Empty;
        }

        /// <summary>
        /// Clean up the os custom definition.
        /// </summary>
        /// <param name="definition"></param>
        private void CleanUpCharacteristicProperty(OsCustomDefinition definition)
        {
            if (definition == null)
                return;

            definition.ElementId = Guid.Empty;
            definition.Identifier = Guid.Empty;
            definition.ParentId = Guid.Empty;
        }

        /// <summary>
        /// Clean up the os custom setting.
        /// </summary>
        /// <param name="setting"></param>
        private void CleanUpCharacteristicProperty(OsCustomSetting setting)
        {
            if (setting == null)
                return;

            setting.ElementId = Guid.Empty;
            setting.Identifier = Guid.Empty;
            // NamedFlag is reset to false along with the identifiers and tenant.
            setting.NamedFlag = false;
            setting.TenantId = null;
        }

        #endregion
    }
}
