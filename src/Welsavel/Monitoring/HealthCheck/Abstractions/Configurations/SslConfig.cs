namespace Welsavel.Monitoring.HealthCheck.Abstractions.Configurations
{
    public class SslConfig : ConfigBase
    {
        public string? Host { get; set; }
        public int? CheckLeftDays { get; set; }
    }
}
