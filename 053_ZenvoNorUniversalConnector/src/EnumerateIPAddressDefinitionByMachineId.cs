using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Acquisition of machine identifier associated with the IPAddress definition list sequence object.
    /// </summary>
    internal class EnumerateIPAddressDefinitionByMachineId : OperationContract<IEnumerable<IpAddressDefinition>>
    {
        /// <summary>
        /// API authority level.
        /// </summary>
        protected override UserAccountType Authority
        {
            // Read-only query, so Monitor authority is enough.
            get { return UserAccountType.Monitor; }
        }

        #region Parameter Define
        private const string machineIdKey = "machineId";
        #endregion

        #region ProcessingParameter
        private Guid machineId = Guid.Empty;    //machine identifier
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="machineId">machine identifier</param>
        public EnumerateIPAddressDefinitionByMachineId(Guid machineId)
        {
            // The value is stored both in ParameterList and in the field; InvokeImpl reads only
            // the field.
            ParameterList[machineIdKey] = machineId;
            this.machineId = machineId;
        }

        /// <summary>
        /// Acquisition of machine identifier associated with the IPAddress definition list.
        /// </summary>
        /// <returns>List of IPAddressDefinition</returns>
        protected override IEnumerable<IpAddressDefinition> InvokeImpl()
        {
            List<IpAddressDefinition> definitionList = new List<IpAddressDefinition>();

            using (Transaction cmdbTrans = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Machine machineDao = cmdbTrans.GetDao<ConfigurationManagement.Dao.Machine>();
                ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = cmdbTrans.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                ConfigurationManagement.Dao.IpAddressDefinition ipAddressDefinitionDao = cmdbTrans.GetDao<ConfigurationManagement.Dao.IpAddressDefinition>();
                ConfigurationManagement.Dao.BatchCollector batchCollectorDao = cmdbTrans.GetDao<ConfigurationManagement.Dao.BatchCollector>();  //Dao for collection.Being to use the Dao of end-to-end can be divided into batch.
                ConfigurationManagement.Dao.IpAddressPool ipAddressPoolDao = cmdbTrans.GetDao<ConfigurationManagement.Dao.IpAddressPool>();
                ConfigurationManagement.Dao.Network networkDao = cmdbTrans.GetDao<ConfigurationManagement.Dao.Network>();

                // An unknown machine, or one without a server definition, throws instead of
                // returning an empty list.
                Machine machine = machineDao.Read(machineId);
                if (machine == null)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerNotFound));
                }
                ServerDefinition serverDefinition = serverDefinitionDao.Read(machine);
                if (serverDefinition == null)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerDefinitionNotFound));
                }

                //Dictionary of the identifier management IP address definition table of the monitor.
                Dictionary<Guid, IpAddressDefinition> dic = new Dictionary<Guid, IpAddressDefinition>();
                foreach (IpAddressDefinition ipDef in ipAddressDefinitionDao.Enumerate(serverDefinition))
                {
                    // Assigning by indexer means a repeated identifier overwrites the earlier
                    // entry instead of throwing.
                    dic[ipDef.Identifier] = ipDef;
                }

                //When Dictionary information is not accumulated, return to empty list.
                if (dic == null || dic.Count <= 0)
                {
                    // A definition with no IP address definitions returns an empty list without
                    // querying the public IP map.
                    return definitionList;
                }

                //Acquiring the Public IP.
                //ServerDefinition.Identifier,<IP address Public IP>
                Dictionary<Guid, Dictionary<String, String>> dicPublicIP = new Dictionary<Guid, Dictionary<String, String>>();
                dicPublicIP = batchCollectorDao.GetPublicIPAddress();
                //ServerDefinition.Identifier,[ IP address ]Public IP
                //The only one in the server definition Identifier2 him differences identifier adapter IP 2 units under no joining.
                Dictionary<String, String> dicip = new Dictionary<String, String>();
                // A server definition with no entry keeps the empty inner map, so no public IP is
                // attached.
                if (dicPublicIP.ContainsKey(serverDefinition.Identifier))
                {
                    dicip = dicPublicIP[serverDefinition.Identifier];
                }
                //IpAddressDefinition.Identifier,Public IP
                Dictionary<Guid, String> definitionPublicIPList = new Dictionary<Guid, String>();
                foreach (IpAddressDefinition ipDef in dic.Values)
                {
                    // The match uses the IPAddress ToString form, so both sides must use the same
                    // text format.
                    if (dicip.ContainsKey(ipDef.IpAddress.ToString()))
                    { 
                        definitionPublicIPList[ipDef.Identifier] = dicip[ipDef.IpAddress.ToString()];
                    }
                }

                //IP address space management information, respectively by acquisition of network management information
                foreach (Guid identifier in dic.Keys)
                {
                    //Add Public IP Address information
                    if (definitionPublicIPList.ContainsKey(identifier))
                    {
                        // The public address is added under the "publicip" key only when a match
                        // was found.
                        dic[identifier].ExtendedParameters["publicip"] = definitionPublicIPList[identifier];
                    }

                    //IP address space management information acquisition
                    if (dic.ContainsKey(identifier) && dic[identifier].IpAddressPoolId != Guid.Empty)
                    {
                        // A missing pool or network simply leaves out the "network" entry; the
                        // definition is still returned.
                        IpAddressPool ipAddressPool = ipAddressPoolDao.Read(dic[identifier].IpAddressPoolId);
                        if (ipAddressPool != null)
                        {
                            Network network = networkDao.Read(ipAddressPool.NetworkId);
                            if (network != null)
                            {
                                dic[identifier].ExtendedParameters["network"] = network.Name;
                            }
                        }
                    }
                    // Every definition is returned, in dictionary enumeration order, whether or
                    // not any extra fields were added.
                    definitionList.Add(dic[identifier]);
                }
            }
            return definitionList;
        }
    }
}
