namespace Welsavel.Monitoring.HealthCheck.Abstractions.Configurations
{
    public class RedisConfig : ConfigBase
    {
        public string? ConnectionString { get; set; }
    }
}
