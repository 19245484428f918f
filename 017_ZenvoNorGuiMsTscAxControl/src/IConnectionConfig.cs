/*
 * Read-only session settings: connection timeout, the hotkeys for focus release, full screen and
 * Ctrl+Alt+Del, and the connection bar text.
 */
using System;
using ZenvoNor.Gui.Natives;

namespace ZenvoNor.Gui.MsTscAxControl
{
    public interface IConnectionConfig
    {
        TimeSpan ConnectionTimeout { get; }
        VirtualKey VirtualKeyFocusRelease { get; }
        VirtualKey VirtualKeyFullScreen { get; }
        VirtualKey VirtualKeyCtrlAltDel { get; }
        string ConnectionBarText { get; }

    }
}
