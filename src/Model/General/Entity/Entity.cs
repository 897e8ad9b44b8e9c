using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace RenlaTo.Platform.SDK.Model.General.Entity
{
    /// <summary>
    /// Base entity for data model classes.
    /// </summary>
    public class Entity
    {
        /// <summary>
        /// Defaults set here apply to every derived model, including Asset, Alert and AgentCommand.
        /// </summary>
        public Entity()
        {
            // Each new instance gets its own fresh Guid as Id.
            Id = Guid.NewGuid();
            // Starts as a one-byte array rather than null, so a new entity always has a Timestamp
            // value.
            Timestamp = new byte[1];
            // CreatedBy and DeletedBy start as empty strings rather than null, while UpdatedBy
            // starts null.
            CreatedBy = "";
            DeletedBy = "";
            IsDeleted = false;
        }

        /// <summary>
        /// Unique Identifier.
        /// </summary>
        [Key]
        public Guid? Id { get; set; }

        /// <summary>
        /// Flag to indicate the entity has been deleted.
        /// Will be false by default.
        /// </summary>
        [DefaultValue(false)]
        public bool? IsDeleted { get; set; }

        /// <summary>
        /// Creator identification.
        /// </summary>
        [MaxLength(100, ErrorMessage = "Created by value must be 100 characters or less.")]
        public string? CreatedBy { get; set; }

        /// <summary>
        /// Create date.
        /// </summary>
        public DateTime? CreatedOn { get; set; }

        /// <summary>
        /// Deletor identification.
        /// </summary>
        [MaxLength(100, ErrorMessage = "Deleted by value must be 100 characters or less.")]
        public string? DeletedBy { get; set; }

        /// <summary>
        /// Delete date.
        /// </summary>
        public DateTime? DeleteOn { get; set; }

        /// <summary>
        /// Last update byte check.
        /// </summary>
        [Timestamp]
        public byte[]? Timestamp { get; set; }

        /// <summary>
        /// Last update date.
        /// </summary>
        public DateTime? UpdatedOn { get; set; }

        /// <summary>
        /// Last updator identification.
        /// </summary>
        [StringLength(100, ErrorMessage = "Deleted by value must be 100 characters or less.")]
        public string? UpdatedBy { get; set; }
    }
}
