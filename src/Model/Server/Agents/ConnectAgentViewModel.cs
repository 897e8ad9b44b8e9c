/*
 * Describes a connecting machine by its name, its MAC addresses in one string, and static
 * environment information.
 */
namespace RenlaTo.Platform.SDK.Model.Server.Agents
{
    public class ConnectAgentViewModel
    {
        public ConnectAgentViewModel()
        {
        }

        public string? MachineName { get; set; }

        public string? MacAddresses { get; set; }

        public string? StaticEnvironmentInfo { get; set; }
    }
}
