/*
 * Identifies the monitored machine an event refers to and resolves it to the machine Guid held in
 * the configuration database. It holds up to four keys: a Guid, a UUID, a host name and an IP
 * address. The Guid getter tries them in that order and stores the first Guid it finds, so later
 * reads need no query. The three lookup methods each open their own Cmdb transaction. They give
 * back null when they cannot settle on exactly one machine, except that an ambiguous IP match
 * throws SysmonEventException, which the getter catches. LogMessage builds the short target text
 * used in log lines from the same fields.
 */
using System;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using System.Collections.Generic;
using System.Net;
namespace ZenvoNor.SystemMonitor
{
    /// <summary>
    /// EsmproTarget
    /// </summary>
    class EsmproTarget : ITargetIdentifier
    {
        /// <summary>
        /// the guid of machine.
        /// </summary>
        Guid guid;

        /// <summary>
        /// uuid of param.
        /// </summary>
        Guid uuid;

        /// <summary>
        /// hostname of param.
        /// </summary>
        String machineName;

        /// <summary>
        /// the ip of the machine.
        /// </summary>
        IPAddress ipAddress;

        /// <summary>
        /// machine name.
        /// </summary>
        public String MachineName
        {
            get { return machineName; }
            set { machineName = value; }
        }

        /// <summary>
        /// gets or sets machine ip address
        /// </summary>
        public IPAddress IPAddress
        {
            get { return ipAddress; }
            set { ipAddress = value; }
        }

        /// <summary>
        /// target log message
        /// </summary>
        public String LogMessage
        {
            get
            {
                // Chooses the first key present: the IP address, then a non-empty machine name,
                // then a non-empty UUID. It returns an empty string when none is set.
                string result = "";
                if(ipAddress != null && ipAddress != System.Net.IPAddress.None)
                {
                    result = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}", ipAddress.ToString());
                }
                else if(!string.IsNullOrEmpty(machineName))
                {
                    result = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}", machineName);
                }
                else if(uuid != System.Guid.Empty)
                {
                    result = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}", uuid.ToString());
                }
                
                return result;
            }
        }

        /// <summary>
        /// gets or sets the guid of machine.
        /// </summary>
        public Guid Guid
        {
            get
            {
                // Resolution is lazy. A non-empty guid is returned at once; otherwise the UUID, IP
                // and host-name lookups run in order, and the first machine found has its
                // Identifier stored in guid.
                Model.Machine machine = null;

                // Find By Guid
                if(guid != Guid.Empty)
                {
                   return guid;
                }

                // Find By UUID
                machine = GetGuidByUUID();
                if(machine != null)
                {
                    guid = machine.Identifier;
                    return guid;
                }

                // Find By IP address
                try
                {
                    // An ambiguous IP match throws instead of returning null. The catch returns
                    // guid, which is still Guid.Empty at this point, so the host-name lookup is
                    // not tried.
                    machine = GetGuidByIPAddress();
                }
                catch (SysmonEventException)
                {
                    return guid;
                }

                if(machine != null)
                {
                    guid = machine.Identifier;
                    return guid;
                }

                // Find By HostName
                machine = GetGuidByHostname();
                if(machine != null)
                {
                    guid = machine.Identifier;
                    return guid;
                }

                // Every lookup failed, so Guid.Empty is returned and nothing is cached. The next
                // read repeats all the database queries.
                return guid;
            }
            set
            {
                // The first non-empty value wins. Once guid is set, by this setter or by the
                // getter's lookup, later assignments are ignored.
                if(guid == Guid.Empty)
                {
                    guid = value;
                }
            }
        }

        /// <summary>
        /// gets machine uuid
        /// </summary>
        public Guid Uuid
        {
            get
            {
                return uuid;
            }
        }

        /// <summary>
        /// EsmproTarget constructor
        /// </summary>
        public EsmproTarget()
        {
            // logger log output
            SysmonEventLogger.FunctionStart(DLevel.INTERNALINFO, "Enter EsmproTarget");
            // machineName stays null, so the IP tie-break and the host-name lookup are both
            // skipped for a target built this way.
            ipAddress = IPAddress.None;
            uuid = System.Guid.Empty;
            guid = System.Guid.Empty;

            // logger log output
            SysmonEventLogger.FunctionEnd(DLevel.INTERNALINFO, "Exit EsmproTarget");
        }


        /// <summary>
        /// EsmproTarget constructor
        /// </summary>
        /// <param name="id"></param>
        public EsmproTarget(Guid id)
        {

            // logger log output
            SysmonEventLogger.FunctionStart(DLevel.INTERNALINFO, "Enter EsmproTarget(By Guid)");

            // With a non-empty id, the Guid getter returns it without touching the database.
            guid = id;
            ipAddress = IPAddress.None;
            uuid = System.Guid.Empty;

            // logger log output
            SysmonEventLogger.FunctionEnd(DLevel.INTERNALINFO, "Exit EsmproTarget(By Guid)");
        }

        /// <summary>
        /// EsmproTarget constructor
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="mName"></param>
        /// <param name="UUID"></param>
        public EsmproTarget(IPAddress ip, string mName, Guid UUID)
        {
            // logger log output
            SysmonEventLogger.FunctionStart(DLevel.INTERNALINFO, "Enter EsmproTarget(By IP Address and machineName)");

            // Any of these may be null or empty; each lookup checks its own key and skips itself
            // when the key is missing.
            ipAddress = ip;
            machineName = mName;
            uuid = UUID;
            guid = System.Guid.Empty;

            // logger log output
            SysmonEventLogger.FunctionEnd(DLevel.INTERNALINFO, "Exit EsmproTarget(By IP Address and machineName)");
        }

        /// <summary>
        /// Get Machine By IP Address
        /// </summary>
        /// <returns></returns>
        private ZenvoNor.Model.Machine GetGuidByIPAddress()
        {
            // A null ipAddress or IPAddress.None means no IP was given, so the IP lookup is
            // skipped.
            if(ipAddress == null || ipAddress == System.Net.IPAddress.None)
            {
                return null;
            }

            List<Model.Machine> machineList = null;

            // The transaction is disposed when the using block ends, including on the early
            // returns and the throw below.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Machine dao = transaction.GetDao<Machine>();
                machineList = new List<Model.Machine>(dao.Find(ipAddress));
                // No rows gives null, exactly one row falls through to machineList[0], and several
                // rows need MachineName to break the tie.
                if (machineList.Count == 0)
                {
                    // logger error message
                    SysmonEventLogger.Error("Machine(" + ipAddress.ToString() + ") can not found in DB");
                    return null;
                }
                else if (machineList.Count != 1)
                {
                    // Without a name to compare, several machines sharing the IP cannot be told
                    // apart, so the lookup gives up with null rather than throwing.
                    if (this.MachineName == null)
                    {
                        // logger error message
                        SysmonEventLogger.Error("Machine(" + ipAddress.ToString() + ") can not specify");
                        SysmonEventLogger.Error("Machine(" + ipAddress.ToString() + ")  plural found in DB");
                        SysmonEventLogger.Error("Machine(" + ipAddress.ToString() + ")  name is null");
                        return null;
                    }
                    else
                    {
                        int count = 0;
                        Model.Machine targetMachine = null;
                        // Names are compared case-insensitively through ToUpper. Candidates with a
                        // null Name are logged and never counted.
                        foreach (ZenvoNor.Model.Machine hitMachine in machineList)
                        {
                            if (hitMachine.Name == null)
                            {
                                SysmonEventLogger.Error("Machine(" + hitMachine.Identifier.ToString() + ") Name is null");
                            }
                            else if (hitMachine.Name.ToUpper() == this.machineName.ToUpper())
                            {
                                targetMachine = hitMachine;
                                ++count;
                            } 
                        }

                        // Only a single name match is accepted. For example, candidates "web01",
                        // "WEB01" and "db01" with MachineName "Web01" give count 2, and no match
                        // is returned.
                        if (count == 1)
                        {
                            return targetMachine;
                        }

                        // guid is cleared and every candidate is logged with a 1-based index
                        // before the exception tells the Guid getter the IP was ambiguous.
                        this.guid = System.Guid.Empty;

                        // logger error message
                        SysmonEventLogger.Error("Machine(" + ipAddress.ToString() + ") can not specify");
                        SysmonEventLogger.Error("Multiple Machines were founded");

                        // logger output ipdata
                        int i = 0;
                        foreach (ZenvoNor.Model.Machine hitMachine in machineList)
                        {
                            ++i;
                            WriteMachineToLog(hitMachine, i);
                        }
                        throw new SysmonEventException();
                    }
                }
            }
            // Reached only when the query returned exactly one machine.
            return machineList[0];
        }

        /// <summary>
        /// Get Machine By UUID
        /// </summary>
        /// <returns></returns>
        private ZenvoNor.Model.Machine GetGuidByUUID()
        {
            // An empty UUID means no UUID key, so no query is made.
            if (uuid == System.Guid.Empty)
            {
                return null;
            }

            // begin the transaction to read cmdb data
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Model.Machine machine = null;
                Machine dao = transaction.GetDao<Machine>();
                try
                {
                    // Any exception from the UUID read is logged and treated as "not found", which
                    // lets the Guid getter go on to the IP lookup.
                    machine = dao.ReadByUuidList(Utility.CreateUuidList(uuid.ToByteArray()));
                }
                catch (Exception e)
                {
                    SysmonEventLogger.Error(e.Message);
                    return null;
                }

                // A row with an empty Identifier is rejected as well, since its Guid could not
                // identify the target.
                if (machine == null)
                {
                    // logger error message
                    SysmonEventLogger.Error("Machine(" + uuid.ToString() + ") can not found in DB");
                    return null;
                }
                else if (machine.Identifier == System.Guid.Empty)
                {

                    // logger error message
                    SysmonEventLogger.Error("Machine(" + uuid.ToString() + ") has empty Guid");
                    return null;
                }

                return machine;
            }
        }

        /// <summary>
        /// GetGuidByHostname
        /// </summary>
        /// <returns></returns>
        private ZenvoNor.Model.Machine GetGuidByHostname()
        {
            // Only null skips the lookup; an empty name is still sent to FindByHostName.
            if(null == machineName)
            {
                return null;
            }

            List<Model.Machine> machineList = null;
            ZenvoNor.Model.MachineCollection hitMachineList = new Model.MachineCollection();

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Model.ServerDefinition serverDefinition = null;

                Machine machineDao = transaction.GetDao<Machine>();
                ServerDefinition serverDefinitionDao = transaction.GetDao<ServerDefinition>();
                // FindByHostName supplies candidates. Each one is then confirmed against its
                // ServerDefinition host name before it is accepted.
                machineList = new List<Model.Machine>(machineDao.FindByHostName(machineName));
                if (machineList.Count == 0)
                {
                    // logger error message
                    SysmonEventLogger.Error("Machine(" + machineName.ToString() + ") can not found in DB");
                    return null;
                }
                else
                {
                    foreach (Model.Machine hitMachine in machineList)
                    {
                        // One ServerDefinition read per candidate. A missing definition or host
                        // name is logged and that candidate is skipped.
                        serverDefinition = serverDefinitionDao.Read(hitMachine);
                        if (serverDefinition == null || serverDefinition.HostName == null)
                        {
                            SysmonEventLogger.Error("Failed to Read ServerDefinition of Machine.");
                        }
                        else
                        {
                            // Case-insensitive comparison via ToUpper, the same rule as the IP
                            // tie-break.
                            if (null != serverDefinition.HostName &&
                                serverDefinition.HostName.ToUpper() == machineName.ToUpper())
                            {
                                SysmonEventLogger.Information(DLevel.INTERNALINFO, "Match HostName : " + serverDefinition.HostName + " (" + serverDefinition.Identifier + ")");
                                hitMachineList.Add(hitMachine);
                            }
                        }
                    }

                    // Zero or several confirmed matches give null without throwing. The Guid
                    // getter then returns Guid.Empty.
                    if (hitMachineList.Count == 0)
                    {
                        // logger error message
                        SysmonEventLogger.Error("Could not find machine by HostName(" + machineName.ToString() + ").");
                        return null;
                    }
                    else if (hitMachineList.Count != 1)
                    {
                        // logger error message
                        SysmonEventLogger.Error("Could not specify machine by HostName(" + machineName.ToString() + ").");
                        SysmonEventLogger.Error("Multiple Machines were founded");

                        // logger output ipdata
                        int i = 0;
                        // The log lists every machine the host-name query returned, not only the
                        // confirmed matches.
                        foreach (ZenvoNor.Model.Machine hitMachine in machineList)
                        {
                            ++i;
                            WriteMachineToLog(hitMachine, i);
                        }
                        return null;
                    }
                }
            }

            return hitMachineList[0];
        }

        /// <summary>
        /// WriteMachineToLog
        /// </summary>
        /// <param name="machine"></param>
        private void WriteMachineToLog(ZenvoNor.Model.Machine machine, int index)
        {
            // A null machine writes nothing. Callers pass a 1-based index so the entries can be
            // told apart in the log.
            if (machine == null)
            {
                return;
            }

            SysmonEventLogger.Information(DLevel.DETAIL, "Machine" + index.ToString("D", CultureInfo.CurrentCulture) + "of machine result set");
            SysmonEventLogger.Information(DLevel.DETAIL, "machine Name is:" + machine.Name);
            SysmonEventLogger.Information(DLevel.DETAIL, "machine ProductName is:" + machine.ProductName);
            SysmonEventLogger.Information(DLevel.DETAIL, "machine Uuid is:" + machine.Uuid.ToString());
            SysmonEventLogger.Information(DLevel.DETAIL, "machine Identifier is:" + machine.Identifier.ToString());
            SysmonEventLogger.Information(DLevel.DETAIL, "machine Description is:" + machine.Description);
            SysmonEventLogger.Information(DLevel.DETAIL, "machine Number is:" + machine.Number.ToString("D", CultureInfo.CurrentCulture));
            SysmonEventLogger.Information(DLevel.DETAIL, "machine Type is:" + machine.Type);
            SysmonEventLogger.Information(DLevel.DETAIL, "machine OperatingSystemStatus is:" + machine.OperatingSystemStatus);
            SysmonEventLogger.Information(DLevel.DETAIL, "machine SerialNo is:" + machine.SerialNo);
        }
    }
}
