/*
 * Wraps one received CIM indication instance together with where and when it arrived, and derives
 * a severity and a string key from it. The constructor does all the work once. It stamps the
 * accept time, reads PerceivedSeverity for alert indications, and joins the source address, class
 * name, IndicationTime and one identifying property into a semicolon-separated key. OccurredDate
 * is not stored but read again from the instance's IndicationTime on every access.
 */
using ZenvoNor.WBEM;
using System;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Indicationデータ
    /// </summary>
    public class IndicationData
    {
        /// <summary>
        /// キー
        /// </summary>
        public string Key { get; private set; }
        /// <summary>
        /// インスタンスオブジェクト
        /// </summary>
        public INSTANCE Instance { get; private set; }
        /// <summary>
        /// 受信URL
        /// </summary>
        public string RawURL { get; private set; }
        /// <summary>
        /// 送信元IPアドレス
        /// </summary>
        public string SourceAddress { get; private set; }
        /// <summary>
        /// CIM/XML受信データ
        /// </summary>
        public string RawData { get; private set; }
        /// <summary>
        /// 重要度
        /// </summary>
        public Severity Severity { get; private set; }
        /// <summary>
        /// インジケーション発生日時
        /// </summary>
        public DateTime OccurredDate
        {
            get
            {
                // The current UTC time is returned when there is no instance, or when
                // IndicationTime is absent or fails DateTime.TryParse, so in those cases the value
                // differs between reads.
                if (Instance == null)
                {
                    return DateTime.UtcNow;
                }
                string value = null;

                if (Instance._Properties.Contains("IndicationTime"))
                {
                    value = Instance._Properties["IndicationTime"].ConvertToString();
                }
                DateTime dt = DateTime.UtcNow;
                // TryParse returns false for a null value, which covers the case where the
                // property is missing.
                if (DateTime.TryParse(value, out dt))
                {
                    return dt;
                }
                return DateTime.UtcNow;
            }
        }
        /// <summary>
        /// インジケーション受信日時
        /// </summary>
        public DateTime AcceptDate { get; private set; }

        #region 公開メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IndicationData()
            : this(null, "", "", "")
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="inst"></param>
        /// <param name="url"></param>
        /// <param name="endpoint"></param>
        /// <param name="data"></param>
        public IndicationData(INSTANCE inst, string url, string endpoint, string data)
        {
            this.Instance = inst;
            // Slashes are stripped from both ends only; for example, "/listener/cim/" becomes
            // "listener/cim".
            this.RawURL = url.Trim(new char[] { '/' });
            this.SourceAddress = endpoint;
            this.RawData = data;
            this.AcceptDate = DateTime.UtcNow;
            // Information is the default, and only an alert indication with a parsable
            // PerceivedSeverity overrides it.
            this.Severity = Severity.Information;

            if (Instance == null)
            {
                // A random GUID key makes an indication without an instance unique, so it never
                // matches another key.
                Key = System.Guid.NewGuid().ToString();
                return;
            }
            string key = null;
            Severity sv;

            try
            {
                // Enum.TryParse accepts a member name, matched case-sensitively, or any numeric
                // string; a value that parses as neither leaves Severity unchanged.
                if (Instance.CLASSNAME.Equals("CIM_AlertIndication", StringComparison.CurrentCultureIgnoreCase) &&
                    Instance._Properties.Contains("PerceivedSeverity") &&
                     Enum.TryParse(Instance._Properties["PerceivedSeverity"].ConvertToString(), out sv))
                {
                    this.Severity = sv;
                }
                // ExportIndicationメソッドで入力パラメータにIndicationIdentifierが含まれているとき
                if (Instance._Properties.Contains("IndicationIdentifier"))
                {
                    key = string.Join(";", new string[] { SourceAddress, Instance.CLASSNAME, Instance._Properties["IndicationTime"]._Value, Instance._Properties["IndicationIdentifier"].ConvertToString() });
                }
                // ExportIndicationメソッドで入力パラメータにSequenceContextが含まれているとき
                else if (Instance._Properties.Contains("SequenceContext"))
                {
                    key = string.Join(";", new string[] { SourceAddress, Instance.CLASSNAME, Instance._Properties["IndicationTime"]._Value, Instance._Properties["SequenceContext"].ConvertToString() });
                }
                // インスタンス作成/削除インジケーションのとき
                else if (Instance.CLASSNAME.Equals("CIM_AlertIndication", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (Instance._Properties.Contains("MessageID"))
                    {
                        key = string.Join(";", new string[] { SourceAddress, Instance.CLASSNAME, Instance._Properties["IndicationTime"]._Value, Instance._Properties["AlertingManagedElement"].ConvertToString(), Instance._Properties["MessageID"].ConvertToString() });
                    }
                    else
                    {
                        // Without MessageID, the alert is identified by its managed element, alert
                        // type, severity and probable cause together.
                        key = string.Join(";", new string[]{SourceAddress,
                                                            Instance.CLASSNAME,
                                                            Instance._Properties["IndicationTime"]._Value,
                                                            Instance._Properties["AlertingManagedElement"].ConvertToString(),
                                                            Instance._Properties["AlertType"].ConvertToString(),
                                                            Instance._Properties["PerceivedSeverity"].ConvertToString(),
                                                            Instance._Properties["ProbableCause"].ConvertToString()});
                    }
                }
                else // ExportIndicationメソッドで入力パラメータにSourceInstanceが含まれているとき
                {
                    key = string.Join(";", new string[] { SourceAddress, Instance.CLASSNAME, Instance._Properties["IndicationTime"]._Value, Instance._Properties["SourceInstance"].ConvertToString() });
                }
            }
            catch
            {
                // If building the key throws, the key falls back to source address and class name
                // plus IndicationTime. When that property is absent, a fresh GUID takes the place
                // of the time, which makes the key unique.
                key = string.Join(";", new string[] { SourceAddress, Instance.CLASSNAME, Instance._Properties.Contains("IndicationTime") ? Instance._Properties["IndicationTime"]._Value : System.Guid.NewGuid().ToString() });
            }
            Key = key;
        }
        #endregion
    }
}
