/*
 * Holds the factory for this version's disk volume response. The DiskVolume alias makes the name
 * mean the Responses.v20130406 type, whatever the imported namespaces hold.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Models.Common.v20130406;
using ZenvoNor.WebConnector.Models.Responses.v20130406;
using DiskVolume = ZenvoNor.WebConnector.Models.Responses.v20130406.DiskVolume;



namespace ZenvoNor.WebConnector.Logics.Impl.v20130406
{
	/// <summary>
	/// /volumes/{path} に使用するビジネスロジック
	/// </summary>
	internal class DiskVolumeLogic : LogicBase, ILogic
	{
		/// <summary>
		/// DiskVolumeを生成する
		/// </summary>
		/// <returns></returns>
		internal virtual DiskVolume CreateDiskVolume()
		{
			return new DiskVolume();
		}
	}
}
