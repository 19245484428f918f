/*
 * Holds a SCSI protocol endpoint's name and connection type, as reached from NetworkPortObj.
 */
using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;

namespace ZenvoNor.Provider.Smis
{
	internal class SCSIProtocolEndpointObj : SMISObjectBase
	{
		public const string CIM_NAME = "CIM_SCSIProtocolEndpoint";
		public override string CIM_CLASS_NAME { get { return CIM_NAME; } }

		public int ConnectionType;
		public string Name;
	}
}
