/*
 * Reads a custom profile's OS custom setting and, when its operating system name code maps to a
 * known OS, publishes that OS information as the osInfo return value. Invoke passes only a
 * non-null profile to CheckCustomProfileImpl, so a missing profile, or a profile without an OS
 * setting, leaves the return value unset.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// カスタムプロファイルの情報を収集する
    /// </summary>
    [Accessible]
    public class CheckCustomProfile : PartBase 
    {
        public const string CUSTOM_PROFILE = "customProfile";
        public const string OS_INFO = "osInfo";

        /// <summary>
        /// カスタムプロファイル情報
        /// </summary>
        private CustomProfile customProfile
        {
            get { return this.PartsParams[CUSTOM_PROFILE] as CustomProfile; }
        }

        /// <summary>
        /// osInfo 情報
        /// </summary>
        private OsNameInformation osInfo
        {
            get { return this.PartsParams[OS_INFO] as OsNameInformation; }
        }

        /// <summary>
        /// CheckCustomProfile クラスのインスタンスを初期化する。
        /// </summary>
        public CheckCustomProfile()
        {
            // Both keys are registered as parameters, and osInfo is also the key under which the
            // resolved OS is returned.
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(CUSTOM_PROFILE, typeof(CustomProfile)));
            this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(OS_INFO, typeof(OsNameInformation)));

            this.PartsDescription = ZenvoNor.ActionSequence.Resource.CheckCustomProfile_PartsDescription;

            this.PartsParamsDescription.Add(CUSTOM_PROFILE, new PartBase.ParamsDescription(ZenvoNor.ActionSequence.Resource.CheckCustomProfile_Param_Profile));
            this.PartsParamsDescription.Add(OS_INFO, new PartBase.ParamsDescription(ZenvoNor.ActionSequence.Resource.CheckCustomProfile_Param_OsInfo));
        }

        /// <summary>
        /// このパーツが実行する機能
        /// </summary>
        public override void Invoke()
        {
            if (customProfile != null)
            {
                CheckCustomProfileImpl(customProfile);
            }
        }

        private void CheckCustomProfileImpl(CustomProfile customProfile)
        {
            if (customProfile.OsCustomSetting != null)
            {
                // カスタムプロファイルからOSの種別を取得する
                OsNameInformation osInfo = OsNames.GetOsInfoByCode(customProfile.OsCustomSetting.OperatingSystemNameCode);
                // A lookup that gives null or OsNameCode.UnKnown counts as no result, so
                // SetReturnValue is not called and an unknown OS is never published.
                if (osInfo != null && osInfo.OsNameCode != OsNameCode.UnKnown)
                {
                    this.SetReturnValue(OS_INFO, osInfo);
                }
            }
        }
    }
}
