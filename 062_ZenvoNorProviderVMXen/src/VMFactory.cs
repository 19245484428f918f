using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.Xen
{
    using XenAPI;

    /// <summary>
    /// VM 情報を取得する機能群。
    /// </summary>
    internal class VMFactory : FactoryBase
    {
        /// <summary>
        /// 取得条件。
        /// </summary>
        /// <param name="api">API 情報です。</param>
        /// <returns>true なら条件を満たします。false なら条件を満たしません。</returns>
        private delegate bool GetCondition(VM api);

        /// <summary>
        /// インスタンス生成。
        /// </summary>
        /// <param name="session">セッションです。</param>
        /// <param name="factory">情報原です。</param>
        internal VMFactory(Session session, XenApiFactory factory)
            : base(session, factory)
        {
        }

        /// <summary>
        /// インスタンス生成。
        /// </summary>
        /// <param name="cache">情報原です。</param>
        /// <param name="factory">情報原です。</param>
        internal VMFactory(ApiCache cache, XenApiFactory factory)
            : base(cache, factory)
        {
        }

        /// <summary>
        /// 参照先情報から VM 情報を取得します。
        /// </summary>
        /// <param name="reference">参照先です。</param>
        /// <returns>VM 情報です。取得できない時は、null です。</returns>
        internal virtual VM GetApi(XenRef<VM> reference)
        {
            return this.GetApi(VM.get_record, reference);
        }

        /// <summary>
        /// XenServer 上の UUID から VM 情報を取得します。
        /// </summary>
        /// <param name="uuid">UUID です。</param>
        /// <returns>VM 情報です。取得できない時は、null です。</returns>
        internal virtual VM GetApi(string uuid)
        {
            return this.GetApi(this.GetReference(uuid));
        }

        /// <summary>
        /// VDI が関連する VM 情報を取得します。
        /// </summary>
        /// <param name="vdi">VDI です。</param>
        /// <returns>VM 情報一覧です。取得できない時は、空のリストです。</returns>
        internal virtual List<VM> GetApiList(VDI vdi)
        {
            List<VM> apiList = new List<VM>();
            // A VDI with no VBDs attached yields an empty list without any server lookup.
            if (vdi == null || vdi.VBDs == null || vdi.VBDs.Count == 0)
            {
                return apiList;
            }

            foreach (XenRef<VBD> vbdRef in vdi.VBDs)
            {
                VBD vbd = this.Factory.VBD.GetApi(vbdRef);
                if (vbd == null) continue;
                // VBDs without a VM reference are skipped. If a VM holds the VDI through several
                // VBDs, it appears once for each one.
                if (!XenApiUtility.IsNotEmptyReference(vbd.VM)) continue;

                VM vm = this.Factory.VM.GetApi(vbd.VM);
                if (vm == null) continue;

                apiList.Add(vm);
            }

            return apiList;
        }

        /// <summary>
        /// XenServer 上の UUID から VM 参照先情報を取得します。
        /// </summary>
        /// <param name="uuid">VM の UUID です。</param>
        /// <returns>参照先です。取得できない時は、null です。</returns>
        internal virtual XenRef<VM> GetReference(string uuid)
        {
            return this.GetReference(VM.get_by_uuid, uuid);
        }

        /// <summary>
        /// VM から参照先情報を取得します。
        /// </summary>
        /// <param name="api">VM です。</param>
        /// <returns>参照先です。取得できない時は、null です。</returns>
        internal XenRef<VM> GetReference(VM api)
        {
            if (api != null)
            {
                return this.GetReference(api.uuid);
            }

            return null;
        }

        /// <summary>
        /// 仮想マシン情報から参照先情報を取得します。
        /// </summary>
        /// <param name="machine">仮想マシン情報です。</param>
        /// <returns>参照先です。取得できない時は、null です。</returns>
        internal XenRef<VM> GetReference(Machine machine)
        {
            return this.GetReference(machine.Uuid.ToString());
        }
        /// <summary>
        /// 仮想マシンテンプレートから参照先情報を取得します。
        /// </summary>
        /// <param name="template">シナリオです。</param>
        /// <returns>参照先です。取得できない時は、null です。</returns>
        internal XenRef<VM> GetReference(Scenario template)
        {
            return this.GetReference(template.Uuid.ToString());
        }

        /// <summary>
        /// タスクの結果から参照先情報を取得します。
        /// </summary>
        /// <param name="reference">タスクです。</param>
        /// <returns>参照先です。取得できない時は、null です。</returns>
        internal XenRef<VM> GetReference(XenRef<Task> reference)
        {
            // The task's result string is wrapped as a VM reference as-is; it is not checked here.
            return new XenRef<VM>(this.GetResult(reference));
        }

        /// <summary>
        /// VM 情報を全てを取得する。
        /// </summary>
        /// <returns>情報。取得できないときは空リスト。</returns>
        protected virtual List<VM> GetApiList()
        {
            // One call returns every VM record, including templates, snapshots and control
            // domains.
            return this.GetAllApi(VM.get_all_records);
        }

        /// <summary>
        /// 仮想マシンを取得する。
        /// </summary>
        /// <returns>情報。取得できないときは空リスト。</returns>
        internal List<VM> GetApiListOnlyVM()
        {
            return this.GetApiList(delegate(VM vm)
            {
                // Only templates are filtered out. Control domains are not templates, so they
                // remain in this list, unlike in GetApiListOnlyGuest.
                return (!vm.is_a_template);
            });
        }

        /// <summary>
        /// 仮想マシンテンプレートを取得する。
        /// </summary>
        /// <returns>情報。取得できないときは空リスト。</returns>
        internal List<VM> GetApiListOnlyTemplate()
        {
            return this.GetApiList(delegate(VM vm)
            {
                // Snapshots can also carry is_a_template, so they are excluded to leave only
                // ordinary templates.
                return (!vm.is_a_snapshot && vm.is_a_template);
            });
        }

        /// <summary>
        /// 条件に一致する VM を取得する。
        /// </summary>
        /// <param name="getCondition">比較関数。</param>
        /// <returns>情報。無ければ空リスト。</returns>
        private List<VM> GetApiList(GetCondition getCondition)
        {
            return this.GetApiList(getCondition, this.GetApiList());
        }

        /// <summary>
        /// 条件に一致する VM を取得する。
        /// </summary>
        /// <param name="getCondition">比較関数。</param>
        /// <param name="apis">全 VM 情報。</param>
        /// <returns>情報。無ければ空リスト。</returns>
        private List<VM> GetApiList(GetCondition getCondition, List<VM> apis)
        {
            List<VM> vmlist = new List<VM>();
            foreach (VM api in apis)
            {
                // The input order is kept, and the input list itself is left unchanged.
                if (getCondition(api))
                {
                    vmlist.Add(api);
                }
            }

            return vmlist;
        }

        /// <summary>
        /// ドメイン 0 を取得する。
        /// </summary>
        /// <param name="host">ホスト情報。</param>
        /// <returns>情報。</returns>
        internal VM GetApiDomain0(Host host)
        {
            List<VM> vmlist = this.GetApiList(delegate(VM vm)
            {
                return (vm.is_control_domain);
            }, this.GetApiList(host));

            // Returns the first control domain found among the host's resident VMs.
            return vmlist[0];
        }

        /// <summary>
        /// 仮想マシンを取得する。
        /// （ゲスト OS のみ）
        /// </summary>
        /// <param name="host">ホスト情報。</param>
        /// <returns>情報。取得できないときは空リスト。</returns>
        internal List<VM> GetApiListOnlyGuest(Host host)
        {
            return this.GetApiList(delegate(VM vm)
            {
                // Drops templates and the control domain, leaving only guests resident on the
                // given host.
                return (!vm.is_a_template && !vm.is_control_domain);
            }, this.GetApiList(host));
        }

        /// <summary>
        /// ホスト情報から VM 情報一覧を取得します。
        /// </summary>
        /// <param name="host">ホスト情報です。</param>
        /// <returns>VM 情報一覧です。取得できない時は、空リストです。</returns>
        private List<VM> GetApiList(Host host)
        {
            // Only VMs in the host's resident_VMs are considered. A VM not resident on this host
            // never appears.
            return this.GetApiList(host.resident_VMs, this.GetApi);
        }

        /// <summary>
        /// マイグレートが可能な SR があるか？
        /// </summary>
        /// <param name="reference">VM の参照情報です。</param>
        /// <returns>true なら問題はありません。false なら move コマンドは実行できません。</returns>
        internal bool CanMove(XenRef<VM> reference)
        {
            // VM に含まれる全ディスク。
            List<SR> apiList = this.Factory.SR.GetApiListOnlyDisk(reference);

            // A single non-shared SR among the VM's disks blocks the move. A VM with no disks
            // yields true.
            foreach (SR api in apiList)
            {
                // 共有ディスクではない。
                if (!api.shared) return false;
            }

            return true;
        }

        /// <summary>
        /// VM 名で VM が存在するか調べる。
        /// </summary>
        /// <param name="name">VM 名</param>
        /// <returns>true: あり、false: なし</returns>
        internal bool HasVmName(string name)
        {
            foreach (VM api in this.GetApiListOnlyVM())
            {
                // The match is exact and case-sensitive on name_label, and templates are not
                // searched.
                if (name == api.name_label)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// VM 名で VM を取得する。
        /// </summary>
        /// <param name="name">VM 名</param>
        /// <returns>VM 情報。無ければ、空リスト</returns>
        internal List<VM> GetApiListByVmName(string name)
        {
            List<VM> apis = new List<VM>();

            foreach (VM api in this.GetApiListOnlyVM())
            {
                // Name labels need not be unique, so every VM with this name is returned.
                if (name == api.name_label)
                {
                    apis.Add(api);
                }
            }

            return apis;
        }

        /// <summary>
        /// VM 名で VM を取得します。
        /// EdgeCache VM のホスト名に対応する同グループのゲストを判別するための情報として用います。
        /// </summary>
        /// <param name="name">VM 名</param>
        /// <returns>VM 情報。無ければ、空リスト</returns>
        internal List<VM> GetApiListByVmEdgeCacheName(string name)
        {
            List<VM> apis = new List<VM>();
            //一番後ろのハイフンより前の文字列で比較するよう文字列を整形する。
            int index = name.LastIndexOf('-');
            if (index < 0)
                return apis;
            // The last hyphen is kept in the prefix. For example, "edge-web-03" gives "edge-web-",
            // which matches "edge-web-01" and "edge-web-cache" but not "edge-webx". A name with no
            // hyphen returns an empty list.
            string subname = name.Substring(0, index + 1);

            foreach (VM api in this.GetApiListOnlyVM())
            {
                //文字列比較
                if (api.name_label.StartsWith(subname))
                {
                    apis.Add(api);
                }
            }

            return apis;
        }

        /// <summary>
        /// テンプレート名で VM が存在するか調べる。
        /// </summary>
        /// <param name="name">テンプレート名</param>
        /// <returns>true: あり、false: なし</returns>
        internal bool HasTemplateName(string name)
        {
            foreach (VM api in this.GetApiListOnlyTemplate())
            {
                // The match is exact and case-sensitive. Snapshots are not searched, only ordinary
                // templates.
                if (name == api.name_label)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
