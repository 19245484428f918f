/*
 * Reads, merges, validates and saves per-pool monitoring thresholds (info, warning, critical) for
 * each resource type. Registry values supply the defaults, with zero or negative values turned
 * into 0, which means disabled. Pool-specific values are stored as JSON under one key of the
 * pool's extended parameters. GetMonitorThresholds combines the two sources using the setting
 * manager's data for the pool, and GetAdjustedThresholds then replaces disabled levels with
 * comparable limits. SetThreshold merges the caller's values with the stored ones, checks ranges
 * and ordering, writes the JSON back under a reservation and commits, then calls DisableSetting
 * for the pool, all inside one static lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;

using ZenvoNor.Model;
using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using ResourcePoolCompoundDao = ZenvoNor.ConfigurationManagement.Dao.ResourcePoolCompound;

namespace ZenvoNor.OptimalPlacement {
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
  /// <summary>
  /// リソースプール監視ユーティリティ
  /// </summary>
  public static class ResourcePoolMonitorUtility {
    #region 監視閾値（レジストリ）確認用キー
    /// <summary>情報</summary>
    private const String regKeyInfoLevel = "InfoLevel";
    /// <summary>警報</summary>
    private const String regKeyWarningLevel = "WarningLevel";
    /// <summary>重大</summary>
    private const String regKeyCriticalLevel = "CriticalLevel";

    /// <summary>
    /// Key in the pool's ExtendedParameters that holds the serialized dictionary; when it is absent
    /// the pool has no pool-specific thresholds.
    /// </summary>
    private const string keyThresholdParameter = "MonitorThreshold";

    /// <summary>監視閾値（レジストリ）情報 デフォルト値</summary>
    private const Int32 defaultInfoLevel = 60;
    private const Int32 defaultWarningLevel = 80;
    private const Int32 defaultCriticalLevel = 100;
    #endregion
    #region 監視閾値 特殊値
    /// <summary>監視閾値との比較を行わない</summary>
    private const Int32 disableThreshold = 0;
    /// <summary>設定の無効化</summary>
    private const Int32 disableSetting = 0;
    /// <summary>デフォルト値の採用</summary>
    private const Int32 useDefaultSetting = -1;
    /// <summary>設定の維持</summary>
    private const Int32 keepSetting = -2;
    #endregion

    /// <summary>
    /// ValidateMergedSettings requires every saved value to lie between keepSetting (-2) and 10000.
    /// </summary>
    private const int maxThreshold = 10000;
    private const int minThreshold = keepSetting;

    /// <summary>
    /// Only these types are merged and saved by SetThresholdImpl, so entries of any other type in
    /// the caller's dictionary, such as LogicalPool, are not stored.
    /// </summary>
    private static readonly ResourceType[] acceptableType = new ResourceType[] {
      ResourceType.Cpu,
      ResourceType.VCpu,
      ResourceType.Memory,
      ResourceType.LogicalDisk,
      ResourceType.ComputerSystem,
    };

    /// <summary>
    /// Serializes SetThreshold calls that run in this process.
    /// </summary>
    private static Object lockObject = new Object();

    /// <summary>
    /// GetMonitorThresholds returns one entry for each of these types, LogicalPool included.
    /// </summary>
    private static readonly ResourceType[] targetTypes = new ResourceType[] {
      ResourceType.Cpu,
      ResourceType.VCpu,
      ResourceType.Memory,
      ResourceType.LogicalDisk,
      ResourceType.ComputerSystem,
      ResourceType.LogicalPool,
    };

    /// <summary>
    /// プール内のリソースの使用率について、監視閾値を調整して取得する。
    /// </summary>
    /// <param name="poolId">リソースプールのId</param>
    /// <returns>監視閾値</returns>
    public static Dictionary<ResourceType, ResourceSummaryThreshold> GetAdjustedThresholds(Guid poolId) {
      // Adjusts the returned objects in place. Types that fell back to the default share one
      // object, which is therefore adjusted several times; after the first pass it holds no zero
      // and no out-of-order pair, so later passes leave it unchanged.
      Dictionary<ResourceType, ResourceSummaryThreshold> threshold = GetMonitorThresholds(poolId);
      foreach (ResourceType type in threshold.Keys) {
        AdjustThreshold(threshold[type]);
      }
      return threshold;
    }

    /// <summary>
    /// プール内のリソースの使用率について、監視閾値を取得する。
    /// CMDB、レジストリから取得する。
    /// </summary>
    /// <param name="poolId">リソースプールのId</param>
    /// <returns>監視閾値</returns>
    public static Dictionary<ResourceType, ResourceSummaryThreshold> GetMonitorThresholds(Guid poolId) {
      Dictionary<ResourceType, ResourceSummaryThreshold> thresholds = new Dictionary<ResourceType, ResourceSummaryThreshold>();

      // Default
      ResourceSummaryThreshold defaultThreshold = GetThresholdFromReg();

      // When there is no setting for the pool or for a type, that type gets the registry default
      // object itself, shared with the other fallback types.
      Dictionary<ResourceType, ResourceSummaryThreshold> cmdbSetting = MonitorSettingManager.Instance.GetSetting(poolId);
      foreach (ResourceType type in targetTypes) {
        if (cmdbSetting == null || cmdbSetting.ContainsKey(type) == false) {
          thresholds[type] = defaultThreshold;
          continue;
        }

        ResourceSummaryThreshold setting = cmdbSetting[type];
        // Order matters. The mismatch check first reads negative values as the default and
        // disables a warning or info level that is out of order; only then are the remaining
        // negatives replaced. For example, with default 60/80/100 and saved -1/50/90, info is read
        // as 60, which is >= 50, so it becomes 0.
        CorrectMismatchSettings(defaultThreshold, setting);
        ApplyDefaultThreshold(defaultThreshold, setting);
        thresholds[type] = setting;
      }
      return thresholds;
    }

    /// <summary>
    /// 監視閾値の登録値を取得する。
    /// ただし、それぞれの項目の影響は考慮しない。  
    /// </summary>
    /// <param name="poolId">プールId</param>
    /// <returns></returns>
    public static Dictionary<ResourceType, ResourceSummaryThreshold> GetRawThresholds(Guid poolId) {
      // An empty pool id yields only the registry default under ResourceType.Default, and an
      // unknown pool yields null. Otherwise the stored values are returned with negatives kept,
      // and only out-of-order warning or info levels are set to 0.
      Dictionary<ResourceType, ResourceSummaryThreshold> thresholds = new Dictionary<ResourceType, ResourceSummaryThreshold>();

      // Default
      ResourceSummaryThreshold defaultThreshold = GetThresholdFromReg();

      if (poolId == Guid.Empty) {
        thresholds[ResourceType.Default] = defaultThreshold;
        return thresholds;
      }

      ResourcePoolCompound rpc;
      Dictionary<ResourceType, ResourceSummaryThreshold> setting;
      RetriveSetting(poolId, out rpc, out setting);
      if (setting == null) {
        return null;
      }
      foreach (ResourceType type in setting.Keys) {
        CorrectMismatchSettings(defaultThreshold, setting[type]);
      }
      return setting;
    }

    public static void SetThreshold(Guid poolId, Dictionary<ResourceType, ResourceSummaryThreshold> settings) {
      MonitorLogger.Trace.Log("start: set-threshold");

      // DisableSetting runs after the save and inside the same lock; if the save throws, it is
      // skipped.
      lock (lockObject) {
        SetThresholdImpl(poolId, settings);
        MonitorSettingManager.Instance.DisableSetting(poolId);
      }
    }

    private static void SetThresholdImpl(Guid poolId, Dictionary<ResourceType, ResourceSummaryThreshold> specifiedSettings) {
      using (Transaction txn = Cmdb.Default.GetTransaction()) {
        ResourcePoolCompoundDao dao = txn.GetDao<ResourcePoolCompoundDao>();
        dao.ExtendedParameterFlag = true;
        ResourcePoolCompound rpc = dao.Read(poolId);
        // A missing pool makes GetBaseThresholds return null, which is reported as
        // ArgumentException.
        Dictionary<ResourceType, ResourceSummaryThreshold> baseSettings = GetBaseThresholds(rpc);
        if (baseSettings == null) {
          throw new ArgumentException("specified pool is not found.");
        }
        Dictionary<ResourceType, ResourceSummaryThreshold> mergedSettings = new Dictionary<ResourceType, ResourceSummaryThreshold>();
        // For each accepted type, a null merge result, meaning delete, leaves the type out of the
        // dictionary that is saved.
        foreach (ResourceType type in acceptableType) {
          ResourceSummaryThreshold setting = MergeSetting(type, baseSettings, specifiedSettings);
          if (setting != null) {
            mergedSettings[type] = setting;
          }
        }
        ValidateMergedSettings(mergedSettings);
        LogSetting(MonitorLogger.Info, String.Format("save-setting for {0}", rpc.Name), true, mergedSettings);

        // Merging and validation use the first read. After Reserve, the pool is reloaded and the
        // merged dictionary is written onto the reloaded model, then updated and committed before
        // the ReserveClient is disposed.
        using (ReserveClient rc = new ReserveClient()) {
          rc.Reserve(poolId);
          dao.Reload(rpc);
          if (rpc == null) {
            throw new ArgumentException("failed : reload pool");
          }
          SetThresholdToModel(rpc, mergedSettings);
          dao.Update(rpc);
          txn.Commit();
        }
      }
    }

    /// <summary>
    /// Opens its own transaction only for the read; nothing is committed.
    /// </summary>
    internal static void RetriveSetting(Guid poolId, out ResourcePoolCompound rpc, out Dictionary<ResourceType, ResourceSummaryThreshold> setting) {
      using (Transaction txn = Cmdb.Default.GetTransaction()) {
        RetriveSetting(txn, poolId, out rpc, out setting);
      }
    }

    private static ResourceSummaryThreshold GetThresholdFromReg() {
      // Default
      Int32 info = MonitorRegistry.GetValue(regKeyInfoLevel, defaultInfoLevel);
      Int32 warning = MonitorRegistry.GetValue(regKeyWarningLevel, defaultWarningLevel);
      Int32 critical = MonitorRegistry.GetValue(regKeyCriticalLevel, defaultCriticalLevel);

      // 負数は0に置き換える。
      if (info <= 0) { info = disableThreshold; }
      // Zero and negative registry values collapse to 0, meaning disabled; for example, a warning
      // of -5 becomes 0.
      if (warning <= 0) { warning = disableThreshold; }
      if (critical <= 0) { critical = disableThreshold; }

      return new ResourceSummaryThreshold(info, warning, critical);
    }

    /// <summary>
    /// Reads within the caller's transaction; a missing pool gives null for both outputs.
    /// </summary>
    private static void RetriveSetting(Transaction session, Guid poolId, out ResourcePoolCompound rpc, out Dictionary<ResourceType, ResourceSummaryThreshold> setting) {

      ResourcePoolCompoundDao dao = session.GetDao<ResourcePoolCompoundDao>();
      dao.ExtendedParameterFlag = true;
      rpc = dao.Read(poolId);
      setting = rpc == null ? null : GetBaseThresholds(rpc);
    }

    /// <summary>
    /// The disabled flags are captured before anything changes. Enabled levels out of order are
    /// pulled down, warning to critical first and then info to warning. After that, a disabled
    /// critical becomes Int32.MaxValue, and a disabled warning or info copies the level above it.
    /// For example, 0/120/100 becomes 100/100/100, and 60/0/0 becomes 60/MaxValue/MaxValue.
    /// </summary>
    private static void AdjustThreshold(ResourceSummaryThreshold threshold) {
      // false : has valid value
      // true  : has disable value
      bool isDisableInfo = threshold.Info == disableThreshold;
      bool isDisableWarning = threshold.Warning == disableThreshold;
      bool isDisableCritical = threshold.Critical == disableThreshold;

      // set min threshold in invalid value
      if (!isDisableCritical && !isDisableWarning &&
        threshold.Warning > threshold.Critical) {
        threshold.Warning = threshold.Critical;
      }

      if (!isDisableInfo && !isDisableWarning &&
        threshold.Info > threshold.Warning) {
        threshold.Info = threshold.Warning;
      }

      // set max threshold if specified disable
      if (isDisableCritical) {
        threshold.Critical = Int32.MaxValue;
      }

      if (isDisableWarning) {
        threshold.Warning = threshold.Critical;
      }

      if (isDisableInfo) {
        threshold.Info = threshold.Warning;
      }
    }

    /// <summary>
    /// Negative saved values are compared as the default, but only the saved warning and info are
    /// ever changed. Each is set to 0 when it is not strictly below an enabled level above it. For
    /// example, critical 80 with warning 80 sets warning to 0.
    /// </summary>
    private static void CorrectMismatchSettings(ResourceSummaryThreshold defaultSetting, ResourceSummaryThreshold savedSetting) {
      int critical = savedSetting.Critical >= 0 ? savedSetting.Critical : defaultSetting.Critical;
      int warning = savedSetting.Warning >= 0 ? savedSetting.Warning : defaultSetting.Warning;
      int info = savedSetting.Info >= 0 ? savedSetting.Info : defaultSetting.Info;

      if (critical > 0 && warning >= critical) {
        savedSetting.Warning = disableSetting;
      }
      if ((critical > 0 && info >= critical) ||
         (warning > 0 && info >= warning)) {
        savedSetting.Info = disableSetting;
      }
    }

    /// <summary>
    /// A key present with a null value means delete. Otherwise -2 in a field keeps the stored
    /// value; for example, stored 60/80/100 with specified -2/90/-2 gives 60/90/100. When nothing
    /// is stored, the specified object is returned unchanged, -2 included.
    /// </summary>
    private static ResourceSummaryThreshold MergeSetting(ResourceType type,
      Dictionary<ResourceType, ResourceSummaryThreshold> currentSettings,
      Dictionary<ResourceType, ResourceSummaryThreshold> specifiedSettings) {

      // 削除指定
      if (specifiedSettings.ContainsKey(type) &&
          specifiedSettings[type] == null) {
        return null;
      }

      ResourceSummaryThreshold current = currentSettings.ContainsKey(type) ? currentSettings[type] : null;
      ResourceSummaryThreshold specified = specifiedSettings.ContainsKey(type) ? specifiedSettings[type] : null;

      if (current == null) {
        return specified;
      }
      if (specified == null) {
        return current;
      }

      return new ResourceSummaryThreshold() {
        Info = specified.Info != keepSetting ? specified.Info : current.Info,
        Warning = specified.Warning != keepSetting ? specified.Warning : current.Warning,
        Critical = specified.Critical != keepSetting ? specified.Critical : current.Critical,
      };
    }

    /// <summary>
    /// Any remaining negative value, such as -1 (use default) or -2 (keep), takes the registry
    /// default for that level.
    /// </summary>
    private static void ApplyDefaultThreshold(ResourceSummaryThreshold defThreshold, ResourceSummaryThreshold target) {
      if (target.Info < 0) {
        target.Info = defThreshold.Info;
      }
      if (target.Warning < 0) {
        target.Warning = defThreshold.Warning;
      }
      if (target.Critical < 0) {
        target.Critical = defThreshold.Critical;
      }
    }

    /// <summary>
    /// Each entry is range-checked first and then order-checked. A value above the maximum is
    /// logged and rejected, and a value below -2 is rejected. In the relation error, non-positive
    /// values are shown as "-".
    /// </summary>
    private static void ValidateMergedSettings(Dictionary<ResourceType, ResourceSummaryThreshold> settings) {
      if (settings == null) {
        // 削除指定
        return;
      }

      foreach (ResourceType type in settings.Keys) {
        ResourceSummaryThreshold threshold = settings[type];
        if (threshold == null) {
          // 無効値指定は検査対象外
          continue;
        }

        int[] values = new int[] {
          threshold.Info, threshold.Warning, threshold.Critical,
        };
        foreach (int v in values) {
          if (v > maxThreshold) {
            LogSetting(MonitorLogger.Info, "invalid settings (out of range)", true, settings);
            throw new ArgumentException(Resource.MonitorSetting_OutOfRange);
          }
          if (v < minThreshold) {
            throw new ArgumentException(String.Format(Resource.MonitorSetting_InvalidValue, v));
          }
        }
        if (IsSafeRelation(values) == false) {
          var strings = new List<string>();
          Array.ForEach(values, v => strings.Add(v > 0 ? v.ToString() : "-"));
          throw new ArgumentException(String.Format(Resource.MonitorSetting_InvalidRelation,
            ConvertTypeString(type), String.Join(",", strings)));
        }
      }
    }

    /// <summary>
    /// An empty dictionary removes the key instead of storing a serialized empty dictionary, so
    /// GetBaseThresholds later returns a fresh empty dictionary.
    /// </summary>
    private static void SetThresholdToModel(ResourcePoolCompound pool, Dictionary<ResourceType, ResourceSummaryThreshold> settings) {
      if (settings.Count > 0) {
        string json = ToJson(settings);
        pool.ExtendedParameters[keyThresholdParameter] = json;
      }
      else {
        pool.ExtendedParameters.Remove(keyThresholdParameter);
      }
    }

    /// <summary>
    /// Each positive value must be below every later positive value, and non-positive values are
    /// skipped both as lower bounds and as compared values. The loop stops once one value remains.
    /// For example, 60,0,100 is safe and 90,0,80 is not.
    /// </summary>
    private static bool IsSafeRelation(params int[] values) {
      Queue<int> queue = new Queue<int>(values);
      bool safe = true;

      while (true) {
        int lowLimit = queue.Dequeue();

        if (lowLimit > 0) {
          safe = queue.All(v => { return (v > lowLimit) || (v <= 0); });
        }
        if (!safe || queue.Count <= 1) { break; }
      }
      return safe;
    }

    public static void LogSetting(MonitorLogger logger, string header, Dictionary<ResourceType, ResourceSummaryThreshold> setting) {
      LogSetting(logger, header, false, setting);
    }

    /// <summary>
    /// settingMode marks save-time logging, in which an empty dictionary or a null entry is shown
    /// as a deletion.
    /// </summary>
    private static void LogSetting(MonitorLogger logger, string header, bool settingMode, Dictionary<ResourceType, ResourceSummaryThreshold> setting) {
      logger.Log(header);
      if (setting == null) {
        logger.Log("\tsetting -> empty");
        return;
      }
      if (settingMode && setting.Count == 0) {
        logger.Log("\t<delete>");
        return;
      }
      foreach (var type in setting.Keys) {
        var threshold = setting[type];
        if (threshold == null) {
          String delete = settingMode ? "<delete>" : "<empty?>";
          logger.Log("\ttype:{0} threshold={1}", type, delete);
          continue;
        }
        logger.Log("\ttype:{0} threshold={1},{2},{3}",
          type, threshold.Info, threshold.Warning, threshold.Critical);
      }
    }

    /// <summary>
    /// A null pool gives null, which callers treat as pool not found. A missing key or JSON that
    /// cannot be parsed gives an empty dictionary, so such a stored value reads the same as having
    /// no setting.
    /// </summary>
    internal static Dictionary<ResourceType, ResourceSummaryThreshold> GetBaseThresholds(ResourcePoolCompound pool) {
      if (pool == null) {
        return null;
      }
      if (pool.ExtendedParameters.ContainsKey(keyThresholdParameter) == false) {
        return new Dictionary<ResourceType, ResourceSummaryThreshold>();
      }
      String json = pool.ExtendedParameters[keyThresholdParameter];
      var settings = FromJson<Dictionary<ResourceType, ResourceSummaryThreshold>>(json);
      if (settings == null) {
        return new Dictionary<ResourceType, ResourceSummaryThreshold>();
      }
      return settings;
    }

    private static string ConvertTypeString(ResourceType type) {
      switch (type) {
      case ResourceType.Cpu:
        return "CPU";
      case ResourceType.VCpu:
        return "vCPU";
      case ResourceType.LogicalDisk:
        return "Storage";
      case ResourceType.ComputerSystem:
        return "VM";
      }
      // LogicalPool, Memory and other types fall back to the enum name.
      return type.ToString();
    }

    #region for serialize
    /// <summary>
    /// Writes with DataContractJsonSerializer into a MemoryStream, rewinds it and reads it back as
    /// text. A serialization failure is logged and returns null.
    /// </summary>
    private static string ToJson<T>(T input) {
      if (input == null) {
        return null;
      }

      MemoryStream ms = new MemoryStream();
      var serializer = new DataContractJsonSerializer(typeof(T));
      try {
        serializer.WriteObject(ms, input);
      }
      catch (SerializationException e) {
        MonitorLogger.Warning.Log("convert to json : failed.");
        MonitorLogger.Trace.Log(e.ToString());
        return null;
      }
      ms.Position = 0;
      TextReader r = new StreamReader(ms);
      return r.ReadToEnd();
    }

    private static T FromJson<T>(string json) {
      // The string is turned into UTF-16 bytes for the serializer. A failure is logged and returns
      // default(T), which is null for the dictionary and becomes an empty dictionary in
      // GetBaseThresholds.
      MemoryStream ms = new MemoryStream(System.Text.Encoding.Unicode.GetBytes(json));
      var serializer = new DataContractJsonSerializer(typeof(T));
      try {
        return (T)serializer.ReadObject(ms);
      }
      catch (SerializationException e) {
        MonitorLogger.Warning.Log("convert from json : failed.");
        MonitorLogger.Trace.Log(e.ToString());
        return default(T);
      }
    }
    #endregion
  }
}
