/*
 * Fills the locale and UI-language placeholders of a regional settings section. Convert copies the
 * current UI culture's name into all four values, and Replace substitutes each placeholder present
 * in the template. When a needed value is null or empty, Replace throws ArgumentNullException
 * whose parameter name is the placeholder itself.
 */
using System;

using System.Linq;


namespace ZenvoNor.CustomizationIdentity
{
    /// <summary>
    /// RegionalSettingsタグ用クラス。
    /// 地域・言語設定のオペレーティングシステム上のデフォルト値を取得して、xmlを作る。
    /// </summary>
    public class RegionalSettings
    {
        const String INPUT_LOCALE = "{InputLocale}";
        const String SYSTEM_LOCALE = "{SystemLocale}";
        const String UI_LANGUAGE = "{UILanguage}";
        const String USER_LOCALE = "{UserLocale}";

        #region Properties

        /// <summary>
        /// Sysprep応答ファイル強制書換の入出力言語設定
        /// </summary>
        public String InputLocale { get; set; }

        /// <summary>
        /// Sysprep応答ファイル強制書換のシステム言語設定
        /// </summary>
        public String SystemLocale { get; set; }

        /// <summary>
        /// Sysprep応答ファイル強制書換のUI言語設定
        /// </summary>
        public String UiLanguage { get; set; }

        /// <summary>
        /// Sysprep応答ファイル強制書換のユーザー言語設定
        /// </summary>
        public String UserLocale { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Null or empty text is returned unchanged, and placeholders absent from the template need
        /// no value.
        /// </summary>
        public String Replace(String baseString)
        {
            var xml = baseString;

            if (String.IsNullOrEmpty(xml))
            {
                return xml;
            }

            if (xml.Contains(INPUT_LOCALE))
            {
                if (String.IsNullOrEmpty(InputLocale))
                {
                    throw new ArgumentNullException(INPUT_LOCALE);
                }

                xml = xml.Replace(INPUT_LOCALE, InputLocale);
            }
            if (xml.Contains(SYSTEM_LOCALE))
            {
                if (String.IsNullOrEmpty(SystemLocale))
                {
                    throw new ArgumentNullException(SYSTEM_LOCALE);
                }

                xml = xml.Replace(SYSTEM_LOCALE, SystemLocale);
            }
            if (xml.Contains(UI_LANGUAGE))
            {
                if (String.IsNullOrEmpty(UiLanguage))
                {
                    throw new ArgumentNullException(UI_LANGUAGE);
                }

                xml = xml.Replace(UI_LANGUAGE, UiLanguage);
            }
            if (xml.Contains(USER_LOCALE))
            {
                if (String.IsNullOrEmpty(UserLocale))
                {
                    throw new ArgumentNullException(USER_LOCALE);
                }

                xml = xml.Replace(USER_LOCALE, UserLocale);
            }

            return xml;
        }

        #endregion

        #region ConvertXmlDefinition

        public static RegionalSettings Convert()
        {
            var regional = new RegionalSettings();

            // NOTE: マイグレーション対象として、このジェネレータ処理を提供しなくてもよい
            // この処理は、あるマシン上で実行するジェネレータのものとして提案する。
            var culture = System.Globalization.CultureInfo.CurrentUICulture;
            // All four settings take the same culture name, for example "ja-JP" for a Japanese UI
            // culture. The result depends on the UI culture of the thread running this code.
            regional.InputLocale = culture.Name;
            regional.SystemLocale = culture.Name;
            regional.UiLanguage = culture.Name;
            regional.UserLocale = culture.Name;

            return regional;
        }

        #endregion
    }
}
