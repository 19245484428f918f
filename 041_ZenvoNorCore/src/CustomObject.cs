/*
 * Holds the details of one object (its name, identifier, policy and related machine IDs), each
 * behind a get/set property that stores the value as given, without validation or copying.
 */
using System.Collections.Generic;

namespace ZenvoNor.Core
{
    /// <summary>
    /// オブジェクトの詳細情報
    /// </summary>
    public class CustomObject
    {
        /// <summary>
        /// オブジェクト名
        /// </summary>
        private string name;
        /// <summary>
        /// オブジェクト識別子
        /// </summary>
        private string identifier;
        /// <summary>
        /// ポリシー
        /// </summary>
        private string policy;
        /// <summary>
        /// 紐づくコンピュータID
        /// </summary>
        private List<string> relatedMachineID;
        /// <summary>
        /// オブジェクト名を指定して取得 または設定します。
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        /// <summary>
        /// オブジェクト識別子を指定して取得 または設定します。
        /// </summary>
        public string Identifier
        {
            get
            {
                return identifier;
            }
            set
            {
                identifier = value;
            }
        }
        /// <summary>
        /// ポリシーを指定して取得 または設定します。
        /// </summary>
        public string Policy
        {
            get
            {
                return policy;
            }
            set
            {
                policy = value;
            }
        }
        /// <summary>
        /// 紐づくコンピュータIDを指定して取得 または設定します。
        /// </summary>
        public List<string> RelatedMachineID
        {
            get
            {
                // Returns the stored list itself, not a copy, so adding or removing IDs through
                // the result changes this object's contents.
                return relatedMachineID;
            }
            set
            {
                // Replaces the list with no null check, so assigning null undoes the empty list
                // the constructor provides.
                relatedMachineID = value;
            }
        }
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public CustomObject()
        {
            // Starting with an empty list lets callers add machine IDs to a new object without
            // first checking for null.
            relatedMachineID = new List<string>();
        }

    }
}
