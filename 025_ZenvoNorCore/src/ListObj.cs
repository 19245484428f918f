using System;
using System.Collections.Generic;

namespace ZenvoNor.Core
{
  #region Type definations.

  /// <summary>
  /// 検索条件に使用する型
  /// </summary>
  /// <typeparam name="T">型</typeparam>
  public class ListObj<T> : List<T> where T : IRuleItem
  {
    #region constructor/finalizer.

    /// <summary>
    /// constructor. 
    /// </summary>
    public ListObj() { }

    /// <summary>
    /// constructor.
    /// </summary>
    /// <param name="objs"></param>
    public ListObj(params T[] objs)
      : base(objs) {
    }
    /// <summary>
    /// constructor.
    /// </summary>
    /// <param name="objs"></param>
    public ListObj(params object[] objs) {
      // Each item is cast to T, so a non-T element throws InvalidCastException partway through,
      // leaving the earlier items already added.
      foreach (object item in objs) {
        this.Add((T)item);
      }
    }
    #endregion

    #region public properties.

    /// <summary>
    /// this[name]
    /// </summary>
    /// <param name="name">name.</param>
    /// <returns>match item.</returns>
    public T this[string name] {
      // Returns default(T), null for reference types, when no item has this name.
      get {
        T ret = FindItem(name);
        return ret;
      }
    }
    #endregion

    #region public methods.

    /// <summary>
    /// Contains(name)
    /// </summary>
    /// <param name="name">name.</param>
    /// <returns>contains the name.</returns>
    public bool Contains(string name) {
      return !(FindItem(name) == null);
    }

    /// <summary>
    /// FindItem(name)
    /// </summary>
    /// <param name="name">name.</param>
    /// <returns>match item</returns>
    private T FindItem(string name) {
      T ret = this.Find(delegate(T item) {
        // Matching ignores case under the current culture; with duplicate names, Find returns the
        // first. An item whose _Name is null throws here.
        bool bRet = item._Name.Equals(name, StringComparison.CurrentCultureIgnoreCase);
        return bRet;
      });
      return ret;
    }
    #endregion
  }
  #endregion
}
