using System;
using ZenvoNor.WebConnector.Base.Extensions;
using Settings = ZenvoNor.WebConnector.Properties.Settings;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// The web connector's settings, read from its Properties.Settings (the service's
    /// configuration file, section ZenvoNor.WebConnector.Properties.Settings). Initialize reads
    /// them; ReloadFuture reads them again once ReloadInterval has passed since the last read.
    /// </summary>
    public class Config
    {
        /// <summary>The lowest value MaxNicNumber and a NIC number may take.</summary>
        public const int Min_MaxNicNumber = 1;

        private static readonly TimeSpan ReloadInterval = TimeSpan.FromMinutes(1);

        public static readonly Config Default = new Config();

        private readonly object sync = new object();
        private DateTime loadedAt = DateTime.MinValue;

        public ApiVersion DefaultApiVersion { get; private set; }
        public bool IncludeStackTrace { get; private set; }
        public int MaxNicNumber { get; private set; }
        public long MaxOvfFileSize { get; private set; }
        public bool EnableDebugDump { get; private set; }
        public bool GetJob_EnableLog { get; private set; }
        public TimeSpan UploadProgressInterval { get; private set; }
        public TimeSpan DownloadProgressInterval { get; private set; }

        private Config()
        {
            DefaultApiVersion = ApiVersion.Oldest;
            MaxNicNumber = 10;
        }

        public void Initialize()
        {
            lock (sync)
            {
                var s = Settings.Default;
                s.Reload();
                // An empty DefaultAPIVersion keeps the oldest version, so old clients that send no
                // version header get the API they were written for.
                DefaultApiVersion = s.DefaultAPIVersion.IsBlank() ? ApiVersion.Oldest : s.DefaultAPIVersion.ToApiVersion();
                IncludeStackTrace = s.IncludeStackTrace;
                MaxNicNumber = Math.Max(Min_MaxNicNumber, s.MaxNICNumber);
                MaxOvfFileSize = s.MaxOVFFileSize;
                EnableDebugDump = s.EnableDebugDump;
                GetJob_EnableLog = EnableDebugDump;
                UploadProgressInterval = s.UploadProgressInterval;
                DownloadProgressInterval = s.DownloadProgressInterval;
                loadedAt = DateTime.UtcNow;
            }
        }

        public void ReloadFuture()
        {
            if (DateTime.UtcNow - loadedAt >= ReloadInterval)
            {
                Initialize();
            }
        }
    }
}
