/*
 * Exports a VM template to a folder through the connector proxy. ParseParams takes the template
 * name and the optional server, image and folder options, defaults the folder to the current
 * directory and requires it to exist. Invoke resolves the name to exactly one template and takes
 * an image id either from the template itself or by name among the template's images. It then
 * sends both ids with the folder in one export request, whose result string becomes the command's
 * output.
 */
using System;
using System.ComponentModel;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System.IO;
using ZenvoNor.UniversalConnector;
using System.Globalization;

namespace ZenvoNor.Tools.VM
{
    using Scenario = ZenvoNor.Model.Scenario;
    [CommandAttribute("export template", Help = "COMMANDExportTemplate", Description = "TargetExportTemplate")]
    [CommandAttribute("template export", Alias = "export template")]
    [CommandConstants(MinParamNumber = 1, MaxParamNumber = 7, Options = new string[] { "-vmserver", "-image", "-path" })]
    class ExportTemplate : CommandBase
    {
        private const string keyVmServer = "-vmserver";
        private const string keyImage = "-image";
        private const string keyPath = "-path";
        private string templateName;
        private string vmServerName;
        private string imageName;
        private string pathName;

        protected override bool ParseParams(string[] args)
        {
            // Exactly one positional parameter, the template name, is accepted; options are
            // checked separately.
            if (this.CommandParams.Length != 1)
            {
                this.ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ParameterNumberError);
                return false;
            }
            if (string.IsNullOrEmpty(this.CommandParams[0]))
            {
                this.ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", CommandParams[0]);
                return false;
            }
            this.templateName = this.CommandParams[0];

            // Each option is optional, but when present it must carry exactly one value; otherwise
            // its field stays null.
            if (OptionParamTable.ContainsKey(keyVmServer))
            {
                if (OptionParamTable[keyVmServer].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, keyVmServer);
                    return false;
                }
                this.vmServerName = OptionParamTable[keyVmServer][0];
            }

            if (OptionParamTable.ContainsKey(keyImage))
            {
                if (OptionParamTable[keyImage].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, keyImage);
                    return false;
                }
                this.imageName = OptionParamTable[keyImage][0];
            }

            if (OptionParamTable.ContainsKey(keyPath))
            {
                if (OptionParamTable[keyPath].Length != 1)
                {
                    this.ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.OptionError, keyPath);
                    return false;
                }
                this.pathName = OptionParamTable[keyPath][0];
            }
            else
            {
                // Without -path the export goes to the current directory, which the next step
                // turns into an absolute path.
                this.pathName = ".";
            }

            this.pathName = Path.GetFullPath(this.pathName);
            // The target folder must already exist.
            if (!Directory.Exists(this.pathName))
            {
                this.ParameterCheckErrorString = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotFound, keyPath, this.pathName);
                return false;
            }

            return true;
        }
        protected override string Invoke()
        {
            // Templeateを指定する
            Guid templateId = Guid.Empty;
            // The server name, which may be null, is passed along to narrow the search; the out id
            // is not read afterward.
            Scenario[] templates = ScenarioUtility.FindTemplate(this.templateName, this.vmServerName, out templateId);
            // Anything other than one match fails: more than one gives a duplicate message, and
            // none gives a not-found message.
            if (templates.Length != 1)
            {
                string s = templates.Length > 1 ? string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.DuplicateHit3, this.templateName) :
                                         string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotFound, "Template", this.templateName);
                throw new ArgumentException(s);

            }

            // イメージを指定する
            Guid imageId = Guid.Empty;
            // Without -image the template's own image id is used; with it, the name is searched
            // among the template's images, and the first exact, case-sensitive match wins.
            if (this.imageName == null)
            {
                // Templeate名タイプのパターン
                imageId = templates[0].ScenarioImageId;
            }
            else
            {
                // Image名タイプのパターン
                ScenarioImage image = Context.Instance.Proxy.EnumerateScenarioImageOfTemplate(templates[0].Identifier).Select(d => d.Key).Where(i => i.Name == this.imageName).FirstOrDefault();
                if (image == null)
                {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.NotFound, keyImage, this.imageName));
                }
                imageId = image.Identifier;
            }
            // Either branch can still yield an empty id, such as a template with no image set, and
            // that case is rejected before the export.
            if (imageId == Guid.Empty)
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.InvalidValueError, keyImage, imageId));
            }

            // The request carries the absolute folder, the chosen image and the single matched
            // template; unlike the smart group commands, the proxy's result string is returned as
            // the command output.
            ExportTemplateSpec exportTemplateSpec = new ExportTemplateSpec
            {
                FolderFullPath = this.pathName,
                ImageId = imageId,
                TemplateId = templates[0].Identifier,
            };

            // テンプレートのエクスポートを行う
            return Context.Instance.Proxy.ExportTemplate(exportTemplateSpec);
        }
    }
}
