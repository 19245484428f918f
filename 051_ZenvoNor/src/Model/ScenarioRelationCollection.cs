using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Model collection of ScenarioRelation
	/// </summary>
	[CollectionDataContract]
	public class ScenarioRelationCollection : ModelCollection<ScenarioRelation>
	{ }
}
