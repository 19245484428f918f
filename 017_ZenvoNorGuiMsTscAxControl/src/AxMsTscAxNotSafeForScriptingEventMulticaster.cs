/*
 * Forwards each callback of the IMsTscAxEvents interface to the AxMsTscAxNotSafeForScripting
 * instance given at construction. Each method packs its arguments into an event-argument object,
 * or a plain EventArgs when there are none. It then calls the parent's RaiseOnOn method of the
 * same event name, passing the parent as sender. Three callbacks have out parameters: for these
 * the argument object is read back after the Raise call, so whatever a handler leaves in it
 * becomes the reply to the caller. ClassInterface None means no class interface is generated, so
 * only the implemented interface is exposed to COM.
 */
namespace ZenvoNor.Gui.MsTscAxControl
{
    using System;
    using System.Runtime.InteropServices;
    
    
    using ZenvoNor.Gui.MsTscAxControl.Interop;
    
    /// <exclude/>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxMsTscAxNotSafeForScriptingEventMulticaster : IMsTscAxEvents
    {
        
        /// <summary>
        /// The control that receives every forwarded event and is also passed as its sender; it is
        /// set once in the constructor and never reassigned here.
        /// </summary>
        private AxMsTscAxNotSafeForScripting parent;
        
        /// <summary>
        /// The parent must not be null: it is stored without a check, so a null parent would make
        /// every later callback throw when it is dereferenced.
        /// </summary>
        public AxMsTscAxNotSafeForScriptingEventMulticaster(AxMsTscAxNotSafeForScripting parent)
        {
            this.parent = parent;
        }
        
        /// <summary>
        /// A fresh EventArgs is built on every call, as in each parameterless callback below;
        /// because the method is virtual, a subclass can override it to intercept the event before
        /// it reaches the parent.
        /// </summary>
        public virtual void OnConnecting()
        {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOnConnecting(this.parent, e);
        }
        
        public virtual void OnConnected()
        {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOnConnected(this.parent, e);
        }
        
        public virtual void OnLoginComplete()
        {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOnLoginComplete(this.parent, e);
        }
        
        /// <summary>
        /// discReason is passed through unchanged; nothing here interprets or maps the code.
        /// </summary>
        public virtual void OnDisconnected(int discReason)
        {
            IMsTscAxEvents_OnDisconnectedEvent e = new IMsTscAxEvents_OnDisconnectedEvent(discReason);
            this.parent.RaiseOnOnDisconnected(this.parent, e);
        }
        
        public virtual void OnEnterFullScreenMode()
        {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOnEnterFullScreenMode(this.parent, e);
        }
        
        public virtual void OnLeaveFullScreenMode()
        {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOnLeaveFullScreenMode(this.parent, e);
        }
        
        /// <summary>
        /// Both strings reach the argument object exactly as received, null or empty included.
        /// </summary>
        public virtual void OnChannelReceivedData(string chanName, string data)
        {
            IMsTscAxEvents_OnChannelReceivedDataEvent e = new IMsTscAxEvents_OnChannelReceivedDataEvent(chanName, data);
            this.parent.RaiseOnOnChannelReceivedData(this.parent, e);
        }
        
        public virtual void OnRequestGoFullScreen()
        {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOnRequestGoFullScreen(this.parent, e);
        }
        
        public virtual void OnRequestLeaveFullScreen()
        {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOnRequestLeaveFullScreen(this.parent, e);
        }
        
        public virtual void OnFatalError(int errorCode)
        {
            IMsTscAxEvents_OnFatalErrorEvent e = new IMsTscAxEvents_OnFatalErrorEvent(errorCode);
            this.parent.RaiseOnOnFatalError(this.parent, e);
        }
        
        public virtual void OnWarning(int warningCode)
        {
            IMsTscAxEvents_OnWarningEvent e = new IMsTscAxEvents_OnWarningEvent(warningCode);
            this.parent.RaiseOnOnWarning(this.parent, e);
        }
        
        /// <summary>
        /// Width and height are forwarded with no range check, so zero or negative values reach
        /// handlers as given.
        /// </summary>
        public virtual void OnRemoteDesktopSizeChange(int width, int height)
        {
            IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent e = new IMsTscAxEvents_OnRemoteDesktopSizeChangeEvent(width, height);
            this.parent.RaiseOnOnRemoteDesktopSizeChange(this.parent, e);
        }
        
        public virtual void OnIdleTimeoutNotification()
        {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOnIdleTimeoutNotification(this.parent, e);
        }
        
        public virtual void OnRequestContainerMinimize()
        {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOnRequestContainerMinimize(this.parent, e);
        }
        
        /// <summary>
        /// The argument object starts with pfAllowClose false, and its value after
        /// RaiseOnOnConfirmClose returns becomes the out value. If the Raise call leaves it
        /// untouched, the caller is told false.
        /// </summary>
        public virtual void OnConfirmClose(out bool pfAllowClose)
        {
            IMsTscAxEvents_OnConfirmCloseEvent e = new IMsTscAxEvents_OnConfirmCloseEvent();
            this.parent.RaiseOnOnConfirmClose(this.parent, e);
            pfAllowClose = e.pfAllowClose;
        }
        
        /// <summary>
        /// Same read-back pattern as OnConfirmClose: the public key goes in, and pfContinueLogon is
        /// returned. It stays false unless it is changed during the Raise call.
        /// </summary>
        public virtual void OnReceivedTSPublicKey(string publicKey, out bool pfContinueLogon)
        {
            IMsTscAxEvents_OnReceivedTSPublicKeyEvent e = new IMsTscAxEvents_OnReceivedTSPublicKeyEvent(publicKey);
            this.parent.RaiseOnOnReceivedTSPublicKey(this.parent, e);
            pfContinueLogon = e.pfContinueLogon;
        }
        
        /// <summary>
        /// disconnectReason and attemptCount go in, and pArcContinueStatus is read back after the
        /// Raise call. If it is left unset, the caller receives the enum's zero value.
        /// </summary>
        public virtual void OnAutoReconnecting(int disconnectReason, int attemptCount, out ZenvoNor.Gui.MsTscAxControl.Interop.AutoReconnectContinueState pArcContinueStatus)
        {
            IMsTscAxEvents_OnAutoReconnectingEvent e = new IMsTscAxEvents_OnAutoReconnectingEvent(disconnectReason, attemptCount);
            this.parent.RaiseOnOnAutoReconnecting(this.parent, e);
            pArcContinueStatus = e.pArcContinueStatus;
        }
        
        public virtual void OnAuthenticationWarningDisplayed()
        {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOnAuthenticationWarningDisplayed(this.parent, e);
        }
        
        public virtual void OnAuthenticationWarningDismissed()
        {
            System.EventArgs e = new System.EventArgs();
            this.parent.RaiseOnOnAuthenticationWarningDismissed(this.parent, e);
        }
        
        /// <summary>
        /// lError keeps its RemoteProgramResult enum type here, unlike the plain int codes passed
        /// by OnFatalError and OnLogonError.
        /// </summary>
        public virtual void OnRemoteProgramResult(string bstrRemoteProgram, ZenvoNor.Gui.MsTscAxControl.Interop.RemoteProgramResult lError, bool vbIsExecutable)
        {
            IMsTscAxEvents_OnRemoteProgramResultEvent e = new IMsTscAxEvents_OnRemoteProgramResultEvent(bstrRemoteProgram, lError, vbIsExecutable);
            this.parent.RaiseOnOnRemoteProgramResult(this.parent, e);
        }
        
        /// <summary>
        /// uDisplayInformation stays unsigned all the way to handlers, with no conversion.
        /// </summary>
        public virtual void OnRemoteProgramDisplayed(bool vbDisplayed, uint uDisplayInformation)
        {
            IMsTscAxEvents_OnRemoteProgramDisplayedEvent e = new IMsTscAxEvents_OnRemoteProgramDisplayedEvent(vbDisplayed, uDisplayInformation);
            this.parent.RaiseOnOnRemoteProgramDisplayed(this.parent, e);
        }
        
        public virtual void OnLogonError(int lError)
        {
            IMsTscAxEvents_OnLogonErrorEvent e = new IMsTscAxEvents_OnLogonErrorEvent(lError);
            this.parent.RaiseOnOnLogonError(this.parent, e);
        }
        
        /// <summary>
        /// iDirection is forwarded as a raw int; nothing here validates or maps it.
        /// </summary>
        public virtual void OnFocusReleased(int iDirection)
        {
            IMsTscAxEvents_OnFocusReleasedEvent e = new IMsTscAxEvents_OnFocusReleasedEvent(iDirection);
            this.parent.RaiseOnOnFocusReleased(this.parent, e);
        }
        
        public virtual void OnUserNameAcquired(string bstrUserName)
        {
            IMsTscAxEvents_OnUserNameAcquiredEvent e = new IMsTscAxEvents_OnUserNameAcquiredEvent(bstrUserName);
            this.parent.RaiseOnOnUserNameAcquired(this.parent, e);
        }
        
        /// <summary>
        /// The single bool is forwarded as received; no previous mode is tracked here.
        /// </summary>
        public virtual void OnMouseInputModeChanged(bool fMouseModeRelative)
        {
            IMsTscAxEvents_OnMouseInputModeChangedEvent e = new IMsTscAxEvents_OnMouseInputModeChangedEvent(fMouseModeRelative);
            this.parent.RaiseOnOnMouseInputModeChanged(this.parent, e);
        }
    }
}
