// Stand-in for the FTP check of AspNetCore.HealthChecks.Network: lists each host (an ftp:// URI)
// with its credentials, or uploads an empty file there when createFile is set.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace HealthChecks.Network
{
    public class FtpHealthCheckOptions : ProbeOptions
    {
        private readonly List<(string Host, bool CreateFile, NetworkCredential? Credentials)> _hosts = new();

        public FtpHealthCheckOptions AddHost(string host, bool createFile = false, NetworkCredential? credentials = null)
        {
            _hosts.Add((host, createFile, credentials));
            return this;
        }

        internal override async Task ProbeAsync(CancellationToken cancellationToken)
        {
            foreach (var (host, createFile, credentials) in _hosts)
            {
#pragma warning disable SYSLIB0014 // FtpWebRequest is the framework's own FTP client
                var request = (FtpWebRequest)WebRequest.Create(createFile ? $"{host.TrimEnd('/')}/healthcheck" : host);
#pragma warning restore SYSLIB0014
                request.Method = createFile ? WebRequestMethods.Ftp.UploadFile : WebRequestMethods.Ftp.ListDirectory;
                if (credentials is not null)
                    request.Credentials = credentials;
                if (createFile)
                    await (await request.GetRequestStreamAsync()).DisposeAsync();
                using var response = await request.GetResponseAsync();
            }
        }
    }
}
