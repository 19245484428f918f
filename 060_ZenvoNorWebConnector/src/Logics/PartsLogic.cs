using ZenvoNor.WebConnector.Base;

namespace ZenvoNor.WebConnector.Logics {
    /// <summary>
    /// `Parts` 系のロジック。
    /// </summary>
    public class PartsLogic : LogicBase, IPartsLogic {
    }
}
