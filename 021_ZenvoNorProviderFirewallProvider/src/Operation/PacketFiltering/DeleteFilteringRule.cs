/*
 * Removes one packet filtering rule from a firewall and from the CMDB, but only when the CMDB
 * already holds a matching rule for the device; otherwise nothing changes and only the start and
 * end are logged. If the firewall reports no matching rule, that is logged as a warning and the
 * CMDB record is still deleted.
 */
namespace ZenvoNor.Provider.FirewallProvider.Operation.PacketFiltering
{
    using System;
    using System.Collections.Generic;

    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;

    public class DeleteFilteringRule : FirewallOperationBase
    {
        public PacketFilteringRule Rule { get; private set; }

        public ConfigureRequest Request { get; private set; }

        public DeleteFilteringRule(Manager manager, NetworkDevice device, PacketFilteringRule rule,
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

        protected override void Worker()
        {
            ChoreProcess();
            CheckFilteringRule(Rule);

            // The CMDB decides whether a delete happens at all, so a rule missing there is not
            // looked for on the device.
            if (ContainsSameData())
            {
                DeleteFilteringRuleToFirewall();
                DeleteFilteringRuleToCmdb();
            }

            ChoreProcessed();
        }

        private void DeleteFilteringRuleToFirewall()
        {
            SSHOpen();
            try
            {
                ConfigurePacketFilteringRule(Rule, Request);
            }
            catch (NoMatchRuleException nmre)
            {
                Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.Warning, nmre.Message);
            }
            catch (Exception ex)
            {
                ThrowOperationException(string.Format(Resources.Error_Operation_DeletePacketFilteringRule,
                    ModelStringBuilder.GetFilteringRuleString(Rule)), ex);
            }
            finally
            {
                SSHClose();
            }
        }

        /// <summary>
        /// Deletes by rule alone, without the device, in its own committed transaction.
        /// </summary>
        private void DeleteFilteringRuleToCmdb()
        {
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                CmdbUtility.DeleteFilteringRule(transaction, Rule);
                transaction.Commit();
            }
            Logger.DebugLog(FirewallUtility.GetMethodName(), DLevel.Normal,
                string.Format(Resources.Trace_Cmdb_DeletePacketFilteringRule,
                ModelStringBuilder.GetFilteringRuleString(Rule)));
        }

        /// <summary>
        /// Reads the device's rules in a transaction that is never committed, then checks through
        /// ContainsFilteringRule whether Rule is among them.
        /// </summary>
        private bool ContainsSameData()
        {
            List<PacketFilteringRule> rules = null;
            using (var transaction = Cmdb.Default.GetTransaction())
            {
                rules = CmdbUtility.GetFilteringRules(transaction, NetworkDevice);
            }
            return ContainsFilteringRule(Rule, rules);
        }

        private void ChoreProcess()
        {
            Logger.StartLog(FirewallUtility.GetMethodName(), string.Format(
                Resources.Trace_Operation_StartDeleteFilteringRule));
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
                Resources.Trace_Operation_EndDeleteFilteringRule), stopwatch.Elapsed.ToString());
        }
    }
}
