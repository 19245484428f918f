/*
 * Checks a CreateDiskVolume request. A missing body is a bad request and Size must pass the range
 * check from 1 to 2097151. Which storage fields are required then depends on whether DiskArray is
 * given.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Requests.v20141225;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class CreateDiskVolumeValidator {
        public static void Validate(this CreateDiskVolume model) {
            if (model == null) {
                throw new HttpBadRequestException("Missing request body.");
            }
            BaseValidator.ValidateRange(model.Size, "Size", 1, 2097151);

            // Without a DiskArray, the normalized StoragePoolTags and Name are both required. With
            // a DiskArray, Name is not checked, and either StoragePool or the normalized
            // StoragePoolTags is enough.
            if (model.DiskArray.IsEmpty<char>()) {
                BaseValidator.ValidateNotBlank(model.StoragePoolTags.NormalizeTag(), "StoragePoolTags");
                BaseValidator.ValidateNotBlank(model.Name, "Name");
            }
            else {
                // This throws only when both are blank; one non-blank value passes.
                if (model.StoragePool.IsBlank() && model.StoragePoolTags.NormalizeTag().IsBlank()) {
                    throw new HttpArgumentNullException("StoragePool and StoragePoolTags");
                }
            }
        }
    }
}
