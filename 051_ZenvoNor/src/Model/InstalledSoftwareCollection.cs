using System.Runtime.Serialization;

namespace ZenvoNor.Model {
	/// <summary>
	/// インストールソフトウェアのコレクション
	/// </summary>
	[CollectionDataContract]
	public class InstalledSoftwareCollection : ModelCollection<InstalledSoftware> { }
}
