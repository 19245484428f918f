/*
 * Marks which of a machine's recorded OS service settings must be waited for at startup, based on
 * the service names in the machine's host profile. Invoke collects those names and enumerates the
 * machine's settings in one transaction, locking each setting with a Reserve lock. It reloads and
 * updates every setting, setting the flag true only when a profile name matches the setting's name
 * or display name, then commits and unlocks. Profile names that match no recorded setting are
 * reported together as one warning. A null machine or a missing host profile ends the part without
 * changes.
 */
namespace ZenvoNor.ActionSequence.Parts
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Resource = ZenvoNor.ActionSequence.Resource;
  using Machine = ZenvoNor.Model.Machine;
  using OsServiceSetting = ZenvoNor.Model.OsServiceSetting;
  using Dao = ZenvoNor.ConfigurationManagement.Dao;
  using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb;
  using Transaction = ZenvoNor.ConfigurationManagement.Transaction;
  using CustomProfile = ZenvoNor.Model.CustomProfile;
  using AccountProfile = ZenvoNor.Model.AccountProfile;
  using CustomizationIdentity = ZenvoNor.CustomizationIdentity;
  using ConnectType = ZenvoNor.ConnectType;
  using LockAction = ASLockManager.LockAction;
  using OsServiceProfile = ZenvoNor.Model.OsServiceProfile;

  /// <summary>
  /// OSのサービス情報を更新するパーツです。
  /// </summary>
  public class UpdateOsServiceSetting : PartBase
  {
    /// <summary>
    /// 物理サーバ
    /// Key of machine.
    /// </summary>
    public const string MACHINE = "machine";

    private Machine Machine
    {
      get { return this.PartsParams[MACHINE] as Machine; }
    }

    /// <summary>
    /// UpdateOsServiceSettingパーツを呼び出すためのコンストラクタです。
    /// </summary>
    public UpdateOsServiceSetting()
    {
      this.PartsDescription = Resource.UpdateOsServiceSetting_PartsDescription;

      this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Machine)));

      this.PartsParamsDescription.Add(MACHINE, new ParamsDescription(Resource.UpdateOsServiceSetting_ParamDescription_Machine));
    }

    /// <summary>
    /// 作業を実行します。
    /// </summary>
    public override void Invoke()
    {
      if(Machine == null)
      {
        return;
      }

      CustomProfile hostProfile = VMOperationUtil.GetHostProfile(Machine);
      if(hostProfile == null)
      {
        return;
      }

      string[] serviceNameList = hostProfile.OsServiceProfiles.Select(s => s.Name).ToArray();

      using(Transaction trans = Cmdb.Default.GetTransaction())
      {
        Dao.OsServiceSetting dao = trans.GetDao<Dao.OsServiceSetting>();
        OsServiceSetting[] services = dao.EnumerateByMachineId(Machine.Identifier).ToArray();

        foreach(var service in services)
        {
          // Every setting found becomes a lock target before Lock runs, including those whose flag
          // will end up false.
          this.LockTarget.AddLockTargetId(service.Identifier, LockAction.Reserve, true);
        }

        this.Lock();
        try
        {
          foreach(var service in services)
          {
            // Reload runs after Lock, so it acts on each setting while the lock is held.
            dao.Reload(service);
            // For example, the profile name "svcA" matches a setting whose Name or DisplayName is
            // exactly "svcA", and the comparison is case-sensitive.
            if(Array.Exists(serviceNameList, n => this.IsSame(n, service)))
            {
              service.WaitForStartup = true;
            }
            else
            {
              service.WaitForStartup = false;
            }
            // Every setting is written, so a setting no longer named in the profile has its flag
            // reset to false.
            dao.Update(service);
          }
          trans.Commit();
        }
        finally
        {
          this.Unlock();
        }

        // 設定完了されていないサービス名を出力
        string[] noFoundServiceNameList = serviceNameList.Where(n => services.All(s => !this.IsSame(n, s))).ToArray();
        if(noFoundServiceNameList.Length != 0)
        {
          string serviceName = string.Join(", ", noFoundServiceNameList);
          this.StatusDescriptionWithLevel(this, new MessageEventArgs(
            string.Format(Resource.UpdateOsServiceSetting_NotFound_OsService, Machine.Name, serviceName), EventHistoryLevel.Warning, this.Progress));
        }
      }
    }

    /// <summary>
    /// 設定済みのサービスと検査する文字列が一致しているかを判定します。
    ///一致していればtrueを、一致していない場合はfalseを返します。
    /// </summary>
    /// <remarks>
    ///  
    /// 返り値の意味は下記のとおりです。
    /// true: 検査する文字列が、設定済みのサービスと一致している
    /// false: 検査する文字列が、設定済みのサービスと一致しない
    /// 引数の確認は呼び出し側で行ってください。
    /// 
    ///  Determine whether a string that you examine to settings already in service.
    ///  If you match will return true, if they do not match, it returns false.
    /// </remarks>
    /// <param name="name">検査する文字列 / Inspection string</param>
    /// <param name="service">設定済みのサービス / Service already configured</param>
    /// <returns>一致していればtrue、一致していない場合はfalse / true if they match, otherwise false</returns>
    private bool IsSame(string name, OsServiceSetting service)
    {
      // Uses exact, case-sensitive string equality against either the name or the display name.
      return name == service.Name || name == service.DisplayName;
    }
  }
}
