/*
 * Copies whole tables from the source connection into the destination connection, one table pair
 * per conversion rule. For each rule it reads every row of the destination table to learn its
 * columns, then every row of the source table. It then bulk-inserts the source rows into the
 * destination, with one name-to-name column mapping per destination column. A SqlException with
 * number -2 is rethrown as SqlBulkCopyTimeoutException, and any other failure as
 * DbConverterException, in both cases keeping the original as the inner exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ZenvoNor.CmdbConverter.Properties;

namespace ZenvoNor.CmdbConverter {
    /// <summary>
    /// 移送クラスです。
    /// </summary>
    internal class Transfer {

        /// <summary>
        /// Select文の構文です。 
        /// </summary>
        private const string SelectSqlFormat = "SELECT * FROM {0}";

        /// <summary>
        /// SqlBulkCopyのタイムアウト時のエラー番号です。
        /// </summary>
        private const int SqlBulkCopyTimeoutErrorNo = -2;

        #region INTERNAL Execute メソッド

        /// <summary>
        /// 変換ルールの定義に基づいて、データベースのテーブルの移送を行います。
        /// </summary>
        /// <param name="convertSetting">変換情報の定義です。</param>
        /// <param name="oldConn">移送元データベースの接続情報です。</param>
        /// <param name="newConn">移送先データベースの接続情報です。</param>
        internal static void Execute(ConvertSetting convertSetting, SqlConnection oldConn, SqlConnection newConn) {
            try {

                // Read once before the loop, so the same timeout in seconds applies to the bulk
                // copy of every rule.
                int bulkCopyTimeout = Settings.Default.BulkCopyTimeout;

                DataSet oldTable;
                DataSet newTable;
                SqlDataAdapter newAdapter;
                SqlDataAdapter oldAdapter;


                LogWriter.Start(Converter.GetMethodName(), "Transfer.Execute start", LogLevel.InnerOperate);

                // Rules run in list order, and the first exception ends the loop, so later rules
                // are not processed.
                foreach (Rule aRule in convertSetting.Rules) {

                    // 新DB側のスキーマ情報を取得する
                    // （テーブルのカラム属性は確実に移送先の定義に従う必要があるのでスキーマ情報を取得）
                    //
                    newAdapter = new SqlDataAdapter(String.Format(SelectSqlFormat, aRule.New), newConn);
                    newTable = new DataSet();
                    // Only the column layout of this result is used below, but Fill still loads
                    // all existing destination rows.
                    newAdapter.Fill(newTable);

                    // 旧DB側のテーブル情報を取得する
                    //
                    oldAdapter = new SqlDataAdapter(String.Format(SelectSqlFormat, aRule.Old), oldConn);
                    oldTable = new DataSet();
                    oldAdapter.Fill(oldTable);
					LogWriter.Information(Converter.GetMethodName(), String.Format("convertSetting.Rules Old = {0}, convertSetting.Rules New = {1}", aRule.Old, aRule.New));
					LogWriter.Information(Converter.GetMethodName(), String.Format("Old DB Locale ID = {0}, New DB Locale ID = {1}", oldTable.Locale.LCID, newTable.Locale.LCID));
					// Tables[0] is the only result set that the single SELECT produces.
					LogWriter.Information(Converter.GetMethodName(), String.Format("Old Table RecordCount = {0}, New Table RecordCount = {1}", oldTable.Tables[0].Rows.Count, newTable.Tables[0].Rows.Count));
					// A new SqlBulkCopy is created and disposed for each rule, so mappings from
					// one rule never carry into the next.
					using(SqlBulkCopy sbc = new SqlBulkCopy(newConn)) {
						LogWriter.Information(Converter.GetMethodName(), "BulkCopy : Instance created ");
						// SqlBulkCopyの設定
						//
						sbc.BulkCopyTimeout = bulkCopyTimeout;              // Timeout(秒)
						sbc.DestinationTableName = aRule.New;               // 書き込み対象テーブル名

						// BulkCopy時のカラム設定
						//   キーに対象のカラムを指定
						//   値に対象のカラムを指定。存在しない場合はnullで上書きされる。
						//   たとえば、NOT NULL属性のあるカラムのデフォルトが新テーブルに
						//   定義されていたとしても、ここでマッピングしていないと、DB側で
						//   DEFAULT設定は無効となり、NOT NULL違反で停止する。
						foreach (DataColumn column in newTable.Tables[0].Columns) {
	                        // Columns are matched by identical name. A source column that no
	                        // destination column names is not copied. A destination column that
	                        // has no source column of the same name makes WriteToServer fail.
	                        sbc.ColumnMappings.Add(column.ColumnName, column.ColumnName);
	                    }
						LogWriter.Information(Converter.GetMethodName(), "BulkCopy : ColumnMappings linked ");
						// 一括インサートを実行する
						sbc.WriteToServer(oldTable.Tables[0]);
						LogWriter.Information(Converter.GetMethodName(), "BulkCopy : WriteToServer() success ");
					}
                }
                LogWriter.End(Converter.GetMethodName(), LogLevel.InnerOperate);

            } catch (SqlException ex) {
                // SqlException is caught before the general Exception handler, so SQL errors reach
                // this number check first.
                if (ex.Number == SqlBulkCopyTimeoutErrorNo) {
                    throw new SqlBulkCopyTimeoutException(Converter.GetMethodName(), ex.Message, ex);
                } else {
                    throw new DbConverterException(Converter.GetMethodName(), ex.Message, ex);
                }

            } catch (Exception ex) {
                // This also catches non-SQL failures, such as a mapping mismatch raised by
                // WriteToServer.
                throw new DbConverterException(Converter.GetMethodName(), ex.Message, ex);
            }
        }
        #endregion
    }


}
