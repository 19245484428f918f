/*
 * Prepares a template and its scenario image for export. It reads the template's records from the
 * CMDB in one transaction and writes them as cmdb.xml into the VM image directory. It then writes
 * a manifest beside that file and returns the full file list plus the name of the zip archive to
 * produce. The constructor registers the parameter keys, their descriptions and export locks on
 * the template and image. Invoke validates, dumps, writes the manifest, sets the FILES and ZIPFILE
 * return values and then releases both locks. DumpCmdb must run before WriteManifest because the
 * manifest records the dump file name and database version that DumpCmdb returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Manifest;
using static ZenvoNor.ActionSequence.ASLockManager;
using System.IO;
namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// This action performs the following.
    /// - export templates and a VM image as ovf-files.
    /// - return output DirectoryContents.
    /// 
    /// </summary>
    public class ReadyToExportTemplate : PartBase
    {
        //Parameter name
        public const string TEMPLATE = "template";
        public const string IMAGE = "image";
        public const string VMIMAGES = "vmimages";
        public const string OUTPUT = "output";
        public const string FILES = "files";
        public const string ZIPFILE = "zipfile";

        /// <summary>
        /// Template infomation
        /// </summary>
        private Scenario Template
        {
            get { return this.PartsParams[TEMPLATE] as Scenario; }
        }

        /// <summary>
        /// Template image
        /// </summary>
        private ScenarioImage Image
        {
            get { return this.PartsParams[IMAGE] as ScenarioImage; }
        }

        /// <summary>
        /// Virtual machine images
        /// </summary>
        private DirectoryContents VmImages
        {
            get { return this.PartsParams[VMIMAGES] as DirectoryContents; }
        }

        /// <summary>
        /// Output Directory
        /// </summary>
        private DirectoryContents Output
        {
            get { return this.PartsParams[OUTPUT] as DirectoryContents; }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public ReadyToExportTemplate()
        {
            // The keys and types registered here are what the action sequence must supply; FILES
            // and ZIPFILE are also the keys under which Invoke returns its results.
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(TEMPLATE, typeof(Scenario)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(IMAGE, typeof(ScenarioImage)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(VMIMAGES, typeof(DirectoryContents)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(OUTPUT, typeof(DirectoryContents)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(FILES, typeof(DirectoryContents)));
            this.ParamKeyList.Add(new KeyValuePair<string, Type>(ZIPFILE, typeof(DirectoryContents)));

            PartsDescription = Resource.ReadyToExportTemplate_PartsDescription;
            PartsParamsDescription.Add(TEMPLATE, new ParamsDescription(Resource.ReadyToExportTemplate_Param_Template, true));
            PartsParamsDescription.Add(IMAGE, new ParamsDescription(Resource.ReadyToExportTemplate_Param_Image, true));
            PartsParamsDescription.Add(VMIMAGES, new ParamsDescription(Resource.ReadyToExportTemplate_Param_VmImages, true));
            PartsParamsDescription.Add(OUTPUT, new ParamsDescription(Resource.ReadyToExportTemplate_Param_Output, true));
            PartsParamsDescription.Add(FILES, new ParamsDescription(Resource.ReadyToExportTemplate_Param_Files, true));
            PartsParamsDescription.Add(ZIPFILE, new ParamsDescription(Resource.ReadyToExportTemplate_Param_ZipFile, true));

            //Add LockTarget information
            LockTarget.AddLockTargetKey(TEMPLATE, LockAction.Export, true);
            // Together with the TEMPLATE key just above, this locks the template and image for
            // export; Invoke releases both locks by their Identifier once its return values are
            // set.
            LockTarget.AddLockTargetKey(IMAGE, LockAction.Export, true);
        }

        /// <summary>
        /// Main method
        /// </summary>
        public override void Invoke()
        {
            this.ValidateParameter();

            // A new object over the same base path and list, so VmImages itself is not reassigned
            // when the list is replaced below; the manifest is written while the list still holds
            // only the VM images.
            var files = new DirectoryContents()
            {
                BaseFullPath = this.VmImages.BaseFullPath,
                RelativeFilePathList = this.VmImages.RelativeFilePathList,
            };

            int dbVersion;
            // Order matters: the dump yields the file name and the database version that the
            // manifest then records.
            var cmdbFile = this.DumpCmdb(files, out dbVersion);
            var manifestFile = this.WriteManifest(files, cmdbFile, dbVersion);

            //vmimages + cmdb.xml + manifest
            files.RelativeFilePathList = new string[] { manifestFile, cmdbFile }.Concat(files.RelativeFilePathList).ToArray();
            // The list now starts with the manifest, then cmdb.xml, then the VM images, e.g.
            // [contents.manifest, cmdb.xml, disk1.vhd], while the manifest itself lists only
            // disk1.vhd.
            SetReturnValue(FILES, files);

            // Only names the archive, as the output base path plus the template name with .zip,
            // e.g. template "Web" gives "Web.zip"; no archive is created in this method.
            var zipFiles = new DirectoryContents
            {
                BaseFullPath = this.Output.BaseFullPath,
                RelativeFilePathList = new string[] { string.Format("{0}.zip", this.Template.Name) }
            };
            SetReturnValue(ZIPFILE, zipFiles);

            //Lock解除
            this.LockTarget.UnlockResource(Template.Identifier);
            this.LockTarget.UnlockResource(Image.Identifier);
        }

        #region private method
        /// <summary>
        /// Validate a parameter.
        /// </summary>
        private void ValidateParameter()
        {
            if (this.Template == null)
                this.ThrowArgumentException(Resource.ReadyToExportTemplate_Param_Template);

            if (this.Image == null)
                this.ThrowArgumentException(Resource.ReadyToExportTemplate_Param_Image);

            // Both directories need a non-blank base path, because files are written into VmImages
            // and the zip is named under Output; the file list itself is not checked here.
            if (this.VmImages == null || string.IsNullOrWhiteSpace(this.VmImages.BaseFullPath))
                this.ThrowArgumentException(Resource.ReadyToExportTemplate_Param_VmImages);

            if (this.Output == null || string.IsNullOrWhiteSpace(this.Output.BaseFullPath))
                this.ThrowArgumentException(Resource.ReadyToExportTemplate_Param_Output);
        }

        /// <summary>
        /// Dump the cmdb information to a file.
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        private string DumpCmdb(DirectoryContents files, out int dbVersion)
        {
            string configFile = null;

            // The five records and the database version are all read through this one transaction.
            using (var access = Cmdb.Default.GetTransaction())
            {
                var template = VMOperationUtil.ReadScenario(access, this.Template.Identifier);
                var image = VMOperationUtil.ReadScenarioImage(access, this.Image.Identifier);
                // Machine and host profiles are looked up from the stored template and the replica
                // VM from the stored image; the import side reads them back by type.
                var machineProfile = VMOperationUtil.GetMachineProfile(access, template);
                var customProfile = VMOperationUtil.GetHostProfile(access, template);
                var replicaVm = VMOperationUtil.GetMasterReplicaVm(access, image);
                var models = new List<IModelSerializable>()
                {
                    template,
                    image,
                    machineProfile,
                    customProfile,
                    replicaVm,
                };

                var serializer = new XmlSerialization();
                // A failed serialization rethrows the serializer's exception, so no cmdb.xml is
                // written.
                if (!serializer.TrySerialize(models, out configFile))
                    throw serializer.Exception;

                dbVersion = Cmdb.Default.GetDatabaseVersion();
            }

            // The file is written after the transaction is disposed. The returned name is relative
            // to the VM image directory, which is the directory the import side resolves DbDump
            // entries against.
            using (var sw = new StreamWriter(Path.Combine(files.BaseFullPath, "cmdb.xml")))
            {
                sw.WriteLine(configFile);
            }

            return "cmdb.xml";
        }

        /// <summary>
        /// Write to the manifest file from the directory contents.
        /// </summary>
        /// <param name="files"></param>
        /// <returns></returns>
        private string WriteManifest(DirectoryContents files, string cmdbFiles, int dbVersion)
        {
            // Id and ImageId are the universal identifiers, which import copies back into the
            // merged template and image. Images lists the VM image paths in their current order,
            // and Version is fixed at 1.
            var manifest = new TemplateManifest()
            {
                DbDumps = new CmdbDump()
                {
                    DbDump = new string[] { cmdbFiles },
                    Version = dbVersion,
                },
                Id = this.Template.UniversalIdentifier.ToString(),  //Universalid
                ImageId = this.Image.UniversalIdentifier.ToString(),   //Universalid
                Images = new TemplateImage()
                {
                    Image = files.RelativeFilePathList,
                    Type = VMOperationUtil.GetOperationType(Template).ToString(),

                },
                Version = 1,      // from Scenario Class
            };

            var manifestWriter = new TemplateManifestWriter(manifest);
            // Uses the import part's constant so both sides agree on the manifest file name.
            var path = ReadyToImportTemplate.OUTPUT_MANIFEST_FILENAME;
            using (var ns = File.Create(Path.Combine(files.BaseFullPath, path)))
            {
                manifestWriter.Write(ns);
            }

            return path;
        }
        #endregion
    }
}
