/*
 * Declares license operations: a summary License, the full list, and adding or deleting by key
 * string, with a batch form for adding.
 */
using ZenvoNor;
using ZenvoNor.Model;

namespace WebConsole.Business
{
	/// <summary>
	/// ILicenseManager のインターフェース クラスです。
	/// </summary>
	public interface ILicenseManager
	{
		License GetLicenseSummary();
		License[] EnumerateLicense();
		void AddLicense(string licenseKey);
		void DeleteLicense(string licenseKey);
        void AddLicenseKeys(string[] licenseKeys);
	}
}
