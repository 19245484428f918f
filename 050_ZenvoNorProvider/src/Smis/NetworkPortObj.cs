/*
 * Represents a network port that can list its SCSI protocol endpoints. The endpoints are found
 * through the client's PortImpl element relation, starting from this port's stored Instance rather
 * than an associators query.
 */
using System.Collections.Generic;
using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;

namespace ZenvoNor.Provider.Smis
{
    using ElementType = ZenvoNor.WBEM.Storage.ElementType;
	internal class NetworkPortObj : SMISObjectBase
	{
		public const string CIM_NAME = "CIM_NetworkPort";
		public override string CIM_CLASS_NAME { get { return CIM_NAME; } }

		public string DeviceID;
		public string PermanentAddress;

		public IEnumerable<SCSIProtocolEndpointObj> EnumerateSCSIProtocolEndpoint()
		{
			ElementList elements = this.Client.CimRelation.GetElement(ElementType.PortImpl);
			return this.AssociatorsOf<SCSIProtocolEndpointObj>("CIM_SCSIProtocolEndpoint", elements);
		}
	}
}
