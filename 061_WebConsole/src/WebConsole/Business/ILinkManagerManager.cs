/*
 * Declares management of linked managers by Guid: listing (all, by ManagerType, failed), lookup,
 * create, update with a password flag, delete, and collection. Mutating and collect calls return
 * strings.
 */
using System;
using ZenvoNor;
using ZenvoNor.Model;

namespace WebConsole.Business
{
	public interface ILinkManagerManager
	{
		ZenvoNor.Model.ManagerCollection EnumerateManager();
		string DeleteManager(Guid managerIdentifier);
		/// <summary>
		/// Create and update take the Manager object and its Guid as separate arguments.
		/// </summary>
		string CreateManager(ZenvoNor.Model.Manager manager, Guid managerIdentifier);
		string UpdateManager(ZenvoNor.Model.Manager manager, Guid managerIdentifier, bool updatePassword);
		ZenvoNor.Model.ManagerCollection EnumerateManagerByType(ManagerType managerType);
		ZenvoNor.Model.Manager QueryManager(Guid managerIdentifier);
		ZenvoNor.Model.Manager[] EnumerateFailureManager();
		string CollectAll();
		/// <summary>
		/// Pairs with CollectAll: this one restricts collection to the given manager ids.
		/// </summary>
		string CollectManager(Guid[] managerIdentifierList);
	}
}
