/*
 * Request owner that hands out IActionUnit items through Get and raises OnRequestAccepted.
 */
using System;

namespace ZenvoNor.Provider.VM.VMware
{
    public interface IActionRequestProvider : IActionRequestOwner
    {
        event EventHandler<EventArgs> OnRequestAccepted;
        IActionUnit Get();
    }
}
