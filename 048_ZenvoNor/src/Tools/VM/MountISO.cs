/*
 * Implements the "iso mount" command, which attaches an ISO file from a VM server's datastore to
 * an optical-drive slot of a virtual machine. ParseParams takes four parameters: machine path, ISO
 * file name, controller string and position. Invoke resolves the machine from
 * CommandConversionParams[0] and finds its VM server. It works out the controller slot, confirms
 * the ISO is listed on that server and checks whether an optical drive already sits in the slot.
 * It then sends a one-item MachineProfile to ChangeMachineConfiguration with either an Add or a
 * Modify request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using ZenvoNor.Tools.Util;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;

namespace ZenvoNor.Tools.VM
{
    using DatastoreFile = ZenvoNor.Model.DatastoreFile;
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>
    /// マシンにISOファイルをマウントするためのコマンドクラス
    /// </summary>
    [CommandParameter(
          Location = 0
        , Length = 1
        , ParamType = "Path"
        , SubInformation = new string[] {
              "operation"     // 運用グループ
            , "Virtual"       // 仮想マシン
            , "resource"      // リソース
        })]
    [CommandConstants(MinParamNumber = 4)]
    [Command("iso mount", Help = "COMMANDISOMount", Description = "TargetISOMount")]
    class MountISO : CommandBase
    {
        private string isoFilePath = string.Empty;
        private string control = string.Empty;

        /// <summary>
        /// バス番号
        /// </summary>
        private int busNumber;

        /// <summary>
        /// 接続位置
        /// </summary>
        private int position;
        private ControllerType type;

        /// <summary>
        /// パラメータ解析処理
        /// </summary>
        /// <param name="args">パラメータリスト</param>
        /// <returns>パラメータの内容に不正がない場合は <c>true</c> 、パラメータの内容に不正がある場合は <c>false</c></returns>
        protected override bool ParseParams(string[] args)
        {
            // パラメータが４個ない場合はエラー
            if (CommandParams.Length == 4)
            {
                // Index 0 is the machine path, which Invoke reads from CommandConversionParams.
                // The controller string is lowercased so later matching does not depend on case.
                this.isoFilePath = CommandParams[1];
                this.control = CommandParams[2].ToLower();
            }
            else
            {
                this.ParameterCheckErrorString = string.Format(
                     CultureInfo.CurrentCulture
                    , Resource.ParameterNumberError);
                return false;
            }

            // コントローラ指定の正当性判定
            if (control.Length < 3)
            {
                // Controller strings shorter than three characters are rejected here with an
                // exception rather than through ParameterCheckErrorString.
                throw new ArgumentException(
                    string.Format(
                      CultureInfo.CurrentCulture
                    , Resource.NotFound, "Ctrl", CommandParams[2]));
            }

            // positionの正当性判定
            try
            {
                // This only checks that the position is numeric. Invoke later overwrites position
                // with the value from GetDeviceSlotInformation. Non-numeric text or an
                // out-of-range number is caught and reported as an invalid position.
                position = Int32.Parse(CommandParams[3]);
            }
            catch
            {
                throw new ArgumentException(
                    string.Format(
                      CultureInfo.CurrentCulture
                    , Resource.InvalidValueError, "position", CommandParams[3]));
            }

            return true;
        }

        /// <summary>
        /// 処理実行
        /// </summary>        
        protected override string Invoke()
        {
            // パラメータの正当性を確認する。

            // MachineIDを取得する。
            // MachineID取得のために、マシンツリーから該当のマシンを検索する。
            TreeNodeItem resourceTreeNode = null;
            // The cast assumes the entry for Location 0 is a TreeNodeItem; any other type throws
            // InvalidCastException here.
            resourceTreeNode = (TreeNodeItem)this.CommandConversionParams[0];

            // A missing node, an empty Guid or a MachineType of 0 all mean the path did not name a
            // machine.
            if (resourceTreeNode == null
                || resourceTreeNode.Guid == Guid.Empty
                || resourceTreeNode.MachineType == 0)
            {
                throw new ArgumentException(
                    string.Format(
                      CultureInfo.CurrentCulture
                    , Resource.NotFound, "Path", CommandParams[0])
                    );
            }

            // The host VM server is needed because its ElementId selects which ISO list is
            // enumerated below.
            MachineDetail vmServerMachine = Context.Instance.Proxy.GetVMServerMachineByVMMachineId(resourceTreeNode.Guid);

            // ControllerType、BusNumber、positionを取得する
            if (!Utility.GetDeviceSlotInformation(control, CommandParams[3], resourceTreeNode.Guid,
                                                  out this.type, out this.busNumber, out this.position))
            {
                // エラー
                throw new ArgumentException(
                    string.Format(
                      CultureInfo.CurrentCulture
                    , Resource.InvalidValueError, "Ctrl", CommandParams[2]));
            }

            // ISOファイルが存在しているかチェックする
            DatastoreFile[] dsFiles = Context.Instance.Proxy.EnumerateISODatastoreFileWithVmAgent(Guid.Empty, Guid.Empty, Guid.Empty, vmServerMachine.ElementId);
            // The ISO name must equal a listed file Name exactly, with case significant; otherwise
            // the command fails before any configuration change.
            bool isExistsISOFile = false;

            foreach (DatastoreFile file in dsFiles)
            {
                if (file.Name == this.isoFilePath)
                {
                    isExistsISOFile = true;

                    break;
                }
            }

            if (!isExistsISOFile)
            {
                throw new ArgumentException(
                    string.Format(
                      CultureInfo.CurrentCulture
                    , Resource.NotFound, "ISOFile", this.isoFilePath)
                    );
            }

            // The machine's current profile decides whether the target slot already has an optical
            // drive.
            MachineProfile targetMachine = Context.Instance.Proxy.GetMachineProfile(ElementType.Machine, resourceTreeNode.Guid, Guid.Empty);
            bool isExistsProfile = false;

            foreach (StorageProfile sp in targetMachine.StorageProfiles)
            {
                // A drive counts as existing only if type, controller type, bus and position all
                // match the resolved slot.
                if (sp.Type == StorageType.OpticalDrive && sp.ControllerType == this.type
                    && sp.BusNumber == this.busNumber
                    && sp.Position == this.position)
                {
                    isExistsProfile = true;
                    break;
                }
            }

            // The new profile carries only the single drive entry built below, not the machine's
            // full storage list.
            MachineProfile machineProfile = new MachineProfile();
            StorageProfile storageProfile = new StorageProfile();

            // ProfileRequestを決定
            if (!isExistsProfile)
            {
                // An empty slot gets a new DVD drive, and an occupied optical slot is modified in
                // place to point at the ISO.
                storageProfile.Request = ProfileRequest.Add;
            }
            else
            {
                storageProfile.Request = ProfileRequest.Modify;
            }

            // targetオブジェクトの生成
            storageProfile.Type = StorageType.OpticalDrive;
            storageProfile.ResourceType = ResourceType.DvdDrive;
            storageProfile.ControllerType = this.type;
            storageProfile.BusNumber = this.busNumber;
            storageProfile.Position = this.position;
            // Name carries the ISO file name that the drive should mount.
            storageProfile.Name = this.isoFilePath;

            // MachineProfileの生成
            machineProfile.StorageProfiles.SetItems(new StorageProfile[1] { storageProfile });

            // targetIDの確定
            List<Guid> targetIds = new List<Guid>(){resourceTreeNode.Guid};

            // The target list holds only this machine's Guid; the proxy's result string is
            // returned as the command output.
            return Context.Instance.Proxy.ChangeMachineConfiguration(targetIds.ToArray(), machineProfile);
        }
    }
}
