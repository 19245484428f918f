/*
 * Represents one file as notify properties for its name, full path, display size and progress.
 * Validation requires the full path to be set and to end in the stored name. One constructor
 * builds the path from a directory and a name, and the other takes the name from a full path.
 * UpdateFileSize later fills in the size from disk.
 */
using System;
using System.IO;
using ZenvoNor.Gui.ConsoleBase.Tools;

namespace ZenvoNor.Gui.FileTransferClient
{
    class FileInfo : IFileInfo
    {
        public NotifyProperty<string> FileNameProperty { get; internal set; }
        public NotifyProperty<string> FileFullPathProperty { get; internal set; }
        public NotifyProperty<string> DisplaySizeProperty { get; internal set; }
        public NotifyProperty<int> PropressProperty { get; internal set; }

        private long size;

        public string FileName { get { return FileNameProperty.Value; } }
        public string FileFullPath { get { return FileFullPathProperty.Value; } }
        /// <summary>
        /// Setting Size also updates the human-readable DisplaySizeProperty, so the two stay in
        /// step.
        /// </summary>
        public long Size { get { return size; } set { DisplaySizeProperty.Value = GuiUtility.GetHumanizeBytes(value); size = value; } }

        public FileInfo( string baseDirFullPath, string fileName )
        {
            Assertion.CheckNull(fileName, "fileName");

            NotifyProperty.SetNewInstance(this);

            FileNameProperty.Value = fileName;

            // A blank directory leaves the full path unset, so Check throws until a path is
            // chosen.
            if (!string.IsNullOrWhiteSpace(baseDirFullPath))
            {
                FileFullPathProperty.Value = Path.Combine(baseDirFullPath, fileName);
            }

            DisplaySizeProperty.Value = "-";
            PropressProperty.Value = 0;

            FileFullPathProperty.OnValidation += (o, e) => { Check(); };
        }

        public FileInfo( string fileFullPath )
        {
            Assertion.CheckNull(fileFullPath, "fileFullPath");

            NotifyProperty.SetNewInstance(this);

            FileNameProperty.Value = Path.GetFileName(fileFullPath);
            FileFullPathProperty.Value = fileFullPath;
            PropressProperty.Value = 0;

            FileFullPathProperty.OnValidation += (o, e) => { Check(); };
        }

        /// <summary>
        /// Does nothing when the file is missing, which leaves the previous size and display text
        /// in place.
        /// </summary>
        internal void UpdateFileSize()
        {
            if (File.Exists(FileFullPath))
            {
                var fileInfo = new System.IO.FileInfo(this.FileFullPath);
                this.Size = fileInfo.Length;
            }
        }

        private void Check()
        {
            if (string.IsNullOrWhiteSpace(FileFullPath))
            {
                throw new Exception(string.Format(Properties.Resources.Msg_Select_File, FileName));
            }

            // The comparison is case-sensitive. For example, the name a.txt with a path ending in
            // A.txt or b.txt throws.
            if (string.Compare(FileName, Path.GetFileName(FileFullPath)) != 0)
            {
                throw new Exception(string.Format(Properties.Resources.Msg_Incorrect_File, Path.GetFileName(FileFullPath)));
            }
        }
    }
}
