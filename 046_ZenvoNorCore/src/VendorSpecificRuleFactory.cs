using System.Collections.Generic;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Hands SNMPTrapManager the vendor specific rule of a trap's enterprise, from the rules that
    /// TrapEventDataReader read (keyed by enterprise).
    /// </summary>
    internal class VendorSpecificRuleFactory
    {
        private readonly Dictionary<string, VendorSpecificRule> rules;

        internal VendorSpecificRuleFactory(Dictionary<string, VendorSpecificRule> rules)
        {
            this.rules = rules ?? new Dictionary<string, VendorSpecificRule>();
        }

        /// <summary>
        /// The rule of the enterprise, or null when none is defined.
        /// </summary>
        internal VendorSpecificRule GetVendorRule(string enterprise)
        {
            VendorSpecificRule rule;
            return (enterprise != null && this.rules.TryGetValue(enterprise, out rule)) ? rule : null;
        }
    }
}
