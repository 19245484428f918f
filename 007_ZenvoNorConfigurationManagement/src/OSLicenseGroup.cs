// The content of OSLicenseGroup.xml (conf directory) that Cmdb.ReadOSLicenseSetting deserializes,
// written from its reader: <OSLicenseGroup><Group><Enable/><FullPath/>...</Group></OSLicenseGroup>.
using System.Xml.Serialization;

namespace ZenvoNor.ConfigurationManagement
{
    /// <summary>
    /// License mode group setting: the server groups (by full path) whose license mode is set.
    /// </summary>
    [XmlRoot("OSLicenseGroup", Namespace = "", IsNullable = false)]
    public class OSLicenseGroup
    {
        /// <summary>The group setting.</summary>
        public OSLicenseGroupGroup Group { get; set; }
    }

    /// <summary>
    /// Enable ("0" turns the setting off) and the full paths of the server groups.
    /// </summary>
    public class OSLicenseGroupGroup
    {
        /// <summary>"0" disables the setting.</summary>
        public string Enable { get; set; }

        /// <summary>Full paths of the server groups, one element each.</summary>
        [XmlElement("FullPath")]
        public string[] FullPath { get; set; }
    }
}
