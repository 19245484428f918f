using System;
using System.Collections.Generic;
using System.Security.AccessControl;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.WBEM;

using Microsoft.Win32;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Xml;


namespace ZenvoNor.Provider.Smis
{
  #region StorageProvider

  /// <summary>
  /// リモート運用モジュールAPI提供クラス（CALTETIX）
  /// </summary>
  class CALTETIXControllerConfigurationServiceObj : ControllerConfigurationServiceObj
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public CALTETIXControllerConfigurationServiceObj() { }
    /// <summary>
    /// アクセスパス設定
    /// </summary>
    /// <param name="name">Name</param>
    /// <param name="LUNames">Volume</param>
    /// <param name="InitiatorPortIDs">Initiator Port IDs</param>
    /// <param name="controller">Controller Object</param>
    /// <param name="clientSetting"></param>
    /// <param name="callback">Watcherコールバック</param>
    /// <returns></returns>
    public override CIM ExposePathsEx(string name, List<string> LUNames, Dictionary<string, string> InitiatorPortIDs,
                               ProtocolControllerObj controller, StorageClientSettingDataObj clientSetting,
                               WatcherCallback callback)
    {
      SmisProviderLog.DebugLog(SmisUtility.GetClassName(), ZenvoNor.DLevel.DETAIL1,
        string.Format("$ {0}.{1}()", SmisUtility.GetClassName(), SmisUtility.GetMethodName()));

      // Call the ExposePaths method of super class.
      CIM result = ExposePaths(LUNames, InitiatorPortIDs, (controller != null) ? controller.InstanceName : null);
      if (result._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString() == SMISObjectBase.CIM_RETURN_JOBSTART)
      {
        callback.Invoke(this.Client, result);
      }

      // Check to exists param of clientSetting.
      if (clientSetting == null)
      {
        SmisProviderLog.DebugLog(SmisUtility.GetClassName(), ZenvoNor.DLevel.DETAIL2, "Skipped because the platform ID is not specified.");
        return result;
      }

      // Convert host ID to ProtocolController object.
      // Get ProtocolController object.
      ProtocolControllerObj protocolController = null;
      if (result._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString() == SMISObjectBase.CIM_RETURN_JOBSTART)
      {
          foreach (ProtocolControllerObj obj in JobObj.EnumerateProtocolController(this.Client,
            SmisUtility.GetOutParam(result, "Job")))
          {
              protocolController = obj;
              break;
          }
      }
      else
      {
        protocolController = ProtocolControllerObj.GetInstance(this.Client,
          SmisUtility.GetOutParam(result, "ProtocolControllers"));
      }
      if (protocolController == null)
      {
        SmisProviderLog.DebugLog(SmisUtility.GetClassName(), ZenvoNor.DLevel.WARNING,
          string.Format(Resources.TraceNotResponseElement, SmisUtility.GetMethodName(), "ProtocolControllers"));
        return result;
      }

      // Find StorageHardwareID associate with host ID;
      foreach (StorageHardwareIDObj storageHardwareID in protocolController.EnumerateStorageHardwareID())
      {
        List<StorageClientSettingDataObj> settings = new List<StorageClientSettingDataObj>(
          storageHardwareID.EnumerateStorageClientSettingData(this.Array));
        bool mismatch = false;
        if (settings.Count == 0)
        {
          mismatch = true;
        }
        else
        {
          foreach (StorageClientSettingDataObj setting in settings)
          {
            if (setting.ClientTypes == clientSetting.ClientTypes)
              break;
            mismatch = true;
            break;
          }
        }
        if (!mismatch)
          break;
        SmisProviderLog.DebugLog(SmisUtility.GetClassName(), ZenvoNor.DLevel.DETAIL1,
          string.Format("Configure StorageHardwareID. [{0}]", storageHardwareID.StorageID));

        // Set the platform info for the ExposePaths.
        foreach (StorageHardwareIDManagementServiceObj ser in this.Array.EnumerateStorageHardwareIDManagementService())
        {
          ser.CreateStorageHardwareID(new KeyValuePair<string, string>(storageHardwareID.StorageID, ""),
            (IDType)Enum.Parse(typeof(IDType), storageHardwareID.IDType.ToString()), clientSetting);
          break;
        }
        break;
      }

      return result;
    }
  }

  /// <summary>
  /// ハードウェアID新規登録用ラッパークラス（CALTETIX）
  /// </summary>
  class SeldaTorHardwareIDManagementServiceObj : StorageHardwareIDManagementServiceObj
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SeldaTorHardwareIDManagementServiceObj() { }
      
    /// <summary>
    /// ストレージのハードウェアIDを登録します。
    /// </summary>
    /// <param name="storageID">WWNN/WWPN</param>
    /// <param name="type">WWNN/WWPN</param> 
    /// <param name="clientSetting">StorageClientSettingData</param>
    /// <returns>CIM</returns>
    public override CIM CreateStorageHardwareID(KeyValuePair<string, string> storageID, IDType type, StorageClientSettingDataObj clientSetting)
    {
      SmisProviderLog.DebugLog(SmisUtility.GetClassName(), ZenvoNor.DLevel.DETAIL1,
        string.Format("$ {0}.{1}()", SmisUtility.GetClassName(), SmisUtility.GetMethodName()));
      SmisProviderLog.DebugLog(SmisUtility.GetClassName(), ZenvoNor.DLevel.DETAIL2, string.Format(">>>> type={0}", type));
      SmisProviderLog.DebugLog(SmisUtility.GetClassName(), ZenvoNor.DLevel.DETAIL2, string.Format(">>>> storageID={0}/{1}", storageID.Value, storageID.Key));
      SmisProviderLog.DebugLog(SmisUtility.GetClassName(), ZenvoNor.DLevel.DETAIL2, string.Format(">>>> clientSetting={0}", clientSetting == null ? null : clientSetting.InstanceName));
      
      // set parameter
      List<PARAMVALUE> paramList = new List<PARAMVALUE>();
      paramList.Add(new PARAMVALUE( // PARAMVALUE で行う
        "IDType",
        PARAMVALUEPARAMTYPE.uint16,
        ((uint)type).ToString())); //uintの場合はキャストしてとる
      paramList.Add(new PARAMVALUE(
        "StorageID",
        PARAMVALUEPARAMTYPE.@string,
        storageID.Key));
      if (clientSetting != null)
      {
        paramList.Add(new PARAMVALUE(
          "Setting",
          PARAMVALUEPARAMTYPE.reference,
          new VALUEREFERENCE(clientSetting.InstanceName)));
      }

      // CreateStorageHardwareID を実行する
      SmisProviderLog.DebugLog(SmisUtility.GetClassName(), ZenvoNor.DLevel.DETAIL2, string.Format("$ InvokeMethod ---> {0}()", "CreateStorageHardwareID"));
      CIM result = Client.InvokeMethod(this.InstanceName, "CreateStorageHardwareID", paramList);
      // 戻り値をチェック、正常終了以外は例外
      String returnValue = result._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString();
      String returnString = SmisUtility.GetReturnValueString(ClassInfo._Methods["CreateStorageHardwareID"], returnValue);
      String returnStringValue = String.Format("{0}[{1}]", returnString, returnValue);
      SmisProviderLog.DebugLog(SmisUtility.GetClassName(), ZenvoNor.DLevel.DETAIL1, string.Format(">>>> ReturnValue={0}", returnStringValue));

      if ((returnValue == SMISObjectBase.CIM_RETURN_SUCCESS) || (returnValue == "5") ||
          (returnValue == "4096"))
        return result;
      SmisProviderLog.DebugLog(SmisUtility.GetClassName(), ZenvoNor.DLevel.ERROR,
          String.Format(returnString != "" ? Resources.SMIS_OperationError : Resources.SMIS_UnknownError, returnStringValue));
      if (returnString != "")
        throw new OperationException(String.Format(Resources.SMIS_OperationError, returnStringValue));
      else
        throw new OperationException(String.Format(Resources.SMIS_UnknownError, returnStringValue));
    }


  }
  #endregion

  #region SMIS用貸与情報XMLデータ定義クラス
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
  [System.SerializableAttribute()]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
  [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
  public class SMISDefineParameter
  {
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("CIMClassDefinition")]
    public CIMClassDefinition[] CIMClassDefinition;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string tag;
  }
  /// <remarks/>
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
  [System.SerializableAttribute()]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
  [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
  public class CIMClassDefinition
  {
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ObjectName;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string ClassName;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string Namespace;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string CreationClassName;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("CIMPropertyDefinition")]
    public CIMPropertyDefinition[] CIMPropertyDefinition;
  }

  /// <remarks/>
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
  [System.SerializableAttribute()]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
  [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
  public class CIMPropertyDefinition
  {
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string PropertyName;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string FieldName;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public string FormatString;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
    public Nullable<int> FromBase;

    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool FromBaseSpecified;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("Param", IsNullable = true)]
    public Param[] Param;
  }

  /// <remarks/>
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
  [System.SerializableAttribute()]
  [System.Diagnostics.DebuggerStepThroughAttribute()]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
  [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = true)]
  public class Param
  {
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string regex;

    /// <remarks/>
    [System.Xml.Serialization.XmlTextAttribute()]
    public string Value;
  }

    #endregion

  #region EnvironmentData
  /// <summary>
  /// 運用端末から提供された設定
  /// </summary>
  static class EnvironmentData
  {
    internal const string REGISTRY_PATH = "Software\\CALTETIX\\PVM\\Provider\\Storage\\SMI-S";
    private const string REGISTRY_PATH_EMC = "SOFTWARE\\CALTETIX\\PVM\\Provider\\Storage\\Clarix";

    private const string KEY_CREATE_VOLUME_TIMEOUT = "CreateStorageVolumeTimeout";
    private const string KEY_MODIFY_VOLUME_TIMEOUT = "ModifyStorageVolumeTimeout";
    private const string KEY_DELETE_VOLUME_TIMEOUT = "DeleteStorageVolumeTimeout";
    private const string KEY_EXPOSE_TIMEOUT = "ExposePathsTimeout";
    private const string KEY_HIDE_TIMEOUT = "HidePathsTimeout";
    private const string KEY_LUN_REVERSE = "LUNReverse";
   
    //--- DE200用
    private const string KEY_FAILOVER_MODE = "failovermode";
    private const string KEY_INITIATOR_TYPE = "InitiatorType";

    public static readonly int CreateStorageVolumeTimeout = 3600000;    // 作成  (default:3600000ms = 60m)
    public static readonly int ModifyStorageVolumeTimeout = 900000;     // 変更  (default:900000ms = 15m)
    public static readonly int DeleteStorageVolumeTimeout = 1800000;    // 削除  (default:1800000ms = 30m)
    public static readonly int ExposePathsTimeout = 900000;             // 接続  (default:900000ms = 15m)
    public static readonly int HidePathsTimeout = 900000;               // 切断  (default:900000ms = 15m)

    private static int failoverMode = (int)EMCClariionFailoverMode.ALUA;
    private static int initiatorType = (int)EMCClariionInitiatorType.CLARION;
    public static readonly int LUNReverse = 1;
    public static readonly string SmisConfFld = "smis";
    public static readonly string SmisClientConfFld = "smis\\client";

    public static int FailoverMode { get { return failoverMode; } }
    public static int InitiatorType { get { return initiatorType; } }

    private static bool defaultDiskVolumeSharedFlag = true;
    public static bool DefaultDiskVolumeSharedFlag { get { return defaultDiskVolumeSharedFlag; }}

    static EnvironmentData()
    {
      try
      {
        using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH))
        {
          if (rk != null)
          {
            StorageUtility.TryGetValue(rk, KEY_CREATE_VOLUME_TIMEOUT, 3600, out CreateStorageVolumeTimeout);
            CreateStorageVolumeTimeout = (CreateStorageVolumeTimeout == 0) ? 3600000 : CreateStorageVolumeTimeout * 1000;
            StorageUtility.TryGetValue(rk, KEY_MODIFY_VOLUME_TIMEOUT, 900, out ModifyStorageVolumeTimeout);
            ModifyStorageVolumeTimeout = (ModifyStorageVolumeTimeout == 0) ? 900000 : ModifyStorageVolumeTimeout * 1000;
            StorageUtility.TryGetValue(rk, KEY_DELETE_VOLUME_TIMEOUT, 1800, out DeleteStorageVolumeTimeout);
            DeleteStorageVolumeTimeout = (DeleteStorageVolumeTimeout == 0) ? 1800000 : DeleteStorageVolumeTimeout * 1000;
            StorageUtility.TryGetValue(rk, KEY_EXPOSE_TIMEOUT, 900, out ExposePathsTimeout);
            ExposePathsTimeout = (ExposePathsTimeout == 0) ? 900000 : ExposePathsTimeout * 1000;
            StorageUtility.TryGetValue(rk, KEY_HIDE_TIMEOUT, 900, out HidePathsTimeout);
            HidePathsTimeout = (HidePathsTimeout == 0) ? 900000 : HidePathsTimeout * 1000;
            StorageUtility.TryGetValue(rk, KEY_LUN_REVERSE, 1, out LUNReverse);
          }
        }
      }
      catch { }
      Reload();
    }
    public static void Reload()
    {
      try
      {
        using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH_EMC))
        {
          if (rk != null)
          {
            StorageUtility.TryGetValue(rk, KEY_FAILOVER_MODE, (int)EMCClariionFailoverMode.ALUA, out failoverMode);
            StorageUtility.TryGetValue(rk, KEY_INITIATOR_TYPE, (int)EMCClariionInitiatorType.CLARION, out initiatorType);
          }
        }
      }
      catch { }
      try
      {
        using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH))
        {
          if (rk != null)
          {
            int tempFlag = 1;
			StorageUtility.TryGetValue(rk, StorageUtility.KEY_DEFAULT_DISKVOLUME_SHARED_FLAG, 1, out tempFlag);
            if (tempFlag == 0)
              defaultDiskVolumeSharedFlag = false;
            else
              defaultDiskVolumeSharedFlag = true;
          }
        }
      }
      catch { }
    }
  }
  #endregion
  
  #region
  /// <summary>
  /// ハードウェアIDと種類
  /// </summary>
  public class InitiatorData
  {
    public KeyValuePair<string, string> Initiator;
    public IDType IDType = IDType.WWPN;
  }
  #endregion

}
