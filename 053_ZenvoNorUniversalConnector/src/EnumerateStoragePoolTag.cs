/*
 * Returns storage pool tag names, either for one disk array or for all of them, depending on
 * whether an array was given to the constructor.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// EnumerateStoragePoolTag オペレーションを表します。
    /// </summary>
    /// <remarks>
    /// ストレージタグを列挙する
    /// </remarks>
    internal class EnumerateStoragePoolTag : OperationContract<List<string>>
    {
        /// <summary>
        /// ディスクアレイ
        /// </summary>
        private const string diskArrayParamKey = "diskArray";
        
        ///<summary>
        /// 操作の実行に必要な権限を取得します。
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.OpAdmin; } }
               
        ///<summary>
        /// EnumerateStoragePoolTag オペレーションの新しいインスタンスを初期化します。
        /// </summary>
        public EnumerateStoragePoolTag(DiskArray array)
        {
            // A null array leaves the key absent, and that absence is what switches InvokeImpl to
            // the query over all tags.
            if(array != null)
                ParameterList[diskArrayParamKey] = array;
        }

        ///<summary>
        /// 操作を実行します。　eceID用
        /// </summary>
        /// <returns>
        /// ストレージプール
        /// </returns>
        protected override List<string> InvokeImpl()
        {
            // Both branches below assign the list, so the null initial value is never returned by
            // itself.
            List<string> resultList = null;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The key's presence, not its value, decides the branch, because a null array is
                // never stored.
                if (ParameterList.ContainsKey(diskArrayParamKey))
                {
                    // The stored object is cast back to DiskArray, the type the constructor put
                    // there.
                    resultList = session.GetDao<Dao.StoragePool>().EnumerateTag((DiskArray)ParameterList[diskArrayParamKey]);
                }
                else
                {
                    // This overload takes no array, so tags are not limited to one disk array.
                    resultList = session.GetDao<Dao.StoragePool>().EnumerateTag();
                }
            }
            
            // The list comes back as the DAO built it; it is not copied here.
            return resultList;
        }
    }
}
