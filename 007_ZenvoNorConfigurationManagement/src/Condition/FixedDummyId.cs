/*
 * Reads the IDs of the three top dummy groups (resource machine top, operation top and virtual
 * view top) from the general parameter store and caches them in static fields. The static
 * constructor makes the first read. Each property getter repeats the whole read whenever its own
 * cached ID is still Guid.Empty, so a key that was absent at first can be picked up on a later
 * access. Each read opens its own transaction from Cmdb.Default and fills only the fields whose
 * parameter row exists.
 */
using System;
using ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// ダミーグループのIDの取得
    /// </summary>
    public class FixedDummyId
    {
        /// <summary>
        /// Parameter names looked up through the GeneralParameter DAO; the Value of each matching
        /// row must hold a GUID string.
        /// </summary>
        const string Key_ResourceMachineTopDummyId = "ResourceMachineTopDummyId";
        const string Key_OperationTopDummyId = "OperationTopDummyId";
        const string Key_VirtualTopDummyId = "VirtualTopDummyId";

        /// <summary>
        /// Cached IDs; Guid.Empty means the parameter has not been found yet, and an access then
        /// triggers another read.
        /// </summary>
        private static System.Guid m_resourceMachineTopDummyId;
        private static System.Guid m_operationTopDummyId;
        private static System.Guid m_virtualTopDummyId;

        // staticフィールドの初期化
        static FixedDummyId()
        {
            // リソースマシントップのグループID
            m_resourceMachineTopDummyId = System.Guid.Empty;
            // オペレーショントップのグループID
            m_operationTopDummyId = System.Guid.Empty;
            // 仮想リソースビューのグループID
            m_virtualTopDummyId = System.Guid.Empty;

            // This runs inside the type initializer, so a database error here surfaces as a
            // TypeInitializationException on the first use of the class.
            InitializeDammyId();
        }

        /// <summary>
        /// リソースマシントップのグループID取得処理
        /// </summary>
        public static System.Guid ResourceMachineTopDummyId
        {
            get
            {
                // Reloads all three IDs, not just this one, so a retry can also fill the other
                // fields.
                if (m_resourceMachineTopDummyId == System.Guid.Empty)
                {
                    InitializeDammyId();
                }
                return m_resourceMachineTopDummyId;
            }
        }

        /// <summary>
        /// オペレーショントップのグループID取得処理
        /// </summary>
        public static System.Guid OperationTopDummyId
        {
            get
            {
                if (m_operationTopDummyId == System.Guid.Empty)
                {
                    InitializeDammyId();
                }
                return m_operationTopDummyId;
            }
        }

        /// <summary>
        /// 仮想リソースビューのグループID取得処理
        /// </summary>
        public static System.Guid VirtualTopDummyId
        {
            get
            {
                if (m_virtualTopDummyId == System.Guid.Empty)
                {
                    InitializeDammyId();
                }
                return m_virtualTopDummyId;
            }
        }
        /// <summary>
        /// ダミーグループのIDを設定
        /// </summary>
        private static void InitializeDammyId()
        {
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                Dao.GeneralParameter dao = session.GetDao<Dao.GeneralParameter>();

                // リソースマシントップのグループIDを取得
                ZenvoNor.Model.GeneralParameter prmr = dao.Read(Key_ResourceMachineTopDummyId);
                if (prmr != null)
                {
                    // new Guid throws FormatException if the stored Value is not a GUID string; a
                    // missing row leaves the field unchanged.
                    m_resourceMachineTopDummyId = new Guid(prmr.Value);
                }

                // オペレーショントップのグループIDを取得
                ZenvoNor.Model.GeneralParameter prmo = dao.Read(Key_OperationTopDummyId);
                if (prmo != null)
                {
                    m_operationTopDummyId = new Guid(prmo.Value);
                }

                // 仮想リソースビューのグループIDを取得
                ZenvoNor.Model.GeneralParameter prmv = dao.Read(Key_VirtualTopDummyId);
                if (prmv != null)
                {
                    m_virtualTopDummyId = new Guid(prmv.Value);
                }
            }
        }
    }
}
