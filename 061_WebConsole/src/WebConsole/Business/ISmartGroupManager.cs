namespace WebConsole.Business
{
    using System;
    using ZenvoNor.Model;
    using ZenvoNor;

	/// <summary>
	/// Interface defing API of Smart Group manager.
	/// </summary>
	public interface ISmartGroupManager
	{
		/// <summary>
		/// 根据Id取得指定的SmartGroup
		/// </summary>
		/// <param name="smartGroupId">SmartGroup Id</param>
		/// <returns>SmartGroup Object</returns>
		SmartGroupCondition GetSmartGroupCondition(Guid smartGroupId);

        /// <summary>
        /// 复制smartGroup
        /// </summary>
        /// <param name="smartGroupIds"></param>
        void CopySmartGroup(Guid[] smartGroupIds);

        /// <summary>
        /// 删除SmartGroup
        /// </summary>
        /// <param name="smartGroupId"></param>
        void DeleteSmartGroup(Guid smartGroupId);        

        /// <summary>
        /// 增加SmartGroup
        /// </summary>
        /// <param name="parentGroupId"></param>
        /// <param name="smartGroup"></param>
        /// <param name="smartGroupCondition"></param>
        void CreateSmartGroup(Guid parentGroupId,PhysicalGroup smartGroup, SmartGroupCondition smartGroupCondition);
       
        /// <summary>
        /// 更新SmartGroup
        /// </summary>
        /// <param name="parentGroupId"></param>
        /// <param name="smartGroup"></param>
        /// <param name="smartGroupCondition"></param>
        void UpdateSmartGroup(Guid parentGroupId, PhysicalGroup smartGroup, SmartGroupCondition smartGroupCondition);

        /// <summary>
        /// 根据条件查询MachineDetail
        /// </summary>
        /// <param name="parentGroupId">查询的机器组Id</param>
        /// <param name="smartSearchs">查询条件</param>
        /// <returns>满足条件的机器组</returns>
        MachineDetail[] EnumerateMachineDetailBySmartSearchAndManagedStatus(Guid parentGroupId, SmartGroupCondition smartSearchs);
        /// <summary>
        /// 根据smartGroupId查询MachineDetail
        /// </summary>
        /// <param name="smartGroupId">smartGroupId</param>
        /// <param name="managedStatus">ManagedStatus</param>
        /// <returns>MachineDetail[]</returns>
        MachineDetail[] EnumerateMachineDetailBySmartGroupIdAndManagedStatus(Guid smartGroupId, ManagedStatus managedStatus);
	}
}
