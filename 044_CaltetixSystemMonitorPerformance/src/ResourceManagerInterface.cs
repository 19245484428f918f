using System.Collections.Generic;
namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// Groups and servers are identified by int ID. Each structural change also carries a pvm flag,
    /// and a move names both the source and destination group IDs.
    /// </summary>
    public interface ResourceManagerInterface
    {
        /// <summary>
        /// 環境設定参照用メソッド
        /// </summary>
        object GetSetting();
        /// <summary>
        /// サーバグループノード参照用
        /// </summary>
        ServerGroupNode ServerGroupNode(int id);
        /// <summary>
        /// The ServerGroupNode method shares its return type's name. In type positions, such as
        /// AddServerGroup's parameter, the name still resolves to the type, because type lookup
        /// ignores methods.
        /// </summary>
        ServerNode ServerNode(int id);
        ServerNode[] RemovedServersForClient { get;}
        string RootName { get; }
        /// <summary>
        /// Returns a non-generic IDictionary, so keys and values come back as object and callers
        /// must cast them.
        /// </summary>
        System.Collections.IDictionary GetPvmToPfmPathMapping(bool isIncludeRemovedServer);
        /// <summary>
        /// ルート変更用メソッド
        /// </summary>
        void ChangeRoot(RootNode rNode);
        /// <summary>
        /// サーバグループ追加用メソッド
        /// </summary>
        void AddServerGroup(ServerGroupNode gNode, bool pvm);
        /// <summary>
        /// サーバグループ削除用メソッド
        /// </summary>
        void RemoveServerGroup(int severGroupID, bool pvm);
        /// <summary>
        /// サーバグループ変更用メソッド
        /// </summary>
        void ChangeServerGroup(int severGroupID, ServerGroupNode gNode, bool pvm);
        /// <summary>
        /// サーバ追加用メソッド
        /// </summary>
        void AddServer(int severGroupID, ServerNode sNode, bool pvm);
        /// <summary>
        /// サーバ移動用メソッド
        /// </summary>
        void MoveServer(int fromSeverGroupID, int toSeverGroupID, int serverID, bool pvm);
        /// <summary>
        /// サーバ削除用メソッド
        /// </summary>
        void RemoveServer(int severGroupID, int serverID, bool pvm);
        /// <summary>
        /// サーバ編集用メソッド
        /// </summary>
        void ChangeServer(int severGroupID, int serverID, ServerNode sNode, bool pvm);
        /// <summary>
        /// PVMリソースをサーバ構成へ反映するメソッド
        /// </summary>
        void ReflectPvmResources();
        /// <summary>
        /// サーバのPVM情報を取得し、サーバ構成へ反映するメソッド
        /// </summary>
        void GetPvmInformation(string uri);
    }
}
