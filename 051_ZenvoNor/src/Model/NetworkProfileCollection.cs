/*
 * Declares a serializable list of NetworkProfile items that adds nothing to its ModelCollection
 * base beyond its collection data contract.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	///<summary>
	///1つまたは複数のネットワークプロファイルリソースに関する情報を表現するリストクラスです。
	///NetworkProfileクラスの直列化が可能なCollectionです。
	///</summary>
    [CollectionDataContract]
	public class NetworkProfileCollection : ModelCollection<NetworkProfile>
    {
    	public NetworkProfileCollection() : base()
        {
        }

    }
}
