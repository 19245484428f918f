/*
 * Fills a RegularAliveMonitoringConfiguration from values under a fixed HKEY_LOCAL_MACHINE subkey.
 * If the subkey is missing, the object keeps the defaults it was constructed with. Otherwise each
 * property is replaced by its registry value, or keeps its current value when that value name is
 * absent. Two helpers turn registry values into ints, and into bools where any non-zero value
 * counts as true.
 */
using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// [API-035] Get regular alive monitoring configuration
    /// </summary>
    internal class GetRegularAliveMonitoringConfiguration : OperationContract<RegularAliveMonitoringConfiguration>
    {
        /// <summary>
        /// Performer authority.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GetRegularAliveMonitoringConfiguration()
        {
        }

        /// <summary>
        /// Executes implementation of the derived class. It is called inside a transaction.
        /// </summary>
        /// <returns>Return value</returns>
        protected override RegularAliveMonitoringConfiguration InvokeImpl()
        {
            RegularAliveMonitoringConfiguration ret = new RegularAliveMonitoringConfiguration();

            using (Microsoft.Win32.RegistryKey regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\CALTETIX\PVM\AliveMonitor"))
            {
                // OpenSubKey returns null when the subkey does not exist, and in that case every
                // default is returned unchanged.
                if (((regkey != null)))
                {
                    ret.EnableAliveMonitor = tryGetBoolValue(regkey, "EnableRegularAliveMonitor", ret.EnableAliveMonitor);
                    ret.EnablePingMonitor = tryGetBoolValue(regkey, "EnablePingMonitor", ret.EnablePingMonitor);
                    ret.EnablePortMonitor = tryGetBoolValue(regkey, "EnablePortMonitor", ret.EnablePortMonitor);
                    ret.EnableVmsMonitor = tryGetBoolValue(regkey, "EnableVmsMonitor", ret.EnableVmsMonitor);
                    // The registry holds this value in units 60 times those of the property, so
                    // the default is multiplied by 60 on the way in and the result divided by 60.
                    // A stored 600 gives 10, and a stored 90 gives 1 because integer division
                    // truncates. PortConnectTimeout below is handled the same way.
                    ret.MonitoringInterval = tryGetIntValue(regkey, "MonitorInterval", ret.MonitoringInterval * 60) / 60;
                    ret.MonitoringPhysical = tryGetBoolValue(regkey, "MonitoringPhysical", ret.MonitoringPhysical);
                    ret.MonitoringVMServer = tryGetBoolValue(regkey, "MonitoringVMServer", ret.MonitoringVMServer);
                    ret.MonitoringVM = tryGetBoolValue(regkey, "MonitoringVM", ret.MonitoringVM);
                    ret.PingTimeout = tryGetIntValue(regkey, "PingTimeout", ret.PingTimeout);
                    ret.PingRetry = tryGetIntValue(regkey, "PingRetry", ret.PingRetry);
                    ret.PingSendInterval = tryGetIntValue(regkey, "PingSendInterval", ret.PingSendInterval);
                    // The registry value names "MinThreads" and "MaxThreads" differ from the
                    // property names they fill.
                    ret.PortMinThreads = tryGetIntValue(regkey, "MinThreads", ret.PortMinThreads);
                    ret.PortMaxThreads = tryGetIntValue(regkey, "MaxThreads", ret.PortMaxThreads);
                    ret.PortConnectRetry = tryGetIntValue(regkey, "PortConnectRetry", ret.PortConnectRetry);
                    ret.PortConnectTimeout = tryGetIntValue(regkey, "PortConnectTimeout", ret.PortConnectTimeout * 60) / 60;
                }
            }

            return ret;
        }


        /// <summary>
        /// Convert.ToInt32 parses string registry values, so a non-numeric string throws
        /// FormatException here, which nothing in this class catches.
        /// </summary>
        private static int tryGetIntValue(Microsoft.Win32.RegistryKey regkey, string key, int value)
        {
            return Convert.ToInt32(regkey.GetValue(key, value));
        }

        /// <summary>
        /// The default is passed to the registry as 1 or 0, and any non-zero stored value counts as
        /// true; for example, a stored 2 gives true.
        /// </summary>
        private static bool tryGetBoolValue(Microsoft.Win32.RegistryKey regkey, string key, bool value)
        {
            return !(0 == Convert.ToInt32(regkey.GetValue(key, (value ? 1 : 0))));
        }
    }
}
