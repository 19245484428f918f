/*
 * Extends the v20121020 datastore mapping by adding a full Path. The path is built from the
 * datastore's name and VMServerVirtualViewPath, which this class only reads, so a caller must set
 * it before mapping.
 */
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Common.v20131013;

namespace ZenvoNor.WebConnector.Logics.Impl.v20131013
{
	/// <summary>
	/// /datastores/{path}に使用するビジネスロジック
	/// </summary>
	internal class DatastoreDetailLogic : v20121020.DatastoreDetailLogic
	{
		/// <summary>
		/// The VM server's virtual view path, used as the prefix of each datastore path.
		/// </summary>
		public string VMServerVirtualViewPath { get; set; }

		/// <summary>
		/// DatastoreDetailをCMDBモデルから生成する
		/// </summary>
		/// <param name="datastore"></param>
		/// <returns></returns>
		public override Models.Common.v20121020.DatastoreDetail CreateDetastoreDetailFromCmdbModel( UniversalConnector.DatastoreDetail datastore )
		{
			IDatastoreLogic DsLogic = LogicFactory.Get<IDatastoreLogic>();

			Models.Common.v20121020.DatastoreDetail ret = base.CreateDetastoreDetailFromCmdbModel( datastore );
			// Safe because the overridden CreateDatastoreDetail below is what the base method used
			// to create ret.
			DatastoreDetail dsDetail = (DatastoreDetail)ret;

			dsDetail.Path = DsLogic.GetDatastoreFullPath( VMServerVirtualViewPath, datastore.Datastore.Name );

			return ret;
		}

		/// <summary>
		/// DatastoreDetailを生成する
		/// </summary>
		/// <returns></returns>
		internal override Models.Common.v20121020.DatastoreDetail CreateDatastoreDetail()
		{
			return new DatastoreDetail();
		}
	}
}
