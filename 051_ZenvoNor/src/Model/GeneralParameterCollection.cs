using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace ZenvoNor.Model
{
	/// <summary>
	/// 汎用パラメータ定義モデルのコレクションクラス
	/// </summary>
	[CollectionDataContract]
	public class GeneralParameterCollection : ModelCollection<GeneralParameter>
	{
	}
}
