/*
 * Wraps the configuration database DAOs for network devices, networks, packet filtering rules and
 * address translation rules. Each call takes the caller's Transaction and fetches the DAO from it.
 * Creates store a rule and then link it to its parent device. Deletes first read by identifier and
 * return quietly when nothing is stored, while a device update fails with CmdbOperationException
 * when the device is missing. Enumerations copy the DAO results into a new list. A second group
 * creates and removes reservations on model elements under a fixed owner name, using a reservation
 * store opened in Shared mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using NetworkDeviceGateway = ZenvoNor.ConfigurationManagement.Dao.NetworkDevice;
using NetworkGateway = ZenvoNor.ConfigurationManagement.Dao.Network;
using FilteringRuleGateway = ZenvoNor.ConfigurationManagement.Dao.PacketFilteringRule;
using TranslationRuleGateway = ZenvoNor.ConfigurationManagement.Dao.AddressTranslationRule;

namespace ZenvoNor.Provider.FirewallProvider
{
    /// <summary>
    /// ZenvoNor.ConfigurationManagement.Dao内で定義するメソッドを、
    /// フレームワークで呼び出す際のユーティリティクラスです。
    /// </summary>
    public class CmdbUtility
    {
        /// <summary>
        /// Cmdb内にあるオブジェクトのロックを行う為の変数
        /// </summary>
        private static object cmdbLockObject = new object();
        /// <summary>
        /// This owner name is written into every reservation this class creates and is checked
        /// before a single reservation is removed.
        /// </summary>
        private const string OWNER = "VirtualFirewall";

        #region ネットワーク機器情報

        /// <summary>
        /// ネットワーク機器情報を新規に登録します。
        /// </summary>
        /// <param name="session">Cmdbへアクセスを行う為のトランザクション</param>
        /// <param name="device">カプセル化したネットワーク機器情報</param>
        public static void CreateNetworkDevice(Transaction session, NetworkDevice device)
        {
            // The device is written as given, with no check for an existing record first.
            NetworkDeviceGateway dao = session.GetDao<NetworkDeviceGateway>();

            dao.Create(device);
        }

        /// <summary>
        /// 指定したネットワーク機器情報を削除します。
        /// </summary>
        /// <param name="session">Cmdbへアクセスを行う為のトランザクション</param>
        /// <param name="device">カプセル化したネットワーク機器情報</param>
        public static void DeleteNetworkDevice(Transaction session, NetworkDevice device)
        {
            NetworkDeviceGateway dao = session.GetDao<NetworkDeviceGateway>();
            // Only the identifier is used for the lookup. If nothing is stored the method returns
            // without error, so a second delete of the same device ends the same way.
            NetworkDevice d = dao.Read(device.Identifier);

            if (d == null)
            {
                return;
            }
            dao.Delete(device);
        }

        /// <summary>
        /// 指定したネットワーク機器情報を更新します。
        /// </summary>
        /// <param name="session">Cmdbへアクセスを行う為のトランザクション</param>
        /// <param name="device">カプセル化したネットワーク機器情報</param>
        public static void UpdateNetworkDevice(Transaction session, NetworkDevice device)
        {
            NetworkDeviceGateway dao = session.GetDao<NetworkDeviceGateway>();
            NetworkDevice d = dao.Read(device.Identifier);


            if (d == null)
            {
                // Unlike delete, a missing device is an error here, and the message carries the
                // device name.
                throw new CmdbOperationException(string.Format(CultureInfo.CurrentCulture, Resources.Error_Cmdb_UpdateNetworkDevice, device.Name));
            }

            // The static lock serialises updates across all threads of this process; reads,
            // creates and deletes in this class take no lock.
            lock (cmdbLockObject)
            {
                dao.Update(device);
            }
        }

        /// <summary>
        /// ネットワーク機器情報一覧を取得します。
        /// </summary>
        /// <param name="session">Cmdbへアクセスを行う為のトランザクション</param>
        /// <returns>ネットワーク機器情報のリスト</returns>
        public static List<NetworkDevice> GetNetworkDevices(Transaction session)
        {
            NetworkDeviceGateway dao = session.GetDao<NetworkDeviceGateway>();
            // Only devices of type PhysicalFirewall are listed.
            return new List<NetworkDevice>(dao.Enumerate(NetworkDeviceType.PhysicalFirewall));
        }


        /// <summary>
        /// ネットワーク情報を取得します。
        /// </summary>
        /// <param name="session">Cmdbへアクセスを行う為のトランザクション</param>
        /// <param name="id">取得するネットワーク情報のID</param>
        /// <returns>取得したネットワーク情報</returns>
        public static Network GetNetwork(Transaction session, Guid id)
        {
            NetworkGateway dao = session.GetDao<NetworkGateway>();
            // The DAO's result is returned unchanged, with no check for a missing network.
            Network nw = dao.Read(id);

            return nw;
        }


        #endregion

        #region フィルタリングルール
        /// <summary>
        /// フィルタリングルールを新規に登録します。
        /// </summary>
        /// <param name="session">Cmdbへアクセスを行う為のトランザクション</param>
        /// <param name="rule">カプセル化したパケットフィルタリングルール情報</param>
        /// <param name="device">親のNetworkDevice情報</param>
        public static void CreateFilteringRule(Transaction session, PacketFilteringRule rule, NetworkDevice device)
        {
            FilteringRuleGateway dao2 = session.GetDao<FilteringRuleGateway>();

            //DBにPacketFilterRuleの情報を登録する
            dao2.Create(rule);

            //M0モデルとしてPacketFilterRuleを登録する
            PacketFilteringRuleCollection data = new PacketFilteringRuleCollection();
            // The rule is stored first and then linked to the parent device through a one-item
            // collection, the form Connect takes.
            data.Add(rule);
            dao2.Connect(device, data);
        }

        /// <summary>
        /// 指定したフィルタリングルールを削除します。
        /// </summary>
        /// <param name="session">Cmdbへアクセスを行う為のトランザクション</param>
        /// <param name="rule">カプセル化したパケットフィルタリングルール情報</param>
        public static void DeleteFilteringRule(Transaction session, PacketFilteringRule rule)
        {
            FilteringRuleGateway dao = session.GetDao<FilteringRuleGateway>();

            // This follows the same read-then-delete pattern as devices: a rule that is not stored
            // is skipped silently.
            PacketFilteringRule obj = dao.Read(rule.Identifier);

            if (obj == null)
            {
                return;
            }
            dao.Delete(rule);
        }

        /// <summary>
        /// ネットワーク機器情報を基にフィルタリングルール情報一覧を取得します。
        /// </summary>
        /// <param name="session">Cmdbへアクセスを行う為のトランザクション</param>
        /// <param name="device">親のデバイス情報</param>
        /// <returns>リスト化したフィルタリングルール情報の配列</returns>
        public static List<PacketFilteringRule> GetFilteringRules(Transaction session, NetworkDevice device)
        {
            FilteringRuleGateway dao = session.GetDao<FilteringRuleGateway>();
            // The list holds only the rules linked to the given device.
            List<PacketFilteringRule> list = new
                List<PacketFilteringRule>(dao.Enumerate(device));

            return list;
        }

        #endregion

        #region アドレス変換ルール

        /// <summary>
        /// アドレス変換ルールを新規に登録します。
        /// </summary>
        /// <param name="session">Cmdbへアクセスを行う為のトランザクション</param>
        /// <param name="rule">カプセル化したアドレス変換ルール情報</param>
        /// <param name="device">親のNetworkDevice情報</param>
        public static void CreateTranslationRule(Transaction session, AddressTranslationRule rule, NetworkDevice device)
        {
            TranslationRuleGateway dao = session.GetDao<TranslationRuleGateway>();

            //DBにAdressTranslationRuleの情報を登録する
            dao.Create(rule);

            //M0モデルとしてAdressTranslationRuleを登録する
            AddressTranslationRuleCollection data = new AddressTranslationRuleCollection();
            data.Add(rule);
            // As with filtering rules, the translation rule is created before it is linked to its
            // device.
            dao.Connect(device, data);
        }

        /// <summary>
        /// 指定したアドレス変換ルールを削除します。
        /// </summary>
        /// <param name="rule">カプセル化したアドレス変換ルール情報</param>
        public static void DeleteTranslationRule(Transaction session, AddressTranslationRule rule)
        {
            TranslationRuleGateway dao = session.GetDao<TranslationRuleGateway>();
            // A rule that is not stored returns without error.
            AddressTranslationRule obj = dao.Read(rule.Identifier);

            if (obj == null)
            {
                return;
            }

            dao.Delete(rule);
        }

        /// <summary>
        /// ネットワーク機器情報を基にアドレス変換ルール情報一覧を取得します。
        /// </summary>
        /// <param name="session">Cmdbへアクセスを行う為のトランザクション</param>
        /// <param name="device">親のデバイス情報</param>
        /// <returns>リスト化したアドレス変換ルール情報の配列</returns>
        public static List<AddressTranslationRule> GetTranslationRules(Transaction session, NetworkDevice device)
        {
            TranslationRuleGateway dao = session.GetDao<TranslationRuleGateway>();
            List<AddressTranslationRule> list = new List<AddressTranslationRule>(dao.Enumerate(device));

            return list;
        }
        #endregion

        /// <summary>
        /// 専有制御を行います。
        /// その際に、専有プロビジョニング名として、「VirtualFirewall」を入力します。
        /// </summary>
        /// <param name="modelBase">専有したい要素</param>
        /// <returns>成功ならtrue、失敗ならfalse</returns>
        public static bool Lock(ModelBase modelBase)
        {
            // The reservation pairs the element's ElementId with the owner name.
            ZenvoNor.Model.Reservation data = new ZenvoNor.Model.Reservation(modelBase.ElementId, OWNER);
            ZenvoNor.Model.Reservation[] reservation =  new ZenvoNor.Model.Reservation[] { data };

            ZenvoNor.Reservation res = new ZenvoNor.Reservation(MappedFileMode.Shared);
            // TryCreate's result is returned unchanged, so false means the reservation was not
            // made.
            return res.TryCreate(reservation);
        }

        /// <summary>
        /// 専有制御を解除します。
        /// その際に、専有プロビジョニング名として、「VirtualFirewall」を入力します。
        /// 他の専有プロビジョニング名で登録したモデルは削除しません。
        /// </summary>
        /// <param name="modelBase">解除したい要素</param>
        public static void Unlock(ModelBase modelBase)
        {
            ZenvoNor.Reservation res = new ZenvoNor.Reservation(MappedFileMode.Shared);
            ZenvoNor.Model.Reservation reservation = res.Read(modelBase.ElementId);
            // Nothing is removed when no reservation exists or when it belongs to another owner,
            // so a reservation held by a different owner stays in place.
            if (reservation == null || reservation.Owner != OWNER)
                return;
            ZenvoNor.Model.Reservation[] resv = new ZenvoNor.Model.Reservation[] { reservation };
            // The reservation read back from the store, not a newly built one, is passed to
            // Delete.
            res.Delete(resv);
        }

        /// <summary>
        /// 専有制御を解除します。
        /// その際に、専有プロビジョニング名として、「VirtualFirewall」を入力します。
        /// 他の専有プロビジョニング名で登録したモデルを含め、
        /// 全ての専有情報を削除します。
        /// </summary>
        public static void UnlockAll()
        {
            ZenvoNor.Reservation res = new ZenvoNor.Reservation(MappedFileMode.Shared);
            // DeleteAll receives the owner name, and the store decides which reservations it
            // removes.
            res.DeleteAll(OWNER);
        }

    }
}
