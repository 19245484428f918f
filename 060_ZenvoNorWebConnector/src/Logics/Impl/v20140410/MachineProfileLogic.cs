/*
 * Converts a machine profile into this version's API model. Custom setting properties become a
 * name/value collection, and disks go through ConvertDiskProfiles2. For each disk,
 * SetNormalDiskProfile fills in a missing name or datastore from the disk's device path. The
 * datastore fill needs the public VMServer property, and it combines the found datastore name with
 * the inherited VMServerVirtualViewPath. So the caller must set VMServer before the conversion
 * runs, or missing datastores stay blank.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;
using ZenvoNor.WebConnector;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Common.v20110902;
using ZenvoNor.WebConnector.Models.Common.v20131013;
using ZenvoNor.WebConnector.Models.Common.v20140410;
using ZenvoNor.WebConnector.Models.Responses.v20121020;
using CustomProperties = ZenvoNor.WebConnector.Models.Common.v20140410.CustomProperties;
using CustomProperty = ZenvoNor.WebConnector.Models.Common.v20140410.CustomProperty;
using DiskProfile = ZenvoNor.WebConnector.Models.Common.v20131013.DiskProfile;
using MachineProfile = ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile;
using MachineProfileBase = ZenvoNor.WebConnector.Models.Common.v20110902.MachineProfileBase;

namespace ZenvoNor.WebConnector.Logics.Impl.v20140410
{
    public class MachineProfileLogic : v20131013.MachineProfileLogic
    {
        /// <summary>
        /// When this is null, a blank disk datastore is left blank.
        /// </summary>
        public Machine VMServer { get; set; }

        protected override void SetMachineProfile(MachineProfileBase r, Model.MachineProfile machineProfile)
        {
            ((MachineProfile) r).Properties = this.ConvertCustomProperties(machineProfile.CustomSettingProfile);
        }

        /// <summary>
        /// A null custom profile or an empty property list gives an empty collection, never null.
        /// Otherwise each property's Name and Value are copied in order.
        /// </summary>
        CustomProperties ConvertCustomProperties(CustomSettingProfile custom)
        {
            if (custom == null || custom.Properties.IsEmpty())
            {
                return new CustomProperties();
            }
            return custom.Properties.
                Select(e => new CustomProperty()
                            {
                                Name = e.Name,
                                Value = e.Value
                            }).
                ToCollection<CustomProperties, CustomProperty>();
        }

        protected override void SetDiskProfiles(MachineProfileBase r, IEnumerable<Models.Common.v20110902.DiskProfile> disks)
        {
            ((MachineProfile) r).Disks = this.
                ConvertDiskProfiles2(disks);
        }

        /// <summary>
        /// Example: the base leaves Name blank and Datastore blank, and DevicePath is "p". Name
        /// becomes "p", and Datastore is looked up only if VMServer is set. If both fields are
        /// already filled, or DevicePath is blank, nothing changes.
        /// </summary>
        protected override void SetNormalDiskProfile(DiskProfile r, StorageProfile diskProfile)
        {
            base.SetNormalDiskProfile(r, diskProfile);
            if (r.Name.IsNotBlank() && r.Datastore.IsNotBlank())
            {
                return;
            }

            if (diskProfile.DevicePath.IsBlank())
            {
                return;
            }

            var datastoreLogic = LogicFactory.Get<IDatastoreLogic>();
            if (r.Name.IsBlank())
            {
                r.Name = diskProfile.DevicePath;
            }

            if (r.Datastore.IsBlank() && VMServer != null)
            {
                // The datastore name is found from the VM server and the device path, then joined
                // with the virtual view path into a full path.
                string datastoreName = datastoreLogic.GetDatastoreName(this.VMServer, diskProfile.DevicePath);
                r.Datastore = datastoreLogic.GetDatastoreFullPath(this.VMServerVirtualViewPath, datastoreName);
            }
        }

        protected override MachineProfileBase CreateMachineProfile()
        {
            return new MachineProfile();
        }
    }
}
