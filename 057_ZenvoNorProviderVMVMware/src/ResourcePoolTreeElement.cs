/*
 * One node of the resource pool tree: it wraps a ResourcePool, points to its parent and keeps an
 * ordered child list that ResourcePoolTree.Create fills. Lookups come in two kinds, by
 * case-insensitive name or by managed-object reference. They also come in two scopes: direct
 * children only, or a depth-first search that starts with the node itself. All four lookups wrap
 * the argument in a predicate and use either FindChildByMatch or FindRecursivelyByMatch.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	public class ResourcePoolTreeElement
	{
		private ResourcePool self;
		private ResourcePoolTreeElement parent;
		private List<ResourcePoolTreeElement> childrenList;

		internal ResourcePool Self
		{
			get
			{
				return self;
			}
		}

		internal ResourcePoolTreeElement Parent
		{
			get
			{
				return parent;
			}
		}

		internal ResourcePoolTreeElement[] Children
		{
			get
			{
				// Each call returns a fresh array copy, so callers cannot alter the list, and
				// every lookup loop allocates one.
				return childrenList.ToArray();
			}
		}

		internal ResourcePoolTreeElement(ResourcePool pool)
		{
			this.self = pool;
			this.childrenList = new List<ResourcePoolTreeElement>();
		}

		internal void SetParent(ResourcePoolTreeElement elem)
		{
			this.parent = elem;
		}

		internal void AddChild(ResourcePoolTreeElement elem)
		{
			if (elem == null)
			{
				// Null children are ignored without error.
				return;
			}
			this.childrenList.Add(elem);
		}

		internal ResourcePoolTreeElement FindChildByName(ResourcePool pool)
		{
			if (pool == null)
			{
				return null;
			}

			return FindChildByMatch(pool, (target) =>
			{
				return (string.Compare(pool.Name, target.Name, true) == 0);
			});
		}

		internal ResourcePoolTreeElement FindChildByRef(ResourcePool pool)
		{
			if (pool == null)
			{
				return null;
			}
			return FindChildByMatch(pool, (target) =>
			{
				return target.MorEquals(pool.Self);
			});
		}

		internal ResourcePoolTreeElement FindRecursivelyByName(ResourcePool pool)
		{
			if (pool == null)
			{
				return null;
			}
			return FindRecursivelyByMatch(pool, (target) =>
			{
				return (string.Compare(pool.Name, target.Name, true) == 0);
			});
		}

		internal ResourcePoolTreeElement FindRecursivelyByRef(ResourcePool pool)
		{
			if (pool == null)
			{
				return null;
			}
			return FindRecursivelyByMatch(pool, (target) =>
			{
				return target.MorEquals(pool.Self);
			});
		}

		private ResourcePoolTreeElement FindChildByMatch(ResourcePool pool, Predicate<ResourcePool> match)
		{
			foreach (var item in Children)
			{
				if (match(item.Self) == true)
				{
					return item;
				}
			}
			return null;
		}

		private ResourcePoolTreeElement FindRecursivelyByMatch(ResourcePool pool, Predicate<ResourcePool> match)
		{
			// The search is pre-order: this node is tested before its children, and the first
			// match in child order wins.
			if (match(Self) == true)
			{
				return this;
			}
			foreach (var item in Children)
			{
				var target = item.FindRecursivelyByMatch(pool, match);
				if (target != null)
				{
					return target;
				}
			}
			return null;
		}
	}
}
