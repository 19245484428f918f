using System.Collections.Generic;

namespace ZenvoNor.Provider.ESMPRO
{
    // The JSON documents of the ESMPRO/ServerManager web API that EsmproServerRest reads.
    // Field names are those of the documents (JsonConverter maps them by name).

    /// <summary>Error body of an Internal Server Error answer.</summary>
    public class ErrorInfo
    {
        public string errorCode;
        public string errorMessage;
    }

    /// <summary>One managed component (GET /esmpro/api/components).</summary>
    public class Components
    {
        public string guid;
        public string name;
    }

    /// <summary>The component list.</summary>
    public class ComponentInfomation
    {
        public List<Components> components;
    }

    /// <summary>The ServerManager itself (GET /esmpro/api/sm).</summary>
    public class ServerManagerData
    {
        public string smName;
        public string smVersion;
    }

    /// <summary>One processor socket of the hardware information.</summary>
    public class PhysicalCPU
    {
        public string name;
        public string version;
        public string internalSpeed;
        public int operationalStatus;
    }

    /// <summary>Hardware information of a server (GET .../server/hw/{uuid}).</summary>
    public class HardwareData
    {
        public string productName;
        public string memoryTotalCapacity;
        public List<PhysicalCPU> physicalCPU = new List<PhysicalCPU>();
    }

    /// <summary>One network interface of a server.</summary>
    public class NetworkInterface
    {
        public string macAddress;
        public int adapterType;
        public string manufacturer;
    }

    /// <summary>The network interface list of a finished collection job.</summary>
    public class NicInfomation
    {
        public List<NetworkInterface> networkInterface;
    }

    /// <summary>Connection settings of a server (GET/PUT .../server/connection-settings/{uuid}).</summary>
    public class ConnectionSetting
    {
        public string systemManagementType;
        public int snmpManagementValid;
        public int wsManagementValid;
        public bool osStatusWatch;
        public bool registerAlertByStatus;
        public bool osStatusPingWatch;
        public bool registerAlertByPingStatus;
        public int osStatusWatchInterval;
        public int osStatusWatchRetryCount;
    }

    /// <summary>State of an asynchronous job; url is the result path once completed.</summary>
    public class JobStatus
    {
        public string jobStatus;
        public string url;
        public string errorCode;
        public string errorMessage;
    }

    /// <summary>Result of a register, replace or release job.</summary>
    public class JobResult
    {
        public string cooperationResult;
        public string guid;
    }
}
