/*
 * Counts, for one directory-disk software, how many machines have each of its images deployed. The
 * constructor stores the software id in ParameterList, and InvokeImpl reads it back inside one
 * CMDB transaction and checks the scenario. It then takes per-image counts from the machine DAO
 * and pairs them with every image the image DAO lists for that scenario, so images with no
 * deployments still appear with zero.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>イメージ配備情報クラスです。</summary>

    class EnumerateScenarioImageOfTemplate : OperationContract<Dictionary<ScenarioImage, Int32>>
    {
        protected override UserAccountType Authority { get { return UserAccountType.LimitedReadWrite; } }

        public EnumerateScenarioImageOfTemplate(Guid softwareId)
        {
            ParameterList[softwareIdParamKey] = softwareId;
        }

        private const String softwareIdParamKey = "softwareId";

        /// <summary>イメージ毎の配備数を取得する。</summary>
        protected override Dictionary<ScenarioImage, Int32> InvokeImpl()
        {
            // The cast relies on the constructor having stored a Guid under this key.
            Guid softwareId = (Guid)ParameterList[softwareIdParamKey];
            var result = new Dictionary<ScenarioImage, Int32>();

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao = transaction.GetDao<Dao.Machine>();
                Dao.ScenarioImage scenarioImageDao = transaction.GetDao<Dao.ScenarioImage>();
                Dao.Scenario scenarioDao = transaction.GetDao<Dao.Scenario>();

                Model.Scenario sceanrio = scenarioDao.Read(softwareId);
                if (sceanrio == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageSoftwareNotFound));
                }

                // A flag test: the scenario's Type must contain the DirectoryDisk bit, and other
                // bits may also be set; a scenario without it is rejected with its name in the
                // message.
                if ((sceanrio.Type & ScenarioType.DirectoryDisk) != ScenarioType.DirectoryDisk)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotUsed, sceanrio.Name));
                }

                //配備数を集計
                Dictionary<Guid, int> installedIdAndCount = machineDao.EnumerateInstalledInfo(sceanrio);

                //各イメージ毎に値を作成
                foreach (ScenarioImage img in scenarioImageDao.Enumerate(sceanrio))
                {
                    int count = 0;
                    // Images missing from the count map get 0; e.g. images I1 and I2 with counts
                    // {I1: 3} give {I1: 3, I2: 0}.
                    if (!installedIdAndCount.TryGetValue(img.Identifier, out count))
                    {
                        count = 0;
                    }
                    // Add throws if the enumeration yields an image equal to one already added.
                    result.Add(img, count);
                }
            }
            return result;
        }
    }
}
