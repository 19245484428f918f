/*
 * Carries the previous and current connection state for one state change.
 */
using System;
using ZenvoNor.Gui.Models;

namespace ZenvoNor.Gui.Helper
{
	public class ConnectionStateChangedEventArgs
		: EventArgs
	{
		public ConnectionState Previous { get; internal set; }
		public ConnectionState Current { get; internal set; }
	}
}
