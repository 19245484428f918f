/*
 * Event arguments that wrap the MachineActionEventArgs given at construction and pair it with an
 * AssignedJobID string that callers set afterwards.
 */
using System;
using ZenvoNor;


namespace ZenvoNor.ActionSequence
{

	///<summary>
	///アクションシーケンスで使用する独自のMachineActionEventArgs。
	///
	///</summary>
	public class MachineEventArgs : EventArgs
	{

        private MachineActionEventArgs machineActionEventArgs;
		/// <summary>
		/// Stays null until the setter runs, since the constructor does not take it.
		/// </summary>
		private string assignedJobID;

		public MachineEventArgs( MachineActionEventArgs item )
		{
			machineActionEventArgs = item;
		}

        /// <summary>
        /// MachineActionEventArgs
        /// </summary>
        public MachineActionEventArgs MachineActionEventArgs
        {
            get
            {
                return machineActionEventArgs;
            }
        }

        /// <summary>
        /// AssignedJobID
        /// </summary>
		public string AssignedJobID
		{
			get
			{
				return assignedJobID;
			}
			set
			{
				assignedJobID = value;
			}
		}
	}
}
