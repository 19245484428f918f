/*
 * Two read-only operations list the custom properties attached to one target id, each inside a
 * single transaction. The first looks up the target's element type. When the target is a manager,
 * it asks only for Manager-type properties; otherwise it takes all properties of the target. The
 * second filters by a property type passed in at construction.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using CustomPropertyDao = ZenvoNor.ConfigurationManagement.Dao.CustomProperty;
using ZenvoNor.ConfigurationManagement;
using System.Resources;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 遍历指定设备的自定义属性列表
    /// </summary>
    internal class EnumerateCustomProperty : OperationContract<List<CustomProperty>>
    {
        /// <summary>
        /// 获取能执行操作的用户类型
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ReadOnly; }
        }

        #region -- Local data fields -- 

        /// <summary>
        /// Holds Guid.Empty until the constructor assigns the caller's id.
        /// </summary>
        private Guid targetId = Guid.Empty;
        #endregion

        /// <summary>
        /// 查询属性信息
        /// </summary>
        /// <param name="targetId">设备的Id,为manager时只查询manager类型的属性信息</param>
        public EnumerateCustomProperty(Guid targetId)
        {
            this.targetId = targetId;
        }

        /// <summary>主操作</summary>
        protected override List<CustomProperty> InvokeImpl()
        {
            // Resolved before the transaction opens; the result decides which EnumerateByTarget
            // overload is called.
            ElementType type = RoleUtility.GetElementTypeByResourceId(targetId);

            List<CustomProperty> lst = new List<CustomProperty>();
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                CustomPropertyDao propertyDao = tran.GetDao<CustomPropertyDao>();
                // Manager targets are limited to CustomPropertyType.Manager, while every other
                // element type uses the unfiltered overload.
                if (type == ElementType.Manager)
                {
                    lst.AddRange(propertyDao.EnumerateByTarget(targetId, CustomPropertyType.Manager));
                }
                else
                {
                    lst.AddRange(propertyDao.EnumerateByTarget(targetId));
                }
            }
            // A new list, filled from the DAO results before the transaction is disposed.
            return lst;
        }
    }

    /// <summary>
    /// 根据属性类型,遍历指定设备的自定义属性列表
    /// </summary>
    internal class EnumerateCustomPropertyByType : OperationContract<List<CustomProperty>>
    {
        /// <summary>
        /// Set once in the constructor and passed unchanged to the DAO.
        /// </summary>
        private CustomPropertyType type;

        /// <summary>
        /// 获取能执行操作的用户类型
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ReadOnly; }
        }

        #region -- Local data fields -- 

        private Guid targetId = Guid.Empty;
        #endregion

        /// <summary>
        /// 查询属性信息
        /// </summary>
        /// <param name="targetId">设备的Id</param>
        /// <param name="type">属性类型</param>
        public EnumerateCustomPropertyByType(Guid targetId, CustomPropertyType type)
        {
            this.targetId = targetId;
            this.type = type;
        }

        /// <summary>主操作</summary>
        protected override List<CustomProperty> InvokeImpl()
        {
            List<CustomProperty> lst = new List<CustomProperty>();
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {

                CustomPropertyDao propertyDao = tran.GetDao<CustomPropertyDao>();
                // Unlike EnumerateCustomProperty, no element-type lookup is made; the caller's
                // type is used even for manager targets.
                lst.AddRange(propertyDao.EnumerateByTarget(targetId, type));
            }
            return lst;
        }
    }
}
