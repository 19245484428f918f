/*
 * Holds masking and mapping capability flags and limits, each filled from the CIM property
 * definitions for this class.
 */
using ZenvoNor.WBEM;
using ZenvoNor.WBEM.Storage;

namespace ZenvoNor.Provider.Smis
{
	internal class ProtocolControllerMaskingCapabilitiesObj : SMISObjectBase
	{
		public const string CIM_NAME = "CIM_ProtocolControllerMaskingCapabilities";
		public override string CIM_CLASS_NAME { get { return CIM_NAME; } }

		public string ElementName;
		public string ValidHardwareIdTypes;
		public int PortsPerView;
		public bool ClientSelectableDeviceNumbers;
		public bool OneHardwareIDPerView;
		public bool PrivilegeDeniedSupported;
		public bool UniqueUnitNumbersPerPort;
		public int MaximumMapCount;
		public bool ExposePathsWithNameAndHostTypeSupported;

		/// <summary>
		/// These four are nullable, so SetValue resets them to null when their definition gives no
		/// source, rather than leaving false.
		/// </summary>
		public bool? SPCAllowsNoLUs = null;
		public bool? SPCAllowsNoTargets = null;
		public bool? SPCAllowsNoInitiators = null;
		public bool? SPCSupportsDefaultViews = null;
	}
}
