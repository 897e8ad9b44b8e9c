namespace RenlaTo.Platform.SDK.Client
{
    /// <summary>
    /// Settings of one Api instance. BasePath and AccessToken are read at each request, so a value
    /// set by one call stays for the later calls on that instance.
    /// </summary>
    public class Configuration
    {
        public string BasePath { get; set; }

        public string AccessToken { get; set; }

        public ApiClient ApiClient { get; set; } = new ApiClient();
    }
}
