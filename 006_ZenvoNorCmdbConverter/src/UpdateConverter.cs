/*
 * Pairs a DB version number with the name of its SQL script. The parameterless constructor builds
 * one pair for each version from StartVersion through EndVersion, with the file named
 * DBVersion{n}.sql. For example, Start 3 and End 5 give three entries: DBVersion3.sql,
 * DBVersion4.sql and DBVersion5.sql. If Start is greater than End, the list is empty.
 */
using System.Collections.Generic;
using ZenvoNor.CmdbConverter.Properties;

namespace ZenvoNor.CmdbConverter {
    /// <summary>
    /// アップデートファイルの処理クラス
    /// </summary>
    internal class UpdateConverter {

        /// <summary>
        /// DBのバージョン
        /// </summary>
        private int dbVersion;

        /// <summary>
        /// SQLファイル名
        /// </summary>
        private string sqlFileName;

        /// <summary>
        /// UpdateConverterのリスト
        /// </summary>
        private List<UpdateConverter> updateConverterList;

        /// <summary>
        /// DBのバージョン
        /// </summary>
        internal int DBVersion {
            get {
                return dbVersion;
            }
        }

        /// <summary>
        /// SQLファイル名
        /// </summary>
        internal string SqlFileName {
            get {
                return sqlFileName;
            }
        }

        /// <summary>
        /// UpdateConverterのリスト
        /// </summary>
        internal List<UpdateConverter> UpdateConverterList {
            get {
                return updateConverterList;
            }
        }

        /// <summary>
        /// 識別情報クラスのコンストラクタ
        /// </summary>
        internal UpdateConverter() {
			// The list is created before the loop because the loop adds through the property,
			// which returns this field.
			updateConverterList = new List<UpdateConverter>();
			// The upper bound is inclusive.
			for (int i = Settings.Default.StartVersion; i <= Settings.Default.EndVersion; i++) {
				UpdateConverterList.Add(new UpdateConverter(i, string.Format("DBVersion{0}.sql", i)));
			}
        }

        /// <summary>
        /// 識別情報クラスのコンストラクタ
        /// </summary>
        internal UpdateConverter(int dbversion, string sqlfilename) {
            // This constructor leaves updateConverterList null, so list entries have no nested
            // list.
            dbVersion = dbversion;
            sqlFileName = sqlfilename;
        }
    }
}
