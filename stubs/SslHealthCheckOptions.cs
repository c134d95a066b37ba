// Stand-in for the SSL check of AspNetCore.HealthChecks.Network: a TLS handshake on port 443 that
// must validate the certificate for the host, which must not expire within checkLeftDays days.
using System;
using System.Collections.Generic;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace HealthChecks.Network
{
    public class SslHealthCheckOptions : ProbeOptions
    {
        private readonly List<(string Host, int CheckLeftDays)> _hosts = new();

        public SslHealthCheckOptions AddHost(string host, int checkLeftDays = 60)
        {
            _hosts.Add((host, checkLeftDays));
            return this;
        }

        internal override async Task ProbeAsync(CancellationToken cancellationToken)
        {
            foreach (var (host, checkLeftDays) in _hosts)
            {
                using var client = new TcpClient();
                await client.ConnectAsync(host, 443, cancellationToken);
                using var ssl = new SslStream(client.GetStream());
                await ssl.AuthenticateAsClientAsync(new SslClientAuthenticationOptions { TargetHost = host }, cancellationToken);
                var expires = ((X509Certificate2)ssl.RemoteCertificate!).NotAfter;
                if (expires <= DateTime.Now.AddDays(checkLeftDays))
                    throw new InvalidOperationException($"The certificate of {host} expires on {expires:u}, within {checkLeftDays} days");
            }
        }
    }
}
