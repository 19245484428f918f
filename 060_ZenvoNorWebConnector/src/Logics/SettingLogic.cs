/*
 * Reads web server settings from the CMDB general parameters and falls back to defaults when a key
 * is missing or blank. The LUN size range is read once per instance and kept in a field. The
 * temporary working directory is read again on every call and returned as an absolute path.
 */
using System;
using System.IO;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.WebConnector.Logics
{
    /// <summary>
    ///     Web サーバ設定ロジッククラス。
    /// </summary>
    public class SettingLogic : LogicBase, ISettingLogic
    {
        private const string LunSizeRangeKey = "LunSizeRange";
        private const int DefaultLunSizeRange = 10;
        private const string TempWorkingDirKey = "TempWorkingDir";
        private const string DefaultTempWorkingDir = "%TEMP%";

        /// <summary>
        /// Holds the LUN size range after the first read; it is never cleared, so later parameter
        /// changes are not seen by this instance.
        /// </summary>
        private int? lunSizeRange;

        /// <summary>
        ///     GetLunSizeRange
        /// </summary>
        public int GetLunSizeRange()
        {
            if (lunSizeRange == null)
            {
                lunSizeRange = GetLunSizeRangeInternal();
            }
            return (int) lunSizeRange;
        }

        private int GetLunSizeRangeInternal()
        {
            // Both fallbacks return 10, and GetLunSizeRange caches that default like a parsed
            // value.
            var param = GetGeneralParameter(LunSizeRangeKey);
            if (param.IsBlank())
            {
                return DefaultLunSizeRange;
            }
            try
            {
                // Any integer text is accepted as it stands, for example "25" gives 25; text such
                // as "ten" is logged as a warning and gives the default.
                return int.Parse(param);
            }
            catch (Exception)
            {
                Logger.Warn("Invalid {0} format: {1}", LunSizeRangeKey, param);
                return DefaultLunSizeRange;
            }
        }

        /// <summary>
        ///     GetTempWorkingDir
        /// </summary>
        public string GetTempWorkingDir()
        {
            var param = GetGeneralParameter(TempWorkingDirKey);
            if (param.IsBlank())
            {
                param = DefaultTempWorkingDir;
            }

            // Environment variables are expanded first, so the default "%TEMP%" becomes the
            // process's temporary directory. GetFullPath then turns a relative value into an
            // absolute path under the current directory.
            return Path.GetFullPath(Environment.ExpandEnvironmentVariables(param));
        }

        internal string GetGeneralParameter(string key)
        {
            using (var tran = Cmdb.Default.GetTransaction())
            {
                var dao = tran.GetDao<GeneralParameter>();
                dao.ExtendedParameterFlag = false;
                var setting = dao.Read(key);

                // A missing key returns null, which callers treat as blank.
                if (setting != null)
                {
                    return setting.Value;
                }
            }
            return null;
        }
    }
}
