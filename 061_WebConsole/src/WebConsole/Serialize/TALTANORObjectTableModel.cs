namespace WebConsole.Serialize
{
  /// <summary>
  /// TALTANORObjectテーブルModelの基底クラス
  /// </summary>
  public abstract class TALTANORObjectTableModel : TALTANORDataType
  {
    //ROW配列
    private TALTANORTableRow[] rowsField;

    //システムのオブジェクト型
    private object obj;

    /// <summary>
		/// システムのオブジェクトをSSCのROW構造に変換
		/// </summary>
		/// <param name="obj">変換対象のシステムオブジェクト</param>
		/// <returns>SSCのROW配列</returns>
		public abstract TALTANORTableRow[] ConvertToRows(object obj);

    /// <summary>
    /// ROW配列
    /// </summary>
    [SerializeAttribute(true)]
    public TALTANORTableRow[] rows {
      get {
        return this.rowsField;
      }
      set {
        this.rowsField = value;
      }
    }

    /// <summary>
    /// システムのオブジェクトをセット
    /// </summary>
    /// <param name="obj">オブジェクト</param>
    public void SetObject(object obj){
      // The source object is kept alongside its rows so GetObject returns exactly what was passed
      // in, including null.
      this.obj = obj;
      // Rows are rebuilt on every call, so a previous rows value, even one assigned directly
      // through the property, is replaced.
      this.rowsField = this.ConvertToRows(obj);
    }

    /// <summary>
    /// システムのオブジェクトを取得
    /// </summary>
    /// <returns>オブジェクト</returns>
    public object GetObject() {
      return this.obj;
    }

    /// <summary>
    /// キャッシュのオブジェクトをクリアする
    /// </summary>
    public void RemoveObject(){
      // The object is cleared before conversion, so ConvertToRows always receives null here.
      this.obj = null;
      // Rows become whatever the subclass's ConvertToRows returns for null, which may be null or
      // an empty array.
      this.rowsField = this.ConvertToRows(obj);
    }

    /// <summary>
    /// 行数取得
    /// </summary>
    /// <returns>行数</returns>
    public int GetRowCount(){
      // Rows may be null before SetObject has run, or after a conversion that returned null, so
      // this reports 0 rather than throwing.
      if(this.rowsField != null)
        return this.rowsField.Length;
      else
        return 0;
    }
  }
}
