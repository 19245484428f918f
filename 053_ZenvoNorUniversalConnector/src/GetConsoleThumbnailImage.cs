/*
 * Returns a PNG console thumbnail of a virtual machine as bytes, resized to the requested width
 * and height. InvokeImpl loads the VM, its VM server manager and its host from the configuration
 * database, and returns an empty array when the host is not powered on. Otherwise it goes through
 * Perform, which serves a cached image unless refresh is set or the VM's recorded statuses have
 * changed. On a cache miss, concurrent requests for the same cache key share one capture: the
 * first instance to take the static ticket runs the provider operations, stores the outcome in the
 * cache and signals its event, while later instances block on that event and reuse the outcome.
 * Failures are cached too and rethrown to later callers until the entry is dropped.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core.CacheManager;
using ZenvoNor.Provider;
using ModelManager = ZenvoNor.Model.Manager;
using ModelMachine = ZenvoNor.Model.Machine;

namespace ZenvoNor.UniversalConnector
{
    ///<summary>OperationContract for Screenshot</summary>
    internal class GetConsoleThumbnailImage : OperationContract<byte[]>
    {
        /// <summary>
        /// Every operation from OperationFactory is asked for this format.
        /// </summary>
        private static readonly ImageFormat DefaultThumbnailImageFormat = ImageFormat.Png;
        /// <summary>
        /// The accepted request size runs from 16x12 up to 1024x768, with inclusive bounds checked
        /// in ValidateSizeParameter.
        /// </summary>
        private const int MaxWidth = 1024;
        private const int MaxHeight = 768;
        private const int MinWidth = 16;
        private const int MinHeight = 12;
        /// <summary>
        /// Captures and cache keys are never smaller than 480x360; a smaller request is captured at
        /// this size and scaled down afterwards.
        /// </summary>
        private const int DefaultCacheWidth = 480;
        private const int DefaultCacheHeight = 360;
        /// <summary>
        /// Maps each cache key to the instance currently capturing it. It is shared by all
        /// instances and read or written only under invokerLock.
        /// </summary>
        private static Dictionary<ScreenshotCacheKey, GetConsoleThumbnailImage> currentInvoker = new Dictionary<ScreenshotCacheKey, GetConsoleThumbnailImage>();
        private static readonly object invokerLock = new object();
        #region Parameters
        private Guid targetMachineId = Guid.Empty;
        private int width;
        private int height;
        private bool refresh;
        private ImageFormat format;

        protected Guid Identifier  { get { return (Guid)ParameterList["Identifier"]; } }
        #endregion

        #region Fields
        private byte[] result;
        private Exception exception;
        /// <summary>
        /// Set by the owning instance once result or exception is final, after the cache write, so
        /// instances in WaitOperation can read them.
        /// </summary>
        private ManualResetEvent invokeCompleted = new ManualResetEvent(false);
        private int actualWidth;
        private int actualHeight;
        private ScreenshotCacheKey cacheKey;
        #endregion

        #region Properties for OperationContract
        protected override UserAccountType Authority
        {
            get { return UserAccountType.DeploymentManager; }
        }
        /// <summary>
        /// These overrides turn on role permission checking and name the target machine, of type
        /// Machine, as the resource concerned.
        /// </summary>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }
        protected override List<Guid> TargetResourceIdList
        {
            get { return new List<Guid>() { targetMachineId }; }
        }
        protected override ElementType TargetResourceType
        {
            get { return ElementType.Machine; }
        }
        protected override bool Logging
        {
            get { return EnableDebugLog; }
        }
        #endregion

        #region For unit test
        internal bool EnableDebugLog
        {
            get;
            set;
        }
        /// <summary>
        /// Set to PvmCache.Screenshot in the constructor, and settable so that another cache can be
        /// supplied.
        /// </summary>
        internal ICacheManager<ScreenshotCacheKey, byte[]> CacheManager
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the GetConsoleThumbnailImage class.
        /// </summary>
        /// <param name="machineIdentifier">Identifier of machine to take screenshot.</param>
        /// <param name="width">Desired width of the image.</param>
        /// <param name="height">Desired height of the image.</param>
        /// <param name="refresh">Whether to retrieve new console thumbnail image.</param>
        internal GetConsoleThumbnailImage(Guid machineIdentifier, int width, int height, bool refresh)
        {
            this.ParameterList["Identifier"] = this.targetMachineId = machineIdentifier;
            this.width = width;
            this.height = height;
            this.refresh = refresh;
            this.format = DefaultThumbnailImageFormat;
            // The capture size is the requested size raised to the cache default, e.g. 320x240
            // becomes 480x360 while 800x600 stays 800x600.
            this.actualWidth = Math.Max(this.width, DefaultCacheWidth);
            this.actualHeight = Math.Max(this.height, DefaultCacheHeight);
            // The key holds the capture size, not the requested size, so requests differing only
            // below 480x360 share one key, one ticket and one cache entry.
            this.cacheKey = new ScreenshotCacheKey(this.Identifier, this.actualWidth, this.actualHeight);
            this.CacheManager = PvmCache.Screenshot;
            this.DebugLog("Id      : " + machineIdentifier);
            this.DebugLog("Width   : " + width + " => " + this.actualWidth);
            this.DebugLog("Height  : " + height + " => " + this.actualHeight);
            this.DebugLog("Refresh : " + refresh);
        }

        #region Invocation
        /// <summary>
        /// Overrides the ValidateParameter.
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();
            this.ValidateSizeParameter();
        }

        internal void ValidateSizeParameter()
        {
            // A width of 16 or 1024 passes, while 15 or 1025 logs a warning and throws
            // ArgumentException naming the argument.
            this.ValidateRange("width", this.width, MinWidth, MaxWidth);
            this.ValidateRange("height", this.height, MinHeight, MaxHeight);
        }

        private void ValidateRange(string argument, int value, int min, int max)
        {
            if (value < min || max < value)
            {
                this.WarnLog("Out of range argument: {0}={1} (expected range {2}-{3})", argument, value, min, max);
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, argument), argument);
            }
        }

        /// <summary>
        /// Overrides a invoking method.
        /// </summary>
        /// <returns>OperationContract's result.</returns>
        protected override byte[] InvokeImpl()
        {
            // Target and operation lookup run before the try block, so their ArgumentException or
            // ExecuteException reaches the caller untranslated.
            var target = this.GetTargetMachine();
            var operations = this.GetOperations(target.Vm);

            // When the host is not powered on, cached images for this VM are dropped and an empty
            // array is returned without running any operation.
            if (!this.IsVmServerPowerdOn(target))
            {
                this.RemoveCache(target);
                return new byte[0];
            }
            // Throws ExecuteException for an unusable manager connection, unless refresh is set.
            this.ValidateManagerConnectionStatus(target);
            try
            {
                return this.Perform(target, operations);
            }
            catch (Exception e)
            {
                // NotSupportedException, ConnectionException and CertificationException become
                // ExecuteException; for any other exception nothing is rethrown and an empty array
                // is returned.
                this.TranslateAndThrowExceptionIfNeed(e);
                return new byte[0];
            }
        }

        internal byte[] Perform(TargetMachine target, IGetConsoleThumbnailImage[] operations)
        {
            // A cache hit skips the capture entirely; an empty result is returned as is, without
            // resizing.
            var isCached = true;
            var result = this.GetCacheIfAvailable(target);
            if (result == null)
            {
                result = this.InvokeOrWaitOperation(target, operations);
                isCached = false;
            }
            if (result.Length != 0)
            {
                // The image was obtained at a size no smaller than width x height and is resized
                // here to exactly the size the caller asked for.
                result = ZenvoNor.Utility.ResizeImage(result, this.width, this.height);
            }
            this.InfoLog("Screenshot UC result: {0:#,0} bytes{1}: {2}, {3}", result.Length, isCached ? " (cache)" : "", this.cacheKey, target.Vm.Name);
            return result;
        }

        private byte[] GetCacheIfAvailable(TargetMachine target)
        {
            // Refresh always bypasses the cache, forcing a new capture whose outcome then replaces
            // the entry.
            if (this.refresh) { return null; }

            // Any entry for this machine at least as large as the request qualifies, e.g. a
            // 480x360 entry serves a 320x240 or 480x360 request but not 640x480.
            var entries = this.CacheManager
                .SearchByKey(key => this.Identifier == key.Identifier && this.width <= key.Width && this.height <= key.Height)
                .ToArray();
            if (entries.Length == 0) { return null; }

            // SetCache removes entries for the same machine under other keys, so the first match
            // is taken as the entry to use.
            var entry = entries[0];
            // An unavailable entry, or one whose recorded statuses differ from the current ones,
            // clears every entry for this machine and forces a capture.
            if (!entry.Available || this.IsCacheStatusChanged(target, entry))
            {
                this.RemoveCache(target);
                return null;
            }
            // A cached failure is rethrown instead of returning its empty value, so a failed
            // capture keeps failing until its statuses change or refresh is set.
            this.ThrowCachedExceptionIfExists(entry);

            return entry.Value;
        }
        
        private void SetCache(TargetMachine target, byte[] result, Exception exception)
        {
            // The capture-size entry gets a snapshot of the current statuses and the exception,
            // which IsCacheStatusChanged and ThrowCachedExceptionIfExists later read from
            // UserToken.
            var entry = this.CacheManager.Get(this.cacheKey);
            entry.UserToken = new CacheStatus(target, exception);
            if (exception == null)
            {
                entry.Value = result;
            }
            else
            {
                entry.Value = new byte[0]; // Don't invoke @failure operations->cache scenario.
            }
            // Entries for the same machine under other keys are removed, leaving only the latest
            // capture size.
            this.CacheManager.Remove(e => (e.Key != entry.Key) && (e.Key.Identifier == entry.Key.Identifier));
        }

        private void RemoveCache(TargetMachine target)
        {
            this.CacheManager.RemoveByKey(key => key.Identifier == target.Vm.Identifier);
        }

        private bool IsCacheStatusChanged(TargetMachine target, ICacheEntry entry)
        {
            // An entry without a CacheStatus token counts as changed, so it is never served.
            var status = entry.UserToken as CacheStatus;
            if (status == null) { return true; }
            if (status.PowerStatus != target.Vm.PowerStatus)
            {
                this.InfoLog("PowerStatus has changed. {0} => {1}", status.PowerStatus, target.Vm.PowerStatus);
                return true;
            }
            if (status.OperatingSystemStatus != target.Vm.OperatingSystemStatus)
            {
                this.InfoLog("OperatingSystemStatus has changed. {0} => {1}", status.OperatingSystemStatus, target.Vm.OperatingSystemStatus);
                return true;
            }
            if (status.ExecuteStatus != target.Vm.ExecuteStatus)
            {
                this.InfoLog("ExecuteStatus has changed. {0} => {1}", status.ExecuteStatus, target.Vm.ExecuteStatus);
                return true;
            }
            if (status.ConnectionStatus != target.VmServerManager.ConnectionStatus)
            {
                this.InfoLog("ConnectionStatus has changed. {0} => {1}", status.ConnectionStatus, target.VmServerManager.ConnectionStatus);
                return true;
            }
            return false;
        }

        private void ThrowCachedExceptionIfExists(ICacheEntry entry)
        {
            var status = entry.UserToken as CacheStatus;
            if (status == null) { return ; }
            var ex = status.Exception;
            if (ex == null) { return ; }
            this.DebugLog("Re-throw cached exception: " + ex);
            throw ex;
        }

        internal byte[] InvokeOrWaitOperation(TargetMachine target, IGetConsoleThumbnailImage[] operations)
        {
            var operationInvoker = this.AcquireOperationTicket();
            try
            {
                if (operationInvoker == this) // this invocation is operation invoker.
                {
                    return this.InvokeOperation(target, operations);
                }
                // Another instance already owns the capture for this key, so its outcome is
                // awaited instead of starting a second capture.
                return this.WaitOperation(operationInvoker);
            }
            finally
            {
                // Only the owner removes the ticket; for a waiting instance this finds another
                // owner and does nothing.
                this.ReleaseOperationTicket();
            }
        }

        internal byte[] InvokeOperation(TargetMachine target, IGetConsoleThumbnailImage[] operations)
        {
            try
            {
                this.InvokeOperationImpl(target, operations);
                return this.result;
            }
            catch (Exception e)
            {
                // Stored so that both the cache and any waiting instances see the failure.
                this.exception = e;
                throw;
            }
            finally
            {
                try
                {
                    // The target is read again from the database, so the cache records statuses as
                    // of the end of the capture. If that read or the cache write fails, this
                    // machine's cache is cleared and only a warning is logged.
                    this.SetCache(this.GetTargetMachine(), this.result, this.exception);
                }
                catch (Exception e)
                {
                    this.RemoveCache(target);
                    this.WarnLog("Failed to save Screnshot cache: " + e.Message);
                }
                // Signalled last and on every path, so waiters are released even when the capture
                // or the cache write failed.
                this.invokeCompleted.Set();
            }
        }

        private void InvokeOperationImpl(TargetMachine target, IGetConsoleThumbnailImage[] operations)
        {
            Exception lastException = null;
            // Operations are tried in order, and the first one reporting no Exception supplies the
            // result and ends the loop.
            foreach (var operation in operations)
            {
                this.DebugLog("Invoke Screenshot operation: {0}", operation);
                operation.Invoke();
                if (operation.Exception != null)
                {
                    this.WarnLog("Screenshot operation failed. Try next operation... (Exception: {0})", operation.Exception);
                    if (lastException == null)
                    {
                        // Only the first failure is kept, and it is the one thrown if every
                        // operation fails.
                        lastException = operation.Exception;
                    }
                }
                else
                {
                    this.result = operation.ConsoleThumbnailImage;
                    // A null image from a successful operation becomes an empty array, which is
                    // cached like any result and returned by Perform without resizing.
                    if (result == null)
                    {
                        result = new byte[0];
                        this.DebugLog("Screenshot operation result: empty (Powerd off?)");
                    }
                    else
                    {
                        this.DebugLog("Screenshot operation result: {0:#,0} bytes", result.Length);
                    }
                    return;
                }
            }
            this.WarnLog("All Screenshot operations failed.");
            throw lastException;
        }

        internal bool IsVmServerPowerdOn(TargetMachine target)
        {
            if (target.VmServer.PowerStatus == PowerStatus.On)
            {
                return true;
            }
            this.WarnLog("Cannot connect to VMServer (Name: {0}, PowerStatus: {1})", target.VmServer.Name, target.VmServer.PowerStatus);
            return false;
        }

        internal void ValidateManagerConnectionStatus(TargetMachine target)
        {
            if (this.refresh) { return; } // Refresh request not use VMServerManager.
            this.ValidateManagerConnectionStatus(target, target.VmServerManager);
        }

        private void ValidateManagerConnectionStatus(TargetMachine target, ModelManager manager)
        {
            // Only OK and Reconfigured are accepted; any other status clears this machine's cache
            // before throwing.
            if (manager.ConnectionStatus == ConnectionStatus.OK || manager.ConnectionStatus == ConnectionStatus.Reconfigured)
            {
                // No problems
                return;
            }
            this.RemoveCache(target);
            this.WarnLog("Cannot connect to {0} manager (name: {1}, ConnectionStatus: {2})", manager.Type, target.VmServer.Name, manager.ConnectionStatus);
            if (manager.ConnectionStatus == ConnectionStatus.NotResponding)
            {
                throw new ExecuteException(Resource.ExecuteExceptionMessageVMServerNotResponding);
            }
            else if (manager.ConnectionStatus == ConnectionStatus.AuthenticationFailed)
            {
                throw new ExecuteException(Resource.ExecuteExceptionMessageVMServerNotAuthenticate);
            }
            else
            {
                throw new ExecuteException(Resource.ExecuteExceptionMessageVMServerCannotConnect);
            }
        }

        internal void TranslateAndThrowExceptionIfNeed(Exception operationException) 
        {
            // Each mapped type reuses a message used elsewhere here: NotSupportedException matches
            // the no-operations case, and the other two match the NotResponding and
            // AuthenticationFailed manager statuses.
            if (operationException is NotSupportedException)
            {
                throw new ExecuteException(Resource.ExecuteExceptionNotUsed);
            }
            else if (operationException is ConnectionException)
            {
                throw new ExecuteException(Resource.ExecuteExceptionMessageVMServerNotResponding);
            }
            else if (operationException is CertificationException)
            {
                throw new ExecuteException(Resource.ExecuteExceptionMessageVMServerNotAuthenticate);
            }
        }

        /// <summary>
        /// Returns the instance owning the capture for this key, or registers this instance when
        /// there is none. Lookup and insert share one lock, so only one caller can become owner.
        /// </summary>
        internal GetConsoleThumbnailImage AcquireOperationTicket()
        {
            lock (invokerLock)
            {
                if (currentInvoker.ContainsKey(this.cacheKey))
                {
                    return currentInvoker[this.cacheKey];
                }
                currentInvoker[this.cacheKey] = this;
                return this;
            }
        }

        internal void ReleaseOperationTicket()
        {
            lock (invokerLock)
            {
                // Together these checks make release a no-op for any instance that does not hold
                // the ticket.
                if (!currentInvoker.ContainsKey(this.cacheKey)) { return; }
                if (currentInvoker[this.cacheKey] != this) { return; }
                currentInvoker.Remove(this.cacheKey);
            }
        }

        internal byte[] WaitOperation(GetConsoleThumbnailImage invoker)
        {
            this.DebugLog("Waiting Screenshot operation invoker");
            // Blocks without a timeout until the owner's finally block signals, then rethrows the
            // owner's exception or returns its result directly, not from the cache.
            invoker.invokeCompleted.WaitOne();
            if (invoker.exception != null) { throw invoker.exception; }
            return invoker.result;
        }

        internal class TargetMachine
        {
            internal ModelManager VmServerManager;
            internal ModelMachine VmServer;
            internal ModelMachine Vm;
        }

        private IGetConsoleThumbnailImage[] GetOperations(ModelMachine machine)
        {
            // The operations receive the capture size, not the requested size.
            var operations = OperationFactory.GetConsoleThumbnailImage(machine, this.actualWidth, this.actualHeight, this.format);
            if (operations == null || operations.Length == 0)
            {
                this.WarnLog("Screenshot operations not found (IGetConsoleThumbnailImage)");
                throw new ExecuteException(Resource.ExecuteExceptionNotUsed);
            }
            return operations;
        }

        private TargetMachine GetTargetMachine()
        {
            var result = new TargetMachine();
            using (var trans = Cmdb.Default.GetTransaction())
            {
                var machineDao = trans.GetDao<Machine>();
                var managerDao = trans.GetDao<Manager>();
                result.Vm = machineDao.Read(this.Identifier);
                if (result.Vm == null)
                {
                    this.WarnLog("Target machine not found. (Id: {0})", this.Identifier);
                    throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                }
                if (!result.Vm.Type.HasFlag(MachineType.IsVirtualMachine))
                {
                    this.WarnLog("Target machine is not VM. (Name: {0})", result.Vm.Name);
                    throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotVM);
                }
                // If several managers qualify, the last one enumerated is kept.
                foreach (var manager in managerDao.Enumerate(result.Vm))
                {
                    if (ManagerUtility.IsVMServerManager(manager))
                    {
                        result.VmServerManager = manager;
                    }
                }
                if (result.VmServerManager == null)
                {
                    this.WarnLog("VM Server Manager not found. (VM: {0})", result.Vm.Name);
                    throw new ArgumentException(Resource.ArgumentExceptionMessageVMServerNotFound);
                }
                // The host is the machine on which the VM server manager is installed.
                result.VmServer = machineDao.Read(result.VmServerManager.InstalledMachineId);
                if (result.VmServer == null)
                {
                    this.WarnLog("VM Server not found. (VM: {0})", result.Vm.Name);
                    throw new ArgumentException(Resource.ArgumentExceptionMessageVMServerNotFound);
                }
            }
            return result;
        }

        /// <summary>
        /// Snapshot of the VM and manager statuses at capture time, plus any capture failure, kept
        /// as a cache entry's UserToken.
        /// </summary>
        internal class CacheStatus
        {
            internal PowerStatus PowerStatus;
            internal OperatingSystemStatus OperatingSystemStatus;
            internal ExecuteStatus ExecuteStatus;
            internal ConnectionStatus ConnectionStatus;
            internal Exception Exception;

            internal CacheStatus(TargetMachine target, Exception exception)
            {
                this.PowerStatus = target.Vm.PowerStatus;
                this.OperatingSystemStatus = target.Vm.OperatingSystemStatus;
                this.ExecuteStatus = target.Vm.ExecuteStatus;
                this.ConnectionStatus = target.VmServerManager.ConnectionStatus;
                this.Exception = exception;
            }
        }
        #endregion

        #region Logging
        private void WarnLog(string format, params object[] args)
        {
            Logger.DebugLogging(DLevel.WARN, string.Format(format, args));
        }
        private void InfoLog(string format, params object[] args)
        {
            Logger.DebugLogging(DLevel.INFO, string.Format(format, args));
        }
        private void DebugLog(string format, params object[] args)
        {
            Logger.DebugLogging(DLevel.DEBUG, string.Format(format, args));
        }
        #endregion
    }
}
