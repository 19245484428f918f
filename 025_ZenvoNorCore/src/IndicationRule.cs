using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using ZenvoNor.WBEM;
using ZenvoNor.Encrypt;
using ZenvoNor.ConfigurationManagement;
using System.Linq;

namespace ZenvoNor.Core
{
  internal class IgnoreDebugloggingAttribute : Attribute
  {
    public string Text;
    public IgnoreDebugloggingAttribute(string text = null)
    {
      Text = text;
    }
  }
  /// <summary>
  /// Indication 共通属性の XML と C#オブジェクトへの変換クラス。
  /// </summary>
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
  [System.SerializableAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
  [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
  public class IndicationRule : ICloneable {
    /**
     * ファイル名
     */
    [System.Xml.Serialization.XmlIgnore]
    public string _FileName;
    [System.Xml.Serialization.XmlIgnore]
    [IgnoreDebuglogging()]
    public Uri _DestinationUri;
    [System.Xml.Serialization.XmlIgnore]
    [IgnoreDebuglogging()]
    [NonSerialized]
    public WbemClient _Client;
    [System.Xml.Serialization.XmlIgnore]
    public bool Enable = true;

    #region Indication.xml schema
    public string DestinationBaseAddress;
    [System.Xml.Serialization.XmlElementAttribute("ManagementTarget")]
    public ManagementTarget[] ManagementTarget;
    [System.Xml.Serialization.XmlArrayItemAttribute("ResourceEventProperty", IsNullable = false)]
    public ResourceEventProperty[] ResourceEventProperties;
    public Events Events;
    #endregion

    [System.Xml.Serialization.XmlIgnore]
    [IgnoreDebuglogging()]
    public ManagementTarget _ManagementTarget {
      get {
        return ManagementTarget[0];
      }
    }
    [System.Xml.Serialization.XmlIgnore]
    [IgnoreDebuglogging()]
    public ResourceEventPropertyList _ResourceEventProperties {
      get {
        return new ResourceEventPropertyList(ResourceEventProperties);
      }
    }
    public ResourceEvent[] GetEvents() {
      return Events.Event.Select(x => x.ToResourceEvent(this, null)).ToArray();
    }

    public ResourceEvent GetEvent(IndicationData data) {
      Event ev = Events.Event.FirstOrDefault(x => x.Equals(this, data));
      if (ev != null) {
        return ev.ToResourceEvent(this, data);
      }
      return null;
    }

    public void Regist()
    {
      _Client = getTargetClient();
      Events.Regist(this);
    }
    public void Unregist()
    {
      _Client = getTargetClient();
      Events.Unregist(this);
    }
    public void Subscribe()
    {
      _Client = getTargetClient();
      Events.Subscribe(this);
    }
    public void Unsubscribe()
    {
      _Client = getTargetClient();
      Events.Unsubscribe(this);
    }

    /// <summary>
    /// ディープコピー
    /// </summary>
    public object Clone() {
      object retObj;
      using (System.IO.MemoryStream m = new System.IO.MemoryStream())
      {
        //バイナリ形式でシリアル化、逆シリアル化する
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter csrl =
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        csrl.Serialize(m, this);
        m.Position = 0;
        retObj = csrl.Deserialize(m);
      }
      return retObj;
    }

    private WbemClient getTargetClient() {

      Uri destinationUri = null;
      string ruleUser = "";
      string rulePassWord = "";
      if (!string.IsNullOrEmpty(_ManagementTarget.Target)) {
        using (var tran = Cmdb.Default.GetTransaction()) {
          if (_ManagementTarget.Target.Equals("Manager", StringComparison.CurrentCultureIgnoreCase)) {
            var managerDao = tran.GetDao<ConfigurationManagement.Dao.Manager>();
            List<Model.Manager> manList = new List<Model.Manager>();
            foreach (Model.Manager man in managerDao.Enumerate())
            {
              if (!string.IsNullOrEmpty(man.UserId) && man.Url != null)
              {
                if (man.Url.AbsoluteUri.ToString().Equals(_ManagementTarget._Uri.AbsoluteUri.ToString(), StringComparison.CurrentCultureIgnoreCase))
                {
                  manList.Add(man);
                }
              }
            }
            if (manList.Count != 1) {
              throw new System.IO.InvalidDataException(string.Format(Resource.SpecifyTargetNotIdentify, _ManagementTarget._Uri.AbsoluteUri));
            }
            destinationUri = manList[0].Url;
            ruleUser = manList[0].UserId;
            rulePassWord = manList[0].Password;
          }
          else
          {
            throw new System.IO.InvalidDataException(string.Format(Resource.SpecifyTargetNotIdentify, _ManagementTarget._Uri.AbsoluteUri));
          }
        }
      }
      else
      {
        destinationUri = _ManagementTarget._Uri;
        ruleUser = _ManagementTarget.User;
        rulePassWord = _ManagementTarget.Password;
      }

      return new WbemClient(destinationUri, ruleUser, EncryptManager.Decode(rulePassWord), "interop");
    }
  }
}
