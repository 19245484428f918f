using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Collection for Duplicate
	/// </summary>
	[CollectionDataContract]
	public class DuplicateCollection : ModelCollection<Duplicate>
	{
	}
}
