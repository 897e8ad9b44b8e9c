/*
 * Trimmed queue shape with just name, description and optional retry cap, lacking Queue's ids and
 * audit fields.
 */
using Newtonsoft.Json;
using RenlaTo.Platform.SDK.Model.General.Entity;

namespace RenlaTo.Platform.SDK.Model.Server.Queues
{
    public class QueueViewModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int? MaxRetryCount { get; set; }
    }
}
