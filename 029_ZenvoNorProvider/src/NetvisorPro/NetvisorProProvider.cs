/*
 * Holds plain data types for network and load-balancer items, plus a provider class that claims
 * managers of the NetvisorPro type and creates the operation objects for them. Every data type
 * takes all its values in its constructor and exposes them only through getters, so an instance
 * never changes after it is built. Several constructors take an address as text and turn it into
 * an IPAddress, or leave it null when the text is empty. The provider keeps no state of its own.
 * Each factory method builds a new operation object from the arguments it is given.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Reflection;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.NetvisorPro
{
	#region Vlan class
	/// <summary>
	/// Keeps a VLAN's name, numeric id and type. The values are read-only once the constructor has
	/// run.
	/// </summary>
	public class Vlan
	{
		private string name;
		private int id;
		private int type;

		public Vlan( string name , int id , int type )
		{
			this.name = name;
			this.id = id;
			this.type = type;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public int Id
		{
			get
			{
				return id;
			}
		}

		public int Type
		{
			get
			{
				return type;
			}
		}
	}
	#endregion

	#region VlanBind class
	/// <summary>
	/// Binds a VLAN, named by text, to an interface name. It also carries an optional address, a
	/// tag flag, and a status code with a message.
	/// </summary>
	public class VlanBind
	{
		private string vlanName;
		private string interfaceName;
		private IPAddress ipaddress;
		private bool tag;
		private int status;
		private string message;

		public VlanBind( string vlanName , string interfaceName , string ipaddress , bool tag , int status , string message )
		{
			this.vlanName = vlanName;
			this.interfaceName = interfaceName;
			if (ipaddress.Length > 0)
			{
				this.ipaddress = IPAddress.Parse(ipaddress);
			}
			this.tag = tag;
			this.status = status;
			this.message = message;
		}

		public string VlanName
		{
			get
			{
				return vlanName;
			}
		}

		public string InterfaceName
		{
			get
			{
				return interfaceName;
			}
		}

		/// <summary>
		/// Returns null when the constructor received an empty address string.
		/// </summary>
		public IPAddress IpAddress
		{
			get
			{
				return ipaddress;
			}
		}

		public bool Tag
		{
			get
			{
				return tag;
			}
		}

		public int Status
		{
			get
			{
				return status;
			}
		}

		public string Message
		{
			get
			{
				return message;
			}
		}
	}
	#endregion

	#region LANEndPoint class
	/// <summary>
	/// Keeps an endpoint's name, the system name it belongs to, and an integer interface type.
	/// </summary>
	public class LANEndPoint
	{
		private string name;
		private string sysName;
		private int ifType;

		public LANEndPoint( string name , string sysName , int ifType )
		{
			this.name = name;
			this.sysName = sysName;
			this.ifType = ifType;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public string SysName
		{
			get
			{
				return sysName;
			}
		}

		public int IfType
		{
			get
			{
				return ifType;
			}
		}
	}
	#endregion

	#region ComputerSystem class
	/// <summary>
	/// Describes a managed system: its name, an optional address, an OS type and version text, and
	/// four flags for VLAN, ACL, load-balancer and rule support.
	/// </summary>
	public class ComputerSystem
	{
		private string name;
		private IPAddress ipaddress;
		private int osType;
		private string osVersion;
		private bool vlanSupport;
		private bool aclSupport;
		private bool lbSupport;
		private bool ruleSupport;

		public ComputerSystem( string name , string ipaddress , int osType , string osVersion , bool vlanSupport , bool aclSupport , bool lbSupport , bool ruleSupport )
		{
			this.name = name;
			// Follows the same rule as VlanBind: empty text leaves the address null, and other
			// text must parse as an address or the constructor throws.
			if (ipaddress.Length >0)
			{
				this.ipaddress = IPAddress.Parse(ipaddress);
			}
			this.osType = osType;
			this.osVersion = osVersion;
			this.vlanSupport = vlanSupport;
			this.aclSupport = aclSupport;
			this.lbSupport = lbSupport;
			this.ruleSupport = ruleSupport;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public IPAddress IpAddress
		{
			get
			{
				return ipaddress;
			}
		}

		public int OsType
		{
			get
			{
				return osType;
			}
		}

		public string OsVersion
		{
			get
			{
				return osVersion;
			}
		}

		public bool VlanSupport
		{
			get
			{
				return vlanSupport;
			}
		}

		public bool AclSupport
		{
			get
			{
				return aclSupport;
			}
		}

		public bool LbSupport
		{
			get
			{
				return lbSupport;
			}
		}

		public bool RuleSupport
		{
			get
			{
				return ruleSupport;
			}
		}
	}
	#endregion

	#region VirtualServer class
	/// <summary>
	/// Describes a virtual server by name, optional address and integer type. It names the device
	/// and device group that hold it, as plain strings and not as object references.
	/// </summary>
	public class VirtualServer
	{
		private string name;
		private IPAddress ipaddress;
		private int type;
		private string deviceName;
		private string deviceGroupName;

		public VirtualServer( string name , string ipaddress , int type , string deviceName , string deviceGroupName )
		{
			this.name = name;
			// Empty text leaves IpAddress null. Anything else is parsed and throws if it is not a
			// valid address.
			if (ipaddress.Length > 0)
			{
				this.ipaddress = IPAddress.Parse(ipaddress);
			}
			this.type = type;
			this.deviceName = deviceName;
			this.deviceGroupName = deviceGroupName;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public IPAddress IpAddress
		{
			get
			{
				return ipaddress;
			}
		}

		public int Type
		{
			get
			{
				return type;
			}
		}

		public string DeviceName
		{
			get
			{
				return deviceName;
			}
		}

		public string DeviceGroupName
		{
			get
			{
				return deviceGroupName;
			}
		}
	}
	#endregion

	#region VirtualServerPort class
	/// <summary>
	/// Holds one port of a virtual server, with a session type, cookie text and protocol code. The
	/// name field is the only link back to the server.
	/// </summary>
	public class VirtualServerPort
	{
		private string name;
		private int port;
		private int sessionType;
		private string cookie;
		private int protocol;

		public VirtualServerPort( string name , int port , int sessionType , string cookie , int protocol )
		{
			this.name = name;
			this.port = port;
			this.sessionType = sessionType;
			this.cookie = cookie;
			this.protocol = protocol;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public int Port
		{
			get
			{
				return port;
			}
		}

		public int SessionType
		{
			get
			{
				return sessionType;
			}
		}

		public string Cookie
		{
			get
			{
				return cookie;
			}
		}

		public int Protocol
		{
			get
			{
				return protocol;
			}
		}
	}
	#endregion

	#region VsRsBind class
	/// <summary>
	/// Links a virtual server and port to a real server and port. Both servers are identified only
	/// by name, so a lookup must match names exactly. Status and message record the result for this
	/// pair.
	/// </summary>
	public class VsRsBind
	{
		private string vsName;
		private int vsPort;
		private string rsName;
		private int rsPort;
		private int status;
		private string message;

		public VsRsBind( string vsName , int vsPort , string rsName , int rsPort , int status , string message )
		{
			this.vsName = vsName;
			this.vsPort = vsPort;
			this.rsName = rsName;
			this.rsPort = rsPort;
			this.status = status;
			this.message = message;
		}

		public string VsName
		{
			get
			{
				return vsName;
			}
		}

		public int VsPort
		{
			get
			{
				return vsPort;
			}
		}

		public string RsName
		{
			get
			{
				return rsName;
			}
		}
	
		public int RsPort
		{
			get
			{
				return rsPort;
			}
		}

		public int Status
		{
			get
			{
				return status;
			}
		}

		public string Message
		{
			get
			{
				return message;
			}
		}
	}
	#endregion

	#region RealServer class
	/// <summary>
	/// Describes a real server by name, optional address and integer weight.
	/// </summary>
	public class RealServer
	{
		private string name;
		private IPAddress ipaddress;
		private int weight;

		public RealServer( string name , string ipaddress , int weight )
		{
			this.name = name;
			// An empty string gives a null address. Otherwise IPAddress.Parse is used, and it
			// throws on text that is not an address.
			if (ipaddress.Length > 0)
			{
				this.ipaddress = IPAddress.Parse(ipaddress);
			}
			this.weight = weight;
		}
			
		public string Name
		{
			get
			{
				return name;
			}
		}

		public IPAddress IpAddress
		{
			get
			{
				return ipaddress;
			}
		}

		public int Weight
		{
			get
			{
				return weight;
			}
		}
	}
	#endregion

	#region RealServerPort class
	/// <summary>
	/// Refers to its real server only through the name string.
	/// </summary>
	public class RealServerPort
	{
		private string rsName;
		private int port;

		public RealServerPort( string rsName , int port )
		{
			this.rsName = rsName;
			this.port = port;
		}
	
		public string RsName
		{
			get
			{
				return rsName;
			}
		}
	
		public int Port
		{
			get
			{
				return port;
			}
		}
	}
	#endregion
	
	#region APIVersion class
	/// <summary>
	/// Stores product and short names with major, minor and build numbers as separate integers.
	/// Nothing here compares or formats them.
	/// </summary>
	public class APIVersion
	{
		private string productName;
		private string abbreviationName;
		private int majorVersion;
		private int minorVersion;
		private int buildNumber;

		public APIVersion( string productName , string abbreviationName , int majorVersion , int minorVersion , int buildNumber )
		{
			this.productName = productName;
			this.abbreviationName = abbreviationName;
			this.majorVersion = majorVersion;
			this.minorVersion = minorVersion;
			this.buildNumber = buildNumber;
		}

		public string ProductName
		{
			get
			{
				return productName;
			}
		}

		public string AbbreviationName
		{
			get
			{
				return abbreviationName;
			}
		}

		public int MajorVersion
		{
			get
			{
				return majorVersion;
			}
		}

		public int MinorVersion
		{
			get
			{
				return minorVersion;
			}
		}

		public int BuildNumber
		{
			get
			{
				return buildNumber;
			}
		}
	}
	#endregion

	/// <summary>
	/// Registers the provider under the module name "NetvisorPro". It joins the Network and
	/// LoadBalancer license flags into one value with a bitwise OR.
	/// </summary>
	[Module("NetvisorProProvider", RequiredLicenses = OptionLicenses.Network | OptionLicenses.LoadBalancer)]
	public class NetvisorProProvider : ProviderBase, IAddManagerFactory, IModifyManagerFactory, IRemoveManagerFactory, IConfigureNetworkFactory, 
										ICreateVLANBindFactory, IDeleteVLANBindFactory, ICreateVSRSFactory, IDeleteVSRSFactory, IUpdateVSRSFactory, ICreateVSRSBindFactory, IDeleteVSRSBindFactory,
										ICollectAllFactory, IRefreshAllFactory, ICollectSwitchFactory, ICollectLoadBalancerFactory, IRefreshHardwareFactory, ICollectManagerFactory, IOperationFactory
	{
		/// <summary>
		/// Returns false for a null manager. The &amp;&amp; stops before manager.Type is read, so a
		/// null manager causes no dereference. Otherwise the answer depends only on the manager
		/// type.
		/// </summary>
		public override bool IsResponsible( Manager manager )
		{
			return manager != null && manager.Type == ManagerType.NetvisorPro;
		}

		/// <summary>
		/// Like every factory method below, this returns a new object on each call. The provider
		/// has no fields, so calls share no state and can be made in any order.
		/// </summary>
		public IAddManager AddManager( Manager manager )
		{
			return new AddManager( manager );
		}

		/// <summary>
		/// The updatePassword flag is passed through unchanged, so ModifyManager is the object that
		/// decides whether the password is rewritten.
		/// </summary>
		public IModifyManager ModifyManager( Manager manager , bool updatePassword )
		{
			return new ModifyManager( manager , updatePassword );
		}

		public IRemoveManager RemoveManager( Manager manager )
		{
			return new RemoveManager( manager );
		}

		public IConfigureNetwork ConfigureNetwork( Manager manager , Machine machine , NetworkDevice device ,
													PhysicalGroup datacenter , IList<NetworkProfile> profiles )
		{
			// Only the manager and the profiles reach ConfigureNetwork. The machine, device and
			// datacenter arguments are replaced by null.
			return new ConfigureNetwork( manager , null , null , null , profiles );
		}

		/// <summary>
		/// Passes the manager, device, VLAN and port straight through. DeleteVLANBind below takes
		/// the same four arguments.
		/// </summary>
		public ICreateVLANBind CreateVLANBind( Manager manager , NetworkDevice device , DeviceVlan vlan , DevicePort port )
		{
			return new CreateVLANBind( manager , device , vlan , port );
		}

		public IDeleteVLANBind DeleteVLANBind( Manager manager , NetworkDevice device , DeviceVlan vlan , DevicePort port )
		{
			return new DeleteVLANBind( manager , device , vlan , port );
		}

		/// <summary>
		/// Builds from a single load-balancer group. DeleteVSRS below has the same shape.
		/// </summary>
		public ICreateVSRS CreateVSRS( Manager manager , NetworkDevice device , LoadBalancerGroup group )
		{
			return new CreateVSRS( manager , device , group );
		}

		public IDeleteVSRS DeleteVSRS( Manager manager , NetworkDevice device , LoadBalancerGroup group )
		{
			return new DeleteVSRS( manager , device , group );
		}

		public IUpdateVSRS UpdateVSRS( Manager manager , NetworkDevice device , LoadBalancerGroup oldGroup , LoadBalancerGroup newGroup )
		{
			// Passes both the old and the new group, so UpdateVSRS receives the state before and
			// after the change.
			return new UpdateVSRS( manager , device , oldGroup , newGroup );
		}

		public ICreateVSRSBind CreateVSRSBind( Manager manager , NetworkDevice device , LoadBalancerGroup group , 
												ServerDefinition server , IpAddressDefinition ip )
		{
			// Forwards the group, server definition and address definition in the same order they
			// were received.
			return new CreateVSRSBind( manager , device , group , server , ip );
		}

		public IDeleteVSRSBind DeleteVSRSBind( Manager manager , NetworkDevice device , LoadBalancerGroup group , 
												ServerDefinition server , IpAddressDefinition ip )
		{
			return new DeleteVSRSBind( manager , device , group , server , ip );
		}

		/// <summary>
		/// CollectAll and the refresh and collect factories after it take no manager, unlike the
		/// manager-specific factories above.
		/// </summary>
		public ICollectAll CollectAll()
		{
			return new CollectAll();
		}

		public IRefreshAll RefreshAll()
		{
			return new RefreshAll();
		}

		public ICollectSwitch CollectSwitch()
		{
			return new CollectSwitch();
		}

		public ICollectLoadBalancer CollectLoadBalancer()
		{
			return new CollectLoadBalancer();
		}

		public IRefreshHardware RefreshHardware( ModelBase hardware )
		{
			// The hardware item is passed as ModelBase, so RefreshHardware is not tied to one
			// model type here.
			return new RefreshHardware( hardware );
		}

		public ICollectManager CollectManager( Manager manager )
		{
			// Scopes collection to the given manager. CollectAll works without one.
			return new CollectManager( manager );
		}
	}
}
