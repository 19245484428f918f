using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Collection for GroupRelation
	/// </summary>
	[CollectionDataContract]
	public class GroupRelationCollection : ModelCollection<GroupRelation>
	{
	}
}
