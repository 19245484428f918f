/*
 * Holds one VM snapshot's ID, name, creation time, path, parent path, current flag and description
 * as plain fields.
 */
using System;

namespace ZenvoNor.Provider.VM.HyperV
{
    internal class VMSnapshot
    {
        internal string InstanceID;
        internal string Name;
        internal DateTime CreateTime;
        internal string Path;
        internal string ParentPath;
        internal bool Current;
        internal string Description;
    }
}
