/*
 * Wraps the vSphere service instance, the root object through which this code validates
 * migrations, reads the server time and checks vMotion compatibility. Each operation turns caller
 * wrappers into ManagedObjectReferences and makes one VimService call with this object's Self.
 * Each rethrows thread aborts and wraps every other failure in OperationException. The capability
 * and serverClock properties are registered for the cached GetProperty, Refresh and Touch
 * accessors, while CurrentTime asks the server directly each time.
 */
using System;
using System.Collections.Generic;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class ServiceInstance : ManagedObject
    {
        
        
        /// <summary>
        /// ネームスペースVimApiの検証処理を実行します。
        /// </summary>
        /// <param name="machines">Machine一覧</param>
        /// <param name="powerState">電源状態</param>
        /// <param name="testType">検証の種類</param>
        /// <param name="pool">DRSに対しリソースプール</param>
        /// <param name="host">DRS以外に対しホストシステム</param>
        /// <returns>エラー一覧 エラーが無ければnullを返す。</returns>
        public Event[] ValidateMigration(VirtualMachine[] machines, VirtualMachinePowerState powerState,
            string[] testType, ResourcePool pool, HostSystem host)
        {
            // machines must be non-null, because its Length and elements are read before the try.
            // The references keep the order of machines.
            List<ManagedObjectReference> machMors = new List<ManagedObjectReference>(machines.Length);
            foreach (VirtualMachine mach in machines) { machMors.Add(mach.Self); }
            // A null pool or host becomes a null reference, leaving that target unspecified in the
            // request.
            ManagedObjectReference poolMor = (pool == null) ? null : pool.Self;
            ManagedObjectReference hostMor = (host == null) ? null : host.Self;

            Event[] errorEvents = null;
            try
            {
                // The true after powerState marks the optional state as specified so that it is
                // sent. A caller therefore always validates against a given power state.
                errorEvents = this.Conn.VimService.ValidateMigration(this.Self, machMors.ToArray(), powerState, true, testType, poolMor, hostMor);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new Provider.OperationException(message, e);
            }
            // The events are returned as the server sent them; no filtering by severity is done
            // here.
            return errorEvents;
        }

        /// <summary>
        /// 現在日時取得。
        /// </summary>
        /// <returns>現在日時</returns>
        public DateTime CurrentTime()
        {
            try
            {
                // Asks the server for its current time on every call, unlike ServerClock, which
                // reads the cached serverClock property.
                return this.Conn.VimService.CurrentTime(this.Self);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new Provider.OperationException(message, e);
            }
        }

        /// <summary>
        /// 対象機器 の VMotion 互換性を確認します。
        /// </summary>
        /// <param name="vm">対象機器</param>
        /// <param name="hosts">互換性チェックを行うホスト側</param>
        /// <param name="compatibility">可否を含めて全て：null VMotionCompatible：VMotion可能 StorageVMotionCompatible：ストレージVMotion可能</param>
        /// <returns>互換性</returns>
        public HostVMotionCompatibility[] QueryVMotionCompatibility(VirtualMachine vm, HostSystem[] hosts, string[] compatibility)
        {
            // hosts must be non-null, because it is read before the try; each host contributes its
            // Self in order.
            List<ManagedObjectReference> hostMors = new List<ManagedObjectReference>(hosts.Length);
            foreach (HostSystem hs in hosts) { hostMors.Add(hs.Self); }

            try
            {
                // vm.Self is read inside the try, so a null vm surfaces as OperationException. The
                // compatibility filter is passed through unchanged.
                return this.Conn.VimService.QueryVMotionCompatibility(this.Self, vm.Self, hostMors.ToArray(), compatibility);
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                string message = string.Format(Resource.VimApiExecutionError, e.Message);
                throw new Provider.OperationException(message, e);
            }
        }





        #region CLASS
        /// <summary>
        /// ServiceInstance のタイプ名を表します。
        /// </summary>
        public static string CLASS { get { return "ServiceInstance"; } }
        #endregion

        #region INSTANCE
        /// <summary>
        /// ServiceInstance オブジェクトを構築します。
        /// </summary>
        /// <param name="conn">接続</param>
        /// <param name="mor">ManagedObjectReference</param>
        public ServiceInstance(Connection conn, ManagedObjectReference mor) : base(conn, mor) { }
        /// <summary>
        /// Takes the reference from oc.obj and stores the delivered property values from oc.propSet
        /// in the cache.
        /// </summary>
        public ServiceInstance(Connection conn, ObjectContent oc) : base(conn, oc.obj)
        {
            this.UpdateProperties(oc.propSet);
        }

        #endregion

        /// <summary>
        /// Registers capability as Capability and serverClock as DateTime so cached values are
        /// typed. Dictionary.Add throws if the base table already has either name.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> propTable = base.CreatePropertyTable();

            propTable.Add(ServiceInstance.PROP_Capability, typeof(Capability));
            propTable.Add(ServiceInstance.PROP_ServerClock, typeof(DateTime));

            return propTable;
        }

        #region CreateArray
        /// <summary>
        /// ServiceInstance[] を作成します。
        /// </summary>
        /// <param name="conn">接続</param>
        /// <param name="mors">ManagedObjectReference</param>
        /// <returns>ServiceInstance[]</returns>
        public static ServiceInstance[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            // Converts each reference through conn.CreateServiceInstance in order; a null array
            // makes Array.ConvertAll throw ArgumentNullException.
            return Array.ConvertAll<ManagedObjectReference, ServiceInstance>(mors, conn.CreateServiceInstance);
        }
        /// <summary>
        /// ServiceInstance[] を作成します。
        /// </summary>
        /// <param name="conn">接続</param>
        /// <param name="ocs">ObjectContent</param>
        /// <returns>ServiceInstance[]</returns>
        public static ServiceInstance[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            // The same conversion, for retrieval results that carry property values.
            return Array.ConvertAll<ObjectContent, ServiceInstance>(ocs, conn.CreateServiceInstance);
        }
        #endregion

        #region Properties
        /// <summary>
        /// ServiceInstance の Capability のプロパティ名を取得します。
        /// </summary>
        public static string PROP_Capability { get { return "capability"; } }
        /// <summary>
        /// capabilityプロパティ
        /// This property reports on the capabilities of the server related to the API.
        /// </summary>
        // arrayUpdate="never" type="Capability"
        public Capability Capability
        {
            get
            {
                object obj = GetProperty(ServiceInstance.PROP_Capability);
                return (Capability)obj;
            }
        }
        /// <summary>
        /// 情報プロパティ設定用キャッシュから SOAP 通信で取得し、情報プロパティを再設定します。
        /// </summary>
        /// <returns>情報プロパティ</returns>
        public Capability RefreshCapability()
        {
            object obj = Refresh(ServiceInstance.PROP_Capability);
            return (Capability)obj;
        }
        /// <summary>
        /// 情報プロパティ設定用キャッシュの情報プロパティを再取得したい場合に呼び出します。
        /// </summary>
        public void TouchCapability()
        {
            Touch(ServiceInstance.PROP_Capability);
        }

        public static string PROP_ServerClock { get { return "serverClock"; } }
        public DateTime ServerClock
        {
            get
            {
                // DateTime is a value type, so the cached value must be present. Unboxing null
                // throws NullReferenceException rather than returning a default.
                object obj = GetProperty(ServiceInstance.PROP_ServerClock);
                return (DateTime)obj;
            }
        }
        public DateTime RefreshServerClock()
        {
            // Reads serverClock again via Refresh; for a fresh time without going through the
            // cache, CurrentTime serves instead.
            object obj = Refresh(ServiceInstance.PROP_ServerClock);
            return (DateTime)obj;
        }
        public void TouchServerClock()
        {
            Touch(ServiceInstance.PROP_ServerClock);
        }
        #endregion
    }
}
