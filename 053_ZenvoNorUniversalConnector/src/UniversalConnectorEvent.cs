/*
 * Tracks one connector request as an event. SetEventInfo marks the event running and assigns its
 * event number and UTC start time. SetRoleInfo takes the caller's identity from the service
 * security context and installs a principal carrying the role names on the current thread.
 * CreateEventHistory writes a single history record and caches it, and EndEvent stamps the end
 * time and closes that record if one exists. The record copies the event number and start time, so
 * SetEventInfo must run before CreateEventHistory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.ServiceModel;
using System.IdentityModel.Policy;
using System.IdentityModel.Claims;
using System.Threading;
using System.Net;

using SV = ZenvoNor.Core;
using SVM = ZenvoNor.Model;
using ZenvoNor.DataAccess;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// UniversalConnectorEvent.
    /// </summary>
    public class UniversalConnectorEvent : SV.EventBase
    {
        /// <summary>
        /// Stays null until SetEventInfo assigns an event number.
        /// </summary>
        private string id = null;
        /// <summary>
        /// Stays DateTime.MinValue until SetEventInfo runs.
        /// </summary>
        private DateTime startTime = DateTime.MinValue;
        private bool running = false;
        /// <summary>
        /// Stays DateTime.MinValue until EndEvent runs.
        /// </summary>
        private DateTime endTime = DateTime.MinValue;
        private string userAuthorizationId = null;
        private string primaryIdentityName = null;

        /// <summary>
        /// Null until CreateEventHistory succeeds; after that it makes further CreateEventHistory
        /// calls return the same record.
        /// </summary>
        private SVM.EventHistory eventHistory = null;

        #region Step in Event

        /// <summary>
        /// Get ID.
        /// </summary>
        public string ID
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Get StartTime.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return startTime;
            }
        }

        /// <summary>
        /// Check running.
        /// </summary>
        public bool Running
        {
            get
            {
                return running;
            }
        }

        /// <summary>
        /// Get EndTime.
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                return endTime;
            }
        }

        /// <summary>
        /// Get UserAuthorizationId.
        /// </summary>
        public string UserAuthorizationId
        {
            get
            {
                return this.userAuthorizationId;
            }
            set
            {
                this.userAuthorizationId = value;
            }
        }

        /// <summary>
        /// Get PrimaryIdentityName.
        /// </summary>
        public string PrimaryIdentityName
        {
            get
            {
                return primaryIdentityName;
            }
            set
            {
                this.primaryIdentityName = value;
            }
        }

        /// <summary>
        /// Init Event.
        /// </summary>
        internal UniversalConnectorEvent()
            : base()
        {
        }

        /// <summary>
        /// Set event info (like id etc.).
        /// </summary>
        public void SetEventInfo()
        {
            this.running = true;
            // The number comes from ManagementLog under the provider-event numbering type.
            this.id = ManagementLog.AssignEventNumber(EventHistoryNumberType.ProviderEvent);
            this.startTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Set user role Info.
        /// </summary>
        public void SetRoleInfo(Dictionary<string, Dictionary<Guid, UserAccountType>> role)
        {
            // When intra process call from outside in ServerUtil(ResidentUtil)
            if (role == null)
            {
                // A null map becomes an empty one, so the principal ends up with no roles.
                role = new Dictionary<string, Dictionary<Guid, UserAccountType>>();
            }
            List<string> roles = new List<string>();
            // Only the outer keys become role names; the inner dictionaries are not read.
            foreach (string key in role.Keys)
            {
                roles.Add(key);
            }

            // Outside a service operation the context is null, and the authorization id and
            // identity name keep whatever values they already had.
            ServiceSecurityContext serviceSecurityContext = ServiceSecurityContext.Current;
            if (serviceSecurityContext == null)
            {
                Logger.DebugLogging(DLevel.DEVELOP, "ServiceSecurityContext.Current is nul");
            }
            else
            {
                AuthorizationContext ctx = serviceSecurityContext.AuthorizationContext;
                if (ctx == null)
                {
                    Logger.DebugLogging(DLevel.DEVELOP, "AuthorizationContext is null");
                }
                else
                {
                    // This id is later written into the history record as the certification
                    // number.
                    this.userAuthorizationId = ctx.Id;
                }

                IIdentity identity = serviceSecurityContext.PrimaryIdentity;
                if (identity == null)
                {
                    Logger.DebugLogging(DLevel.DEVELOP, "PrimaryIdentity is null");
                }
                else
                {
                    this.primaryIdentityName = identity.Name;
                }
            }

            // A null name is replaced by an empty string, because GenericIdentity rejects a null
            // name.
            GenericIdentity ident = new GenericIdentity(this.PrimaryIdentityName ?? string.Empty);
            GenericPrincipal genericPrincipal = new GenericPrincipal(ident, roles.ToArray());
            // The principal is set only on the thread running this call.
            Thread.CurrentPrincipal = genericPrincipal;
        }

        /// <summary>
        /// Get EventHistory.
        /// </summary>
        public SVM.EventHistory EventHistory
        {
            get
            {
                return eventHistory;
            }
        }

        /// <summary>
        /// Create event history.
        /// </summary>
        public SVM.EventHistory CreateEventHistory(string targetInformation, string message)
        {
            return CreateEventHistory(targetInformation, message, null);
        }

        /// <summary>
        /// Create event history.
        /// </summary>
        public SVM.EventHistory CreateEventHistory(string targetInformation, string message, IPAddress ipaddress)
        {
            // A cached record is returned unchanged, and the new arguments are ignored.
            if (this.eventHistory != null)
            {
                return this.eventHistory;
            }

            SVM.EventHistory eve = new ZenvoNor.Model.EventHistory();
            eve.Identifier = Guid.Empty;
            eve.EventNumber = this.id;
            eve.ProviderId = "UniversalConnector";
            eve.DetailId = null;
            eve.OccurredDate = this.startTime;
            eve.AcceptDate = DateTime.UtcNow;
            eve.TargetId = Guid.Empty;
            eve.Uuid = Guid.Empty;
            eve.TargetInformation = targetInformation;
            eve.Message = message;
            eve.AlertType = 0;
            eve.OwningName = null;
            eve.ProviderName = null;
            eve.Resulted = 0;
            eve.Severity = 0;
            eve.EventCategory = 0;
            // The caller's authorization id, if one was captured, is recorded as the certification
            // number.
            eve.CertificationNumber = this.userAuthorizationId;
            // The target address is set only when one is supplied; otherwise the model's default
            // value is kept.
            if (ipaddress != null)
            {
                eve.TargetIPAddress = ipaddress;
            }

            // The record is cached only after ManagementLog.Create returns. If Create throws, the
            // field stays null and a later call tries again.
            ManagementLog.Create(eve, this, EventHistoryLevel.Normal);

            this.eventHistory = eve;
            return eve;
        }

        /// <summary>
        /// End Event.
        /// </summary>
        public void EndEvent()
        {
            running = false;
            endTime = DateTime.UtcNow;
            if (this.eventHistory != null)
            {
                // Only events that created a history record have it closed; others only get their
                // running flag and end time updated.
                ManagementLog.UpdateEventHistoryFin(eventHistory.EventNumber, EventHistoryLevel.Normal, "End of Event");
            }
        }

        #endregion Step in Event
    }
}
