/*
 * Builds a map from every stored resource pool to the monitoring profile named in the
 * resource-pool registry settings. The base class reads those registry settings when the operation
 * is constructed. The constructor stores the manager names in ParameterList, and InvokeImpl reads
 * them back. InvokeImpl returns an empty map unless the feature is enabled and the configured
 * server IP appears among the given manager names. Otherwise it opens one CMDB transaction, looks
 * up the profile by name and pairs that profile with each pool the DAO enumerates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ModelDao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// リソースプールのシステムモニタリング監視プロファイルを取得する処理
    /// </summary>
    internal class EnumerateMonitoringResourcePool
        : ResourcePoolMonitoringOperation<Dictionary<ResourcePoolCompound, MonitoringProfile>>
    {
        /// <summary>
        /// CallTcpServer実行時のパラメタのキー
        /// </summary>
        private const string KEY_MANAGERNAME_LIST = "managerNameList";

        /// <summary>
        /// コンストラクタ - CallTcpServerの実行
        /// </summary>
        /// <param name="managerNameList">環境に登録されているシステムモニタリングマネージャ名一覧</param>
        public EnumerateMonitoringResourcePool(string[] managerNameList)
            : base()
        {
            // The array is kept under this key so that InvokeImpl, which takes no arguments, can
            // read it back. InvokeImpl casts it back to string[], so storing any other type here
            // would fail at that cast.
            ParameterList[EnumerateMonitoringResourcePool.KEY_MANAGERNAME_LIST]
                = managerNameList;
        }

        /// <summary>
        /// リソースプールのシステムモニタリング監視プロファイルを取得
        /// </summary>
        /// <returns>
        /// <para>
        /// リソースプールと、システムモニタリングに登録するリソースプールに
        /// 対応するための監視プロファイルの組み合わせ一覧
        /// </para>
        /// <para>
        /// 戻り値はキーにリソースプール情報、値に監視プロファイルの情報を持つ
        /// </para>
        /// </returns>
        protected override Dictionary<ResourcePoolCompound, MonitoringProfile>
            InvokeImpl()
        {
            if(!RegistrySysmonPerf.ResourcePool.Enable)
            {
                Logger.DebugLogging(DLevel.WARNING, "Resource pool monitoring disable.");
                return new Dictionary<ResourcePoolCompound, MonitoringProfile>();
            }

            var managerNameList = new List<string>((string[])ParameterList[KEY_MANAGERNAME_LIST]);
            if (!managerNameList.Contains(RegistrySysmonPerf.ResourcePool.SysmonServerIP.ToString()))
            {
                Logger.DebugLogging(DLevel.DEBUG, string.Format("Not found System monitor management server. IP Address={0}"
                    , RegistrySysmonPerf.ResourcePool.SysmonServerIP));
                Logger.DebugLogging(DLevel.DEBUG, string.Format("System monitor management server IP list={0}."
                    , string.Join(",", managerNameList.ToArray())));
                return new Dictionary<ResourcePoolCompound, MonitoringProfile>();
            }

            Dictionary<ResourcePoolCompound, MonitoringProfile> returnValue
                = new Dictionary<ResourcePoolCompound, MonitoringProfile>();
            Transaction session = Cmdb.Default.GetTransaction();
            try
            {
                var monitoringProfileDao = session.GetDao<ModelDao.MonitoringProfile>();
                MonitoringProfile profile
                    = monitoringProfileDao.FindByName(
                        RegistrySysmonPerf.ResourcePool.MonitoringProfileName);
                // A missing profile is only logged: pools are still listed below, each paired with
                // null.
                if (profile == null)
                {
                    Logger.DebugLogging(DLevel.DEBUG, string.Format("Not found monitoring profile. name={0}"
                        , RegistrySysmonPerf.ResourcePool.MonitoringProfileName));
                }

                var poolCompoundDao = session.GetDao<ModelDao.ResourcePoolCompound>();
                List<ResourcePoolCompound> poolCompoundList
                    = new List<ResourcePoolCompound>(poolCompoundDao.Enumerate());

                poolCompoundList.ForEach(poolCompound =>
                {
                    returnValue.Add(poolCompound, profile);
                });
            }
            finally
            {
                // The transaction is disposed even when a DAO call throws, and the exception still
                // propagates to the caller.
                if (session != null)
                {
                    session.Dispose();
                }
            }
            
            return returnValue;
        }
    } // end of class
}
