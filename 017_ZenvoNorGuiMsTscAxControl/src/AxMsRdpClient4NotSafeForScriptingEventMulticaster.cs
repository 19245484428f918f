/*
 * Relays the Remote Desktop ActiveX control's COM event callbacks to the .NET control that owns
 * it. Each callback packs its arguments into an event-args object and calls the matching Raise
 * method on the parent, with the parent as sender. For the three callbacks that have out
 * parameters, the multicaster reads a field back from that same args object after the Raise call
 * returns. That field becomes the answer the COM caller receives.
 */
using ZenvoNor.Gui.MsTscAxControl.Interop;
using System;
using System.Runtime.InteropServices;

namespace ZenvoNor.Gui.MsTscAxControl
{
    /// <summary>
    /// ClassInterfaceType.None stops COM from generating a class interface, so COM reaches this
    /// object only through the IMsTscAxEvents interface it implements.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class AxMsRdpClient4NotSafeForScriptingEventMulticaster : IMsTscAxEvents
    {
        /// <summary>
        /// This is the control that every callback forwards to. It is assigned once in the
        /// constructor and is not checked for null, so with a null parent every callback would
        /// throw a NullReferenceException.
        /// </summary>
        private AxMsRdpClient4NotSafeForScripting parent;

        public AxMsRdpClient4NotSafeForScriptingEventMulticaster(AxMsRdpClient4NotSafeForScripting parent)
        {
            this.parent = parent;
        }

        public virtual void OnConnecting()
        {
            EventArgs e = new EventArgs();
            // The sender is the parent rather than this multicaster, so handlers see the control
            // they subscribed to.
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


        public virtual void OnDisconnected(int discReason)
        {
            // The disconnect reason code is passed through unchanged. This multicaster does not
            // interpret its meaning.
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


        public virtual void OnChannelReceivedData(string chanName, string data)
        {
            // The channel name and data strings go into the args exactly as COM delivered them.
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


        public virtual void OnRemoteDesktopSizeChange(int width, int height)
        {
            // The width and height are copied as given. For example, a 1920 by 1080 remote desktop
            // arrives as width 1920 and height 1080.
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


        public virtual void OnConfirmClose(out bool pfAllowClose)
        {
            // The args object is created with no inputs because this event only carries a result
            // back to the caller.
            IMsTscAxEvents_OnConfirmCloseEvent e = new IMsTscAxEvents_OnConfirmCloseEvent();
            parent.RaiseOnOnConfirmClose(parent, e);
            // Whatever value the handlers leave in pfAllowClose after the Raise call is what the
            // ActiveX control receives as its permission to close.
            pfAllowClose = e.pfAllowClose;
        }


        public virtual void OnReceivedTSPublicKey(string publicKey, out bool pfContinueLogon)
        {
            // Handlers read the public key from this object and write their decision into the same
            // object.
            IMsTscAxEvents_OnReceivedTSPublicKeyEvent e = new IMsTscAxEvents_OnReceivedTSPublicKeyEvent(publicKey);
            parent.RaiseOnOnReceivedTSPublicKey(parent, e);
            // The caller gets pfContinueLogon as the handlers left it after the Raise call, so the
            // logon's continuation depends on what those handlers set.
            pfContinueLogon = e.pfContinueLogon;
        }


        public virtual void OnAutoReconnecting(int disconnectReason, int attemptCount, out AutoReconnectContinueState pArcContinueStatus)
        {
            // The disconnect reason and the attempt count are both copied in, so handlers can base
            // their choice on how many attempts have been made.
            IMsTscAxEvents_OnAutoReconnectingEvent e = new IMsTscAxEvents_OnAutoReconnectingEvent(disconnectReason, attemptCount);
            parent.RaiseOnOnAutoReconnecting(parent, e);
            // The continue state that handlers stored in the args is returned through the out
            // parameter to steer the reconnect attempt.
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


        public virtual void OnRemoteProgramResult(string bstrRemoteProgram, RemoteProgramResult lError, bool vbIsExecutable)
        {
            // The program name, result code and executable flag are forwarded unchanged.
            IMsTscAxEvents_OnRemoteProgramResultEvent e = new IMsTscAxEvents_OnRemoteProgramResultEvent(bstrRemoteProgram, lError, vbIsExecutable);
            parent.RaiseOnOnRemoteProgramResult(parent, e);
        }


        public virtual void OnRemoteProgramDisplayed(bool vbDisplayed, uint uDisplayInformation)
        {
            // uDisplayInformation keeps its unsigned type from the COM signature when passed into
            // the args.
            IMsTscAxEvents_OnRemoteProgramDisplayedEvent e = new IMsTscAxEvents_OnRemoteProgramDisplayedEvent(vbDisplayed, uDisplayInformation);
            parent.RaiseOnOnRemoteProgramDisplayed(parent, e);
        }


        public virtual void OnLogonError(int lError)
        {
            IMsTscAxEvents_OnLogonErrorEvent e = new IMsTscAxEvents_OnLogonErrorEvent(lError);
            parent.RaiseOnOnLogonError(parent, e);
        }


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


        public virtual void OnMouseInputModeChanged(bool fMouseModeRelative)
        {
            // The relative-mouse flag is copied as is, with no conversion.
            IMsTscAxEvents_OnMouseInputModeChangedEvent e = new IMsTscAxEvents_OnMouseInputModeChangedEvent(fMouseModeRelative);
            parent.RaiseOnOnMouseInputModeChanged(parent, e);
        }
    }
}
