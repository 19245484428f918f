/*
 * Maps a monitored object's state to an integer index from the icon enumerations in
 * RM_SVIF_API.cs. The server and disk volume methods take the same three inputs and differ only in
 * which enumeration they draw from (1–8 for servers, 33–40 for volumes). The server group method
 * ignores gathering state and adds a part-stop state. Each method first switches on the object
 * status and then, for most statuses, on the threshold status. Combinations that no case matches
 * fall through to a closing return.
 */
namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// GUI Util class
    /// </summary>
    public class RmGuiUtil
    {
        /// <summary>
        /// Get image index of server.
        /// </summary>
        /// <param name="status">Server status</param>
        /// <param name="threst">Threshold status</param>
        /// <param name="gather">Server gathering</param>
        /// <returns>Image index</returns>
        public static int GetImageIndex(RmServerStatus status, ThresholdStatus threst, RmGathering gather)
        {
            // Stopped gathering only replaces a Normal status; a PartError or Error server skips
            // this block and keeps its error icon. For example, gather Stopped with status Normal
            // and threshold Warning returns Stop (3), not NormalThreWarning (5).
            if (gather == RmGathering.Stopped ||
                gather == RmGathering.StoppedByPvm)
            {
                // When gathering is stopped, status is normal.
                // (It ignores a disk error, or unknown error.)
                if (status == RmServerStatus.Normal)
                {
                    return (int)ServerIcon.Stop;
                }
            }

            // For Normal and PartError the threshold picks one of three variants; for Error the
            // threshold is not consulted.
            switch (status)
            {
                case RmServerStatus.Normal:
                    switch (threst)
                    {
                        case ThresholdStatus.Normal:
                            return (int)ServerIcon.Normal;

                        case ThresholdStatus.Warning:
                            return (int)ServerIcon.NormalThreWarning;

                        case ThresholdStatus.Error:
                            return (int)ServerIcon.NormalThreError;
                    }
                    // A threshold value not listed above leaves the inner switch and reaches the
                    // Stop return at the end.
                    break;

                case RmServerStatus.PartError:
                    switch (threst)
                    {
                        case ThresholdStatus.Normal:
                            return (int)ServerIcon.PartError;

                        case ThresholdStatus.Warning:
                            return (int)ServerIcon.PartErrorThreWarning;

                        case ThresholdStatus.Error:
                            return (int)ServerIcon.PartErrorThreError;
                    }
                    break;

                // Error has no threshold variants in ServerIcon, so Error with a Warning threshold
                // still returns 4.
                case RmServerStatus.Error:
                    return (int)ServerIcon.Error;
            }
            // Any status without a case, and any unmatched threshold under Normal or PartError,
            // ends here with Stop (3).
            return (int)ServerIcon.Stop;
        }

        /// <summary>
        /// Get image index of disk volume.
        /// </summary>
        /// <param name="status">Disk vlume status</param>
        /// <param name="threst">Threshold status</param>
        /// <param name="gather">Server gathering</param>
        /// <returns>Image index</returns>
        public static int GetDiskVolumeImageIndex(RmServerStatus status, ThresholdStatus threst, RmGathering gather)
        {
            // Same override as for servers: only a Normal volume is shown as Stop while gathering
            // is stopped. Error and part-error volumes keep their icons.
            if (gather == RmGathering.Stopped ||
                gather == RmGathering.StoppedByPvm)
            {
                // When gathering is stopped, status is normal.
                // (It ignores a disk error, or unknown error.)
                if (status == RmServerStatus.Normal)
                {
                    return (int)DiskVolumeIcon.Stop;
                }
            }

            // Same mapping as the server method, with DiskVolumeIcon values: Normal gives 33, 37
            // or 38 and PartError gives 34, 39 or 40 for threshold Normal, Warning or Error.
            switch (status)
            {
                case RmServerStatus.Normal:
                    switch (threst)
                    {
                        case ThresholdStatus.Normal:
                            return (int)DiskVolumeIcon.Normal;

                        case ThresholdStatus.Warning:
                            return (int)DiskVolumeIcon.NormalThreWarning;

                        case ThresholdStatus.Error:
                            return (int)DiskVolumeIcon.NormalThreError;
                    }
                    break;

                case RmServerStatus.PartError:
                    switch (threst)
                    {
                        case ThresholdStatus.Normal:
                            return (int)DiskVolumeIcon.PartError;

                        case ThresholdStatus.Warning:
                            return (int)DiskVolumeIcon.PartErrorThreWarning;

                        case ThresholdStatus.Error:
                            return (int)DiskVolumeIcon.PartErrorThreError;
                    }
                    break;

                case RmServerStatus.Error:
                    return (int)DiskVolumeIcon.Error;
            }
            // Statuses without a case and unmatched thresholds under Normal or PartError end with
            // Stop (35).
            return (int)DiskVolumeIcon.Stop;
        }

        /// <summary>
        /// Get image index of server group.
        /// </summary>
        /// <param name="status">Server group status</param>
        /// <param name="threst">Threshold status</param>
        /// <returns>Image index</returns>
        public static int GetImageIndex(RmServerGroupStatus status, ThresholdStatus threst)
        {
            // Groups have four status branches, each split by threshold. For example, PartStop
            // with Warning returns 18.
            switch (status)
            {
                case RmServerGroupStatus.Normal:
                    switch (threst)
                    {
                        case ThresholdStatus.Normal:
                            return (int)ServerGroupIcon.Normal;

                        case ThresholdStatus.Warning:
                            return (int)ServerGroupIcon.NormalThreWarning;

                        case ThresholdStatus.Error:
                            return (int)ServerGroupIcon.NormalThreError;
                    }
                    break;

                case RmServerGroupStatus.PartError:
                    switch (threst)
                    {
                        case ThresholdStatus.Normal:
                            return (int)ServerGroupIcon.PartError;

                        case ThresholdStatus.Warning:
                            return (int)ServerGroupIcon.PartErrorThreWarning;

                        case ThresholdStatus.Error:
                            return (int)ServerGroupIcon.PartErrorThreError;
                    }
                    break;

                case RmServerGroupStatus.PartStop:
                    switch (threst)
                    {
                        case ThresholdStatus.Normal:
                            return (int)ServerGroupIcon.PartStop;

                        case ThresholdStatus.Warning:
                            return (int)ServerGroupIcon.PartStopThreWarning;

                        case ThresholdStatus.Error:
                            return (int)ServerGroupIcon.PartStopThreError;
                    }
                    break;

                // Any group status other than the four listed returns Stop (12) directly. The
                // position of this default label among the cases does not change which case is
                // taken.
                default:
                    return (int)ServerGroupIcon.Stop;

                // Unlike the server and volume methods, an Error group carries threshold variants:
                // 13, 20 or 21 for threshold Normal, Warning or Error.
                case RmServerGroupStatus.Error:
                    switch (threst)
                    {
                        case ThresholdStatus.Normal:
                            return (int)ServerGroupIcon.Error;

                        case ThresholdStatus.Warning:
                            return (int)ServerGroupIcon.ErrorThreWarning;

                        case ThresholdStatus.Error:
                            return (int)ServerGroupIcon.ErrorThreError;
                    }
                    break;
            }
            // Reached only when a listed group status meets a threshold value with no case. The
            // fallback here is Error (13), not Stop as in the other two methods.
            return (int)ServerGroupIcon.Error;
        }
    }
}
