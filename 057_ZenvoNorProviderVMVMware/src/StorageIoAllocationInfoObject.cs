/*
 * Applies share and limit settings to a StorageIOAllocationInfo in place. Each setter reports
 * whether it changed anything, and Modify returns true if either did. A zero input stands for a
 * default: shares become 1000 and the limit becomes -1.
 */
using VimApi;


namespace ZenvoNor.Provider.VM.VMware
{
    internal class StorageIoAllocationInfoObject
    {
        public static bool Modify(StorageIOAllocationInfo info, int share, int limit, int reservation)
        {
            bool modified = false;

            if (info.IsNotNull())
            {
                // Both setters run even when the first reports a change, because the checks are
                // separate statements.
                if (SetShare(info, share))
                {
                    modified = true;
                }
                if (SetLimit(info, limit))
                {
                    modified = true;
                }
            }

            return modified;
        }

        public static bool SetShare(StorageIOAllocationInfo info, int weight)
        {
            // The current shares are reduced to a number by VMwareDiskVolume.ConvertShare before
            // the comparison.
            var nowWeight = VMwareDiskVolume.ConvertShare(info.shares);

            weight = weight == 0 ? 1000 : weight;
            if (weight == nowWeight)
            {
                return false;
            }

            info.shares = SharesInfoObject.ConvertDiskShares(weight);
            return true;
        }

        public static bool SetLimit(StorageIOAllocationInfo info, int limit)
        {
            // In the vSphere API -1 means no limit. limitSpecified must be set below, or the
            // serializer leaves the value out.
            limit = limit == 0 ? -1 : limit;

            if (limit == info.limit)
            {
                return false;
            }

            info.limit = limit;
            info.limitSpecified = true;
            return true;
        }

        public static bool SetReservation(StorageIOAllocationInfo info, int reservation)
        {
            if (reservation == info.reservation)
            {
                return false;
            }

            info.reservation = reservation;
            info.reservationSpecified = true;
            return true;
        }
    }
}
