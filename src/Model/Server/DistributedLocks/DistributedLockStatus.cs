/*
 * Holds the lock state for one DistributedLock, found through DistributedLockId: whether it is
 * locked, who holds it, the transaction key and the UTC times. Every field is nullable, so an
 * unset IsLocked is null, not false.
 */
using RenlaTo.Platform.SDK.Model.Server.DistributedLocks;
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.DistributedLocks
{
	public class DistributedLockStatus : Entity, ITenanted, IAppProvisioned
	{
		public DistributedLockStatus() { }

		public Guid? DistributedLockId { get; set; }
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
