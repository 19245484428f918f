using System;
using System.Collections.Generic;
using System.Xml;

namespace ZenvoNor.Core
{
    /// <summary>
    /// <para>Manages the data about format rules for Enterprise Specific SNMP Traps.</para>
    /// <para>In particular, it manages collection data for EventData.Message or ResourceEventDetail.Message.</para>
    /// </summary>
    internal class REVendorSpecificDataSource
    {
        /// <summary>
        /// EventData.Message  (Structured Data)
        /// </summary>
        private List<REVendorSpecificDataSourceParameter> paramList;

        /// <summary>
        /// ResourceEventDetail.Message : Format filter  (String.Format)
        /// </summary>
        private string formatString;

        /// <summary>
        /// ResourceEventDetail.Id : conditional value part
        /// </summary>
        private string matchValue;

        /// <summary>
        /// ResourceEventDetail.Id : Parameter part
        /// </summary>
        private List<REVendorSpecificDataSourceParameter> matchValueParamList;

        /// <summary>
        /// ResourceEventDetail.Id : Format filter  (String.Format)
        /// </summary>
        private string matchValueFormatString;

        #region Constructor
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="formatString">ResourceEventDetail.Message : Format filter  (String.Format)</param>
        /// <param name="paramList">EventData.Message  (Structured Data)</param>
        /// <param name="matchVal">ResourceEventDetail.Id : conditional value part</param>
        /// <param name="matchValueformatString">ResourceEventDetail.Id : Format filter  (String.Format)</param>
        /// <param name="matchValueParamList">ResourceEventDetail.Id : Parameter part</param>
        internal REVendorSpecificDataSource(string formatString, List<REVendorSpecificDataSourceParameter> paramList, string matchVal, string matchValueformatString, List<REVendorSpecificDataSourceParameter> matchValueParamList)
        {
            this.formatString = formatString;
            this.paramList = paramList;
            this.matchValue = matchVal;
            this.matchValueFormatString = matchValueformatString;
            this.matchValueParamList = matchValueParamList;
        }
        
        #endregion

        /// <summary>
        /// Get EventData.Message  (Structured Data)
        /// </summary>
        internal List<REVendorSpecificDataSourceParameter> ParamList
        {
            get { return paramList; }
        }

        /// <summary>
        /// Get ResourceEventDetail.Message : Format filter  (String.Format)
        /// </summary>
        internal string FormatString
        {
            get { return formatString; }
        }

        /// <summary>
        /// <para>Whether the value of ResourceEventDetails.Id has format filter.</para>
        /// <para>If conditional value part exist, formatString and paramList are exist. So Verification may be unnecessary.</para>
        /// <para>If it exist, other properties exist as well. So Verification may be unnecessary.</para>
        /// <para>To confirm that actually exist, check to previously validated by XML Validation.</para>
        /// <para>Use the following properties to ensure on your own:MatchValue,MatchValueParamList,MatchValueFormatString</para>
        /// </summary>
        internal bool IsExpansionEventIdFormat
        {
            // This is true only when the match value and its format string are both non-empty and
            // at least one parameter is set. A null matchValueParamList throws only if the two
            // strings are non-empty, because || and && short-circuit.
            get { return (!(string.IsNullOrEmpty(this.matchValue) || string.IsNullOrEmpty(this.matchValueFormatString)) && (0 < this.matchValueParamList.Count)); }
        }

        /// <summary>
        /// ResourceEventDetails.Id : conditional value part
        /// </summary>
        internal string MatchValue
        {
            get { return matchValue; }
        }
        
        /// <summary>
        /// ResourceEventDetails.Id : Parameter part
        /// </summary>
        internal List<REVendorSpecificDataSourceParameter> MatchValueParamList
        {
            get { return matchValueParamList; }
        }

        /// <summary>
        /// ResourceEventDetail.Id : Format filter  (String.Format)
        /// </summary>
        internal string MatchValueFormatString
        {
            get { return matchValueFormatString; }
        }
    }

    /// <summary>
    /// Manages the data about each parameter within the format rules for Enterprise Specific SNMP Traps.
    /// </summary>
    internal class REVendorSpecificDataSourceParameter
    {
        /// <summary>
        /// SNMP OID (Stringized)
        /// </summary>
        private string oid;
        /// <summary>
        /// Regular expression
        /// </summary>
        private string regex;
        /// <summary>
        /// Fixed value (to be set if needed)
        /// </summary>
        private string value;
        /// <summary>
        /// To specify, in the case where the same REVendorSpecificDataSourceParameter is multiple applicable. (0 origin)
        /// </summary>
        private int index;
        /// <summary>
        /// Position specification that is specified in replacement. (0Origin.-1=End)
        /// </summary>
        private int pos;

        /// <summary>
        /// Minimum value used by the default of <paramref name="pos"/>.
        /// They are elements that are in use does not mean.
        /// </summary>
        public static int POSITION_INVALID_VALUE = Int32.MinValue;

        internal REVendorSpecificDataSourceParameter(string oid, string regex, string value, int index) : this( oid, regex, value, index, POSITION_INVALID_VALUE) { }
        internal REVendorSpecificDataSourceParameter(string oid, string regex, string value, int index, int pos)
        {
            this.oid = oid;
            this.regex = regex;
            this.value = value;
            this.index = index;
            this.pos = pos;
        }

        /// <summary>
        /// The factory method to create an instance from the XML node.
        /// </summary>
        /// <param name="pNode">XML node</param>
        /// <param name="caller">caller</param>
        /// <returns></returns>
        public static REVendorSpecificDataSourceParameter ParameterFactory(XmlNode pNode, string caller)
        {
            // The oid, pos, regex and index attributes are all optional, and each one falls back
            // to a default when absent.
            XmlNode xmlOid = pNode.SelectSingleNode("./@oid");

            //In the case where VariableBindings(the fixed value) has been set the oid,we did not allow it.
            //Exception is the case of VariableBindings/@pos specified, not created the object.
            XmlNode xmlPos = pNode.SelectSingleNode("./@pos");
            // A "VariableBindings" node that has neither an oid nor a pos attribute yields no
            // parameter, so callers must handle null.
            if (   (pNode.InnerText == "VariableBindings") 
                && (xmlOid == null)
                && (xmlPos == null))
                return null;

            XmlNode xmlRegex = pNode.SelectSingleNode("./@regex");
            string sRegex = "";
            if (xmlRegex != null)
            {
                sRegex = xmlRegex.Value;
            }

            string sOid = "";
            if(xmlOid != null)
            {
                sOid = xmlOid.Value;
            }

            int pos = POSITION_INVALID_VALUE;
            if (xmlPos != null)
            {
                // Only -1 (meaning the end) or values of zero and above are accepted; text that
                // does not parse, or numbers below -1, fall back to POSITION_INVALID_VALUE.
                if ((!(Int32.TryParse(xmlPos.Value, out pos))) || (pos < -1))
                {
                    pos = POSITION_INVALID_VALUE;
                    // Log
                    EventManagerLog.DebugLog(caller, DLevel.WARN, string.Format("Parse pos failed. oid={0}, pos={1}", sOid, xmlPos.Value));
                }
            }
            //In the case where VariableBindings(the fixed value) has been set the oid,set the pos with an undefined value,we did not allow it.
            //Exception is the case of VariableBindings/@pos specified, not created the object.
            if (   (pNode.InnerText == "VariableBindings")
                && (string.IsNullOrEmpty(sOid))
                && (pos == POSITION_INVALID_VALUE))
                return null;

            XmlNode xmlIndex = pNode.SelectSingleNode("./@index");
            int index = 0;
            if (xmlIndex != null)
            {
                // A bad or negative index falls back to 0, the first match, instead of rejecting
                // the node.
                if ((!(Int32.TryParse(xmlIndex.Value, out index))) || (index < 0))
                {
                    index = 0;
                    // Log
                    EventManagerLog.DebugLog(caller, DLevel.WARN, string.Format("Parse index failed. oid={0}, index={1}", sOid, xmlIndex.Value));
                }
            }

            // The node's inner text becomes the fixed Value, so for a "VariableBindings" node
            // Value is the literal "VariableBindings".
            return new REVendorSpecificDataSourceParameter(sOid, sRegex, pNode.InnerText, index, pos);
        }

        /// <summary>
        /// get SNMP OID (no Trim process.As it is I'll return within the file.no body example.)
        /// </summary>
        internal string Oid
        {
            get { return oid; }
        }

        /// <summary>
        /// get Regular expression
        /// </summary>
        internal string Regex
        {
            get { return regex; }
        }

        /// <summary>
        /// get Fixed value (to be set if needed)
        /// </summary>
        internal string Value
        {
            get { return value; }
        }

        /// <summary>
        /// get to specify, in the case where the same REVendorSpecificDataSourceParameter is multiple applicable. (0 origin)
        /// </summary>
        internal int Index
        {
            get { return index; }
        }

        /// <summary>
        /// get Position specification that is specified in replacement. (0Origin.-1=End)
        /// </summary>
        internal int Position
        {
            get { return pos; }
        }
    }

}
