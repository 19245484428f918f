using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	/// <summary>配置ファイルパーミッションのリスト操作</summary>
	[CollectionDataContract]
	public class DeployFilePermissionCollection : ModelCollection<DeployFilePermission>
	{
	}
}
