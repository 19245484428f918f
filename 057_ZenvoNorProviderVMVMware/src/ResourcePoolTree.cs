/*
 * Builds an in-memory tree of a compute resource's resource pools from one property fetch. Callers
 * can then find a pool by managed-object reference, or map a pool's ancestry onto this tree by
 * name. Create links the elements through each pool's child list. GetRelationElement turns an
 * element's parent chain into a stack with the root-most pool on top, and WalkByName consumes such
 * a stack to descend this tree.
 */
using System.Collections.Generic;

using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
	internal class ResourcePoolTree
	{
		private ComputeResource root;
		private ResourcePoolTreeElement pool;

		internal ComputeResource Root
		{
			get
			{
				return root;
			}
		}

		internal ResourcePoolTreeElement Pool
		{
			get
			{
				return pool;
			}
		}

		/// <summary>
		/// GetRelationElement
		/// </summary>
		/// <returns>リソースプール数が上限値を超える場合は null</returns>
		internal Stack<ResourcePoolTreeElement> GetRelationElement(ResourcePoolTreeElement pool)
		{
			Stack<ResourcePoolTreeElement> stack = new Stack<ResourcePoolTreeElement>();
			ResourcePoolTreeElement current = pool;

			if (current == null)
			{
				// rootPoolの場合は空のstackを返却
				return stack;
			}

			int count = 0;
			// The default limit is 20, and up to limit+1 elements are pushed. With 20, a
			// 21-element chain returns its full stack, while a 22-element chain stops after 21
			// pushes with a parent left over and yields null.
			int maxResourcePoolDepth = RegistryUtility.TryGetDword("MaxResourcePoolDepth", 20);

			do
			{
				count++;
				stack.Push(current);
				current = current.Parent;

			} while (current != null && count <= maxResourcePoolDepth);

			if (current != null && count > maxResourcePoolDepth)
			{
				return null;
			}

			return stack;
		}

		internal ResourcePoolTreeElement FindByRef(ResourcePool pool)
		{
			if (pool == null)
			{
				return null;
			}

			return Pool.FindRecursivelyByRef(pool);
		}

		internal ResourcePoolTreeElement WalkByName(Stack<ResourcePoolTreeElement> stack)
		{
			if (stack == null || stack.Count == 0)
			{
				return null;
			}

			// The first pop is the root-most element, which stands for this tree's root pool, so
			// it is skipped rather than matched; the walk empties the caller's stack.
			ResourcePoolTreeElement current = stack.Pop();
			ResourcePoolTreeElement element = Pool;
			while (stack.Count != 0)
			{
				current = stack.Pop();
				// Names are compared case-insensitively at each level.
				element = element.FindChildByName(current.Self);
				if (element == null)
				{
					return null;
				}
			}
			return element;
		}

		/// <summary>
		/// Create
		/// </summary>
		/// <exception cref="VimApi.RuntimeFaultFaultMsg"></exception>
		internal static ResourcePoolTree Create(ComputeResource cr)
		{
			string[] properties = new string[]{
				ManagedEntity.PROP_Name,
				ResourcePool.PROP_ResourcePools
			};
			var list = cr.GetChildResourcePools(properties);

			var treeElementList = new Dictionary<string, ResourcePoolTreeElement>();
			foreach (var item in list)
			{
				// Dictionary.Add throws if a MoRef value appears twice.
				treeElementList.Add(item.Self.Value, new ResourcePoolTreeElement(item));
			}

			if (treeElementList.ContainsKey(cr.RootPool.Value) == false)
			{
				return null;
			}

			foreach (var pool in list)
			{
				if (treeElementList.ContainsKey(pool.Self.Value) == true)
				{
					foreach (var child in pool.ResourcePools)
					{
						// The Parent == null test gives each element at most one parent, even if
						// it appears in several child lists.
						if (treeElementList.ContainsKey(child.Value) == true &&
							treeElementList[child.Value].Parent == null)
						{
							treeElementList[child.Value].SetParent(treeElementList[pool.Self.Value]);
							treeElementList[pool.Self.Value].AddChild(treeElementList[child.Value]);
						}
					}
				}
			}
			return new ResourcePoolTree()
			{
				root = cr,
				pool = treeElementList[cr.RootPool.Value],
			};
		}

		/// <summary>
		/// Create
		/// </summary>
		/// <exception cref="VimApi.RuntimeFaultFaultMsg"></exception>
		internal static ResourcePoolTree Create(ResourcePool pool)
		{
			ComputeResource cr = new ComputeResource(pool.Conn, pool.Owner);
			// RefreshRootPool must run first because Create reads cr.RootPool to choose the root
			// element.
			cr.RefreshRootPool();
			return Create(cr);
		}
	}
}
