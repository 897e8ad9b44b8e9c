/*
 * Requires a name, a type and one Value string, unlike Asset's separate text, number and JSON
 * slots.
 */
using System.ComponentModel.DataAnnotations;

namespace RenlaTo.Platform.SDK.Model.Server.Assets
{
    public class CreateAssetViewModel
    {
        [Required]
        public string? Name { get; set; }
        [Required]
        public string? Type { get; set; }
        [Required]
        public string? Value { get; set; }
    }
}
