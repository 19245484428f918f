/*
 * Static helpers for snapshot operations. GetSnapshotList asks the provider layer for a machine's
 * snapshots and turns each kind of failure into an exception. GetSnapshotBySnapshotName picks one
 * entry by name, and IsSnapshotString checks a proposed snapshot name.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.UniversalConnector
{
    class SnapshotUtility
    {
        public static IEnumerable<Snapshot> GetSnapshotList (Machine targetMachine)
        {
            // A null from the factory is reported as a generic Exception with the
            // ExecuteExceptionNotUsed message.
            var operation = OperationFactory.GetSnapshots(targetMachine);

            if (operation == null)
            {
                Logger.DebugLogging(DLevel.OPERATION_LEVEL3, "  -operation = null");
                throw new Exception(Resource.ExecuteExceptionNotUsed);
            }

            // スナップショットの一覧取得
            operation.Invoke();

            // 一覧取得時に例外が発生
            if (operation.Exception != null)
            {
                // An exception captured during Invoke is rethrown as is, and a null list then
                // becomes an ArgumentException.
                var exception = operation.Exception;

                throw exception;
            }

            var snapshotList = operation.Snapshots;

            if (snapshotList == null)
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "Snapshot"));
            }

            return snapshotList;
        }

        public static Snapshot GetSnapshotBySnapshotName(IEnumerable<Snapshot> snapshotList, string targetSnapshotName)
        {
            Snapshot found = null;
            // A null or empty name returns null without enumerating. Otherwise the first name that
            // is equal under a current-culture, case-insensitive comparison wins; for example,
            // "Daily" matches "daily".
            if (string.IsNullOrEmpty(targetSnapshotName))
            {
                return found;
            }

            foreach (var currentItem in snapshotList)
            {
                if (targetSnapshotName.Equals(currentItem.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    found = currentItem;
                    break;
                }
            }
            return found;
        }

        public static void IsSnapshotString(string snapshotName)
        {
            if (string.IsNullOrEmpty(snapshotName))
            {
                // 空白時例外
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, "Snapshot Name"));
            }
            // Lengths above 80 throw. So does a true result from Utility.IsFreeString with a
            // pattern that matches any character other than space, ASCII letters, digits, -, _, (,
            // ), / and :.
            if ((snapshotName.Length <= 0) || (snapshotName.Length > 80) ||
                Utility.IsFreeString(snapshotName, "[^ 0-9a-zA-Z\\-_()/:]"))
            {
                // 長さまたは文字種不正時例外
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageDataIsTooLong, snapshotName));
            }
        }

    }
}
