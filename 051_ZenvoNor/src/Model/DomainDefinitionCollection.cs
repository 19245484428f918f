using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Collection for DomainDefinition
	/// </summary>
	[CollectionDataContract]
	public class DomainDefinitionCollection : ModelCollection<DomainDefinition>
	{
	}
}
