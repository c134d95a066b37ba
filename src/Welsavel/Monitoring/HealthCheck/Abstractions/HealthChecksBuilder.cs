using System.Collections.Generic;
using Welsavel.Monitoring.Abstractions;
using Welsavel.Monitoring.HealthCheck.Abstractions.Configurations;

namespace Welsavel.Monitoring.HealthCheck.Abstractions
{
    public class HealthChecksBuilder
    {
        public string? ApplicationId { get; set; }
        public string? Description { get; set; }
        public string? DomainName { get; set; }
        /// <summary>Also registers the checks and the publisher of the "Monitoring" section.</summary>
        public bool ReadFromConfig { get; set; }
        public RabbitMqOptions? PublisherOptions { get; set; }
        /// <summary>Checks added from code, by name.</summary>
        public Dictionary<string, ConfigBase> Configurations { get; } = new();
    }
}
