using System.ComponentModel.DataAnnotations;

namespace RenlaTo.Platform.SDK.Model.General.Entity
{
    /// <summary>
    /// Named entity for data model classes.
    /// </summary>
    public class NamedEntity : Entity
    {
        /// <summary>
        /// Entity name.
        /// </summary>
        [MaxLength(100, ErrorMessage = "Name must be 100 characters or less.")]
        [Required]
        [MinLength(3, ErrorMessage = "Name must be at least 3 characters.")]
        [RegularExpression(@"[A-Za-z0-9_.-][A-Za-z0-9_.\s-]+[A-Za-z0-9_.-]$", ErrorMessage = "Name can only contain alphanumeric characters with underscore, hyphen and period.")]
        public string Name { get; set; } = string.Empty;
    }
}
