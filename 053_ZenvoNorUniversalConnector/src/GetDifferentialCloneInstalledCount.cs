/*
 * Counts how many machines were installed from a given scenario image. The constructor stores the
 * image ID in the parameter list. InvokeImpl reads it back, loads the image in a transaction and
 * asks the machine DAO for its installed count.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using System;
using System.Globalization;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
#pragma warning disable 618
    internal class GetDifferentialCloneInstalledCount : OperationContract<int>
#pragma warning restore 618
    {
        /// <summary>
        /// Gets the authority.
        /// </summary>
        /// <value>The authority.</value>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// シナリオイメージIDパラメータキー
        /// </summary>
        private const string scenarioImageIdParamKey = "scenarioImageId";

        /// <summary>
        /// Initializes a new instance of the GetDifferentialCloneInstalledCount class.
        /// </summary>
        /// <param name="scenarioImageId">scenarioImageId</param>
        public GetDifferentialCloneInstalledCount(Guid scenarioImageId)
        {
            this.ParameterList[scenarioImageIdParamKey] = scenarioImageId;
        }

        /// <summary>
        /// オペレーションコントラクトの実行処理。
        /// イメージからインストールされたマシンの数を取得して返します。
        /// </summary>
        /// <returns>インストール数</returns>
        protected override int InvokeImpl()
        {
            // Read back from the parameter list rather than a field, so the value written in the
            // constructor is the one used.
            Guid scenarioImageId = (Guid)this.ParameterList[scenarioImageIdParamKey];

            int diffCount = 0;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machinedao = tran.GetDao<Dao.Machine>();
                Dao.ScenarioImage imagedao = tran.GetDao<Dao.ScenarioImage>();
                Model.ScenarioImage image = imagedao.Read(scenarioImageId);
                // An unknown image ID throws an ArgumentException naming "Image" instead of
                // returning a count.
                if (image == null)
                {
                    throw new ArgumentException(
                        string.Format(
                        CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessageSpecifyNotFound,
                        "Image"));
                }
                // The count is taken inside the transaction and returned after the transaction is
                // disposed.
                diffCount = machinedao.GetInstalledCount(image);
            }

            return diffCount;
        }
    }
}
