/*
 * Returns storage pool tag summaries for one disk array, or for all arrays. For all arrays, each
 * summary is also given the disk arrays that use its tag. The disk array choice passes from the
 * constructor through ParameterList, and all reads share one transaction.
 */
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// EnumerateStoragePoolTagSummary オペレーションを表します。
    /// </summary>
    /// <remarks>
    /// ストレージタグを列挙する
    /// </remarks>
    internal class EnumerateStoragePoolTagSummary : OperationContract<List<StoragePoolTagSummary>>
    {
        /// <summary>
        /// ディスクアレイ
        /// </summary>
        private const string diskArrayParamKey = "diskArray";

        /// <summary>
        /// 操作の実行に必要な権限を取得します。
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.OpAdmin; } }

        /// <summary>
        /// EnumerateStoragePoolTagSummary オペレーションの新しいインスタンスを初期化します。
        /// </summary>
        public EnumerateStoragePoolTagSummary(DiskArray array)
        {
            // As in the tag listing, a null array leaves the key absent and selects the query over
            // all arrays.
            if(array != null)
                ParameterList[diskArrayParamKey] = array;
        }

        /// <summary>
        /// 操作を実行します。　eceID用
        /// </summary>
        /// <returns>
        /// ストレージプール
        /// </returns>
        protected override List<StoragePoolTagSummary> InvokeImpl()
        {
            List<StoragePoolTagSummary> resultList = null;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                //ディスクアレイ指定がない場合
                if (!ParameterList.ContainsKey(diskArrayParamKey))
                {
                    // Summaries are read first; the disk arrays for each tag are attached
                    // afterwards, matched by tag name.
                    resultList = session.GetDao<Dao.StoragePoolTagSummary>().Enumerate();

                    // The result maps tag names to the disk arrays that carry that tag, and is
                    // looked up by each summary's TagName.
                    var diskArrayWithStoragePoolTag = session.GetDao<Dao.DiskArray>().EnumerateWithStoragePoolTag();

                    foreach (var tag in resultList)
                    {
                        if (diskArrayWithStoragePoolTag.ContainsKey(tag.TagName))
                        {
                            // The arrays are appended to the list the summary already holds rather
                            // than replacing it.
                            tag.DiskArrayList.AddRange(diskArrayWithStoragePoolTag[tag.TagName]);
                        }
                        else
                        {
                            // A tag with no array entry gets a fresh empty list, so callers can
                            // enumerate DiskArrayList without a null check.
                            tag.DiskArrayList = new List<DiskArray>();
                        }
                    }
                }
                else
                {
                    //ディスクアレイ指定がある場合
                    resultList = session.GetDao<Dao.StoragePoolTagSummary>().Enumerate((DiskArray)ParameterList[diskArrayParamKey]);
                }
            }
            // In the single-array branch, DiskArrayList is left as the DAO returned it and is not
            // filled in here.
            return resultList;
        }
    }
}
