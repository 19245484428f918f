/*
 * Defines the exceptions the web connector throws when a request fails. Each class is a thin
 * subclass whose constructors only build a message string and pass it, sometimes with an inner
 * exception, to one of four base classes: HttpBadRequestException, HttpConflictException,
 * HttpNotFoundException or HttpUnauthorizedException. Most messages follow a "summary: key=value,
 * key=value" shape built from the caller's names, paths, enum values, GUIDs or model objects.
 * Where the text needs conditional parts, a private static CreateMessage helper assembles it,
 * because a base-constructor argument must be a single expression. None of the classes declares a
 * field, so an instance carries only what its base class receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ZenvoNor.WebConnector.Models;
using NetworkDeviceType = ZenvoNor.NetworkDeviceType;
using NodeType = ZenvoNor.NodeType;

namespace ZenvoNor.WebConnector.Base
{
	#region BadRequest (HTTP 400 - Resource/Host/Software/etc...)

	/// <summary>
	/// The caller's description of the clashing templates is inserted after a fixed prefix exactly
	/// as given, so any list formatting is up to the caller.
	/// </summary>
	internal class HttpDuplicatedTemplateException : HttpBadRequestException
	{
		public HttpDuplicatedTemplateException(string message)
			: base($"Duplicated templates: {message}")
		{
		}
	}
	internal class HttpInvalidTemplateTypeException : HttpBadRequestException
	{
		public HttpInvalidTemplateTypeException(string templateType)
			: base($"Invalid template type: type={templateType}")
		{
		}
	}

	/// <summary>
	/// The two overloads name the key that collided: the storage type gives "Type=...", and the
	/// device-slot string gives "DeviceSlot=...".
	/// </summary>
	internal class HttpDuplicatedDiskProfileException : HttpBadRequestException
	{
		public HttpDuplicatedDiskProfileException(WebStorageType type)
			: base($"Duplicated DiskProfile: Type={type}")
		{
		}

		public HttpDuplicatedDiskProfileException(string deviceSlot)
			: base($"Duplicated DiskProfile: DeviceSlot={deviceSlot}")
		{
		}
	}

	internal class HttpDuplicatedSoftwareException : HttpBadRequestException
	{
		public HttpDuplicatedSoftwareException(string message)
			: base($"Duplicated softwares: {message}")
		{
		}
	}

	internal class HttpInvalidNetworkSettingException : HttpBadRequestException
	{
		/// <summary>
		/// The message goes through string.Format with no arguments, so every brace in it is read
		/// as format syntax; a literal brace must be written doubled, as {{ or }}, to appear once.
		/// </summary>
		public HttpInvalidNetworkSettingException(string message)
			: base(string.Format(message))
		{
		}
	}

	internal class HttpInvalidNetworkProfileException : HttpBadRequestException
	{
		/// <summary>
		/// Names the NIC and the kind of profile request that failed validation for the whole
		/// adapter.
		/// </summary>
		public HttpInvalidNetworkProfileException(int nicNumber, WebNetworkProfileRequest requestType)
			: base($"Invalid NetworkProfile: NicNumber={nicNumber}, RequestType={requestType}")
		{
		}

		/// <summary>
		/// Narrows the failure to one IP address entry of a NIC by its index, and uses a different
		/// summary ("Invalid IPAddress definition").
		/// </summary>
		public HttpInvalidNetworkProfileException(int nicNumber, int addressIndex, WebNetworkProfileRequest requestType)
			: base($"Invalid IPAddress definition: NicNumber={nicNumber}, Index={addressIndex}, RequestType={requestType}")
		{
		}

		/// <summary>
		/// When IsEmpty reports the args array empty, the format text is used unchanged, so braces
		/// in a plain message are never parsed; otherwise it is formatted, e.g. ("NIC {0} has no
		/// address", 2) gives "NIC 2 has no address".
		/// </summary>
		public HttpInvalidNetworkProfileException(string format, params object[] args)
			: base(args.IsEmpty() ? format : string.Format(format, args))
		{
		}
	}

	internal class HttpInvalidDiskProfileException : HttpBadRequestException
	{
		public HttpInvalidDiskProfileException(string deviceSlot, WebDiskProfileRequest requestType)
			: base($"Invalid DiskProfile: DeviceSlot={deviceSlot}, RequestType={requestType}")
		{
		}

		public HttpInvalidDiskProfileException(WebStorageType type, WebDiskType diskType, WebDiskProfileRequest requestType)
			: base($"Invalid DiskProfile: Type={type}, DiskType={diskType}, RequestType={requestType}")
		{
		}

		/// <summary>
		/// Same rule as the network-profile variant: with no args the text is used verbatim, and
		/// with args it is passed to string.Format.
		/// </summary>
		public HttpInvalidDiskProfileException(string format, params object[] args)
			: base(args.IsEmpty() ? format : string.Format(format, args))
		{
		}
	}

	internal class HttpDuplicatedDatastoreException : HttpBadRequestException
	{
		public HttpDuplicatedDatastoreException(string datastore)
			: base($"Duplicated datastores: datastore={datastore}")
		{
		}

		/// <summary>
		/// Keeps the lower-level failure as InnerException while showing the same text as the
		/// single-argument overload.
		/// </summary>
		public HttpDuplicatedDatastoreException(string datastore, Exception innerException)
			: base($"Duplicated datastores: datastore={datastore}", innerException)
		{
		}

		/// <summary>
		/// Reads vms.Name while building the message, so vms must not be null; the label is "name"
		/// here rather than "datastore".
		/// </summary>
		public HttpDuplicatedDatastoreException(string name, Machine vms)
			: base($"Duplicated datastores: name={name}, VM server={vms.Name}")
		{
		}
	}

	internal class HttpInvalidMonitoringProfileException : HttpBadRequestException
	{
		/// <summary>
		/// A null interval is interpolated as an empty string, giving text that ends "interval=".
		/// </summary>
		public HttpInvalidMonitoringProfileException(string monitoringProfileName, TimeSpan? interval)
			: base($"Invalid MonitoringProfile: name={monitoringProfileName}, interval={interval}")
		{
		}
	}

	internal class HttpInvalidSysmonEndPointException : HttpBadRequestException
	{
		/// <summary>
		/// The text starts with the inner exception's own message, so innerException must not be
		/// null; e.g. inner "Invalid port", paramName "port", value "x" gives "Invalid port:
		/// key=port, value=x".
		/// </summary>
		public HttpInvalidSysmonEndPointException(string paramName, string value, Exception innerException)
			: base($"{innerException.Message}: key={paramName}, value={value}", innerException)
		{
		}
	}

	internal class HttpSessionTypeNotSupportedException : HttpBadRequestException
	{
		public HttpSessionTypeNotSupportedException(WebLoadBalancerType lbType, SessionType type)
			: base($"Not supported SessionType: LoadBalancerType={lbType}, SessionType={type}")
		{
		}
	}

	/// <summary>
	/// The single-argument overload reports a name that is not recognised at all, and the
	/// two-argument overload reports a name that does not match the given OS type.
	/// </summary>
	internal class HttpInvalidOsNameException : HttpBadRequestException
	{
		public HttpInvalidOsNameException(string osName)
			: base($"Unknown OS name: OS name={osName}")
		{
		}

		public HttpInvalidOsNameException(string osName, OperatingSystemType osType)
			: base($"Invalid OS name: OS name={osName}, OS type={osType}")
		{
		}
	}

	internal class HttpCategoryIsNotTenantException : HttpBadRequestException
	{
		public HttpCategoryIsNotTenantException(string categoryPath)
			: base($"Category has no resource managament ID: path={categoryPath}")
		{
		}
	}

	internal class HttpInvalidGroupTypeException : HttpBadRequestException
	{
		public HttpInvalidGroupTypeException(string group, ServerGroupType expected, ServerGroupType actual)
			: base($"Invalid group type: group={group}, expected [{expected}], but was [{actual}]")
		{
		}
	}

	internal class HttpInvalidMachineTypeException : HttpBadRequestException
	{
		/// <summary>
		/// Both group types are shown through the ToName extension with ServerGroupSubType.None
		/// instead of the enum's own text, and the summary says "host type".
		/// </summary>
		public HttpInvalidMachineTypeException(string host, ServerGroupType expected, ServerGroupType actual)
			: base($"Invalid host type: host={host}, expected [{expected.ToName(ServerGroupSubType.None)}], but was [{actual.ToName(ServerGroupSubType.None)}]")
		{
		}

		/// <summary>
		/// This overload compares MachineType values through their parameterless ToName and says
		/// "machine type", so which overload is called changes the wording.
		/// </summary>
		public HttpInvalidMachineTypeException(string host, MachineType expected, MachineType actual)
			: base($"Invalid machine type: host={host}, expected [{expected.ToName()}], but was [{actual.ToName()}]")
		{
		}
	}
	internal class HttpInvalidFileIdException : HttpBadRequestException
	{
		public HttpInvalidFileIdException(string fileId)
			: base($"Invalid File ID format: fileId={fileId}")
		{
		}
	}
	internal class HttpInvalidFilePathException : HttpBadRequestException
	{
		/// <summary>
		/// Builds "Invalid file path", an optional bracketed detail, and the identifiers; e.g.
		/// ("f1", "a.ovf", "outside folder") gives "Invalid file path (outside folder): fileId=f1,
		/// file=a.ovf".
		/// </summary>
		private static string CreateMessage(string fileId, string file, string detail)
		{
			var s = new StringBuilder();
			s.AppendFormat("Invalid file path");
			// A null or blank detail (the default) leaves out the brackets entirely, giving
			// "Invalid file path: fileId=..., file=...".
			if (detail.IsNotBlank())
			{
				s.AppendFormat(" ({0})", detail);
			}
			s.AppendFormat(": fileId={0}, file={1}", fileId, file);
			return s.ToString();
		}

		public HttpInvalidFilePathException(string fileId, string file, string detail = null)
			: base(CreateMessage(fileId, file, detail))
		{
		}
	}

	internal class HttpOvfFileTooBigException : HttpBadRequestException
	{
		/// <summary>
		/// The "#,0" format adds group separators in the current culture, e.g. size 1048576 prints
		/// as "1,048,576" under en-US.
		/// </summary>
		public HttpOvfFileTooBigException(string fileId, string file, long size, long maxSize)
			: base($"OVF file too big: fileId={fileId}, file={file}, size={size:#,0}, max size={maxSize:#,0}")
		{
		}
	}

	internal class HttpInvalidSwitchTypeException : HttpBadRequestException
	{
		public HttpInvalidSwitchTypeException(NetworkDeviceType expected, NetworkDeviceType actual)
			: base($"Invalid switch type: expected {expected}, but was {actual}")
		{
		}
	}

	internal class HttpPortGroupReadOnlyException : HttpBadRequestException
	{
		/// <summary>
		/// The action is inserted as a verb, e.g. ("delete", "sw1", type, "pg1") gives "Cannot
		/// delete port group: switch=sw1(type), portgroup=pg1".
		/// </summary>
		public HttpPortGroupReadOnlyException(string action, string switchName, NetworkDeviceType switchType, string portGroup)
			: base($"Cannot {action} port group: switch={switchName}({switchType}), portgroup={portGroup}")
		{ }
	}

	internal class HttpResourceOutOfStockException : HttpBadRequestException
	{
		/// <summary>
		/// Converts the model resource type to WebResourceType by numeric value and uses that
		/// enum's name, then chains to the string overload so both produce the same format; a value
		/// with no matching WebResourceType member prints as its number.
		/// </summary>
		public HttpResourceOutOfStockException(ResourceType type, long request, long stock)
			: this(((WebResourceType)type).ToString(), request, stock)
		{
		}

		/// <summary>
		/// E.g. ("CPU", 8, 3) gives "CPU resource out of stock: request=8, stock=3".
		/// </summary>
		public HttpResourceOutOfStockException(string resource, long request, long stock)
			: base(string.Format("{0} resource out of stock: request={1}, stock={2}", resource, request, stock))
		{ }
	}

	internal class HttpInvalidRestrictionGroupException : HttpBadRequestException
	{
		/// <summary>
		/// Reports a host whose path does not fall under the group it is being added to.
		/// </summary>
		public HttpInvalidRestrictionGroupException(string groupPath, string hostPath)
			: base($"Host does not match parent group: group={groupPath}, host={hostPath}")
		{
		}
	}

	internal class HttpInvalidRestrictionItemException : HttpBadRequestException
	{
		/// <summary>
		/// The itemType text leads each message, so one class covers every restriction item kind;
		/// the overloads differ in which kind of type mismatch they report.
		/// </summary>
		public HttpInvalidRestrictionItemException(string itemType, WebRestrictionItemType expected, WebRestrictionItemType actual)
			: base($"Invalid {itemType} type: expected {expected}, but was {actual}")
		{
		}

		public HttpInvalidRestrictionItemException(string itemType, string name, ServerGroupType expected, ServerGroupType actual)
			: base($"Invalid {itemType} Host type: name={name}, expected {expected}, but was {actual}")
		{
		}

		/// <summary>
		/// Both RestrictionGroupType values are cast to WebRestrictionGroupType before
		/// interpolation, so the message shows the web-facing enum names.
		/// </summary>
		public HttpInvalidRestrictionItemException(string itemType, string name, RestrictionGroupType expected, RestrictionGroupType actual)
			: base($"Invalid {itemType} RestrictionGroup type: name={name}, expected {(WebRestrictionGroupType)expected}, but was {(WebRestrictionGroupType)actual}")
		{
		}
		/// <summary>
		/// Reads TargetType, Target and Group from the designator, so designator must not be null.
		/// </summary>
		public HttpInvalidRestrictionItemException(string itemType, RestrictionDesignator designator)
			: base($"{itemType} {designator.TargetType} is not part of specified group: target={designator.Target}, group={designator.Group}")
		{
		}
	}

	#endregion

	#region Permission

	internal class HttpInvalidFilePermissionException : HttpNotFoundException
	{
		/// <summary>
		/// Derives from HttpNotFoundException and names the permission target and role that had no
		/// entry.
		/// </summary>
		public HttpInvalidFilePermissionException(WebPermissionTarget target, WebPermissionRole role)
			: base($"Permission not specified: target={target}, role={role}")
		{
		}
	}

	#endregion

	#region Conflict (HTTP 409 - Model already exists)

	internal class HttpInvalidSubsystemException : HttpConflictException
	{
		/// <summary>
		/// Passes the caller's text to the conflict base unchanged, adding no prefix.
		/// </summary>
		public HttpInvalidSubsystemException(string message)
			: base(message)
		{
		}
	}

	internal class HttpHostConflictException : HttpConflictException
	{
		public HttpHostConflictException(string host)
			: base($"Host already exists: host={host}")
		{
		}
	}

	internal class HttpGroupConflictException : HttpConflictException
	{
		/// <summary>
		/// The leading label comes from type.ToName(subType), so the message names the kind of
		/// group that already exists rather than saying "Group".
		/// </summary>
		public HttpGroupConflictException(string groupPath, ServerGroupType type, ServerGroupSubType subType)
			: base($"{type.ToName(subType)} already exists: group={groupPath}")
		{
		}
	}

	internal class HttpLoadBalancerGroupConflictException : HttpConflictException
	{
		public HttpLoadBalancerGroupConflictException(string loadBalancer, string loadBalancerGroup)
			: base($"LoadBalancerGroup already exists: loadBalancer={loadBalancer}, loadBalancerGroup={loadBalancerGroup}")
		{
		}
	}

	internal class HttpNetworkSettingConflictException : HttpConflictException
	{
		public HttpNetworkSettingConflictException(string logicalNetwork)
			: base($"Logical network already exists: network={logicalNetwork}")
		{
		}
	}

	internal class HttpPortGroupConflictException : HttpConflictException
	{
		public HttpPortGroupConflictException(string switchName, NetworkDeviceType switchType, string portGroupName)
			: base($"Port group already exists: switch={switchName}({switchType}), portgroup={portGroupName}")
		{
		}
	}

	internal class HttpDiskProfileConflictException : HttpConflictException
	{
		public HttpDiskProfileConflictException(string deviceSlot, WebDiskProfileRequest requestType)
			: base($"DiskProfile already exists: DeviceSlot={deviceSlot}, RequestType={requestType}")
		{
		}
	}

	internal class HttpResourcePoolConflictException : HttpConflictException
	{
		/// <summary>
		/// The root flag picks the label: true gives "Root resource pool=...", false gives "Sub
		/// resource pool=...".
		/// </summary>
		public HttpResourcePoolConflictException(string poolName, bool root)
			: base($"Resource pool already exists: {(root ? "Root" : "Sub")} resource pool={poolName}")
		{
		}

		/// <summary>
		/// A root pool is identified together with its owning group, whose Name is read, so group
		/// must not be null.
		/// </summary>
		public HttpResourcePoolConflictException(string poolName, ServerGroup group)
			: base($"Resource pool already exists: Root resource pool={poolName}, group={group.Name}")
		{
		}

		/// <summary>
		/// A sub pool is identified together with its root pool's Name, so rootPool must not be
		/// null.
		/// </summary>
		public HttpResourcePoolConflictException(string poolName, ResourcePoolCompound rootPool)
			: base($"Resource pool already exists: Sub resource pool={poolName}, Root resource pool={rootPool.Name}")
		{
		}
	}

	internal class HttpRestrictionGroupConflictException : HttpConflictException
	{
		public HttpRestrictionGroupConflictException(string restrictionGroupName, RestrictionGroupType type, string parentGroupPath)
			: base($"RestrictionGroup already exists: name={restrictionGroupName}, type={type}, group={parentGroupPath}")
		{
		}
	}

	internal class HttpSubsystemConflictException : HttpConflictException
	{
		/// <summary>
		/// The designator is shown through its own ToString.
		/// </summary>
		public HttpSubsystemConflictException(ManagerDesignator designator)
			: base($"Subsystem already exists: subsystem={designator}")
		{
		}
	}

	#endregion

	#region NotFound (HTTP 404 - Model not found)

	internal class HttpAccessDeniedException : HttpUnauthorizedException
	{
		/// <summary>
		/// Takes no arguments, so every instance carries the same fixed text and derives from
		/// HttpUnauthorizedException.
		/// </summary>
		public HttpAccessDeniedException()
			: base("Access denied.")
		{
		}
	}

	internal class HttpJobNotFoundException : HttpNotFoundException
	{
		public HttpJobNotFoundException(string jobId)
			: base($"Job not found: id={jobId}")
		{
		}
	}

	internal class HttpGroupNotFoundException : HttpNotFoundException
	{
		public HttpGroupNotFoundException(string groupPath)
			: base($"Group not found: group={groupPath}")
		{
		}

		public HttpGroupNotFoundException(string groupPath, Exception innerException)
			: base($"Group not found: group={groupPath}", innerException)
		{
		}

		/// <summary>
		/// Used when the path resolves but to a different kind of group; the message names what was
		/// found, through ToName(subType).
		/// </summary>
		public HttpGroupNotFoundException(string groupPath, ServerGroupType type, ServerGroupSubType subType)
			: base($"Group not found: group={groupPath}, but found {type.ToName(subType)}")
		{
		}

		/// <summary>
		/// Unlike the overload above, this one takes an expected and an actual group type and puts
		/// "Not &lt;expected&gt; group" first; both are rendered with ServerGroupSubType.None.
		/// </summary>
		public HttpGroupNotFoundException(string groupPath, ServerGroupType expected, ServerGroupType actual)
			: base($"Not {expected.ToName(ServerGroupSubType.None)} group: group={groupPath}, model={actual.ToName(ServerGroupSubType.None)}")
		{
		}
	}

	internal class HttpModelNotFoundException : HttpNotFoundException
	{
		public HttpModelNotFoundException(string path)
			: base($"Model not found: path={path}")
		{
		}
	}

	internal class HttpCategoryNotFoundException : HttpNotFoundException
	{
		public HttpCategoryNotFoundException(string path)
			: base($"Category or Tenant not found: path={path}")
		{
		}

		/// <summary>
		/// Like the group variant, reports what the path resolved to when it is neither a category
		/// nor a tenant.
		/// </summary>
		public HttpCategoryNotFoundException(string path, ServerGroupType type, ServerGroupSubType subType)
			: base($"Category or Tenant not found: path={path}, but found {type.ToName(subType)}")
		{
		}
	}

	internal class HttpTenantNotFoundException : HttpNotFoundException
	{
		public HttpTenantNotFoundException(string path, ServerGroupType type, ServerGroupSubType subType)
			: base($"Tenant not found: path={path}, but found {type.ToName(subType)}")
		{
		}
	}

	internal class HttpPhysicalGroupNotFoundException : HttpNotFoundException
	{
		public HttpPhysicalGroupNotFoundException(string groupPath)
			: base($"Resource group or rack not found: group={groupPath}")
		{
		}
	}

	internal class HttpHostNotFoundException : HttpNotFoundException
	{
		public HttpHostNotFoundException(string host)
			: base($"Host not found: host={host}")
		{
		}

		/// <summary>
		/// The Guid prints in its default hyphenated form, e.g.
		/// "id=00000000-0000-0000-0000-000000000000" for an empty Guid.
		/// </summary>
		public HttpHostNotFoundException(Guid id)
			: base($"Host not found: id={id}")
		{
		}
	}

	internal class HttpMachineNotFoundException : HttpNotFoundException
	{
		public HttpMachineNotFoundException(Guid machineUuid)
			: base($"Machine not found: machine={machineUuid}")
		{
		}
	}

	/// <summary>
	/// Covers a machine with no host assigned; HttpMachineNotAssignedException below covers the
	/// reverse case of a host with no machine.
	/// </summary>
	internal class HttpHostNotAssignedException : HttpNotFoundException
	{
		public HttpHostNotAssignedException(string machine)
			: base($"Host not assigned: machine={machine}")
		{
		}

		/// <summary>
		/// Adds the machine UUID so that two machines with the same name can be told apart in the
		/// message.
		/// </summary>
		public HttpHostNotAssignedException(string machine, Guid machineUuid)
			: base($"Host not assigned: machine={machine}, UUID={machineUuid}")
		{
		}
	}

	internal class HttpHostNotRunningException : HttpNotFoundException
	{
		public HttpHostNotRunningException(string machine)
			: base($"Host not running: machine={machine}")
		{
		}
	}

	internal class HttpMachineNotAssignedException : HttpNotFoundException
	{
		public HttpMachineNotAssignedException(string host)
			: base($"Machine not assigned: host={host}")
		{
		}
	}

	internal class HttpSoftwareNotFoundException : HttpNotFoundException
	{
		public HttpSoftwareNotFoundException(string software)
			: base($"Software not found: name={software}")
		{
		}

		/// <summary>
		/// Adds the scenario type to narrow which kind of software was looked up.
		/// </summary>
		public HttpSoftwareNotFoundException(string software, ScenarioType type)
			: base($"Software not found: name={software}, type={type}")
		{
		}
	}

	internal class HttpSoftwarePackageNotFoundException : HttpNotFoundException
	{
		public HttpSoftwarePackageNotFoundException(string software)
			: base($"Software package not found: software={software}")
		{
		}

		public HttpSoftwarePackageNotFoundException(string software, string package)
			: base($"Software package not found: software={software}, package={package}")
		{
		}
	}

	internal class HttpTemplateNotFoundException : HttpNotFoundException
	{
		public HttpTemplateNotFoundException(string template, string image, string hostSystem)
			: base($"Template not found: Template={template}, Image={image}, HostSystem={hostSystem}")
		{
		}
	}


	internal class HttpResourcePoolNotFoundException : HttpNotFoundException
	{
		public HttpResourcePoolNotFoundException(Guid id)
			: base($"Resource pool not found: id={id}")
		{
		}

		/// <summary>
		/// The root flag decides whether the message says "Root" or "Sub" resource pool.
		/// </summary>
		public HttpResourcePoolNotFoundException(string resourcePool, bool root)
			: base($"{(root ? "Root" : "Sub")} resource pool not found: name={resourcePool}")
		{
		}
	}

	internal class HttpNetworkSettingNotFoundException : HttpNotFoundException
	{
		public HttpNetworkSettingNotFoundException(string networkName)
			: base($"Logical network not found: name={networkName}")
		{
		}
	}

	internal class HttpDatastoreNotFoundException : HttpNotFoundException
	{
		/// <summary>
		/// Reuses the inner exception's message as its own text, so innerException must not be
		/// null.
		/// </summary>
		public HttpDatastoreNotFoundException(Exception innerException)
			: base(innerException.Message, innerException)
		{
		}

		public HttpDatastoreNotFoundException(string datastore)
			: base($"Datastore not found: datastore={datastore}")
		{
		}

		public HttpDatastoreNotFoundException(string datastore, Exception innerException)
			: base($"Datastore not found: datastore={datastore}")
		{
		}

		/// <summary>
		/// Reads vms.Name, so vms must not be null.
		/// </summary>
		public HttpDatastoreNotFoundException(string name, Machine vms)
			: base($"Datastore not found: name={name}, VM server={vms.Name}")
		{
		}
	}

	internal class HttpSnapshotNotFoundException : HttpNotFoundException
	{
		public HttpSnapshotNotFoundException(string snapshotName)
			: base($"Snapshot not found: name={snapshotName}")
		{
		}
	}

	internal class HttpHostProfileNotFoundException : HttpNotFoundException
	{
		public HttpHostProfileNotFoundException(string hostname)
			: base($"Host profile not found: host={hostname}")
		{
		}
	}

	internal class HttpIPAddressDefinitionNotFoundException : HttpNotFoundException
	{
		/// <summary>
		/// The address is interpolated through IPAddress.ToString; a null address prints as empty
		/// text.
		/// </summary>
		public HttpIPAddressDefinitionNotFoundException(string hostname, IPAddress address)
			: base($"IP address definition not found: host={hostname}, address={address}")
		{
		}
	}

	internal class HttpDiskArrayNotFoundException : HttpNotFoundException
	{
		public HttpDiskArrayNotFoundException(string diskArray, string serialNumber)
			: base($"DiskArray not found: diskArray={diskArray}, serialNumber={serialNumber}")
		{
		}
	}

	internal class HttpDiskVolumeNotFoundException : HttpNotFoundException
	{
		/// <summary>
		/// Shared prefix that both detailed overloads below start from.
		/// </summary>
		private static string CreateMessage(string diskArray, string serialNumber)
		{
			return $"Disk volume not found: diskArray={diskArray}, serialNumber={serialNumber}";
		}

		/// <summary>
		/// A null or blank name and a null or negative number are both left out, so -1 works as "no
		/// number"; e.g. ("A1", "SN9", null, 0) gives "Disk volume not found: diskArray=A1,
		/// serialNumber=SN9, Number=0".
		/// </summary>
		private static string CreateMessage(string diskArray, string serialNumber, string diskVolumeName, int? diskVolumeNumber)
		{
			var s = new StringBuilder();
			s.Append(CreateMessage(diskArray, serialNumber));
			if (diskVolumeName.IsNotBlank())
			{
				s.AppendFormat(", Name={0}", diskVolumeName);
			}
			// A lifted comparison on int? is false for null, so the explicit null check only makes
			// the intent plain and the result is the same.
			if (diskVolumeNumber != null && diskVolumeNumber >= 0)
			{
				s.AppendFormat(", Number={0}", diskVolumeNumber);
			}
			return s.ToString();
		}

		/// <summary>
		/// List form: blank names and negative numbers are filtered out before joining with ", ",
		/// so when every entry is filtered the output still shows empty brackets, e.g. ",
		/// Names=[]".
		/// </summary>
		private static string CreateMessage(string diskArray, string serialNumber, IEnumerable<string> diskVolumeNames, IEnumerable<int> diskVolumeNumbers)
		{
			var s = new StringBuilder();
			s.Append(CreateMessage(diskArray, serialNumber));
			if (diskVolumeNames.IsNotEmpty())
			{
				// Filtering happens after the IsNotEmpty check, which is why a non-empty list of
				// only blank names still adds the Names section.
				var names = diskVolumeNames.Where(e => e.IsNotBlank()).Join(", ");
				s.AppendFormat(", Names=[{0}]", names);
			}
			if (diskVolumeNumbers.IsNotEmpty())
			{
				var nos = diskVolumeNumbers.Where(e => e >= 0).Join(", ");
				s.AppendFormat(", Numbers=[{0}]", nos);
			}
			return s.ToString();
		}

		/// <summary>
		/// The public constructor builds its text with the single-name, single-number helper.
		/// </summary>
		public HttpDiskVolumeNotFoundException(string diskArray, string serialNumber, string diskVolumeName, int? diskVolumeNumber)
			: base(CreateMessage(diskArray, serialNumber, diskVolumeName, diskVolumeNumber))
		{
		}
	}

	internal class HttpStoragePoolNotFoundException : HttpNotFoundException
	{
		public HttpStoragePoolNotFoundException(string diskArray, string serialNumber, string diskVolume)
			: base($"StoragePool not found: diskArray={diskArray}, serialNumber={serialNumber}, diskVolume={diskVolume}")
		{
		}
	}

	internal class HttpLoadBalancerNotFoundException : HttpNotFoundException
	{
		public HttpLoadBalancerNotFoundException(string loadBalancer)
			: base($"LoadBalancer not found: loadBalancer={loadBalancer}")
		{
		}
	}

	internal class HttpLoadBalancerNotManagedException : HttpNotFoundException
	{
		public HttpLoadBalancerNotManagedException(string loadBalancer)
			: base($"LoadBalancer not managed: loadBalancer={loadBalancer}")
		{
		}
	}

	internal class HttpLoadBalancerGroupNotFoundException : HttpNotFoundException
	{
		public HttpLoadBalancerGroupNotFoundException(string loadBalancer, string loadBalancerGroup)
			: base($"LoadBalancerGroup not found: loadBalancer={loadBalancer}, loadBalancerGroup={loadBalancerGroup}")
		{
		}
	}

	internal class HttpLoadBalancerGroupNotManagedException : HttpNotFoundException
	{
		public HttpLoadBalancerGroupNotManagedException(string loadBalancer, string loadBalancerGroup)
			: base($"LoadBalancerGroup not managed: loadBalancer={loadBalancer}, loadBalancerGroup={loadBalancerGroup}")
		{
		}
	}

	internal class HttpFirewallNotFoundException : HttpNotFoundException
	{
		public HttpFirewallNotFoundException(string firewall)
			: base($"Firewall not found: firewall={firewall}")
		{
		}
	}

	internal class HttpHostBusAdapterNotFoundException : HttpNotFoundException
	{
		public HttpHostBusAdapterNotFoundException(string machineName)
			: base($"HBA not found: machine={machineName}")
		{
		}

		public HttpHostBusAdapterNotFoundException(string machineName, int number)
			: base($"HBA not found: machine={machineName}, number={number}")
		{
		}
	}

	internal class HttpNetworkAdapterNotFoundException : HttpNotFoundException
	{
		/// <summary>
		/// Converts the integer NIC number to text and chains to the string overload, so both give
		/// the same message, e.g. nicNo 3 shows "NIC number=3".
		/// </summary>
		public HttpNetworkAdapterNotFoundException(string machineName, int nicNo)
			: this(machineName, nicNo.ToString())
		{
		}

		public HttpNetworkAdapterNotFoundException(string machineName, string nicNo)
			: base($"Network adapter not found: machine={machineName}, NIC number={nicNo}")
		{
		}
	}

	internal class HttpNetworkSwitchNotFoundException : HttpNotFoundException
	{
		/// <summary>
		/// Takes the switch type as WebSwitchType, whereas the port group and VLAN exceptions below
		/// take NetworkDeviceType.
		/// </summary>
		public HttpNetworkSwitchNotFoundException(string switchName, WebSwitchType switchType)
			: base($"Network switch not found: switch={switchName}({switchType})")
		{
		}
	}

	internal class HttpPortGroupNotFoundException : HttpNotFoundException
	{
		public HttpPortGroupNotFoundException(string switchName, NetworkDeviceType switchType, string portGroup)
			: base($"Port group not found: switch={switchName}({switchType}), portgroup={portGroup}")
		{
		}
	}

	internal class HttpPrivateVlanNotFoundException : HttpNotFoundException
	{
		/// <summary>
		/// The two VLAN IDs are shown as a bracketed pair, e.g. primary 100 and secondary 200 give
		/// "VLAN ID=(100,200)".
		/// </summary>
		public HttpPrivateVlanNotFoundException(string switchName, NetworkDeviceType switchType, int primaryId, int secondaryId)
			: base($"Private VLAN not found: switch={switchName}({switchType}), VLAN ID=({primaryId},{secondaryId})")
		{
		}
	}

	internal class HttpMonitoringProfileNotFoundException : HttpNotFoundException
	{
		public HttpMonitoringProfileNotFoundException(string monitoringProfileName, TimeSpan? interval)
			: base($"MonitoringProfile not found: name={monitoringProfileName}, interval={interval}")
		{
		}
	}

	internal class HttpDpmManagerNotFoundException : HttpNotFoundException
	{
		public HttpDpmManagerNotFoundException(string dpm)
			: base($"DeploymentManager not found: dpm={dpm}")
		{
		}

		/// <summary>
		/// Shows the machine's Name and Identifier, so machine must not be null.
		/// </summary>
		public HttpDpmManagerNotFoundException(Machine machine)
			: base($"DeploymentManager not found: machine={machine.Name} ({machine.Identifier})")
		{
		}
	}

	internal class HttpVMServerNotFoundException : HttpNotFoundException
	{
		/// <summary>
		/// Reads vm.Name, so vm must not be null; the label says "VM" because the argument is the
		/// virtual machine whose server was not found.
		/// </summary>
		public HttpVMServerNotFoundException(Machine vm)
			: base($"VM server not found: VM={vm.Name}")
		{
		}

		public HttpVMServerNotFoundException(string name)
			: base($"VM server not found: name={name}")
		{
		}
	}

	internal class HttpVMServerManagerNotFoundException : HttpNotFoundException
	{
		public HttpVMServerManagerNotFoundException(string name)
			: base($"VM server manager not found: name={name}")
		{
		}
		/// <summary>
		/// Shows both the VM server name and its Guid so that servers with the same name can be
		/// told apart.
		/// </summary>
		public HttpVMServerManagerNotFoundException(string vmsName, Guid vmsId)
			: base($"VM server manager not found: vms={vmsName} ({vmsId})")
		{
		}
	}

	#endregion
}
