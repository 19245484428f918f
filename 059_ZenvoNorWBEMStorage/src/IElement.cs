/*
 * Extends ICimItem with a namespace, a tag, a key name, a settable ElementType category and a
 * settable Filter array.
 */
namespace ZenvoNor.WBEM.Storage
{
    public interface IElement : ICimItem
    {
        string NameSpace { get; }
        string Tag { get; }
        ElementType ElementType { get; set; }
        string KeyName { get; }
        Filter[] FilterInfo { get; set; }
    }
}
