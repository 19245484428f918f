/*
 * Gives the provider one object per transaction through which it reaches a set of
 * configuration-database Daos, and uses them to link and unlink model objects. Each Dao property
 * fetches its Dao from the shared Transaction on first read and caches it in a field, so later
 * reads in the same session return the same instance. The Connect overloads pass each link through
 * AcceptAlready, so a link that already exists is not reported as an error. Disconnect overloads
 * call the Dao directly and let any exception reach the caller. Dispose drops the session
 * reference, so the object should not be used afterwards.
 */
using System;
using System.Linq;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.VM
{
    /// <summary>
    /// Holds no data of its own beyond the session and the lazily filled Dao caches. The lifetime
    /// of the Transaction passed in stays with the caller.
    /// </summary>
    internal class CmdbDao
    {
        /// <summary>
        /// Source of every Dao handed out here. It is read only on a cache miss, so once a Dao
        /// field is filled, the property for it no longer touches the session.
        /// </summary>
        private Transaction session;
        private Dao.Manager manager;
        private Dao.Machine machine;
        private Dao.PhysicalGroup physicalGroup;
        private Dao.PartsGroup partsGroup;
        private Dao.Parts parts;
        private Dao.DiskController diskController;
        private Dao.DiskVolume diskVolume;
        private Dao.DiskPartition diskPartition;
        private Dao.Scenario scenario;
        private Dao.NetworkDevice networkDevice;
        private Dao.DevicePort devicePort;
        private Dao.DeviceVlan deviceVlan;
        private Dao.PrivateVlan privateVlan;
        private Dao.VolumeGroup volumeGroup;
        private Dao.DiskVolumeRelation diskVolumeRelation;
        private Dao.InstalledSoftware installedSoftware;
        private Dao.MachineConfiguration machineConfiguration;
        private Dao.ScenarioImage scenarioImage;
        private Dao.ServerGroup serverGroup;
        private Dao.ServerDefinition serverDefinition;
        private Dao.MachineProfile machineProfile;
        private Dao.ComputerSystemProfile comsysProfile;
        private Dao.CustomProfile customProfile;
        private Dao.OsCustomSetting osCustomSetting;
        private Dao.TrafficShapingPolicy trafficShapingPolicy;
        private Dao.DatastoreFile datastoreFile;
        private Dao.Tag tag;
		private Dao.ResourcePoolCompound resourcePoolCompound;
        private Dao.IpAddressDefinition ipAddressDefinition;
        private Dao.ScenarioRelation scenarioRelation;
        private Dao.MachineAccount machineAccount;
        private Dao.CustomProperty customProperty;
        private Dao.DeployHistory deployHistory;
        private Dao.MachineAccessHistory machineAccessHistory;


        /// <summary>
        /// Stores the session without creating any Dao. The first read of a property causes the
        /// first session.GetDao call for that type.
        /// </summary>
        public CmdbDao(Transaction session)
        {
            this.session = session;
        }

        /// <summary>
        /// Each property below follows the same pattern. On first access the backing field is null,
        /// so GetDao asks the session for the Dao and writes it into that field through the ref
        /// parameter. Later accesses return the cached instance.
        /// </summary>
        public Dao.Manager Manager
        {
            get
            {
                return GetDao(ref manager);
            }
        }

        public Dao.Machine Machine
        {
            get
            {
                return GetDao(ref machine);
            }
        }

        public Dao.PhysicalGroup PhysicalGroup
        {
            get
            {
                return GetDao(ref physicalGroup);
            }
        }

        public Dao.PartsGroup PartsGroup
        {
            get
            {
                return GetDao(ref partsGroup);
            }
        }

        public Dao.Parts Parts
        {
            get
            {
                return GetDao(ref parts);
            }
        }

        public Dao.DiskController DiskController
        {
            get
            {
                return GetDao(ref diskController);
            }
        }

        public Dao.DiskVolume DiskVolume
        {
            get
            {
                return GetDao(ref diskVolume);
            }
        }

        public Dao.DiskPartition DiskPartition
        {
            get
            {
                return GetDao(ref diskPartition);
            }
        }

        public Dao.Scenario Scenario
        {
            get
            {
                return GetDao(ref scenario);
            }
        }

        public Dao.NetworkDevice NetworkDevice
        {
            get
            {
                // Uses the two-type-argument overload so ExtendedParameterFlag is set to true when
                // this Dao is first created. It is the only property here that sets that flag.
                return GetDao<Dao.NetworkDevice, Model.NetworkDevice>(ref networkDevice, true);
            }
        }

        public Dao.DevicePort DevicePort
        {
            get
            {
                return GetDao(ref devicePort);
            }
        }

        public Dao.DeviceVlan DeviceVlan
        {
            get
            {
                return GetDao(ref deviceVlan);
            }
        }

        public Dao.PrivateVlan PrivateVlan
        {
            get
            {
                return GetDao(ref privateVlan);
            }
        }

        public Dao.VolumeGroup VolumeGroup
        {
            get
            {
                return GetDao(ref volumeGroup);
            }
        }

        public Dao.DiskVolumeRelation DiskVolumeRelation
        {
            get
            {
                return GetDao(ref diskVolumeRelation);
            }
        }

        public Dao.InstalledSoftware InstalledSoftware
        {
            get
            {
                return GetDao(ref installedSoftware);
            }
        }

        public Dao.MachineConfiguration MachineConfiguration
        {
            get
            {
                return GetDao(ref machineConfiguration);
            }
        }

        public Dao.ScenarioImage ScenarioImage
        {
            get
            {
                // The explicit type argument resolves to the same overload that inference would
                // pick for the other properties, so the behaviour is identical.
                return GetDao<Dao.ScenarioImage>(ref scenarioImage);
            }
        }

        public Dao.ServerGroup ServerGroup
        {
            get
            {
                return GetDao<Dao.ServerGroup>(ref serverGroup);
            }
        }

        public Dao.ServerDefinition ServerDefinition
        {
            get
            {
                return GetDao<Dao.ServerDefinition>(ref serverDefinition);
            }
        }

        public Dao.MachineProfile MachineProfile
        {
            get
            {
                return GetDao(ref machineProfile);
            }
        }

        public Dao.ComputerSystemProfile ComputerSystemProfile
        {
            get
            {
                return GetDao(ref comsysProfile);
            }
        }

        public Dao.CustomProfile CustomProfile
        {
            get
            {
                return GetDao(ref customProfile);
            }
        }

        public Dao.OsCustomSetting OsCustomSetting
        {
            get
            {
                return GetDao(ref osCustomSetting);
            }
        }

        public Dao.TrafficShapingPolicy TrafficShapingPolicy
        {
            get
            {
                return GetDao(ref trafficShapingPolicy);
            }
        }

        public Dao.DatastoreFile DatastoreFile
        {
            get
            {
                return GetDao<Dao.DatastoreFile>(ref datastoreFile);
            }
        }

        public Dao.Tag Tag
        {
            get
            {
                return GetDao<Dao.Tag>(ref tag);
            }
        }

        public Dao.ResourcePoolCompound ResourcePoolCompound
        {
            get
            {
                return GetDao(ref resourcePoolCompound);
            }
        }

        public Dao.IpAddressDefinition IPAddressDefinition
        {
            get
            {
                return GetDao(ref ipAddressDefinition);
            }
        }

        public Dao.ScenarioRelation ScenarioRelation
        {
            get
            {
                return GetDao(ref scenarioRelation);
            }
        }

        public Dao.MachineAccount MachineAccount
        {
            get
            {
                return GetDao(ref machineAccount);
            }
        }

        public Dao.CustomProperty CustomProperty
        {
            get
            {
                return GetDao(ref customProperty);
            }
        }

        public Dao.DeployHistory DeployHistory
        {
            get
            {
                return GetDao(ref deployHistory);
            }
        }

        public Dao.MachineAccessHistory MachineAccessHistory
        {
            get
            {
                return GetDao(ref machineAccessHistory);
            }
        }

        /// <summary>
        /// Lazy cache-or-fetch. The ref parameter lets one helper fill any backing field. A
        /// non-null cache short-circuits, so the session is asked at most once per field until the
        /// field is cleared.
        /// </summary>
        private TDao GetDao<TDao>(ref TDao cache)
        {
            if (cache != null)
            {
                return cache;
            }
            // Assigning to the ref parameter stores the Dao in the caller's field, not just in a
            // local. That store is what makes the next property read a cache hit.
            cache = session.GetDao<TDao>();
            return cache;
        }

        /// <summary>
        /// Same caching as the single-type overload, with one extra step on a miss. The constraints
        /// let ExtendedParameterFlag be set on the freshly fetched Dao. Because the flag is set
        /// only on a miss, a cached Dao keeps the value from its first fetch even if a different
        /// flag is passed later.
        /// </summary>
        private TDao GetDao<TDao, TModel>(ref TDao cache, bool extParamFlag)
        where TDao : Dao.Element<TModel>
        where TModel : Model.ModelBase
        {
            if (cache != null)
            {
                return cache;
            }
            cache = session.GetDao<TDao>();
            cache.ExtendedParameterFlag = extParamFlag;
            return cache;
        }

        /// <summary>
        /// Clears the session and the Dao cache fields listed below. If a property whose field was
        /// cleared is read afterwards, GetDao finds a null cache and dereferences the null session,
        /// so the instance is not reusable after this call.
        /// </summary>
        public void Dispose()
        {
            session = null;
            manager = null;
            machine = null;
            physicalGroup = null;
            partsGroup = null;
            parts = null;
            diskController = null;
            diskVolume = null;
            diskPartition = null;
            scenario = null;
            networkDevice = null;
            devicePort = null;
            deviceVlan = null;
            privateVlan = null;
            volumeGroup = null;
            diskVolumeRelation = null;
            installedSoftware = null;
            machineConfiguration = null;
            scenarioImage = null;
            serverGroup = null;
            machineProfile = null;
            comsysProfile = null;
            customProfile = null;
            osCustomSetting = null;
            trafficShapingPolicy = null;
            datastoreFile = null;
            tag = null;
        }

        /// <summary>
        /// Most Connect overloads wrap the single target with ToArray because the Dao call takes an
        /// array of children plus the parent. Wrapping in AcceptAlready makes a repeat connect of
        /// the same pair quiet.
        /// </summary>
        public void Connect(Model.PhysicalGroup target, Model.Manager to)
        {
            AcceptAlready(() => PhysicalGroup.Connect(to, ToArray(target)));
        }

        public void Connect(Model.Machine target, Model.Manager to)
        {
            // Here the Dao receives the machine object itself plus its Name, rather than a
            // one-element array.
            AcceptAlready(() => Machine.Connect(to, target, target.Name));
        }

        public void Connect(Model.Machine target, Model.PhysicalGroup to)
        {
            AcceptAlready(() => Machine.Connect(to, ToArray(target)));
        }

        public void Connect(Model.PartsGroup target, Model.Machine to)
        {
            AcceptAlready(() => PartsGroup.Connect(to, ToArray(target)));
        }

        public void Connect(Model.Parts target, Model.PartsGroup to)
        {
            AcceptAlready(() => Parts.Connect(to, ToArray(target)));
        }

        public void Connect(Model.DiskController target, Model.Parts to)
        {
            AcceptAlready(() => DiskController.Connect(to, ToArray(target)));
        }

        /// <summary>
        /// The four integers go straight through to the Dao along with the volume and controller.
        /// Nothing here checks their ranges.
        /// </summary>
        public void Connect(Model.DiskVolume target, Model.DiskController to, Int32 lun, Int32 weight, Int32 limit, Int32 reservation)
        {
            AcceptAlready(() => DiskVolume.Connect(to, target, lun, weight, limit, reservation));
        }

        /// <summary>
        /// Both ends are DiskPartition: the partition passed as "to" acts as the parent of
        /// "target".
        /// </summary>
        public void Connect(Model.DiskPartition target, Model.DiskPartition to)
        {
            AcceptAlready(() => DiskPartition.Connect(to, ToArray(target)));
        }

        public void Connect(Model.Scenario target, Model.Manager to)
        {
            // Passes the scenario's ManagedName as the name argument, where the machine overload
            // passes Name.
            AcceptAlready(() => Scenario.Connect(to, target, target.ManagedName));
        }

        public void Connect(Model.NetworkDevice target, Model.Manager to)
        {
            AcceptAlready(() => NetworkDevice.Connect(to, ToArray(target)));
        }

        public void Connect(Model.NetworkDevice target, Model.PhysicalGroup to)
        {
            AcceptAlready(() => NetworkDevice.Connect(to, ToArray(target)));
        }

        public void Connect(Model.DeviceVlan target, Model.NetworkDevice to)
        {
            AcceptAlready(() => DeviceVlan.Connect(to, ToArray(target)));
        }

        /// <summary>
        /// The MachineProfile itself is not linked. Its ComputerSystemProfile is connected to the
        /// scenario through the ComputerSystemProfile Dao.
        /// </summary>
        public void Connect(Model.MachineProfile target, Model.Scenario to)
        {
            AcceptAlready(() => ComputerSystemProfile.Connect(to, target.ComputerSystemProfile));
        }

        public void Connect(Model.CustomProfile target, Model.Scenario to)
        {
            // Connects the profile's OsCustomSetting to the scenario, passing the scenario's
            // Identifier rather than the scenario object.
            AcceptAlready(() => OsCustomSetting.Connect(to.Identifier, target.OsCustomSetting));
        }

        public void Connect(Model.DatastoreFile target, Model.DiskPartition to)
        {
            AcceptAlready(() => DatastoreFile.Connect(to, ToArray(target)));
        }

        /// <summary>
        /// Unlike Connect, each Disconnect calls the Dao without AcceptAlready, so any
        /// DataAccessException propagates unchanged and is not logged here.
        /// </summary>
        public void Disconnect(Model.PhysicalGroup target, Model.Manager from)
        {
            PhysicalGroup.Disconnect(from, ToArray(target));
        }

        public void Disconnect(Model.Machine target, Model.Manager from)
        {
            Machine.Disconnect(from, ToArray(target));
        }

        public void Disconnect(Model.Machine target, Model.PhysicalGroup from)
        {
            Machine.Disconnect(from, ToArray(target));
        }

        public void Disconnect(Model.PartsGroup target, Model.Machine from)
        {
            PartsGroup.Disconnect(from, ToArray(target));
        }

        public void Disconnect(Model.Parts target, Model.PartsGroup from)
        {
            Parts.Disconnect(from, ToArray(target));
        }

        public void Disconnect(Model.DiskController target, Model.Parts from)
        {
            DiskController.Disconnect(from, ToArray(target));
        }

        public void Disconnect(Model.DiskVolume target, Model.DiskController from)
        {
            DiskVolume.Disconnect(from, ToArray(target));
        }

        public void Disconnect(Model.DiskPartition target, Model.DiskPartition from)
        {
            DiskPartition.Disconnect(from, ToArray(target));
        }

        public void Disconnect(Model.Scenario target, Model.Manager from)
        {
            Scenario.Disconnect(from, ToArray(target));
        }

        public void Disconnect(Model.NetworkDevice target, Model.Manager from)
        {
            NetworkDevice.Disconnect(from, ToArray(target));
        }

        public void Disconnect(Model.NetworkDevice target, Model.PhysicalGroup from)
        {
            NetworkDevice.Disconnect(from, ToArray(target));
        }

        public void Disconnect(Model.DeviceVlan target, Model.NetworkDevice from)
        {
            DeviceVlan.Disconnect(from, ToArray(target));
        }

        public void Disconnect(Model.OsCustomSetting target, Model.Scenario from)
        {
            // Takes the OsCustomSetting directly and passes the scenario's Identifier, mirroring
            // how the CustomProfile overload of Connect links them.
            OsCustomSetting.Disconnect(from.Identifier, target);
        }

        public void Disconnect(Model.DatastoreFile target, Model.DiskPartition from)
        {
            DatastoreFile.Disconnect(from, ToArray(target));
        }

        // 既接続の場合はエラーを返さないConnect処理を行う。
        // 既接続判定は、Sql例外のエラー番号「2627」で判定する。
        private void AcceptAlready(Action connect)
        {
            // The delegate runs immediately inside the try. Only a DataAccessException is
            // inspected, and any other exception type passes through untouched.
            try
            {
                connect();
            }
            catch (DataAccessException e)
            {
                // The SQL error number sits on the inner exception. If the inner exception is
                // missing or is not a SqlException, the cast yields null and the error is treated
                // as a real failure.
                var inner = e.InnerException as System.Data.SqlClient.SqlException;
                if (inner != null && inner.Number == 2627) return; // 既に接続済み
                // Every other data-access error is logged to the Cmdb logger first and then
                // rethrown wrapped in CmdbOperationException. Callers therefore see a single
                // exception type for Connect failures.
                Logger.Cmdb.Error(e);
                throw new CmdbOperationException(e);
            }
        }

        /// <summary>
        /// Adapts a single model object to the array parameter that the Dao Connect and Disconnect
        /// methods take; the result always has exactly one element.
        /// </summary>
        private T[] ToArray<T>(T obj)
        {
            return new T[] { obj };
        }
    }
}
