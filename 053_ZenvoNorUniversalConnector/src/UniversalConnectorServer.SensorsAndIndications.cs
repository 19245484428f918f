/*
 * Status monitoring entry points. They register and unregister crash-trace filters, read and clear
 * SEL records, read sensors and set their thresholds, read wattage, and list protocols with their
 * status for a connect type. Every method hands its arguments to a command of the same name and
 * returns Invoke's result. The three API-marked methods return message strings rather than data.
 */
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;

    /// <summary>
    /// UniversalConnectorにおけるステータス監視を対象としたクラスです。
    /// ステータスにはLAN情報、サーバ情報、センサ情報、SEL情報、プロトコルの
    /// ステータスが含まれます。
    /// </summary>
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// 各マシンに存在するクラッシュトレースを登録します。
        /// </summary>
        /// <returns>
        /// 処理の部分的な成功/失敗詳細のメッセージ。
        /// </returns>
        [API(Outline = "RegisterFilter")]
        public string RegisterFilter()
        {
            // Takes no arguments; the returned message reports partial success or failure.
            return new RegisterFilter().Invoke();
        }

        /// <summary>
        /// DPMに登録されているマシンの情報を取得しLogger処理に渡し、
        /// クラッシュトレースを確認しDPMに登録されているの一覧からもう存在しないマシンの情報を削除します。
        /// </summary>
        /// <param name="mngtarget">フォルダ名</param>
        /// <returns>
        /// 処理の部分的な成功/失敗/処理しなかった理由の詳細のメッセージ。
        /// </returns>
        [API(Outline = "UnregisterFilter")]
        public string UnregisterFilter(string mngtarget)
        {
            // mngtarget is forwarded unchanged as the folder name.
            return new UnregisterFilter(mngtarget).Invoke();
        }

        /// <summary>
        /// SEL一覧を取得します。
        /// </summary>
        /// <param name="machineIdentifier">取得する対象のマシンの識別子。</param>
        /// <returns>SEL情報。</returns>
        public SELInformation GetSELInformation(Guid machineIdentifier)
        {
            // Read-only counterpart to ClearSELRecord.
            return new GetSELInformation(machineIdentifier).Invoke();
        }

        /// <summary>
        /// SEL情報をすべてクリアします。
        /// </summary>
        /// <param name="machineIdentifier">マシンのID。</param>
        /// <returns>成否を示す記録文字列。</returns>
        [API(Outline = "ClearSELRecord")]
        public string ClearSELRecord(Guid machineIdentifier)
        {
            // The outcome comes back as a string, not a bool.
            return new ClearSELRecord(machineIdentifier).Invoke();
        }

        /// <summary>
        /// センサ情報を取得します。
        /// </summary>
        /// <param name="machineIdentifier">取得する対象のマシンの識別子。</param>
        /// <returns>センサ情報。</returns>
        public IEnumerable<SensorCategoryInformation> EnumerateSensor(Guid machineIdentifier)
        {
            // Results come grouped by sensor category.
            return new EnumerateSensor(machineIdentifier).Invoke();
        }

        /// <summary>
        /// センサの温度しきい値を設定します。
        /// </summary>
        /// <param name="machineIdentifier">対象とするマシンの識別子</param>
        /// <param name="configuration">しきい値の設定値</param>
        public void SetSensorConfiguration(Guid machineIdentifier, SensorConfiguration[] configuration)
        {
            // The whole configuration array is handed over as one batch.
            new SetSensorConfiguration(machineIdentifier, configuration).Invoke();
        }

        /// <summary>
        /// 電力情報を取得します。
        /// </summary>
        /// <param name="machineIdentifier">対象とするマシンの識別子。</param>
        /// <returns>電力値。</returns>
        public double? GetWattage(Guid machineIdentifier)
        {
            // The double? lets the command report a missing value as null, which is passed on as
            // is.
            return new GetWattage(machineIdentifier).Invoke();
        }
        
        /// <summary>
        /// 実行プロトコル(資格情報付き)を列挙します。
        /// </summary>
        /// <param name="machineId">取得するデバイスの識別子。</param>
        /// <param name="type">コネクトタイプ。</param>
        /// <returns>列挙の結果。</returns>
        public List<KeyValuePair<Protocol, ProtocolStatus>> EnumerateTargetProtocolByAccount(Guid machineId, ConnectType type)
        {
            // Each pair holds a protocol and its status.
            return new EnumerateTargetProtocolByAccount(machineId, type).Invoke();
        }
    }
}
