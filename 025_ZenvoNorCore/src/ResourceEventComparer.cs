/*
 * Compares resource events by Detail.Id, so Distinct keeps one event per Id.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.Core
{
  /// <summary>
  /// ResourceEventのIdで比較
  /// </summary>
  class ResourceEventComparer : EqualityComparer<ResourceEvent>
  {
    public override bool Equals(ResourceEvent e1, ResourceEvent e2) {
      if (object.Equals(e1, e2)) {
        return true;
      }

      // One null and one non-null event are never equal; two nulls already returned true above.
      if ((e1 == null) || (e2 == null))
      {
        return false;
      }

      return e1.Detail.Id == e2.Detail.Id;
    }

    public override int GetHashCode(ResourceEvent e) {
      return e.Detail.Id.GetHashCode();
    }
  }
}
