/*
 * Updates an image that belongs to a VM template, optionally setting a new master VM password on
 * it. ParseParams reads the image name, the template name, an optional VM server name, an optional
 * datastore name and the password option. Invoke then resolves the template, which also yields the
 * VM server identifier. It finds the image by name under that template, checks the optional
 * datastore against the image and the server, and sends the image back through the connector
 * proxy. GetTemplate must run before CheckDatestore, because CheckDatestore depends on the server
 * identifier that GetTemplate fills in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.VM
{
    using Scenario = ZenvoNor.Model.Scenario;
    using ScenarioImage = ZenvoNor.Model.ScenarioImage;
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    /// <summary>
    /// イメージ情報を更新するコマンドクラスです。
    /// </summary>
    [Command("image update", Help = "COMMANDUpdateImage", Description = "TargetUpdateImage"),
    Command("update image", Alias = "image update"),
    Command("imageupdate", Alias = "image update"),
    CommandConstants(MinParamNumber = 2, MaxParamNumber = 6, Options = new string[] { MASTERVMPASSWD }),
    ConcealLog(Options = new string[] { MASTERVMPASSWD })]
    internal class UpdateImage : CommandBase
    {
        #region Field

        private const int MAXIMAGENAMELENGTH = 53;              // イメージ名の最大長

        private const ScenarioType DiffCloneTemplateType = ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.LinkedClone;
        private const ScenarioType DiskCloneTemplateType = ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.FullClone;

        // Culture used to format every error message in this command.
        private CultureInfo culture = CultureInfo.CurrentCulture;

        string imageName = "";					//イメージ名
        string templateName = "";				// テンプレート名

        String vmsName;                         //VMS名
        // Filled by ScenarioUtility.FindTemplate in GetTemplate; while it stays Guid.Empty,
        // CheckDatestore does nothing.
        Guid vmServerMachineId = Guid.Empty;	//仮想サーバID

        String datastoreName;                   //Datastore名

        String masterVMPassword;                // マスタVM管理パスワード
        // Set whenever the password option appears, even with no value, and passed to the proxy to
        // say whether the password is part of the update.
        Boolean isUpdatePasswd = false;         // パスワードの更新フラグ

        #endregion

        #region メソッド

        /// <summary>
        /// パラメータをチェックする。
        /// </summary>
        /// <param name="args">被パース文字列</param>
        /// <returns>成功：真、失敗：偽</returns>
        protected override bool ParseParams(string[] args)
        {
            // Two to four positional arguments are accepted: image name and template name, then an
            // optional VM server name and an optional datastore name.
            if ((CommandParams.Length < 2) || (4 < CommandParams.Length))
            {
                ParameterCheckErrorString =
                    string.Format(culture, Resource.ParameterNumberError);
                return false;
            }

            // Image names longer than 53 characters are rejected; a 53-character name passes.
            if (CommandParams[0].Length > MAXIMAGENAMELENGTH)
            {
                ParameterCheckErrorString = string.Format(culture,
                    Resource.IllegalValueError, "ImageName", CommandParams[0]);
                return false;
            }

            // When the option has a value, CheckPassword validates it and only the first value is
            // stored. With no value, masterVMPassword stays null but the update flag is still set,
            // so Invoke assigns null as the password.
            if (OptionParamTable.ContainsKey(MASTERVMPASSWD))
            {
                if ((0 < OptionParamTable[MASTERVMPASSWD].Length))
                {
                    if (!this.CheckPassword(OptionParamTable[MASTERVMPASSWD], MASTERVMPASSWD))
                    {
                        return false;
                    }
                    this.masterVMPassword = OptionParamTable[MASTERVMPASSWD][0];
                }
                this.isUpdatePasswd = true;
            }

            imageName = CommandParams[0];
            // An empty string passes the length check above but is caught here as a required value
            // that was left out.
            if (!this.isAvailableCommandParams(this.imageName, "ImageName")) return false;
            templateName = CommandParams[1];
            if (!this.isAvailableCommandParams(this.templateName, "Template")) return false;


            //省略可能パラメータの指定があるとき
            if (CommandParams.Length > 2)
            {
                // The positional order is fixed, so a datastore name can only be given after a VM
                // server name.
                vmsName = CommandParams[2];

                //省略可能パラメータの指定が2つあるとき
                if (CommandParams.Length > 3)
                    datastoreName = CommandParams[3];
            }

            return true;
        }

        /// <summary>
        /// コマンドを実行する。
        /// </summary>
        /// <returns>コマンド実行結果メッセージ</returns>
        protected override string Invoke()
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            // Throws unless exactly one supported template matches; it also sets vmServerMachineId
            // as a side effect.
            Scenario Template = GetTemplate();

            ScenarioImage image = GetImage(Template);

            // Relies on vmServerMachineId from GetTemplate, so this call must stay after it.
            this.CheckDatestore(Template, image);

            if (this.isUpdatePasswd)
            {
                // UpdateVMPassword returns true for any non-null image, and GetImage never returns
                // null, so the flag stays true and the image carries the new password.
                this.isUpdatePasswd = this.UpdateVMPassword(image, this.masterVMPassword);
            }

            // The flag tells the proxy whether the image's password field is part of this update.
            proxy.UpdateImage(image, this.isUpdatePasswd);

            return null;
        }

        #region 内部メソッド

        // When the value is null or empty, this puts a "not omissible" message naming the
        // parameter into ParameterCheckErrorString and returns false.
        private bool isAvailableCommandParams(String cmd, string errorMessage)
        {
            if (String.IsNullOrEmpty(cmd))
            {
                ParameterCheckErrorString = string.Format(culture,
                    Resource.NotOmissible, errorMessage);
                return false;
            }
            return true;
        }

        /// <summary>
        /// テンプレートを取得する。
        /// </summary>
        /// <returns></returns>
        private Scenario GetTemplate()
        {
            // vmsName is null when no VM server name was given; the server identifier comes back
            // through the out parameter.
            Scenario[] templetes = ScenarioUtility.FindTemplate(templateName, vmsName, out vmServerMachineId);
            // Zero matches produce a not-found error, and two or more matches produce a duplicate
            // error.
            if (templetes.Length != 1)
            {
                String errorMessage = (templetes.Length > 1) ?
                                      string.Format(culture, Resource.DuplicateHit3, templateName) :
                                      string.Format(culture, Resource.NotFound, "Template", templateName);

                throw new ArgumentException(errorMessage);
            }

            Scenario Template = templetes[0];
            // A template that ScenarioUtility recognises as neither a differential-clone nor a
            // disk-clone template is refused as unsupported.
            if (!ScenarioUtility.IsDiffCloneTemplate(Template) && !ScenarioUtility.IsDiskCloneTemplate(Template))
            {
                throw new ArgumentException(string.Format(culture, Resource.NotSupport, "Template", templateName));
            }

            return Template;
        }

        /// <summary>
        /// 指定された名前のイメージを抽出する。
        /// </summary>
        /// <param name="Template">選択されているテンプレート</param>
        /// <returns>選択されているイメージ</returns>
        private ScenarioImage GetImage(Scenario Template)
        {
            UniversalConnectorServerClient proxy = Context.Instance.Proxy;

            ScenarioImage image = null;

            foreach (KeyValuePair<ScenarioImage, int> pair in proxy.EnumerateScenarioImageOfTemplate(Template.Identifier))
            {
                // Names are compared after ToLower, so "Img01" matches "img01"; the first match in
                // enumeration order wins and the loop stops.
                if (pair.Key.Name.ToLower() == this.imageName.ToLower())
                {
                    image = pair.Key;
                    break;
                }
            }

            if (image == null)
            {
                throw new ArgumentException(string.Format(culture, Resource.NotFound, "Image", imageName));
            }

            return image;
        }

        private void CheckDatestore(Scenario Template, ScenarioImage image)
        {
            // The check runs only when a VM server was resolved and a datastore name was given;
            // otherwise it is skipped.
            if (vmServerMachineId == Guid.Empty ||  datastoreName == null)
            {
                return;
            }

            // 仮想サーバのデータストアに作成したイメージ以外を指定した場合は、エラー
            if (!String.Equals(image.Location, datastoreName, StringComparison.CurrentCultureIgnoreCase))
            {
                // Thrown when the image's Location differs from the given datastore name, compared
                // without regard to case, meaning the image was not created on that datastore.
                throw new ArgumentException(String.Format(culture, Resource.NotExistIn, "ImageName", imageName, "Datastore", datastoreName));
            }
            else
            {
                UniversalConnectorServerClient proxy = Context.Instance.Proxy;

                // From the server's datastore details, takes the first datastore-type partition
                // with the given name, ignoring case, or null when there is none.
                DiskPartition datastore = proxy.EnumerateDatastoreDetailByVMServerMachineId(vmServerMachineId)
                                               .Select(d => d.Datastore)
                                               .Where(d => (d.Type & DiskType.DataStore) == DiskType.DataStore)
                                               .Where(d => String.Equals(datastoreName, d.Name, StringComparison.CurrentCultureIgnoreCase))
                                               .FirstOrDefault();

                // 仮想サーバに紐付いているストレージにデータストアが指定されていない場合は、エラー
                if (datastore == null)
                {
                    throw new ArgumentException(String.Format(culture, Resource.NotFound, "Datastore", datastoreName));
                }
            }
        }

        /// <summary>
        /// マスタ仮想マシンの新パスワードを更新する。
        /// </summary>
        /// <param name="passwd">マスタ仮想マシンの新パスワード</param>
        /// <returns>更新成功：真</returns>
        private Boolean UpdateVMPassword(ScenarioImage scenarioImage, String passwd)
        {
            // パスワードの更新が必要でない
            if (scenarioImage == null)
            {
                return false;
            }

            // Sets the new password only on the image object; the proxy call in Invoke sends it.
            scenarioImage.MasterMachinePassword = passwd;

            return true;
        }

        #endregion

        #endregion
    }
}
