/*
 * Synchronizes a physical machine with the computer-system profile of a server definition inside
 * one CMDB transaction. Lock takes write locks on the machine and server definition, and Invoke
 * then does the work. If the server definition has no unnamed profile, Invoke builds one from the
 * machine's UUID, Path, NIC and HBA parts. Otherwise it checks the machine against the existing
 * profile and reconciles the machine's NIC/HBA parts through UpdateAddress. Either way the managed
 * account and its protocols are then copied between machine and server definition, and a warning
 * is reported if any existing setting was overwritten.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

using ZenvoNor;
using ZenvoNor.ActionSequence;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ActionSequence.Parts
{
	public class SyncLogicalMachineProfile : PartBase
	{
		/// <summary>
		/// Parameter keys read from PartsParams; the constructor registers each with the model type
		/// a caller must supply.
		/// </summary>
		const string SERVERGROUP = "serverGroup";
		const string MACHINE = "targetMachine";
		const string SERVERDEFINITION = "serverDefinition";
		const string WORKGROUP = "workGroup";

		public SyncLogicalMachineProfile()
		{
			this.PartsDescription = Resource.SyncLogicalMachineProfile_PartsDescription;
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(ZenvoNor.Model.ServerGroup)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(ZenvoNor.Model.Machine)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERDEFINITION, typeof(ZenvoNor.Model.ServerDefinition)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(WORKGROUP, typeof(ZenvoNor.Model.ServerGroup)));
		}

		/// <summary>
		/// Adds write locks for whichever of machine and server definition are present, before the
		/// base lock runs; a missing parameter is only reported later, by Invoke.
		/// </summary>
		public override void Lock()
		{
			Machine machine = PartsParams[MACHINE] as Machine;
			if (machine != null)
			{
				LockTarget.AddLockTargetId(machine.Identifier, ASLockManager.LockAction.write, true);
			}

			ServerDefinition serverDefinition = PartsParams[SERVERDEFINITION] as ServerDefinition;

			if (serverDefinition != null)
			{
				LockTarget.AddLockTargetId(serverDefinition.Identifier, ASLockManager.LockAction.write, true);
			}

			base.Lock();
		}

		/// <summary>
		/// Parameters are checked in order machine, server definition, work group, so the first
		/// missing one is the one reported.
		/// </summary>
		public override void Invoke()
		{
			Machine machine = PartsParams[MACHINE] as Machine;
			if (machine == null)
			{
				ThrowArgumentException(MACHINE);
			}

			ServerDefinition serverDefinition = PartsParams[SERVERDEFINITION] as ServerDefinition;

			if (serverDefinition == null)
			{
				ThrowArgumentException(SERVERDEFINITION);
			}

			ServerGroup workGroup = PartsParams[WORKGROUP] as ServerGroup;

			if (workGroup == null)
			{
				ThrowArgumentException(WORKGROUP);
			}

			// Either VM bit set in the Type flags is enough to skip, with only a log warning and
			// no return value set.
			if ((machine.Type & ZenvoNor.MachineType.VM) == ZenvoNor.MachineType.VM || (machine.Type & ZenvoNor.MachineType.VMTemplate) == ZenvoNor.MachineType.VMTemplate)
			{
				// When specified machine is a VM, the processing is skipped.
				Logger(DLevel.WARN, "Processing is skipped.(Machine is VM)");
				return;
			}

			// All DAOs share this session, so nothing below is saved unless Commit at the end is
			// reached; the early return inside skips it.
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				Dao.ServerDefinition serverDefinitionDao = session.GetDao<Dao.ServerDefinition>();
				Dao.PartsGroup partsGroupDao = session.GetDao<Dao.PartsGroup>();
				Dao.Parts partsDao = session.GetDao<Dao.Parts>();
				Dao.Machine machineDao = session.GetDao<Dao.Machine>();
				Dao.MachineAccount machineAccountDao = session.GetDao<Dao.MachineAccount>();
				Dao.Protocol protocolDao = session.GetDao<Dao.Protocol>();
				Dao.ComputerSystemProfile computerSystemProfileDao = session.GetDao<Dao.ComputerSystemProfile>();
				Dao.NetworkProfile networkProfileDao = session.GetDao<Dao.NetworkProfile>();
				Dao.StorageProfile storageProfileDao = session.GetDao<Dao.StorageProfile>();
				// Set whenever an existing setting is overwritten or cleared; it only triggers the
				// warning history entry before commit.
				bool FailFlag = false;

				// When the machine has a logical counterpart, processing moves to it, so it needs
				// its own write lock; the Lock method only covered the original machine.
				Machine logicalMachine = machineDao.ReadLogical(machine);

				if (logicalMachine != null)
				{
					//論理サーバの移動

					//情報設定
					SetReturnValue(MACHINE, logicalMachine);
					this.StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.LogicalMachine_Info_ChangeMachine, machine.Name, logicalMachine.Name), EventHistoryLevel.Information, Progress));

					//再度Lock実行
					PartsUtility.LockResourceWithRetry(this, logicalMachine.Identifier, ASLockManager.LockAction.write, true);

					//対象を入れ替えて処理を継続
					machine = logicalMachine;
				}

				ComputerSystemProfile profile = null;

				// Profiles flagged NamedFlag are passed over; the first unnamed one is the profile
				// to sync against.
				foreach(ComputerSystemProfile item in computerSystemProfileDao.Enumerate(serverDefinition))
				{
					if (item.NamedFlag == true)
					{
						continue;
					}
					else
					{
						profile = item;
						break;
					}
				}

				if (profile == null)
				{
					// Without a profile only a physical machine can create one; others end here
					// with an information message and no commit.
					if ((machine.MachineSubType & MachineSubType.PhysicalMachine) != MachineSubType.PhysicalMachine)
					{
						// Profileがない場合、物理サーバのみ作成可能
						StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.PhysicalMachine_Info_NoProfileSkip), EventHistoryLevel.Information, Progress));

						return;
					}

					// A new profile takes its UUID and name from the machine, so both must be set.
					if (machine.Uuid == Guid.Empty)
					{
						ThrowFailOperationException(Resource.FailedToSyncProfile, Resource.FailedToInvalidUUID);
					}

					if (string.IsNullOrEmpty(machine.Path))
					{
						ThrowFailOperationException(Resource.FailedToSyncProfile, Resource.FailedToInvalidProfileName);
					}

					// 指定したサーバ以外で、入力のProfileを使用しているサーバがないかを確認
					foreach(ServerDefinition item in serverDefinitionDao.Enumerate(workGroup))
					{
						// Profile names must be unique in the work group: any other server
						// definition whose unnamed profile has ProfileName equal to machine.Path
						// (culture-sensitive, case-sensitive) aborts the sync.
						if (item.Identifier == serverDefinition.Identifier)
						{
							continue;
						}
						else
						{
							foreach (ComputerSystemProfile itemProfile in computerSystemProfileDao.Enumerate(item))
							{
								if (itemProfile.NamedFlag == true)
								{
									continue;
								}
								
								if (itemProfile.ProfileName.Equals(machine.Path, StringComparison.CurrentCulture))
								{
									ThrowFailOperationException(Resource.FailedToSyncProfile, string.Format(CultureInfo.InvariantCulture, Resource.FailedToProfileAlreadyUsed, machine.Path, item.HostName));
								}
							}
						}
					}

					// profileの作成
					profile = new ComputerSystemProfile();
					if (string.IsNullOrEmpty(machine.Location) == false)
					{
						// Only the first '/'-separated segment of Location becomes the profile
						// name, e.g. "siteA/rack3" gives "siteA".
						string[] elements = machine.Location.Split("/".ToCharArray());
						profile.Name = (elements.Length > 0) ? elements[0] : null;
					}

					profile.Uuid = machine.Uuid;
					profile.ProfileName = machine.Path;

					// The profile must be created before the NIC/HBA entries below, because they
					// take its Identifier as ParentId.
					computerSystemProfileDao.Create(profile);
					computerSystemProfileDao.Connect(serverDefinition, profile);

					// NICの登録
					foreach (Model.Parts item in partsDao.Enumerate(machine, PartsType.Nic))
					{
						// Parts without an address are not registered.
						if (string.IsNullOrEmpty(item.Address) == false)
						{
							NetworkProfile networkProfile = new NetworkProfile();

							networkProfile.Type = NetworkType.NIC;
							networkProfile.ResourceType = ResourceType.NetworkProfile;
							if (string.IsNullOrEmpty(item.Location) == false)
							{
								// Location is parsed as a decimal index; a part without Location
								// gets -1.
								networkProfile.IndexId = Convert.ToInt32(item.Location);
							}
							else
							{
								networkProfile.IndexId = -1;
							}
							networkProfile.Address = item.Address;
							networkProfile.ParentId = profile.Identifier;

							networkProfileDao.Create(networkProfile);
						}
					}

					// HBAの登録
					foreach (Model.Parts item in partsDao.Enumerate(machine, PartsType.Hba))
					{
						if (string.IsNullOrEmpty(item.Address) == false)
						{
							StorageProfile storageProfile = new StorageProfile();

							storageProfile.Type = StorageType.HBA;
							storageProfile.ResourceType = ResourceType.StorageProfile;
							if (string.IsNullOrEmpty(item.Location) == false)
							{
								storageProfile.Number = Convert.ToInt32(item.Location);
							}
							else
							{
								storageProfile.Number = -1;
							}
							storageProfile.Address = item.Address;
							storageProfile.ExtendedAddress = item.ExpandedAddress;
							storageProfile.ParentId = profile.Identifier;

							storageProfileDao.Create(storageProfile);
						}
					}

					StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.LogicalMachine_Info_CreateProfile, machine.Name, serverDefinition.HostName), EventHistoryLevel.Information, Progress));

					// 完了情報履歴
				}
				else
				{
					// With an existing profile the machine must be physical; otherwise the sync
					// fails rather than skipping.
					if ((machine.MachineSubType & ZenvoNor.MachineSubType.PhysicalMachine) !=  ZenvoNor.MachineSubType.PhysicalMachine)
					{
						ThrowFailOperationException(Resource.FailedToSyncProfile, Resource.FailedToSpecifiedPhysicalMachine);
					}

					// Profile名のチェック
					if ((string.IsNullOrEmpty(machine.Path) == false) && (machine.Path.Equals(profile.ProfileName, StringComparison.CurrentCulture) == false))
					{
						// A machine Path that is set must match the profile name exactly; an empty
						// Path is accepted and overwritten below.
						ThrowFailOperationException(Resource.FailedToSyncProfile, Resource.FailedToConflictProfileName);
					}

					if (machine.Uuid != Guid.Empty)
					{
						// UUIDの整合性がとれているかのチェック(Profileのバージョンが3以上の場合FilteringSetting情報がProfileに存在するので、正しくUUIDが取得できない)
						if (Utility.CreateUuidList(machine.Uuid.ToByteArray()).Contains(profile.Uuid) == false)
						{
							ThrowFailOperationException(Resource.FailedToSyncProfile, Resource.FailedToConflictUuid);
						}
					}
					
					// The UUID is copied from the profile only when the machine has none and is
					// not protected.
					if (machine.Uuid == Guid.Empty && machine.ProtectFlag == false)
					{
						// UUIDの更新
						machine.Uuid = profile.Uuid;
						StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.LogicalMachine_Info_UpdateUUID, machine.Name), EventHistoryLevel.Information, Progress));
					}

					// Path always takes the profile name, so an empty Path is filled here.
					machine.Path = profile.ProfileName;
					machineDao.Update(machine);

					// MMCからのHBA/NIC登録対応
					// IndexIdで登録するHBA/NIC対応のため、NIC/HBA情報を表示用に取得
					List<NetworkProfile> NICProfileList = new List<NetworkProfile>();
					foreach (NetworkProfile item in networkProfileDao.Enumerate(profile))
					{
						// Only NIC entries with IndexId 1 or more are reconciled, so the -1 used
						// for NICs without Location is left out.
						if (item.IndexId >= 1)
						{
							NICProfileList.Add(item);
						}
					}

					// NIC処理
					if (NICProfileList.Count != 0)
					{
						// 既存のNICの存在チェック
						foreach(Model.Parts item in partsDao.Enumerate(machine, PartsType.Nic))
						{
							// A NIC part whose Location matches a profile IndexId but whose MAC
							// differs (case-insensitive) loses its Location, so UpdateAddress can
							// later give that index to the correct part.
							if (string.IsNullOrEmpty(item.Location) == false)
							{
								// IndexIdに登録されているNIC情報とLocation情報から取得したNIC情報の差異（MAC)をチェックする。
								NetworkProfile findNic = NICProfileList.Find(
									delegate(NetworkProfile mac)
									{
										return mac.IndexId == Convert.ToInt32(item.Location);
									}
								);
								if (findNic != null)
								{
									if (findNic.Address.Equals(item.Address, StringComparison.CurrentCultureIgnoreCase) == false)
									{
										// 差異がある場合Locationの情報を消去、更新対象としてフラグ設定
										item.Location = null;
										partsDao.Update(item);
										FailFlag = true;
									}
								}
							}
						}

						// SetNICInfoを行う
						foreach (NetworkProfile item in NICProfileList)
						{
							// The non-short-circuit | makes UpdateAddress run for every profile
							// entry even after FailFlag is already true.
							FailFlag = FailFlag | UpdateAddress(machine, item.IndexId.ToString(), item.Address, null, PartsType.Nic, session);
						}
					}

					// HBA処理
					// IndexIdで登録するHBA/NIC対応のため、NIC/HBA情報を表示用に取得
					List<StorageProfile> HBAProfileList = new List<StorageProfile>();
					foreach (StorageProfile item in storageProfileDao.Enumerate(profile))
					{
						// HBA Numbers start at 0, so only the -1 placeholder is excluded.
						if (item.Number >= 0)
						{
							HBAProfileList.Add(item);
						}
					}

					if (HBAProfileList.Count != 0)
					{
						// 既存のHBAの存在チェック
						PartsGroup hbaGroup = null;
						
						// HBAグループの取得
						foreach (PartsGroup item in partsGroupDao.Enumerate(machine))
						{
							// The first parts group of type Hba is used; with none, no existing
							// HBA is checked or disconnected here.
							if (item.Type == PartsGroupType.Hba)
							{
								hbaGroup = item;
								break;
							}
						}

						if (hbaGroup != null)
						{
							List<Model.Parts> disconnect = new List<Model.Parts>();

							foreach (Model.Parts item in partsDao.Enumerate(machine, PartsType.Hba))
							{
								if (string.IsNullOrEmpty(item.Location) == false)
								{
									// IndexIdに登録されているHBA情報とLocation情報から取得したHBA情報の差異をチェックする。
									StorageProfile findHba = HBAProfileList.Find(
										delegate(StorageProfile hba)
										{
											return hba.Number == Convert.ToInt32(item.Location);
										}
									);
									if (findHba != null)
									{
										if (findHba.Address.Equals(item.Address, StringComparison.CurrentCultureIgnoreCase) == false)
										{
											// 差異がある場合Locationの情報を消去、更新対象としてフラグ設定
											item.Location = null;
											// A mismatched HBA also becomes Shortage; if it has an
											// address and is connected to a disk array it is
											// collected for disconnection.
											item.ManagedStatus = ManagedStatus.Shortage;
											partsDao.Update(item);
											if ((string.IsNullOrEmpty(item.Address) == false) && (partsDao.IsConnectedDiskArray(item) == true))
											{
												// グループの切断
												disconnect.Add(item);
											}
											FailFlag = true;
										}
									}
								}
							}

							// グループの切断処理
							if (disconnect.Count != 0)
							{
								// Disconnection is done once, after the loop, for all collected
								// HBAs in the group.
								partsDao.Disconnect(hbaGroup, disconnect);
							}
						}

						// SetHBAInfoを行う
						foreach (StorageProfile item in HBAProfileList)
						{
							FailFlag = FailFlag | UpdateAddress(machine, item.Number.ToString(), item.Address, item.ExtendedAddress, PartsType.Hba, session);
						}
					}
				}

				// サーバアカウントビリティとプロトコルのコピー
				MachineAccount sourceAccount = machineAccountDao.Read(serverDefinition.Identifier, ConnectType.Managed);
				// Both reads use the Managed connect type: the source belongs to the server
				// definition, the target to the machine.
				MachineAccount targetAccount = machineAccountDao.Read(machine.Identifier, ConnectType.Managed);

				if (sourceAccount != null)
				{
					if (targetAccount != null)
					{
						// 移し変え先にすでにアカウント情報が存在した場合は上書き
						machineAccountDao.Delete(targetAccount);
						// An existing machine account is deleted and replaced by the server
						// definition's, which counts as an overwritten setting.
						FailFlag = true;
					}

					// The account is re-parented to the machine and created, then each protocol is
					// re-parented to the account's Identifier and created in turn.
					sourceAccount.ParentId = machine.Identifier;
					machineAccountDao.Create(sourceAccount);
					foreach (Protocol item in sourceAccount.Protocols)
					{
						item.ParentId = sourceAccount.Identifier;
						protocolDao.Create(item);
					}
				}
				else
				{
					if (targetAccount != null)
					{
						// アカウント情報をサーバ定義にコピーしないとサーバ削除後entityInfoに登録できないため、
						// アカウント情報をサーバ定義にコピーするだけの動作にする
						targetAccount.ParentId = serverDefinition.Identifier;
						// With no server-definition account, the machine's account and protocols
						// are copied to the server definition instead, so it keeps them once the
						// server is deleted.
						machineAccountDao.Create(targetAccount);

						foreach (Protocol item in targetAccount.Protocols)
						{
							item.ParentId = targetAccount.Identifier;
							protocolDao.Create(item);
						}

						StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.LogicalMachine_Info_CreateAccount, machine.Name, serverDefinition.HostName), EventHistoryLevel.Information, Progress));
					}
				}

				//情報履歴の登録
				if (FailFlag == true)
				{
					// One warning covers all overwrites made above.
					StatusDescriptionWithLevel(this, new MessageEventArgs(string.Format(CultureInfo.InvariantCulture, Resource.SyncLogicalMachineProfile_Warn_UpdateSetting), EventHistoryLevel.Warning, Progress));
				}

				session.Commit();
			}

			// The return value is set after commit, replacing any value set earlier for the
			// logical machine.
			SetReturnValue(MACHINE, machine);
		}

		/// <summary>
		/// アドレスの更新
		/// </summary>
		/// <param name="machine">対象機器</param>
		/// <param name="location">location情報</param>
		/// <param name="address">address情報</param>
		/// <param name="extendedAddress">extendedaddress情報</param>
		/// <param name="type">取得対象タイプ(NIC/HBA)</param>
		/// <param name="session">DB操作用セッション</param>
		/// <returns>処理結果(更新時に失敗としたものがあればtrue)</returns>
		private bool UpdateAddress(Machine machine, string location, string address, string extendedAddress, PartsType type, Transaction session)
		{
			// Returns true only when an existing part of the machine had its Location or extended
			// address changed; matching, re-attaching or creating parts returns false.
			Dao.PartsGroup partsGroupDao = session.GetDao<Dao.PartsGroup>();
			Dao.Parts partsDao = session.GetDao<Dao.Parts>();
			PartsGroupCollection partsGroupCollection = null;
			PartsCollection partsCollection = null;


			// 対象のグループを取得
			PartsGroup partsGroup = null;

			foreach (PartsGroup item in partsGroupDao.Enumerate(machine))
			{
				// Both NIC and HBA parts are attached to the machine's parts group of type Hba.
				if (item.Type == PartsGroupType.Hba)
				{
					partsGroup = item;
					break;
				}
			}

			// HBAグループが存在しない場合は新しく作る
			if (partsGroup == null)
			{
				// A machine without that group gets a new one, and the search among the machine's
				// own parts is skipped.
				partsGroup = new PartsGroup();
				partsGroup.Type = PartsGroupType.Hba;

				partsGroupDao.Create(partsGroup);

				partsGroupCollection = new PartsGroupCollection();

				partsGroupCollection.Add(partsGroup);

				partsGroupDao.Connect(machine, partsGroupCollection);
			}
			else
			{
				// データIDを比較して更新対象を探す(存在する場合は情報を更新)
				foreach (Model.Parts item in partsDao.Enumerate(machine, type))
				{
					// Parts are matched by address, case-insensitively; e.g. profile index "0" for
					// a part at Location "1" rewrites Location to "0" and returns true.
					if ((item.Address != null) && item.Address.Equals(address, StringComparison.CurrentCultureIgnoreCase))
					{
						bool FailFlag = false;

						// 更新対象発見
						// 情報の更新
						if (extendedAddress != null)
						{
							// The extended address is only compared when one is passed, so NIC
							// calls (null) never change it.
							if ((item.ExpandedAddress == null) || item.ExpandedAddress.Equals(extendedAddress, StringComparison.CurrentCultureIgnoreCase) == false)
							{
								item.ExpandedAddress = extendedAddress;

								FailFlag = true;
							}
						}

						if ((item.Location == null) || item.Location.Equals(location, StringComparison.CurrentCultureIgnoreCase) == false)
						{
							item.Location = location;

							FailFlag = true;
						}

						// Every matched part is marked InfoAcquired, whether or not anything
						// changed.
						item.ManagedSubStatus |= ManagedSubStatus.InfoAcquired;
						
						partsDao.Update(item);

						return FailFlag;
					}
				}
			}

			// An HBA not on this machine is searched among all HBA parts with the same address
			// whose status is not Normal, and is taken over by this machine.
			if (type == PartsType.Hba)
			{
				// アドレスを比較して更新対象を探す(存在する場合は情報を更新)
				foreach (Model.Parts item in partsDao.Enumerate(type))
				{
					if ((item.Address != null) && (item.ManagedStatus != ManagedStatus.Normal) && (item.Address.Equals(address, StringComparison.CurrentCultureIgnoreCase)))
					{
						// 更新対象発見
						// 情報の更新
						if (extendedAddress != null)
						{
							item.ExpandedAddress = extendedAddress;
						}

						item.Location = location;
						item.ManagedStatus = ManagedStatus.Normal;
						item.ManagedSubStatus |= ManagedSubStatus.InfoAcquired;
						
						partsDao.Update(item);

						// ParentIdを新規作成のParts用に獲得
						partsCollection = new PartsCollection();

						partsCollection.Add(item);

						// Connecting the taken-over HBA to the group attaches it to this machine.
						partsDao.Connect(partsGroup, partsCollection);

						return false;
					}
				}

				// An HBA address found nowhere is only logged; no part is created for it.
				Logger(DLevel.WARN, string.Format(CultureInfo.InvariantCulture, Resource.SyncLogicalMachineProfile_Warn_NotfoundHba, address));
				return false;
			}

			// 更新対象が見つからない場合は新しく作る
			Model.Parts parts = new Model.Parts();

			// Only NICs reach this point: a new part is created with the profile's address and
			// index and marked Added.
			parts.Address = address;
			if (extendedAddress != null)
			{
				parts.ExpandedAddress = extendedAddress;
			}
			parts.Location = location;
			parts.Type = type;
			parts.ManagedStatus = ManagedStatus.Normal;
			// Added together with InfoAcquired marks the part as created by this sync.
			parts.ManagedSubStatus = ManagedSubStatus.InfoAcquired | ManagedSubStatus.Added;

			partsDao.Create(parts);

			partsCollection = new PartsCollection();

			partsCollection.Add(parts);

			partsDao.Connect(partsGroup, partsCollection);

			return false;
		}
	}
}
