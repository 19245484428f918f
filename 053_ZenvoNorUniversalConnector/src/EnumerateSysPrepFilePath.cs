using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.DataAccess;

namespace ZenvoNor.UniversalConnector
{
    /// <summary> そのドメイン・配備先機器で使用可能なような、SysPrepファイルリスト </summary>
    class EnumerateSysPrepFilePath : OperationContract<IEnumerable<string>>
    {
        protected override UserAccountType Authority { get { return UserAccountType.LimitedReadWrite; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EnumerateSysPrepFilePath(ElementType type, Guid targetId)
        {
            this.type = type;
            this.targetId = targetId;
        }

        //パラメータ
        private Guid targetId;
        private ElementType type;

        /// <summary>
        /// パラーメタ検証
        /// </summary>
        protected override void ValidateParameter()
        {
            // Only a host or a group can own private sysprep files (their tenant's, which
            // ProfileUtility finds for these two; the shell and the console send a host as
            // ServerDefinition); any other element type is rejected before the query runs.
            if (!(type == ElementType.ServerDefinition || type == ElementType.ServerGroup))
            {
                throw new ArgumentException(String.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "targetType"));
            }
        }

        protected override IEnumerable<string> InvokeImpl()
        {
            List<string> result = new List<string>();

            try
            {
                // Public files are always listed and come first, whatever the target.
                foreach (KeyValuePair<string, string> item in ProfileUtility.EnumeratePublicSysprepFile())
                {
                    result.Add(item.Key);
                }

                // An empty target id asks for the public files only.
                if (targetId == Guid.Empty)
                {
                    return result;
                }

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    foreach (KeyValuePair<string, string> item in ProfileUtility.EnumeratePrivateSysprepFile(transaction, this.type, this.targetId))
                    {
                        // A private file whose name matches one already listed is skipped, so each
                        // name appears only once.
                        if (!result.Contains(item.Key))
                        {
                            result.Add(item.Key);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                //例外は握りつぶす。
                Logger.DebugLogging(DLevel.ERROR, "Can not read sysprep files : " + ex.Message);
            }

            return result;
        }
    }
}
