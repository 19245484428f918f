/*
 * Models one service profile, read from or written as an lsServer XML element. Scalar settings are
 * string properties bound to XML attributes. The related Ethernet and Fc vNIC lists, interface
 * list and boot policy hang off public fields as nested objects. XmlSerializer matches properties
 * by the attribute string, so renaming a property is harmless but changing its XmlAttribute text
 * breaks reading existing XML. ToString condenses the profile to its Dn and Uuid for line-oriented
 * output.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace ZenvoNor.UcsmClient
{
    /// <summary>
    /// Gives the element name used when this class is the serialization root; on read, a root
    /// element with any other name makes XmlSerializer reject the document.
    /// </summary>
    [XmlRoot("lsServer")]
    public class ServiceProfileInfo
    {
        /// <summary>
        /// These public fields carry no XML attributes, so XmlSerializer treats them as child
        /// elements named after each field, spelling included. They start as empty objects, so
        /// right after construction callers can add to them or read them without a null check.
        /// </summary>
        public List<VnicEtherInfo> VnicEhter = new List<VnicEtherInfo>();
        public List<VnicFcInfo> VnicFc = new List<VnicFcInfo>();
        public List<ControllerEthStaticIfInfo> ContIF = new List<ControllerEthStaticIfInfo>();
        public LsbootPolicy bootPolicy = new LsbootPolicy();

        /// <summary>
        /// Each property from here on is a raw string copied from the attribute named in its
        /// XmlAttribute; after deserialization, an attribute absent from the XML leaves its
        /// property null.
        /// </summary>
        [XmlAttribute("agentPolicyName")]
        public string AgentPolicyName { get; set; }

        [XmlAttribute("assignState")]
        public string AssignState { get; set; }

        [XmlAttribute("assocState")]
        public string AssocState { get; set; }

        [XmlAttribute("biosProfileName")]
        public string BiosProfileName { get; set; }

        [XmlAttribute("bootPolicyName")]
        public string BootPolicyName { get; set; }

        [XmlAttribute("configQualifier")]
        public string ConfigQualifier { get; set; }

        [XmlAttribute("configState")]
        public string ConfigState { get; set; }

        [XmlAttribute("descr")]
        public string Descr { get; set; }

        [XmlAttribute("dn")]
        public string Dn { get; set; }

        [XmlAttribute("dynamicConPolicyName")]
        public string DynamicConPolicyName { get; set; }

        [XmlAttribute("fltAggr")]
        public string FltAggr { get; set; }

        [XmlAttribute("hostFwPolicyName")]
        public string HostFwPolicyName { get; set; }

        [XmlAttribute("identPoolName")]
        public string IdentPoolName { get; set; }

        [XmlAttribute("intId")]
        public string IntId { get; set; }

        [XmlAttribute("localDiskPolicyName")]
        public string LocalDiskPolicyName { get; set; }

        [XmlAttribute("mgmtAccessPolicyName")]
        public string MgmtAccessPolicyName { get; set; }

        [XmlAttribute("mgmtFwPolicyName")]
        public string MgmtFwPolicyName { get; set; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("operBiosProfileName")]
        public string OperBiosProfileName { get; set; }

        [XmlAttribute("operBootPolicyName")]
        public string OperBootPolicyName { get; set; }

        [XmlAttribute("operDynamicConPolicyName")]
        public string OperDynamicConPolicyName { get; set; }

        [XmlAttribute("operHostFwPolicyName")]
        public string OperHostFwPolicyName { get; set; }

        [XmlAttribute("operIdentPoolName")]
        public string OperIdentPoolName { get; set; }

        [XmlAttribute("operLocalDiskPolicyName")]
        public string OperLocalDiskPolicyName { get; set; }

        [XmlAttribute("operMgmtAccessPolicyName")]
        public string OperMgmtAccessPolicyName { get; set; }

        [XmlAttribute("operMgmtFwPolicyName")]
        public string OperMgmtFwPolicyName { get; set; }

        [XmlAttribute("operScrubPolicyName")]
        public string OperScrubPolicyName { get; set; }

        [XmlAttribute("operSolPolicyName")]
        public string OperSolPolicyName { get; set; }

        [XmlAttribute("operSrcTemplName")]
        public string OperSrcTemplName { get; set; }

        [XmlAttribute("operState")]
        public string OperState { get; set; }

        [XmlAttribute("operStatsPolicyName")]
        public string OperStatsPolicyName { get; set; }

        [XmlAttribute("operVconProfileName")]
        public string OperVconProfileName { get; set; }

        [XmlAttribute("owner")]
        public string Owner { get; set; }

        [XmlAttribute("pnDn")]
        public string PnDn { get; set; }

        [XmlAttribute("scrubPolicyName")]
        public string ScrubPolicyName { get; set; }

        [XmlAttribute("solPolicyName")]
        public string SolPolicyName { get; set; }

        [XmlAttribute("srcTemplName")]
        public string SrcTemplName { get; set; }

        [XmlAttribute("statsPolicyName")]
        public string StatsPolicyName { get; set; }

        [XmlAttribute("type")]
        public string Type { get; set; }

        [XmlAttribute("uuid")]
        public string Uuid { get; set; }

        [XmlAttribute("uuidSuffix")]
        public string UuidSuffix { get; set; }

        [XmlAttribute("vconProfileName")]
        public string VconProfileName { get; set; }


        /// <summary>
        /// Produces one line: Dn and Uuid joined by a comma and ended by AppendLine's
        /// Environment.NewLine. Null values format as empty text, so Dn "a" with no Uuid gives "a,"
        /// plus the newline.
        /// </summary>
        public override string ToString()
        {
            StringBuilder strBuilder = new StringBuilder();
            string strInfo = string.Format("{0},{1}", Dn, Uuid);
            strBuilder.AppendLine(strInfo);

            return strBuilder.ToString();
        }
    }
}
