/*
 * Applies a server group's alive-monitoring request to two backends: an ESMPRO
 * entry-server-manager setting kept as string key/value pairs, and a PVM alive-monitoring
 * definition object. The public method decides which side is enabled and rejects requests that
 * enable both. It then sends both updates, so the side that is not enabled gets switched off. Each
 * update builds its payload, logs it and sends it through Client, and validation runs while the
 * payload is built. ESMPRO is sent before the PVM payload is built, so if the PVM part fails
 * validation, the ESMPRO change has already been sent.
 */
using ZenvoNor.WebConnector.Logics;
using v20160708 = ZenvoNor.WebConnector.Models.Common.v20160708;
using ZenvoNor.WebConnector.Models.Validator;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.Model;

using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.WebConnector.Base;

namespace ZenvoNor.WebConnector.Logics {
    /// <summary>
    /// `AliveMonitor` 系のロジック。
    /// </summary>
    public class AliveMonitorLogic : LogicBase, IAliveMonitorLogic {

        public void UpdateAliveMonitorSetting(string groupPath, ServerGroup group, ServerGroupType modelType, v20160708.AliveMonitor req) {

            // A null group or request makes the whole call a no-op, and neither backend is
            // touched.
            if (group == null || req == null) {
                return;
            }

            var enableEsmpro = req.EnableESMPROAliveMonitor;
            var enablePvm = req.EnablePVMAliveMonitor;

            // [仮想コンテナ] ESMPRO の設定を無視する
            if (modelType == ServerGroupType.VM) {
                // For VM groups ESMPRO is forced off, so a VM request that enables both sides
                // passes the check below and ends up with ESMPRO disabled.
                enableEsmpro = false;
            }

            // エントリサーバの指定は、いずれか一方のみ
            if (enableEsmpro && enablePvm) {
                // Thrown before any Client call, so nothing is changed when both sides are
                // requested.
                throw new HttpInvalidArgumentException("");
            }

            // Both updates run whatever the flags are; a false flag disables that side rather than
            // skipping it.
            UpdateESMPROAliveMonitor(groupPath, group, req.ESMPROAliveMonitor, enableEsmpro);

            UpdatePVMAliveMonitor(groupPath, group, req.PVMAliveMonitor, enablePvm);
        }

        private void UpdateESMPROAliveMonitor(string groupPath, ServerGroup group, v20160708.ESMPROAliveMonitor req, bool enable) {
            //エントリサーバマネージャとして割り当てる場合は、set/group/{ID}/esmproキーを作成する
            //エントリサーバマネージャとして割り当てない場合は、set/group/{ID}/esmproキーを削除する
            //esmproキーは、mergeで更新する（削除する場合を除く）
            //not empty          merge
            //null or empty keys delete

            var setting = CreateESMPROAliveMonitoringSetting(groupPath, group, req, enable);

            // Only IsEntryServerManager is written on every path; the other keys may be absent, so
            // they are read through SafeGetValue.
            Logger.Info("SetEsmproSettingToGroup: group={0} ({1}), enable={2}, setting={3}, retry={4}, interval={5}",
                groupPath, group.Identifier,
                setting.SafeGetValue("IsEntryServerManager"),
                setting.SafeGetValue("EnableESMPROSettings"),
                setting.SafeGetValue("ServerDownDetectionRetryCount"),
                setting.SafeGetValue("ServerStatusPollingInterval"));

            Client.SetEsmproSettingToGroup(group.Identifier, setting);
        }

        private Dictionary<string, string> CreateESMPROAliveMonitoringSetting(
            string groupPath, ServerGroup group, v20160708.ESMPROAliveMonitor req, bool enable) {

            // When the group already has ExtendedParameters, that same dictionary is modified and
            // sent, so keys written by earlier calls stay in it even when ESMPRO is now disabled.
            var dict = group.ExtendedParameters;
            if (dict == null) {
                dict = new Dictionary<string, string>();
            }

            dict["IsEntryServerManager"] = enable.ToLowerString();

            if (!enable) {
                return dict; // enableが指定されていない場合は設定値を作成しない
            }

            if (req == null) {
                return dict;
            }

            dict["EnableESMPROSettings"] = req.EnableESMPROSetting.ToLowerString();

            if (!req.EnableESMPROSetting) {
                return dict; // 有効化指定がない場合は設定しない
            }

            // 未指定の場合は、異常値で抑止
            BaseValidator.ValidateRange(req.ServerDownDetectionRetryCount, "AliveMonitor.ESMPROAliveMonitor.ServerDownDetectionRetryCount", 0, 100);
            // The range check runs before the value is stored, so an out-of-range value throws and
            // no ESMPRO setting is sent.
            dict["ServerDownDetectionRetryCount"] = req.ServerDownDetectionRetryCount.ToString();

            // 未指定の場合は、異常値で抑止
            BaseValidator.ValidateRange(req.ServerStatusPollingInterval, "AliveMonitor.ESMPROAliveMonitor.ServerStatusPollingInterval", 1, 1440);
            dict["ServerStatusPollingInterval"] = req.ServerStatusPollingInterval.ToString();

            return dict;
        }

        private void UpdatePVMAliveMonitor(string groupPath, ServerGroup group, v20160708.PVMAliveMonitor req, bool enable) {

            var setting = CreatePVMAliveMonitoringDefinition(groupPath, group, req, enable);

            Logger.Info(
                "UpdateAliveMonitoringDefinition: group={0} ({1}), enable={2}, type=[{3}], port={4}", groupPath, group.Identifier,
                setting.EnableDefinition, setting.MonitoringTargetType, setting.MonitoringPort);

            Client.UpdateAliveMonitoringDefinition(setting);
        }

        private AliveMonitoringDefinition CreatePVMAliveMonitoringDefinition(string groupPath, ServerGroup group,
            v20160708.PVMAliveMonitor req, bool enable) {

            // The stored definition is fetched first, so any field this method does not assign
            // keeps its stored value.
            var setting = Client.GetAliveMonitoringDefinition(group.Identifier, Guid.Empty);

            // 無効化されている場合は、何も変更しない
            if (!setting.DisplayEnable) {
                // The unchanged definition is still sent by the caller, even when the request
                // enables PVM.
                Logger.Info("AliveMonitor was disabled: group={0} ({1})", groupPath, group.Identifier);
                return setting;
            }

            setting.EnableDefinition = enable;

            if (!enable) {
                return setting; // 無効化する場合は他の値は上書きしない
            }

            if (req == null) {
                return setting;
            }

            // The flags are combined bitwise: ping and port both true give Ping | PortConnect, and
            // no flag set to true gives None.
            var target = AliveMonitoringTargetType.None;
            if (req.EnablePingMonitor == true) {
                target |= AliveMonitoringTargetType.Ping;
            }
            if (req.EnablePortMonitor == true) {
                target |= AliveMonitoringTargetType.PortConnect;
            }
            if (req.EnableVMSMonitor == true) {
                target |= AliveMonitoringTargetType.OSState;
            }
            setting.MonitoringTargetType = target;

            if (req.EnablePortMonitor == true) {
                BaseValidator.ValidateNotEmpty(req.PortNumbers, "AliveMonitor.PVMAliveMonitor.PortNumbers");
                foreach (int i in req.PortNumbers) {
                    BaseValidator.ValidatePort(i, "AliveMonitor.PVMAliveMonitor.PortNumbers");
                }
                // Ports are sorted, then duplicates are removed, then they are joined: [443, 80,
                // 443] becomes "80,443".
                setting.MonitoringPort = req.PortNumbers.OrderBy(e => e).Distinct().Join(",");
            } else {
                // Turning port monitoring off also clears any stored port list.
                setting.MonitoringPort = null;
            }

            return setting;
        }
    }
}
