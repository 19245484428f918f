/*
 * Forwards monitoring-profile, machine-profile (model), host (common) profile, service-profile and
 * virtual-machine-format requests from the web console to the service behind WcfClient. The
 * methods keep no state between calls and can be called in any order. Each call is a single
 * service round trip. Arguments go out unchanged and results come back unchanged, including null
 * or empty results. A service FaultException reaches callers as TALTANORException, so console code
 * handles one exception type for service faults.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor;
using WebConsole.Web;

/// <summary>
/// PROFILEマネージャ
/// </summary>
public class ProfileManager : WebConsole.Business.AbstractManager, IProfileManager
{
    #region MonitoringのPROFILE設定関連

    /// <summary>
    /// 監視プロファイルを作成します。
    /// </summary>
    /// <param name="profile">監視プロファイル情報</param>
    /// <returns>作成された監視プロファイル情報</returns>
    public MonitoringProfile CreateMonitoringProfile(MonitoringProfile profile)
    {
        // Every method in this class only passes the call to the WCF client and converts a
        // FaultException to TALTANORException; other exceptions pass through.
        try
        {
            // The caller gets the profile the service returns, not the argument it passed. No
            // fields are copied between the two here, so any values the service fills in exist
            // only on the returned object.
            return WcfClient.CreateMonitoringProfile(profile);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            // The caught fault is passed to the TALTANORException constructor rather than
            // rethrown. Callers therefore catch TALTANORException here and never see the raw
            // FaultException.
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 参照用監視プロファイルの一覧を取得します。
    /// </summary>
    /// <returns>参照用監視プロファイルの一覧</returns>
    public MonitoringProfile[] EnumerateReferenceMonitoringProfile()
    {
        try
        {
            // No filter is sent. The array is whatever the service returns and is not checked for
            // null or emptiness before it reaches the caller.
            return WcfClient.EnumerateReferenceMonitoringProfile();
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    ///  被管理OS、インスタンスに紐付く監視プロファイルを取得します。
    /// </summary>
    /// <param name="targetId">被管理OS、インスタンスの識別子</param>
    /// <param name="targetType">被管理OS、インスタンス　いずれの種別</param>
    /// <returns>監視プロファイルの一覧</returns>
    public MonitoringProfile[] EnumerateAvailableMonitoringProfile(Guid targetId, ElementType targetType)
    {
        try
        {
            // This method takes its arguments as (targetId, targetType), while GetHostProfile and
            // SetHostProfile take (type, targetId). Keep each call's order intact when editing,
            // because only the parameter types tell the two orders apart.
            return WcfClient.EnumerateAvailableMonitoringProfile(targetId, targetType);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 監視プロファイルを更新します。
    /// </summary>
    /// <param name="profile">監視プロファイル情報</param>
    /// <returns>監視プロファイル情報</returns>
    public MonitoringProfile UpdateMonitoringProfile(MonitoringProfile profile)
    {
        try
        {
            // As with creation, the returned profile is the service's version and may differ from
            // the one passed in.
            return WcfClient.UpdateMonitoringProfile(profile);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// プロファイルの種別とプロファイル識別子のDictionary情報を取得します。
    /// </summary>
    /// <returns>プロファイルの種別とプロファイル識別子のDictionary情報</returns>
    public Dictionary<String, int> EnumerateMonitoringSettingNames()
    {
        try
        {
            // The dictionary maps names to int values exactly as the service supplies them.
            // Nothing is cached, so each call fetches the mapping again.
            return WcfClient.EnumerateMonitoringSettingNames();
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 監視間隔の一覧を取得するAPI
    /// </summary>
    /// <returns>監視間隔一覧</returns>

    public Dictionary<String, int> EnumerateMonitoringInterval()
    {
        try
        {
            // This is fetched fresh on every call, just like EnumerateMonitoringSettingNames.
            // Callers that need the interval list repeatedly should hold on to the result
            // themselves.
            return WcfClient.EnumerateMonitoringInterval();
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 監視プロファイルを取得します。
    /// </summary>
    /// <param name="monitorProfileId">監視プロファイルの識別子</param>
    /// <returns>監視プロファイル</returns>
    public MonitoringProfile GetMonitoringProfileById(Guid monitorProfileId)
    {
        try
        {
            // The public name and the service operation differ: a lookup by id goes to
            // QueryMonitoringProfile.
            return WcfClient.QueryMonitoringProfile(monitorProfileId);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 監視プロファイルをコピーする
    /// </summary>
    /// <param name="profileIds">プロファイル識別子の配列</param>
    public void CopyMonitorProfile(Guid[] profileIds)
    {
        // The public method is CopyMonitorProfile but the service operation is
        // CopyMonitoringProfile. Nothing is returned, so any profiles the copy produces have to be
        // read back with a separate enumeration call.
        try
        {
            //プロファイル識別子の配列から監視プロファイルをコピーする
            WcfClient.CopyMonitoringProfile(profileIds);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    #endregion

    #region 資源のプロファイル

    /// <summary>
    /// プロビジョニング モデル プロファイルを一覧します。
    /// </summary>
    /// <returns>プロビジョニング モデル プロファイルの配列</returns>
    public MachineProfileSetting[] EnumerateReferenceMachineProfile()
    {
        try
        {
            // This form sends no target. EnumerateReferenceMachineProfileByTargetId below is the
            // variant scoped to a resource group or gateway.
            return WcfClient.EnumerateReferenceMachineProfile();
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 参照できるプロビジョニング モデル プロファイルを一覧します。
    /// </summary>
    /// <param name="targetId">資源グループ, Gateway等の識別子</param>
    /// <returns>プロビジョニング モデル プロファイルの配列</returns>
    public MachineProfileSetting[] EnumerateReferenceMachineProfileByTargetId(ElementType type, Guid targetId)
    {
        try
        {
            // The argument order here is (type, targetId). EnumerateReferenceHostProfile uses the
            // reverse order for the same two values.
            return WcfClient.EnumerateReferenceMachineProfileByTargetId(type, targetId);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// プロビジョニング モデル プロファイルを一覧します。
    /// </summary>
    /// <returns>プロビジョニング モデル プロファイルの配列</returns>
    public MachineProfile[] EnumerateNamedMachineProfile()
    {
        try
        {
            // This returns MachineProfile items, whereas the two reference enumerations above
            // return MachineProfileSetting items.
            return WcfClient.EnumerateNamedMachineProfile();
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 共通プロファイル（参照用）を一覧します。
    /// </summary>
    /// <param name="type">リソースの種別</param>
    /// <param name="targetId">リソースID</param>
    /// <returns>共通プロファイル情報</returns>
    public CustomProfile GetHostProfile(ElementType type, Guid targetId)
    {
        try
        {
            // A single CustomProfile comes back for the given type and target. It is passed
            // through even if the service returns null.
            return WcfClient.GetHostProfile(type, targetId);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// モデルに紐づく共通プロファイル（参照用）を取得します。
    /// </summary>
    /// <param name="targetId">資源グループ, Gateway等の識別子</param>
    /// <param name="modelId">モデル識別子</param>
    /// <returns>共通プロファイル情報</returns>
    public CustomProfile GetHostProfileByModel(Guid targetId, Guid modelId)
    {
        try
        {
            // Both arguments are Guids, so swapping targetId and modelId still compiles. Only the
            // parameter order keeps them apart.
            return WcfClient.GetHostProfileByModel(targetId, modelId);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 共通プロファイルを更新します。
    /// </summary>
    /// <param name="type">リソースタイプ</param>
    /// <param name="targetId">リソース識別子</param>
    /// <param name="hostProfile">共通プロファイル情報</param>
    /// <param name="updatePasswords">パスワード情報更新フラグ 更新する場合true。</param>
    /// <returns>バリデート済み、共通プロファイル情報</returns>
    public CustomProfile SetHostProfile(ElementType type, Guid targetId, CustomProfile hostProfile, Dictionary<String, Boolean> updatePasswords)
    {
        try
        {
            // updatePasswords is forwarded without its keys being read here. The returned profile
            // is the service's validated copy, and the caller should use it instead of
            // hostProfile.
            return WcfClient.SetHostProfile(type, targetId, hostProfile, updatePasswords);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 共通プロファイルを一覧します。
    /// </summary>
    /// <returns>共通プロファイル情報の配列</returns>
    public CustomProfile[] EnumerateHostProfile()
    {
        try
        {
            // There is no target or filter. The whole list comes from the service on every call.
            return WcfClient.EnumerateHostProfile();
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// モデルを削除します。
    /// </summary>
    /// <param name="profileIdentifiers">削除するモデル識別子リスト</param>
    public void DeleteNamedMachineProfile(Guid[] profileIdentifiers)
    {
        try
        {
            // All identifiers go to the service in one call. On a fault this method reports
            // nothing about which identifiers, if any, were already handled.
            WcfClient.DeleteNamedMachineProfile(profileIdentifiers);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// プール情報を走査し、稼働率最小のラック内容を取得します
    /// </summary>
    /// <returns>ラック内容情報</returns>
    public ServerGroup[] EnumerateResourceAvailableGroup()
    {
        try
        {
            // The method takes no arguments. Choosing the group to return is done entirely by the
            // service.
            return WcfClient.EnumerateResourceAvailableGroup();
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// モデルを取得します。
    /// </summary>
    /// <param name="profileId">モデルの識別子</param>
    /// <returns>モデル情報</returns>
    public MachineProfile GetNamedMachineProfileById(Guid profileId)
    {
        try
        {
            // A lookup by model id, passed through unchanged, including a null result.
            return WcfClient.GetNamedMachineProfileById(profileId);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// マシンプロファイルを新規作成します。
    /// </summary>
    /// <param name="machineProfile">新規作成するのに必要な情報が範囲されたオブジェクト</param>
    public void CreateNamedMachineProfile(MachineProfile machineProfile)
    {
        try
        {
            // Nothing comes back from creation. A caller that needs the stored model must read it
            // again, for example through GetNamedMachineProfileById.
            WcfClient.CreateNamedMachineProfile(machineProfile);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// モデルを更新します。
    /// </summary>
    /// <param name="machineProfile">更新するモデル情報</param>
    public void UpdateNamedMachineProfile(MachineProfile machineProfile)
    {
        try
        {
            // The whole model object is sent, and no result is returned.
            WcfClient.UpdateNamedMachineProfile(machineProfile);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 共通プロファイルを削除します。
    /// </summary>
    /// <param name="profileIdentifiers">削除するモデル識別子リスト</param>
    public void DeleteHostProfile(Guid[] profileIdentifiers)
    {
        try
        {
            // The array is handed over in one call, with the same all-or-fault behaviour as the
            // other delete methods.
            WcfClient.DeleteHostProfile(profileIdentifiers);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 監視プロファイルを削除します。
    /// </summary>
    /// <param name="profileIdentifiers">削除するプロファイル識別子リスト</param>
    public void DeleteMonitoringProfile(Guid[] profileIdentifiers)
    {
        try
        {
            // Monitoring profiles are deleted as a batch, mirroring DeleteHostProfile and
            // DeleteNamedMachineProfile.
            WcfClient.DeleteMonitoringProfile(profileIdentifiers);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 共通プロファイルを作成します。
    /// </summary>
    /// <param name="profile">共通プロファイルの出力</param>
    /// <param name="updatePasswords">パスワードフラグ</param>
    /// <returns>バリデート済み、共通プロファイル情報</returns>
    public CustomProfile CreateHostProfile(CustomProfile profile, Dictionary<String, Boolean> updatePasswords)
    {
        try
        {
            // This is like SetHostProfile but without a type and target. The profile and password
            // flags alone go to the service, and the validated copy comes back.
            return WcfClient.CreateHostProfile(profile, updatePasswords);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 共通プロファイルを更新します。
    /// </summary>
    /// <param name="profile">共通プロファイルの出力</param>
    /// <param name="updatePasswords">パスワード情報更新フラグ 更新する場合true。</param>
    /// <returns>バリデート済み、共通プロファイル情報</returns>
    public CustomProfile UpdateHostProfile(CustomProfile profile, Dictionary<String, Boolean> updatePasswords)
    {
        try
        {
            // This has the same signature and return contract as CreateHostProfile. Only the
            // service operation differs.
            return WcfClient.UpdateHostProfile(profile, updatePasswords);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 論理マシンプロファイルを取得します。
    /// </summary>
    /// <param name="serverDefinitionId">サーバ定義の識別子</param>
    /// <returns>論理マシンプロファイル情報</returns>
    public MachineProfile GetLogicalMachineProfile(Guid serverDefinitionId)
    {
        try
        {
            // The key is a server definition identifier, not a machine or model identifier.
            return WcfClient.GetLogicalMachineProfile(serverDefinitionId);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 論理マシンプロファイルを更新します。
    /// </summary>
    /// <param name="serverDefinitionId">サーバ定義の識別子</param>
    /// <param name="machineProfile">マシンプロファイル情報</param>
    public void UpdateLogicalMachineProfile(Guid serverDefinitionId, MachineProfile machineProfile)
    {
        try
        {
            // Both the server definition id and the profile are forwarded, and nothing is
            // returned.
            WcfClient.UpdateLogicalMachineProfile(serverDefinitionId, machineProfile);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 提供システム情報ファイル一覧を取得します。
    /// </summary>
    /// <param name="type">登録が紐づくリソース種別</param>
    /// <param name="targetId">登録が紐づくリソースの識別子</param>
    /// <returns>ファイル一覧</returns>
    public string[] EnumerateSysPrepFilePath(ElementType type, Guid targetId)
    {
        try
        {
            // The paths are returned as plain strings from the service. No checks on them happen
            // here.
            return WcfClient.EnumerateSysPrepFilePath(type, targetId);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// 使用できる共通プロファイルの一覧を取得する。
    /// </summary>
    /// <param name="targetId">対象のグループID、または資源グループ、Gateway等の識別子</param>
    /// <param name="type">対象がどの区分か</param>
    /// <returns>使用できる共通プロファイルの一覧</returns>
    public CustomProfile[] EnumerateReferenceHostProfile(Guid targetId, ElementType type)
    {
        try
        {
            // The argument order is (targetId, type), the reverse of GetHostProfile,
            // SetHostProfile and EnumerateSysPrepFilePath.
            return WcfClient.EnumerateReferenceHostProfile(targetId, type);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// サービスプロファイルを取得する。
    /// </summary>
    /// <param name="host">対象ホスト情報</param>
    /// <returns>サービスプロファイル</returns>
    public ServiceProfile GetServiceProfile(ServerDefinition host)
    {
        try
        {
            // The entire ServerDefinition object is sent, not just an identifier.
            return WcfClient.GetServiceProfile(host);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// サービスプロファイルを更新する。
    /// </summary>
    /// <param name="serviceProfile">サービスプロファイル</param>
    public void UpdateServiceProfile(ServiceProfile serviceProfile)
    {
        try
        {
            // The update result is not returned to the caller.
            WcfClient.UpdateServiceProfile(serviceProfile);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// サービスプロファイルを新規作成する。
    /// </summary>
    /// <param name="profile">サービスプロファイル</param>
    public void CreateServiceProfile(ServiceProfile profile)
    {
        try
        {
            // Creation likewise returns nothing to the caller.
            WcfClient.CreateServiceProfile(profile);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }


    /// <summary>
    /// 使用できる、プロビジョニングモデル情報の配列を取得する。
    /// </summary>
    /// <param name="groupId"></param>
    /// <returns></returns>
    public MachineProfile[] EnumerateAvailableMachineProfile(Guid groupId)
    {
        try
        {
            // Only the group identifier is sent. Which models count as available is decided by the
            // service.
            return WcfClient.EnumerateAvailableMachineProfile(groupId);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// ファイルからプロビジョニング情報を取得する。
    /// </summary>
    /// <param name="fileContents">取り込むファイルのコンテンツ",</param>
    /// <param name="format">格納形式のフラグ</param>
    /// <returns></returns>
    public MachineProfile ConvertToMachineProfileFromFile(FileContents[] fileContents, FileExtensionType format)
    {
        try
        {
            // The file contents and the format flag go to the service unchanged. No parsing
            // happens locally.
            return WcfClient.ConvertToMachineProfileFromFile(fileContents, format);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }
    /// <summary>
    /// 仮想マシンに割当可能なリストを取得する。
    /// </summary>
    /// <param name="machineIdentifier">マシン識別子</param>
    /// <returns>仮想化IOフォーマット情報</returns>
    public VirtualMachineFormat[] GetVirtualMachineForamt(Guid machineIdentifier)
    {
        try
        {
            // This overload maps to GetVirtualMachineFormatByMachineId. The overload below maps to
            // GetVirtualMachineFormatByGroup, so the argument types choose the service operation.
            return WcfClient.GetVirtualMachineFormatByMachineId(machineIdentifier);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// グループ属性、リソースプールボリューム設定から仮想化IOを取得する。
    /// </summary>
    /// <param name="vmModel">グループ属性</param>
    /// <param name="resourcePoolId">リソースプールボリューム設定</param>
    /// <returns>仮想化IOフォーマット情報</returns>
    public VirtualMachineFormat[] GetVirtualMachineForamt(ServerGroup vmModel, Guid resourcePoolId)
    {
        try
        {
            // The group and resource pool id are forwarded together to the group-based format
            // lookup.
            return WcfClient.GetVirtualMachineFormatByGroup(vmModel, resourcePoolId);
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }

    /// <summary>
    /// ストレージ監視プロファイルを取得する。
    /// </summary>
    /// <returns>iStorage監視プロファイル</returns>
    public MonitoringProfile GetiStorageMonitoringProfile()
    {
        try
        {
            // There are no parameters. The service alone decides which profile is returned.
            return WcfClient.GetiStorageMonitoringProfile();
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }
   
    /// <summary>
    /// 資源プール監視プロファイルを取得する。
    /// </summary>
    /// <returns>資源プール監視プロファイル</returns>
    public MonitoringProfile GetResourcePoolMonitoringProfile()
    {
        try
        {
            // This is the parameterless counterpart for the resource pool monitoring profile.
            return WcfClient.GetResourcePoolMonitoringProfile();
        }
        catch (System.ServiceModel.FaultException ex)
        {
            throw new WebConsole.Web.Util.TALTANORException(ex);
        }
    }
    #endregion
}
