/*
 * Checks the disk list of a machine profile against the rules of three request kinds: create,
 * reconfigure and import. Each request method reads every entry's request type, storage type and
 * disk type as enums and applies its own rules on request type and DeviceSlot. It then hands Add
 * and Modify sizes to ValidateDiskSize. Each of them ends with ValidateCommon, which enforces at
 * most one system disk and forbids a RAW system disk across the whole list.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Models.Common.v20131013;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class DiskProfilesValidator {
        /// <summary>
        /// An empty or null list passes. The allowSystemDiskSizeIsZero flag only decides whether a
        /// system disk of size 0 is accepted.
        /// </summary>
        public static void ValidateCreateHostRequest(this DiskProfiles model, bool allowSystemDiskSizeIsZero) {
            if (model.IsEmpty()) {
                return;
            }

            foreach (var diskProfile in model) {
                // Each string field is turned into its enum, and the Disks.* name is passed along
                // for the error report.
                var profileRequest = diskProfile.RequestType.ToEnum<WebDiskProfileRequest>("Disks.RequestType");
                var storageType = diskProfile.Type.ToEnum<WebStorageType>("Disks.Type");
                var diskType = diskProfile.DiskType.ToEnum<WebDiskType>("Disks.DiskType");
                var slot = diskProfile.DeviceSlot;

                // Web ディスクプロファイルに Add 以外あるのはおかしい
                if (profileRequest != WebDiskProfileRequest.Add || slot.IsNotBlank()) {
                    // The same exception covers a DeviceSlot that is given, so a create request
                    // accepts only Add entries without a slot.
                    throw new HttpInvalidDiskProfileException(slot, profileRequest);
                }

                ValidateDiskSize(diskProfile, diskType, storageType, allowSystemDiskSizeIsZero);
            }

            // ValidateCommon runs after the loop because its check counts over all entries.
            model.ValidateCommon();
        }

        /// <summary>
        /// Checks a reconfigure disk list. A slotless entry must be an Add, and a slotted entry
        /// must be Modify, Delete or Disconnect on a slot not used before in the list.
        /// </summary>
        public static void ValidateReconfigureHostRequest(this DiskProfiles model) {
            if (model.IsEmpty()) {
                return;
            }

            // 重複チェック用辞書
            var addedSlots = new System.Collections.Generic.Dictionary<string, bool>();

            foreach (var diskProfile in model) {
                var profileRequest = diskProfile.RequestType.ToEnum<WebDiskProfileRequest>("Disks.RequestType");
                var storageType = diskProfile.Type.ToEnum<WebStorageType>("Disks.Type");
                var diskType = diskProfile.DiskType.ToEnum<WebDiskType>("Disks.DiskType");
                var slot = diskProfile.DeviceSlot;

                // A blank slot means a new disk, so only Add may omit a slot. A given
                // slot names an existing disk, so Add with a slot is rejected.
                if (slot.IsBlank()) {
                    if (profileRequest != WebDiskProfileRequest.Add) {
                        throw new HttpInvalidDiskProfileException(slot, profileRequest);
                    }
                } else {
                    if (profileRequest == WebDiskProfileRequest.Add) {
                        throw new HttpInvalidDiskProfileException(slot, profileRequest);
                    }

                    // Only non-blank slots are tracked. Two entries for the same slot throw on the
                    // second one.
                    if (addedSlots.ContainsKey(slot)) {
                        throw new HttpDuplicatedDiskProfileException(slot);
                    }
                    addedSlots[slot] = true;
                }

                // Modify and Delete are refused for RAW disks, and Disconnect is allowed only for
                // RAW. Among these three requests, an existing RAW disk can therefore only be
                // disconnected.
                if (profileRequest == WebDiskProfileRequest.Modify || profileRequest == WebDiskProfileRequest.Delete) {
                    if (diskType.IsRaw()) {
                        throw new HttpInvalidDiskProfileException(storageType, diskType, profileRequest);
                    }
                }

                if (profileRequest == WebDiskProfileRequest.Disconnect && !diskType.IsRaw()) {
                    throw new HttpInvalidDiskProfileException(storageType, diskType, profileRequest);
                }

                // For a system disk, Add and Delete are refused here. Disconnect needs RAW, which
                // ValidateCommon rejects for a system disk, so of these four requests only Modify
                // can reach it.
                if (profileRequest == WebDiskProfileRequest.Add || profileRequest == WebDiskProfileRequest.Delete) {
                    if (storageType == WebStorageType.SystemDisk) {
                        throw new HttpInvalidDiskProfileException(storageType, diskType, profileRequest);
                    }
                }
                // Only Add and Modify carry a size to check. A system disk of size 0 is never
                // exempt here, because false is passed.
                if (profileRequest == WebDiskProfileRequest.Add || profileRequest == WebDiskProfileRequest.Modify) {
                    ValidateDiskSize(diskProfile, diskType, storageType, false);
                }
            }

            model.ValidateCommon();
        }

        /// <summary>
        /// Checks an import disk list. Like create, only Add is allowed, but a DeviceSlot may be
        /// given as long as it is unique, and a system disk of size 0 is always accepted.
        /// </summary>
        public static void ValidateImportHostRequest(this DiskProfiles model) {
            if (model.IsEmpty()) {
                return;
            }

            // 重複チェック用辞書
            var addedSlots = new System.Collections.Generic.Dictionary<string, bool>();

            foreach (var diskProfile in model) {
                var profileRequest = diskProfile.RequestType.ToEnum<WebDiskProfileRequest>("Disks.RequestType");
                var storageType = diskProfile.Type.ToEnum<WebStorageType>("Disks.Type");
                var diskType = diskProfile.DiskType.ToEnum<WebDiskType>("Disks.DiskType");
                var slot = diskProfile.DeviceSlot;

                if (profileRequest != WebDiskProfileRequest.Add) {
                    throw new HttpInvalidDiskProfileException(slot, profileRequest);
                }

                // Blank slots are not tracked, so any number of slotless entries may be present.
                if (slot.IsNotBlank()) {
                    if (addedSlots.ContainsKey(slot)) {
                        throw new HttpDuplicatedDiskProfileException(slot);
                    }
                    addedSlots[slot] = true;
                }

                ValidateDiskSize(diskProfile, diskType, storageType, true);
            }

            model.ValidateCommon();

        }

        /// <summary>
        /// Whole-list rules shared by the three request checks. An empty or null list passes.
        /// </summary>
        public static void ValidateCommon(this DiskProfiles model) {
            if (model.IsEmpty()) {
                return;
            }
            int systemDiskCount = 0;
            foreach (var diskProfile in model) {
                var profileRequest = diskProfile.RequestType.ToEnum<WebDiskProfileRequest>("Disks.RequestType");
                var storageType = diskProfile.Type.ToEnum<WebStorageType>("Disks.Type");
                var diskType = diskProfile.DiskType.ToEnum<WebDiskType>("Disks.DiskType");
                if (storageType == WebStorageType.SystemDisk) {
                    // ゲストは OS の場所なので RAW をシステムディスクにすることはできない
                    if (diskType.IsRaw()) {
                        throw new HttpInvalidDiskProfileException(storageType, diskType, profileRequest);
                    }
                    ++systemDiskCount;
                }
            }
            // For example, two SystemDisk entries in one create request give a count of 2 and
            // throw. This counts entries whatever their request type.
            if (systemDiskCount > 1) {
                throw new HttpDuplicatedDiskProfileException(WebStorageType.SystemDisk);
            }
        }

        /**
         * ディスク容量のチェックを行う。
         * "RAW" の場合は DiskSizeBase 以上であることをチェックする。
         *
         * @param diskProfile
         * @param diskType
         * @param storageType
         * @param allowSystemDiskSizeIsZero システムディスクのサイズに 0 が指定されていた場合にエラーとしない。
         */
        private static void ValidateDiskSize(DiskProfile diskProfile, WebDiskType diskType, WebStorageType storageType, bool allowSystemDiskSizeIsZero) {
            // RAW disks are exempt from the 10 to 99999999 bound and from the size-0 allowance.
            // Their range runs from Constants.DiskSizeBase up to int.MaxValue.
            if (diskType.IsRaw()) {
                BaseValidator.ValidateRange(diskProfile.Size, "Disks.Size", Constants.DiskSizeBase, int.MaxValue);
                return;
            }

            // システムディスクは、許可されていればサイズ 0 を受け付ける
            if (storageType == WebStorageType.SystemDisk) {
                // With the flag set, only exactly 0 returns early. A system disk of size 5 still
                // goes to the range check below.
                if (allowSystemDiskSizeIsZero && diskProfile.Size == 0) {
                    return;
                }
            }

            // Non-RAW disks, including a system disk without the exemption, must pass the range
            // check from 10 to 99999999.
            BaseValidator.ValidateRange(diskProfile.Size, "Disks.Size", 10, 99999999);
        }
    }
}
