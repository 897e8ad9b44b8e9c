/*
 * Holds the same two string values as CoordinateViewModel, named Lat and Lng.
 */
namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.MapsAndGeography
{
    public class GetCoordinateViewModel
    {
        public string? Lat { get; set; }

        public string? Lng { get; set; }
    }
}
