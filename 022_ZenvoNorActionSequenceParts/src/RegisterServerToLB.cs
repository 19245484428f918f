/*
 * Registers a server's IP addresses as members of the load balancer groups of its server group,
 * one bind operation for each matching pair. Lock and Invoke read the same three parameters and
 * each calls GetCreateVSRSBindList to build the list of (LB, LB group, server definition, IP)
 * entries. Lock uses the list only to lock each resource in it. Invoke builds the list again, this
 * time reporting groups that no IP reaches, and runs one CreateVSRSBind provider operation per
 * entry while counting progress.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using static ZenvoNor.ActionSequence.ASLockManager;
using L = ZenvoNor.ActionSequence;
using System.Globalization;

namespace ZenvoNor.ActionSequence.Parts
{
	/// <summary>
	/// サーバをLBに登録するパーツです。
	/// </summary>
	public class RegisterServerToLB : PartBase
	{
		/// <summary>
		/// Keys into PartsParams. The lookups use these exact strings, so "serverDefinition" must
		/// be set in lower camel case.
		/// </summary>
		private const string SERVERGROUP = "ServerGroup";
		private const string MACHINE = "Machine";
		private const string SERVERDEFINITION = "serverDefinition";

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public RegisterServerToLB()
		{
			this.PartsDescription = Resource.RegisterServerToLB_PartsDescription;

			this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERGROUP, typeof(Model.ServerGroup)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(MACHINE, typeof(Model.Machine)));
			this.ParamKeyList.Add(new KeyValuePair<string, Type>(SERVERDEFINITION, typeof(Model.ServerDefinition)));

			// Only the machine can be locked at construction. The LB, IP, group and definition
			// locks depend on the parameters and are added in Lock.
			this.LockTarget.AddLockTargetKey(MACHINE, LockAction.Write, true);
        }
        /// <summary>
        /// リソース集約のロック処理を行ないます。	
        /// </summary>
        public override void Lock()
        {
			Machine machine = this.PartsParams[MACHINE] as Machine;
			if (machine != null)
			{
				// Any VMHost bit in the type rejects the machine. In Lock a null machine skips
				// this check, while Invoke throws for it.
				if ((machine.Type & MachineType.VMHost) > 0)
				{
					this.ThrowFailOperationException(Resource.RegisterServerToLB_NotMachineType);
				}
			}

			ServerGroup serverGroup = this.PartsParams[SERVERGROUP] as ServerGroup;
			if (serverGroup == null)
			{
				// PartsParamsにセットされているServerGroupが取得できない場合
				this.ThrowArgumentNullException(SERVERGROUP);
			}

			ServerDefinition serverDefinition = this.PartsParams[SERVERDEFINITION] as ServerDefinition;
			if (serverDefinition == null)
			{
				// PartsParamsにセットされているServerDefinitionが取得できない場合
				this.ThrowArgumentNullException(SERVERDEFINITION);
			}

			// Passing false keeps the "could not connect" status warnings from being raised while
			// locking; Invoke raises them later.
			List<OperationParameter> operationParameterList = this.GetCreateVSRSBindList(serverGroup, serverDefinition, false);

			foreach (OperationParameter operationParameter in operationParameterList)
			{
				// Each entry locks its LB and LB group as ReadWrite, and its IP definition and
				// server definition as Write.
				this.LockTarget.AddLockTargetId(operationParameter.lb.Identifier, LockAction.ReadWrite, true);
				this.LockTarget.AddLockTargetId(operationParameter.ip.Identifier, LockAction.Write, true);
				this.LockTarget.AddLockTargetId(operationParameter.lbGroup.Identifier, LockAction.ReadWrite, true);
				this.LockTarget.AddLockTargetId(operationParameter.definition.Identifier, LockAction.Write, true);

				this.Logger(DLevel.DEBUG, "AddLockTargetResource(ip:{0}/lb:{1}/lbGroup{2}/definition{3})", operationParameter.ip.IpAddress, operationParameter.lb.Name, operationParameter.lbGroup.Name, operationParameter.definition.HostName);
			}

			// The base lock is taken only after every per-entry target has been registered above.
			base.Lock();
        }
		/// <summary>
		/// 処理を実行します。
		/// </summary>
		public override void Invoke()
		{
			if (base.IsCanceled)
			{
				base.ThrowCancelException();
			}

			Machine machine = this.PartsParams[MACHINE] as Machine;
			if (machine == null)
			{
				// PartsParamsにセットされているMachineが取得できない場合
				this.ThrowArgumentNullException(MACHINE);
			}

			if ((machine.Type & MachineType.VMHost) > 0)
			{
				this.ThrowFailOperationException(Resource.RegisterServerToLB_NotMachineType);
			}

			ServerGroup serverGroup = this.PartsParams[SERVERGROUP] as ServerGroup;
			if (serverGroup == null)
			{
				// PartsParamsにセットされているServerGroupが取得できない場合
				this.ThrowArgumentNullException(SERVERGROUP);
			}

			ServerDefinition serverDefinition = this.PartsParams[SERVERDEFINITION] as ServerDefinition;
			if (serverDefinition == null)
			{
				// PartsParamsにセットされているServerDefinitionが取得できない場合
				this.ThrowArgumentNullException(SERVERDEFINITION);
			}

			// The list is built again here with setStatus true, so LB groups that no IP reaches
			// are reported as warning status messages.
			List<OperationParameter> operationParameterList = this.GetCreateVSRSBindList(serverGroup, serverDefinition, true);

			// An empty list means there is nothing to bind, which counts as a normal end.
			if (operationParameterList.Count == 0)
			{
				this.Logger(DLevel.DEBUG, String.Format(CultureInfo.InvariantCulture, "operationParameterList count :{0}", operationParameterList.Count));
				return;
			}

			// ログ出力用
			ProviderOperation progress = new ProviderOperation(this, true, true);
			// With 3 entries the total is 3, and the completed count rises 1, 2, 3 as each bind
			// finishes.
			progress.TotalOperationCount = operationParameterList.Count;

			foreach (OperationParameter operationParameter in operationParameterList)
			{
				// One VSRS bind is created for each (LB group, IP) pair, keyed by the four
				// identifiers.
				this.Operation = OperationFactory.CreateVSRSBind(
					operationParameter.lb.Identifier, 
					operationParameter.lbGroup.Identifier, 
					operationParameter.definition.Identifier, 
					operationParameter.ip.Identifier);

				// A null factory result throws NotSupported and stops the loop; binds already
				// invoked for earlier entries are not undone here.
				if (this.Operation == null)
				{
					this.ThrowNotSupportedException(Resource.CreateVSRSBind_NotSupport);
				}

				// 仮想マシンの場合、１つの命令しか行わないので、サーバ追加しか登録されないが...
				progress.InvokeOperation<ICreateVSRSBind>(this.Operation as ICreateVSRSBind);

				// ログ出力用
				progress.CompletedOperationCount += 1;
			}
		}

        /// <summary>
        /// Pairs every IP definition of the server with every LB group of the server group that
        /// IsTargetIPAddress accepts. Groups are sorted by host priority first. For example, with
        /// groups A and B and three IPs, where A matches two IPs and B matches none, the result has
        /// two A entries, and B gets a warning when setStatus is true.
        /// </summary>
        private List<OperationParameter> GetCreateVSRSBindList(ServerGroup serverGroup, ServerDefinition serverDefinition, bool setStatus)
        {
            List<OperationParameter> operationParameterList = new List<OperationParameter>();
            // ServerDefinitionに紐づくIPアドレスリストを取得する。			
            IpAddressDefinitionCollection ipAddressDefinitions = DataAccess.IPAddressDefinition.Enumerate(serverDefinition);
			// An empty IP list only logs a warning. The loop below then finds no matches and
			// returns an empty list.
			if (ipAddressDefinitions.Count <= 0)
			{
				this.Logger(DLevel.WARNING, "IP addresses which the specified serverDefinition holds don't exist, a normal end is carried out.");
			}

            // ServerGroupに紐づくLoadBalancerGroupリストを取得する。(ホスト優先度付きでソートします)
            LoadBalancerGroupCollection loadBalancerGroups = NetworkOperationUtl.SortLBGroupListByHostPriority(DataAccess.LoadBalancerGroup.Enumerate(serverGroup));

			if (loadBalancerGroups.Count <= 0)
			{
				// LBGroupは登録されていないのは機能上正しいため、正常終了する
				this.Logger(DLevel.WARNING, "LB Group which the specified server Group holds don't exist, a normal end is carried out.");
				// No LB groups is a valid setup, so an empty list is returned without any warning
				// status.
				return operationParameterList;
			}

			// Cancellation is checked once, after the lookups and before the matching loop.
			if (base.IsCanceled)
			{
				this.ThrowCancelException();
			}

            bool isTarget = false;
            // 取得したLBに対してLBGroupの設定値に紐づくIPアドレスが存在するか確認。（判定基準はLBGroupに紐づくLBが必ず存在するとする）
            foreach (LoadBalancerGroup loadBalancerGroup in loadBalancerGroups)
            {
                NetworkDevice lb = null;
                this.Logger(DLevel.VERBOSE, "Lb Group(Name:{0}/VName:{1})", loadBalancerGroup.Name, loadBalancerGroup.VirtualServerName);
                // The loop keeps the last device enumerated, so a group with several devices uses
                // only the last one.
                foreach (NetworkDevice networkDevice in DataAccess.NetworkDevice.Enumerate(loadBalancerGroup))
                {
                    lb = networkDevice;
                }

				// A group with no network device throws, which aborts the whole list.
				if (lb == null)
				{
					// NetworkDevice絞り込みで取得できない場合。(異常
					this.ThrowFailStatusException(Resource.RegisterServerToLB_NotNetworkDevice);
				}
                // Groups without a segment or netmask are skipped before the match flag is
                // checked, so they never produce a warning.
                if (loadBalancerGroup.Segment == null || loadBalancerGroup.NetMask == null)
                {
                    // LBGroupのセグメントとネットマスクないときは、LBGroupに紐づくIPAddressDefinitionが取得できないのでスルー。
                    this.Logger(DLevel.DEBUG, "Since LBGroup Segment or NetMask does not exist, it progresses to the next.");
                    continue;
                }

				foreach (IpAddressDefinition ipAddressDefinition in ipAddressDefinitions)
				{
					// IP設定にIPアドレスが設定されていない、もしくは NetMaskが設定されていない場合はスルーする。
					if (ipAddressDefinition.IpAddress == null || ipAddressDefinition.NetMask == null)
					{
						this.Logger(DLevel.DEBUG, "Since IpAddressDefiniton IpAddress or NetMask does not exist, it progresses to the next.");
						continue;
					}

					// ターゲットのIPアドレスか判定
					if (NetworkOperationUtl.IsTargetIPAddress(ipAddressDefinition, loadBalancerGroup))
					{
						OperationParameter operationParameter = new OperationParameter();

						operationParameter.lb = lb;
						operationParameter.lbGroup = loadBalancerGroup;
						operationParameter.definition = serverDefinition;
						operationParameter.ip = ipAddressDefinition;

						operationParameterList.Add(operationParameter);

						isTarget = true;
						// continueは入れない。なぜならさらに上位へ返りたいから。入れちゃだめだから
					}
				} // ipAddressDefinitionsのforeachで回すやつ

                // 繋がるIPAddressDefinitionがなければワーニング
                if (isTarget == false)
                {
					if (setStatus)
					{
						// The warning names the LB, the server group, the host and the group's
						// segment.
						String warningMessage = String.Format(Resource.RegisterServerToLB_Warning_CouldNotConnect, lb.Name, serverGroup.Name, serverDefinition.HostName, loadBalancerGroup.Segment.ToString());
						this.StatusDescriptionWithLevel(this, new MessageEventArgs(warningMessage, EventHistoryLevel.Warning, Progress));
					}
                }
				// 次のIPレンジの判定のために、フラグはfalseに戻す
				isTarget = false;

            } // loadBalancerGroupsのforeach
            return operationParameterList;
        } // GetCreateVSRSBindList
        /// <summary>
        /// Holds one bind target; Lock uses its identifiers as lock IDs and Invoke passes them to
        /// the factory.
        /// </summary>
        private class OperationParameter
        {
            public NetworkDevice lb;
            public LoadBalancerGroup lbGroup;
            public ServerDefinition definition;
            public IpAddressDefinition ip;
        }
    }
}
