using RenlaTo.Platform.SDK.Model.General.Entity;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Queues
{
    /// <summary>
    /// A unit of work in a queue. State runs from New to InProgress while locked under
    /// LockTransactionKey, then to Success, back to New on a rollback, or to Failed.
    /// </summary>
    public class QueueItem : NamedEntity
    {
        public Guid? QueueId { get; set; }
        public string State { get; set; }
        public string DataJson { get; set; }
        public int? Priority { get; set; }
        public bool? IsLocked { get; set; }
        public DateTime? LockedOnUTC { get; set; }
        public DateTime? LockedUntilUTC { get; set; }
        public Guid? LockedBy { get; set; }
        public DateTime? LockedEndTimeUTC { get; set; }
        public Guid? LockTransactionKey { get; set; }
        public DateTime? PostponeUntilUTC { get; set; }
        public int? RetryCount { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string ResultJSON { get; set; }
        public bool? IsArchived { get; set; }
    }
}
