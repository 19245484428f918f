// The operation marking that UniversalConnectorServer.MachineManagedStatus.cs puts on its operations (ZenvoNor.Types): the
// tree had no copy of it; written from those attributes, with the members they name.
using System;

namespace ZenvoNor.Types
{
    /// <summary>
    /// Screen area an operation works on.
    /// </summary>
    [Flags]
    public enum OperationCategory
    {
        None = 0,
        LMachine = 0x1,
        LMachineDetail = 0x2,
        LMachineList = 0x4,
        LPhysicalGroup = 0x8,
        LPhysicalGroupDetail = 0x10,
        EPhysicalGroup = 0x20,
    }

    /// <summary>
    /// Kind of an operation.
    /// </summary>
    [Flags]
    public enum OperationType
    {
        None = 0,
        VIEW = 0x1,
        VIEWTAG = 0x2,
        EDIT = 0x4,
        EDIT2 = 0x8,
        DISCOVER = 0x10,
        MOVEMACHINE = 0x20,
    }

    /// <summary>
    /// Level of the resources an operation reaches.
    /// </summary>
    [Flags]
    public enum ScopeLevel
    {
        None = 0,
        Machine = 0x1,
        PhysicalGroup = 0x2,
        ServerGroup = 0x4,
    }

    /// <summary>
    /// Account rights an operation requires; RootScope combines with a right for the whole system.
    /// </summary>
    [Flags]
    public enum RequiredRightsTypeAttribute
    {
        None = 0,
        Administrator = 0x1,
        SubAdmin = 0x2,
        Operator = 0x4,
        General = 0x8,
        RootScope = 0x100,
    }

    /// <summary>
    /// Marks an operation with its category, kind, scope and the rights it requires.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class SyncronizedEventPreprocessAttribute : Attribute
    {
        public SyncronizedEventPreprocessAttribute(OperationCategory category, OperationType type, ScopeLevel scope, params RequiredRightsTypeAttribute[] rights)
        {
            this.Category = category;
            this.Type = type;
            this.Scope = scope;
            this.Rights = rights;
        }

        public OperationCategory Category { get; private set; }

        public OperationType Type { get; private set; }

        public ScopeLevel Scope { get; private set; }

        public RequiredRightsTypeAttribute[] Rights { get; private set; }
    }
}
