using ZenvoNor.Model;
using static ZenvoNor.ActionSequence.ASLockManager;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Snapshot modification control class.
    /// </summary>
    [Accessible]
    public class ModifySnapshot : SnapshotControlBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ModifySnapshot"/> class.
        /// </summary>
        public ModifySnapshot()
        {
            // Only the new snapshot key is added here. The base class keeps the keys for the
            // machine and the current snapshot.
            base.ParamKeyList.Add(new System.Collections.Generic.KeyValuePair<string, System.Type>(NEWSNAPSHOT, typeof(Snapshot)));

            // parts description.
            this.PartsParamsDescription.Add(NEWSNAPSHOT, new ParamsDescription(Resource.ModifySnapshot_ParamNEWSNAPSHOT));

            // Parts Desc.
            this.PartsDescription = Resource.ModifySnapshot_PartsDescription;

            // Event log
            this.EventStart = 3192;
            this.EventEnd = 3193;
            this.EventCancel = 3194;
            this.EventError = 3195;
        }

        #endregion Constructor

        #region Override method(s)

        /// <summary>
        /// Obtains the operation.
        /// </summary>
        /// <param name="machine">The machine.</param>
        /// <param name="snapshot">The snapshot.</param>
        /// <exception cref="System.ArgumentException">Operation target snapshot is not specified.</exception>
        protected override sealed void GetOperation(Machine machine, Snapshot snapshot)
        {
            // The new snapshot values are given separately from the snapshot being changed.
            // Without them nothing is modified and an argument error is raised.
            if (NewSnapshot == null)
            {
                base.ThrowArgumentException(Resource.ModifySnapshot_NotSpecifiedSnapshot);
            }

            this.Logger(DLevel.Error, "NewSnapshot({0})Description[{1}] ", NewSnapshot.Name, NewSnapshot.Description);

            // The machine and the current snapshot come from the base class, and NewSnapshot holds
            // the values to apply.
            base.Operation = OperationFactory.ModifySnapshot(machine, snapshot, NewSnapshot);
            if (Operation == null)
            {
                base.ThrowNotSupportedException(Resource.ModifySnapshot);
            }
        }

        /// <summary>
        /// Gets the type of the snapshot control.
        /// </summary>
        /// <value>The type of the snapshot control.</value>
        protected override sealed string SnapshotControlType
        {
            get
            {
                return Resource.ModifySnapshot;
            }
        }

        #endregion Override method(s)
    }
}
