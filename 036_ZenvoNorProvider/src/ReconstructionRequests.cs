using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// Class to accumulate ReconstructionRequest
    /// </summary>
    /// <typeparam name="TModelBase">Type of Model</typeparam>
    public class ReconstructionRequests<TModelBase> where TModelBase : ModelBase
    {
        /// <summary>
        /// A multiple 'ReconstructionRequest' element list
        /// </summary>
        private List<ReconstructionRequest<TModelBase>> requestList = new List<ReconstructionRequest<TModelBase>>();

        /// <summary>
        /// Add a request for Addition
        /// </summary>
        /// <param name="element">The Model of the Addition role</param>
        public void AddRequestAdd(TModelBase element)
        {
            // Requests are kept in the order added, and neither duplicates nor null elements are
            // rejected.
            requestList.Add(new ReconstructionRequest<TModelBase>(ReconstructionRequestType.Add, element));
        }

        /// <summary>
        /// Add a request for Deletion
        /// </summary>
        /// <param name="element">The Model of the Deletion role</param>
        public void AddRequestRemove(TModelBase element)
        {
            requestList.Add(new ReconstructionRequest<TModelBase>(ReconstructionRequestType.Remove, element));
        }

        /// <summary>
        /// Add a request for Update
        /// </summary>
        /// <param name="element">The Model of the Update role</param>
        public void AddRequestModify(TModelBase element)
        {
            requestList.Add(new ReconstructionRequest<TModelBase>(ReconstructionRequestType.Modify, element));
        }

        /// <summary>
        /// Obtain the number of REQUEST included
        /// </summary>
        public int Length
        {
            // Equals the number of Add, Remove and Modify calls so far; nothing is ever taken out.
            get { return requestList.Count; }
        }

        /// <summary>
        /// Get the REQUEST element
        /// </summary>
        /// <param name="index">index</param>
        /// <returns>REQUEST</returns>
        public ReconstructionRequest<TModelBase> this[int index]
        {
            // Throws ArgumentOutOfRangeException unless 0 <= index < Length.
            get { return requestList[index]; }
        }
    }
}
