/*
 * Group kinds, with Tenant as the zero default value.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebGroupType : int
    {
        Tenant      = 0x0000,
        Category    = 0x0001, // カテゴリ
        Group       = 0x0002, // 汎用グループ
    }
}
