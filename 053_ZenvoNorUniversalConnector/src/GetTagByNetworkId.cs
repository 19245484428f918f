/*
 * Looks up a network by ID and returns the keyword string that Tag.ToKeywords builds from all tags
 * stored against that network's Identifier. The network ID travels through ParameterList and is
 * read inside one transaction. A missing network raises an ArgumentException instead of returning
 * a value.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;

    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using Dao = ZenvoNor.ConfigurationManagement.Dao;

    /// <summary>
    /// VLAN作成時に割り当てられる[2～4094]の値を返却。
    /// </summary>
    internal class GetTagByNetworkId : OperationContract<string>
    {

        private const string netwrokIdPramKey = "netrowkId";

        /// <summary>
        /// 権限。
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.SecurityAdministrator;
            }
        }

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetTagByNetworkId(Guid networkId)
        {
            // The ID is read back and cast to Guid in InvokeImpl, under the same key string.
            ParameterList[netwrokIdPramKey] = networkId;
        }
        #endregion

        /// <summary>
        /// 引数で指定した処理を実行します。
        /// </summary>
        /// <returns>戻り値</returns>
        protected override string InvokeImpl()
        {
            string tag = string.Empty;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.Network networkDao = session.GetDao<Dao.Network>();
                Dao.Tag tagDao = session.GetDao<Dao.Tag>();

                Network network = networkDao.Read((Guid)ParameterList[netwrokIdPramKey]);

                //Metadata取得
                if (network == null)
                {
                    throw new ArgumentException(String.Format(Culture, Resource.ArgumentExceptionMessageSpecifyNotFound, "network"));
                }

                // Tags are enumerated by the network's Identifier, and the conversion runs before
                // the transaction closes.
                tag = Tag.ToKeywords(tagDao.Enumerate(network.Identifier));
            }

            return tag;
        }
    }
}
