/*
 * Takes either a management server or a physical machine, looks up the other one, and returns it
 * as this part's result. Invoke reads both parameters from PartsParams and picks one of four
 * cases. If both are given, it ends at once. If neither is given, it logs at debug level and ends.
 * A manager yields the machine it is installed on, and a machine yields the manager found for it.
 * The part itself validates nothing and throws nothing; the lookups go through the data access
 * layer.
 */
using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// <para>仮想サーバ作成を行うサーバ群の管理サーバ情報、または表示対象の仮想サーバが常駐する物理サーバ情報を取得します。</para> 
    /// <para>指定された情報によって、戻り値が異なり、添付情報を参照します。</para>
    /// <locale name="ja-JP">
    /// <para>仮想サーバ作成を行うサーバ群の管理サーバ情報、または表示対象の仮想サーバが常駐する物理サーバ情報を取得します。</para> 
    /// <para>指定された情報によって、戻り値が異なり、添付情報を参照します。</para>
    /// </locale>
    /// </summary>
    public class GetVirtualMachineServer : ZenvoNor.ActionSequence.Parts.PartBase
    {
        /// <summary>
        /// <locale name="ja-JP">管理サーバ情報を格納する引数名を表します。</locale>
        /// </summary>
        public const string MANAGER = "manager";
        /// <summary>
        /// <locale name="ja-JP">物理サーバ情報を格納する引数名を表します。</locale>
        /// </summary>
        public const string MACHINE = "machine";

        // パラメータ
        /// <summary>
        /// <locale name="ja-JP">管理サーバ情報を取得します。</locale>
        /// </summary>
        private ZenvoNor.Model.Manager Manager
        {
            get
            {
                // A value of another type reads as null here, and Invoke treats that the same as
                // an absent manager.
                return ( this.PartsParams[MANAGER] as ZenvoNor.Model.Manager );
            }
        }
        /// <summary>
        /// <locale name="ja-JP">物理サーバ情報を取得します。</locale>
        /// </summary>
        private ZenvoNor.Model.Machine Machine
        {
            get
            {
                return ( this.PartsParams[MACHINE] as ZenvoNor.Model.Machine );
            }
        }

        /// <summary>
        /// <locale name="ja-JP">GetVirtualMachineServer オブジェクトのインスタンスを初期化します。</locale>
        /// </summary>
        public GetVirtualMachineServer()
        {
            // Only the part description and the two typed keys are registered; no per-parameter
            // descriptions are added.
            this.PartsDescription = ZenvoNor.ActionSequence.Resource.GetVirtualMachineServer_PartsDescription;
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(MANAGER, typeof(ZenvoNor.Model.Manager)));
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(MACHINE, typeof(ZenvoNor.Model.Machine)));
        }

        /// <summary>
        /// <locale name="ja-JP">管理サーバか物理サーバのどちらか指定された方を戻り値とします。</locale>
        /// </summary>
        public override void Invoke()
        {
            // When both values are already supplied there is nothing to derive, so the part
            // returns without setting a return value or logging.
            if (Manager != null && Machine != null)
                return;
            // failover対応後、何も指定されなかった場合はなにもせず処理を終了する形に仕様変更
            else if (Manager == null && Machine == null)
            {
                ZenvoNor.ActionSequence.PartsLog.Logger( DLevel.DEBUG , "VMServer is not specified." );
                return;
            }
            else if (Manager != null)
            {
                // The manager record holds the id of the machine it is installed on; that machine
                // is read from the data layer and returned under the machine key, while the
                // manager key stays as given.
                ZenvoNor.Model.Machine machine = ZenvoNor.DataAccess.Machine.Read(Manager.InstalledMachineId);
                this.SetReturnValue(MACHINE, machine);
            }
            else if (Machine != null)
            {
                // The reverse lookup searches by the given machine, and its result is returned
                // under the manager key.
                ZenvoNor.Model.Manager manager = ZenvoNor.DataAccess.Manager.Find(Machine);
                this.SetReturnValue(MANAGER, manager);
            }
            // Reached only in the two single-parameter cases, after the return value has been set.
            ZenvoNor.ActionSequence.PartsLog.Logger( DLevel.DEBUG , "VMServer is specified." );
        }
    }
}
