/*
 * Holds a single Image string that several image models inherit.
 */
namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General
{
    public class ImageViewModel
    {
        public string? Image { get; set; }
    }
}
