/*
 * Reads the target server name from the app settings and builds a net.tcp client for the universal
 * connector. It then answers whether any enumerated license carries the Ucs option flag.
 * ValidateTaltanorLicense logs on, enumerates licenses, scans them, then logs off and drops the
 * client. Logon, enumeration and logoff all go through the shared client field while holding
 * lockObject.
 */
using System.Configuration;
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;

namespace Caltetix.TaltanorLicenseChecker
{
	public class TaltanorLicenseChecker
	{
		private const string InternalUserName = "INTERNAL_USER_NAME_PLACEHOLDER";
		private const string InternalPassword = "INTERNAL_PASSWORD_PLACEHOLDER";
		private const string InternalClientInfomation = "SystemCenterUserAccessCertification";
		private const string EndPointConfigurationName = "NetTcpBinding_IUniversalConnectorServer";
		private const string EndPoint = "net.tcp://{0}:26102/UniversalConnectorServer";
		private UniversalConnectorServerClient client;
		private object lockObject = new object();
		private string TaltanorServerName = "localhost";

		public TaltanorLicenseChecker()
		{
			string serverName = null;
			AppSettingsReader reader = new AppSettingsReader();
			try
			{
				if (reader.GetValue("TaltanorServerName", typeof(string)) != null)
				{
					serverName = (string)reader.GetValue("TaltanorServerName", typeof(string));
				}

				// A missing or empty TaltanorServerName setting keeps the "localhost" default.
				if (!string.IsNullOrEmpty(serverName))
				{
					this.TaltanorServerName = serverName;
				}
			}
			catch
			{
				// Any exception while reading the setting also falls back to localhost.
				this.TaltanorServerName = "localhost";
			}
			string remoteAddress = string.Format(EndPoint, TaltanorServerName);
			this.client = new UniversalConnectorServerClient(EndPointConfigurationName, remoteAddress);
		}

		private void Connect2UC()
		{
			lock (lockObject)
			{
				try
				{
					client.LogOn(InternalUserName, InternalPassword, InternalClientInfomation);
				}
				catch
				{
					// The logon failure reaches the caller unchanged, so ValidateTaltanorLicense
					// stops before enumerating.
					throw;
				}
			}
		}

		private void Disconnect()
		{
			lock (lockObject)
			{
				try
				{
					client.LogOff();
					client.Close();
				}
				catch
				{
					// If LogOff or Close throws, Abort tears the channel down instead; the finally
					// clears the reference in both cases.
					client.Abort();
				}
				finally
				{
					client = null;
				}
			}
		}

		/// <summary>
		/// Validate the UCS License.
		/// </summary>
		/// <returns>If the licence is valid return true.</returns>
		public bool ValidateTaltanorLicense()
		{
			ZenvoNor.Model.License[] licenseList = null;
			Connect2UC();
			
			bool validateResult = false;
			lock (lockObject)
			{
				licenseList = client.EnumerateLicense();
			}
			
			foreach (var item in licenseList)
			{
				// A bitwise test, so an Option that combines Ucs with other flags still counts.
				if ((item.Option & OptionLicenses.Ucs) == OptionLicenses.Ucs)
				{
					// valid TALTANOR license
					validateResult = true;
				}
			}

			Disconnect();
			return validateResult;
		}
	}
}
