/*
 * Stores and reads policies, their settings, each setting's ordered actions and each action's
 * parameters through CMDB transactions. DAOs taken from one transaction write together and are
 * committed by a single Commit call. ComposeEvent packs composite events into a setting's string
 * dictionary, and the Check and Convert methods read them back. CreateOrder and UpdateOrder use
 * that decoding to refuse duplicate settings. EnumerateOrder fills a lock-guarded static cache
 * keyed by policy name, and CreateOrder, UpdateOrder, DeleteOrder, ClearPolicyCache and
 * UpdatePolicyActionOrder evict entries from it. Templates are actions whose Template extended
 * parameter is "True"; actions saved on settings carry "False".
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZenvoNor.DataAccess {
    /// <summary>
    /// Policy 情報 Data Access Layer 
    /// </summary>
    public class Policy : DataAccessBase<Model.Policy, Model.PolicyCollection> {
        /// <summary>
        /// Enum members take the values 0 to 10 in declaration order, so Null, the first, is also
        /// the default value of a field of this type.
        /// </summary>
        public enum PolicyParametersTypeString {
            Null,
            ResourceMachine,
            GroupOfResourceMachine,
            ResourceGroup,
            ManagerOfResourceMachine,
            ResourceMachineArray,
            ResourceHost,
            ResourceHostArray,
            InvestigateParameter,
            Common,
            Group
        }

        /// <summary>
        /// Decoded form of a composite event. CheckCompositEvent and CheckCompoundEvent fill
        /// compoundEvents, waitTime, happenedCount and, for CheckCompositEvent only, compositType,
        /// and they leave resourceEvents null. ConvertCompoundEventsInfo also fills resourceEvents.
        /// Because this is a struct, an instance returned early still has zero waitTime and
        /// happenedCount and the zero value of compositType.
        /// </summary>
        public struct CompoundEventsInfo {
            /// <summary>
            /// The A events of a setting, which use ids 001 to 099. Only ConvertCompoundEventsInfo
            /// sets this field.
            /// </summary>
            public Model.PolicySettingCollection resourceEvents;
            /// <summary>
            /// The B events, which use ids from 100. After a resource match the Check methods never
            /// leave this empty: when no complete B entry exists, it holds one placeholder whose
            /// ProviderId and EventId are both "Dummy".
            /// </summary>
            public Model.PolicySettingCollection compoundEvents;
            /// <summary>
            /// Read from an INTERVAL value, which ComposeEvent writes from its waitTime in seconds.
            /// Which B entry supplies it differs between readers: the first for CheckCompositEvent,
            /// the last for the others.
            /// </summary>
            public int waitTime;
            /// <summary>
            /// Read from the top-level COUNT key. It is 0 when that key is missing and, in the
            /// readers that tolerate it, when the value is not an integer.
            /// </summary>
            public int happenedCount;
            /// <summary>
            /// Stays at its zero value when no condition is decoded. CheckCompoundEvent never
            /// assigns it, even on a successful match.
            /// </summary>
            public PolicyEventCompositType compositType;
        }

        /// <summary>
        /// ExtendedParameters key that marks an action as a template. Its value is compared with
        /// Boolean.TrueString ("True"), and it is set to Boolean.FalseString ("False") for actions
        /// attached to settings.
        /// </summary>
        private const string policyActionTemplateKey = "Template";
        /// <summary>
        /// The public keys below are suffixes: an entry's key is its three-digit id followed by the
        /// suffix. For example, id 1 with ProviderIdKey gives "001PROVIDER", and id 100 with
        /// IntervalKey gives "100INTERVAL". CONDITION is written only for A entries and INTERVAL
        /// only for B entries. COUNT stands alone, without an id.
        /// </summary>
        public const string ConditionKey = "CONDITION";
        public const string IntervalKey = "INTERVAL";
        public const string ProviderIdKey = "PROVIDER";
        public const string EventIdKey = "EVENT";
        public const string HappenedCountKey = "COUNT";

        /// <summary>
        /// Encodes two event lists into one flat string dictionary. A events take ids 001 to 099
        /// with PROVIDER, EVENT and CONDITION keys, and B events take ids from 100 with PROVIDER,
        /// EVENT and INTERVAL keys. The dictionary also gets a Description and, for some types,
        /// COUNT. For example, A = [p/e], B = [q/f], COMPOUND, 30, 2 gives Description,
        /// 001PROVIDER=p, 001EVENT=e, 001CONDITION=COMPOUND, 100PROVIDER=q, 100EVENT=f,
        /// 100INTERVAL=30 and COUNT=2.
        /// </summary>
        public static Dictionary<string, string> ComposeEvent(
            Model.PolicySettingCollection EventList_A,
            Model.PolicySettingCollection EventList_B,
            PolicyEventCompositType compositType,
            int waitTime,
            int happenedCount
        ) {
            // An empty A list is rejected because the Check methods locate a setting by matching
            // one of its A entries. A null list fails on Count with NullReferenceException before
            // this check can throw.
            if (EventList_A.Count == 0) {
                throw new ArgumentException("EventList_A.Cout must be over 0",
                    "resources");
            }
            // Capping A at 99 entries keeps its ids within 001 to 099, so they can never collide
            // with the B ids that start at 100.
            if (EventList_A.Count > 99) {
                throw new ArgumentOutOfRangeException("EventList_A.Count must be lower 100",
                    "resources");
            }
            Dictionary<String, String> parameters = new Dictionary<string, string>();
            // The Description summarises type, list sizes and wait time, e.g.
            // "CompositEvent(COMPOUND, A(1), B(1), 30sec)". No method in this class parses it
            // back.
            parameters.Add("Description",
                string.Format(System.Globalization.CultureInfo.CurrentCulture, "CompositEvent({0}, A({1}), B({2}), {3}sec)",
                    compositType.ToString(),
                    EventList_A.Count,
                    EventList_B.Count,
                    waitTime.ToString(System.Globalization.CultureInfo.CurrentCulture)));
            // Ids are written with format D3, so 1 becomes "001" and 12 becomes "012". Every
            // reader builds its keys the same way, so writer and readers must keep this format in
            // step.
            int i = 1;
            foreach (Model.PolicySetting evS in EventList_A) {
                String id = i.ToString("D3", System.Globalization.CultureInfo.CurrentCulture);
                parameters.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    "{0}{1}", id, ProviderIdKey), evS.ProviderId);
                parameters.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    "{0}{1}", id, EventIdKey), evS.EventId);
                // Every A entry carries the same CONDITION, the composite type's enum name.
                // ConvertResourceEvents groups A entries by this text, and CheckCompoundEvent
                // compares it exactly.
                parameters.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    "{0}{1}", id, ConditionKey), compositType.ToString());
                i++;
            }
            // B ids restart at 100 whatever A's length, so every reader can begin its second scan
            // at 100.
            i = 100;
            foreach (Model.PolicySetting evS in EventList_B) {
                String id = i.ToString("D3", System.Globalization.CultureInfo.CurrentCulture);
                parameters.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    "{0}{1}", id, ProviderIdKey), evS.ProviderId);
                parameters.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    "{0}{1}", id, EventIdKey), evS.EventId);
                // Each B entry repeats the same INTERVAL. CheckCompositEvent reads the first one
                // and the other readers keep the last, and for data written here these agree.
                parameters.Add(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    "{0}{1}", id, IntervalKey), waitTime.ToString(System.Globalization.CultureInfo.CurrentCulture));
                i++;
            }

            // COUNT is written only for COMPOUND and InFixTime. For any other type, such as
            // WITHOUT, the happenedCount argument is dropped and readers leave happenedCount at 0.
            if (compositType == PolicyEventCompositType.COMPOUND
               || compositType == PolicyEventCompositType.InFixTime) {
                // int.ToString() with no argument also formats with the current culture, so COUNT
                // comes out the same way as the culture-qualified numbers above.
                parameters.Add(HappenedCountKey, happenedCount.ToString());
            }
            return parameters;
        }

        /// <summary>
        /// Encodes events A that count only when none of events B follows within waitTime
        /// seconds (composite type WITHOUT), in the same keys as ComposeEvent.
        /// </summary>
        public static Dictionary<string, string> WaitWithoutEvent(
            Model.PolicySettingCollection EventList_A,
            Model.PolicySettingCollection EventList_B,
            int waitTime
        ) {
            // WITHOUT is neither COMPOUND nor InFixTime, so the happenedCount of 0 passed here
            // never reaches the dictionary, and no COUNT key is written.
            return ComposeEvent(EventList_A, EventList_B, PolicyEventCompositType.WITHOUT, waitTime, 0);
        }

        /// <summary>
        /// 条件付きイベント情報(資源A＆資源B＆待ち時間&回数)取得
        /// </summary>
        /// <param name="resource"> 資源A </param>
        /// <param name="extendParameters"> 条件付きイベント情報 </param>
        /// <returns> 評価タイプ, 資源B, 待ち時間 </returns>
        public static CompoundEventsInfo CheckCompositEvent(Model.PolicySetting resource,
            Dictionary<string, string> extendParameters) {
            // Each early return below hands back this value with compoundEvents empty. Callers can
            // tell that apart from a matched setting, whose compoundEvents always holds at least
            // the Dummy placeholder. resourceEvents is never set here and stays null.
            CompoundEventsInfo retValue;
            retValue = new CompoundEventsInfo();
            retValue.compoundEvents = new Model.PolicySettingCollection();
            try {
                int i = 1;
                bool targetResource = false;
                string id = null;
                string key = null;
                // Scans A ids in order and stops at the first id with no PROVIDER key, so A
                // entries must be numbered from 001 without gaps; an entry after a gap is never
                // matched. A PROVIDER match with no EVENT key also ends the search. A provider or
                // event mismatch moves on to the next id.
                for (; i < 100; i++) {
                    id = i.ToString("D3", System.Globalization.CultureInfo.CurrentCulture);
                    key = id + ProviderIdKey;
                    if (!extendParameters.ContainsKey(key)) {
                        return retValue;
                    }
                    if (extendParameters[key] == resource.ProviderId) {
                        key = id + EventIdKey;
                        if (!extendParameters.ContainsKey(key)) {
                            return retValue;
                        }
                        if (extendParameters[key] == resource.EventId) {
                            targetResource = true;
                            break;
                        }
                    }
                }
                // After a match, id still names the matched entry, so the CONDITION read next
                // belongs to that entry. targetResource is false here only if ids 001 to 099 all
                // had PROVIDER keys and none matched.
                if (!targetResource) {
                    return retValue;
                }

                key = id + ConditionKey;
                if (!extendParameters.ContainsKey(key)) {
                    return retValue;
                }

                // An unparsable condition returns with compositType at its zero value and
                // compoundEvents empty, which looks the same as no match. Enum.Parse also accepts
                // a numeric string such as "2", even one outside the defined members.
                try {
                    // The condition is parsed without regard to case, so "compound" and "InFixTime"
                    // are both accepted here. CheckCompoundEvent, by contrast, compares the raw
                    // string exactly.
                    retValue.compositType = (PolicyEventCompositType)
                              Enum.Parse(typeof(PolicyEventCompositType), extendParameters[key], true);

                } catch {
                    return retValue;
                }
                // B ids are scanned from 100 to 199, and the scan ends at the first id lacking
                // PROVIDER, EVENT or INTERVAL. A B entry is kept only when all three keys exist,
                // and an entry missing INTERVAL also hides every later one.
                i = 100;
                bool getWaitTime = false;
                for (; i < 200; i++) {
                    id = i.ToString("D3", System.Globalization.CultureInfo.CurrentCulture); ;
                    key = id + ProviderIdKey;
                    // A fresh PolicySetting is built for each id, holding only ProviderId and
                    // EventId. It is added only after its INTERVAL key is confirmed.
                    Model.PolicySetting policySetting = new Model.PolicySetting();
                    if (!extendParameters.ContainsKey(key)) {
                        break;
                    }
                    policySetting.ProviderId = extendParameters[key];
                    key = id + EventIdKey;
                    if (!extendParameters.ContainsKey(key)) {
                        break;
                    }
                    policySetting.EventId = extendParameters[key];
                    key = id + IntervalKey;
                    if (!extendParameters.ContainsKey(key)) {
                        break;
                    }
                    retValue.compoundEvents.Add(policySetting);

                    // Only the first kept B entry's INTERVAL sets waitTime; later intervals are
                    // not read. A value that is not an integer is logged and waitTime becomes 0,
                    // so "30s" gives 0.
                    if (!getWaitTime) {
                        int intWaitTime = 0;
                        if (!Int32.TryParse(extendParameters[key], out intWaitTime)) {
                            LogWriter.DebugLogRaw(string.Format(
                                "Can not (Int32)Parse extendedParameter[{0}]", key));
                        }
                        retValue.waitTime = intWaitTime;
                        getWaitTime = true;
                    }
                }
                // With a matched A entry but no complete B entry, one Dummy/Dummy placeholder is
                // added, so compoundEvents is never empty after a match. CollectionIsCongruence
                // therefore treats two such settings as having equal B lists.
                if (retValue.compoundEvents.Count == 0) {
                    Model.PolicySetting dummyPolicySetting = new Model.PolicySetting();
                    dummyPolicySetting.ProviderId = "Dummy";
                    dummyPolicySetting.EventId = "Dummy";
                    retValue.compoundEvents.Add(dummyPolicySetting);
                    retValue.waitTime = 0;
                }
                // A missing COUNT leaves happenedCount at 0. An unparsable one is logged and also
                // gives 0, whereas CheckCompoundEvent throws in that case.
                if (extendParameters.ContainsKey(HappenedCountKey)) {
                    int happenedCount = 0;
                    if (!Int32.TryParse(extendParameters[HappenedCountKey], out happenedCount)) {
                        LogWriter.DebugLogRaw(string.Format(
                            "Can not (Int32)Parse extendedParameter[{0}]", HappenedCountKey));
                    }
                    retValue.happenedCount = happenedCount; ;
                }
            } catch (Exception ex) {
                LogWriter.Exception("CheckCompositEvent", ex);
                throw;
            }
            return retValue;
        }

        public static Dictionary<string, ZenvoNor.Model.PolicySettingCollection>
            ConvertResourceEvents(Dictionary<string, string> extendedParameters) {
            // Groups the A entries (ids 001 to 099) by their CONDITION text. For example,
            // {001CONDITION=COMPOUND, 001PROVIDER=p, 001EVENT=e, 002CONDITION=COMPOUND,
            // 002PROVIDER=q, 002EVENT=f} gives {"COMPOUND": [p/e, q/f]}. B entries are not read.
            // CreateOrder and UpdateOrder use the result to list a composite setting's events and
            // to ask whether any A entry is COMPOUND.
            Dictionary<string, ZenvoNor.Model.PolicySettingCollection> resoureEvent
                = new Dictionary<string, ZenvoNor.Model.PolicySettingCollection>();
            try {
                // Stops at the first id lacking CONDITION, PROVIDER or EVENT, so entries after a
                // gap are dropped. Empty input gives an empty dictionary, and a null dictionary
                // throws on ContainsKey, which is logged and rethrown.
                for (int i = 1; i < 100; i++) {
                    string id = null;
                    string key = null;
                    string condition = null;
                    id = i.ToString("D3", System.Globalization.CultureInfo.CurrentCulture);
                    key = id + ConditionKey;
                    if (!extendedParameters.ContainsKey(key)) {
                        break;
                    }
                    condition = extendedParameters[key];
                    ZenvoNor.Model.PolicySetting policySetting
                        = new ZenvoNor.Model.PolicySetting();
                    key = id + ProviderIdKey;
                    if (!extendedParameters.ContainsKey(key)) {
                        break;
                    }
                    policySetting.ProviderId = extendedParameters[key];
                    key = id + EventIdKey;
                    if (!extendedParameters.ContainsKey(key)) {
                        break;
                    }
                    policySetting.EventId = extendedParameters[key];
                    // The raw condition string is the group key, compared ordinally and
                    // case-sensitively. So "COMPOUND" and "compound" form separate groups, and
                    // only the exact enum name satisfies the ContainsKey checks in CreateOrder and
                    // UpdateOrder.
                    if (!resoureEvent.ContainsKey(condition)) {
                        resoureEvent.Add(condition, new ZenvoNor.Model.PolicySettingCollection());
                    }
                    resoureEvent[condition].Add(policySetting);
                }
            } catch (Exception ex) {
                LogWriter.Exception("ConvertResourceEvents", ex);
                throw;
            }
            return resoureEvent;
        }

        /// <summary>
        /// 複数イベント指定型の条件付きイベント情報(資源A＆資源B＆待ち時間)取得
        /// </summary>
        /// <param name="resource"> 資源A </param>
        /// <param name="extendParameters"> 条件付きイベント情報 </param>
        /// <returns> 複数イベント指定型の条件付きイベント情報(資源A＆資源B＆待ち時間) </returns>
        public static CompoundEventsInfo CheckCompoundEvent(Model.PolicySetting resource,
            Dictionary<string, string> extendParameters, string compositType) {
            // Performs the same resource search as CheckCompositEvent, but the matched A entry's
            // CONDITION must equal compositType exactly, or the empty result is returned.
            // CreateOrder and UpdateOrder call it with "COMPOUND" to pull out the B events of two
            // settings for comparison.
            CompoundEventsInfo retValue;
            retValue = new CompoundEventsInfo();
            retValue.compoundEvents = new Model.PolicySettingCollection();
            try {
                int i = 1;
                bool targetResource = false;
                string id = null;
                string key = null;
                for (; i < 100; i++) {
                    id = i.ToString("D3", System.Globalization.CultureInfo.CurrentCulture);
                    key = id + ProviderIdKey;
                    if (!extendParameters.ContainsKey(key)) {
                        return retValue;
                    }
                    if (extendParameters[key] == resource.ProviderId) {
                        key = id + EventIdKey;
                        if (!extendParameters.ContainsKey(key)) {
                            return retValue;
                        }
                        if (extendParameters[key] == resource.EventId) {
                            targetResource = true;
                            break;
                        }
                    }
                }
                if (!targetResource) {
                    return retValue;
                }

                key = id + ConditionKey;
                if (!extendParameters.ContainsKey(key)) {
                    return retValue;
                }

                // A mismatch returns with compositType at its zero value. This method never parses
                // the condition into compositType, so even a successful result carries that zero
                // value.
                if (extendParameters[key] != compositType) {
                    return retValue;
                }
                i = 100;
                // Performs the same B scan as CheckCompositEvent, except that every kept entry
                // overwrites waitTime, so the last complete B entry's INTERVAL is the one
                // returned.
                for (; i < 200; i++) {
                    id = i.ToString("D3", System.Globalization.CultureInfo.CurrentCulture); ;
                    key = id + ProviderIdKey;
                    Model.PolicySetting policySetting = new Model.PolicySetting();
                    if (!extendParameters.ContainsKey(key)) {
                        break;
                    }
                    policySetting.ProviderId = extendParameters[key];
                    key = id + EventIdKey;
                    if (!extendParameters.ContainsKey(key)) {
                        break;
                    }
                    policySetting.EventId = extendParameters[key];
                    // The INTERVAL value read after this check goes through Convert.ToInt32, which
                    // throws FormatException for non-numeric text such as "30s". The outer catch
                    // logs and rethrows it, whereas CheckCompositEvent logs and uses 0.
                    key = id + IntervalKey;
                    if (!extendParameters.ContainsKey(key)) {
                        break;
                    }
                    // int型へConvert(フォーマット情報つき)
                    int intWaitTime = Convert.ToInt32(extendParameters[key],
                        System.Globalization.CultureInfo.CurrentCulture);
                    retValue.compoundEvents.Add(policySetting);
                    retValue.waitTime = intWaitTime;
                }
                // The placeholder keeps compoundEvents non-empty after a match. waitTime is
                // already 0 here because no entry was kept.
                if (retValue.compoundEvents.Count == 0) {
                    Model.PolicySetting dummyPolicySetting = new Model.PolicySetting();
                    dummyPolicySetting.ProviderId = "Dummy";
                    dummyPolicySetting.EventId = "Dummy";
                    retValue.compoundEvents.Add(dummyPolicySetting);
                }
                // An unparsable COUNT throws ArgumentException, which the catch below logs and
                // rethrows. Inside CreateOrder or UpdateOrder, that means their Commit call is
                // never reached.
                if (extendParameters.ContainsKey(HappenedCountKey)) {
                    int happenedCount;
                    if (!Int32.TryParse(extendParameters[HappenedCountKey], out happenedCount)) {
                        throw new ArgumentException("extendParameters");
                    }
                    // int型へConvert(retValue.happenedCount)
                    retValue.happenedCount = happenedCount; ;
                }
            } catch (Exception ex) {
                LogWriter.Exception("CheckCompoundEvent", ex);
                throw;
            }
            return retValue;
        }

        /// <summary>
        /// Decodes a whole setting without matching any resource: every A entry goes to
        /// resourceEvents and every complete B entry to compoundEvents. Unlike the Check methods,
        /// it has no try/catch, no Dummy placeholder and no empty-result shortcut. A null
        /// ExtendedParameters fails on the first ContainsKey.
        /// </summary>
        public static CompoundEventsInfo ConvertCompoundEventsInfo(ZenvoNor.Model.PolicySetting policySetting) {
            CompoundEventsInfo retValue;
            retValue = new CompoundEventsInfo();
            retValue.resourceEvents = new Model.PolicySettingCollection();
            retValue.compoundEvents = new Model.PolicySettingCollection();

            Dictionary<string, string> extendedParameters = policySetting.ExtendedParameters;

            int i = 1;
            string id = null;
            string key = null;
            // A entries are read until the first id lacking CONDITION, PROVIDER or EVENT.
            for (; i < 100; i++) {
                ZenvoNor.Model.PolicySetting pS
                    = new ZenvoNor.Model.PolicySetting();
                id = i.ToString("D3", System.Globalization.CultureInfo.CurrentCulture);
                key = id + ConditionKey;
                if (!extendedParameters.ContainsKey(key)) {
                    break;
                }

                // Every A entry overwrites compositType, so the last one read wins. It is set
                // before the PROVIDER check, so an entry with only a CONDITION still sets it. This
                // Enum.Parse is case-sensitive and throws ArgumentException for an unknown name,
                // which propagates uncaught.
                retValue.compositType = (PolicyEventCompositType)
                          Enum.Parse(typeof(PolicyEventCompositType), extendedParameters[key]);

                key = id + ProviderIdKey;
                if (!extendedParameters.ContainsKey(key)) {
                    break;
                }
                pS.ProviderId = extendedParameters[key];
                key = id + EventIdKey;
                if (!extendedParameters.ContainsKey(key)) {
                    break;
                }
                pS.EventId = extendedParameters[key];
                retValue.resourceEvents.Add(pS);
            }
            i = 100;
            // Performs the same B scan as CheckCompoundEvent: the last complete entry sets
            // waitTime, and a non-numeric INTERVAL throws FormatException out of this method.
            for (; i < 200; i++) {
                ZenvoNor.Model.PolicySetting pS
                    = new ZenvoNor.Model.PolicySetting();
                id = i.ToString("D3", System.Globalization.CultureInfo.CurrentCulture);
                key = id + ProviderIdKey;
                if (!extendedParameters.ContainsKey(key)) {
                    break;
                }
                pS.ProviderId = extendedParameters[key];
                key = id + EventIdKey;
                if (!extendedParameters.ContainsKey(key)) {
                    break;
                }
                pS.EventId = extendedParameters[key];
                key = id + IntervalKey;
                if (!extendedParameters.ContainsKey(key)) {
                    break;
                }
                // int型へConvert(フォーマット情報つき)
                int intWaitTime = Convert.ToInt32(extendedParameters[key],
                    System.Globalization.CultureInfo.CurrentCulture);
                retValue.compoundEvents.Add(pS);
                retValue.waitTime = intWaitTime;
            }
            // COUNT is optional. When it is missing or unparsable, happenedCount stays 0: "3"
            // gives 3, and "three" gives 0.
            int happenedCount = 0;
            if (extendedParameters.ContainsKey(HappenedCountKey)) {
                if (!Int32.TryParse(extendedParameters[HappenedCountKey], out happenedCount)) {
                    retValue.happenedCount = 0;
                } else {
                    retValue.happenedCount = happenedCount;
                }
            }
            return retValue;
        }

        /// <summary>
        /// ポリシーの登録を行います。
        /// </summary>
        /// <param name="policy"> ポリシー </param>
        public static void Create(Model.Policy policy) {
            TryInvoke(delegate () {
                if (policy == null) {
                    throw new ArgumentNullException("policy");
                }
                // A policy needs a non-empty name because the name is checked for uniqueness below
                // and is the key EnumerateOrder uses for policyCache.
                if (string.IsNullOrEmpty(policy.Name)) {
                    throw new ArgumentException("policy.Name must not be null/Empty",
                        "policy");
                }
                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                    ConfigurationManagement.Dao.Policy policyDao =
                        tr.GetDao<ConfigurationManagement.Dao.Policy>();
                    // Name uniqueness is checked through GetPolicy(string), which opens its own
                    // transaction while this one is still open. A name already in use throws
                    // before anything is written.
                    if (GetPolicy(policy.Name) != null) {
                        throw new ArgumentException("same name used!",
                            "policy");
                    }
                    // The caller's policy object is modified in place: its Identifier becomes
                    // Guid.Empty before Create, whatever it held.
                    policy.Identifier = Guid.Empty;
                    policyDao.Create(policy);
                    tr.Commit();
                }
                return true;
            });
        }
        /// <summary>
        /// ターゲットに紐付くポリシーを返します
        /// </summary>
        /// <param name="target"> ターゲット </param>
        /// <returns> ポリシー,無い場合はnull </returns>
        public static Model.Policy GetPolicy(Model.ServerGroup target) {
            return TryInvoke(delegate () {
                if (target == null) {
                    throw new ArgumentNullException("target");
                }
                // Both a null target and one whose Identifier is Guid.Empty are rejected before
                // any transaction opens.
                if (target.Identifier == Guid.Empty) {
                    throw new ArgumentException(string.Format(null,
                        Resource.NOT_APPOINT_IDENTIFIER,
                        "target.Identifier"));
                }
                // Returns the first policy the DAO enumerates for the group, or null when none is
                // linked. A group linked to several policies yields only the one that comes first;
                // GetPolicyList returns them all.
                Model.Policy policy = null;
                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                    ConfigurationManagement.Dao.Policy policyDao =
                            tr.GetDao<ConfigurationManagement.Dao.Policy>();
                    foreach (Model.Policy item in policyDao.Enumerate(target)) {
                        policy = item;
                        break;
                    }
                }
                return policy;
            }) as Model.Policy;
        }
        /// <summary>
        /// ターゲットに紐付く、全ポリシーを返します
        /// </summary>
        /// <param name="target">ターゲット</param>
        /// <returns> ポリシーリスト</returns>
        public static List<Model.Policy> GetPolicyList(Model.ServerGroup target) {
            return TryInvoke(delegate () {
                if (target == null) {
                    throw new ArgumentNullException("target");
                }
                if (target.Identifier == Guid.Empty) {
                    throw new ArgumentException(string.Format(null,
                        Resource.NOT_APPOINT_IDENTIFIER,
                        "target.Identifier"));
                }
                // Collects all policies linked to the group in DAO enumeration order. When none
                // are linked, the list is empty rather than null.
                List<Model.Policy> policyList = new List<Model.Policy>();
                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                    ConfigurationManagement.Dao.Policy policyDao =
                            tr.GetDao<ConfigurationManagement.Dao.Policy>();
                    foreach (Model.Policy item in policyDao.Enumerate(target)) {
                        policyList.Add(item);
                    }
                }
                return policyList;
            }) as List<Model.Policy>;
        }

        /// <summary>
        /// マネージャーに紐付くポリシーを返します
        /// </summary>
        /// <param name="manager"> マネージャー </param>
        public static Model.Policy GetPolicy(Model.Manager manager) {
            return TryInvoke(delegate () {
                if (manager == null) {
                    throw new ArgumentNullException("manager");
                }
                if (manager.Identifier == Guid.Empty) {
                    throw new ArgumentException(string.Format(null,
                        Resource.NOT_APPOINT_IDENTIFIER,
                        "manager.Identifier"));
                }
                // Takes the first policy that lists this manager as a target. If there is none, it
                // falls back to the policy named by Resource.DefaultManagerPolicyName, returning
                // whatever the DAO gives for that name.
                Model.Policy retPolicy = null;
                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                    ConfigurationManagement.Dao.Policy policyDao =
                            tr.GetDao<ConfigurationManagement.Dao.Policy>();
                    // 誰かのターゲットになっている場合はそのポリシーを返す
                    foreach (Model.Policy policy in policyDao.Enumerate(manager)) {
                        retPolicy = policy;
                        break;
                    }
                    // 誰のターゲットにもなっていない場合はデフォルトのポリシーを返す。
                    if (retPolicy == null) {
                        // The fallback name is read from resources on every call. An empty name
                        // skips the lookup, and the method then returns null.
                        string defaultPolicyName = Resource.DefaultManagerPolicyName;
                        if (!string.IsNullOrEmpty(defaultPolicyName)) {
                            retPolicy = policyDao.GetPolicy(defaultPolicyName);
                        }
                    }
                }
                return retPolicy;
            }) as Model.Policy;
        }

        /// <summary>
        /// 指定名のポリシーを返します
        /// </summary>
        /// <param name="name"> ポリシー名 </param>
        public static Model.Policy GetPolicy(string name) {
            return TryInvoke(delegate () {
                // A null or empty name throws ArgumentNullException before a transaction opens.
                // Otherwise the DAO's result for the name is returned as is.
                if (string.IsNullOrEmpty(name)) {
                    throw new ArgumentNullException("target");
                }
                Model.Policy retValue;
                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                    ConfigurationManagement.Dao.Policy policyDao =
                             tr.GetDao<ConfigurationManagement.Dao.Policy>();
                    retValue = policyDao.GetPolicy(name);
                }
                return retValue;
            }) as Model.Policy;
        }

        // PolicyCacheの定義
        // 保持する内容:
        //   キー： ポリシー名
        //   データ：ポリシーセッティング&アクションセットの集合体
        private static Dictionary<string, Dictionary<Model.PolicySetting, PolicyActionOrder[]>> policyCache
                       = new Dictionary<string, Dictionary<Model.PolicySetting, PolicyActionOrder[]>>();

        /// <summary>
        /// 指定ポリシーの全ポリシー設定を返します
        /// </summary>
        /// <param name="policy"> ポリシー </param>
        public static Dictionary<Model.PolicySetting, PolicyActionOrder[]> EnumerateOrder(Model.Policy policy) {
            // Returns each setting of the policy mapped to its actions, sorted by ActionIndex,
            // with each action carrying its parameters. The first call for a policy name loads
            // from the CMDB and stores the result in policyCache. Later calls return that same
            // dictionary instance, so a caller that changes it changes what every later caller
            // sees until the entry is evicted.
            return TryInvoke(delegate () {
                if (policy == null) {
                    throw new ArgumentNullException("policy");
                }
                if (policy.Identifier == Guid.Empty) {
                    throw new ArgumentException(string.Format(null,
                        Resource.NOT_APPOINT_IDENTIFIER,
                        "policy.Identifier"));
                }
                Dictionary<Model.PolicySetting, PolicyActionOrder[]> retValue
                    = new Dictionary<Model.PolicySetting, PolicyActionOrder[]>();

                // キャッシュがある場合はそれを返す
                bool cacheLocked = false;
                try {
                    // Monitor.Enter with a ref flag sets cacheLocked only once the lock is taken,
                    // so the finally block releases the lock only if it was acquired. The lock is
                    // held for the lookup alone, not for the database load.
                    Monitor.Enter(policyCache, ref cacheLocked);

                    // Lookup is by policy.Name. The Identifier checked above plays no part in the
                    // cache key.
                    if (policyCache.ContainsKey(policy.Name)) {
                        return policyCache[policy.Name];
                    }

                } finally {
                    if (cacheLocked) {
                        Monitor.Exit(policyCache);
                    }
                }

                // The load runs without the lock, so two threads that miss the cache at once both
                // query the CMDB. Each ends up with its own dictionary, and only the first to
                // reach the registration below is cached.
                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {

                    ConfigurationManagement.Dao.PolicySetting policySettingDao =
                            tr.GetDao<ConfigurationManagement.Dao.PolicySetting>();

                    ConfigurationManagement.Dao.PolicyAction policyActionDao =
                        tr.GetDao<ConfigurationManagement.Dao.PolicyAction>();
                    ConfigurationManagement.Dao.PolicyParameters policyParametersDao =
                        tr.GetDao<ConfigurationManagement.Dao.PolicyParameters>();

                    // Runs one query for the settings, one per setting for its actions and one per
                    // action for its parameters, all in one transaction. No Commit is called
                    // because nothing is written.
                    foreach (Model.PolicySetting policySetting in policySettingDao.Enumerate(policy)) {
                        List<PolicyActionOrder> poList = new List<PolicyActionOrder>();
                        foreach (Model.PolicyAction policyAction in policyActionDao.Enumerate(policySetting)) {
                            PolicyActionOrder actionOrder = new PolicyActionOrder();
                            actionOrder.PolicyAction = policyAction;
                            foreach (Model.PolicyParameters policyParameters in
                                policyParametersDao.Enumerate(policyAction)) {
                                actionOrder.Parameters.Add(policyParameters);
                            }
                            poList.Add(actionOrder);
                        }
                        // Sorts by ActionIndex ascending. List.Sort is not stable, so actions with
                        // equal ActionIndex can come out in any order.
                        poList.Sort(new PolicyActionOrderComparer());
                        retValue.Add(policySetting, poList.ToArray());
                    }
                }

                // キャッシュが出来ていない場合は取得した値をつっこんでおく
                bool registerCacheLocked = false;
                try {
                    // Another thread may have cached this name since the check above. The
                    // ContainsKey test keeps the value stored first, and this call still returns
                    // its own freshly loaded dictionary.
                    Monitor.Enter(policyCache, ref registerCacheLocked);

                    if (!policyCache.ContainsKey(policy.Name)) {
                        policyCache.Add(policy.Name, retValue);
                        LogWriter.DebugLogRaw(string.Format(" -- Policy -- [{0}] was added to Cache.", policy.Name));
                    }

                } finally {
                    if (registerCacheLocked) {
                        Monitor.Exit(policyCache);
                    }
                }

                return retValue;
            }) as Dictionary<Model.PolicySetting, PolicyActionOrder[]>;
        }

        /// <summary>
        /// Orders actions by ActionIndex ascending. An order whose PolicyAction is null makes
        /// Compare throw NullReferenceException.
        /// </summary>
        private class PolicyActionOrderComparer : IComparer<PolicyActionOrder> {
            public int Compare(PolicyActionOrder x, PolicyActionOrder y) {
                return x.PolicyAction.ActionIndex.CompareTo(y.PolicyAction.ActionIndex);
            }
        }

        /// <summary>
        /// テンプレートを登録します
        /// </summary>
        /// <param name="order"> 対応付ける順番と対応付けるアクション </param>
        public static void CreateTemplateOrder(PolicyActionOrder order) {
            // Stores a new template action with its parameters. The caller's order is modified
            // along the way: its PolicyAction may be replaced by a copy, gets Template set to
            // "True" and has its Identifier reset before Create.
            TryInvoke(delegate () {
                if (order == null) {
                    throw new ArgumentNullException("order");
                }
                //Identifierが指定されたものはエラー
                if (order.PolicyAction.Identifier != Guid.Empty) {
                    throw new ArgumentException("not Guid.Enpty",
                        "order.PolicyAction.Identifier");
                }
                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                    //DescriptionとExtParam.TemplateがTrueの同じものが無い事

                    ConfigurationManagement.Dao.PolicyAction policyActionDao =
                            tr.GetDao<ConfigurationManagement.Dao.PolicyAction>();
                    // Scans every stored action. One whose Template value is present but not
                    // "True" is skipped. One without a Template key is compared as well, so a
                    // Description already used by a template or by any action lacking the key
                    // throws.
                    foreach (Model.PolicyAction policyAction in policyActionDao.Enumerate()) {
                        if (policyAction.ExtendedParameters.ContainsKey(policyActionTemplateKey)) {
                            if (policyAction.ExtendedParameters[policyActionTemplateKey] != Boolean.TrueString) {
                                continue;
                            }
                        }
                        if (policyAction.Description == order.PolicyAction.Description) {
                            throw new ArgumentException("same Description used",
                                "order.policyAction.Description");
                        }
                    }

                    // Remake copies eight fields into a new PolicyAction but not
                    // ExtendedParameters. The copy's ExtendedParameters is therefore whatever a
                    // new PolicyAction starts with, and the lines below add the Template key to
                    // it.
                    if (order.PolicyAction.ExtendedParameters == null) {
                        Model.PolicyAction result = Remake(order.PolicyAction);
                        order.PolicyAction = result;
                    }

                    // Sets or overwrites Template so the action reads as a template. The same key
                    // holds "False" on actions created by CreateOrder or UpdateOrder.
                    if (order.PolicyAction.ExtendedParameters.ContainsKey(policyActionTemplateKey)) {
                        order.PolicyAction.ExtendedParameters[policyActionTemplateKey] = Boolean.TrueString;
                    } else {
                        order.PolicyAction.ExtendedParameters.Add(policyActionTemplateKey, Boolean.TrueString);
                    }

                    order.PolicyAction.Identifier = Guid.Empty;
                    // The parameter rows below take order.PolicyAction.Identifier as it reads
                    // after Create, linking each row to the new action. Each parameter's own
                    // Identifier is reset first.
                    policyActionDao.Create(order.PolicyAction);

                    ConfigurationManagement.Dao.PolicyParameters policyParametersDao =
                            tr.GetDao<ConfigurationManagement.Dao.PolicyParameters>();
                    foreach (Model.PolicyParameters param in order.Parameters) {
                        param.Identifier = Guid.Empty;
                        param.PolicyActionId = order.PolicyAction.Identifier;
                        policyParametersDao.Create(param);
                    }

                    // Commit is reached only if every write above succeeded, because an exception
                    // leaves the using block first. policyCache is not touched here.
                    tr.Commit();
                }
                return true;
            });
        }

        /// <summary>
        /// Copies Action, ActionIndex, Condition, ConditionLabel, Description, Identifier,
        /// PolicySettingId and Type into a new PolicyAction; ExtendedParameters is not copied.
        /// Callers use it when the incoming action's ExtendedParameters is null, just before they
        /// set the Template key.
        /// </summary>
        private static Model.PolicyAction Remake(Model.PolicyAction item) {
            return new Model.PolicyAction() {
                Action = item.Action,
                ActionIndex = item.ActionIndex,
                Condition = item.Condition,
                ConditionLabel = item.ConditionLabel,
                Description = item.Description,
                Identifier = item.Identifier,
                PolicySettingId = item.PolicySettingId,
                Type = item.Type
            };
        }

        /// <summary>
        /// テンプレートの一覧を返す
        /// </summary>
        /// <returns> 対応付ける順番と対応付けるアクション </returns>
        public static PolicyActionOrder[] EnumerateTemplateOrder() {
            // Collects every stored action whose Template value is exactly "True", each with its
            // parameters, sorted by Description. It returns an empty array when there are none.
            return TryInvoke(delegate () {
                List<PolicyActionOrder> templateOrder = new List<PolicyActionOrder>();
                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {

                    ConfigurationManagement.Dao.PolicyAction policyActionDao =
                        tr.GetDao<ConfigurationManagement.Dao.PolicyAction>();
                    ConfigurationManagement.Dao.PolicyParameters policyParametersDao =
                        tr.GetDao<ConfigurationManagement.Dao.PolicyParameters>();
                    foreach (Model.PolicyAction policyAction in policyActionDao.Enumerate()) {
                        if (policyAction.ExtendedParameters.ContainsKey(policyActionTemplateKey)
                                && policyAction.ExtendedParameters[policyActionTemplateKey] == Boolean.TrueString) {
                            PolicyActionOrder actionOrder = new PolicyActionOrder();
                            actionOrder.PolicyAction = policyAction;
                            actionOrder.Parameters = new Model.PolicyParametersCollection();
                            foreach (Model.PolicyParameters policyParameters in
                                policyParametersDao.Enumerate(policyAction)) {
                                actionOrder.Parameters.Add(policyParameters);
                            }
                            templateOrder.Add(actionOrder);
                        }
                    }
                    templateOrder.Sort(new ActionOrderCompare());
                }
                return templateOrder.ToArray();
            }) as PolicyActionOrder[];
        }

        /// <summary>
        /// Orders templates by Description with string.CompareTo, which compares by the current
        /// culture. A null Description on x throws NullReferenceException.
        /// </summary>
        private class ActionOrderCompare : IComparer<PolicyActionOrder> {
            public int Compare(PolicyActionOrder x, PolicyActionOrder y) {
                return x.PolicyAction.Description.CompareTo(y.PolicyAction.Description);
            }
        }

        /// <summary>
        /// テンプレートを更新します
        /// </summary>
        /// <param name="order"> 対応付ける順番と対応付けるアクション </param>
        public static void UpdateTemplateOrder(PolicyActionOrder order) {
            // Writes an existing template's action and replaces all its parameters, both in one
            // transaction.
            TryInvoke(delegate () {
                if (order == null) {
                    throw new ArgumentNullException("order");
                }

                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {

                    ConfigurationManagement.Dao.PolicyAction policyActionDao =
                        tr.GetDao<ConfigurationManagement.Dao.PolicyAction>();
                    ConfigurationManagement.Dao.PolicyParameters policyParametersDao
                        = tr.GetDao<ConfigurationManagement.Dao.PolicyParameters>();

                    // An action without ExtendedParameters is copied by Remake and marked "True",
                    // so it passes the check below and is saved as a template.
                    if (order.PolicyAction.ExtendedParameters == null) {
                        Model.PolicyAction result = Remake(order.PolicyAction);
                        order.PolicyAction = result;
                        order.PolicyAction.ExtendedParameters.Add(policyActionTemplateKey, Boolean.TrueString);
                    }

                    // An action whose Template key is missing or not "True" is refused, so a
                    // setting's action cannot be updated through this method.
                    if (!order.PolicyAction.ExtendedParameters.ContainsKey(policyActionTemplateKey)
                            || order.PolicyAction.ExtendedParameters[policyActionTemplateKey] != Boolean.TrueString) {
                        throw new ArgumentException("This is not Templete.", "order.PolicyAction");
                    }

                    policyActionDao.Update(order.PolicyAction);
                    // UpdatePolicyParameters uses this transaction's DAO, so its parameter deletes
                    // and creates are committed together with the action update above.
                    UpdatePolicyParameters(order, policyParametersDao);
                    tr.Commit();
                }
                return true;
            });
        }

        /// <summary>
        /// テンプレートを削除します
        /// </summary>
        /// <param name="order"> 対応付ける順番と対応付けるアクション </param>
        public static void DeleteTemplateOrder(PolicyActionOrder order) {
            TryInvoke(delegate () {
                if (order == null) {
                    throw new ArgumentNullException("order");
                }
                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {


                    ConfigurationManagement.Dao.PolicyAction policyActionDao =
                        tr.GetDao<ConfigurationManagement.Dao.PolicyAction>();
                    ConfigurationManagement.Dao.PolicyParameters policyParametersDao
                        = tr.GetDao<ConfigurationManagement.Dao.PolicyParameters>();
                    // When ExtendedParameters is null, the template check is skipped and the
                    // action is deleted anyway. When it is present, Template must be "True".
                    if (order.PolicyAction.ExtendedParameters != null) {
                        if (!order.PolicyAction.ExtendedParameters.ContainsKey(policyActionTemplateKey)
                            || order.PolicyAction.ExtendedParameters[policyActionTemplateKey] != Boolean.TrueString) {
                            throw new ArgumentException("It is not Templete.", "order.PolicyAction");
                        }
                    }
                    // Parameters are deleted before their action, the same child-before-parent
                    // order DeleteOrder uses. policyCache is not touched.
                    foreach (Model.PolicyParameters param in policyParametersDao.Enumerate(order.PolicyAction)) {
                        policyParametersDao.Delete(param);
                    }
                    policyActionDao.Delete(order.PolicyAction);
                    tr.Commit();
                }
                return true;
            });
        }

        /// <summary>
        /// True when both lists have equal counts and every (ProviderId, EventId) pair in each list
        /// occurs somewhere in the other. Multiplicities are not compared: [a, a, b] and [a, b, b]
        /// are congruent, while [a, b] and [a, b, b] are not. Order does not matter, and two empty
        /// lists are congruent.
        /// </summary>
        private static bool CollectionIsCongruence(ZenvoNor.Model.PolicySettingCollection list1,
            ZenvoNor.Model.PolicySettingCollection list2) {
            if (list1.Count != list2.Count) {
                return false;
            }
            foreach (ZenvoNor.Model.PolicySetting setting in list1) {
                bool evID = false;
                foreach (ZenvoNor.Model.PolicySetting setting2 in list2) {
                    if (setting.ProviderId == setting2.ProviderId) {
                        if (setting.EventId == setting2.EventId) {
                            evID = true;
                            break;
                        }
                    }
                }
                if (!evID) {
                    return false;
                }
            }
            foreach (ZenvoNor.Model.PolicySetting setting in list2) {
                bool evID = false;
                foreach (ZenvoNor.Model.PolicySetting setting2 in list1) {
                    if (setting.ProviderId == setting2.ProviderId) {
                        if (setting.EventId == setting2.EventId) {
                            evID = true;
                            break;
                        }
                    }
                }
                if (!evID) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 指定ポリシーにポリシー設定とアクションを紐付かせます
        /// </summary>
        /// <param name="policy"> ポリシー </param>
        /// <param name="policySetting"> ポリシー設定情報 </param>
        /// <param name="order"> アクション配置情報 </param>
        public static void CreateOrder(Model.Policy policy, Model.PolicySetting policySetting,
                PolicyActionOrder[] order) {
            // Adds a new setting and its actions to a stored policy. After validation, it builds
            // the list of events the new setting listens to and compares it with each existing
            // setting of the policy to reject duplicates. It then writes the setting, each action
            // and its parameters, commits, and drops the policy's cache entry.
            TryInvoke(delegate () {
                if (policy == null) {
                    throw new ArgumentNullException("policy");
                }
                if (policy.Identifier == Guid.Empty) {
                    throw new ArgumentException(string.Format(null,
                        Resource.NOT_APPOINT_IDENTIFIER,
                        "policy.Identifier"));
                }
                if (policySetting == null) {
                    throw new ArgumentNullException("policySetting");
                }

                if (policySetting.Identifier != Guid.Empty) {
                    throw new ArgumentException("not Guid.Empty",
                        "policySetting.Identifier");
                }
                // An empty order array is also rejected, with ArgumentNullException. Every action
                // must be new, so any PolicyAction with an Identifier fails before the database is
                // touched.
                if (order == null || order.Length == 0) {
                    throw new ArgumentNullException("order");
                }
                foreach (PolicyActionOrder item in order) {

                    if (item.PolicyAction.Identifier != Guid.Empty) {
                        throw new ArgumentException("not Guid.Empty",
                            "order.PolicyAction.Identifier");
                    }
                }
                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {

                    ConfigurationManagement.Dao.PolicySetting policySettingDao =
                        tr.GetDao<ConfigurationManagement.Dao.PolicySetting>();
                    ConfigurationManagement.Dao.PolicyAction policyActionDao =
                        tr.GetDao<ConfigurationManagement.Dao.PolicyAction>();
                    ConfigurationManagement.Dao.PolicyParameters policyParametersDao =
                        tr.GetDao<ConfigurationManagement.Dao.PolicyParameters>();

                    // 重複の場合はエラーを返す(同じポリシーセッティングがあったらエラー)
                    bool isCompoundEventType = false;
                    Model.PolicySettingCollection policySettingCollection = new Model.PolicySettingCollection();
                    // A setting with no EventId is composite: its events are the A entries in its
                    // ExtendedParameters, and it counts as COMPOUND when any A entry's CONDITION
                    // is exactly "COMPOUND". A plain setting contributes only itself.
                    if (string.IsNullOrEmpty(policySetting.EventId)) {
                        Dictionary<String, Model.PolicySettingCollection> targetDict
                            = ConvertResourceEvents(policySetting.ExtendedParameters);
                        isCompoundEventType = targetDict.ContainsKey(PolicyEventCompositType.COMPOUND.ToString());
                        foreach (Model.PolicySettingCollection item in targetDict.Values) {
                            foreach (Model.PolicySetting item2 in item) {
                                policySettingCollection.Add(item2);
                            }
                        }
                    } else {
                        policySettingCollection.Add(policySetting);
                    }
                    // Every existing setting of the policy is checked. An equal Description always
                    // throws, and otherwise the two event lists decide.
                    foreach (Model.PolicySetting setting in policySettingDao.Enumerate(policy)) {
                        // 入力されているポリシー設定が条件付きイベント対応の場合かを判定
                        bool isCompoundEventTypeSetting = false;
                        if (policySetting.Description == setting.Description) {
                            throw new ArgumentException("same event description is already registered.",
                                "policySetting");
                        }
                        Model.PolicySettingCollection checkSettingCollection = new Model.PolicySettingCollection();
                        if (string.IsNullOrEmpty(setting.EventId)) {
                            Dictionary<String, Model.PolicySettingCollection> targetDict
                                = ConvertResourceEvents(setting.ExtendedParameters);
                            isCompoundEventTypeSetting
                                = targetDict.ContainsKey(PolicyEventCompositType.COMPOUND.ToString());
                            foreach (Model.PolicySettingCollection item in targetDict.Values) {
                                foreach (Model.PolicySetting item2 in item) {
                                    checkSettingCollection.Add(item2);
                                }
                            }
                        } else {
                            checkSettingCollection.Add(setting);
                        }
                        // Two COMPOUND settings with congruent A lists are duplicates only if
                        // their B lists are also congruent; each B list comes from
                        // CheckCompoundEvent on that side's first A entry. So A=[p/e], B=[q/f]
                        // conflicts with a stored A=[p/e], B=[q/f] but not with A=[p/e], B=[r/g].
                        // Two settings with no B entries both get [Dummy/Dummy] and conflict.
                        // Non-congruent A lists pass even when they share events.
                        if (isCompoundEventType && isCompoundEventTypeSetting) {
                            if (CollectionIsCongruence(policySettingCollection, checkSettingCollection)) {
                                // duplication check
                                Model.PolicySettingCollection tempItem = CheckCompoundEvent(
                                    policySettingCollection[0],
                                     policySetting.ExtendedParameters, "COMPOUND").compoundEvents;
                                Model.PolicySettingCollection tempItem2 = CheckCompoundEvent(
                                    checkSettingCollection[0],
                                     setting.ExtendedParameters, "COMPOUND").compoundEvents;
                                if (CollectionIsCongruence(tempItem2, tempItem)) {
                                    throw new ArgumentException("same compound_event is already registered.",
                                        "policySetting");
                                }
                            }
                        } else {
                            // In every other pairing, including a COMPOUND setting against a plain
                            // or non-COMPOUND one, sharing any single (ProviderId, EventId) pair
                            // is a duplicate. For example, a plain p/e setting conflicts with a
                            // composite whose A entries include p/e.
                            foreach (Model.PolicySetting settingFromPolicy in policySettingCollection) {
                                foreach (Model.PolicySetting settingFromDao in checkSettingCollection) {
                                    if (settingFromPolicy.ProviderId == settingFromDao.ProviderId) {
                                        if (settingFromPolicy.EventId == settingFromDao.EventId) {
                                            throw new ArgumentException("same event is already registered.",
                                                "policySetting");
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The caller's policySetting is modified and saved here. The actions below
                    // take policySetting.Identifier, as it reads after Create, as their
                    // PolicySettingId.
                    policySetting.Identifier = Guid.Empty;
                    policySetting.PolicyId = policy.Identifier;
                    policySettingDao.Create(policySetting);

                    foreach (PolicyActionOrder actionOrder in order) {
                        // 同じアクションが既に使用されている場合はログを残す
                        if (actionOrder.PolicyAction.Type != PolicyActionType.Notice && !IsUnique(policy, actionOrder.PolicyAction)) {
                            LogWriter.DebugLogRaw(string.Format("same action used: ({0}) action:{1}",
                                policy.Name, actionOrder.PolicyAction.Description));
                        }
                        // Actions attached to a setting get Template "False", so
                        // EnumerateTemplateOrder and IsUnique(PolicyAction) never count them as
                        // templates.
                        if (actionOrder.PolicyAction.ExtendedParameters == null) {
                            Model.PolicyAction result = Remake(actionOrder.PolicyAction);
                            actionOrder.PolicyAction = result;
                        }
                        if (actionOrder.PolicyAction.ExtendedParameters.ContainsKey(policyActionTemplateKey)) {
                            actionOrder.PolicyAction.ExtendedParameters[policyActionTemplateKey] = Boolean.FalseString;
                        } else {
                            actionOrder.PolicyAction.ExtendedParameters.Add(policyActionTemplateKey, Boolean.FalseString);
                        }

                        // Each action is reset to a new Identifier and linked to the new setting.
                        // Its parameters are then reset and linked to the action's Identifier as
                        // it reads after Create.
                        actionOrder.PolicyAction.Identifier = Guid.Empty;
                        actionOrder.PolicyAction.PolicySettingId = policySetting.Identifier;
                        policyActionDao.Create(actionOrder.PolicyAction);
                        foreach (Model.PolicyParameters param in actionOrder.Parameters) {
                            param.Identifier = Guid.Empty;
                            param.PolicyActionId = actionOrder.PolicyAction.Identifier;
                            policyParametersDao.Create(param);
                        }
                    }
                    tr.Commit();


                    // キャッシュのクリア
                    bool cacheLocked = false;
                    // The cache entry is dropped after Commit, so EnumerateOrder reloads the
                    // policy with the new setting on its next call. Only the entry under
                    // policy.Name is removed.
                    try {
                        Monitor.Enter(policyCache, ref cacheLocked);
                        if (policyCache.ContainsKey(policy.Name)) {
                            LogWriter.DebugLogRaw(string.Format(" -- Policy -- [{0}] was deleted from Cache.", policy.Name));
                            policyCache.Remove(policy.Name);
                        }

                    } finally {
                        if (cacheLocked) {
                            Monitor.Exit(policyCache);
                        }
                    }
                }

                return true;
            });
        }

        /// <summary>
        /// ポリシー設定の更新を行います
        /// </summary>
        /// <param name="policySetting"> ポリシー設定 </param>
        public static void UpdateOrder(Model.PolicySetting policySetting, PolicyActionOrder[] order) {
            // Saves changes to an existing setting and aligns its stored actions with order.
            // Actions with a matching Identifier are updated, others are created, and stored
            // actions absent from order are deleted. The same duplicate rules as CreateOrder apply
            // against the policy's other settings. After commit, every cached policy holding this
            // setting or its event is evicted.
            TryInvoke(delegate () {
                if (policySetting == null) {
                    throw new ArgumentNullException("policySetting");
                }
                // An empty order is refused, so this method cannot leave a setting without
                // actions; DeleteOrder removes a setting entirely.
                if (order == null || order.Length == 0) {
                    throw new ArgumentNullException("order");
                }

                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {

                    ConfigurationManagement.Dao.PolicySetting policySettingDao
                        = tr.GetDao<ConfigurationManagement.Dao.PolicySetting>();
                    ConfigurationManagement.Dao.PolicyAction policyActionDao
                        = tr.GetDao<ConfigurationManagement.Dao.PolicyAction>();
                    ConfigurationManagement.Dao.PolicyParameters policyParametersDao
                        = tr.GetDao<ConfigurationManagement.Dao.PolicyParameters>();

                    // Actionの中にテンプレートが含まれていたらエラー
                    foreach (Model.PolicyAction action in policyActionDao.Enumerate(policySetting)) {
                        foreach (PolicyActionOrder item in order) {
                            if (action.Description == item.PolicyAction.Description) {
                                if (action.ExtendedParameters != null) {
                                    if (action.ExtendedParameters.ContainsKey(policyActionTemplateKey)) {
                                        if (action.ExtendedParameters[policyActionTemplateKey] == Boolean.TrueString) {
                                            throw new ArgumentException("This is Templete.",
                                                "order.policyAction");
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // 重複の場合はエラーを返す(同じポリシーセッティングがあったらエラー)
                    Model.PolicySettingCollection policySettingCollection = new Model.PolicySettingCollection();
                    bool isCompoundEventType = false;
                    if (string.IsNullOrEmpty(policySetting.EventId)) {
                        Dictionary<String, Model.PolicySettingCollection> targetDict
                            = ConvertResourceEvents(policySetting.ExtendedParameters);
                        isCompoundEventType = targetDict.ContainsKey(PolicyEventCompositType.COMPOUND.ToString());
                        foreach (Model.PolicySettingCollection item in targetDict.Values) {
                            foreach (Model.PolicySetting item2 in item) {
                                policySettingCollection.Add(item2);
                            }
                        }
                    } else {
                        policySettingCollection.Add(policySetting);
                    }
                    // Duplicate checks run only when policySetting has a PolicyId. With Guid.Empty
                    // they are skipped entirely and the update goes ahead.
                    if (policySetting.PolicyId != Guid.Empty) {
                        //ポリシーセッティングが属するポリシーを取得
                        ConfigurationManagement.Dao.Policy policyDao
                            = tr.GetDao<ConfigurationManagement.Dao.Policy>();
                        // A PolicyId that reads back as null throws, rather than letting the
                        // update skip the checks.
                        Model.Policy currentPolicy = policyDao.Read(policySetting.PolicyId);
                        if (currentPolicy == null) {
                            throw new ArgumentException("policy data cannot read. policySetting update failed.",
                                "policySetting");
                        }
                        foreach (Model.PolicySetting policySettingFromDao in policySettingDao.Enumerate(currentPolicy)) {
                            bool isCompoundEventDaoType = false;
                            // The setting being updated is skipped by Identifier, so it never
                            // conflicts with its own stored copy. Every other setting follows the
                            // same Description, COMPOUND and shared-event rules as CreateOrder.
                            if (policySettingFromDao.Identifier != policySetting.Identifier) {
                                if (policySetting.Description == policySettingFromDao.Description) {
                                    throw new ArgumentException("same event description is already registered.",
                                           "policySetting");
                                }
                                Model.PolicySettingCollection tmpPolicySettingCollection
                                   = new Model.PolicySettingCollection();
                                if (string.IsNullOrEmpty(policySettingFromDao.EventId)) {
                                    Dictionary<String, Model.PolicySettingCollection> targetDict
                                        = ConvertResourceEvents(policySettingFromDao.ExtendedParameters);
                                    isCompoundEventDaoType =
                                         targetDict.ContainsKey(PolicyEventCompositType.COMPOUND.ToString());
                                    foreach (Model.PolicySettingCollection item in targetDict.Values) {
                                        foreach (Model.PolicySetting item2 in item) {
                                            tmpPolicySettingCollection.Add(item2);
                                        }
                                    }
                                } else {
                                    tmpPolicySettingCollection.Add(policySettingFromDao);
                                }
                                if (isCompoundEventType && isCompoundEventDaoType) {
                                    if (CollectionIsCongruence(policySettingCollection, tmpPolicySettingCollection)) {
                                        //物理的に同じものが登録されていないか
                                        Model.PolicySettingCollection tempItem = CheckCompoundEvent(
                                           policySettingCollection[0],
                                            policySetting.ExtendedParameters,
                                            "COMPOUND").compoundEvents;
                                        Model.PolicySettingCollection tempItem2 = CheckCompoundEvent(
                                            tmpPolicySettingCollection[0],
                                             policySettingFromDao.ExtendedParameters,
                                             "COMPOUND").compoundEvents;
                                        if (CollectionIsCongruence(tempItem2, tempItem)) {
                                            throw new ArgumentException("same compound_event is already registered.",
                                            "policySetting");
                                        }
                                    }
                                } else {
                                    foreach (Model.PolicySetting settingFromPolicy in policySettingCollection) {
                                        foreach (Model.PolicySetting settingFromDao in tmpPolicySettingCollection) {
                                            if (settingFromPolicy.ProviderId == settingFromDao.ProviderId) {
                                                if (settingFromPolicy.EventId == settingFromDao.EventId) {
                                                    throw new ArgumentException("same event is already registered.",
                                                        "policySetting");
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }

                    // The setting row is written before any action, all in the same uncommitted
                    // transaction.
                    policySettingDao.Update(policySetting);

                    // 現在のものを持ってくる。
                    List<Model.PolicyAction> currentPolicyActionList = new List<Model.PolicyAction>();
                    List<Model.PolicyAction> updatePolicyActionList = new List<Model.PolicyAction>();
                    // This snapshot of the stored actions, taken after the setting update, drives
                    // both the update-or-create choice and the deletions below.
                    foreach (Model.PolicyAction current in policyActionDao.Enumerate(policySetting)) {
                        currentPolicyActionList.Add(current);
                    }

                    foreach (PolicyActionOrder actionOrder in order) {
                        if (actionOrder.PolicyAction.ExtendedParameters == null) {
                            Model.PolicyAction result = Remake(actionOrder.PolicyAction);
                            actionOrder.PolicyAction = result;
                        }
                        if (actionOrder.PolicyAction.ExtendedParameters.ContainsKey(policyActionTemplateKey)) {
                            actionOrder.PolicyAction.ExtendedParameters[policyActionTemplateKey] = Boolean.FalseString;
                        } else {
                            actionOrder.PolicyAction.ExtendedParameters.Add(policyActionTemplateKey, Boolean.FalseString);
                        }

                        // Every incoming action gets Template "False" and is linked to this
                        // setting, whether it is then updated or created.
                        actionOrder.PolicyAction.PolicySettingId = policySetting.Identifier;

                        // isNewItem is set when a stored action has the same Identifier, and that
                        // action is updated; otherwise the incoming action is created. An incoming
                        // action with Guid.Empty matches no stored one and is created.
                        bool isNewItem = false;
                        foreach (Model.PolicyAction current in currentPolicyActionList) {
                            // A stored action is the passed-in one when their identifiers match.
                            if (current.Identifier == actionOrder.PolicyAction.Identifier) {
                                policyActionDao.Update(actionOrder.PolicyAction);
                                isNewItem = true;
                                break;
                            }
                        }
                        if (!isNewItem) {
                            // 新規登録
                            policyActionDao.Create(actionOrder.PolicyAction);
                        }
                        // Parameters are replaced for each action, new or updated, using its
                        // Identifier as it stands after Update or Create.
                        updatePolicyActionList.Add(actionOrder.PolicyAction);
                        UpdatePolicyParameters(actionOrder, policyParametersDao);
                    }
                    // 現在あるのにて新しいところが無いものは削除を行う
                    foreach (Model.PolicyAction current in currentPolicyActionList) {
                        // A stored action whose Identifier is not among the processed actions is
                        // deleted. For example, stored [x, y] with order [x, new] updates x,
                        // creates the new one and deletes y.
                        bool foundAction = false;
                        foreach (Model.PolicyAction update in updatePolicyActionList) {
                            if (current.Identifier == update.Identifier) {
                                foundAction = true;
                                break;
                            }
                        }
                        if (!foundAction) {
                            policyActionDao.Delete(current);
                        }
                    }
                    tr.Commit();
                }
                // キャッシュのクリア
                bool cacheLocked = false;
                // This runs after the using block, so it is reached only when the update committed
                // without an exception.
                List<string> key = null;
                try {
                    Monitor.Enter(policyCache, ref cacheLocked);
                    // ポリシー名の確定
                    key = new List<string>();
                    // Keys are gathered first and removed afterwards, because removing from a
                    // Dictionary while enumerating it throws InvalidOperationException.
                    foreach (KeyValuePair<string, Dictionary<Model.PolicySetting, PolicyActionOrder[]>> item
                        in policyCache) {
                        foreach (Model.PolicySetting setting in item.Value.Keys) {
                            // A cached policy is evicted if it holds a setting with the same
                            // Identifier, or with the same EventId and ProviderId, so other
                            // policies listening to the same event are reloaded too. The
                            // EventId/ProviderId test compares the settings' own top-level fields,
                            // not the events in their ExtendedParameters.
                            if (setting.Identifier == policySetting.Identifier) {
                                key.Add(item.Key);
                                break;
                            } else if (setting.EventId == policySetting.EventId
                                && setting.ProviderId == policySetting.ProviderId) {
                                key.Add(item.Key);
                                break;
                            }
                        }
                    }
                    foreach (string item in key) {
                        LogWriter.DebugLogRaw(string.Format(" -- Policy -- [{0}] was deleted from Cache.", item));
                        policyCache.Remove(item);
                    }
                } finally {
                    if (cacheLocked) {
                        Monitor.Exit(policyCache);
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// ポリシー設定の削除を行います。
        /// 紐付くActionとそのParametersも全部消えます
        /// order(null以外)の場合:現在のActionと一致することを確認してから消します
        /// </summary>
        /// <param name="policySetting"> ポリシー設定 </param>
        public static void DeleteOrder(Model.PolicySetting policySetting, PolicyActionOrder[] order) {
            // Deletes a setting together with every action and parameter under it. When order is
            // non-empty, it must first describe the stored actions: same count, and each item
            // matched either by Identifier or, for stored actions without one, by Description,
            // Action and Type.
            TryInvoke(delegate () {
                if (policySetting == null) {
                    throw new ArgumentNullException("policySetting");
                }
                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {

                    ConfigurationManagement.Dao.PolicySetting policySettingDao
                        = tr.GetDao<ConfigurationManagement.Dao.PolicySetting>();
                    ConfigurationManagement.Dao.PolicyAction policyActionDao
                        = tr.GetDao<ConfigurationManagement.Dao.PolicyAction>();
                    ConfigurationManagement.Dao.PolicyParameters policyParametersDao
                        = tr.GetDao<ConfigurationManagement.Dao.PolicyParameters>();

                    List<Model.PolicyAction> policyActionList = new List<Model.PolicyAction>();
                    int policyActionCurrentCount = 0;
                    foreach (Model.PolicyAction policyAction in policyActionDao.Enumerate(policySetting)) {
                        policyActionList.Add(policyAction);
                        policyActionCurrentCount++;
                    }

                    // 指定の物かどうか比較して指定の物でない場合は例外
                    if (order != null && order.Length > 0) {
                        // The counts must agree, but matching is done per order item, not
                        // one-to-one. So with stored [x, y], an order of [x, x] also passes, and
                        // both stored actions are deleted.
                        if (order.Length != policyActionCurrentCount) {
                            throw new ArgumentException("order");
                        }
                        foreach (PolicyActionOrder item in order) {
                            bool foundAction = false;
                            foreach (Model.PolicyAction policyAction in policyActionList) {
                                // Identifierがある場合はIdentifierで比較する
                                if (policyAction.Identifier != Guid.Empty) {
                                    if (item.PolicyAction.Identifier != policyAction.Identifier) {
                                        continue;
                                    } else {
                                        foundAction = true;
                                        break;
                                    }
                                }
                                // Identifierが無い場合はDescriptionとActionとTypeが同じなら同等とみなす
                                if (item.PolicyAction.Description == policyAction.Description
                                    && item.PolicyAction.Action == policyAction.Action
                                    && item.PolicyAction.Type == policyAction.Type) {
                                    foundAction = true;
                                    break;
                                }
                            }
                            if (!foundAction) {
                                throw new ArgumentException("order");
                            }
                        }
                    }


                    // Children go first: each action's parameters, then the action itself, and the
                    // setting last, all before the single Commit.
                    foreach (Model.PolicyAction policyAction in policyActionList) {
                        // まず、Actionに紐づくParametersを削除
                        foreach (Model.PolicyParameters policyParameters
                            in policyParametersDao.Enumerate(policyAction)) {
                            policyParametersDao.Delete(policyParameters);
                        }
                        // 次にActionを削除
                        policyActionDao.Delete(policyAction);
                    }

                    // 最後にPolicySettingを削除
                    policySettingDao.Delete(policySetting);

                    tr.Commit();
                }
                // キャッシュのクリア
                bool cacheLocked = false;
                // If no cached policy holds a matching setting, nothing is removed. A match on
                // EventId and ProviderId also evicts other policies that use that event.
                List<string> key = null;
                try {
                    Monitor.Enter(policyCache, ref cacheLocked);
                    // ポリシー名の確定
                    key = new List<string>();
                    foreach (KeyValuePair<string, Dictionary<Model.PolicySetting, PolicyActionOrder[]>> item
                        in policyCache) {
                        foreach (Model.PolicySetting setting in item.Value.Keys) {
                            // This is the same cache-eviction rule as in UpdateOrder. It runs
                            // after the commit, so a read during the delete cannot cache the old
                            // settings again.
                            if (setting.Identifier == policySetting.Identifier) {
                                key.Add(item.Key);
                                break;
                            } else if (setting.EventId == policySetting.EventId
                                && setting.ProviderId == policySetting.ProviderId) {
                                key.Add(item.Key);
                                break;
                            }
                        }
                    }
                    foreach (string item in key) {
                        LogWriter.DebugLogRaw(string.Format(" -- Policy -- [{0}] was deleted from Cache.", item));
                        policyCache.Remove(item);
                    }
                } finally {
                    if (cacheLocked) {
                        Monitor.Exit(policyCache);
                    }
                }
                return true;
            });
        }


        /// <summary>
        /// 指定したポリシーに対応するキャッシュの情報を無効にする。
        /// </summary>
        public static void ClearPolicyCache(String policyName) {
            // Removes one policy's cached settings by name, so the next EnumerateOrder call
            // reloads them. An unknown name does nothing, and a null name makes ContainsKey throw
            // ArgumentNullException.
            TryInvoke(delegate () {
                // キャッシュのクリア
                bool cacheLocked = false;
                try {
                    Monitor.Enter(policyCache, ref cacheLocked);
                    if (policyCache.ContainsKey(policyName)) {
                        LogWriter.DebugLogRaw(string.Format(" -- Policy -- [{0}] was deleted from Cache.", policyName));
                        policyCache.Remove(policyName);
                    }
                } finally {
                    if (cacheLocked) {
                        Monitor.Exit(policyCache);
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// Returns false when any action on any setting of the policy already has policyAction's
        /// Description; Type and the other fields are ignored. CreateOrder only logs a false
        /// result.
        /// </summary>
        public static bool IsUnique(Model.Policy policy, Model.PolicyAction policyAction) {
            return (bool)TryInvoke(delegate () {
                if (policy == null) {
                    throw new ArgumentNullException("policy");
                }
                if (policyAction == null) {
                    throw new ArgumentNullException("policyAction");
                }
                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                    ConfigurationManagement.Dao.PolicySetting settingDao =
                               tr.GetDao<ConfigurationManagement.Dao.PolicySetting>();
                    ConfigurationManagement.Dao.PolicyAction actionDao =
                        tr.GetDao<ConfigurationManagement.Dao.PolicyAction>();
                    foreach (Model.PolicySetting setting in settingDao.Enumerate(policy)) {
                        foreach (Model.PolicyAction action in actionDao.Enumerate(setting)) {
                            if (action.Description == policyAction.Description) {
                                return false;
                            }
                        }
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// Returns false only when a stored template ("True") has the same Description. Actions
        /// attached to settings, and those without ExtendedParameters, are ignored.
        /// </summary>
        public static bool IsUnique(Model.PolicyAction policyAction) {
            return (bool)TryInvoke(delegate () {
                if (policyAction == null) {
                    throw new ArgumentNullException("policyAction");
                }
                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {
                    ConfigurationManagement.Dao.PolicyAction actionDao =
                        tr.GetDao<ConfigurationManagement.Dao.PolicyAction>();
                    foreach (Model.PolicyAction action in actionDao.Enumerate()) {
                        if (action.ExtendedParameters != null) {
                            if (action.ExtendedParameters.ContainsKey(policyActionTemplateKey) &&
                                    action.ExtendedParameters[policyActionTemplateKey] == Boolean.TrueString) {
                                if (action.Description == policyAction.Description) {
                                    return false;
                                }
                            }
                        }
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// Replaces all stored parameters of order.PolicyAction with order.Parameters. It uses the
        /// caller's DAO, so these writes share the caller's transaction and its Commit. Each new
        /// parameter is linked by the action's Identifier, and an empty Parameters collection
        /// leaves the action with none.
        /// </summary>
        private static void UpdatePolicyParameters(
                PolicyActionOrder order, ConfigurationManagement.Dao.PolicyParameters policyParametersDao) {

            // Stored rows are deleted before new ones are created, so an incoming parameter equal
            // to a stored one is removed and then created again.
            IEnumerable<Model.PolicyParameters> current = policyParametersDao.Enumerate(order.PolicyAction);
            foreach (Model.PolicyParameters oldPolicyParams in current) {
                policyParametersDao.Delete(oldPolicyParams);
            }
            foreach (Model.PolicyParameters newPolicyParams in order.Parameters) {
                newPolicyParams.PolicyActionId = order.PolicyAction.Identifier;
                policyParametersDao.Create(newPolicyParams);
            }
        }

        /// <summary>
        /// ポリシーアクション情報を更新する。
        /// </summary>
        /// <param name="order">ポリシーアクション情報</param>
        public static void UpdatePolicyActionOrder(PolicyActionOrder order) {
            // Saves one action and its parameters and evicts the owning policy from the cache.
            // order and order.PolicyAction must not be null, because the log call dereferences
            // them first.
            TryInvoke(delegate () {
                LogWriter.DebugLogRaw(string.Format("UpdatePolicyActionOrder({0})",
                    order.PolicyAction.Description));
                using (ConfigurationManagement.Transaction tr = ConfigurationManagement.Cmdb.Default.GetTransaction()) {

                    ConfigurationManagement.Dao.Policy policyDao =
                        tr.GetDao<ConfigurationManagement.Dao.Policy>();
                    ConfigurationManagement.Dao.PolicySetting policySettingDao =
                        tr.GetDao<ConfigurationManagement.Dao.PolicySetting>();
                    ConfigurationManagement.Dao.PolicyAction policyActionDao =
                        tr.GetDao<ConfigurationManagement.Dao.PolicyAction>();
                    ConfigurationManagement.Dao.PolicyParameters policyParametersDao
                        = tr.GetDao<ConfigurationManagement.Dao.PolicyParameters>();


                    // ポリシーセッティングから関連付けられているポリシー情報を取得して、対象ポリシー名を取得
                    Model.PolicyAction currentPolicyAction = policyActionDao.Read(order.PolicyAction.Identifier);
                    // The owner chain is walked from action to setting to policy only to find the
                    // policy's name. A missing link throws ArgumentException before anything is
                    // written.
                    if (currentPolicyAction == null) {
                        throw new ArgumentException("PolicyAction data cannot read. PolicyActionOrder update failed.",
                                "PolicyActionOrder");
                    }

                    Model.PolicySetting currentPolicySetting
                        = policySettingDao.Read(currentPolicyAction.PolicySettingId);
                    if (currentPolicySetting == null) {
                        throw new ArgumentException("PolicySetting data cannot read. PolicyActionOrder update failed.",
                                "PolicyActionOrder");
                    }

                    Model.Policy currentPolicy = policyDao.Read(currentPolicySetting.PolicyId);
                    if (currentPolicy == null) {
                        throw new ArgumentException("Policy data cannot read. PolicyActionOrder update failed.",
                                "PolicyActionOrder");
                    }

                    // The cache entry is cleared while this transaction is still open, before the
                    // writes below. ClearPolicyCache takes the cache lock on its own.
                    ClearPolicyCache(currentPolicy.Name);

                    // Parameters are replaced first and the action row is written second. Both use
                    // this transaction and are committed together.
                    UpdatePolicyParameters(order, policyParametersDao);
                    policyActionDao.Update(order.PolicyAction);

                    tr.Commit();
                }
                return true;
            });
        }
    }
}
