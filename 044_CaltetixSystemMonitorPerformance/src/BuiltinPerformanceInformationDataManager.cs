/*
 * Holds the built-in catalogue of performance metrics and turns a metric ID plus an optional
 * measurement-target name into a counter description ready for collection. Each catalogue item
 * pairs a resource and a performance index with one or more platform-specific definitions, and a
 * separate pattern table maps target names per resource and per platform type. The factory writes
 * and reads the whole catalogue through SettingFile using one fixed file name and one fixed type
 * list. Every lookup scans its array linearly and takes the first match, and a failed lookup
 * raises ArgumentOutOfRangeException carrying RmSvif.ErrNotExistPfmInfData. The typed getters call
 * Find, pick the definition whose Type matches, and pass any target through ConvertString before
 * building the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// ビルトインパフォーマンス情報のファクトリ・クラス
    /// </summary>
    public class BuiltinPerformanceInformationDataManagerFactory
    {
        /// <summary>
        /// Lists the types that appear inside the catalogue, among them every
        /// BuiltinPerformanceInformationBase subclass declared here, and goes to SettingFile
        /// together with Type on each Save and Load.
        /// </summary>
        private System.Type[] ExtraType;
        /// <summary>
        /// Root type of the stored object; Load casts its result back to this type.
        /// </summary>
        private System.Type Type;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuiltinPerformanceInformationDataManagerFactory()
        {
            // The array size must equal the ten entries assigned below; storing a further subclass
            // means enlarging the array as well as adding the entry.
            ExtraType = new System.Type[10];
            ExtraType[0] = typeof(BuiltinResource);
            ExtraType[1] = typeof(BuiltinPerformanceIndex);
            ExtraType[2] = typeof(BuiltinPerformanceInformationData);
            ExtraType[3] = typeof(BuiltinMeasurementObjectPattern);
            ExtraType[4] = typeof(BuiltinConvertMeasurementObject);
            ExtraType[5] = typeof(BuiltinPerformanceInformationBase);
            ExtraType[6] = typeof(BuiltinLinuxPerformanceInformation);
            ExtraType[7] = typeof(BuiltinWindowsPerformanceCounter);
            ExtraType[8] = typeof(BuiltinHyperVPerformanceCounter);
            ExtraType[9] = typeof(BuiltinSystemProvisioningPerformanceCounter);
            Type = typeof(BuiltinPerformanceInformationDataManager);
        }

        /// <summary>
        /// ビルトインパフォーマンス情報を保存する
        /// </summary>
        public void Save(BuiltinPerformanceInformationDataManager data)
        {
            // Save and Load build SettingFile from the same file name and the same type set, so a
            // catalogue written here is read back with identical types.
            SettingFile file = new SettingFile("rm_builtinpfm.xml", this.Type, this.ExtraType);
            file.Save(data);
        }

        /// <summary>
        /// ビルトインパフォーマンス情報を読み込む
        /// </summary>
        /// <returns>ビルトインパフォーマンス情報</returns>
        public BuiltinPerformanceInformationDataManager Load()
        {
            SettingFile file = new SettingFile("rm_builtinpfm.xml", this.Type, this.ExtraType);
            // The cast throws InvalidCastException if the loaded object is not a
            // BuiltinPerformanceInformationDataManager.
            return (BuiltinPerformanceInformationDataManager)file.Load();
        }
    }

    /// <summary>
    /// ビルトインパフォーマンス情報のデータ管理クラス
    /// </summary>
    [Serializable]
    public class BuiltinPerformanceInformationDataManager
    {

        /// <summary>パフォーマンス情報管理テーブル</summary>
        public BuiltinPerformanceInformationData[] BuiltinDatas;
        /// <summary>計測対象名変換管理テーブル</summary>
        public BuiltinMeasurementObjectPattern[] BuiltinPatternLists;
        /// <summary>ESXサーバで復帰をサポートするパフォーマンス情報 ID のリスト</summary>
        public List<int> EsxServerSupportRecoveryPerfs;
        /// <summary>ESX仮想マシンで復帰をサポートするパフォーマンス情報 ID のリスト</summary>
        public List<int> EsxVMSupportRecoveryPerfs;
        /// <summary>サブリソースプールでサポートしないパフォーマンス情報 ID のリスト</summary>
        public List<int> SubResourcePoolUnsupportPerfs;

        /// <summary>
        /// ビルドインパフォーマンスマネージャのコンストラクタ
        /// </summary>
        public BuiltinPerformanceInformationDataManager()
        {
            // none
        }

        /// <summary>
        /// 指定したパフォーマンス情報 ID のパフォーマンス情報を返す
        /// </summary>
        /// <param name="perfID">パフォーマンス情報 ID</param>
        /// <returns>パフォーマンス情報</returns>
        public BuiltinPerformanceInformationData Find(int perfID)
        {
            // Linear scan of BuiltinDatas by PerformanceIndex.ID; with duplicate IDs the earliest
            // entry wins, and BuiltinDatas must already be loaded because foreach over a null
            // array throws NullReferenceException.
            BuiltinPerformanceInformationData data = null;

            foreach (BuiltinPerformanceInformationData item in this.BuiltinDatas)
            {
                if (item.PerformanceIndex.ID == perfID)
                {
                    data = item;
                    break;
                }
            }

            // No match never yields null to the caller; it is reported as
            // ArgumentOutOfRangeException, the same exception every lookup here uses for an absent
            // item.
            if (data == null)
            {
                throw new ArgumentOutOfRangeException(RmSvif.ErrNotExistPfmInfData);
            }
            return data;

        }

        /// <summary>
        /// 指定したリソース名とパフォーマンス情報名のパフォーマンス情報を返す
        /// </summary>
        /// <param name="res">リソース名</param>
        /// <param name="perfidx">パフォーマンス情報名</param>
        /// <returns>パフォーマンス情報</returns>
        public BuiltinPerformanceInformationData Find(string res, string perfidx)
        {
            // Both the index name and the resource name must match exactly, with case-sensitive
            // string equality; the first such item in array order is returned.
            BuiltinPerformanceInformationData data = null;

            foreach (BuiltinPerformanceInformationData item in this.BuiltinDatas)
            {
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

        #region タイプ別に情報を返すメソッド

        /// <summary>
        /// 指定したパフォーマンス情報 ID のウィンドウズパフォーマンスカウンター情報を返す
        /// </summary>
        /// <param name="perfID">パフォーマンス情報 ID</param>
        /// <param name="measureObj">計測対象</param>
        /// <returns>ウィンドウズパフォーマンスカウンター情報</returns>
        public CustomPerformanceInformation GetWindowsPerformanceCounter(int perfID, string measureObj)
        {
            // Find throws for an unknown ID, so the entity scan below never runs on a null item.
            BuiltinPerformanceInformationData data = this.Find(perfID);
            BuiltinWindowsPerformanceCounter counter = null;

            // Takes the first entity whose Type is WindowsPerformanceCounter; a
            // BuiltinHyperVPerformanceCounter reports HyperVPerformanceCounter and is therefore
            // passed over here.
            foreach (BuiltinPerformanceInformationBase item in data.EntityDatas)
            {
                if (item.Type == PerformanceInformationType.WindowsPerformanceCounter)
                {
                    counter = (BuiltinWindowsPerformanceCounter)item;
                    break;
                }
            }

            if (counter == null)
            {
                throw new ArgumentOutOfRangeException(RmSvif.ErrNotExistPfmInfData);
            }
            else
            {
                string instance = null;
                // A null or empty target skips conversion and gives an empty instance name, so
                // ConvertString is consulted, and can throw, only when a target was supplied.
                if (measureObj == null || measureObj == string.Empty)
                    instance = string.Empty;
                else
                    instance = this.ConvertString(data.Resource.ID,
                        PerformanceInformationType.WindowsPerformanceCounter, measureObj);

                // The result is always built with ProviderType.Windows, so the
                // CustomPerformanceInformation constructor checks the category under its
                // non-script rule.
                return new CustomPerformanceInformation(counter.CategoryName, counter.CounterName,
                    instance, ProviderType.Windows);
            }
        }

        /// <summary>
        /// 指定したパフォーマンス情報 ID の HyperV パフォーマンスカウンター情報を返す
        /// </summary>
        /// <param name="perfID">パフォーマンス情報 ID</param>
        /// <param name="measureObj">計測対象</param>
        /// <returns>ウィンドウズパフォーマンスカウンター情報</returns>
        public CustomPerformanceInformation GetHyperVPerformanceCounter(int perfID, string measureObj)
        {
            BuiltinPerformanceInformationData data = this.Find(perfID);
            BuiltinWindowsPerformanceCounter counter = null;
            BuiltinWindowsPerformanceCounter altCounter = null;

            // The loop stops at the first Hyper-V entry; until then altCounter is overwritten by
            // each Windows entry, so with entries [Windows A, Windows B] and no Hyper-V entry the
            // fallback becomes B, the last one seen.
            foreach (BuiltinPerformanceInformationBase item in data.EntityDatas)
            {
                if (item.Type == PerformanceInformationType.HyperVPerformanceCounter)
                {
                    // The cast succeeds because BuiltinHyperVPerformanceCounter derives from
                    // BuiltinWindowsPerformanceCounter and inherits CategoryName and CounterName.
                    counter = (BuiltinWindowsPerformanceCounter)item;
                    break;
                }
                if (item.Type == PerformanceInformationType.WindowsPerformanceCounter)
                {
                    altCounter = (BuiltinWindowsPerformanceCounter)item;
                }
            }

            if (counter == null)
            {
                counter = altCounter;
            }

            if (counter == null)
            {
                throw new ArgumentOutOfRangeException(RmSvif.ErrNotExistPfmInfData);
            }

            // A definition with a blank category or counter name raises IgnoreErrorException, a
            // different exception from the not-found case, so callers can tell a blank definition
            // from an absent one.
            if (string.IsNullOrEmpty(counter.CategoryName) || string.IsNullOrEmpty(counter.CounterName))
            {
                throw new IgnoreErrorException();
            }
            else
            {
                string instance = null;
                // The target is converted with the WindowsPerformanceCounter entries of the
                // pattern table, the same entries GetWindowsPerformanceCounter uses, and the
                // result again uses ProviderType.Windows.
                if (measureObj == null || measureObj == string.Empty)
                    instance = string.Empty;
                else
                    instance = this.ConvertString(data.Resource.ID,
                        PerformanceInformationType.WindowsPerformanceCounter, measureObj);

                return new CustomPerformanceInformation(counter.CategoryName, counter.CounterName,
                    instance, ProviderType.Windows);
            }
        }

        /// <summary>
        /// 指定したパフォーマンス情報 ID のLinuxパフォーマンス情報を返す
        /// </summary>
        /// <param name="perfID">パフォーマンス情報 ID</param>
        /// <param name="measureObj">計測対象</param>
        /// <returns>Linuxパフォーマンス情報</returns>
        public LinuxPerformanceInformation GetLinuxPerformanceInformation(int perfID, string measureObj)
        {
            BuiltinPerformanceInformationData data = this.Find(perfID);
            BuiltinLinuxPerformanceInformation information = null;

            foreach (BuiltinPerformanceInformationBase item in data.EntityDatas)
            {
                if (item.Type == PerformanceInformationType.LinuxPerformanceInformation)
                {
                    information = (BuiltinLinuxPerformanceInformation)item;
                    break;
                }
            }

            if (information == null)
            {
                throw new ArgumentOutOfRangeException(RmSvif.ErrNotExistPfmInfData);
            }
            else
            {
                string instance = null;
                if (measureObj == null || measureObj == string.Empty)
                    instance = string.Empty;
                else
                    instance = this.ConvertString(data.Resource.ID,
                        PerformanceInformationType.LinuxPerformanceInformation, measureObj);

                // ResourceID and PerformanceIndexID come from the Linux definition itself, not
                // from data.Resource or data.PerformanceIndex, while the target conversion above
                // is keyed by the built-in data.Resource.ID.
                return new LinuxPerformanceInformation(information.ResourceID,
                        information.PerformanceIndexID, instance);
            }
        }
        #endregion

        #region 全情報取得メソッド

        /// <summary>
        /// ビルトインパフォーマンス情報で定義されている全てのリソースを取得する
        /// </summary>
        /// <returns>リソースリスト</returns>
        public BuiltinResource[] GetAllResources()
        {
            // Keeps the first item seen for each Resource.ID, in array order, by comparing each
            // item against all items kept so far; for resource IDs [1, 1, 2] the result holds two
            // resources, taken from the first and third items. An empty BuiltinDatas gives an
            // empty array rather than an exception.
            ArrayList resList = new ArrayList();
            bool exist;

            foreach (BuiltinPerformanceInformationData item in this.BuiltinDatas)
            {
                exist = false;
                foreach (BuiltinPerformanceInformationData res in resList)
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

            BuiltinResource[] ret = new BuiltinResource[resList.Count];
            for (int i = 0; i < resList.Count; i++)
            {
                ret[i] = ((BuiltinPerformanceInformationData)resList[i]).Resource;
            }

            return ret;
        }

        /// <summary>
        /// ビルトインパフォーマンス情報の
        /// パフォーマンスインデックスを全取得する
        /// </summary>
        /// <param name="res">リソース名</param>
        /// <returns>パフォーマンスインデックスの配列</returns>
        public BuiltinPerformanceIndex[] GetPerformanceIndexs(string res)
        {
            ArrayList infoList = new ArrayList();

            #region 引数のリソースに関連するパフォーマンス情報を配列化する
            foreach (BuiltinPerformanceInformationData item in this.BuiltinDatas)
            {
                if (item.Resource.Name == res)
                {
                    infoList.Add(item);
                }
            }
            #endregion

            // Unlike GetAllResources, an unknown resource name is an error here; the indexes come
            // back in BuiltinDatas order.
            if (infoList.Count == 0)
            {
                throw new ArgumentOutOfRangeException(RmSvif.ErrNotExistPfmInfData);
            }

            BuiltinPerformanceIndex[] ret = new BuiltinPerformanceIndex[infoList.Count];

            for (int i = 0; i < infoList.Count; i++)
            {
                ret[i] = ((BuiltinPerformanceInformationData)infoList[i]).PerformanceIndex;
            }

            return ret;
        }

        /// <summary>
        /// ビルトインパフォーマンス情報の
        /// 計測対象名変換指定を全取得する
        /// </summary>
        /// <param name="res">リソース名</param>
        public BuiltinMeasurementObjectPattern[] GetMeasurementObjectPatterns(string res)
        {
            // Only the first item with this resource name supplies the resource ID used to filter
            // the patterns; an unknown name throws.
            BuiltinPerformanceInformationData infoData = null;

            // リソース名からリソースIDを取得
            foreach (BuiltinPerformanceInformationData item in this.BuiltinDatas)
            {
                if (item.Resource.Name == res)
                {
                    infoData = item;
                    break;
                }
            }
       
            if (infoData == null)
            {
                throw new ArgumentOutOfRangeException(RmSvif.ErrNotExistPfmInfData);
            }
            ArrayList infoList = new ArrayList();

            // リソースIDから情報リストを作る
            foreach (BuiltinMeasurementObjectPattern item in this.BuiltinPatternLists)
            {
                if (item.ResourceID == infoData.Resource.ID)
                {
                    infoList.Add(item);
                }
            }
            
            // A known resource with no patterns returns null rather than an empty array, so
            // callers must test for null.
            if (infoList.Count == 0)
            {
                return null;
            }
            BuiltinMeasurementObjectPattern[] ret = new BuiltinMeasurementObjectPattern[infoList.Count];

            // 情報リストを返却用の配列へ変換
            for (int i = 0; i < infoList.Count; i++)
            {
                ret[i] = (BuiltinMeasurementObjectPattern)infoList[i];
            }

            return ret;
        }
        #endregion

        #region 変換メソッド

        /// <summary>
        /// 計測対象を変換して返す
        /// </summary>
        /// <param name="resID">リソースID</param>
        /// <param name="type">変換後のパフォーマンス情報</param>
        /// <param name="measureObj">変換前計測対象</param>
        /// <returns>変換後計測対象</returns>
        public string ConvertString(int resID, PerformanceInformationType type, string measureObj)
        {
            // Looks for a pattern with this resource ID and an exactly equal From, then takes the
            // first ConvertList entry of the requested type. Example: a pattern {ResourceID 3,
            // From "a", ConvertList [Linux to "x", Windows to "y"]} called with (3, Windows, "a")
            // yields "y".
            string retStr = null;

            foreach (BuiltinMeasurementObjectPattern pattern in this.BuiltinPatternLists)
            {
                if (pattern.ResourceID != resID)
                {
                    continue;
                }

                if (pattern.From != measureObj)
                {
                    continue;
                }

                foreach (BuiltinConvertMeasurementObject convert in pattern.ConvertList)
                {
                    if (convert.Type == type)
                    {
                        retStr = convert.To;
                        break;
                    }
                }

                // Only a found value ends the outer loop; a matching pattern without an entry of
                // this type lets the scan go on to later patterns with the same resource and From.
                // An entry whose To is null also counts as not found.
                if (retStr != null)
                {
                    break;
                }
            }

            // When no resource, From and type combination matches, the method throws; it never
            // returns the input unchanged.
            if (retStr == null)
            {
                throw new ArgumentOutOfRangeException(RmSvif.ErrNotExistPfmInfData);
            }

            return retStr;
        }
        #endregion
    }


    /// <summary>
    /// ビルトインパフォーマンス情報アイテム
    /// </summary>
    [Serializable]
    public class BuiltinPerformanceInformationData
    {

        /// <summary>パフォーマンス名</summary>
        public string Title;

        /// <summary>リソース情報</summary>
        public BuiltinResource Resource;

        /// <summary>パフォーマンスインデックス情報</summary>
        public BuiltinPerformanceIndex PerformanceIndex;

        /// <summary>パフォーマンス配列</summary>
        public BuiltinPerformanceInformationBase[] EntityDatas;
    }

    /// <summary>
    /// ビルトインパフォーマンス情報 計測対象名変換管理テーブル
    /// </summary>
    [Serializable]
    public class BuiltinMeasurementObjectPattern
    {
        /// <summary>リソースID</summary>
        public int ResourceID;

        /// <summary>変換前文字列</summary>
        public string From;

        /// <summary>文字列変換テーブルの配列</summary>
        public BuiltinConvertMeasurementObject[] ConvertList;
    }

    /// <summary>
    /// ビルトインパフォーマンス情報 計測対象名変換テーブル
    /// </summary>
    [Serializable]
    public class BuiltinConvertMeasurementObject
    {
        /// <summary>パフォーマンス情報種別</summary>
        public PerformanceInformationType Type;

        /// <summary>変換後文字列</summary>
        public string To;
    }

    #region パフォーマンス情報

    /// <summary>ビルトインパフォーマンス情報の基底クラス</summary>
    [Serializable]
    public class BuiltinPerformanceInformationBase
    {
        /// <summary>
        /// パフォーマンス情報の種別を返す
        /// </summary>
        public virtual PerformanceInformationType Type
        {
            // The base class reports the Windows type; each subclass overrides this, and the
            // manager's typed getters select entities by this value rather than by their runtime
            // class.
            get
            {
                return PerformanceInformationType.WindowsPerformanceCounter;
            }
        }
    }

    /// <summary>ビルトインウィンドウズパフォーマンスカウンター情報</summary>
    [Serializable]
    public class BuiltinWindowsPerformanceCounter : BuiltinPerformanceInformationBase
    {
        /// <summary>カテゴリ名</summary>
        public string CategoryName;

        /// <summary>カウンター名</summary>
        public string CounterName;

        /// <summary>パフォーマンス情報の種別を返す</summary>
        public override PerformanceInformationType Type
        {
            get
            {
                return PerformanceInformationType.WindowsPerformanceCounter;
            }
        }
    }

    /// <summary>ビルトインHyperVパフォーマンスカウンター情報</summary>
    [Serializable]
    public class BuiltinHyperVPerformanceCounter : BuiltinWindowsPerformanceCounter
    {
        /// <summary>
        /// パフォーマンス情報の種別を返す
        /// </summary>
        public override PerformanceInformationType Type
        {
            // Reporting the Hyper-V type keeps this entry out of the search in
            // GetWindowsPerformanceCounter even though it is a BuiltinWindowsPerformanceCounter.
            get
            {
                return PerformanceInformationType.HyperVPerformanceCounter;
            }
        }
    }

    /// <summary>ビルトインLinuxパフォーマンス情報</summary>
    [Serializable]
    public class BuiltinLinuxPerformanceInformation : BuiltinPerformanceInformationBase
    {
        /// <summary>リソースID</summary>
        public int ResourceID;

        /// <summary>パフォーマンスインデックスID</summary>
        public int PerformanceIndexID;

        /// <summary>パフォーマンス情報の種別を返す</summary>
        public override PerformanceInformationType Type
        {
            get
            {
                return PerformanceInformationType.LinuxPerformanceInformation;
            }
        }
    }

    /// <summary>ビルトインシステムプロビジョニング情報</summary>
    [Serializable]
    public class BuiltinSystemProvisioningPerformanceCounter : BuiltinPerformanceInformationBase
    {
        /// <summary>パフォーマンス情報の種別を返す</summary>
        public override PerformanceInformationType Type
        {
            get
            {
                // None of the manager's typed getters asks for this value, so entries of this type
                // are passed over by the Windows, Hyper-V and Linux lookups.
                return PerformanceInformationType.SystemProvisioningPerformanceCounter;
            }
        }
    }
    #endregion
}
