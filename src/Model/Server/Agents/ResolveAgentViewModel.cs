/*
 * Holds strings identifying an agent: group name, host machine name, MAC addresses in one string,
 * a provision key, user name and domain; the empty constructor leaves all null.
 */
namespace RenlaTo.Platform.SDK.Model.Server.Agents
{
    public class ResolveAgentViewModel
    {
        public ResolveAgentViewModel()
        {
        }

        public string? AgentGroupName { get; set; }

        public string? HostMachineName { get; set; }

        public string? MacAddressesCS { get; set; }

        public string? ProvisionKey { get; set; }

        public string? Username { get; set; }

        public string? Domain { get; set; }
    }
}
