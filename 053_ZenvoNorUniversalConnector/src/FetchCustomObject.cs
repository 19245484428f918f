/*
 * Returns the custom objects whose name matches any name in the spec, compared case-insensitively
 * under the current culture. All objects are first read through the full enumeration in one
 * transaction. A null spec, or a null or empty name list, returns every object. The filtered
 * sequence is turned into an array before the transaction closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using CustomObjectDao = ZenvoNor.ConfigurationManagement.Dao.CustomObject;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 根据名称查询CustomObject信息
    /// </summary>
    internal class FetchCustomObject : OperationContract<CustomObject[]>
    {
        private readonly FetchCustomObjectSpec Spec;

        /// <summary>
        /// 查询操作类
        /// </summary>
        /// <param name="spec">传入的查询条件</param>
        public FetchCustomObject(FetchCustomObjectSpec spec)
        {
            Spec = spec;
        }

        /// <summary>
        /// 用户种类
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ReadOnly; }
        }

        /// <summary>
        /// 处理查询操作
        /// </summary>
        /// <returns>返回CustomObject信息列表</returns>
        protected override CustomObject[] InvokeImpl()
        {
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                CustomObjectDao dao = tran.GetDao<CustomObjectDao>();

                IEnumerable<CustomObject> customObjects = FilterObject(dao.Enumerate(), Spec);
                // ToArray runs the deferred Where filter here, while the transaction is still
                // open.
                return customObjects.ToArray();
            }
        }

        /// <summary>
        /// 筛选符合查询条件的节点
        /// </summary>
        /// <param name="objects">所有的节点信息列表</param>
        /// <param name="query">查询条件</param>
        /// <returns>返回符合查询条件的节点信息列表</returns>
        private IEnumerable<CustomObject> FilterObject(
            IEnumerable<CustomObject> objects, FetchCustomObjectSpec query)
        {
            var ret = objects;
            // The filter reads the Spec field; InvokeImpl passes that same field as query, so the
            // two are the same object.
            if (Spec == null) { return ret; }
            // A null or zero-length Names array means no name filter; for example, Names = {}
            // returns all objects.
            if (Spec.Names != null && Spec.Names.Length != 0)
            {
                // An object is kept if any name matches; for example, Names {"pump","Valve"} keeps
                // objects named "PUMP" and "valve" and drops "Pumps".
                ret = ret.Where(o => Spec.Names.Any(n => IsSameName(n, o)));
            }

            return ret;
        }

        /// <summary>
        /// 判断名称是否相等
        /// </summary>
        /// <param name="objectName">目标节点名称</param>
        /// <param name="model">数据交换类</param>
        /// <returns>true:一致，false：不一致</returns>
        private bool IsSameName(string objectName, CustomObject model)
        {
            return string.Equals(objectName, model.Name, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
