using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// Generics class that pairs a request type and a Model element
    /// </summary>
    /// <typeparam name="TModelBase">Type of Model</typeparam>
    public class ReconstructionRequest<TModelBase> where TModelBase : ModelBase
    {
        // Type of Addition-Subtraction of request
        private ReconstructionRequestType type;

        // Model elements that are subject to the request of the Dictionary storage
        private TModelBase element;

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="type">Type of Addition-Subtraction of request</param>
        /// <param name="element">Model elements that are subject to the request of the Dictionary storage</param>
        public ReconstructionRequest(ReconstructionRequestType type, TModelBase element)
        {
            // Both values are fixed at construction; the class offers no setters.
            this.type = type;
            this.element = element;
        }

        /// <summary>
        /// Type of Addition-Subtraction of request
        /// </summary>
        public ReconstructionRequestType Type
        {
            get { return type; }
        }

        /// <summary>
        /// Model elements that are subject to the request of the Dictionary storage
        /// </summary>
        public TModelBase Element
        {
            get { return element; }
        }
    }
}
