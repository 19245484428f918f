/*
 * Reads and deletes rows of TBL_MachineAccessHistory and TBL_ComputerSystemProfile, splitting
 * history rows by whether DeleteMachine is NULL (availableFlag true) or not NULL (false). Two
 * enumerations return history Identifiers that are, or are not, at their machine's highest
 * Revision. The delete, profile-sharing and history-lookup methods take Guid lists of that same
 * form. They copy the caller's list and send it in batches of 5000 ids, written straight into an
 * IN list. The summary methods run one COUNT(DISTINCT …) query each and store the result in either
 * Available or Unavailable of the given MachineHistorySummary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using ZenvoNor.ConfigurationManagement.Dao;
using MachineAccessHistory = ZenvoNor.Model.MachineAccessHistory;
using ZenvoNor.Model;

namespace ZenvoNor.ConfigurationManagement.Adapter.MachineAccessHistoryTableAdapters {
	/// <summary>
	///マシンアクセス履歴TableAdapterクラス
	///</summary>
	internal partial class TBL_MachineAccessHistoryTableAdapter : ElementTableAdapterBase<ZenvoNor.Model.MachineAccessHistory> {

		//-------------------------------------------------
		// Custom Implementation
		//-------------------------------------------------
		internal List<Guid>EnumerateLatestMachineAccessHistory(bool availableFlag) {
			var idList = new List<Guid>();
			// The CTE keeps, for each MachineId, the highest Revision among rows that match the
			// flag. The outer select joins every row of that machine at that revision, and it has
			// no DeleteMachine filter of its own. DISTINCT returns each Identifier once.
			var query = Utility.CreateQuery(this.Session);
			var sb = new StringBuilder();
			sb.AppendFormat("WITH LatestMachineAccessHistory AS ");
			sb.AppendFormat("( ");
			sb.AppendFormat("SELECT MachineId, MAX(Revision) AS MaxRevision ");
			sb.AppendFormat("FROM TBL_MachineAccessHistory ");
			if (availableFlag) {
				sb.AppendFormat("WHERE DeleteMachine IS NULL ");
			} else {
				sb.AppendFormat("WHERE DeleteMachine IS NOT NULL ");
			}
			sb.AppendFormat("GROUP BY MachineId ");
			sb.AppendFormat(") ");
			sb.AppendFormat("SELECT DISTINCT ");
			sb.AppendFormat("Identifier ");
			sb.AppendFormat("FROM ");
			sb.AppendFormat("TBL_MachineAccessHistory AS MachineAccessHistory ");
			sb.AppendFormat("INNER JOIN LatestMachineAccessHistory AS History ON ");
			sb.AppendFormat("MachineAccessHistory.MachineId = History.MachineId ");
			sb.AppendFormat("WHERE ");
			sb.AppendFormat("MachineAccessHistory.Revision = History.MaxRevision");
			query.CommandText = sb.ToString();

			using(var reader = Utility.ExecuteReader(query)) {
				while (reader.Read()) {
					// NULL Identifiers are skipped, so the list can hold fewer entries than rows
					// read.
					if (!reader.IsDBNull(0)) {
						idList.Add(reader.GetGuid(0));
					}
				}
			}
			return idList;
		}
		internal void DeleteMachineAccessHistory(List<Guid> ids, bool availableFlag) {
			Utility.ThrowNullException(Utility.GetMethodName(), ids, "list");
			// The ids are copied because the batching below removes entries with RemoveRange, and
			// the caller's list must stay unchanged.
			var anyList = new List<Guid>();
			foreach (var id in ids) {
				anyList.Add(id);
			}

			if (anyList.Count == 0) {
				return;
			}

			int limitCount = 5000;
			int executeCount = 0;
			int queryCount = 1;
			// The batch count is a ceiling division. For 12,000 ids, 12000 / 5000 = 2 with
			// remainder 2000, so queryCount is 3 and the batches are 5000, 5000 and 2000 ids.
			if (anyList.Count > limitCount) {
				queryCount = (anyList.Count / limitCount);
				if ((anyList.Count % limitCount) != 0) {
					queryCount++;
				}
			}

			for (int i = 0; i < queryCount; i++) {
				executeCount = anyList.Count;
				if (executeCount > limitCount) {
					executeCount = limitCount;
				}
				var idArray = new string[executeCount];
				int idCount = 0;
				// This takes the first executeCount ids of what remains in the copy, each quoted
				// as a string literal, for example ('guid1','guid2').
				foreach (var id in anyList) {
					idArray[idCount] = "'" + id.ToString() + "'";
					++idCount;
					if (idCount == limitCount) {
						break;
					}
				}
				string identifiers = string.Format("({0})", string.Join(",", idArray));

				var sb = new StringBuilder();
				sb.AppendFormat("DELETE FROM TBL_MachineAccessHistory ");
				sb.AppendFormat("WHERE Identifier IN {0} ", identifiers);
				// Repeating the flag condition means a row is deleted only if its id is in the
				// batch and it is also on the requested side of DeleteMachine.
				if (availableFlag) {
					sb.AppendFormat("AND DeleteMachine IS NULL ");
				} else {
					sb.AppendFormat("AND DeleteMachine IS NOT NULL ");
				}

				using (SqlCommand query = Utility.CreateQuery(this.Session)) {
					query.CommandText = sb.ToString();
					query.ExecuteNonQuery();
				}

				// The first 5000 ids are dropped only while more than 5000 remain. The last batch
				// holds at most 5000, so nothing is removed and the loop ends because queryCount
				// is reached.
				if (anyList.Count > limitCount) {
					anyList.RemoveRange(0, limitCount);
				}
			}
		}
		/// <summary>
		/// Returns the profiles whose history rows are all among the given ids. The inner query
		/// counts each profile's rows within this batch, limited by the flag. The outer query
		/// counts all of the profile's rows in the table, with no flag filter. The batch counts are
		/// summed, and a profile is kept only when the sum equals the total. For example, a profile referenced by
		/// 3 rows with 2 of them in the batch gives 2 ≠ 3 and is excluded.
		/// </summary>
		internal List<Guid>EnumerateNoSharedMachineProfile(List<Guid> ids, bool availableFlag) {
			Utility.ThrowNullException(Utility.GetMethodName(), ids, "list");
			var profileIdList = new List<Guid>();
			var matchedCounts = new Dictionary<Guid, int>();
			var totalCounts = new Dictionary<Guid, int>();
			var copyIds = new List<Guid>();
			// コピー
			foreach (var id in ids) {
				copyIds.Add(id);
			}

			// An empty list returns an empty result without running a query. Otherwise the batch
			// size and quoting follow the same scheme as DeleteMachineAccessHistory.
			if (copyIds.Count == 0) {
				return profileIdList;
			}

			int limitCount = 5000;
			int executeCount = 0;
			int queryCount = 1;
			if (copyIds.Count > limitCount) {
				queryCount = (copyIds.Count / limitCount);
				if ((copyIds.Count % limitCount) != 0) {
					queryCount++;
				}
			}

			for (int i = 0; i < queryCount; i++) {
				executeCount = copyIds.Count;
				if (executeCount > limitCount) {
					executeCount = limitCount;
				}
				var idArray = new string[executeCount];
				int idCount = 0;
				foreach (var id in copyIds) {
					idArray[idCount] = "'" + id.ToString() + "'";
					++idCount;
					if (idCount == limitCount) {
						break;
					}
				}
				string identifiers = string.Format("({0})", string.Join(",", idArray));

				//検索クエリ
				SqlCommand query = Utility.CreateQuery(this.Session);
				var sb = new StringBuilder();
				sb.AppendFormat("WITH NoSharedMachineProfile AS ");
				sb.AppendFormat("( ");
				sb.AppendFormat("SELECT DISTINCT MachineProfileId, COUNT(MachineProfileId) AS ProfileCount ");
				sb.AppendFormat("FROM TBL_MachineAccessHistory ");
				sb.AppendFormat("WHERE Identifier IN {0} ", identifiers);
				if (availableFlag) {
					sb.AppendFormat("AND DeleteMachine IS NULL ");
				} else {
					sb.AppendFormat("AND DeleteMachine IS NOT NULL ");
				}
				sb.AppendFormat("GROUP BY MachineProfileId ");
				sb.AppendFormat(") ");
				sb.AppendFormat("SELECT MachineAccessHistory.MachineProfileId, NoSharedProfile.ProfileCount, COUNT(MachineAccessHistory.MachineProfileId) AS TotalCount ");
				sb.AppendFormat("FROM ");
				sb.AppendFormat("TBL_MachineAccessHistory AS MachineAccessHistory ");
				sb.AppendFormat("INNER JOIN NoSharedMachineProfile AS NoSharedProfile ON ");
				sb.AppendFormat("MachineAccessHistory.MachineProfileId = NoSharedProfile.MachineProfileId ");
				sb.AppendFormat("GROUP BY MachineAccessHistory.MachineProfileId, NoSharedProfile.ProfileCount");
				query.CommandText = sb.ToString();

				using(var reader = Utility.ExecuteReader(query)) {
					while (reader.Read()) {
						if (!reader.IsDBNull(0)) {
							var profileId = reader.GetGuid(0);
							int matchedCount;
							// TryGetValue leaves matchedCount at 0 for a profile not seen yet.
							// Batch counts are added together because one profile's rows can be
							// split across batches: 2 in the first batch and 1 in the second add
							// up to 3.
							matchedCounts.TryGetValue(profileId, out matchedCount);
							matchedCounts[profileId] = matchedCount + reader.GetInt32(1);
							// The total comes from the whole table, so every batch reports the
							// same value for a profile, and overwriting it is enough.
							totalCounts[profileId] = reader.GetInt32(2);
						}
					}
				}

				if (copyIds.Count > limitCount) {
					copyIds.RemoveRange(0, limitCount);
				}
			}
			// Each key in matchedCounts was also written to totalCounts in the same read, so the
			// indexer always finds it.
			foreach (var pair in matchedCounts) {
				if (pair.Value == totalCounts[pair.Key]) {
					profileIdList.Add(pair.Key);
				}
			}
			return profileIdList;
		}
		/// <summary>
		/// Deletes TBL_ComputerSystemProfile rows by Identifier in batches of 5000. Unlike the
		/// history delete, there is no DeleteMachine condition.
		/// </summary>
		internal void DeleteMachineProfile(List<Guid> ids) {
			Utility.ThrowNullException(Utility.GetMethodName(), ids, "list");
			var anyList = new List<Guid>();
			foreach (var id in ids) {
				anyList.Add(id);
			}

			if (anyList.Count == 0) {
				return;
			}

			int limitCount = 5000;
			int executeCount = 0;
			int queryCount = 1;
			if (anyList.Count > limitCount) {
				queryCount = (anyList.Count / limitCount);
				if ((anyList.Count % limitCount) != 0) {
					queryCount++;
				}
			}

			for (int i = 0; i < queryCount; i++) {
				executeCount = anyList.Count;
				if (executeCount > limitCount) {
					executeCount = limitCount;
				}
				var idArray = new string[executeCount];
				int idCount = 0;
				foreach (var id in anyList) {
					idArray[idCount] = "'" + id.ToString() + "'";
					++idCount;
					if (idCount == limitCount) {
						break;
					}
				}
				string identifiers = string.Format("({0})", string.Join(",", idArray));

				var sb = new StringBuilder();
				sb.AppendFormat("DELETE FROM TBL_ComputerSystemProfile ");
				sb.AppendFormat("WHERE Identifier IN {0}", identifiers);

				using (SqlCommand query = Utility.CreateQuery(this.Session)) {
					query.CommandText = sb.ToString();
					query.ExecuteNonQuery();
				}

				if (anyList.Count > limitCount) {
					anyList.RemoveRange(0, limitCount);
				}
			}
		}
		internal IEnumerable<MachineAccessHistory>EnumerateNotAvailableMachine() {
			// Runs the prepared command at QueryIndex_GetDataByNotAvailableMachine and maps each
			// row through ModelReader.MachineAccessHistory with the adapter's
			// ExtendedParameterDao.
			return Utility.EnumerateModel<ZenvoNor.Model.MachineAccessHistory>(
				(reader, epDao) => { return ModelReader.MachineAccessHistory(reader, epDao); }
				, this.CommandCollection[QueryIndex_GetDataByNotAvailableMachine]
				, this.ExtendedParameterDao
			);
		}
		/// <summary>
		/// A pass-through to DeleteByNotAvailableMachine, so callers only need this name.
		/// </summary>
		internal void DeleteNotAvailable() {
			this.DeleteByNotAvailableMachine();
		}
		internal IEnumerable<MachineAccessHistory>EnumerateByHistoryIds(List<Guid>historyIds) {
			// Because this is an iterator, none of the body runs until enumeration starts. A null
			// historyIds throws NullReferenceException at that point, not at the call.
			if (historyIds.Count == 0) {
				yield break;
			}

			var anyList = new List<Guid>();
			foreach (var id in historyIds) {
				anyList.Add(id);
			}

			int limitCount = 5000;
			int executeCount = 0;
			int queryCount = 1;
			if (anyList.Count > limitCount) {
				queryCount = (anyList.Count / limitCount);
				if ((anyList.Count % limitCount) != 0) {
					queryCount++;
				}
			}

			for (int i = 0; i < queryCount; i++) {
				executeCount = anyList.Count;
				if (executeCount > limitCount) {
					executeCount = limitCount;
				}
				var idArray = new string[executeCount];
				int idCount = 0;
				foreach (var id in anyList) {
					idArray[idCount] = "'" + id.ToString() + "'";
					++idCount;
					if (idCount == limitCount) {
						break;
					}
				}
				string identifiers = string.Format("({0})", string.Join(",", idArray));

				//検索クエリ
				SqlCommand query = Utility.CreateQuery(this.Session);
				var sb = new StringBuilder();
				sb.AppendFormat("SELECT * ");
				sb.AppendFormat("FROM TBL_MachineAccessHistory ");
				sb.AppendFormat("WHERE Identifier IN {0} ", identifiers);
				query.CommandText = sb.ToString();

				using (SqlDataReader reader = Utility.ExecuteReader(query)) {
					while (reader.Read()) {
						// The reader stays open while the caller handles each yielded row. The
						// next batch's query runs only after this reader is used up or disposed.
						// ModelReader gets null in place of the extended-parameter DAO.
						yield return ModelReader.MachineAccessHistory(reader, null);
					}
				}

				if (anyList.Count > limitCount) {
					anyList.RemoveRange(0, limitCount);
				}
			}
		}

		//-------------------------------------------------
		// Summary（管理）画面用追加分
		//-------------------------------------------------
		internal void SetMachineCounts(MachineHistorySummary historySummary, bool availableFlag) {
			SqlCommand query = Utility.CreateQuery(this.Session);
			var sb = new StringBuilder();
			// Counts distinct machines on the requested side of DeleteMachine. The aggregate
			// returns one row, so the loop sets at most one field.
			sb.AppendFormat("SELECT COUNT(DISTINCT MachineId)AS MachineCounts ");
			sb.AppendFormat("FROM TBL_MachineAccessHistory ");
			if (availableFlag) {
				sb.AppendFormat("WHERE DeleteMachine IS NULL");
			} else {
				sb.AppendFormat("WHERE DeleteMachine IS NOT NULL");
			}
			query.CommandText = sb.ToString();

			using(var reader = Utility.ExecuteReader(query)) {
				while (reader.Read()) {
					if (!reader.IsDBNull(0)) {
						// The flag picks the field to write, so one summary object needs two
						// calls, one per flag, to fill both Available and Unavailable. A DBNull
						// result leaves the field as it was.
						if (availableFlag) {
							historySummary.Available = reader.GetInt32(0);
						} else {
							historySummary.Unavailable = reader.GetInt32(0);
						}
					}
				}
			}
		}
		/// <summary>
		/// Works the same way as SetMachineCounts, but counts distinct history Identifiers instead
		/// of machines. It writes to the same Available or Unavailable field.
		/// </summary>
		internal void SetHistoryCounts(MachineHistorySummary historySummary, bool availableFlag) {
			SqlCommand query = Utility.CreateQuery(this.Session);
			var sb = new StringBuilder();
			sb.AppendFormat("SELECT COUNT(DISTINCT Identifier)AS HistoryCounts ");
			sb.AppendFormat("FROM TBL_MachineAccessHistory ");
			if (availableFlag) {
				sb.AppendFormat("WHERE DeleteMachine IS NULL");
			} else {
				sb.AppendFormat("WHERE DeleteMachine IS NOT NULL");
			}
			query.CommandText = sb.ToString();

			using(var reader = Utility.ExecuteReader(query)) {
				while (reader.Read()) {
					if (!reader.IsDBNull(0)) {
						if (availableFlag) {
							historySummary.Available = reader.GetInt32(0);
						} else {
							historySummary.Unavailable = reader.GetInt32(0);
						}
					}
				}
			}
		}
		internal void SetProfileCounts(MachineHistorySummary historySummary, bool availableFlag) {
			SqlCommand query = Utility.CreateQuery(this.Session);
			StringBuilder sb = new StringBuilder();
			// Counts distinct profile rows that are referenced by at least one history row on the
			// requested side of DeleteMachine. Profiles with no history rows are not counted.
			sb.AppendFormat("SELECT COUNT(DISTINCT Identifier) AS ProfileCounts ");
			sb.AppendFormat("FROM TBL_ComputerSystemProfile ");
			sb.AppendFormat("WHERE Identifier IN ");
			sb.AppendFormat("( ");
			sb.AppendFormat("SELECT DISTINCT MachineProfileId ");
			sb.AppendFormat("FROM TBL_MachineAccessHistory ");
			if (availableFlag) {
				sb.AppendFormat("WHERE DeleteMachine IS NULL ");
			} else {
				sb.AppendFormat("WHERE DeleteMachine IS NOT NULL ");
			}
			sb.AppendFormat(")");
			query.CommandText = sb.ToString();

			using(var reader = Utility.ExecuteReader(query)) {
				while (reader.Read()) {
					if (!reader.IsDBNull(0)) {
						if (availableFlag) {
							historySummary.Available = reader.GetInt32(0);
						} else {
							historySummary.Unavailable = reader.GetInt32(0);
						}
					}
				}
			}
		}
		/// <summary>
		/// The mirror of EnumerateLatestMachineAccessHistory. It uses the same CTE but keeps joined
		/// rows whose Revision differs from the machine's maximum. Each machine with a row matching
		/// the flag contributes all of its other revisions. For example, with revisions 1, 2 and 3,
		/// the rows at revisions 1 and 2 are returned.
		/// </summary>
		internal List<Guid>EnumerateNotLatestMachineAccessHistory(bool availableFlag) {
			var idList = new List<Guid>();
			var query = Utility.CreateQuery(this.Session);
			var sb = new StringBuilder();
			sb.AppendFormat("WITH LatestMachineAccessHistory AS ");
			sb.AppendFormat("( ");
			sb.AppendFormat("SELECT MachineId, MAX(Revision) AS MaxRevision ");
			sb.AppendFormat("FROM TBL_MachineAccessHistory ");
			if (availableFlag) {
				sb.AppendFormat("WHERE DeleteMachine IS NULL ");
			} else {
				sb.AppendFormat("WHERE DeleteMachine IS NOT NULL ");
			}
			sb.AppendFormat("GROUP BY MachineId ");
			sb.AppendFormat(") ");
			sb.AppendFormat("SELECT DISTINCT ");
			sb.AppendFormat("Identifier ");
			sb.AppendFormat("FROM ");
			sb.AppendFormat("TBL_MachineAccessHistory AS MachineAccessHistory ");
			sb.AppendFormat("INNER JOIN LatestMachineAccessHistory AS History ON ");
			sb.AppendFormat("MachineAccessHistory.MachineId = History.MachineId ");
			sb.AppendFormat("WHERE ");
			sb.AppendFormat("MachineAccessHistory.Revision <> History.MaxRevision");
			query.CommandText = sb.ToString();

			using (var reader = Utility.ExecuteReader(query)) {
				while (reader.Read()) {
					if (!reader.IsDBNull(0)) {
						idList.Add(reader.GetGuid(0));
					}
				}
			}
			return idList;
		}
	}
}
