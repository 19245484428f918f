// Stand-in for the MSTSCLib COM type library (mstscax.dll, the Remote Desktop ActiveX control):
// the event sink interface, enums, scriptable settings and the non-scriptable interface the
// control wrapper calls. No COM here; the members only hold the values set on them.
using System;

namespace ZenvoNor.Gui.MsTscAxControl.Interop
{
    public interface IMsTscAxEvents
    {
        void OnConnecting();
        void OnConnected();
        void OnLoginComplete();
        void OnDisconnected(int discReason);
        void OnEnterFullScreenMode();
        void OnLeaveFullScreenMode();
        void OnChannelReceivedData(string chanName, string data);
        void OnRequestGoFullScreen();
        void OnRequestLeaveFullScreen();
        void OnFatalError(int errorCode);
        void OnWarning(int warningCode);
        void OnRemoteDesktopSizeChange(int width, int height);
        void OnIdleTimeoutNotification();
        void OnRequestContainerMinimize();
        void OnConfirmClose(out bool pfAllowClose);
        void OnReceivedTSPublicKey(string publicKey, out bool pfContinueLogon);
        void OnAutoReconnecting(int disconnectReason, int attemptCount, out AutoReconnectContinueState pArcContinueStatus);
        void OnAuthenticationWarningDisplayed();
        void OnAuthenticationWarningDismissed();
        void OnRemoteProgramResult(string bstrRemoteProgram, RemoteProgramResult lError, bool vbIsExecutable);
        void OnRemoteProgramDisplayed(bool vbDisplayed, uint uDisplayInformation);
        void OnLogonError(int lError);
        void OnFocusReleased(int iDirection);
        void OnUserNameAcquired(string bstrUserName);
        void OnMouseInputModeChanged(bool fMouseModeRelative);
    }

    public enum AutoReconnectContinueState
    {
        autoReconnectContinueAutomatic = 0,
        autoReconnectContinueStop = 1,
        autoReconnectContinueManual = 2,
    }

    public enum RemoteProgramResult
    {
        remoteAppResultOk = 0,
        remoteAppResultLocked = 1,
        remoteAppResultProtocolError = 2,
        remoteAppResultNotInWhitelist = 3,
        remoteAppResultNetworkPathDenied = 4,
        remoteAppResultFileNotFound = 5,
        remoteAppResultFailure = 6,
        remoteAppResultHookNotLoaded = 7,
    }

    public enum ExtendedDisconnectReasonCode
    {
        exDiscReasonNoInfo = 0,
    }

    /// <summary>The advanced settings (IMsTscAdvancedSettings up to IMsRdpClientAdvancedSettings6) in one object.</summary>
    public class MsRdpClientAdvancedSettings
    {
        public int ContainerHandledFullScreen { get; set; }
        public int RDPPort { get; set; } = 3389;
        public bool SmartSizing { get; set; }
        public int minInputSendInterval { get; set; }
        public int singleConnectionTimeout { get; set; }
        public bool ConnectionBarShowPinButton { get; set; } = true;
        public string AuthenticationServiceClass { get; set; }
        public uint AuthenticationLevel { get; set; }
        public string PCB { get; set; }
        public int allowBackgroundInput { get; set; }
        public bool RelativeMouseMode { get; set; }
        public int HotKeyFocusReleaseLeft { get; set; }
        public int HotKeyFocusReleaseRight { get; set; }
        public int HotKeyFullScreen { get; set; }
        public int HotKeyCtrlAltDel { get; set; }
    }

    public interface IMsRdpClientNonScriptable3
    {
        string ClearTextPassword { set; }
        bool EnableCredSspSupport { get; set; }
        bool NegotiateSecurityLayer { get; set; }
        string ConnectionBarText { get; set; }
        void SendKeys(int numKeys, bool[] pbArrayKeyUp, int[] plKeyData);
    }
}
