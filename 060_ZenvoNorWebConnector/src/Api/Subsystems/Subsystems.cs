/*
 * Exposes two subsystem operations, declared only for v20160708 and backed by ISubsystemLogic.
 * GetSubsystem fetches one subsystem by id, and EnumerateSubsystem lists the subsystems of a given
 * type. Both turn their string input into a ManagerDesignator before calling the logic.
 * GetSubsystem builds it from a Guid converted from the id, and EnumerateSubsystem from a
 * WebSubsystemType value cast to ManagerType. So the logic layer is only ever called with a
 * designator, not the raw request strings.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models;
using LogicFactory = ZenvoNor.WebConnector.Logics.LogicFactory;
using ResJoint = ZenvoNor.WebConnector.Models.Responses.v20160708;
using BaseExtensions = ZenvoNor.WebConnector.Base.Extensions;
using BaseExtension = ZenvoNor.WebConnector.Base.Extensions.Extensions;

namespace ZenvoNor.WebConnector.Api.Subsystems
{
    [SupportedVersion(ApiVersion.v20160708, ApiVersion.v20160708)]
    internal class GetSubsystem : WebOperationBase<ResJoint.Subsystem>
    {
        #region Variables

        /// <summary>
        /// Subsystem id.
        /// </summary>
        public string SubsystemId { get; private set; }

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="subsystemId">Subsystem id.</param>
        public GetSubsystem(string subsystemId)
        {
            SubsystemId = subsystemId;
        }

        #endregion Constructor
        internal override ResJoint.Subsystem InvokeImpl()
        {
            // Logged before any conversion, so the entry shows the id exactly as received.
            Logger.Info("SubsystemId: {0}", SubsystemId);

            var logic = LogicFactory.Get<ISubsystemLogic>();
            // The name passed to SafeToGuid identifies which request parameter is being converted.
            var desc = new ManagerDesignator(SubsystemId.SafeToGuid("subsystemId"));

            // The logic's result is returned directly as the response, with no wrapping list.
            return logic.GetSubsystem(desc);
        }
    }

    [SupportedVersion(ApiVersion.v20160708, ApiVersion.v20160708)]
    internal class EnumerateSubsystem : WebOperationBase<ResJoint.SubsystemList>
    {
        #region Variables

        /// <summary>
        /// Type.
        /// </summary>
        public string Type { get; private set; }

        #endregion Variables

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="type">Type.</param>
        public EnumerateSubsystem(string type)
        {
            Type = type;
        }

        #endregion Constructor
        internal override ResJoint.SubsystemList InvokeImpl()
        {
            Logger.Info("Type: {0}", Type);

            // The cast between the two enums keeps the underlying number, so each WebSubsystemType
            // maps to the ManagerType member with the same numeric value.
            var desc = new ManagerDesignator((ManagerType)Type.SafeToEnum<WebSubsystemType>("type"));
            var logic = LogicFactory.Get<ISubsystemLogic>();
            var subsystems = logic.EnumerateSubsystemList(desc);

            // The list from the logic is wrapped as is; this layer adds no filtering or ordering.
            return new ResJoint.SubsystemList() { Subsystems = subsystems };
        }
    }
}
