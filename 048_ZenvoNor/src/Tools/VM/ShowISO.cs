/*
 * Prints the optical drives of one virtual machine and the ISO files available from its VM
 * server's datastores, either as labelled vertical blocks or as CSV rows. ParseParams accepts the
 * single path argument and the optional -vertical switch. Invoke then resolves the path to a
 * machine profile, finds the VM server hosting that machine and lists ISO datastore files through
 * that server. It hands both results to ShowVertical or ShowCSV. Everything is written straight to
 * the console, and Invoke returns null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;
using DatastoreFile = ZenvoNor.Model.DatastoreFile;

namespace ZenvoNor.Tools.VM
{
  /// <summary>
  /// ISOイメージ情報の取得
  /// </summary>
  [Command("iso show", Help = "COMMANDISOShow", Description = "TargetISOShow")]
  [Command("show iso", Alias = "iso show")]
  [Command("isoshow", Alias = "iso show")]

  [CommandParameter(Location = 0, Length = 1, ParamType = "Path", SubInformation = new string[] {
        "operation",
        "Virtual",
        "resource" 
      })]
  [CommandConstants(MinParamNumber = 1, Options = new string[] { 
      "-vertical"
      })]
  internal class ShowISO : CommandBase
  {
    private string VMName;
    // Set only by a valueless -vertical option; false selects CSV output.
    private bool isVertical = false;

    protected override bool ParseParams(string[] args)
    {
      Logger.StartMessage();

      // Exactly one positional argument, the machine path, is accepted; zero or two arguments both
      // fail with the parameter-count message.
      if (this.CommandParams.Length != 1)
      {
        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
        return false;
      }
      this.VMName = CommandParams[0];

      if (this.OptionParamTable.ContainsKey("-vertical"))
      {
        // -vertical is a flag, so any value attached to it is rejected.
        if (this.OptionParamTable["-vertical"].Length != 0)
        {
          this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
          return false;
        }
        this.isVertical = true;
      }
      else if(this.OptionParamTable.Count > 0)
      {
        // Any option other than -vertical, given without -vertical, fails here.
        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterNumberError);
        return false;
      }

      Logger.CompleteMessage();
      return true;
    }

    protected override string Invoke()
    {
      Logger.StartMessage();
      
      TreeNodeItem vmItem = null;
      vmItem = (TreeNodeItem)this.CommandConversionParams[0];

      // An unresolved path or an item with an empty Guid is reported as not found under the "Path"
      // label, before any proxy call is made.
      if (vmItem == null || vmItem.Guid == Guid.Empty)
      {
        throw new System.ArgumentException(
            string.Format(CultureInfo.CurrentCulture,
                          Resource.NotFound,
                          "Path",
                          CommandParams[0]));
      }

      //仮想マシンの取得
      MachineProfile vmProfile = Context.Instance.Proxy.GetMachineProfile(ElementType.Machine, vmItem.Guid, Guid.Empty);
      // A resolved tree item that has no machine profile is reported as not found under the "VM"
      // label.
      if (vmProfile == null)
      {
        throw new System.ArgumentException(
            string.Format(CultureInfo.CurrentCulture,
                          Resource.NotFound,
                          "VM",
                          CommandParams[0]));
      }

      //VMサーバの取得
      MachineDetail vmServerDetail = Context.Instance.Proxy.GetVMServerMachineByVMMachineId(vmItem.Guid);
      // 仮想マシンが存在しているデータストアからファイル情報を取得
      DatastoreFile[] vmfsList = Context.Instance.Proxy.EnumerateISODatastoreFileWithVmAgent(
          Guid.Empty,
          Guid.Empty,
          Guid.Empty,
          vmServerDetail.ElementId);

      if (isVertical)
      {
        this.ShowVertical(vmProfile, vmfsList);
      }
      else
      {
        this.ShowCSV(vmProfile, vmfsList);
      }

      Logger.CompleteMessage();
      return null;
    }

    private void ShowVertical(MachineProfile vmProfile, DatastoreFile[] vmfsList)
    {
      if (vmProfile.StorageProfiles != null)
      {
        // The counter advances only for optical drives, so numbering has no gaps: a disk followed
        // by two optical drives prints [Drive-01] and [Drive-02].
        int driveNo = 1;
        foreach (StorageProfile storage in vmProfile.StorageProfiles)
        {
          if (storage.Type == StorageType.OpticalDrive)
          {
            Console.WriteLine("[Drive-{0:D2}]", driveNo++);
            Console.WriteLine("Name     : " + storage.DeviceName);
            // Controller type and bus number are joined with no separator between them.
            Console.WriteLine("Ctrl     : " + storage.ControllerType.ToString() + storage.BusNumber.ToString());
            Console.WriteLine("Position : " + storage.Position.ToString());
            Console.WriteLine("FilePath : " + storage.DevicePath);
            Console.WriteLine("");
          }
        }
      }
      // ISO entries are numbered from the array index plus one, so index 0 prints as [ISO-01];
      // they are listed even when the machine has no optical drive.
      for (int i = 0; i < vmfsList.Length; i++)
      {
        Console.WriteLine("[ISO-{0:D2}]", i + 1);
        Console.WriteLine("FilePath : {0}", vmfsList[i].Name);
        Console.WriteLine("");
      }
      return;
    }

    private void ShowCSV(MachineProfile vmProfile, DatastoreFile[] vmfsList)
    {
      // A fresh list copied from ShowUtility.driveHeader is passed, so changes made through it
      // leave driveHeader itself untouched.
      List<string> driveHeaderList = new List<string>(ShowUtility.driveHeader);
      ShowUtility.ShowFormatHeader(driveHeaderList);

      // One dictionary is reused for every drive; all four keys are overwritten on each pass, so
      // no value carries over from the previous drive.
      Dictionary<string, string> tempDict = new Dictionary<string, string>();
      if (vmProfile.StorageProfiles != null)
      {
        foreach (StorageProfile storage in vmProfile.StorageProfiles)
        {
          if (storage.Type == StorageType.OpticalDrive)
          {
            tempDict[ShowUtility.csvType_Name] = storage.DeviceName;
            tempDict[ShowUtility.csvType_Ctrl] = storage.ControllerType.ToString() + storage.BusNumber.ToString();
            tempDict[ShowUtility.csvType_Position] = storage.Position.ToString();
            tempDict[ShowUtility.csvType_FilePath] = storage.DevicePath;

            ShowUtility.ShowCSVFormatData(tempDict, driveHeaderList);
          }
        }
      }

      // The ISO section always gets its own header, even when vmfsList is empty, and each row
      // fills only the file path key.
      List<string> isoHeaderList = new List<string>(ShowUtility.isoHeader);
      ShowUtility.ShowFormatHeader(isoHeaderList);
      Dictionary<string, string> isoDict = new Dictionary<string, string>();
      foreach (DatastoreFile vmfs in vmfsList)
      {
        isoDict[ShowUtility.csvType_FilePath] = vmfs.Name;

        ShowUtility.ShowCSVFormatData(isoDict, isoHeaderList);
      }

      return;
    }
  }
}
