/*
 * Renames, resizes, or both, one disk volume of a disk array as a job. The volume is found by name
 * or number, and a profile is built in which each new value falls back to the current one. The
 * current name and size travel with the profile as extended parameters. Unlike creation, only the
 * OS type forms the disk type here.
 */
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Api.DiskVolumes;
using UpdateDiskVolumeRequest = ZenvoNor.WebConnector.Models.Requests.v20141225.UpdateDiskVolume;

namespace ZenvoNor.WebConnector.Api.Jobs
{
    [SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
    internal class UpdateDiskVolume : ExecuteJobOperationBase
    {
        public UpdateDiskVolumeRequest Request { get; set; }

        public UpdateDiskVolume(UpdateDiskVolumeRequest req)
        {
            Request = req;
        }

        protected override string ExecuteJob()
        {
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }
            UpdateDiskVolumeValidator.Validate(Request);

            var array = LogicFactory.Get<IStorageLogic>().GetDiskArray(Request.DiskArray, Request.SerialNumber);
            var names = new Models.Base.StringCollection();
            var numbers = new System.Collections.Generic.List<int>();
            // A name, when given, wins over the number, so only one of them drives the lookup.
            if (Request.Name.IsNotBlank()) names.Add(Request.Name); else numbers.Add(Request.Number);
            // First throws if the lookup yields nothing, and with several matches only the first
            // is updated.
            var volume = DiskVolumeTargets.GetDiskVolumes(Client, array, Request.SerialNumber, names, numbers).First();

            // The old name and size go with the profile; a new size is given in GB (0 keeps it).
            var profile = new StorageProfile
            {
                Name = Request.NewName.IsNotBlank() ? Request.NewName : volume.Name,
                Size = Request.NewSize > 0 ? Request.NewSize * 1024 : volume.Size,
                Number = volume.Number,
                DiskType = (DiskType)(int)Request.OSType.SafeToEnum<CreateDiskVolume_OSType>("OSType"),
                TargetGuid = array.Identifier,
            };
            // Clearing first leaves only the two old-value keys, and the old size is stored as its
            // text.
            profile.ExtendedParameters.Clear();
            profile.ExtendedParameters["OldVolumeName"] = volume.Name;
            profile.ExtendedParameters["OldVolumeSize"] = volume.Size.ToString();

            // The logged size is the value actually sent, so a NewSize of 20 gives 20480. A
            // negative NewSize keeps the current size too.
            Logger.Info("Update DiskVolume: {0} ({1}) => Name = {2}, Size = {3}", volume.Name, volume.Number, profile.Name, profile.Size);
            return Client.UpdateDiskVolume(profile);
        }
}
}
