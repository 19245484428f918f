using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Adapter;
using ZenvoNor.ConfigurationManagement.Adapter.PrivateVlanTableAdapters;
using ZenvoNor.Model;

/**
 * @file   privatevlan.cs
 *
 * @brief  privatevlan クラスを表すソースファイル
 */

namespace ZenvoNor.ConfigurationManagement.Dao {
    /// <summary>
    /// Private VLAN クラス
    /// </summary>
    public class PrivateVlan : Element<ZenvoNor.Model.PrivateVlan> {

        /// <summary>
        /// Private VLAN data access over TBL_PrivateVlanTableAdapter, with one query beyond the
        /// inherited members: the private VLANs of a network device, run as an EnumerateModel
        /// command. Unlike the policy DAOs, it neither overrides Delete nor sets
        /// ExtendedParameterFlag.
        /// </summary>
        internal PrivateVlan(Transaction session) :
            base(session)
        {
            // Every command casts TableAdapter to TBL_PrivateVlanTableAdapter, so this assignment
            // must stay of that type.
            TableAdapter = session.GetAdapter<TBL_PrivateVlanTableAdapter>();
        }

        /**
        *  @brief  ネットワークデバイスに存在する要素をすべて取得します。
        *
        *  @param[in]  model  ネットワークデバイス。
        *
        *  @return  要素の列挙。
        */
        public IEnumerable<ZenvoNor.Model.PrivateVlan> Enumerate(
            ZenvoNor.Model.NetworkDevice model)
        {
            return EnumerateModel(new EnumerateCommand<ZenvoNor.Model.PrivateVlan>(
                () =>
                {
                    // The check sits inside the delegate, so a null device is detected when
                    // EnumerateModel runs the command.
                    Utility.ThrowNullException(Utility.GetMethodName(), model, "model");
                    return ((TBL_PrivateVlanTableAdapter)TableAdapter).Enumerate(model);
                }
            ));
        }

    }

} // namespace ZenvoNor.ConfigurationManagement.Dao
