/*
 * Two server operations built on OperationContract, both requiring SysManager authority. The first
 * passes graph settings to the GraphSettingManager singleton. The second imports monitoring
 * profiles from an XML file: it checks every profile before saving any of them, then creates new
 * profiles or, when overwriting is allowed, updates existing profiles matched by name, and returns
 * the names that already existed.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    internal class SaveGraphSetting : OperationContract<object>
    {
        private GraphSetting[] graphSettings;
        protected override UserAccountType Authority
        {
            get { return UserAccountType.SysManager; }
        }

        public SaveGraphSetting(GraphSetting[] graphSettings)
        {
            this.graphSettings = graphSettings;
        }

        protected override void ValidateParameter()
        {
            // Null is rejected here, so GraphSettingManager.SaveGraphSetting never receives a null
            // array.
            if (this.graphSettings == null)
            {
                throw new System.ArgumentException(string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "graphSettings"));
            }
        }

        protected override object InvokeImpl()
        {
            GraphSettingManager.Instance.SaveGraphSetting(this.graphSettings);
            // The operation has no result value.
            return null;
        }
    }

    #region ImportMonitoringProfile
    internal class ImportMonitoringProfile : OperationContract<string[]>
    {
        private string FileName;
        private bool Overwrite;

        protected override UserAccountType Authority
        {
            get { return UserAccountType.SysManager; }
        }
        public ImportMonitoringProfile(string fileName, bool overwrite)
        {
            FileName = fileName;
            Overwrite = overwrite;
        }

        protected override string[] InvokeImpl()
        {
            List<string> overwriteNameList = new List<string>();
            string filestring = null;

            // ファイルを開く
            using (System.IO.StreamReader reader = new System.IO.StreamReader(FileName))
            {
                filestring = reader.ReadToEnd();
            }

            List<IModelSerializable> profiles;
            XmlSerialization xmlSerialization = new XmlSerialization();
            if (!xmlSerialization.TryDeserialize(filestring, out profiles))
            {
                // Any XML that does not deserialize stops the import before anything is saved.
                throw new System.ArgumentException(string.Format(Culture, Resource.FailedXmlDeserializationMessage));
            }

            // 監視プロファイルデータが何も無ければそのまま抜ける。
            if (profiles == null || profiles.Count == 0)
            {
                return overwriteNameList.ToArray();
            }

            // Every profile is validated before any save, so one bad entry throws with nothing
            // written.
            foreach (IModelSerializable prof in profiles)
            {
                if (!(prof is MonitoringProfile))
                {
                    throw new ArgumentException(string.Format(Culture, Resource.NoMonitoringData));
                }

                // 名前チェック
                MonitoringProfile profile = prof as MonitoringProfile;
                // A name must be 1 to 63 characters from space, ASCII letters and digits,
                // parentheses, hyphen and underscore.
                Regex reg = new Regex("^[ 0-9a-zA-Z\\(\\)\\-_]{1,63}$");
                if (string.IsNullOrEmpty(profile.Name) || !reg.Match(profile.Name).Success)
                {
                    throw new System.ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageInputDataIsInvalid, profile.Name));
                }

                // 文字数チェック
                if (!string.IsNullOrEmpty(profile.Description) && 255 < profile.Description.Length)
                {
                    // Descriptions longer than 255 characters are rejected.
                    throw new System.ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageInputDataIsInvalid, profile.Description));
                }
            }

            List<MonitoringProfile> existProfiles;
            System.Type type;
            lock (type = typeof(UniversalConnectorServer))
            {
                // 同じ名前が無いか一括してチェック
                EnumerateReferenceMonitoringProfile enumerateMethod = new EnumerateReferenceMonitoringProfile();
                // Existing profiles are read once, so names imported earlier in this same loop are
                // not in this list.
                existProfiles = new List<MonitoringProfile>(enumerateMethod.Invoke());
            }

            foreach (IModelSerializable fm in profiles)
            {
                MonitoringProfile saveProfile = (MonitoringProfile)fm;

                MonitoringProfile existProfile = FindProfile(existProfiles, saveProfile.Name);
                // 重複
                if (null != existProfile)
                {
                    // A duplicate name is reported whether or not it is overwritten.
                    overwriteNameList.Add(existProfile.Name);

                    // 上書きするなら個別にして上書き保存を実行
                    if (Overwrite)
                    {
                        // Reusing the existing Identifier makes CreateUpdateMonitoringProfile
                        // update that profile instead of adding one; a private profile with a
                        // blank TenantId keeps the existing tenant.
                        saveProfile.Identifier = existProfile.Identifier;

                        if (saveProfile.ResourcePoolType == ResourcePoolType.Private && string.IsNullOrEmpty(saveProfile.TenantId))
                        {
                            // プライベート時はテナントIDを引き継ぐ
                            saveProfile.TenantId = existProfile.TenantId;
                        }
                    }
                    else
                    {
                        // Without overwrite, duplicates are skipped but still appear in the
                        // returned names.
                        continue;
                    }
                }

                // 新規・上書きを上で判定、新規なら個別に保存
                CreateUpdateMonitoringProfile createMethod = new CreateUpdateMonitoringProfile(saveProfile, this.Name);
                createMethod.Invoke();
            }
            return overwriteNameList.ToArray();
        }

        private MonitoringProfile FindProfile(List<MonitoringProfile> profileList, string name)
        {
            // Matches ignore case under the current culture and return the first hit.
            return profileList.Find(p => string.Equals(p.Name, name, StringComparison.CurrentCultureIgnoreCase));
        }
    }
    #endregion
}
