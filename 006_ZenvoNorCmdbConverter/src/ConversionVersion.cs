/*
 * Pairs a database version with the name of the batch script that upgrades from it. A null name
 * marks a version with no upgrade step: UpgradeDB skips it, but argument validation still accepts
 * the version. Both values are fixed at construction.
 */
using System;

namespace ZenvoNor.CmdbConverter
{
    /// <summary>
    /// DBバージョンアップ用のクラスです。
    /// </summary>
    class ConversionVersion
    {
        #region properties

        /// <summary>
        /// バージョン
        /// </summary>
        private Version version;
        internal Version Version
        {
            get { return version; }
        }

        /// <summary>
        /// バッチファイル名
        /// </summary>
        private string batchfilename;
        internal string BatchFileName
        {
            get { return batchfilename; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="Version">バージョン</param>
        /// <param name="BatchFileName">バッチファイル名</param>
        internal ConversionVersion(Version Version, string BatchFileName)
        {
            this.version = Version;
            this.batchfilename = BatchFileName;
        }

        #endregion
    }
}
