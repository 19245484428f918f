/*
 * Stores IP address pools together with their address ranges, keeping the range rows in step with
 * each pool's IpAddressRanges list through the range element from the same session. Create writes
 * the pool before its ranges, Delete removes ranges before the pool, and Update reconciles ranges
 * before updating the pool. The per-server enumeration builds a per-NIC pool map, taken from the
 * adapter for physical networks or from the machine profile's internal networks for virtual ones.
 * It then drops pools whose IP version the server already covers with a directly assigned address
 * on that NIC.
 */
using System;
using ZenvoNor.Model;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter.IpAddressPoolTableAdapters;

namespace ZenvoNor.ConfigurationManagement.Dao {
    public class IpAddressPool : Element<Model.IpAddressPool> {
        internal IpAddressPool(Transaction session) : base(session) {
            TableAdapter = session.GetAdapter<TBL_IpAddressPoolTableAdapter>();
        }

        /// <summary>
        /// The pool is written first, then each range is stamped with model.Identifier as its
        /// IpAddressPoolId and created, so every range points at the pool it was supplied with.
        /// </summary>
        public override void Create(Model.IpAddressPool model) {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
            base.Create(model);

            ModifyModel(() => {
                IpAddressRange dao = Session.GetDao<IpAddressRange>();
                foreach (Model.IpAddressRange range in model.IpAddressRanges) {
                    range.IpAddressPoolId = model.Identifier;
                    dao.Create(range);
                }
            });
        }

        public override void Update(Model.IpAddressPool model) {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            ModifyModel(() => {
                IpAddressRange dao = Session.GetDao<IpAddressRange>();
                // Reconciles stored ranges with the incoming list by Identifier: a match is
                // updated and taken off originalRanges, an incoming range with no match is
                // created, and whatever stays in originalRanges is deleted. For example, stored A
                // and B with incoming A and C updates A, creates C and deletes B.
                List<Model.IpAddressRange> originalRanges = new List<Model.IpAddressRange>(dao.Enumerate(model));

                bool isHit = false;
                foreach (Model.IpAddressRange range in model.IpAddressRanges) {
                    isHit = false;
                    foreach (Model.IpAddressRange origRange in originalRanges) {
                        if (origRange.Identifier == range.Identifier) {
                            range.IpAddressPoolId = model.Identifier;
                            dao.Update(range);
                            // Removing from the list being iterated works here only because break
                            // follows immediately, ending that inner loop before it advances.
                            originalRanges.Remove(origRange);
                            isHit = true;
                            break;
                        }
                    }

                    if (!isHit) {
                        range.IpAddressPoolId = model.Identifier;
                        dao.Create(range);
                    }
                }

                // 残りを削除
                foreach (Model.IpAddressRange deleteRange in originalRanges) {
                    dao.Delete(deleteRange);
                }
            });

            base.Update(model);
        }

        public override void Delete(Model.IpAddressPool model) {
            Utility.ThrowNullException(Utility.GetMethodName(), model, "model");

            ModifyModel(() => {
                IpAddressRange dao = Session.GetDao<IpAddressRange>();
                // Ranges come from the store, not from model.IpAddressRanges, so stored ranges
                // missing from the passed model are removed too.
                foreach (Model.IpAddressRange range in dao.Enumerate(model)) {
                    dao.Delete(range);
                }
            });

            base.Delete(model);
        }

        public IEnumerable<Model.IpAddressPool> Enumerate(Model.Network model) {
            // Materialised into a list so that the same pool objects that receive their ranges
            // below are the ones returned.
            List<Model.IpAddressPool> pools = new List<Model.IpAddressPool>(EnumerateModel<Model.IpAddressPool>(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                return ((TBL_IpAddressPoolTableAdapter)TableAdapter).Enumerate(model);
            }));
            // A network's pools are read with their ranges, which Update matches against the stored ones.
            IpAddressRange dao = Session.GetDao<IpAddressRange>();
            foreach (Model.IpAddressPool pool in pools) {
                foreach (Model.IpAddressRange range in dao.Enumerate(pool)) {
                    pool.IpAddressRanges.Add(range);
                }
            }
            return pools;
        }

        /// <summary> サーバが直接属するサーバグループのIPアドレスプールを検索する </summary>
        /// <param name="sdef">サーバ定義</param>
        /// <param name="modelGroup">サーバグループ</param>
        /// <returns>NIC別IPアドレスプールのマップ、番号のないIPアドレスプールはキー-1でマッピング</returns>
        internal Dictionary<int, List<Model.IpAddressPool>> Enumerate(Model.ServerDefinition sdef, Model.ServerGroup modelGroup) {

            Dictionary<int, List<Model.IpAddressPool>> ipPoolListMap = new Dictionary<int, List<Model.IpAddressPool>>();

            // Only PhysicalNetwork and VirtualNetwork groups yield pools; any other type returns
            // the empty map without the filtering below.
            if (modelGroup.Type == ServerGroupType.PhysicalNetwork) {
                ipPoolListMap = ((TBL_IpAddressPoolTableAdapter)TableAdapter).EnumerateWithNicNumber(sdef, modelGroup);
            }
            else if (modelGroup.Type == ServerGroupType.VirtualNetwork) {
                MachineProfile mpd = Session.GetDao<MachineProfile>();
                Model.MachineProfile machine = mpd.GetMachineProfile(sdef, modelGroup);

                // A server with no machine profile in this group gets an empty map.
                if (machine == null)
                    return ipPoolListMap;

                IpAddressPool ipPoolPool = Session.GetDao<IpAddressPool>();
                foreach (Model.NetworkProfile network in machine.NetworkProfiles) {
                    if (network.Type == NetworkType.Internal) {
                        List<Model.IpAddressPool> list = ipPoolPool.EnumerateByNetworkName(network.ConnectedDevice);
                        // Only Internal network profiles contribute, keyed by IndexId; when two
                        // profiles share an IndexId, the first one's pools are kept.
                        if (list != null && !ipPoolListMap.ContainsKey(network.IndexId)) {
                            ipPoolListMap.Add(network.IndexId, list);
                        }
                    }
                }
            }
            else {
                // 上記以外はifがないので返す
                return ipPoolListMap;
            }

            // 直接アサインしているIPと同じVersionのアドレスプールはリストから削除
            Dao.IpAddressDefinition daoIpAddress = Session.GetDao<IpAddressDefinition>();
            Model.IpAddressPool tmpPool = new Model.IpAddressPool();
            List<Model.IpAddressDefinition> defIpaddr = new List<Model.IpAddressDefinition>(daoIpAddress.Enumerate(sdef));
            foreach (Model.IpAddressDefinition ipaddr in defIpaddr) {
                if (!ipPoolListMap.ContainsKey(ipaddr.NicNumber))
                    continue;
                else {
                    // Walks backwards so removing a pool does not shift the indexes still to be
                    // visited. For example, NIC 0 with an IPv4 and an IPv6 pool and a directly
                    // assigned IPv4 address on NIC 0 keeps only the IPv6 pool; if an IPv6 address
                    // is also assigned, the list empties and key 0 is removed below.
                    for (int i = ipPoolListMap[ipaddr.NicNumber].Count - 1; i >= 0; i--) {
                        tmpPool = ipPoolListMap[ipaddr.NicNumber][i];

                        if (tmpPool.IpVersion == ipaddr.IpVersion)
                            ipPoolListMap[ipaddr.NicNumber].Remove(tmpPool);
                    }
                    if (ipPoolListMap[ipaddr.NicNumber].Count == 0)
                        ipPoolListMap.Remove(ipaddr.NicNumber);
                }
            }

            return ipPoolListMap;
        }

        public Model.IpAddressPool Read(string networkName) {
            return ReadModel<Model.IpAddressPool>(() => {
                Utility.ThrowNullException(Utility.GetMethodName(), networkName, "networkName");
                return ((TBL_IpAddressPoolTableAdapter)TableAdapter).Read(networkName);
            });
        }

        /// <summary>
        /// Keeps at most one pool per IP version: the first pool returned for a version is kept and
        /// later pools of the same version are skipped.
        /// </summary>
        public List<Model.IpAddressPool> EnumerateByNetworkName(string networkName) {
            List<Model.IpAddressPool> ipPoolList = new List<Model.IpAddressPool>();

            Utility.ThrowNullException(Utility.GetMethodName(), networkName, "networkName");

            // IPv4, IPv6の同期プールは除外する（見つかった場合は無視する）
            foreach (Model.IpAddressPool pool in ((TBL_IpAddressPoolTableAdapter)TableAdapter).EnumerateByNetworkName(networkName)) {
                if (ipPoolList.Find(p => p.IpVersion == pool.IpVersion) == null)
                    ipPoolList.Add(pool);
            }

            return ipPoolList;
        }
    }
}
