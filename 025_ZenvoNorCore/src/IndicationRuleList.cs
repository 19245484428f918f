using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvoNor.Core
{
  /// <summary>
  /// Indication 共通属性の XML と C#オブジェクトへの変換クラス。
  /// </summary>
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
  [System.SerializableAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
  [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
  public class IndicationRuleList
  {
    public IndicationRuleList() {}

    /// <summary>
    /// ルール情報取得可否
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public bool HasError;

    [System.Xml.Serialization.XmlElementAttribute("IndicationRule")]
    public IndicationRule[] IndicationRule;

    [System.Xml.Serialization.XmlIgnore]
    public bool Enable {
      get {
        lock (this) {
          return (IndicationRule != null && IndicationRule.Length > 0);
        }
      }
    }

    [System.Xml.Serialization.XmlIgnore]
    public Uri _DestinationUri {
      get {
        lock (this) {
          if (!Enable) {
            return null;
          }
          return IndicationRule[0]._DestinationUri;
        }
      }
    }

    #region public methods.

    public ResourceEvent[] MakeAllEvents() {
      lock (this) {
        if (!Enable) {
          return new ResourceEvent[0];
        }
        List<ResourceEvent> allEvents = new List<ResourceEvent>();
        foreach (IndicationRule rule in IndicationRule)
        {
          try
          {
            allEvents.AddRange(rule.GetEvents());
          }
          catch (Exception e)
          {
            IndicationReceiverLog.TraceError(
              IndicationUtility.GetClassName(),
              string.Format("{0}.{1}(): failed.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()),
              e);
          }
        }
        return allEvents.Distinct(new ResourceEventComparer()).ToArray();
      }
    }

    public ResourceEvent GetEvent(IndicationData data) {
      lock (this) {
        if (!Enable) {
          return null;
        }
        foreach (IndicationRule rule in this.IndicationRule.Where(
                 x => x._ManagementTarget.Equals(data.SourceAddress) ||
          //ドメイン名短縮対応
                  (x._ManagementTarget.Alias != null && x._ManagementTarget.Alias.Any(y => y.Value.Equals(data.SourceAddress)))))
        {
          try {
            ResourceEvent resourceEvent = rule.GetEvent(data);
            if (resourceEvent != null) {
              return resourceEvent;
            }
          }
          catch (Exception e) {
            IndicationReceiverLog.TraceError(
              IndicationUtility.GetClassName(),
              string.Format("{0}.{1}(): failed.", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName()),
              e);
          }
        }
        return null;
      }
    }

    public void Regist() {
      lock (this) {
        if (!Enable) {
          return;
        }
        foreach (IndicationRule rule in IndicationRule)
        {
          try
          {
            IndicationReceiverLog.TraceInfo(
              IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), IndicationReceiverLog.OUT,
              string.Format("IndicationRule : {0} ({1}) ", rule._FileName, rule._ManagementTarget.Address));
            rule.Regist();
          }
          catch (Exception e)
          {
            rule.Enable = false;
            IndicationReceiverLog.TraceError(
              IndicationUtility.GetClassName(),
              string.Format("{0}.{1}(): failed. [{2}]", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), rule._FileName),
              e);
            string errMsg = string.Format(Resource.FailedRegistRuleOfTarget, rule._FileName, rule._ManagementTarget.Address)
                          + Environment.NewLine + e.ToString();
            IndicationManager.Instance.NotifyMessage(EventHistoryLevel.ERROR, errMsg);
          }
        }
      }
    }
    public void Subscribe() {
      lock (this) {
        if (!Enable) {
          return;
        }
        foreach (IndicationRule rule in IndicationRule)
        {
          try
          {
            IndicationReceiverLog.TraceInfo(
              IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), IndicationReceiverLog.OUT,
              string.Format("IndicationRule : {0} ({1}) ", rule._FileName, rule._ManagementTarget.Address));
            rule.Subscribe();
          }
          catch (Exception e)
          {
            rule.Enable = false;
            IndicationReceiverLog.TraceError(
              IndicationUtility.GetClassName(),
              string.Format("{0}.{1}(): failed. [{2}]", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), rule._FileName),
              e);
            string errMsg = string.Format(Resource.FailedRegistRuleOfTarget, rule._FileName, rule._ManagementTarget.Address)
                          + Environment.NewLine + e.ToString();
            IndicationManager.Instance.NotifyMessage(EventHistoryLevel.ERROR, errMsg);
          }
        }
      }
    }
    /// <summary>
    /// unsubscribe pemanent subscripiton.
    /// </summary>
    public void Unsubscribe() {
      lock (this) {
        if (!Enable) {
          return;
        }
        foreach (IndicationRule rule in IndicationRule)
        {
          if (!rule.Enable)
          {
            IndicationReceiverLog.TraceWarn(
              IndicationUtility.GetClassName(),
              string.Format("Skip unsubscribe IndicationRule : {0} ({1}) ", rule._FileName, rule._ManagementTarget.Address));
            continue;
          }
          try {
            IndicationReceiverLog.TraceInfo(
              IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), IndicationReceiverLog.OUT,
              string.Format("IndicationRule : {0} ({1}) ", rule._FileName, rule._ManagementTarget.Address));
            rule.Unsubscribe();
          }
          catch (Exception e) {
            IndicationReceiverLog.TraceError(
              IndicationUtility.GetClassName(),
              string.Format("{0}.{1}(): failed. [{2}]", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), rule._FileName),
              e);
            string errMsg = string.Format(Resource.FailedUnregistRuleOfTarget, rule._FileName, rule._ManagementTarget.Address)
                          + Environment.NewLine + e.ToString();
            IndicationManager.Instance.NotifyMessage(EventHistoryLevel.ERROR, errMsg);
          }
        }
      }
    }

    public void Unregist(string target = null) {
      lock (this) {
        if (!Enable) {
          return;
        }
        List<IndicationRule> targetRules = new List<IndicationRule>();

        if (string.IsNullOrEmpty(target)) {
          targetRules.AddRange(IndicationRule);
        }
        else {
          IndicationRule[] filterRules = IndicationRule.Where(
            x => x.ManagementTarget.Any(y => y.Address.Equals(target, StringComparison.CurrentCultureIgnoreCase))).ToArray();
          if (filterRules.Length == 0) {
            throw new ArgumentException(string.Format(Resource.SpecifyTargetNotFound, target));
          }
          targetRules.AddRange(filterRules);
        }

        foreach (IndicationRule rule in targetRules)
        {
          if (!rule.Enable)
          {
            IndicationReceiverLog.TraceWarn(
              IndicationUtility.GetClassName(),
              string.Format("Skip unregist IndicationRule : {0} ({1}) ", rule._FileName, rule._ManagementTarget.Address));
            continue;
          }
          try
          {
            IndicationReceiverLog.TraceInfo(
              IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), IndicationReceiverLog.OUT,
              string.Format("IndicationRule : {0} ({1}) ", rule._FileName, rule._ManagementTarget.Address));
            rule.Unregist();
          }
          catch (Exception e)
          {
            IndicationReceiverLog.TraceError(
              IndicationUtility.GetClassName(),
              string.Format("{0}.{1}(): failed. [{2}]", IndicationUtility.GetClassName(), IndicationUtility.GetMethodName(), rule._FileName),
              e);
            string errMsg = string.Format(Resource.FailedUnregistRuleOfTarget, rule._FileName, rule._ManagementTarget.Address)
                          + Environment.NewLine + e.ToString();
            IndicationManager.Instance.NotifyMessage(EventHistoryLevel.ERROR, errMsg);
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// エラー情報
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public List<string> ErrorString = new List<string>();
  }
}
