/*
 * Receives callbacks from the remote desktop ActiveX control through the IMsTscAxEvents interface
 * and hands each one to the wrapper control that owns it. Every callback packs its arguments into
 * an event-args object, using a plain EventArgs when there are none, and calls the matching
 * RaiseOnOn method on the parent with the parent as sender. The only shared state is the parent
 * reference stored by the constructor. Callbacks with out parameters read their reply back from
 * the args object after the raise call returns, so handlers answer the control by setting a field
 * on that object.
 */
using System;
using System.Runtime.InteropServices;
using ZenvoNor.Gui.MsTscAxControl.Interop;

namespace ZenvoNor.Gui.MsTscAxControl
{
    /// <summary>
    /// イベントのハンドラー振り分けを担当するクラス
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxMsRdpClient5NotSafeForScriptingEventMulticaster :
        IMsTscAxEvents
    {

        /// <summary>
        /// Target of every forwarded event; it is assigned only in the constructor and is not
        /// checked for null, so a null parent makes each callback throw.
        /// </summary>
        private AxMsRdpClient5NotSafeForScripting parent;

        /// <summary>
        /// Must be given the wrapper control whose RaiseOnOn methods will fire the managed events.
        /// </summary>
        public AxMsRdpClient5NotSafeForScriptingEventMulticaster(AxMsRdpClient5NotSafeForScripting parent)
        {
            this.parent = parent;
        }


        public virtual void OnConnecting()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnConnecting(parent, e);
        }


        public virtual void OnConnected()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnConnected(parent, e);
        }


        public virtual void OnLoginComplete()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnLoginComplete(parent, e);
        }


        /// <summary>
        /// The disconnect reason code is forwarded unchanged, with no mapping or range check.
        /// </summary>
        public virtual void OnDisconnected(int discReason)
        {
            IMsTscAxEvents_OnDisconnectedEvent e = new IMsTscAxEvents_OnDisconnectedEvent(discReason);
            parent.RaiseOnOnDisconnected(parent, e);
        }


        public virtual void OnEnterFullScreenMode()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnEnterFullScreenMode(parent, e);
        }


        public virtual void OnLeaveFullScreenMode()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnLeaveFullScreenMode(parent, e);
        }


        /// <summary>
        /// The channel name and data strings are passed through as received, so handlers must route
        /// by channel name themselves.
        /// </summary>
        public virtual void OnChannelReceivedData(string chanName, string data)
        {
            IMsTscAxEvents_OnChannelReceivedDataEvent e = new IMsTscAxEvents_OnChannelReceivedDataEvent(chanName, data);
            parent.RaiseOnOnChannelReceivedData(parent, e);
        }


        public virtual void OnRequestGoFullScreen()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnRequestGoFullScreen(parent, e);
        }


        public virtual void OnRequestLeaveFullScreen()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnRequestLeaveFullScreen(parent, e);
        }


        public virtual void OnFatalError(int errorCode)
        {
            IMsTscAxEvents_OnFatalErrorEvent e = new IMsTscAxEvents_OnFatalErrorEvent(errorCode);
            parent.RaiseOnOnFatalError(parent, e);
        }


        public virtual void OnWarning(int warningCode)
        {
            IMsTscAxEvents_OnWarningEvent e = new IMsTscAxEvents_OnWarningEvent(warningCode);
            parent.RaiseOnOnWarning(parent, e);
        }


        /// <summary>
        /// Width and height reach handlers as the raw integers sent by the control.
        /// </summary>
        public virtual void OnRemoteDesktopSizeChange(int width, int height)
        {
            IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent e = new IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent(width, height);
            parent.RaiseOnOnRemoteDesktopSizeChange(parent, e);
        }


        public virtual void OnIdleTimeoutNotification()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnIdleTimeoutNotification(parent, e);
        }


        public virtual void OnRequestContainerMinimize()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnRequestContainerMinimize(parent, e);
        }


        /// <summary>
        /// The control's close request is answered with whatever pfAllowClose holds once all
        /// handlers have run, including the args object's initial value if no handler sets it.
        /// </summary>
        public virtual void OnConfirmClose(out bool pfAllowClose)
        {
            IMsTscAxEvents_OnConfirmCloseEvent e = new IMsTscAxEvents_OnConfirmCloseEvent();
            parent.RaiseOnOnConfirmClose(parent, e);
            pfAllowClose = e.pfAllowClose;
        }


        /// <summary>
        /// The server public key goes to handlers, and logon continues or stops according to
        /// pfContinueLogon as left on the args object after the raise call.
        /// </summary>
        public virtual void OnReceivedTSPublicKey(string publicKey, out bool pfContinueLogon)
        {
            IMsTscAxEvents_OnReceivedTSPublicKeyEvent e = new IMsTscAxEvents_OnReceivedTSPublicKeyEvent(publicKey);
            parent.RaiseOnOnReceivedTSPublicKey(parent, e);
            pfContinueLogon = e.pfContinueLogon;
        }


        /// <summary>
        /// Handlers see the disconnect reason and attempt count, and the value they leave in
        /// pArcContinueStatus is returned to the control as its reconnect decision.
        /// </summary>
        public virtual void OnAutoReconnecting(int disconnectReason, int attemptCount, out AutoReconnectContinueState pArcContinueStatus)
        {
            IMsTscAxEvents_OnAutoReconnectingEvent e = new IMsTscAxEvents_OnAutoReconnectingEvent(disconnectReason, attemptCount);
            parent.RaiseOnOnAutoReconnecting(parent, e);
            pArcContinueStatus = e.pArcContinueStatus;
        }


        public virtual void OnAuthenticationWarningDisplayed()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnAuthenticationWarningDisplayed(parent, e);
        }


        public virtual void OnAuthenticationWarningDismissed()
        {
            EventArgs e = new EventArgs();
            parent.RaiseOnOnAuthenticationWarningDismissed(parent, e);
        }


        /// <summary>
        /// The error arrives already typed as the RemoteProgramResult enum, so handlers compare
        /// against its members instead of raw codes.
        /// </summary>
        public virtual void OnRemoteProgramResult(string bstrRemoteProgram, RemoteProgramResult lError, bool vbIsExecutable)
        {
            IMsTscAxEvents_OnRemoteProgramResultEvent e = new IMsTscAxEvents_OnRemoteProgramResultEvent(bstrRemoteProgram, lError, vbIsExecutable);
            parent.RaiseOnOnRemoteProgramResult(parent, e);
        }


        /// <summary>
        /// The unsigned display information value is forwarded unchanged alongside the displayed
        /// flag.
        /// </summary>
        public virtual void OnRemoteProgramDisplayed(bool vbDisplayed, uint uDisplayInformation)
        {
            IMsTscAxEvents_OnRemoteProgramDisplayedEvent e = new IMsTscAxEvents_OnRemoteProgramDisplayedEvent(vbDisplayed, uDisplayInformation);
            parent.RaiseOnOnRemoteProgramDisplayed(parent, e);
        }


        public virtual void OnLogonError(int lError)
        {
            IMsTscAxEvents_OnLogonErrorEvent e = new IMsTscAxEvents_OnLogonErrorEvent(lError);
            parent.RaiseOnOnLogonError(parent, e);
        }


        /// <summary>
        /// The direction value is passed as an integer without interpretation.
        /// </summary>
        public virtual void OnFocusReleased(int iDirection)
        {
            IMsTscAxEvents_OnFocusReleasedEvent e = new IMsTscAxEvents_OnFocusReleasedEvent(iDirection);
            parent.RaiseOnOnFocusReleased(parent, e);
        }


        public virtual void OnUserNameAcquired(string bstrUserName)
        {
            IMsTscAxEvents_OnUserNameAcquiredEvent e = new IMsTscAxEvents_OnUserNameAcquiredEvent(bstrUserName);
            parent.RaiseOnOnUserNameAcquired(parent, e);
        }


        /// <summary>
        /// The flag reports whether mouse input is now in relative mode.
        /// </summary>
        public virtual void OnMouseInputModeChanged(bool fMouseModeRelative)
        {
            IMsTscAxEvents_OnMouseInputModeChangedEvent e = new IMsTscAxEvents_OnMouseInputModeChangedEvent(fMouseModeRelative);
            parent.RaiseOnOnMouseInputModeChanged(parent, e);
        }
    }
}
