/*
 * Holds a restriction rule as a source item and an optional target item, each with a
 * WebRestrictionItemType, plus a group. The target is stored only when one is given.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Models.Common.v20131013;
using Model = ZenvoNor.Model;

namespace ZenvoNor.WebConnector.Models
{
    public class RestrictionDesignator
    {
        public string Group { get; set; }
        public string Source { get; private set; }
        public WebRestrictionItemType SourceType { get; private set; }
        public string Target { get; set; }
        public WebRestrictionItemType TargetType { get; set; }

        /// <summary>
        /// When target is blank, both Target and targetType are ignored, so TargetType stays None
        /// even if a type was passed.
        /// </summary>
        public RestrictionDesignator(string group, string source, WebRestrictionItemType sourceType, string target = null, WebRestrictionItemType targetType = WebRestrictionItemType.None)
        {
            Group = group;
            Source = source;
            SourceType = sourceType;
            if (target.IsNotBlank())
            {
                Target = target;
                TargetType = targetType;
            }
        }

        public override string ToString()
        {
            // The short form is chosen by TargetType alone. A Target set later without a
            // TargetType therefore does not appear in the text.
            if (TargetType == WebRestrictionItemType.None)
                return string.Format("<Restriction: {0} ({1})>", Source, SourceType);
            else
                return string.Format("<Restriction: {0} ({1}) => {2} ({3})>", Source, SourceType, Target, TargetType);
        }
    }
}
