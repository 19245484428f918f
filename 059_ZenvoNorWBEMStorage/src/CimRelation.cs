using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ZenvoNor.WBEM.Storage
{
    /// <summary>
    /// The association paths of the SMI-S Array profile (Block Services, Masking and Mapping, Job
    /// Control) that lead from one element to the elements of an ElementType. Load() reads a
    /// CimRelation.xml from the client's configuration folder, whose &lt;Element Type="..."&gt;
    /// entries (each with &lt;Associators AssocClass="" ResultClass="" Role="" ResultRole=""/&gt;
    /// steps) replace the standard paths for a provider that names its classes otherwise.
    /// </summary>
    public class CimRelation
    {
        public const string FileName = "CimRelation.xml";

        private readonly Dictionary<ElementType, ElementList> relations = new Dictionary<ElementType, ElementList>();

        public CimRelation()
        {
            Add(ElementType.CIM_STORAGEPOOL, "CIM_HostedStoragePool", "CIM_StoragePool");
            Add(ElementType.CIM_PROTOCOLCONTROLLER, "CIM_SystemDevice", "CIM_ProtocolController");
            Add(ElementType.CIM_CONTROLLERCONFIGURATIONSERVICE, "CIM_HostedService", "CIM_ControllerConfigurationService");
            Add(ElementType.CIM_STORAGECONFIGURATIONSERVICE, "CIM_HostedService", "CIM_StorageConfigurationService");
            Add(ElementType.CIM_HARDWAREIDMANAGEMENTSERVICE, "CIM_HostedService", "CIM_StorageHardwareIDManagementService");
            Add(ElementType.CIM_PHYSICALPACKAGE, "CIM_SystemPackaging", "CIM_PhysicalPackage");
            Add(ElementType.CIM_NETWORKPORT, "CIM_SystemDevice", "CIM_NetworkPort");
            Add(ElementType.CIM_STORAGECLIENTSETTINGDATA, "CIM_ElementSettingData", "CIM_StorageClientSettingData");
            Add(ElementType.CIM_PROTOCOLCONTROLLERMASKINGCAPABILITIES, "CIM_ElementCapabilities", "CIM_ProtocolControllerMaskingCapabilities");
            Add(ElementType.CIM_STORAGEVOLUME, "CIM_AllocatedFromStoragePool", "CIM_StorageVolume");
            Add(ElementType.CIM_STORAGECONFIGURATIONCAPABILITIES, "CIM_ElementCapabilities", "CIM_StorageConfigurationCapabilities");
            Add(ElementType.CIM_STORAGESETTING,
                new Element("CIM_ElementCapabilities", "CIM_StorageCapabilities"),
                new Element("CIM_SettingsDefineCapabilities", "CIM_StorageSetting"));
            Add(ElementType.CIM_ALLOCATEDFROMSTORAGEPOOL, "CIM_AllocatedFromStoragePool", "CIM_StoragePool");
            Add(ElementType.CIM_DEVICESAPARTOFCONFIGPROTOCOLCONTROLLER, "CIM_ProtocolControllerForUnit", "CIM_StorageVolume");
            Add(ElementType.CIM_AUTHORIZEDPRIVILEGE, "CIM_AuthorizedTarget", "CIM_AuthorizedPrivilege");
            Add(ElementType.CIM_CONTROLLEROFPROTOCOLCONTROLLER,
                new Element("CIM_AuthorizedTarget", "CIM_AuthorizedPrivilege"),
                new Element("CIM_AuthorizedSubject", "CIM_StorageHardwareID"));
            Add(ElementType.CIM_STORAGEHARDWAREID, "CIM_ConcreteDependency", "CIM_StorageHardwareID");
            Add(ElementType.ElementSettingData, "CIM_ElementSettingData", "CIM_StorageClientSettingData");
            Add(ElementType.AuthorizedPrivilege, "CIM_AuthorizedSubject", "CIM_AuthorizedPrivilege");
            Add(ElementType.AuthorizedSubject,
                new Element("CIM_AuthorizedSubject", "CIM_AuthorizedPrivilege"),
                new Element("CIM_AuthorizedTarget", "CIM_ProtocolController"));
            Add(ElementType.PROTOCOLCONTROLLER, "CIM_ConcreteDependency", "CIM_ProtocolController");
            Add(ElementType.JOB_STORAGEVOLUME, "CIM_AffectedJobElement", "CIM_StorageVolume");
            Add(ElementType.JOB_TARGET, "CIM_AffectedJobElement", "CIM_ProtocolController");
            Add(ElementType.PortImpl, "CIM_DeviceSAPImplementation", "CIM_SCSIProtocolEndpoint");
        }

        private void Add(ElementType type, string assocClass, string resultClass)
        {
            Add(type, new Element(assocClass, resultClass));
        }

        private void Add(ElementType type, params Element[] steps)
        {
            ElementList list = new ElementList();
            list.AddRange(steps);
            relations[type] = list;
        }

        /// <summary>
        /// The relation of an ElementType; an ElementType that has none throws.
        /// </summary>
        public ElementList GetElement(ElementType type)
        {
            ElementList list;
            if (!relations.TryGetValue(type, out list))
            {
                throw new ArgumentException(string.Format("No CIM relation is defined for {0}.", type));
            }
            return list;
        }

        /// <summary>
        /// Reads the CimRelation.xml of a configuration folder, if there is one.
        /// </summary>
        public void Load(string confFolder)
        {
            string path = Path.Combine(confFolder, FileName);
            if (!File.Exists(path))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("Element"))
            {
                ElementType type = (ElementType)Enum.Parse(typeof(ElementType), e.GetAttribute("Type"));
                ElementList list = new ElementList();
                foreach (XmlElement a in e.SelectNodes("Associators"))
                {
                    Element step = new Element(a.GetAttribute("AssocClass"), a.GetAttribute("ResultClass"));
                    if (a.HasAttribute("Role")) step.Role = a.GetAttribute("Role");
                    if (a.HasAttribute("ResultRole")) step.ResultRole = a.GetAttribute("ResultRole");
                    list.Add(step);
                }
                relations[type] = list;
            }
        }
    }
}
