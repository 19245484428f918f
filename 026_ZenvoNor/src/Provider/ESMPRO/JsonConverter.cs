using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace ZenvoNor.Provider.ESMPRO
{
    /// <summary>
    /// Builds the request bodies of the ESMPRO/ServerManager web API and reads its answers.
    /// </summary>
    public static class JsonConverter
    {
        private static readonly JavaScriptSerializer serializer = new JavaScriptSerializer();

        private static T Read<T>(string json) where T : class
        {
            return string.IsNullOrEmpty(json) ? null : serializer.Deserialize<T>(json);
        }

        private static object Field(string json, string name)
        {
            Dictionary<string, object> values = Read<Dictionary<string, object>>(json);
            object value = null;
            if (values != null) values.TryGetValue(name, out value);
            return value;
        }

        private static string Write(object body)
        {
            return serializer.Serialize(body);
        }

        public static string Login(string user, string password)
        {
            return Write(new Dictionary<string, object> { { "userName", user }, { "password", password } });
        }

        public static string SessionId(string json)
        {
            return (string)Field(json, "sessionId");
        }

        public static ErrorInfo ErrorInformaion(string json)
        {
            return Read<ErrorInfo>(json) ?? new ErrorInfo();
        }

        public static ComponentInfomation ComponentInfomation(string json)
        {
            return Read<ComponentInfomation>(json);
        }

        public static ServerManagerData ServerManager(string json)
        {
            return Read<ServerManagerData>(json);
        }

        public static HardwareData Hardware(string json)
        {
            return Read<HardwareData>(json);
        }

        public static string OsName(string json)
        {
            return (string)Field(json, "osName");
        }

        public static string SystemMagementType(string json)
        {
            ConnectionSetting setting = Read<ConnectionSetting>(json);
            return setting == null ? null : setting.systemManagementType;
        }

        /// <summary>The job path of an asynchronous request's answer.</summary>
        public static string ResourceResponse(string json)
        {
            return (string)Field(json, "url");
        }

        public static NicInfomation NicInfomation(string json)
        {
            return Read<NicInfomation>(json);
        }

        public static int ServerStatus(string json)
        {
            return System.Convert.ToInt32(Field(json, "serverStatus"));
        }

        public static string ResourceRequest(string ipAddress, string beforeGuid, string afterGuid, string bmcIpAddress, string bmcUser, string bmcPassword,
            bool snmpManagementValid, string snmpCommunity, bool wsManagementValid, string wsmanUser, string wsmanPassword)
        {
            return Write(new Dictionary<string, object>
            {
                { "ipAddress", ipAddress }, { "beforeGuid", beforeGuid }, { "afterGuid", afterGuid },
                { "bmcIpAddress", bmcIpAddress }, { "bmcUser", bmcUser }, { "bmcPassword", bmcPassword },
                { "snmpManagementValid", snmpManagementValid }, { "snmpCommunity", snmpCommunity },
                { "wsManagementValid", wsManagementValid }, { "wsmanUser", wsmanUser }, { "wsmanPassword", wsmanPassword },
            });
        }

        public static string ReplaceRequest(string ipAddress, string beforeServerPhysicalGuid, string beforeServerVirtualGuid, string beforeServerBmcIpAddress,
            string afterServerPhysicalGuid, string afterServerVirtualGuid, string afterServerBmcIpAddress)
        {
            return Write(new Dictionary<string, object>
            {
                { "ipAddress", ipAddress },
                { "beforeServerPhysicalGuid", beforeServerPhysicalGuid }, { "beforeServerVirtualGuid", beforeServerVirtualGuid },
                { "beforeServerBmcIpAddress", beforeServerBmcIpAddress },
                { "afterServerPhysicalGuid", afterServerPhysicalGuid }, { "afterServerVirtualGuid", afterServerVirtualGuid },
                { "afterServerBmcIpAddress", afterServerBmcIpAddress },
            });
        }

        public static ConnectionSetting ConnectionSetting(string json)
        {
            return Read<ConnectionSetting>(json);
        }

        public static string ConnectionSettingOsStatusWatch(bool osStatusWatch, bool registerAlertByStatus)
        {
            return Write(new Dictionary<string, object> { { "osStatusWatch", osStatusWatch }, { "registerAlertByStatus", registerAlertByStatus } });
        }

        public static string ConnectionSettingOsStatusWatchPing(bool osStatusWatch, bool registerAlertByStatus)
        {
            return Write(new Dictionary<string, object> { { "osStatusPingWatch", osStatusWatch }, { "registerAlertByPingStatus", registerAlertByStatus } });
        }

        public static string ConnectionSettingOsStatusWatchSetting(int osStatusWatchInterval, int osStatusWatchRetryCount)
        {
            return Write(new Dictionary<string, object> { { "osStatusWatchInterval", osStatusWatchInterval }, { "osStatusWatchRetryCount", osStatusWatchRetryCount } });
        }

        /// <summary>True when the answer to a cancel request says the job was cancelled.</summary>
        public static bool Cancel(string json)
        {
            object result = Field(json, "result");
            return result != null && (result.Equals(true) || "success".Equals(result as string, System.StringComparison.OrdinalIgnoreCase));
        }

        public static string RelaseSettings(string afterGuid)
        {
            return Write(new Dictionary<string, object> { { "afterGuid", afterGuid } });
        }

        public static JobStatus JobStatus(string json)
        {
            return Read<JobStatus>(json);
        }

        public static JobResult JobResult(string json)
        {
            return Read<JobResult>(json);
        }
    }
}
