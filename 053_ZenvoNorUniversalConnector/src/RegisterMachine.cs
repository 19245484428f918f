using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.Core;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    using Machine = ZenvoNor.Model.Machine;
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    using Manager = ZenvoNor.Model.Manager;
    using Parts = ZenvoNor.Model.Parts;
    using PartsGroup = ZenvoNor.Model.PartsGroup;
    /// <summary>Machine sign-up action to refer to class</summary>
    internal class RegisterMachine : JobOperation<string>
    {
        /// <summary>Parameters to use when establishing physical group sign-up machine explosion IDENTIFIER</summary>
        private const string physicalGroupIdParamKey = "physicalGroupId";

        /// <summary>Parameter to use when registering machine UUID</summary>
        private const string machineUUIDParamKey = "machineUUID";

        /// <summary>Parameter to use when registering machine name</summary>
        private const string machineNameParamKey = "machineName";

        /// <summary>Main MAC address</summary>
        private string primaryMAC;
        
        /// <summary>DPM Name</summary>
        private string dpmName;

        /// <summary>Generate on above flag</summary>
        private Boolean isCreated = false;

        /// <summary>Machine</summary>
        private Machine machine = null;

        /// <summary>Physical group</summary>
        private PhysicalGroup group = null;

        /// <summary>Force target</summary>
        private bool isForce = false;

        /// <summary>Authority</summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }
        
        /// <summary>Constructor</summary>
        /// <param name="physicalGroupId">Make target physical group identifier of machine</param>
        /// <param name="uuid">Machine UUID</param>
        /// <param name="name">Machine name. Group when not designating it with the server</param>
        /// <param name="mac">Main MAC address. When in designating it ignore it. Only MAC address Group with the equipment latching</param>
        /// <param name="dpmAddress">Management DPM is DPM's MAC address or IP address or GROUP can designate in work name, the specification fails ,DPM which has the server universe DPM when it. Null is specified in work group</param>
        /// <param name="isForce">Force target</param>
        public RegisterMachine(Guid physicalGroupId, Guid uuid, string name, string mac, string dpmAddress, bool isForce)
        {
            this.ParameterList[physicalGroupIdParamKey] = physicalGroupId;
            this.ParameterList[machineUUIDParamKey] = uuid;
            this.ParameterList[machineNameParamKey] = name;
            // The MAC is upper-cased with hyphens turned into colons, e.g. "aa-bb-cc-dd-ee-ff"
            // becomes "AA:BB:CC:DD:EE:FF"; null or empty is kept as given.
            this.primaryMAC = string.IsNullOrEmpty(mac) ? mac : mac.ToUpper().Replace('-', ':');
            this.dpmName = dpmAddress;
            this.isForce = isForce;

            // Since because machine registered soon it has been set to have this a non-synchronously
            this.IsSync = true;
        }

        /// <summary>Process sequence designation</summary>
        /// <returns>Process sequence array</returns>
        protected override ActionOrder[] GetActionOrder()
        {
            Guid physicalGroupId = (Guid)this.ParameterList[physicalGroupIdParamKey];
            Guid uuid = (Guid)this.ParameterList[machineUUIDParamKey];
            string name = (string)this.ParameterList[machineNameParamKey];

            Manager manager = null;

            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                Dao.Manager manDao = t.GetDao<Dao.Manager>();
                Dao.Machine mDao = t.GetDao<Dao.Machine>();
                Dao.PhysicalGroup pDao = t.GetDao<Dao.PhysicalGroup>();

                this.group = pDao.Read(physicalGroupId);
                if (this.group == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageGroupNotFound));
                }
                //Registration Not Permitted because executing group
                if (this.group.Type == PhysicalGroupType.Execution)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageNotExecuteGroup));
                }

                List<Manager> dpmList = new List<Manager>(manDao.Enumerate(ManagerType.Dpm));
                
                //If the specification of the above expression shows that it passed null Management DPM has not when there are DPM which has to control by check 
                if (string.IsNullOrEmpty(this.dpmName))
                {
                    // With no DPM named, exactly one DPM must exist; zero or several make the
                    // choice ambiguous and fail.
                    if (dpmList.Count != 1)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDPMCannotSpecified));
                    }

                    //Above expression DPM which has the server to be only one, the DPM it is, and makes a candidate machine list it with
                    manager = dpmList[0];
                }
                else
                {
                    //If the above code is null DPM specification is not and it is, it respectively checks the order of IP address host name
                    {
                        IPAddress ipAddress = null;
                        // An address-form name is matched on IP only; anything else is tried as a
                        // host name and then through DNS.
                        if (IPAddress.TryParse(this.dpmName, out ipAddress))
                        {
                            //To compare addition DPMv6 in IPAddress.Equals ,MultiCast/Local multicast(Link-Local)/GeneralUnicasts address
                            manager = dpmList.Find(m => m.IpAddress.Equals(ipAddress));
                        }
                        else
                        {
                            manager = dpmList.Find(m => m.HostName.Equals(this.dpmName, StringComparison.CurrentCultureIgnoreCase));

                            if (manager == null)
                            {
                                //Generate host name and IP address are both same if it is without name resolution improvement of overage usage time in character String(It increases the usage time sometimes)
                                try
                                {
                                    // DNS failure is swallowed on purpose so an unresolvable name
                                    // falls through to the not-found error below.
                                    IPAddress[] dpmIps = Dns.GetHostAddresses(this.dpmName);
                                    for (int i = 0; i < dpmIps.Length; i++)
                                    {
                                        IPAddress dpmIp = dpmIps[i];
                                        // The first resolved address that matches a DPM wins;
                                        // later addresses are not checked.
                                        manager = dpmList.Find(m => m.IpAddress.Equals(dpmIp));
                                        if (manager != null)
                                        {
                                            break;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    //If the above code is still null DPM specification machine choice possibility does not exist
                    if (manager == null)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, this.dpmName));
                    }
                }

                //MAC address housing machine exploration
                this.machine = mDao.ReadByUuidList(ZenvoNor.Utility.CreateUuidList(uuid.ToByteArray()));
                // A machine found by UUID is reused; the MAC lookup only runs when the UUID is
                // unknown.
                if (this.machine != null)
                {
                    // If the machine is already registered and registration is not forced, there is nothing to do
                    if (this.machine.RunningStatus == RunningStatus.Register && this.isForce == false)
                    {
                        // An empty order list makes GetResult log that nothing was run and return
                        // null.
                        return new ActionOrder[] { };
                    }
                }
                else if (!string.IsNullOrEmpty(this.primaryMAC))
                {
                    // UUID When not discovering, MAC address look for the first equipment with attaching it
                    foreach (Machine foundMachine in mDao.Find(this.primaryMAC))
                    {
                        this.machine = foundMachine;

                        // Machine which is implied case that protected machine when it is protected by modification does not do it
                        if (this.machine.ProtectFlag)
                        {
                            // A protected machine is still adopted as the match but its UUID is
                            // left unchanged.
                            break;
                        }

                        this.machine.Uuid = uuid;
                        mDao.Update(this.machine);
                        break;
                    }
                }

                //The machine it generates here if machine has not fulfilled the above-mentioned conditions
                if (this.machine == null)
                {
                    // The name checks only apply when a name is given; otherwise the UUID text
                    // becomes the name.
                    if (string.IsNullOrEmpty(name) == false)
                    {
                        // The result of much ,DHCP server in order to avoid having to register device name repeat Confirmation
                        ConditionUtility.TargetCondition targetCondition = new ConditionUtility.TargetCondition(ConditionJoinType.OrCondition);
                        targetCondition.AddString(ConditionTargetType.MachineName, ConditionFormulaType.OperatorEquals, name);//Machine name
                        foreach (Machine searchedMachine in mDao.GetMachines(ConditionUtility.GetCondition(ElementType.Machine, targetCondition)))
                        {
                            // Any existing machine with the same name aborts registration, naming
                            // it with its UUID.
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageAlreadyRegistered, name + "(" + searchedMachine.Uuid + ")"));
                        }

                        // During the use ,DHCP server in order to avoid having to register device name repeat ,when you specify only name checks legally or not ? check
                        {
                            Regex reg = new Regex("^[0-9]+$", RegexOptions.IgnoreCase);
                            // A name made only of digits is rejected even though the next pattern
                            // would allow it.
                            if (reg.IsMatch(name))
                            {
                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyInvalidMachineName, name));
                            }
                        }
                        {
                            // Names must be 1 to 63 characters from letters, digits, hyphen,
                            // underscore, backslash and parentheses.
                            Regex reg = new Regex(@"^[a-zA-Z0-9-_\\(\\)]{1,63}$", RegexOptions.IgnoreCase);
                            if (reg.IsMatch(name) == false)
                            {
                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyInvalidMachineName, name));
                            }
                        }
                    }

                    //Housing machine generation
                    machine = new Machine();
                    machine.Identifier = Guid.NewGuid();
                    machine.Uuid = uuid;
                    machine.Name = string.IsNullOrEmpty(name) ? uuid.ToString() : name;
                    machine.ManagedStatus = ManagedStatus.Active;
                    machine.ManagedSubStatus = ManagedSubStatus.Active;
                    machine.MaintenanceStatus = MaintenanceStatus.None;
                    //Automatic recognition by type flag
                    machine.Type |= MachineType.AutoCreate;

                    mDao.Create(machine);
                    // Marks the record as created here so GetResult deletes it again if a job
                    // action fails.
                    this.isCreated = true;

                    // As parts required in resources in Management automatically the mechanical if you create, create automatically it at here
                    if (!string.IsNullOrEmpty(this.primaryMAC))
                    {
                        Dao.PartsGroup pgDao = t.GetDao<Dao.PartsGroup>();
                        Dao.Parts partsDao = t.GetDao<Dao.Parts>();

                        PartsGroup group = new PartsGroup();
                        group.Type = PartsGroupType.NetworkInterface;
                        pgDao.Create(group);
                        PartsGroupCollection clist = new PartsGroupCollection();
                        clist.Add(group);
                        pgDao.Connect(machine, clist);

                        Parts parts = new Parts();
                        parts.Address = this.primaryMAC;
                        // Location "1" marks the primary interface; the update branch below looks
                        // for the same value.
                        parts.Location = "1";
                        parts.Type = PartsType.NetworkInterface;
                        parts.ManagedStatus = ManagedStatus.Register;
                        parts.ManagedSubStatus = ManagedSubStatus.PowerActive | ManagedSubStatus.PortActive;
                        partsDao.Create(parts);
                        PartsCollection plist = new PartsCollection();
                        plist.Add(parts);
                        partsDao.Connect(group, plist);
                    }
                }
                else if (!string.IsNullOrEmpty(this.primaryMAC))
                {
                    // The stored primary MAC is replaced only for internally maintained machines.
                    if (this.machine.MaintenanceOwner.HasFlag(MaintenanceOwner.Internal))
                    {
                        Dao.Parts partsDao = t.GetDao<Dao.Parts>();

                        string currentPrimaryMac = partsDao.GetPrimaryMacAddress(this.machine, PartsType.NetworkInterface);

                        if (!this.primaryMAC.Equals(currentPrimaryMac, StringComparison.CurrentCultureIgnoreCase))
                        {
                            //When conditions where itself even primary MAC address are met change
                            foreach (Parts p in partsDao.EnumerateGeneral(this.machine, PartsType.NetworkInterface))
                            {
                                // Only the interface at location "1" is rewritten, and only the
                                // first such one.
                                if (p.Location == "1")
                                {
                                    p.Address = this.primaryMAC;
                                    partsDao.Update(p);

                                    //And even if update it leaves alone the step
                                    break;
                                }
                            }
                        }
                    }
                }

                t.Commit();
            }

            // Built after the commit so the order carries the saved machine and the chosen DPM.
            ActionOrder registerMachineOrder = ActionOrder.RegisterMachineByTypeOrder(Guid.Empty, 0, this.machine, null, false,manager, MachineType.None, MachineSubType.None);
            registerMachineOrder.Description += string.Format(Culture, " ({0})", this.machine.Name);
            return new ActionOrder[] { registerMachineOrder };
        }

        /// <summary>Expression to return value</summary>
        /// <returns>Handle option</returns>
        protected override string GetResult(Job job)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                Dao.Machine mDao = t.GetDao<Dao.Machine>();
                Dao.PhysicalGroup pDao = t.GetDao<Dao.PhysicalGroup>();
                // Reloaded because the action may have changed the machine and group since the
                // order was built.
                mDao.Reload(this.machine);
                pDao.Reload(this.group);

                if (this.IsSync)
                {
                    foreach (ActionFrame actionFrame in job.GetActionFrame())
                    {
                        Exception exception = actionFrame.HappenedException;
                        if (exception != null)
                        {
                            // Does not delete outside machine
                            if (this.isCreated)
                            {
                                try
                                {
                                    // Deletion failures are ignored so the original action
                                    // exception is what the caller sees.
                                    mDao.Delete(this.machine);
                                    t.Commit();
                                }
                                catch
                                {
                                }
                            }
                            throw exception;
                        }
                    }
                }

                //When process order does not exist exceptional end and we do processing to applicable, and end processing
                if (job.GetActionFrame().Length == 0)
                {
                    InformationLog(EventHistoryLevel.Info, string.Format(CultureInfo.CurrentCulture, Resource.NotExecuteRegisterMachine, this.machine.Name));
                    return null;
                }

                //IaaS sign-up machine explosion the result is that register item it resolves due to do not change it
                if (this.machine.ManagedStatus != ManagedStatus.Register)
                {
                    //As for machine machine explosion, belonging to physical group is registration condition Active as a marker physical group and managing
                    this.machine.ManagedStatus = ManagedStatus.Register;
                    mDao.Update(this.machine);
                    mDao.Connect(this.group, new List<Machine>(new Machine[] { this.machine }));
                    t.Commit();
                }
                else
                {
                    InformationLog(EventHistoryLevel.Info, string.Format(CultureInfo.CurrentCulture, Resource.NotExecuteManageMachine, this.machine.Name));
                }
            }
            return job.JobId;
        }
    }
}
