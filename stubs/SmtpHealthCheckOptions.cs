// Stand-in for the SMTP check of AspNetCore.HealthChecks.Network: greeting, EHLO, AUTH LOGIN when
// a login was given, QUIT; each reply must carry the expected code.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace HealthChecks.Network
{
    public class SmtpHealthCheckOptions : ProbeOptions
    {
        private (string UserName, string Password)? _login;

        public string? Host { get; set; }
        public int Port { get; set; } = 25;

        public void LoginWith(string userName, string password) => _login = (userName, password);

        internal override async Task ProbeAsync(CancellationToken cancellationToken)
        {
            using var client = new TcpClient();
            await client.ConnectAsync(Host!, Port, cancellationToken);
            using var stream = client.GetStream();
            using var reader = new StreamReader(stream, Encoding.ASCII);

            async Task Step(string step, string? command, string code)
            {
                if (command is not null)
                    await stream.WriteAsync(Encoding.ASCII.GetBytes(command + "\r\n"), cancellationToken);
                string? line;
                do line = await reader.ReadLineAsync(cancellationToken);
                while (line is { Length: > 3 } && line[3] == '-');
                if (line is null || !line.StartsWith(code))
                    throw new InvalidOperationException($"SMTP {step} answered '{line}', expected {code}");
            }
            static string Base64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

            await Step("greeting", null, "220");
            await Step("EHLO", "EHLO localhost", "250");
            if (_login is var (userName, password))
            {
                await Step("AUTH LOGIN", "AUTH LOGIN", "334");
                await Step("user name", Base64(userName), "334");
                await Step("password", Base64(password), "235");
            }
            await Step("QUIT", "QUIT", "221");
        }
    }
}
