using System;
using ZenvoNor.Gui.MsTscAxControl.Interop;

namespace ZenvoNor.Gui.MsTscAxControl
{
    /// <summary>
    /// With ClassInterfaceType.None, COM gets no generated class interface, so callers reach this
    /// object only through the interfaces it implements, here the IMsTscAxEvents sink.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxMsRdpClient3EventMulticaster: IMsTscAxEvents
    {
        /// <summary>
        /// Every event goes through this reference. The constructor does not check it for null, so
        /// a null parent fails with a NullReferenceException on the first event rather than at
        /// construction.
        /// </summary>
        private AxMsRdpClient3 parent;
        /// <summary>
        /// One instance is tied to one control. Handlers receive that control as sender, never this
        /// multicaster.
        /// </summary>
        public AxMsRdpClient3EventMulticaster(AxMsRdpClient3 parent)
        {
            this.parent = parent;
        }
    
        /// <summary>
        /// Occurs when MsTscAx control begins transition from an asynchronous disconnected state to a connected state.
        /// </summary>
        public virtual void OnConnecting()
        {
            System.EventArgs e = new System.EventArgs();
            // Each callback builds a fresh args object, so handlers must not keep state in it
            // between events.
            parent.RaiseOnOnConnecting(parent, e);
        }
        
        
        /// <summary>
        /// Occurs when the control has finished the connection process.
        /// </summary>
        public virtual void OnConnected()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnConnected(parent, e);
        }
        
        
        /// <summary>
        /// Occurs after the logon process has completed. The client has received enough information to connect to the terminal server, but this does not necessarily mean that the user has logged on successfully.
        /// </summary>
        public virtual void OnLoginComplete()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnLoginComplete(parent, e);
        }
        
        
        /// <summary>
        /// Occurs when a client is disconnected from the terminal server.
        /// </summary>
        public virtual void OnDisconnected(int discReason)
        {
            // discReason passes through unchanged. Reading it is left to the handlers.
            IMsTscAxEvents_OnDisconnectedEvent e = new IMsTscAxEvents_OnDisconnectedEvent(discReason);
            parent.RaiseOnOnDisconnected(parent, e);
        }
        
        
        /// <summary>
        /// Occurs when the control has entered full-screen mode.
        /// </summary>
        public virtual void OnEnterFullScreenMode()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnEnterFullScreenMode(parent, e);
        }
        
        
        /// <summary>
        /// Occurs when the control has left full-screen mode.
        /// </summary>
        public virtual void OnLeaveFullScreenMode()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnLeaveFullScreenMode(parent, e);
        }
        
        
        /// <summary>
        /// Occurs when an active static virtual channel receives data.
        /// </summary>
        public virtual void OnChannelReceivedData(string chanName, string data)
        {
            // chanName and data are handed over as received, with no check for null or empty
            // values.
            IMsTscAxEvents_OnChannelReceivedDataEvent e = new IMsTscAxEvents_OnChannelReceivedDataEvent(chanName, data);
            parent.RaiseOnOnChannelReceivedData(parent, e);
        }
        
        
        /// <summary>
        /// Occurs when the control requests a transition to full-screen mode.
        /// </summary>
        public virtual void OnRequestGoFullScreen()
        {
            System.EventArgs e = new System.EventArgs();
            // This only passes the request on. Whether the mode actually changes depends on the
            // handlers and the client; OnEnterFullScreenMode reports the actual change.
            parent.RaiseOnOnRequestGoFullScreen(parent, e);
        }
        
        
        /// <summary>
        /// Occurs when the control requests to leave full-screen mode.
        /// </summary>
        public virtual void OnRequestLeaveFullScreen()
        {
            System.EventArgs e = new System.EventArgs();
            // As with the full-screen request, this relays the request only; OnLeaveFullScreenMode
            // reports the actual change.
            parent.RaiseOnOnRequestLeaveFullScreen(parent, e);
        }
        
        
        /// <summary>
        /// Occurs when the client has to terminate the connection due to a non-recoverable error.
        /// </summary>
        public virtual void OnFatalError(int errorCode)
        {
            IMsTscAxEvents_OnFatalErrorEvent e = new IMsTscAxEvents_OnFatalErrorEvent(errorCode);
            parent.RaiseOnOnFatalError(parent, e);
        }
        
        
        /// <summary>
        /// Occurs when there has been an error during execution and the client continues to retain an active connection.
        /// </summary>
        public virtual void OnWarning(int warningCode)
        {
            IMsTscAxEvents_OnWarningEvent e = new IMsTscAxEvents_OnWarningEvent(warningCode);
            parent.RaiseOnOnWarning(parent, e);
        }
        
        
        /// <summary>
        /// Occurs when the size of the remote desktop has changed.
        /// </summary>
        public virtual void OnRemoteDesktopSizeChange(int width, int height)
        {
            // width and height pass through unchanged, with no range check, so handlers must cope
            // with whatever the client reports.
            IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent e = new IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent(width, height);
            parent.RaiseOnOnRemoteDesktopSizeChange(parent, e);
        }
        
        
        /// <summary>
        /// Occurs when the control reports an Idle Timeout notification.
        /// </summary>
        public virtual void OnIdleTimeoutNotification()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnIdleTimeoutNotification(parent, e);
        }
        
        
        /// <summary>
        /// Occurs when the control requests that the container minimize the ActiveX control.
        /// </summary>
        public virtual void OnRequestContainerMinimize()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnRequestContainerMinimize(parent, e);
        }
        
        
        /// <summary>
        /// Occurs when the control requests confirmation before closing the control.
        /// </summary>
        /// <param name="pfAllowClose">true to allow the container to close the RDP control.</param>
        public virtual void OnConfirmClose(out bool pfAllowClose)
        {
            // The out parameter must be assigned on every path. The method's only source for it is
            // the args object, so an exception thrown by a handler leaves the COM call without a
            // reply.
            IMsTscAxEvents_OnConfirmCloseEvent e = new IMsTscAxEvents_OnConfirmCloseEvent();
            // The host's reply exists only after the raise returns, so the raise must come before
            // reading the flag. Handlers run synchronously and share one args object, so the last
            // handler to set pfAllowClose decides.
            parent.RaiseOnOnConfirmClose(parent, e);
            // Whatever the args object holds after the raise goes back to the client. If no
            // handler is attached, that is the value the args object started with.
            pfAllowClose = e.pfAllowClose;
        }
        
        
        /// <summary>
        /// Occurs when the control receives the public key of the terminal server.
        /// </summary>
        /// <param name="publicKey">The public key of the terminal server.</param>
        /// <param name="pfContinueLogon">true to continue with login process, otherwise false.</param>
        public virtual void OnReceivedTSPublicKey(string publicKey, out bool pfContinueLogon)
        {
            IMsTscAxEvents_OnReceivedTSPublicKeyEvent e = new IMsTscAxEvents_OnReceivedTSPublicKeyEvent(publicKey);
            // The logon continues or stops based on this reply, so it must be read only after all
            // handlers have seen the key.
            parent.RaiseOnOnReceivedTSPublicKey(parent, e);
            // If no handler sets pfContinueLogon, the client gets the value the args object was
            // created with.
            pfContinueLogon = e.pfContinueLogon;
        }
        
        
        /// <summary>
        /// Occurs when the control automatically reconnects.
        /// </summary>
        /// <param name="disconnectReason">The reason the control disconnected.</param>
        /// <param name="attemptCount">The number of reconnection attempts.</param>
        /// <param name="pArcContinueStatus">The action taken by the control.</param>
        public virtual void OnAutoReconnecting(int disconnectReason, int attemptCount, out AutoReconnectContinueState pArcContinueStatus)
        {
            // disconnectReason and attemptCount pass through unchanged. Handlers can use
            // attemptCount, for example to stop after a set number of tries by setting
            // pArcContinueStatus.
            IMsTscAxEvents_OnAutoReconnectingEvent e = new IMsTscAxEvents_OnAutoReconnectingEvent(disconnectReason, attemptCount);
            // The client waits on this call for its next reconnect step, so slow handlers delay
            // reconnection.
            parent.RaiseOnOnAutoReconnecting(parent, e);
            // This returns the status left by the last handler that set it, or the status the args
            // object started with if none did.
            pArcContinueStatus = e.pArcContinueStatus;
        }

        /// <summary>
        /// Occurs when the control receives a notification that the client is blocked by authentication policy. When the control received this notification, the control might disconnected, or it might reconnect and go into a state looking for incoming connections from the server.
        /// </summary>
        public virtual void OnAuthenticationWarningDisplayed()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnAuthenticationWarningDisplayed(parent, e);
        }
        
        
        /// <summary>
        /// Occurs when the authentication warning is cleared. If you need to disable the authentication warning notification, you can set DisableAuthenticationWarningDlg authentication option to prevent the remote desktop connection control from displaying that warning.
        /// </summary>
        public virtual void OnAuthenticationWarningDismissed()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOnAuthenticationWarningDismissed(parent, e);
        }
        
        
        /// <summary>
        /// Occurs when there is a remote program result. If an error code is returned, the program may continue to run depending upon the type of error. The ConnectProgress notification through MsRdpClientNotify will have more details on the result.
        /// </summary>
        /// <param name="bstrRemoteProgram">The remote program.</param>
        /// <param name="lError">The type of RemoteProgramResult.</param>
        /// <param name="vbIsExecutable">true if the remote program is executable, otherwise false.</param>
        public virtual void OnRemoteProgramResult(string bstrRemoteProgram, RemoteProgramResult lError, bool vbIsExecutable)
        {
            // lError is passed as the RemoteProgramResult value the client supplied, so handlers
            // should check it before treating the program as started.
            IMsTscAxEvents_OnRemoteProgramResultEvent e = new IMsTscAxEvents_OnRemoteProgramResultEvent(bstrRemoteProgram, lError, vbIsExecutable);
            parent.RaiseOnOnRemoteProgramResult(parent, e);
        }
        
        /// <summary>
        /// Event that signals when the remote program finishes displaying.
        /// </summary>
        /// <param name="vbDisplayed">Returns true if the UI for the remote program window displays. Otherwise, false.</param>
        /// <param name="uDisplayInformation">Currently not used. The caller may pass zero.</param>
        public virtual void OnRemoteProgramDisplayed(bool vbDisplayed, System.UInt32 uDisplayInformation)
        {
            // uDisplayInformation is forwarded even though the summary says it is unused, so the
            // args keep the full signature.
            IMsTscAxEvents_OnRemoteProgramDisplayedEvent e = new IMsTscAxEvents_OnRemoteProgramDisplayedEvent(vbDisplayed, uDisplayInformation);
            parent.RaiseOnOnRemoteProgramDisplayed(parent, e);
        }
        
        /// <summary>
        /// Fires when there is a logon error.
        /// </summary>
        /// <param name="lError">The logon error code. All extended logon error codes are listed under IMsRdcClient::ExtendedDisconnectReason.</param>
        public virtual void OnLogonError(int lError)
        {
            // The code is raw. Handlers must tell logon errors apart by its value.
            IMsTscAxEvents_OnLogonErrorEvent e = new IMsTscAxEvents_OnLogonErrorEvent(lError);
            parent.RaiseOnOnLogonError(parent, e);
        }

        /// <summary>
        /// Indicates the container has released the control from its input focus.
        /// </summary>
        /// <param name="iDirection">A flag that specifies the action that the server state machine generates after the reflected Tab key.</param>
        public virtual void OnFocusReleased(int iDirection)
        {
            // iDirection is forwarded unchanged, so the host can move focus in the matching
            // direction.
            IMsTscAxEvents_OnFocusReleasedEvent e = new IMsTscAxEvents_OnFocusReleasedEvent(iDirection);
            parent.RaiseOnOnFocusReleased(parent, e);
        }

        /// <summary>
        /// Occurs when the control receives confirmation of the user account.
        /// </summary>
        /// <param name="bstrUserName">The user account that was used to authenticate the RDP client session.</param>
        public virtual void OnUserNameAcquired(string bstrUserName)
        {
            // The name may differ from the one the host supplied, since it is the account the
            // session actually used.
            IMsTscAxEvents_OnUserNameAcquiredEvent e = new IMsTscAxEvents_OnUserNameAcquiredEvent(bstrUserName);
            parent.RaiseOnOnUserNameAcquired(parent, e);
        }

        /// <summary>
        /// Indicates whether the client should send absolute or relative coordinates for mouse movement.
        /// </summary>
        /// <param name="fMouseModeRelative">true if the pointer is in relative mode; otherwise, false.</param>
        public virtual void OnMouseInputModeChanged(bool fMouseModeRelative)
        {
            // The flag is forwarded as is, so handlers that track the pointer mode must update on
            // every change.
            IMsTscAxEvents_OnMouseInputModeChangedEvent e = new IMsTscAxEvents_OnMouseInputModeChangedEvent(fMouseModeRelative);
            parent.RaiseOnOnMouseInputModeChanged(parent, e);
        }        
    }
}
