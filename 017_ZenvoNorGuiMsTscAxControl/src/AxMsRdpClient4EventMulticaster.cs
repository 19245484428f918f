/*
 * Turns callbacks of the IMsTscAxEvents interface into calls on an AxMsRdpClient4 instance. Each
 * callback wraps its arguments in an event object, or in a plain EventArgs when it has none. It
 * then passes that object to the parent's matching RaiseOnOn method, with the parent as the
 * sender. Callbacks with out parameters read their result back from the same event object once
 * that call returns, so the value set there during the call is what goes back to the caller. The
 * parent given to the constructor is the only shared state.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZenvoNor.Gui.MsTscAxControl.Interop;

namespace ZenvoNor.Gui.MsTscAxControl
{
    /// <summary>
    /// ClassInterfaceType.None stops COM from generating a class interface, so callers reach this
    /// object only through the interfaces it implements, here IMsTscAxEvents.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxMsRdpClient4EventMulticaster : IMsTscAxEvents
    {
        /// <summary>
        /// Set once by the constructor and used as both the target and the sender of every
        /// forwarded event. Nothing here checks it for null, so with a null parent each callback
        /// throws when it runs.
        /// </summary>
        private AxMsRdpClient4 parent;

        public AxMsRdpClient4EventMulticaster(AxMsRdpClient4 parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// The methods are virtual, so a subclass can change how one callback is forwarded without
        /// re-implementing the rest.
        /// </summary>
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
        /// discReason is stored unchanged in the event object and is not interpreted here.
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
        /// The channel name and data strings are handed on exactly as received, including null or
        /// empty values.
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
        /// If the raise call leaves pfAllowClose untouched, the caller gets whatever value the
        /// event object's constructor gave it.
        /// </summary>
        public virtual void OnConfirmClose(out bool pfAllowClose)
        {
            IMsTscAxEvents_OnConfirmCloseEvent e = new IMsTscAxEvents_OnConfirmCloseEvent();
            parent.RaiseOnOnConfirmClose(parent, e);
            // Read only after the raise call, so a change made to e during that call is what
            // reaches the caller.
            pfAllowClose = e.pfAllowClose;
        }


        public virtual void OnReceivedTSPublicKey(string publicKey, out bool pfContinueLogon)
        {
            IMsTscAxEvents_OnReceivedTSPublicKeyEvent e = new IMsTscAxEvents_OnReceivedTSPublicKeyEvent(publicKey);
            parent.RaiseOnOnReceivedTSPublicKey(parent, e);
            // Same pattern as OnConfirmClose: the caller receives the pfContinueLogon value the
            // event object holds when the parent's call returns.
            pfContinueLogon = e.pfContinueLogon;
        }


        public virtual void OnAutoReconnecting(int disconnectReason, int attemptCount, out AutoReconnectContinueState pArcContinueStatus)
        {
            IMsTscAxEvents_OnAutoReconnectingEvent e = new IMsTscAxEvents_OnAutoReconnectingEvent(disconnectReason, attemptCount);
            parent.RaiseOnOnAutoReconnecting(parent, e);
            // Copied back after the call, so the continue state left in e is what is returned for
            // this disconnectReason and attemptCount.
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
        /// lError arrives already typed as RemoteProgramResult and is stored as is, together with
        /// the program name and the executable flag.
        /// </summary>
        public virtual void OnRemoteProgramResult(string bstrRemoteProgram, RemoteProgramResult lError, bool vbIsExecutable)
        {
            IMsTscAxEvents_OnRemoteProgramResultEvent e = new IMsTscAxEvents_OnRemoteProgramResultEvent(bstrRemoteProgram, lError, vbIsExecutable);
            parent.RaiseOnOnRemoteProgramResult(parent, e);
        }


        /// <summary>
        /// uDisplayInformation is unsigned and is passed through without any conversion.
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
        /// Like every callback here without an out parameter, this returns nothing and does not
        /// read the event object after the call.
        /// </summary>
        public virtual void OnMouseInputModeChanged(bool fMouseModeRelative)
        {
            IMsTscAxEvents_OnMouseInputModeChangedEvent e = new IMsTscAxEvents_OnMouseInputModeChangedEvent(fMouseModeRelative);
            parent.RaiseOnOnMouseInputModeChanged(parent, e);
        }
    }

}
