/*
 * Named, tenant- and app-scoped lock record; its locked state is kept separately in
 * DistributedLockStatus, which points back to it through DistributedLockId.
 */
using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.DistributedLocks
{
	public class DistributedLock : NamedEntity, ITenanted, IAppProvisioned
	{
		public DistributedLock() { }

		public string Description { get; set; }
		public string BlobStorageURL { get; set; }
		public Guid? OrganizationId { get; set; }
		public Guid? AppDefinitionId { get; set; }
	}
}
