/*
 * Registers and checks a XenServer manager against the CMDB and against the live server. The CMDB
 * reads open one transaction per call and wrap any database exception in CmdbOperationException,
 * and GetAllManagers filters every stored manager by type. The server checks fetch the pool
 * master, reject API versions outside a configured window or from another vendor, refuse duplicate
 * URLs and flag a slave host. UpdateManagerParameters copies the URL, IP address, host name,
 * product name and software version into this.Manager. GetHost returns null on a XenAPI failure,
 * and ValidateManagerApiVersion then throws ArgumentNullException for that null host.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using System.Text.RegularExpressions;
using System.Net;

namespace ZenvoNor.Provider.VM.Xen
{
    using Dao = ZenvoNor.ConfigurationManagement.Dao;

    /// <summary>
    /// Manager class that use XenServer.
    /// </summary>
    public class XenManagerOperation : XenOperation
    {
        /// <summary>
        /// Version format.
        /// </summary>
        private const string versionFormat = @"^(\d+)\.(\d+)$";

        /// <summary>
        /// Default ApiVersionMax.
        /// </summary>
        private const string defaultApiVersionMax = "1.3";

        /// <summary>
        /// Default ApiVersionMin.
        /// </summary>
        private const string defaultApiVersionMin = "1.1";

        /// <summary>
        /// Initializes a new instance of the XenManagerOperation.
        /// </summary>
        /// <param name="manager">Manager instance.</param>
        /// <param name="timeout">Time out value.</param>
        protected XenManagerOperation(Manager manager, int timeout) : base(manager, timeout, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the XenManagerOperation.
        /// </summary>
        /// <param name="manager">Manager instance.</param>
        /// <param name="timeout">Time out value.</param>
        /// <param name="canceled">Cancel flag.</param>
        protected XenManagerOperation(Manager manager, int timeout, bool canceled) : base(manager, timeout, canceled)
        {
        }

        #region Method

        /// <summary>
        /// Find a manager instance from CmdbFacade.
        /// </summary>
        /// <param name="identifier">The manager identifier that is the search key.</param>
        /// <returns>Manager instance. This method may return null if the identifier is invalid.</returns>
        protected Manager GetManager(Guid identifier)
        {
            Trace.Log("start.");
            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                try
                {
                    Trace.Log("end.");
                    return tx.GetDao<Dao.Manager>().Read(identifier);
                }
                catch (Exception e)
                {
                    Error.Log("DB Error.");
                    throw new CmdbOperationException(e);
                }
            }
        }

        protected List<Manager> GetAllManagers()
        {
            Trace.Log("start.");
            return GetAllManagers(ManagerType.XenManager);
        }

        protected List<Manager> GetAllManagersHost()
        {
            Trace.Log("start.");
            return GetAllManagers(ManagerType.XenManagerHOST);
        }

        private List<Manager> GetAllManagers(ManagerType type)
        {
            Trace.Log("start.");
            using (Transaction tx = Cmdb.Default.GetTransaction())
            {
                try
                {
                    List<Manager> list = new List<Manager>();
                    // Enumerates every stored manager and keeps those whose Type equals type
                    // exactly.
                    foreach (Manager manager in tx.GetDao<Dao.Manager>().Enumerate())
                    {
                        if (manager.Type == type)
                        {
                            list.Add(manager);
                        }
                    }
                    Trace.Log("end.");
                    return list;
                }
                catch (Exception e)
                {
                    Error.Log("DB error.");
                    throw new CmdbOperationException(e);
                }
            }
        }

        protected XenAPI.Host GetHost(Manager manager, XenAPI.Session session)
        {
            XenApiFactory factory = XenApiFactory.GetInstance(session);

            XenAPI.Host host = null;
            try
            {
                // A XenAPI Failure is logged and null is returned instead of an exception.
                host = factory.Host.GetMaster();
            }
            catch (XenAPI.Failure failure)
            {
                Error.Log(XenApiUtilities.CreateErrorMessage(failure));
            }

            return host;
        }

        protected void ValidateManagerApiVersion(XenAPI.Host host)
        {
            if (host == null)
            {
                throw new ArgumentNullException(string.Format(Resources.XEN_LOG_API_NOT_FOUND, "Host"));
            }

            // Configured bounds that do not match the major.minor format fall back to 1.3 for the
            // maximum and 1.1 for the minimum.
            Version ApiVersionMax = ParseVersion(Settings.Default.ApiVersionMax, defaultApiVersionMax);
            Version ApiVersionMin = ParseVersion(Settings.Default.ApiVersionMin, defaultApiVersionMin);
            string ApiVersionVendor = Settings.Default.ApiVersionVendor;

            // The upper bound is never below 1.3: a configured 1.2 is raised to 1.3, while a
            // configured 1.5 is kept. The lower bound has no such floor.
            Version fixedApiVersionMax = ParseVersion(defaultApiVersionMax, defaultApiVersionMax);
            if (ApiVersionMax < fixedApiVersionMax)
            {
                ApiVersionMax = fixedApiVersionMax;
            }

            Version version = GetManagerApiVersion(host);

            // Rejects the host when its major.minor is above the maximum or below the minimum, or
            // when its vendor string differs from the configured one by ordinal comparison. With
            // bounds of 1.1 and 1.3, a host at 1.4 or 1.0 throws NotSupportedException.
            if (version > ApiVersionMax || version < ApiVersionMin || host.API_version_vendor != ApiVersionVendor)
            {
                string vendorVersionMessage = string.Format("this version of API is not supported(version : {0}, vendor : {1}).", version, host.API_version_vendor);
                Trace.Log(vendorVersionMessage);
                throw new NotSupportedException(vendorVersionMessage);
            }
        }

        private Version ParseVersion(string version, string defaultVersion)
        {
            // A null setting throws instead of using the default; only a non-matching string falls
            // back.
            if (version == null)
            {
                throw new ArgumentNullException(string.Format(Resources.XEN_LOG_PARAMETER_NULL, "version"));
            }

            Regex regex = new Regex(versionFormat);
            if (!regex.IsMatch(version))
            {
                version = defaultVersion;
            }

            Match match = regex.Match(version);
            int major = int.Parse(match.Groups[1].Value);
            int minor = int.Parse(match.Groups[2].Value);

            return new Version(major, minor);
        }

        protected Version GetManagerApiVersion(XenAPI.Host host)
        {
            if (host == null)
            {
                throw new ArgumentNullException(string.Format(Resources.XEN_LOG_API_NOT_FOUND, "Host"));
            }
            
            // Builds the version from the host's major and minor API numbers, each cast to int.
            return new Version((int)host.API_version_major, (int)host.API_version_minor);
        }

        /// <summary>
        /// Check if this manager is already exists.
        /// </summary>
        /// <param name="manager">A manager instance.</param>
        protected void CheckNotAlreadyExists(Manager manager)
        {
            // The URI being compared belongs to this.Manager, while the manager argument only
            // decides which stored entry is skipped as itself.
            Uri uri = SessionManager.CreateUri(this.Manager);

            List<Manager> allmanager;
            // Compares only with managers of the same kind: XenManager entries with XenManager
            // entries, and any other type with XenManagerHOST entries.
            if (this.Manager.Type == ManagerType.XenManager)
            {
                allmanager = GetAllManagers();
            }
            else
            {
                allmanager = GetAllManagersHost();
            }

            foreach (Manager cmanager in allmanager)
            {
                // Edit時に自身はスキップ
                if (manager.Identifier == cmanager.Identifier)
                    continue;

                Uri checkUri = SessionManager.CreateUri(cmanager);

                if (uri == checkUri)
                {
                    string messge = string.Format(Resources.XEN_LOG_DUPLICATE + "(url = {1})", "Manager", uri);
                    throw new OperationException(messge);
                }

                // IPアドレスと接続先URLが同じなら、プロトコルをスイッチして同じにならないか確認する
                if (cmanager.PortNo == 443 || cmanager.PortNo == 80)
                {
                    cmanager.PortNo = (cmanager.PortNo == 443 ? 80 : 443);
                    checkUri = SessionManager.CreateUri(cmanager);
                    if (uri == checkUri)
                    {
                        string messge = string.Format(Resources.XEN_LOG_DUPLICATE + "(url = {1})", "Manager", checkUri);
                        throw new OperationException(messge);
                    }
                }
            }
        }

        /// <summary>
        /// Check if host is master.
        /// </summary>
        protected void CheckMasterServer(XenAPI.Session session)
        {
            try
            {
                // Reading all host records serves as a probe. A Failure whose first error code is
                // HOST_IS_SLAVE, compared case-insensitively, becomes an OperationException. A
                // Failure with no error codes, any other Failure and any other exception are only
                // traced.
                XenAPI.Host.get_all_records(session);
            }
            catch (XenAPI.Failure f)
            {
                Trace.Log("Failure:" + f.Message);
                if (f.ErrorDescription == null || f.ErrorDescription.Count == 0)
                {
                    return;
                }

                if (String.Compare(f.ErrorDescription[0].ToString(), "HOST_IS_SLAVE", true) == 0)
                {
                    // エラー:スレーブmanagerエラー
                    throw new OperationException(Resources.JOINING_HOST_NOTMASTER);
                }
            }
            catch (System.Exception e)
            {
                Trace.Log("Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Update manager parameters.
        /// </summary>
        protected void UpdateManagerParameters(XenAPI.Host host, bool updateHostName)
        {
            // Leaves the URL fields untouched when CreateUri yields null. Otherwise the URI host
            // becomes the IP address when it parses as one, and the IP address is set to null when
            // the host is a name.
            Uri uri = SessionManager.CreateUri(this.Manager);
            if (uri != null)
            {
                try
                {
                    this.Manager.IpAddress = IPAddress.Parse(uri.Host);
                }
                catch (FormatException)
                {
                    this.Manager.IpAddress = null;
                }
                if (updateHostName)
                {
                    // When updateHostName is set, an existing host name is kept and only a null
                    // one is filled from the URI host.
                    if (this.Manager.HostName == null)
                    {
                        this.Manager.HostName = uri.Host;
                    }
                }
                this.Manager.Url = uri;
            }
            // The product name follows the manager type, and the version is taken from the host
            // only when one is given; otherwise the stored version is left as it is.
            this.Manager.ProductName = (this.Manager.Type == ManagerType.XenManager ? Converter.MANAGER_PRODUCT_NAME : Converter.HOST_PRODUCT_NAME);
            if (host != null)
            {
                this.Manager.Version = Mapper.GetManagerSoftwareVersion(host);
            }
        }
        #endregion
    }

}
