/*
 * Implements "delete image", which deletes named images of a template. ParseParams takes the
 * template name followed by one or more image names and an optional single -vmserver value. Invoke
 * picks the template with GetTemplate, maps the image names to identifiers with GetImageIds and
 * sends both to the server. Name lookups ignore case, and each failed lookup throws
 * ArgumentException, so the delete request is sent only when the template and every image name
 * resolve.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System.Globalization;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.VM
{
    using Scenario = ZenvoNor.Model.Scenario;
    using ScenarioImage = ZenvoNor.Model.ScenarioImage;
    [Command("delete image", Alias = "image delete")]
    [Command("image delete", Help = "COMMANDDeleteImage", Description = "TargetDeleteImage")]
    [Command("imagedelete", Alias = "image delete")]

    [CommandConstants(Options = new string[] { "-vmserver" }, MinParamNumber = 2, PollingInterval = 5000)]

    class DeleteImage : CommandBase
    {

        #region フィールド変数
        // Culture used to format every error message, taken from the current culture when the
        // command object is created.
        private System.Globalization.CultureInfo culture =  System.Globalization.CultureInfo.CurrentCulture;
        // Image names from the second positional argument onward, in the order given.
        System.Collections.Generic.List<string> scenarioImageNameList = new List<string>();
        private string templateName;
        // Stays null without -vmserver, and GetTemplate uses that to decide whether a host must
        // narrow the choice.
        private string vmsName;
        #endregion

        protected override bool ParseParams(string[] args)
        {
            const string key_VMServer = "-vmserver";

            //パラメータの個数を確認
            if (CommandParams.Length < 2)
            {
                this.ParameterCheckErrorString = string.Format(culture, Resource.ParameterNumberError);
                return false;
            }

            //オプションキーの存在と値の数を確認
            bool existOption = OptionParamTable.ContainsKey(key_VMServer);
            // An option given with no value and one given with several values are rejected with
            // different messages.
            if (existOption ==true && OptionParamTable[key_VMServer].Length == 0)
            {
                this.ParameterCheckErrorString = string.Format(culture, Resource.OptionError, key_VMServer);
                return false;
            }
            else if (existOption ==true && OptionParamTable[key_VMServer].Length >1)
            {

                this.ParameterCheckErrorString = string.Format(culture, Resource.NotSpecifiedTwoOrMore, key_VMServer);
                return false;
            }

            //パラメータ分格納
            this.templateName = CommandParams[0];
            // With arguments "base img1 img2", templateName is "base" and the list holds img1 and
            // img2.
            for (int index=1; index<CommandParams.Length; index++)
            {
                this.scenarioImageNameList.Add(CommandParams[index]);
            }

            if (existOption == true)
            {
                this.vmsName = OptionParamTable[key_VMServer][0];
            }

            return true;
        }

        protected override string Invoke()
        {
            UniversalConnectorServerClient proxy;
            ZenvoNor.Model.Scenario template;
            List<Guid> scenarioImageIdList = new List<Guid>();

            proxy = Context.Instance.Proxy;

            template = this.GetTemplate();
            if (template == null)
                throw new ArgumentException(string.Format(this.culture, Resource.NotFound, "Template", this.templateName));

            scenarioImageIdList = this.GetImageIds(template.Identifier);
            if (scenarioImageIdList == null || scenarioImageIdList.Count == 0)
                throw new ArgumentException(string.Format(this.culture, Resource.NotFound3, "ImageName"));

            // The server's reply string becomes the command result.
            return proxy.DeleteImage(template.Identifier, scenarioImageIdList.ToArray());
        }

        /// <summary>
        /// パラメータから格納したテンプレートが存在しているのを確認後
        /// 存在していればテンプレートを返す。
        /// </summary>
        private Scenario GetTemplate()
        {
            // Matches templates by name ignoring case. One match without -vmserver is returned
            // directly, and several without it are rejected as duplicates. Whenever -vmserver is
            // given, the choice is narrowed to templates the host lists, even if only one name
            // matched.
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            List<ZenvoNor.Model.Scenario> templateList = new List<ZenvoNor.Model.Scenario>();
            Guid vmsIdentifier = new Guid();
            ZenvoNor.Model.Scenario template = null;

            //パラメータのテンプレートが存在するかどうか確認。
            foreach (ZenvoNor.Model.Scenario s in proxy.EnumerateSoftware())
            {
                if (s.Name.ToUpper() != this.templateName.ToUpper()) continue;
                templateList.Add(s);
            }
            if (templateList.Count == 0)
            {
                throw new ArgumentException(string.Format(this.culture, Resource.NotFound, "Template", this.templateName));
            }
            else if (templateList.Count == 1 && this.vmsName == null)
            {
                return templateList[0];
            }
            else if (this.vmsName == null)
            {
                throw new ArgumentException(string.Format(this.culture, Resource.DuplicateSpecify, "Template", this.templateName));
            }
            
            //vmsが存在するか確認。
            vmsIdentifier = ManagerUtility.GetVmsIdentifier(this.vmsName);

            // An unknown host name comes back as Guid.Empty.
            if (vmsIdentifier == System.Guid.Empty)
            {
                throw new ArgumentException(string.Format(this.culture, Resource.NotFound, "VMServerName", this.vmsName));
            }


            //テンプレートをイメージを持つ出先情報の一覧で指定したテンプレートを判定する
            List<Guid> templateIdList = new List<Guid>();
            foreach (SoftwareDetail softwareDetail in proxy.EnumerateSoftwareDetailByVMServerId(vmsIdentifier))
            {
                templateIdList.Add(softwareDetail.Identifier);
            }
            
            // The first matching template in the order the server returned them wins.
            foreach (ZenvoNor.Model.Scenario s in templateList)
            {
                if (templateIdList.Contains(s.Identifier))
                {
                    template = s;
                    break;
                }
            }
            if (template == null)
            {
                throw new ArgumentException(string.Format(this.culture, Resource.NotFound, "Template", this.templateName));
            }

            return template;

        }

        private List<Guid> GetImageIds(Guid templateId)
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;
            List<Guid> scenarioImageIdList = new List<Guid>();

            //テンプレートイメージで指定したテンプレートの判定をする
            Dictionary<ScenarioImage, int> scenarioImageList = proxy.EnumerateScenarioImageOfTemplate(templateId);
            // Only the image keys of the returned dictionary are used; the int values are ignored.
            ScenarioImage[] scenarioImageArray = new ScenarioImage[scenarioImageList.Keys.Count];
            scenarioImageList.Keys.CopyTo(scenarioImageArray, 0);

            Dictionary<string,Guid> scenarioImageDictionary = new Dictionary<string,Guid>();
            foreach(ScenarioImage scenarioImage in scenarioImageArray)
            {
                // Keys are upper-cased names, so Dictionary.Add throws if two images of the
                // template differ only by case.
                scenarioImageDictionary.Add(scenarioImage.Name.ToUpper(), scenarioImage.Identifier);
            }

            foreach (string imageName in scenarioImageNameList)
            {
                // Every requested name must exist, and the first missing one throws.
                if (!scenarioImageDictionary.ContainsKey(imageName.ToUpper()))
                {
                    throw new ArgumentException(string.Format(culture, Resource.NotFound, "ImageName", imageName));
                }
                // Ids follow the requested order, and a name given twice yields its id twice.
                scenarioImageIdList.Add(scenarioImageDictionary[imageName.ToUpper()]);
            }
            
            return scenarioImageIdList;
        }
    }
}
