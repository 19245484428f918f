using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;

namespace WebConsole.Business
{
    /// <summary>
    /// The calls of the EnvironmentSettingManager that the pages make (implemented by EnvironmentSettingManager, looked up by TALTANORUtility.GetManagerByType).
    /// </summary>
    public interface IEnvironmentSettingManager
    {
        void DeleteServerDependency(Guid[] serverDependencyIds);
        IEnumerable<ServerDependency> EnumerateServerDependency(Guid dependencySettingId);
        void CreateServerDependency(ServerDependency[] serverDependencies);
        TALTANORNode[] EnumerateGroupAndHost();
        Dictionary<string, string> EnumerateEnvironmentSettings();
        void UpdateEnvironmentSettings(Dictionary<string, string> settings);
        void SendTestMail(Dictionary<string, string> settings);
        RegularAliveMonitoringConfiguration GetRegularAliveMonitoringConfiguration();
        void UpdateRegularAliveMonitoringConfiguration(RegularAliveMonitoringConfiguration conf);
        BmcAliveMonitoringConfiguration GetBmcAliveMonitoringConfiguration();
        void UpdateBmcAliveMonitoringConfiguration(BmcAliveMonitoringConfiguration conf);
        IEnumerable<DependencySetting> EnumerateDependencySetting();
        void CreateDependencySetting(DependencySetting model);
        DependencySetting GetDependencySettingById(Guid DependencySettingId);
        void UpdateDependencySetting(DependencySetting model);
        void DeleteDependencySetting(Guid[] dependencySettingIds);
    }
}
