// Stand-in for the SFTP check of AspNetCore.HealthChecks.Network: connects and logs in to each
// host with SSH.NET.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Renci.SshNet;

namespace HealthChecks.Network
{
    public record SftpConfiguration(string Host, int Port, string UserName, string? Password);

    public class SftpConfigurationBuilder(string host, int port, string userName)
    {
        private string? _password;

        public SftpConfigurationBuilder AddPasswordAuthentication(string password)
        {
            _password = password;
            return this;
        }

        public SftpConfiguration Build() => new(host, port, userName, _password);
    }

    public class SftpHealthCheckOptions : ProbeOptions
    {
        private readonly List<SftpConfiguration> _hosts = new();

        public SftpHealthCheckOptions AddHost(SftpConfiguration configuration)
        {
            _hosts.Add(configuration);
            return this;
        }

        internal override async Task ProbeAsync(CancellationToken cancellationToken)
        {
            foreach (var host in _hosts)
            {
                using var client = new SftpClient(host.Host, host.Port, host.UserName, host.Password ?? "");
                await client.ConnectAsync(cancellationToken);
            }
        }
    }
}
