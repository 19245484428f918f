/*
 * Implements the "image show" console command and its two aliases, which print the scenario images
 * of one template. ParseParams validates the single template name and the optional -vmserver,
 * -image and -vertical options, and stores them in fields. Invoke then reads those fields:
 * GetTemplate resolves the name to exactly one template, the template's images are fetched through
 * the proxy and optionally narrowed to one image name, and ShowUtility prints them in CSV or
 * vertical layout.
 */
using System;
using System.Globalization;
using System.Linq;
using ZenvoNor.Tools.Util;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.OsService
{
    using ScenarioImage = ZenvoNor.Model.ScenarioImage;
    using Scenario = ZenvoNor.Model.Scenario;
    /// <summary>
    /// イメージ表示コマンド
    /// </summary>
    [Command("image show", Help = "COMMANDShowImage", Description = "TargetShowImage")]
    [Command("imageshow", Alias = "image show")]
    [Command("show image", Alias = "image show")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 6, Options = new string[] { "-vertical", "-vmserver", "-image" })]
    internal class ShowImage : CommandBase
    {
        #region フィールド
        // These keys must match the Options list in the CommandConstants attribute, since they are
        // looked up in OptionParamTable.
        private const string KeyVertical = "-vertical";
        private const string KeyVmServer = "-vmserver";
        private const string KeyImage = "-image";

        private string templateName;
        private string vmServerName;
        private string imageName;
        // Defaults to CSV output; the -vertical flag sets this to null, and that value is passed
        // to ShowUtility.ShowScenarioImage as the display mode.
        private string ShowMode = ShowUtility.showMode_CSV;
        #endregion

        /// <summary>
        /// パラメータの正当性を判断する
        /// </summary>
        /// <param name="args">パラメータリスト</param>
        /// <returns>パラメータの内容に不正がない場合は <c>true</c> 、パラメータの内容に不正がある場合は <c>false</c></returns>
        protected override bool ParseParams(string[] args)
        {
            // テンプレートの指定は１個のみ認める
            if (CommandParams.Length != 1)
            {
                // The attribute allows up to six parameters so the options fit, but exactly one
                // positional entry (the template name) must remain in CommandParams.
                this.ParameterCheckErrorString = string.Format(
                     CultureInfo.CurrentCulture
                    , Resource.ParameterNumberError);
                return false;
            }

            // テンプレート名を保持する
            templateName = CommandParams[0];

            // VmServer指定があるかチェックし、正当性の判定をする。
            if (OptionParamTable.ContainsKey(KeyVmServer))
            {
                // The option is present but has no value, for example "-vmserver" written alone at
                // the end of the line.
                if (OptionParamTable[KeyVmServer].Length == 0)
                {
                    ParameterCheckErrorString = string.Format(
                           CultureInfo.CurrentCulture
                         , Resource.OptionError, KeyVmServer);
                    return false;
                }
                // Only one server name is accepted; "-vmserver a b" fails here.
                if (OptionParamTable[KeyVmServer].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                         CultureInfo.CurrentCulture
                        , Resource.NotSpecifiedTwoOrMore, KeyVmServer);
                    return false;
                }
                // VmServer名称保持する
                vmServerName = OptionParamTable[KeyVmServer][0];
            }

            // image指定があるかチェックし、正当性の判定をする。
            if (OptionParamTable.ContainsKey(KeyImage))
            {
                if (OptionParamTable[KeyImage].Length == 0)
                {
                    ParameterCheckErrorString = string.Format(
                           CultureInfo.CurrentCulture
                         , Resource.OptionError, KeyImage);
                    return false;
                }
                if (OptionParamTable[KeyImage].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(
                         CultureInfo.CurrentCulture
                        , Resource.NotSpecifiedTwoOrMore, KeyImage);
                    return false;
                }
                // Later used in Invoke as an exact-match filter on image names.
                imageName = OptionParamTable[KeyImage][0];
            }

            // Vertical指定があるかチェックし、正当性の判定をする。
            if (OptionParamTable.ContainsKey(KeyVertical))
            {
                // -vertical is a flag and takes no value; if a value is given, the first one is
                // quoted in the error message.
                if (OptionParamTable[KeyVertical].Length != 0)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture,
                        Resource.InvalidValueError, KeyVertical, OptionParamTable[KeyVertical][0]);
                    return false;
                }

                // A null mode selects the non-CSV layout in ShowUtility.
                ShowMode = null;
            }

            return true;
        }

        /// <summary>
        /// 処理を実行する
        /// </summary>
        /// <returns>実行結果文字列。実行結果文字列が不要な場合は <c>null</c> 。</returns>
        protected override string Invoke()
        {
            // Throws ArgumentException unless exactly one template matches, so template is never
            // null below.
            Scenario template = GetTemplate();
           
            // イメージコンテンツ一覧を取得
            ScenarioImage[] imageArray 
                = Context.Instance.Proxy.EnumerateScenarioImageOfTemplate(template.Identifier).Keys.ToArray();

            // もしimageNameが設定されていたら条件検索する
            if (!string.IsNullOrWhiteSpace(imageName))
            {
                // The comparison is exact and case-sensitive; no match leaves an empty array,
                // which is then handled by the ShowScenarioImage check.
                imageArray = imageArray.Where(i => i.Name == imageName).ToArray();
            }
            
            // A false return is turned into a not-found error. The message names the image when
            // -image was given, and the template otherwise.
            if (!ShowUtility.ShowScenarioImage(imageArray, ShowMode))
            {
                throw new ArgumentException(
                     string.Format(
                          CultureInfo.CurrentCulture
                        , Resource.NotFound3, imageName ?? templateName));
            }

            return null;
        }

        // Looks up templates by name, narrowed by the optional VM server name, and requires a
        // single match. For example, two hits produce DuplicateHit3 and zero hits produce NotFound
        // with the label "Template".
        private Scenario GetTemplate()
        {
            Guid vmServerId = Guid.Empty;

            Scenario[] template
                = ScenarioUtility.FindTemplate(templateName, vmServerName, out vmServerId);

            if (template.Length != 1)
            {
                string message = (template.Length > 1) ?
                    string.Format(CultureInfo.CurrentCulture, Resource.DuplicateHit3, templateName) : string.Format(
                            CultureInfo.CurrentCulture, Resource.NotFound, "Template", templateName);

                throw new ArgumentException(message);
            }

            return template[0];
        }
    }
}
