namespace WebConsole.Perspective
{
    /// <summary>
    /// Column indexes of the Resource perspective's machine detail tables (written from their
    /// caller, MachineDetailAction.ashx: columns in the order its table models build them, then
    /// the count).
    /// </summary>
    public static class ResourceManageBasicOperation
    {
        /// <summary>
        /// The machine's accounts (out-of-band management information).
        /// </summary>
        public enum MachineAccountListTableColumnIndex
        {
            ConnectType = 0,
            UserName = 1,
            DestinationAddress = 2,
            Status = 3,
            LastUpdatedDatetime = 4,
            ColumnCount = 5
        }

        /// <summary>
        /// The machine's installed applications and patches.
        /// </summary>
        public enum SoftwareResourceListTableColumnIndex
        {
            Name = 0,
            Type = 1,
            Version = 2,
            SoftwareCount = 3
        }

        /// <summary>
        /// The machine's OS services.
        /// </summary>
        public enum ServiceListTableColumnIndex
        {
            Name = 0,
            StartupType = 1,
            WaitForStartup = 2,
            EditAction = 3,
            ColumnCount = 4
        }
    }
}
