/*
 * Identifies a standalone ESX host by the GUID of the machine its manager is installed on, and
 * gives a text for log messages.
 */
using System;

using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    public class Target : ITargetIdentifier
    {
        /// <summary>
        /// Uses the manager's host name when a manager is held, else the GUID, else an empty
        /// string.
        /// </summary>
        public string LogMessage
        {
            get
            {
                string logMessage = "";

                if (this.esxManager != null)
                {
                    logMessage = String.Format(System.Globalization.CultureInfo.CurrentCulture, "StandaloneEsxProvider ESX[{0}]"
                            ,this.esxManager.HostName);
                }
                else if (this.guid != Guid.Empty)
                {
                    logMessage = String.Format(System.Globalization.CultureInfo.CurrentCulture, "GUID[{0}]", this.guid);
                }
                else
                {
                    logMessage = "";
                }

                return logMessage;
            }
        }

        public Guid Guid
        {
            get { return this.guid; }
            // Only an empty GUID can be set, so a non-empty InstalledMachineId stored by the
            // constructor is never replaced.
            set { 
                if ( this.guid == Guid.Empty )
                    this.guid = value; 
            }
        }

        /// <summary>
        /// Always empty for this target.
        /// </summary>
        public Guid Uuid
        {
            get { return Guid.Empty; }
        }

        private Guid guid = Guid.Empty;

        private ZenvoNor.Model.Manager esxManager = null;



        #region Public Constructors

        /// <summary>
        /// manager must not be null, since its InstalledMachineId is read directly.
        /// </summary>
        internal Target(ZenvoNor.Model.Manager manager)
        {
            this.esxManager = manager;
            this.guid = manager.InstalledMachineId;
        }

        #endregion
    }
}
