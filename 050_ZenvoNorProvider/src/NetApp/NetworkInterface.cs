/*
 * Sends a net-ifconfig-get request over an ONTAP session and turns each interface element in the
 * reply into an object holding its name, MAC address and IP addresses. NaElementToList builds the
 * request, optionally limited to one name, and walks two levels of children in the output. The
 * constructor gathers addresses from the primary, v4 and v6 primary address elements through
 * createIPList, in that order.
 */
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using NetApp.Manage;
using System.Net;

namespace ZenvoNor.Provider.NetApp
{
	class NetworkInterface : ObjectBase
	{
		public string Name { get; set; }
		public string MACAddress { get; set; }
		public List<IPAddress> IPAddressList { get; set; }

		public NetworkInterface(ONTAP sess, NaElement elm)
		{
			session = sess;
			this.Name = elm.GetChildContent("interface-name");
			this.MACAddress = elm.GetChildContent("mac-address");
			this.IPAddressList = new List<IPAddress>();
			NaElement addr = elm.GetChildByName("primary-address");
			if (addr != null) this.IPAddressList.AddRange(createIPList(addr));
			addr = elm.GetChildByName("v4-primary-address");
			if (addr != null) this.IPAddressList.AddRange(createIPList(addr));
			addr = elm.GetChildByName("v6-primary-address");
			if (addr != null) this.IPAddressList.AddRange(createIPList(addr));
		}

		/// <summary>
		/// Returns an empty array for a null or childless element; otherwise it parses each child's
		/// "address" text, and IPAddress.Parse throws on a null or malformed value.
		/// </summary>
		static IPAddress[] createIPList (NaElement elm)
		{
			if (elm == null || ! elm.HasChildren ()) return new IPAddress [0];
			List<IPAddress> list = new List<IPAddress>();
			foreach (NaElement naelm in elm.GetChildren())
			{
				list.Add(IPAddress.Parse(naelm.GetChildContent("address")));
			}
			return list.ToArray();
		}

		internal static List<NetworkInterface> NaElementToList(ONTAP sess)
		{
			return NaElementToList(sess, null);
		}

		internal static List<NetworkInterface> NaElementToList(ONTAP sess, string name)
		{
			NaElement input = new NaElement("net-ifconfig-get");
			// With a null name the request carries no interface-name child.
			if (name != null)
			{
				input.AddNewChild("interface-name", name);
			}
			NaElement output = sess.Invoke(input);
			List<NetworkInterface> list = new List<NetworkInterface>();
			// Each child of the output is a container whose own children are interface elements,
			// so the result is one flattened list.
			foreach (NaElement ifelm in output.GetChildren())
			{
				foreach (NaElement nic in ifelm.GetChildren())
				{
					list.Add(new NetworkInterface(sess, nic));
				}
			}
			return list;
		}
	}
}
