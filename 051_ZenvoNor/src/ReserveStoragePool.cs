/*
 * Tracks pending storage-pool capacity reservations in a static dictionary keyed by a generated
 * reserve ID, and links each one to its StorageProfile by writing that ID as a string into the
 * profile's ExtendedParameters. Reserve creates an entry and stamps the ID on the profile; Release
 * reads the stamp back to drop the entry and remove the stamp, so it must be given the same
 * profile object Reserve marked. Both do nothing when the profile's net size (Size minus any
 * OldVolumeSize) is zero or negative. GetPoolReserveSize totals the net sizes per pool,
 * GetReservedVolumeNumbers merges reserved logical disk numbers into a caller's list, and
 * SetReservedVolumeNumber changes a reservation's number after Reserve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenvoNor.Model;

namespace ZenvoNor
{
    public static class ReserveStoragePool
    {
        #region Reserve management method

        /// <summary>
        /// Keys into StorageProfile.ExtendedParameters: the pool ID, read as a Guid string; the
        /// reserve ID that Reserve writes; and a previous size that is subtracted to get the net
        /// reserve size.
        /// </summary>
        public const string ProfileExtParam_PoolKey = "StoragePoolIdentifier";
        public const string ProfileExtParam_ReserveIdKey = "StoragePoolReserveId";
        public const string ProfileExtParam_OldVolumSize = "OldVolumeSize";

        /// <summary>
        /// Public, so callers can take the same lock; Reserve and Release hold it while they change
        /// the dictionary and the profile.
        /// </summary>
        public static object LockObject = new object();
        
        /// <summary>
        /// Maps each generated reserve ID to its request; static, so it is shared by every caller
        /// in the process.
        /// </summary>
        private static Dictionary<Guid, ReserveStoragePoolRequest> reservedPoolUsage = new Dictionary<Guid,ReserveStoragePoolRequest>();

        /// <summary>
        /// Reserve Storage Pool
        /// </summary>
        /// <param name="storageProfile"></param>
        /// <param name="partsName"></param>
        public static void Reserve(StorageProfile storageProfile, string partsName)
        {
            string message = "";

            // Example: Size 100 with OldVolumeSize 100 gives 0, so a volume that is not growing
            // reserves nothing and logs nothing.
            if (GetVolumeReserveSize(storageProfile) <= 0)
                return;

            lock (LockObject)
            {
                // A profile that already carries a reserve ID is not reserved again; only a
                // message is built.
                if (storageProfile.ExtendedParameters.ContainsKey(ProfileExtParam_ReserveIdKey))
                {
                    Guid reservedId = new Guid(storageProfile.ExtendedParameters[ProfileExtParam_ReserveIdKey]);
                    message = string.Format(
                        "Storage pool is already reserved. [{0}MB (PoolId = {1}, ReserveId = {2})]",
                        storageProfile.Size, 
                        reservedPoolUsage[reservedId].StoragePoolId,
                        reservedId);
                    // マルチディスクの場合、各々のボリュームプロファイルにReserveIdが設定されているため、配賦処理はスキップ
                }
                else
                {
                    ReserveStoragePoolRequest request = new ReserveStoragePoolRequest(storageProfile, partsName);
                    // The entry is stored and then the ID is stamped on the profile, so Release
                    // and SetReservedVolumeNumber can find it later.
                    reservedPoolUsage[request.ReservedId] = request;
                    storageProfile.ExtendedParameters[ProfileExtParam_ReserveIdKey] = request.ReservedId.ToString();
                    message = string.Format(
                        "Storage pool has been reserved. [{0}MB (PoolId = {1}, ReserveId = {2})]",
                        storageProfile.Size, request.StoragePoolId, request.ReservedId);
                }
            }

            // The log is written after the lock is released.
            traceLogging(partsName, LogLevel.Trace1, message);
        }

        /// <summary>
        /// Release Storage Pool
        /// </summary>
        /// <param name="storageProfile"></param>
        public static void Release(StorageProfile storageProfile)
        {
            string message = "";
            string partsName = "";

            // Same net-size test as Reserve, so a profile that Reserve skipped is skipped here
            // too.
            if (GetVolumeReserveSize(storageProfile) <= 0)
                return;

            lock (LockObject)
            {
                if (storageProfile.ExtendedParameters.ContainsKey(ProfileExtParam_ReserveIdKey))
                {
                    Guid reservedId = new Guid(storageProfile.ExtendedParameters[ProfileExtParam_ReserveIdKey]);
                    message = string.Format(
                        "Storage pool has been released. [{0}MB (PoolId = {1}, ReserveId = {2})]",
                        reservedPoolUsage[reservedId].Profile.Size,
                        reservedPoolUsage[reservedId].StoragePoolId,
                        reservedId);
                    // Release has no caller name of its own, so the log uses the parts name
                    // recorded at Reserve time.
                    partsName = reservedPoolUsage[reservedId].PartsName;
                    reservedPoolUsage.Remove(reservedId);
                    // Removing the stamp lets the same profile be reserved again later.
                    storageProfile.ExtendedParameters.Remove(ProfileExtParam_ReserveIdKey);
                }
                else
                {
                    // The empty Guid text is used only in the log message when the profile names
                    // no pool.
                    var poolId = !storageProfile.ExtendedParameters.ContainsKey(ProfileExtParam_PoolKey) ? Guid.Empty.ToString() : storageProfile.ExtendedParameters[ProfileExtParam_PoolKey];

                    message = string.Format(
                        "Reserve ID is not setting. [{0}MB (PoolId = {1})]",
                        storageProfile.Size, poolId);
                    partsName = "---";
                }
            }

            traceLogging(partsName, LogLevel.Trace1, message);
        }

        /// <summary>
        /// Holds one reservation. It keeps the profile by reference, so its pool ID and size are
        /// read from the profile's current extended parameters on each access.
        /// </summary>
        public class ReserveStoragePoolRequest
        {
            internal Guid ReservedId;
            internal StorageProfile Profile;
            internal string PartsName;

            internal Guid StoragePoolId
            {
                get
                {
                    // A profile with no pool key reports Guid.Empty, so GetPoolReserveSize counts
                    // it only when it is asked for the empty Guid.
                    if (!Profile.ExtendedParameters.ContainsKey(ProfileExtParam_PoolKey))
                        return Guid.Empty;
                    return new Guid(Profile.ExtendedParameters[ProfileExtParam_PoolKey]);
                }
            }

            internal long ReservedSize
            {
                get
                {
                    return GetVolumeReserveSize(Profile);
                }
            }

            /// <summary>
            /// 予約した論理ディスク番号
            /// ・Reserve時点では、確保対象のプロファイルのNumberを設定するのみ
            /// </summary>
            internal int ReservedVolumeNumber;

            internal ReserveStoragePoolRequest(StorageProfile storageProfile, string partsName)
            {
                ReservedId = Guid.NewGuid();
                Profile = storageProfile;
                PartsName = partsName;
                // Starts as the profile's Number; SetReservedVolumeNumber may replace it later.
                ReservedVolumeNumber = storageProfile.Number;
            }
        }

        /// <summary>
        /// Sums the net sizes of the reservations whose profile names this pool, and returns 0 when
        /// none match. Example: reservations of 50 and 30 MB in the pool give 80.
        /// </summary>
        public static long GetPoolReserveSize(Guid storagePoolId)
        {
            var result = reservedPoolUsage.Values
                .Where(reserve => reserve.StoragePoolId == storagePoolId)
                .Select(reserve => reserve.ReservedSize).Sum();
            return result;
        }

        /// <summary>
        /// Net size is Size minus OldVolumeSize when that key is present (parsed with
        /// Convert.ToInt64), otherwise Size itself; it is negative when the new size is smaller.
        /// </summary>
        internal static long GetVolumeReserveSize(StorageProfile storageProfile)
        {
            var oldSize = storageProfile.ExtendedParameters.ContainsKey(ProfileExtParam_OldVolumSize) ?
                Convert.ToInt64(storageProfile.ExtendedParameters[ProfileExtParam_OldVolumSize]) : 0;

            // OldVolumeSizeに値が有る場合は、古いサイズ分を差し引く。
            return storageProfile.Size - oldSize;
        }

        /// <summary>
        /// 論理ディスク番号の重複を避けるために、予約分の番号を合わせて返す
        /// </summary>
        /// <param name="diskArrayId"></param>
        /// <param name="numList"></param>
        /// <returns></returns>
        public static List<int> GetReservedVolumeNumbers(Guid diskArrayId, IEnumerable<int> numList)
        {
            // 指定されたDiskArrayのReserveのNumberのリスト
            var reservedList = reservedPoolUsage.Values
                .Where(reserve => reserve.Profile.TargetGuid == diskArrayId && reserve.ReservedVolumeNumber >= 0)
                .Select(reserve => reserve.ReservedVolumeNumber);

            // 引数のリストと合わせる。
            var merged = new List<int>();
            // Example: numList {3, 1} and reserved numbers {1, 5} merge to {3, 1, 1, 5}, then
            // sorting and de-duplication give {1, 3, 5}.
            merged.AddRange(numList);
            merged.AddRange(reservedList);
            // Distinct keeps the first of each value, so the ascending order from OrderBy is kept.
            var distinctList = merged.OrderBy(num => num).Distinct();
            return new List<int>(distinctList);
        }

        /// <summary>
        /// ReserveIdに対応する予約に、指定された論理ディスク番号を設定する
        /// </summary>
        /// <param name="storageProfile"></param>
        /// <param name="volNumber"></param>
        public static void SetReservedVolumeNumber(StorageProfile storageProfile, int volNumber)
        {
            if (!storageProfile.ExtendedParameters.ContainsKey(ProfileExtParam_ReserveIdKey))
            {
                // ReserveIdが無い場合は、何もしない
                return;
            }

            Guid reservedId = new Guid(storageProfile.ExtendedParameters[ProfileExtParam_ReserveIdKey]);
            // The number is changed on the stored request, so later GetReservedVolumeNumbers calls
            // report the new value.
            reservedPoolUsage[reservedId].ReservedVolumeNumber = volNumber;
        }

        #endregion

        /// <summary>
        /// Builds a text dump of every reservation for diagnostics, showing the tag when the
        /// profile has a StoragePoolTag entry and empty text otherwise; with no reservations it
        /// returns only a one-line EMPTY banner.
        /// </summary>
        public static string GetReserveDataString()
        {
            StringBuilder sb = new StringBuilder();
            if (reservedPoolUsage.Count > 0)
            {
                sb.Append("\n");
                sb.Append("========== ReservedData START ==================================================\n");
                foreach (var data in reservedPoolUsage.Values)
                {
                    sb.Append(string.Format("[ReserveId({0})] {1}({2}MB) [Array({3})/Pool({4})] [Tag({5})]\n",
                            data.ReservedId, data.PartsName, data.ReservedSize,
                            data.Profile.TargetGuid, data.StoragePoolId, data.Profile.ExtendedParameters.ContainsKey(profileExtParam_Tag) ? data.Profile.ExtendedParameters[profileExtParam_Tag] : ""));
                }
                sb.Append("========== ReservedData END ====================================================\n");
            }
            else
            {
                sb.Append("========== ReservedData EMPTY ==========\n");
            }

            return sb.ToString();
        }

        public const string profileExtParam_Tag = "StoragePoolTag";

        #region Logging Method
        /// <summary>
        /// Prefixes the message with the parts name and passes the caller's method name to
        /// LogWriter.Trace.
        /// </summary>
        private static void traceLogging(string partsName, LogLevel level, string message)
        {
            string msg = string.Format("{0} - {1}", partsName, message);
            LogWriter.Trace(Utility.GetCallerMethodName(), msg, level);
        }
        #endregion
    }
}
