// The filter marking that the event and job history operations carry ([OperationBehavior(typeof(filter), name)]):
// the tree had no copy of it; written from those attributes. The server's WCF operation behaviour stays
// System.ServiceModel.OperationBehaviorAttribute.
using System;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Names the filter that applies to an operation contract class and the operation it serves.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    internal sealed class OperationBehaviorAttribute : Attribute
    {
        public OperationBehaviorAttribute(Type filterType, string operationName)
        {
            this.FilterType = filterType;
            this.OperationName = operationName;
        }

        public Type FilterType { get; private set; }

        public string OperationName { get; private set; }
    }

    /// <summary>
    /// Filter of the common history operations (event history, job history, latest job information).
    /// </summary>
    internal sealed class CommonUniversalFilter
    {
    }

    /// <summary>
    /// Filter of the disabled-event operations.
    /// </summary>
    internal sealed class EventUniversalFilter
    {
    }
}
