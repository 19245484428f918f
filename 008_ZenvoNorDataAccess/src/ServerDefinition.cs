/*
 * Looks up server definitions in the configuration database by server group, by scenario and
 * phase, by machine, by identifier, by host name, or through an IP address definition. Every
 * method follows one pattern: a delegate passed to TryInvoke checks the arguments, opens a
 * transaction from Cmdb.Default, gets the ServerDefinition DAO from it, and then either copies the
 * DAO's results into a new ServerDefinitionCollection or keeps the single record it reads. The
 * transaction is disposed before the delegate returns. The Object result is cast back with as, so
 * anything not of the expected type reaches the caller as null.
 */
using System;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ConfigurationManagement = ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// Types named ServerDefinition exist both in Model and in ConfigurationManagement.Dao, so each
    /// reference is qualified to pick either the model or the DAO.
    /// </summary>
    public class ServerDefinition :
        DataAccessBase<Model.ServerDefinition, Model.ServerDefinitionCollection>
    {
        #region operator
        public static Model.ServerDefinitionCollection Enumerate(Model.ServerGroup serverGroup)
        {
            // The argument checks sit inside the delegate, so their exceptions are raised within
            // TryInvoke and not before it is called.
            Object result =
                TryInvoke(delegate()
                    {
                        if (serverGroup == null)
                        {
                            throw new ArgumentNullException("serverGroup");
                        }

                        Model.ServerDefinitionCollection collection =
                            new Model.ServerDefinitionCollection();
                        // The DAO is taken from this transaction and enumerated inside the using
                        // block, so the copy into collection is complete before the transaction is
                        // disposed.
                        using (ConfigurationManagement.Transaction transaction =
                            ConfigurationManagement.Cmdb.Default.GetTransaction())
                        {
                            ConfigurationManagement.Dao.ServerDefinition dao =
                                transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                            foreach (Model.ServerDefinition info in
                                dao.Enumerate(serverGroup))
                            {
                                collection.Add(info);
                            }
                        }

                        return collection;
                    });
            return result as Model.ServerDefinitionCollection;
        }
        /// <summary>
        /// Follows the same flow as Enumerate(ServerGroup) but asks the DAO for EnumerateUnused;
        /// what counts as unused is decided by the DAO.
        /// </summary>
        public static Model.ServerDefinitionCollection EnumerateUnused(Model.ServerGroup serverGroup)
        {
            Object result =
                TryInvoke(delegate()
                {
                    if (serverGroup == null)
                    {
                        throw new ArgumentNullException("serverGroup");
                    }

                    Model.ServerDefinitionCollection collection =
                        new Model.ServerDefinitionCollection();
                    using (ConfigurationManagement.Transaction transaction =
                        ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.ServerDefinition dao =
                            transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                        foreach (Model.ServerDefinition info in
                            dao.EnumerateUnused(serverGroup))
                        {
                            collection.Add(info);
                        }
                    }

                    return collection;
                });
            return result as Model.ServerDefinitionCollection;
        }
        /// <summary>
        /// Only scenario is checked; point is passed through as given, so a null point reaches
        /// dao.Enumerate unchanged.
        /// </summary>
        public static Model.ServerDefinitionCollection Enumerate(Model.Scenario scenario, ScenarioPoint point)
        {
            Object result =
                TryInvoke(delegate()
                {
                    if (scenario == null)
                    {
                        throw new ArgumentNullException("scenario");
                    }

                    Model.ServerDefinitionCollection collection =
                        new Model.ServerDefinitionCollection();
                    using (ConfigurationManagement.Transaction transaction =
                        ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.ServerDefinition dao =
                            transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                        foreach (Model.ServerDefinition info in
                            dao.Enumerate(scenario, point))
                        {
                            collection.Add(info);
                        }
                    }

                    return collection;
                });
            return result as Model.ServerDefinitionCollection;

        }
        public static Model.ServerDefinition Read(Guid id)
        {
            Object result =
                TryInvoke(delegate()
                {
                    // An empty Guid is rejected with ArgumentNullException naming id, the same
                    // exception type the reference-typed overloads use for null.
                    if (id == Guid.Empty)
                    {
                        throw new ArgumentNullException("id");
                    }

                    Model.ServerDefinition def;
                    using (ConfigurationManagement.Transaction transaction =
                        ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.ServerDefinition dao =
                            transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                        // No check follows the read, so whatever the DAO returns for an unknown id
                        // reaches the caller.
                        def = dao.Read(id);
                    }

                    return def;
                });
            return result as Model.ServerDefinition;
        }
        public static Model.ServerDefinition Read(Model.Machine machine)
        {
            Object result =
                TryInvoke(delegate()
                {
                    // Only the machine reference is checked here; unlike the scenario image
                    // lookups, its Identifier is not tested against Guid.Empty.
                    if (machine == null)
                    {
                        throw new ArgumentNullException("machine");
                    }

                    Model.ServerDefinition def;
                    using (ConfigurationManagement.Transaction transaction =
                        ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.ServerDefinition dao =
                            transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                        def = dao.Read(machine);
                    }

                    return def;
                });
            return result as Model.ServerDefinition;
        }
        public static Model.ServerDefinitionCollection Enumerate(Model.ServerGroup serverGroup, string hostName)
        {
            Object result =
                TryInvoke(delegate()
                {
                    if (serverGroup == null)
                    {
                        throw new ArgumentNullException("serverGroup");
                    }
                    // Both a null and an empty host name throw ArgumentNullException; a
                    // whitespace-only name such as " " passes this check and goes on to dao.Find.
                    if (String.IsNullOrEmpty(hostName) == true)
                    {
                        throw new ArgumentNullException("hostName");
                    }

                    Model.ServerDefinitionCollection collection =
                        new Model.ServerDefinitionCollection();
                    using (ConfigurationManagement.Transaction transaction =
                        ConfigurationManagement.Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.ServerDefinition dao =
                            transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                        // The results of Find are collected in the same way as the enumerations,
                        // so the caller gets a collection, which is empty when Find yields
                        // nothing.
                        foreach (Model.ServerDefinition info in
                            dao.Find(serverGroup, hostName))
                        {
                            collection.Add(info);
                        }
                    }

                    return collection;
                });
            return result as Model.ServerDefinitionCollection;
        }

        public static Model.ServerDefinition Read(Model.IpAddressDefinition ipAddressDefinition)
        {
            Object result = TryInvoke(delegate()
            {
                if (ipAddressDefinition == null)
                {
                    throw new ArgumentNullException("ipAddressDefinition");
                }
                // The definition's own Identifier must be set, even though the lookup below uses a
                // different field of it.
                if (ipAddressDefinition.Identifier == Guid.Empty)
                {
                    throw new ArgumentException(
                        String.Format(null, Resource.NOT_APPOINT_IDENTIFIER,
                            "ipAddressDefinition.Identifier"));
                }

                // Initialised to null and assigned inside the using block so that the value
                // outlives the transaction.
                Model.ServerDefinition serverDef = null;
                using (ConfigurationManagement.Transaction trans =
                    ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    ConfigurationManagement.Dao.ServerDefinition dao =
                        trans.GetDao<ConfigurationManagement.Dao.ServerDefinition>();

                    // The server definition is read by the IP address definition's
                    // ServerDefinitionId, which is not checked for Guid.Empty here, so an unset
                    // link goes straight to dao.Read.
                    serverDef = dao.Read(ipAddressDefinition.ServerDefinitionId);
                }
                return serverDef;
            }
            );
            return result as Model.ServerDefinition;
        }
        #endregion
    }
}
