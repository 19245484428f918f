/*
 * Stores one trap event definition read from XML: its id, message, category, message reference and
 * severity, plus optional node-identification data. The reader creates it through the constructor
 * and then may call `SetNodeIdentifier` with a `NodeInformation` element. `HasNodeIdentifier`
 * reports whether the four node fields (element type, CMDB data, format and parameters) are all
 * filled.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZenvoNor;

namespace ZenvoNor.Core
{
    public class TrapEventDefinition
    {
        private string eventId;
        private string message;
        private EventCategory category;
        private string messageRef;
        private string formatString;
        private string cmdbData;
        private ElementType elmType;
        private List<REVendorSpecificDataSourceParameter> nodeInfoParams;
        private Severity severity;

        /// <summary>
        /// Casts `category` and `severity` without checks; only `category` is checked by the reader
        /// before construction.
        /// </summary>
        internal TrapEventDefinition(string eventId, string message, int category, string messageRef, int severity)
        {
            this.eventId = eventId;
            this.message = message;
            this.category = (EventCategory)category;
            this.messageRef = messageRef;
            this.severity = (Severity)severity;
        }

        internal string EventId 
        {
            get { return eventId; }
        }
        internal string Message
        {
            get { return message; }
        }
        internal EventCategory Category
        {
            get { return category; }
        }
        internal string MessageReference
        {
            get { return messageRef; }
        }

        internal bool HasNodeIdentifier
        {
            get
            {
                // A node identifier counts as present only when the element type is nonzero, both
                // strings are non-empty and at least one parameter exists.
                return ((elmType != 0) && (!String.IsNullOrEmpty(cmdbData)) && (!String.IsNullOrEmpty(formatString)) && ((nodeInfoParams != null) && (nodeInfoParams.Count > 0)));
            }
        }
        internal string NodeIdentifierFormat
        {
            get { return formatString; }
        }
        internal string CmdbData
        {
            get { return cmdbData; }
        }
        internal ElementType NodeType
        {
            get { return elmType; }
        }
        internal List<REVendorSpecificDataSourceParameter> NodeIdentifierParams
        {
            get { return nodeInfoParams; }
        }
        internal Severity Severity
        {
            get { return severity; }
        }
        internal bool SetNodeIdentifier(XmlNode nodeIdNode)
        {
            XmlNode fsNode = nodeIdNode.SelectSingleNode("./FormatString");
            XmlNode etNode = nodeIdNode.SelectSingleNode("./ElementType");
            XmlNode pmNode = nodeIdNode.SelectSingleNode("./Params");
            XmlNode cdNode = nodeIdNode.SelectSingleNode("./CmdbData");
            // Each of the four elements must exist with non-empty inner text. A `Params` element
            // whose children contain no text also fails.
            if ((fsNode == null) || (String.IsNullOrEmpty(fsNode.InnerText)) 
                || (etNode == null) || (String.IsNullOrEmpty(etNode.InnerText)) 
                || (pmNode == null) || (String.IsNullOrEmpty(pmNode.InnerText)) 
                || (cdNode == null) || (String.IsNullOrEmpty(cdNode.InnerText)))
            {
                return false;
            }
            // These fields are set before the checks below, so a later false return can leave them
            // filled.
            formatString = fsNode.InnerText;
            cmdbData = cdNode.InnerText;
            // Accepts member names or numeric strings and throws on an unknown name. That
            // exception reaches the caller, where the per-event catch drops the event.
            elmType = (ElementType)Enum.Parse(typeof(ElementType), etNode.InnerText);
            // Catches numeric strings that parse but name no member, for example `"42"`.
            if (!Enum.IsDefined(typeof(ElementType), elmType))
            {
                return false;
            }
            nodeInfoParams = new List<REVendorSpecificDataSourceParameter>();
            XmlNodeList paraNodeList = pmNode.SelectNodes("./Param");
            foreach (XmlNode paramNode in paraNodeList)
            {
                var param = REVendorSpecificDataSourceParameter.ParameterFactory(paramNode, "TED.SetNodeIdentifier");
                if (param == null)
                {
                    EventManagerLog.DebugLog("TED.SetNodeIdentifier", DLevel.DEBUG, "Current Param node does not have oid attr for VariableBindings. return false.");
                    // Returns false at the first bad parameter, leaving the ones added before it
                    // in the list.
                    return false;
                }
                nodeInfoParams.Add(param);
            }
            return true;
        }
    }
}
