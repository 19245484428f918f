using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Collection for Scenario
	/// </summary>
	[CollectionDataContract]
	public class ScenarioCollection : ModelCollection<Scenario>
	{
	}
}
