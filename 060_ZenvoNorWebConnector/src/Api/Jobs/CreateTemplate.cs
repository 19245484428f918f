/*
 * Creates a template from a master VM and submits the work as a job through Client. ExecuteJob
 * checks and validates the request, maps its Type text to a ScenarioType flag combination, and
 * resolves the master VM, the VM server (named in the request or taken from where the master VM
 * runs), that server's manager and an optional datastore. The small Get helpers then pick each
 * type-dependent argument. The bare Template value means full clone, which turns off image and VM
 * mode, while snapshot and fixed replica apply only to diff clones. CreateTemplate2 overrides
 * GetProfile so that a profile always exists and carries the request's custom properties.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Common.v20140410;
using ZenvoNor.WebConnector.Models.Requests.v20140410;
using ZenvoNor.WebConnector.Models.Validator;
using System;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    /// <summary>
    /// テンプレートを作成する操作を表す。
    /// </summary>
    [SupportedVersion(ApiVersion.v20121020, ApiVersion.v20131013)]
    internal class CreateTemplate : ExecuteJobOperationBase
    {
        /// <summary>
        /// Each template kind is a different flag combination. Full clone is the bare Template
        /// flag, and GetImage and GetEnableVMMode compare against that exact value.
        /// </summary>
        private const ScenarioType FullCloneTemplateType = ScenarioType.Template;
        private const ScenarioType DiffCloneTemplateType = ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone;
        private const ScenarioType DiskCloneTemplateType = ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.FullClone;
        private const string DefaultImageName = "Image";
        #region request body

        /// <summary>
        /// Web API要求オブジェクトを取得または設定する。
        /// </summary>
        public Models.Requests.v20140410.CreateTemplate Request
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// <see cref="CreateTemplate"/>オブジェクトを初期化する。
        /// </summary>
        public CreateTemplate(Models.Requests.v20140410.CreateTemplate req)
        {
            Request = req;
        }

        private ScenarioType GetTemplateType()
        {
            // Matching ignores case, so "DiffClone" and "diffclone" both give
            // DiffCloneTemplateType. Any other text raises HttpInvalidTemplateTypeException with
            // the request's original spelling.
            string type = Request.Type.ToLower();
            if (type == "diffclone")
            {
                return DiffCloneTemplateType;
            }
            else if (type == "fullclone")
            {
                return FullCloneTemplateType;
            }
            else if (type == "diskclone")
            {
                return DiskCloneTemplateType;
            }
            else
            {
                throw new HttpInvalidTemplateTypeException(Request.Type);
            }
        }
        private string GetImage(ScenarioType templateType)
        {
            // A full-clone template gets no image name. For diff and disk clones, a blank Image
            // falls back to DefaultImageName.
            if (templateType == ScenarioType.Template) { return null; }

            if (Request.Image.IsBlank())
            {
                return DefaultImageName;
            }
            else
            {
                return Request.Image;
            }
        }
        private Machine GetVMServer(Machine masterVM)
        {
            // A named HostSystem is resolved through the host designator lookup. Without one, the
            // server is the one that hosts the master VM, with the master VM converted to the CMDB
            // model for the query and the answer converted back.
            if (Request.HostSystem.IsNotBlank())
            {
                var hostLogic = LogicFactory.Get<IHostLogic>();
                return hostLogic.GetVMServerByHostDesignator(Request.HostSystem).Machine;
            }
            else
            {
                Logger.Info("VM server not specified. Use master VM location instead.");

                var vmsLogic = LogicFactory.Get<IVmsLogic>();
                return vmsLogic.GetVMServer(masterVM.ToCmdbModel()).ToUcModel();
            }
        }
        private string GetSnapshot(ScenarioType templateType, Machine masterVM, Machine vms)
        {
            // A snapshot is needed only for a diff clone on a server that is not KVM. In every
            // other case null is passed to Client.
            if (templateType != DiffCloneTemplateType) { return null; }

            if (vms.IsKvm()) { return null; }

            // Here Snapshot must not be blank. The lookup by name on the master VM runs before the
            // request's name is returned, and the object it returns is not kept.
            Models.Validator.BaseValidator.ValidateNotBlank(Request.Snapshot, "Snapshot");

            var snapshotLogic = LogicFactory.Get<ISnapshotLogic>();
            snapshotLogic.GetSnapshotByName(masterVM, Request.Snapshot);

            return Request.Snapshot;
        }
        private bool GetFixedReplica(ScenarioType templateType)
        {
            // The request's FixedReplica counts only for diff clones; full and disk clones always
            // send false.
            if (templateType != DiffCloneTemplateType) { return false; }

            return Request.FixedReplica;
        }
        /// <summary>
        /// This is virtual so that CreateTemplate2 can build on it. Here a missing HostProfile
        /// gives a null profile, and templateType is not consulted.
        /// </summary>
        internal virtual CustomProfile GetProfile(ScenarioType templateType)
        {
            if (Request.HostProfile == null) { return null; }

            var profileLogic = LogicFactory.Get<IProfileLogic>();
            return profileLogic.CreateTemplateProfileFromWebModel(Request.HostProfile);
        }
        private bool GetEnableVMMode(ScenarioType templateType)
        {
            // As with the image, VM mode is forced off for full clones and taken from the request
            // otherwise.
            if (templateType == ScenarioType.Template) { return false; }
            return Request.EnableVMMode;
        }

        protected override string ExecuteJob()
        {
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }
            CreateTemplateValidator.Validate(Request);

            var templateType = GetTemplateType();
            var hostLogic = LogicFactory.Get<IHostLogic>();
            var masterVM = hostLogic.GetVMByHostDesignator(Request.MasterVM).Machine;
            var vms = GetVMServer(masterVM);
            var managerLogic = LogicFactory.Get<IManagerLogic>();
            var manager = managerLogic.GetVMServerManagerByVMServer(vms);
            // Guid.Empty is sent when the request names no datastore. Otherwise the datastore is
            // looked up by name on the resolved VM server.
            var datastoreId = Guid.Empty;
            if (Request.Datastore.IsNotBlank())
            {
                datastoreId = LogicFactory.Get<IDatastoreLogic>().GetDatastore(vms, Request.Datastore).Identifier;
            }

            var template = new Scenario
            {
                Name = Request.Name,
                Type = templateType,
                Cost = Request.Cost,
            };
            Logger.Info("Template = {0} ({1}), MasterVM = {2}, VMServer = {3}", template.Name, templateType, masterVM.Name, vms.Name);

            // Arguments are evaluated left to right, so the profile is built before the snapshot
            // lookup runs. A null manager is sent as Guid.Empty, and the job id string from Client
            // is the operation's result.
            return Client.CreateTemplate(template, GetProfile(templateType), masterVM,
                manager == null ? Guid.Empty : manager.Identifier, datastoreId,
                GetSnapshot(templateType, masterVM, vms), GetImage(templateType),
                GetFixedReplica(templateType), GetEnableVMMode(templateType), null);
        }
}

    /// <summary>
    /// テンプレートを作成する操作を表す。
    /// </summary>
    [SupportedVersion(ApiVersion.v20140410, ApiVersion.v20160708)]
    internal class CreateTemplate2 : CreateTemplate
    {
        public CreateTemplate2(Models.Requests.v20140410.CreateTemplate req)
            : base(req)
        {
        }

        /// <summary>
        /// The profile starts from the base result, or from a new empty CustomProfile when the
        /// request has no HostProfile, so Request.Properties are always applied. They are applied
        /// as Scenario properties with Guid.Empty as the element id.
        /// </summary>
        internal override CustomProfile GetProfile(ScenarioType templateType)
        {
            var profileLogic = LogicFactory.Get<IProfileLogic>();
            var profile = base.GetProfile(templateType);
            if (profile == null)
            {
                profile = new CustomProfile();
            }
            profileLogic.UpdateCustomProperties(profile, Guid.Empty, ElementType.Scenario, Request.Properties);
            return profile;
        }
    }
}
