/*
 * Builds the parts of a VMware VirtualMachineConfigSpec for reconfiguring one virtual machine. An
 * abstract base holds the target host, VM and reconfiguration option. It keeps only the supplied
 * models whose exact runtime type is listed in ConfigureModelType, and it lets ConfigureImpl run
 * only when SuccessValidate is true. The system-name, CPU and memory subclasses each take the
 * first matching model in PrepareObjectImpl and compare it with the VM's current values to set
 * their changed flags. ValidateImpl then checks only the flagged values, and ConfigureImpl writes
 * only those fields into the spec. ValidateImpl throws when no model was captured, so
 * PrepareObjectImpl must run first. A device subclass copies the spec's deviceChange array into a
 * list, hands it to a derived class to edit, and writes it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// ConfigSpecåŸçç¹æ§ãå®ç¾©ãã¾ãã
    /// </summary>
    internal abstract class ConfigSpecBuilderSpec : VirtualMachineConfigSpecBuilderParam
    {

        /// <summary>
        /// ã¢ãã«é åãç¹é¨å±ä¸ãã¾ãã
        /// </summary>
        private ConfigSpecBuilderModel[] models;

        /// <summary>
        /// å¯¾è±¡ã®ãã¹ãã·ã¹ãã ãç¹é¨å±ä¸ãã¾ãã
        /// </summary>
        private HostSystem targetHost;

        /// <summary>
        /// å¯¾è±¡ã®ä»®æ³ãã·ã³ãç¹é¨å±ä¸ãã¾ãã
        /// </summary>
        private VirtualMachine targetVM;

        /// <summary>
        /// åæ§æãªãã·ã§ã³ãç¹é¨å±ä¸ãã¾ãã
        /// </summary>
        private RecommendedReconfigOption reconfigOption;

        /// <summary>
        /// è¨­å®å¯¾è±¡ã¢ãã«ã®åãåå¾ãã¾ãã
        /// </summary>
        protected abstract Type[] ConfigureModelType { get; }

        /// <summary>
        /// ConfigureImplã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        protected abstract bool ConfigureImpl(ref VirtualMachineConfigSpec spec);

        /// <summary>
        /// è¨­å®å¯¾è±¡ã¢ãã«é åãåå¾ãã¾ãã
        /// </summary>
        protected ConfigSpecBuilderModel[] Models
        {
            get { return models; }

        }

        /// <summary>
        /// å¯¾è±¡ã®ãã¹ãã·ã¹ãã ãåå¾ãã¾ãã
        /// </summary>
        internal HostSystem TargetHost
        {
            get { return targetHost; }
        }

        /// <summary>
        /// å¯¾è±¡ã®ä»®æ³ãã·ã³ãåå¾ãã¾ãã
        /// </summary>
        internal VirtualMachine TargetVM
        {
            get { return targetVM; }
        }

        /// <summary>
        /// åæ§æãªãã·ã§ã³ãåå¾ãã¾ãã
        /// </summary>
        protected RecommendedReconfigOption ReconfigOption
        {
            get { return reconfigOption; }
        }

        /// <summary>
        /// ã¤ã³ã¹ã¿ã³ã¹ãåæåãã¾ãã
        /// </summary>
        /// <param name="method">éç¥ã®ãã³ãã©</param>
        /// <param name="priority">åªåº¦</param>
        /// <param name="doValidate">æ§è¦ãæ¤è¨¼ãã¹ãã</param>
        /// <param name="targetHost">å¯¾è±¡ã®ãã¹ãã·ã¹ãã </param>
        /// <param name="targetVM">å¯¾è±¡ã®ä»®æ³ãã·ã³</param>
        /// <param name="reconfigOption">åæ§æãªãã·ã§ã³</param>
        internal ConfigSpecBuilderSpec(
            VMwareOperation.NotifyMessageMethod method,
            int priority,
            bool doValidate,
            HostSystem targetHost,
            VirtualMachine targetVM,
            RecommendedReconfigOption reconfigOption)
            : base(method, priority, doValidate)
        {
            // The constructor stores the values without checking them; a null host, VM or option
            // is rejected later by ValidateImpl. The shorter overload passes int.MaxValue as the
            // priority and true for doValidate.
            this.targetHost = targetHost;
            this.targetVM = targetVM;
            this.reconfigOption = reconfigOption;
        }

        /// <summary>
        /// ã¤ã³ã¹ã¿ã³ã¹ãåæåãã¾ãã
        /// </summary>
        /// <param name="method">éç¥ã®ãã³ãã©</param>
        /// <param name="targetHost">å¯¾è±¡ã®ãã¹ãã·ã¹ãã </param>
        /// <param name="targetVM">å¯¾è±¡ã®ä»®æ³ãã·ã³</param>
        /// <param name="reconfigOption">åæ§æãªãã·ã§ã³</param>
        internal ConfigSpecBuilderSpec(
            VMwareOperation.NotifyMessageMethod method,
            HostSystem targetHost,
            VirtualMachine targetVM,
            RecommendedReconfigOption reconfigOption)
            : this(method, int.MaxValue, true, targetHost, targetVM, reconfigOption)
        { }

        /// <summary>
        ///  SetConfigSpecBuilderModelã¡ã½ãã
        /// </summary>
        ///  ConfigSpecBuilderModelæ¿å¥ã¡ã½ãã
        /// <param name="models">ã¢ãã«</param>
        internal void SetConfigSpecBuilderModels(ConfigSpecBuilderModel[] models)
        {
            // Models becomes null when the input is null or empty, or when ConfigureModelType is
            // null or empty. Otherwise it holds the matching models, and that array may be empty.
            // Subclasses therefore test for both null and zero length before reading Models[0].
            this.models = GetConfigSpecBuilderModels(models);
        }

        /// <summary>
        ///  FilterBuilderModelã¡ã½ãã
        /// </summary>
        /// <param name="models">ã¢ãã«</param>
        /// <param name="types">IModelä¸è¦§</param>
        private ConfigSpecBuilderModel[] FilterBuilderModel(ConfigSpecBuilderModel[] models, Type[] types)
        {
            // A null type list yields null rather than an empty array. Callers treat the two the
            // same, so no model is configured either way.
            if (types == null || types.Length == 0)
            {
                return null;
            }
            // Matching uses GetType().Equals, so only the exact listed type is kept and subclasses
            // of it are dropped. Array.FindAll keeps the input order, which makes Models[0] the
            // first matching model the caller supplied.
            return Array.FindAll(
                models,
                delegate(ConfigSpecBuilderModel model)
                {
                    foreach (Type type in types)
                    {
                        if (model.GetType().Equals(type))
                        {
                            return true;
                        }
                    }
                    return false;
                });
        }

        /// <summary>
        /// GetConfigSpecBuilderModelsã¡ã½ãã
        /// </summary>
        /// <param name="models">ã¢ãã«</param>
        private ConfigSpecBuilderModel[] GetConfigSpecBuilderModels(ConfigSpecBuilderModel[] models)
        {
            // This check returns before FilterBuilderModel runs, so Array.FindAll never receives a
            // null array, which it would reject with ArgumentNullException.
            if (models == null || models.Length == 0)
            {
                return null;
            }
            return FilterBuilderModel(models, ConfigureModelType);
        }

        /// <summary>
        ///  ValidateImplã¡ã½ãã
        /// </summary>
        protected override void ValidateImpl()
        {
            // The checks run in the order host, VM, option, and only the first missing one is
            // reported. Subclass ValidateImpl overrides call this first, before they read
            // TargetVM.
            if (TargetHost == null)
            {
                throw new OperationException("TargetHost is not specified.");
            }
            else if (TargetVM == null)
            {
                throw new OperationException("TargetVM is not specified.");
            }
            else if (ReconfigOption == null)
            {
                throw new OperationException("ReconfigOption is not specified.");
            }
        }

        /// <summary>
        /// Configureã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        internal bool Configure(ref VirtualMachineConfigSpec spec)
        {
            try
            {
                // When SuccessValidate is false, the spec is left untouched and false is returned
                // without an exception. Any exception from ConfigureImpl has its message logged
                // and is then rethrown with "throw;", which keeps the original stack trace.
                if (SuccessValidate)
                {
                    return ConfigureImpl(ref spec);
                }
            }
            catch (Exception ex)
            {
                VMwareLogger.Trace1.Log(ex.Message);
                throw;
            }
            return false;
        }

        /// <summary>
        /// CheckConfigurationForRunningã¡ã½ãã
        /// </summary>
        ///  å®æ½å¹ç¡§ã¡ã½ããç¨)
        protected bool CheckConfigurationForRunning()
        {
            // The power-state checks apply only while the EnableCheckPowerStatus DWORD read
            // through RegistryUtility equals 1; any other value makes all three helpers return
            // false. Here "running" means any state other than poweredOff, so a suspended VM also
            // counts.
            return RegistryUtility.TryGetDword(
              "EnableCheckPowerStatus", 1) == 1
              && TargetVM.PowerState != VirtualMachinePowerState.poweredOff;
        }

        /// <summary>
        /// CheckConfigurationForPoweredOnã¡ã½ãã
        /// </summary>
        ///  å®æ½å¹ç¡§ã¡ã½ããç¨)
        protected bool CheckConfigurationForPoweredOn()
        {
            // This returns true only for poweredOn, and only while the EnableCheckPowerStatus
            // value equals 1.
            return RegistryUtility.TryGetDword(
              "EnableCheckPowerStatus", 1) == 1
              && TargetVM.PowerState == VirtualMachinePowerState.poweredOn;
        }

        /// <summary>
        /// CheckConfigurationForSuspendã¡ã½ãã
        /// </summary>
        ///  å®æ½å¹ç¡§ã¡ã½ããç¨)
        protected bool CheckConfigurationForSuspend()
        {
            // This returns true only for suspended, and only while the EnableCheckPowerStatus
            // value equals 1.
            return RegistryUtility.TryGetDword(
              "EnableCheckPowerStatus", 1) == 1
              && TargetVM.PowerState == VirtualMachinePowerState.suspended;
        }
    }

    /// <summary>
    /// ConfigSpecåã®ãã€ã¹è¨­å®ã¯ã©ã¹ã«å¯¾ãããã®ç¹æ§ãå®ç¾©ãã¾ãã
    /// </summary>
    internal abstract class DeviceConfigSpecBuilderSpec : ConfigSpecBuilderSpec
    {
        #region Properties
        /// <summary>
        /// ãã¤ã¹ãã¼ãåå¾ã»è¨­å®ãã¾ãã
        /// </summary>
        private int deviceKey;

        /// <summary>
        /// DeviceKeyã®ä½¿ç¨ãããã¼ã¿éã¨æ°ã«ä¾å­ãã¾ãã
        /// VirtualCdromã¨VirtualIDEControllerãåæã«DeviceKeyéè¤ã«ãªãã®ã§ã
        /// deviceKeyã1æ¸ç®ãã¦ä½¿ç¨ãã¦ãã¾ãã
        /// æ¬¡åä»¥éDeviceKeyãåå¾ãã¦ãã¬ã¤ã¹ã§ããã©ã«ããªã?ã§éè¤ãªããç¨æãã¦ãã¾ãã
        /// </summary>
        protected int DeviceKey
        {
            // Every read pre-decrements the stored value, so each read yields a new key. After
            // setting 0, two reads give -1 and then -2. A read made only to inspect the value also
            // uses up a key.
            get { return --deviceKey; }
            set { deviceKey = value; }
        }
        #endregion

        /// <summary>
        /// DeviceConfigSpecBuilderUtilityã¯ã©ã¹ã®ã³ã³ã¹ããã©ã¯ã¿
        /// </summary>
        /// <param name="method">éç¥ã¡ã½ãã</param>
        /// <param name="targetHost">å¯¾è±¡ã¨ãªãã¹ãã·ã¹ãã</param>
        /// <param name="machine">å¯¾è±¡ã¨ãªãä»®æ³ãã·ã³</param>
        /// <param name="reconfigOption">åæ§æãªãã·ã§ã³</param>
        internal DeviceConfigSpecBuilderSpec(
            VMwareOperation.NotifyMessageMethod method,
            HostSystem targetHost,
            VirtualMachine machine,
            RecommendedReconfigOption reconfigOption)
            : base(method, targetHost, machine, reconfigOption)
        { }

        #region Methods
        /// <summary>
        /// ConfigureImplã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        protected override bool ConfigureImpl(ref VirtualMachineConfigSpec spec)
        {
            // A null deviceChange becomes an empty list. ConfigureDevice works on this copy, and
            // the spec's array is always replaced by the list's contents afterwards. A null
            // deviceChange therefore ends up as an empty array even when nothing is added, and the
            // bool result passes through unchanged.
            List<VirtualDeviceConfigSpec> list =
                spec.deviceChange == null
                ? new List<VirtualDeviceConfigSpec>()
                : new List<VirtualDeviceConfigSpec>(spec.deviceChange);

            bool result = ConfigureDevice(ref list);
            spec.deviceChange = list.ToArray();
            return result;
        }

        /// <summary>
        /// ConfigureDeviceã¡ã½ãã
        /// </summary>
        /// <param name="specList">VirtualDeviceConfigSpec list</param>
        protected abstract bool ConfigureDevice(ref List<VirtualDeviceConfigSpec> specList);
        #endregion
    }

    /// <summary>
    /// SystemConfigBuilderSpecã¯ã©ã¹
    /// </summary>
    /// ã·ã¹ãã è¨­å®ã®å¤æ´ã®ãã®ãæ±ãã¯ã©ã¹ãue_ãé¨å±ãããã¼ã¯æå«vue_ã«å¤æ´
    internal class SystemConfigBuilderSpec : ConfigSpecBuilderSpec
    {
        /// <summary>
        /// This is set in PrepareObjectImpl from Models[0] and stays null until then or when no
        /// system model matched. ValidateImpl rejects a null model.
        /// </summary>
        private SystemConfigBuilderModel model;
        /// <summary>
        /// This is true only when a non-empty new name differs from the VM's current name, ignoring
        /// case. Both ValidateImpl and ConfigureImpl act on it.
        /// </summary>
        private bool changedNname = false;

        /// <summary>
        /// IModelä¸è¦§ãåå¾ãã¾ãã
        /// </summary>
        protected override Type[] ConfigureModelType
        {
            get { return new Type[] { typeof(SystemConfigBuilderModel) }; }
        }

        /// <summary>
        /// ã¤ã³ã¹ã¿ã³ã¹ãåæåãã¾ãã
        /// </summary>
        /// <param name="method">éç¥ã®ãã³ãã©</param>
        /// <param name="targetHost">å¯¾è±¡ã®ãã¹ãã·ã¹ãã </param>
        /// <param name="targetVM">å¯¾è±¡ã®ä»®æ³ãã·ã³</param>
        /// <param name="reconfigOption">åæ§æãªãã·ã§ã³</param>
        internal SystemConfigBuilderSpec(
            VMwareOperation.NotifyMessageMethod method,
            HostSystem targetHost,
            VirtualMachine targetVM,
            RecommendedReconfigOption reconfigOption)
            : base(method, targetHost, targetVM, reconfigOption)
        { }

        /// <summary>
        /// PrepareObjectImplã¡ã½ãã
        /// </summary>
        protected override void PrepareObjectImpl()
        {
            // Each early return leaves changedNname false, so nothing is written to the spec. A
            // model that fails validation or is disabled is still assigned at the next step, so
            // ValidateImpl will not report it as missing.
            if (Models == null || Models.Length == 0)
            {
                return;
            }
            model = Models[0] as SystemConfigBuilderModel;
            if (model == null)
            {
                return;
            }
            if (!model.SuccessValidate)
            {
                return;
            }
            if (object.Equals(model.Request, ProfileRequest.Disabled))
            {
                return;
            }
            // ã·ã¹ãã è¨­å®ã®ååãå¥åããã¦ããªãå ´åã¯ã½?
            if (string.IsNullOrEmpty(model.NewName))
            {
                return;
            }
            // The comparison ignores case, so renaming "web01" to "Web01" gives 0 and is not
            // treated as a change. A rename that only changes letter case is never sent.
            if (string.Compare(model.NewName, TargetVM.Name, true) != 0)
            {
                changedNname = true;
            }
        }

        /// <summary>
        /// PrintLogObjectImplã¡ã½ãã
        /// </summary>
        protected override void PrintLogObjectImpl()
        {
            // Only the changed flag is logged, not the new name.
            VMwareLogger.Trace1.Log(String.Format("System : Name[{0}]", changedNname));
        }

        /// <summary>
        /// ValidateImplã¡ã½ãã
        /// </summary>
        protected override void ValidateImpl()
        {
            // The base checks come first, so TargetVM is known to be non-null before it is used in
            // the duplicate-name lookup below.
            base.ValidateImpl();
            // ã·ã¹ãã è¨­å®ã®æ¤è¨¼
            if (model == null)
            {
                throw new OperationException("Model is not specified.");
            }

            // ä»®æ³ã®ååã«å¤æ´ãããå ´åã®ã½?
            if (changedNname)
            {
                // The lookup runs only when renaming, on the VM's own connection. If any VM is
                // found under the new name, a DuplicateNameException is thrown before anything is
                // written to the spec.
                VirtualMachine vm = VirtualMachine.FindByName(TargetVM.Conn, model.NewName);
                if (vm != null)
                {
                    throw new DuplicateNameException(
                        string.Format(Resource.DuplicateVMName, model.NewName));
                }
            }
        }

        /// <summary>
        /// ConfigureImplã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        protected override bool ConfigureImpl(ref VirtualMachineConfigSpec spec)
        {
            // model is read here without a null check; ValidateImpl throws when it is null.
            if (!model.SuccessValidate)
            {
                return false;
            }

            // ä»®æ³ã®ååãå¤æ´ããå ´åã¯ã½?
            if (changedNname)
            {
                // Only spec.name is written. true is returned only when a rename goes into the
                // spec; otherwise the spec is unchanged and the result is false.
                spec.name = model.NewName;
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// CpuConfigBuilderSpecã®å®ç¾©ã
    /// </summary>
    /// CPUè¨­å®æ§ç¯ã¯ã©ã¹
    internal class CpuConfigBuilderSpec : ConfigSpecBuilderSpec
    {
        /// <summary>
        /// This is captured from Models[0] in PrepareObjectImpl. ValidateImpl and ConfigureImpl
        /// both dereference it.
        /// </summary>
        private CpuConfigBuilderModel model;
        /// <summary>
        /// The four changed flags are set only in PrepareObjectImpl. Validation checks, and
        /// ConfigureImpl writes, only the values whose flags are true.
        /// </summary>
        private bool changedNumCpu = false;
        private bool changedShare = false;
        private bool changedLimit = false;
        private bool changedReservation = false;
        /// <summary>
        /// This is true when the owner of the VM's resource pool has the ClusterComputeResource
        /// type. It makes InStandaloneVI4 return false.
        /// </summary>
        private bool inCluster = false;
        /// <summary>
        /// This holds the pool's cpuAllocation and stays null when the pool has no config or no CPU
        /// allocation. LimitMaxValue then falls back to VCpuMaxMhz.
        /// </summary>
        private ResourceAllocationInfo allocationInfo = null;
        /// <summary>
        /// This is read by ValidateImpl as the cores per socket. A value of 0 or less, or one above
        /// SupportedMaxCpuCores, is replaced by the VM's current NumCoresPerSocket.
        /// </summary>
        public int CoresPerSocketInCustomProperty;

        /// <summary>
        /// VCPUã®å¢æ°ãããã³ãä¸æéå¤ãæ±ºå®ãã¾ãã
        /// </summary>
        /// <remarks>
        /// ãå¤ãæªç¥ãããæ±åã¨è¦ä»¥æ  ethstr_id=-1
        /// </remarks>
        private int VCpuMaxMhz
        {
            // The result is -1 when the host, its hardware summary or its cpuMhz is missing, or
            // when the VM is null or reports 0 vCPUs. Otherwise it is the vCPU count multiplied by
            // the host's per-CPU MHz. Example: a change from 4 to 6 vCPUs on a 2400 MHz host gives
            // 6 × 2400 = 14400. It uses model.Quantity when changedNumCpu is set, so the result
            // depends on PrepareObjectImpl.
            get
            {
                // å¤ãæªç¥ã ãã°æ±åã¨è¦ä»¥æ  ethstr_id=-1
                if (TargetHost == null
                 || TargetHost.HardwareSummary == null
                 || TargetHost.HardwareSummary.cpuMhz == 0)
                {
                    return -1;
                }

                // å¤ãæªç¥ã ãã°æ±åã¨è¦ä»¥æ  ethstr_id=-1
                if (TargetVM == null
                 || TargetVM.CPU == 0)
                {
                    return -1;
                }

                // å¢æ°å¾ã®CPUæ°ã
                int assumeNumCpu = changedNumCpu ? model.Quantity : TargetVM.CPU;

                // ClockFrequencyã¨ãªãã®ã§CpuCoreså±æ§ã¯å©ç¨ããªãã ethstr_id=33562
                return assumeNumCpu * TargetHost.HardwareSummary.cpuMhz;
            }
        }

        /// <summary>
        /// LimitMaxValueã®ãããã£ãåå¾ãã¾ãã
        /// </summary>
        /// <remarks>
        /// ãå¤ãæªç¥ãããæ±åã¨è¦ä»¥æ  ethstr_id=-1
        /// </remarks>
        private int LimitMaxValue
        {
            // Outside a cluster on a manager that ValidateManagerVersion40Under does not match,
            // the MHz estimate is used. It is also used when the pool has no CPU allocation.
            // Otherwise the pool's limit is cast to int, so a pool limit of -1 comes back as -1.
            get
            {
                if (InStandaloneVI4)
                {
                    return VCpuMaxMhz;
                }

                // å¤ãæªç¥ã ãã°æ±åã¨è¦ä»¥æ  ethstr_id=-1
                if (allocationInfo == null)
                {
                    return VCpuMaxMhz;
                }

                return (int)allocationInfo.limit;
            }
        }

        /// <summary>
        /// ã¹ã¿ã³ããã³æ§æãã¼ã¸ã§ã³4.xã§ã¯ãªãã«ãããµã¼ãç®¡çã®ä»®æ³ãã·ã³ãç®¡çãã¦ããå ´åãæ±ºå®ãã¾ãã
        /// </summary>
        private bool InStandaloneVI4
        {
            // The result is false inside a cluster, or when ValidateManagerVersion40Under returns
            // true for the connection's about info. Otherwise it is true. The check reads
            // TargetVM.Conn, so TargetVM must be set.
            get
            {
                if (inCluster)
                {
                    return false;
                }

                if (TargetVM.Conn.ValidateManagerVersion40Under(
                    TargetVM.Conn.ServiceContent.about))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// IModelä¸è¦§ãåå¾ãã¾ãã
        /// </summary>
        protected override Type[] ConfigureModelType
        {
            // Only CpuConfigBuilderModel instances survive the filter in
            // SetConfigSpecBuilderModels.
            get { return new Type[] { typeof(CpuConfigBuilderModel) }; }
        }

        /// <summary>
        /// ã¤ã³ã¹ã¿ã³ã¹ãåæåãã¾ãã
        /// </summary>
        /// <param name="method">éç¥ã®ãã³ãã©</param>
        /// <param name="targetHost">å¯¾è±¡ã®ãã¹ãã·ã¹ãã </param>
        /// <param name="targetVM">å¯¾è±¡ã®ä»®æ³ãã·ã³</param>
        /// <param name="reconfigOption">åæ§æãªãã·ã§ã³</param>
        internal CpuConfigBuilderSpec(
            VMwareOperation.NotifyMessageMethod method,
            HostSystem targetHost,
            VirtualMachine targetVM,
            RecommendedReconfigOption reconfigOption)
            : base(method, targetHost, targetVM, reconfigOption)
        { }

        /// <summary>
        /// PrepareObjectImplã¡ã½ãã
        /// </summary>
        protected override void PrepareObjectImpl()
        {
            // Each early return leaves every changed flag false and allocationInfo null.
            // ConfigureImpl then finds nothing changed and disables the profile.
            if (Models == null || Models.Length == 0)
            {
                return;
            }
            model = Models[0] as CpuConfigBuilderModel;
            if (model == null)
            {
                return;
            }
            if (!model.SuccessValidate)
            {
                return;
            }
            if (object.Equals(model.Request, ProfileRequest.Disabled))
            {
                return;
            }

            // The VM's pool reference is refreshed before a ResourcePool is built on it. Its owner
            // and config then set inCluster and allocationInfo, which LimitMaxValue reads later in
            // this same method.
            TargetVM.RefreshPool();
            ResourcePool pool = new ResourcePool(TargetVM.Conn, TargetVM.Pool);
            pool.RefreshAll();
            if (pool.Owner != null)
            {
                inCluster = pool.Owner.type == ClusterComputeResource.CLASS;
            }

            if (pool.Config != null && pool.Config.cpuAllocation != null)
            {
                allocationInfo = pool.Config.cpuAllocation;
            }

            // vCPUæ°ã®å¤æ´ã®æç¡?
            if (model.Quantity != TargetVM.CPU)
            {
                // Any difference from the current vCPU count marks a change. From here on, the
                // "assumed" count is the requested count when this flag is set and the current
                // count otherwise.
                changedNumCpu = true;
            }

            // å¢æ°å¾ã®CPUæ°ã
            int assumeNumCpu = changedNumCpu ? model.Quantity : TargetVM.CPU;

            // å¸ä½ãã­ã»ãã µã¼ãããã­ã·ã§ã¢ã®å¤æ´ã®æç¡?
            if (model.Share != VMwareCpu.ConvertShare(TargetVM.CpuAllocation.shares, assumeNumCpu))
            {
                // model.Share is per vCPU: SetSharesInfo writes model.Share × vCPU count. The
                // current shares are therefore converted with the post-change vCPU count before
                // the comparison.
                changedShare = true;
            }
            // å¢æ°å¾ã®vCPUæ°x(VMwareShareã®æå¤§å¤)ãã1,000,000ãè¶ãã¦ããå ´åã¯ãå¤æ´ãããã¨ã¨ãã
            if (!changedShare && (model.Share * assumeNumCpu) > 1000000)
            {
                // A share whose total would exceed 1,000,000 is flagged even when it equals the
                // current value. Example: 300000 × 4 vCPUs = 1,200,000, which is flagged, and
                // ValidateImpl then throws the share error.
                changedShare = true;
            }

            // vCPUæ°ãæ¸ãã«éå¸¸ã®å¤æ´ãåãã¦ããå ´åã¯è£æ­£
            if (model.Quantity < TargetVM.CPU && model.Reservation > LimitMaxValue)
            {
                // This correction applies only when the vCPU count is reduced: reservation and
                // limit above LimitMaxValue are lowered to it. Example: going from 8 to 4 vCPUs on
                // a standalone 2000 MHz host gives a LimitMaxValue of 8000, so a reservation of
                // 12000 becomes 8000. It runs before the reservation and limit comparisons below.
                model.Reservation = LimitMaxValue;
            }
            if (model.Quantity < TargetVM.CPU && model.Limit > LimitMaxValue)
            {
                model.Limit = LimitMaxValue;
            }
            // äºç´ãµã¼ãããã­ã·ã§ã¢ã®å¤æ´ã®æç¡?
            if (model.Reservation != TargetVM.CpuAllocation.reservation)
            {
                // The comparison uses the reservation after the correction above, so a clamped
                // value counts as a change.
                changedReservation = true;
            }

            // å¶éãµã¼ãããã­ã·ã§ã¢ã®å¤æ´ã®æç¡?10

            // ç¡å¶ééåå¤æ´
            if (model.Limit != 0 || TargetVM.CpuAllocation.limit != -1)
            {
                // The model uses 0 for unlimited while the VM reports -1. The outer test skips the
                // pair model 0 with VM -1, which mean the same thing. Any other numeric difference
                // sets the flag.
                if (model.Limit != TargetVM.CpuAllocation.limit)
                {
                    changedLimit = true;
                }
            }

            // ç¡å¶éï¼0ï¼ â ãµã¼ç¨ ç¡å¶éï¼-1ï¼ åãã¯ããµã¼ç¨ç¡å¶éï¼-1ï¼ â 0
            if (model.Limit == 0 && TargetVM.CpuAllocation.limit != -1
                || model.Limit != 0 && TargetVM.CpuAllocation.limit == -1)
            {
                // This catches a switch between limited and unlimited. Example: model 0 against a
                // VM limit of 5000 is a change, and model 3000 against a VM limit of -1 is a
                // change. Model 0 against -1 is not a change.
                changedLimit = true;
            }

        }

        /// <summary>
        /// PrintLogObjectImplã¡ã½ãã
        /// </summary>
        protected override void PrintLogObjectImpl()
        {
            // This logs which values changed, followed by the maxima from the reconfiguration
            // option.
            VMwareLogger.Trace1.Log(String.Format(
                "CPU : Quantity[{0}] Share[{1}] Reservation[{2}] Limit[{3}]",
                changedNumCpu, changedShare, changedReservation, changedLimit));
            VMwareLogger.Trace1.Log(String.Format(
                "CPU : Supported Max[{0}] Cores[{1}] Sockets[{2}]",
                ReconfigOption.SupportedMaxCPUs,
                ReconfigOption.SupportedMaxCpuCores,
                ReconfigOption.SupportedMaxCpuSockets));
        }

        /// <summary>
        /// ValidateImplã¡ã½ãã
        /// </summary>
        protected override void ValidateImpl()
        {
            // The base checks come first, so TargetVM and ReconfigOption are non-null for the rest
            // of this method.
            base.ValidateImpl();

            // CPUè¨­å®ã®æ¤è¨¼
            if (model == null)
            {
                throw new OperationException("Model is not specified.");
            }

            // å¤æ´ä½æ¥ã§åæ§æãªãã·ã§ã³ããã¤ã¹ãã·ã§ãã®Coreæ°ãåå¾ãã
            int CoresPerSocket = CoresPerSocketInCustomProperty;
            // åå¾ã§ããªãå ´åã¯ãVmã®æ¢å­è¨­å®å¤ãä½¿ç¨ãã
            if (CoresPerSocket <= 0 || CoresPerSocket > ReconfigOption.SupportedMaxCpuCores)
            {
                // This fallback applies when the custom property is unset (0 or less) or above
                // SupportedMaxCpuCores.
                CoresPerSocket = TargetVM.NumCoresPerSocket;
            }

            // vCPUæ°ã®æ¤è¨¼
            if (changedNumCpu)
            {
                // The requested vCPU count must be at least one whole socket and a multiple of the
                // cores per socket. Example: with 4 cores per socket, 2 fails this check, 6 fails
                // the modulo check, and 8 passes.
                if (model.Quantity < CoresPerSocket)
                {
                    // è¨­å®å¤ã®æ¤è¨¼
                    throw new OperationException(
                        string.Format(Resource.CpuCountByCoresError, CoresPerSocket));
                }

                if ((model.Quantity % CoresPerSocket) != 0)
                {
                    // è¨­å®å¤ã®æ¤è¨¼
                    throw new OperationException(
                        string.Format(Resource.CpuCountPerCoresError, CoresPerSocket));
                }
            }

            // vCPUæ°ã®çç©åã®æ¤è¨¼
            List<int> supportedNumCPUs = new List<int>(ReconfigOption.SupportedNumCPU);
            // The supported counts are narrowed to those that form whole sockets within
            // SupportedMaxCpuSockets. Example: supported {1,2,4,6,8,16} with 4 cores and at most 2
            // sockets keeps 4 and 8, because 16 / 4 = 4 sockets exceeds 2. If
            // CheckConfigurationForRunning is true after this check, CheckEnableHotAddRemove runs
            // next.
            supportedNumCPUs.RemoveAll(delegate(int i)
            {
                if (i < CoresPerSocket)
                {
                    return true;
                }
                if ((i % CoresPerSocket) != 0)
                {
                    return true;
                }
                if ((i / CoresPerSocket) > ReconfigOption.SupportedMaxCpuSockets)
                {
                    return true;
                }
                return false;
            });
            // A changed count that is not in the narrowed list fails, and the error lists the
            // allowed counts joined by " / ", for example "4 / 8".
            if (changedNumCpu
                && supportedNumCPUs.Exists(delegate(int i) { return (model.Quantity == i); }) == false)
            {
                // è¨­å®å¤ã®æ¤è¨¼
                List<string> strList = supportedNumCPUs.ConvertAll<string>(
                    delegate(int i) { return i.ToString(); });
                string numCPUs = string.Join(" / ", strList.ToArray());
                throw new OperationException(
                    string.Format(Resource.CpuCountError, numCPUs));
            }

            // CPUã®éç¨¼åä¸­ã®æ¤è¨¼
            if (changedNumCpu
                && CheckConfigurationForRunning())
            {
                // è¨±å¯ç¡ã®æ¤è¨¼
                CheckEnableHotAddRemove();
            }

            // ã·ã§ã¢ã®æ¤è¨¼
            if (changedShare)
            {

                // The total share (per-vCPU share × the assumed vCPU count) must lie between 1 and
                // 1,000,000 inclusive. Example: 1000 × 4 = 4000 passes, while a share of 0 gives 0
                // and fails.
                int assumeNumCpu = changedNumCpu ? model.Quantity : TargetVM.CPU;
                int tentativeCpuShare = model.Share * assumeNumCpu;

                if (1 > tentativeCpuShare
                    || 1000000 < tentativeCpuShare)
                {
                    throw new OperationException(
                      string.Format(Resource.CpuShareError, 1, 1000000));
                }
            }

            // äºç´ãµã¼ãããã­ã·ã§ã¢ã®æ¤è¨¼
            if (changedReservation)
            {

                // The effective limit is the new limit when it changes, with the model's 0 turned
                // into -1; otherwise it is the VM's current limit.
                int assumeLimit = changedLimit ? (model.Limit == 0 ? -1 : model.Limit) : (int)TargetVM.CpuAllocation.limit;

                // An unlimited limit (-1) is replaced by LimitMaxValue as the reservation ceiling.
                // Example: an unlimited limit with a LimitMaxValue of 8000 rejects a reservation
                // of 9000 and accepts 8000.
                int substitutedLimit = (assumeLimit != -1 ? assumeLimit : LimitMaxValue);

                if (0 > model.Reservation
                    || substitutedLimit < model.Reservation)
                {
                    throw new OperationException(
                      string.Format(
                        Resource.CpuReservationError,
                        0,
                        substitutedLimit));
                }
            }

            // å¶éãµã¼ãããã­ã·ã§ã¢ã®æ¤è¨¼
            if (changedLimit)
            {

                // The lower bound is the new reservation when it changes, otherwise the VM's
                // current one. The upper bound is LimitMaxValue.
                int assumeReservation = changedReservation ? model.Reservation : (int)TargetVM.CpuAllocation.reservation;

                int substitutedReservation = assumeReservation;

                int mhzValue = LimitMaxValue;

                // ç„¡å¶éãã¬ãã­ã¢ï¼-1ï¼ç¸å½å¤ã¯é¤ç¡ã
                if (substitutedReservation > model.Limit
                    || mhzValue < model.Limit)
                {
                    // A model limit of 0 means unlimited and is never rejected here. Example: with
                    // reservation 2000, a limit of 1500 throws, while a limit of 0 passes.
                    if (model.Limit != 0)
                    {
                        throw new OperationException(
                            string.Format(
                                Resource.CpuLimitError,
                                substitutedReservation,
                                mhzValue
                                ));
                    }
                }
            }
        }

        /// <summary>
        /// ConfigureImplã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        protected override bool ConfigureImpl(ref VirtualMachineConfigSpec spec)
        {
            // ConfigureImpl returns true only when at least one CPU value is written into the
            // spec.
            bool result = false;
            if (!model.SuccessValidate)
            {
                return result;
            }

            // å¤æ´ãããã®ããªãå ´åï¼èªå¨å¾©å«ã¢ã¼ãã®æ¨æºå¤ï¼ãã®è¦å®åå¤ã¨ä¸ç´ãã¦ããå ´åã¯ã¹ã­ãã
            if (!changedLimit && !changedNumCpu && !changedReservation && !changedShare)
            {
                // When nothing changed, the model's profile is disabled and the spec stays
                // untouched.
                model.DisableProfile();
                return result;
            }

            // SetNumCpus runs first because its returned count (new or current) scales the
            // per-vCPU share in SetSharesInfo. The other return values are not used here.
            int assumeNumCpu = SetNumCpus(ref spec);
            SetSharesInfo(assumeNumCpu, ref spec);
            SetLimit(ref spec);
            SetReservation(ref spec);
            result = true;

            return result;
        }

        /// <summary>
        /// SetNumCpusã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        private int SetNumCpus(ref VirtualMachineConfigSpec spec)
        {
            // å¤æ´ãªãã®å ´åã¯å¤æ´ãã«ç¾å¨ã®å¤ãè¿ã
            if (!changedNumCpu)
            {
                // Without a change, the current count is returned so the share total still uses
                // the right multiplier.
                return TargetVM.CPU;
            }

            // numCPUsSpecified must be set together with the value, or the count is not treated as
            // present in the spec.
            spec.numCPUs = model.Quantity;
            spec.numCPUsSpecified = true;

            return spec.numCPUs;
        }

        /// <summary>
        /// SetSharesInfoã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        /// <param name="setNumCpu">å¤ãæç¡?</param>
        private SharesInfo SetSharesInfo(int setNumCpu, ref VirtualMachineConfigSpec spec)
        {
            // å¤æ´ãªãã®å ´åã¯å¤æ´ãã«ç¾å¨ã®å¤ãè¿ã
            if (!changedShare)
            {
                // Without a share change, the current shares are returned and the spec is left
                // unchanged.
                return TargetVM.CpuAllocation.shares;
            }

            // This makes sure cpuAllocation exists before its shares are assigned.
            SetAllocation(ref spec);

            SharesInfo sharesInfo = new SharesInfo();
            // Custom-level shares hold the total: the per-vCPU share times the vCPU count.
            // Example: 500 × 4 gives 2000.
            sharesInfo.level = SharesLevel.custom;

            sharesInfo.shares = model.Share * setNumCpu;

            spec.cpuAllocation.shares = sharesInfo;

            return sharesInfo;
        }

        /// <summary>
        /// SetLimitã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        private long SetLimit(ref VirtualMachineConfigSpec spec)
        {
            // å¤æ´ãªãã®å ´åã¯å¤æ´ãã«ç¾å¨ã®å¤ãè¿ã
            if (!changedLimit)
            {
                // Without a limit change, the current limit is returned and nothing is written.
                return TargetVM.CpuAllocation.limit;
            }

            SetAllocation(ref spec);

            // The model's 0 (unlimited) is sent as -1. Any other value is sent as is, with
            // limitSpecified set.
            spec.cpuAllocation.limit = (model.Limit == 0 ? -1 : model.Limit);
            spec.cpuAllocation.limitSpecified = true;

            return spec.cpuAllocation.limit;
        }

        /// <summary>
        /// SetReservationã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        private long SetReservation(ref VirtualMachineConfigSpec spec)
        {
            // å¤æ´ãªãã®å ´åã¯å¤æ´ãã«ç¾å¨ã®å¤ãè¿ã
            if (!changedReservation)
            {
                return TargetVM.CpuAllocation.reservation;
            }

            SetAllocation(ref spec);

            // The reservation is sent as given, with reservationSpecified set so it takes effect.
            spec.cpuAllocation.reservation = model.Reservation;
            spec.cpuAllocation.reservationSpecified = true;

            return spec.cpuAllocation.reservation;
        }

        /// <summary>
        /// SetAllocationã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        private void SetAllocation(ref VirtualMachineConfigSpec spec)
        {
            // cpuAllocation is created only once, so shares, limit and reservation all go into the
            // same object whatever order the setters run in.
            if (spec.cpuAllocation != null)
            {
                return;
            }
            spec.cpuAllocation = new ResourceAllocationInfo();
        }

        /// <summary>
        /// CheckEnableHotAddRemoveã¡ã½ãã
        /// </summary>
        private void CheckEnableHotAddRemove()
        {
            // ä¸æåæ­¢ä¸­ã®å ´å
            if (TargetVM.PowerState == VirtualMachinePowerState.suspended)
            {
                // This runs only when the vCPU count changes and CheckConfigurationForRunning is
                // true. A suspended VM is always rejected, before the hot-add and hot-remove
                // checks.
                throw new OperationException(
                    string.Format(Resource.SuspendNotAllowedCpuMod, TargetVM.Name));
            }

            //. vCPUæ°ã®å¢æ¸
            int incrementCpu = model.Quantity - TargetVM.CPU;
            // vCPUæ°ã®å¢æ¸ï¼0ï¼æã¯æ¬¡ã¸ï¼vCPUæ°ã®å¢æ¸ç¡ï¼8ï¼
            if (incrementCpu == 0)
            {
                // An increment of 0 passes without further checks.
                return;
            }

            // Aï¼CPUãã¶åè¿½å è¨±å¯ä¸ã¯OKãB)
            if (incrementCpu > 0 && EnableHotAdd())
            {
                // Adding vCPUs is allowed when the VM has CPU hot add enabled and the option
                // supports it.
                return;
            }
            // Bï¼CPUãã¶åæ¤ååè¨±å¯ä¸ã¯OKãC)
            if (incrementCpu < 0 && EnableHotRemove())
            {
                // Removing vCPUs is allowed when the VM has CPU hot remove enabled and the option
                // supports it.
                return;
            }

            // C) çµæ¢ä¸ã ã£ãã
            if (TargetVM.PowerState == VirtualMachinePowerState.poweredOn)
            {
                    // Otherwise only a poweredOn VM is rejected. Other states that still count as
                    // running pass.
                    throw new OperationException(
                        string.Format(Resource.PowerOnNotAllowedCpuMod, TargetVM.Name));
            }
        }

        /// <summary>
        /// EnableHotAddã¡ã½ãã
        /// </summary>
        /// <remarks>
        /// CPUãã¶åè¿½å å¯å¦ä¸è¦§ï¼ï¼3ãå¬é EditProcessorSpecJspPageImplãã¼ã¸
        /// </remarks>
        private bool EnableHotAdd()
        {
            // ã¼ãº:CPUã»ã¡ã¢ãªãã¯ãä¸­ã«è¨­å®å¤ãå¤æ´ãå¯è½ã§ããã? ã¨ã¼ä»ãæã«å¤æ´ãåãã§ã¼ã¿å­å¨ãã©ã°ãtrueã ã
            // && CPUãHotAddåå¯è½æ§ã§ãã?
            return TargetVM.CpuHotAddEnabled && ReconfigOption.SupportedCpuHotAdd;
        }

        /// <summary>
        /// EnableHotRemoveã¡ã½ãã
        /// </summary>
        /// <remarks>
        /// CPUãã¶åæ¤åå¯å¦ä¸è¦§ï¼ï¼3ãå¬é EditProcessorSpecJspPageImplãã¼ã¸
        /// </remarks>
        private bool EnableHotRemove()
        {
            // ã¼ãº:CPUã»ã¡ã¢ãªãã¯ãä¸­ã«è¨­å®å¤ãå¤æ´ãå¯è½ã§ããã? ã¨ã¼ä»ãæã«å¤æ´ãåãã§ã¼ã¿å­å¨ãã©ã°ãtrueã ã
            // && CPUãHotAddåå¯è½æ§ã§ãã?
            return TargetVM.CpuHotRemoveEnabled && ReconfigOption.SupportedCpuHotRemove;
        }
    }

    /// <summary>
    /// MemoryConfigBuilderSpecã®å®ç¾©ã
    /// </summary>
    /// ã¡ã¢ãªè¨­å®æ§ç¯ã¯ã©ã¹
    internal class MemoryConfigBuilderSpec : ConfigSpecBuilderSpec
    {
        #region Fields
        /// <summary>
        /// This is captured from Models[0] in PrepareObjectImpl and read by ValidateImpl and
        /// ConfigureImpl.
        /// </summary>
        private MemoryConfigBuilderModel model;
        /// <summary>
        /// These flags are set in PrepareObjectImpl and decide which memory values are validated
        /// and written.
        /// </summary>
        private bool changedMemorySize = false;
        private bool changedShare = false;
        private bool changedLimit = false;
        private bool changedReservation = false;
        /// <summary>
        /// This is set from the pool owner's type in PrepareObjectImpl. LimitMaxValue in this class
        /// does not read it.
        /// </summary>
        private bool inCluster = false;
        /// <summary>
        /// This holds the pool's memoryAllocation, and null means LimitMaxValue uses the host's
        /// memory size.
        /// </summary>
        private ResourceAllocationInfo allocationInfo = null;
        #endregion

        #region Properties
        /// <summary>
        /// LimitMaxValueã®ãããã£ãåå¾ãã¾ãã
        /// </summary>
        private int LimitMaxValue
        {
            get
            {
                // Without a pool allocation, the host memory in bytes is turned into MB. Example:
                // 68719476736 / 1024 / 1024 = 65536. Otherwise the pool's limit is cast to int.
                // Unlike VCpuMaxMhz, host and summary are read without null checks.
                return allocationInfo == null
                    ? (int)(TargetHost.HardwareSummary.memorySize / 1024 / 1024)
                    : (int)allocationInfo.limit;
            }
        }

        /// <summary>
        /// IModelä¸è¦§ãåå¾ãã¾ãã
        /// </summary>
        protected override Type[] ConfigureModelType
        {
            // Only MemoryConfigBuilderModel instances survive the filter in
            // SetConfigSpecBuilderModels.
            get { return new Type[] { typeof(MemoryConfigBuilderModel) }; }
        }
        #endregion

        /// <summary>
        /// ã¤ã³ã¹ã¿ã³ã¹ãåæåãã¾ãã
        /// </summary>
        /// <param name="method">éç¥ã®ãã³ãã©</param>
        /// <param name="targetHost">å¯¾è±¡ã®ãã¹ãã·ã¹ãã </param>
        /// <param name="targetVM">å¯¾è±¡ã®ä»®æ³ãã·ã³</param>
        /// <param name="reconfigOption">åæ§æãªãã·ã§ã³</param>
        internal MemoryConfigBuilderSpec(
            VMwareOperation.NotifyMessageMethod method,
            HostSystem targetHost,
            VirtualMachine targetVM,
            RecommendedReconfigOption reconfigOption)
            : base(method, targetHost, targetVM, reconfigOption)
        { }

        /// <summary>
        /// PrepareObjectImplã¡ã½ãã
        /// </summary>
        protected override void PrepareObjectImpl()
        {
            // Each early return leaves all flags false, so ConfigureImpl later disables the
            // profile.
            if (Models == null || Models.Length == 0)
            {
                return;
            }

            model = Models[0] as MemoryConfigBuilderModel;
            if (model == null)
            {
                return;
            }

            if (!model.SuccessValidate)
            {
                return;
            }

            if (object.Equals(model.Request, ProfileRequest.Disabled))
            {
                return;
            }

            // The pool reference is refreshed and the pool reloaded before inCluster and
            // allocationInfo are read from it.
            TargetVM.RefreshPool();
            ResourcePool pool = new ResourcePool(TargetVM.Conn, TargetVM.Pool);
            pool.RefreshAll();

            if (pool.Owner != null)
            {
                inCluster = (pool.Owner.type == ClusterComputeResource.CLASS);
            }

            if (pool.Config != null
              && pool.Config.memoryAllocation != null)
            {
                allocationInfo = pool.Config.memoryAllocation;
            }

            /* ã¡ã¢ãªãµã¤ãºã®å¤æ´ã®æç¡? */
            if (model.Quantity != TargetVM.Memory)
            {
                // Any difference from the VM's current memory size marks a change. From here on,
                // the assumed size is the new size or the current one.
                changedMemorySize = true;
            }

            // å¢æ°å¾ã®ã¡ã¢ãªãµã¤ãº
            int assumeMemorySize = changedMemorySize ? model.Quantity : TargetVM.Memory;

            /* å¸ä½ãã­ã»ãã µã¼ãããã­ã·ã§ã¢ã®å¤æ´ã®æç¡? */
            if (model.Share != VMwareMemory.ConvertShare(
              TargetVM.MemoryAllocation.shares, assumeMemorySize))
            {
                // Memory share is compared against the current shares converted for the assumed
                // size. It is written back unscaled, unlike the CPU share.
                changedShare = true;
            }
            // ã¡ã¢ãªãµã¤ãºã®å¤æ´ã«ãªãå ´åãã1,000,000ãè¶ãå¤ãè¨­å®ãã¦ãã
            // ãã®ã§æç¤çã«å¤æ´
            if (!changedShare && model.Share > 1000000)
            {
                // A share above 1,000,000 is flagged even when unchanged, so the share check in
                // ValidateImpl rejects it.
                changedShare = true;
            }

            /* ã¡ã¢ãªãµã¤ãºçûãã«éå¸¸ã®å¤æ´ãåãã¦ããå ´åã¯è£æ­£ */
            if ((model.Quantity < TargetVM.Memory)
              && (model.Reservation > assumeMemorySize))
            {
                // When memory shrinks, a reservation above the new size is lowered to it. Example:
                // going from 8192 to 4096 MB turns a reservation of 6000 into 4096.
                model.Reservation = assumeMemorySize;
            }

            /* äºç´ãµã¼ãããã­ã·ã§ã¢ã®å¤æ´ã®æç¡? */
            if (model.Reservation != TargetVM.MemoryAllocation.reservation)
            {
                // The comparison uses the reservation after the correction above, so a clamped
                // value counts as a change.
                changedReservation = true;
            }

            /* å¶éãµã¼ãããã­ã·ã§ã¢ã®å¤æ´ã®æç¡?10 */
            //ç¡å¶ééåå¤æ´
            if (model.Limit != 0 || TargetVM.MemoryAllocation.limit != -1)
            {
                // As for CPU, a model limit of 0 against a VM limit of -1 is the same unlimited
                // state and is skipped. Any other difference sets the flag.
                if (model.Limit != TargetVM.MemoryAllocation.limit)
                {
                    changedLimit = true;
                }
            }
            //ç¡å¶éï¼0ï¼ â ãµã¼ç¨ ç¡å¶éï¼-1ï¼ åãã¯ããµã¼ç¨ç¡å¶éï¼-1ï¼ â 0
            if (model.Limit == 0 && TargetVM.MemoryAllocation.limit != -1
              || model.Limit != 0 && TargetVM.MemoryAllocation.limit == -1)
            {
                // A switch between unlimited and a finite limit is flagged. Example: model 0
                // against a VM limit of 2048 is a change.
                changedLimit = true;
            }
        }

        /// <summary>
        /// PrintLogObjectImplã¡ã½ãã
        /// </summary>
        protected override void PrintLogObjectImpl()
        {
            // Only the changed flags are logged.
            VMwareLogger.Trace1.Log(String.Format(
              "Memory : Quantity[{0}] Share[{1}] Reservation[{2}] Limit[{3}]",
              changedMemorySize, changedShare, changedReservation, changedLimit));
        }

        /// <summary>
        /// ValidateImplã¡ã½ãã
        /// </summary>
        protected override void ValidateImpl()
        {
            // The base checks come first, so TargetVM and ReconfigOption are non-null below.
            base.ValidateImpl();

            /* ã¡ã¢ãªè¨­å®ã®æ¤è¨¼ */
            if (model == null)
            {
                throw new OperationException("Model is not specified.");
            }

            /* ã¡ã¢ãªãµã¤ãºã®æ¤è¨¼ */
            if (changedMemorySize)
            {

                // This picks the upper bound in MB for a new size. While the power checks are
                // active and the VM is not off: a suspended VM gets SupportedMaxHwLimitMemMB, a
                // hot-add-capable VM gets its HotPlugMemoryLimit, and any other VM gets
                // SupportedMaxHwLimitMemMB. When the checks are inactive or the VM is off, the
                // result is SupportedMaxHwLimitMemMB.
                long mhzValue = CheckConfigurationForRunning()
                                ? (TargetVM.PowerState == VirtualMachinePowerState.suspended
                                  ? ReconfigOption.SupportedMaxHwLimitMemMB : (EnableHotAdd() ?
                                  TargetVM.HotPlugMemoryLimit : ReconfigOption.SupportedMaxHwLimitMemMB))
                                : ReconfigOption.SupportedMaxHwLimitMemMB;

                /* è¨­å®å¤ã®æ¤è¨¼ */
                if (mhzValue < model.Quantity
                    || ReconfigOption.SupportedMinHwLimitMemMB > model.Quantity)
                {
                    // The size must lie between SupportedMinHwLimitMemMB and the bound above.
                    // After that range check, a changed size must also be a multiple of 4, so 4098
                    // fails and 4096 passes.
                    throw new OperationException(
                        string.Format(
                            Resource.MemoryError,
                            ReconfigOption.SupportedMinHwLimitMemMB,
                            mhzValue));
                }
            }

            // æ¬¡ã®æ¡ä»¶ã«ãã£ãå ´åã4MBåä½ or ã¨ã©ã¼
            // . ä»®æ³ãã·ã³ãéä½æä¸­
            // â  ãã¶åè¿½å ä¸­ã¯éä½æãµãã¼ãç¯å²éå
            if (changedMemorySize && (model.Quantity % 4 != 0))
            {
                /* ã¨ã©ã¼è¡¨ç¤º */
                throw new OperationException(Resource.MemoryMultiplesError);
            }

            // ã¡ã¢ãªãµã¤ãºã®éç¨¼åä¸­ã®æ¤è¨¼
            if (changedMemorySize
              && CheckConfigurationForRunning())
            {

                // è¨±å¯ç¡ã®æ¤è¨¼
                CheckEnableHotAddRemove();
            }

            /* ã·ã§ã¢ã®æ¤è¨¼ */
            if (changedShare)
            {
                // Memory share may be 0 to 1,000,000 inclusive, whereas the CPU total starts at 1.
                if ((0 > model.Share)
                  || (1000000 < model.Share))
                {
                    throw new OperationException(
                        string.Format(
                            Resource.MemoryShareError,
                            0,
                            1000000));
                }
            }

            /* äºç´ãµã¼ãããã­ã·ã§ã¢ã®æ¤è¨¼ */
            if (changedReservation)
            {
                // The reservation ceiling uses the memory size after the change.
                int assumeMemorySize = changedMemorySize ? model.Quantity : TargetVM.Memory;
                int assumeLimit;

                /* æè¨ã®å¶éãµã¼ãããã­ã·ã§ã¢ã®å¤ãåå¾ */
                if (changedLimit == true)
                {
                    assumeLimit = model.Limit == 0 ? -1 : model.Limit;
                }
                else
                {
                    assumeLimit = (int)TargetVM.MemoryAllocation.limit;
                }

                // The ceiling is the smaller of the effective limit and the memory size, and -1
                // (unlimited) is ignored. Example: memory 4096 with limit 2048 gives 2048, and
                // with limit -1 it gives 4096.
                int substitutedLimit = (assumeLimit != -1 && assumeLimit < assumeMemorySize ? assumeLimit : assumeMemorySize);
                if ((0 > model.Reservation)
                  || (substitutedLimit < model.Reservation))
                {
                    throw new OperationException(
                        string.Format(Resource.MemoryReservationError,
                            0,
                            substitutedLimit));
                }
            }

            /* å¶éãµã¼ãããã­ã·ã§ã¢ã®æ¤è¨¼ */
            if (changedLimit)
            {
                // The lower bound for the limit is the new reservation when it changes, otherwise
                // the VM's current reservation.
                int substitutedReservation;

                if (changedReservation == true)
                {
                    substitutedReservation = model.Reservation;
                }
                else
                {
                    substitutedReservation = (int)TargetVM.MemoryAllocation.reservation;
                }
                //ç¡å¶éãã¬ãã­ã¢ï¼-1ï¼ç¸å½å¤ã¯é¤ç¡ã
                int memory = LimitMaxValue;
                // The limit must lie between the reservation and LimitMaxValue, but a model limit
                // of 0 (unlimited) is accepted. Example: reservation 1024 with limit 512 throws,
                // and limit 0 passes.
                if (substitutedReservation > model.Limit
                  || memory < model.Limit)
                {

                    if (model.Limit != 0)
                    {
                        throw new OperationException(
                            string.Format(Resource.MemoryLimitError,
                            substitutedReservation, memory));
                    }
                }
            }
        }

        /// <summary>
        /// ConfigureImplã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        protected override bool ConfigureImpl(ref VirtualMachineConfigSpec spec)
        {
            // ConfigureImpl returns true only when at least one memory value is written into the
            // spec.
            bool result = false;
            if (!model.SuccessValidate)
            {
                return result;
            }

            // å¤æ´ãããã®ããªãå ´åï¼èªå¨å¾©å«ã¢ã¼ãã®æ¨æºå¤ï¼ãã®è¦å®åå¤ã¨ä¸ç´ãã¦ããå ´åã¯ã¹ã­ãã
            if (!changedLimit && !changedMemorySize && !changedReservation && !changedShare)
            {
                // When nothing changed, the model's profile is disabled and the spec is untouched.
                model.DisableProfile();
                return result;
            }

            // The memory size is written first; the other setters follow in the same order as for
            // CPU.
            int assumeMemorySize = SetMemoryMB(ref spec);
            SetSharesInfo(assumeMemorySize, ref spec);
            SetLimit(ref spec);
            SetReservation(ref spec);
            result = true;

            return result;
        }

        /// <summary>
        /// SetMemoryMBã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        private int SetMemoryMB(ref VirtualMachineConfigSpec spec)
        {

            // å¤æ´ãªãã®å ´åã¯å¤æ´ãã«ç¾å¨ã®å¤ãè¿ã
            if (!changedMemorySize)
            {
                // Without a size change, the VM's current size is returned and nothing is written.
                return TargetVM.Memory;
            }

            // memoryMBSpecified must be set alongside the value for the size to count as present.
            spec.memoryMB = model.Quantity;
            spec.memoryMBSpecified = true;

            return (int)spec.memoryMB;
        }

        /// <summary>
        /// SetSharesInfoã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        /// <param name="setMemoryMB">å¤ãæç¡?</param>
        private SharesInfo SetSharesInfo(int setMemoryMB, ref VirtualMachineConfigSpec spec)
        {

            // å¤æ´ãªãã®å ´åã¯å¤æ´ãã«ç¾å¨ã®å¤ãè¿ã
            if (!changedShare)
            {
                // Without a share change, the current shares are returned and the spec is
                // untouched.
                return TargetVM.MemoryAllocation.shares;
            }

            // This makes sure memoryAllocation exists before shares are written.
            SetAllocation(ref spec);

            SharesInfo sharesInfo = new SharesInfo();
            sharesInfo.level = SharesLevel.custom;

            // ä»?ä»®æ³ãã·ã³ã«åå¾ã§ããå¤ãã¡ã¼ãµç®¡çç»é¢ã§å¥åãããã·ã§ã¢æ°ã®å¤ãå ç®ããå¤ãå¥ãã
            // ãµã¼ãããã­ã·ã§ã¢ã¯ä¸è¦å¤ãã2åããã®ã§ã2ã§å²ã£ãå¤ãå¥ãã
            // â»ãåå¥åâãåå¾å¤ã®ããã«ä¿®æ­£ethstr_id=-1
            sharesInfo.shares = model.Share;

            // The custom level carries model.Share as is, not multiplied by the memory size.
            spec.memoryAllocation.shares = sharesInfo;

            return sharesInfo;
        }

        /// <summary>
        /// SetLimitã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        private long SetLimit(ref VirtualMachineConfigSpec spec)
        {

            // å¤æ´ãªãã®å ´åã¯å¤æ´ãã«ç¾å¨ã®å¤ãè¿ã
            if (!changedLimit)
            {
                // Without a limit change, the current limit is returned and nothing is written.
                return TargetVM.MemoryAllocation.limit;
            }

            SetAllocation(ref spec);

            // A model limit of 0 is sent as -1 (unlimited). Other values go through as is, with
            // limitSpecified set.
            spec.memoryAllocation.limit = (model.Limit == 0 ? -1 : model.Limit);
            spec.memoryAllocation.limitSpecified = true;

            // ã­ã°ç¨ã«è¨­å®å¤ãè¿ã
            return spec.memoryAllocation.limit;
        }

        /// <summary>
        /// SetReservationã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        private long SetReservation(ref VirtualMachineConfigSpec spec)
        {

            // å¤æ´ãªãã®å ´åã¯å¤æ´ãã«ç¾å¨ã®å¤ãè¿ã
            if (!changedReservation)
            {
                return TargetVM.MemoryAllocation.reservation;
            }

            SetAllocation(ref spec);

            // The reservation is written as given, with reservationSpecified set.
            spec.memoryAllocation.reservation = model.Reservation;
            spec.memoryAllocation.reservationSpecified = true;

            return spec.memoryAllocation.reservation;
        }

        /// <summary>
        /// SetAllocationã¡ã½ãã
        /// </summary>
        /// <param name="spec">VirtualMachineConfigSpec</param>
        private void SetAllocation(ref VirtualMachineConfigSpec spec)
        {
            // memoryAllocation is created once, so shares, limit and reservation all land in the
            // same object.
            if (spec.memoryAllocation != null)
            {
                return;
            }

            spec.memoryAllocation = new ResourceAllocationInfo();
        }

        /// <summary>
        /// CheckEnableHotAddRemoveã¡ã½ãã
        /// </summary>
        private void CheckEnableHotAddRemove()
        {
            // This runs only when the size changes and the power checks report a running VM. A
            // suspended VM is always rejected.
            if (TargetVM.PowerState == VirtualMachinePowerState.suspended)
            {
                throw new OperationException(
                    string.Format(Resource.SuspendNotAllowedMemMod, TargetVM.Name));
            }

            // The change in MB decides the path: 0 passes, and a positive change may use hot add.
            int incrementMemSize = model.Quantity - TargetVM.Memory;
            if (incrementMemSize == 0)
            {
                return;
            }

            // Growing is allowed when the VM has memory hot add enabled and the option supports
            // it. There is no hot-remove path, so shrinking always falls through to the
            // power-state check below.
            if (incrementMemSize > 0 && EnableHotAdd())
            {
                return;
            }

            // Only a poweredOn VM is rejected here. Other running states pass.
            if (TargetVM.PowerState == VirtualMachinePowerState.poweredOn)
            {
                throw new OperationException(
                    string.Format(Resource.PowerOnNotAllowedMemMod, TargetVM.Name));
            }
        }

        /// <summary>
        /// EnableHotAddã¡ã½ãã
        /// </summary>
        /// <remarks>
        /// ã¡ã¢ãªãµã¤ãºã®è¿½å å¯å¦ä¸è¦§ï¼ï¼9ãå¬é EditMemorySpecJspPageImplãã¼ã¸å¼å
        /// </remarks>
        private bool EnableHotAdd()
        {
            // ã¼ãº:CPUã»ã¡ã¢ãªãã¯ãä¸­ã«è¨­å®å¤ãå¤æ´å¯è½ã?ã¨ã¼ä»ãæã«å¤æ´ãåãã§ã¼ã¿å­å¨ãã©ã°ãtrueã ã
            // ã¢ãã¼å¹ç¡­?ã¨ãªã£ã¦ãã(ç¾ç¶ã¡ã¢ãªdynamicã®ã¿ãªã®ã§ãã®ã¾ã¾ã§å¯)
            // && ã¡ã¢ãªãHotAddå½ãå¯è½æ§ã§ãã?
            return TargetVM.MemoryHotAddEnabled && ReconfigOption.SupportedMemoryHotAdd;
        }

    }

}
