/*
 * Operation contract exposing the target machines and a results dictionary keyed by Guid, both
 * read-only.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IAliveMonitoringMachines : IOperation
    {
        Machine[] TargetMachines { get; }
        Dictionary<Guid, AliveMonitoringResult> Results { get; }
    }
}
