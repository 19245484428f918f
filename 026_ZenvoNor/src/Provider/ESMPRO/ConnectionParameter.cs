using System.Globalization;

namespace ZenvoNor.Provider.ESMPRO
{
    /// <summary>
    /// Connection settings of the ESMPRO/ServerManager web API on this machine, read from
    /// HKLM\SOFTWARE\CALTETIX\PVM\InformationCollect\ESMPRO (defaults where a value is absent).
    /// </summary>
    public static class ConnectionParameter
    {
        private const string REGKEY_ESMPRO_ROOT = @"SOFTWARE\CALTETIX\PVM\InformationCollect\ESMPRO";

        public static string Protocol { get; private set; }
        public static int Port { get; private set; }
        public static string User { get; private set; }
        public static string Password { get; private set; }
        /// <summary>Request timeout in milliseconds.</summary>
        public static int TimeOut { get; private set; }
        public static int RetryCount { get; private set; }
        public static int RetryWait { get; private set; }
        public static int CollectRetryCount { get; private set; }
        public static int CollectRetryWait { get; private set; }

        static ConnectionParameter()
        {
            ReadGeneralParameter();
        }

        public static void ReadGeneralParameter()
        {
            Protocol = RegistryUtility.GetValue(REGKEY_ESMPRO_ROOT, "Protocol", "https");
            Port = RegistryUtility.GetValue(REGKEY_ESMPRO_ROOT, "Port", 443);
            User = RegistryUtility.GetValue(REGKEY_ESMPRO_ROOT, "User", string.Empty);
            string password = RegistryUtility.GetValue(REGKEY_ESMPRO_ROOT, "Password", string.Empty);
            Password = string.IsNullOrEmpty(password) ? password : ZenvoNor.Encoding.Decode(password);
            TimeOut = RegistryUtility.GetValue(REGKEY_ESMPRO_ROOT, "TimeOut", 100000);
            RetryCount = RegistryUtility.GetValue(REGKEY_ESMPRO_ROOT, "RetryCount", 60);
            RetryWait = RegistryUtility.GetValue(REGKEY_ESMPRO_ROOT, "RetryWait", 5000);
            CollectRetryCount = RegistryUtility.GetValue(REGKEY_ESMPRO_ROOT, "CollectRetryCount", 60);
            CollectRetryWait = RegistryUtility.GetValue(REGKEY_ESMPRO_ROOT, "CollectRetryWait", 5000);
        }

        /// <summary>The settings for the debug log (the password left out).</summary>
        public static string GetParameterString()
        {
            return string.Format(CultureInfo.InvariantCulture,
                "Protocol={0}, Port={1}, User={2}, TimeOut={3}, RetryCount={4}, RetryWait={5}, CollectRetryCount={6}, CollectRetryWait={7}",
                Protocol, Port, User, TimeOut, RetryCount, RetryWait, CollectRetryCount, CollectRetryWait);
        }
    }
}
