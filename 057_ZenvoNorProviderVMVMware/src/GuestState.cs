/*
 * Holds three guest run-state names as mutable static string fields.
 */
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	public class GuestState
	{
		public static string running = "running";
		public static string notRunning = "notRunning";
		public static string unknown = "unknown";
	}
}
