/*
 * Reads and writes OS customization profiles by combining per-part data-access objects, all taken
 * from one shared Transaction. A profile is an OsCustomSetting record plus child parts linked to
 * it through ParentId: OS customization, organization, network definitions, first-logon commands,
 * service profiles and account profiles. For a server, group or scenario, the private GetProfile
 * overloads are called in priority order against one accumulating Model.CustomProfile. Each part
 * is filled only while it is still empty, so the first source that has the part wins, and that
 * part is labelled with a ProfileSource and a source name. After the merge, data belonging to the
 * host is layered on top: its registered password, product key, host name and stored IP addresses.
 * Each SqlException from the database is rethrown as a DataAccessException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace ZenvoNor.ConfigurationManagement.Dao {
  [HasAdapter(false)]
  public class CustomProfile {
    /// <summary>
    /// Transaction passed to the internal constructor. Every DAO used here, including further
    /// CustomProfile DAOs, is fetched from it through GetDao, so all reads and writes of one
    /// instance go through the same Transaction object.
    /// </summary>
    private Transaction m_Session;

    /// <summary>
    /// Backing field for ExtendedParameterFlag. While it is false, ExtendedParameterDao yields null
    /// instead of fetching a DAO.
    /// </summary>
    protected Boolean m_ExtendedParameterFlag;

    /// <summary>
    /// トランザクションを取得します。
    /// </summary>
    private Transaction Session { get { return m_Session; } }

    /// <summary>
    /// Virtual, so a derived type can change how the flag is read or stored. ExtendedParameterDao
    /// reads this property, not the field, so such a change also decides whether that DAO is handed
    /// out.
    /// </summary>
    public virtual Boolean ExtendedParameterFlag {
      get { return m_ExtendedParameterFlag; }
      set { m_ExtendedParameterFlag = value; }
    }

    /// <summary>
    /// Yields the ExtendedParameter DAO from the same transaction only when the flag is true.
    /// Callers must handle a null result.
    /// </summary>
    public ExtendedParameter ExtendedParameterDao {
      get {
        if (!ExtendedParameterFlag) return null;
        return Session.GetDao<ExtendedParameter> ();
      }
    }


    /// <summary>
    /// Stores the given transaction for use by every method. The constructor does not check it, so
    /// a null session only fails at the first GetDao call.
    /// </summary>
    internal CustomProfile(Transaction session) {
      m_Session = session;
    }

    /// <summary>
    /// Deletes only the profile's OsCustomSetting record through its DAO and does not touch the
    /// child parts itself. The model and model.OsCustomSetting are both passed to
    /// ThrowNullException before any database work is done.
    /// </summary>
    public void Delete(Model.CustomProfile model) {
      //IN:null
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
      //IN:prop={OsCustomSetting}
      Utility.ThrowNullException(Utility.GetMethodName(), model.OsCustomSetting, "model.OsCustomDefinition");
      // Only SqlException is translated. Any other exception from the DAO calls passes through
      // unchanged.
      try {
        OsCustomSetting dao = Session.GetDao<OsCustomSetting> ();
        // プロファイル情報を削除する処理
        if (model.Identifier != Guid.Empty) {
          // The delete is skipped when the profile identifier is Guid.Empty. A model that never
          // received an identifier therefore leads to no delete call and no error.
          dao.Delete (model.OsCustomSetting);
        }
      } catch (SqlException se) {
        // Wraps the SQL error with the method name, a resource message key, the original
        // exception, and the SQL error number and message. Every public and private method below
        // ends with the same handler.
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Inserts a new profile. The OsCustomSetting is written first, then each optional part,
    /// stamped with ParentId taken from model.OsCustomSetting.Identifier. A null part or a null
    /// collection is skipped, and an empty collection writes nothing. Every child gets the same
    /// parent identifier, so the setting's Identifier must hold its final value once its Create
    /// call returns.
    /// </summary>
    public void Create(Model.CustomProfile model) {
      //IN:null
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
      //IN:prop={OsCustomSetting}
      Utility.ThrowNullException(Utility.GetMethodName(), model.OsCustomSetting, "model.OsCustomSetting");
      try {
        // All DAOs used by this method come from the same Transaction object as the setting's DAO.
        OsCustomSetting osCustomSettingDao = Session.GetDao<OsCustomSetting> ();

        // プロファイル情報（存在チェック後、追加）
        osCustomSettingDao.Create (model.OsCustomSetting);

        // プロファイル情報（カスタマイズ情報）
        OsCustomDefinition osCustomDefinitionDao = Session.GetDao<OsCustomDefinition> ();
        if (model.OsCustomDefinition != null) {
          // ParentId is written onto the caller's own model objects, so after Create the passed
          // model carries the link to its setting.
          model.OsCustomDefinition.ParentId = model.OsCustomSetting.Identifier;
          osCustomDefinitionDao.Create (model.OsCustomDefinition);
        }
        // プロファイル情報（組織情報）
        OrganizedDefinition organizedDefinitionDao = Session.GetDao<OrganizedDefinition> ();
        if (model.OrganizedDefinition != null) {
          model.OrganizedDefinition.ParentId = model.OsCustomSetting.Identifier;
          organizedDefinitionDao.Create (model.OrganizedDefinition);
        }
        // プロファイル情報（ネットワークカスタマイズ情報）
        NetworkCustomDefinition networkCustomDefinitionDao = Session.GetDao<NetworkCustomDefinition> ();
        // A null collection skips the part entirely. Otherwise each element is stamped and
        // inserted one at a time, in enumeration order.
        if (model.NetworkCustomDefinitions != null) {
          foreach (Model.NetworkCustomDefinition networkCustomDefinition in model.NetworkCustomDefinitions) {
            networkCustomDefinition.ParentId = model.OsCustomSetting.Identifier;
            networkCustomDefinitionDao.Create (networkCustomDefinition);
          }
        }
        // オプション情報（最初のログオンコマンド）
        FirstLogonCommand firstLogonCommandsDao = Session.GetDao<FirstLogonCommand> ();
        if (model.FirstLogonCommands != null) {
          foreach (Model.FirstLogonCommand firstLogonCommand in model.FirstLogonCommands) {
            firstLogonCommand.ParentId = model.OsCustomSetting.Identifier;
            firstLogonCommandsDao.Create (firstLogonCommand);
          }
        }
        // オプション情報（サービスプロファイル情報）
        OsServiceProfile osServiceProfilesDao = Session.GetDao<OsServiceProfile> ();
        if (model.OsServiceProfiles != null) {
          foreach (Model.OsServiceProfile osServiceProfile in model.OsServiceProfiles) {
            osServiceProfile.ParentId = model.OsCustomSetting.Identifier;
            osServiceProfilesDao.Create (osServiceProfile);
          }
        }
        // オプション情報（ユーザーアカウント情報）
        AccountProfile accountProfilesDao = Session.GetDao<AccountProfile> ();
        if (model.AccountProfiles != null) {
          foreach (Model.AccountProfile accountProfile in model.AccountProfiles) {
            accountProfile.ParentId = model.OsCustomSetting.Identifier;
            accountProfilesDao.Create (accountProfile);
          }
        }
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Upserts a profile, but only when OsCustomSetting.NamedFlag is true. For any other profile
    /// the call returns without touching the database. Each record is looked up by its Identifier.
    /// A missing record is created, with ParentId set to the setting's Identifier. An existing
    /// record is updated as given and keeps whatever ParentId it carries. Records that are stored
    /// but absent from the model are neither removed nor changed.
    /// </summary>
    public void Update(Model.CustomProfile model) {
      //IN:null
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
      //IN:prop={OsCustomSetting}
      Utility.ThrowNullException(Utility.GetMethodName(), model.OsCustomSetting, "model.OsCustomSetting");
      try {
        if (model.OsCustomSetting.NamedFlag) {
          OsCustomSetting osCustomSettingDao = Session.GetDao<OsCustomSetting> ();

          // プロファイル情報
          if (osCustomSettingDao.Read(model.OsCustomSetting.Identifier) == null)
            osCustomSettingDao.Create (model.OsCustomSetting);
          else
            osCustomSettingDao.Update (model.OsCustomSetting);
            // プロファイル情報（カスタマイズ情報）
            OsCustomDefinition osCustomDefinitionDao = Session.GetDao<OsCustomDefinition> ();
          // OsCustomDefinition and OrganizedDefinition are optional here. The four collections
          // below are iterated directly and must be non-null; an empty collection writes nothing.
          if (model.OsCustomDefinition != null) {
            if (osCustomDefinitionDao.Read(model.OsCustomDefinition.Identifier) == null) {
              model.OsCustomDefinition.ParentId = model.OsCustomSetting.Identifier;
              osCustomDefinitionDao.Create (model.OsCustomDefinition);
            } else {
              osCustomDefinitionDao.Update (model.OsCustomDefinition);
            }
          }
          // プロファイル情報（組織情報）
          OrganizedDefinition organizedDefinitionDao = Session.GetDao<OrganizedDefinition> ();
          if (model.OrganizedDefinition != null) {
            if (organizedDefinitionDao.Read(model.OrganizedDefinition.Identifier) == null) {
              model.OrganizedDefinition.ParentId = model.OsCustomSetting.Identifier;
              organizedDefinitionDao.Create (model.OrganizedDefinition);
            } else {
              organizedDefinitionDao.Update (model.OrganizedDefinition);
            }
          }
          // プロファイル情報（ネットワークカスタマイズ情報）
          NetworkCustomDefinition networkCustomDefinitionDao = Session.GetDao<NetworkCustomDefinition> ();
          // Needs a non-null NetworkCustomDefinitions. Otherwise foreach throws
          // NullReferenceException, which is not a SqlException and so leaves the method
          // unwrapped.
          foreach (Model.NetworkCustomDefinition networkCustomDefinition in model.NetworkCustomDefinitions) {
            if (networkCustomDefinitionDao.Read(networkCustomDefinition.Identifier) == null) {
              networkCustomDefinition.ParentId = model.OsCustomSetting.Identifier;
              networkCustomDefinitionDao.Create (networkCustomDefinition);
            } else {
              networkCustomDefinitionDao.Update (networkCustomDefinition);
            }
          }
          // オプション情報（最初のログオンコマンド）
          FirstLogonCommand firstLogonCommandsDao = Session.GetDao<FirstLogonCommand> ();
          foreach (Model.FirstLogonCommand firstLogonCommand in model.FirstLogonCommands) {
            if (firstLogonCommandsDao.Read(firstLogonCommand.Identifier) == null) {
              firstLogonCommand.ParentId = model.OsCustomSetting.Identifier;
              firstLogonCommandsDao.Create (firstLogonCommand);
            } else {
              firstLogonCommandsDao.Update (firstLogonCommand);
            }
          }
          // オプション情報（サービスプロファイル情報）
          OsServiceProfile osServiceProfilesDao = Session.GetDao<OsServiceProfile> ();
          foreach (Model.OsServiceProfile osServiceProfile in model.OsServiceProfiles) {
            if (osServiceProfilesDao.Read(osServiceProfile.Identifier) == null) {
              osServiceProfile.ParentId = model.OsCustomSetting.Identifier;
              osServiceProfilesDao.Create (osServiceProfile);
            } else {
              osServiceProfilesDao.Update (osServiceProfile);
            }
          }
          // オプション情報（ユーザーアカウント情報）
          AccountProfile accountProfilesDao = Session.GetDao<AccountProfile> ();
          foreach (Model.AccountProfile accountProfile in model.AccountProfiles) {
            if (accountProfilesDao.Read(accountProfile.Identifier) == null) {
              accountProfile.ParentId = model.OsCustomSetting.Identifier;
              accountProfilesDao.Create (accountProfile);
            } else {
              accountProfilesDao.Update (accountProfile);
            }
          }
        }
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Builds a server group's effective profile by merging its sources in priority order. Because
    /// GetProfile fills only parts that are still empty, the first call that supplies a part wins.
    /// The order depends on the group type, as laid out in the branches below, and unsupported
    /// types return null. A non-null result carries an OsCustomSetting whose OperatingSystemType
    /// falls back to the group's own value when it is unset or zero.
    /// </summary>
    public Model.CustomProfile GetCustomProfile(Model.ServerGroup model) {
      //IN:null
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
      Model.CustomProfile customProfile = null;
      try {
        customProfile = new Model.CustomProfile();

        ServerGroup serverGroupDao = Session.GetDao<ServerGroup> ();
        Scenario scenarioDao = Session.GetDao<Scenario> ();

        // グループの種類に依存して、プロファイル情報を取得
        if (model.Type == ServerGroupType.ServiceTemplate) {
          // サービステンプレートグループのプロファイル情報
          GetProfile (model, customProfile, ProfileSource.ServiceTemplate);
          // Only the first scenario of the group whose Type has the Executable flag is consulted.
          // Example: with scenarios A (not executable), B and C (both executable), only B
          // contributes, and only the parts the template group left empty.
          foreach (Model.Scenario scenario in scenarioDao.Enumerate(model)) {
            if ((scenario.Type & ScenarioType.Executable) > 0) {
              GetProfile (scenario, customProfile, ProfileSource.ExecutableScenario);
              break;
            }
          }
        } else if (model.Type == ServerGroupType.TenantSub
          || model.Type == ServerGroupType.ResourcePool
          || model.Type == ServerGroupType.Service
          || model.Type == ServerGroupType.Operate
        ) {
          // テナント管理、リソースプール、サービス、運用グループのプロファイル情報
          GetProfile (model, customProfile, ProfileSource.ServiceGroup);
          // For these four types the order is: the group itself (ServiceGroup), its parent
          // (TenantAdmin), the group's first executable scenario, then the parent's. A part
          // defined both in the group and in its scenario is therefore taken from the group.
          Model.ServerGroup parentGroup = serverGroupDao.GetParent (model);
          // The group overload of GetProfile returns early when the parent's stored setting has an
          // OperatingSystemType other than the one already chosen. A parent stored for a different
          // OS therefore contributes nothing.
          if (parentGroup != null) GetProfile (parentGroup, customProfile, ProfileSource.TenantAdmin);
          foreach (Model.Scenario scenario in scenarioDao.Enumerate(model)) {
            if ((scenario.Type & ScenarioType.Executable) > 0) {
              GetProfile (scenario, customProfile, ProfileSource.ExecutableScenario);
              break;
            }
          }
          if (parentGroup != null) {
            foreach (Model.Scenario scenario in scenarioDao.Enumerate(parentGroup)) {
              if ((scenario.Type & ScenarioType.Executable) > 0) {
                GetProfile (scenario, customProfile, ProfileSource.ExecutableScenario);
                break;
              }
            }
          }
        } else if (model.Type == ServerGroupType.General) {
          // 一般グループのプロファイル情報 (the source the connector's SetHostProfile writes it with)
          GetProfile (model, customProfile, ProfileSource.Group);
        } else {
          // Any other group type yields null rather than an empty profile, so callers must check
          // the result.
          return null;
        }

        // プロファイル情報の存在チェック
        if (customProfile.OsCustomSetting == null) {
          // When no source has a setting, an empty one is created and given the group's OS type.
          // Callers can then read OsCustomSetting and its OS type without a null check.
          customProfile.OsCustomSetting = new Model.OsCustomSetting ();
          customProfile.OsCustomSetting.OperatingSystemType = model.OperatingSystemType;
        } else if (customProfile.OsCustomSetting.OperatingSystemType == 0)
          customProfile.OsCustomSetting.OperatingSystemType = model.OperatingSystemType;
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
      return customProfile;
    }

    /// <summary>
    /// Builds one server's effective profile. The server's own profile comes first. Next come the
    /// group the server is running in (or, if there is none, its owner group) together with
    /// executable scenarios, and then that group's parent. After the merge, the server's registered
    /// password and product key are applied, unless the part concerned came from the server's own
    /// profile.
    /// </summary>
    public Model.CustomProfile GetCustomProfile(Model.ServerDefinition model) {
      //IN:null
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
      Model.CustomProfile customProfile = null;
      try {
        customProfile = new Model.CustomProfile();

        ServerGroup serverGroupDao = Session.GetDao<ServerGroup> ();
        Scenario scenarioDao = Session.GetDao<Scenario> ();

        // 優先度：個別定義 > 適用シナリオ > 適用シナリオの親グループ > グループ > 親グループ
        // 属しているグループの取得
        var ownerGroup = new Model.ServerGroup();

        // プロファイル情報（個別サーバの情報）
        GetProfile (model, customProfile, ProfileSource.IndividualServer);

        // Identifier of the group whose profile is merged next. It stays Guid.Empty when the
        // server has neither a running group nor an owner group, and then only the server's own
        // profile is used.
        Guid tenderGroupIdentifier = Guid.Empty;
        // 適用シナリオを取得
        Model.ServerGroup runningGroup = serverGroupDao.GetRunning (model);
        if (runningGroup != null) {
          tenderGroupIdentifier = runningGroup.Identifier;
        } else {
          // なければ最上位のグループを取得
          Model.ServerGroup ownerGroup1 = serverGroupDao.GetOwner (model);
          if (ownerGroup1 != null) {
            tenderGroupIdentifier = ownerGroup1.Identifier;
          }
        }

        // プロファイル情報（サーバグループ）
        if (tenderGroupIdentifier != Guid.Empty) {
          // The group is re-read by identifier. If the read yields null, no group or scenario data
          // is merged, and ownerGroup keeps its default-constructed value.
          Model.ServerGroup tenderGroup = serverGroupDao.Read (tenderGroupIdentifier);
          if (tenderGroup != null) {
            // ServiceTemplate order: the template group, the server's first executable scenario,
            // then the group's first executable scenario. A group type outside this branch and the
            // four tenant-like types, such as General, contributes nothing here.
            if (tenderGroup.Type == ServerGroupType.ServiceTemplate) {
              // サービステンプレートグループのプロファイル情報
              GetProfile (tenderGroup, customProfile, ProfileSource.ServiceTemplate);
              // These scenarios belong to the server itself, so the server's executable scenario
              // is consulted before the group's, but after the template group's own profile.
              foreach (Model.Scenario scenario in scenarioDao.Enumerate(model)) {
                if ((scenario.Type & ScenarioType.Executable) > 0) {
                  GetProfile (scenario, customProfile, ProfileSource.ExecutableScenario);
                  break;
                }
              }
              foreach (Model.Scenario scenario in scenarioDao.Enumerate(tenderGroup)) {
                if ((scenario.Type & ScenarioType.Executable) > 0) {
                  GetProfile (scenario, customProfile, ProfileSource.ExecutableScenario);
                  break;
                }
              }
              // For a template group, the group itself supplies the fallback OS type below.
              ownerGroup = tenderGroup;
            } else if (tenderGroup.Type == ServerGroupType.TenantSub
              || tenderGroup.Type == ServerGroupType.ResourcePool
              || tenderGroup.Type == ServerGroupType.Service
              || tenderGroup.Type == ServerGroupType.Operate
            ) {
              // テナント、リソースプールグループのプロファイル情報
              GetProfile (tenderGroup, customProfile, ProfileSource.ServiceGroup);
              // Order for tenant-like groups: the group (ServiceGroup), its parent (TenantAdmin),
              // the server's first executable scenario, the group's, then the parent's.
              Model.ServerGroup parentGroup = serverGroupDao.GetParent (tenderGroup);
              if (parentGroup != null) GetProfile (parentGroup, customProfile, ProfileSource.TenantAdmin);
              foreach (Model.Scenario scenario in scenarioDao.Enumerate(model)) {
                if ((scenario.Type & ScenarioType.Executable) > 0) {
                  GetProfile (scenario, customProfile, ProfileSource.ExecutableScenario);
                  break;
                }
              }
              foreach (Model.Scenario scenario in scenarioDao.Enumerate(tenderGroup)) {
                if ((scenario.Type & ScenarioType.Executable) > 0) {
                  GetProfile (scenario, customProfile, ProfileSource.ExecutableScenario);
                  break;
                }
              }
              if (parentGroup != null) {
                foreach (Model.Scenario scenario in scenarioDao.Enumerate(parentGroup)) {
                  if ((scenario.Type & ScenarioType.Executable) > 0) {
                    GetProfile (scenario, customProfile, ProfileSource.ExecutableScenario);
                    break;
                  }
                }
              }
              // Here the fallback OS type comes from the parent, not from the group. When there is
              // no parent, ownerGroup becomes null and the merged OS type is left as it is.
              ownerGroup = parentGroup;
            }
          }
        }

        // プロファイル情報の存在チェック
        if (customProfile.OsCustomSetting == null) {
          // When nothing was merged, an empty setting is created. Its OperatingSystemType is
          // copied from ownerGroup, which is still the default-constructed group if neither type
          // branch ran.
          customProfile.OsCustomSetting = new Model.OsCustomSetting ();
          if (ownerGroup != null) {
            customProfile.OsCustomSetting.OperatingSystemType = ownerGroup.OperatingSystemType;
          }
        } else if (customProfile.OsCustomSetting.OperatingSystemType == 0)
          if (ownerGroup != null) {
            customProfile.OsCustomSetting.OperatingSystemType = ownerGroup.OperatingSystemType;
          }

        // 登録パスワードをオプションの管理者パスワードに関連付けする
        if (customProfile.OsCustomSetting.Source != ProfileSource.IndividualServer) {
          // Applies only when the setting's Source is not IndividualServer and the server has a
          // non-empty password. The password becomes DefaultPassword, and AccountProfileCompletion
          // sets or creates the administrator account. Example: a setting from a ServiceGroup is
          // overwritten, and one from IndividualServer is left alone. A named setting stored on
          // the server itself is labelled NamedHostProfile by GetProfile, so it is overwritten
          // too.
          if (model.Password != null && model.Password != "") {
            customProfile.OsCustomSetting.DefaultPassword = model.Password;
            AccountProfileCompletion (ref customProfile, model.Password);
          }
        }

        // プロダクトキーをOSに関連付けする
        if (customProfile.OrganizedDefinition == null) {
          // When no source supplied an organization part, one is created even for an empty product
          // key, because only null is excluded here. An existing part is overwritten only with a
          // non-empty key, and only if it did not come from the server's own profile.
          if (model.ProductKey != null) {
            customProfile.OrganizedDefinition = new Model.OrganizedDefinition ();
            customProfile.OrganizedDefinition.ProductId = model.ProductKey;
          }
        } else if (customProfile.OrganizedDefinition.Source != ProfileSource.IndividualServer
          && model.ProductKey != null
          && model.ProductKey != ""
        ) {
          customProfile.OrganizedDefinition.ProductId = model.ProductKey;
        }
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
      return customProfile;
    }

    /// <summary>
    /// Returns the profile stored directly on a scenario, and only if its Type carries the
    /// Executable flag. A non-executable scenario, or an executable one with no stored setting,
    /// gives null. Unlike the group and server lookups, no empty setting is put in its place.
    /// </summary>
    public Model.CustomProfile GetCustomProfile(Model.Scenario model) {
      //IN:null
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
      try {
        Model.CustomProfile customProfile = new Model.CustomProfile();
        if ((model.Type & ScenarioType.Executable) > 0) {
          GetProfile (model, customProfile, ProfileSource.ExecutableScenario);
        }
        if (customProfile.OsCustomSetting == null) {
          return null;
        }
        return customProfile;
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Merges the first OsCustomSetting stored for a group into customProfile. Each part is filled
    /// only if still empty and is labelled with sourceType and the group name, or with
    /// NamedHostProfile when the stored setting has NamedFlag. If customProfile already holds a
    /// setting with a different OperatingSystemType, the method returns before merging any part. Of
    /// the three GetProfile overloads, only this one has that check.
    /// </summary>
    private void GetProfile(Model.ServerGroup model, Model.CustomProfile customProfile, ProfileSource sourceType) {
      //IN:null
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
      try {
        OsCustomSetting osCustomSettingDao = Session.GetDao<OsCustomSetting> ();
        OsCustomDefinition osCustomDefinitionDao = Session.GetDao<OsCustomDefinition> ();
        OrganizedDefinition organizedDefinitionDao = Session.GetDao<OrganizedDefinition> ();
        NetworkCustomDefinition networkCustomDefinitionDao = Session.GetDao<NetworkCustomDefinition> ();
        FirstLogonCommand firstLogonCommandDao = Session.GetDao<FirstLogonCommand> ();
        OsServiceProfile osServiceProfileDao = Session.GetDao<OsServiceProfile> ();
        AccountProfile accountProfileDao = Session.GetDao<AccountProfile> ();

        // Only the first enumerated setting is used, because the loop body ends with break. When
        // no setting is stored, customProfile is left unchanged.
        foreach (Model.OsCustomSetting model_OsCustomSetting in osCustomSettingDao.Enumerate(model.Identifier)) {
          if (model_OsCustomSetting.NamedFlag) {
            // Reassigning the parameter changes the label of every part merged from this setting.
            sourceType = ProfileSource.NamedHostProfile;
          }

          // プロファイル情報（カスタマイズ情報）
          if (customProfile.OsCustomSetting == null) {
            // The constructed object is at once replaced by the enumerated setting, so Source and
            // SourceName are written onto the enumerated instance itself.
            customProfile.OsCustomSetting = new Model.OsCustomSetting ();
            customProfile.OsCustomSetting = model_OsCustomSetting;
            customProfile.OsCustomSetting.Source = sourceType;
            customProfile.OsCustomSetting.SourceName = model.Name;
          } else if (customProfile.OsCustomSetting.OperatingSystemType != model_OsCustomSetting.OperatingSystemType) {
            // Example: a group profile for one OS type has already been chosen, and the parent's
            // profile is stored for another. The parent then contributes neither parts nor an
            // OperatingSystemNameCode.
            return;
          }

          // The name code is filled from a lower-priority source whenever earlier sources left it
          // zero, even when the setting itself came from an earlier source. It is the only setting
          // field merged on its own.
          if (customProfile.OsCustomSetting.OperatingSystemNameCode == 0
            && model_OsCustomSetting.OperatingSystemNameCode != 0
          ) {
            customProfile.OsCustomSetting.OperatingSystemNameCode = model_OsCustomSetting.OperatingSystemNameCode;
          }

          // プロファイル情報（カスタマイズ情報）
          if (customProfile.OsCustomDefinition == null) {
            // Only the first enumerated OS customization part is taken, because of the break.
            foreach (Model.OsCustomDefinition osCustomDefinition in osCustomDefinitionDao.Enumerate(model_OsCustomSetting)) {
              customProfile.OsCustomDefinition = new Model.OsCustomDefinition ();
              customProfile.OsCustomDefinition = osCustomDefinition;
              customProfile.OsCustomDefinition.Source = sourceType;
              customProfile.OsCustomDefinition.SourceName = model.Name;
              break;
            }
          }

          // プロファイル情報（組織情報）
          if (customProfile.OrganizedDefinition == null) {
            foreach (Model.OrganizedDefinition organizedDefinition in organizedDefinitionDao.Enumerate(model_OsCustomSetting)) {
              customProfile.OrganizedDefinition = new Model.OrganizedDefinition ();
              customProfile.OrganizedDefinition = organizedDefinition;
              customProfile.OrganizedDefinition.Source = sourceType;
              customProfile.OrganizedDefinition.SourceName = model.Name;
              break;
            }
          }

          // プロファイル情報（ネットワークカスタマイズ情報）
          if (customProfile.NetworkCustomDefinitions.Count == 0) {
            // Collections are taken whole. If an earlier source supplied any network definition,
            // none from this source are added. If the list is empty, every entry of this source is
            // appended.
            foreach (Model.NetworkCustomDefinition networkCustomDefinition in networkCustomDefinitionDao.Enumerate(model_OsCustomSetting)) {
              Model.NetworkCustomDefinition NetworkCustomDefinition = new Model.NetworkCustomDefinition ();
              NetworkCustomDefinition = networkCustomDefinition;
              NetworkCustomDefinition.Source = sourceType;
              NetworkCustomDefinition.SourceName = model.Name;
              customProfile.NetworkCustomDefinitions.Add (NetworkCustomDefinition);
            }
          }

          // オプション情報（ファーストログオンコマンド）
          if (customProfile.FirstLogonCommands.Count == 0) {
            foreach (Model.FirstLogonCommand firstLogonCommand in firstLogonCommandDao.Enumerate(model_OsCustomSetting)) {
              Model.FirstLogonCommand FirstLogonCommand = new Model.FirstLogonCommand ();
              FirstLogonCommand = firstLogonCommand;
              FirstLogonCommand.Source = sourceType;
              FirstLogonCommand.SourceName = model.Name;
              customProfile.FirstLogonCommands.Add (FirstLogonCommand);
            }
          }

          // オプション情報（サービスプロファイル）
          if (customProfile.OsServiceProfiles.Count == 0) {
            foreach (Model.OsServiceProfile osServiceProfile in osServiceProfileDao.Enumerate(model_OsCustomSetting)) {
              Model.OsServiceProfile OsServiceProfile = new Model.OsServiceProfile ();
              OsServiceProfile = osServiceProfile;
              OsServiceProfile.Source = sourceType;
              OsServiceProfile.SourceName = model.Name;
              customProfile.OsServiceProfiles.Add (OsServiceProfile);
            }
          }

          // オプション情報（ユーザーアカウントプロファイル）
          if (customProfile.AccountProfiles.Count == 0) {
            // Accounts are merged as a whole list, like the other collections. Each IsAdmin
            // account copies its Name and Password into the setting's DefaultAccount and
            // DefaultPassword, so with several admin accounts the last one enumerated wins. This
            // happens even when the setting itself came from a higher-priority source.
            foreach (Model.AccountProfile accountProfile in accountProfileDao.Enumerate(model_OsCustomSetting)) {
              Model.AccountProfile AccountProfile = new Model.AccountProfile ();
              AccountProfile = accountProfile;
              AccountProfile.Source = sourceType;
              AccountProfile.SourceName = model.Name;
              customProfile.AccountProfiles.Add (AccountProfile);
              if (AccountProfile.IsAdmin) {
                customProfile.OsCustomSetting.DefaultAccount = AccountProfile.Name;
                customProfile.OsCustomSetting.DefaultPassword = AccountProfile.Password;
              }
            }
          }
          // Ends the loop after the first setting.
          break;
        }
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Server counterpart of the group overload. It performs the same first-wins merge of the first
    /// stored setting, with the server's HostName as SourceName. There is no OperatingSystemType
    /// comparison, so this source adds parts whatever OS type the already chosen setting has.
    /// </summary>
    private void GetProfile(Model.ServerDefinition model, Model.CustomProfile customProfile, ProfileSource sourceType) {
      //IN:null
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
      try {
        OsCustomSetting osCustomSettingDao = Session.GetDao<OsCustomSetting> ();
        OsCustomDefinition osCustomDefinitionDao = Session.GetDao<OsCustomDefinition> ();
        OrganizedDefinition organizedDefinitionDao = Session.GetDao<OrganizedDefinition> ();
        NetworkCustomDefinition networkCustomDefinitionDao = Session.GetDao<NetworkCustomDefinition> ();
        FirstLogonCommand firstLogonCommandDao = Session.GetDao<FirstLogonCommand> ();
        OsServiceProfile osServiceProfileDao = Session.GetDao<OsServiceProfile> ();
        AccountProfile accountProfileDao = Session.GetDao<AccountProfile> ();

        foreach (Model.OsCustomSetting model_OsCustomSetting in osCustomSettingDao.Enumerate(model.Identifier)) {
          if (model_OsCustomSetting.NamedFlag) {
            sourceType = ProfileSource.NamedHostProfile;
          }
          // プロファイル情報（カスタマイズ情報）
          if (customProfile.OsCustomSetting == null) {
            customProfile.OsCustomSetting = new Model.OsCustomSetting ();
            customProfile.OsCustomSetting = model_OsCustomSetting;
            customProfile.OsCustomSetting.Source = sourceType;
            customProfile.OsCustomSetting.SourceName = model.HostName;
          }

          // The name code is taken from this source when it is still zero.
          if (customProfile.OsCustomSetting.OperatingSystemNameCode == 0
            && model_OsCustomSetting.OperatingSystemNameCode != 0
          ) {
            customProfile.OsCustomSetting.OperatingSystemNameCode = model_OsCustomSetting.OperatingSystemNameCode;
          }

          // プロファイル情報（カスタマイズ情報）
          if (customProfile.OsCustomDefinition == null) {
            foreach (Model.OsCustomDefinition osCustomDefinition in osCustomDefinitionDao.Enumerate(model_OsCustomSetting)) {
              customProfile.OsCustomDefinition = new Model.OsCustomDefinition ();
              customProfile.OsCustomDefinition = osCustomDefinition;
              customProfile.OsCustomDefinition.Source = sourceType;
              customProfile.OsCustomDefinition.SourceName = model.HostName;
              break;
            }
          }

          // プロファイル情報（組織情報）
          if (customProfile.OrganizedDefinition == null) {
            foreach (Model.OrganizedDefinition organizedDefinition in organizedDefinitionDao.Enumerate(model_OsCustomSetting)) {
              customProfile.OrganizedDefinition = new Model.OrganizedDefinition ();
              customProfile.OrganizedDefinition = organizedDefinition;
              customProfile.OrganizedDefinition.Source = sourceType;
              customProfile.OrganizedDefinition.SourceName = model.HostName;
              break;
            }
          }

          // プロファイル情報（ネットワークカスタマイズ情報）
          if (customProfile.NetworkCustomDefinitions.Count == 0) {
            foreach (Model.NetworkCustomDefinition networkCustomDefinition in networkCustomDefinitionDao.Enumerate(model_OsCustomSetting)) {
              Model.NetworkCustomDefinition NetworkCustomDefinition = new Model.NetworkCustomDefinition ();
              NetworkCustomDefinition = networkCustomDefinition;
              NetworkCustomDefinition.Source = sourceType;
              NetworkCustomDefinition.SourceName = model.HostName;
              customProfile.NetworkCustomDefinitions.Add (NetworkCustomDefinition);
            }
          }

          // オプション情報（ファーストログオンコマンド）
          if (customProfile.FirstLogonCommands.Count == 0) {
            foreach (Model.FirstLogonCommand firstLogonCommand in firstLogonCommandDao.Enumerate(model_OsCustomSetting)) {
              Model.FirstLogonCommand FirstLogonCommand = new Model.FirstLogonCommand ();
              FirstLogonCommand = firstLogonCommand;
              FirstLogonCommand.Source = sourceType;
              FirstLogonCommand.SourceName = model.HostName;
              customProfile.FirstLogonCommands.Add (FirstLogonCommand);
            }
          }

          // オプション情報（サービスプロファイル）
          if (customProfile.OsServiceProfiles.Count == 0) {
            foreach (Model.OsServiceProfile osServiceProfile in osServiceProfileDao.Enumerate(model_OsCustomSetting)) {
              Model.OsServiceProfile OsServiceProfile = new Model.OsServiceProfile ();
              OsServiceProfile = osServiceProfile;
              OsServiceProfile.Source = sourceType;
              OsServiceProfile.SourceName = model.HostName;
              customProfile.OsServiceProfiles.Add (OsServiceProfile);
            }
          }

          // オプション情報（ユーザーアカウントプロファイル）
          if (customProfile.AccountProfiles.Count == 0) {
            // As in the group overload, each IsAdmin account overwrites the setting's
            // DefaultAccount and DefaultPassword.
            foreach (Model.AccountProfile accountProfile in accountProfileDao.Enumerate(model_OsCustomSetting)) {
              Model.AccountProfile AccountProfile = new Model.AccountProfile ();
              AccountProfile = accountProfile;
              AccountProfile.Source = sourceType;
              AccountProfile.SourceName = model.HostName;
              customProfile.AccountProfiles.Add (AccountProfile);
              if (AccountProfile.IsAdmin) {
                customProfile.OsCustomSetting.DefaultAccount = AccountProfile.Name;
                customProfile.OsCustomSetting.DefaultPassword = AccountProfile.Password;
              }
            }
          }
          break;
        }
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Scenario counterpart, with the scenario Name as SourceName. Like the server overload it has
    /// no OperatingSystemType check, so a scenario can fill parts under a setting for another OS
    /// type chosen earlier.
    /// </summary>
    private void GetProfile(Model.Scenario model, Model.CustomProfile customProfile, ProfileSource sourceType) {
      //IN:null
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
      try {
        OsCustomSetting osCustomSettingDao = Session.GetDao<OsCustomSetting> ();
        OsCustomDefinition osCustomDefinitionDao = Session.GetDao<OsCustomDefinition> ();
        OrganizedDefinition organizedDefinitionDao = Session.GetDao<OrganizedDefinition> ();
        NetworkCustomDefinition networkCustomDefinitionDao = Session.GetDao<NetworkCustomDefinition> ();
        FirstLogonCommand firstLogonCommandDao = Session.GetDao<FirstLogonCommand> ();
        OsServiceProfile osServiceProfileDao = Session.GetDao<OsServiceProfile> ();
        AccountProfile accountProfileDao = Session.GetDao<AccountProfile> ();

        // Callers pass ProfileSource.ExecutableScenario, but a named stored setting relabels every
        // part taken from it as NamedHostProfile.
        foreach (Model.OsCustomSetting model_OsCustomSetting in osCustomSettingDao.Enumerate(model.Identifier)) {
          if (model_OsCustomSetting.NamedFlag) {
            sourceType = ProfileSource.NamedHostProfile;
          }

          // プロファイル情報（カスタマイズ情報）
          if (customProfile.OsCustomSetting == null) {
            customProfile.OsCustomSetting = new Model.OsCustomSetting ();
            customProfile.OsCustomSetting = model_OsCustomSetting;
            customProfile.OsCustomSetting.Source = sourceType;
            customProfile.OsCustomSetting.SourceName = model.Name;
          }

          if (customProfile.OsCustomSetting.OperatingSystemNameCode == 0
            && model_OsCustomSetting.OperatingSystemNameCode != 0
          ) {
            customProfile.OsCustomSetting.OperatingSystemNameCode = model_OsCustomSetting.OperatingSystemNameCode;
          }

          // プロファイル情報（カスタマイズ情報）
          if (customProfile.OsCustomDefinition == null) {
            foreach (Model.OsCustomDefinition osCustomDefinition in osCustomDefinitionDao.Enumerate(model_OsCustomSetting)) {
              customProfile.OsCustomDefinition = new Model.OsCustomDefinition ();
              customProfile.OsCustomDefinition = osCustomDefinition;
              customProfile.OsCustomDefinition.Source = sourceType;
              customProfile.OsCustomDefinition.SourceName = model.Name;
              break;
            }
          }

          // プロファイル情報（組織情報）
          if (customProfile.OrganizedDefinition == null) {
            foreach (Model.OrganizedDefinition organizedDefinition in organizedDefinitionDao.Enumerate(model_OsCustomSetting)) {
              customProfile.OrganizedDefinition = new Model.OrganizedDefinition ();
              customProfile.OrganizedDefinition = organizedDefinition;
              customProfile.OrganizedDefinition.Source = sourceType;
              customProfile.OrganizedDefinition.SourceName = model.Name;
              break;
            }
          }

          // プロファイル情報（ネットワークカスタマイズ情報）
          if (customProfile.NetworkCustomDefinitions.Count == 0) {
            foreach (Model.NetworkCustomDefinition networkCustomDefinition in networkCustomDefinitionDao.Enumerate(model_OsCustomSetting)) {
              Model.NetworkCustomDefinition NetworkCustomDefinition = new Model.NetworkCustomDefinition ();
              NetworkCustomDefinition = networkCustomDefinition;
              NetworkCustomDefinition.Source = sourceType;
              NetworkCustomDefinition.SourceName = model.Name;
              customProfile.NetworkCustomDefinitions.Add (NetworkCustomDefinition);
            }
          }

          // オプション情報（ファーストログオンコマンド）
          if (customProfile.FirstLogonCommands.Count == 0) {
            foreach (Model.FirstLogonCommand firstLogonCommand in firstLogonCommandDao.Enumerate(model_OsCustomSetting)) {
              Model.FirstLogonCommand FirstLogonCommand = new Model.FirstLogonCommand ();
              FirstLogonCommand = firstLogonCommand;
              FirstLogonCommand.Source = sourceType;
              FirstLogonCommand.SourceName = model.Name;
              customProfile.FirstLogonCommands.Add (FirstLogonCommand);
            }
          }

          // オプション情報（サービスプロファイル）
          if (customProfile.OsServiceProfiles.Count == 0) {
            foreach (Model.OsServiceProfile osServiceProfile in osServiceProfileDao.Enumerate(model_OsCustomSetting)) {
              Model.OsServiceProfile OsServiceProfile = new Model.OsServiceProfile ();
              OsServiceProfile = osServiceProfile;
              OsServiceProfile.Source = sourceType;
              OsServiceProfile.SourceName = model.Name;
              customProfile.OsServiceProfiles.Add (OsServiceProfile);
            }
          }

          // オプション情報（ユーザーアカウントプロファイル）
          if (customProfile.AccountProfiles.Count == 0) {
            foreach (Model.AccountProfile accountProfile in accountProfileDao.Enumerate(model_OsCustomSetting)) {
              Model.AccountProfile AccountProfile = new Model.AccountProfile ();
              AccountProfile = accountProfile;
              AccountProfile.Source = sourceType;
              AccountProfile.SourceName = model.Name;
              customProfile.AccountProfiles.Add (AccountProfile);
              if (AccountProfile.IsAdmin) {
                customProfile.OsCustomSetting.DefaultAccount = AccountProfile.Name;
                customProfile.OsCustomSetting.DefaultPassword = AccountProfile.Password;
              }
            }
          }
          break;
        }
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Deletes the OsCustomSetting of each profile in list order. Unlike Delete, there is no
    /// Guid.Empty check and no per-element null check. If an exception stops the loop, the earlier
    /// deletions have already been issued and the remaining profiles are not processed.
    /// </summary>
    public void DeleteNamedCustomProfile(List<Model.CustomProfile> lists) {
      //IN:null
      Utility.ThrowNullException(Utility.GetMethodName(), lists, "list");
      try {
        OsCustomSetting dao = Session.GetDao<OsCustomSetting> ();
        foreach (Model.CustomProfile data in lists) {
          // プロファイル情報を削除する処理
          dao.Delete (data.OsCustomSetting);
        }
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// プロファイル名に一致しているオブジェクトを返します。
    /// 見つからない場合はnullを返します。
    /// </summary>
    /// <param name="profileName">プロファイル名</param>
    /// <returns></returns>
    public Model.CustomProfile Find(string profileName) {
      //IN:null
      Utility.ThrowNullException(Utility.GetMethodName(), profileName, "profileName");
      // This handler only sees SqlExceptions raised outside GetCustomProfileByName, because that
      // method converts its own. SqlException is sealed, so a DataAccessException can never match
      // this catch.
      try {
        return GetCustomProfileByName (profileName);
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Finds the setting by profile name through the OsCustomSetting DAO and, if one is found,
    /// expands it into a full profile with GetCustomProfile(OsCustomSetting). No match yields null.
    /// </summary>
    private Model.CustomProfile GetCustomProfileByName(string profileName) {
      try {
        OsCustomSetting dao = Session.GetDao<OsCustomSetting> ();
        Model.OsCustomSetting osCustomSetting = dao.Find (profileName);
        if (osCustomSetting != null) {
          return GetCustomProfile(osCustomSetting);
        } else {
          return null;
        }
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Identifier counterpart of Find(string). There is no argument check, and Guid.Empty is passed
    /// on to the DAO lookup.
    /// </summary>
    public Model.CustomProfile Find(Guid identifier) {
      try {
        return GetCustomProfileByIdentifier (identifier);
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Same as GetCustomProfileByName, but keyed by identifier.
    /// </summary>
    private Model.CustomProfile GetCustomProfileByIdentifier(Guid identifier) {
      try {
        OsCustomSetting dao = Session.GetDao<OsCustomSetting> ();
        Model.OsCustomSetting osCustomSetting = dao.Find (identifier);
        if (osCustomSetting != null) {
          return GetCustomProfile(osCustomSetting);
        } else {
          return null;
        }
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Expands one stored setting into a full profile without any priority merging. The given
    /// setting becomes the profile's setting, the first OS customization and organization parts are
    /// taken, and all network, first-logon, service and account entries are appended. Only account
    /// entries get Source and SourceName here, copied from the setting. A null setting returns
    /// null.
    /// </summary>
    internal Model.CustomProfile GetCustomProfile(Model.OsCustomSetting osCustomSetting) {
      try {
        OsCustomSetting osCustomSettingDao = Session.GetDao<OsCustomSetting> ();

        // プロファイル情報
        OsCustomDefinition osCustomDefinitionDao = Session.GetDao<OsCustomDefinition> ();
        OrganizedDefinition organizedDefinitionDao = Session.GetDao<OrganizedDefinition> ();
        NetworkCustomDefinition networkCustomDefinitionDao = Session.GetDao<NetworkCustomDefinition> ();
        FirstLogonCommand firstLogonCommandDao = Session.GetDao<FirstLogonCommand> ();
        OsServiceProfile osServiceProfileDao = Session.GetDao<OsServiceProfile> ();
        AccountProfile accountProfileDao = Session.GetDao<AccountProfile> ();
        Model.CustomProfile customProfile = new Model.CustomProfile();
        if (osCustomSetting != null) {
          if (customProfile.OsCustomSetting == null) {
            customProfile.OsCustomSetting = new Model.OsCustomSetting ();
            customProfile.OsCustomSetting = osCustomSetting;
          }
          if (customProfile.OsCustomDefinition == null) {
            foreach (Model.OsCustomDefinition osCustomDefinition in osCustomDefinitionDao.Enumerate(osCustomSetting)) {
              customProfile.OsCustomDefinition = new Model.OsCustomDefinition ();
              customProfile.OsCustomDefinition = osCustomDefinition;
              break;
            }
          }
          if (customProfile.OrganizedDefinition == null) {
            foreach (Model.OrganizedDefinition organizedDefinition in organizedDefinitionDao.Enumerate(osCustomSetting)) {
              customProfile.OrganizedDefinition = new Model.OrganizedDefinition ();
              customProfile.OrganizedDefinition = organizedDefinition;
              break;
            }
          }
          if (customProfile.NetworkCustomDefinitions.Count == 0) {
            foreach (Model.NetworkCustomDefinition networkCustomDefinition in networkCustomDefinitionDao.Enumerate(osCustomSetting)) {
              Model.NetworkCustomDefinition NetworkCustomDefinition = new Model.NetworkCustomDefinition ();
              NetworkCustomDefinition = networkCustomDefinition;
              customProfile.NetworkCustomDefinitions.Add (NetworkCustomDefinition);
            }
          }
          if (customProfile.FirstLogonCommands.Count == 0) {
            foreach (Model.FirstLogonCommand firstLogonCommand in firstLogonCommandDao.Enumerate(osCustomSetting)) {
              Model.FirstLogonCommand FirstLogonCommand = new Model.FirstLogonCommand ();
              FirstLogonCommand = firstLogonCommand;
              customProfile.FirstLogonCommands.Add (FirstLogonCommand);
            }
          }
          if (customProfile.OsServiceProfiles.Count == 0) {
            foreach (Model.OsServiceProfile osServiceProfile in osServiceProfileDao.Enumerate(osCustomSetting)) {
              Model.OsServiceProfile OsServiceProfile = new Model.OsServiceProfile ();
              OsServiceProfile = osServiceProfile;
              customProfile.OsServiceProfiles.Add (OsServiceProfile);
            }
          }
          if (customProfile.AccountProfiles.Count == 0) {
            foreach (Model.AccountProfile accountProfile in accountProfileDao.Enumerate(osCustomSetting)) {
              Model.AccountProfile AccountProfile = new Model.AccountProfile ();
              AccountProfile = accountProfile;
              AccountProfile.Source = osCustomSetting.Source;
              AccountProfile.SourceName = osCustomSetting.SourceName;
              customProfile.AccountProfiles.Add (AccountProfile);
              // IsAdmin accounts write DefaultAccount and DefaultPassword onto the passed-in
              // setting object itself, and the last admin account enumerated wins.
              if (AccountProfile.IsAdmin) {
                customProfile.OsCustomSetting.DefaultAccount = AccountProfile.Name;
                customProfile.OsCustomSetting.DefaultPassword = AccountProfile.Password;
              }
            }
          }
        }
        else {
          return null;
        }
        return customProfile;
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Returns a full profile for each named host setting listed by the OsCustomSetting DAO. The
    /// list is built in full before it is returned, so all queries run during this call.
    /// </summary>
    public IEnumerable<Model.CustomProfile> EnumerateNamedHostProfile() {
      try {
        List<Model.CustomProfile> lists = new List<Model.CustomProfile>();
        SetNamedHostProfileOnly (lists);
        return lists;
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    private void SetNamedHostProfileOnly(List<Model.CustomProfile> lists) {
      try {
        // The expansion runs on the CustomProfile DAO fetched from the session, not on this
        // instance.
        CustomProfile customProfileDao = Session.GetDao<CustomProfile>();
        OsCustomSetting osCustomSettingDao = Session.GetDao<OsCustomSetting> ();
        Model.CustomProfile customProfile = null;
        foreach (Model.OsCustomSetting owner in osCustomSettingDao.EnumerateNamedHostProfile()) {
          customProfile = new Model.CustomProfile ();
          customProfile = customProfileDao.GetCustomProfile(owner);
          // A null result is skipped. GetCustomProfile(OsCustomSetting) returns null only for a
          // null setting.
          if (customProfile != null) lists.Add (customProfile);
        }
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Returns the shared named profiles, followed by the profiles of one tenant group. The tenant
    /// is found by reading group identifiers from FN_EnumerateParentGroup for this group and taking
    /// the first, in ParentGroupId order, whose ServerGroup has SubType Tenant. If none qualifies,
    /// only the shared profiles are returned. The null check runs inside the try, but its exception
    /// is not a SqlException and is not wrapped.
    /// </summary>
    public IEnumerable<Model.CustomProfile> EnumerateProfileInTenantGroup(Model.ServerGroup model) {
      try {
        //IN:null
        Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
        List<Model.CustomProfile> lists = new List<Model.CustomProfile>();
        SetSharedNamedHostProfile (lists);
        Model.ServerGroup tenantGroup = null;
        // 指定したグループの識別子
        Guid tenantGroupIdentifier = Guid.Empty;
        ServerGroup dao = Session.GetDao<ServerGroup>();
        // Only column 0 of each row is read, as a Guid. The ORDER BY decides which tenant is
        // picked when several rows qualify.
        String command = "SELECT * FROM dbo.FN_EnumerateParentGroup(@GroupId) ORDER BY ParentGroupId";
        SqlCommand sqlCommand = Utility.CreateCommand(Session, command);
        // The single UniqueIdentifier parameter is 16 bytes, the length of a Guid, and carries the
        // group identifier. It is addressed by index 0 because it is the only parameter.
        sqlCommand.Parameters.Add("@GroupId", SqlDbType.UniqueIdentifier, 16);
        sqlCommand.Parameters[0].Value = model.Identifier;
        // The using block disposes of the reader, including when the loop breaks early.
        using (SqlDataReader reader = Utility.ExecuteReader(sqlCommand)) {
          while (reader.Read()) {
            tenantGroupIdentifier = reader.GetGuid(0);
            // An identifier whose group cannot be read is skipped, and the scan goes on with the
            // next row.
            Model.ServerGroup group1 = dao.Read(tenantGroupIdentifier);
            if (group1 != null) {
              if (group1.SubType == ServerGroupSubType.Tenant) {
                tenantGroup = new Model.ServerGroup();
                tenantGroup = group1;
                break;
              }
            }
          }
        }
        // Runs after the reader's using block has ended.
        if (tenantGroup != null)
          SetByTenantId(tenantGroup, lists);
        return lists;
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Appends a full profile for each shared named host setting, skipping null results.
    /// </summary>
    private void SetSharedNamedHostProfile(List<Model.CustomProfile> lists) {
      try {
        CustomProfile customProfileDao = Session.GetDao<CustomProfile>();
        OsCustomSetting osCustomSettingDao = Session.GetDao<OsCustomSetting>();
        Model.CustomProfile customProfile = null;
        foreach (Model.OsCustomSetting owner in osCustomSettingDao.EnumerateSharedNamedHostProfile()) {
          customProfile = new Model.CustomProfile ();
          customProfile = customProfileDao.GetCustomProfile(owner);
          if (customProfile != null) lists.Add (customProfile);

        }
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Appends a full profile for each setting the DAO lists for the given tenant group.
    /// </summary>
    private void SetByTenantId(Model.ServerGroup model, List<Model.CustomProfile> lists) {
      try {
        CustomProfile customProfileDao = Session.GetDao<CustomProfile>();
        OsCustomSetting osCustomSettingDao = Session.GetDao<OsCustomSetting> ();
        Model.CustomProfile customProfile = null;
        foreach (Model.OsCustomSetting owner in osCustomSettingDao.EnumerateInTenant(model)) {
          customProfile = new Model.CustomProfile ();
          customProfile = customProfileDao.GetCustomProfile(owner);
          if (customProfile != null) lists.Add (customProfile);

        }
      } catch (SqlException se) {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Produces a server's profile together with its stored IP addresses. With a null profile, the
    /// result is derived from the hierarchy by GetCustomProfile(ServerDefinition), and then the
    /// host name, IP addresses, password and product key are layered on. With a profile given, that
    /// same object is changed and returned. Its host name is set, and every IpCustomSetting network
    /// entry is removed and rebuilt from the stored addresses while other entries are kept.
    /// Password and product key are not applied in that mode.
    /// </summary>
    public Model.CustomProfile GetCustomProfile(Model.CustomProfile profile, Model.ServerDefinition model) {
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
      //VCS0075：取得したプロファイルに、ネットワーク構成情報のIPv4アドレスが含まれていないのは不正動作です。
      //VCS0076：取得したプロファイルに、ネットワーク構成情報のIPv4アドレス以外が含まれているのは不正動作です。
      Model.CustomProfile customProfile = new Model.CustomProfile();
      ServerGroup serverGroupDao = Session.GetDao<ServerGroup>();
      IpAddressDefinition ipAddressDdefinitionDao = Session.GetDao<IpAddressDefinition>();

      if (profile == null)
      {
        customProfile = GetCustomProfile(model);
        // Both the profile and its setting are repaired before the host name is written, so that
        // assignment never dereferences null.
        if (customProfile == null)
        {
          customProfile = new Model.CustomProfile();
          customProfile.OsCustomSetting = new Model.OsCustomSetting();
        }
        else if (customProfile.OsCustomSetting == null)
        {
          customProfile.OsCustomSetting = new Model.OsCustomSetting();
        }
        // The host name comes from the server definition and replaces any value a merged source
        // carried.
        customProfile.OsCustomSetting.HostName = model.HostName;

        // IPアドレスのマージ
        foreach (Model.IpAddressDefinition ipAddress in ipAddressDdefinitionDao.Enumerate(model))
        {
          //既存のネットワーク構成説形調整
          bool existsNicFirst = false;
          // index follows networkDef's position so that the matched entry can be reached through
          // the indexer. It advances for every entry inspected.
          int index = 0;


          // Example with no IpCustomSetting entries and stored addresses on NICs 1, 1 and 2. The
          // first NIC 1 address appends an entry at index 0, the second is added to that entry,
          // and the NIC 2 address appends a second entry. An entry for NIC 1 whose NameServerType
          // is not IpCustomSetting never matches, so a separate entry is appended for it.
          foreach (Model.NetworkCustomDefinition networkDef in customProfile.NetworkCustomDefinitions)
          {
            //既存の同一のNICNoが見つかった場合　そこに追加する　見つからない場合最後に追加する
            if (networkDef.NameServerType == NameServerType.IpCustomSetting &&
                networkDef.NicNumber == ipAddress.NicNumber)
            {
              customProfile.NetworkCustomDefinitions[index].IpAddressDefinitions.Add(ipAddress);
              existsNicFirst = true;
              break;
            }
            index++;
          }
          //nic番号が見つからずにここに来た場合、最後尾に追加
          if (existsNicFirst == false)
          {
            // The Count taken before Add is the index the new entry occupies once it is appended.
            index = customProfile.NetworkCustomDefinitions.Count;
            customProfile.NetworkCustomDefinitions.Add(new Model.NetworkCustomDefinition());
            customProfile.NetworkCustomDefinitions[index].NameServerType = NameServerType.IpCustomSetting;
            customProfile.NetworkCustomDefinitions[index].NicNumber = ipAddress.NicNumber;
            customProfile.NetworkCustomDefinitions[index].IpAddressDefinitions.Add(ipAddress);

          }
        }
        // 登録パスワードをオプションの管理者パスワードに関連付けする
        if (customProfile.OsCustomSetting.Source != ProfileSource.IndividualServer)
        {
          // Same rule as in GetCustomProfile(ServerDefinition): only for a setting not sourced
          // from the server's own profile, and only with a non-empty password.
          if (model.Password != null && model.Password != "")
          {
            customProfile.OsCustomSetting.DefaultPassword = model.Password;
            AccountProfileCompletion(ref customProfile, model.Password);
          }
        }

        // プロダクトキーをOSに関連付けする
        if (customProfile.OrganizedDefinition == null)
        {
          // An empty but non-null key still creates an organization part when none exists.
          if (model.ProductKey != null)
          {
            customProfile.OrganizedDefinition = new Model.OrganizedDefinition();
            customProfile.OrganizedDefinition.ProductId = model.ProductKey;
          }
        }
        else if (customProfile.OrganizedDefinition.Source != ProfileSource.IndividualServer
          && model.ProductKey != null
          && model.ProductKey != ""
        )
        {
          customProfile.OrganizedDefinition.ProductId = model.ProductKey;
        }
        return customProfile;
      }
      // Path for a caller-supplied profile: the passed object is changed in place and returned,
      // not copied.
      if (profile.OsCustomSetting == null)
      {
        profile.OsCustomSetting = new Model.OsCustomSetting();
      }
      profile.OsCustomSetting.HostName = model.HostName;



      // Removes every IpCustomSetting entry. i is decremented after each removal so that the
      // element shifted into position i is examined next. Example: types [Ip, Ip, Other]. Removing
      // index 0 moves the second Ip to index 0, which is removed next, leaving [Other].
      for (int i = 0; i < profile.NetworkCustomDefinitions.Count; i++)
      {
        if (profile.NetworkCustomDefinitions[i].NameServerType == NameServerType.IpCustomSetting)
        {
          profile.NetworkCustomDefinitions.Remove(profile.NetworkCustomDefinitions[i]);
          i--;
        }
      }

      // The rebuild uses the same grouping by NIC as the null-profile path. Since all
      // IpCustomSetting entries were just removed, each NIC gets a fresh entry appended after the
      // entries that were kept.
      foreach (Model.IpAddressDefinition ipAddress in ipAddressDdefinitionDao.Enumerate(model))
      {
        //既存のネットワーク構成説形調整
        bool existsNicFirst = false;
        int index = 0;


        foreach (Model.NetworkCustomDefinition networkDef in profile.NetworkCustomDefinitions)
        {
          //既存の同一のNICNoが見つかった場合　そこに追加する　見つからない場合最後に追加する
          if (networkDef.NameServerType == NameServerType.IpCustomSetting &&
              networkDef.NicNumber == ipAddress.NicNumber)
          {
            profile.NetworkCustomDefinitions[index].IpAddressDefinitions.Add(ipAddress);
            existsNicFirst = true;
            break;
          }
          index++;
        }
        //nic番号が見つからずにここに来た場合、最後尾に追加
        if (existsNicFirst == false)
        {
          // The new entry goes at the end, after any non-IpCustomSetting entries.
          index = profile.NetworkCustomDefinitions.Count;
          profile.NetworkCustomDefinitions.Add(new Model.NetworkCustomDefinition());
          profile.NetworkCustomDefinitions[index].NameServerType = NameServerType.IpCustomSetting;
          profile.NetworkCustomDefinitions[index].NicNumber = ipAddress.NicNumber;
          profile.NetworkCustomDefinitions[index].IpAddressDefinitions.Add(ipAddress);

        }
      }
      return profile;
    }

    #region エージェントのみ実装（サーバID情報による管理者アカウント使用）
    /// <summary>
    /// Returns a full profile for each setting the OsCustomSetting DAO lists for the tenant and
    /// resource pool type, expanded with this instance's GetCustomProfile(OsCustomSetting). The
    /// null check on tenant runs before the try, so its exception is not wrapped.
    /// </summary>
    public IEnumerable<Model.CustomProfile> EnumerateInTenant(Model.ServerGroup tenant, ResourcePoolType type)
    {
      //IN:null
      Utility.ThrowNullException(Utility.GetMethodName(), tenant, "tenant");
      try
      {
        OsCustomSetting osCustomSettingDao = Session.GetDao<OsCustomSetting>();
        List<Model.CustomProfile> lists = new List<Model.CustomProfile>();
        Model.CustomProfile customProfile = null;
        foreach (Model.OsCustomSetting owner in osCustomSettingDao.EnumerateInTenant(tenant, type))
        {
          customProfile = new Model.CustomProfile();
          customProfile = GetCustomProfile(owner);
          if (customProfile != null) lists.Add(customProfile);

        }
        return lists;
      }
      catch (SqlException se)
      {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Selects the same shared named host settings as SetSharedNamedHostProfile, but returns them
    /// as a new list, each expanded on this instance.
    /// </summary>
    public IEnumerable<Model.CustomProfile> EnumeratePublicResource()
    {
      try
      {
        OsCustomSetting osCustomSettingDao = Session.GetDao<OsCustomSetting>();
        List<Model.CustomProfile> lists = new List<Model.CustomProfile>();
        Model.CustomProfile customProfile = null;
        foreach (Model.OsCustomSetting owner in osCustomSettingDao.EnumerateSharedNamedHostProfile())
        {
          customProfile = new Model.CustomProfile();
          customProfile = GetCustomProfile(owner);
          if (customProfile != null) lists.Add(customProfile);

        }
        return lists;
      }
      catch (SqlException se)
      {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Group-aware variant of GetCustomProfile(profile, ServerDefinition). With a null profile and
    /// no usable group (null, an empty identifier, or a ServiceTemplate group), the work is handed
    /// entirely to that method. For tenant-like groups the base comes from
    /// GetCustomProfileInDefinitioAndModel. For other types, such as General, the base is an empty
    /// new profile with only host name, IP addresses, password and product key applied. With a
    /// profile given, the group is ignored.
    /// </summary>
    public Model.CustomProfile GetCustomProfile(Model.CustomProfile profile, Model.ServerDefinition definition, Model.ServerGroup group)
    {
      Utility.ThrowNullException(Utility.GetMethodName(), definition, "definition");
      Model.CustomProfile customProfile = new Model.CustomProfile();
      ServerGroup serverGroupDao = Session.GetDao<ServerGroup>();
      IpAddressDefinition ipAddressDdefinitionDao = Session.GetDao<IpAddressDefinition>();
      Model.ServerGroup modelGroup = group;

      if (profile == null)
      {
        // グループ指定がない場合はサーバ単位で取得する
        if (modelGroup == null || modelGroup.Identifier == Guid.Empty || modelGroup.Type == ServerGroupType.ServiceTemplate)
        {
          // Passing null as the profile selects the hierarchy-derived path of the two-argument
          // overload, which uses the server's running or owner group.
          return GetCustomProfile(null, definition);
        }
        if (modelGroup.Type == ServerGroupType.TenantSub
          || modelGroup.Type == ServerGroupType.ResourcePool
          || modelGroup.Type == ServerGroupType.Service
          || modelGroup.Type == ServerGroupType.Operate
        )
        {
          customProfile = GetCustomProfileInDefinitioAndModel(definition, modelGroup);
        }
        if (customProfile == null)
        {
          customProfile = new Model.CustomProfile();
          customProfile.OsCustomSetting = new Model.OsCustomSetting();
        }
        else if (customProfile.OsCustomSetting == null)
        {
          customProfile.OsCustomSetting = new Model.OsCustomSetting();
        }
        // The host name from the definition replaces any merged value.
        customProfile.OsCustomSetting.HostName = definition.HostName;

        // IPアドレスのマージ
        foreach (Model.IpAddressDefinition ipAddress in ipAddressDdefinitionDao.Enumerate(definition))
        {
          bool existsNicFirst = false;
          int index = 0;

          foreach (Model.NetworkCustomDefinition networkDef in customProfile.NetworkCustomDefinitions)
          {
            //既存の同一のNICNoが見つかった場合　そこに追加する　見つからない場合最後に追加する
            if (networkDef.NameServerType == NameServerType.IpCustomSetting &&
                networkDef.NicNumber == ipAddress.NicNumber)
            {
              // Addresses sharing a NIC number are gathered into the first IpCustomSetting entry
              // for that NIC.
              customProfile.NetworkCustomDefinitions[index].IpAddressDefinitions.Add(ipAddress);
              existsNicFirst = true;
              break;
            }
            index++;
          }
          //nic番号が見つからずにここに来た場合、最後尾に追加
          if (existsNicFirst == false)
          {
            index = customProfile.NetworkCustomDefinitions.Count;
            customProfile.NetworkCustomDefinitions.Add(new Model.NetworkCustomDefinition());
            customProfile.NetworkCustomDefinitions[index].NameServerType = NameServerType.IpCustomSetting;
            customProfile.NetworkCustomDefinitions[index].NicNumber = ipAddress.NicNumber;
            customProfile.NetworkCustomDefinitions[index].IpAddressDefinitions.Add(ipAddress);
          }
        }
        // 登録パスワードをオプションの管理者パスワードに関連付けする
        if (customProfile.OsCustomSetting.Source != ProfileSource.IndividualServer)
        {
          // Same password rule as in the other server lookups, applied to the profile built for
          // the given group.
          if (definition.Password != null && definition.Password != "")
          {
            customProfile.OsCustomSetting.DefaultPassword = definition.Password;
            AccountProfileCompletion(ref customProfile, definition.Password);
          }
        }

        // プロダクトキーをOSに関連付けする
        if (customProfile.OrganizedDefinition == null)
        {
          // Only null is excluded here, so an empty key still creates the organization part.
          if (definition.ProductKey != null)
          {
            customProfile.OrganizedDefinition = new Model.OrganizedDefinition();
            customProfile.OrganizedDefinition.ProductId = definition.ProductKey;
          }
        }
        else if (customProfile.OrganizedDefinition.Source != ProfileSource.IndividualServer
          && definition.ProductKey != null
          && definition.ProductKey != ""
        )
        {
          customProfile.OrganizedDefinition.ProductId = definition.ProductKey;
        }
        return customProfile;
      }
      // From here on the group argument plays no part.
      if (profile.OsCustomSetting == null)
      {
        profile.OsCustomSetting = new Model.OsCustomSetting();
      }
      profile.OsCustomSetting.HostName = definition.HostName;

      // Same in-place removal of IpCustomSetting entries as in the two-argument overload, with the
      // same index step-back after each removal.
      for (int i = 0; i < profile.NetworkCustomDefinitions.Count; i++)
      {
        if (profile.NetworkCustomDefinitions[i].NameServerType == NameServerType.IpCustomSetting)
        {
          profile.NetworkCustomDefinitions.Remove(profile.NetworkCustomDefinitions[i]);
          i--;
        }
      }

      foreach (Model.IpAddressDefinition ipAddress in ipAddressDdefinitionDao.Enumerate(definition))
      {
        bool existsNicFirst = false;
        int index = 0;

        foreach (Model.NetworkCustomDefinition networkDef in profile.NetworkCustomDefinitions)
        {
          //既存の同一のNICNoが見つかった場合　そこに追加する　見つからない場合最後に追加する
          if (networkDef.NameServerType == NameServerType.IpCustomSetting &&
              networkDef.NicNumber == ipAddress.NicNumber)
          {
            profile.NetworkCustomDefinitions[index].IpAddressDefinitions.Add(ipAddress);
            existsNicFirst = true;
            break;
          }
          index++;
        }
        //nic番号が見つからずにここに来た場合、最後尾に追加
        if (existsNicFirst == false)
        {
          // The new entry is appended at the position equal to the Count before Add.
          index = profile.NetworkCustomDefinitions.Count;
          profile.NetworkCustomDefinitions.Add(new Model.NetworkCustomDefinition());
          profile.NetworkCustomDefinitions[index].NameServerType = NameServerType.IpCustomSetting;
          profile.NetworkCustomDefinitions[index].NicNumber = ipAddress.NicNumber;
          profile.NetworkCustomDefinitions[index].IpAddressDefinitions.Add(ipAddress);
        }
      }
      return profile;
    }

    /// <summary>
    /// Merges a server's profile against an explicit group rather than its running or owner group.
    /// The server's own profile comes first. Then, for the four tenant-like types only, come the
    /// group (ServiceGroup), its parent (TenantAdmin), and the first executable scenarios of the
    /// server, the group and the parent, in that order. For any other type only the server's own
    /// profile is merged. The password and product key rules then follow
    /// GetCustomProfile(ServerDefinition).
    /// </summary>
    private Model.CustomProfile GetCustomProfileInDefinitioAndModel(Model.ServerDefinition definition, Model.ServerGroup modelGrp)
    {
      try
      {
        Model.CustomProfile customProfile = new Model.CustomProfile();
        ServerGroup serverGroupDao = Session.GetDao<ServerGroup>();
        Scenario scenarioDao = Session.GetDao<Scenario>();
        // Default-constructed fallback for the OS type. In the tenant-like branch it is replaced
        // by the parent group, possibly null, so the group passed in never supplies the OS type
        // itself.
        Model.ServerGroup ownerGroup = new Model.ServerGroup();
        GetProfile(definition, customProfile, ProfileSource.IndividualServer);

        if (modelGrp.Type == ServerGroupType.TenantSub
          || modelGrp.Type == ServerGroupType.ResourcePool
          || modelGrp.Type == ServerGroupType.Service
          || modelGrp.Type == ServerGroupType.Operate
        )
        {
          // テナント管理、リソースプール、サービス、運用グループのプロファイル情報
          GetProfile(modelGrp, customProfile, ProfileSource.ServiceGroup);
          Model.ServerGroup parentGroup = serverGroupDao.GetParent(modelGrp);
          if (parentGroup != null) GetProfile(parentGroup, customProfile, ProfileSource.TenantAdmin);
          // The server's own executable scenario outranks the group's and the parent's.
          foreach (Model.Scenario scenario in scenarioDao.Enumerate(definition))
          {
            if ((scenario.Type & ScenarioType.Executable) > 0)
            {
              GetProfile(scenario, customProfile, ProfileSource.ExecutableScenario);
              break;
            }
          }
          foreach (Model.Scenario scenario in scenarioDao.Enumerate(modelGrp))
          {
            if ((scenario.Type & ScenarioType.Executable) > 0)
            {
              GetProfile(scenario, customProfile, ProfileSource.ExecutableScenario);
              break;
            }
          }
          if (parentGroup != null)
          {
            foreach (Model.Scenario scenario in scenarioDao.Enumerate(parentGroup))
            {
              if ((scenario.Type & ScenarioType.Executable) > 0)
              {
                GetProfile(scenario, customProfile, ProfileSource.ExecutableScenario);
                break;
              }
            }
          }
          // A missing parent leaves ownerGroup null, and the OS type then stays as merged, or
          // unset for a newly created setting.
          ownerGroup = parentGroup;
        }

        // プロファイル情報の存在チェック
        if (customProfile.OsCustomSetting == null)
        {
          customProfile.OsCustomSetting = new Model.OsCustomSetting();
          if (ownerGroup != null)
          {
            customProfile.OsCustomSetting.OperatingSystemType = ownerGroup.OperatingSystemType;
          }
        }
        else if (customProfile.OsCustomSetting.OperatingSystemType == 0)
          if (ownerGroup != null)
          {
            customProfile.OsCustomSetting.OperatingSystemType = ownerGroup.OperatingSystemType;
          }

        // 登録パスワードをオプションの管理者パスワードに関連付けする
        if (customProfile.OsCustomSetting.Source != ProfileSource.IndividualServer)
        {
          // Same password rule as in GetCustomProfile(ServerDefinition).
          if (definition.Password != null && definition.Password != "")
          {
            customProfile.OsCustomSetting.DefaultPassword = definition.Password;
            AccountProfileCompletion(ref customProfile, definition.Password);
          }
        }

        // プロダクトキーをOSに関連付けする
        if (customProfile.OrganizedDefinition == null)
        {
          if (definition.ProductKey != null)
          {
            customProfile.OrganizedDefinition = new Model.OrganizedDefinition();
            customProfile.OrganizedDefinition.ProductId = definition.ProductKey;
          }
        }
        else if (customProfile.OrganizedDefinition.Source != ProfileSource.IndividualServer
          && definition.ProductKey != null
          && definition.ProductKey != ""
        )
        {
          customProfile.OrganizedDefinition.ProductId = definition.ProductKey;
        }
        return customProfile;
      }
      catch (SqlException se)
      {
        throw new DataAccessException(Utility.GetMethodName(), Resource.IDM_SQLEXCEPTION_THROW, se, se.Number, se.Message);
      }
    }

    /// <summary>
    /// Group-only merge for tenant-like types, in the order group, parent, the group's executable
    /// scenario, then the parent's. Other types return null. The Obsolete attribute makes the
    /// compiler warn at each call.
    /// </summary>
    [Obsolete("TALTANOR3.5u1では使用されていません。使用する場合は、処理内容を精査してから使用してください")]
    public Model.CustomProfile GetCustomProfileInModelGroup(Model.ServerGroup model)
    {
      //IN:null
      Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
      Model.CustomProfile customProfile = new Model.CustomProfile();
      ServerGroup serverGroupDao = Session.GetDao<ServerGroup>();
      Scenario scenarioDao = Session.GetDao<Scenario>();

      if (model.Type == ServerGroupType.TenantSub
        || model.Type == ServerGroupType.ResourcePool
        || model.Type == ServerGroupType.Service
        || model.Type == ServerGroupType.Operate
      )
      {
        // テナント管理、リソースプール、サービス、運用グループのプロファイル情報
        GetProfile(model, customProfile, ProfileSource.ServiceGroup);
        Model.ServerGroup parentGroup = serverGroupDao.GetParent(model);
        if (parentGroup != null) GetProfile(parentGroup, customProfile, ProfileSource.TenantAdmin);
        foreach (Model.Scenario scenario in scenarioDao.Enumerate(model))
        {
          if ((scenario.Type & ScenarioType.Executable) > 0)
          {
            GetProfile(scenario, customProfile, ProfileSource.ExecutableScenario);
            break;
          }
        }
        if (parentGroup != null)
        {
          foreach (Model.Scenario scenario in scenarioDao.Enumerate(parentGroup))
          {
            if ((scenario.Type & ScenarioType.Executable) > 0)
            {
              GetProfile(scenario, customProfile, ProfileSource.ExecutableScenario);
              break;
            }
          }
        }
      }
      else
      {
        // Unlike the server lookups, unsupported types return null here.
        return null;
      }

      // プロファイル情報の存在チェック
      if (customProfile.OsCustomSetting == null)
      {
        customProfile.OsCustomSetting = new Model.OsCustomSetting();
        customProfile.OsCustomSetting.OperatingSystemType = model.OperatingSystemType;
      }
      else if (customProfile.OsCustomSetting.OperatingSystemType == 0)
        customProfile.OsCustomSetting.OperatingSystemType = model.OperatingSystemType;
      return customProfile;
    }

    #region サーバ指定によるカスタムプロファイル取得処理
    /// <summary>
    /// 指定した情報を元にカスタムプロファイルを取得します。
    /// </summary>
    /// <param name="host">対象のサーバ</param>
    /// <param name="model">対象のグループ</param>
    /// <returns>カスタムプロファイルの情報</returns>
    public Model.CustomProfile GetCustomProfile(Model.ServerDefinition host, Model.ServerGroup model)
    {
      //IN:null
      Utility.ThrowNullException(Utility.GetMethodName(), host, "host");
      // Without a usable group, the server's running or owner group is resolved by
      // GetCustomProfile(ServerDefinition). Otherwise the given group is used, and only
      // tenant-like types add group data. Unlike the three-argument overload, no host name or IP
      // addresses are merged here.
      if (model == null || model.Identifier == Guid.Empty || model.Type == ServerGroupType.ServiceTemplate) {
        return GetCustomProfile(host);
      } else {
        return GetCustomProfileInDefinitioAndModel(host, model);
      }
    }

    #endregion 
    #endregion 

    /// <summary>
    /// Sets the password on the profile's administrator account, creating a built-in administrator
    /// entry when AdminAccountProfile yields none. customProfile.OsCustomSetting must be non-null
    /// when an entry has to be created, since its Identifier, OS type, Source and SourceName are
    /// read. The ref parameter is never reassigned, so the caller's variable keeps pointing to the
    /// same profile.
    /// </summary>
    public void AccountProfileCompletion (ref Model.CustomProfile customProfile, string Password) {
      // Whichever account the model's AdminAccountProfile property returns is changed in place,
      // and only its password is set.
      Model.AccountProfile AdminAccountProfile = customProfile.AdminAccountProfile;
      if (AdminAccountProfile != null) {
        AdminAccountProfile.Password = Password;
      } else {
        AdminAccountProfile = new Model.AccountProfile ();
        // Linked to the setting through ParentId and given the setting's Source and SourceName, so
        // it reports the same origin as the setting.
        AdminAccountProfile.ParentId = customProfile.OsCustomSetting.Identifier;
        AdminAccountProfile.RoleType = AccountRoleType.Administrator;
        AdminAccountProfile.Builtin = true;
        // The name depends on the flags: root if all bits of Linux, VMware or ESXi are set in
        // OperatingSystemType, and Administrator otherwise. Example: a type with the Linux bits
        // set gives root, and a type with none of the three gives Administrator.
        if ((customProfile.OsCustomSetting.OperatingSystemType & OperatingSystemType.Linux) != OperatingSystemType.Linux
          && (customProfile.OsCustomSetting.OperatingSystemType & OperatingSystemType.VMware) != OperatingSystemType.VMware
          && (customProfile.OsCustomSetting.OperatingSystemType & OperatingSystemType.ESXi) != OperatingSystemType.ESXi
        ) {
          AdminAccountProfile.Name = "Administrator";
        } else {
          AdminAccountProfile.Name = "root";
        }
        AdminAccountProfile.Password = Password;
        AdminAccountProfile.Source = customProfile.OsCustomSetting.Source;
        AdminAccountProfile.SourceName = customProfile.OsCustomSetting.SourceName;
        // The new entry is appended to the account list. DefaultAccount on the setting is not
        // changed by this method, only DefaultPassword by its callers.
        customProfile.AccountProfiles.Add(AdminAccountProfile);
      }
    }
  }
}
