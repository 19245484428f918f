/*
 * Serves the web API for load balancers and their groups, reading and writing them through the
 * connector client. Balancers are network devices of type LoadBalancer or Lb, looked up by name
 * through GetLoadBalancer, which also rejects unmanaged ones. Creating or updating a group first
 * copies request fields onto the group model in SetLoadBalancerGroup, which then checks the
 * resulting session type against the kind of balancer, and only afterwards calls the client.
 * ConvertLoadBalancerGroup maps a group back to the response, adding the full paths of the server
 * groups tied to it.
 */
using System;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models;

using WebResponse = ZenvoNor.WebConnector.Models.Responses;
using WebRequest = ZenvoNor.WebConnector.Models.Requests;
using v20121020 = ZenvoNor.WebConnector.Models.Requests.v20121020;
using v20140410 = ZenvoNor.WebConnector.Models.Requests.v20140410;
using ModelCmdb = ZenvoNor.Model;
using ZenvoNor.WebConnector.Cache;
using ZenvoNor.WebConnector.Models.Common.v20140410;

namespace ZenvoNor.WebConnector.Logics
{
	public class LoadBalancerLogic : LogicBase, ILoadBalancerLogic
	{
		/// <summary>
		/// Session types accepted for a plain load balancer, the default kind from
		/// GetLoadBalancerType.
		/// </summary>
		private static readonly SessionType[] SessionType_LoadBalancer =
		{
			SessionType.NoSetting,
			SessionType.Cookie,
			SessionType.Ssl,
			SessionType.Sticky
		};
		/// <summary>
		/// Session types accepted for a Linux virtual server.
		/// </summary>
		private static readonly SessionType[] SessionType_LinuxVirtualServer =
		{
			SessionType.NoSetting,
			SessionType.SingleIp,
			SessionType.RangeIp
		};
		/// <summary>
		/// Session types accepted for an InterSecVMLB; a value must also pass the L4 or L7 list
		/// below.
		/// </summary>
		private static readonly SessionType[] SessionType_InterSecVMLB =
		{
			SessionType.NoSetting,
			SessionType.SingleIp,
			SessionType.RangeIp,
			SessionType.Cookie,
			SessionType.Url,
			SessionType.ClientType
		};

		/// <summary>
		/// For InterSecVMLB groups whose virtual protocol is transport-layer.
		/// </summary>
		private static readonly SessionType[] L4_SessionType =
		{
			SessionType.NoSetting,
			SessionType.Sticky,
			SessionType.SingleIp,
			SessionType.RangeIp
		};
		/// <summary>
		/// For InterSecVMLB groups on other protocols; NoSetting is absent, so such a group must
		/// name one of these.
		/// </summary>
		private static readonly SessionType[] L7_SessionType =
		{
			SessionType.Cookie,
			SessionType.Ssl,
			SessionType.Url,
			SessionType.ClientType
		};

		/// <summary>
		/// Returns quietly when the type is in the list, otherwise throws with the balancer kind
		/// and the rejected type.
		/// </summary>
		internal void EnsureSessionTypeSupprted(WebLoadBalancerType lbType, SessionType sessionType, SessionType[] available)
		{
			if (available.Contains(sessionType))
			{
				return;
			}
			throw new HttpSessionTypeNotSupportedException(lbType, sessionType);
		}

		/// <summary>
		/// Each group appears as "balancer/group", or as the bare group name when no device is
		/// found for it; a null client result gives an empty list.
		/// </summary>
		public Models.Base.StringCollection EnumerateLoadBalancerGroupPaths(ServerGroup group)
		{
			var r = new Models.Base.StringCollection();
			foreach (var lbg in Client.EnumerateLoadBalancerGroupByServerGroupId(group.Identifier) ?? new LoadBalancerGroupCollection())
			{
				var lb = GetLoadBalancerOf(lbg);
				r.Add(lb == null ? lbg.Name : string.Format("{0}/{1}", lb.Name, lbg.Name));
			}
			return r;
		}

		public Models.Base.StringCollection EnumerateLoadBalancerGroupNames(ServerGroup group)
		{
			var r = new Models.Base.StringCollection();
			r.AddRange((Client.EnumerateLoadBalancerGroupByServerGroupId(group.Identifier) ?? new LoadBalancerGroupCollection()).Select(e => e.Name));
			return r;
		}

		public WebResponse.v20120304.LoadBalancers EnumerateLoadBalancer()
		{
			var r = new WebResponse.v20120304.LoadBalancers();
			// Sorted by device name; Type comes from the product name, not from the device type.
			foreach (var lb in EnumerateLoadBalancerDevices().OrderBy(e => e.Name))
			{
				r.Add(new WebResponse.v20120304.LoadBalancer
				{
					Name = lb.Name,
					Type = GetLoadBalancerType(lb).ToString(),
					IPAddress = lb.IpAddress.SafeToString(),
					ProductName = lb.ModelName,
				});
			}
			return r;
		}

		public WebResponse.v20120304.LoadBalancerGroups EnumerateLoadBalancerGroup(string loadBalancer)
		{
			var lb = GetLoadBalancer(loadBalancer);
			var r = new WebResponse.v20120304.LoadBalancerGroups();
			// GetLoadBalancer throws first for an unknown or unmanaged balancer, so an empty list
			// means a managed balancer with no groups.
			foreach (var lbg in (Client.EnumerateLoadBalancerGroupByLoadBalancerId(lb.Identifier) ?? new LoadBalancerGroupCollection()).OrderBy(e => e.Name))
			{
				r.Add(ConvertLoadBalancerGroup(lb, lbg));
			}
			return r;
		}

		public WebResponse.v20120304.LoadBalancerGroup GetLoadBalancerGroup(string loadBalancer, string loadBalancerGroup)
		{
			var models = FindLoadBalancerGroup(loadBalancer, loadBalancerGroup);
			if (models.LoadBalancerGroup == null)
			{
				// Reached when the balancer exists but has no group of that name.
				throw new HttpLoadBalancerGroupNotFoundException(loadBalancer, loadBalancerGroup);
			}
			return ConvertLoadBalancerGroup(models.LoadBalancer, models.LoadBalancerGroup);
		}

		/// <summary>
		/// The load balancer must exist; its group is null when it has none of that name.
		/// </summary>
		public LoadBalancerGroupModels FindLoadBalancerGroup(string loadBalancer, string loadBalancerGroup)
		{
			var lb = GetLoadBalancer(loadBalancer);
			// The first group with exactly that name wins, compared with ordinal, case-sensitive
			// equality.
			var lbg = (Client.EnumerateLoadBalancerGroupByLoadBalancerId(lb.Identifier) ?? new LoadBalancerGroupCollection())
				.FirstOrDefault(e => e.Name == loadBalancerGroup);
			return new LoadBalancerGroupModels { LoadBalancer = lb, LoadBalancerGroup = lbg };
		}

		/// <summary>
		/// Expects lbmodels from FindLoadBalancerGroup with a group found. The group model is
		/// edited in place before the client call, so a rejected session type stops the update with
		/// the model already changed but nothing sent.
		/// </summary>
		public void UpdateLoadBalancerGroup(LoadBalancerGroupModels lbmodels, WebRequest.v20120304.UpdateOrCreateLoadBalancerGroup req)
		{
			var lbg = lbmodels.LoadBalancerGroup;
			if (lbg.ManagedStatus != ManagedStatus.Managed)
			{
				throw new HttpLoadBalancerGroupNotManagedException(lbmodels.LoadBalancer.Name, lbg.Name);
			}
			// A blank name keeps the current one.
			if (req.Name.IsNotBlank())
			{
				lbg.Name = req.Name;
			}
			SetLoadBalancerGroup(lbmodels.LoadBalancer, lbg, req);
			Client.UpdateLoadBalancerGroup(lbg, lbmodels.LoadBalancer.Identifier);
		}

		/// <summary>
		/// The new group's name comes from the loadBalancerGroup argument; the request's Name is
		/// not used here.
		/// </summary>
		public void CreateLoadBalancerGroup(LoadBalancerGroupModels lbmodels, string loadBalancerGroup, WebRequest.v20120304.UpdateOrCreateLoadBalancerGroup req)
		{
			var lbg = new ModelCmdb.LoadBalancerGroup
			{
				Name = loadBalancerGroup,
			};
			SetLoadBalancerGroup(lbmodels.LoadBalancer, lbg, req);
			Client.CreateLoadBalancerGroup(lbg, lbmodels.LoadBalancer.Identifier);
		}

		public void DeleteLoadBalancerGroup(string loadBalancer, string loadBalancerGroup)
		{
			var models = FindLoadBalancerGroup(loadBalancer, loadBalancerGroup);
			if (models.LoadBalancerGroup == null)
			{
				throw new HttpLoadBalancerGroupNotFoundException(loadBalancer, loadBalancerGroup);
			}
			// The client takes an array of ids; a single one is passed.
			Client.DeleteLoadBalancerGroup(new[] { models.LoadBalancerGroup.Identifier }, models.LoadBalancer.Identifier);
		}

		internal System.Collections.Generic.IEnumerable<NetworkDevice> EnumerateLoadBalancerDevices()
		{
			// A null device list is treated as empty; both device types count as balancers.
			return (Client.EnumerateNetworkDevice() ?? new NetworkDeviceCollection())
				.Where(e => e.Type == NetworkDeviceType.LoadBalancer || e.Type == NetworkDeviceType.Lb);
		}

		/// <summary>
		/// An unknown name throws not-found before the managed check; a device found but not
		/// Managed throws not-managed.
		/// </summary>
		internal NetworkDevice GetLoadBalancer(string loadBalancer)
		{
			var lb = EnumerateLoadBalancerDevices().FirstOrDefault(e => e.Name == loadBalancer);
			if (lb == null)
			{
				throw new HttpLoadBalancerNotFoundException(loadBalancer);
			}
			if (lb.ManagedStatus != ManagedStatus.Managed)
			{
				throw new HttpLoadBalancerNotManagedException(loadBalancer);
			}
			return lb;
		}

		internal NetworkDevice GetLoadBalancerOf(ModelCmdb.LoadBalancerGroup lbg)
		{
			// The first device the client links to the group, or null; callers then fall back to
			// the group name alone.
			return (Client.EnumerateNetworkDeviceByLoadBalancerGroupId(lbg.Identifier) ?? new NetworkDeviceCollection()).FirstOrDefault();
		}

		/// <summary>
		/// The kind of balancer, told by the product name of the device.
		/// </summary>
		internal WebLoadBalancerType GetLoadBalancerType(NetworkDevice lb)
		{
			var product = lb.ModelName ?? string.Empty;
			// Checks run in order: a product name holding both InterSec and Linux counts as
			// InterSecVMLB, and a null name falls through to LoadBalancer. Example: a name with
			// LVS but not InterSec gives LinuxVirtualServer.
			if (product.IndexOf("InterSec", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return WebLoadBalancerType.InterSecVMLB;
			}
			if (product.IndexOf("Linux", StringComparison.OrdinalIgnoreCase) >= 0 || product.IndexOf("LVS", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return WebLoadBalancerType.LinuxVirtualServer;
			}
			return WebLoadBalancerType.LoadBalancer;
		}

		internal void SetLoadBalancerGroup(NetworkDevice lb, ModelCmdb.LoadBalancerGroup lbg, WebRequest.v20120304.UpdateOrCreateLoadBalancerGroup req)
		{
			// Only sections present in the request are applied; a missing VirtualServer or
			// RealServer leaves those fields as they are.
			var vs = req.VirtualServer;
			if (vs != null)
			{
				// Address, port, range mask and cookie keep the stored value when the request
				// gives none; each conversion is passed the request field's path.
				lbg.VirtualIpAddress = vs.IPAddress.SafeToIPAddress("VirtualServer.IPAddress") ?? lbg.VirtualIpAddress;
				lbg.VirtualPort = vs.Port ?? lbg.VirtualPort;
				// Each web enum is cast to the model enum by its numeric value, so paired enums
				// must keep the same numbering. A blank string leaves the field unchanged.
				if (vs.Protocol.IsNotBlank()) lbg.VirtualProtocol = (ProtocolType)vs.Protocol.ToEnum<WebLbProtocolType>("VirtualServer.Protocol");
				if (vs.LoadBalanceType.IsNotBlank()) lbg.LoadBalanceType = (LoadBalanceType)vs.LoadBalanceType.ToEnum<WebLbBalanceType>("VirtualServer.LoadBalanceType");
				if (vs.ForwardType.IsNotBlank()) lbg.ForwardType = (ForwardType)vs.ForwardType.ToEnum<WebLbForwardType>("VirtualServer.ForwardType");
				if (vs.SessionType.IsNotBlank()) lbg.SessionType = (SessionType)vs.SessionType.ToEnum<WebLbSessionType>("VirtualServer.SessionType");
				// These values are copied as given, with no fallback to the stored value.
				lbg.CpuLoadCapacity = vs.CPULoadCapacity;
				lbg.PersistentTime = vs.PersistentTime;
				lbg.RangeNetMask = vs.RangeNetMask.SafeToIPAddress("VirtualServer.RangeNetMask") ?? lbg.RangeNetMask;
				lbg.Cookie = vs.Cookie ?? lbg.Cookie;
				lbg.CookiePersistentTime = vs.CookiePersistentTime;
				lbg.MaxConnectionCount = vs.MaxConnectionCount;
			}

			var rs = req.RealServer;
			if (rs != null)
			{
				// As with the virtual server, addresses fall back to stored values while port and
				// weight are copied as given.
				lbg.Segment = rs.NetworkAddress.SafeToIPAddress("RealServer.NetworkAddress") ?? lbg.Segment;
				lbg.NetMask = rs.SubnetMask.SafeToIPAddress("RealServer.SubnetMask") ?? lbg.NetMask;
				lbg.DefaultRealServerPort = rs.Port;
				lbg.DefaultRealServerCapacity = rs.Weight;
				lbg.ClientIpAddressFrom = rs.ClientIPAddressFrom.SafeToIPAddress("RealServer.ClientIPAddressFrom") ?? lbg.ClientIpAddressFrom;
				lbg.ClientIpAddressTo = rs.ClientIPAddressTo.SafeToIPAddress("RealServer.ClientIPAddressTo") ?? lbg.ClientIpAddressTo;
				// Uri(string) throws for text that is not an absolute URI.
				if (rs.ClientURL.IsNotBlank()) lbg.ClientUrl = new Uri(rs.ClientURL);
				if (rs.ClientContentType.IsNotBlank()) lbg.ClientContentType = (ClientContentType)rs.ClientContentType.ToEnum<WebLbClientContentType>("RealServer.ClientContentType");
			}

			// The session type must be one the kind of balancer offers (for InterSecVMLB: L4 or
			// L7 by the virtual protocol as well).
			var lbType = GetLoadBalancerType(lb);
			// Runs after every field is set, so it checks the merged result: on update, a session
			// type absent from the request is the stored one, checked against a possibly new
			// protocol.
			switch (lbType)
			{
				case WebLoadBalancerType.LinuxVirtualServer:
					EnsureSessionTypeSupprted(lbType, lbg.SessionType, SessionType_LinuxVirtualServer);
					break;
				case WebLoadBalancerType.InterSecVMLB:
					EnsureSessionTypeSupprted(lbType, lbg.SessionType, SessionType_InterSecVMLB);
					// The type must be in both lists. Example: Cookie with a transport-layer
					// protocol is in the InterSec list but not in L4, so it is rejected; NoSetting
					// with another protocol fails the L7 list.
					EnsureSessionTypeSupprted(lbType, lbg.SessionType, lbg.VirtualProtocol.IsTransportLayer() ? L4_SessionType : L7_SessionType);
					break;
				default:
					EnsureSessionTypeSupprted(lbType, lbg.SessionType, SessionType_LoadBalancer);
					break;
			}
		}

		internal WebResponse.v20120304.LoadBalancerGroup ConvertLoadBalancerGroup(NetworkDevice lb, ModelCmdb.LoadBalancerGroup lbg)
		{
			// Server-group paths come from the group logic, read in the same CMDB transaction as
			// the enumeration.
			var groupLogic = this.LogicFactory.Get<IGroupLogic>();
			var groups = new Models.Base.StringCollection();
			using (var tr = Cmdb.Default.GetTransaction())
			{
				// Every server group linked to this load balancer group, each given as its full
				// path.
				foreach (var g in tr.GetDao<ConfigurationManagement.Dao.ServerGroup>().Enumerate(lbg))
				{
					groups.Add(groupLogic.GetGroupFullPath(tr, g.Identifier));
				}
			}

			// Model enums are cast back to the web enums by number and sent as their names;
			// addresses and the URL go through SafeToString.
			return new WebResponse.v20120304.LoadBalancerGroup
			{
				Name = lbg.Name,
				LoadBalancer = lb == null ? null : lb.Name,
				Groups = groups,
				VirtualServer = new Models.Common.v20120304.VirtualServer
				{
					IPAddress = lbg.VirtualIpAddress.SafeToString(),
					Port = lbg.VirtualPort,
					Protocol = ((WebLbProtocolType)lbg.VirtualProtocol).ToString(),
					LoadBalanceType = ((WebLbBalanceType)lbg.LoadBalanceType).ToString(),
					CPULoadCapacity = lbg.CpuLoadCapacity,
					ForwardType = ((WebLbForwardType)lbg.ForwardType).ToString(),
					SessionType = ((WebLbSessionType)lbg.SessionType).ToString(),
					PersistentTime = lbg.PersistentTime,
					RangeNetMask = lbg.RangeNetMask.SafeToString(),
					Cookie = lbg.Cookie,
					CookiePersistentTime = lbg.CookiePersistentTime,
					MaxConnectionCount = lbg.MaxConnectionCount,
				},
				RealServer = new Models.Common.v20120304.RealServer
				{
					NetworkAddress = lbg.Segment.SafeToString(),
					SubnetMask = lbg.NetMask.SafeToString(),
					Port = lbg.DefaultRealServerPort,
					Weight = lbg.DefaultRealServerCapacity,
					ClientIPAddressFrom = lbg.ClientIpAddressFrom.SafeToString(),
					ClientIPAddressTo = lbg.ClientIpAddressTo.SafeToString(),
					ClientURL = lbg.ClientUrl.SafeToString(),
					ClientContentType = ((WebLbClientContentType)lbg.ClientContentType).ToString(),
				},
			};
		}
	}
}
