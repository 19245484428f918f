/*
 * Replaces the firewall settings of a network on a network device. Invoke first reads and reloads
 * the four parameters, then runs four phases in order: delete the network's current packet
 * filtering rules, renumber the filtering rules left on the device and add the new ones after
 * them, delete the network's current address translation rules, and renumber and add translation
 * rules the same way. Every device change goes through TryOperation, which builds an
 * IConfigureNetwork from the profiles and runs it through ProviderOperation. The phase counter,
 * the two rule number counters and the current operation are instance state shared by these steps,
 * by ProgressChanged and by Cancel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// This class is an action parts to configure firewall setting.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "It is necessary to break encapsulaion in part")]
    [Accessible]
    public class ConfigureFirewallRule : PartBase
    {
        #region constants
        /// <summary>
        /// Parameter keys; the network device and network keys also serve as lock target keys in
        /// AddLockTarget.
        /// </summary>
        private const string KEY_NETWORKDEVICE = "networkDevice";

        private const string KEY_NETWORK = "network";

        private const string KEY_FILTERINGRULE = "packetFilteringRule";

        private const string KEY_TRANSLATIONRULE = "addressTranslationRule";

        /// <summary>
        /// Event ids assigned to the PartBase event properties in the constructor.
        /// </summary>
        private const int EVENT_START = 3332;

        private const int EVENT_END = 3333;

        private const int EVENT_CANCEL = 3334;

        private const int EVENT_ERROR = 3335;
        #endregion constants

        #region private field

        /// <summary>
        /// The operation created by the latest TryOperation call; Cancel uses it, and it keeps its
        /// previous value when a phase has no profiles to apply.
        /// </summary>
        private IConfigureNetwork configureNetwork;

        /// <summary>
        /// Number of finished phases; Invoke increments it three times, so it runs from 0 to 3 and
        /// forms the coarse part of the progress value.
        /// </summary>
        private int operationCounter;

        /// <summary>
        /// Divisor for progress: the four phases are delete filtering, add filtering, delete
        /// translation and add translation.
        /// </summary>
        private int operationCount = 4;

        /// <summary>
        /// Running rule number; SortingFilteringRule advances it over the rules on the device and
        /// AddFilteringRule continues from there, so new rules are numbered after existing ones.
        /// For example, 3 remaining rules become 1 to 3 and two new rules get 4 and 5.
        /// </summary>
        private int filteringRuleNumber;

        /// <summary>
        /// Running rule number for address translation rules, used the same way by
        /// SortingTranslationRule and AddTranslationRule.
        /// </summary>
        private int translationRuleNumber;

        private NetworkDevice networkDevice;

        private Network network;

        /// <summary>
        /// Lists copied from the input arrays; the add phases write rule numbers into their
        /// elements.
        /// </summary>
        private List<PacketFilteringRule> filteringRuleList;

        private List<AddressTranslationRule> translationRuleList;

        #endregion private field

        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        public ConfigureFirewallRule()
        {
            // Registers descriptions, then parameter keys and types, then lock targets, so the
            // sequence can describe, validate and lock this part before Invoke.
            SetDescription();

            AddParameterList();

            AddLockTarget();

            this.EventStart = EVENT_START;
            this.EventEnd = EVENT_END;
            this.EventCancel = EVENT_CANCEL;
            this.EventError = EVENT_ERROR;
        }

        #endregion constructor

        #region private method
        /// <summary>
        /// It confirms whether Firewall must lock a process object.
        /// </summary>
        private void AddLockTarget()
        {
            // Both the device and the network are locked for update, since rules are removed and
            // renumbered on them.
            this.LockTarget.AddLockTargetKey(KEY_NETWORKDEVICE, ActionSequence.ASLockManager.LockAction.Update, true);
            this.LockTarget.AddLockTargetKey(KEY_NETWORK, ActionSequence.ASLockManager.LockAction.Update, true);
        }

        /// <summary>
        /// It sets PartsDescription in the parts class.
        /// </summary>
        private void SetDescription()
        {
            base.PartsDescription = Resource.ConfigureFirewallRule_PartsDescription;

            PartsParamsDescription.Add(KEY_NETWORKDEVICE, new ParamsDescription(Resource.ConfigureFirewallRule_ParamDescription_NetworkDevice));

            PartsParamsDescription.Add(KEY_NETWORK, new ParamsDescription(Resource.ConfigureFirewallRule_ParamDescription_Network));

            PartsParamsDescription.Add(KEY_FILTERINGRULE, new ParamsDescription(Resource.ConfigureFirewallRule_ParamDescription_PacketFilteringRule));

            PartsParamsDescription.Add(KEY_TRANSLATIONRULE, new ParamsDescription(Resource.ConfigureFirewallRule_ParamDescription_AddressTranslationRule));
        }

        /// <summary>
        /// Gets the parameter of an input.
        /// </summary>
        private void AddParameterList()
        {
            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KEY_NETWORKDEVICE, typeof(NetworkDevice)));

            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KEY_NETWORK, typeof(Network)));

            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KEY_FILTERINGRULE, typeof(PacketFilteringRule[])));

            base.ParamKeyList.Add(new KeyValuePair<string, Type>(KEY_TRANSLATIONRULE, typeof(AddressTranslationRule[])));
        }

        /// <summary>
        /// Gets the parameter of an input.
        /// </summary>
        private void GetParameter()
        {
            this.networkDevice = this.GetNetworkDevice();

            this.network = this.GetNetwork();

            this.filteringRuleList = this.GetPacketFilteringRuleList();

            this.translationRuleList = this.GetAddressTranslationRuleList();
        }

        /// <summary>
        /// Gets the parameter of a network device.
        /// </summary>
        /// <returns>a network device</returns>
        private NetworkDevice GetNetworkDevice()
        {
            // The as cast yields null when the parameter is absent or of another type, and both
            // cases are reported as a missing argument.
            NetworkDevice networkDevice = this.PartsParams[KEY_NETWORKDEVICE] as NetworkDevice;
            if (networkDevice == null)
            {
                this.ThrowArgumentNullException(KEY_NETWORKDEVICE);
            }

            // Reload refreshes the passed object from the configuration database within a short
            // transaction.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.NetworkDevice dao = trans.GetDao<Dao.NetworkDevice>();

                dao.Reload(networkDevice);
            }

            if (networkDevice == null)
            {
                this.ThrowArgumentNullException(KEY_NETWORKDEVICE);
            }

            return networkDevice;
        }

        /// <summary>
        /// Gets the parameter of a network.
        /// </summary>
        /// <returns>a network</returns>
        private Network GetNetwork()
        {
            Network network = this.PartsParams[KEY_NETWORK] as Network;
            if (network == null)
            {
                this.ThrowArgumentNullException(KEY_NETWORK);
            }

            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.Network dao = trans.GetDao<Dao.Network>();

                dao.Reload(network);
            }

            if (network == null)
            {
                this.ThrowArgumentNullException(KEY_NETWORK);
            }

            return network;
        }

        /// <summary>
        /// Gets the parameter of a filtering rule.
        /// </summary>
        /// <returns>a filtering rule list</returns>
        private List<PacketFilteringRule> GetPacketFilteringRuleList()
        {
            // An empty array is accepted here; it only makes AddFilteringRule skip the add step.
            PacketFilteringRule[] list = this.PartsParams[KEY_FILTERINGRULE] as PacketFilteringRule[];
            if (list == null)
            {
                this.ThrowArgumentNullException(KEY_FILTERINGRULE);
            }
            return new List<PacketFilteringRule>(list);
        }

        /// <summary>
        /// Gets the parameter of a translation rule.
        /// </summary>
        /// <returns>a translation rule list</returns>
        private List<AddressTranslationRule> GetAddressTranslationRuleList()
        {
            // Same check as for filtering rules; an empty array makes AddTranslationRule skip.
            AddressTranslationRule[] list = this.PartsParams[KEY_TRANSLATIONRULE] as AddressTranslationRule[];
            if (list == null)
            {
                this.ThrowArgumentNullException(KEY_TRANSLATIONRULE);
            }
            return new List<AddressTranslationRule>(list);
        }

        #endregion
        /// <summary>
        /// Do processing. (Override of the PartBase)
        /// </summary>
        public override void Invoke()
        {
            // Must run first: every later step reads the device, network and rule lists stored in
            // the fields.
            GetParameter();

            // Delete Old Settings. (packet filter)
            this.DeleteNetworkFilteringRule();

            // Marks one finished phase so ProgressChanged starts the next phase at 25 percent.
            this.operationCounter++;

            // Sorts packet filter settings.
            this.SortingFilteringRule();

            // Add new settings. (packet filter)
            this.AddFilteringRule();

            this.operationCounter++;

            // Delete Old Settings. (address translation)
            this.DeleteNetworkTranslationRule();

            this.operationCounter++;

            // Sorting address translation settings.
            this.SortingTranslationRule();

            // Add new setting. (address translation)
            this.AddTranslationRule();
        }

        /// <summary>
        /// Delete network filtering rule.
        /// </summary>
        private void DeleteNetworkFilteringRule()
        {
            // The current rules are read by network and copied into a list while the transaction
            // is still open.
            List<PacketFilteringRule> currentRuleList = null;

            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.PacketFilteringRule dao = trans.GetDao<Dao.PacketFilteringRule>();

                currentRuleList = new List<PacketFilteringRule>(dao.Enumerate(this.network));
            }

            // With no stored rules the delete phase logs and returns without touching the device.
            if (currentRuleList.Count < 1)
            {
                this.Logger(DLevel.DEBUG, Resource.ConfigureFirewallRule_Info_DeleteRuleSkip);
                return;
            }

            // Converts the stored rules into delete profiles for the device operation.
            List<NetworkProfile> profileList = NetworkOperationUtl.GetNetworkProfile(this.network, currentRuleList, ProfileRequest.Delete);

            // Descending order according to the index id.
            profileList = new List<NetworkProfile>(profileList.OrderByDescending(profile => profile.IndexId));

            // Do firewall operation.
            this.TryOperation(profileList);
        }

        /// <summary>
        /// Add filtering rule.
        /// </summary>
        private void AddFilteringRule()
        {
            // With no new rules nothing is numbered or sent, and filteringRuleNumber keeps the
            // value left by SortingFilteringRule.
            if (this.filteringRuleList.Count < 1)
            {
                this.Logger(DLevel.DEBUG, Resource.ConfigureFirewallRule_Info_AddRuleSkip);
                return;
            }

            // Set the rule number in order from top.
            this.filteringRuleList.ForEach(rule => rule.Number = ++this.filteringRuleNumber);

            // Do firewall operation.
            TryOperation(NetworkOperationUtl.GetNetworkProfile(this.network, this.filteringRuleList, ProfileRequest.Add));
        }

        /// <summary>
        /// Delete network translation rule.
        /// </summary>
        private void DeleteNetworkTranslationRule()
        {
            // Mirrors DeleteNetworkFilteringRule for address translation rules.
            List<AddressTranslationRule> currentRuleList = null;

            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.AddressTranslationRule dao = trans.GetDao<Dao.AddressTranslationRule>();

                currentRuleList = new List<AddressTranslationRule>(dao.Enumerate(this.network));
            }

            if (currentRuleList.Count < 1)
            {
                this.Logger(DLevel.DEBUG, Resource.ConfigureFirewallRule_Info_DeleteRuleSkip);
                return;
            }

            List<NetworkProfile> profileList = NetworkOperationUtl.GetNetworkProfile(this.network, currentRuleList, ProfileRequest.Delete);

            // Descending order according to the index id.
            profileList = new List<NetworkProfile>(profileList.OrderByDescending(profile => profile.IndexId));

            this.TryOperation(profileList);
        }

        /// <summary>
        /// Add translation rule.
        /// </summary>
        private void AddTranslationRule()
        {
            // Mirrors AddFilteringRule, numbering after the value SortingTranslationRule left in
            // translationRuleNumber.
            if (this.translationRuleList.Count < 1)
            {
                this.Logger(DLevel.DEBUG, Resource.ConfigureFirewallRule_Info_AddRuleSkip);
                return;
            }

            // Set the rule number in order from top.
            this.translationRuleList.ForEach(rule => rule.Number = ++this.translationRuleNumber);

            this.TryOperation(NetworkOperationUtl.GetNetworkProfile(this.network, this.translationRuleList, ProfileRequest.Add));
        }

        /// <summary>
        /// Do configure network.
        /// </summary>
        /// <param name="profileList">Profile list for operation.</param>
        private void TryOperation(List<NetworkProfile> profileList)
        {
            // An empty profile list ends here before an operation is created.
            if (profileList.Count < 1)
            {
                return;
            }

            // Determines configure network.
            this.configureNetwork = OperationFactory.ConfigureNetwork(null, null, this.networkDevice, null, profileList);
            // A null result means the factory has no operation for this device, which is reported
            // as not supported.
            if (this.configureNetwork == null)
            {
                this.ThrowNotSupportedException(Resource.ConfigureFirewallRule_Error_NotSupport);
            }

            // Each call subscribes to its own new operation, so progress follows whichever phase
            // is running.
            this.configureNetwork.ProgressChanged += this.ProgressChanged;

            // Checked after the operation exists but before it runs, so a cancel between phases
            // stops the sequence here.
            if (this.IsCanceled)
            {
                this.ThrowCancelException();
            }

            // Run configure network.
            try
            {
                // Runs the device operation with this part passed in.
                ProviderOperation po = new ProviderOperation(this, true, true);
                po.InvokeOperation<IConfigureNetwork>(configureNetwork, this);
            }
            catch (ConnectionException ce)
            {
                // Connection failures leave as they are; every other failure is wrapped in an
                // OperationException carrying the original message and the original exception as
                // its inner exception.
                throw ce;
            }
            catch (Exception ex)
            {
                throw new OperationException(string.Format(CultureInfo.CurrentCulture, Resource.ConfigureFirewallRule_Fail, ex.Message), ex);
            }
        }

        /// <summary>
        /// Sorting filtering rule.
        /// </summary>
        private void SortingFilteringRule()
        {
            // Enumerates the filtering rules on the device, renumbers them consecutively after
            // filteringRuleNumber and writes only rules whose number changed. For example, with
            // the counter at 0, numbers 1, 2, 5 become 1, 2, 3: only the third rule is updated and
            // the counter ends at 3.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.PacketFilteringRule dao = trans.GetDao<Dao.PacketFilteringRule>();

                List<PacketFilteringRule> ruleList = new List<PacketFilteringRule>(dao.Enumerate(this.networkDevice));

                ruleList.ForEach(rule =>
                {
                    if (rule.Number != ++this.filteringRuleNumber)
                    {
                        rule.Number = this.filteringRuleNumber;
                        dao.Update(rule);
                    }
                });

                // One commit covers all renumbering updates of this phase.
                trans.Commit();
            }
        }

        /// <summary>
        /// Sorting translation rule.
        /// </summary>
        private void SortingTranslationRule()
        {
            // Same renumbering as SortingFilteringRule, applied to the address translation rules
            // on the device.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                Dao.AddressTranslationRule dao = trans.GetDao<Dao.AddressTranslationRule>();

                List<AddressTranslationRule> ruleList = new List<AddressTranslationRule>(dao.Enumerate(this.networkDevice));

                ruleList.ForEach(rule =>
                {
                    if (rule.Number != ++this.translationRuleNumber)
                    {
                        rule.Number = this.translationRuleNumber;
                        dao.Update(rule);
                    }
                });

                trans.Commit();
            }
        }

        #region public method
        /// <summary>
        /// cancel
        /// </summary>
        public override void Cancel()
        {
            // The base cancel runs first; then the running operation is cancelled only if it
            // supports cancel and is still busy, otherwise cancellation waits for the check in
            // TryOperation.
            base.Cancel();

            if (this.configureNetwork != null && this.configureNetwork.CancelSupported && this.configureNetwork.IsBusy)
            {
                this.configureNetwork.Cancel();
            }
        }
        #endregion public method

        #region private method
        /// <summary>
        /// Invoked when progress is changed.
        /// </summary>
        /// <param name="source">This instance is source.</param>
        /// <param name="args">Event arguments.</param>
        private void ProgressChanged(object source, EventArgs args)
        {
            // Progress can only be read from an IConfigureNetwork source; any other source is
            // logged and the progress is left unchanged.
            IConfigureNetwork operation = source as IConfigureNetwork;
            if (operation == null)
            {
                PartsLog.Logger(DLevel.ERROR, "Operation is not set");
                return;
            }

            int percentage = operation.ProgressPercentage;

            // Integer arithmetic: with one finished phase and the operation at 50 percent, (100 +
            // 50) / 4 gives 37; in the last phase at 100 percent, (300 + 100) / 4 gives 100.
            this.Progress = ((this.operationCounter * 100) + percentage) / this.operationCount;
        }
        #endregion private method
    }
}
