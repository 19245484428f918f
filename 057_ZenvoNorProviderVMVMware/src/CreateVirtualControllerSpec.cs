using System;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// コントローラーを作成する為に必要な情報です。 
    /// </summary>
    internal class CreateVirtualControllerSpec
    {

        /// <summary>
        /// コントローラー用のキー
        /// なるべくコントローラーの最大数を越えた数値を利用すると
        /// 予期しない動作を引き起こす可能性が減る
        /// </summary>
        private int key;

        /// <summary>
        /// key に値がセットされているかどうか
        /// true：セットされている false：セットされていない
        /// </summary>
        private bool keySpecified;

        internal int Key
        {
            // The key counts only when KeySpecified is true; default 0 otherwise.
            get { return key; }
            set { key = value; }
        }

        internal bool KeySpecified
        {
            get { return keySpecified; }
            set { keySpecified = value; }
        }

        /// <summary>
        /// バスナンバー
        /// </summary>
        private int busNumber = -1;

        /// <summary>
        /// バスナンバーが指定されているかどうか
        /// true：指定あり false：指定なし
        /// </summary>
        private bool busNumberSpecified;

        internal int BusNumber
        {
            // -1 means no bus number; BusNumberSpecified must still be set separately.
            get { return busNumber; }
            set { busNumber = value; }
        }

        internal bool BusNumberSpecified
        {
            get { return busNumberSpecified; }
            set { busNumberSpecified = value; }
        }

        /// <summary>
        /// 生成を希望するController Type
        /// </summary>
        private Type requestType;

        /// <summary>
        /// VMware 推奨のオプション
        /// </summary>
        private RecommendedReconfigOption option;

        /// <summary>
        /// Controller Type が指定されていない場合は null が指定される。
        /// </summary>
        internal Type RequestType
        {
            // CreateNewController overwrites this while trying fallbacks.
            get { return requestType; }
            set { requestType = value; }
        }

        internal RecommendedReconfigOption Option
        {
            get { return option; }
            set { option = value; }
        }

        /// <summary>
        /// VM に作成されているコントローラー
        /// </summary>
        private VimApi.VirtualController[] ctrls;

        internal VimApi.VirtualController[] Ctrls
        {
            // The controllers already on the machine are used when choosing a free bus number.
            get { return ctrls; }
            set { ctrls = value; }
        }
    }
}
