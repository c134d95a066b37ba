namespace Welsavel.Monitoring.HealthCheck.Abstractions.Configurations
{
    public class RabbitMQConfig : ConfigBase
    {
        public string? ConnectionString { get; set; }
    }
}
