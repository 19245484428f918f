/*
 * Plain data holders for graph and list display settings. GraphTarget derives its host name, level
 * and node name from a node path through Node, and sorts by that path. ListTable, ListColumn,
 * ListRow, ListDynamicData, ListPerformanceData and ListStatistics describe a list table's
 * columns, filters and statistics, following the XML layouts in the comments. DataName holds
 * shared label strings for the columns.
 */
using System;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// 監視対象一覧にノードを送るための構造体です。
    /// </summary>
    [Serializable]
    public class GraphTarget : IComparable
    {
        /// <summary>パソコンの名前</summary>
        public string HostName;
        /// <summary>グラフ対象の階層</summary>
        public RmTargetNodeLevel NodeLevel;
        /// <summary>ノードの名前</summary>
        public string NodeName;
        /// <summary>ノードのパス</summary>
        public string NodePath;
        /// <summary>この性能情報のタイトル</summary>
        public string PfmTitle;
        /// <summary>統計手法</summary>
        public StatisticalMethod StatMethod;
        /// <summary>表示するならtrue</summary>
        public bool Visible;
        /// <summary>自動スケールならtrue</summary>
        public bool AutoScale;
        /// <summary>倍率</summary>
        public double Scale;
        /// <summary>
        /// Copy calls SaveData.Copy, so this must be set before a GraphTarget is copied.
        /// </summary>
        public SaveData SaveData;
        /// <summary>
        /// なにもつめません。
        /// </summary>
        public GraphTarget()
        {
        }
        /// <summary>
        /// プロパティにパラメータを設定します。
        /// </summary>
        /// <param name="nodePath">ノードのパス</param>
        /// <param name="pfmtitle">表示しようとしている性能データのタイトル(Title)、表示できるものがあればtrueのはず</param>
        /// <param name="method">統計手法(select box)</param>
        /// <param name="visible">表示するならtrueを指定する(checkbox)</param>
        /// <param name="autoscale">自動スケールならtrue(checkbox)</param>
        /// <param name="scale">倍率(textbox)</param>
        /// <param name="saveData">保存データ種類</param>
        public GraphTarget(string nodePath, string pfmtitle, StatisticalMethod method,
                            bool visible, bool autoscale, double scale, SaveData saveData)
        {
            // All fields come from Set, so HostName, NodeLevel and NodeName are derived from
            // nodePath, not passed in.
            Set(nodePath, pfmtitle, method, visible, autoscale, scale, saveData);
        }
        /// <summary>
        /// Orders targets by NodePath using culture-sensitive string comparison. Any argument that
        /// is not a GraphTarget, null included, throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is GraphTarget)
            {
                GraphTarget target = (GraphTarget)obj;
                return NodePath.CompareTo(target.NodePath);
            }
            else
            {
                throw new ArgumentException("object is not a GraphTarget");
            }
        }
        public void Set(string nodePath, string pfmtitle, StatisticalMethod method, bool visible, bool autoscale, double scale, SaveData saveData)
        {
            // HostName is the path's Root-level name and NodeName is the name of the path itself.
            // Changing NodePath later without calling Set leaves these two out of date.
            HostName = Node.GetNodeName(nodePath, RmTargetNodeLevel.Root);
            NodeLevel = Node.GetLevel(nodePath);
            NodePath = nodePath;
            NodeName = Node.GetNodeName(nodePath);
            PfmTitle = pfmtitle;
            StatMethod = method;
            Visible = visible;
            AutoScale = autoscale;
            Scale = scale;
            this.SaveData = saveData;
        }
        /// <summary>
        /// Strings are shared because they are immutable. SaveData is duplicated through its own
        /// Copy.
        /// </summary>
        public GraphTarget Copy()
        {
            GraphTarget ret = new GraphTarget();
            ret.HostName = this.HostName;
            ret.NodeLevel = this.NodeLevel;
            ret.NodePath = this.NodePath;
            ret.NodeName = this.NodeName;
            ret.PfmTitle = this.PfmTitle;
            ret.StatMethod = this.StatMethod;
            ret.Visible = this.Visible;
            ret.AutoScale = this.AutoScale;
            ret.Scale = this.Scale;
            ret.SaveData = this.SaveData.Copy();
            return ret;
        }
    }
    /// <summary>
    /// リストテーブルの設定を管理するクラス
    /// </summary>
    public class ListTable
    {
        /// <summary>ノードのパス</summary>
        public string Title;
        /// <summary>リストの種類</summary>
        public ListType Type;
        /// <summary>１行のデータに含まれる列の定義</summary>
        public ListColumn[] Columns;
        /// <summary>行の設定</summary>
        public ListRow[] Rows;
        /// <summary>表示期間内の最短更新期間</summary>
        public TimeSpan PollingTime;
        /// <summary>クリップボード用の区切り文字リスト（ " \t""）等</summary>
        public string ClipSeparators;
        /// <summary>NodeIDとイメージマップのキー表記の変換テーブル</summary>
        public ImageMapKeyList[] ImageMapKeyLists;

        /// <summary>
        /// Columns内から名前で指定されたDataNameのIDを取得します。おすすめしません。
        /// </summary>
        /// <param name="name">探したいデータの名前</param>
        /// <returns>見つかったらそのデータを持つinn/
        /// 見つからなかったら-1</returns>
        public int GetID(string name)
        {
            // Linear search with exact, case-sensitive equality that returns the first match. The
            // result is the column's position in Columns, not its DataID. If Columns holds names
            // "A" and "B", GetID("B") returns 1.
            for (int i = 0; i < Columns.Length; i++)
            {
                if (Columns[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }
    }
    /// <summary>
    /// リストテーブルの行を定義するクラス
    /// </summary>
    public class ListRow
    {
        /// <summary>
        /// 列に対するフィルタが一致すると判断するかの基準
        /// ControllerList.RmDetailViewListColumnから参照
        /// </summary>
        public int FilterID;
        /// <summary>
        /// 列に対するフィルタのパターン
        /// </summary>
        public string FilterStr;
    }
    //<ListColumn>
    //    <DataID></DataID>
    //    <Name></Name>
    //    <IsUseDynDataDef></IsUseDynDataDef>
    //    <Type></Type>
    //    <Visible></Visible>
    //    <DisplayType></DisplayType>
    //    <IsFiltered></IsFiltered>
    //    <Format></Format>
    //    <BarDisplayStyle>
    //        <AutoChange></AutoChange>
    //        <Max></Max>
    //    </BarDisplayStyle>
    //    <ImageID></ImageID>
    //</ListColumn>
    /// <summary>
    /// リストテーブルの列内のデータを定義するクラス
    /// </summary>
    public class ListColumn
    {
        /// <summary>
        /// 参照する(見せるための)ID　スタティックDataID定義を参照
        /// </summary>
        public DataID DataID;
        /// <summary>
        /// ノード(実体)の名前(指定しない場合は空文字列を入れる)
        /// </summary>
        public string Name;
        /// <summary>
        /// Typeとして指定した記述からDataIDを参照する場合はfalseを指定する。
        /// </summary>
        public bool IsUseDynDataDef;
        /// <summary>
        /// 定義するデータの型
        /// </summary>
        public string Type;
        /// <summary>
        /// 表示、非表示を切り替えるための指標
        /// </summary>
        public bool Visible;
        /// <summary>
        /// 表示方法を指定する
        /// </summary>
        public DisplayType DisplayType;
        /// <summary>
        /// フィルタリング結果に使用されるかどうか
        /// </summary>
        public bool IsFiltered;
        /// <summary>
        /// 表示する場合のセル単位での表示書式を指定する(空文字列も設定できる)
        /// </summary>
        public string Format;
        /// <summary>
        /// Set only by the full constructor or Set; the two-argument form leaves it 0.
        /// </summary>
        public int ImageID;
        /// <summary>
        /// リストテーブルの列を作る。
        /// </summary>
        /// <param name="name">列の名前(サーバー名やCPU使用率)</param>
        /// <param name="type">型の名前(ND, PF等)</param>
        /// <param name="visible">可視ならtrue</param>
        /// <param name="dataID">DataID.</param>
        /// <param name="dtype">表示タイプ</param>
        /// <param name="isFil">フィルタをOR条件で定義するならtrue</param>
        /// <param name="format">数字データの時のフォーマット指定</param>
        /// <param name="barStyle">バー表示の時の特殊な表示方法について記述</param>
        /// <param name="imgid">レイバウト情報ファイルのImageMapの図の番号</param>
        public ListColumn(string name, string type, bool visible, DataID dataID,
            DisplayType dtype, bool isFil, string format, BarDisplayStyle barStyle, int imgid)
        {
            Set(name, type, visible, dataID, dtype, isFil, format, barStyle, imgid);
        }
        /// <summary>
        /// Fills only Name and Type. Visible stays false, DataID, DisplayType and ImageID stay at
        /// their defaults, and BarDisplayStyle stays null.
        /// </summary>
        public ListColumn(string name, string type)
        {
            Set(name, type);
        }
        public void Set(string name, string type, bool visible, DataID dataID, DisplayType dtype,
            bool isFil, string format, BarDisplayStyle barStyle, int imgid)
        {
            this.Name = name;
            this.Type = type;
            // Marks the column as using its explicit DataID rather than a definition resolved from
            // Type.
            this.IsUseDynDataDef = false;
            this.Visible = visible;
            this.DataID = dataID;
            this.DisplayType = dtype;
            this.IsFiltered = isFil;
            this.Format = format;
            this.BarDisplayStyle = barStyle;
            this.ImageID = imgid;
        }
        public void Set(string name, string type)
        {
            this.Name = name;
            this.Type = type;
            // The short form sets this to true, so the column is meant to be resolved from its
            // Type text rather than from DataID.
            this.IsUseDynDataDef = true;
        }
        /// <summary>
        /// Assigned only by the full Set, so it is null after the two-argument constructor.
        /// </summary>
        public BarDisplayStyle BarDisplayStyle;
    }
    //<ListDynamicData>
    //    <ListPerformanceData>
    //        <Title></Title>
    //        <Type></Type>
    //        <Visible></Visible>
    //        <DisplayType></DisplayType>
    //        <Format></Format>
    //        <BarDisplayStyle>
    //            <AutoChange></AutoChange>
    //            <Max></Max>
    //        </BarDisplayStyle>
    //    </ListPerformanceData>
    //    <ListStatistics>
    //        <Title>最新</Title>
    //        <Span>0.0:00:30.0</Span>
    //        <Method>その値</Method>
    //    </ListStatistics>
    //    <DefaultStatistics>0</DefaultStatistics>
    //</ListDynamicData>
    public class ListDynamicData
    {
        /// <summary>チェック</summary>
        public ListPerformanceData[] PerformanceDatas;
        /// <summary>
        /// Statistics choices for the list. The sample layout shows one entry for the latest value
        /// over 30 seconds.
        /// </summary>
        public ListStatistics[] Statistics;
        /// <summary>
        /// Holds 0 in the sample layout above.
        /// </summary>
        public int DefaultStatistics;
    }
    /// <summary>
    /// 性能データの説明を定義するクラス
    /// </summary>
    public class ListPerformanceData
    {
        /// <summary>
        /// 性能データの名前 PerformanceInformationEntity.ID.ToString() + PerformanceInformationEntity.Title
        /// </summary>
        public string Title;
        /// <summary>
        /// データの素性を表す記述 ND, PF等
        /// </summary>
        public string Type;
        /// <summary>
        /// true: チェックボックスをonにしておく false: checkboxをoffにしておく
        /// </summary>
        public bool Visible;
        /// <summary>
        /// 表示方法を指定する
        /// </summary>
        public DisplayType DisplayType;
        /// <summary>
        /// 表示する場合のセル単位での表示書式を指定する(空文字列も設定できる)
        /// </summary>
        public string Format;
        /// <summary>
        /// Used only when DisplayType calls for a bar. It may be null if the caller passes null.
        /// </summary>
        public BarDisplayStyle BarDisplayStyle;

        /// <summary>
        /// The only constructor, so every field must be supplied up front.
        /// </summary>
        public ListPerformanceData(string title, string type, bool visible, DisplayType dtype, string format,
            BarDisplayStyle barStyle)
        {
            Set(title, type, visible, dtype, format, barStyle);
        }
        public void Set(string title, string type, bool visible, DisplayType dtype, string format, BarDisplayStyle barStyle)
        {
            this.Title = title;
            this.Type = type;
            this.Visible = visible;
            this.DisplayType = dtype;
            this.Format = format;
            this.BarDisplayStyle = barStyle;
        }
    }
    //  <ListStatistics>
    //    <Title>最新</Title>
    //    <Span>0.0:00:30.0</Span>
    //    <Method>その値</Method>
    //  </ListStatistics>
    public class ListStatistics
    {
        public string Title;
        /// <summary>
        /// The sample value 0.0:00:30.0 parses as 0 days, 0 hours, 0 minutes and 30.0 seconds,
        /// which is 30 seconds.
        /// </summary>
        public TimeSpan Span;
        public StatisticalMethod Method;
    }
    /// <summary>
    /// NodeIDに対して、イメージマップのキー表記を保持する。
    /// </summary>
    public class ImageMapKeyList
    {
        /// <summary>
        /// The ID that the listed key spellings are mapped to.
        /// </summary>
        public int ID;
        public string[] Keys;
    }
    public class BarDisplayStyle
    {
        public bool AutoChange;
        /// <summary>
        /// The bar scale limit used together with AutoChange.
        /// </summary>
        public float Max;
    }
    public class DataName
    {
        /// <summary>
        /// These are mutable static fields rather than constants, so a reassignment anywhere
        /// changes the label for every reader.
        /// </summary>
        static public string ServerName = "サーバ名";
        static public string ServerGroupName = "サーバグループ名";
        static public string ManagementServerName = "管理サーバ名";
        static public string NodeID = "ID";
        static public string NodeStatus = "状態";
        static public string OS = "OS";
        static public string IPAddress = "IPアドレス";
        static public string ServerType = "サーバ種類";
        static public string VMServerName = "VMサーバ名";
        static public string PerformanceData = "性能データ";
        static public string LogEventID = "LogEventID";
        static public string LogEventTime = "LogEventTime";
        static public string LogEventSourceServer = "LogEventSourceServer";
        static public string LogEventType = "LogEventType";
        static public string LogEventDisplayLevel = "LogEventDisplayLevel";
        static public string LogEventCategory = "LogEventCategory";
        static public string LogEventDescription = "LogEventDescription";
    }
}
