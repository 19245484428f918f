/*
 * Maps a universal-connector datastore record onto the API's DatastoreDetail by copying its
 * datastore's name, size and usage and converting its tag. The object comes from the virtual
 * CreateDatastoreDetail, so a subclass can return a richer type that this same mapping fills
 * before the subclass adds its own fields.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.WebConnector.Models.Common.v20121020;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.Model;


namespace ZenvoNor.WebConnector.Logics.Impl.v20121020
{
	/// <summary>
	/// /datastores/{path}に使用するビジネスロジック
	/// </summary>
	internal class DatastoreDetailLogic : LogicBase, ILogic
	{
		/// <summary>
		/// DatastoreDetailをCMDBモデルから生成する
		/// </summary>
		/// <param name="datastore"></param>
		/// <returns></returns>
		public virtual DatastoreDetail CreateDetastoreDetailFromCmdbModel( UniversalConnector.DatastoreDetail datastore )
		{
			// Built through the overridable factory, so the v20131013 subclass can safely cast the
			// result back to its own type.
			var d = CreateDatastoreDetail();

			d.Name = datastore.Datastore.Name;
			d.Size = datastore.Datastore.Size;
			d.Usage = datastore.Datastore.Usage;
			d.Tags = datastore.Tag.ToTagCollection();

			return d;
		}

		/// <summary>
		/// DatastoreDetailを生成する
		/// </summary>
		/// <returns></returns>
		internal virtual DatastoreDetail CreateDatastoreDetail()
		{
			return new DatastoreDetail();
		}
	}
}
