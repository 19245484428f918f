// OsNames: the operating system names the product knows (not in the tree; written from its callers:
// 053's EnumerateOsNameInformation and the create-VM operations, which look an OS up by its code).
// The list is the data file OsNames.xml in the configuration directory (Utility.GetConfDirectoryPath),
// one <OsName Code="..." Name="..." Type="..."/> element per OS (Type: an OperatingSystemType name);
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

        private static List<OsNameInformation> Load()
        {
            List<OsNameInformation> list = new List<OsNameInformation>();
            string path = Path.Combine(Utility.GetConfDirectoryPath(), FileName);
            if (!File.Exists(path))
            {
                return list;
            }
            XmlDocument document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement element in document.GetElementsByTagName("OsName"))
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

        /// <summary>The OS name with the given code; null when there is none.</summary>
        public static OsNameInformation GetOsInfoByCode(int code)
        {
            return Load().Find(information => information.OsNameCode == code);
        }
    }
}
