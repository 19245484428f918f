/*
 * Imports a virtual machine from an uploaded file set into a group as a new host and starts the
 * import job. ExecuteJob validates and logs the request, then resolves the file directory, the
 * group, an optional resource pool, the VM server and the datastore. It asks the import logic for
 * a format, keeps only the files that format uses, and builds a machine profile, host profile, IP
 * address definitions and a host definition before calling Client.ImportVirtualMachineToGroup. The
 * virtual hooks let subclasses change single steps: ImportHost2 adds custom properties to the
 * machine profile and takes OS information from the requested host profile.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Requests.v20140410;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    /// <summary>
    /// ホストをインポートする操作を表す。
    /// </summary>
    [SupportedVersion(ApiVersion.v20130406, ApiVersion.v20131013)]
    internal class ImportHost : ExecuteJobOperationBase
    {
        #region request body

        public Models.Requests.v20151201.ImportHost Request
        {
            get;
            set;
        }

        #endregion


        public ImportHost(Models.Requests.v20151201.ImportHost req)
        {
            Request = req;
        }
        protected override string ExecuteJob()
        {
            if (Request == null) { throw new HttpBadRequestException("Missing request body."); }

            ImportHostValidator.Validate(Request);

            var loggerLogic = LogicFactory.Get<ILoggerLogic>();
            Logger.Info("Type = {0}", Request.Type);
            Logger.Info("FileID = {0}", Request.FileID);
            Logger.Info("Group = {0}", Request.Group);
            Logger.Info("HostName = {0}", Request.HostName);
            Logger.Info("VMName = {0}", Request.VMName);
            Logger.Info("ResourcePool = {0}", Request.ResourcePool);
            Logger.Info("HostSystem = {0}", Request.HostSystem);
            Logger.Info("Datastore = {0}", Request.Datastore);
            loggerLogic.LogSoftwares(Request.Softwares);

            var hostLogic = LogicFactory.Get<IHostLogic>();
            var groupLogic = LogicFactory.Get<IGroupLogic>();
            var resourcePoolLogic = LogicFactory.Get<IResourcePoolLogic>();
            var profileLogic = LogicFactory.Get<IProfileLogic>();
            var fileLogic = LogicFactory.Get<IFileLogic>();
            var importExportLogic = LogicFactory.Get<IImportExportLogic>();

            // The file id is checked before its directory is listed. An upload with no files
            // raises HttpFileNotFoundException before any group or server lookup.
            fileLogic.ValidateFileId(Request.FileID);
            var files = fileLogic.GetDirectoryContents(Request.FileID);
            if (files.RelativeFilePathList.IsEmpty())
            {
                throw new HttpFileNotFoundException(Request.FileID);
            }

            var group = groupLogic.GetVMGroup(Request.Group);
            // Guid.Empty is sent when no resource pool is named. A named pool is looked up inside
            // the resolved group.
            Guid resourcePoolId = Guid.Empty;
            if (Request.ResourcePool.IsNotBlank())
            {
                resourcePoolId = resourcePoolLogic.GetResourcePoolId(group, Request.ResourcePool);
            }
            // A null server or datastore means automatic selection, as the log lines say. Each
            // becomes Guid.Empty in the import call.
            var vms = GetVMServer();
            var datastore = GetDatastore(vms);
            LogVMServer(vms);
            LogDatastore(datastore);

            // The format is chosen from the group, the server, the files, the path built by
            // joining Group and HostName, the requested Type and the pool id.
            var format = importExportLogic.GetVirtualMachineImportFormat(group, vms, files, PathUtils.Join(Request.Group, Request.HostName), Request.Type, resourcePoolId);
            string[] ignoredfiles;
            // The file list is replaced by only the files the format uses, and the rest come back
            // in ignoredfiles for logging. If nothing remains, the same not-found error is raised
            // below as for an empty upload.
            files = importExportLogic.FilterDirectoryContents(files, format, out ignoredfiles);
            Logger.Info("Import Directory: {0}", files.BaseFullPath);
            foreach (var relpath in files.RelativeFilePathList)
            {
                Logger.Info("  Import File: {0}", relpath);
            }
            foreach (var relpath in ignoredfiles)
            {
                Logger.Info("  Ignored File: {0}", relpath);
            }
            if (files.RelativeFilePathList.IsEmpty())
            {
                throw new HttpFileNotFoundException(Request.FileID);
            }

            // OS information is fetched before validation because the host profile is checked
            // against its OsType.
            var osInfo = GetOsNameInfo(group);
            var softwares = GetSoftwares();
            Models.Validator.HostProfileValidator.Validate(Request.HostProfile, osInfo.OsType);
            // The same dictionary instance goes to both CreateHostProfileFromWebModel and
            // CreateHostDefinition, so any entries added while building the host profile reach the
            // host definition.
            var specificReserved = new Dictionary<string, bool>();
            var baseMachineProfile = CreateMachineProfile(group, files, format);
            var hostProfile = profileLogic.CreateHostProfileFromWebModel(Request.HostProfile, Request.NetworkProfiles, osInfo, specificReserved, MinSupportedApiVersion);
            var ipAddressDefinitions = profileLogic.CreateIPAddressDefinitionsFromWebModel(Request.NetworkProfiles, MinSupportedApiVersion);
            var definition = hostLogic.CreateHostDefinition(Request.HostName, Request.Group, group, baseMachineProfile, hostProfile, ipAddressDefinitions, specificReserved);
            // In this class and in ImportHost2, GetSoftwares returns null and SetSoftwares does
            // nothing, so this step leaves the definition unchanged.
            SetSoftwares(definition, softwares);

            var prototype = new Machine();
            // The new VM is named VMName when given; otherwise it takes the host name.
            if (Request.VMName.IsNotBlank())
            {
                prototype.Name = Request.VMName;
            }
            else
            {
                prototype.Name = Request.HostName;
            }

            // Only the new host definition's identifier is sent, and the returned job id is the
            // operation's result.
            var jobId = Client.ImportVirtualMachineToGroup(
                prototype,
                group.Identifier,
                vms == null ? Guid.Empty : vms.Identifier,
                datastore == null ? Guid.Empty : datastore.Identifier,
                new Guid[] { definition.Identifier },
                resourcePoolId,
                files,
                null,
                format.Type,
                null
                );
            return jobId;
        }
        /// <summary>
        /// Builds the machine profile from the request's machine and network profiles together with
        /// the uploaded files and the chosen format. It is virtual so that ImportHost2 can add
        /// custom properties.
        /// </summary>
        internal virtual MachineProfile CreateMachineProfile(ServerGroup g, DirectoryContents files, VirtualMachineFormat format)
        {
            var importExportLogic = LogicFactory.Get<IImportExportLogic>();
            return importExportLogic.CreateMachineProfileFromWebModelAndOvfFile(g, Request.MachineProfile, Request.NetworkProfiles, Request.FileID, files, format);
        }

        private Machine GetVMServer()
        {
            // A blank HostSystem returns null, which later means automatic server selection.
            if (Request.HostSystem.IsBlank()) { return null; }

            var vmsLogic = LogicFactory.Get<IVmsLogic>();
            return vmsLogic.GetVMServer(Request.HostSystem);
        }
        private DiskPartition GetDatastore(Machine vms)
        {
            // Without a server, the datastore is looked up by name alone; with one, only among
            // that server's datastores. Both results are converted to the model Client uses.
            if (Request.Datastore.IsBlank()) { return null; }

            var datastoreLogic = LogicFactory.Get<IDatastoreLogic>();
            if (vms == null)
            {
                return datastoreLogic.GetDatastore(Request.Datastore).ToUcModel();
            }
            else
            {
                return datastoreLogic.GetDatastore(vms, Request.Datastore).ToUcModel();
            }
        }

        /// <summary>
        /// A hook for software entries. Here there are none, and SetSoftwares below is its matching
        /// no-op.
        /// </summary>
        internal virtual IEnumerable<Models.ScenarioModels> GetSoftwares()
        {
            return null;
        }

        internal virtual void SetSoftwares(ServerDefinition host, IEnumerable<Models.ScenarioModels> softwares)
        {
        }
        /// <summary>
        /// Log the chosen server and datastore, or "auto select" when the request left them to the
        /// system.
        /// </summary>
        internal void LogVMServer(Machine vms)
        {
            if (vms == null)
            {
                Logger.Info("  VM server: auto select");
                return;
            }
            Logger.Info("  VM server: {0} ({1})", vms.Name, vms.Identifier);
        }

        internal void LogDatastore(DiskPartition vmfs)
        {
            if (vmfs == null)
            {
                Logger.Info("  Datastore: auto select");
                return;
            }
            Logger.Info("  Datastore: {0} ({1}), Usage={2}/{3}", vmfs.Name, vmfs.Identifier, vmfs.Usage, vmfs.Size);
        }
        /// <summary>
        /// In the base class, only the OS type is filled in, taken from the target group.
        /// </summary>
        internal virtual OsNameInformation GetOsNameInfo(ServerGroup group)
        {
            var info = new OsNameInformation()
            {
                OsType = group.OperatingSystemType
            };
            return info;
        }
    }

    /// <summary>
    /// ホストをインポートする操作を表す。
    /// </summary>
    [SupportedVersion(ApiVersion.v20140410, ApiVersion.v20141225)]
    internal class ImportHost2 : ImportHost
    {
        public ImportHost2(Models.Requests.v20151201.ImportHost req)
            : base(req)
        {
        }
        /// <summary>
        /// Builds on the base machine profile and then applies the request's MachineProfile custom
        /// properties, using Guid.Empty as the element id.
        /// </summary>
        internal override MachineProfile CreateMachineProfile(ServerGroup g, DirectoryContents files, VirtualMachineFormat format)
        {
            var profileLogic = LogicFactory.Get<IProfileLogic>();
            var baseMachineProfile = base.CreateMachineProfile(g, files, format);
            profileLogic.UpdateCustomProperties(baseMachineProfile, Guid.Empty, ElementType.MachineProfile, Request.MachineProfile);
            return baseMachineProfile;
        }
        /// <summary>
        /// OS information comes from the requested host profile together with the group, with null
        /// as the second argument.
        /// </summary>
        internal override OsNameInformation GetOsNameInfo(ServerGroup group)
        {
            var profileLogic = LogicFactory.Get<IProfileLogic>();
            return profileLogic.GetOsNameInfo(Request.HostProfile, null, group);
        }
    }
}
