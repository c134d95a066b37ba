namespace Welsavel.Monitoring.HealthCheck.Abstractions.Configurations
{
    public class SqlConfig : ConfigBase
    {
        public string? ConnectionString { get; set; }
    }
}
