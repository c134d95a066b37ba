namespace Welsavel.Monitoring.HealthCheck.Abstractions.Configurations
{
    public class CouchDbConfig : ConfigBase
    {
        public string? ServerUri { get; set; }
        public string? Database { get; set; }
        public string? Username { get; set; }
        public string? Password { get; set; }
    }
}
