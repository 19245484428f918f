using System;
using System.Reflection;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
namespace ZenvoNor.Provider.Storage
{
	/// <summary>
	/// Provider for Storage
	/// </summary>
	[Core.Module("StorageProvider", RequiredLicenses = OptionLicenses.StorageAreaNetwork)]
	public class StorageProvider : ManagerlessProviderBase, ISetHbaFactory, IReleaseHbaFactory, IOperationFactory
	{
		#region Methods
		/// <summary>
		/// Setting to HBA
		/// </summary>
		/// <param name="parts">HBA's Parts Object</param>
		/// <param name="diskController">A Related DiskController Object</param>
		/// <returns>The Operation Object</returns>
		public ISetHba SetHba(Parts parts, DiskController diskController)
		{
			// Only builds the operation object. The database work is in SetHba.Worker.
			return new SetHba(parts, diskController);
		}
		
		/// <summary>
		/// Releasing from HBA
		/// </summary>
		/// <param name="parts">HBA's Parts Object</param>
		/// <param name="diskController">A Related DiskController Object</param>
		/// <returns>The Operation Object</returns>
		public IReleaseHba ReleaseHba(Parts parts, DiskController diskController)
		{
			// Only builds the operation object. The arguments are passed through unchecked.
			return new ReleaseHba(parts, diskController);
		}
		#endregion
	}
}
