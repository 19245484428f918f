/*
 * Tracks the remote host's total and free space and turns them into display strings and a usage
 * percentage. Update sets TotalSize before AvailableFreeSpace. That order matters because the
 * free-space setter computes usage from the current TotalSize. A negative free value resets both
 * figures to zero.
 */
using ZenvoNor.Gui.ConsoleBase.Tools;

namespace ZenvoNor.Gui.FileTransferClient
{
    class RemoteHostInfo : IRemoteHostInfo
    {
        public long TotalSize
        {
            get { return totalSize; }
            internal set
            {
                DisplayTotalSizeProperty.Value = value.IsZero() ? 0.ToString() : GuiUtility.GetHumanizeBytes(value);
                totalSize = value;
            }
        }
        private long totalSize;

        public long AvailableFreeSpace
        {
            get { return availableFreeSpace; }
            set
            {
                long usageSize = TotalSize - value;
                DisplayUsageSizeProperty.Value = usageSize.IsZero() ? 0.ToString() : GuiUtility.GetHumanizeBytes(usageSize);
                // Usage is rounded down to a whole percent and is zero unless both usage and total
                // are positive. For example, total 1000 and free 250 give usage 750 and 75
                // percent.
                UsagePercentage.Value = (usageSize.IsPositive() && TotalSize.IsPositive()) ? (int)(usageSize * 100 / TotalSize) : 0;
                DisplayAvailableFreeSpaceProperty.Value = value.IsZero() ? 0.ToString() : GuiUtility.GetHumanizeBytes(value);
                availableFreeSpace = value;
            }
        }
        private long availableFreeSpace;

        public NotifyProperty<string> DisplayTotalSizeProperty { get; private set; }

        public NotifyProperty<string> DisplayUsageSizeProperty { get; private set; }

        public NotifyProperty<string> DisplayAvailableFreeSpaceProperty { get; private set; }

        public NotifyProperty<int> UsagePercentage { get; private set; }

        public RemoteHostInfo()
        {
            NotifyProperty.SetNewInstance(this);

            // Starts with zero figures, so the display strings and percentage already have values
            // before any data arrives.
            Update(0, 0);
        }

        public void Update(long total, long free)
        {
            if (0 <= free)
            {
                TotalSize = total;
                AvailableFreeSpace = free;
            }
            else
            {
                TotalSize = 0;
                AvailableFreeSpace = 0;
            }
        }

        public void Update(string fullPath)
        {
            long total = 0;
            // The free space comes back as the return value and the total through the out
            // parameter; both then go through the same zero or negative handling.
            long free = Utility.GetAvailableFreeSpace(fullPath, out total);

            Update(total, free);
        }
    }
}
