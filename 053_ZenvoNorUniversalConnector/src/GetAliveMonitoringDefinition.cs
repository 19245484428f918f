using System;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// [API-038]Get alive monitoring definition
    /// </summary>
    internal class GetAliveMonitoringDefinition : OperationContract<AliveMonitoringDefinition>
    {
        /// <summary>
        /// Resource key resolved through GetLocalizedMessage when the target is not found.
        /// </summary>
        private const string ArgumentExceptionMessageSpecifyNotFoundKey = "ArgumentExceptionMessageSpecifyNotFound";

        /// <summary>
        /// Target ID parameter key
        /// </summary>
        private const string TARGETID_PARAM_KEY = "targetId";

        /// <summary>
        /// Target model ID
        /// </summary>
        private Guid modelId;

        /// <summary>
        /// Performer authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="targetId">Target ID</param>
        /// <param name="modelId">Model ID</param>
        public GetAliveMonitoringDefinition(Guid targetId, Guid modelId)
        {
            ParameterList[TARGETID_PARAM_KEY] = targetId;
            // Kept out of ParameterList, so ValidateParameter never checks it; Guid.Empty means no
            // shared-label lookup.
            this.modelId = modelId;
        }

        /// <summary>
        /// Check input parameter value.
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // Check Monitoring for parameter
            Guid targetId = (Guid)this.ParameterList[TARGETID_PARAM_KEY];
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.ServerGroup srvGrpDao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                ZenvoNor.ConfigurationManagement.Dao.ServerDefinition srvDefDao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();

                // The target must exist as either a server group or a server definition; otherwise
                // the call fails before InvokeImpl runs.
                if (srvGrpDao.Read(targetId) == null && srvDefDao.Read(targetId) == null)
                    throw new ArgumentException(String.Format(this.GetLocalizedMessage(ArgumentExceptionMessageSpecifyNotFoundKey), TARGETID_PARAM_KEY));
            }
        }

        /// <summary>
        /// Executes implementation of the derived class. It is called inside a transaction.
        /// </summary>
        /// <returns>Return value</returns>
        protected override AliveMonitoringDefinition InvokeImpl()
        {
            AliveMonitoringDefinition ret = null;

            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.AliveMonitoringDefinition amDefDao = tran.GetDao<Dao.AliveMonitoringDefinition>();
                ZenvoNor.ConfigurationManagement.Dao.ServerDefinition srvDefDao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
                ZenvoNor.ConfigurationManagement.Dao.ServerGroup srvGrpDao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();

                ServerGroupType srvGrpType = ServerGroupType.Unknown;

                //Read server definition host's model type
                ServerDefinition host = srvDefDao.Read((Guid)this.ParameterList[TARGETID_PARAM_KEY]);
                // A server definition is tried first; when it resolves to Unknown, the ID is read
                // again as a server group.
                srvGrpType = this.getModelType(host, srvGrpDao);

                //Read server group host's model type
                if (srvGrpType == ServerGroupType.Unknown)
                    srvGrpType = this.getModelType(srvGrpDao.Read((Guid)this.ParameterList[TARGETID_PARAM_KEY]), srvGrpDao);

                // A type switched off in the registry returns a stub with both flags false, and
                // stored definitions are not read.
                if (!this.isSupportedModelType(srvGrpType))
                    return new AliveMonitoringDefinition() { TargetId = (Guid)this.ParameterList[TARGETID_PARAM_KEY], DisplayEnable = false, EnableDefinition = false };

                // A definition stored directly on the target counts as enabled; any inherited
                // definition below is returned with EnableDefinition false.
                ret = amDefDao.ReadByTargetId((Guid)this.ParameterList[TARGETID_PARAM_KEY]);
                if (ret == null)
                {
                    if (host != null)
                    {
                        //Read Group level Definition or Shared Target Label Definition
                        AliveMonitoringDefinition hostGrpLevelDefinition = amDefDao.ReadByTargetId(host.OwnerGroupId);
                        AliveMonitoringDefinition modelGrpDefinition = null;

                        //Read Shared Target Label Definition
                        if (this.modelId != Guid.Empty)
                            modelGrpDefinition = amDefDao.ReadByTargetId(this.modelId);

                        //Assign new object with existing content
                        if (modelGrpDefinition != null)
                            ret = modelGrpDefinition;
                        else if (hostGrpLevelDefinition != null)
                            ret = hostGrpLevelDefinition;
                    }
                    else
                    {
                        //If not server definition check if its a server group model
                        ServerGroup modelGrp = srvGrpDao.Read((Guid)this.ParameterList[TARGETID_PARAM_KEY]);

                        // Reached only when the target is a server group, because validation ruled
                        // out a missing target; only model-type groups inherit from their parent.
                        if (modelGrp.Type == ServerGroupType.PhysicalModel ||
                            modelGrp.Type == ServerGroupType.RootVmHostModel ||
                            modelGrp.Type == ServerGroupType.GuestVmModel)
                            ret = amDefDao.ReadByTargetId(modelGrp.ParentGroupId);
                    }

                    if (ret == null)
                        ret = new AliveMonitoringDefinition();

                    // An inherited definition is re-labeled with the requested target ID before it
                    // is returned.
                    ret.TargetId = (Guid)this.ParameterList[TARGETID_PARAM_KEY];
                    ret.EnableDefinition = false;
                }
                else
                    ret.EnableDefinition = true;
            }

            return ret;
        }

        /// <summary>
        /// Get host's model type
        /// </summary>
        /// <param name="host">Server definition object</param>
        /// <param name="serverGrpDao">DAO for server group</param>
        /// <returns>Return model type base on host group id</returns>
        private ServerGroupType getModelType(ServerDefinition host, ZenvoNor.ConfigurationManagement.Dao.ServerGroup serverGrpDao)
        {
            ServerGroupType type = ServerGroupType.Unknown;
            if (host != null)
            {
                // A running group decides the type directly; otherwise the type comes from the
                // owner group.
                if (host.RunningGroupId != Guid.Empty)
                {
                    type = serverGrpDao.Read(host.RunningGroupId).Type;
                }
                else
                {
                    ServerGroup srvGrp = serverGrpDao.Read(host.OwnerGroupId);
                    type = this.getModelType(srvGrp, serverGrpDao);
                }
            }

            return type;
        }

        /// <summary>
        /// Get server group model type
        /// </summary>
        /// <param name="srvGrp">Server group definition object</param>
        /// <param name="serverGrpDao">DAO for server group</param>
        /// <returns>Return model type base on server group id</returns>
        private ServerGroupType getModelType(ServerGroup srvGrp, ZenvoNor.ConfigurationManagement.Dao.ServerGroup serverGrpDao)
        {
            ServerGroupType type = ServerGroupType.Unknown;
            if (srvGrp != null)
            {
                // For a generic Model group, only the first subgroup's type is used; with no
                // subgroups, the result stays Unknown.
                if (srvGrp.Type == ServerGroupType.Model)
                {
                    ServerGroup subModelGrpDef = serverGrpDao.Enumerate(srvGrp).FirstOrDefault();
                    if (subModelGrpDef != null)
                        type = subModelGrpDef.Type;
                }
                else if (srvGrp.Type == ServerGroupType.PhysicalModel || srvGrp.Type == ServerGroupType.GuestVmModel || srvGrp.Type == ServerGroupType.RootVmHostModel)
                    type = srvGrp.Type;
            }

            return type;
        }


        /// <summary>
        /// Validate server monitoring type custom configuration by checking the registry
        /// entryValue 1 = Enable; 0 = Disable
        /// </summary>
        /// <param name="modelType">model type of server definition/group</param>
        /// <returns>true if target model type is not available in custom config and shouldn't be filtered; otherwise, false</returns>
        private bool isSupportedModelType(ServerGroupType modelType)
        {
            // Any registry or conversion failure falls through to true, so monitoring stays
            // visible when configuration cannot be read.
            try
            {
                using (Microsoft.Win32.RegistryKey regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\CALTETIX\PVM\AliveMonitor"))
                {
                    // A missing key counts as supported for every type.
                    if (((regkey == null)))
                        return true;

                    RegularAliveMonitoringConfiguration defaultConfig = new RegularAliveMonitoringConfiguration();
                    // When a value is absent, the class defaults from
                    // RegularAliveMonitoringConfiguration are used, so both APIs share the same
                    // defaults.
                    int aliveMonitorConfigValue = Convert.ToInt32(regkey.GetValue("EnableRegularAliveMonitor", (defaultConfig.EnableAliveMonitor ? 1 : 0)));
                    // With the global switch off, no model type is supported.
                    if (aliveMonitorConfigValue == 0)
                        return false;


                    switch (modelType)
                    {
                        case ServerGroupType.PhysicalModel:
                            {
                                return (0 != Convert.ToInt32(regkey.GetValue("MonitoringPhysical", (defaultConfig.MonitoringPhysical ? 1 : 0))));
                            }
                        case ServerGroupType.RootVmHostModel:
                            {
                                return (0 != Convert.ToInt32(regkey.GetValue("MonitoringVMServer", (defaultConfig.MonitoringVMServer ? 1 : 0))));
                            }
                        case ServerGroupType.GuestVmModel:
                            {
                                return (0 != Convert.ToInt32(regkey.GetValue("MonitoringVM", (defaultConfig.MonitoringVM ? 1 : 0))));
                            }
                        default:
                            {
                                return true;
                            }
                    }
                }

            }
            catch { }

            return true;
        }
    }
}
