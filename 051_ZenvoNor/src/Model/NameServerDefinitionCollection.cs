using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Collection for NameServerDefinition
	/// </summary>
	[CollectionDataContract]
	public class NameServerDefinitionCollection : ModelCollection<NameServerDefinition>
	{
	}
}
