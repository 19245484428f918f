/*
 * Registers a KVM virtual machine as a template scenario in the CMDB. The constructor only stores
 * its arguments. WorkerImpl rejects a template name already used under the manager, then checks
 * and looks up the source VM. It fills in the template's location, target scope and policy from
 * its type flags, and finally passes the template, custom profile, source machine and destination
 * manager to CmdbUtility.CreateTemplate. Progress rises from 10 to 30 percent along the way.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// テンプレート作成を行うオペレーションです。
    /// </summary>	
	public class CreateTemplate : KvmMachineOperation, ICreateTemplate
	{
		/// <summary>
		/// WorkerImpl changes Location, TargetScope and ScenarioPolicy on this object before saving
		/// it, so callers that read Template after the run see the updated values.
		/// </summary>
		Scenario template;
        Model.CustomProfile customProfile;
        Manager vmServerManager;
        Machine vmServerMachine;
        DiskPartition datastore;

		public Model.Scenario Template
		{
			get { return template; }
		}

        public Model.CustomProfile CustomProfile
        {
			get { return customProfile ; }
		}

		public Model.Machine SourceVM
		{
			get { return Machine; }
		}

        /// <summary>
        /// 作成先VMサーバーマネージャを取得します。
        /// </summary>
        public Model.Manager VMServerManager
        {
            get { return vmServerManager; }
        }

        /// <summary>
        /// 作成先VMサーバーマシンを取得します。
        /// </summary>
        public Model.Machine VMServerMachine
        {
            get { return vmServerMachine; }
        }

        /// <summary>
        /// データストアを取得します。
        /// </summary>
        public Model.DiskPartition Datastore
        {
            get { return datastore; }
        }

        /// <summary>
        /// CreateTemplateインスタンスを初期化する
        /// </summary>
        /// <param name="manager">作成元VMの管理マネージャ</param>
        /// <param name="template">テンプレート</param>
        /// <param name="customProfile">カスタムプロファイル</param>
        /// <param name="sourceVM">テンプレート化する作成元VM情報</param>
        /// <param name="vmServerManager">マネージャ情報</param>
        /// <param name="vmServerMachine">VMサーバ情報</param>
        /// <param name="datastore">データストア</param>
		public CreateTemplate(Manager manager, Scenario template, Model.CustomProfile customProfile,
            Model.Machine sourceVM, 
            Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
            : base(manager, sourceVM)
		{
			this.template = template;
            this.customProfile = customProfile;
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
            this.datastore = datastore;
		}

        /// <summary>
        /// CreateTemplate操作の処理本体を実行する
        /// </summary>
		protected override void WorkerImpl()
		{
            // 作成したいテンプレート名が存在しないかチェック
            List<Scenario> scenariolist = DaoUtility.GetScenario(Manager);
            // string.Equals compares ordinally and is case-sensitive, so names that differ only in
            // case pass; a match throws before the VM is checked or searched.
            foreach (var item in scenariolist)
            {
                if (string.Equals(item.ManagedName, template.ManagedName))
                {
                    throw new OperationException(string.Format(Resources.MSG_TEMPLATE_NAME_USED, template.ManagedName));
                }
            }

			CheckVM();

            string description;

            // Domainの有無を判定し、virsh配置ファイルとしてCMDBに保存する。
            {
                bool exist = true;

                SearchVM(RequiredDomainInfo.Create);
                // Domain is read straight after SearchVM, so the search must stay ahead of this
                // line and of every later use of Domain.
                template.Location = Converter.GetLocation(Domain);

                base.ProgressPercentage = 10;

                // Type is a bit-flag value, and each test masks it and compares the result with
                // the flag. The tests run in order, so a type that carries both the actual-VM bit
                // and the differential-clone bit takes this first branch. A type with none of the
                // three bits leaves scope and policy unchanged.
                if ((template.Type & TemplateConstant.KVM_ACTUAL_VM) == TemplateConstant.KVM_ACTUAL_VM)
                {
                    if (exist == true)
                    {
                        template.TargetScope = TargetScope.Disallowed;
                        template.ScenarioPolicy = ScenarioPolicy.Equal;

                        // upadate file local info ( living or not living)
                        description = LibvirtUtils.GetExtraInfo(Domain);

                    }
                    else
                    {
                        template.TargetScope = TargetScope.ActualOnly;
                        template.ScenarioPolicy = ScenarioPolicy.Equal;

                        description = LibvirtUtils.GetExtraInfo(null);
                    }
                }
                else if ((template.Type & TemplateConstant.KVM_DIFFERENTIAL_CLONE) == TemplateConstant.KVM_DIFFERENTIAL_CLONE)
                {
                    if (exist == true)
                    {
                        template.TargetScope = TargetScope.Disallowed;
                        template.ScenarioPolicy = ScenarioPolicy.Equal;

                        // upadate file local info ( living or not living)
                        description = LibvirtUtils.GetExtraInfo(Domain);

                    }
                    else
                    {
                        template.TargetScope = TargetScope.ActualOnly;
                        template.ScenarioPolicy = ScenarioPolicy.Equal;
                        description = LibvirtUtils.GetExtraInfo(null);
                    }  // end else :: バッキングファイル無し
                }
                else if ((template.Type & TemplateConstant.KVM_LINKED_CLONE) == TemplateConstant.KVM_LINKED_CLONE)
                {
                    // Linked clones are rejected here, after Location has already been written to
                    // the template object but before CmdbUtility.CreateTemplate is called.
                    throw new NotSupportedException();
                }
			}

            base.ProgressPercentage = 20;

            // DomainXMLをGuest OS情報取得以後にテンプレート化する
            base.ProgressPercentage = 30;

			//【KVMの動作仕様】
			//   KVMの場合、テンプレートファイル名は以下の条件を満たす必要がある
			//   (1)virshコマンドの取得XMLに記載された、ソースVMの仮想ディスクのファイル名がテンプレート化した際のファイルパスと同じであること
			//   (2)連続したCreateTemplate操作、CreateVM操作、PowerOn操作を行う場合に、操作間にポーリングが入るとデータストアの指定が行えない


			//テンプレート化
            CmdbUtility.CreateTemplate(template, customProfile, Machine, vmServerManager, NotifyMessage);
        }
	}
}
