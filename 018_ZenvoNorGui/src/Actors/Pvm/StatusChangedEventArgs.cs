/*
 * Carries a status message text to status-change event handlers.
 */
using System;

namespace ZenvoNor.Gui.Actors.Pvm
{
	public class StatusChangedEventArgs
		: EventArgs
	{
		public string StatusMessage { get; internal set; }
	}
}
