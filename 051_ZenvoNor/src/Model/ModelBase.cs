/*
 * Gives every model a lazily created extended-parameter dictionary, an abstract ElementId, and
 * change tracking. Tracked setters in subclasses call AddDiff, which formats the value as an SQL
 * literal with GetSqlValue and stores it by column name in m_ValueDiff. GetUpdateString joins
 * those entries into a comma-separated column=value list and appends a thread id and update date.
 * SetIgnoreDiff(true) stops recording and ResetDiff clears what was recorded. Copy hands property
 * copying to Cloneable.CopyModel, optionally replacing this object's entries with the source's.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace ZenvoNor.Model
{
    [DataContract]
    public abstract class ModelBase : IExtendedParameters, IModelSerializable
    {
        /// <summary>The data contract namespace of the model classes.</summary>
        public const string NameSpace = SystemProvisioningModel.DataContractNamespace;

        /// <summary>
        /// Created on first read of ExtendedParameters; the private setter lets deserialization
        /// assign it.
        /// </summary>
        private Dictionary<string, string> m_dicExtPara = null;

        [DataMember]
        public Dictionary<string, string> ExtendedParameters
        {
            get
            {
                // Checked twice: the outer test skips the lock once the dictionary exists. The
                // inner one stops a second thread that also saw null from replacing a dictionary
                // the first thread already created.
                if (m_dicExtPara == null)
                {
                    lock (this)
                    {
                        try
                        {
                            if (m_dicExtPara == null)
                            {
                                m_dicExtPara = new Dictionary<string, string>();
                            }
                        }
                        catch (System.Exception exp)
                        {
                            // A failure is only logged; the getter then returns the field as it
                            // is, which may still be null.
                            LogWriter.Error(Utility.GetCallerMethodName(), Utility.GetMethodName(), "Error lock()");
                            LogWriter.Exception(Utility.GetCallerMethodName(), Utility.GetMethodName(), exp);
                        }
                    }
                }
                return m_dicExtPara;
            }
            private set
            {
                m_dicExtPara = value;
            }
        }

        [DataMember]
        public abstract System.Guid ElementId { get; set; }
        /// <summary>
        /// All three defer to object, so equality is by reference, and two models with the same
        /// ElementId are not equal.
        /// </summary>
        public override bool Equals(object obj) { return base.Equals(obj); }
        public override string ToString() { return base.ToString(); }
        public override int GetHashCode() { return base.GetHashCode(); }

        protected bool m_IgnoreDiffFlag = false;

        protected bool IgnoreDiffFlag
        {
            get
            {
                return m_IgnoreDiffFlag;
            }
        }

        /// <summary>
        /// While true, tracked setters and AddDiff record nothing; entries already recorded stay
        /// until ResetDiff.
        /// </summary>
        public void SetIgnoreDiff(bool flag)
        {
            m_IgnoreDiffFlag = flag;
        }

        /// <summary>
        /// Example: after Name='a' and Password='b' are recorded, GetUpdateString(false) gives
        /// Name='a' plus ThreadId and LastUpdateDate, while GetUpdateString(true) also adds
        /// Password='b'.
        /// </summary>
        public string GetUpdateString(bool updatePassword)
        {
            //------------------
            //  差分情報は property の設定時に採取する。
            //  差分情報に格納後、Diff情報を採取できるようになる。
            //------------------
            if(m_ValueDiff.Count == 0)
            {
                return string.Empty; 
            }

            StringBuilder sb = new StringBuilder();

            // The test is a case-sensitive substring match on the key, so any column whose name
            // contains "Password" is dropped unless updatePassword is true.
            foreach(KeyValuePair<string, string> keyValue in m_ValueDiff)
            {
                //  Passwordを含むなら、先に進む
                if (updatePassword || !keyValue.Key.Contains("Password"))    
                {
                    if (sb.Length == 0)
                    {
                        sb.AppendFormat("{0}={1}", keyValue.Key, keyValue.Value);
                    }
                    else
                    {
                        sb.AppendFormat(",{0}={1}", keyValue.Key, keyValue.Value);
                    }
                }
            }

            // Reached when every entry was a password column, so the thread id and date are not
            // returned on their own.
            if(sb.Length == 0)
            {
                return string.Empty;
            }


            // スレッドunique idの検索めやす情報を付加する
            sb.AppendFormat(",ThreadId='{0}'",
                System.Threading.Thread.CurrentThread.ManagedThreadId.ToString(System.Globalization.CultureInfo.InvariantCulture)
            );

            // Userによる最終更新日を付加する。単なる情報であり、
            // Dateの演算や数値としての操作はしない
            System.DateTime dateValue = Utility.ConvertDate(System.DateTime.Now);
            // Month, day, hour, minute, second and millisecond are written without padding here.
            sb.AppendFormat(",LastUpdateDate='{0}/{1}/{2} {3}:{4}:{5}.{6}'",
                dateValue.Year, dateValue.Month, dateValue.Day,
                dateValue.Hour, dateValue.Minute, dateValue.Second, dateValue.Millisecond );

            return sb.ToString();
        }

        public void ResetDiff()
        {
            // A new list: a model made by data contract deserialization has none (see AddDiff).
            m_ValueDiff = new Dictionary<string, string>();
        }

        protected void AddDiff(string columnName, string typeName, object value)
        {
            if (IgnoreDiffFlag)
            {
                return;
            }

			//  データベース側のクエリを構築するときに使います
            string sqlValue = GetSqlValue(typeName, value);

            if(m_ValueDiff == null)
            {
                m_ValueDiff = new Dictionary<string, string>();
            }

            string tmp = "";
            // One entry per column: a later value replaces the earlier one, so setting Name to 'a'
            // then 'b' leaves only Name='b'.
            if(!m_ValueDiff.TryGetValue(columnName, out tmp))
            {
                m_ValueDiff.Add(columnName, sqlValue);
                return;
            }

            m_ValueDiff[columnName] = sqlValue;
        }

        protected void CopyDiff(ModelBase source)
        {
            ResetDiff();

            // A source made by data contract deserialization whose setters recorded nothing has no
            // dictionary (field initializers do not run): it has no changes to copy.
            if (source.m_ValueDiff == null)
            {
                return;
            }

            foreach (KeyValuePair<string, string> keyValue in source.m_ValueDiff)
            {
                m_ValueDiff.Add(keyValue.Key, keyValue.Value);
            }
        }

        /// <summary>
        /// Turns a value into SQL literal text chosen by typeName; null always becomes NULL before
        /// typeName is looked at.
        /// </summary>
        private string GetSqlValue(string typeName, object value)
        {
            if (value == null)
            {
                return "NULL";
            }
            string sqlValue;

            switch (typeName)
            {
                case "System.String":
                    // Doubles each single quote and wraps the text, so it's becomes 'it''s'.
                    sqlValue = string.Format("'{0}'", ((string)value).Replace("'", "''").ToString());
                    break;
                case "System.DateTime":
                    {
                        System.DateTime dateValue = Utility.ConvertDate((System.DateTime)value);
                        // Milliseconds are padded to three digits, so 5 ms is written .005; the
                        // other parts are unpadded.
                        sqlValue = string.Format("'{0}/{1}/{2} {3}:{4}:{5}.{6:000}'",
                            dateValue.Year, dateValue.Month, dateValue.Day,
                            dateValue.Hour, dateValue.Minute, dateValue.Second, dateValue.Millisecond);
                        break;
                    }
                case "System.DateTime?":
                    {
                        System.DateTime? validateValue = (System.DateTime?)value;
                        // The null check above means the cast here only sees a value. Milliseconds
                        // are written unpadded, so 5 ms gives .5.
                        System.DateTime dateValue = Utility.ConvertDate((System.DateTime)validateValue);
                        sqlValue = string.Format("'{0}/{1}/{2} {3}:{4}:{5}.{6}'",
                            dateValue.Year, dateValue.Month, dateValue.Day,
                            dateValue.Hour, dateValue.Minute, dateValue.Second, dateValue.Millisecond);
                        break;
                    }

                case "System.Uri":
                case "System.Guid":
                case "System.Net.IPAddress":
                    // Written with ToString and wrapped in single quotes, without doubling inner
                    // quotes.
                    sqlValue = string.Format("'{0}'", value.ToString());
                    break;
                case "System.Boolean":
                    sqlValue = ((bool)value) ? "1" : "0";
                    break;
                case "System.Int32":
                    // The integer cases use the current culture, and the Single case uses the
                    // invariant culture so its decimal point is always a dot.
                    sqlValue = ((int)value).ToString();
                    break;
                case "System.Int64":
                    sqlValue = ((long)value).ToString();
                    break;
                case "System.Single":
                    sqlValue = ((float)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    break;
                default:
                    // Any other type name, such as an enum's, unboxes the value as an int and
                    // writes its number.
                    sqlValue = ((int)value).ToString();
                    break;
            }
            return sqlValue;
        }
        private Dictionary<string, string> m_ValueDiff = new Dictionary<string, string>();

        /// <summary>
        /// Creates a new T and copies this object into it without diff entries. This object must be
        /// a T, or CopyModel receives null as its source.
        /// </summary>
        private T Clone<T> ()
            where T : ModelBase, new()
        {
            T model = new T();
            Cloneable.CopyModel<T>(this as T, model, false);
            return model;
        }

        public void Copy<T>(T source)
            where T : ModelBase
        {
            this.Copy<T>(source, false);
        }

        /// <summary>
        /// Copies the properties of source into this object through Cloneable.CopyModel. When
        /// copyDiffFlag is true, it then replaces this object's recorded entries with a copy of the
        /// source's via CopyDiff.
        /// </summary>
        public void Copy<T>(T source, bool copyDiffFlag)
            where T : ModelBase
        {
            Utility.ThrowNullException(Utility.GetMethodName(), "source", source );
            Cloneable.CopyModel<T>(source, this as T, copyDiffFlag);
            if(copyDiffFlag)
            {
                this.CopyDiff(source);
            }
        }

        /// <summary>
        /// このメソッドは廃止されます。Copy<T>( T source )を使ってください。
        /// </summary>
        [Obsolete("このメソッドは廃止されます。Copy<T>( T source )を使ってください。")]
        public void Copy<T>(T destination, T source, bool copyDiffFlag)
            where T : ModelBase
        {
            // Leaves this object alone and copies between the two arguments. Unlike Copy(source,
            // copyDiffFlag), it never calls CopyDiff, so copyDiffFlag only reaches CopyModel.
            Utility.ThrowNullException(Utility.GetMethodName(), "destination", destination);
            Utility.ThrowNullException(Utility.GetMethodName(), "source", source);
            Cloneable.CopyModel<T>(source, destination, copyDiffFlag);
        }

    }
}
