/*
 * Looks for a given logical server among the running machines in a server group's subtree. It
 * read-locks the group and the machine and rereads both, then builds a list of groups to search.
 * For each group in turn it locks the group, then locks each running machine to compare
 * identifiers. Once a non-model match is found, that machine and its group stay locked and are
 * returned; everything else is unlocked as the search moves on.
 */
using System;
using System.Collections.Generic;

using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
  public class GetLogicalServerInGroup : PartBase
  {
    private const string SERVERGROUP = "ServerGroup";
    private const string MACHINE = "Machine";

    private const string MODELGROUP = "ModelGroup";

    public GetLogicalServerInGroup()
      : base()
    {
      this.PartsDescription = ZenvoNor.ActionSequence.Resource.GetLogicalServerInGroup_PartsDescription;

      this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(SERVERGROUP, typeof(ZenvoNor.Model.ServerGroup)));
      this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(MACHINE, typeof(Machine)));

      this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(MODELGROUP, typeof(ZenvoNor.Model.ServerGroup)));
    }

    public override void Lock()
    {
      // Targets are added only for parameters that are present; the machine is optional.
      ServerGroup serverGroup = this.PartsParams[SERVERGROUP] as ServerGroup;
      Machine serverMachine = this.PartsParams[MACHINE] as Machine;
      if (serverGroup != null)
      {
        this.LockTarget.AddLockTargetId(
                      serverGroup.Identifier,
                      LockAction.READ, true);
      }

      if (serverMachine != null)
      {
        this.LockTarget.AddLockTargetId(
                      serverMachine.Identifier,
                      LockAction.READ, true);
      }

      base.Lock();
    }

    public override void Invoke()
    {
      ServerGroup serverGroup = this.PartsParams[SERVERGROUP] as ServerGroup;
      if (serverGroup == null)
      {
        this.ThrowArgumentNullException(SERVERGROUP);
      }

      Machine serverMachine = this.PartsParams[MACHINE] as Machine;

      // The cancel check and two-second retry for the top group follow the same pattern as the
      // per-group loops below.
      while (true)
      {
        ///--- キャンセル要求を受け付けた場合は、キャンセル例外
        if (this.IsCanceled)
        {
          this.ThrowCancelException();
        }

        try
        {
          this.LockTarget.LockResource(serverGroup.Identifier,
                                      LockAction.READ, true);
        }
        catch (ReserveResourceException)
        {
          PartsLog.Logger(this.JobId, DLevel.INFO, "It will be retried after 2 seconds.");
          System.Threading.Thread.Sleep(2000);
          continue;
        }
        break;
      }

      if (serverMachine != null)
      {
        while (true)
        {
          ///--- キャンセル要求を受け付けた場合は、キャンセル例外
          if (this.IsCanceled)
          {
            this.ThrowCancelException();
          }

          try
          {
            this.LockTarget.LockResource(serverMachine.Identifier,
                                        LockAction.READ, true);
          }
          catch (ReserveResourceException)
          {
            PartsLog.Logger(this.JobId, DLevel.INFO, "It will be retried after 2 seconds.");
            System.Threading.Thread.Sleep(2000);
            continue;
          }
          break;
        }
      }

      // 対象グループの取得
      serverGroup = DataAccess.ServerGroup.Read(serverGroup.Identifier);
      // Both objects are reread after their locks are held; either one missing ends the part with
      // a fail status.
      if (serverGroup == null)
      {
        this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, SERVERGROUP);
      }

      if (serverMachine != null)
      {
        serverMachine = DataAccess.Machine.Read(serverMachine.Identifier);
        if (serverMachine == null)
        {
          this.ThrowFailStatusException(ZenvoNor.ActionSequence.Resource.DataRead_InformationNotFound, MACHINE);
        }
      }

      List<ServerGroup> groups = new List<ServerGroup>();
      // The input group is searched only when it has no children. Otherwise its descendants are
      // listed in depth-first order, without the group itself. For example, A with children B
      // (which has child D) and C gives [B, D, C].
      this.GetGroup(serverGroup, groups);

      ///--- ServerGroup配下のServerMachineが対象

      Machine returnMachine = null;
      ServerGroup returnParentGroup = null;
      Boolean logOwnerEmpty = true;
      foreach (ServerGroup group in groups)
      {
        try
        {
          while (true)
          {
            ///--- キャンセル要求を受け付けた場合は、キャンセル例外
            if (this.IsCanceled)
            {
              this.ThrowCancelException();
            }

            // Success leaves the loop through break; a reserved resource waits two seconds and
            // tries again.
            try
            {
              ///--- グループにロック
              this.LockTarget.LockResource(group.Identifier,
                                          LockAction.READ, true);
              break;
            }
            catch (ReserveResourceException)
            {
              PartsLog.Logger(this.JobId, DLevel.INFO, "It will be retried after 2 seconds.");
              System.Threading.Thread.Sleep(2000);
            }
          }
        }
        catch (CancelException)
        {
          throw;
        }
        catch (Exception)
        {
          this.Logger( DLevel.TRACE,
                       string.Format("add lock target error serverGroup id :{0}", group.Identifier.ToString("N")));
          continue;
        }

        // Only running machines are enumerated. Each is locked before its identifier is compared,
        // and a machine whose lock fails is skipped.
        foreach (Machine machine in DataAccess.Machine.EnumerateRunning(group))
        {
          try
          {
            while (true)
            {
              ///--- キャンセル要求を受け付けた場合は、キャンセル例外
              if (this.IsCanceled)
              {
                this.ThrowCancelException();
              }

              try
              {
                ///--- 稼動中サーバにロック
                this.LockTarget.LockResource(machine.Identifier,
                                            LockAction.READ, true);
                break;
              }
              catch (ReserveResourceException)
              {
                PartsLog.Logger(this.JobId, DLevel.INFO, "It will be retried after 2 seconds.");
                System.Threading.Thread.Sleep(2000);
              }
            }
          }
          catch (CancelException)
          {
            throw;
          }
          catch (Exception)
          {
            this.Logger( DLevel.TRACE,
                         string.Format("add lock target error machine id :{0}", machine.Identifier.ToString("N")));
            continue;
          }

          ///--- MachineIdが一致する場合
          if (null != serverMachine &&
              serverMachine.Identifier == machine.Identifier)
          {
            // The group is recorded on an identifier match even when the machine is a Model. That
            // group is returned as ModelGroup only when a machine qualifies.
            returnParentGroup = group;

            // 引数に指定された論理サーバのロックに成功した場合
            // 返り値とする
            if (machine.ExecuteStatus != ExecuteStatus.Model &&
                machine.DedicatedStatus != DedicatedStatus.Model)
            {
              // Leaving through break skips the unlock below, so the matching machine keeps its
              // lock.
              returnMachine = machine;
              returnParentGroup = group;
              logOwnerEmpty = false;
              this.Logger(DLevel.TRACE, string.Format(
                          "Get logical server in group(group:{0}[{1}]/machine:{2}[{3}])",
                          returnParentGroup.Name, returnParentGroup.Identifier.ToString(),
                          returnMachine.Name, returnMachine.Identifier.ToString("N")));
              break;
            }
          }

          ///--- 他のサーバのロックは解除
          this.LockTarget.UnlockResource(machine.Identifier);
        }

        // The group holding the match also stays locked; groups with no match are unlocked before
        // the next one is tried.
        if (false == logOwnerEmpty)
        {
          break;
        }

        ///--- 利用可能なサーバが見つからなかったグループのロックを解除
        this.LockTarget.UnlockResource(group.Identifier);
      }  ///--- グループ内サーバの検索終了

      // When no machine argument was given or no match was found, both return values are null.
      this.SetReturnValue(MACHINE, returnMachine);
      this.SetReturnValue(MODELGROUP, returnMachine != null ? returnParentGroup : null);

    }

    ///--- LogicalRoomを参照し、存在するサーバグループをリストにして返す
    private void GetGroup(ServerGroup serverGroup, List<ServerGroup> GroupArray)
    {
      // The list is filled in place. A leaf contributes only itself, so at least one group is
      // always searched.
      ServerGroupCollection childGroups = DataAccess.ServerGroup.Enumerate(serverGroup);

      ///--- このグループがLeafグループの場合
      if (childGroups.Count <= 0)
      {
          GroupArray.Add(serverGroup);
        return;
      }

      foreach (ServerGroup subGroup in childGroups)
      {
        GroupArray.Add(subGroup);
        GetChildGroup(subGroup, GroupArray);
      }
    }

    ///--- LogicalRoomを参照し、存在するサーバグループをリストにして返す
    private void GetChildGroup(ServerGroup parent, List<ServerGroup> list)
    {
      // Recursion adds each child before that child's own descendants, which gives the depth-first
      // order used by the search.
      ServerGroupCollection childGroups = DataAccess.ServerGroup.Enumerate(parent);
      foreach (ServerGroup group in childGroups)
      {
        list.Add(group);
        GetChildGroup(group, list);
      }
    }

  }
}
