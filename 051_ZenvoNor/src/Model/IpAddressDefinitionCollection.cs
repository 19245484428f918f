using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Collection for IpAddressDefinition
	/// </summary>
	[CollectionDataContract]
	public class IpAddressDefinitionCollection : ModelCollection<IpAddressDefinition>
	{
	}
}
