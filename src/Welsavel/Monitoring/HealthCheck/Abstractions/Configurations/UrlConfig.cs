namespace Welsavel.Monitoring.HealthCheck.Abstractions.Configurations
{
    public class UrlConfig : ConfigBase
    {
        public string? URL { get; set; }
        public string? HttpMethod { get; set; }
        public UrlConfig[]? Group { get; set; }
    }
}
