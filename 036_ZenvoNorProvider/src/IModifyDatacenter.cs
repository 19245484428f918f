namespace ZenvoNor.Provider {

    using ZenvoNor;
    using ZenvoNor.Model;

    /// <summary>
    /// ModifyDatacenterの作成を規定したインターフェースです。
    /// </summary>
    public interface IModifyDatacenter : IOperation {

        /// <summary>
        /// 変更対象のデータセンターを取得します。
        /// </summary>
        PhysicalGroup Datacenter { get; }

    }

    /// <summary>
    /// IModifyDatacenterを作成する方法を規定します。
    /// </summary>
    public interface IModifyDatacenterFactory : IOperationFactory {

        /// <summary>
        /// IModifyDatacenterを作成します。
        /// </summary>
        /// <param name="manager">修正するデータセンターを管理するマネージャです。</param>
        /// <param name="datacenter">修正対象のデータセンターです。</param>
        IModifyDatacenter ModifyDatacenter( Manager manager, PhysicalGroup datacenter );

    }

}
