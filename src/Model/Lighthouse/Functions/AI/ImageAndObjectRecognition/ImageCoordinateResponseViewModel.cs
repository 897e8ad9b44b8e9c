/*
 * Adds a list of Coordinates, each with string H, W, X and Y values, to the inherited Image
 * string.
 */
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.ImageAndObjectRecognition
{
    public class ImageCoordinateResponseViewModel : ImageViewModel
    {
        public List<Coordinates>? Coordinates { get; set; }
    }
}
