/*
 * Implements the delete group console command, which deletes one or more groups named by path.
 * ParseParams runs first: it collects the lowercased, de-duplicated group paths and the -i flag
 * into fields. Invoke then reads those fields. If -i was given, it asks for confirmation. It then
 * looks up each path through the server proxy and deletes the group it finds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Tools.Util;

namespace ZenvoNor.Tools.Group
{
    using Utility = ZenvoNor.Tools.Util.Utility;
  /// <summary>
  /// The extra CommandAttribute entries register alternative spellings that alias delete group, and
  /// at least one parameter is required.
  /// </summary>
  [Command("delete group", Help = "COMMANDDeleteGroup", Description = "TargetDeleteGroup")]
  [CommandAttribute("deletegroup", Alias = "delete group")]
  [CommandAttribute("del group", Alias = "delete group")]
  [CommandAttribute("delgroup", Alias = "delete group")]
  [CommandAttribute("remove group", Alias = "delete group")]
  [CommandAttribute("removegroup", Alias = "delete group")]
  [CommandConstants(MinParamNumber = 1)]
  internal class DeleteGroup : CommandBase
  {
    #region ##### Fields #####

    /// <summary>
    /// Set by the -i flag; when true, Invoke asks before deleting anything.
    /// </summary>
    private bool confirm;
    private string groupPath;

    /// <summary>
    /// Lowercased paths in argument order, so deletions happen in the order given.
    /// </summary>
    private List<string> groupList = new List<string>();

    #endregion ##### Fields #####

    #region ##### Implements of CommandBase #####

    /// <summary>
    /// Checking command parameters.
    /// </summary>
    /// <param name="args">string[] args</param>
    /// <returns>true: success, false: failed</returns>
    protected override bool ParseParams(string[] args)
    {
      Logger.StartMessage();

      // Resetting both fields keeps values from an earlier parse out of this one.
      this.groupList.Clear();
      this.confirm = false;

      // The minimum number of parameters is one.
      foreach (var arg in args)
      {
        if (arg.ToLower(CultureInfo.CurrentCulture) == "-i")
        {
          Utility.CheckFlg(ref this.confirm, arg);
        }
        else
        {
          // Slashes become backslashes first, so "a/b" and "a\b" produce the same entry.
          groupPath = Utility.CheckView(arg.Replace("/", @"\"), ViewType.GroupView);
          // Comparing lowercased forms means "Sales" after "sales" counts as a duplicate and fails
          // the whole parse.
          if (this.groupList.Contains(groupPath.ToLower(CultureInfo.CurrentCulture)))
          {
            this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.ParameterAlreadySpecify, new object[] { "GroupName", arg });
            return false;
          }

          this.groupList.Add(groupPath.ToLower(CultureInfo.CurrentCulture));
        }
      }

      // Reached when only -i was given.
      if (this.groupList.Count < 1)
      {
        this.ParameterCheckErrorString = string.Format(CultureInfo.CurrentCulture, Resource.NotOmissible, new object[] { "GroupName" });
        return false;
      }

      Logger.CompleteMessage();
      return true;
    }

    /// <summary>
    /// Invoke for delete group.
    /// </summary>
    /// <returns>result</returns>
    protected override string Invoke()
    {
      Logger.StartMessage();

      // Proxy of the Server
      var cli = Context.Instance.Proxy;

      //The operation of a confirmation check.
      if (this.confirm)
      {
        Console.WriteLine(Resource.Confirmation);
        var ans = Console.ReadLine();
        // ReadLine returns null at end of input; anything but y or Y cancels without deleting.
        if (ans == null || !ans.Equals("y", StringComparison.CurrentCultureIgnoreCase))
        {
          Console.WriteLine(Resource.Break);
          return null;
        }

        Console.WriteLine(Resource.Continue);
      }

      // An exception ends the loop, and groups deleted before it stay deleted.
      foreach (var grpPath in this.groupList)
      {
        try
        {
          var grp = cli.QueryGroupByPath(ViewType.GroupView, grpPath);
          // A container is reported as not found rather than deleted.
          if (grp.SubType == ServerGroupSubType.Container)
          {
            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, new object[] { "GroupName", grpPath }));
          }

          cli.DeleteGroup(grp.Identifier);
        }
        catch (FaultException<ArgumentException>)
        {
          // Only server faults carrying ArgumentException become this not-found error; other
          // exceptions pass through unchanged.
          throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.NotFound, new object[] { "GroupName", grpPath }));
        }
      }

      Logger.CompleteMessage();
      return null;
    }
    #endregion ##### Implements of CommandBase #####
  }
}
