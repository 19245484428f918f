namespace WebConsole.Web.Util
{
    /// <summary>
    /// Constants of the console's tables (written from their callers).
    /// </summary>
    public static class TALTANORConstants
    {
        /// <summary>
        /// The server configuration table of a host's network settings.
        /// </summary>
        public static class DisplayServerConfiguration
        {
            /// <summary>
            /// Its columns, in display order (NetworkUtility builds the table with five).
            /// </summary>
            public enum Column
            {
                NicNumber = 0,
                NetworkName = 1,
                SwitchName = 2,
                VlanName = 3,
                Tag = 4
            }
        }
    }
}
