/*
 * Implements the "show storagetopology" command, which prints storage topology rows for one disk
 * array as CSV. ParseParams checks the single disk array name and the options, then stores them in
 * instance fields. Invoke reads those fields, resolves the disk array, then the pool or disk
 * volume, and rejects missing, ambiguous or disallowed targets by throwing ArgumentException.
 * showCsvMode fetches the topology rows through the proxy. Unless -all was given, it thins the
 * rows to one view per volume and machine, clearing unmanaged machine and VM fields in place, and
 * then prints a header and one CSV line per row.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using System.Globalization;



namespace ZenvoNor.Tools.Storage
{
    using Utility = ZenvoNor.Tools.Util.Utility;
	[CommandConstants(MinParamNumber = 1,
						MaxParamNumber = 6,
						Options = new string[] { "-poolid", "-num", "-name", "-serialno", "-all" }
		)]
	[Command("showstoragetopology", Alias = "show storagetopology")]
	[Command("show storagetopology", Help = "COMMANDShowStorageTopology", Description = "TargetShowStorageTopology")]
	class ShowStorageTopology : CommandBase
	{
		// These fields are filled by ParseParams and read later by Invoke and showCsvMode; an
		// empty string means the option was not given.
		string diskArrayName = "";
		string poolId = "";
		// Null means -num was not given, so a parsed value of 0 still counts as a real volume
		// number.
		Nullable<int> diskVolumeNumber = null;
		string diskVolumeName = "";
		bool allData = false;
		String serialNum = "";

		String showMode = ShowUtility.showMode_CSV;


        // Every error message in this class is formatted with this culture.
        private CultureInfo culture = CultureInfo.CurrentCulture;


		// Stops at the first rule broken, sets ParameterCheckErrorString and returns false;
		// returns true only when every given option is valid.
		protected override bool ParseParams( string[] args )
		{
			// Exactly one positional parameter, the disk array name, is accepted here, whatever
			// the option count.
			if( CommandParams.Length != 1 )
			{
				ParameterCheckErrorString = String.Format( culture, Resource.ParameterNumberError );
				return false;
			}

			// Ｍ型ディスクアレイ名
			diskArrayName = CommandParams[0];

			// パラメータ入力チェック
			if( String.IsNullOrEmpty( diskArrayName ) ) { ParameterCheckErrorString = String.Format( culture, Resource.NotOmissible, "DiskArrayName" ); return false; }

			// With no options, all option fields keep their defaults and the whole array is shown
			// later.
			if( OptionParamTable == null || OptionParamTable.Count == 0 ) { return true; }

			//
			// poolid
            // 
			if( OptionParamTable.ContainsKey("-poolid") )
			{
				// パラメータなしの場合
				if( OptionParamTable["-poolid"].Length == 0 || String.IsNullOrEmpty( OptionParamTable["-poolid"][0] ) ) { ParameterCheckErrorString = String.Format( culture, Resource.OptionError, "-poolid" ); return false; }
				// パラメータが2つ以上の場合
				if( OptionParamTable["-poolid"].Length > 1 ) { ParameterCheckErrorString = 	String.Format( culture, Resource.InvalidValueError, "-poolid", OptionParamTable["-poolid"][1] ); return false; }

				// パラメータを格納
				poolId = OptionParamTable["-poolid"][0];
			}

			//
			// num
			//
			if( OptionParamTable.ContainsKey("-num") )
			{
				// -poolid との同時指定はエラー
				if (OptionParamTable.ContainsKey("-poolid")) { ParameterCheckErrorString = String.Format(culture, Resource.CombinationError, "-poolid", "-num"); return false; }
                // パラメータなしの場合
                if (OptionParamTable["-num"].Length == 0 || String.IsNullOrEmpty(OptionParamTable["-num"][0])) { ParameterCheckErrorString = String.Format(culture, Resource.OptionError, "-num"); return false; }
                // パラメータが2つ以上の場合
                if (OptionParamTable["-num"].Length > 1) { ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-num", OptionParamTable["-num"][1]); return false; }

				// パラメータを格納
				int outNum = 0;
				// TryParse rejects non-numeric or out-of-range text, so "12a" or "99999999999" is
				// an error, while "-3" parses and is kept.
				if( Int32.TryParse( OptionParamTable["-num"][0], out outNum ) )
				{
					diskVolumeNumber = outNum;
				}
				else
				{
					ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-num", OptionParamTable["-num"][0]);
					return false;
				}
			}

			//
			// name
			//
			if (OptionParamTable.ContainsKey("-name"))
			{
				// -poolid との同時指定はエラー
				if (OptionParamTable.ContainsKey("-poolid")) { ParameterCheckErrorString = String.Format(culture, Resource.CombinationError, "-poolid", "-name"); return false; }
				// -num との同時指定はエラー
				if (OptionParamTable.ContainsKey("-num")) { ParameterCheckErrorString = String.Format(culture, Resource.CombinationError, "-num", "-name"); return false; }
                // パラメータなしの場合
                if (OptionParamTable["-name"].Length == 0 || String.IsNullOrEmpty(OptionParamTable["-name"][0])) { ParameterCheckErrorString = String.Format(culture, Resource.OptionError, "-name"); return false; }
                // パラメータが2つ以上の場合
                if (OptionParamTable["-name"].Length > 1) { ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-name", OptionParamTable["-name"][1]); return false; }

                // パラメータを格納
                diskVolumeName = OptionParamTable["-name"][0];

            }

            //
            // serialno
            //
            if (OptionParamTable.ContainsKey("-serialno"))
            {
				// パラメータなしの場合
				if( OptionParamTable["-serialno"].Length==0 || String.IsNullOrEmpty( OptionParamTable["-serialno"][0] ) ) { ParameterCheckErrorString = String.Format(culture, Resource.OptionError, "-serialno"); return false; }
                // パラメータが2つ以上の場合
                if (OptionParamTable["-serialno"].Length > 1) { ParameterCheckErrorString = String.Format(culture, Resource.InvalidValueError, "-serialno", OptionParamTable["-serialno"][1]); return false; }

                // パラメータを格納
                serialNum = OptionParamTable["-serialno"][0];
            }

            //
            // -all
            //
            if (OptionParamTable.ContainsKey("-all"))
			{
				// パラメータがついていた場合
				if( OptionParamTable["-all"].Length != 0 ) { ParameterCheckErrorString = String.Format( culture, Resource.ParameterNumberError ); return false; }

				// -all must carry no value; it only turns off the row filtering in showCsvMode.
				allData = true;
			}


			// The mode is set to CSV on every successful parse, whatever options were given.
			showMode = ShowUtility.showMode_CSV;


			return true;
		}


		// Any failed lookup or check throws ArgumentException with a formatted message; on success
		// the output is written by showCsvMode and null is returned.
		protected override string Invoke()
		{
			int count = 0;

			// Ｍ型ディスクアレイを取得
			DiskArray targetDiskArray = null;
			// count receives the number of arrays that matched; serialNum is passed along with the
			// name, so it can narrow the match when names repeat.
			targetDiskArray = StorageUtility.GetDiskArrayByName(diskArrayName, serialNum, ref count);

			// 存在チェック
			if( targetDiskArray == null ) { throw new ArgumentException(String.Format( culture , Resource.NotFound,"DiskArrayName",diskArrayName )); }

			// 重複チェック
			if (0 < count - 1) { throw new ArgumentException(String.Format(culture, Resource.DuplicateHit2, "DiskArrayName", diskArrayName)); }


			// Ｍ型ディスクアレイの形式を判定する
			ManagerType targetStorageType = Utility.GetStorageTypeByDiskArry(targetDiskArray);
			
			// An array whose type can't be resolved is refused before any option checks against
			// its type.
			if( targetStorageType == ManagerType.None ) { throw new ArgumentException(String.Format( culture, Resource.NotSpecify,diskArrayName)); }

			// 対象がＭ型ディスクアレイの場合
			if( targetStorageType == ManagerType.Symmetrix || targetStorageType == ManagerType.NetAppStorage || targetStorageType == ManagerType.SmisService )
			{
				// ディスクボリューム番号指定ありはエラー
				if (diskVolumeNumber != null)
				{
					// 「指定できないオプションがある」
					throw new ArgumentException(string.Format(culture, Resource.NotSpecify, "-num"));
				}
			}

			// ディスクボリューム
			DiskVolume targetDiskVolume = null;

			// プールＩＤの指定がある場合
			if( !String.IsNullOrEmpty( poolId )  )
			{
				// プールを取得
				StoragePool pool = StorageUtility.GetStoragePool( targetDiskArray , poolId ,ref count);

				// 存在チェック
				if( pool == null ) { throw new ArgumentException(String.Format( culture, Resource.NotFound,"PoolId",poolId )); }
			}
			// ディスクボリューム番号指定がある場合
			else if( diskVolumeNumber != null || !String.IsNullOrEmpty( diskVolumeName ) )
			{
				// ディスクボリュームを取得
				targetDiskVolume = StorageUtility.GetDiskVolume( targetDiskArray , diskVolumeNumber, diskVolumeName, !(targetStorageType == ManagerType.NetAppStorage || targetStorageType == ManagerType.SmisService), ref count );

				// 存在チェック
				if( targetDiskVolume == null )
				{
					// ParseParams does not allow -num and -name together, so the message names
					// whichever one was actually given.
					if (diskVolumeNumber != null)
					{
						throw new ArgumentException(string.Format(culture, Resource.NotFound, "DiskVolumeNumber", diskVolumeNumber));
					}
					else
					{
						throw new ArgumentException(string.Format(culture, Resource.NotFound, "DiskVolumeName", diskVolumeName));
					}
				}

				// 重複チェック
				if( 0 < count-1 ) 
				{
					// More than one matching volume means the key is ambiguous, so the command
					// refuses to choose one.
					if (diskVolumeNumber != null)
					{
						throw new ArgumentException(string.Format(culture, Resource.DuplicateHit2, "DiskVolumeNumber", diskVolumeNumber));


					}
					else
					{
						throw new ArgumentException(string.Format(culture, Resource.DuplicateHit2, "DiskVolumeName", diskVolumeName));


					}
				}
			}


			// poolId takes precedence over the volume in showCsvMode too. targetDiskVolume is set
			// only when no pool was given, so the two branches agree.
			showCsvMode( targetDiskArray , poolId ,targetDiskVolume );

			// No result string is returned, because the rows were already printed.
			return null;
		}


		// Always prints at least one data row, or throws NoMoreData when the fetch or the
		// filtering leaves nothing to show.
		private void showCsvMode( DiskArray targetDiskArray , string poolId ,DiskVolume targetDiskVolume )
		{
			UniversalConnectorServerClient proxy = Context.Instance.Proxy;

			List<StorageTopology> storageTopologyList = null;

			// Chooses the narrowest scope given: a pool id first, then a resolved volume, and
			// otherwise the whole disk array.
			if( !String.IsNullOrEmpty( poolId ) )
			{
				storageTopologyList = new List<StorageTopology>( proxy.EnumerateStorageTopologyByStoragePool( targetDiskArray , poolId ) );
			}
			else if( targetDiskVolume != null )
			{
				storageTopologyList = new List<StorageTopology>( proxy.EnumerateStorageTopologyByDiskVolume( targetDiskVolume ) );
			}
			else
			{
				storageTopologyList = new List<StorageTopology>( proxy.EnumerateStorageTopologyByDiskArray( targetDiskArray ) );
			}

			// トポロジリストの件数チェック
			if( storageTopologyList.Count<=0 ) { throw new ArgumentException(String.Format( culture, Resource.NoMoreData )); }


			// The non -all branch below mutates the same StorageTopology objects it adds, so
			// cleared fields show up empty in the output.
			List<StorageTopology> outStorageTopologys = null;

			// -all 指定 の場合
			if( allData )
			{
				// With -all, every row is printed as fetched, with no grouping and no field
				// clearing.
				outStorageTopologys = storageTopologyList;
			}
			else
			{
				// -all 指定ではない場合
				outStorageTopologys = new List<StorageTopology>();

				// ボリュームIDでグループ化
				Dictionary<Guid,List<StorageTopology>> volumeIdGroup = new Dictionary<Guid, List<StorageTopology>>();
				// Only rows whose volume is managed are grouped; in the filtered view, rows for
				// unmanaged volumes are dropped entirely.
				foreach( StorageTopology storageTopology in storageTopologyList )
				{
					if( storageTopology.VolumeManagedStatus == ManagedStatus.Managed )
					{
						// Rows keep their fetched order inside each volume group, and the "first
						// row" choices below rely on that order.
						if( !volumeIdGroup.ContainsKey( storageTopology.VolumeIdentifier ) ) { volumeIdGroup.Add( storageTopology.VolumeIdentifier , new List<StorageTopology>() ); }

						volumeIdGroup[ storageTopology.VolumeIdentifier ].Add( storageTopology );
					}
				}


				// ボリュームIDで分けたグループ別にマシンID毎の件数を計算
				foreach( List<StorageTopology> storageTopologyLists in volumeIdGroup.Values )
				{
					// マシンIDの集計テーブル
					Dictionary<Guid,int> tmpGroup = new Dictionary<Guid, int>();

					// データストア、マシン、VMの情報を比較
					foreach( StorageTopology storageTopology in storageTopologyLists )
					{
						// マシン紐付け済
						if( storageTopology.MachineManagedStatus == ManagedStatus.Managed )
						{
							// A machine is registered with a count of 0 the first time it appears,
							// so it stays in the table even if none of its rows has a managed VM.
							if( !tmpGroup.ContainsKey( storageTopology.MachineIdentifier ) ) { tmpGroup.Add( storageTopology.MachineIdentifier , 0 ); }
						}
						// マシン未紐付け
						else
						{
							// クリア
							clearMachine( storageTopology );

							// The row's machine identifier is now Guid.Empty, and the VM check is
							// skipped because its VM fields were already cleared.
							continue;
						}

						// 仮想マシン紐付け済
						if( storageTopology.VmManagedStatus == ManagedStatus.Managed )
						{
							// Counts the rows with a managed VM for each machine; this count
							// decides which rows of that machine are printed.
							tmpGroup[ storageTopology.MachineIdentifier ] ++;
						}
						else
						{
							// クリア
							clearVirtualMachine( storageTopology );
						}
					}


					// グループの数が0の場合
					if( tmpGroup.Count == 0 )
					{
						// 先頭のデータ行を追加
						outStorageTopologys.Add( storageTopologyLists[0] );
					}
					// グループの数が1以上の場合
					else
					{
						// 集計件数に応じて情報を追加
						foreach( StorageTopology storageTopology in storageTopologyLists )
						{
							// For example, machine A has rows with VM1 managed and VM2 unmanaged,
							// so its count is 1 and only the VM1 row is printed. Machine B has two
							// rows and no managed VM, so its count is 0; only its first row is
							// printed and the count is set to -1 to block any repeat. If no
							// machine was registered, the branch above prints the group's first
							// row instead, with its machine fields already cleared.
							if( tmpGroup.ContainsKey( storageTopology.MachineIdentifier ) )
							{
								// 追加済みではない場合
								if( tmpGroup[ storageTopology.MachineIdentifier ] != -1 )
								{
									// カウントが0の場合
									if( tmpGroup[ storageTopology.MachineIdentifier ] == 0 )
									{
										// データを追加
										outStorageTopologys.Add( storageTopology );

										// 追加済にしておく
										tmpGroup[ storageTopology.MachineIdentifier ] = -1;
									}
									// カウントが1以上の場合
									else if( tmpGroup[ storageTopology.MachineIdentifier ] > 0 )
									{
										// 仮想マシン紐付け済の場合
										if( storageTopology.VmManagedStatus == ManagedStatus.Managed )
										{
											// データを追加
											outStorageTopologys.Add( storageTopology );
										}
									}
								}
							}
						}
					}
				}
			}
				

			// 件数チェック
			if( outStorageTopologys.Count<=0 ) { throw new ArgumentException(String.Format( culture, Resource.NoMoreData )); }


			// ヘッダの解析
			List<string> headers = ShowUtility.GetFormatHeader( null , ElementType.StorageTopology , null );
			// ヘッダ表示
			ShowUtility.ShowFormatHeader( headers );


			// トポロジー情報を表示
			foreach( StorageTopology topology in outStorageTopologys )
			{
				// モデルの取得
				Dictionary<string,string> modelDataGetter = ShowUtility.GetModelInfo( topology , null , false );

				// フォーマットにそったデータを文字列配列を出力
				ShowUtility.ShowData( ShowUtility.showMode_CSV , modelDataGetter, headers, "" );
			}
		}

		// データストアと仮想マシンの情報をクリア
		private static void clearMachine( StorageTopology topology )
		{
			// 仮想マシンの情報クリア
			clearVirtualMachine( topology );

			// データストアとマシンの情報クリア
			topology.DatastoreIdentifier = Guid.Empty;
			// Names are reset to empty strings rather than null, so these fields print as empty
			// CSV cells.
			topology.DatastoreName = "";
			topology.PartitionType = DiskType.None;

			// With its identifier set to Guid.Empty, the row no longer carries the unmanaged
			// machine's identity into the output.
			topology.MachineIdentifier = Guid.Empty;
			topology.MachineName = "";
			topology.MachineType = MachineType.None;
			topology.MachineSubType = MachineSubType.None;

			// Setting the status to Unknown means later checks on this row no longer treat the
			// machine as managed.
			topology.MachineManagedStatus = ManagedStatus.Unknown;
			topology.MachineManagedSubStatus = ManagedSubStatus.None;
		}

		// 仮想マシンの情報をクリア
		private static void clearVirtualMachine( StorageTopology topology )
		{
			// Clears the VM disk and VM identity so an unmanaged VM's details are not printed.
			topology.VmDiskIdentifier = Guid.Empty;
			topology.VmDiskName = "";

			topology.VmIdentifier = Guid.Empty;
			topology.VmName = "";
			topology.VmMachineType = MachineType.None;
			topology.VmMachineSubType = MachineSubType.None;
			
			// After this reset, the second pass in showCsvMode no longer counts the row as having
			// a managed VM, so it is left out whenever its machine's count is above zero.
			topology.VmManagedStatus = ManagedStatus.Unknown;
			topology.VmManagedSubStatus = ManagedSubStatus.None;
		}
	}
}
