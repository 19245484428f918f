// Stand-in for the rest of the wsdl-generated VimService (the vSphere SDK's vim25 client; no
// registry serves it): the operations that 057 calls, each a SOAP call to the vCenter or ESX host
// at Url, as the generated client makes it. With no such host here, a call fails with the
// WebException of a refused connection.
namespace VimApi {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.Web.Services.WebServiceBindingAttribute(Name="VimBinding", Namespace="urn:vim25")]
    public partial class VimService {

        public VimService() {
            this.Url = "https://localhost/sdk";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public HostServiceTicket AcquireCimServicesTicket(ManagedObjectReference _this) {
            object[] results = this.Invoke("AcquireCimServicesTicket", new object[] {_this});
            return ((HostServiceTicket)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public string AcquireCloneTicket(ManagedObjectReference _this) {
            object[] results = this.Invoke("AcquireCloneTicket", new object[] {_this});
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public GuestAuthentication AcquireCredentialsInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication requestedAuth, long sessionID, [System.Xml.Serialization.XmlIgnoreAttribute()] bool sessionIDSpecified) {
            object[] results = this.Invoke("AcquireCredentialsInGuest", new object[] {_this, vm, requestedAuth, sessionID, sessionIDSpecified});
            return ((GuestAuthentication)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public VirtualMachineMksTicket AcquireMksTicket(ManagedObjectReference _this) {
            object[] results = this.Invoke("AcquireMksTicket", new object[] {_this});
            return ((VirtualMachineMksTicket)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public VirtualMachineTicket AcquireTicket(ManagedObjectReference _this, string ticketType) {
            object[] results = this.Invoke("AcquireTicket", new object[] {_this, ticketType});
            return ((VirtualMachineTicket)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public int AddAuthorizationRole(ManagedObjectReference _this, string name, [System.Xml.Serialization.XmlElementAttribute("privIds")] string[] privIds) {
            object[] results = this.Invoke("AddAuthorizationRole", new object[] {_this, name, privIds});
            return ((int)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference AddDVPortgroup_Task(ManagedObjectReference _this, [System.Xml.Serialization.XmlElementAttribute("spec")] DVPortgroupConfigSpec[] spec) {
            object[] results = this.Invoke("AddDVPortgroup_Task", new object[] {_this, spec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference AddHost_Task(ManagedObjectReference _this, HostConnectSpec spec, bool asConnected, ManagedObjectReference resourcePool, string license) {
            object[] results = this.Invoke("AddHost_Task", new object[] {_this, spec, asConnected, resourcePool, license});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public LicenseManagerLicenseInfo AddLicense(ManagedObjectReference _this, string licenseKey, [System.Xml.Serialization.XmlElementAttribute("labels")] KeyValue[] labels) {
            object[] results = this.Invoke("AddLicense", new object[] {_this, licenseKey, labels});
            return ((LicenseManagerLicenseInfo)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AddPortGroup(ManagedObjectReference _this, HostPortGroupSpec portgrp) {
            this.Invoke("AddPortGroup", new object[] {_this, portgrp});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public string AddServiceConsoleVirtualNic(ManagedObjectReference _this, string portgroup, HostVirtualNicSpec nic) {
            object[] results = this.Invoke("AddServiceConsoleVirtualNic", new object[] {_this, portgroup, nic});
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference AddStandaloneHost_Task(ManagedObjectReference _this, HostConnectSpec spec, ComputeResourceConfigSpec compResSpec, bool addConnected, string license) {
            object[] results = this.Invoke("AddStandaloneHost_Task", new object[] {_this, spec, compResSpec, addConnected, license});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public string AddVirtualNic(ManagedObjectReference _this, string portgroup, HostVirtualNicSpec nic) {
            object[] results = this.Invoke("AddVirtualNic", new object[] {_this, portgroup, nic});
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AddVirtualSwitch(ManagedObjectReference _this, string vswitchName, HostVirtualSwitchSpec spec) {
            this.Invoke("AddVirtualSwitch", new object[] {_this, vswitchName, spec});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AnswerVM(ManagedObjectReference _this, string questionId, string answerChoice) {
            this.Invoke("AnswerVM", new object[] {_this, questionId, answerChoice});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AutoStartPowerOff(ManagedObjectReference _this) {
            this.Invoke("AutoStartPowerOff", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AutoStartPowerOn(ManagedObjectReference _this) {
            this.Invoke("AutoStartPowerOn", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CancelTask(ManagedObjectReference _this) {
            this.Invoke("CancelTask", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CancelWaitForUpdates(ManagedObjectReference _this) {
            this.Invoke("CancelWaitForUpdates", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ChangeFileAttributesInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth, string guestFilePath, GuestFileAttributes fileAttributes) {
            this.Invoke("ChangeFileAttributesInGuest", new object[] {_this, vm, auth, guestFilePath, fileAttributes});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void CheckCustomizationSpec(ManagedObjectReference _this, CustomizationSpec spec) {
            this.Invoke("CheckCustomizationSpec", new object[] {_this, spec});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public bool CheckLicenseFeature(ManagedObjectReference _this, ManagedObjectReference host, string featureKey) {
            object[] results = this.Invoke("CheckLicenseFeature", new object[] {_this, host, featureKey});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference CloneVM_Task(ManagedObjectReference _this, ManagedObjectReference folder, string name, VirtualMachineCloneSpec spec) {
            object[] results = this.Invoke("CloneVM_Task", new object[] {_this, folder, name, spec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference ConfigureDatastoreIORM_Task(ManagedObjectReference _this, ManagedObjectReference datastore, StorageIORMConfigSpec spec) {
            object[] results = this.Invoke("ConfigureDatastoreIORM_Task", new object[] {_this, datastore, spec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference CopyDatastoreFile_Task(ManagedObjectReference _this, string sourceName, ManagedObjectReference sourceDatacenter, string destinationName, ManagedObjectReference destinationDatacenter, bool force, [System.Xml.Serialization.XmlIgnoreAttribute()] bool forceSpecified) {
            object[] results = this.Invoke("CopyDatastoreFile_Task", new object[] {_this, sourceName, sourceDatacenter, destinationName, destinationDatacenter, force, forceSpecified});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference CopyVirtualDisk_Task(ManagedObjectReference _this, string sourceName, ManagedObjectReference sourceDatacenter, string destName, ManagedObjectReference destDatacenter, VirtualDiskSpec destSpec, bool force, [System.Xml.Serialization.XmlIgnoreAttribute()] bool forceSpecified) {
            object[] results = this.Invoke("CopyVirtualDisk_Task", new object[] {_this, sourceName, sourceDatacenter, destName, destDatacenter, destSpec, force, forceSpecified});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference CreateAlarm(ManagedObjectReference _this, ManagedObjectReference entity, AlarmSpec spec) {
            object[] results = this.Invoke("CreateAlarm", new object[] {_this, entity, spec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference CreateCollectorForEvents(ManagedObjectReference _this, EventFilterSpec filter) {
            object[] results = this.Invoke("CreateCollectorForEvents", new object[] {_this, filter});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference CreateDVS_Task(ManagedObjectReference _this, DVSCreateSpec spec) {
            object[] results = this.Invoke("CreateDVS_Task", new object[] {_this, spec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference CreateDatacenter(ManagedObjectReference _this, string name) {
            object[] results = this.Invoke("CreateDatacenter", new object[] {_this, name});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public OvfCreateDescriptorResult CreateDescriptor(ManagedObjectReference _this, ManagedObjectReference obj, OvfCreateDescriptorParams cdp) {
            object[] results = this.Invoke("CreateDescriptor", new object[] {_this, obj, cdp});
            return ((OvfCreateDescriptorResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference CreateFilter(ManagedObjectReference _this, PropertyFilterSpec spec, bool partialUpdates) {
            object[] results = this.Invoke("CreateFilter", new object[] {_this, spec, partialUpdates});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public OvfCreateImportSpecResult CreateImportSpec(ManagedObjectReference _this, string ovfDescriptor, ManagedObjectReference resourcePool, ManagedObjectReference datastore, OvfCreateImportSpecParams cisp) {
            object[] results = this.Invoke("CreateImportSpec", new object[] {_this, ovfDescriptor, resourcePool, datastore, cisp});
            return ((OvfCreateImportSpecResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference CreateNasDatastore(ManagedObjectReference _this, HostNasVolumeSpec spec) {
            object[] results = this.Invoke("CreateNasDatastore", new object[] {_this, spec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference CreateSnapshot_Task(ManagedObjectReference _this, string name, string description, bool memory, bool quiesce) {
            object[] results = this.Invoke("CreateSnapshot_Task", new object[] {_this, name, description, memory, quiesce});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public string CreateTemporaryDirectoryInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth, string prefix, string suffix, string directoryPath) {
            object[] results = this.Invoke("CreateTemporaryDirectoryInGuest", new object[] {_this, vm, auth, prefix, suffix, directoryPath});
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public string CreateTemporaryFileInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth, string prefix, string suffix, string directoryPath) {
            object[] results = this.Invoke("CreateTemporaryFileInGuest", new object[] {_this, vm, auth, prefix, suffix, directoryPath});
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference CreateVM_Task(ManagedObjectReference _this, VirtualMachineConfigSpec config, ManagedObjectReference pool, ManagedObjectReference host) {
            object[] results = this.Invoke("CreateVM_Task", new object[] {_this, config, pool, host});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference CreateVirtualDisk_Task(ManagedObjectReference _this, string name, ManagedObjectReference datacenter, VirtualDiskSpec spec) {
            object[] results = this.Invoke("CreateVirtualDisk_Task", new object[] {_this, name, datacenter, spec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference CreateVmfsDatastore(ManagedObjectReference _this, VmfsDatastoreCreateSpec spec) {
            object[] results = this.Invoke("CreateVmfsDatastore", new object[] {_this, spec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public DateTime CurrentTime(ManagedObjectReference _this) {
            object[] results = this.Invoke("CurrentTime", new object[] {_this});
            return ((DateTime)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference CustomizeVM_Task(ManagedObjectReference _this, CustomizationSpec spec) {
            object[] results = this.Invoke("CustomizeVM_Task", new object[] {_this, spec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference DeleteDatastoreFile_Task(ManagedObjectReference _this, string name, ManagedObjectReference datacenter) {
            object[] results = this.Invoke("DeleteDatastoreFile_Task", new object[] {_this, name, datacenter});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteDirectoryInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth, string directoryPath, bool recursive) {
            this.Invoke("DeleteDirectoryInGuest", new object[] {_this, vm, auth, directoryPath, recursive});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteFileInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth, string filePath) {
            this.Invoke("DeleteFileInGuest", new object[] {_this, vm, auth, filePath});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteScsiLunState(ManagedObjectReference _this, string lunCanonicalName) {
            this.Invoke("DeleteScsiLunState", new object[] {_this, lunCanonicalName});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference DeleteVirtualDisk_Task(ManagedObjectReference _this, string name, ManagedObjectReference datacenter) {
            object[] results = this.Invoke("DeleteVirtualDisk_Task", new object[] {_this, name, datacenter});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeselectVnic(ManagedObjectReference _this) {
            this.Invoke("DeselectVnic", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DestroyCollector(ManagedObjectReference _this) {
            this.Invoke("DestroyCollector", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference Destroy_Task(ManagedObjectReference _this) {
            object[] results = this.Invoke("Destroy_Task", new object[] {_this});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DetachScsiLun(ManagedObjectReference _this, string lunUuid) {
            this.Invoke("DetachScsiLun", new object[] {_this, lunUuid});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public bool DisableFeature(ManagedObjectReference _this, ManagedObjectReference host, string featureKey) {
            object[] results = this.Invoke("DisableFeature", new object[] {_this, host, featureKey});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference DisconnectHost_Task(ManagedObjectReference _this) {
            object[] results = this.Invoke("DisconnectHost_Task", new object[] {_this});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public bool EnableFeature(ManagedObjectReference _this, ManagedObjectReference host, string featureKey) {
            object[] results = this.Invoke("EnableFeature", new object[] {_this, host, featureKey});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference EnterMaintenanceMode_Task(ManagedObjectReference _this, int timeout, bool evacuatePoweredOffVms, [System.Xml.Serialization.XmlIgnoreAttribute()] bool evacuatePoweredOffVmsSpecified, HostMaintenanceSpec maintenanceSpec) {
            object[] results = this.Invoke("EnterMaintenanceMode_Task", new object[] {_this, timeout, evacuatePoweredOffVms, evacuatePoweredOffVmsSpecified, maintenanceSpec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference ExitMaintenanceMode_Task(ManagedObjectReference _this, int timeout) {
            object[] results = this.Invoke("ExitMaintenanceMode_Task", new object[] {_this, timeout});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference ExportSnapshot(ManagedObjectReference _this) {
            object[] results = this.Invoke("ExportSnapshot", new object[] {_this});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference ExportVm(ManagedObjectReference _this) {
            object[] results = this.Invoke("ExportVm", new object[] {_this});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public DistributedVirtualPort[] FetchDVPorts(ManagedObjectReference _this, DistributedVirtualSwitchPortCriteria criteria) {
            object[] results = this.Invoke("FetchDVPorts", new object[] {_this, criteria});
            return ((DistributedVirtualPort[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference FindByDnsName(ManagedObjectReference _this, ManagedObjectReference datacenter, string dnsName, bool vmSearch) {
            object[] results = this.Invoke("FindByDnsName", new object[] {_this, datacenter, dnsName, vmSearch});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference FindByInventoryPath(ManagedObjectReference _this, string inventoryPath) {
            object[] results = this.Invoke("FindByInventoryPath", new object[] {_this, inventoryPath});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference FindByIp(ManagedObjectReference _this, ManagedObjectReference datacenter, string ip, bool vmSearch) {
            object[] results = this.Invoke("FindByIp", new object[] {_this, datacenter, ip, vmSearch});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference FindByUuid(ManagedObjectReference _this, ManagedObjectReference datacenter, string uuid, bool vmSearch, bool instanceUuid, [System.Xml.Serialization.XmlIgnoreAttribute()] bool instanceUuidSpecified) {
            object[] results = this.Invoke("FindByUuid", new object[] {_this, datacenter, uuid, vmSearch, instanceUuid, instanceUuidSpecified});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference[] GetAlarm(ManagedObjectReference _this, ManagedObjectReference entity) {
            object[] results = this.Invoke("GetAlarm", new object[] {_this, entity});
            return ((ManagedObjectReference[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void HttpNfcLeaseAbort(ManagedObjectReference _this, LocalizedMethodFault fault) {
            this.Invoke("HttpNfcLeaseAbort", new object[] {_this, fault});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void HttpNfcLeaseComplete(ManagedObjectReference _this) {
            this.Invoke("HttpNfcLeaseComplete", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void HttpNfcLeaseProgress(ManagedObjectReference _this, int percent) {
            this.Invoke("HttpNfcLeaseProgress", new object[] {_this, percent});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference ImportVApp(ManagedObjectReference _this, ImportSpec spec, ManagedObjectReference folder, ManagedObjectReference host) {
            object[] results = this.Invoke("ImportVApp", new object[] {_this, spec, folder, host});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference InflateVirtualDisk_Task(ManagedObjectReference _this, string name, ManagedObjectReference datacenter) {
            object[] results = this.Invoke("InflateVirtualDisk_Task", new object[] {_this, name, datacenter});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public FileTransferInformation InitiateFileTransferFromGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth, string guestFilePath) {
            object[] results = this.Invoke("InitiateFileTransferFromGuest", new object[] {_this, vm, auth, guestFilePath});
            return ((FileTransferInformation)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public string InitiateFileTransferToGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth, string guestFilePath, GuestFileAttributes fileAttributes, long fileSize, bool overwrite) {
            object[] results = this.Invoke("InitiateFileTransferToGuest", new object[] {_this, vm, auth, guestFilePath, fileAttributes, fileSize, overwrite});
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public GuestListFileInfo ListFilesInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth, string filePath, int index, [System.Xml.Serialization.XmlIgnoreAttribute()] bool indexSpecified, int maxResults, [System.Xml.Serialization.XmlIgnoreAttribute()] bool maxResultsSpecified, string matchPattern) {
            object[] results = this.Invoke("ListFilesInGuest", new object[] {_this, vm, auth, filePath, index, indexSpecified, maxResults, maxResultsSpecified, matchPattern});
            return ((GuestListFileInfo)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public GuestProcessInfo[] ListProcessesInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth, [System.Xml.Serialization.XmlElementAttribute("pids")] long[] pids) {
            object[] results = this.Invoke("ListProcessesInGuest", new object[] {_this, vm, auth, pids});
            return ((GuestProcessInfo[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public UserSession Login(ManagedObjectReference _this, string userName, string password, string locale) {
            object[] results = this.Invoke("Login", new object[] {_this, userName, password, locale});
            return ((UserSession)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void Logout(ManagedObjectReference _this) {
            this.Invoke("Logout", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MakeDirectory(ManagedObjectReference _this, string name, ManagedObjectReference datacenter, bool createParentDirectories, [System.Xml.Serialization.XmlIgnoreAttribute()] bool createParentDirectoriesSpecified) {
            this.Invoke("MakeDirectory", new object[] {_this, name, datacenter, createParentDirectories, createParentDirectoriesSpecified});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MakeDirectoryInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth, string directoryPath, bool createParentDirectories) {
            this.Invoke("MakeDirectoryInGuest", new object[] {_this, vm, auth, directoryPath, createParentDirectories});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MarkAsTemplate(ManagedObjectReference _this) {
            this.Invoke("MarkAsTemplate", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MarkAsVirtualMachine(ManagedObjectReference _this, ManagedObjectReference pool, ManagedObjectReference host) {
            this.Invoke("MarkAsVirtualMachine", new object[] {_this, pool, host});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference MigrateVM_Task(ManagedObjectReference _this, ManagedObjectReference pool, ManagedObjectReference host, VirtualMachineMovePriority priority, VirtualMachinePowerState state, [System.Xml.Serialization.XmlIgnoreAttribute()] bool stateSpecified) {
            object[] results = this.Invoke("MigrateVM_Task", new object[] {_this, pool, host, priority, state, stateSpecified});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MountToolsInstaller(ManagedObjectReference _this) {
            this.Invoke("MountToolsInstaller", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MountVmfsVolume(ManagedObjectReference _this, string vmfsUuid) {
            this.Invoke("MountVmfsVolume", new object[] {_this, vmfsUuid});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference MoveDatastoreFile_Task(ManagedObjectReference _this, string sourceName, ManagedObjectReference sourceDatacenter, string destinationName, ManagedObjectReference destinationDatacenter, bool force, [System.Xml.Serialization.XmlIgnoreAttribute()] bool forceSpecified) {
            object[] results = this.Invoke("MoveDatastoreFile_Task", new object[] {_this, sourceName, sourceDatacenter, destinationName, destinationDatacenter, force, forceSpecified});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MoveDirectoryInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth, string srcDirectoryPath, string dstDirectoryPath) {
            this.Invoke("MoveDirectoryInGuest", new object[] {_this, vm, auth, srcDirectoryPath, dstDirectoryPath});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MoveFileInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth, string srcFilePath, string dstFilePath, bool overwrite) {
            this.Invoke("MoveFileInGuest", new object[] {_this, vm, auth, srcFilePath, dstFilePath, overwrite});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference MoveIntoFolder_Task(ManagedObjectReference _this, [System.Xml.Serialization.XmlElementAttribute("list")] ManagedObjectReference[] list) {
            object[] results = this.Invoke("MoveIntoFolder_Task", new object[] {_this, list});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference MoveVirtualDisk_Task(ManagedObjectReference _this, string sourceName, ManagedObjectReference sourceDatacenter, string destName, ManagedObjectReference destDatacenter, bool force, [System.Xml.Serialization.XmlIgnoreAttribute()] bool forceSpecified, [System.Xml.Serialization.XmlElementAttribute("profile")] VirtualMachineProfileSpec[] profile) {
            object[] results = this.Invoke("MoveVirtualDisk_Task", new object[] {_this, sourceName, sourceDatacenter, destName, destDatacenter, force, forceSpecified, profile});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public OvfParseDescriptorResult ParseDescriptor(ManagedObjectReference _this, string ovfDescriptor, OvfParseDescriptorParams pdp) {
            object[] results = this.Invoke("ParseDescriptor", new object[] {_this, ovfDescriptor, pdp});
            return ((OvfParseDescriptorResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference PowerOffVM_Task(ManagedObjectReference _this) {
            object[] results = this.Invoke("PowerOffVM_Task", new object[] {_this});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference PowerOnVM_Task(ManagedObjectReference _this, ManagedObjectReference host) {
            object[] results = this.Invoke("PowerOnVM_Task", new object[] {_this, host});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public LicenseAssignmentManagerLicenseAssignment[] QueryAssignedLicenses(ManagedObjectReference _this, string entityId) {
            object[] results = this.Invoke("QueryAssignedLicenses", new object[] {_this, entityId});
            return ((LicenseAssignmentManagerLicenseAssignment[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public HostScsiDisk[] QueryAvailableDisksForVmfs(ManagedObjectReference _this, ManagedObjectReference datastore) {
            object[] results = this.Invoke("QueryAvailableDisksForVmfs", new object[] {_this, datastore});
            return ((HostScsiDisk[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public VirtualMachineConfigOption QueryConfigOption(ManagedObjectReference _this, string key, ManagedObjectReference host) {
            object[] results = this.Invoke("QueryConfigOption", new object[] {_this, key, host});
            return ((VirtualMachineConfigOption)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ConfigTarget QueryConfigTarget(ManagedObjectReference _this, ManagedObjectReference host) {
            object[] results = this.Invoke("QueryConfigTarget", new object[] {_this, host});
            return ((ConfigTarget)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public HostConnectInfo QueryHostConnectionInfo(ManagedObjectReference _this) {
            object[] results = this.Invoke("QueryHostConnectionInfo", new object[] {_this});
            return ((HostConnectInfo)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public LicenseAvailabilityInfo[] QueryLicenseSourceAvailability(ManagedObjectReference _this, ManagedObjectReference host) {
            object[] results = this.Invoke("QueryLicenseSourceAvailability", new object[] {_this, host});
            return ((LicenseAvailabilityInfo[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public LicenseUsageInfo QueryLicenseUsage(ManagedObjectReference _this, ManagedObjectReference host) {
            object[] results = this.Invoke("QueryLicenseUsage", new object[] {_this, host});
            return ((LicenseUsageInfo)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public PerfEntityMetricBase[] QueryPerf(ManagedObjectReference _this, [System.Xml.Serialization.XmlElementAttribute("querySpec")] PerfQuerySpec[] querySpec) {
            object[] results = this.Invoke("QueryPerf", new object[] {_this, querySpec});
            return ((PerfEntityMetricBase[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public HostVMotionCompatibility[] QueryVMotionCompatibility(ManagedObjectReference _this, ManagedObjectReference vm, [System.Xml.Serialization.XmlElementAttribute("host")] ManagedObjectReference[] host, [System.Xml.Serialization.XmlElementAttribute("compatibility")] string[] compatibility) {
            object[] results = this.Invoke("QueryVMotionCompatibility", new object[] {_this, vm, host, compatibility});
            return ((HostVMotionCompatibility[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public VmfsDatastoreOption[] QueryVmfsDatastoreCreateOptions(ManagedObjectReference _this, string devicePath, int vmfsMajorVersion, [System.Xml.Serialization.XmlIgnoreAttribute()] bool vmfsMajorVersionSpecified) {
            object[] results = this.Invoke("QueryVmfsDatastoreCreateOptions", new object[] {_this, devicePath, vmfsMajorVersion, vmfsMajorVersionSpecified});
            return ((VmfsDatastoreOption[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public string[] ReadEnvironmentVariableInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth, [System.Xml.Serialization.XmlElementAttribute("names")] string[] names) {
            object[] results = this.Invoke("ReadEnvironmentVariableInGuest", new object[] {_this, vm, auth, names});
            return ((string[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public Event[] ReadNextEvents(ManagedObjectReference _this, int maxCount) {
            object[] results = this.Invoke("ReadNextEvents", new object[] {_this, maxCount});
            return ((Event[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RebootGuest(ManagedObjectReference _this) {
            this.Invoke("RebootGuest", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference RebootHost_Task(ManagedObjectReference _this, bool force) {
            object[] results = this.Invoke("RebootHost_Task", new object[] {_this, force});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference ReconfigVM_Task(ManagedObjectReference _this, VirtualMachineConfigSpec spec) {
            object[] results = this.Invoke("ReconfigVM_Task", new object[] {_this, spec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ReconfigureAlarm(ManagedObjectReference _this, AlarmSpec spec) {
            this.Invoke("ReconfigureAlarm", new object[] {_this, spec});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ReconfigureAutostart(ManagedObjectReference _this, HostAutoStartManagerConfig spec) {
            this.Invoke("ReconfigureAutostart", new object[] {_this, spec});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference ReconfigureDVPort_Task(ManagedObjectReference _this, [System.Xml.Serialization.XmlElementAttribute("port")] DVPortConfigSpec[] port) {
            object[] results = this.Invoke("ReconfigureDVPort_Task", new object[] {_this, port});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference ReconfigureDVPortgroup_Task(ManagedObjectReference _this, DVPortgroupConfigSpec spec) {
            object[] results = this.Invoke("ReconfigureDVPortgroup_Task", new object[] {_this, spec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference ReconfigureDvs_Task(ManagedObjectReference _this, DVSConfigSpec spec) {
            object[] results = this.Invoke("ReconfigureDvs_Task", new object[] {_this, spec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference ReconnectHost_Task(ManagedObjectReference _this, HostConnectSpec cnxSpec, HostSystemReconnectSpec reconnectSpec) {
            object[] results = this.Invoke("ReconnectHost_Task", new object[] {_this, cnxSpec, reconnectSpec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RefreshNetworkSystem(ManagedObjectReference _this) {
            this.Invoke("RefreshNetworkSystem", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RefreshStorageSystem(ManagedObjectReference _this) {
            this.Invoke("RefreshStorageSystem", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference RegisterVM_Task(ManagedObjectReference _this, string path, string name, bool asTemplate, ManagedObjectReference pool, ManagedObjectReference host) {
            object[] results = this.Invoke("RegisterVM_Task", new object[] {_this, path, name, asTemplate, pool, host});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ReleaseCredentialsInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth) {
            this.Invoke("ReleaseCredentialsInGuest", new object[] {_this, vm, auth});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void Reload(ManagedObjectReference _this) {
            this.Invoke("Reload", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference RelocateVM_Task(ManagedObjectReference _this, VirtualMachineRelocateSpec spec, VirtualMachineMovePriority priority, [System.Xml.Serialization.XmlIgnoreAttribute()] bool prioritySpecified) {
            object[] results = this.Invoke("RelocateVM_Task", new object[] {_this, spec, priority, prioritySpecified});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference RemoveAllSnapshots_Task(ManagedObjectReference _this, bool consolidate, [System.Xml.Serialization.XmlIgnoreAttribute()] bool consolidateSpecified) {
            object[] results = this.Invoke("RemoveAllSnapshots_Task", new object[] {_this, consolidate, consolidateSpecified});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RemoveAuthorizationRole(ManagedObjectReference _this, int roleId, bool failIfUsed) {
            this.Invoke("RemoveAuthorizationRole", new object[] {_this, roleId, failIfUsed});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RemoveDatastore(ManagedObjectReference _this, ManagedObjectReference datastore) {
            this.Invoke("RemoveDatastore", new object[] {_this, datastore});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference RemoveDiskMapping_Task(ManagedObjectReference _this, [System.Xml.Serialization.XmlElementAttribute("mapping")] VsanHostDiskMapping[] mapping, HostMaintenanceSpec maintenanceSpec, int timeout, [System.Xml.Serialization.XmlIgnoreAttribute()] bool timeoutSpecified) {
            object[] results = this.Invoke("RemoveDiskMapping_Task", new object[] {_this, mapping, maintenanceSpec, timeout, timeoutSpecified});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RemoveEntityPermission(ManagedObjectReference _this, ManagedObjectReference entity, string user, bool isGroup) {
            this.Invoke("RemoveEntityPermission", new object[] {_this, entity, user, isGroup});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RemoveLicense(ManagedObjectReference _this, string licenseKey) {
            this.Invoke("RemoveLicense", new object[] {_this, licenseKey});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RemovePortGroup(ManagedObjectReference _this, string pgName) {
            this.Invoke("RemovePortGroup", new object[] {_this, pgName});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RemoveServiceConsoleVirtualNic(ManagedObjectReference _this, string device) {
            this.Invoke("RemoveServiceConsoleVirtualNic", new object[] {_this, device});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference RemoveSnapshot_Task(ManagedObjectReference _this, bool removeChildren, bool consolidate, [System.Xml.Serialization.XmlIgnoreAttribute()] bool consolidateSpecified) {
            object[] results = this.Invoke("RemoveSnapshot_Task", new object[] {_this, removeChildren, consolidate, consolidateSpecified});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RemoveVirtualNic(ManagedObjectReference _this, string device) {
            this.Invoke("RemoveVirtualNic", new object[] {_this, device});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RemoveVirtualSwitch(ManagedObjectReference _this, string vswitchName) {
            this.Invoke("RemoveVirtualSwitch", new object[] {_this, vswitchName});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RenameSnapshot(ManagedObjectReference _this, string name, string description) {
            this.Invoke("RenameSnapshot", new object[] {_this, name, description});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference Rename_Task(ManagedObjectReference _this, string newName) {
            object[] results = this.Invoke("Rename_Task", new object[] {_this, newName});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RescanAllHba(ManagedObjectReference _this) {
            this.Invoke("RescanAllHba", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void RescanVmfs(ManagedObjectReference _this) {
            this.Invoke("RescanVmfs", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ResetCollector(ManagedObjectReference _this) {
            this.Invoke("ResetCollector", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference ResetVM_Task(ManagedObjectReference _this) {
            object[] results = this.Invoke("ResetVM_Task", new object[] {_this});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public Permission[] RetrieveEntityPermissions(ManagedObjectReference _this, ManagedObjectReference entity, bool inherited) {
            object[] results = this.Invoke("RetrieveEntityPermissions", new object[] {_this, entity, inherited});
            return ((Permission[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ObjectContent[] RetrieveProperties(ManagedObjectReference _this, [System.Xml.Serialization.XmlElementAttribute("specSet")] PropertyFilterSpec[] specSet) {
            object[] results = this.Invoke("RetrieveProperties", new object[] {_this, specSet});
            return ((ObjectContent[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ServiceContent RetrieveServiceContent(ManagedObjectReference _this) {
            object[] results = this.Invoke("RetrieveServiceContent", new object[] {_this});
            return ((ServiceContent)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference RevertToSnapshot_Task(ManagedObjectReference _this, ManagedObjectReference host, bool suppressPowerOn, [System.Xml.Serialization.XmlIgnoreAttribute()] bool suppressPowerOnSpecified) {
            object[] results = this.Invoke("RevertToSnapshot_Task", new object[] {_this, host, suppressPowerOn, suppressPowerOnSpecified});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference SearchDatastoreSubFolders_Task(ManagedObjectReference _this, string datastorePath, HostDatastoreBrowserSearchSpec searchSpec) {
            object[] results = this.Invoke("SearchDatastoreSubFolders_Task", new object[] {_this, datastorePath, searchSpec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference SearchDatastore_Task(ManagedObjectReference _this, string datastorePath, HostDatastoreBrowserSearchSpec searchSpec) {
            object[] results = this.Invoke("SearchDatastore_Task", new object[] {_this, datastorePath, searchSpec});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SelectVnic(ManagedObjectReference _this, string device) {
            this.Invoke("SelectVnic", new object[] {_this, device});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SendNMI(ManagedObjectReference _this) {
            this.Invoke("SendNMI", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SetEntityPermissions(ManagedObjectReference _this, ManagedObjectReference entity, [System.Xml.Serialization.XmlElementAttribute("permission")] Permission[] permission) {
            this.Invoke("SetEntityPermissions", new object[] {_this, entity, permission});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ShutdownGuest(ManagedObjectReference _this) {
            this.Invoke("ShutdownGuest", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference ShutdownHost_Task(ManagedObjectReference _this, bool force) {
            object[] results = this.Invoke("ShutdownHost_Task", new object[] {_this, force});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public long StartProgramInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth, GuestProgramSpec spec) {
            object[] results = this.Invoke("StartProgramInGuest", new object[] {_this, vm, auth, spec});
            return ((long)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference SuspendVM_Task(ManagedObjectReference _this) {
            object[] results = this.Invoke("SuspendVM_Task", new object[] {_this});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void TerminateProcessInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth, long pid) {
            this.Invoke("TerminateProcessInGuest", new object[] {_this, vm, auth, pid});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ManagedObjectReference UnmountDiskMapping_Task(ManagedObjectReference _this, [System.Xml.Serialization.XmlElementAttribute("mapping")] VsanHostDiskMapping[] mapping) {
            object[] results = this.Invoke("UnmountDiskMapping_Task", new object[] {_this, mapping});
            return ((ManagedObjectReference)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UnmountToolsInstaller(ManagedObjectReference _this) {
            this.Invoke("UnmountToolsInstaller", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UnmountVmfsVolume(ManagedObjectReference _this, string vmfsUuid) {
            this.Invoke("UnmountVmfsVolume", new object[] {_this, vmfsUuid});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UnregisterVM(ManagedObjectReference _this) {
            this.Invoke("UnregisterVM", new object[] {_this});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public LicenseManagerLicenseInfo UpdateAssignedLicense(ManagedObjectReference _this, string entity, string licenseKey, string entityDisplayName) {
            object[] results = this.Invoke("UpdateAssignedLicense", new object[] {_this, entity, licenseKey, entityDisplayName});
            return ((LicenseManagerLicenseInfo)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateIpConfig(ManagedObjectReference _this, HostIpConfig ipConfig) {
            this.Invoke("UpdateIpConfig", new object[] {_this, ipConfig});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateIpRouteConfig(ManagedObjectReference _this, HostIpRouteConfig config) {
            this.Invoke("UpdateIpRouteConfig", new object[] {_this, config});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public LicenseManagerLicenseInfo UpdateLicense(ManagedObjectReference _this, string licenseKey, [System.Xml.Serialization.XmlElementAttribute("labels")] KeyValue[] labels) {
            object[] results = this.Invoke("UpdateLicense", new object[] {_this, licenseKey, labels});
            return ((LicenseManagerLicenseInfo)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public HostNetworkConfigResult UpdateNetworkConfig(ManagedObjectReference _this, HostNetworkConfig config, string changeMode) {
            object[] results = this.Invoke("UpdateNetworkConfig", new object[] {_this, config, changeMode});
            return ((HostNetworkConfigResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdatePortGroup(ManagedObjectReference _this, string pgName, HostPortGroupSpec portgrp) {
            this.Invoke("UpdatePortGroup", new object[] {_this, pgName, portgrp});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateVirtualNic(ManagedObjectReference _this, string device, HostVirtualNicSpec nic) {
            this.Invoke("UpdateVirtualNic", new object[] {_this, device, nic});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateVirtualSwitch(ManagedObjectReference _this, string vswitchName, HostVirtualSwitchSpec spec) {
            this.Invoke("UpdateVirtualSwitch", new object[] {_this, vswitchName, spec});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ValidateCredentialsInGuest(ManagedObjectReference _this, ManagedObjectReference vm, GuestAuthentication auth) {
            this.Invoke("ValidateCredentialsInGuest", new object[] {_this, vm, auth});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public OvfValidateHostResult ValidateHost(ManagedObjectReference _this, string ovfDescriptor, ManagedObjectReference host, OvfValidateHostParams vhp) {
            object[] results = this.Invoke("ValidateHost", new object[] {_this, ovfDescriptor, host, vhp});
            return ((OvfValidateHostResult)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public Event[] ValidateMigration(ManagedObjectReference _this, [System.Xml.Serialization.XmlElementAttribute("vm")] ManagedObjectReference[] vm, VirtualMachinePowerState state, [System.Xml.Serialization.XmlIgnoreAttribute()] bool stateSpecified, [System.Xml.Serialization.XmlElementAttribute("testType")] string[] testType, ManagedObjectReference pool, ManagedObjectReference host) {
            object[] results = this.Invoke("ValidateMigration", new object[] {_this, vm, state, stateSpecified, testType, pool, host});
            return ((Event[])(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("returnval")]
        public UpdateSet WaitForUpdates(ManagedObjectReference _this, string version) {
            object[] results = this.Invoke("WaitForUpdates", new object[] {_this, version});
            return ((UpdateSet)(results[0]));
        }
    }

    /// <summary>A reference to a managed object on the server: its type and its id.</summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ManagedObjectReference {

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type { get; set; }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }
    }
}
