/*
 * Keeps one process-wide set of host machine identifiers, reached through the static Instance, and
 * every access to the set is made under a lock on it.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
	public class StartingHostRegistry
	{
		private StartingHostRegistry()
		{
		}

		static StartingHostRegistry instance = new StartingHostRegistry();

		public static StartingHostRegistry Instance
		{
			get { return instance; }
		}

		HashSet<Guid> startingHosts = new HashSet<Guid>();

		/// <summary>
		/// Returns false if the Identifier is already present, so two callers cannot both register
		/// the same host.
		/// </summary>
		public bool Register(Machine host)
		{
			lock(startingHosts)
			{
				if (!startingHosts.Add(host.Identifier))
					return false;
			}

			EngineLogger.Trace1.Log("Starting host : {0}", startingHosts.Count);

			return true;
		}

		public void Unregister(Machine host)
		{
			lock(startingHosts)
			{
				if (!startingHosts.Contains(host.Identifier))
					return;
				startingHosts.Remove(host.Identifier);
			}

			EngineLogger.Trace1.Log("Starting host : {0}", startingHosts.Count);
		}

		public bool IsRegistered(Machine host)
		{
			lock(startingHosts)
			{
				return startingHosts.Contains(host.Identifier);
			}
		}
	}
}
