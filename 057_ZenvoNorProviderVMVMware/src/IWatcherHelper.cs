/*
 * Single-check contract: Check inspects a VMwareOperation and returns a Boolean result.
 */
using System;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public interface IWatcherHelper
    {
        Boolean Check(VMwareOperation op);

    }
}
