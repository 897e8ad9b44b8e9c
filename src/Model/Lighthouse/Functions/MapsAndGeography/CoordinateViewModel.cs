/*
 * Holds latitude and longitude as strings rather than numbers.
 */
namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.MapsAndGeography
{
    public class CoordinateViewModel
    {
        public string? Latitude { get; set; }

        public string? Longitude { get; set; }
    }
}
