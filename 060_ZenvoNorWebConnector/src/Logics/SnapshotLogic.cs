/*
 * Lists a machine's snapshots through Client and converts them into response objects. Each
 * snapshot's parent name is taken from its path, split with '/' for VMware machines and '\\' for
 * others. Machines that are not VMs, and KVM machines, give an empty list without calling the
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Base.ModelExtensions;
using Snapshot = ZenvoNor.WebConnector.Models.Responses.v20110902.Snapshot;
using Snapshots = ZenvoNor.WebConnector.Models.Responses.v20110902.Snapshots;

namespace ZenvoNor.WebConnector.Logics
{
    /// <summary>
    ///     スナップショットロジッククラス。
    /// </summary>
    public class SnapshotLogic : LogicBase, ISnapshotLogic
    {
        /// <summary>
        ///     名前を指定してスナップショットを取得する。
        /// </summary>
        /// <param name="machine">サーバ</param>
        /// <param name="snapshotName">スナップショット名</param>
        /// <returns>レスポンス</returns>
        public Snapshot GetSnapshotByName(Machine machine, string snapshotName)
        {
            // The first snapshot with that exact name is used; a name that matches none becomes an
            // HTTP not-found error.
            var snapshot = EnumerateSnapshot(machine).Where(e => e.Name == snapshotName).FirstOrDefault();
            if (snapshot == null)
            {
                throw new HttpSnapshotNotFoundException(snapshotName);
            }

            return Convert(snapshot, GetPathSeparator(machine));
        }

        public Snapshots GetSnapshots(Machine machine)
        {
            // The separator is computed once and reused for every snapshot of the machine.
            var separator = GetPathSeparator(machine);
            var res = new Snapshots();
            foreach (var v in EnumerateSnapshot(machine))
            {
                res.Add(Convert(v, separator));
            }
            return res;
        }

        internal IEnumerable<ZenvoNor.Model.Snapshot> EnumerateSnapshot(Machine machine)
        {
            // Returns an empty array here instead of calling the service for non-VM or KVM
            // machines, so both list calls see no snapshots and a lookup by name is not found.
            if (!machine.IsVM() || machine.IsKvm())
            {
                //対象外の仮想マシンならサービス接続せず（未対応エラーになる…）
                return new ZenvoNor.Model.Snapshot[0];
            }
            return Client.EnumerateSnapshotByMachineId(machine.Identifier);
        }

        internal Snapshot Convert(ZenvoNor.Model.Snapshot snapshot, char[] separator)
        {
            return new Snapshot
            {
                Name = snapshot.Name,
                Parent = GetParentName(snapshot.Path, separator),
                CreateTime = snapshot.CreateTime.ToRfc3339String(),
                Current = snapshot.Current
            };
        }

        internal string GetParentName(string path, char[] separator)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            // Empty segments are dropped, so "/a/b/c" split on '/' gives a, b, c and the parent is
            // "b", the second-to-last segment.
            var temp = path.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            // A path with a single segment, such as "snap1", has no parent, so null is returned.
            if (temp.Length < 2)
            {
                return null;
            }
            return temp[temp.Length - 2];
        }

        internal char[] GetPathSeparator(Machine machine)
        {
            // VMware paths use '/'; all other machine types use '\\', so "\\root\\snap1" gives the
            // parent "root".
            if (machine.Type.IsSet(MachineType.VMware))
            {
                return new[] {'/'};
            }
            return new[] {'\\'};
        }
    }
}
