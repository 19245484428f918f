/*
 * Links policies in the configuration management database to objects migrated from the old
 * database, all inside one CMDB transaction. Execute first reads the CVT_ServerGroup rows that
 * name a policy and connects each matching logical policy to the server group with that row's
 * Identifier. It then connects the virtualization policy named by Resource.VMPolicyName to every
 * manager of type PvMW. GetPolicy supplies each policy as a one-item collection, or null when the
 * policy cannot be used.
 */
using System;
using System.Data.SqlClient;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using DaoPolicy = ZenvoNor.ConfigurationManagement.Dao.Policy;
using DaoManager = ZenvoNor.ConfigurationManagement.Dao.Manager;
using DaoServerGroup = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;

namespace ZenvoNor.CmdbConverter
{
    internal class PolicyConvert
    {
        /// <summary>
        /// The query skips rows without a PolicyName, so the cast to string below never meets
        /// DBNull for that column.
        /// </summary>
        private const string SelectServerGroup = "SELECT * FROM CVT_ServerGroup WHERE PolicyName IS NOT NULL";

        internal static void Execute(SqlConnection oldConn)
        {
            try
            {
                LogWriter.Start(Converter.GetMethodName(), "PolicyConvert.Execute start", LogLevel.Device);

                // All connections go through the same transaction, and Commit is reached only
                // after both passes finish. Any exception skips it and is rethrown as
                // DbConverterException.
                using(Transaction trans = Cmdb.Default.GetTransaction())
                {
                    DaoPolicy polDao = trans.GetDao<DaoPolicy>();
                    DaoServerGroup svDao = trans.GetDao<DaoServerGroup>();
                    DaoManager mgrDao = trans.GetDao<DaoManager>();

                    PolicyCollection policyList = null;
                    ServerGroup svGrp = null;

                    //---------------------------------------
                    // Connect Policy with ServerGroup.
                    SqlCommand cmd = new SqlCommand(SelectServerGroup, oldConn);
                    using(SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read() == true)
                        {
                            policyList = GetPolicy(polDao, (string)reader["PolicyName"], PolicyType.Logical);
                            // A name with no policy, or with a policy whose type is not Logical,
                            // leaves that server group unlinked without an error.
                            if (policyList != null)
                            {
                                // Identifier must be a GUID string; a malformed value throws and
                                // aborts the whole conversion.
                                svGrp = svDao.Read(new Guid((string)reader["Identifier"]));
                                polDao.Connect(svGrp, policyList);

                                LogWriter.Information(Converter.GetMethodName(),
                                    string.Format("Related Policy(PolicyName = {0}) with a ServerGroup",
                                        (string)reader["PolicyName"]));
                            }

                        }
                    }

                    //---------------------------------------
                    // Connect Policy with Manager.
                    policyList = GetPolicy(polDao, Resource.VMPolicyName, PolicyType.Virtualization);
                    // When the virtualization policy is missing or has another type, no manager is
                    // linked.
                    if (policyList != null)
                    {
                        foreach (Manager manager in mgrDao.Enumerate())
                        {
                            if (manager.Type == ManagerType.PvMW)
                            {
                                polDao.Connect(manager, policyList);

                                LogWriter.Information(Converter.GetMethodName(),
                                    string.Format("Related Policy(PolicyName = {0}) with a Manager",
                                        Resource.VMPolicyName));

                            }
                        }
                    }

                    trans.Commit();
                }



                LogWriter.End(Converter.GetMethodName(), LogLevel.Device);

            }
            catch(Exception ex)
            {
                throw new DbConverterException(Converter.GetMethodName(), ex.Message, ex);
            }

        }

        /// <summary>
        /// Returns null when no policy has the name or its type differs from getType. Otherwise it
        /// returns a collection holding just that policy, the form Connect takes.
        /// </summary>
        private static PolicyCollection GetPolicy(DaoPolicy policyDao, string policyName, PolicyType getType)
        {
            LogWriter.Start(Converter.GetMethodName(), policyName, LogLevel.Device);

            Policy policy = policyDao.GetPolicy(policyName);
            if (policy == null || policy.Type != getType)
            {
                return null;
            }

            PolicyCollection policyList = new PolicyCollection();
            policyList.Add(policy);

            LogWriter.End(Converter.GetMethodName(), LogLevel.Device);
            return policyList;

        }

    }
}
