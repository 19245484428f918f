/*
 * Applies a list of network profiles to one firewall device, one profile at a time in list order.
 * Each profile is routed by the type of its ModelBase: no model means adding or removing the
 * device itself, while a PacketFilteringRule or AddressTranslationRule means creating or deleting
 * that rule, with a ConfigureRequest supplying the chain. Rules get their NetworkId resolved from
 * the CMDB before they are handed to the create or delete operation. Any exception raised by a
 * step ends the run, leaving later profiles unprocessed.
 */
namespace ZenvoNor.Provider.FirewallProvider.Operation
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using ZenvoNor.Provider.FirewallProvider.Operation.AddressTranslation;
    using ZenvoNor.Provider.FirewallProvider.Operation.Collect;
    using ZenvoNor.Provider.FirewallProvider.Operation.FirewallDevice;
    using ZenvoNor.Provider.FirewallProvider.Operation.PacketFiltering;

    public class ConfigureNetwork : FirewallOperationBase, IConfigureNetwork
    {
        public Machine Machine { get; private set; }

        public PhysicalGroup Datacenter { get; private set; }

        public IList<NetworkProfile> NetworkProfiles { get; set; }

        /// <summary>
        /// Keeps only the manager, device and profile list. Machine and Datacenter are set to null
        /// whatever the arguments are.
        /// </summary>
        public ConfigureNetwork(Manager manager, Machine machine, NetworkDevice device, PhysicalGroup datacenter,
            IList<NetworkProfile> profiles)
            : base(manager, device)
        {
            Machine = null;
            Datacenter = null;
            NetworkProfiles = profiles;
        }

        protected override void Worker()
        {
            ChoreProcess();
            // Validation of the profile list and the device runs before any profile is applied.
            // The list is cast to List<NetworkProfile>, so NetworkProfiles must hold that concrete
            // type or the cast throws InvalidCastException.
            CheckNetworkProfiles((List<NetworkProfile>)NetworkProfiles);
            CheckNetworkDevice(NetworkDevice);

            // An integer share of 100 per profile, with one extra slot; for example, 4 profiles
            // give 20.
            int percentage = 100 / (NetworkProfiles.Count + 1);
            foreach (var profile in NetworkProfiles)
            {
                // A profile without a model object targets the device registration itself rather
                // than a rule.
                if (profile.ModelBase == null)
                {
                    ConfigureNetworkDevice(profile);
                }
                else if (profile.ModelBase is PacketFilteringRule)
                {
                    ConfigurePacketFilteringRule(profile);
                }
                else if (profile.ModelBase is AddressTranslationRule)
                {
                    ConfigureAddressTranslationRule(profile);
                }
                else
                {
                    ThrowArgumentException(string.Format(Resources.Error_Parameter_ProfileInformantion,
                        profile.ModelBase.GetType()));
                }
                SetProgressPercentage(FirewallUtility.GetMethodName(), percentage);
            }

            SetProgressPercentage(FirewallUtility.GetMethodName(), 100);
            ChoreProcessed();
        }

        private void ConfigureNetworkDevice(NetworkProfile profile)
        {
            // Create maps to AddNetworkDevice and Delete maps to RemoveNetworkDevice, both run
            // synchronously through InvokeApi. Any other request value is reported as not
            // supported.
            switch (profile.Request)
            {
                case ProfileRequest.Create:
                        var updateAction = new AddNetworkDevice(Manager, NetworkDevice);
                        updateAction.InvokeApi();
                    break;
                case ProfileRequest.Delete:
                        var workerAction = new RemoveNetworkDevice(Manager, NetworkDevice);
                        workerAction.InvokeApi();
                    break;
                default:
                    ThrowNotSupportedException(string.Format(Resources.Error_NotSupport_ProfileRequest,
                        profile.Request));
                    break;
            }
        }

        private void ConfigurePacketFilteringRule(NetworkProfile profile)
        {
            var rule = profile.ModelBase as PacketFilteringRule;
            if (rule == null)
            {
                ThrowArgumentException(Resources.Error_Parameter_NoPacketFilteringRule);
            }
            // NetworkId is written onto the rule object before the request is built, so the create
            // or delete operation and its CMDB write see the resolved network.
            rule.NetworkId = GetNetworkId(profile);
            // The chain comes from comparing the rule's source and destination addresses with the
            // device address.
            var request = new ConfigureRequest(profile.Request, NetworkDevice, rule);

            switch (request.ProfileRequest)
            {
                case ProfileRequest.Create:
                    var creater = new CreateFilteringRule(Manager, NetworkDevice, rule, request);
                    creater.InvokeApi();
                    break;
                case ProfileRequest.Delete:
                    var deleter = new DeleteFilteringRule(Manager, NetworkDevice, rule, request);
                    deleter.InvokeApi();
                    break;
                default:
                    ThrowNotSupportedException(string.Format(Resources.Error_NotSupport_ProfileRequest,
                        profile.Request));
                    break;
            }
        }

        private void ConfigureAddressTranslationRule(NetworkProfile profile)
        {
            var rule = profile.ModelBase as AddressTranslationRule;
            if (rule == null)
            {
                ThrowArgumentException(Resources.Error_Parameter_NoAddressTranslationRule);
            }
            rule.NetworkId = GetNetworkId(profile);
            // For translation rules the chain depends only on the profile's TrafficShaping: Plus
            // selects Prerouting, and anything else selects Postrouting.
            var request = new ConfigureRequest(profile.Request, profile.TrafficShaping);

            switch (profile.Request)
            {
                case ProfileRequest.Create:
                    var creater = new CreateTranslationRule(Manager, NetworkDevice, rule, request);
                    creater.InvokeApi();
                    break;
                case ProfileRequest.Delete:
                    var deleter = new DeleteTranslationRule(Manager, NetworkDevice, rule, request);
                    deleter.Invoke();
                    break;
                default:
                    ThrowNotSupportedException(string.Format(Resources.Error_NotSupport_ProfileRequest,
                        profile.Request));
                    break;
            }
        }

        /// <summary>
        /// Returns Guid.Empty without querying the CMDB when the profile has no target, and also
        /// when the target network is not found. Otherwise it returns the network's own Identifier.
        /// </summary>
        private Guid GetNetworkId(NetworkProfile profile)
        {
            if (profile.TargetGuid == Guid.Empty)
            {
                return Guid.Empty;
            }

            Network network = null;
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                network = CmdbUtility.GetNetwork(transaction, profile.TargetGuid);
            }
            if (network == null)
            {
                return Guid.Empty;
            }

            return network.Identifier;
        }

        private void ChoreProcess()
        {
            Logger.StartLog(FirewallUtility.GetMethodName(), string.Format(
                Resources.Trace_Operation_StartConfigureNetwork));

            stopwatch.Start();
        }

        private void ChoreProcessed()
        {
            stopwatch.Stop();
            NotifyMessage(string.Format(CultureInfo.CurrentCulture, Resources.Usual_Operation_ConfigureNetwork));
            Logger.EndLog(FirewallUtility.GetMethodName(), string.Format(
                Resources.Trace_Operation_EndConfigureNetwork), stopwatch.Elapsed.ToString());
        }
    }
}
