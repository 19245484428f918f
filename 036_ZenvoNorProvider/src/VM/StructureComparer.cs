using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    /// <summary>
    /// 二つの同じ型の関連機器を含むデータ構造を比較するクラスを表現するデリゲートです。
    /// </summary>
    /// <typeparam name="TModel">データ構造の型</typeparam>
    /// <typeparam name="TStructure">比較の対象である構造体</typeparam>
    /// <param name="s1">比較の対象である構造体</param>
    /// <param name="s2">比較の対象である構造体</param>
    /// <returns>
    /// 同じであれば true
    /// </returns>
    internal delegate bool IsSameDelegate<TModel, TStructure>(TStructure s1, TStructure s2)
        where TModel : ModelBase, new()
        where TStructure : StructureBase<TModel>;
}
