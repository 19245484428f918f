/*
 * Static helpers with no state between calls. They make names unique or shorten them around a
 * "name[number]" suffix, name the calling method for logs and null-argument errors, and clamp
 * dates to the SqlDateTime range. They also resize and encode images, delete empty directories,
 * compare UUIDs under several byte orders, convert IP addresses to and from integers, read
 * local-machine registry settings, locate the configuration directory and format sizes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Drawing;
using System.Net;

namespace ZenvoNor
{
    public static class Utility
    {
        /// <summary>
        /// Returns baseName unchanged when no existing name equals it. Otherwise it strips any
        /// "[n]" suffix, starts counting at the larger of n and 2, and returns the first "base[k]"
        /// that is not taken. For example, "Disk" with "Disk" and "Disk[2]" already present gives
        /// "Disk[3]".
        /// </summary>
        public static string MakeUniqueName(string baseName, ICollection<string> existingNames, bool ignoreCase)
        {
            if (baseName == null)
            {
                throw new ArgumentNullException("baseName");
            }
            if (existingNames == null)
            {
                throw new ArgumentNullException("existingNames");
            }

            StringComparison comparison = StringComparison.CurrentCulture;
            if (ignoreCase)
            {
                comparison = StringComparison.CurrentCultureIgnoreCase;
            }

            bool hitSameName = false;
            foreach (string existingItem in existingNames)
            {
                if (String.Equals(existingItem, baseName, comparison))
                {
                    hitSameName = true;
                    break;
                }
            }
            if (hitSameName == false)
            {
                return baseName;
            }
            // The greedy group keeps everything but the final bracketed number, so "A[1][7]"
            // splits into "A[1]" and 7. If the digits are too long for an int, TryParse fails and
            // leaves nameNum at 0, and the suffix stays in the base.
            Match matchToNameNum = Regex.Match(baseName, @"^(.*)\[(\d+)\]$", RegexOptions.Singleline);
            int nameNum = 0;
            if (matchToNameNum.Success && int.TryParse(matchToNameNum.Groups[2].Value, out nameNum))
            {
                baseName = matchToNameNum.Groups[1].Value;
            }
            // A parsed 0 or 1 is raised to 2, so "Disk[1]" yields "Disk[2]" or higher.
            if (nameNum < 2)
            {
                nameNum = 2;
            }
            // Matched names are removed from this copy, so later candidates scan fewer entries,
            // and the caller's collection is never modified. Each removal is followed at once by
            // break, so the enumeration does not continue after the change.
            List<string> workList = new List<string>(existingNames);

            for (; nameNum < int.MaxValue; nameNum++)
            {
                string nextCandidateName = string.Format("{0}[{1}]", baseName, nameNum);

                hitSameName = false;
                foreach (string existingItem in workList)
                {
                    if (String.Equals(nextCandidateName, existingItem, comparison))
                    {
                        hitSameName = true;
                        workList.Remove(existingItem);
                        break;
                    }
                }
                if (hitSameName == false)
                {
                    return nextCandidateName;
                }
            }
            throw new OverflowException();
        }

        public static string MakeUniqueName(string baseName, ICollection<string> existingNames)
        {
            return MakeUniqueName(baseName, existingNames, false);
        }

        /// <summary>
        /// Fits baseName into maxValue characters. Names already short enough come back unchanged
        /// with true and no uniqueness check; null or empty gives null and false. A plain name is
        /// cut to maxValue characters, while a "[n]" name keeps its suffix and cuts its body. For
        /// example, "LongName[12]" with maxValue 10 leaves a body of 10 - 4 = 6 and gives
        /// "LongNa[12]".
        /// </summary>
        public static bool TryCutOverStringFromName(string baseName, ICollection<string> existingNames, int maxValue, out string newName)
        {
            if (string.IsNullOrEmpty(baseName) == true)
            {
                newName = null;
                return false;
            }
            else if (baseName.Length <= maxValue)
            {
                newName = baseName;
                return true;
            }

            Match matchToNameNum = Regex.Match(baseName, @"^(.*)\[(\d+)\]$", RegexOptions.Singleline);
            int numberLength = 0;
            if (matchToNameNum.Success == false)
            {
                newName = baseName.Substring(0, maxValue);
            }
            else
            {
                baseName = matchToNameNum.Groups[1].Value;
                string nameNum = matchToNameNum.Groups[2].Value;

                // numberLength counts the digits plus both brackets. It stays 0 for names without
                // a suffix, which makes GetUniqueName remove characters from the very end.
                numberLength = nameNum.Length + 2;
                int maxBodyLength = maxValue - numberLength;
                // Fails when the suffix alone fills maxValue. For example, "X[123]" with maxValue
                // 5 leaves 5 - 5 = 0 for the body.
                if (maxBodyLength <= 0 || baseName.Length < maxBodyLength)
                {
                    newName = null;
                    return false;
                }
                newName = string.Format("{0}[{1}]", baseName.Substring(0, maxBodyLength), nameNum);
            }
            // Uniqueness is only checked against a non-empty collection. GetUniqueName may shorten
            // the name again, or return null.
            if (existingNames != null && existingNames.Count > 0)
            {
                newName = GetUniqueName(newName, numberLength, existingNames);
            }
            if (newName == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes one character just before the suffix and recurses until the name is absent from
        /// existingNames. Continuing the example, if "LongNa[12]" exists, index 10 - 5 = 5 is
        /// removed, giving "LongN[12]"; with numberLength 0, the last character is removed instead.
        /// Once the body is used up, the call returns null.
        /// </summary>
        internal static string GetUniqueName(string baseName, int numberLength, ICollection<string> existingNames)
        {
            if (baseName == null || existingNames == null)
            {
                return null;
            }
            if (baseName.Length < (numberLength + 1))
            {
                return null;
            }
            if (existingNames.Contains(baseName) == false)
            {
                return baseName;
            }
            return GetUniqueName(baseName.Remove(baseName.Length - (numberLength + 1), 1), numberLength, existingNames);
        }

        #region External I/O wrappers

        /// <summary>
        /// StackFrame(1) skips this method, so the result is the caller's declaring type name and
        /// method name, such as "Utility.ConvertDate".
        /// </summary>
        internal static string GetMethodName()
        {
            StackFrame frame = new StackFrame(1);
            MethodBase method = frame.GetMethod();
            return string.Format(null, "{0}.{1}", method.DeclaringType.Name, method.Name);
        }

        /// <summary>
        /// Walks up the stack from the caller and returns the full name of the first method whose
        /// assembly is neither of the two modules named below. If every frame belongs to those
        /// modules, the outermost frame's method is returned.
        /// </summary>
        internal static string GetCallerMethodName()
        {
            StackTrace trace = new StackTrace(1);
            MethodBase method = null;
            Assembly assembly = null;
            AssemblyName assemblyName = null;

            //事象を取り除く対象となるモジュール名
            string iMcModuleName = "ConfigurationManagement";   //自画面のモジュール
            string SPModuleName = "SystemProvisioning";    //自画面が呼び出す予定のモジュール名

            foreach (StackFrame frame in trace.GetFrames())
            {
                method = frame.GetMethod();
                assembly = Assembly.GetAssembly(method.DeclaringType);
                assemblyName = assembly.GetName();

                //フレームにおいて画面モジュール名とライブラリモジュール名以外が検出されたら抜ける
                if ( (assemblyName.Name != iMcModuleName) && (assemblyName.Name != SPModuleName) )
                {
                    break;
                }
            }
            return string.Format("{0}.{1}", method.DeclaringType.FullName, method.Name);
        }

        /// <summary>
        /// Throws on the first null element, after logging it through LogWriter.Exception with the
        /// caller from GetCallerMethodName. With one argument the exception names Name; with
        /// several it also gives the index, so a null third argument named "ids" reports "ids[2]".
        /// If no element is null, nothing happens.
        /// </summary>
        internal static void ThrowNullException(string methodName, string Name, params object[] argument)
        {
            int num = 0;
            foreach (object arg in argument)
            {
                if (arg == null)
                {
                    ArgumentNullException ex;
                    if (argument.Length == 1)
                    {
                        ex = new ArgumentNullException(Name);
                    }
                    else
                    {
                        ex = new ArgumentNullException(string.Format("{0}[{1}]", Name, num));
                    }
                    LogWriter.Exception(Utility.GetCallerMethodName(), methodName, ex);
                    throw ex;
                }
                num++;
            }
        }
        #endregion

        #region misc

        /// <summary>
        /// Clamps date into the range SqlDateTime accepts and keeps the input's Kind. The limits
        /// are found by formatting the SqlDateTime bounds as strings and parsing them back.
        /// </summary>
        internal static DateTime ConvertDate(DateTime date)
        {
            DateTime min;
            DateTime max;
            SqlDateTime dtMin = SqlDateTime.MinValue;
            min = DateTime.Parse(dtMin.ToString());
            SqlDateTime dtMax = SqlDateTime.MaxValue;
            max = DateTime.Parse(dtMax.ToString());

            if (date < min)
            {
                return DateTime.SpecifyKind(min, date.Kind);
            }
            if (date > max)
            {
                return DateTime.SpecifyKind(max, date.Kind);
            }
            return date;
        }

        /// <summary>
        /// 画像のリサイズ時に、指定されたサイズを超える場合はアスペクト比を保ったままリサイズを行う。
        /// 指定されたサイズより小さい場合はリサイズなしで処理を行う
        /// </summary>
        public static System.Drawing.Bitmap ResizeImage(System.Drawing.Bitmap src, int width, int height)
        {
            // Taking the smaller ratio makes the image fit both limits, and Rate is not capped at
            // 1. For example, 800x600 into 400x400 gives ratios 0.5 and about 0.67, so Rate is 0.5
            // and the result is 400x300. Ceiling rounds any fraction up.
            double Rateh = width / (double)src.Width;
            double Ratev = height / (double)src.Height;
            double Rate = Math.Min(Rateh, Ratev);          // 小さいほうに収める

            int new_width = (int)Math.Ceiling(src.Width * Rate);
            int new_height = (int)Math.Ceiling(src.Height * Rate);

            // On failure, the partly made bitmap is disposed before the exception is rethrown. On
            // success, the caller owns the returned bitmap and must dispose it.
            System.Drawing.Bitmap bmp = null;
            try
            {
                bmp = new System.Drawing.Bitmap(new_width, new_height);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;

                    g.DrawImage(src, 0, 0, new_width, new_height);
                }
            }
            catch (Exception)
            {
                if (bmp != null)
                {
                    bmp.Dispose();
                }
                throw;
            }
            return bmp;
        }

        /// <summary>
        /// If the requested size equals the image size exactly, the same array instance is
        /// returned. Otherwise the image is scaled by the Bitmap overload and encoded again in its
        /// original format, while the source stream is still open.
        /// </summary>
        public static byte[] ResizeImage(byte[] src, int width, int height)
        {
            using (MemoryStream stream = new MemoryStream(src))
            using (Bitmap bmp = new Bitmap(stream))
            {
                if (width == bmp.Width && height == bmp.Height)
                {// リサイズ不要
                    return src;
                }

                using (Bitmap resizedBmp = ResizeImage(bmp, width, height))
                {
                    return ImageToBytes(resizedBmp, bmp.RawFormat);
                }
            }
        }

        /// <summary>
        /// MemoryStream.ToArray still returns the contents after Close, so closing first loses no
        /// data.
        /// </summary>
        public static byte[] ImageToBytes(System.Drawing.Bitmap bmp, System.Drawing.Imaging.ImageFormat imageFormat)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, imageFormat);
                ms.Close();
                return (ms.ToArray());
            }
        }

        /// <summary>
        /// Deletes path only when it exists and is empty; a missing or non-empty directory returns
        /// silently. With force, a ReadOnly attribute on the directory is cleared before the
        /// delete.
        /// </summary>
        public static void DeleteDirectory(string path, bool force)
        {
            if (System.IO.Directory.Exists(path) == false)
            {
                return;
            }
            string[] fileSystemEntries = System.IO.Directory.GetFileSystemEntries(path);
            if (fileSystemEntries.Length != 0)
            {
                return;
            }
            if (force)
            {
                System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(path);
                System.IO.FileAttributes flags = dirInfo.Attributes;
                if ((System.IO.FileAttributes.ReadOnly == (flags & System.IO.FileAttributes.ReadOnly)))
                {
                    dirInfo.Attributes = flags & ~System.IO.FileAttributes.ReadOnly;
                }
            }
            System.IO.Directory.Delete(path);
        }

        /// <summary>
        /// Returns four Guid readings of the same bytes: the Guid byte-array layout, the bytes read
        /// as a plain hex string, and both of these again for the reversed order. Any length other
        /// than 16 makes the Guid constructors throw.
        /// </summary>
        public static List<Guid> CreateUuidList(byte[] uuidBytes)
        {
            List<Guid> uuidList = new List<Guid>();

            // ietf-ubjson
            uuidList.Add(new Guid(uuidBytes));
            // ietf-str
            uuidList.Add(new Guid(BitConverter.ToString(uuidBytes).Replace("-", "")));

            byte[] reversedBytes = new byte[uuidBytes.Length];
            Array.Copy(uuidBytes, reversedBytes, uuidBytes.Length);
            Array.Reverse(reversedBytes);

            // microsoft-ubjson
            uuidList.Add(new Guid(reversedBytes));
            // microsoft-str
            uuidList.Add(new Guid(BitConverter.ToString(reversedBytes).Replace("-", "")));

            return uuidList;
        }

        /// <summary>
        /// True when the two UUIDs are the same under one of the readings of CreateUuidList
        /// (036 VM builders, 026, 057).
        /// </summary>
        public static bool EqualsUuid(Guid uuid1, Guid uuid2)
        {
            // The first reading of uuid1's own bytes is uuid1 itself, so equal Guids always match.
            // The other readings catch the same value stored in a different byte order.
            return CreateUuidList(uuid1.ToByteArray()).Contains(uuid2);
        }
        
        public static System.Numerics.BigInteger IPAddressToBigInteger(System.Net.IPAddress ip)
        {
            byte[] temp = new byte[17];
            byte[] base16 = ip.GetAddressBytes();
            Array.Reverse(base16);
            System.Numerics.BigInteger response = 0;

            for (int i = base16.Length - 1; i >= 0; --i)
            {
                temp[15 - i] = base16[i];
            }

            response += ((System.Numerics.BigInteger)temp[0]) << 120;
            response += ((System.Numerics.BigInteger)temp[1]) << 112;
            response += ((System.Numerics.BigInteger)temp[2]) << 104;
            response += ((System.Numerics.BigInteger)temp[3]) << 96;
            response += ((System.Numerics.BigInteger)temp[4]) << 88;
            response += ((System.Numerics.BigInteger)temp[5]) << 80;
            response += ((System.Numerics.BigInteger)temp[6]) << 72;
            response += ((System.Numerics.BigInteger)temp[7]) << 64;
            response += ((System.Numerics.BigInteger)temp[8]) << 56;
            response += ((System.Numerics.BigInteger)temp[9]) << 48;
            response += ((System.Numerics.BigInteger)temp[10]) << 40;
            response += ((System.Numerics.BigInteger)temp[11]) << 32;
            response += ((System.Numerics.BigInteger)temp[12]) << 24;
            response += ((System.Numerics.BigInteger)temp[13]) << 16;
            response += ((System.Numerics.BigInteger)temp[14]) << 8;
            response += ((System.Numerics.BigInteger)temp[15]);
            return response;
        }

        /// <summary>
        /// Always builds a 16-byte address, so an IPv4 value comes back as an IPv6 address whose
        /// last four bytes hold it.
        /// </summary>
        public static IPAddress BigIntegerToIPAddress(System.Numerics.BigInteger ip)
        {
            return new IPAddress(new byte[] {
                (byte)((ip >> 120) & 0xff)
                , (byte)((ip >> 112) & 0xff)
                , (byte)((ip >> 104) & 0xff)
                , (byte)((ip >>  96) & 0xff)
                , (byte)((ip >>  88) & 0xff)
                , (byte)((ip >>  80) & 0xff)
                , (byte)((ip >>  72) & 0xff)
                , (byte)((ip >>  64) & 0xff)
                , (byte)((ip >>  56) & 0xff)
                , (byte)((ip >>  48) & 0xff)
                , (byte)((ip >>  40) & 0xff)
                , (byte)((ip >>  32) & 0xff)
                , (byte)((ip >>  24) & 0xff)
                , (byte)((ip >>  16) & 0xff)
                , (byte)((ip >>  8) & 0xff)
                , (byte)(ip & 0xff)});
        }

        public static uint IPAddressToUint(System.Net.IPAddress ip)
        {
            byte[] base16 = ip.GetAddressBytes();
            uint response = 0;
            response += ((uint)base16[0]) << 24;
            response += ((uint)base16[1]) << 16;
            response += ((uint)base16[2]) << 8;
            response += base16[3];
            return response;
        }

        public static IPAddress UintToIPAddress(uint ip)
        {
            return new IPAddress(new byte[] {
                (byte)((ip >> 24) & 0xff)
                , (byte)((ip >> 16) & 0xff)
                , (byte)((ip >>  8) & 0xff)
                , (byte)(ip & 0xff)});
        }

        /// <summary>
        /// Reads from HKEY_LOCAL_MACHINE. A missing value yields defaultValue through GetValue. A
        /// missing key makes OpenSubKey return null, and the exception that follows is caught like
        /// any other, so defaultValue comes back then too.
        /// </summary>
        public static string GetStringRegistryValue(string path, string name, string defaultValue)
        {
            try
            {
                using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path))
                {
                    return regKey.GetValue(name, defaultValue).ToString();
                }
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Follows the same fallback rules, and a stored value that Convert.ToInt32 cannot convert
        /// also yields defaultValue.
        /// </summary>
        public static int GetIntegerRegistryValue(string path, string name, int defaultValue)
        {
            try
            {
                using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path))
                {
                    return Convert.ToInt32(regKey.GetValue(name, defaultValue));
                }
            }
            catch
            {
                return defaultValue;
            }
        }

        private const string PVM_REGISTRY_PATH = "SOFTWARE\\CALTETIX\\PVM";

        /// <summary>
        /// Prefers ConfPath, then InstallDir with "conf" appended, and returns an empty string when
        /// neither is set.
        /// </summary>
        public static string GetConfDirectoryPath()
        {
            try
            {
                string path;
                path = GetStringRegistryValue(PVM_REGISTRY_PATH, "ConfPath", string.Empty); // DataPath相当
                if (!string.IsNullOrEmpty(path))
                {
                    return path;
                }
                else
                {
                    path = GetStringRegistryValue(PVM_REGISTRY_PATH, "InstallDir", string.Empty);
                    if (!string.IsNullOrEmpty(path))
                    {
                        return Path.Combine(path, "conf");
                    }
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        public static string GetDefaultModelName(string name)
        {
            return string.Format("{0} <group>", name);
        }

        public static bool IsModel(ServerGroupType type)
        {
            if (type == ServerGroupType.Physical || type == ServerGroupType.VM || type == ServerGroupType.VMServer)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the free bytes on the drive holding fullPath and sets totalSize to that drive's
        /// capacity. A path starting with a backslash, or any error (a null path included), returns
        /// -1.
        /// </summary>
        public static long GetAvailableFreeSpace(string fullPath, out long totalSize)
        {
            totalSize = -1;
            try
            {
                if (fullPath.StartsWith("\\"))
                {// UNCは非対応
                    return -1;
                }
                DriveInfo drive = new DriveInfo(Path.GetPathRoot(fullPath));
                totalSize = drive.TotalSize;
                return drive.AvailableFreeSpace;
            }
            catch
            {
            }
            return -1;
        }
        /// <summary>
        /// Divides by the base, 1024 or 1000, until the magnitude drops below border, then returns
        /// that quotient with the sign restored and its prefix in unit. For example, 1536 gives 1.5
        /// and "K". With border1000 and base 1024, 1000 gives about 0.977 and "K".
        /// </summary>
        public static double GetHumanizeValue(long value, out string unit, bool Is1024k = true, bool border1000 = false)
        {
            bool signed = value < 0;
            double d = Math.Abs(value);
            long l = Is1024k ? 1024 : 1000;
            long border = border1000 ? 1000 : l;

            string[] units = new string[] { "", "K", "M", "G", "T", "P", "E", "Z", "Y" };
            unit = "";
            foreach (string u in units)
            {
                unit = u;
                bool ext = d < border;
                if (ext)
                {
                    return signed ? d * -1 : d;
                }

                d /= l;
            }
            return !signed ? d * l : d * l * -1;
        }

        /// <summary>
        /// If regName is not empty and its value exists, that value alone decides, with non-zero
        /// meaning true. Otherwise "General" decides, defaulting to 0. A missing key or any error
        /// returns false.
        /// </summary>
        public static bool IsStrictMode(string regName)
        {
            try
            {
                using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\CALTETIX\\PVM\\base\\StrictMode"))
                {
                    if (regKey == null)
                    {
                        return false;
                    }
                    if (string.IsNullOrEmpty(regName) == false)
                    {
                        object param = regKey.GetValue(regName);
                        if (param != null)
                        {
                            int isEnableChk2 = Convert.ToInt32(param);
                            return (isEnableChk2 != 0);
                        }
                    }
                    object generalParam = regKey.GetValue("General", 0);
                    int isEnableChk = Convert.ToInt32(generalParam);
                    return (isEnableChk != 0);
                }
            }
            catch
            {
            }
            return false;
        }
        #endregion
    }
}
