/*
 * Matches GlobalAssetViewModel's fields, but takes the file as an ASP.NET Core IFormFile, an
 * uploaded form file, instead of a FileStream.
 */
using Microsoft.AspNetCore.Http;
using System;

namespace RenlaTo.Platform.SDK.Model.Server.Assets
{
    public class UpdateAssetViewModel
    {
        public Guid? Id { get; set; }

        public string? Name { get; set; }

        public string? Type { get; set; }

        public string? TextValue { get; set; }

        public double? NumberValue { get; set; }

        public string? JsonValue { get; set; }

        public Guid? FileId { get; set; }

        public IFormFile? File { get; set; }

        public string? DriveId { get; set; }
    }
}
