/*
 * Loads standard policy templates from XML files in the "policy" folder under the configuration
 * directory. It turns them into policy models with settings and action orders, and writes new
 * policies to the database. GetPolicyTemplateFileInfo and Deserialize feed GetPolicyTemplateData,
 * which keys templates by localized name for GetStandardPolicyNames and CreateStandardPolicy.
 * MakeStandardPolicy converts a template through the ConvertFromXml overloads and stores it. For
 * policies carrying suppression keys it then rebuilds each stored setting with
 * ChangePolicySettingForWaitWithoutEvents, which checks the event catalogue and builds a
 * wait-without-events composite. The template folder is cached in a shared static field, and text
 * follows the current culture's parent name, falling back to English.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

using ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using System.Resources;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using PolicyAction = ZenvoNor.Model.PolicyAction;
using PolicyParameters = ZenvoNor.Model.PolicyParameters;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Static helper with no instance state. The only shared state is the static
    /// policyTemplateFilePath, which every template lookup reads and the first lookup may fill in.
    /// </summary>
    public class PolicyUtility
    {
        #region PolicyXml関連のメソッド

        /// <summary>
        /// テンプレートファイルの格納場所のパス。
        /// </summary>
        public static string policyTemplateFilePath;

        /// <summary>
        /// These names are compared exactly and case-sensitively against FileInfo.Name.
        /// GetPolicyTemplateData skips both files so they are never read as policies, while
        /// GetActionTemplate still scans every XML file, these two included.
        /// </summary>
        private const string actionTemplateXmlName = "StandardPolicy_ActionTemplate.xml";
        private const string replaceWordXmlName = "StandardPolicy_ReplaceWord.xml";

        /// <summary>
        /// ESMアクティブ抑制対象ExtendedKey
        /// </summary>
        private const string ESMActivenessSuppress = "ESMActivenessSuppress";

        /// <summary>
        /// VMアクティブ抑制対象ExtendedKey
        /// </summary>
        private const string VMActivenessSuppress = "VMActivenessSuppress";

        /// <summary>
        /// ESM/VMの数値閾値超過抑制対象ExtendedKey
        /// </summary>
        private const string CPULoadFailureSuppress = "CPULoadFailureSuppress";

        /// <summary>
        /// ESMアクティブ抑制対象デフォルト値
        /// </summary>
        private const string DefaultESMActivenessSuppress = "180";

        /// <summary>
        /// VMアクティブ抑制対象デフォルト値
        /// </summary>
        private const string DefaultVMActivenessSuppress = "180";

        /// <summary>
        /// ESM/VMの数値閾値超過抑制対象デフォルト値
        /// </summary>
        private const string DefaultCPULoadFailureSuppress = "60";

        /// <summary>
        /// 標準ポリシーのXMLファイルのFileInfoの配列を取得する。
        /// </summary>
        /// <param name="fileNamePattern">ファイル名に対する文字列検索パターン。
        /// ワイルドカード 「*」は可能。</param>
        /// <returns>FileInfoの配列。</returns>
        public static FileInfo[] GetPolicyTemplateFileInfo(string fileNamePattern)
        {
            // The directory is resolved once and cached in the static field, and a value already
            // assigned from outside is used as is. If Utility.GetConfDirectoryPath returns
            // nothing, the error is logged and null is returned instead of an array.
            if (string.IsNullOrEmpty(policyTemplateFilePath))
            {
                string dir = null;
                dir = Utility.GetConfDirectoryPath();
                if (string.IsNullOrEmpty(dir))
                {
                    JobListener.Logger(DLevel.ERROR, " GetConfDirectoryPath() get from registry error...:");
                    return null;
                }
                policyTemplateFilePath = Path.Combine(dir, "policy");
            }

            // 指定したディレクトリの内のファイルを取得する。
            DirectoryInfo di = new DirectoryInfo(policyTemplateFilePath);
            // The folder is not checked for existence here, so a missing folder surfaces as the
            // exception thrown by GetFiles rather than as an empty array.
            FileInfo[] fiArr = di.GetFiles(fileNamePattern);
            return fiArr;
        }

        /// <summary>
        /// Lists template files in the "internal" subfolder of the policy folder. The path is
        /// rebuilt on every call and is not cached in policyTemplateFilePath.
        /// </summary>
        public static FileInfo[] GetInternalPolicyTemplateFileInfo()
        {
            // 指定したディレクトリの内のファイルを取得する。
            DirectoryInfo di = new DirectoryInfo(Path.Combine(Utility.GetConfDirectoryPath(),
                                                              "policy",
                                                              "internal"));
            // A missing folder yields an empty array rather than null, so GetInternalPolicy can
            // loop over the result without a check.
            if (!di.Exists)
            {
                return new FileInfo[0];
            }

            // With a three-letter extension pattern, Directory.GetFiles also matches longer
            // extensions that begin with it, so a file named "a.xmlx" would be returned. The
            // EndsWith filter keeps only names that really end in ".xml", in any letter case.
            return di.GetFiles("*.xml", SearchOption.TopDirectoryOnly)
                     .Where(f => f.FullName.EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase))
                     .ToArray();
        }

        /// <summary>
        /// internalディレクトリに存在する内部ポリシーを返します。
        /// <para>属性「internal」に値「on」を持つXMLファイルが対象となる。</para>
        /// </summary>
        /// <returns>キーはPolicy.Name、値はPolicyとアクションの情報。複数取得可能。</returns>
        public static Dictionary<string, Tuple<Model.Policy, IReadOnlyDictionary<Model.PolicySetting, PolicyActionOrder[]>>> GetInternalPolicy()
        {
            // Keyed by the English policy name. Each tuple pairs the policy model with the
            // setting-to-actions map produced by ConvertFromXml.
            var policies = new Dictionary<string, Tuple<Model.Policy, IReadOnlyDictionary<Model.PolicySetting, PolicyActionOrder[]>>>();

            foreach (var file in GetInternalPolicyTemplateFileInfo())
            {
                // Files are read without a try block, so a malformed file makes the whole call
                // throw. GetPolicyTemplateData, by contrast, logs such a file and skips it.
                var template = Deserialize(file);
                foreach (var policyXml in template.PolicyXml)
                {
                    // First throws InvalidOperationException when a template has no "en" entry for
                    // its name or description. Enum.Parse throws when the type text is not a
                    // PolicyType member name.
                    var policy = new Model.Policy
                    {
                        Description = policyXml.CultureDescriptionXml.First(d => d.CultureInfo == "en").Value,      // 説明は英語に固定。
                        Name = policyXml.name.First(n => n.CultureInfo == "en").Value,                              // 名称は英語に固定。
                        Type = (PolicyType)Enum.Parse(typeof(PolicyType), policyXml.type)
                    };
                    // Only the policy's own name and description are forced to English. The
                    // settings and actions inside still pick their texts by the current culture
                    // through ConvertFromXml.
                    var actions = PolicyUtility.ConvertFromXml(policyXml.PolicySettingXml);

                    var value = new Tuple<Model.Policy, IReadOnlyDictionary<Model.PolicySetting, PolicyActionOrder[]>>(policy, actions);
                    // Dictionary.Add throws ArgumentException when two internal templates share an
                    // English name, even when they come from different files.
                    policies.Add(policy.Name, value);
                }
            }

            return policies;
        }

        /// <summary>
        /// 指定したファイルをポリシーのXML形式であると想定して、デシリアライズします。
        /// </summary>
        /// <param name="file">デシリアライズ対象のファイルへの情報。</param>
        /// <returns>デシリアライズの結果。</returns>
        public static ArraysOfPolicyXml Deserialize(FileInfo file)
        {
            // A serializer is created on each call. The file is opened read-only, the using block
            // closes it even when deserialization throws, and the exception reaches the caller.
            var serializer = new XmlSerializer(typeof(ArraysOfPolicyXml));
            using (var fileStream = File.OpenRead(file.FullName))
            {
                return (ArraysOfPolicyXml)serializer.Deserialize(fileStream); 
            }
        }
        /// <summary>
        /// 標準ポリシーのXMLファイル群のデータの辞書を取得する。
        /// </summary>
        /// <returns>標準ポリシーのXMLファイル群のデータの辞書。</returns>
        public static Dictionary<string, PolicyXml> GetPolicyTemplateData()
        {
            // Keys are display names in the user's language, so the same template files yield
            // different keys under Japanese and under other cultures. CreateStandardPolicy and
            // GetStandardPolicyNames both rely on these keys.
            Dictionary<string, PolicyXml> result = new Dictionary<string, PolicyXml>();
            XmlSerializer xs = new XmlSerializer(typeof(ArraysOfPolicyXml));

            // カレントカルチャの取得.
            string currentCultureInfo = CultureInfo.CurrentCulture.Parent.Name;

            FileInfo[] fileInfos = PolicyUtility.GetPolicyTemplateFileInfo("*.xml");
            foreach (FileInfo info in fileInfos)
            {
                // These support files share the folder but are not policy lists, so they are
                // excluded by exact file name before any parsing.
                if(info.Name.Equals(PolicyUtility.actionTemplateXmlName) ||
                   info.Name.Equals(PolicyUtility.replaceWordXmlName))
                {
                    continue;
                }
                ArraysOfPolicyXml arraysOfPolicy = null;
                // A file that fails to open or parse is logged with its name and skipped, and the
                // remaining files are still read.
                try
                {
                    using (FileStream stream = new FileStream(info.FullName, FileMode.Open))
                    {
                        arraysOfPolicy = (ArraysOfPolicyXml)xs.Deserialize(stream);
                    }
                }
                catch (Exception e)
                {
                    JobListener.Logger(DLevel.ERROR, "Policy Template XML Format error : " + info.Name + " : " + e.Message);
                    continue;
                }
                // A null deserialization result is logged, and that file adds no templates.
                if (arraysOfPolicy == null)
                {
                    JobListener.Logger(DLevel.ERROR, "Policy Template is empty : " + info.Name);
                }
                else
                {
                    foreach (PolicyXml policy in arraysOfPolicy.PolicyXml)
                    {
                        // key is assigned inside the Add argument before Add can throw, so the
                        // duplicate warning below prints the name that collided.
                        string key = "";
                        try
                        {
                            // The parent culture name picks the language: under ja-JP the parent
                            // is "ja" and Japanese names are used, while under en-US, de-DE or any
                            // other culture English is used. A template with no name entry for the
                            // chosen language is left out of the result without a log entry.
                            if(currentCultureInfo == "ja")
                            {
                                foreach (PolicyXmlName name in policy.name)
                                {
                                    if(name.CultureInfo == "ja")
                                    {
                                        result.Add((key = name.Value), policy);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                foreach (PolicyXmlName name in policy.name)
                                {
                                    if(name.CultureInfo == "en")
                                    {
                                        result.Add((key = name.Value), policy);
                                        break;
                                    }
                                }
                            }
                        }
                        catch (ArgumentException)
                        {
                            JobListener.Logger(DLevel.WARN, "The same name [" + key + "] has already been defined. ("
                                + info.Name + ")");
                        }
                        catch (Exception e)
                        {
                            // Any other failure for one template is logged, and the loop continues
                            // with the next template of the same file.
                            JobListener.LoggerOfException(e);
                            continue;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 標準ポリシーのXMLファイル群からアクションテンプレートのデータを取得する。
        /// </summary>
        public static PolicyActionOrderXml[] GetActionTemplate()
        {
            // Collects action order templates from every XML file in the policy folder, in
            // directory listing order. Any failure outside per-file reading, such as a null file
            // array from GetPolicyTemplateFileInfo, is logged and null is returned. Callers
            // therefore get either an array, possibly empty, or null.
            try
            {
                List<PolicyActionOrderXml> actions = new List<PolicyActionOrderXml>();
                XmlSerializer xs = new XmlSerializer(typeof(ArraysOfPolicyXml));

                FileInfo[] fileInfos = PolicyUtility.GetPolicyTemplateFileInfo("*.xml");
                foreach (FileInfo info in fileInfos)
                {
                    ArraysOfPolicyXml arraysOfPolicy = null;
                    try
                    {
                        using (FileStream stream = new FileStream(info.FullName, FileMode.Open))
                        {
                            arraysOfPolicy = (ArraysOfPolicyXml)xs.Deserialize(stream);
                        }

                        // Files without action orders are skipped, which includes ordinary policy
                        // templates. A null deserialization result raises an exception at this
                        // point, and the catch below logs it and moves on.
                        if (arraysOfPolicy.PolicyActionOrderXml == null || arraysOfPolicy.PolicyActionOrderXml.Length == 0)
                        {
                            continue;
                        }

                        actions.AddRange(arraysOfPolicy.PolicyActionOrderXml);
                        JobListener.Logger(DLevel.DEBUG, "ActionTemplate found in " + info.Name);
                    }
                    catch (Exception e)
                    {
                        // Per-file errors are logged only at DEBUG level, and the file is skipped.
                        JobListener.Logger(DLevel.DEBUG, "Read File error " + info.Name + " : " + e.Message);
                        continue;
                    }
                }

                return actions.ToArray();
            }
            catch (Exception e)
            {
                JobListener.LoggerOfException(e);
                return null;
            }
        }

        /// <summary>
        /// 標準ポリシーのXMLファイル群の標準ポリシー名を全て取得する。
        /// </summary>
        /// <returns>標準ポリシー名を全て。</returns>
        public static string[] GetStandardPolicyNames()
        {
            try
            {
                // Names come from GetPolicyTemplateData, so they are in the current language and
                // follow that dictionary's enumeration order.
                List<string> standardPolicyNameList = new List<string>();

                // 全ポリシーテンプレートを取得。
                Dictionary<string, PolicyXml> allTemplates = PolicyUtility.GetPolicyTemplateData();
                // 新規ポリシー登録メニューのため addpolicy が on のものに絞る。
                foreach (KeyValuePair<String, PolicyXml> pair in allTemplates)
                {
                    // Case-insensitive comparison against "off" leaves out only templates whose
                    // AddPolicy is "off" in some casing. A null AddPolicy compares unequal and is
                    // therefore listed. For example, "OFF" is hidden, while "on" and null are
                    // shown.
                    if (string.Compare(pair.Value.AddPolicy, "off", true) != 0)
                    {
                        standardPolicyNameList.Add(pair.Key);
                    }
                }

                string[] standardPolicyNameArray = standardPolicyNameList.ToArray();

                return standardPolicyNameArray;
            }
            catch (Exception e)
            {
                JobListener.LoggerOfException(e);
                // The exception is logged and then rethrown unchanged, so callers still see the
                // failure.
                throw;
            }
        }

        /// <summary>
        /// 指定したポリシー名のポリシーをDB登録する。
        /// </summary>
        /// <param name="selectedName">登録するポリシー名</param>
        /// <param name="policy">ポリシーの格納先インスタンス</param>
        public static void CreateStandardPolicy(string selectedName, Model.Policy policy)
        {
            // selectedName must match a key of GetPolicyTemplateData exactly, which means the name
            // in the current UI language, as returned by GetStandardPolicyNames.
            JobListener.Logger(DLevel.DEBUG, "selectedName is [" + selectedName + "]");

            try
            {
                /// 標準ポリシーのXMLファイル群のデータの辞書を取得する。
                Dictionary<string, PolicyXml> result = GetPolicyTemplateData();

                // 指定されたポリシーのテンプレートをresults中から見つけ、
                // MakeStandardPolicyregion関数にポリシー名、テンプレート、ポリシーオブジェクトを渡す。
                PolicyXml template = null;
                // Linear scan with == (ordinal, case-sensitive). The result is the same as a
                // direct key lookup on the dictionary.
                foreach (KeyValuePair<String, PolicyXml> pair in result)
                {
                    if (selectedName == pair.Key)
                    {
                        template = pair.Value;
                        break;
                    }
                }

                // Not-found is raised as an exception to reach the catch below. Like any other
                // failure it is logged and not rethrown, so the method returns normally whether or
                // not a policy was created.
                if (template == null)
                {
                    throw new Exception("The specified policy was not found. ");
                }

                MakeStandardPolicy(template, policy);
            }
            catch (Exception e)
            {
                JobListener.LoggerOfException(e);
            }
        }

        /// <summary>
        /// 標準ポリシーの作成
        /// </summary>
        /// <param name="template">ポリシーテンプレート</param>
        /// <param name="policy">ポリシーを格納するためのインスタンス</param>
        public static void MakeStandardPolicy(PolicyXml template, Model.Policy policy)
        {
            // model is the caller's own instance, so the caller sees Identifier, Type, Name and
            // Description filled in after the call. A Name or Description the caller already set
            // is kept; only empty ones are taken from the template.
            Model.Policy model = policy;

            string currentCultureInfo = CultureInfo.CurrentCulture.Parent.Name;

            // PolicyIDはJobMgrで採番
            model.Identifier = Guid.Empty;
            // Enum.Parse is case-sensitive and throws for unknown names. This runs before the try
            // block below, so the error propagates to the caller; CreateStandardPolicy logs it.
            model.Type = (PolicyType)Enum.Parse(typeof(PolicyType), template.type);
            if (string.IsNullOrEmpty(model.Name))
            {
                // Same language rule as GetPolicyTemplateData: parent "ja" picks Japanese and
                // every other culture picks English. If no entry matches, Name stays empty.
                if (currentCultureInfo == "ja")
                {
                    foreach (PolicyXmlName pName in template.name)
                    {
                        if (pName.CultureInfo == "ja")
                        {
                            model.Name = pName.Value;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (PolicyXmlName pName in template.name)
                    {
                        if (pName.CultureInfo == "en")
                        {
                            model.Name = pName.Value;
                            break;
                        }
                    }
                }

            }
            if (string.IsNullOrEmpty(model.Description))
            {
                // The description follows the same rule independently of the name. It stays empty
                // when the template has no entry in the chosen language.
                if (currentCultureInfo == "ja")
                {
                    foreach (CultureDescriptionXml desc in template.CultureDescriptionXml)
                    {
                        if (desc.CultureInfo == "ja")
                        {
                            model.Description = desc.Value;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (CultureDescriptionXml desc in template.CultureDescriptionXml)
                    {
                        if (desc.CultureInfo == "en")
                        {
                            model.Description = desc.Value;
                            break;
                        }
                    }
                }
            }

            // テンプレート情報の取得
            Dictionary<Model.PolicySetting, PolicyActionOrder[]> actions = PolicyUtility.ConvertFromXml(template.PolicySettingXml);

            // The policy row is created first because each CreateOrder call below receives the
            // model. Everything from here is inside one try, and any exception ends the method
            // with only a DEBUG log naming the exception type.
            try
            {
                // ポリシー作成
                ZenvoNor.DataAccess.Policy.Create(model);

                JobListener.Logger(DLevel.INFO, String.Format(CultureInfo.CurrentCulture, " Create Policy : {0}",
                    model.Name));

                // Each setting is stored with its action array in a separate call. A failure on
                // one setting is swallowed, and the remaining settings are still attempted.
                foreach (Model.PolicySetting setting in actions.Keys)
                {
                    try
                    {
                        ZenvoNor.DataAccess.Policy.CreateOrder(model, setting, actions[setting]);
                    }
                    catch
                    {
                    }
                }

                //標準ポリシー作成時、イベント無しで動作確認抑制のサポートが必要なポリシーか
                if (!IsSuppressSettings(model))
                {
                    // Without any of the three suppression keys, the stored settings stay exactly
                    // as written and the method ends here.
                    return;
                }

                // The settings just stored are read back through a transaction. The conversion
                // therefore works on persisted settings, which already have their PolicyId and
                // Identifier.
                using (Transaction trans = Cmdb.Default.GetTransaction())
                {
                    var policySettingDao = trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.PolicySetting>();

                    List<Model.PolicySetting> poList = new List<Model.PolicySetting>();
                    Model.PolicySetting poAfter = null;
                    // The settings are copied into a list so that enumeration through the DAO
                    // finishes before any Update below runs.
                    foreach (Model.PolicySetting settings in policySettingDao.Enumerate(model))
                    {
                        // リストに格納
                        poList.Add(settings);
                    }

                    foreach (Model.PolicySetting setting in poList)
                    {
                        // 変換後のポリシ－
                        poAfter = ChangePolicySettingForWaitWithoutEvents(setting);
                        // ChangePolicySettingForWaitWithoutEvents returns the same instance when
                        // no conversion applies, so equality means there is nothing to save.
                        // Otherwise the rebuilt setting is written back, and the policy's cache
                        // entry is cleared so later reads see the new condition.
                        if (setting.Equals(poAfter) != true)
                        {
                            DataAccessBase<Model.PolicySetting, PolicySettingCollection>.Update(poAfter);
                            // policycache削除
                            ZenvoNor.DataAccess.Policy.ClearPolicyCache(model.Name);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                JobListener.Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "MakeStandardPolicy Exception!(DB?):{0}", e.GetType().Name));
            }
        }

        /// <summary>
        /// XMLデータからポリシー定義とアクションとを返す。
        /// </summary>
        /// <param name="xmlData">XMLから読み取ったPolicySettingXml型のデータ</param>
        /// <returns>戻り値は、ポリシー定義をキーとした場合のアクション配列</returns>
        public static Dictionary<Model.PolicySetting, PolicyActionOrder[]> ConvertFromXml(PolicySettingXml[] xmlData)
        {
            // Builds one model setting per XML setting, each mapped to its converted action
            // orders. The dictionary key is the setting object itself.
            Dictionary<Model.PolicySetting, PolicyActionOrder[]> ret = new Dictionary<Model.PolicySetting, PolicyActionOrder[]>();

            foreach (PolicySettingXml xml in xmlData)
            {
                Model.PolicySetting setting = new Model.PolicySetting();

                setting.ActionOrderDescription = null;
                foreach (PolicySettingXmlActionOrderDescription desc in xml.ActionOrderDescription)
                {
                    // The text comes from the entry whose culture equals the current culture's
                    // parent name, for example "ja" under ja-JP. It falls back to "en" and stays
                    // null if neither exists. The same two-step lookup is used for Description
                    // below and for action descriptions.
                    if (desc.CultureInfo == CultureInfo.CurrentCulture.Parent.Name)
                    {
                        setting.ActionOrderDescription = desc.Value;
                        break;
                    }
                }
                if (setting.ActionOrderDescription == null)
                {
                    foreach (PolicySettingXmlActionOrderDescription desc in xml.ActionOrderDescription)
                    {
                        if (desc.CultureInfo == "en")
                        {
                            setting.ActionOrderDescription = desc.Value;
                            break;
                        }
                    }
                }
                setting.Description = null;
                foreach (CultureDescriptionXml desc in xml.CultureDescriptionXml)
                {
                    if (desc.CultureInfo == CultureInfo.CurrentCulture.Parent.Name)
                    {
                        setting.Description = desc.Value;
                        break;
                    }
                }
                if (setting.Description == null)
                {
                    foreach (CultureDescriptionXml desc in xml.CultureDescriptionXml)
                    {
                        if (desc.CultureInfo == "en")
                        {
                            setting.Description = desc.Value;
                            break;
                        }
                    }
                }
                setting.InvalidFlag = xml.InvalidFlag;
                setting.ProviderId = xml.ProviderId;
                setting.EventId = xml.EventId;
                // ExtendParamsXml may be absent from the XML. When present, each key/value pair is
                // copied into ExtendedParameters, where suppression and composite-event keys live.
                if (xml.ExtendParamsXml != null)
                {
                    foreach (ExtendParamsXml extParam in xml.ExtendParamsXml)
                    {
                        setting.ExtendedParameters.Add(extParam.key, extParam.value);
                    }
                }

                // Overload resolution picks the PolicyActionOrderXml[] version, so nested actions
                // are converted with the same culture rules.
                ret.Add(setting, PolicyUtility.ConvertFromXml(xml.PolicyActionOrderXml));
            }

            return ret;
        }

        /// <summary>
        /// XMLデータからアクション類を返す。
        /// </summary>
        /// <param name="orders">XMLから読み取ったアクションのデータ</param>
        /// <returns>アクション配列</returns>
        public static PolicyActionOrder[] ConvertFromXml(PolicyActionOrderXml[] orders)
        {
            // Converts each XML action order into a PolicyActionOrder holding a new PolicyAction
            // and a parameter collection. Result order matches XML order.
            List<PolicyActionOrder> actions = new List<PolicyActionOrder>();

            foreach (PolicyActionOrderXml actOrder in orders)
            {      
                PolicyActionOrder pActionOrder = new PolicyActionOrder();

                pActionOrder.PolicyAction = new PolicyAction();

                //モデルの用意
                
                pActionOrder.PolicyAction.Action               = actOrder.PolicyActionXml.Action;
                pActionOrder.PolicyAction.ActionIndex          = actOrder.PolicyActionXml.ActionIndex;
                pActionOrder.PolicyAction.Condition            = actOrder.PolicyActionXml.Condition;
                pActionOrder.PolicyAction.ConditionLabel       = actOrder.PolicyActionXml.ConditionLabel;
                
                //DescriptionはXML定義から取得
                string Desc = null;
                string currentCultureInfo = CultureInfo.CurrentCulture.Parent.Name;
                // Same lookup as for settings: first the current parent culture, then "en". Desc
                // stays null when the action has neither.
                foreach(PolicyActionXmlDescription Description in actOrder.PolicyActionXml.Description )
                {
                    if(Description.CultureInfo != currentCultureInfo)
                    {
                        continue;
                    }
                    Desc = Description.Value;
                    break;
                }
                if(Desc == null)
                {
                    foreach(PolicyActionXmlDescription Description in actOrder.PolicyActionXml.Description )
                    {
                        if(Description.CultureInfo != "en")
                        {
                            continue;
                        }
                        Desc = Description.Value;
                        break;
                    }
                }
                pActionOrder.PolicyAction.Description = Desc;
                // The type text must exactly match a PolicyActionType member name. Otherwise
                // Enum.Parse throws ArgumentException, which aborts the whole conversion.
                pActionOrder.PolicyAction.Type                 = (PolicyActionType)Enum.Parse(typeof(PolicyActionType), actOrder.PolicyActionXml.Type);
                //POLICY_ACTIONの用意完了
                
                pActionOrder.Parameters = new PolicyParametersCollection();
                // Parameters keep their XML index and sub-index values. Their Description is
                // copied as is, with no culture selection, and Type is parsed with the same strict
                // Enum.Parse.
                foreach (PolicyParametersXml pParam in actOrder.Parameters)
                {
                    PolicyParameters p = new PolicyParameters();

                    p.Description    = pParam.Description;
                    p.Parameter      = pParam.Parameter;
                    p.ParameterIndex = pParam.ParameterIndex;
                    p.SubIndex       = pParam.SubIndex;
                    p.Type           = (PolicyParametersType)Enum.Parse(typeof(PolicyParametersType), pParam.Type);

                    pActionOrder.Parameters.Add(p);
                }

                actions.Add(pActionOrder);
            }

            return actions.ToArray();
        }

        /// <summary>
        /// ポリシーがEvents Without条件判定への変換処理
        /// </summary>
        /// <param name="policySetting">変換前のポリシー</param>
        /// <returns>変換結果のポリシ－</returns>
        public static ZenvoNor.Model.PolicySetting ChangePolicySettingForWaitWithoutEvents(
            ZenvoNor.Model.PolicySetting policySetting)
        {
            // Decides whether a stored setting with no event of its own can be rewritten into a
            // wait-without-events composite, and builds it if so. Every early return hands back
            // the very same instance, which MakeStandardPolicy treats as unchanged.
            ZenvoNor.Model.PolicySetting policySettingWithoutEvent = null;
            ZenvoNor.Model.Policy targetPolicy = null;

            if (policySetting == null)
            {
                return null;
            }
            // A setting that names a provider or an event is a single-event setting, not a
            // composite, so it is left alone. Composites built by GetWaitWithoutEventsInternal
            // have both fields null and pass this check.
            if (!string.IsNullOrEmpty(policySetting.ProviderId) || !string.IsNullOrEmpty(policySetting.EventId))
            {
                return policySetting;
            }
            // The owning policy must be read for its suppression values, so a setting not tied to
            // a stored policy cannot be converted.
            if (policySetting.PolicyId == Guid.Empty)
            {
                return policySetting;
            }

            // The transaction is used only to read the owning policy and is disposed before the
            // event catalogue is queried. targetPolicy supplies the suppression values further
            // down.
            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                // パラメータセット内ExtendKeyから、監視対象条件式を取得
                ZenvoNor.ConfigurationManagement.Dao.Policy policyDao =
                    trans.GetDao<ZenvoNor.ConfigurationManagement.Dao.Policy>();
                targetPolicy = policyDao.Read(policySetting.PolicyId);
                if (targetPolicy == null)
                {
                    return policySetting;
                }
            }

            // ConvertResourceEvents splits the composite condition held in ExtendedParameters into
            // groups keyed by composite type name. Null means there is no composite condition.
            Dictionary<string, PolicySettingCollection> comLogic =
                ZenvoNor.DataAccess.Policy.ConvertResourceEvents(policySetting.ExtendedParameters);
            if (comLogic == null)
            {
                return policySetting;
            }
            // Conversion goes on only when every group key is UNDEFINED, compared ignoring case.
            // Any other composite type leaves the setting unchanged.
            foreach (string key in comLogic.Keys)
            {
                if (key.Equals(PolicyEventCompositType.UNDEFINED.ToString(), StringComparison.CurrentCultureIgnoreCase))
                {
                }
                else
                {
                    return policySetting;
                }
            }

            // 全イベント情報一覧を、プロバイダId別に取得する
            List<EventInfo> allEventInfoLst = EnumerateEventInfoListByProviderIdAndCategory(true, null, EventCategory.UNDEFINED);

            // 設定イベント情報一覧を、プロバイダId別に取得する
            List<EventInfo> resourceEventsInfoLst = new List<EventInfo>();
            foreach (string key in comLogic.Keys)
            {
                foreach (ZenvoNor.Model.PolicySetting eventSetting in comLogic[key])
                {
                    JobListener.Logger(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture,
                        " [{0}]resource is provider[{1}] event[{2}]",
                        key, eventSetting.ProviderId, eventSetting.EventId));
                    // Each event in the condition is looked up in the full catalogue by provider
                    // and event ID. Events the catalogue does not know are skipped, and the
                    // setting is not rejected because of them.
                    EventInfo find = null;
                    foreach (EventInfo eventInfo in allEventInfoLst)
                    {
                        if ((eventInfo.ProviderId == eventSetting.ProviderId) &&
                            (eventInfo.EventId == eventSetting.EventId))
                        {
                            find = eventInfo;
                            break;
                        }
                    }
                    if (find == null)
                    {
                        continue;
                    }
                    // Only events in the system, alive or status monitor categories qualify, plus
                    // two specific CPU events from SystemMonitorEvent. A single event of any other
                    // category leaves the setting unchanged.
                    if ((find.Category != EventCategory.SYSTEM_MONITOR) &&
                        (find.Category != EventCategory.ALIVE_MONITOR) &&
                        (find.Category != EventCategory.STATUS_MONITOR))
                    {
                        if ((find.ProviderId == "SystemMonitorEvent") &&
                            ((find.EventId == "ESMCPUPERF[0X80000065]") ||
                                (find.EventId == "ESMCPUPERF[0X80000069]")))
                        {
                            //ESMCPUPERF閾値超過イベントは変換対象として許可
                        }
                        else
                        {
                            return policySetting; //レイヤーイベント以外が存在するときは解消対象外
                        }
                    }

                    resourceEventsInfoLst.Add(find);
                }
            }
            // If nothing qualified, for example because none of the condition's events is in the
            // catalogue, there is nothing to wrap.
            if (resourceEventsInfoLst.Count == 0)
            {
                return policySetting; //リソースイベントが存在しないので解消対象外
            }

            //条件式を取得する
            ZenvoNor.DataAccess.Policy.CompoundEventsInfo cancelCE =
                ZenvoNor.DataAccess.Policy.CheckCompoundEvent(comLogic[PolicyEventCompositType.UNDEFINED.ToString()][0], policySetting.ExtendedParameters, PolicyEventCompositType.UNDEFINED.ToString());

            //つかみに設定されているイベント情報一覧を、プロバイダId別に取得する
            List<EventInfo> cancelEventInfoLst = new List<EventInfo>();
            // The cancel events of the existing condition are read back from CheckCompoundEvent.
            // Only provider and event IDs are kept, because the catalogue comparison below uses
            // just those two fields.
            foreach (ZenvoNor.Model.PolicySetting cancelSetting in cancelCE.compoundEvents)
            {
                //つかみイベントがresourceeventsテーブルに登録されている場合が、ダミー処理内でエラーが発生するので除外
                if (cancelSetting.ProviderId.Equals("dummy", StringComparison.CurrentCultureIgnoreCase))
                {
                    continue;
                }

                EventInfo newCancelEvent = new EventInfo();
                newCancelEvent.EventId = cancelSetting.EventId;
                newCancelEvent.ProviderId = cancelSetting.ProviderId;
                cancelEventInfoLst.Add(newCancelEvent);
            }

            //Events Withoutのほかにつかみがあるかの確認
            bool existCancelEvent = false;

            // The *Flag variables describe the catalogue entry examined in the current iteration
            // and are reset each time. The exist* and *Count variables accumulate over all
            // entries.
            bool esmEventFlag = false;
            bool vmEventHistoryFlag = false;
            bool hasLayerMonitorFlag = false;
            bool hasEventHistoryCorrespondLayerMonitorFlag = false;
            bool hasStatusMonitorFlag = false;

            bool existEsmEvent = false;
            bool existVmEventHistory = false;
            bool existLayerMonitor = false;
            bool existEventHistoryCorrespondLayerMonitor = false;
            bool existStatusMonitor = false;

            // Each count is the number of catalogue entries that matched a cancel event and fell
            // into that group. When the relevant counts do not add up to the number of cancel
            // events, existCancelEvent becomes true.
            int esmEventCount = 0;
            int vmEventHistoryCount = 0;
            int layerMonitorCount = 0;
            int eventHistoryCorrespondLayerMonitorCount = 0;
            int statusMonitorCount = 0;

            //つかみとして使えるイベント一覧
            if (cancelEventInfoLst.Count > 0)
            {
                // The loop runs over the catalogue, not over the cancel list. Each catalogue
                // entry's group is decided first, and then the entry is compared against every
                // cancel event.
                foreach (EventInfo cancelEvent in allEventInfoLst)
                {
                    esmEventFlag = false;
                    vmEventHistoryFlag = false;
                    hasLayerMonitorFlag = false;
                    hasEventHistoryCorrespondLayerMonitorFlag = false;
                    hasStatusMonitorFlag = false;

                    // Event history entries are grouped by provider. ALIVEMONITOR, SNMPTRAP and
                    // WINDOWSEVENTLOG set esmEventFlag, the next two providers set
                    // vmEventHistoryFlag, and HYPERVISOR sets its own flag. Layer monitor and ETC
                    // entries form two further groups, and an event history entry from another
                    // provider gets no group.
                    if (cancelEvent.Category == EventCategory.EVENT_HISTORY)
                    {
                        if (cancelEvent.ProviderId == EventHistoryProviderIdType.ALIVEMONITOR.ToString())
                        {
                            //ALIVEMONITOR イベント履歴IDの場合の処理
                            esmEventFlag = true;
                        }
                        if (cancelEvent.ProviderId == EventHistoryProviderIdType.SNMPTRAP.ToString())
                        {
                            //SNMPTRAP イベント履歴IDの場合の処理
                            esmEventFlag = true;
                        }
                        if (cancelEvent.ProviderId == EventHistoryProviderIdType.WINDOWSEVENTLOG.ToString())
                        {
                            //ESMイベントログイベントの場合の処理
                            esmEventFlag = true;
                        }
                        else if (cancelEvent.ProviderId == EventHistoryProviderIdType.VMWARE.ToString())
                        {
                            //VMWAREイベントログイベントの場合の処理
                            vmEventHistoryFlag = true;
                        }
                        else if (cancelEvent.ProviderId == EventHistoryProviderIdType.ESMPRO_ESXI.ToString())
                        {
                            //VMWAREイベントログイベントの場合の処理
                            vmEventHistoryFlag = true;
                        }
                        else if (cancelEvent.ProviderId == EventHistoryProviderIdType.HYPERVISOR.ToString())
                        {
                            //HYPERVISORイベントログイベントの場合の処理
                            hasEventHistoryCorrespondLayerMonitorFlag = true;
                        }
                    }
                    else if (cancelEvent.Category == EventCategory.LAYER_MONITOR)
                    {
                        //VM/ESMのアライブ監視
                        hasLayerMonitorFlag = true;
                    }
                    else if (cancelEvent.Category == EventCategory.ETC)
                    {
                        //VM/ESMのステータス監視
                        hasStatusMonitorFlag = true;
                    }

                    // On a match the entry is counted in the first group whose flag is set, and
                    // the scan moves on to the next catalogue entry. A matched entry that has no
                    // group returns the setting unchanged, except for the one special pair below.
                    foreach (EventInfo target in cancelEventInfoLst)
                    {
                        if ((target.ProviderId == cancelEvent.ProviderId) &&
                            (target.EventId == cancelEvent.EventId))
                        {
                            //一致したので、イベント履歴、レイヤー監視のみかどうか確認
                            if (esmEventFlag)
                            {
                                existEsmEvent = true;
                                esmEventCount++;
                                break;
                            }
                            else if (vmEventHistoryFlag)
                            {
                                existVmEventHistory = true;
                                vmEventHistoryCount++;
                                break;
                            }
                            else if (hasLayerMonitorFlag)
                            {
                                existLayerMonitor = true;
                                layerMonitorCount++;
                                break;
                            }
                            else if (hasEventHistoryCorrespondLayerMonitorFlag)
                            {
                                existEventHistoryCorrespondLayerMonitor = true;
                                eventHistoryCorrespondLayerMonitorCount++;
                                break;
                            }
                            else if (hasStatusMonitorFlag)
                            {
                                existStatusMonitor = true;
                                statusMonitorCount++;
                                break;
                            }

                            //VMの電源OFFだけは特別。宣言的制限でも許す。
                            if ((target.ProviderId == "VMwareProvider") &&
                                (target.EventId == "VM on VMS in DC is powered off"))
                            {
                                existLayerMonitor = true;
                                JobListener.Logger(DLevel.DEBUG, "WithoutEvent:ProviderId:VMwareProvider, EventId:VM on VMS in DC is powered off");
                                break;
                            }
                            //つかみイベントが存在しているためWithoutイベント判定の作成をスキップ
                            return policySetting;
                        }
                    }
                }
                // Only the group combinations listed here are accepted. Example: three cancel
                // events, two counted under esmEventFlag and one under vmEventHistoryFlag, with no
                // layer monitor: 3 equals 2+1, so existCancelEvent stays false and the standard
                // suppression events replace the cancel side. With a fourth, unmatched cancel
                // event, 4 differs from 3 and the existing cancel events are kept.
                if (existEsmEvent && existVmEventHistory && (!existLayerMonitor))
                {
                    if (!existEventHistoryCorrespondLayerMonitor)
                    {
                        if (cancelEventInfoLst.Count != (esmEventCount + vmEventHistoryCount))
                        {
                            existCancelEvent = true;
                        }
                    }
                    else
                    {
                        if (cancelEventInfoLst.Count != (esmEventCount + vmEventHistoryCount + eventHistoryCorrespondLayerMonitorCount))
                        {
                            existCancelEvent = true;
                        }
                    }
                }
                else if (existEsmEvent && (!existVmEventHistory) && (!existLayerMonitor) && (!existEventHistoryCorrespondLayerMonitor))
                {
                    if (cancelEventInfoLst.Count != (esmEventCount))
                    {
                        existCancelEvent = true;
                    }
                }
                else if ((!existEsmEvent) && existVmEventHistory && (!existLayerMonitor))
                {
                    if (!existEventHistoryCorrespondLayerMonitor)
                    {
                        if (cancelEventInfoLst.Count != (vmEventHistoryCount))
                        {
                            existCancelEvent = true;
                        }
                    }
                    else
                    {
                        if (cancelEventInfoLst.Count != (vmEventHistoryCount + eventHistoryCorrespondLayerMonitorCount))
                        {
                            existCancelEvent = true;
                        }
                    }
                }
                else if ((!existEsmEvent) && (!existVmEventHistory) && (existLayerMonitor))
                {
                    if (cancelEventInfoLst.Count != (layerMonitorCount))
                    {
                        existCancelEvent = true;
                    }
                }
                else if (existStatusMonitor)
                {
                    if (cancelEventInfoLst.Count != (statusMonitorCount))
                    {
                        existCancelEvent = true;
                    }
                }
                else
                {
                    //存在しないので、falseのまま
                    return policySetting;
                }
            }

            // A missing key leaves "0", and only the exact text "0" counts as disabled below. A
            // value that int.TryParse cannot read passes the "0" test but yields an interval of 0.
            string esmValue = "0";
            string vmValue = "0";
            string cpuValue = "0";
            //サプレスされるポリシーを取得してサプレス対象の有無と値を格納する。
            if (targetPolicy.ExtendedParameters.ContainsKey(ESMActivenessSuppress))
            {
                esmValue = targetPolicy.ExtendedParameters[ESMActivenessSuppress];
            }
            if (targetPolicy.ExtendedParameters.ContainsKey(VMActivenessSuppress))
            {
                vmValue = targetPolicy.ExtendedParameters[VMActivenessSuppress];
            }
            if (targetPolicy.ExtendedParameters.ContainsKey(CPULoadFailureSuppress))
            {
                cpuValue = targetPolicy.ExtendedParameters[CPULoadFailureSuppress];
            }

            //ESM/VMアクティブ抑制が有効で、かつアクティブ監視条件の場合
            //(ESMアクティブ抑制=0 ,VMアクティブ抑制!=0, ポリシーのアクティブは必ずVM。目的が異なるのでVMアクティブ監視を追加しない)
            //(ESMアクティブ抑制=0 ,VMアクティブ抑制!=0, ポリシーのアクティブは必ずESM。目的が異なるのでESMアクティブ監視を追加しない)
            int suppressInterval = 0;

            //つかみに設定されているイベント情報一覧を、プロバイダId別に取得する
            List<EventInfo> suppressEventInfoLst = new List<EventInfo>();

            // The category of the first qualifying condition event alone selects the suppression
            // rule. A first event outside these three categories, such as one of the two allowed
            // CPU events, leaves suppressInterval at 0 and no suppression list.
            if (resourceEventsInfoLst[0].Category == EventCategory.ALIVE_MONITOR)
            {
                //抑制対象がある場合は、両方ある場合
                if ((esmValue != "0") && (vmValue != "0"))
                {
                    // With both values enabled, the list combines both provider groups and the
                    // interval is the larger value. For example, 180 and 120 give suppressInterval
                    // 180. When existCancelEvent is true the list stays empty but the interval is
                    // still set, because the existing cancel events are used instead.
                    if (!existCancelEvent)
                    {
                        // Each enumeration call returns a new list. The first call replaces the
                        // empty list, and AddRange appends the rest.
                        suppressEventInfoLst = EnumerateEventInfoListByProviderIdAndCategory(false, "SystemMonitorEvent", EventCategory.EVENT_HISTORY);
                        suppressEventInfoLst.AddRange(EnumerateEventInfoListByProviderIdAndCategory(false, "AliveMonitor", EventCategory.EVENT_HISTORY));
                        suppressEventInfoLst.AddRange(EnumerateEventInfoListByProviderIdAndCategory(false, "VendorSpecificSNMPTrap", EventCategory.EVENT_HISTORY));
                        suppressEventInfoLst.AddRange(EnumerateEventInfoListByProviderIdAndCategory(false, "VMwareProvider", EventCategory.EVENT_HISTORY));//VMware
                        suppressEventInfoLst.AddRange(EnumerateEventInfoListByProviderIdAndCategory(false, "StandaloneEsxProvider", EventCategory.EVENT_HISTORY));//StandaloneEsx
                        suppressEventInfoLst.AddRange(EnumerateEventInfoListByProviderIdAndCategory(false, "HyperVProvider", EventCategory.EVENT_HISTORY));//Hyper-V
                    }

                    int esmInt_t = 0;
                    int.TryParse(esmValue, out esmInt_t);
                    int vmInt_t = 0;
                    int.TryParse(vmValue, out vmInt_t);

                    //ESMとVMの設定値のうち大きい値を設定する。
                    suppressInterval = (esmInt_t > vmInt_t) ? esmInt_t : vmInt_t;

                    //Systemイベントに、レイヤ監視イベントが追加されるので、
                    //つかみイベントに追加する。
                }
                else if (esmValue != "0")
                {
                    if (!existCancelEvent)
                    {
                        suppressEventInfoLst = EnumerateEventInfoListByProviderIdAndCategory(false, "SystemMonitorEvent", EventCategory.EVENT_HISTORY);
                        suppressEventInfoLst.AddRange(EnumerateEventInfoListByProviderIdAndCategory(false, "AliveMonitor", EventCategory.EVENT_HISTORY));
                        suppressEventInfoLst.AddRange(EnumerateEventInfoListByProviderIdAndCategory(false, "VendorSpecificSNMPTrap", EventCategory.EVENT_HISTORY));
                    }
                    int esmInt = 0;
                    int.TryParse(esmValue, out esmInt);

                    suppressInterval = esmInt;

                    //Systemイベントに、レイヤ監視イベントが追加されるので、
                    //つかみイベントに追加する。
                }
                else if (vmValue != "0")
                {
                    if (!existCancelEvent)
                    {
                        suppressEventInfoLst = EnumerateEventInfoListByProviderIdAndCategory(false, "VMwareProvider", EventCategory.EVENT_HISTORY);
                        suppressEventInfoLst.AddRange(EnumerateEventInfoListByProviderIdAndCategory(false, "StandaloneEsxProvider", EventCategory.EVENT_HISTORY));
                        suppressEventInfoLst.AddRange(EnumerateEventInfoListByProviderIdAndCategory(false, "HyperVProvider", EventCategory.EVENT_HISTORY));
                    }
                    int vmInt = 0;
                    int.TryParse(vmValue, out vmInt);

                    suppressInterval = vmInt;

                    //Systemイベントに、レイヤ監視イベントが追加されるので、
                    //つかみイベントに追加する。
                }
            }
            else if (resourceEventsInfoLst[0].Category == EventCategory.STATUS_MONITOR)
            {
                // For status monitor conditions only the VM value matters. The suppression events
                // are the ETC-category events of the single provider ID given.
                if (vmValue != "0")
                {
                    if (!existCancelEvent)
                    {
                        suppressEventInfoLst = EnumerateEventInfoListByProviderIdAndCategory(false, "HyperVProvider", EventCategory.ETC);
                    }
                    int vmInt = 0;
                    int.TryParse(vmValue, out vmInt);

                    suppressInterval = vmInt;

                    //Systemイベントに、レイヤ監視イベントが追加されるので、
                    //つかみイベントに追加する。
                }
            }
            else if (resourceEventsInfoLst[0].Category == EventCategory.SYSTEM_MONITOR)
            {
                // CPU conditions take their suppression events from the layer monitor category of
                // every provider, because a null providerId matches any provider. The interval is
                // the CPULoadFailureSuppress value, which defaults to 60.
                if (cpuValue != "0")
                {
                    //条件式が異なる場合、システム監視を追加しない。
                    if (!existCancelEvent)
                    {
                        suppressEventInfoLst = EnumerateEventInfoListByProviderIdAndCategory(false, null, EventCategory.LAYER_MONITOR);
                    }

                    int cpuInt = 0;
                    int.TryParse(cpuValue, out cpuInt);

                    suppressInterval = cpuInt;

                    //Systemイベントに、レイヤ監視イベントが追加されるので、
                    //つかみイベントに追加する。
                }
            }

            //どの抑制も否定の場合
            if ((suppressEventInfoLst.Count == 0) && (!existCancelEvent))
            {
                // When there are neither suppression events nor existing cancel events, a
                // placeholder "dummy"/"dummy" pair fills the cancel side so the composite still
                // has one. The read-back loop above skips it on later conversions.
                EventInfo dummyEvent = new EventInfo();
                dummyEvent.EventId = "dummy";
                dummyEvent.ProviderId = "dummy";
                suppressEventInfoLst.Add(dummyEvent);
            }

            // 監視対象条件とつかみを結合する
            //resourceEventsInfoLst中に、EventHistoryIDが存在するので、つかみがないときの解消対象としては認めない。
            policySettingWithoutEvent = GetWaitWithoutEventsInternal(policySetting.Description, resourceEventsInfoLst.ToArray(),
                (existCancelEvent ? cancelEventInfoLst.ToArray() : suppressEventInfoLst.ToArray()),
                suppressInterval);
            // A null result falls back to the original instance, which the caller reads as
            // unchanged. Otherwise the rebuilt setting takes over the original's identifiers,
            // descriptions and invalid flag, so it carries the same PolicyId and Identifier as the
            // stored setting.
            if (policySettingWithoutEvent == null)
            {
                policySettingWithoutEvent = policySetting;
            }
            else
            {
                policySettingWithoutEvent.PolicyId = policySetting.PolicyId;
                policySettingWithoutEvent.Identifier = policySetting.Identifier;
                policySettingWithoutEvent.ActionOrderDescription = policySetting.ActionOrderDescription;
                policySettingWithoutEvent.Description = policySetting.Description;
                policySettingWithoutEvent.InvalidFlag = policySetting.InvalidFlag;
            }

            return policySettingWithoutEvent;
        }

        /// <summary>
        /// 監視対象条件とつかみ条件を結合する
        /// </summary>
        /// <param name="resourceEvents">監視対象条件中に定義されているイベント情報一覧</param>
        /// <param name="cancelResourceEvents">つかみ条件中に定義されているイベント情報一覧</param>
        /// <returns>結合済みのポリシー情報</returns>
        private static ZenvoNor.Model.PolicySetting GetWaitWithoutEventsInternal(
            string description, EventInfo[] resourceEvents, EventInfo[] cancelResourceEvents, int waitTime)
        {
            //検知イベント登録
            PolicySettingCollection resourceEventCollection = new PolicySettingCollection();
            // One single-event setting is created per detected event, with only the provider and
            // event IDs set.
            foreach (EventInfo resourceEvent in resourceEvents)
            {
                ZenvoNor.Model.PolicySetting setting = new ZenvoNor.Model.PolicySetting();
                setting.ProviderId = resourceEvent.ProviderId;
                setting.EventId = resourceEvent.EventId;
                resourceEventCollection.Add(setting);
            }

            //つかみイベント登録
            PolicySettingCollection resourceEventCancelCollection = new PolicySettingCollection();
            // The cancel side is built the same way and may hold only the placeholder pair.
            foreach (EventInfo resourceEvent in cancelResourceEvents)
            {
                ZenvoNor.Model.PolicySetting setting = new ZenvoNor.Model.PolicySetting();
                setting.ProviderId = resourceEvent.ProviderId;
                setting.EventId = resourceEvent.EventId;
                resourceEventCancelCollection.Add(setting);
            }

            //イベント複合条件文字列取得
            //resourceEventCancelCollection中に、EventHistoryIDが存在するが、
            //つかみが設定されたときは解消対象とする。
            Dictionary<string, string> extendKey = ZenvoNor.DataAccess.Policy.ComposeEvent(resourceEventCollection, resourceEventCancelCollection, PolicyEventCompositType.UNDEFINED, waitTime, 0);

            //条件付きポリシー作成
            ZenvoNor.Model.PolicySetting retSetting = new ZenvoNor.Model.PolicySetting();
            // The result is a composite: provider and event IDs are null, and the whole condition
            // lives in the ExtendedParameters keys from ComposeEvent. Identifiers are left empty
            // for the caller to copy in.
            retSetting.PolicyId = Guid.Empty;
            retSetting.Identifier = Guid.Empty;
            retSetting.ProviderId = null;
            retSetting.EventId = null;
            retSetting.Description = description;

            foreach (string key in extendKey.Keys)
            {
                retSetting.ExtendedParameters.Add(key, extendKey[key]);
            }

            return retSetting;
        }



        /// <summary>
        /// イベント情報一覧を、プロバイダId別に取得する
        /// </summary>
        /// <param name="isAll">true：プロジェクト配下にある全てのイベント情報一覧を取得する、false：指定したプロバイダＩＤのイベント情報一覧を取得する</param>
        /// <param name="providerId">null：全てのプロバイダ、指定文字列：プロバイダID</param>
        /// <param name="Category">Category種別</param>
        /// <returns></returns>
        private static List<EventInfo> EnumerateEventInfoListByProviderIdAndCategory(bool isAll, string providerId, EventCategory Category)
        {
            // Events are gathered from every listener registered for IResourceEventFilter, in the
            // order the registry returns them.
            List<EventInfo> resourceEventsInfoLst = new List<EventInfo>();
            IEventListener[] listeners = ListenerRegistry.GetInstance(typeof(IResourceEventFilter)).Listeners();

            foreach (IEventListener l in listeners)
            {
                IResourceEventFilter f = (IResourceEventFilter)l;
                ResourceEvent[] events;
                JobListener.Logger(DLevel.DEBUG, "provider : " + f.ToString());
                try
                {
                    events = f.AllEvents();
                    foreach (ResourceEvent e in events)
                    {
                        // With isAll true every event is taken. Otherwise the category must match,
                        // and providerId must be null or empty (any provider) or equal the event's
                        // provider. For example, (false, null, LAYER_MONITOR) returns the layer
                        // monitor events of all providers.
                        if (isAll || ((string.IsNullOrEmpty(providerId) || (providerId == e.ProviderId)) &&
                            (Category == e.Category)))
                        {
                            EventInfo eventInfo = new EventInfo();
                            eventInfo.ProviderId = e.ProviderId;
                            eventInfo.Category = e.Category;
                            eventInfo.AdvancedCategorySurveillance = e.AdvancedCategorySurveillance;
                            eventInfo.AdvancedCategorySurveillanceSub = e.AdvancedCategorySurveillanceSub;
                            // EventId comes from the event's Detail.Id and EventSource from
                            // Detail.Messages.
                            eventInfo.EventId = e.Detail.Id;
                            eventInfo.EventSource = e.Detail.Messages;
                            resourceEventsInfoLst.Add(eventInfo);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A listener that fails is logged and skipped. Events already collected from
                    // earlier listeners stay in the list.
                    JobListener.LoggerOfException(e);
                    continue;
                }
            }

            return resourceEventsInfoLst;
        }

        /// <summary>
        /// ポリシーにActiveness抑制が必要な設定が含まれているかを判定する。
        /// </summary>
        /// <param name="policy">対象のポリシー</param>
        /// <returns>含まれていれば<c>true</c>、含まれていなければ<c>false</c></returns>
        private static bool IsSuppressSettings(Model.Policy policy)
        {
            // Any one of the three keys is enough, whatever its value. MakeStandardPolicy uses
            // this check to decide whether to run the conversion at all.
            return policy.ExtendedParameters.ContainsKey(PolicyUtility.ESMActivenessSuppress) ||
                   policy.ExtendedParameters.ContainsKey(PolicyUtility.VMActivenessSuppress) ||
                   policy.ExtendedParameters.ContainsKey(PolicyUtility.CPULoadFailureSuppress);
        }

        /// <summary>
        /// Suppress設定にデフォルトの値を設定する
        /// </summary>
        /// <param name="policy">対象のポリシー</param>
        public static void SetDefaultSuppressSettings(Model.Policy policy)
        {
            // Fills the three suppression keys with their default strings, "180", "180" and "60",
            // so a policy prepared this way passes IsSuppressSettings.
            policy.ExtendedParameters.Add(PolicyUtility.ESMActivenessSuppress, PolicyUtility.DefaultESMActivenessSuppress);
            policy.ExtendedParameters.Add(PolicyUtility.VMActivenessSuppress, PolicyUtility.DefaultVMActivenessSuppress);
            policy.ExtendedParameters.Add(PolicyUtility.CPULoadFailureSuppress, PolicyUtility.DefaultCPULoadFailureSuppress);
        }

        #endregion

        /// <summary>
        /// イベント情報
        /// </summary>
        private class EventInfo
        {
            /// <summary>
            /// Holds the part of a resource event that the conversion compares: provider and event
            /// IDs identify an event, and category drives grouping. Entries built from cancel
            /// settings fill only the two IDs.
            /// </summary>
            private string providerId;
            private string eventId;
            private string eventSource;

            public string ProviderId
            {
                get { return providerId; }
                set { providerId = value; }
            }

            public string EventId
            {
                get { return eventId; }
                set { eventId = value; }
            }

            public string EventSource
            {
                get { return eventSource; }
                set { eventSource = value; }
            }
            /// <summary>
            /// Category keeps the enum default for EventInfo objects built from cancel settings,
            /// since only the IDs are copied there.
            /// </summary>
            private EventCategory category;

            public EventCategory Category
            {
                get { return category; }
                set { category = value; }
            }
            private string advancedCategorySurveillance;

            public string AdvancedCategorySurveillance
            {
                get { return advancedCategorySurveillance; }
                set { advancedCategorySurveillance = value; }
            }
            private string advancedCategorySurveillanceSub;

            public string AdvancedCategorySurveillanceSub
            {
                get { return advancedCategorySurveillanceSub; }
                set { advancedCategorySurveillanceSub = value; }
            }
        }
    }
}
