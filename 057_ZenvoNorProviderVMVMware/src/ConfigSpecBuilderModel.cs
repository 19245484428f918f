/*
 * Parameter models that turn system, CPU and memory profiles into values for building a VM config
 * spec. Each one copies its profile's fields in PrepareObjectImpl, logs them, and checks them in
 * ValidateImpl, inside the prepare and validate flow of VirtualMachineConfigSpecBuilderParam.
 * Every model accepts only the ReRegist and Unchanged requests and checks the name, CPU count or
 * memory size only for ReRegist. Validation reads the copied fields, so PrepareObject must run
 * before Validate.
 */
using System;
using ZenvoNor.Provider;
using VimApi;
using ZenvoNor.Model;
using ZenvoNor;


namespace ZenvoNor.Provider.VM.VMware
{
	/// <summary>
	/// Adds the VM name check shared by the models.
	/// </summary>
	abstract class ConfigSpecBuilderModel : VirtualMachineConfigSpecBuilderParam
	{
		internal ConfigSpecBuilderModel(VMwareOperation.NotifyMessageMethod method, int priority, bool doValidate)
			: base(method, priority, doValidate)
		{
		}
		internal ConfigSpecBuilderModel(VMwareOperation.NotifyMessageMethod method)
			: this(method, Int32.MaxValue, true)
		{
		}

		/// <summary>
		/// An empty name throws OperationException and a name over 80 characters throws
		/// ArgumentException, so 80 passes and 81 fails; null passes both checks.
		/// </summary>
		protected void ValidateVmName(String name)
		{
			if (name == String.Empty)
			{
				VMwareLogger.Trace1.Log(Resource.VMNameNotPresent);
				throw new OperationException(Resource.VMNameNotPresent);
			}
			if(name != null && name.Length > 80)
			{
				String vmsgCache = String.Format(Resource.VMNameTooLong, name);
				VMwareLogger.Trace1.Log(vmsgCache);
				throw new System.ArgumentException(vmsgCache);
			}
		}
	}

	class SystemConfigBuilderModel : ConfigSpecBuilderModel
	{
		private ComputerSystemProfile systemProfile;
		private String newName;
		private ProfileRequest request;

		internal String NewName
		{
			get
			{
				return newName;
			}
		}
		internal ProfileRequest Request
		{
			get
			{
				return request;
			}
		}
		internal SystemConfigBuilderModel(ComputerSystemProfile systemProfile, VMwareOperation.NotifyMessageMethod method)
			: this(systemProfile, method, Int32.MaxValue, true)
		{
		}
		internal SystemConfigBuilderModel(ComputerSystemProfile systemProfile, VMwareOperation.NotifyMessageMethod method, int priority, bool doValidate)
			: base(method, priority, doValidate)
		{
			this.systemProfile = systemProfile;
		}

		/// <summary>
		/// A null profile leaves the fields at their defaults; ValidateImpl reports that case.
		/// </summary>
		protected override void PrepareObjectImpl()
		{
			if (systemProfile == null)
			{
				return;
			}
			newName = systemProfile.Name;
			request = systemProfile.Request;
		}

		protected override void PrintLogObjectImpl()
		{
			String name = string.IsNullOrEmpty(NewName)? "Unknown": NewName;
			VMwareLogger.Trace1.Log(String.Format("System : Request[{0}] NewName[{1}]", request, name));
		}

		protected override void ValidateImpl()
		{
			if (systemProfile == null)
			{
				throw new OperationException("System profile is not specified.");
			}
			// This is object.Equals, comparing the boxed enum values.
			if (!Equals(Request, ProfileRequest.ReRegist) && !Equals(Request, ProfileRequest.Unchanged))
			{
				throw new NotSupportedException("Invalid request : " + Request);
			}
			if (Equals(Request, ProfileRequest.ReRegist))
			{
				ValidateVmName(NewName);
			}
		}
	}

	class CpuConfigBuilderModel : ConfigSpecBuilderModel
	{
		private ResourceAllocationBase cpuProfile;
		private ProfileRequest request;
		/// <summary>
		/// Used as the share when the profile's weight is 0.
		/// </summary>
		private int NORMAL_VALUE = 1000;
		
		/// <summary>
		/// Each value stays -1 until PrepareObject copies the profile.
		/// </summary>
		private int quantity = -1;
		private int share = -1;
		private int reservation = -1;
		private int limit = -1;

		internal Int32 Quantity
		{
			get
			{
				return quantity;
			}
		}
		/// <summary>
		/// A weight of 0 maps to 1000; any other weight is returned as it is.
		/// </summary>
		internal Int32 Share
		{
			get
			{
				if(share == 0)
				{
					return NORMAL_VALUE;
				}
				return share;
			}
		}
		internal Int32 Reservation
		{
			set
			{
				reservation = value;
			}
			get
			{
				return reservation;
			}
		}
		internal Int32 Limit
		{
			set
			{
				limit = value;
			}
			get
			{
				return limit;
			}
		}
		internal ProfileRequest Request
		{
			get
			{
				return request;
			}
		}
		internal CpuConfigBuilderModel(ResourceAllocationBase cpuProfile, VMwareOperation.NotifyMessageMethod method)
			: this(cpuProfile, method, Int32.MaxValue, true)
		{
		}
		internal CpuConfigBuilderModel(ResourceAllocationBase cpuProfile, VMwareOperation.NotifyMessageMethod method, int priority, bool doValidate)
			: base(method, priority, doValidate)
		{
			this.cpuProfile = cpuProfile;
		}
		/// <summary>
		/// Edits the profile itself, so the model's own request changes only after PrepareObject
		/// reads the profile again; a null profile throws NullReferenceException.
		/// </summary>
		internal void DisableProfile()
		{
			cpuProfile.Request = ProfileRequest.Unchanged;
		}

		protected override void PrepareObjectImpl()
		{
			if (cpuProfile == null)
			{
				return;
			}
			this.quantity = cpuProfile.VirtualQuantity;
			this.share = cpuProfile.Weight;
			this.reservation = cpuProfile.Reservation;
			this.limit = cpuProfile.Limit;
			this.request = cpuProfile.Request;
		}

		protected override void PrintLogObjectImpl()
		{
			VMwareLogger.Trace1.Log(String.Format("CPU : Request[{0}] Quantity[{1}] Share[{2}] Reservation[{3}] Limit[{4}]", request, quantity, share, reservation, limit));
		}

		protected override void ValidateImpl()
		{
			if (cpuProfile == null)
			{
				throw new OperationException("Cpu profile is not specified.");
			}
			if (!Equals(Request, ProfileRequest.ReRegist) && !Equals(Request, ProfileRequest.Unchanged))
			{
				throw new NotSupportedException("Invalid request : " + Request);
			}
			// A CPU count below 1 is rejected only for ReRegist.
			if (Equals(Request, ProfileRequest.ReRegist) && Quantity < 1)
			{
				throw new OperationException("Invalid cpu number : " + Quantity);
			}
		}
	}

	class MemoryConfigBuilderModel : ConfigSpecBuilderModel
	{
		private ResourceAllocationBase memoryProfile;
		private ProfileRequest request;
		private int NORMAL_VALUE 
		{
			// The default memory share is derived from the quantity through
			// VMwareMemory.ConvertTaltanorShare and 1000, so it changes when the size changes.
			get { return VMwareMemory.ConvertTaltanorShare(1000, this.Quantity) ;}
		}

		private int quantity = -1;
		private int share = -1;
		private int reservation = -1;
		private int limit = -1;

		internal Int32 Quantity
		{
			get
			{
				return quantity;
			}
		}
		/// <summary>
		/// The weight is treated as a percentage of the quantity with integer division: weight 50
		/// with quantity 2048 gives 1024, and weight 33 with quantity 10 gives 3. A weight of 0
		/// uses NORMAL_VALUE instead.
		/// </summary>
		internal Int32 Share
		{
			get
			{
				if(share == 0)
				{
					return NORMAL_VALUE;
				}
				return (share * Quantity) / 100;
			}
		}
		internal Int32 Reservation
		{
			set
			{
				reservation = value;
			}
			get
			{
				return reservation;
			}
		}
		internal Int32 Limit
		{
			set
			{
				limit = value;
			}
			get
			{
				return limit;
			}
		}
		internal ProfileRequest Request
		{
			get
			{
				return request;
			}
		}
		internal MemoryConfigBuilderModel(ResourceAllocationBase memoryProfile, VMwareOperation.NotifyMessageMethod method)
			: this(memoryProfile, method, Int32.MaxValue, true)
		{
		}
		internal MemoryConfigBuilderModel(ResourceAllocationBase memoryProfile, VMwareOperation.NotifyMessageMethod method, int priority, bool doValidate)
			: base(method, priority, doValidate)
		{
			this.memoryProfile = memoryProfile;
		}
		internal void DisableProfile()
		{
			memoryProfile.Request = ProfileRequest.Unchanged;
		}

		protected override void PrepareObjectImpl()
		{
			if (memoryProfile == null)
			{
				return;
			}
			this.quantity = memoryProfile.VirtualQuantity;
			this.share = memoryProfile.Weight;
			this.reservation = memoryProfile.Reservation;
			this.limit = memoryProfile.Limit;
			this.request = memoryProfile.Request;
		}

		protected override void PrintLogObjectImpl()
		{
			VMwareLogger.Trace1.Log(String.Format("Memory : Request[{0}] Quantity[{1}] Share[{2}] Reservation[{3}] Limit[{4}]", request, quantity, share, reservation, limit));
		}

		protected override void ValidateImpl()
		{
			if (memoryProfile == null)
			{
				throw new OperationException("Memory profile is not specified.");
			}
			if (!Equals(Request, ProfileRequest.ReRegist) && !Equals(Request, ProfileRequest.Unchanged))
			{
				throw new NotSupportedException("Invalid request : " + Request);
			}
			// A memory size below 4 is rejected only for ReRegist.
			if (Equals(Request, ProfileRequest.ReRegist) && Quantity < 4)
			{
				throw new OperationException("Invalid memory size : " + Quantity);
			}
		}
	}
}
