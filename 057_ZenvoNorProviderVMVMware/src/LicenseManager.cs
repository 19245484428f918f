/*
 * Wraps the vSphere LicenseManager so callers can check, enable and disable licensed features on a
 * given host. It also queries license availability and usage for that host, and adds, updates or
 * removes license keys. Each server call goes through the connection's VimService with Self as the
 * target, and every failure other than a thread abort is rethrown as OperationException.
 * EnableVMotion and DisableVMotion are built on EnableFeature and DisableFeature and turn such an
 * OperationException into a logged false. The featureInfo, source, sourceAvailable and
 * licenseAssignmentManager properties are registered and exposed through property, Refresh and
 * Touch accessors.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZenvoNor.Provider.VM.VMware;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class LicenseManager : ManagedObject
    {
        /// <summary>
        /// The feature goes over the wire as feature.ToString(), which is the enum member's name;
        /// for example, LicenseFeature.vmotion is sent as "vmotion". LicenseFeature names must
        /// therefore match the server's feature keys. A null host throws inside the try and comes
        /// back wrapped as OperationException.
        /// </summary>
        internal bool CheckLicenseFeature(HostSystem host, LicenseFeature feature)
        {
            bool isChecked = false;
            try
            {
                isChecked = Conn.VimService.CheckLicenseFeature(Self, host.Self, feature.ToString());
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }

            return isChecked;
        }

        internal LicenseAvailabilityInfo[] QueryLicenseSourceAvailability(HostSystem host)
        {
            LicenseAvailabilityInfo[] licenseAvailabilityInformation = null;
            try
            {
                licenseAvailabilityInformation =
                    Conn.VimService.QueryLicenseSourceAvailability(Self, host.Self);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
            // A null reply is replaced by an empty array so callers can iterate without a null
            // check. QueryLicenseUsage below returns the proxy's value as it is.
            if (licenseAvailabilityInformation == null)
            {
                return new LicenseAvailabilityInfo[] {};
            }
            return licenseAvailabilityInformation;
        }

        internal LicenseUsageInfo QueryLicenseUsage(HostSystem host)
        {
            LicenseUsageInfo licenseUsageInformation = null;
            try
            {
                licenseUsageInformation =
                    Conn.VimService.QueryLicenseUsage(Self, host.Self);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }

            return licenseUsageInformation;
        }

        /// <summary>
        /// Returns false both when the server reports false and when EnableFeature fails with
        /// OperationException, so a false result alone does not tell the two apart. Thread aborts
        /// still propagate, because EnableFeature rethrows them and they are not
        /// OperationException.
        /// </summary>
        internal bool EnableVMotion(HostSystem host)
        {
            bool result = false;
            try
            {
                result = EnableFeature(host, LicenseFeature.vmotion);
            }
            catch (OperationException e)
            {
                ManagedClass.Trace.Log("EnableFeatule API failed : " + e.Message);
                return false;
            }
            return result;
        }

        /// <summary>
        /// Mirrors EnableVMotion: a failed DisableFeature is logged and reported as false.
        /// </summary>
        internal bool DisableVMotion(HostSystem host)
        {
            bool result = false;
            try
            {
                result = DisableFeature(host, LicenseFeature.vmotion);
            }
            catch (OperationException e)
            {
                ManagedClass.Trace.Log("DisableFeatule API failed : " + e.Message);
                return false;
            }
            return result;
        }

        /// <summary>
        /// Returns the server's boolean reply for this host. The feature is named by its enum
        /// ToString, as in CheckLicenseFeature.
        /// </summary>
        internal bool EnableFeature(HostSystem host, LicenseFeature feature)
        {
            bool isEnable = false;
            try
            {
                isEnable = Conn.VimService.EnableFeature(Self, host.Self, feature.ToString());
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }

            return isEnable;
        }

        internal bool DisableFeature(HostSystem host, LicenseFeature feature)
        {
            bool isDisable = false;
            try
            {
                isDisable = Conn.VimService.DisableFeature(Self, host.Self, feature.ToString());
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }

            return isDisable;
        }

        /// <summary>
        /// Logs entry, then returns the proxy's LicenseManagerLicenseInfo directly from inside the
        /// try. labels is passed through without any local check.
        /// </summary>
        internal LicenseManagerLicenseInfo AddLicense(String key, KeyValue[] labels)
        {
            ManagedClass.Info.Log("called");
            try
            {
                return Conn.VimService.AddLicense(Self, key, labels);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
        }

        /// <summary>
        /// Nothing is returned, so success shows only as the absence of an exception.
        /// </summary>
        internal void RemoveLicense(String key)
        {
            ManagedClass.Info.Log("called");
            try
            {
                Conn.VimService.RemoveLicense(Self, key);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
        }

        /// <summary>
        /// Has the same call shape as AddLicense, but for an existing key; the returned info comes
        /// straight from the proxy.
        /// </summary>
        internal LicenseManagerLicenseInfo UpdateLicense(String key, KeyValue[] labels)
        {
            ManagedClass.Info.Log("called");
            try
            {
                return Conn.VimService.UpdateLicense(Self, key, labels);
            }
            // ReSharper disable once UnusedVariable
            catch (ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                string message = String.Format(Resource.VimApiExecutionError, e.Message);
                throw new OperationException(message, e);
            }
        }

        public static string CLASS
        {
            get { return "LicenseManager"; }
        }

        public LicenseManager(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        public LicenseManager(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            UpdateProperties(oc.propSet);
        }

        /// <summary>
        /// Registers the four property names with their VimApi types. sourceAvailable is a boolean,
        /// and licenseAssignmentManager is a bare reference rather than a wrapper object.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> table = base.CreatePropertyTable();
            table.Add("featureInfo", typeof(LicenseFeatureInfo[]));
            table.Add("source", typeof(LicenseSource));
            table.Add("sourceAvailable", typeof(bool));
            table.Add("licenseAssignmentManager", typeof(ManagedObjectReference));
            return table;
        }

        /// <summary>
        /// Maps references one by one through conn.CreateLicenseManager. A null array throws
        /// ArgumentNullException, and an empty array gives an empty result.
        /// </summary>
        public static LicenseManager[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            return Array.ConvertAll<ManagedObjectReference, LicenseManager>(mors, conn.CreateLicenseManager);
        }

        public static LicenseManager[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll<ObjectContent, LicenseManager>(ocs, conn.CreateLicenseManager);
        }

        public static string PROP_FeatureInfo
        {
            get { return "featureInfo"; }
        }

        public LicenseFeatureInfo[] FeatureInfo
        {
            get { return (LicenseFeatureInfo[])GetProperty("featureInfo"); }
        }

        public LicenseFeatureInfo[] RefreshFeatureInfo()
        {
            return (LicenseFeatureInfo[])Refresh("featureInfo");
        }

        public void TouchFeatureInfo()
        {
            Touch("featureInfo");
        }

        public static string PROP_Source
        {
            get { return "source"; }
        }

        public LicenseSource Source
        {
            get { return (LicenseSource)GetProperty("source"); }
        }

        public LicenseSource RefreshSource()
        {
            return (LicenseSource)Refresh("source");
        }

        public void TouchSource()
        {
            Touch("source");
        }

        public static string PROP_SourceAvailable
        {
            get { return "sourceAvailable"; }
        }

        /// <summary>
        /// The (bool) cast unboxes, so GetProperty must return a boxed bool; a null result throws
        /// NullReferenceException rather than reading as false.
        /// </summary>
        public bool SourceAvailable
        {
            get { return (bool)GetProperty("sourceAvailable"); }
        }

        public bool RefreshSourceAvailable()
        {
            return (bool)Refresh("sourceAvailable");
        }

        public void TouchSourceAvailable()
        {
            Touch("sourceAvailable");
        }

        public static string PROP_LicenseAssignmentManager
        {
            get { return "licenseAssignmentManager"; }
        }

        /// <summary>
        /// Only the raw ManagedObjectReference is returned; no wrapper object is created for it
        /// here.
        /// </summary>
        public ManagedObjectReference LicenseAssignmentManager
        {
            get { return (ManagedObjectReference)GetProperty("licenseAssignmentManager"); }
        }

        public ManagedObjectReference RefreshLicenseAssignmentManager()
        {
            return (ManagedObjectReference)Refresh("licenseAssignmentManager");
        }

        public void TouchLicenseAssignmentManager()
        {
            Touch("licenseAssignmentManager");
        }
    }
}
