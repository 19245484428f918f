namespace ZenvoNor.Provider.VCNSProvider.Operation.VXLAN
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.Model;
    using System.Globalization;
    using ZenvoNor.Provider.VCNSProvider.Operation.Collect;

    /// <summary>
    /// Represent to configure vxlan class on VCNS provider.
    /// </summary>
    public class ConfigureNetwork : VCNSOperationBase, IConfigureNetwork
    {
        /// <summary>
        /// VirtualNetworkScope data.
        /// </summary>
        private VirtualNetworkScope Scope;

        /// <summary>
        /// OverlayVlanSetting data.
        /// </summary>
        private OverlayVlanSetting Vxlan;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigureNetwork"/> class.
        /// </summary>
        /// <param name="manager">Target manager object.</param>
        /// <param name="machine">Skip. It is the setting for NFS Provider.</param>
        /// <param name="device">Skip. It is the setting for NFS Provider.</param>
        /// <param name="datacenter">Target datacenter object.</param>
        /// <param name="profiles">Target network profiles.</param>
        public ConfigureNetwork(Manager manager, Machine machine, NetworkDevice device, PhysicalGroup datacenter, IList<NetworkProfile> profiles)
            : base(manager, true, Resources.OperationConfigureVxlan, true)
        {
            // Machine and NetworkDevice are never assigned here, so both properties stay null for
            // this provider.
            this.Datacenter = datacenter;
            this.NetworkProfiles = profiles;
        }

        #region IConfigureNetwork 메ンバ

        /// <summary>
        /// Gets the machine. Target machine.
        /// </summary>
        /// <value>The machine.</value>
        public Machine Machine { get; private set; }

        /// <summary>
        /// Gets the target network device (NFS Provider Only).
        /// </summary>
        /// <value>The device.</value>
        public NetworkDevice NetworkDevice { get; private set; }

        /// <summary>
        /// Gets the target data center.
        /// </summary>
        /// <value>The data center.</value>
        public PhysicalGroup Datacenter { get; private set; }

        /// <summary>
        /// Gets the target network profiles.
        /// </summary>
        /// <value>The network profiles.</value>
        public IList<NetworkProfile> NetworkProfiles { get; private set; }
        #endregion

        /// <summary>
        /// Output logs at the start of the method.
        /// </summary>
        protected override void LoggingStart()
        {
            Logger.StartLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceStartOperation, this.OperationName, string.Empty));
            base.LoggingStart();
        }

        /// <summary>
        /// Output logs at the end of the method.
        /// </summary>
        protected override void LoggingEnd()
        {
            base.LoggingEnd();
            Logger.EndLog(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.TraceEndOperation, this.OperationName), this.Stopwatch.Elapsed);
        }

        /// <summary>
        /// Validates the parameter.
        /// </summary>
        protected override void ValidateParameter()
        {
            // Validate Manager Type.
            base.ValidateParameter();

            // Validate Network Profiles.
            if (this.NetworkProfiles == null || this.NetworkProfiles.Count <= 0)
            {
                // An empty or null profile list is rejected here because MainOperation divides by
                // the profile count.
                this.ThrowArgumentException(
                    ProviderUtility.GetMethodName(),
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorArgumentException, "NetworkProfile"));
            }
        }

        /// <summary>
        /// General procedures.
        /// </summary>
        protected override void MainOperation()
        {
            // The increments of 75 %
            int step = 75 / this.NetworkProfiles.Count;

            // Profiles are handled in list order; an exception on one profile stops the loop, and
            // the profiles before it are not rolled back.
            foreach (NetworkProfile profile in this.NetworkProfiles)
            {
                // Get Parameter
                this.GetParameter(profile);

                // Only ADD and DELETE are handled; any other request value throws before the
                // notification below is sent.
                ProfileRequest request = profile.Request;
                switch (request)
                {
                    case ProfileRequest.ADD:
                        this.CreateVcnsVxlan();
                        break;
                    case ProfileRequest.DELETE:
                        this.DeleteVcnsVxlan();
                        break;
                    default:
                        this.ThrowNotSupportedException(ProviderUtility.GetMethodName(), string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
                        break;
                }

                // The message uses the Scope and Vxlan just loaded by GetParameter for this
                // profile.
                this.NotifyMessage(string.Format(
                    CultureInfo.CurrentCulture, profile.Request == ProfileRequest.ADD ? Resources.UsualCreateVxlan : Resources.UsualDeleteVxlan, this.Vxlan.Name, this.Scope.Name));

                // Each profile adds an equal share of 75 percent using integer division; with 4
                // profiles the step is 18, so the total reaches 72.
                this.SetProgressPercentage(ProviderUtility.GetMethodName(), step);
            }

            // Collect Manager
            CollectManager collector = new CollectManager(this.Manager, false, true);
            // After all profiles are applied, the manager is collected again so the CMDB reflects
            // the wires just created or deleted.
            collector.Invoke();
        }

        /// <summary>
        /// This method gets the VirtualNetworkScope and OverlayVlanSetting objects.
        /// </summary>
        /// <param name="profile">Network profile data.</param>
        private void GetParameter(NetworkProfile profile)
        {
            // The transaction is only read from and never committed; it just scopes the lookup.
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                // Get VirtualNetworkScope information
                this.Scope = CmdbUtility.GetVirtualNetworkScope(t, profile.TargetGuid);
            }

            // Get Vxlan information.
            this.Vxlan = profile.ModelBase as OverlayVlanSetting;

            // Both values are needed: the scope picks the transport zone, and the setting gives
            // the wire name.
            if (this.Scope == null || this.Vxlan == null)
            {
                this.ThrowArgumentException(
                    ProviderUtility.GetMethodName(),
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
            }
        }

        /// <summary>
        /// This method removes VCNS API Vxlan data.
        /// </summary>
        private void DeleteVcnsVxlan()
        {
            List<VirtualNetworkScope> list = this.GetVirtualNetworkScopeList();
            // The scope is matched by exact, case-sensitive name here, unlike the create path,
            // which ignores case.
            VirtualNetworkScope targetScope = list.Find(vcsnScope => vcsnScope.Name == Scope.Name);

            if (targetScope == null)
            {
                this.ThrowOperationException(
                    ProviderUtility.GetMethodName(),
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
            }

            // Wire names are compared ignoring case in the current culture.
            OverlayVlanSetting target = new List<OverlayVlanSetting>(targetScope.VxlanList).Find(vcsnVxlan => vcsnVxlan.Name.Equals(this.Vxlan.Name, StringComparison.CurrentCultureIgnoreCase));

            if (target == null)
            {
                // A wire that is already absent is treated as deleted, so repeating a DELETE does
                // not fail.
                return;
            }

            this.DeleteVxlan(target);
        }

        /// <summary>
        /// This method creates VCNS API Vxlan data.
        /// </summary>
        private void CreateVcnsVxlan()
        {
            List<VirtualNetworkScope> list = this.GetVirtualNetworkScopeList();
            // The scope is matched ignoring case in the current culture.
            VirtualNetworkScope targetScope = list.Find(vcsnScope => vcsnScope.Name.Equals(this.Scope.Name, StringComparison.CurrentCultureIgnoreCase));

            // Check VCNS Port Group Target.
            if (targetScope == null)
            {
                this.ThrowOperationException(
                    ProviderUtility.GetMethodName(),
                    string.Format(CultureInfo.CurrentCulture, Resources.ErrorNotFoundParameter));
            }

            OverlayVlanSetting existTarget = new List<OverlayVlanSetting>(targetScope.VxlanList).Find(vcsnVxlan => vcsnVxlan.Name.Equals(this.Vxlan.Name, StringComparison.CurrentCultureIgnoreCase));

            // A wire with the same name already exists, so creation is skipped and only a trace is
            // written; repeating an ADD is idempotent.
            if (existTarget != null)
            {
                Logger.DebugLog(ProviderUtility.GetMethodName(), DLevel.DEBUG3, string.Format(CultureInfo.CurrentCulture, Resources.TraceSkipCreateVcnsData, ModelStringBuilder.GetOverlayVlanSetting(existTarget)));
                return;
            }

            this.CreateVxlan(this.Vxlan, targetScope);
        }
    }
}
