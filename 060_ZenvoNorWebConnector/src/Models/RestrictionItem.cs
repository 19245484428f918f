using System;
using ZenvoNor.WebConnector.Base;
using Model = ZenvoNor.Model;

namespace ZenvoNor.WebConnector.Models
{
    /// <summary>
    /// One end (source or target) of a placement restriction, resolved from a designator: a host,
    /// a restriction group, or none.
    /// </summary>
    public class RestrictionItem
    {
        public WebRestrictionItemType Type { get; private set; }
        public string Name { get; private set; }
        public HostModels Host { get; private set; }
        public Model.RestrictionGroup RestrictionGroup { get; private set; }

        public RestrictionItem()
        {
            Type = WebRestrictionItemType.None;
        }

        public RestrictionItem(string name, HostModels host)
        {
            Type = WebRestrictionItemType.Host;
            Name = name;
            Host = host;
        }

        public RestrictionItem(string name, Model.RestrictionGroup restrictionGroup)
        {
            Type = WebRestrictionItemType.RestrictionGroup;
            Name = name;
            RestrictionGroup = restrictionGroup;
        }

        public bool IsHost { get { return Type == WebRestrictionItemType.Host; } }
        public bool IsGroup { get { return Type == WebRestrictionItemType.RestrictionGroup; } }
        public bool IsNotNone { get { return Type != WebRestrictionItemType.None; } }

        /// <summary>
        /// The host definition's or the restriction group's id; Guid.Empty for none.
        /// </summary>
        public Guid Identifier
        {
            get { return IsHost ? Host.HostId : IsGroup ? RestrictionGroup.Identifier : Guid.Empty; }
        }

        /// <summary>
        /// The model group the item belongs to: the group a host runs in, or the group that holds
        /// the restriction group.
        /// </summary>
        public Guid ParentGroupId
        {
            get { return IsHost ? Host.RunningGroupId : IsGroup ? RestrictionGroup.ParentGroupId : Guid.Empty; }
        }

        public override string ToString()
        {
            return IsNotNone ? string.Format("<{0}: {1} ({2})>", Type, Name, Identifier) : "<None>";
        }
    }
}
