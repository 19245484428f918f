using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using DependencySettingDao = ZenvoNor.ConfigurationManagement.Dao.DependencySetting;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 依存関係のセット情報を列挙するWCFサービスの操作(Operation)を規定するクラス。
    /// </summary>
    internal class EnumerateDependencySetting : OperationContract<IEnumerable<DependencySetting>>
    {
        ///
        /// <summary>
        /// The authority.
        /// </summary>
        ///
        protected override UserAccountType Authority
        {
            // Read-only listing is open to the Viewer role. No event entry is written, and no
            // privilege keyword is set.
            get { return UserAccountType.Viewer; }
        }

        /// <summary>
        /// Initializes a new instance of the EnumerateDependencySetting class.
        /// </summary>
        ///
        public EnumerateDependencySetting()
        {
        }

        /// <summary>
        /// The invoke impl.
        /// </summary>
        ///
        /// <returns>
        /// An IEnumerable&lt;DependencySetting&gt;
        /// </returns>
        ///
        protected override IEnumerable<DependencySetting> InvokeImpl()
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                var dao = transaction.GetDao<DependencySettingDao>();
                // The results are copied into a list before the transaction is disposed, so
                // callers never enumerate a closed transaction.
                return new List<DependencySetting>(dao.Enumerate());
            }
        }
    }
}
