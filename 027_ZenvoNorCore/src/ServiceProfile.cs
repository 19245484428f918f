using System;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// Service profiles of the data access layer: the escalation (002 Escalation) reads the
    /// profile of a machine's server definition for its owner's mail address. Written from that
    /// caller; the CMDB's ServiceProfile DAO does the reading.
    /// </summary>
    public class ServiceProfile :
        DataAccessBase<Model.ServiceProfile, Model.ServiceProfileCollection>
    {
        /// <summary>The service profile of the server definition, or null when it has none.</summary>
        public static Model.ServiceProfile GetServiceProfile(Model.ServerDefinition serverDefinition)
        {
            object result =
                TryInvoke(delegate()
                {
                    if (serverDefinition == null)
                    {
                        throw new ArgumentNullException("serverDefinition");
                    }

                    using (ConfigurationManagement.Transaction transaction =
                        ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        return transaction.GetDao<ConfigurationManagement.Dao.ServiceProfile>().Read(serverDefinition);
                    }
                });
            return result as Model.ServiceProfile;
        }
    }
}
