/*
 * Adds one packet filtering rule to a firewall. It validates the rule, refuses it when the device
 * already has a stored rule clashing by number, pushes it to the device over SSH and then records
 * it in the CMDB. The CMDB write follows the device change, so the store is updated only after the
 * firewall step returns normally.
 */
namespace ZenvoNor.Provider.FirewallProvider.Operation.PacketFiltering
{
    using System;
    using System.Collections.Generic;

    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;

    public class CreateFilteringRule : FirewallOperationBase
    {
        public PacketFilteringRule Rule { get; private set; }

        public ConfigureRequest Request { get; private set; }

        public CreateFilteringRule(Manager manager, NetworkDevice device, PacketFilteringRule rule,
            ConfigureRequest request)
            : base(manager, device)
        {
            Rule = rule;
            Request = request;
        }

        public void InvokeApi()
        {
            Worker();
        }

        /// <summary>
        /// The order matters: the duplicate check reads the CMDB before anything is changed, and
        /// CreateFilteringRuleToCmdb is reached only if the SSH step did not throw.
        /// </summary>
        protected override void Worker()
        {
            ChoreProcess();
            CheckFilteringRule(Rule);
            CheckSameData();
            CreateFilteringRuleToFirewall();
            CreateFilteringRuleToCmdb();
            ChoreProcessed();
        }

        /// <summary>
        /// DeleteFilteringRule uses the same base ConfigurePacketFilteringRule call, and the
        /// ProfileRequest and chain carried in Request decide what is applied. Failures are
        /// rewrapped with a description of the rule, and the session is closed in finally either
        /// way.
        /// </summary>
        private void CreateFilteringRuleToFirewall()
        {
            SSHOpen();
            try
            {
                ConfigurePacketFilteringRule(Rule, Request);
            }
            catch (Exception ex)
            {
                ThrowOperationException(string.Format(Resources.Error_Operation_CreatePacketFilteringRule,
                    ModelStringBuilder.GetFilteringRuleString(Rule)), ex);
            }
            finally
            {
                SSHClose();
            }
        }

        private void CreateFilteringRuleToCmdb()
        {
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                CmdbUtility.CreateFilteringRule(transaction, Rule, NetworkDevice);
                transaction.Commit();
            }
            Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.Normal,
                string.Format(Resources.Trace_Cmdb_CreatePacketFilteringRule,
                ModelStringBuilder.GetFilteringRuleString(Rule)));
        }

        /// <summary>
        /// Reads the device's stored rules in an uncommitted transaction and raises an operation
        /// error naming Rule.Number when IsSameNumberFilteringRule reports a clash.
        /// </summary>
        private void CheckSameData()
        {
            List<PacketFilteringRule> rules = null;
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                rules = CmdbUtility.GetFilteringRules(transaction, NetworkDevice);
            }
            if (IsSameNumberFilteringRule(Rule, rules))
            {
                ThrowOperationException(string.Format(Resources.Error_Parameter_SameNumberRule, Rule.Number));
            }
        }

        /// <summary>
        /// Logs the device, rule and request before the stopwatch starts, so the timing covers only
        /// the work itself.
        /// </summary>
        private void ChoreProcess()
        {
            Logger.StartLog(FirewallUtility.GetMethodName(), string.Format(
                Resources.Trace_Operation_StartCreateFilteringRule));
            Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.Normal,
                ModelStringBuilder.GetNetworkDeiviceString(NetworkDevice));
            Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.Normal,
                ModelStringBuilder.GetFilteringRuleString(Rule));
            Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.Normal,
                ModelStringBuilder.GetConfigureRequest(Request));

            stopwatch.Start();
        }

        private void ChoreProcessed()
        {
            stopwatch.Stop();
            Logger.EndLog(FirewallUtility.GetMethodName(), string.Format(
                Resources.Trace_Operation_EndCreateFilteringRule), stopwatch.Elapsed.ToString());
        }
    }
}
