namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using Machine = ZenvoNor.Model.Machine;


    /// <summary>
    /// UniversalConnector サーバの、 物理サーバ と クローンサーバ に関わる部分です。
    /// </summary>
    /// <memo>
    /// <para>このファイルはカスタムプロファイル用。</para>
    /// </memo>
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// 機器を論理ファイルサーバとして再登録する。
        /// </summary>
        /// <param name="logicalMachineId">論理サーバにしたい先（クローンサーバ）のID</param>
        /// <param name="physicalMachineId">論理サーバに適用する物理サーバのID</param>
        /// <param name="profileName">置き換えるプロファイル名 (null の場合は使われない)</param>
        /// <param name="isForce">強制フラグ</param>
        public void AssignLogicalMachine(Guid logicalMachineId, Guid physicalMachineId, string profileName, bool isForce)
        {
            // profileName is ignored when it is null; isForce is passed to the command as it is.
            new AssignLogicalMachine(logicalMachineId, physicalMachineId, profileName, isForce).Invoke();
        }

        /// <summary>
        /// 論理サーバとして割り当てられた物理サーバを解放する。
        /// </summary>
        /// <param name="machineIdentifier">解放するサーバの識別子</param>
        /// <param name="isForce">強制フラグ</param>
        [API(Outline = "ReleaseLogicalMachine")]
        public string ReleaseLogicalMachine(Guid machineIdentifier, bool isForce)
        {
            // Returns a job or result string, and isForce is passed straight through.
            return new ReleaseLogicalMachine(machineIdentifier, isForce).Invoke();
        }

        /// <summary>
        /// クローンサーバに対応する物理サーバを取得する。
        /// </summary>
        public Machine GetPhysicalMachine(Guid logicalMachineId)
        {
            // Maps a clone (logical) server to its physical machine; GetLogicalMachine does the
            // reverse.
            return new GetPhysicalMachine(logicalMachineId).Invoke();
        }

        /// <summary>
        /// 物理サーバに対応するクローンサーバを取得する。
        /// </summary>
        public Machine GetLogicalMachine(Guid physicalMachineId)
        {
            return new GetLogicalMachine(physicalMachineId).Invoke();
        }

        /// <summary>
        /// クローンサーバを列挙する。
        /// </summary>
        public IEnumerable<Machine> EnumerateLogicalMachine()
        {
            return new EnumerateLogicalMachine().Invoke();
        }

        /// <summary>
        /// クローンサーバの一覧を取得します。
        /// </summary>
        /// <returns>
        /// クローンサーバのMachine Detail（キー）と対応するシャドウサーバのMachine Detail（値）の辞書。
        /// </returns>
        public Dictionary<MachineDetail, MachineDetail> EnumerateLogicalMachineDetail()
        {
            // Each key is a clone server's detail and each value is the detail of its shadow
            // server.
            return new EnumerateLogicalMachineDetail().Invoke();
        }

        /// <summary>
        /// クローンサーバに対応する物理サーバを取得する。
        /// </summary>
        public Dictionary<MachineDetail, MachineDetail> GetLogicalMachineDetail(Guid machineIdentifier)
        {
            // The result uses the same key and value layout as EnumerateLogicalMachineDetail, here
            // for one machine.
            return new GetLogicalMachineDetail(machineIdentifier).Invoke();
        }
    }
}
