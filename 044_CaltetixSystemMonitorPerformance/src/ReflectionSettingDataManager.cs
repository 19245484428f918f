/*
 * Loads per-resource-type reflection settings from one fixed settings file and answers lookups on
 * them: a setting is chosen by exact resource type, and within a setting a threshold message ID is
 * chosen by message key. The factory offers only Load.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// ReflectionSettingDataManager のファクトリークラスです。
    /// </summary>
    public class ReflectionSettingDataManagerFactory
    {
        private System.Type[] ExtraType;
        private System.Type Type;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ReflectionSettingDataManagerFactory()
        {
            // The single extra type ReflectionSetting goes to SettingFile together with the root
            // type.
            ExtraType = new System.Type[1];
            ExtraType[0] = typeof(ReflectionSetting);
            Type = typeof(ReflectionSettingDataManager);
        }

        /// <summary>
        /// 資源種別ごとの反映設定情報を読み込む
        /// </summary>
        /// <returns>反映設定情報</returns>
        public ReflectionSettingDataManager Load()
        {
            SettingFile file = new SettingFile("rm_reflectionsetting.xml", this.Type, this.ExtraType);
            // The cast throws InvalidCastException if the loaded object is not a
            // ReflectionSettingDataManager.
            return (ReflectionSettingDataManager)file.Load();
        }
    }

    /// <summary>
    /// 反映情報にかかわる設定を管理するクラスです。
    /// </summary>
    [Serializable]
    public class ReflectionSettingDataManager
    {
        /// <summary>資源種別ごとの反映設定情報</summary>
        public ReflectionSetting[] ReflectionSettings;

        /// <summary>
        /// 指定した資源種別の反映情報を返す
        /// </summary>
        /// <param name="resType">資源種別</param>
        /// <returns>反映設定情報</returns>
        public ReflectionSetting GetReflectionSetting(string resType)
        {
            // Returns the first setting whose ResourceType equals resType under case-sensitive
            // comparison, or null when none does. ReflectionSettings must be non-null, because
            // foreach over a null array throws.
            foreach (ReflectionSetting item in this.ReflectionSettings)
            {
                if (resType == item.ResourceType)
                {
                    return item;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// 資源種別ごとの反映設定情報を管理するクラスです。
    /// </summary>
    [Serializable]
    public class ReflectionSetting
    {
        /// <summary>資源種別</summary>
        public string ResourceType;

        /// <summary>取得方法</summary>
        public string GetInfoMethod;

        /// <summary>取得プロバイダー</summary>
        public string DataProvider;

        /// <summary>PVM反映失敗メッセージID</summary>
        public int PVMReflectErrorEventMsgId;

        /// <summary>データ収集エラー通報メッセージID</summary>
        public int GatherDataErrorEventMsgId;

        /// <summary>データ収集エラー復帰通報メッセージID</summary>
        public int GatherDataRecoverEventMsgId;

        /// <summary>閾値通報メッセージIDリスト</summary>
        public ThresholdNoticeMsg[] ThresholdNoticeMsgs;

        /// <summary>
        /// 指定したキーに対応するメッセージのメッセージIDを返します。
        /// </summary>
        /// <param name="MsgKey">メッセージ種別</param>
        /// <returns>メッセージID（見つからない場合は0）</returns>
        public int GetNoticeMsgId(string MsgKey)
        {
            // Returns the MsgId of the first entry with this key; 0 signals no match, so an entry
            // stored with ID 0 cannot be told apart from an absent key.
            foreach (ThresholdNoticeMsg item in this.ThresholdNoticeMsgs)
            {
                if (item.MsgKey == MsgKey)
                {
                    return item.MsgId;
                }
            }

            return 0;
        }
    }

    /// <summary>
    /// 閾値通報メッセージIDを管理するクラスです。
    /// </summary>
    [Serializable]
    public class ThresholdNoticeMsg
    {
        /// <summary>メッセージ種別</summary>
        public string MsgKey;

        /// <summary>メッセージID</summary>
        public int MsgId;
    }
}
