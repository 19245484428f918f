namespace ZenvoNor.WebConnector.Base.ModelExtensions
{
    public static partial class ModelExtensions
    {
        /// <summary>
        /// CMDBのモデルをコネクタのモデルとして返します。CMDB and connector share the ZenvoNor.Model
        /// classes in this build, so the model is handed on as it is.
        /// </summary>
        public static T ToUcModel<T>(this T model) where T : class
        {
            return model;
        }

        /// <summary>
        /// コネクタのモデルをCMDBのモデルとして返します (the same model, see ToUcModel).
        /// </summary>
        public static T ToCmdbModel<T>(this T model) where T : class
        {
            return model;
        }
    }
}
