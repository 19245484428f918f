/*
 * Adds VM server data to the host detail. FetchData runs before the response is built. For a
 * virtual machine, it looks up the VM server's records and that server's designator and stores
 * both on the instance. The later steps read those two properties: the machine profile gets the
 * server's virtual view path, and SetExtra fills HostSystem and Datastore. Network profiles also
 * get a MAC address map for virtual machines. Because the data lives on the instance, FetchData
 * must run before these setters, as CreateHostDetail already does.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Common.v20130406;
using ZenvoNor.WebConnector.Models.Common.v20131013;
using ZenvoNor.WebConnector.Models.Responses.v20110902;
using ZenvoNor.WebConnector.Models.Responses.v20131013;
using HostDesignator = ZenvoNor.WebConnector.Models.Common.v20131013.HostDesignator;
using HostDetail = ZenvoNor.WebConnector.Models.Responses.v20131013.HostDetail;
using HostDetailBase = ZenvoNor.WebConnector.Models.Responses.v20110902.HostDetailBase;
using MachineProfile = ZenvoNor.Model.MachineProfile;
using NetworkProfiles = ZenvoNor.WebConnector.Models.Common.v20131013.NetworkProfiles;

namespace ZenvoNor.WebConnector.Logics.Impl.v20131013
{
    internal class HostDetailLogic : v20130406.HostDetailLogic
    {
        /// <summary>
        /// Set by each FetchData call; null for a non-VM machine or when no VM server was found.
        /// </summary>
        protected HostModels VMServer { get; set; }
        /// <summary>
        /// Assigned only when FetchData finds a VM server; otherwise it keeps whatever value it
        /// already had.
        /// </summary>
        protected HostDesignator VMServerDesignator { get; set; }

        internal override HostDetailBase CreateHostDetail()
        {
            return new HostDetail();
        }

        /// <summary>
        /// From CreateHostDetail, machineProfile holds the server-definition profile and
        /// machineConfiguration holds the machine's profile.
        /// </summary>
        internal override void SetNetworkProfiles(HostDetailBase r, Machine machine, MachineProfile machineProfile, MachineProfile machineConfiguration, CustomProfile hostProfile, System.Collections.Generic.IEnumerable<IpAddressDefinition> addressDefinitions)
        {
            var detail = (HostDetail) r;
            detail.NetworkProfiles = CreateNetworkProfiles2(machine, machineProfile, machineConfiguration, hostProfile, addressDefinitions);
        }

        internal NetworkProfiles CreateNetworkProfiles2(Machine machine, MachineProfile machineProfile, MachineProfile machineConfiguration, CustomProfile hostProfile, System.Collections.Generic.IEnumerable<IpAddressDefinition> addressDefinitions)
        {
            var hostLogic = LogicFactory.Get<IHostLogic>();
            var profileLogic = LogicFactory.Get<IProfileLogic>();
            // Stays null for non-VM machines, and that null is passed on to the profile builder.
            Dictionary<int, string> macAddresses = null;
            if (machine.IsVM())
            {
                macAddresses = hostLogic.GetMacAddress(machine);
            }
            var r = profileLogic.CreateNetworkProfilesFromCmdbModel2(machineProfile, machineConfiguration, hostProfile, addressDefinitions, macAddresses);
            return r;
        }

        internal override void SetMachineProfile(HostDetailBase r, MachineProfile machineProfile, MachineProfile machineConfiguration)
        {
            var detail = (HostDetail) r;
            detail.MachineProfile = CreateMachineProfile2(machineConfiguration);
        }

        /// <summary>
        /// When no VM server designator is stored, the virtual view path passed on is null.
        /// </summary>
        internal Models.Common.v20131013.MachineProfile CreateMachineProfile2(MachineProfile machineConfiguration)
        {
            var profileLogic = LogicFactory.Get<IProfileLogic>();
            var r = profileLogic.CreateMachineProfileFromCmdbModel2(machineConfiguration,
                                                                    GetVMServerVirtualViewPath());
            return r;
        }

        internal string GetVMServerVirtualViewPath()
        {
            if (VMServerDesignator == null)
            {
                return null;
            }
            return VMServerDesignator.VirtualViewPath;
        }

        /// <summary>
        /// HostSystem and Datastore are filled only for a virtual machine whose VM server was found
        /// by FetchData; otherwise both stay unset.
        /// </summary>
        internal override void SetExtra(HostDetailBase r, HostModels details)
        {
            if (!details.Machine.IsVM())
            {
                return;
            }

            if (VMServer == null)
            {
                // cache null value means that it doesn't exist under any resource pool.
                return;
            }

            var datastores = LogicFactory.Get<IDatastoreLogic>();
            SetHostSystem(r, VMServerDesignator);
            SetDatastore(r, details.Machine);
        }

        internal virtual void SetHostSystem(HostDetailBase r, HostDesignator hostDesignators)
        {
            var detail = (HostDetail) r;
            detail.HostSystem = hostDesignators;
        }

        internal virtual void SetDatastore(HostDetailBase r, Machine machine)
        {
            var detail = (HostDetail) r;
            detail.Datastore = GetDatastoreFullPath(machine);
        }

        /// <summary>
        /// Reads VMServerDesignator.VirtualViewPath without a null check, so it must only be called
        /// after FetchData found a VM server, as SetExtra ensures by checking VMServer first.
        /// </summary>
        internal string GetDatastoreFullPath(Machine machine)
        {
            var datastoreLogic = LogicFactory.Get<IDatastoreLogic>();
            var path = datastoreLogic.GetDatastoreFullPath(VMServer, VMServerDesignator.VirtualViewPath, machine);
            return path;
        }

        /// <summary>
        /// The designator lookup is skipped when no VM server is found, which leaves
        /// VMServerDesignator unchanged.
        /// </summary>
        internal override void FetchData(HostModels details)
        {
            VMServer = GetVMServer(details);
            if (VMServer == null)
            {
                return;
            }
            var hostLogic = LogicFactory.Get<IHostLogic>();
            VMServerDesignator = hostLogic.GetHostDesignator(VMServer);
        }

        /// <summary>
        /// Returns null for a non-VM machine, or when the VM server lookup throws
        /// HttpVMServerNotFoundException, which is logged. Any other exception propagates.
        /// </summary>
        internal HostModels GetVMServer(HostModels details)
        {
            if (!details.Machine.IsVM())
            {
                return null;
            }

            var vmsLogic = LogicFactory.Get<IVmsLogic>();
            try
            {
                return vmsLogic.GetVMServerModels(details.Machine.ToCmdbModel());
            }
            catch (Base.HttpVMServerNotFoundException e)
            {
                this.Logger.Exception(e, "VM server not found: {0}", details);
                // cache null value means that it doesn't exist under any resource pool.
                return null;
            }
        }
    }
}
