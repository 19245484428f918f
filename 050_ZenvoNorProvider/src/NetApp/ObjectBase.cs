/*
 * Holds an ONTAP session for provider objects and forwards requests through it, throwing when no
 * session is set.
 */
using System;
using ZenvoNor.Model;
using NetApp.Manage;

namespace ZenvoNor.Provider.NetApp
{
	abstract class ObjectBase
	{
		protected ONTAP session;

		public NaElement Invoke(NaElement input)
		{
			if (session == null)
			{
				throw new NullReferenceException("ONTAP Session is null.");
			}
			return session.Invoke(input);
		}
	}
}
