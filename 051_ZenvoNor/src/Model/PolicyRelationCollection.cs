using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Collection for PolicyRelation
	/// </summary>
	[CollectionDataContract]
	public class PolicyRelationCollection : ModelCollection<PolicyRelation>
	{
	}
}
