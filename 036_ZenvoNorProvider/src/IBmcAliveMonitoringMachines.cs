/*
 * Same members as IAliveMonitoringMachines, declared on its own: target machines plus Guid-keyed
 * results.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider;
using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    public interface IBmcAliveMonitoringMachines : IOperation
    {
        Machine[] TargetMachines { get; }
        Dictionary<Guid, AliveMonitoringResult> Results { get; }
    }
}
