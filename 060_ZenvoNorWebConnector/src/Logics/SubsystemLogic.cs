/*
 * Lists, reads, adds, updates and deletes subsystems, which are kept as Manager records in the
 * configuration database. Reads open a Cmdb transaction, find the matching Manager records and
 * turn each one into a response model with the v20160708 converter taken from LogicFactory. Add
 * and update copy fields from the designator and the request onto a Manager through SetManager,
 * which ends by checking REQUIRED_PROPERTIES. Only after that check passes is the record logged
 * and handed to Client. Delete takes one of two paths, chosen by whether the designated type is a
 * VM server manager.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Logics.Impl.v20160708;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Requests.v20160708;
using ZenvoNor.WebConnector.Models.Responses.v20160708;

#endregion

namespace ZenvoNor.WebConnector.Logics
{
    public partial class SubsystemLogic : LogicBase, ISubsystemLogic
    {
        /// <summary>
        /// Maps each subsystem type to the rule names that ValidateRequiredProperties checks. A
        /// null entry means no check at all. Each string must match a case label in that method
        /// exactly, because a string with no matching case is passed over without any check.
        /// </summary>
        private static readonly Dictionary<WebSubsystemType, string[]> REQUIRED_PROPERTIES
            = new Dictionary<WebSubsystemType, string[]>
        {
            { WebSubsystemType.DeploymentManager, new[] { "hostname OR url" } },
            { WebSubsystemType.NetvisorPro, new[] { "hostname" } },
            { WebSubsystemType.SoftwareLoadBalancer, new[] { "hostname" } },
            { WebSubsystemType.PFlowController, new[] { "hostname" } },
            { WebSubsystemType.vCloudNetworkingAndSecurity, new[] { "hostname" } },
            { WebSubsystemType.iStorage, null },
            { WebSubsystemType.NetApp, null },
            { WebSubsystemType.EMC_CLARiX, null },
            { WebSubsystemType.EMC_Symmetrix, null },
            { WebSubsystemType.SMIS, new[] { "url", "account" } },
            { WebSubsystemType.vCenterServer, new[] { "hostname OR url" } },
            { WebSubsystemType.ESXManager, null },
            { WebSubsystemType.ESXHost, null },
            { WebSubsystemType.HyperVCluster, new[] { "hostname" } },
            { WebSubsystemType.HyperVManager, new[] { "hostname" } },
            { WebSubsystemType.HyperVHost, null },
            { WebSubsystemType.KVMManager, null },
            { WebSubsystemType.KVMHost, new[] { "hostname OR url" } },
            { WebSubsystemType.XenServerPoolMaster, new[] { "hostname OR url" } },
            { WebSubsystemType.XenServerHost, new[] { "hostname" } }
        };

        /// <summary>
        /// The designator's Type may be the default value, and EnumerateSubsystemInternal reads
        /// that as "every type".
        /// </summary>
        public Subsystems EnumerateSubsystemList(ManagerDesignator managerDesignator)
        {
            Impl.v20160708.SubsystemLogic conv = LogicFactory.Get<Impl.v20160708.SubsystemLogic>();
            return EnumerateSubsystemInternal<Subsystems, Subsystem>(managerDesignator, conv);
        }

        public Subsystem GetSubsystem(ManagerDesignator managerDesignator)
        {
            Impl.v20160708.SubsystemLogic conv = LogicFactory.Get<Impl.v20160708.SubsystemLogic>();
            return GetSubsystemInternal<Subsystem>(managerDesignator, conv);
        }

        /// <summary>
        /// The cast goes through object because the converter's static return type cannot be cast
        /// straight to T. If the converter builds something that is not a T, the cast throws
        /// InvalidCastException. The conversion runs before the transaction is disposed.
        /// </summary>
        internal T GetSubsystemInternal<T>(ManagerDesignator managerDesignator, Impl.v20160708.SubsystemLogic conv) where T : Subsystem
        {
            using (var trans = Cmdb.Default.GetTransaction())
                return (T) (object) conv.CreateSubsystemFromCmdbModel(trans, GetSubsystemInternal(trans, managerDesignator));
        }

        /// <summary>
        /// The checks run in a fixed order: the record must exist (looked up by Id only), its type
        /// must be editable, and the request must keep the same type. Each failure throws before
        /// anything is changed.
        /// </summary>
        public string UpdateSubsystem(UpdateSubsystem req)
        {
            ILoggerLogic logger = LogicFactory.Get<ILoggerLogic>();
            IManagerLogic managerLogic = LogicFactory.Get<IManagerLogic>();
            IVirtualViewLogic viewLogic = LogicFactory.Get<IVirtualViewLogic>();
            var managerDesignator = new ManagerDesignator(req);
            Manager r = managerLogic.FindManager(managerDesignator.Id);
            if (r == null)
                throw new HttpSubsystemNotFoundException(managerDesignator);
            if (IsEditableManager(r) == false)
                throw new HttpInvalidSubsystemException($"Cannot modify subsystem: type={(WebSubsystemType)r.Type}");
            // Without this check, SetManager would overwrite r.Type with the requested type and
            // turn the record into another kind of subsystem.
            if (r.Type != managerDesignator.Type)
                throw new HttpInvalidSubsystemException($"Cannot modify subsystem type: {(WebSubsystemType)r.Type} => {(WebSubsystemType)managerDesignator.Type}");

            // SetManager changes r in place. A validation failure inside it throws before the
            // record is logged or sent to Client.
            SetManager(r, req, managerDesignator);
            logger.OutputLog("UpdateManager", r.ToCmdbModel());
            return Client.UpdateManager(r, r.Identifier, true);
        }

        /// <summary>
        /// Hyper-V manager, KVM manager and standalone ESX manager records always count as not
        /// editable. A Hyper-V host counts as not editable only when IsSlaveManager says it is a
        /// slave. Every other type counts as editable.
        /// </summary>
        private bool IsEditableManager(Manager manager)
        {
            switch (manager.Type)
            {
                case ManagerType.HyperVManager:
                case ManagerType.KvmManager:
                case ManagerType.StandaloneEsxManager:
                    return false;

                case ManagerType.HyperVHost:
                    IManagerLogic managerLogic = LogicFactory.Get<IManagerLogic>();
                    if (managerLogic.IsSlaveManager(manager))
                        return false;
                    // A Hyper-V host that is not a slave leaves the switch here and falls through
                    // to return true.
                    break;
            }
            return true;
        }

        /// <summary>
        /// Sets Type, then copies only the fields the given type uses. On update, any field not
        /// copied keeps its stored value. A type with no case here gets only its Type set before
        /// validation.
        /// </summary>
        private void SetManager(Manager r, Models.Common.v20160708.SubsystemBaseWithAuth req, ManagerDesignator managerDesignator)
        {
            var subsystem = (WebSubsystemType)managerDesignator.Type;
            r.Type = managerDesignator.Type;

            switch (subsystem)
            {
                case WebSubsystemType.vCenterServer:
                    r.HostName = managerDesignator.HostName;
                    r.IpAddress = managerDesignator.IPAddress;
                    r.PortNo = managerDesignator.Port;
                    r.Url = managerDesignator.Url;
                    r.UserId = req.Account;
                    r.Password = req.Password;
                    break;

                case WebSubsystemType.ESXHost:
                    r.HostName = managerDesignator.HostName;
                    r.IpAddress = managerDesignator.IPAddress;
                    r.UserId = req.Account;
                    r.Password = req.Password;
                    break;

                case WebSubsystemType.HyperVHost:
                case WebSubsystemType.HyperVCluster:
                    r.HostName = managerDesignator.HostName;
                    r.IpAddress = managerDesignator.IPAddress;
                    r.UserId = req.Account;
                    r.Password = req.Password;
                    break;

                case WebSubsystemType.KVMHost:
                    r.HostName = managerDesignator.HostName;
                    r.IpAddress = managerDesignator.IPAddress;
                    r.PortNo = managerDesignator.Port;
                    r.Url = managerDesignator.Url;
                    break;

                case WebSubsystemType.XenServerHost:
                case WebSubsystemType.XenServerPoolMaster:
                    r.HostName = managerDesignator.HostName;
                    r.IpAddress = managerDesignator.IPAddress;
                    r.PortNo = managerDesignator.Port;
                    r.Url = managerDesignator.Url;
                    r.UserId = req.Account;
                    r.Password = req.Password;
                    break;

                case WebSubsystemType.DeploymentManager:
                    r.HostName = managerDesignator.HostName;
                    r.IpAddress = managerDesignator.IPAddress;
                    r.PortNo = managerDesignator.Port;
                    r.Url = managerDesignator.Url;
                    r.Password = req.Password;
                    break;

                case WebSubsystemType.NetvisorPro:
                    r.HostName = managerDesignator.HostName;
                    r.IpAddress = managerDesignator.IPAddress;
                    r.PortNo = managerDesignator.Port;
                    break;

                case WebSubsystemType.SoftwareLoadBalancer:
                case WebSubsystemType.PFlowController:
                    r.HostName = managerDesignator.HostName;
                    r.IpAddress = managerDesignator.IPAddress;
                    r.PortNo = managerDesignator.Port;
                    r.UserId = req.Account;
                    r.Password = req.Password;
                    break;

                case WebSubsystemType.vCloudNetworkingAndSecurity:
                    r.HostName = managerDesignator.HostName;
                    r.IpAddress = managerDesignator.IPAddress;
                    r.PortNo = managerDesignator.Port;
                    r.Url = managerDesignator.Url;
                    r.UserId = req.Account;
                    r.Password = req.Password;
                    break;

                case WebSubsystemType.iStorage:
                    // Storage types get a fixed host name and blank credentials, not values from
                    // the request. Their REQUIRED_PROPERTIES entry is null, so no validation
                    // follows.
                    r.HostName = "localhost";
                    r.UserId = string.Empty;
                    r.Password = string.Empty;
                    r.Url = managerDesignator.Url;
                    break;

                case WebSubsystemType.NetApp:
                case WebSubsystemType.EMC_CLARiX:
                case WebSubsystemType.EMC_Symmetrix:
                    r.HostName = "localhost";
                    r.UserId = string.Empty;
                    r.Password = string.Empty;
                    break;

                case WebSubsystemType.SMIS:
                    // SMIS has no host. Its rules require url and account, so a blank Account from
                    // the request throws HttpArgumentNullException("Account").
                    r.Url = managerDesignator.Url;
                    r.UserId = req.Account;
                    r.Password = req.Password;
                    break;
            }

            // Validation runs on the finished record, not on the request. On update it therefore
            // counts values kept from the stored record.
            ValidateRequiredProperties(r);
        }

        private void ValidateRequiredProperties(Manager r)
        {
            // Example: a KVMHost maps to ["hostname OR url"]. With HostName blank, IpAddress none
            // and Url null, the loop reaches that case and throws "HostName or IPAddress or URL".
            string[] targets = REQUIRED_PROPERTIES.SafeGetValue((WebSubsystemType)r.Type);

            if (targets == null)
                return;

            foreach (string target in targets)
                switch (target)
                {
                    case "hostname":
                        // The host rule passes when the record has either a non-blank host name or
                        // an IP address.
                        if (r.HostName.IsBlank() && r.IpAddress.IsNone())
                            throw new HttpArgumentNullException("HostName or IPAddress");
                        break;

                    case "url":
                        // The URL is checked only for null, so an empty value passes this check.
                        if (r.Url == null)
                            throw new HttpArgumentNullException("URL");
                        break;

                    case "hostname OR url":
                        if (r.HostName.IsBlank() && r.IpAddress.IsNone() && r.Url == null)
                            throw new HttpArgumentNullException("HostName or IPAddress or URL");
                        break;

                    case "account":
                        if (r.UserId.IsBlank())
                            throw new HttpArgumentNullException("Account");
                        break;
                }
        }

        /// <summary>
        /// Registers a new subsystem; one already registered under the same designation conflicts.
        /// </summary>
        public string AddSubsystem(AddSubsystem req)
        {
            // The duplicate check passes the whole designator to FindManager, while
            // UpdateSubsystem looks a record up by Id alone.
            ILoggerLogic logger = LogicFactory.Get<ILoggerLogic>();
            IManagerLogic managerLogic = LogicFactory.Get<IManagerLogic>();
            var managerDesignator = new ManagerDesignator(req);
            if (managerLogic.FindManager(managerDesignator) != null)
                throw new HttpSubsystemConflictException(managerDesignator);

            var r = new Manager();
            SetManager(r, req, managerDesignator);
            logger.OutputLog("AddManager", r.ToCmdbModel());
            return Client.CreateManager(r, Guid.Empty);
        }

        /// <summary>
        /// The subsystems of the designated type (every type when none is given), by type and name.
        /// </summary>
        internal T EnumerateSubsystemInternal<T, E>(ManagerDesignator managerDesignator, Impl.v20160708.SubsystemLogic conv)
            where T : List<E>, new()
            where E : Subsystem
        {
            using (var trans = Cmdb.Default.GetTransaction())
            {
                // A default Type turns off the type filter. The second Where drops records whose
                // type has no WebSubsystemType value. Results are sorted by type, then by host
                // name. The query is deferred and does not run until AddRange.
                var managers = trans.GetDao<ConfigurationManagement.Dao.Manager>().Enumerate()
                    .Where(e => managerDesignator.Type == default(ManagerType) || e.Type == managerDesignator.Type)
                    .Where(e => Enum.IsDefined(typeof(WebSubsystemType), (int)e.Type))
                    .OrderBy(e => e.Type).ThenBy(e => e.HostName);
                var r = new T();
                // AddRange runs the query and every conversion while the transaction is still
                // open, which the converter needs because it is given trans.
                r.AddRange(managers.Select(e => (E)(object)conv.CreateSubsystemFromCmdbModel(trans, e)));
                return r;
            }
        }

        internal Manager GetSubsystemInternal(Transaction trans, ManagerDesignator managerDesignator)
        {
            // The cast to the concrete ManagerLogic gives access to the FindManager overload that
            // takes a transaction. It throws InvalidCastException if the factory returns a
            // different implementation.
            var managerLogic = (ManagerLogic)LogicFactory.Get<IManagerLogic>();
            var r = managerLogic.FindManager(trans, managerDesignator);
            if (r == null)
                throw new HttpSubsystemNotFoundException(managerDesignator);
            return r;
        }

        /// <summary>
        /// A VM server subsystem goes with its VM server.
        /// </summary>
        private string DeleteVMServer(ManagerDesignator managerDesignator, DeleteSubsystem req)
        {
            // If the manager record has no installed machine, only the manager is deleted.
            // Otherwise the VM server machine is deleted by its id instead.
            using (var trans = Cmdb.Default.GetTransaction())
            {
                var manager = GetSubsystemInternal(trans, managerDesignator);
                if (manager.InstalledMachineId.IsEmpty())
                    return Client.DeleteManager(manager.Identifier);
                return Client.DeleteVMServers(new[] { manager.InstalledMachineId });
            }
        }

        private string DeleteManager(ManagerDesignator managerDesignator, DeleteSubsystem req)
        {
            using (var trans = Cmdb.Default.GetTransaction())
            {
                var manager = GetSubsystemInternal(trans, managerDesignator);
                return Client.DeleteManager(manager.Identifier);
            }
        }

        /// <summary>
        /// Only the designated type decides the path. Both paths look the record up first and throw
        /// HttpSubsystemNotFoundException when nothing matches.
        /// </summary>
        public string DeleteSubsystem(DeleteSubsystem req)
        {
            var managerDesignator = new ManagerDesignator(req);
            if (managerDesignator.Type.IsVMServerManager())
                return DeleteVMServer(managerDesignator, req);
            else
                return DeleteManager(managerDesignator, req);
        }
    }
}
