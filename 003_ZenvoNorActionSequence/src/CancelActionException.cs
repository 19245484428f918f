/*
 * Serializable exception type with only the parameterless and message base constructors, adding no
 * state.
 */
using System;

namespace ZenvoNor.ActionSequence
{
	/// <summary>
	/// CancelActionException の概要の説明です。
	/// </summary>
	[Serializable()]
	public class CancelActionException:Exception
	{
		public CancelActionException():base()
		{
		}

		public CancelActionException(string message):base(message)
		{
		}
	}
	
}
