namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// Fixed values of the web connector's HTTP surface and unit conversions.
    /// </summary>
    public static class Constants
    {
        /// <summary>Request header naming the API version (yyyymmdd) the client speaks.</summary>
        public const string TaltanorApiVersionHeader = "X-Taltanor-Api-Version";

        /// <summary>Content type of every response body, error bodies included.</summary>
        public const string DefaultContentType = "application/json; charset=utf-8";

        /// <summary>MB in one GB: disk sizes come in MB and are stored in GB.</summary>
        public const int DiskSizeBase = 1024;
    }
}
