/*
 * Builds a detail record for each custom object returned by the XML-based enumeration. Each object
 * is handed to QueryCustomObjectDetail.QueryObjectDetail, which opens its own transaction while
 * the outer one is still open. Details that come back null are skipped.
 */
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using System.Collections.Generic;
using CustomObjectDao = ZenvoNor.ConfigurationManagement.Dao.CustomObject;

namespace ZenvoNor.UniversalConnector
{
    internal class EnumerateCustomObjectDetail : OperationContract<List<CustomObjectDetail>>
    {
        /// <summary>
        /// 获取该操作所要求的权限
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ReadOnly; }
        }

        /// <summary>
        /// 返回CustomObjectDetail对象列表
        /// </summary>
        protected override List<CustomObjectDetail> InvokeImpl()
        {
            List<CustomObjectDetail> objectList = new List<CustomObjectDetail>();
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                CustomObjectDao customObjectDao = tran.GetDao<CustomObjectDao>();

                foreach (CustomObject obj in customObjectDao.EnumerateByXML())
                {
                    // QueryObjectDetail is called directly rather than through InvokeImpl; if an
                    // object's id no longer reads back, it throws ArgumentException and no partial
                    // list is returned.
                    QueryCustomObjectDetail query = new QueryCustomObjectDetail(obj.Identifier);
                    CustomObjectDetail detail = query.QueryObjectDetail();
                    if (detail != null)
                    {
                        objectList.Add(detail);
                    }
                }
            }
            // Empty when the XML enumeration yields no objects.
            return objectList;
        }
    }
}
