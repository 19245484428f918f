// Stand-in for the SeldaTor array library (ZenvoNor.Provider.SeldaTor.Wrapper; no registry serves
// it), the client of the storage manager (iStorage Manager) that 050's SeldaTor provider drives.
// The manager and its arrays are hosts this machine lacks: every call that would ask the manager
// answers as an unreachable manager does, with belderenException iSMSM_SOCK_ERR (-12). Only the
// members that 050 calls. Compiled into the library.
namespace ZenvoNor.Provider.SeldaTor.Wrapper
{
    using System;

    /// <summary>An error answered by the storage manager's API.</summary>
    public class belderenException : Exception
    {
        public belderenException(int code, string api, string resource)
            : base(string.Format("{0} failed ({1}) [{2}]", api, code, resource))
        {
            this.BelderenErrorCode = code;
            this.BelderenApi = api;
            this.Resource = resource;
        }

        /// <summary>The manager's error code (iSMSM_*, negative).</summary>
        public int BelderenErrorCode { get; private set; }

        /// <summary>The API that failed.</summary>
        public string BelderenApi { get; private set; }

        /// <summary>The resource (array, LD set, LD, pool) the call named.</summary>
        public string Resource { get; private set; }

        internal static belderenException Unreachable(string api, string resource)
        {
            return new belderenException(-12, api, resource);
        }
    }

    /// <summary>A disk array of the storage manager, by its subsystem id.</summary>
    public class DiskArray
    {
        private readonly int subsystemId;

        private DiskArray(int subsystemId)
        {
            this.subsystemId = subsystemId;
            this.Name = subsystemId.ToString();
        }

        public string Name { get; private set; }
        public string SerialNumber { get; private set; }
        public string ProductName { get; private set; }
        public int SubsystemId { get { return subsystemId; } }
        public bool ValidFlag { get; private set; }

        public static DiskArray FromSubsystemId(int subsystemId)
        {
            return new DiskArray(subsystemId);
        }

        public static DiskArray[] GetAll()
        {
            throw belderenException.Unreachable("GetAll", "iStorage Manager");
        }

        private belderenException Unreachable(string api)
        {
            return belderenException.Unreachable(api, Name);
        }

        public string GetApiInfo() { throw Unreachable("GetApiInfo"); }
        public void ReleaseApiInfo() { throw Unreachable("ReleaseApiInfo"); }
        public Port[] GetPortAll() { throw Unreachable("GetPortAll"); }
        public Pool[] GetPoolAll() { throw Unreachable("GetPoolAll"); }
        public LD[] GetLDAll() { throw Unreachable("GetLDAll"); }
        public LD[] GetLDExpAll() { throw Unreachable("GetLDExpAll"); }
        public LD GetLD(int ldNum) { throw Unreachable("GetLD"); }
        public LDSet[] GetLDSetAll() { throw Unreachable("GetLDSetAll"); }
        public LDSet GetLDSet(int number) { throw Unreachable("GetLDSet"); }
        public void UnbindLD(int ldNum) { throw Unreachable("UnbindLD"); }
    }

    /// <summary>A host port of an array.</summary>
    public class Port
    {
        public string Name { get; private set; }
        public string Wwpn { get; private set; }
    }

    /// <summary>A pool of an array.</summary>
    public class Pool
    {
        public int PoolId { get; private set; }
        public string Name { get; private set; }
        public long Capacity { get; private set; }
        public long Usage { get; private set; }
        public long PhysicalSize { get; private set; }
        public long ConsumedSize { get; private set; }
        public bool ThinProvisioningEnabled { get; private set; }
        public string RaidType { get; private set; }

        public void BindLD(int ldNum, int size, int formatTime)
        {
            throw belderenException.Unreachable("BindLD", Name);
        }
    }

    /// <summary>A logical disk (LD) of an array.</summary>
    public class LD
    {
        public int LdNum { get; private set; }
        public string Name { get; private set; }
        public int Size { get; private set; }
        public DiskType Type { get; private set; }
        public string UniqueId { get; private set; }
        public string ExtendedUniqueId { get; private set; }
        public int FormatRate { get; private set; }
        public int PoolId { get; private set; }
        public string PlatformType { get; private set; }
        public long ConsumedSize { get; private set; }
        public int Lun { get; private set; }

        public void ModifyLD(string name, DiskType type, DiskType mask)
        {
            throw belderenException.Unreachable("ModifyLD", Name);
        }
    }

    /// <summary>An LD set (the LDs a set of host WWNs may reach).</summary>
    public class LDSet
    {
        public string Name { get; private set; }
        public int Number { get; private set; }
        public string[] Wwns { get; private set; }

        public LD[] GetLDSetLDAll() { throw belderenException.Unreachable("GetLDSetLDAll", Name); }
        public void AddLD(int[,] ldNumLunPairs, DiskType type) { throw belderenException.Unreachable("AddLD", Name); }
        public void DelLD(int[,] ldNumLunPairs) { throw belderenException.Unreachable("DelLD", Name); }
    }
}
