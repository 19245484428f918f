/*
 * Implements the export vm command, also reachable as vm export. ParseParams takes a VM name, a
 * file type and an optional -path directory. Invoke resolves the VM in the virtual tree, maps the
 * type to FileExtensionType, checks the directory or defaults to the current one, and returns the
 * job id from ExportVirtualMachine.
 */
using System;
using System.Globalization;
using System.IO;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using ZenvoNor.DataAccess;


namespace ZenvoNor.Tools.VM
{
    using Utility = ZenvoNor.Tools.Util.Utility;
    /// <summary>Export VMコマンド操作クラス</summary>
    [CommandConstants(
        MinParamNumber = 2,
        MaxParamNumber = 4,
        PollingInterval = 3000,
        Options = new string[] { "-path" }
        )]
    [Command("export vm", Help = "COMMANDExportVM", Description = "TargetExportVM")]
    [Command("vm export", Alias = "export vm")]
    internal class ExportVM : CommandBase
    {
        #region private member
        private string vmName = string.Empty;
        private string fileType = string.Empty;
        private string filePath = string.Empty;
        #endregion

        #region private method
        // Requires exactly two non-empty positional values; -path, when present, must have one
        // value and is made absolute against the current directory, while its existence is checked
        // later in Invoke.
        protected override bool ParseParams(string[] args)
        {
            //コマンドパラメータのチェック(バリューパラメータ)
            if (this.CommandParams.Length != 2)
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError); 
                return false;
            }

            if (string.IsNullOrEmpty(this.CommandParams[0]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", this.CommandParams[0]);
                return false;
            }
            this.vmName = this.CommandParams[0];

            if (string.IsNullOrEmpty(this.CommandParams[1]))
            {
                ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Parameter", this.CommandParams[1]);
                return false;
            }
            this.fileType = this.CommandParams[1];

            //コマンドオプションのチェック
            if (OptionParamTable.ContainsKey("-path"))
            {
                if (OptionParamTable["-path"].Length != 1)
                {
                    ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.FormatError, "Option Parameter", "-path");
                    return false;
                }
                this.filePath = OptionParamTable["-path"][0];

                //指定されたパスをフルパスに変換する
                this.filePath = Path.GetFullPath(filePath);
            }

            return true;
        }

        // The VM name is resolved before the type is checked, so an unknown VM is reported even if
        // the type is also wrong.
        protected override string Invoke()
        {
            //VM名からIdを取得する。
            Guid vmId = this.GetVMIdByName(this.vmName);

            //ファイルタイプをEnumに変換する
            FileExtensionType fileType = this.GetFileType(this.fileType);

            //指定されたパスが存在するか
            if (!string.IsNullOrEmpty(this.filePath))
            {
                if (!Directory.Exists(this.filePath))
                {
                    throw new System.ArgumentException(string.Format(
                        CultureInfo.CurrentCulture, Resource.NotFound, "-path", this.filePath));
                }
            }
            else
            {
                // Without -path the export goes to the current working directory.
                this.filePath = Directory.GetCurrentDirectory();
            }

            //Export
            return Context.Instance.Proxy.ExportVirtualMachine(vmId, fileType, this.filePath, null);
        }

        // Finds the node by name in the virtual view; no match or more than one match throws. A
        // node that is not a virtual machine leaves the result at Guid.Empty.
        private Guid GetVMIdByName(string vmName)
        {
            //retrun value initilaize
            Guid vmId = Guid.Empty;

            int count = 0;
            TreeNodeItem treeNodeItem = Util.Utility.SearchTargetTreeNodeItem(
                ViewType.VirtualView, vmName, out count, false);
            if (treeNodeItem == null)
            {
                throw new System.ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.NotFound, "vm", vmName));
            }

            //重複指定
            if (count > 1)
            {
                throw new System.ArgumentException(string.Format(
                    CultureInfo.CurrentCulture, Resource.DuplicateSpecify, "vm", vmName));
            }

            //VMかどうか
            if ((treeNodeItem.MachineType & MachineType.VirtualMachine) == MachineType.VirtualMachine)
            {
                vmId = treeNodeItem.Guid;
            }

            return vmId;
        }

        private FileExtensionType GetFileType(string filetype)
        {
            FileExtensionType type = FileExtensionType.Other;

            // The switch reads the fileType field, which Invoke passes in as filetype, so both
            // hold the same text; case is ignored, e.g. ova gives Ova, and anything other than
            // OVA, OVF or VHD throws.
            switch (this.fileType.ToUpper())
            {
                case "OVA":
                    type = FileExtensionType.Ova;
                    break;
                case "OVF":
                    type = FileExtensionType.Ovf;
                    break;
                case "VHD":
                    type = FileExtensionType.Vhd;
                    break;
                default:
                    throw new System.ArgumentException(string.Format(
                     CultureInfo.CurrentCulture, Resource.IllegalValueError, "Type", filetype));
            }

            return type;
        }
        #endregion
    }
}
