/*
 * Holds the fields of one received vendor-specific SNMP trap. SetValue fills it, and
 * MachineEventManager reads it when converting the trap to an SNMPTrap. ToString renders every
 * field and each variable binding as text for the debug log. The variable bindings come in two
 * forms: a dictionary of value lists per key, and a list of key and value pairs.
 */
using System;


namespace ZenvoNor.Core
{
    /// <summary>
    /// Trap event Data.
    /// </summary>
    public class TrapEventArgs
    {
        /// <summary>
        /// Enterprise.
        /// </summary>
        public string Enterprise;

        /// <summary>
        /// AgentAddress.
        /// </summary>
        public string AgentAddress;

        /// <summary>
        /// SourceAddress.
        /// </summary>
        public string SourceAddress;

        /// <summary>
        /// GenericTrap.
        /// </summary>
        public int GenericTrap;

        /// <summary>
        /// SpecificTrap.
        /// </summary>
        public int SpecificTrap;

        /// <summary>
        /// Community.
        /// </summary>
        public string Community;

        /// <summary>
        /// TimeStamp.
        /// </summary>
        public ulong TimeStamp;

        /// <summary>
        /// variable binding.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<object>> snmpVarBindList;

        /// <summary>
        /// variable binding index.
        /// </summary>
        protected System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>> snmpvbIndexList;

        /// <summary>
        /// SnmpVarBindList.
        /// </summary>
        public virtual System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<object>> SnmpVarBindList
        {
            // Returns the dictionary passed to SetValue as is. A null is kept, and ToString then
            // fails on it.
            get { return this.snmpVarBindList; }
            set { this.snmpVarBindList = value; }
        }

        /// <summary>
        /// SNMP VariableBinding Index List.
        /// </summary>
        public virtual System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>> SnmpVBIndexList
        {
            get { return this.snmpvbIndexList; }
            set { this.snmpvbIndexList = value; }
        }

        /// <summary>
        /// ToString.
        /// </summary>
        /// <returns>string.</returns>
        public override string ToString()
        {
            string retStr = "";
            retStr += "Enterprise: " + this.Enterprise + Environment.NewLine;
            retStr += "AgentAddress: " + this.AgentAddress + Environment.NewLine;
            retStr += "SourceAddress: " + this.SourceAddress + Environment.NewLine;
            retStr += "GenericTrap: " + this.GenericTrap + Environment.NewLine;
            retStr += "SpecificTrap: " + this.SpecificTrap + Environment.NewLine;
            retStr += "Community: " + this.Community + Environment.NewLine;
            // TimeStamp is treated as hundredths of a second: multiplying by 1000 and then 100
            // gives 100-nanosecond ticks. For example, 12345 becomes 1,234,500,000 ticks and
            // prints "00:02:03.4500000(12345)".
            retStr += "TimeStamp: " + new TimeSpan((long)this.TimeStamp * 1000 * 100) + "(" + this.TimeStamp + ")" + Environment.NewLine;
            retStr += "VariableBindings" + Environment.NewLine;
            // SnmpVarBindList must not be null here, or the foreach throws NullReferenceException.
            foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<object>> kvp in SnmpVarBindList)
            {
                if (null == kvp.Value)
                {
                    // Entries are appended without line breaks, so all bindings run together on
                    // the line after "VariableBindings".
                    retStr += "key:" + kvp.Key + " value:NULL";
                }
                else
                {
                    for (int i = 0; i < kvp.Value.Count; i++)
                    {
                        // Each element of a key's list is labelled with its index. For example,
                        // key "k" with two values gives "key:k value[0]:" and then "key:k
                        // value[1]:".
                        retStr += string.Format("key:{0} value[{1}]:", kvp.Key, i);
                        retStr += ((null != kvp.Value[i]) ? kvp.Value[i].ToString() : "NULL");
                    }
                }
            }
            return retStr;
        }

        /// <summary>
        /// Only SNMP TrapWrapper set values to this object.
        /// </summary>
        /// <param name="enterprise">enterprise.</param>
        /// <param name="agentAddress">agentAddress.</param>
        /// <param name="sourceAddress">sourceAddress.</param>
        /// <param name="genericTrap">genericTrap.</param>
        /// <param name="specificTrap">specificTrap.</param>
        /// <param name="community">community.</param>
        /// <param name="timeStamp">timeStamp.</param>
        /// <param name="variableBindings">variableBindings.</param>
        /// <param name="vbIndexList">vbIndexList.</param>
        internal void SetValue(string enterprise,
                                string agentAddress,
                                string sourceAddress,
                                int genericTrap,
                                int specificTrap,
                                string community,
                                uint timeStamp,
                                System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<object>> variableBindings,
                                System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>> vbIndexList)
        {
            // ToString on these strings returns the same text. A null enterprise, agentAddress,
            // sourceAddress or community throws NullReferenceException before the later fields are
            // set.
            this.Enterprise = enterprise.ToString();
            this.AgentAddress = agentAddress.ToString();
            this.SourceAddress = sourceAddress.ToString();
            this.GenericTrap = genericTrap;
            this.SpecificTrap = specificTrap;
            this.Community = community.ToString();
            // The uint timestamp widens to the ulong field without loss.
            this.TimeStamp = timeStamp;
            // Both collections are stored by reference, so later changes made by the caller show
            // up here.
            this.SnmpVarBindList = variableBindings;
            this.SnmpVBIndexList = vbIndexList;
        }
    }
}
