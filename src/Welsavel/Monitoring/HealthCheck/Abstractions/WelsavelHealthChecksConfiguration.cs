using System.Collections.Generic;
using Welsavel.Monitoring.HealthCheck.Abstractions.Configurations;

namespace Welsavel.Monitoring.HealthCheck.Abstractions
{
    /// <summary>
    /// The "Monitoring:HealthCheck" section: the publisher's period in seconds and, for each
    /// kind, the checks by name.
    /// </summary>
    public class WelsavelHealthChecksConfiguration
    {
        public int? Period { get; set; }
        public Dictionary<string, SqlConfig>? SQL { get; set; }
        public Dictionary<string, FtpConfig>? FTP { get; set; }
        public Dictionary<string, RedisConfig>? Redis { get; set; }
        public Dictionary<string, DirectoryConfig>? Directory { get; set; }
        public Dictionary<string, RabbitMQConfig>? RabbitMQ { get; set; }
        public Dictionary<string, UrlConfig>? URL { get; set; }
        public Dictionary<string, CouchDbConfig>? CouchDb { get; set; }
        public Dictionary<string, SslConfig>? SSL { get; set; }
        public Dictionary<string, SmtpConfig>? SMTP { get; set; }
    }
}
