namespace Welsavel.Monitoring.Abstractions
{
    /// <summary>
    /// The "Monitoring" configuration section: the application's identity, the publisher and the
    /// settings of type <typeparamref name="T"/>.
    /// </summary>
    public class MonitoringConfiguration<T>
    {
        public T? Config { get; set; }
        public string? ApplicationId { get; set; }
        public string? Description { get; set; }
        public string? DomainName { get; set; }
        public RabbitMqOptions? Publisher { get; set; }
    }
}
