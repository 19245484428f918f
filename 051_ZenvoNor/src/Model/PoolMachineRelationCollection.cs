using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Model collection of PoolMachineRelation
	/// </summary>
	[CollectionDataContract]
	public class PoolMachineRelationCollection : ModelCollection<PoolMachineRelation>
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public PoolMachineRelationCollection()
		{
		}

		#endregion
	}
}
