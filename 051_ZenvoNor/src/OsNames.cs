// OsNames: the operating system names the product knows (not in the tree; written from its callers:
// 053's EnumerateOsNameInformation and the create-VM operations, which look an OS up by its code).
// The list is the data file OsNames.xml in the configuration directory (Utility.GetConfDirectoryPath),
// one <OsName Code="..." Name="..." Type="..."/> element per OS (Type: an OperatingSystemType name; a platform's
// own identifier of the OS, which ExchangeOsCode reads, as an attribute named after the platform, e.g. vmware="...");
// the tree holds no such list, so none is shipped: with no file the product knows no OS names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ZenvoNor
{
    public static class OsNames
    {
        private const string FileName = "OsNames.xml";

        /// <summary>The OsName elements of the data file; none when there is no file.</summary>
        private static IEnumerable<XmlElement> Elements()
        {
            string path = Path.Combine(Utility.GetConfDirectoryPath(), FileName);
            if (!File.Exists(path))
            {
                yield break;
            }
            XmlDocument document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement element in document.GetElementsByTagName("OsName"))
            {
                yield return element;
            }
        }

        private static List<OsNameInformation> Load()
        {
            List<OsNameInformation> list = new List<OsNameInformation>();
            foreach (XmlElement element in Elements())
            {
                OsNameInformation information = new OsNameInformation();
                information.OsNameCode = int.Parse(element.GetAttribute("Code"));
                information.OsName = element.GetAttribute("Name");
                information.OsType = (OperatingSystemType)Enum.Parse(typeof(OperatingSystemType), element.GetAttribute("Type"));
                list.Add(information);
            }
            return list;
        }

        /// <summary>Every OS name.</summary>
        public static OsNameInformation[] EnumOsNames()
        {
            return Load().ToArray();
        }

        /// <summary>The OS names of the given type(s).</summary>
        public static OsNameInformation[] EnumOsNames(OperatingSystemType type)
        {
            return Load().FindAll(information => (information.OsType & type) != 0).ToArray();
        }

        /// <summary>
        /// The identifier that a platform ("vmware", "dpm", ...) gives the OS with the code: the
        /// attribute of that name on its OsName element (057's create-VM, 009's DPM parameter files);
        /// empty when the OS or the attribute is not there.
        /// </summary>
        public static string ExchangeOsCode(int code, string platform)
        {
            foreach (XmlElement element in Elements())
            {
                if (element.GetAttribute("Code") == code.ToString(System.Globalization.CultureInfo.InvariantCulture))
                {
                    return element.GetAttribute(platform);
                }
            }
            return string.Empty;
        }

        /// <summary>The OS name with the given code; null when there is none.</summary>
        public static OsNameInformation GetOsInfoByCode(int code)
        {
            return Load().Find(information => information.OsNameCode == code);
        }

        // 009 (DPM providers): an OS's name by its code.
        /// <summary>The name of the OS with the given code; null when there is none.</summary>
        public static string GetOsNameByCode(int code)
        {
            OsNameInformation information = GetOsInfoByCode(code);
            return information == null ? null : information.OsName;
        }
    }
}
