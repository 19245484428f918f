using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// Describes methods that a class implements resource allocation base.
    /// </summary>
    public interface IResourceAllocationBase
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [DataMember]
        string Name
        {
            // Members of an interface carry [DataMember] only as metadata. For
            // DataContractSerializer to serialize these properties, the implementing class has to
            // declare its own [DataContract] and [DataMember] attributes.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the resource type.
        /// </summary>
        [DataMember]
        ResourceType ResourceType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the resource sub type.
        /// </summary>
        [DataMember]
        string ResourceSubType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the allocation units.
        /// </summary>
        [DataMember]
        string AllocationUnits
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        [DataMember]
        string Address
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the virtual quantity.
        /// </summary>
        [DataMember]
        int VirtualQuantity
        {
            // This is an int, so quantities above int.MaxValue cannot be represented, and a
            // negative number can be assigned because nothing here rejects it.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the weight.
        /// </summary>
        [DataMember]
        int Weight
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the limit.
        /// </summary>
        [DataMember]
        int Limit
        {
            // Limit, Reservation and Weight are plain ints, and no relationship between them, such
            // as Reservation being no greater than Limit, is enforced here.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the reservation.
        /// </summary>
        [DataMember]
        int Reservation
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        [DataMember]
        ProfileSource Source
        {
            // The data contract writes enum values by their member names, so renaming a
            // ProfileSource or ResourceType member breaks data that was serialized earlier.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the source name.
        /// </summary>
        [DataMember]
        string SourceName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the profile request.
        /// </summary>
        [DataMember]
        ProfileRequest Request
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the target Guid.
        /// </summary>
        [DataMember]
        Guid TargetGuid
        {
            // TargetGuid is a value type, so when it is unset it reads as Guid.Empty rather than
            // null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the device name.
        /// </summary>
        [DataMember]
        string DeviceName
        {
            get;
            set;
        }
    }
}
