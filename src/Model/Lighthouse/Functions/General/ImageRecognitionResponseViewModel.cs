/*
 * Pairs a list of string-valued Coordinates with file information from the storage models.
 */
using RenlaTo.Platform.SDK.Model.Server.Storage;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.General
{
    public class ImageRecognitionResponseViewModel
    {
        public List<Coordinates>? Coordinates { get; set; }

        public FileResponseViewModel? FileInfo { get; set; }
    }
}
