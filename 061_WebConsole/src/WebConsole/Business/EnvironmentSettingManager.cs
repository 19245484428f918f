/*
 * Forwards environment-setting requests from the web console to the WCF service, each method
 * passing its arguments through the client from AbstractManager and returning the service result
 * as is. The operations cover server dependencies, dependency settings, the group and host list,
 * the Web server's key/value environment settings with a test mail, and the regular alive and BMC
 * alive monitoring configurations. Nothing is cached here, so each read or update is its own
 * service call on whatever client the base class currently holds.
 */
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using System.Collections.Generic;
using System.ServiceModel;
using System;
using ZenvoNor.UniversalConnector;
using ZenvoNor;
using WebConsole.Web.Util;
using System.Collections;

namespace WebConsole.Business
{
    /// <summary>
    /// 環境設定のマネージャ
    /// </summary>
    public class EnvironmentSettingManager : AbstractManager, IEnvironmentSettingManager
    {
        /// <summary>
        /// Serverの依存関係を削除する。
        /// </summary>
        /// <param name="serverDependencyIds">削除對象的Server依存関係IDs。</param>
        public void DeleteServerDependency(Guid[] serverDependencyIds)
        {
            // Every method in this manager follows the same pattern: only service faults are
            // wrapped in TALTANORException, while other errors such as timeouts or communication errors
            // pass through unchanged.
            try
            {
                // WcfClient is read anew on every call, so if an earlier call left the client
                // faulted, a fresh one is built before this request goes out.
                WcfClient.DeleteServerDependency(serverDependencyIds);
            }
            catch (FaultException e)
            {
                // Catching FaultException also catches the typed FaultException<T> subclasses, so
                // typed service faults are converted here as well.
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }
        
        /// <summary>
        /// 指定した依存設定IDに関連するServer依存関係を取得する。
        /// </summary>
        /// <param name="dependencySettingId">依存設定ID</param>
        /// <returns>Server依存関係一覧</returns>
        public IEnumerable<ServerDependency> EnumerateServerDependency(Guid dependencySettingId)
        {
            try
            {
                // The service result is returned directly, without copying or filtering, so the
                // caller gets exactly the collection the proxy produced.
                return WcfClient.EnumerateServerDependency(dependencySettingId);
            }
            catch (FaultException e)
            {
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }

        /// <summary>
        /// Server依存関係を作成する。
        /// </summary>
        /// <param name="serverDependencies">作成するServer依存関係</param>
        public void CreateServerDependency(ServerDependency[] serverDependencies)
        {
            try
            {
                // The whole array is sent in one service call; this manager does no per-item
                // checking or splitting.
                WcfClient.CreateServerDependency(serverDependencies);
            }
            catch (FaultException e)
            {
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }
        
        /// <summary>
        /// グループとホストを取得する。
        /// </summary>
        /// <returns>グループ及びホスト一覧</returns>
        public TALTANORNode[] EnumerateGroupAndHost()
        {
            try
            {
                // The nodes come back as one array just as the service sends them; no tree is
                // built from them here.
                return WcfClient.EnumerateGroupAndHost();
            }
            catch (FaultException e)
            {
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }

        /// <summary>
        /// Webサーバの環境設定全体に関わる設定値の集合を取得する
        /// </summary>
        /// <returns>設定値の集合</returns>
        public Dictionary<string, string> EnumerateEnvironmentSettings()
        {
            try
            {
                // Every setting travels as a string key with a string value, so a numeric or
                // boolean setting has to be parsed by whoever reads it.
                return WcfClient.EnumerateEnvironmentSettings();
            }
            catch (FaultException e)
            {
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }

        /// <summary>
        /// Webサーバの環境設定全体に関わる設定値の集合を更新する
        /// </summary>
        /// <param name="settings">設定値の集合</param>
        public void UpdateEnvironmentSettings(Dictionary<string, string> settings)
        {
            try
            {
                // The dictionary is sent as given; no keys or values are checked on this side
                // before the call.
                WcfClient.UpdateEnvironmentSettings(settings);
            }
            catch (FaultException e)
            {
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }

        /// <summary>
        /// メールのテスト
        /// </summary>
        /// <param name="settings">設定値の集合</param>
        public void SendTestMail(Dictionary<string, string> settings)
        {
            try
            {
                // Sends the dictionary passed in, not values read back through
                // EnumerateEnvironmentSettings, so settings held only by the caller can be tried.
                WcfClient.SendTestMail(settings);
            }
            catch (FaultException e)
            {
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }
        
        /// <summary>
        /// 定期死活監視の設定値を取得する
        /// </summary>
        /// <returns>定期死活監視の設定値</returns>
        public RegularAliveMonitoringConfiguration GetRegularAliveMonitoringConfiguration()
        {
            try
            {
                // Together with UpdateRegularAliveMonitoringConfiguration this forms a read/write
                // pair for the same configuration type.
                return WcfClient.GetRegularAliveMonitoringConfiguration();
            }
            catch (FaultException e)
            {
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }

        /// <summary>
        /// 定期死活監視の設定値を更新する。
        /// </summary>
        /// <param name="conf">設定</param>
        public void UpdateRegularAliveMonitoringConfiguration(RegularAliveMonitoringConfiguration conf)
        {
            try
            {
                // conf is passed through unchanged; no field of it is checked before the call.
                WcfClient.UpdateRegularAliveMonitoringConfiguration(conf);
            }
            catch (FaultException e)
            {
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }
        
        /// <summary>
        /// Bmc稼動監視の設定値を取得する
        /// </summary>
        /// <returns>Bmc稼動監視の設定値</returns>
        public BmcAliveMonitoringConfiguration GetBmcAliveMonitoringConfiguration()
        {
            try
            {
                // Together with UpdateBmcAliveMonitoringConfiguration this forms a read/write pair
                // for the same configuration type.
                return WcfClient.GetBmcAliveMonitoringConfiguration();
            }
            catch (FaultException e)
            {
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }

        /// <summary>
        /// BMC稼動監視の設定値を更新する。
        /// </summary>
        /// <param name="conf">設定</param>
        public void UpdateBmcAliveMonitoringConfiguration(BmcAliveMonitoringConfiguration conf)
        {
            try
            {
                WcfClient.UpdateBmcAliveMonitoringConfiguration(conf);
            }
            catch (FaultException e)
            {
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }

        /// <summary>
        /// すべての依存設定情報を取得する
        /// </summary>
        /// <returns>すべての依存設定情報</returns>
        public IEnumerable<DependencySetting> EnumerateDependencySetting()
        {
            try
            {
                // All dependency settings come back in one call; the result is neither filtered
                // nor sorted here.
                return WcfClient.EnumerateDependencySetting();
            }
            catch (FaultException e)
            {
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定した依存設定情報を生成する
        /// </summary>
        /// <param name="model">生成する依存設定情報</param>
        public void CreateDependencySetting(DependencySetting model)
        {
            try
            {
                // The model is sent as given, and any id it needs is not filled in on this side.
                WcfClient.CreateDependencySetting(model);
            }
            catch (FaultException e)
            {
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定した依存設定情報を取得する
        /// </summary>
        /// <param name="DependencySettingId">依存設定ID</param>
        /// <returns>依存設定情報</returns>
        public DependencySetting GetDependencySettingById(Guid DependencySettingId)
        {
            try
            {
                // The public name ends in ById, but the call goes to the service's
                // GetDependencySetting with the id unchanged.
                return WcfClient.GetDependencySetting(DependencySettingId);
            }
            catch (FaultException e)
            {
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定した依存設定情報を更新する
        /// </summary>
        /// <param name="model">更新する依存設定情報</param>
        public void UpdateDependencySetting(DependencySetting model)
        {
            try
            {
                // Update sends the whole model, so every field in it reaches the service,
                // including ones that did not change.
                WcfClient.UpdateDependencySetting(model);
            }
            catch (FaultException e)
            {
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }

        /// <summary>
        /// 指定した依存設定情報を削除する
        /// </summary>
        /// <param name="dependencySettingIds">削除する依存設定Id集合</param>
        public void DeleteDependencySetting(Guid[] dependencySettingIds)
        {
            try
            {
                // All ids go in one call, as in DeleteServerDependency.
                WcfClient.DeleteDependencySetting(dependencySettingIds);
            }
            catch (FaultException e)
            {
                throw new WebConsole.Web.Util.TALTANORException(e);
            }
        }
    }
}
