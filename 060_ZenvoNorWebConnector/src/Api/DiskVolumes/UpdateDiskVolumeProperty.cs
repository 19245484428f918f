/*
 * Updates the tags of a disk volume and returns the volume. InvokeImpl requires a body and reads
 * the volume through the storage logic. When tags are present, it resolves the disk array, finds
 * the managed volume with the same name on that array, writes the tags through the client, and
 * reads the volume again so the response shows the new tags.
 */
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Models.Responses.v20141225;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Utils;
using Req = ZenvoNor.WebConnector.Models.Requests.v20141225;
using DiskVolume = ZenvoNor.WebConnector.Models.Responses.v20141225.DiskVolume;

namespace ZenvoNor.WebConnector.Api.DiskVolumes
{
    [SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
    internal partial class UpdateDiskVolumeProperty : WebOperationBase<DiskVolume>
    {
        public string DiskArray { get; set; }
        public string SerialNumber { get; set; }
        public string DiskVolume { get; set; }
        public Req.UpdateDiskVolumeProperty Request { get; set; }

        public UpdateDiskVolumeProperty(string diskArray, string diskVolume, string serialNumber, Req.UpdateDiskVolumeProperty req)
        {
            DiskArray = diskArray;
            DiskVolume = diskVolume;
            SerialNumber = serialNumber;
            Request = req;
        }

        /// <summary>
        /// The request's tags are stored as the shell's -tag stores them (joined by spaces), then the disk volume is
        /// returned.
        /// </summary>
        internal override DiskVolume InvokeImpl()
        {
            if (Request == null)
            {
                throw new HttpBadRequestException("Missing request body.");
            }
            var logic = LogicFactory.Get<IStorageLogic>();
            var volume = logic.GetDiskVolume2(DiskArray, SerialNumber, DiskVolume);
            // A null Tags leaves the volume untouched, and the first read is returned; an empty
            // list still goes through, because joining zero items yields an empty string.
            if (Request.Tags != null)
            {
                var array = ((StorageLogic)logic).GetDiskArray(DiskArray, SerialNumber);
                // The volume is matched by name among the managed volumes of the array's
                // identifier, which gives the identifier the tag call needs.
                var model = Client.EnumerateDiskVolumeDetailByDiskArrayId(array.Identifier, ZenvoNor.ManagedStatus.Managed).First(e => e.Name == DiskVolume);
                Client.SetTagByDiskVolumeId(model.Identifier, string.Join(" ", Request.Tags));
                // The volume is read again after the write, because returning the first read would
                // show the old tags.
                volume = logic.GetDiskVolume2(DiskArray, SerialNumber, DiskVolume);
            }
            return volume;
        }
}
}
