/*
 * Adds a single Labels string to the Image string inherited from ImageViewModel.
 */
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;

namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.ImageAndObjectRecognition
{
    public class ImageClassificationViewModel : ImageViewModel
    {
        public string? Labels { get; set; }
    }
}
