/*
 * Identifies a manager either by a Guid or by its connection attributes (type, host name, IP
 * address, port, URL, datacenter). It can be built from a stored Manager, from subsystem request
 * objects or from raw values. The request constructors convert their string fields through
 * extension helpers and chain into the attribute constructor. The update and delete variants also
 * set Id. ToString returns the Guid when one is set, and otherwise a bracketed list of the
 * attributes that are present.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Common.v20160708;
using ZenvoNor.WebConnector.Models.Requests.v20160708;
using System;
using System.Net;

namespace ZenvoNor.WebConnector.Models
{
    public class ManagerDesignator
    {
        public Guid Id { get; private set; }

        public ManagerType Type { get; private set; }
        public string HostName { get; private set; }
        public IPAddress IPAddress { get; private set; }
        public int Port { get; private set; }
        public Uri Url { get; private set; }
        public string Datacenter { get; private set; }

        /// <summary>
        /// Chains to the attribute constructor and then sets Id. Datacenter is not passed, so it
        /// stays null for designators built from a Manager.
        /// </summary>
        public ManagerDesignator(Manager manager)
            : this(manager.Type, manager.HostName, manager.IpAddress, manager.PortNo, manager.Url)
        {
            Id = manager.Identifier;
        }

        /// <summary>
        /// A null Port becomes 0. Type is parsed as WebSubsystemType and then cast to ManagerType
        /// by numeric value, so the two enums must keep matching values.
        /// </summary>
        public ManagerDesignator(SubsystemBase req)
            : this((ManagerType)req.Type.ToEnum<WebSubsystemType>("Type"), req.HostName, req.IPAddress.SafeToIPAddress("IPAddress"), req.Port.GetValueOrDefault(), req.URL.SafeToUri("URL"), req.Datacenter)
        {
        }

        /// <summary>
        /// Id is assigned only after the SubsystemBase chain has filled the connection attributes.
        /// </summary>
        public ManagerDesignator(UpdateSubsystem req)
            : this(req as SubsystemBase)
        {
            Id = req.Id.SafeToGuid("Id");
        }

        public ManagerDesignator(DeleteSubsystem req)
            : this(req as SubsystemBase)
        {
            Id = req.Id.SafeToGuid("Id");
        }

        /// <summary>
        /// Sets only Id; Type keeps the enum's default value and every other property stays null or
        /// 0.
        /// </summary>
        public ManagerDesignator(Guid id)
        {
            Id = id;
        }

        public ManagerDesignator(ManagerType type, string hostName = null, IPAddress ipAddress = null, int port = 0, Uri url = null, string datacenter = null)
        {
            Type = type;
            HostName = hostName;
            IPAddress = ipAddress;
            Port = port;
            Url = url;
            Datacenter = datacenter;
        }

        public override string ToString()
        {
            // A non-empty Id wins, so a designator built from a Manager prints only its Guid.
            if (Id.IsNotEmpty())
                return Id.ToString();

            // The output looks like "[Host=..., Type=..., URL=...]". Port is only considered when
            // a non-blank HostName is present.
            var labeled = new LabeledTSV() { Prefix = "[", ValueSeparator = "=", FieldSeparator = ", ", Suffix = "]" };
            if (HostName.IsNotBlank())
            {
                labeled.Add("Host", HostName);
                labeled.AddIfNotDefault("Port", Port);
            }
            // The address is left out when its text equals HostName, so a host given as a literal
            // IP is not printed twice.
            if (IPAddress != null && IPAddress.ToString() != HostName)
                labeled.AddIfNotNull("IPAddress", IPAddress);

            labeled.AddIfNotDefault("Type", (WebSubsystemType)Type);
            labeled.AddIfNotNull("URL", Url);
            labeled.AddIfNotBlank("Datacenter", Datacenter);
            return labeled.ToString();
        }
    }
}
