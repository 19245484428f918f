/*
 * Describes one event filter as three serializable values: which target is filtered, the
 * comparison formula and the value compared against.
 */
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    #region EventFilter

    [KnownType(typeof(EventHistoryProviderIdType))]
    [KnownType(typeof(EventHistorySituation))]
    [DataContract]
    public class EventFilter
    {

        #region Property

        /// <summary>
        /// フィルター型
        /// </summary>
        [DataMember]
        public EventFilterType Target
        {
            get;
            set;
        }

        /// <summary>
        /// 検索条件
        /// </summary>
        [DataMember]
        public ConditionFormulaType Formula
        {
            get;
            set;
        }

        /// <summary>
        /// 条件値
        /// </summary>
        [DataMember]
        public object Value
        {
            // Typed as object, so the KnownType attributes on the class let serialization carry
            // the two listed history types in this slot.
            get;
            set;
        }

        #endregion
    }

    #endregion
}
