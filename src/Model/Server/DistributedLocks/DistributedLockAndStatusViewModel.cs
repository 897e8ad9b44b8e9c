using RenlaTo.Platform.SDK.Model.Server.DistributedLocks;
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.DistributedLocks
{
	/// <summary>
	/// Merges a DistributedLock with its status fields, so one object shows both identity and held
	/// state.
	/// </summary>
	public class DistributedLockAndStatusViewModel : NamedEntity, ITenanted, IAppProvisioned
	{
		public DistributedLockAndStatusViewModel() { }

		// A DistributedLock is just a flag; To acquire one, you must have a matching DistributedLockStatus.
		// The DistributedLock.Name will be used to find the LockStatus.Name, which will determine if the lock is available to acquire.
		// Other Properties from DistributedLockStatus below.
		public string Description { get; set; }
		public string BlobStorageURL { get; set; }
		/// <summary>
		/// Nullable: null is neither locked nor unlocked, so test it with == true.
		/// </summary>
		public bool? IsLocked { get; set; }
		public DateTime? LockedOnUTC { get; set; }
		public DateTime? LockedUntilUTC { get; set; }
		public string LockedBy { get; set; }
		public Guid? LockTransactionKey { get; set; }
		public DateTime? LockedEndTimeUTC { get; set; }
		public Guid? OrganizationId { get; set; }
		public Guid? AppDefinitionId { get; set; }
	}
}
