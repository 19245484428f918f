/*
 * Runs an LDAP user synchronization as a cancellable part, handing the work to an
 * InformationCollectors object it owns. Invoke subscribes to the collector's progress and message
 * events, checks the login user info parameter, starts the synchronization, and turns a cancelled
 * run into a cancel exception. Cancel forwards the request to the collector, and Dispose releases
 * it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;
using ZenvoNor.InformationCollect;


namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// System monitoring parts class for LDAP Server Synchronization.
    /// </summary>
    [AccessibleAttribute]
    public class SyncLDAPUser : PartBase
    {

        /// <summary>LDAP login user info.</summary>
        const string LDAPLOGINUSERINFO = @"ldaploginuserinfo";

        /// <summary>
        /// Created along with the part and released by Dispose; Invoke and Cancel both act on this
        /// same instance.
        /// </summary>
        private InformationCollectors syncldapObj = new InformationCollectors();

        /// <summary>
        /// Initializes a new instance of the SyncLDAPUser class
        /// </summary>
        public SyncLDAPUser()
        {
            this.PartsDescription = ActionSequence.Resource.SyncLDAPUser_PartsDescription;
            this.PartsParamsDescription.Add(SyncLDAPUser.LDAPLOGINUSERINFO, new ParamsDescription(ActionSequence.Resource.SyncLDAPUser_ParamDescription_SyncLDAPUserInfo));

            this.ParamKeyList.Add(new KeyValuePair<string, Type>(
            SyncLDAPUser.LDAPLOGINUSERINFO, typeof(SyncLDAPLoginUserInfo)));

            // Event identifiers this part reports for start, end, cancel and error.
            this.EventStart = 3360;
            this.EventEnd = 3361;
            this.EventCancel = 3362;
            this.EventError = 3363;
        }

        /// <summary>Dispose Method</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.syncldapObj.Dispose();
                // SuppressFinalize runs only on the explicit disposal path.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Dispose Method
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Invoke Method
        /// </summary>
        public override void Invoke()
        {
            try
            {
                // Handlers are attached before the synchronization starts, so progress and
                // messages are forwarded while it runs.
                this.syncldapObj.Sync_ProgressChanged += this.ProgressChanged;
                this.syncldapObj.MessageNotified += this.MessageNotified;
                SyncLDAPLoginUserInfo ldaploginuserinfo = this.PartsParams[SyncLDAPUser.LDAPLOGINUSERINFO] as SyncLDAPLoginUserInfo;

                if (ldaploginuserinfo == null)
                {
                    this.ThrowArgumentNullException(SyncLDAPUser.LDAPLOGINUSERINFO);
                }

                this.ValidateParameter(ldaploginuserinfo);

                this.syncldapObj.SyncLDAPUser(ldaploginuserinfo);

                // A cancelled synchronization still returns from the collector, so cancellation is
                // turned into an exception here.
                if (this.syncldapObj.IsCanceled)
                {
                    this.ThrowCancelException();
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the cancel exception raised above, is logged at INFO
                // and rethrown.
                this.Logger(ZenvoNor.DLevel.INFO, string.Format(CultureInfo.InvariantCulture, "Failed to Sync LDAP Server information. Detail : {0}", ex.Message));
                throw;
            }
        }

        /// <summary>
        /// Cancel Method
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();

            // The base cancel runs first, then the collector is asked to stop its synchronization.
            if (null != syncldapObj)
            {
                syncldapObj.Cancel_SyncLDAP();
            }
        }


        /// <summary>
        /// Sync ProcessChanged Event
        /// </summary>
        /// <param name="source">A source</param>
        /// <param name="args">args</param>
        private void ProgressChanged(object source, EventArgs args)
        {
            this.Logger(DLevel.DEBUG, "Sync ProgressChanged[{0}]", this.syncldapObj.SyncProgress);
            // Copies the collector's progress into this part's Progress each time the collector
            // reports a change.
            this.Progress = this.syncldapObj.SyncProgress;
        }


        /// <summary>
        /// Check whether or not the each parameter is null.
        /// </summary>
        /// <param name="model">SyncLDAP Login UserInfo</param>
        private void ValidateParameter(SyncLDAPLoginUserInfo model)
        {
            // Only null is rejected; an empty user name or password passes through to the
            // synchronization.
            if (model.LoginUserName == null)
            {
                this.ThrowArgumentException(ActionSequence.Resource.Part_SyncLDAPUser_UserNameInfo);
            }

            if (model.LoginPassword == null)
            {
                this.ThrowArgumentException(ActionSequence.Resource.Part_SyncLDAPUser_PassWordInfo);
            }
        }
    }
}
