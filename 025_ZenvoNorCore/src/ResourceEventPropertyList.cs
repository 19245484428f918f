namespace ZenvoNor.Core
{
  /// <summary>
  /// list of ResourceEventProperty.
  /// </summary>
  public class ResourceEventPropertyList : ListObj<ResourceEventProperty>
  {
    /// <summary>
    /// constructor. 
    /// </summary>
    public ResourceEventPropertyList() {
    }

    /// <summary>
    /// constructor.
    /// </summary>
    /// <param name="items">source.</param>
    public ResourceEventPropertyList(params ResourceEventProperty[] items)
      : base(items) {
    }

    /// <summary>
    /// constructor.
    /// </summary>
    /// <param name="items">source.</param>
    public ResourceEventPropertyList(params object[] items)
      : base(items) {
    }
  }
}
