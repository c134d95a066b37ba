namespace Welsavel.Monitoring.HealthCheck.Abstractions
{
    public class ApplicationParameters
    {
        public string? ApplicationId { get; set; }
        public string? Description { get; set; }
        public string? DomainName { get; set; }
    }
}
