// Stand-in for the AxMSTSCLib ActiveX wrappers (the AxImp-generated AxMsTscAx*/AxMsRdpClient* classes
// around mstscax.dll). There is no COM and no RDP server here: the control keeps the settings set on it,
// relays events through the RaiseOnOn* methods the event multicasters call, and a Connect only reports
// a disconnect, as no remote desktop is reachable.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZenvoNor.Gui.MsTscAxControl.Interop;

namespace ZenvoNor.Gui.MsTscAxControl
{
    public abstract class AxMsRdpClientBase : Control, ISupportInitialize, IMsRdpClientNonScriptable3
    {
        private readonly MsRdpClientAdvancedSettings settings = new MsRdpClientAdvancedSettings();

        public AxHost.State OcxState { get; set; }
        public string Server { get; set; }
        public string Domain { get; set; }
        public string UserName { get; set; }
        public bool FullScreen { get; set; }
        public string DisconnectedText { get; set; }
        public string Version { get { return "6.1.7601.17514"; } }
        public ExtendedDisconnectReasonCode ExtendedDisconnectReason { get; private set; }
        public short Connected { get; private set; }

        public MsRdpClientAdvancedSettings AdvancedSettings { get { return this.settings; } }
        public MsRdpClientAdvancedSettings AdvancedSettings2 { get { return this.settings; } }
        public MsRdpClientAdvancedSettings AdvancedSettings6 { get { return this.settings; } }
        public MsRdpClientAdvancedSettings AdvancedSettings7 { get { return this.settings; } }

        string IMsRdpClientNonScriptable3.ClearTextPassword { set { } }
        public bool EnableCredSspSupport { get; set; }
        public bool NegotiateSecurityLayer { get; set; } = true;
        public string ConnectionBarText { get; set; }
        void IMsRdpClientNonScriptable3.SendKeys(int numKeys, bool[] pbArrayKeyUp, int[] plKeyData)
        {
            if(pbArrayKeyUp.Length < numKeys || plKeyData.Length < numKeys)
                throw new ArgumentException("numKeys");
        }

        public object GetOcx()
        {
            return this;
        }

        public void Connect()
        {
            this.RaiseOnOnConnecting(this, EventArgs.Empty);
            this.Connected = 0;
            // 0x904: the socket closed, no server answered (disconnect reason of the real control).
            this.RaiseOnOnDisconnected(this, new IMsTscAxEvents_OnDisconnectedEvent(0x904));
        }

        public void Disconnect()
        {
            this.Connected = 0;
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        public event EventHandler OnConnecting;
        public event EventHandler OnConnected;
        public event EventHandler OnLoginComplete;
        public event IMsTscAxEvents_OnDisconnectedEventHandler OnDisconnected;
        public event EventHandler OnEnterFullScreenMode;
        public event EventHandler OnLeaveFullScreenMode;
        public event IMsTscAxEvents_OnChannelReceivedDataEventHandler OnChannelReceivedData;
        public event EventHandler OnRequestGoFullScreen;
        public event EventHandler OnRequestLeaveFullScreen;
        public event IMsTscAxEvents_OnFatalErrorEventHandler OnFatalError;
        public event IMsTscAxEvents_OnWarningEventHandler OnWarning;
        public event IMsTscAxEvents_OnRemoteDesktopSizeChangeEventHandler OnRemoteDesktopSizeChange;
        public event EventHandler OnIdleTimeoutNotification;
        public event EventHandler OnRequestContainerMinimize;
        public event IMsTscAxEvents_OnConfirmCloseEventHandler OnConfirmClose;
        public event IMsTscAxEvents_OnReceivedTSPublicKeyEventHandler OnReceivedTSPublicKey;
        public event IMsTscAxEvents_OnAutoReconnectingEventHandler OnAutoReconnecting;
        public event EventHandler OnAuthenticationWarningDisplayed;
        public event EventHandler OnAuthenticationWarningDismissed;
        public event IMsTscAxEvents_OnRemoteProgramResultEventHandler OnRemoteProgramResult;
        public event IMsTscAxEvents_OnRemoteProgramDisplayedEventHandler OnRemoteProgramDisplayed;
        public event IMsTscAxEvents_OnLogonErrorEventHandler OnLogonError;
        public event IMsTscAxEvents_OnFocusReleasedEventHandler OnFocusReleased;
        public event IMsTscAxEvents_OnUserNameAcquiredEventHandler OnUserNameAcquired;
        public event IMsTscAxEvents_OnMouseInputModeChangedEventHandler OnMouseInputModeChanged;

        internal void RaiseOnOnConnecting(object sender, EventArgs e)
        {
            var handler = this.OnConnecting;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnConnected(object sender, EventArgs e)
        {
            var handler = this.OnConnected;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnLoginComplete(object sender, EventArgs e)
        {
            var handler = this.OnLoginComplete;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnDisconnected(object sender, IMsTscAxEvents_OnDisconnectedEvent e)
        {
            var handler = this.OnDisconnected;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnEnterFullScreenMode(object sender, EventArgs e)
        {
            var handler = this.OnEnterFullScreenMode;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnLeaveFullScreenMode(object sender, EventArgs e)
        {
            var handler = this.OnLeaveFullScreenMode;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnChannelReceivedData(object sender, IMsTscAxEvents_OnChannelReceivedDataEvent e)
        {
            var handler = this.OnChannelReceivedData;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnRequestGoFullScreen(object sender, EventArgs e)
        {
            var handler = this.OnRequestGoFullScreen;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnRequestLeaveFullScreen(object sender, EventArgs e)
        {
            var handler = this.OnRequestLeaveFullScreen;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnFatalError(object sender, IMsTscAxEvents_OnFatalErrorEvent e)
        {
            var handler = this.OnFatalError;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnWarning(object sender, IMsTscAxEvents_OnWarningEvent e)
        {
            var handler = this.OnWarning;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnRemoteDesktopSizeChange(object sender, IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent e)
        {
            var handler = this.OnRemoteDesktopSizeChange;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnIdleTimeoutNotification(object sender, EventArgs e)
        {
            var handler = this.OnIdleTimeoutNotification;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnRequestContainerMinimize(object sender, EventArgs e)
        {
            var handler = this.OnRequestContainerMinimize;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnConfirmClose(object sender, IMsTscAxEvents_OnConfirmCloseEvent e)
        {
            var handler = this.OnConfirmClose;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnReceivedTSPublicKey(object sender, IMsTscAxEvents_OnReceivedTSPublicKeyEvent e)
        {
            var handler = this.OnReceivedTSPublicKey;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnAutoReconnecting(object sender, IMsTscAxEvents_OnAutoReconnectingEvent e)
        {
            var handler = this.OnAutoReconnecting;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnAuthenticationWarningDisplayed(object sender, EventArgs e)
        {
            var handler = this.OnAuthenticationWarningDisplayed;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnAuthenticationWarningDismissed(object sender, EventArgs e)
        {
            var handler = this.OnAuthenticationWarningDismissed;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnRemoteProgramResult(object sender, IMsTscAxEvents_OnRemoteProgramResultEvent e)
        {
            var handler = this.OnRemoteProgramResult;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnRemoteProgramDisplayed(object sender, IMsTscAxEvents_OnRemoteProgramDisplayedEvent e)
        {
            var handler = this.OnRemoteProgramDisplayed;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnLogonError(object sender, IMsTscAxEvents_OnLogonErrorEvent e)
        {
            var handler = this.OnLogonError;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnFocusReleased(object sender, IMsTscAxEvents_OnFocusReleasedEvent e)
        {
            var handler = this.OnFocusReleased;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnUserNameAcquired(object sender, IMsTscAxEvents_OnUserNameAcquiredEvent e)
        {
            var handler = this.OnUserNameAcquired;
            if(handler != null)
                handler(sender, e);
        }

        internal void RaiseOnOnMouseInputModeChanged(object sender, IMsTscAxEvents_OnMouseInputModeChangedEvent e)
        {
            var handler = this.OnMouseInputModeChanged;
            if(handler != null)
                handler(sender, e);
        }
    }

    public class AxMsTscAxNotSafeForScripting : AxMsRdpClientBase { }

    public class AxMsRdpClient2 : AxMsRdpClientBase { }

    public class AxMsRdpClient2NotSafeForScripting : AxMsRdpClientBase { }

    public class AxMsRdpClient2a : AxMsRdpClientBase { }

    public class AxMsRdpClient3 : AxMsRdpClientBase { }

    public class AxMsRdpClient3NotSafeForScripting : AxMsRdpClientBase { }

    public class AxMsRdpClient3a : AxMsRdpClientBase { }

    public class AxMsRdpClient4 : AxMsRdpClientBase { }

    public class AxMsRdpClient4NotSafeForScripting : AxMsRdpClientBase { }

    public class AxMsRdpClient5 : AxMsRdpClientBase { }

    public class AxMsRdpClient5NotSafeForScripting : AxMsRdpClientBase { }

    public class AxMsRdpClient6 : AxMsRdpClientBase { }

    public class AxMsRdpClient6NotSafeForScripting : AxMsRdpClientBase { }
}
