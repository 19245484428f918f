/*
 * Detaches a machine's storage from Clarix disk arrays and records the disconnection in the
 * configuration database. Worker reads the target machine and its host name inside one
 * transaction, gathers HBA-connected volumes with CreateHbaInfo, and then groups each Clarix disk
 * controller with its matching volumes by disk array. For each array it groups controllers by
 * storage group name and reads the array's storage groups through the CLI. It then removes each
 * volume's HLU and disconnects the volumes in the database. When no other LU remains in a group,
 * it also disconnects the host and removes its HBAs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ZenvoNor;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;

using DiskArrayDao = ZenvoNor.ConfigurationManagement.Dao.DiskArray;
using DiskControllerDao = ZenvoNor.ConfigurationManagement.Dao.DiskController;
using DiskVolumeDao = ZenvoNor.ConfigurationManagement.Dao.DiskVolume;
using DiskVolumeDetailDao = ZenvoNor.ConfigurationManagement.Dao.DiskVolumeDetail;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;

namespace ZenvoNor.Provider.Clarix
{
	/// <summary>
	/// Implements the remove storage.
	/// </summary>
	public class RemoveStorage : ClarixProviderBase, IRemoveStorage
	{
		/// <summary>
		/// Profile of the machine whose storage is removed; Worker turns
		/// ExtendedParameters["TargetID"] into the machine's GUID.
		/// </summary>
		private MachineProfile machineProfile;

		/// <summary>
		/// Gets a machine profile.
		/// </summary>
		public MachineProfile MachineProfile
		{
			get { return machineProfile; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoveStorage" /> class.
		/// </summary>
		/// <param name="manager">The manager object.</param>
		/// <param name="machineProfile">A machine profile.</param>
		public RemoveStorage(Manager manager, MachineProfile machineProfile):base(manager,false)
		{
			this.machineProfile = machineProfile;
		}

		/// <summary>
		/// Execute the operation.
		/// </summary>
		protected override void Worker()
		{
			// The outer handler passes every exception through ParseException with this
			// operation's name, including the OperationException built by the inner CLI handler.
			try
			{
				// Keyed by every disk array the manager has in the database; each value holds
				// controller, part and volume bundles for that array. Arrays whose list stays
				// empty are logged and skipped later.
				Dictionary<DiskArray, List<storageInfo>> storageInfoList = new Dictionary<DiskArray, List<storageInfo>>();

				// DebugLog開始
				ClarixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE,
					string.Format(Resources.TraceRemoveStorage, Resources.Start));

				// Reused in each CLI step: first it holds the argument string, then the output
				// that ExecuteCmd returns.
				string cmdResult = null;

				try
				{
					// The DAO reads and the Disconnect calls share this transaction. Commit is
					// reached only if no exception escapes the array loop, and CLI commands
					// already sent to an array are not undone by that.
					using (Transaction transaction = Cmdb.Default.GetTransaction())
					{
						//ボリューム（DiskController）情報を取得
						DiskArrayDao diskArrayDao = transaction.GetDao<DiskArrayDao>();
						DiskControllerDao diskControllerDao = transaction.GetDao<DiskControllerDao>();
						DiskVolumeDao diskVolumeDao = transaction.GetDao<DiskVolumeDao>();
						DiskVolumeDetailDao diskVolumeDetailDao = transaction.GetDao<DiskVolumeDetailDao>();

						MachineDao machineDao = transaction.GetDao<MachineDao>();
						ServerDefinitionDao serverDefinitionDao = transaction.GetDao<ServerDefinitionDao>();
						// TargetID must parse as a GUID, or the Guid constructor throws. The host
						// name later passed to -disconnecthost comes from this machine's server
						// definition.
						Guid guidMachine = new System.Guid(machineProfile.ComputerSystemProfile.ExtendedParameters["TargetID"]);
						Machine machine = machineDao.Read(guidMachine);
						ServerDefinition serverDefinition = serverDefinitionDao.Read(machine);

						//対象マシンのホスト名
						string id = serverDefinition.HostName;

						//ディスクアレイ情報を取得
						List<DiskArray> diskArraylist = new List<DiskArray>();

						//HBAに接続しているストレージ情報を抽出
						Dictionary<Parts, List<diskVolumeInfo>> storageList = CreateHbaInfo(Manager, machineProfile, ref diskArraylist, transaction);

						//削除待ちのHBA情報
						if (HBAIsDeletePendingList.Count != 0)
						{
							// These pending lists are read after CreateHbaInfo has run; they only
							// produce notifications and do not stop the removal.
							NotifyMessage(EventHistoryLevel.Unknown, string.Format(Resources.TraceDeletePending, Resources.HBA, CreateHBADeletePendingMsg()));

						}

						//削除待ちのDiskVolume情報
						if (DiskVolumeIsDeletePendingList.Count != 0)
						{
							NotifyMessage(EventHistoryLevel.Unknown, string.Format(Resources.TraceDeletePending, Resources.DiskVolume, CreateDiskVolumeDeletePendingMsg()));

						}

						// These keys come from the manager's arrays in the database, not from
						// diskArraylist; the later loop matches the two with GetDiskArrayInfo.
						IEnumerable<DiskArray> diskArrayList = diskArrayDao.Enumerate(Manager);
						foreach(DiskArray diskArray in diskArrayList){
							storageInfoList.Add(diskArray, new List<storageInfo>());
						}

						// For each HBA part, each controller on a Clarix array is matched to a key
						// by ElementId. Only volumes whose own array has that ElementId are kept.
						// Example: a part with volumes on arrays A and B, and a controller on A,
						// yields a bundle under A holding only A's volume.
						foreach (Parts parts in storageList.Keys)
						{
							foreach (DiskController tmpDiskController in diskControllerDao.Enumerate(parts))
							{
								//DiskArrayを取得
								DiskArray diskArray = diskArrayDao.Read(tmpDiskController);
								if (diskArray == null || Resources.Clarix != diskArray.Type)
								{
									continue;
								}
								foreach(DiskArray diskArrayKey in storageInfoList.Keys){
									//同じディスクアレイ（ボリューム）の場合
									if (diskArrayKey.ElementId.Equals(diskArray.ElementId))
									{
										//該当ボリュームにDiskVolumeがなければ、登録なし
										List<diskVolumeInfo> tmpDiskVolumeInfo = new List<diskVolumeInfo>();
										foreach (diskVolumeInfo tmpDiskVolume in storageList[parts])
										{
											// The volume's array is read and compared by
											// ElementId, so separately read instances of the same
											// array still match.
											if (diskArrayKey.ElementId.Equals(diskArrayDao.Read(tmpDiskVolume.diskVolume).ElementId))
											{
												tmpDiskVolumeInfo.Add(tmpDiskVolume);
											}
										}

										if (tmpDiskVolumeInfo.Count == 0)
										{
											ClarixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceNotConnectWithDiskController, tmpDiskController.Name));
											// This continue only moves to the next key, which
											// cannot match again unless two keys share an
											// ElementId, so the controller gets no bundle.
											continue;
										}

										storageInfo tmpInfo = new storageInfo();
										tmpInfo.diskController = tmpDiskController;
										tmpInfo.parts = parts;
										tmpInfo.diskVolumeInfoList = new List<diskVolumeInfo>(tmpDiskVolumeInfo);

										storageInfoList[diskArrayKey].Add(tmpInfo);
										// Stops after the first matching key, so a controller is
										// bundled under one array only.
										break;
									}
								}
							}
						}

						String option = null;
						String userCmd = null;
						String passwordCmd = null;

						// diskArraylist is filled by CreateHbaInfo through ref; any array without
						// a matching manager key is skipped.
						foreach (DiskArray diskArray in diskArraylist)
						{
							DiskArray existsDiskArray = GetDiskArrayInfo(diskArray, new List<DiskArray>(storageInfoList.Keys));
							if (existsDiskArray == null)
							{
								continue;
							}

							List<storageInfo> tmpStorageInfo = new List<storageInfo>(storageInfoList[existsDiskArray]);

							if (tmpStorageInfo.Count == 0)
							{
								ClarixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceNotDisconnectWithDiskArray, existsDiskArray.Name));
								continue;
							}

							Dictionary<string, List<DiskController>> tmpDiskController = new Dictionary<string, List<DiskController>>();
							Dictionary<string, List<diskVolumeInfo>> tmpDiskVolume = new Dictionary<string, List<diskVolumeInfo>>();

							foreach (storageInfo tmpStorage in tmpStorageInfo)
							{
								// The storage group name is the controller name up to its last
								// "(": "grp1(port0)" gives "grp1". A name with no "(" makes
								// LastIndexOf return -1, and Substring then throws
								// ArgumentOutOfRangeException.
								int nameLength = tmpStorage.diskController.Name.LastIndexOf("(");
								string key = tmpStorage.diskController.Name.Substring(0, nameLength);

								if (!tmpDiskController.ContainsKey(key))
								{
									List<DiskController> diskControllerList = new List<DiskController>();
									diskControllerList.Add(tmpStorage.diskController);
									tmpDiskController.Add(key, diskControllerList);
									tmpDiskVolume.Add(key, tmpStorage.diskVolumeInfoList);
								}
								else
								{
									// Duplicates by name are dropped, so each group lists a
									// controller or a volume once even when several parts share
									// them.
									if (!IsDiskControllerByName(tmpDiskController[key], tmpStorage.diskController))
									{
										tmpDiskController[key].Add(tmpStorage.diskController);
									}

									foreach (diskVolumeInfo diskVolume in tmpStorage.diskVolumeInfoList)
									{
										if (!IsDiskVoulumeByName(tmpDiskVolume[key], diskVolume))
										{
											tmpDiskVolume[key].Add(diskVolume);
										}
									}
								}
							}

							// For naviseccli the executed options carry quoted credentials with
							// the decoded password. passwordCmd holds the stored Password value
							// unquoted and goes to ExecuteCmd as its third argument. navicli gets
							// no credential options.
							if (IsNaviseccli(existsDiskArray))
							{
								userCmd = "naviseccli.exe";
								option = "-User " + ClarixProviderBase.QuoteArgument(existsDiskArray.UserId) + " -Password " + ClarixProviderBase.QuoteArgument(Encoding.Decode(existsDiskArray.Password)) + " -Scope " + ClarixProviderBase.QuoteArgument(Convert.ToString(existsDiskArray.Scope));
								passwordCmd = "-User " + existsDiskArray.UserId + " -Password " + existsDiskArray.Password + " -Scope " + existsDiskArray.Scope;
							}

							else
							{
								userCmd = "navicli.exe";
								option = "";
								passwordCmd = "";
							}

							//ストレージグループ情報を取得
							List<sgInfo> sgList = new List<sgInfo>();
							string userCmdResult = null;
							string passwordCmdResult = null;

							userCmdResult = userCmd;
							// One "getall -sg" query runs per array; GetSGData parses its output
							// into groups, each with LUN and HBA lists.
							cmdResult = option + " -h " + existsDiskArray.IpAddress + " getall -sg";
							passwordCmdResult = passwordCmd + " -h " + existsDiskArray.IpAddress + " getall -sg";
							cmdResult = ExecuteCmd(userCmdResult, cmdResult, passwordCmdResult);
							sgList = GetSGData(cmdResult);

							// If no parsed group matches the key, lun and hba stay empty.
							// deleteFlg then stays true, so the host disconnect still runs and no
							// HBA is removed.
							foreach (string str in tmpDiskController.Keys)
							{
								List<lunInfo> lun = new List<lunInfo>();
								List<hbaInfo> hba = new List<hbaInfo>();

								foreach (sgInfo sg in sgList)
								{
									if (str.Equals(sg.sg))
									{
										lun = sg.lun;
										hba = sg.hba;
										break;
									}
								}

								// The quotes keep a group name that contains spaces as one CLI
								// argument.
								String sgName = '"' + str + '"';

								List<diskVolumeInfo> tmpDiskVolumeList = new List<diskVolumeInfo>();
								foreach (diskVolumeInfo tmpHluNumber in tmpDiskVolume[str])
								{
									int number = 0;
									//HLU取得
									number = GetHluNumber(tmpHluNumber.diskVolume.Number, lun);

									// -1 means the volume has no HLU in this group. It is treated
									// as already removed but still gets its database links cleared
									// below.
									if (-1 == number)
									{
										tmpDiskVolumeList.Add(tmpHluNumber);
										foreach (DiskController tmpController in tmpDiskController[str])
										{
											ClarixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceDuplicateDisconnectedDiskVolume, tmpHluNumber.diskVolume.Name, tmpController.Name));
										}

										continue;
									}

									//ストレージグループからLU(WWN)の削除
									try
									{
										userCmdResult = userCmd;
										cmdResult = option + " -h " + existsDiskArray.IpAddress + " " + "storagegroup -removehlu -gname " + sgName + " -hlu " + number + " -o";
										passwordCmdResult = passwordCmd + " -h " + existsDiskArray.IpAddress + " " + "storagegroup -removehlu -gname " + sgName + " -hlu " + number + " -o";
										cmdResult = ExecuteCmd(userCmdResult, cmdResult, passwordCmdResult);
									}
									catch (CliErrorException ex)
									{
										// Only error id 66 whose output CheckLunAlreadyRemove
										// accepts counts as success; any other CLI error goes to
										// the outer CliErrorException handler.
										if (66 != ex.ErrId)
										{
											throw ex;
										}

										//指定されたLUNは、ストレージグループ内にありません
										bool result = CheckLunAlreadyRemove(ex.Output);
										if (result == false)
										{
											throw ex;
										}
									}

									// Reached after a successful removal or the tolerated error,
									// so the volume's database links are cleared next.
									tmpDiskVolumeList.Add(tmpHluNumber);
								}

								//DiskVolumeにDiskControllerの情報を削除
								foreach (DiskController existsDiskController in tmpDiskController[str])
								{
									foreach (diskVolumeInfo disk in tmpDiskVolumeList)
									{
										// Disconnect runs only when IsDiskVolumeRelation finds a
										// link; otherwise the existing link state is only logged,
										// so a repeated run does not fail here.
										if (IsDiskVolumeRelation(disk.diskVolume, existsDiskController, transaction))
										{
											DiskVolumeCollection diskVolumeCollection = new DiskVolumeCollection();
											diskVolumeCollection.Add(disk.diskVolume);
											diskVolumeDao.Disconnect(existsDiskController, diskVolumeCollection);
											ClarixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceDisconnectedDiskVolume, disk.diskVolume.Name, existsDiskController.Name));
										}
										else
										{
											ClarixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE, string.Format(Resources.TraceAlreadyDisconnectedDiskVolume, disk.diskVolume.Name, existsDiskController.Name));
										}
									}
								}

								//LUが残っている場合はストレージグループを削除せずスキップ
								bool deleteFlg = true;
								// The group is kept whenever any of its LUN ALUs is not among the
								// volumes handled above. Example: the group holds ALU 5 and 7 and
								// only 5 was removed, so 7 remains and the host is not
								// disconnected.
								foreach (lunInfo lunNumber in lun)
								{
									if (!IsAluNumber(Convert.ToInt32(lunNumber.alu), tmpDiskVolumeList))
									{
										deleteFlg = false;
										break;
									}
								}

								if (deleteFlg)
								{
									//ストレージグループの接続ホスト削除
									try
									{
										userCmdResult = userCmd;
										cmdResult = option + " -h " + existsDiskArray.IpAddress + " " + "storagegroup -disconnecthost -host " + id + " -gname " + sgName + " -o";
										passwordCmdResult = passwordCmd + " -h " + existsDiskArray.IpAddress + " " + "storagegroup -disconnecthost -host " + id + " -gname " + sgName + " -o";
										cmdResult = ExecuteCmd(userCmdResult, cmdResult, passwordCmdResult);
										// The manager is marked Connected only after a successful
										// disconnect; a swallowed error 372 leaves the state
										// unchanged.
										ManagerStateUpdate(Manager, ConnectionStatus.Connected);
									}
									catch (CliErrorException ex)
									{
										if (372 != ex.ErrId)
										{
											throw ex;
										}
									}
									
									// Holds WWNN:WWPN pairs already sent, so each HBA UID is
									// removed once even if the group output lists it more than
									// once.
									List<string> list = new List<string>();
									foreach (hbaInfo hbaWwn in hba)
									{
										//HBA削除
										string wwnn = ToColon(hbaWwn.wwnn);
										string wwpn = ToColon(hbaWwn.wwpn);
										if (!list.Contains(wwnn + ":" + wwpn))
										{
											list.Add(wwnn + ":" + wwpn);
											try
											{
												userCmdResult = userCmd;
												cmdResult = option + " -h " + existsDiskArray.IpAddress + " " + "port -removeHBA -hbauid " + wwnn + ":" + wwpn + " -o";
												passwordCmdResult = passwordCmd + " -h " + existsDiskArray.IpAddress + " " + "port -removeHBA -hbauid " + wwnn + ":" + wwpn + " -o";
												cmdResult = ExecuteCmd(userCmdResult, cmdResult, passwordCmdResult);
											}
											catch (CliErrorException ex)
											{
												// Error id 84 is ignored for this HBA; any other
												// error aborts the whole operation.
												if (84 != ex.ErrId)
												{
													throw ex;
												}
											}
										}
									}
								}
							}
						}
						// Runs after every array has been handled; nothing written through this
						// transaction is committed before this point.
						transaction.Commit();
					}
				}
				catch (CliErrorException ex)
				{
					string msg;

					// Error id 0 marks the manager Disconnected and uses the exception's message.
					// Other ids mark it Disconnected only when CheckAgentNotRunnning matches the
					// output, and the message shows the id. In every case the message is logged
					// and notified, then rethrown as an OperationException.
					if (0 == ex.ErrId)
					{
						ManagerStateUpdate(Manager, ConnectionStatus.Disconnected);
						msg = ex.Message;
					}
					else
					{
						if (null != ex.Output)
						{
							bool result = CheckAgentNotRunnning(ex.Output);
							if (result == true)
							{
								ManagerStateUpdate(Manager, ConnectionStatus.Disconnected);
							}
						}
						msg = String.Format(Resources.ErrorID, ex.ErrId);
					}

					ClarixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.ERROR, String.Format(Resources.ErrorNavicliOperationFailed, msg));

					NotifyMessage(ZenvoNor.EventHistoryLevel.Unknown,
						String.Format(Resources.ErrorNavicliOperationFailed, msg));
					throw new OperationException(String.Format(Resources.ErrorNavicliOperationFailed, msg));
				}

				ClarixProviderLog.DebugLog(MethodInfo.GetCurrentMethod().ReflectedType.Name, DLevel.TRACE,
					string.Format(Resources.TraceRemoveStorage, Resources.End));
			}
			catch (Exception e)
			{
				throw ParseException(this.Name, e);
			}
		}

		/// <summary>
		/// A structure of storageInfo.
		/// </summary>
		private struct storageInfo
		{
			/// <summary>
			/// Bundles one controller, the HBA part it came from, and that part's volumes on the
			/// controller's disk array.
			/// </summary>
			public DiskController diskController;
			public Parts parts;
			public List<diskVolumeInfo> diskVolumeInfoList;
		}
	}
}
