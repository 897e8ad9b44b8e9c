/*
 * Pairs a list of this namespace's object Result entries with file information from the storage
 * models.
 */
using RenlaTo.Platform.SDK.Model.Server.Storage;
using System.Collections.Generic;

namespace RenlaTo.Platform.SDK.Model.Lighthouse.Functions.AI.ImageAndObjectRecognition
{
    public class ObjectRecognitionResponseViewModel
    {
        public List<Result>? Result { get; set; }

        public FileResponseViewModel? FileInfo { get; set; }
    }
}
