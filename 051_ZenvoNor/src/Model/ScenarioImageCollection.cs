using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>
	/// Collection for ScenarioImage
	/// </summary>
	[CollectionDataContract]
	public class ScenarioImageCollection : ModelCollection<ScenarioImage>
	{
	}
}
