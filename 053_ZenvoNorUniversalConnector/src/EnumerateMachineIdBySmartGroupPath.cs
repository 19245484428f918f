using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// <para>Implements the behavior of Enumerating Machine Ids from the Specified SmartGroupPath.</para>
    /// </summary>
    class EnumerateMachineIdBySmartGroupPath :
        OperationContract<IEnumerable<Guid>>
    {
        private const string groupPathParamKey = "groupPath";
        private const string smartGroupPathParamKey = "smartGroupPath";

        /// <summary>
        /// <para>Get the authority to perform this operation contract.</para>
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ApplicationManager; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public EnumerateMachineIdBySmartGroupPath(string groupPath, string smartGroupPath)
            : base()
        {
            // Both paths are passed through unchanged; how they are interpreted, including null or
            // empty values, is decided by SmartGroupUtility.
            this.ParameterList[groupPathParamKey] = groupPath;
            this.ParameterList[smartGroupPathParamKey] = smartGroupPath;
        }

        /// <summary>
        /// <para>Actual behavior of the operation contract.</para>
        /// </summary>
        protected override IEnumerable<Guid> InvokeImpl()
        {
            List<Guid> list = null;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                // The list is copied while the transaction is still open, so the results do not
                // depend on the session after it is disposed.
                list = new List<Guid>(SmartGroupUtility.CollectMachineIdBySmartGroupPath(session, (string)ParameterList[groupPathParamKey], (string)ParameterList[smartGroupPathParamKey]));
            }

            return list;
        }
    }
}
