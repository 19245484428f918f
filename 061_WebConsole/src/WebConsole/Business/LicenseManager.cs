using ZenvoNor.Model;

namespace WebConsole.Business
{
    /// <summary>
    /// Forwards license calls to the WCF client and rethrows any FaultException as an TALTANORException
    /// wrapping it, so callers catch one error type; other exceptions pass through unchanged.
    /// </summary>
    public class LicenseManager : AbstractManager, ILicenseManager
    {
        #region ILicenseManager 成员

        public License GetLicenseSummary()
        {
            try
            {
                return WcfClient.GetLicenseSummary();
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new WebConsole.Web.Util.TALTANORException(fe);
            }
        }

        public License[] EnumerateLicense()
        {
            try
            {
                return WcfClient.EnumerateLicense();
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new WebConsole.Web.Util.TALTANORException(fe);
            }
        }

        public void AddLicense(string licenseKey)
        {
            try
            {
                WcfClient.AddLicense(licenseKey);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new WebConsole.Web.Util.TALTANORException(fe);
            }
        }

        public void DeleteLicense(string licenseKey)
        {
            try
            {
                WcfClient.DeleteLicense(licenseKey);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new WebConsole.Web.Util.TALTANORException(fe);
            }
        }
        #endregion

        #region ILicenseManager 成员

        /// <summary>
        /// Sends all keys in a single service call; a fault from it surfaces as one TALTANORException
        /// for the whole batch.
        /// </summary>
        public void AddLicenseKeys(string[] licenseKeys)
        {
            try
            {
                WcfClient.AddLicenseKeys(licenseKeys);
            }
            catch (System.ServiceModel.FaultException fe)
            {
                throw new WebConsole.Web.Util.TALTANORException(fe);
            }
        }

        #endregion
    }
}
