/*
 * Loads the Indication receive rules from every XML file in the "indication" folder under the
 * configuration directory into one IndicationRuleList, and lets the manager swap in a fresh copy
 * on demand. The constructor does a first read. Reload reads again under a lock and throws when
 * the result is not Enable. It reports recoverable file errors as a warning through
 * IndicationManager.NotifyMessage. It keeps the replaced list in OldRuleList so the caller can
 * stop and unregister it before registering the new one. Each rule is split into one copy per
 * ManagementTarget, and all rules must share one destination port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using System.Xml;

namespace ZenvoNor.Core
{
    class IndicationEventReader
    {
        /// <summary>XMLファイル名検索マスク</summary>
        private const string XMLFILENAME = "*.xml";

        /// <summary>XMLフォルダのパス (実行フォルダからの相対パス)</summary>
        private const string XMLREALTIVEPATH = "indication";

        /// <summary>設定ファイルの格納フォルダのパス</summary>
        private string confPath = "";
        
        /// <summary>
        /// Indicationルール情報
        /// </summary>
        internal IndicationRuleList IndicationRuleList;

        /// <summary>
        /// 更新された場合に破棄するための前回の設定値
        /// </summary>
        internal IndicationRuleList OldRuleList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        internal IndicationEventReader()
        {
            // Confディレクトリのパスを取得
            confPath = Utility.GetConfDirectoryPath();
            
            // read catches its own exceptions, so construction succeeds even when the folder is
            // missing; failures show only in the list's HasError and ErrorString.
            IndicationRuleList = read();
        }

        /// <summary>
        /// メンバを更新する
        /// </summary>
        public void Reload()
        {
            IndicationReceiverLog.TraceMethod(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName());
            // Locks the reader itself, so two reloads cannot interleave the swap of OldRuleList
            // and IndicationRuleList.
            lock (this)
            {
                var tmp = read();
                
                // On rejection neither field is changed, so the previously loaded rules stay in
                // force.
                if (!tmp.Enable)
                {
                    tmp.ErrorString.Insert(0, Resource.NotFoundValidFile);
                    // When no file error was recorded the message is only the not-found text;
                    // otherwise it is that text followed by each recorded error on its own line.
                    var msg = !tmp.HasError ? Resource.NotFoundValidFile : string.Join(Environment.NewLine, tmp.ErrorString.ToArray());
                    throw new FileLoadException(msg);
                }

                // A usable list with per-file errors is still adopted below; only a warning is
                // raised, and it reaches the registered handler when Reload runs on the thread
                // that called Register.
                if (tmp.HasError)
                {
                    tmp.ErrorString.Insert(0, Resource.InvalidFileIndicationSpecific);
                    var msg = string.Join(Environment.NewLine, tmp.ErrorString.ToArray());
                    //オペレーションログ出力
                    IndicationManager.Instance.NotifyMessage(EventHistoryLevel.Warning, msg);
                }

                // The previous list must be saved before it is overwritten, since Register stops
                // and unregisters OldRuleList after this returns.
                OldRuleList = IndicationRuleList;
                IndicationRuleList = tmp;
            }
        }

        /// <summary>
        /// Per-file failures are recorded in HasError and ErrorString and skip the rest of that
        /// file. A failure outside the file loop is only traced, such as a missing folder where
        /// Directory.GetFiles throws, and yields a list with no rules added.
        /// </summary>
        private IndicationRuleList read()
        {
            IndicationReceiverLog.TraceMethod(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName());
            var ret = new IndicationRuleList();
            try
            {
                var rules = new List<IndicationRule>();
                // Holds the port of the first rule parsed; every rule is compared with it at the
                // end.
                int? tmpDestPort = null;
                
                //Indication設定ファイルを探す
                var files = Directory.GetFiles(Path.Combine(confPath, XMLREALTIVEPATH), XMLFILENAME)
                                     .Where(f => f.EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase))
                                     .ToArray();
                // The EndsWith filter above is needed because on Windows a three-letter extension
                // mask such as *.xml also matches longer extensions like .xmlx.
                foreach (var file in files)
                {
                    IndicationReceiverLog.TraceInfo(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): {2}", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), file));
                    var fileName = Path.GetFileName(file);
                    
                    try
                    {
                        //逆シリアライズの準備
                        var xs = new XmlSerializer(typeof(IndicationRuleList));
                        // FileMode.Open throws if the file disappeared after listing; the catch
                        // below records that against this file only.
                        using(var fs = new FileStream(file, FileMode.Open))
                        {
                            var reader = XmlReader.Create(fs);
                            
                            //読み込み
                            var tmp = (IndicationRuleList)xs.Deserialize(reader);
                            // Rules from one file are checked one by one; rules already added
                            // before a later rule in the same file throws remain in the result.
                            foreach (var rule in tmp.IndicationRule)
                            {
                                rule._FileName = fileName;

                                var uriBuilder = new UriBuilder(new Uri(rule.DestinationBaseAddress));
                                if (uriBuilder.Uri.Host == uriBuilder.Uri.Authority)
                                {
                                    //ポートが省略された場合、デフォルトポートを設定する
                                    uriBuilder.Port = IndicationListener.DefaultPort;
                                }
                                rule._DestinationUri = uriBuilder.Uri;

                                if (!tmpDestPort.HasValue)
                                {
                                    tmpDestPort = rule._DestinationUri.Port;
                                }
                                
                                //指定されたEventがResourceEventに含まれない
                                var InvalidNames = rule.Events.Event
                                                       .Where(x => !rule._ResourceEventProperties.Contains(x.MessageRef))
                                                       .Select(y => y.MessageRef)
                                                       .ToArray();
                                // An Event whose MessageRef is not among the rule's resource event
                                // properties ends the processing of this file; the message lists
                                // the bad names joined by commas, e.g. "EvA,EvB".
                                if (InvalidNames.Length != 0)
                                {
                                    throw new InvalidDataException(string.Join(",", InvalidNames));
                                }
                                
                                var ManagementTargets = rule.ManagementTarget;
                                foreach (var target in ManagementTargets)
                                {
                                    target._Uri = new Uri(target.Address);

                                    // An address already present in an earlier rule, compared
                                    // case-insensitively, is only traced as a warning; both rules
                                    // are kept.
                                    if(rules.Exists(x => x.ManagementTarget.Any(y => y.Address.Equals(target.Address, StringComparison.CurrentCultureIgnoreCase))))
                                    {
                                        IndicationReceiverLog.TraceWarn(IndicationUtility.GetClassName(), string.Format("Duplicate <ManagementTarget> has been set, read the file. [{0} ({1})]", file, target.Address));
                                    }
                                    // Each target gets its own clone holding just that target, so
                                    // a rule with three targets yields three rules.
                                    var newRule = (IndicationRule)rule.Clone();
                                    newRule.ManagementTarget = new ManagementTarget[]{target};
                                    rules.Add(newRule);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        ret.HasError = true;
                        // Recorded as type, message and file, e.g. "InvalidDataException(EvA,EvB)
                        // [rules.xml]".
                        ret.ErrorString.Add(string.Format("{0}({1}) [{2}]", e.GetType().Name, e.Message, fileName));
                        IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), "====>", string.Format("Deserialize({0}): failed.", file), e);
                    }
                    
                }
                // Rules are set only if every rule uses the first rule's port. With no rules at
                // all the check passes vacuously and an empty array is set. If one file uses 8080
                // and another 9090, no rules are set and NotUnifiedDestinationPort is added.
                if (rules.All(x => x._DestinationUri.Port == tmpDestPort.GetValueOrDefault()
                                && tmpDestPort.HasValue))
                {
                    //有効なルールを設定する
                    ret.IndicationRule = rules.ToArray();
                }
                else
                {
                    ret.HasError = true;
                    ret.ErrorString.Add(Resource.NotUnifiedDestinationPort);
                }
            }
            catch (Exception e)
            {
                IndicationReceiverLog.TraceError(IndicationUtility.GetClassName(), string.Format("{0}.{1}(): failed.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()), e);
            }
            return ret;
        }

    }
}
