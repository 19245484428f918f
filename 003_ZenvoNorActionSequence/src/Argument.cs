namespace ZenvoNor.ActionSequence
{
	/// <summary>
	/// Argument パラメータ情報。
	/// </summary>
	[System.Serializable]
	public class Argument
	{
		/// <summary>
		/// 入出力の形式
		/// IN/OUT/BOTH
		/// </summary>
		private string inOut;	//入出力の形式
		/// <summary>
		/// 値の形式
		/// 通常/リソースID/KeyValue/検索値
		/// </summary>
		private string type;		//値の形式（通常／リソースID／検索値）
		/// <summary>
		/// リソースIDで置換する対象変数名
		/// </summary>
		private object data;	//リソースIDで置換する対象変数名の場合の識別子名

		/// <summary>
		/// 検索条件
		/// </summary>
		private string keyName;	//検索条件
		/// <summary>
		/// 検索において対象となる集合体
		/// </summary>
		private string setName;	//検索条件にあわせて必要となるコレクション


		//コンストラクタ
		public Argument(string inOut, object data, string type, string setName)
		{
			// KeyName and Usage are not set by either constructor and start as null.
			this.inOut = inOut;
			this.data = data;
			this.type = type;
			this.setName = setName;
			// This overload leaves the argument out of the operation target; use the five-argument
			// overload to mark it.
			this.OperationTargetFlag = false;
		}
		public Argument(string inOut, object data, string type, string setName,bool flag)
		{
			this.inOut = inOut;
			this.data = data;
			this.type = type;
			this.setName = setName;
			this.OperationTargetFlag = flag;
		}

		/// <summary>
		/// 入出力の形式
		/// IN/OUT/BOTH
		/// </summary>
		public string InOut
		{
			get
			{
				return inOut;
			}
			set
			{
				inOut = value;
			}
		}

		/// <summary>
		/// 値の形式
		/// 通常/リソースID/KeyValue/検索値
		/// </summary>
		public string Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		/// <summary>
		/// パラメータに渡す値
		/// </summary>
		public object Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
			}
		}

		/// <summary>
		/// 検索条件
		/// </summary>
		public string KeyName
		{
			get
			{
				return keyName;
			}
			set
			{
				keyName = value;
			}
		}
		/// <summary>
		/// 検索において対象となる集合体
		/// </summary>
		public string SetName
		{
			get
			{
				return setName;
			}
			set
			{
				setName = value;
			}
		}
		public bool OperationTargetFlag { get; set; }

        /// <summary>
        /// ノードの利用目的を取得または設定します。
        /// </summary>
        public string Usage { get; set; }
	}
}
