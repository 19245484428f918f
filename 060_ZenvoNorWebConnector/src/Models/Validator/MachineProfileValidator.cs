/*
 * Validates a MachineProfile for create, reconfigure and import requests. Each entry point accepts
 * a null profile and then runs the shared CPU, Memory and Properties checks. After that it hands
 * the Disks list to the matching DiskProfilesValidator method. IsEmpty lets callers tell whether a
 * profile asks for any machine change at all.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Common.v20131013;
using ZenvoNor.WebConnector.Models.Common.v20140410;
using MachineProfile = ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile;

namespace ZenvoNor.WebConnector.Models.Validator {
    public static class MachineProfileValidator {
        /// <summary>
        /// Properties are not considered, so a profile that holds only Properties still counts as
        /// empty. ReconfigureHostValidator relies on this to reject requests with nothing to
        /// change.
        /// </summary>
        public static bool IsEmpty(this MachineProfile model) {
            if (model == null) {
                return true;
            }
            return (null == model.CPU) && (null == model.Memory) && model.Disks.IsEmpty();
        }

        /**
         * バリデーションを実行する MachineProfile
         * @param allowSystemDiskSizeIsZero システムディスクのサイズに 0 が指定されていた場合にエラーとしない。
         */

        public static void ValidateCreateHostRequest(this MachineProfile model, bool allowSystemDiskSizeIsZero = true) {
            // The default of true lets a system disk of size 0 pass unless a caller passes false.
            if (model == null) {
                return;
            }
            // The shared checks run before the disk checks, so CPU and Memory errors are reported
            // first.
            ValidateCommon(model);
            model.Disks.ValidateCreateHostRequest(allowSystemDiskSizeIsZero);
        }

        /// <summary>
        /// Runs the same shared checks, then applies the reconfigure rules for request type and
        /// slot to the disks.
        /// </summary>
        public static void ValidateReconfigureHostRequest(this MachineProfile model) {
            if (model == null) {
                return;
            }
            ValidateCommon(model);
            model.Disks.ValidateReconfigureHostRequest();
        }

        /// <summary>
        /// Runs the same shared checks, then the import disk rules, which allow unique slots and a
        /// system disk of size 0.
        /// </summary>
        public static void ValidateImportHostRequest(this MachineProfile model) {
            if (model == null) {
                return;
            }
            ValidateCommon(model);
            model.Disks.ValidateImportHostRequest();
        }

        private static void ValidateCommon(MachineProfile model) {
            // CPU and Memory are optional blocks. When given, Count and Size start at 1 while
            // Limit and Reservation may be 0, and Share must pass the enum check for its type.
            if (model.CPU != null) {
                BaseValidator.ValidateRange(model.CPU.Count, "CPU.Count", 1, 9999);
                BaseValidator.ValidateRange(model.CPU.Limit, "CPU.Limit", 0, 99999);
                BaseValidator.ValidateRange(model.CPU.Reservation, "CPU.Reservation", 0, 99999);
                BaseValidator.ValidateEnum<CpuShare>(model.CPU.Share, "CPU.Share");
            }

            if (model.Memory != null) {
                // Memory Size, Limit and Reservation share the upper bound of 99999999.
                BaseValidator.ValidateRange(model.Memory.Size, "Memory.Size", 1, 99999999);
                BaseValidator.ValidateRange(model.Memory.Limit, "Memory.Limit", 0, 99999999);
                BaseValidator.ValidateRange(model.Memory.Reservation, "Memory.Reservation", 0, 99999999);
                BaseValidator.ValidateEnum<MemoryShare>(model.Memory.Share, "Memory.Share");
            }

            // Each given property needs a non-blank Name.
            if (model.Properties.IsNotEmpty()) {
                foreach (var p in model.Properties) {
                    BaseValidator.ValidateNotBlank(p.Name, "Properties.Name");
                }
            }
        }
    }
}
