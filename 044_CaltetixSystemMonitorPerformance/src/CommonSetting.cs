/*
 * Holds one log-folder setting and reads or writes it through SettingFile as rm_common.xml in the
 * startup folder. Load returns a fresh default object instead of null when the file is absent,
 * empty, fails to load or yields null.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
	/// RM設定ファイルの内容を扱うクラス<br />
	/// </summary>
	[Serializable]
	public class CommonSetting
	{
		public string LogPath;

        /// <summary>
        /// デフォルト値で初期化
        /// </summary>
        public CommonSetting()
        {
            // The default log folder sits beside the startup folder, not inside it. A startup path
            // of C:\App\bin has parent C:\App, which gives C:\App\log.
            this.LogPath = System.IO.Directory.GetParent(Application.StartupPath).FullName + @"\log";
        }
	}
    /// <summary>
    /// Common設定ファイルの読み取り
    /// </summary>
    public class CommonSettingFactory
    {
		private Type Type;
		private Type[] ExtraType;
		
		public CommonSettingFactory()
        {
			this.ExtraType = null;
			this.Type = typeof(CommonSetting);
        }

		public void Save(CommonSetting data, string path)
		{
			if (path == null)
			{
				// A null path means the default file; any exception from the save is discarded.
				path = Application.StartupPath + @"\" + "rm_common.xml";
			}

			SettingFile sfl = new SettingFile(path, this.Type, this.ExtraType);
			try
			{
				sfl.Save(data);
			}
			catch
			{
			}
		}

		public CommonSetting Load()
		{
			string path = Application.StartupPath + @"\" + "rm_common.xml";
			FileInfo info = new FileInfo(path);
			if (!info.Exists || info.Length == 0)
			{
				return new CommonSetting();
			}

            SettingFile sfl = new SettingFile( path, this.Type, this.ExtraType);
            CommonSetting data = null;

            try
            {
                data = (CommonSetting)sfl.Load();
            }
            catch
            {
            }

			if (data == null)
			{
				return new CommonSetting();
			}

			return data;
        }
    }
}
