using System;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace ZenvoNor
{
    /// <summary>
    /// The reservation table of this host: a memory-mapped file that the processes of the host
    /// share. The service takes it in Host mode, and only one host holds it at a time: a second
    /// Host fails with an IOException until the first is disposed. Other processes open it in
    /// Client mode, which needs a running host.
    /// </summary>
    public class Reservation : IDisposable
    {
        private const long MapSize = 1024 * 1024;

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
