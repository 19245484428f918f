/*
 * Abstract base for search conditions on service profiles; it only forwards the element type to
 * ParamCondition.
 */
using ZenvoNor.ConfigurationManagement.Condition.Core;

namespace ZenvoNor.ConfigurationManagement.Condition
{
    /// <summary>
    /// サービスプロファイル
    /// 
    /// サービスプロファイルに対する検索を表すクラスです。
    /// サービスプロファイルに対する検索が必要な場合は、このクラスを継承します。
    /// </summary>
    public abstract class ServiceProfile : ParamCondition
    {
        public ServiceProfile(ElementType elementType) : base(elementType) { }
    } 
}
