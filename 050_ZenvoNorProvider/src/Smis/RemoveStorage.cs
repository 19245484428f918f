/*
 * Removes a VM host's storage connections from disk arrays managed over SMI-S, and updates the
 * configuration database to match. Worker holds a shared operation lock and opens one database
 * transaction. It then groups the host's volumes and HBAs into MaskingData entries, keyed by array
 * and controller. For each entry it connects to the array's manager and compares the database
 * targets with the LUs and hardware IDs that are really on the protocol controller. It calls
 * HidePaths, waits through OperationSuspend if the array starts a job, removes the
 * volume-controller relations in the database, and may delete hardware IDs. workerResume is the
 * callback that OperationSuspend calls when the wait ends, and it reports completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.WBEM.Storage;
using ZenvoNor.WBEM;

namespace ZenvoNor.Provider.Smis {

	/// <summary>
	/// Implements deleting storage operations.
	/// </summary>
	public class RemoveStorage : SmisOperationBase, IRemoveStorage {

		/// <summary>
		/// Gets machine profile.
		/// </summary>
		public MachineProfile MachineProfile {
			get { return this.machineProfile; }
		}

		/// <summary>
		/// Model instance of deleting machine.
		/// </summary>
		private MachineProfile machineProfile;

		/// <summary>
		/// Manager that the current WBEM client in Worker is connected to. Worker compares it with
		/// each MaskingData entry's manager to decide whether it must connect again before using
		/// the client.
		/// </summary>
		private Manager targetManager;

		/// <summary>
		/// The constructor of RemoveStorage class.
		/// It calls the constructor of parent class(SmisOperationBase).
		/// </summary>
		/// <param name="manager">Disk array management system.</param>
		/// <param name="machineProfile">VM host</param>
		public RemoveStorage(Manager manager, MachineProfile machineProfile) : base(manager:manager, createWatcher:true) {
			// The profile supplies the TargetID of the machine and the storage profiles that
			// Worker turns into removal work.
			this.machineProfile = machineProfile;
			// Uses the HidePaths timeout for this operation instead of the base default.
			base.Timeout = EnvironmentData.HidePathsTimeout;
		}

		/// <summary>
		/// This method overrides worker method of OperationBase, 
		/// and performs deletion of storage asynchronously( in background thread).
		/// </summary>
		protected override void Worker() {
			try {
				SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(Resources.TraceRemoveStorage, Resources.Start));
				// Serializes this work with other operations that lock SmisProvider.OpeLockObj, so
				// database reads and array changes do not interleave with theirs.
				lock(SmisProvider.OpeLockObj) {
					SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(">>>> Get the lock, and began '{0}'.", this.Name));

					#region HidePathsに必要な情報の抽出

					// 抽出したArrayごとのリソース情報をイテレータ内で格納するためのディクショナリ
					Dictionary<string, MaskingData> maskingDatas = new Dictionary<string, MaskingData>();

					// Every read, update and disconnect below shares this one transaction. It is
					// committed only after all entries are processed, or just before a connection
					// failure is rethrown.
					using(var tx = Cmdb.Default.GetTransaction()) {
						var managerDao = tx.GetDao<Dao.Manager>();
						var diskArrayDao = tx.GetDao<Dao.DiskArray>();
						var diskControllerDao = tx.GetDao<Dao.DiskController>();
						var diskVolumeDao = tx.GetDao<Dao.DiskVolume>();
						var diskPartitionDao = tx.GetDao<Dao.DiskPartition>();
						var machineDao = tx.GetDao<Dao.Machine>();
						var partsDao = tx.GetDao<Dao.Parts>();

						// Set before any volumes are enumerated, because the loop below reads each
						// volume's ExtendedParameters["LUNName"] and ["Namespace"] of related
						// records.
						diskVolumeDao.ExtendedParameterFlag = true;

						// 操作対象の機器情報を取得
						var machine = machineDao.Read(new Guid(this.machineProfile.ComputerSystemProfile.ExtendedParameters["TargetID"]));
						// 機器情報のHBA情報を取得
						var partsToMachine = new List<Parts>(partsDao.Enumerate(machine, PartsType.Hba));

						// 指定されたVMホストに含まれるストレージ情報を処理対象として抽出
						foreach(var storageProfile in this.machineProfile.StorageProfiles) {
							// 抽出したVMホスト内にある、ブレード接続DISKを処理対象として抽出
							var diskArray = diskArrayDao.Read(storageProfile.TargetGuid);

							// (1)[Incoming] DiskArray
							if(diskArray == null) {
								SmisProviderLog.DebugLog(this.Name, DLevel.WARN, Resources.ErrorNotExistDiskArray);
								continue;
							}

							// アレイ情報からエージェントマネージャ情報を取得
							Manager managerToArray = null;
							// Only the first manager linked to the array is used. Arrays whose
							// manager is missing or is not an SMI-S manager are skipped without
							// error.
							foreach(var item in managerDao.Enumerate(diskArray)) {
								managerToArray = item;
								break;
							}
							if(managerToArray == null || managerToArray.Type != ManagerType.Smis) {
								SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(Resources.TraceNotManagementArray, diskArray.Name));
								continue;
							}

							// (2)[Incoming] StorageProfile in MachingProfile
							if(string.IsNullOrEmpty(storageProfile.Name)) {
								SmisProviderLog.DebugLog(this.Name, DLevel.INFO, Resources.ErrorNameNotSpecified);
								continue;
							}

							// (3)[DB] DiskVolume
							List<DiskVolume> volumesFromArray = new List<DiskVolume>(diskVolumeDao.Enumerate(diskArray));
							// Volumes are matched by exact, case-sensitive name against the
							// profile, and the first match wins.
							DiskVolume volumeToArray = volumesFromArray.Find((DiskVolume vol) => {
								return (vol.Name == storageProfile.Name);
							});
							if(volumeToArray == null) {
								SmisProviderLog.DebugLog(this.Name, DLevel.WARN, string.Format(Resources.ErrorNotExistDiskVolume, storageProfile.Name));
								continue;
							}
							// A volume already flagged with the Wait sub-status is left alone, so
							// a pending deletion is not processed twice.
							if((volumeToArray.ManagedSubStatus & ManagedSubStatus.Wait) == ManagedSubStatus.Wait) {
								SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(Resources.TraceDeletePendingDiskVolume, volumeToArray.Name));
								continue;
							}

							// (4)[DB] Parts
							Parts hbaToMachine = partsToMachine.Find((Parts parts) => {
								// The HBA is matched by address, ignoring case under the current
								// culture. Parts with a null or empty address can never match.
								return (!string.IsNullOrEmpty(parts.Address) ? parts.Address.Equals(storageProfile.Address, StringComparison.CurrentCultureIgnoreCase) : false);
							});
							if(hbaToMachine == null) {
								SmisProviderLog.DebugLog(this.Name, DLevel.WARN, string.Format(Resources.ErrorNotExistHBA, storageProfile.Address));
								continue;
							}
							if((hbaToMachine.ManagedSubStatus & ManagedSubStatus.Wait) == ManagedSubStatus.Wait) {
								SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(Resources.TraceDeletePendingHba, hbaToMachine.Address));
								continue;
							}

							// (5)[DB] ControllerConfService1 - DiskController
							List<DiskController> controllersFromHba = new List<DiskController>(diskControllerDao.Enumerate(hbaToMachine));
							// (6)[DB] ControllerConfService1 - DiskController
							List<DiskController> controllersFromArray = new List<DiskController>(diskControllerDao.Enumerate(diskArray));
							// (7)[DB] ControllerConfService2 - DiskController
							List<DiskController> controllersToVolume = new List<DiskController>(diskControllerDao.Enumerate(volumeToArray));
							// Only the HBA-side list is checked here. If the array or volume lists
							// are empty, the loop below simply adds nothing.
							if(controllersFromHba.Count == 0) {
								SmisProviderLog.DebugLog(this.Name, DLevel.WARN, string.Format(Resources.ErrorNotExistDiskController, hbaToMachine.Address));
								continue;
							}

							foreach(var conViaParts in controllersFromHba) {
								// A controller counts only if it is reachable from both the HBA
								// and the array. Controllers seen only from the HBA are ignored.
								DiskController controllerDBViaArray = controllersFromArray.Find((DiskController sg) => { return sg.Identifier == conViaParts.Identifier; });
								if(controllerDBViaArray != null) {
									// For example, array "A1" with controller "C7" gives key
									// "A1/C7". Every volume and HBA that shares that array and
									// controller collects into the same MaskingData.
									string key = string.Format("{0}/{1}", diskArray.Identifier, controllerDBViaArray.Identifier);
									MaskingData maskingData = null;

									// dictionaryから、指定Arrayのリソース情報を取得
									if(maskingDatas.ContainsKey(key)) {
										maskingData = maskingDatas[key];
									} else {
										maskingData = maskingDatas[key] = new MaskingData();
									}

									// Managerに関する情報を格納する
									maskingData.Manager = managerToArray;

									// ArrayNameと対応するコントローラ情報を格納する
									maskingData.Array = diskArray;

									// DBから取得したコントローラ情報を格納する
									maskingData.Controller = controllerDBViaArray;

									#region HidePathsに必要な値の整理

									// DBから取得したLUのNameを格納する
									if(!maskingData.LUs.ContainsKey(volumeToArray.ExtendedParameters["LUNName"])) {
										// LUs are keyed by LUNName, so if two profiles resolve to
										// the same LU, the first volume stored is kept.
										maskingData.LUs[volumeToArray.ExtendedParameters["LUNName"]] = volumeToArray;
									}

									//DBから取得したHBA情報を格納する
									//追加するHBA情報はプロビジョニングサーバが命名規則から決定した名前
									if(!maskingData.Initiators.ContainsKey(hbaToMachine.Address)) {
										maskingData.Initiators[hbaToMachine.Address] = hbaToMachine;
									}

									//VMホストから取得した、SDKのstorageProfile.diskTypeをエージェントのPlatformTypeに格納する
									maskingData.PlatformType = storageProfile.DiskType;
									#endregion

									// The volume is queued for database disconnection only if it
									// is currently related to this controller. Otherwise the
									// relation is already gone and is only logged.
									DiskController sourceController = controllersToVolume.Find((DiskController sg) => { return sg.Identifier == controllerDBViaArray.Identifier; });
									if(sourceController != null) {
										// DBから取得したHBA情報を格納する
										if(!maskingData.RelationVolumeList.ContainsKey(volumeToArray.ExtendedParameters["LUNName"])) {
											maskingData.RelationVolumeList[volumeToArray.ExtendedParameters["LUNName"]] = volumeToArray;
										}                                   
									} else {
										SmisProviderLog.DebugLog(this.Name, DLevel.NOTICE, string.Format(Resources.TraceAlreadyDisconnectedDiskVolume, volumeToArray.Name, controllerDBViaArray.Name));
									}
								}
							}
						}

						// No array, volume, HBA and controller combination survived the checks, so
						// the method returns without touching the array or committing.
						if(maskingDatas.Count == 0) {
							SmisProviderLog.DebugLog(this.Name, DLevel.NOTICE, string.Format(Resources.ErrorNotExistDiskController, "MaskingDataCount=0"));
							return;
						}

						// 動的Providerの一つのインスタンスが一つの管理ソフトに接続する想定のため
						WbemStorageClient client = null;
						foreach(var kv in maskingDatas) {

							// A new connection is made only when this entry's manager differs from
							// the one used last. Otherwise the existing client is reused.
							if(this.targetManager == null || this.targetManager.Identifier != kv.Value.Manager.Identifier) {
								this.targetManager = kv.Value.Manager;

								// UAHの仕様に合わせた重複接続時の例外をrethrowする際にDB更新する
								try {
									client = ConnectionCheck(this.targetManager, this.targetManager.ExtendedParameters["Namespace"]);
								} catch(Exception) {
									// Manager情報を更新するとAgentを再起動し、Agentが管理ソフトに再接続することになるが、
									// 管理ソフトとの接続確認は本メソッドが必ず排他処理の中で実行されるため、
									// 既にこのAgentが管理ソフトと接続中の状態で管理ソフトからの接続確認リクエストを受け付けることはない
									managerDao.Update(this.targetManager);
									// On connection failure the manager record is updated and
									// committed before the exception is rethrown, so that update
									// persists even though the removal fails.
									tx.Commit();
									throw;
								}
								// After a successful connection the manager record is also
								// updated, but inside the transaction that is committed at the
								// end.
								managerDao.Update(this.targetManager);
							}

							// The namespace is set on every entry, because arrays under one
							// manager each carry their own Namespace parameter.
							client.CIMNameSpace = client.DefaultNameSpace = kv.Value.Array.ExtendedParameters["Namespace"];
							client.Initialize(System.IO.Path.Combine(Utility.GetConfDirectoryPath(), EnvironmentData.SmisClientConfFld));

							// ストレージシステム名からComputerSystemのオブジェクトパスを取得
							var computerSystem = ComputerSystemObj.GetInstance(client, kv.Value.Array.ExtendedParameters["RawInstanceName"]);

								// 事前情報ダンプ
								SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format("//// [Target] ComputerSystem={0}", kv.Value.Array.Name));
								SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format("//// [Target] ProtocolController={0}", kv.Value.Controller.Name));
								SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format("//// [Target] LUNames={0}", string.Join(",", kv.Value.LUs.Keys.Select(x => x.ToString()).ToArray())));
								SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format("//// [Target] InitiatorPortIDs={0}", string.Join(",", kv.Value.Initiators.Keys.Select(x => x.ToString()).ToArray())));

								// コントローラ構成サービスのObjectPathを決める
								ControllerConfigurationServiceObj controllerConfigurationService = null;
								// Only the first controller configuration service is used. Without
								// one, this entry is skipped entirely, including its database
								// disconnects.
								foreach(var svc in computerSystem.EnumerateControllerConfigurationService()) {
									controllerConfigurationService = svc;
									break;
								}
								if(controllerConfigurationService == null) {
									SmisProviderLog.DebugLog(this.Name, DLevel.WARN, string.Format(Resources.ErrorNotExistService, "Controller Configuration Service", computerSystem.Name));
									continue;
								}

								// ストレージハードウェアID管理サービスのObjectPathを決める
								StorageHardwareIDManagementServiceObj storageHardwareIDManagementService = null;
								// This service may stay null. That is tolerated until hardware-ID
								// deletion is attempted further down.
								foreach(var mms in computerSystem.EnumerateStorageHardwareIDManagementService()) {
									storageHardwareIDManagementService = mms;
									break;
								}

								// プロトコルコントローラから実体を決める
								ProtocolControllerObj controller = ProtocolControllerObj.GetInstance(client, kv.Value.Controller.ExtendedParameters["RawInstanceName"]);

								// (1)Real LU
								List<string> luNamesReal = new List<string>();
								// These LU names are what the array currently reports for the
								// controller, as opposed to what the database expects.
								foreach(var volume in controller.EnumerateStorageVolume()) {
									luNamesReal.Add(volume.Name);
								}
								// (2)Target LU
								List<string> luNamesToTarget = new List<string>();
								foreach(var luName in kv.Value.LUs.Keys) {		// LUNName（Primary/mirrorのLUN名）
									// A target LU that the controller no longer exposes was
									// already disconnected, so it is left out of the HidePaths
									// request.
									if( !luNamesReal.Contains(luName)) {
										SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(Resources.TraceDuplicateDisconnectedDiskVolume, luName, kv.Value.Controller.Name));
										continue;
									}
									luNamesToTarget.Add(luName);
								}

								// (3)Real InitiatorPortIDs
								List<string> initiatorPortIDsReal = new List<string>();
								foreach (var sh in controller.EnumerateStorageHardwareID()) {
									var hardwareIDReal = sh.StorageID;
									if (sh.IDType == 2) {
										// Sixteen hex digits are reformatted into hyphenated
										// groups, for example "0123456789abcdef" becomes
										// "0123-4567-89ab-cdef", so they compare with HBA
										// addresses stored in that form.
										hardwareIDReal = Regex.Replace(sh.StorageID, @"([a-fA-F0-9]{4})([a-fA-F0-9]{4})([a-fA-F0-9]{4})([a-fA-F0-9]{4})", "$1-$2-$3-$4");
									}
									initiatorPortIDsReal.Add(hardwareIDReal);
								}
								// (4)Target InitiatorPortIDs
								List<string> initiatorPortIDsToTarget = new List<string>();
								foreach(var kvInitiator in kv.Value.Initiators) {
									// 一つのDiskArrayを複数のBlade（=複数のHBA）から参照しているときに、既にHidePathsを実施したエントリの二重実行防止。
									if (initiatorPortIDsReal.All((string x) => { return (!x.Equals(kvInitiator.Key, StringComparison.CurrentCultureIgnoreCase)); })) {
										    SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(Resources.TraceDuplicateDisconnectedHardwareID, kvInitiator.Key, kv.Value.Controller.Name));
										    continue;
									}
									// Only HBAs with both the Define and Consistency sub-status
									// bits set are sent to the array.
									if ((kvInitiator.Value.ManagedSubStatus & (ManagedSubStatus.Define | ManagedSubStatus.Consistency)) != (ManagedSubStatus.Define | ManagedSubStatus.Consistency)) {
										SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(Resources.TraceUnconfirmedHBA, kvInitiator.Key, kv.Value.Controller.Name));
										continue;
									}
									// Hyphenated 4x4 hex addresses are sent without hyphens, for
									// example "0123-4567-89ab-cdef" becomes "0123456789abcdef",
									// which reverses the formatting applied to the real IDs above.
									if (Regex.IsMatch(kvInitiator.Key, string.Format("^{0}{{4}}-{0}{{4}}-{0}{{4}}-{0}{{4}}$", "(\\d|[a-f])"), RegexOptions.IgnoreCase)) {
                                        initiatorPortIDsToTarget.Add(kvInitiator.Key.Replace("-", ""));
                                    } else {
                                        initiatorPortIDsToTarget.Add(kvInitiator.Key);
                                    }
								}

								SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format("//// [Real] ProtocolController={0}", controller.ElementName));
								SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format("//// [Real] LUNames={0}", string.Join(",", luNamesReal)));
								SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format("//// [Real] InitiatorPortIDs={0}", string.Join(",", initiatorPortIDsReal)));

								// TargetのすべてのすべてのボリュームがProtocolControllerに接続されていない場合は、
								// Targetの全てのInitiatorPortIDsを配備から解除する
								if (luNamesToTarget.Count != luNamesReal.Count) {
									initiatorPortIDsToTarget.Clear();
								}

								// デフォルト設定時のケース
								if(luNamesToTarget.Count == 0 && initiatorPortIDsToTarget.Count == 0) {
									SmisProviderLog.DebugLog(this.Name, DLevel.NOTICE, string.Format("Skip masking: {0}", kv.Value.Controller.Name));
									// VolumeとControllerのリレーションを消す
									foreach(var item in kv.Value.RelationVolumeList.Values) {
										diskVolumeDao.Disconnect(kv.Value.Controller, new DiskVolume[] { item });
										SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(Resources.TraceDisconnectedDiskVolume, item.Name, kv.Value.Controller.Name));
									}
									continue;
								}

								// ハードウェアIDの実体の有無は問わずに、運用ストレージ上から参照を削除する
                                var result = controllerConfigurationService.HidePaths(luNamesToTarget, initiatorPortIDsToTarget, controller.InstanceName);

								ProtocolControllerObj controllerVirtualElement = null;

								// A job-started return value means the array works asynchronously.
								// OperationSuspend waits until the watcher sees JobState.Completed
								// or the remaining time runs out, then calls workerResume.
								if(result._Message._SimpleRsp._MethodResponse._ReturnValue.ConvertToString() == SMISObjectBase.CIM_RETURN_JOBSTART) {
									// 時間のかかる処理を実施中に中止要求が発生した時のケアを忘れずに
									this.OperationSuspend(new InvokeStatusWatcher(this.targetManager, client, result, JobState.Completed, this.TimeLeft), this.workerResume);
									// On cancel or failure during the wait, the method returns
									// before tx.Commit(), so updates made in this transaction are
									// not committed by this method.
									if(this.Canceled || this.Exception != null) {
										return;
									}

									// 取り出し可能なObjectPathList情報、取り出し可能なProtocolController情報
									foreach(var item in JobObj.EnumerateProtocolController(client, SmisUtility.GetOutParam(result, "Job"))) {
										controllerVirtualElement = item;
										break;
									}
								} else {
									// 取り出し可能なProtocolController情報
									controllerVirtualElement = ProtocolControllerObj.GetInstance(client, SmisUtility.GetOutParam(result, "ProtocolControllers"));
								}

								// No controller came back after HidePaths, so the raw names stored
								// for it are cleared in the database.
								if(controllerVirtualElement == null) {
									SmisProviderLog.DebugLog(this.Name, DLevel.NOTICE, string.Format("May have been deleted SPC. [{0}]", kv.Value.Controller.Name));
									kv.Value.Controller.ExtendedParameters["RawInstanceName"] = "";
									kv.Value.Controller.ExtendedParameters["RawControllerName"] = "";
									diskControllerDao.Update(kv.Value.Controller);
								}

								// VolumeとControllerのリレーションを消す
								foreach(var item in kv.Value.RelationVolumeList.Values) {
									diskVolumeDao.Disconnect(kv.Value.Controller, new DiskVolume[] { item });
									SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(Resources.TraceDisconnectedDiskVolume, item.Name, kv.Value.Controller.Name));
								}

								// TargetのすべてのボリュームがProtocolControllerに接続されていない場合に未知のStorgeHardwareIDに対する操作は実施されない
								// このため、TargetのすべてのボリュームがProtocolControllerに接続されていない場合はStorgeHardwareID削除処理スルー
								if(luNamesToTarget.Count == luNamesReal.Count) {
									if (storageHardwareIDManagementService == null) {
										SmisProviderLog.DebugLog(this.Name, DLevel.WARN, string.Format(Resources.ErrorNotExistService, "StorageHardwareID Management Service", computerSystem.Name));
										// Skips only the hardware-ID cleanup of this entry. Its
										// volume relations were already disconnected above.
										continue;
									}
									var hardwareIDs = new List<StorageHardwareIDObj>(storageHardwareIDManagementService.EnumerateStorageHardwareID());
									foreach (var initiator in kv.Value.Initiators) {
										if((initiator.Value.ManagedSubStatus & (ManagedSubStatus.Define | ManagedSubStatus.Consistency))
											!= (ManagedSubStatus.Define | ManagedSubStatus.Consistency)) {
											SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(Resources.TraceUnconfirmedHBA, initiator.Key, kv.Value.Controller.Name));
											continue;
										}
										string hardwareId = "";
										if (Regex.IsMatch(initiator.Key, string.Format("^{0}{{4}}-{0}{{4}}-{0}{{4}}-{0}{{4}}$", "(\\d|[a-f])"), RegexOptions.IgnoreCase)) {
											hardwareId = initiator.Key.Replace("-", "");
										} else {
											hardwareId = initiator.Key;
										}
										// The unhyphenated form is compared with StorageID,
										// ignoring case.
										var hardwareIDObj = hardwareIDs.Find((StorageHardwareIDObj hardwareID) => { return hardwareID.StorageID.Equals(hardwareId, StringComparison.CurrentCultureIgnoreCase); });
										if(hardwareIDObj != null) {
											// ハードウェアIDが配備から解除された場合のプロトコルコントローラ存在チェック
											var someSpcList = new List<ProtocolControllerObj>(hardwareIDObj.EnumerateProtocolController(controllerConfigurationService));
											// A hardware ID still linked to any protocol
											// controller of the service is kept, and only unused
											// ones are deleted.
											if (someSpcList.Count != 0) {
												SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format("StorageHardwareID has been used. [{0}-{1}]", hardwareIDObj.StorageID, string.Join(",", someSpcList.Select(x => x.ElementName).ToArray())));
											} else {
												SmisProviderLog.DebugLog(this.Name, DLevel.NOTICE, string.Format("Delete StorageHardwareID. [{0}]", hardwareIDObj.StorageID));
												// プロトコルコントローラが割り当てられていないストレージハードウェアIDを削除
												storageHardwareIDManagementService.DeleteStorageHardwareID(hardwareIDObj);
											}
										}
									}
                                }
						}

						#endregion
						// Single commit covering all entries' database changes.
						tx.Commit();
					}
				}
				SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(Resources.TraceRemoveStorage, Resources.End));
			}
			catch(ThreadAbortException) {
				// An aborted worker thread is reported as a canceled completion rather than as a
				// failure.
				SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(Resources.TraceOperationCanceled, this.Name));
				this.OperationCompleted(true, null);
				return;
			} catch(Exception ex) {
				// Every other exception is converted by ParseException and thrown from the worker.
				throw ParseException(this.Name, ex);
			}
		}
		
		/// <summary>
		/// 操作再開の際、呼ばれる実際のコールバック。
		/// 副作用としてAPへ通知を行う。
		/// </summary>
		/// <param name="canceled">キャンセルの有無</param>
		/// <param name="exception">例外</param>
		void workerResume(bool canceled, Exception exception) {
			// A timeout gets an extra warning. Every exception is logged as an error before
			// completion is reported with the same values.
			if( exception != null ) {
				if( exception is TimeoutException ) {
					SmisProviderLog.DebugLog(this.Name, DLevel.WARN, Resources.ErrorConfirmTimeout);
				}
				SmisProviderLog.DebugLog(this.Name, DLevel.ERROR, exception);
			}
			this.OperationCompleted(canceled, exception);
			SmisProviderLog.DebugLog(this.Name, DLevel.INFO, string.Format(Resources.TraceCancelState, canceled));
		}
	}
}
