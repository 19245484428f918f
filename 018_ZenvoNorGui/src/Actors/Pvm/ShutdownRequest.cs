/*
 * Shutdown marker request: IsShutdownRequest is true and Send does nothing, so no logon happens.
 */
namespace ZenvoNor.Gui.Actors.Pvm
{
	public class ShutdownRequest : PvmRequestBase
	{
		public override bool IsShutdownRequest
		{
			get
			{
				return true;
			}
		}

		public ShutdownRequest(PvmServiceActor actor)
			: base(actor)
		{
		}

		public override void Send()
		{
			// NOP
		}
	}
}
