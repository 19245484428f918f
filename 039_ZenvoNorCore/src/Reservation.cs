using System;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace ZenvoNor
{
    /// <summary>
    /// The reservation table of this host: a memory-mapped file that the processes of the host
    /// share. The service takes it in Host mode, and only one host holds it at a time: a second
    /// Host fails with an IOException until the first is disposed. Other processes open it in
    /// Client mode, which needs a running host. The table holds one entry (identifier, owner) per
    /// reserved resource: a count at the start, then fixed-size records.
    /// </summary>
    public class Reservation : IDisposable
    {
        private const long MapSize = 1024 * 1024;
        private const int OwnerBytes = 126;
        private const int RecordSize = 16 + 2 + OwnerBytes;
        private const int MaxRecords = (int)((MapSize - 4) / RecordSize);
        private static readonly object tableLock = new object();

        private static readonly string folder = Path.Combine(Path.GetTempPath(), "ZenvoNor");
        private static readonly string mapPath = Path.Combine(folder, "Reservation.map");
        private static readonly string hostPath = Path.Combine(folder, "Reservation.host");

        private FileStream host;
        private FileStream file;
        private MemoryMappedFile map;

        public Reservation(MappedFileMode mode)
        {
            Directory.CreateDirectory(folder);
            try
            {
                if (mode == MappedFileMode.Host)
                {
                    this.host = new FileStream(hostPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    this.host.Lock(0, 1);
                    this.file = new FileStream(mapPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                    if (this.file.Length < MapSize) this.file.SetLength(MapSize);
                }
                else if (mode == MappedFileMode.CreateReadWrite)
                {
                    // 036's CMDB controller: read-write, creating the table when no host has yet.
                    this.file = new FileStream(mapPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                    if (this.file.Length < MapSize) this.file.SetLength(MapSize);
                }
                else
                {
                    this.file = new FileStream(mapPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                }
                this.map = MemoryMappedFile.CreateFromFile(this.file, null, MapSize, MemoryMappedFileAccess.ReadWrite, null, HandleInheritability.None, true);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>Adds the entry; false when its identifier is already reserved or the table is full.</summary>
        public bool TryCreate(ZenvoNor.Model.Reservation reserve)
        {
            return Change(accessor =>
            {
                int count = accessor.ReadInt32(0);
                if (Find(accessor, count, reserve.Identifier) >= 0 || count >= MaxRecords) return false;
                WriteRecord(accessor, count, reserve.Identifier, reserve.Owner);
                accessor.Write(0, count + 1);
                return true;
            });
        }

        /// <summary>Adds all the entries or none (036's CMDB controller): false when one identifier
        /// is already reserved or the table has no room for them all.</summary>
        public bool TryCreate(ZenvoNor.Model.Reservation[] reserves)
        {
            return Change(accessor =>
            {
                int count = accessor.ReadInt32(0);
                if (count + reserves.Length > MaxRecords) return false;
                foreach (ZenvoNor.Model.Reservation reserve in reserves)
                {
                    if (Find(accessor, count, reserve.Identifier) >= 0) return false;
                }
                foreach (ZenvoNor.Model.Reservation reserve in reserves)
                {
                    WriteRecord(accessor, count++, reserve.Identifier, reserve.Owner);
                }
                accessor.Write(0, count);
                return true;
            });
        }

        /// <summary>Every entry of the table (036's CMDB controller, 057).</summary>
        public ZenvoNor.Model.Reservation[] Enumerate()
        {
            var list = new System.Collections.Generic.List<ZenvoNor.Model.Reservation>();
            Change(accessor =>
            {
                int count = accessor.ReadInt32(0);
                for (int i = 0; i < count; i++)
                {
                    list.Add(new ZenvoNor.Model.Reservation(ReadId(accessor, i), ReadOwner(accessor, i)));
                }
                return false;
            });
            return list.ToArray();
        }

        /// <summary>The entry reserved under the identifier, or null.</summary>
        public ZenvoNor.Model.Reservation Read(Guid identifier)
        {
            ZenvoNor.Model.Reservation found = null;
            Change(accessor =>
            {
                int i = Find(accessor, accessor.ReadInt32(0), identifier);
                if (i >= 0) found = new ZenvoNor.Model.Reservation(identifier, ReadOwner(accessor, i));
                return false;
            });
            return found;
        }

        /// <summary>Removes the entry of the identifier when the owner holds it.</summary>
        public void Delete(ZenvoNor.Model.Reservation reserve)
        {
            Remove(i => i.Item1 == reserve.Identifier && i.Item2 == reserve.Owner);
        }

        /// <summary>Removes each entry of the array that its owner holds, in one pass.</summary>
        public void Delete(ZenvoNor.Model.Reservation[] reserves)
        {
            Remove(i => Array.Exists(reserves, r => r.Identifier == i.Item1 && r.Owner == i.Item2));
        }

        /// <summary>Removes every entry of the owner.</summary>
        public void DeleteAll(string owner)
        {
            Remove(i => i.Item2 == owner);
        }

        private void Remove(Func<Tuple<Guid, string>, bool> match)
        {
            Change(accessor =>
            {
                int count = accessor.ReadInt32(0);
                int kept = 0;
                for (int i = 0; i < count; i++)
                {
                    Guid id = ReadId(accessor, i);
                    string owner = ReadOwner(accessor, i);
                    if (match(Tuple.Create(id, owner))) continue;
                    if (kept != i) WriteRecord(accessor, kept, id, owner);
                    kept++;
                }
                accessor.Write(0, kept);
                return kept != count;
            });
        }

        private bool Change(Func<MemoryMappedViewAccessor, bool> change)
        {
            // Threads of this process share the lock object; other processes wait on the file lock.
            lock (tableLock)
            {
                while (true)
                {
                    try { this.file.Lock(0, 4); break; }
                    catch (IOException) { System.Threading.Thread.Sleep(10); }
                }
                try
                {
                    using (MemoryMappedViewAccessor accessor = this.map.CreateViewAccessor())
                    {
                        return change(accessor);
                    }
                }
                finally
                {
                    this.file.Unlock(0, 4);
                }
            }
        }

        private static int Find(MemoryMappedViewAccessor accessor, int count, Guid identifier)
        {
            for (int i = 0; i < count; i++)
            {
                if (ReadId(accessor, i) == identifier) return i;
            }
            return -1;
        }

        private static Guid ReadId(MemoryMappedViewAccessor accessor, int index)
        {
            byte[] id = new byte[16];
            accessor.ReadArray(4L + (long)index * RecordSize, id, 0, 16);
            return new Guid(id);
        }

        private static string ReadOwner(MemoryMappedViewAccessor accessor, int index)
        {
            long at = 4L + (long)index * RecordSize + 16;
            byte[] owner = new byte[accessor.ReadUInt16(at)];
            accessor.ReadArray(at + 2, owner, 0, owner.Length);
            return System.Text.Encoding.UTF8.GetString(owner);
        }

        private static void WriteRecord(MemoryMappedViewAccessor accessor, int index, Guid identifier, string owner)
        {
            long at = 4L + (long)index * RecordSize;
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(owner ?? string.Empty);
            if (bytes.Length > OwnerBytes) throw new ArgumentException("owner is too long", "owner");
            accessor.WriteArray(at, identifier.ToByteArray(), 0, 16);
            accessor.Write(at + 16, (ushort)bytes.Length);
            accessor.WriteArray(at + 18, bytes, 0, bytes.Length);
        }

        public void Dispose()
        {
            if (this.map != null) this.map.Dispose();
            if (this.file != null) this.file.Dispose();
            if (this.host != null) this.host.Dispose();
            this.map = null;
            this.file = null;
            this.host = null;
        }
    }
}
