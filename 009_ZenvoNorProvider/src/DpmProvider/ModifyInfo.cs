/*
 * Holds one DPM server change as a change kind plus free-form string parameters. It is kept as a
 * previous value for comparison. Both properties are mutable after construction.
 */
using System;

namespace ZenvoNor.Provider.DpmProvider
{
    /// <summary>
    /// DPMサーバ変更情報前回値としてDpmServerの持参するクラス
    /// </summary>
    internal class ModifyInfo
    {
#region 変更タイプ
        /// <summary>
        /// This class does not define how many Param entries each kind needs or what they mean.
        /// </summary>
        internal enum ModifyType
        {
            MachineAdd,
            MachineDel,
            MachineRename,
            MachineOsStatus,
            MachinePowerStatus,
            ScenarioAdd,
            ScenarioDel,
            InstalledSoftwareAdd,
            InstalledSoftwareDel,
            ScenarioImageAdd,
            ScenarioImageDel,
        };
#endregion

        private ModifyType type;
        private string[] param;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type"></param>
        /// <param name="param"></param>
        internal ModifyInfo(ModifyType type, params string[] param)
        {
            Type = type;
            // With params, passing no arguments gives an empty array, while an explicit null is
            // stored as null.
            Param = param;
        }

        internal ModifyType Type { get { return this.type; } set { this.type = value; } }
        internal string[] Param { get { return this.param; } set { this.param = value; } }
    }
}
