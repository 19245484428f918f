/*
 * Carries whether a request finished successfully to completion event handlers.
 */
using System;

namespace ZenvoNor.Gui.Actors.Pvm
{
	public class RequestCompletedEventArgs
		: EventArgs
	{
		public bool Success { get; internal set; }
	}
}
