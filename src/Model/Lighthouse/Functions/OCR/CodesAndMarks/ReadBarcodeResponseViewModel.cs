/*
 * Pairs a read Text string with one Coordinates box of string H, W, X and Y values.
 */
using RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General;

namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.OCR.CodesAndMarks
{
    public class ReadBarcodeResponseViewModel
    {
        public Coordinates? Coordinates { get; set; }

        public string? Text { get; set; }
    }
}
