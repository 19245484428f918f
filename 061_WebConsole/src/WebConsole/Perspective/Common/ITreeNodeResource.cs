/*
 * Groups what one tree node kind needs: a director and maker, detail and action URLs, icons and
 * child node types.
 */
using System;
using System.Collections.Generic;
using WebConsole.Plugins;

namespace WebConsole.Perspective.Common
{
    public interface ITreeNodeResource
    {
        ITreeNodeDirector NodeDirector { get; set; }
        ITreeNodeMaker NodeMaker { get; set; }
        String DetailUrl { get; set; }
        String DetailActionUrl { get; set; }
        /// <summary>
        /// TreeIcons and ChildNodeTypes are get-only, so callers fill the existing collections
        /// rather than replace them.
        /// </summary>
        IDictionary<string, string> TreeIcons { get; }
        IList<string> ChildNodeTypes { get; }
    }
}
