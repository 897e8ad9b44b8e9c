/*
 * Holds agent settings as two integer intervals and three flags, each nullable so a setting can be
 * left unset.
 */
namespace RenlaTo.Platform.SDK.Model.Server.Agents
{
    public class AgentSettingViewModel
    {
        //Agent Setting Properties
        public int? HeartbeatInterval { get; set; }

        public int? JobLoggingInterval { get; set; }

        public bool? VerifySslCertificate { get; set; }

        public bool? HighDensityExecution { get; set; }

        public bool? VerifyAutomationSignature { get; set; }
    }
}
