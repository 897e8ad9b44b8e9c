/*
 * Holds H, W, X and Y as strings, not numbers, so numeric use requires parsing.
 */
namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General
{
    public class Coordinates
    {
        public Coordinates()
        {
        }

        public string? H { get; set; }

        public string? W { get; set; }

        public string? X { get; set; }

        public string? Y { get; set; }
    }
}
