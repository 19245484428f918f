using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    /// <summary>
    /// 関連機器を含むデータ構造を表すインターフェースです。
    /// </summary>
    public interface IStructure
    {
        /// <summary>
        /// エレメント識別子を取得あるいは設定します。
        /// </summary>
        Guid ElementId { get; set; }

        /// <summary>
        /// エレメント識別子のコレクションを取得します。
        /// </summary>
        ICollection<Guid> ElementIdCollection { get; }

        /// <summary>
        /// 自身および関連する構造の列挙体を返します
        /// </summary>
        /// <returns>インターフェースの列挙体</returns>
        IEnumerable<IStructure> EnumerateAll();
    }
}
