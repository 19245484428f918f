/*
 * Stores and loads the Linux performance catalogue through SettingFile and answers lookups on it:
 * by index ID, by resource and index name, all distinct resources, all indexes of a resource, and
 * the measurement-target pattern of a resource. Every lookup scans its array linearly and keeps
 * the first match. The ID and name lookups and the per-resource index lookup raise
 * ArgumentOutOfRangeException with RmSvif.ErrNotExistPfmInfData when nothing matches. The pattern
 * lookup throws for an unknown resource name but returns null for a known resource without a
 * pattern.
 */
using System;
using System.Collections;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// Linuxパフォーマンス情報のファクトリ・クラス
    /// </summary>
    public class LinuxPerformanceInformationDataManagerFactory
    {
        private System.Type[] ExtraType;
        private System.Type Type;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LinuxPerformanceInformationDataManagerFactory()
        {
            // The array length must stay equal to the number of types assigned, because the array
            // goes with Type to every Save and Load.
            ExtraType = new System.Type[4];
            ExtraType[0] = typeof(LinuxResource);
            ExtraType[1] = typeof(LinuxPerformanceIndex);
            ExtraType[2] = typeof(LinuxPerformanceInformationData);
            ExtraType[3] = typeof(LinuxMeasurementObjectPattern);
            Type = typeof(LinuxPerformanceInformationDataManager);
        }

        /// <summary>
        /// Linuxパフォーマンス情報を保存する
        /// </summary>
        public void Save(LinuxPerformanceInformationDataManager data)
        {
            SettingFile file = new SettingFile("rm_linuxpfm.xml", this.Type, this.ExtraType);
            file.Save(data);
        }

        /// <summary>
        /// Linuxパフォーマンス情報を読み込む
        /// </summary>
        /// <returns>Linuxパフォーマンス情報</returns>
        public LinuxPerformanceInformationDataManager Load()
        {
            SettingFile file = new SettingFile("rm_linuxpfm.xml", this.Type, this.ExtraType);
            // The cast throws InvalidCastException if the loaded object is not a
            // LinuxPerformanceInformationDataManager.
            return (LinuxPerformanceInformationDataManager)file.Load();
        }
    }

    /// <summary>
    /// Linuxパフォーマンス情報のデータ管理クラス
    /// </summary>
    [Serializable]
    public class LinuxPerformanceInformationDataManager
    {

        /// <summary>パフォーマンス情報管理テーブル</summary>
        public LinuxPerformanceInformationData[] LinuxDatas;

        /// <summary>Linuxパフォーマンス情報管理テーブル</summary>
        public LinuxMeasurementObjectPattern[] LinuxPatternList;

        /// <summary>
        /// 指定したパフォーマンス情報 ID の
        /// パフォーマンス情報を返す
        /// </summary>
        /// <param name="perfID">パフォーマンス情報 ID</param>
        /// <returns>パフォーマンス情報</returns>
        public LinuxPerformanceInformationData Find(int perfID)
        {
            LinuxPerformanceInformationData data = null;

            // With duplicate IDs the earliest entry in LinuxDatas is returned.
            foreach (LinuxPerformanceInformationData item in LinuxDatas)
            {
                if (item.PerformanceIndex.ID == perfID)
                {
                    data = item;
                    break;
                }
            }

            if (data == null)
            {
                throw new ArgumentOutOfRangeException(RmSvif.ErrNotExistPfmInfData);
            }
            return data;

        }

        /// <summary>
        /// 指定したリソース名とパフォーマンス情報名の
        /// パフォーマンス情報を返す
        /// </summary>
        /// <param name="res">リソース名</param>
        /// <param name="perfidx">パフォーマンス情報名</param>
        /// <returns>パフォーマンス情報</returns>
        public LinuxPerformanceInformationData Find(string res, string perfidx)
        {
            LinuxPerformanceInformationData data = null;

            foreach (LinuxPerformanceInformationData item in this.LinuxDatas)
            {
                // Both names must match exactly, with case-sensitive string equality.
                if (item.PerformanceIndex.Name == perfidx && item.Resource.Name == res)
                {
                    data = item;
                    break;
                }
            }

            if (data == null)
            {
                throw new ArgumentOutOfRangeException(RmSvif.ErrNotExistPfmInfData);
            }
            return data;
        }

        /// <summary>
        /// Linuxパフォーマンス情報で定義されている
        /// 全てのリソースを取得する
        /// </summary>
        /// <returns>リソースリスト</returns>
        public LinuxResource[] GetAllResources()
        {
            ArrayList resList = new ArrayList();
            bool exist;

            // Deduplicates by Resource.ID, keeping the first occurrence and the original order;
            // resource IDs [4, 5, 4] give two resources, taken from the first two items.
            foreach (LinuxPerformanceInformationData item in this.LinuxDatas)
            {
                exist = false;
                foreach (LinuxPerformanceInformationData res in resList)
                {
                    if (item.Resource.ID == res.Resource.ID)
                    {
                        exist = true;
                        break;
                    }
                }
                if (!exist)
                {
                    resList.Add(item);
                }
            }

            LinuxResource[] ret = new LinuxResource[resList.Count];
            for (int i = 0; i < resList.Count; i++)
            {
                ret[i] = ((LinuxPerformanceInformationData)resList[i]).Resource;
            }

            return ret;
        }

        /// <summary>
        /// Linuxパフォーマンス情報の
        /// パフォーマンスインデックスを全取得する
        /// </summary>
        /// <param name="res">リソース名</param>
        /// <returns>パフォーマンスインデックスの配列</returns>
        public LinuxPerformanceIndex[] GetPerformanceIndexs(string res)
        {
            ArrayList infoList = new ArrayList();

            #region 引数のリソースに関連するパフォーマンス情報を配列化する
            foreach (LinuxPerformanceInformationData item in this.LinuxDatas)
            {
                if (item.Resource.Name == res)
                {
                    infoList.Add(item);
                }
            }
            #endregion

            // A resource name with no entries is an error here, whereas GetAllResources returns an
            // empty array for an empty table.
            if (infoList.Count == 0)
            {
                throw new ArgumentOutOfRangeException(RmSvif.ErrNotExistPfmInfData);
            }

            LinuxPerformanceIndex[] ret = new LinuxPerformanceIndex[infoList.Count];

            for (int i = 0; i < infoList.Count; i++)
            {
                ret[i] = ((LinuxPerformanceInformationData)infoList[i]).PerformanceIndex;
            }

            return ret;
        }

        /// <summary>
        /// Linuxパフォーマンス情報の
        /// 計測対象名変換指定を全取得する
        /// </summary>
        /// <param name="res">リソース名</param>
        /// <returns>計測対象名変換指定</returns>
        public LinuxMeasurementObjectPattern GetMeasurementObjectPatterns(string res)
        {
            LinuxPerformanceInformationData infoData = null;

            #region リソース名から、リソースIDを取得
            // Only the first item with this name supplies the resource ID.
            foreach (LinuxPerformanceInformationData item in this.LinuxDatas)
            {
                if (item.Resource.Name == res)
                {
                    infoData = item;
                    break;
                }
            }
            #endregion

            if (infoData == null)
            {
                throw new ArgumentOutOfRangeException(RmSvif.ErrNotExistPfmInfData);
            }

            // Returns a single pattern, the first one with the resource ID, so later patterns with
            // the same ID are never returned; null means the resource has no pattern.
            foreach (LinuxMeasurementObjectPattern item in this.LinuxPatternList)
            {
                if (item.ResourceID == infoData.Resource.ID)
                {
                    return item;
                }
            }
            return null;
        }
    }


    /// <summary>
    /// Linuxパフォーマンス情報アイテム
    /// </summary>
    [Serializable]
    public class LinuxPerformanceInformationData
    {
        /// <summary>パフォーマンス名</summary>
        public string Title;

        /// <summary>リソース情報</summary>
        public LinuxResource Resource;

        /// <summary>パフォーマンスインデックス情報</summary>
        public LinuxPerformanceIndex PerformanceIndex;
    }

    /// <summary>
    /// Linuxパフォーマンス情報 計測対象名変換管理テーブル
    /// </summary>
    [Serializable]
    public class LinuxMeasurementObjectPattern
    {
        /// <summary>リソースID</summary>
        public int ResourceID;

        /// <summary>計測対象名の配列</summary>
        public string[] MeasurementObjectList;
    }


}
