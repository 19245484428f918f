using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Collection for VirtualNetworkDefinition
	/// </summary>
	[CollectionDataContract]
	public class VirtualNetworkDefinitionCollection : ModelCollection<VirtualNetworkDefinition>
	{
	}
}
