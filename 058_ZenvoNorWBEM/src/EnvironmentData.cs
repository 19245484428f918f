/*
 * Loads timeout and retry settings once, from a registry key under the local machine. The registry
 * values are in seconds and are converted to milliseconds. If the key is absent, the built-in
 * defaults stay. Any exception is swallowed, which keeps whatever values were assigned by then.
 */
namespace ZenvoNor.WBEM
{
	internal static class EnvironmentData
	{
		private const string REGISTRY_PATH = @"Software\CALTETIX\PVM\Provider\WBEM";
		private const string KEY_WBEM_TIME_OUT = "CIMTimeout";
		private const string KEY_REQUEST_RETRY = "RequestRetry";
		private const string KEY_REQUEST_INTERVAL = "RequestRetryInterval";

        public static readonly int WbemTimeout;
		public static readonly int RequestRetry;
		public static readonly int RequestRetryInterval;

		static EnvironmentData()
		{
			// These defaults in milliseconds match the fallbacks passed to `TryGetValue`
			// multiplied by 1000: 600 s, 2 retries and 1 s.
			WbemTimeout = 600000;
			RequestRetry = 2;
			RequestRetryInterval = 1000;
			try
			{
				using (var reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REGISTRY_PATH))
				{
					if (reg != null)
					{
                        WbemUtility.TryGetValue(reg, KEY_WBEM_TIME_OUT, 600, out WbemTimeout);
						// Zero means use the default, so 0 becomes 600000, while 30 becomes 30000.
						WbemTimeout = ((WbemTimeout == 0) ? 600 * 1000 : WbemTimeout * 1000);
                        WbemUtility.TryGetValue(reg, KEY_REQUEST_RETRY, 2, out RequestRetry);
                        WbemUtility.TryGetValue(reg, KEY_REQUEST_INTERVAL, 1, out RequestRetryInterval);
						// Seconds become milliseconds, so 3 becomes 3000. Unlike the timeout, zero
						// stays zero.
						RequestRetryInterval *= 1000;
					}
				}
			}
// ReSharper disable once EmptyGeneralCatchClause
			catch {}
        }
	}
}
