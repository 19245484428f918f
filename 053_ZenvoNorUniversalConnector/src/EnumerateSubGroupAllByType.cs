/*
 * Lists the subgroups of a given type below a parent group, returning each one as a
 * ServerGroupDetail with its slash-delimited full path. The parent id is passed through
 * ParameterList and the type through a field. One read transaction covers the parent lookup, the
 * subgroup enumeration and every path lookup.
 */
using System;
using System.Collections.Generic;
using C = ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

using ZenvoNor.Model;
namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 下位のサブグループを列挙するクラス
    /// </summary>
    internal class EnumerateSubGroupAllByType : OperationContract<IEnumerable<ServerGroupDetail>>
    {
        private const string KEY_CATEGORY = "categoryIdentifier";

        private ServerGroupType type;

        #region プロパティ

        /// <summary>
        /// 操作を行うために必要な権限を取得する
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="categoryIdentifier"></param>
        /// <param name="type"></param>
        public EnumerateSubGroupAllByType(Guid categoryIdentifier, ServerGroupType type)
        {
            ParameterList[KEY_CATEGORY] = categoryIdentifier;
            this.type = type;
        }

        #endregion Constructor

        #region InvokeImpl
        /// <summary>
        /// 下位のグループを列挙する
        /// </summary>
        /// <returns>下位のグループ一覧</returns>
        protected override IEnumerable<ServerGroupDetail> InvokeImpl()
        {
            Guid groupId = (Guid)ParameterList[KEY_CATEGORY];
            List<ServerGroupDetail> list = new List<ServerGroupDetail>();

            using (C.Transaction t = C.Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();

                // The parent must exist; an unknown id throws instead of producing an empty list.
                ZenvoNor.Model.ServerGroup group = dao.Read(groupId);
                if (group == null)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageTargetNotFound);
                }

                // The search below the parent and the type filter are done by
                // EnumerateSubGroupAll; this loop only converts each result.
                foreach (ZenvoNor.Model.ServerGroup child in dao.EnumerateSubGroupAll(group, type))
                {
                    ServerGroupDetail converted = new ServerGroupDetail();
                    // Copy takes the child's values into the detail object, then FullPath is added
                    // from the DAO using slash delimiters and false as the last argument, where
                    // NotifyGroupTreeToDPM passes true.
                    converted.Copy(child);
                    converted.FullPath = dao.GetFullPath(child, PathDelimiter.Slash, false);
                    list.Add(converted);
                }
            }
            return list;
        }
        #endregion InvokeImpl
    }
}
