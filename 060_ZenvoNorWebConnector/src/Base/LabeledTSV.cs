using System.Collections.Generic;
using System.Text;
using ZenvoNor.WebConnector.Base.Extensions;

namespace ZenvoNor.WebConnector.Base
{
    /// <summary>
    /// Builds a one-line text of labeled values for messages and logs, for example
    /// "[Host=a, Port=80]": Prefix, then label, ValueSeparator and value for each field joined by
    /// FieldSeparator, then Suffix.
    /// </summary>
    public class LabeledTSV
    {
        private readonly List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>>();

        public string Prefix { get; set; }
        public string ValueSeparator { get; set; }
        public string FieldSeparator { get; set; }
        public string Suffix { get; set; }

        public LabeledTSV()
        {
            Prefix = "";
            ValueSeparator = "=";
            FieldSeparator = "\t";
            Suffix = "";
        }

        public void Add(string label, object value)
        {
            fields.Add(new KeyValuePair<string, object>(label, value));
        }

        public void AddIfNotNull(string label, object value)
        {
            if (value != null) { Add(label, value); }
        }

        public void AddIfNotDefault<T>(string label, T value)
        {
            if (!EqualityComparer<T>.Default.Equals(value, default(T))) { Add(label, value); }
        }

        public void AddIfNotBlank(string label, string value)
        {
            if (value.IsNotBlank()) { Add(label, value); }
        }

        public override string ToString()
        {
            var sb = new StringBuilder(Prefix);
            for (int i = 0; i < fields.Count; i++)
            {
                if (i > 0) { sb.Append(FieldSeparator); }
                sb.Append(fields[i].Key).Append(ValueSeparator).Append(fields[i].Value);
            }
            return sb.Append(Suffix).ToString();
        }
    }
}
