/*
 * Finds the work group that contains a given server group. It read-locks the given group, rereads
 * it, and returns it as ServerGroup. If that group is itself a work group, it is also returned as
 * WorkGroup. Otherwise the part climbs the parent chain hand over hand, locking each parent before
 * unlocking the child, until it reaches a work group.
 */
using System;

using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using System.Threading;

namespace ZenvoNor.ActionSequence.Parts
{
  public class GetGroup : PartBase
  {
    private const string SERVERGROUP = "ServerGroup";
    private const string WORKGROUP = "WorkGroup";



    public GetGroup()
      : base()
    {
      this.PartsDescription = ZenvoNor.ActionSequence.Resource.GetGroup_PartsDescription;

      this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(SERVERGROUP, typeof(ZenvoNor.Model.ServerGroup)));
      this.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, Type>(WORKGROUP, typeof(ZenvoNor.Model.ServerGroup)));

      // The input group is registered as a read-lock target by its parameter key at construction
      // time.
      this.LockTarget.AddLockTargetKey(
                        SERVERGROUP,
                        LockAction.READ, true);

    }

    public override void Invoke()
    {
      ServerGroup serverGroup = this.PartsParams[SERVERGROUP] as ServerGroup;
      if (serverGroup == null)
      {
        this.ThrowArgumentNullException(SERVERGROUP);
      }

      // ここを通ることは無いと思うが、ロック成功するまで無限ループ
      try
      {
        // Each pass checks for cancellation first, then retries the lock every two seconds for as
        // long as the resource is reserved elsewhere.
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

          // The group is reread only after the lock is held, so the returned data and its Type
          // come from the locked state.
          serverGroup = DataAccess.ServerGroup.Read(serverGroup.Identifier);
          if (serverGroup == null)
          {
            this.ThrowFailStatusException(SERVERGROUP);
          }

          this.SetReturnValue(SERVERGROUP, serverGroup);

          // 引数で指定のグループがワークグループの場合は、
          // 同じグループをワークグループの返り値とする。
          if (ServerGroupType.WorkGroup == serverGroup.Type)
          {
            this.SetReturnValue(WORKGROUP, serverGroup);
            return;
          }
          break;
        }
      }
      catch (CancelException)
      {
        throw;
      }
      catch (Exception)
      {
        this.Logger( DLevel.TRACE,
                     string.Format("add lock target error serverGroup id :{0}", serverGroup.Identifier.ToString("N")));
        throw;
      }

      // Example: group G lies under P, which lies under work group W. G is returned as
      // ServerGroup. Then P is locked and G unlocked, W is locked and P unlocked, and W is
      // returned as WorkGroup with only its lock kept.
      ServerGroup child = serverGroup;
      ServerGroup parent = null;

      while (true)
      {
        // Reaching a group with no parent and finding no work group ends the part with a fail
        // status.
        parent = DataAccess.ServerGroup.GetParent(child);
        if (null == parent)
        {
          this.ThrowFailStatusException(SERVERGROUP);
        }

        while (true)
        {
          try
          {
            ///--- キャンセル要求を受け付けた場合は、キャンセル例外
            if (this.IsCanceled)
            {
              this.ThrowCancelException();
            }

            try
            {
              this.LockTarget.LockResource(parent.Identifier,
                                          LockAction.READ, true);
            }
            catch (ReserveResourceException)
            {
              PartsLog.Logger(this.JobId, DLevel.INFO, "It will be retried after 2 seconds.");
              System.Threading.Thread.Sleep(2000);
              continue;
            }

            // The child is released only after the parent lock is held, so at most two groups in
            // the chain are locked at once.
            this.LockTarget.UnlockResource(child.Identifier);

            if (ServerGroupType.WorkGroup == parent.Type)
            {
              this.SetReturnValue(WORKGROUP, parent);
              return;
            }
          }
          catch (CancelException)
          {
            throw;
          }
          catch (Exception)
          {
            this.Logger( DLevel.TRACE,
                         string.Format("add lock target error parentGroup id :{0}", parent.Identifier.ToString("N")));
          }
          break;
        }

        child = parent;
      }
    }
  }
}
