using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// <para>Utility class of DirectoryContents.</para>
    /// </summary>
    internal static class DirectoryContentsUtility
    {
        #region Method

        /// <summary>
        /// <para>Create the DirectoryContents by Machine Profile.</para>
        /// </summary>
        /// <param name="baseModel">Object for create contents.</param>
        /// <param name="type"> Drive Format.</param>
        internal static void CreateDirectoryContents(DirectoryContents baseModel, FileExtensionType type)
        {
            // Runs only when at most one path is listed; a list already holding extra entries is
            // left unchanged.
            if (baseModel.RelativeFilePathList.Length > 1)
            {
                return;
            }

            var format = VirtualMachineFormatUtility.Get(type);
            if (!format.IsConvertable)
            {
                return;
            }

            // Assumes the list holds at least one entry; an empty list fails here.
            var wrckey = baseModel.RelativeFilePathList[0];
            string xml = null;
            using (var sr = new StreamReader(File.OpenRead(Path.Combine(baseModel.BaseFullPath,wrckey))))
            {
                xml = sr.ReadToEnd();
            }

            var convert = new ZenvoNor.Ovf.ToMachineProfile(xml);
            var profile = convert.Convert();

            var list = from s in profile.StorageProfiles
                       select s.Name;
            // The original file stays first, followed by each storage profile name, e.g. one file
            // and two storages give three entries.
            baseModel.RelativeFilePathList =
                (new[] { wrckey}.Concat(list)).ToArray();
        }

        /// <summary>
        /// <para>Check files and directories to be imported.</para>
        /// </summary>
        /// <param name="dirContents">Directory contents that become the object to confirm.</param>
        /// <exception cref="ArgumentNullException">The specified argument is null.</exception>
        /// <exception cref="ArgumentException">This is the clearing index of the specified array.</exception>
        internal static void CheckForImport(DirectoryContents dirContents)
        {
            if (dirContents == null)
            {
                throw new ArgumentNullException("dirContents");
            }

            if (dirContents.BaseFullPath == null)
            {
                throw new ArgumentNullException("dirContents.BaseFullPath");
            }

            if (dirContents.RelativeFilePathList == null)
            {
                throw new ArgumentNullException("dirContents.RelativeFilePathList");
            }

            // An empty list is rejected separately from a null one so the exception type tells the
            // two apart.
            if (dirContents.RelativeFilePathList.Length == 0)
            {
                throw new ArgumentException("dirContents.RelativeFilePathList");
            }

            foreach (var path in dirContents.RelativeFilePathList)
            {
                // Whitespace-only paths count as missing and are reported as null arguments.
                if (string.IsNullOrWhiteSpace(path))
                {
                    throw new ArgumentNullException("dirContents.RelativeFilePathList");
                }
            }
        }

        /// <summary>
        /// <para>Check file to be imported.</para>
        /// </summary>
        /// <param name="fileContents">File contents that become the object to confirm.</param>
        /// <exception cref="ArgumentNullException">The specified argument is null.</exception>
        /// <exception cref="ArgumentException">This is the clearing index of the specified array.</exception>
        internal static void CheckForImport(FileContents[] fileContents)
        {
            if (fileContents == null)
            {
                throw new ArgumentNullException("FileContents");
            }

            if (fileContents.Length == 0)
            {
                throw new ArgumentException("FileContents");
            }

            foreach (var content in fileContents)
            {
                // Each entry is read without a null check, so a null element throws before this
                // path test.
                if (string.IsNullOrWhiteSpace(content.FullPath))
                {
                    throw new ArgumentNullException("FileContents.FullPath");
                }
            }
        }

        #endregion
    }
}
