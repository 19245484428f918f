/*
 * Asks the server manager reached through EsmProvider to replace a managed server's definition,
 * moving it from an old UUID to a new one. Invoke checks that the manager is installed, then reads
 * the new machine and its logical record from the configuration database. It rejects agentless,
 * ESXi and data-collector targets and finds the monitoring IP. It then connects over REST, reads
 * the BMC address, and calls callReplace, which starts the replace job and checks its result. The
 * esm field is shared with Cancel, and the session is logged out whenever the provider was
 * created.
 */
namespace ZenvoNor.ActionSequence.Parts {
  using System;
  using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
  using ZenvoNor.Model;
  using ZenvoNor.Provider.ESMPRO;
using System.Net;
using ZenvoNor.Provider;
using ZenvoNor.DataAccess;
using Machine = ZenvoNor.Model.Machine;
using IpAddressDefinition = ZenvoNor.Model.IpAddressDefinition;
  using Resource = ZenvoNor.ActionSequence.Resource;
  using Utility = ZenvoNor.Utility;

  [ Accessible ]
  public class UpdateServerManager : PartBase {
    private const string KeyOldUUID = "OLD_UUID";
    private const string KeyNewUUID = "NEW_UUID";
    /// <summary>
    /// Created in Invoke and read by Cancel, so a cancel before the connection step finds it null
    /// and runs only the base cancel.
    /// </summary>
    private EsmProvider esm;

    public UpdateServerManager() {
      this.PartsDescription = String.Format(Resource.UpdateServerManager_PartsDescription, Branding.Esmpro);
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyOldUUID, typeof(Guid)));
      this.ParamKeyList.Add(new KeyValuePair<string, Type>(KeyNewUUID, typeof(Guid)));
    }

    public override void Invoke()
    {
      if (!EsmProvider.IsInstalledESM())
      {
        ThrowFailOperationException(String.Format(Resource.NotInstalled, Branding.Esmpro));
      }

      Progress = 10;

      Machine machine = null;
      Machine orgMachine = null;
      // Both UUID parameters are unboxed directly, so they must hold Guid values. A missing or
      // differently typed value throws on the cast.
      var newUuid = (Guid)PartsParams[KeyNewUUID];
      // The transaction covers only the two reads and is disposed before any network call.
      using (var tran = Cmdb.Default.GetTransaction()) {
        var dao = tran.GetDao<ConfigurationManagement.Dao.Machine>();
        machine = dao.ReadByUuidList(Utility.CreateUuidList(newUuid.ToByteArray()));
        if (machine == null) {
          ThrowFailOperationException(String.Format(Resource.DataRead_InformationNotFound, newUuid.ToString()));
        }

        // OrgMachine may be null. When present, it supplies the monitoring IP and the logical
        // GUIDs sent to the manager.
        orgMachine = dao.ReadLogical(machine);
      }

      // These are mask tests, so a type that combines AgentLess with other bits is still rejected.
      if ((machine.Type & MachineType.AgentLess) == MachineType.AgentLess) {
        this.ThrowNotSupportedException(Resource.Target_NotSupported);
      }

      if (VMOperationUtil.IsESXiServer(machine)) {
        this.ThrowNotSupportedException(Resource.Target_NotSupported);
      }

      if ((machine.MachineSubType & MachineSubType.agent_data_collector) == MachineSubType.agent_data_collector) {
        this.ThrowNotSupportedException(Resource.Target_NotSupported);
      }

      Logger(DLevel.INFO, "new machine = {0}({1})", machine.Name, newUuid.ToString());
      
      Progress = 30;
      {
        // GetManagementIp returns null on any lookup error. A null result, a null address or
        // IPAddress.None all end the step with the manager-IP error.
        var mip = GetManagementIp(orgMachine != null ? orgMachine : machine);
        if (mip == null || mip.IpAddress == null || mip.IpAddress == IPAddress.None) {
          ThrowFailOperationException(String.Format(Resource.UpdateServerManager_NotFoundManagerIp, Branding.Esmpro));
        }
        
        //Get ESMPRO_Manager connection information.
        try {
          // Esm is assigned before the connection check, so the finally block logs out even when
          // connecting fails.
          esm = new EsmProvider(this);
          if(!esm.EsmproServerRest.IsConnect(false)) {
            ThrowFailOperationException(Resource.EsmPro_FailedConnect);
          }
        
          Progress = 60;
          var after_bmcip = esm.GetBmcInformation(machine);
          var previousUuid = (Guid)PartsParams[KeyOldUUID];
          // When orgMachine exists, its UUID is the logical GUID on both sides; otherwise the old
          // UUID is used before and the new UUID after. Both BMC arguments receive the BMC address
          // read for the new machine.
          if (!this.callReplace(mip, previousUuid.ToString(), orgMachine != null ? orgMachine.Uuid.ToString() : previousUuid.ToString(), after_bmcip, newUuid.ToString(), orgMachine != null ? orgMachine.Uuid.ToString() : newUuid.ToString(), after_bmcip)) {
            ThrowFailOperationException(String.Format(Resource.EsmPro_FailedToUpdateServerManager, previousUuid.ToString(), Branding.Esmpro));
          }
        
        }
        catch (System.Exception) {
          throw;
        }
        finally {
          if (esm != null) {
            esm.EsmLogout();
          }
          
        }
      }
    }

    /// <summary>
    /// Replace definition of managed server(execute replace of manager)
    /// </summary>
    /// <param name="ip">Ip address of manager</param>
    /// <param name="before_pguid">GUID of Node(before Replace)</param>
    /// <param name="before_lguid">GUID of Logical(before Replace)</param>
    /// <param name="before_bmcip">IP address of bmc(before Replace)</param>
    /// <param name="after_pguid">GUID of Node(after Replace)</param>
    /// <param name="after_lguid">GUID of Logical(after Replace)</param>
    /// <param name="after_bmcip">IP address of bmc(after Replace)</param>
    /// <returns>Replace result.true:Replace succeeded,false:Replace failed</returns>
    private bool callReplace(IpAddressDefinition ip, string before_pguid, string before_lguid, string before_bmcip, string after_pguid, string after_lguid, string after_bmcip) {
      // Makes two REST calls: Replace returns a job result URL, and JobResult fetches that job's
      // outcome. An empty URL or a null job counts as failure.
      string jobResultUrl = string.Empty;

      this.Logger(DLevel.INFO, "Replace start");
      jobResultUrl = esm.EsmproServerRest.Replace(ip.IpAddress.ToString(), before_pguid, before_lguid, before_bmcip, after_pguid, after_lguid, after_bmcip);
      if (string.IsNullOrEmpty(jobResultUrl)) {
        this.Logger(DLevel.ERROR, "jobResultUrl = null");
        return false;
      }

      this.Logger(DLevel.INFO, "Replace_JobResult start");
      Provider.ESMPRO.JobResult job = esm.EsmproServerRest.JobResult(jobResultUrl);
      if (job == null) {
        this.Logger(DLevel.ERROR, "Replace_Job is null");
        return false;
      }

      // Only the exact text "success" counts. Any other result is logged with the job GUID and
      // returns false.
      if (job.cooperationResult.Equals("success")) {
        this.Logger(DLevel.INFO, "Replace_Job success(GUID:{0})", job.guid);
        return true;
      }
      else {
        this.Logger(DLevel.ERROR, "Replace_Job {0}(GUID:{1})", job.cooperationResult, job.guid);
        return false;
      }

    }
    /// <summary>
    /// Swallows every exception and returns null, leaving Invoke to report the missing address.
    /// </summary>
    private IpAddressDefinition GetManagementIp(Machine m) {
      try {
        return IPAddressDefinition.GetMonitoring(m);
      }
      catch {
        this.Logger(DLevel.ERROR, "GetMonitoring fail");
      }
      return null;
    }

    /// <summary>
    /// The base cancel runs first, then auto-discovery is cancelled on the provider if Invoke has
    /// already created it.
    /// </summary>
    public override void Cancel() {
      base.Cancel();
      if (esm != null)
      {
          esm.AgentAutoDiscoverCancel();
      }
    }
  }
}
