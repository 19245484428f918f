/*
 * Maps model names to element types, and resolves names, product names, IP text or node paths to
 * identifiers by walking the custom objects returned from Context.Instance.Proxy.
 * GetCustomObjectId and the keyword-list GetTargetId scan each top-level custom object and then
 * descend depth-first into its Nodes tree through recursive helpers. The keyword-list GetTargetId
 * filters objects by the requested element type, matches them through the two IsMatchKeyword
 * overloads and collects distinct IDs, preferring DeviceId when it is set. Unsupported enum values
 * are written to the debug log and mapped to a fallback result rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.Tools.Util
{
    using CustomObject = ZenvoNor.Model.CustomObject;

    /// <summary>
    /// ユーティリティクラス
    /// </summary>
    class CustomObjectUtility
    {
        /// <summary>
        /// 指定されたモデル名に応じた要素型を返却します。 
        /// </summary>
        /// <param name="modelName">指定したモデル名</param>
        /// <param name="isChild">子要素であるか否かを設定します。</param>
        /// <returns>要素型</returns>
        internal static ElementType GetElementType(ModelName modelName, bool isChild)
        {
            // The isChild flag only changes the result for models that own ports or nodes; Machine
            // and Rack map the same way either way.
            switch (modelName)
            {
                case ModelName.Machine:
                    return ElementType.Machine;
                    
                case ModelName.Rack:
                    return ElementType.PhysicalGroup;
                    
                // A disk array itself maps to DiskArray, but an element beneath it is treated as a
                // port, so (DiskArray, true) gives DevicePort.
                case ModelName.DiskArray:
                    if (!isChild)
                    {
                        return ElementType.DiskArray;
                    }
                    return ElementType.DevicePort;
                    
                case ModelName.Switch:
                    if (!isChild)
                    {
                        return ElementType.NetworkDevice;
                    }
                    return ElementType.DevicePort;
                    
                // These four models share the custom-object mapping: the top element is
                // CustomObject and anything beneath it is CustomObjectNode.
                case ModelName.CustomObject:
                case ModelName.FCSwitch:
                case ModelName.UPS:
                case ModelName.EMCard:
                    if (!isChild)
                    {
                        return ElementType.CustomObject;
                    }
                    return ElementType.CustomObjectNode;
                // Unrecognised models fall back to CustomObject rather than Unknown, and the value
                // is only recorded in the debug log.
                default:
                    Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "ModelName", modelName));
                    return ElementType.CustomObject;
            }
        }
        /// <summary>
        /// 指定されたモデル名に応じた要素型を返却します。 
        /// </summary>
        /// <param name="modelName">指定したモデル名</param>
        /// <returns>要素型</returns>
        internal static ElementType GetElementType(ModelName modelName)
        {
            // This narrower mapping recognises only three models; everything else, including
            // Machine and Rack, yields ElementType.Unknown, which makes the keyword-list
            // GetTargetId return an empty array.
            switch (modelName)
            {
                case ModelName.CustomObject:
                    return ElementType.CustomObject;

                case ModelName.DiskArray:
                    return ElementType.DiskArray;
                    
                case ModelName.Switch:
                    return ElementType.NetworkDevice;
                default:
                    Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "ModelName", modelName));
                    return ElementType.Unknown;
            }
        }
        /// <summary>
        /// カスタムオブジェクト名からカスタムオブジェクトIDを取得します。
        /// </summary>
        /// <param name="name">カスタムオブジェクト名</param>
        /// <returns>カスタムオブジェクトID<remarks>存在しない場合はGuid.Empty</remarks></returns>
        internal static Guid GetCustomObjectId(string name)
        {
            // Holds the latest node-search result; it is reassigned for each object that does not
            // match directly, so it is Guid.Empty on exit when nothing matched.
            Guid uuid = Guid.Empty;
            foreach (CustomObject customObject in Context.Instance.Proxy.EnumerateCustomObject())
            {
                // Each object is checked by name, then by IP address text, then through its node
                // tree, all case-insensitive under the current culture; the first object in
                // enumeration order that passes any check decides the result.
                if (string.Equals(customObject.Name, name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return customObject.Identifier;
                }
                else if (customObject.IPAddress != null && string.Equals(customObject.IPAddress.ToString(), name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return customObject.Identifier;
                }
                else
                {
                    //子呼び出しで尽きを検索する
                    uuid = GetCustomObjectNodeId(name, customObject.Nodes);
                    if (!Guid.Empty.Equals(uuid))
                    {
                        return uuid;
                    }
                }
            }
            return uuid;
        }


        /// <summary>
        /// カスタムオブジェクト配下のパスよりカスタムオブジェクトノードIDを取得する
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="nodeList">カスタムオブジェクトノードリスト</param>
        /// <returns></returns>
        internal static Guid GetCustomObjectNodeId(string name, IList<CustomObjectNode> nodeList)
        {
            Guid uuid = Guid.Empty;
            // A missing child list ends this branch of the recursion with Guid.Empty, which is
            // what stops the descent at leaf nodes.
            if (nodeList == null)
            {
                return uuid;
            }
            foreach (CustomObjectNode node in nodeList)
            {
                // Only the node path is compared here, not the node name, so a lookup by a bare
                // node name finds nothing unless the path equals it.
                if (string.Equals(node.path, name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return node.Identifier;
                }
                //子呼び出しで尽きを検索する
                uuid = GetCustomObjectNodeId(name, node.Nodes);
                // Depth-first: a node's whole subtree is searched before its next sibling, and the
                // first non-empty result skips the remaining siblings.
                if (!Guid.Empty.Equals(uuid))
                {
                    return uuid;
                }
            }
            return uuid;
        }
        /// <summary>
        /// リソース名からIDを取得します
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        internal static Guid GetTargetId(string keyword, ModelName type)
        {
            Guid uuid = Guid.Empty;
            // Only Machine and Rack are handled; any other model is logged and the method returns
            // Guid.Empty.
            switch (type)
   {
                case ModelName.Machine :
                    // The search result is copied into a list so its count can be checked; when
                    // several machines match, only the first one's identifier is returned.
                    List<MachineDetail> machineList = new List<MachineDetail>(Context.Instance.Proxy.Search(keyword,false));
                    if (machineList.Count < 1)
                    {
                        return Guid.Empty;
                    }
                    return machineList[0].Machine.Identifier;
                case ModelName.Rack :
                    // All resources are enumerated and the first rack whose name equals the
                    // keyword is chosen; a physical group of another type with the same name is
                    // passed over.
                    List<PhysicalGroup> rackList = new List<PhysicalGroup>(Context.Instance.Proxy.EnumerateResource());
                    PhysicalGroup result = rackList.Find(
                        delegate(PhysicalGroup group) {
                            return group.Type == PhysicalGroupType.Rack && string.Equals(group.Name, keyword, StringComparison.CurrentCultureIgnoreCase);
                        });
                    if (result == null)
                    {
                        return Guid.Empty;
                    }
                    return result.Identifier; 
                default:
                    Logger.DebugLogging(string.Format(CultureInfo.CurrentCulture, Resource.IllegalValueError, "Type", type));
                    break;
            }
            return uuid;
        }
        /// <summary>
        /// リソース名からIDを取得する
        /// </summary>
        /// <param name="keywordList"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        internal static Guid[] GetTargetId(List<string> keywordList, ElementType type, bool searchChild = true)
        {
            // The keywords are logged before any filtering, so even a call with type Unknown
            // leaves a trace.
            Logger.DebugLogging(
                string.Format(
                    " Search keyword={0}", string.Join(",", keywordList)
                ));
   
            List<Guid> idList = new List<Guid>();

            // Unknown, as produced by the one-argument GetElementType for unsupported models,
            // returns an empty array without calling the proxy.
            if (type == ElementType.Unknown)
            {
                return idList.ToArray();
            }

            // The checks below decide which top-level objects are considered: network device
            // searches need a source network device, disk array and volume searches need a source
            // disk array, custom object searches skip objects that carry a DeviceId, and other
            // types let every object through.
            foreach (CustomObject customObject in Context.Instance.Proxy.EnumerateCustomObjectAll())
            {
                if (type == ElementType.NetworkDevice && customObject.SrcNetworkDevice == null)
                {
                    continue;
                }
                if ((type == ElementType.DiskArray || type == ElementType.DiskVolume) && customObject.SrcDiskArray == null)
                {
                    continue;
                }
                if (type == ElementType.CustomObject && customObject.DeviceId != Guid.Empty) //カスタムオブジェクト型が厳密な型だと自動取得なので厳密型がDeviceIdを持っているものは除外
                {
                    continue;
                }

                // Each keyword is tested on its own, so an object is taken if any keyword hits it;
                // keywords {"A","B"} against objects named A and B yield both IDs.
                foreach (string keyword in keywordList)
                {
                    if (IsMatchKeyword(keyword, customObject))
                    {
                        //カスタムオブジェクトは厳密な型（自動取得）からデバイスIdを取得し、そちらを優先させる
                        Guid id = object.Equals(Guid.Empty, customObject.DeviceId) ? customObject.Identifier : customObject.DeviceId;
                        // The ID kept is DeviceId when set and the object's own Identifier
                        // otherwise; the Contains check keeps each ID once even when several
                        // keywords, or an object and one of its nodes, resolve to it.
                        if (!idList.Contains(id))
                        {
                            idList.Add(id);
                        }
                    }
                    // With searchChild false the node trees are skipped, so only top-level objects
                    // can match.
                    if (!searchChild)
                    {
                        continue;
                    }

                    // Nodes face no type checks of their own; they are searched whenever their
                    // parent object passed the checks above.
                    foreach (Guid foundId in GetTargetId(keyword, customObject.Nodes))
                    {
                        if (!idList.Contains(foundId))
                        {
                            idList.Add(foundId);
                        }
                    }
                }
            }
            return idList.ToArray();
        }

        /// <summary>
        /// CusomObjectNodeのリストからキーワードに一致する物のIDを返却する
        /// </summary>
        /// <param name="keyword">名称</param>
        /// <param name="nodeList">カスタムオブジェクトノードリスト</param>
        /// <returns></returns>
        private static IEnumerable<Guid> GetTargetId(string keyword, IList<CustomObjectNode> nodeList)
        {
            // Lazy iterator: nothing runs until the caller's foreach pulls values, and a null list
            // gives an empty sequence.
            if (nodeList == null)
            {
                yield break;
            }
            foreach (CustomObjectNode node in nodeList)
            {
                // A matching node's descendants are still searched, so both a parent and its child
                // may be yielded; the caller removes repeated IDs.
                if (IsMatchKeyword(keyword, node))
                {
                    Guid id = object.Equals(Guid.Empty, node.DeviceId) ? node.Identifier : node.DeviceId;
                    yield return id;
                }

                //子呼び出しで検索する
                foreach (Guid foundId in GetTargetId(keyword,node.Nodes))
                {
                    yield return foundId;
                }
            }
        }

        #region キーワード判定ロジック
        /// <summary>
        /// カスタムオブジェクトのキーワード判定
        /// </summary>
        /// <param name="keyword">キーワード</param>
        /// <param name="customObject">カスタムオブジェクト</param>
        /// <returns></returns>
        private static bool IsMatchKeyword(string keyword, CustomObject customObject)
        {
            // Any one of the three fields matching is enough; for example "server1" matches a
            // product name of "SERVER1" because comparisons ignore case under the current culture.
            if (string.Equals(customObject.Name, keyword, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            if (string.Equals(customObject.ProductName, keyword, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            // The IP address is compared through its ToString form and skipped when absent, so the
            // keyword must use that same textual form.
            if (customObject.IPAddress != null && string.Equals(customObject.IPAddress.ToString(), keyword, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// カスタムオブジェクトノードのキーワード判定
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        private static bool IsMatchKeyword(string keyword, CustomObjectNode node)
        {
            // Nodes are matched on name and path only; product name and IP address are not checked
            // here.
            if (string.Equals(node.Name, keyword, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            if (string.Equals(node.path, keyword, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
