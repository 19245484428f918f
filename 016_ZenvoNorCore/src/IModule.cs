/*
 * Contract for a pluggable module with name, version, lifecycle steps and the listener interfaces
 * it serves.
 */
using System;

namespace ZenvoNor.Core
{
    public interface IModule
    {
        string Name { get; }
        Version Version { get; }
        bool Install();
        bool Uninstall();
        bool Load();
        bool Unload();
        Type[] GetListenerInterface();
        string[] GetBaseModuleName();
    }
}
