/*
 * Registers the host's controller local account as a service-processor account on a machine by
 * calling the CreateMachineAccount part. Invoke does nothing when the success parameter is already
 * true, the machine is null, the machine has no host profile, or that profile has no account that
 * LocalAccount.IsController accepts. A successful call sets the success return value to true. A
 * failure is logged as a warning and, only when the last parameter is true, is also reported in
 * the status history.
 */
namespace ZenvoNor.ActionSequence.Parts
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Model = ZenvoNor.Model;
  using CustomizationIdentity = ZenvoNor.CustomizationIdentity;

  /// <summary>
  /// UpdateOsAuthAccountパーツを操作するクラスです。
  /// </summary>
  public class UpdateOsAuthAccount : PartBase
  {
    /// <summary>
    /// 物理サーバー情報
    /// </summary>
    public const string MACHINE = "machine";

    /// <summary>
    /// Parameter key for a flag that, when true, also makes a failure appear as a warning in the
    /// status history.
    /// </summary>
    public const string LAST = "last";

    /// <summary>
    /// Parameter key that is read as input to skip the work and is written back as a return value
    /// after a successful account creation.
    /// </summary>
    public const string SUCCESS = "success";

    private Model.Machine Machine
    {
      get
      {
        return this.PartsParams[MACHINE] as Model.Machine;
      }
    }

    private bool Last
    {
      get
      { return (bool)this.PartsParams[LAST]; }
    }

    private bool Success
    {
      get { return (bool)this.PartsParams[SUCCESS]; }
    }


    /// <summary>
    ///  MachineAccountパーツを呼び出すためのコンストラクタです。
    ///  A constructor to invoke the MachineAccount part
    /// </summary>
    public UpdateOsAuthAccount()
    {
      this.PartsDescription = Resource.UpdateOsAuthAccount_PartsDescription;

      this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Model.Machine)));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(LAST, typeof(bool)));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(SUCCESS, typeof(bool)));

      this.PartsParamsDescription.Add(MACHINE, new ParamsDescription(Resource.UpdateOsAuthAccount_ParamDescription_Machine));

    }

    /// <summary>
    ///  Invokeを呼び出して、このパーツの処理を実行します。
    ///  Call the Invoke to perform the processing of this part
    /// </summary>
    public override void Invoke()
    {
      if (this.Success)
      {
        return;
      }

      if (this.Machine == null)
      {
        return;
      }

      Model.CustomProfile hostProfile = VMOperationUtil.GetHostProfile(this.Machine);
      if (hostProfile == null)
      {
        return;
      }

      // The first account profile accepted by LocalAccount.IsController is used, and any later
      // matches are ignored.
      Model.AccountProfile profile = hostProfile.AccountProfiles.FirstOrDefault(
        a => CustomizationIdentity.LocalAccount.IsController(a));
      if (profile == null)
      {
        return;
      }

      this.CallCreateMachineAccount(this.Machine, profile);
    }

    /// <summary>
    ///  CreateMachineAccountパーツを実行します。
    /// </summary>
    /// <param name="machine">物理サーバー情報 / The physical server information operation.</param>
    /// <param name="profile">アカウント情報 / The account information</param>
    private void CallCreateMachineAccount(Model.Machine machine, Model.AccountProfile profile)
    {
      // The account takes the profile's name and password, is enabled, and connects as Admin by IP
      // address rather than by host name.
      Model.MachineAccount machineAccount = new Model.MachineAccount()
      {
        Enable = true,
        Hostname = null,
        HostnameType = HostnameType.IPAddress,
        Password = profile.Password,
        Type = ConnectType.Admin,
        UrlAccess = false,
        UserName = profile.Name,
      };

      Model.Protocol protocol = new Model.Protocol(AccountProtocolType.ServiceProcessor);

      var args = new System.Collections.Generic.Dictionary<string, object>();
      args["Account"] = machineAccount;
      args["IsForce"] = false;
      // Existing accounts may be overwritten, but IsForce stays false.
      args["IsOverWrite"] = true;
      args["Machine"] = machine;
      args["Protocols"] = new Model.Protocol[] { protocol };
      args["TargetRange"] = TargetRange.Registed;
              
      try
      {
        this.CallPart<CreateMachineAccount>(args, false);
        // This is set only after CallPart returns, so a thrown exception leaves the success value
        // untouched.
        this.SetReturnValue(SUCCESS, true);
      }
      catch (Exception ex)
      {
        // The exception is not rethrown, so this part completes even when account creation fails.
        this.Logger(DLevel.Warning, "{0}", ex.Message);
        // 最終実行の場合は警告にて事象ログに出力する
        if (this.Last)
        {
          this.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(ex.Message), EventHistoryLevel.Warning, this.Progress));      
        }
      }
    }
    
  }
}
