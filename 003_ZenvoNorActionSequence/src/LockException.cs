/*
 * Serializable exception that adds a settable Wait flag; neither constructor sets it, so it starts
 * false.
 */
using System;

namespace ZenvoNor.ActionSequence
{

	[Serializable()]
	public class LockException : Exception
	{
		private bool wait;
		public bool Wait
		{
			get
			{
				return wait;
			}
			set
			{
				wait = value;
			}
		}

		public LockException():base()
		{
		}

		public LockException(string message):base(message)
		{
		}
	}
}
